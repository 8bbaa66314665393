// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Globalization;
using System.Linq.Expressions;
using Velranex.Core.Models.General;
using Velranex.Core.Shared.General;

namespace Velranex.Core.Interfaces.Services;

/// <summary>Texts of the language models and of localized strings, in the current UI culture.</summary>
public interface ILocalizationService
{
    IEnumerable<CultureInfo> AvailableLanguages { get; }

    /// <summary>The selected text of the language model, formatted with the arguments.</summary>
    string GetString<TModel>(Expression<Func<TModel, string>> selector, params object[] args) where TModel : new();

    string GetString(LocalizedString? text);

    string GetStringOrDefault(LocalizedString? text, string defaultValue);

    /// <summary>The text that the language model holds for the value, under a property named as the enum type.</summary>
    string GetEnumAsString<TModel, TEnum>(TEnum value) where TModel : new() where TEnum : struct, Enum;

    string GetDateTimeAsString(DateTime value, DateTimeType type);

    string GetLanguageFlagImagePath(CultureInfo culture);
}
