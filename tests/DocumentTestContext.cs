extern alias api;
using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Velranex.Core.Models.UI;
using Velranex.Document.Models.UI;

namespace Velranex.Document.Tests;

/// <summary>
/// Renders the real pages with the module's services registered as the program registers them,
/// against the back end stand-in hosted in memory.
/// </summary>
public abstract class DocumentTestContext : BunitContext, IAsyncLifetime
{
    private readonly WebApplicationFactory<api::Program> backEndHost = new();

    protected DocumentTestContext()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en");
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en");
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddDocumentModule(new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build());
        BackEnd = backEndHost.CreateClient();
        Services.AddSingleton(BackEnd);
    }

    protected HttpClient BackEnd { get; }

    protected IRenderedComponent<MudDialogProvider> Dialogs { get; private set; } = default!;

    protected IEnumerable<string?> Toasts => Services.GetRequiredService<ISnackbar>().ShownSnackbars.Select(x => x.Message);

    protected string Location => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>Replaces the configured UI settings of the module.</summary>
    protected void UseUiSettings(DocumentUiSettingsModel settings)
        => Services.AddSingleton<IReadOnlyDictionary<string, UiSettingsModel>>(
            new Dictionary<string, UiSettingsModel> { [nameof(DocumentUiSettingsModel)] = settings });

    protected IRenderedComponent<TPage> RenderPage<TPage>() where TPage : IComponent
    {
        Render<MudPopoverProvider>();
        Dialogs = Render<MudDialogProvider>();
        return Render<TPage>();
    }

    protected async Task<int> Create(string set, object record)
        => (await (await BackEnd.PostAsJsonAsync(set, record)).Content.ReadFromJsonAsync<JsonElement>()).GetProperty("EntryId").GetInt32();

    protected async Task Upload(string set, int id, byte[] bytes, string mimeType)
    {
        var file = new ByteArrayContent(bytes);
        file.Headers.ContentType = new(mimeType);
        (await BackEnd.PostAsync($"{set}/{id}/file", new MultipartFormDataContent { { file, "file", "file" } })).EnsureSuccessStatusCode();
    }

    protected async Task<List<T>> Query<T>(string set)
        => (await (await BackEnd.PostAsJsonAsync($"{set}/query", new { })).Content.ReadFromJsonAsync<List<T>>())!;

    /// <summary>The bytes and file name that the page handed to the browser's download.</summary>
    protected (byte[] Bytes, string FileName) Downloaded()
    {
        var invocation = JSInterop.Invocations["downloadFileFromStream"].Single();
        return (((MemoryStream)((DotNetStreamReference)invocation.Arguments[1]!).Stream).ToArray(), (string)invocation.Arguments[0]!);
    }

    public Task InitializeAsync() => Task.CompletedTask;

    /// <summary>MudBlazor's services can only be disposed asynchronously.</summary>
    async Task IAsyncLifetime.DisposeAsync()
    {
        await DisposeAsync();
        await backEndHost.DisposeAsync();
    }
}
