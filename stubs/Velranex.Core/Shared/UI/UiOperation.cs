// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Shared.UI;

// ReSharper disable InconsistentNaming
public enum UiOperation
{
    public_download,
    public_delete,
    Download,
    Delete
}
