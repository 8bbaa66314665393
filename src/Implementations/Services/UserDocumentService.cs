/*
 * Reads the user's documents from the userdocument set through BaseService. The only thing it adds
 * is a download that returns the base's GetFile result unchanged.
 */
using Velranex.Core.Implementations.Services;
using Velranex.Document.Interfaces.Services;
using Velranex.Document.Models.UserDocument;

namespace Velranex.Document.Implementations.Services;

/// <summary>
/// The user's documents in the back end.
/// </summary>
public class UserDocumentService(HttpClient httpClient) : BaseService<UserDocument>(httpClient, "userdocument"), IUserDocumentService
{
    public async Task<(Stream? File, string? MimeType, string? FileName)> DownloadUserDocument(int id) => await GetFile(id);
}
