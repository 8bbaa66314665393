/*
 * Carries one user document read from the back end's JSON. Category is read by its name through
 * the enum's string converter, and FileUploadedAt, unlike CreatedAt, may be null.
 */
using Velranex.Document.Shared;

namespace Velranex.Document.Models.UserDocument;

/// <summary>
/// A document of the signed-in user.
/// </summary>
public class UserDocument
{
    public int EntryId { get; set; }
    public string? DocumentName { get; set; }
    public DocumentCategory Category { get; set; }
    public string? FileName { get; set; }
    public long Size { get; set; }
    public DateTime? FileUploadedAt { get; set; }
    public DateTime CreatedAt { get; set; }
}
