// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Views.Components.DataGrid;

public interface IDataGrid<T>
{
    /// <summary>Loads the current page again.</summary>
    Task RefreshData();
}
