/*
 * Blazor page at /uploadfile that walks an authorized user through a four-step wizard to add a
 * public document: pick a file, pick a target directory from a lazily loaded tree, enter a
 * localized name and description, then upload. All markup is built by hand in BuildRenderTree, and
 * each step's CanGoForward is recomputed on every render from page fields such as selectedFile,
 * selectedDirectory and nameInput. OnInitializedAsync loads the root directories and the initial
 * language set, and LoadServerData fetches deeper directories when a tree node expands. SelectFile
 * opens the file stream, and UploadFileButton consumes it after first creating the document record
 * whose EntryId the upload is tied to.
 */
using System.Globalization;
using Velranex.Core.Implementations.Helpers;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.General;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.Language;
using Velranex.Core.Views.Components.General;
using Velranex.Core.Views.Components.Wizard;
using Velranex.Core.Views.Layouts;
using Velranex.Core.Views.ViewLogic;
using Velranex.Document.Interfaces.Services;
using Velranex.Document.Models.Languages;
using Velranex.Document.Models.PublicDocument;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Velranex.Document.Views.Helpers;
using Velranex.Document.Models.UI;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;

namespace Velranex.Document.Views.Pages;

/// <summary>
/// Route, authorization and layout are declared as attributes because the class builds its render
/// tree in code rather than in Razor markup.
/// </summary>
[Route("/uploadfile")]
[Authorize]
[Layout(typeof(AuthorizedLayout))]
public class UploadFile : UiElement
{
    /// <summary>
    /// SVG path markup handed unchanged as the Icon of every directory node in the step 2 tree.
    /// </summary>
    private const string FolderIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2h-8l-2-2z\"/>";

    [Inject] private NavigationManager navigationManager { get; set; }
    [Inject] private PopupService popupService { get; set; }
    [Inject] private IJavaScriptService jsService { get; set; }
    [Inject] private IPublicDocumentService publicDocumentService { get; set; }

    [Inject] private ILocalizationService localizationService { get; set; }

    /// <summary>
    /// Replaced in OnInitializedAsync with one entry per available language, so the selector starts
    /// with every language chosen; it is bound two-way to the LanguageSelector in step 3.
    /// </summary>
    private HashSet<LanguageData> selectedLanguages = new();
    /// <summary>
    /// The record sent to the document service; step 3 fills Name and Description, and
    /// UploadFileButton fills FileName and ParentDirectoryId just before saving.
    /// </summary>
    private Models.PublicDocument.PublicDocument publicDocument = new();
    /// <summary>
    /// Root nodes of the directory tree; children are appended to each node's own Children set by
    /// LoadServerData.
    /// </summary>
    private HashSet<DirectoryTreeItem> directoryTreeItems = new();

    /// <summary>
    /// Captured by reference after the first render; UploadFileButton calls Reset on it after a
    /// successful upload.
    /// </summary>
    private Wizard wizard;
    /// <summary>
    /// Kept in sync through ActiveStepChanged, and null until the wizard reports a step, which is
    /// why SetSeverity is called through the null-conditional operator.
    /// </summary>
    private WizardStep activestep;
    /// <summary>
    /// Both references are filled only by reference captures, so they stay null during the first
    /// render.
    /// </summary>
    private LanguageSelector languageSelector;
    private LocalizedStringInput nameInput;
    
    private IBrowserFile selectedFile = null;
    private Stream selectedFileStream = null;
    private DirectoryTreeItem selectedDirectory = null;
    /// <summary>
    /// Bound two-way to the PageLoad component in step 4 and set around the service calls in
    /// UploadFileButton.
    /// </summary>
    private bool isLoading = false;


    /// <summary>
    /// Picks the UploadFile entry out of the document UI settings; if the settings object is null,
    /// the selector yields null.
    /// </summary>
    public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object> UiSettingsSelector =>
        CreateUiSettingsSelector<DocumentUiSettingsModel>(x => x?.UploadFile);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // If the base class reports the page should not render in the current scope, the user is
        // redirected to ./index and the tree is left empty.
        if (!RenderInCurrentScope)
        {
            navigationManager.NavigateTo("./index");
            return;
        }

