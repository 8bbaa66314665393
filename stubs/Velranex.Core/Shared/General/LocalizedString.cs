// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Globalization;

namespace Velranex.Core.Shared.General;

/// <summary>A text per culture name, such as "en" or "de".</summary>
public class LocalizedString : Dictionary<string, string>
{
    /// <summary>The text of the current UI culture, or of its language; empty when there is none.</summary>
    public override string ToString() =>
        TryGetValue(CultureInfo.CurrentUICulture.Name, out var text) || TryGetValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, out text)
            ? text
            : string.Empty;
}
