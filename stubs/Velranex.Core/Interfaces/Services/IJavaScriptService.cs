// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Interfaces.Services;

public interface IJavaScriptService
{
    /// <summary>Saves the stream in the browser under the file name.</summary>
    Task DownloadFile(Stream stream, string fileName);
}