        builder.OpenComponent<Wizard>(0);
        builder.AddAttribute(1, "Title", localizationService.GetString<DocumentLanguageModel>(x => x.Menu.UploadFile));
        builder.AddAttribute(2, "ActiveStepColor", Color.Info);
        // The Done button is hidden, so the only way to finish is the upload button in step 4.
        builder.AddAttribute(3, "HideDoneButton", true);
        builder.AddAttribute(4, "ActiveStep", activestep);
        builder.AddAttribute(5, "ActiveStepChanged",
            EventCallback.Factory.Create<WizardStep>(this, value => activestep = value));
        builder.AddAttribute(6, "WizardSteps", new RenderFragment(steps =>
        {
            // Step 1: file selection
            steps.OpenComponent<WizardStep>(7);
            steps.AddAttribute(8, "Description", localizationService.GetString<DocumentLanguageModel>(x => x.Dialogs.SelectFile));
            // Re-evaluated on each render, so the step unlocks as soon as SelectFile stores a file
            // and the page re-renders.
            steps.AddAttribute(9, "CanGoForward", selectedFile != null);
            steps.AddAttribute(10, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<MudStack>(11);
                content.AddAttribute(12, "AlignItems", AlignItems.Center);
                content.AddAttribute(13, "ChildContent", new RenderFragment(stack =>
                {
                    // The native file input stays hidden; the MudButton below is rendered as a
                    // label whose for attribute targets fileInput, so clicking the button opens
                    // the file dialog.
                    stack.OpenComponent<InputFile>(14);
                    stack.AddAttribute(15, "id", "fileInput");
                    stack.AddAttribute(16, "OnChange",
                        EventCallback.Factory.Create<InputFileChangeEventArgs>(this, SelectFile));
                    stack.AddAttribute(17, "hidden", true);
                    stack.CloseComponent();

                    stack.OpenComponent<MudButton>(19);
                    stack.AddAttribute(20, "HtmlTag", "label");
                    stack.AddAttribute(21, "Variant", Variant.Filled);
                    stack.AddAttribute(22, "DisableElevation", true);
                    stack.AddAttribute(23, "Color", Color.Info);
                    stack.AddAttribute(24, "for", "fileInput");
                    stack.AddAttribute(25, "ChildContent", new RenderFragment(button =>
                        button.AddContent(26, localizationService.GetString<CoreLanguageModel>(x => x.General.Select))));
                    stack.CloseComponent();

                    if (selectedFile != null)
                    {
                        stack.OpenComponent<MudText>(27);
                        stack.AddAttribute(28, "Align", Align.Center);
                        stack.AddAttribute(29, "ChildContent", new RenderFragment(text =>
                            text.AddContent(30, selectedFile.Name)));
                        stack.CloseComponent();

                        stack.OpenComponent<MudText>(31);
                        stack.AddAttribute(32, "Align", Align.Center);
                        // Raw size in bytes, for example a 2048-byte file shows as 2048 bytes;
                        // step 4 shows the same size through the human-readable helper instead.
                        stack.AddAttribute(33, "ChildContent", new RenderFragment(text =>
                            text.AddContent(34, selectedFile.Size.ToString() + " bytes")));
                        stack.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            steps.CloseComponent();

            // Step 2: target directory
            steps.OpenComponent<WizardStep>(36);
            steps.AddAttribute(37, "Description", localizationService.GetString<DocumentLanguageModel>(x => x.Dialogs.Directory));
            // Forward is allowed only after a node is selected in the tree below.
            steps.AddAttribute(38, "CanGoForward", selectedDirectory != null);
            steps.AddAttribute(39, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<MudStack>(40);
                content.AddAttribute(41, "AlignItems", AlignItems.Center);
                content.AddAttribute(42, "ChildContent", new RenderFragment(stack =>
                {
                    stack.OpenComponent<MudText>(43);
                    stack.AddAttribute(44, "Typo", Typo.subtitle1);
                    stack.AddAttribute(45, "Align", Align.Center);
                    stack.AddAttribute(46, "ChildContent", new RenderFragment(text =>
                    {
                        // The header stays empty until a directory is chosen, then shows the
                        // SelectedItem text filled with the directory's Text.
                        if (selectedDirectory != null)
                            text.AddContent(47, localizationService.GetString<DocumentLanguageModel>(x => x.Dialogs.SelectedItem, selectedDirectory.Text));
                    }));
                    stack.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudTreeView<DirectoryTreeItem>>(49);
                // Only the preloaded root nodes are passed as Items; deeper levels come from
                // ServerData.
                content.AddAttribute(50, "Items", directoryTreeItems.ToTreeItemData());
                content.AddAttribute(51, "Hover", true);
                content.AddAttribute(52, "SelectedValueChanged",
                    EventCallback.Factory.Create<DirectoryTreeItem>(this, SelectedDirectoryChanged));
                content.AddAttribute(53, "Color", Color.Success);
                // MudTreeView calls this when a node is expanded; LoadServerData appends the
                // fetched children to the node and the result is converted for the tree.
                content.AddAttribute(54, "ServerData",
                    new Func<DirectoryTreeItem, Task<IReadOnlyCollection<TreeItemData<DirectoryTreeItem>>>>(async x => (await LoadServerData(x)).ToTreeItemData()));
                content.AddAttribute(55, "ItemTemplate", new RenderFragment<TreeItemData<DirectoryTreeItem>>(data => tree =>
                {
                    // The null-forgiving operator assumes every tree entry carries a
                    // DirectoryTreeItem, as all items built in this class do.
                    var item = data.Value!;
                    tree.OpenComponent<MudTreeViewItem<DirectoryTreeItem>>(56);
                    tree.AddAttribute(57, "Value", item);
                    tree.AddAttribute(58, "LoadingIconColor", Color.Info);
                    tree.AddAttribute(59, "Items", item.Children.ToTreeItemData());
                    tree.AddAttribute(60, "Icon", FolderIcon);
                    // The node text goes through the localization service, with an empty string as
                    // the fallback.
                    tree.AddAttribute(61, "Text", localizationService.GetStringOrDefault(item.Text, string.Empty));
                    // Expanded is read from the item and written back through ExpandedChanged, so
                    // the expansion state lives on the DirectoryTreeItem and survives re-renders.
                    tree.AddAttribute(62, "Expanded", item.IsExpanded);
                    tree.AddAttribute(63, "ExpandedChanged",
                        EventCallback.Factory.Create<bool>(this, value => item.IsExpanded = value));
                    tree.CloseComponent();
                }));
                content.CloseComponent();
            }));
            steps.CloseComponent();

            // Step 3: name and description
            steps.OpenComponent<WizardStep>(65);
            steps.AddAttribute(66, "Description", localizationService.GetString<DocumentLanguageModel>(x => x.Dialogs.Data));
            // nameInput is set only by the reference capture after the first render, so it is
            // null at first and the step stays blocked. The name input is Required, so the step
            // opens only once the input reports valid.
            steps.AddAttribute(67, "CanGoForward", nameInput != null && nameInput.IsValid());
            steps.AddAttribute(68, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<MudStack>(69);
                content.AddAttribute(70, "AlignItems", AlignItems.Center);
                content.AddAttribute(71, "ChildContent", new RenderFragment(stack =>
                {
                    stack.OpenComponent<LanguageSelector>(72);
                    stack.AddAttribute(73, "MultiSelection", true);
                    stack.AddAttribute(74, "Class", "flex-fill d-flex");
                    stack.AddAttribute(75, "Margin", Margin.Dense);
                    stack.AddAttribute(76, "SelectedLanguages", selectedLanguages);
                    stack.AddAttribute(77, "SelectedLanguagesChanged",
                        EventCallback.Factory.Create<HashSet<LanguageData>>(this, value => selectedLanguages = value));
                    // The selector is captured so it can be cascaded to both LocalizedStringInput
                    // fields below; on the first render the cascaded value is still null and
                    // carries the selector only on a later render.
                    stack.AddComponentReferenceCapture(78, reference => languageSelector = (LanguageSelector)reference);
                    stack.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudGrid>(80);
                content.AddAttribute(81, "ChildContent", new RenderFragment(grid =>
                {
                    grid.OpenComponent<MudItem>(82);
                    grid.AddAttribute(83, "xs", 6);
                    grid.AddAttribute(84, "ChildContent", new RenderFragment(cell =>
                    {
                        cell.OpenComponent<CascadingValue<LanguageSelector>>(85);
                        cell.AddAttribute(86, "Value", languageSelector);
                        cell.AddAttribute(87, "ChildContent", new RenderFragment(cascade =>
                        {
                            cascade.OpenComponent<LocalizedStringInput>(88);
                            cascade.AddAttribute(89, "Label", localizationService.GetString<DocumentLanguageModel>(x => x.Pages.PublicDocument.Name));
                            cascade.AddAttribute(90, "Margin", Margin.Dense);
                            cascade.AddAttribute(91, "Required", true);
                            cascade.AddAttribute(92, "Variant", Variant.Outlined);
                            // The name is written straight back into publicDocument, so the value
                            // is already on the record when UploadFileButton sends it.
                            cascade.AddAttribute(93, "Value", publicDocument.Name);
                            cascade.AddAttribute(94, "ValueChanged",
                                EventCallback.Factory.Create<LocalizedString>(this, value => publicDocument.Name = value));
                            cascade.AddComponentReferenceCapture(95, reference => nameInput = (LocalizedStringInput)reference);
                            cascade.CloseComponent();
                        }));
                        cell.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(97);
                    grid.AddAttribute(98, "xs", 6);
                    grid.AddAttribute(99, "ChildContent", new RenderFragment(cell =>
                    {
                        cell.OpenComponent<CascadingValue<LanguageSelector>>(100);
                        cell.AddAttribute(101, "Value", languageSelector);
                        cell.AddAttribute(102, "ChildContent", new RenderFragment(cascade =>
                        {
                            cascade.OpenComponent<LocalizedStringInput>(103);
                            cascade.AddAttribute(104, "Label", localizationService.GetString<DocumentLanguageModel>(x => x.Pages.PublicDocument.Description));
                            cascade.AddAttribute(105, "Margin", Margin.Dense);
                            cascade.AddAttribute(106, "Variant", Variant.Outlined);
                            cascade.AddAttribute(107, "Value", publicDocument.Description);
                            cascade.AddAttribute(108, "ValueChanged",
                                EventCallback.Factory.Create<LocalizedString>(this, value => publicDocument.Description = value));
                            cascade.CloseComponent();
                        }));
                        cell.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                content.CloseComponent();
            }));
            steps.CloseComponent();

            // Step 4: summary and upload
            steps.OpenComponent<WizardStep>(110);
            steps.AddAttribute(111, "Description", localizationService.GetString<DocumentLanguageModel>(x => x.Dialogs.Summary));
            steps.AddAttribute(112, "ChildContent", new RenderFragment(content =>
            {
                // Shows the loading state while isLoading is true during the upload.
                content.OpenComponent<PageLoad>(113);
                content.AddAttribute(114, "IsLoading", isLoading);
                content.AddAttribute(115, "IsLoadingChanged",
                    EventCallback.Factory.Create<bool>(this, value => isLoading = value));
                content.CloseComponent();

                content.OpenComponent<MudStack>(117);
                content.AddAttribute(118, "Justify", Justify.Center);
                content.AddAttribute(119, "AlignItems", AlignItems.Center);
                content.AddAttribute(120, "ChildContent", new RenderFragment(stack =>
                {
                    stack.OpenComponent<MudText>(121);
                    stack.AddAttribute(122, "Align", Align.Center);
                    stack.AddAttribute(123, "ChildContent", new RenderFragment(text =>
                        text.AddContent(124, selectedFile?.Name)));
                    stack.CloseComponent();

                    stack.OpenComponent<MudText>(126);
                    stack.AddAttribute(127, "Align", Align.Center);
                    // A missing file is shown as size 0 through the null-coalescing fallback,
                    // instead of throwing.
                    stack.AddAttribute(128, "ChildContent", new RenderFragment(text =>
                        text.AddContent(129, FileHelpers.GetHumanReadableFileSize(selectedFile?.Size ?? 0L))));
                    stack.CloseComponent();

                    stack.OpenComponent<MudText>(131);
                    stack.AddAttribute(132, "Typo", Typo.subtitle1);
                    stack.AddAttribute(133, "Align", Align.Center);
                    stack.AddAttribute(134, "ChildContent", new RenderFragment(text =>
                    {
                        if (selectedDirectory != null)
                            text.AddContent(135, localizationService.GetString<DocumentLanguageModel>(x => x.Dialogs.SelectedItem, selectedDirectory.Text));
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudButton>(137);
                    stack.AddAttribute(138, "DisableElevation", true);
                    stack.AddAttribute(139, "Variant", Variant.Filled);
                    stack.AddAttribute(140, "Color", Color.Info);
                    // The upload button is active whatever the state; UploadFileButton itself
                    // returns silently when the file, directory or stream is missing.
                    stack.AddAttribute(141, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, UploadFileButton));
                    stack.AddAttribute(142, "ChildContent", new RenderFragment(button =>
                        button.AddContent(143, localizationService.GetString<CoreLanguageModel>(x => x.General.UploadFile))));
                    stack.CloseComponent();
                }));
                content.CloseComponent();
            }));
            steps.CloseComponent();
        }));
        // Captured so UploadFileButton can reset the wizard to its start after success.
        builder.AddComponentReferenceCapture(144, reference => wizard = (Wizard)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// The base initialization runs first, then the languages and root directories are loaded
    /// before the first full render with data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Builds one LanguageData per available culture, pairing it with its flag image path.
        selectedLanguages = localizationService.AvailableLanguages.Select(x => new LanguageData()
        {
            CultureInfo = x,
            LanguageFlagImagePath = localizationService.GetLanguageFlagImagePath(x)
        }).ToHashSet();

        // The call without a parent id is used for the top level of the tree; deeper levels are
        // loaded per node in LoadServerData.
        var dirs = await publicDocumentService.GetPublicDocumentDirectories(false);

        foreach (var dir in dirs)
        {
            directoryTreeItems.Add(new DirectoryTreeItem(dir.EntryId, dir.Name, false));
        }
    }

    /// <summary>
    /// Handles the hidden InputFile's change event, storing the picked file and marking the current
    /// step as done.
    /// </summary>
    private Task SelectFile(InputFileChangeEventArgs e)
    {
        selectedFile = e.File;
        // Caps the readable size at 512000 bytes; opening a larger file throws. The stream is
        // opened here, when the file is picked, and kept open until the upload in step 4 reads it.
        // The stream of an earlier pick is disposed and cleared first, so that a file over the cap
        // leaves no earlier file's bytes to be uploaded under its name.
        selectedFileStream?.Dispose();
        selectedFileStream = null;
        selectedFileStream = selectedFile.OpenReadStream(512000);

        // A picked file marks the active step with Success severity; otherwise the step goes back
        // to Normal.
        if (selectedFile != null)
            activestep?.SetSeverity(Severity.Success);
        else
            activestep?.SetSeverity(Severity.Normal);

        return Task.CompletedTask;
    }

    private async Task UploadFileButton()
    {
        // Guard for the step 4 button, which is not disabled when data is missing.
        if (selectedFile == null || selectedDirectory == null || selectedFileStream == null)
            return;

        // The file name and target directory are copied onto the record only now, so earlier
        // changes to the selection in steps 1 and 2 are all honored.
        publicDocument.FileName = selectedFile.Name;
        publicDocument.ParentDirectoryId = selectedDirectory.Id;

        isLoading = true;

        try
        {
            // The record is created first because the upload needs the EntryId the service
            // assigns; a null result ends the method with nothing uploaded.
            var savedPublicDocument = await publicDocumentService.Create(publicDocument);

            if (savedPublicDocument == null) 
                return;

            // Streams the file opened in SelectFile to the service under the new record's EntryId,
            // together with the browser-reported content type.
            var (docId, isSuccess) = await publicDocumentService.UploadPublicDocument(selectedFileStream, selectedFile.ContentType,
                savedPublicDocument.EntryId);

            // Both a document id and a success flag are needed; otherwise no toast is shown and
            // the wizard keeps its state so the user can retry.
            if (!docId.HasValue || !isSuccess) 
                return;
        
            popupService.ShowToast<CoreLanguageModel>(ToastType.Success, x => x.General.Success);
        
            // After success the wizard returns to its start and the file and directory selections
            // are cleared, which also relocks steps 1 and 2.
            wizard?.Reset();

            selectedDirectory = null;
            selectedFile = null;
            selectedFileStream = null;
        }
        finally
        {
            // Cleared however the method leaves, also when the record or the file isn't saved.
            isLoading = false;
        }
    }

    /// <summary>
    /// Called by the tree when the selected node changes; a null selection unmarks the current step
    /// by setting it back to Normal.
    /// </summary>
    private Task SelectedDirectoryChanged(DirectoryTreeItem directory)
    {
        selectedDirectory = directory;

        if (selectedDirectory != null)
            activestep?.SetSeverity(Severity.Success);
        else
            activestep?.SetSeverity(Severity.Normal);

        return Task.CompletedTask;
    }
    

    /// <summary>
    /// Asks the service for the directories under parentNode.Id, appends one DirectoryTreeItem per
    /// result to the node's Children, and returns that same set, so the node keeps its loaded
    /// children for later renders.
    /// </summary>
    public async Task<HashSet<DirectoryTreeItem>> LoadServerData(DirectoryTreeItem parentNode)
    {
        var dirs = await publicDocumentService.GetPublicDocumentDirectories(false,
            parentNode.Id);

        foreach (var child in dirs)
        {
            parentNode.Children.Add(new DirectoryTreeItem(child.EntryId, child.Name, false));
        }

        return parentNode.Children;
    }
}
