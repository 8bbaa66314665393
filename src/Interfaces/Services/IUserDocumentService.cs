/*
 * Declares the operations on user documents: a filtered query, a count, a delete with a response
 * callback, and a file download.
 */
using Velranex.Core.Models.Technical.Query;
using Velranex.Document.Models.UserDocument;

namespace Velranex.Document.Interfaces.Services;

public interface IUserDocumentService
{
    Task<IEnumerable<UserDocument?>> Get(QueryObject query);

    Task<long> GetCount(QueryObject query);

    Task<bool> Delete(int id, Action<HttpResponseMessage> responseHandler);

    Task<(Stream? File, string? MimeType, string? FileName)> DownloadUserDocument(int id);
}
