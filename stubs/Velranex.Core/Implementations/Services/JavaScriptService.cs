// Stand-in of the Velranex.Core framework: only what the document module uses.
using Microsoft.JSInterop;
using Velranex.Core.Interfaces.Services;

namespace Velranex.Core.Implementations.Services;

/// <summary>Hands streams to the functions of wwwroot/velranex.js.</summary>
public class JavaScriptService(IJSRuntime jsRuntime) : IJavaScriptService
{
    public async Task DownloadFile(Stream stream, string fileName)
    {
        using var streamReference = new DotNetStreamReference(stream);
        await jsRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamReference);
    }
}
