using Velranex.Core.Models.UI;

namespace Velranex.Document.Models.UI;

/// <summary>
/// UI settings of the document module, one section a page; a page without its section is not shown.
/// </summary>
public class DocumentUiSettingsModel : UiSettingsModel
{
    public UiPageSettingsModel? PublicDocument { get; set; }
    public UiPageSettingsModel? UploadFile { get; set; }
    public UiPageSettingsModel? UserDocument { get; set; }
}
