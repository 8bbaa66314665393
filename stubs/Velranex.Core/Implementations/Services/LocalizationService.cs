// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.Extensions.Configuration;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Shared.General;

namespace Velranex.Core.Implementations.Services;

/// <summary>English texts from the language models; the available languages come from configuration.</summary>
public class LocalizationService(IConfiguration configuration) : ILocalizationService
{
    /// <summary>Every flag is a blank placeholder image.</summary>
    private const string BlankFlag = "data:image/svg+xml,%3Csvg xmlns='http://www.w3.org/2000/svg' width='24' height='16'/%3E";

    public IEnumerable<CultureInfo> AvailableLanguages { get; } =
        (configuration.GetSection("AvailableLanguages").Get<string[]>() ?? []).Select(CultureInfo.GetCultureInfo).ToList();

    public string GetString<TModel>(Expression<Func<TModel, string>> selector, params object[] args) where TModel : new()
        => string.Format(selector.Compile()(new TModel()), args);

    public string GetString(LocalizedString? text) => text?.ToString() ?? string.Empty;

    public string GetStringOrDefault(LocalizedString? text, string defaultValue)
        => text?.ToString() is { Length: > 0 } value ? value : defaultValue;

    public string GetEnumAsString<TModel, TEnum>(TEnum value) where TModel : new() where TEnum : struct, Enum
    {
        var texts = typeof(TModel).GetProperty(typeof(TEnum).Name)?.GetValue(new TModel());
        return texts?.GetType().GetProperty(value.ToString())?.GetValue(texts) as string ?? value.ToString();
    }

    public string GetDateTimeAsString(DateTime value, DateTimeType type)
        => value.ToLocalTime().ToString(type == DateTimeType.Date ? "d" : "g", CultureInfo.CurrentCulture);

    public string GetLanguageFlagImagePath(CultureInfo culture) => BlankFlag;
}
