/*
 * Puts the document module into dependency injection in one extension call. Program.cs makes that
 * call after it adds authentication. The UI settings and the back end's base address are read from
 * configuration once, here, while the services are registered.
 */
using MudBlazor.Services;
using Velranex.Core.Implementations.Services;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.UI;
using Velranex.Core.Views.ViewLogic;
using Velranex.Document.Implementations.Services;
using Velranex.Document.Interfaces.Services;
using Velranex.Document.Models.UI;

namespace Velranex.Document;

public static class DocumentModule
{
    /// <summary>
    /// Registers the document module's services, the framework services its pages use, its UI
    /// settings and the back end's client, as configured.
    /// </summary>
    public static IServiceCollection AddDocumentModule(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddMudServices();
        services.AddSingleton<ILocalizationService>(new LocalizationService(configuration));
        services.AddScoped<IJavaScriptService, JavaScriptService>();
        services.AddScoped<PopupService>();
        // The key is nameof(DocumentUiSettingsModel), so the key and the section name are the same
        // text. A missing section makes Get return null, and null is what gets stored under that
        // key.
        services.AddSingleton<IReadOnlyDictionary<string, UiSettingsModel>>(new Dictionary<string, UiSettingsModel>
        {
            [nameof(DocumentUiSettingsModel)] = configuration.GetSection($"UiSettings:{nameof(DocumentUiSettingsModel)}").Get<DocumentUiSettingsModel>()!
        });
        // Both document services, which are scoped, share this one client. A missing
        // DocumentApi:BaseAddress makes the Uri constructor throw during registration.
        services.AddSingleton(new HttpClient { BaseAddress = new Uri(configuration["DocumentApi:BaseAddress"]!) });
        services.AddScoped<IPublicDocumentService, PublicDocumentService>();
        services.AddScoped<IUserDocumentService, UserDocumentService>();
        return services;
    }
}
