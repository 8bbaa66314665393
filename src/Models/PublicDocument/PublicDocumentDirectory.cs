using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Document.Models.PublicDocument;

/// <summary>
/// A directory of public documents; top-level directories have no parent.
/// </summary>
public class PublicDocumentDirectory : OptionallyDescribedEntity
{
    public int? ParentDirectoryId { get; set; }
}
