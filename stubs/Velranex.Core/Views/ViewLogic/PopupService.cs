// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.Popup;

namespace Velranex.Core.Views.ViewLogic;

/// <summary>Message dialogs and toasts on MudBlazor's dialog and snackbar services.</summary>
public class PopupService(IDialogService dialogService, ISnackbar snackbar, ILocalizationService localization)
{
    public async Task<PopupDialogResult> ShowMessageDialog(PopupSettings settings)
    {
        RenderFragment confirmButton = builder =>
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddAttribute(1, "Color", settings.Type == DialogType.Deletion ? Color.Error : Color.Primary);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(3, settings.ConfirmButtonText)));
            builder.CloseComponent();
        };
        var dialog = await dialogService.ShowAsync<MudMessageBox>(settings.Title, new DialogParameters<MudMessageBox>
        {
            { x => x.Title, settings.Title },
            { x => x.Message, settings.Message },
            { x => x.CancelText, settings.CancelButtonText },
            { x => x.YesButton, confirmButton }
        });
        return await dialog.Result is { Canceled: false } ? PopupDialogResult.Ok : PopupDialogResult.Cancel;
    }

    public void ShowToast<TModel>(ToastType type, Expression<Func<TModel, string>> text) where TModel : new()
        => snackbar.Add(localization.GetString(text), type == ToastType.Success ? Severity.Success : Severity.Error);
}
