// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Globalization;

namespace Velranex.Core.Models.Language;

/// <summary>A language with its flag; equal when both parts are equal.</summary>
public record LanguageData
{
    public CultureInfo CultureInfo { get; set; } = CultureInfo.InvariantCulture;
    public string LanguageFlagImagePath { get; set; } = string.Empty;
}
