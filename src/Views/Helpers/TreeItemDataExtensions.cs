using MudBlazor;

namespace Velranex.Document.Views.Helpers;

public static class TreeItemDataExtensions
{
    /// <summary>
    /// Wraps each value as the tree item data that MudTreeView takes. An empty set gives null,
    /// because MudTreeView 7 hides the expand button of an item with an empty item collection,
    /// while null items are still loaded through ServerData.
    /// </summary>
    public static IReadOnlyCollection<TreeItemData<T>>? ToTreeItemData<T>(this IEnumerable<T> values)
        => values.Any() ? values.Select(value => new TreeItemData<T> { Value = value }).ToList() : null;
}
