/*
 * Hosts the document module as a Blazor app that renders on the server and runs interactively. It
 * registers authentication under a single default scheme, authorization and the module's services
 * before Build, then sets up localization, antiforgery, static assets and the components in that
 * order.
 */
using Microsoft.AspNetCore.Authentication;
using Velranex.Core.Implementations.Authentication;
using Velranex.Document;
using Velranex.Document.Views;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddAuthentication(StandInAuthenticationHandler.SchemeName)
       .AddScheme<AuthenticationSchemeOptions, StandInAuthenticationHandler>(StandInAuthenticationHandler.SchemeName, null);
builder.Services.AddAuthorization();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddDocumentModule(builder.Configuration);

var app = builder.Build();

// The first entry of AvailableLanguages becomes the default culture. An empty array or a missing
// section makes this line throw at startup.
var languages = builder.Configuration.GetSection("AvailableLanguages").Get<string[]>()!;
app.UseRequestLocalization(new RequestLocalizationOptions().SetDefaultCulture(languages[0])
                                                           .AddSupportedCultures(languages)
                                                           .AddSupportedUICultures(languages));
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
