using Velranex.Core.Models.Technical.Query;
using Velranex.Document.Models.PublicDocument;

namespace Velranex.Document.Interfaces.Services;

public interface IPublicDocumentService
{
    Task<IEnumerable<PublicDocument?>> Get(QueryObject query);

    /// <summary>
    /// The saved record with its new EntryId, or null.
    /// </summary>
    Task<PublicDocument?> Create(PublicDocument document);

    Task<bool> Delete(int id, Action<HttpResponseMessage> responseHandler);

    /// <summary>
    /// The top-level directories when parentSelection is set or no parent id is given, else those under the parent.
    /// </summary>
    Task<IEnumerable<PublicDocumentDirectory>> GetPublicDocumentDirectories(bool parentSelection, int? parentDirectoryId = null);

    Task<(Stream? File, string? MimeType, string? FileName)> DownloadPublicDocument(int id);

    /// <summary>
    /// Stores the file of the document with the given id.
    /// </summary>
    Task<(int? DocumentId, bool IsSuccess)> UploadPublicDocument(Stream file, string mimeType, int documentId);
}
