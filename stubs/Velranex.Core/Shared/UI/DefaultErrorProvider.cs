// Stand-in of the Velranex.Core framework: only what the document module uses.
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;
using Velranex.Core.Views.ViewLogic;

namespace Velranex.Core.Shared.UI;

/// <summary>A success toast for a successful response, an error toast otherwise.</summary>
public static class DefaultErrorProvider
{
    public static void ShowDefaultSuccessMessage(this HttpResponseMessage response, PopupService popupService)
    {
        if (response.IsSuccessStatusCode)
            popupService.ShowToast<CoreLanguageModel>(ToastType.Success, x => x.General.Success);
        else
            popupService.ShowToast<CoreLanguageModel>(ToastType.Error, x => x.General.Error);
    }

    public static void ShowDefaultDeleteSuccessMessage(HttpResponseMessage response, PopupService popupService)
        => response.ShowDefaultSuccessMessage(popupService);
}
