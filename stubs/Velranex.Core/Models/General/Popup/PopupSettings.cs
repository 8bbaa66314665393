// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Models.General.Popup;

/// <summary>What a message dialog shows.</summary>
public class PopupSettings
{
    public string Title { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string ConfirmButtonText { get; set; } = string.Empty;
    public string CancelButtonText { get; set; } = string.Empty;
    public DialogType Type { get; set; }
}

/// <summary>A deletion dialog shows its confirm button in the error colour.</summary>
public enum DialogType
{
    YesNo,
    Deletion
}

/// <summary>How a dialog was closed: confirmed (one result under two names) or cancelled.</summary>
public enum PopupDialogResult
{
    Ok,
    Confirm = Ok,
    Cancel
}

public enum ToastType
{
    Success,
    Error
}
