// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Models.UI;

/// <summary>Base of a module's UI settings, bound from configuration.</summary>
public abstract class UiSettingsModel;

/// <summary>UI settings of one page: the operations it offers.</summary>
public class UiPageSettingsModel
{
    public List<Shared.UI.UiOperation> Operations { get; set; } = new();
}
