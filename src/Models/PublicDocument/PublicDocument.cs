using Velranex.Core.Models.General.BaseClasses;
using Velranex.Document.Shared;

namespace Velranex.Document.Models.PublicDocument;

/// <summary>
/// A public document in a directory; its file is uploaded after the record is created.
/// </summary>
public class PublicDocument : OptionallyDescribedEntity
{
    public string? MimeType { get; set; }
    public long Size { get; set; }
    public DocumentStatus Status { get; set; }
    public string? FileName { get; set; }
    public int ParentDirectoryId { get; set; }
}
