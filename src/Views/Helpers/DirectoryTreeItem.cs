using Velranex.Core.Shared.General;

namespace Velranex.Document.Views.Helpers;

/// <summary>
/// A directory in the upload wizard's tree; its children are loaded when it is first expanded.
/// </summary>
public class DirectoryTreeItem(int id, LocalizedString text, bool isExpanded)
{
    public int Id { get; } = id;
    public LocalizedString Text { get; } = text;
    public bool IsExpanded { get; set; } = isExpanded;
    public HashSet<DirectoryTreeItem> Children { get; } = new();
}
