/*
 * Handles public documents through BaseService, which is given the entity set name publicdocument.
 * It adds a directory lookup and a file upload that use the same HttpClient with relative paths.
 * Download passes the base's GetFile result through unchanged.
 */
using System.Net.Http.Json;
using Velranex.Core.Implementations.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Document.Interfaces.Services;
using Velranex.Document.Models.PublicDocument;

namespace Velranex.Document.Implementations.Services;

/// <summary>
/// Public documents and their directories in the back end.
/// </summary>
public class PublicDocumentService(HttpClient httpClient) : BaseService<PublicDocument>(httpClient, "publicdocument"), IPublicDocumentService
{
    public async Task<IEnumerable<PublicDocumentDirectory>> GetPublicDocumentDirectories(bool parentSelection, int? parentDirectoryId = null)
    {
        // The filter value is null when parentSelection is true, which selects top-level
        // directories; for example, (false, 7) asks for directories whose ParentDirectoryId is 7.
        var query = new QueryObject().AddFilter(nameof(PublicDocumentDirectory.ParentDirectoryId),
                                                parentSelection ? null : parentDirectoryId, FilterType.Equal, false);
        // This posts to the directory set, not to this service's own set, and the path is resolved
        // against the client's base address.
        var response = await HttpClient.PostAsJsonAsync("publicdocumentdirectory/query", query);
        // A JSON null body gives an empty list instead of null.
        return await response.Content.ReadFromJsonAsync<List<PublicDocumentDirectory>>() ?? [];
    }

    public async Task<(Stream? File, string? MimeType, string? FileName)> DownloadPublicDocument(int id) => await GetFile(id);

    public async Task<(int? DocumentId, bool IsSuccess)> UploadPublicDocument(Stream file, string mimeType, int documentId)
    {
        var content = new StreamContent(file);
        // Because the header is added without validation, the MIME type string is sent as given.
        content.Headers.TryAddWithoutValidation("Content-Type", mimeType);
        // The part is named file and uses the document id as its file name. Disposing the form
        // disposes the StreamContent and the caller's stream with it.
        using var form = new MultipartFormDataContent { { content, "file", documentId.ToString() } };
        var response = await HttpClient.PostAsync($"{EntitySet}/{documentId}/file", form);
        // A successful response is read as an int id, and any other status gives (null, false).
        return response.IsSuccessStatusCode ? (await response.Content.ReadFromJsonAsync<int>(), true) : (null, false);
    }
}
