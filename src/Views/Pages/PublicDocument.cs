/*
 * Renders a signed-in page that lists public documents as a lazily expanded tree. Root directories
 * are loaded once on initialization, and each directory's subdirectories and documents are fetched
 * only when that node is expanded. Every tree row shows a localized name and optional description;
 * document rows also show the file extension, a readable size and, depending on UI settings,
 * download and delete buttons. Deleting asks for confirmation, calls the service, and on success
 * reloads the row's parent node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Velranex.Core.Implementations.Helpers;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.General;
using Velranex.Core.Views.Layouts;
using Velranex.Core.Views.ViewLogic;
using Velranex.Document.Interfaces.Services;
using Velranex.Document.Models.Languages;
using Velranex.Document.Models.PublicDocument;
using Velranex.Document.Models.UI;
using Velranex.Document.Shared;
using Velranex.Document.Views.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using PublicDocumentModel = Velranex.Document.Models.PublicDocument.PublicDocument;

namespace Velranex.Document.Views.Pages
{
    [Route("/publicdocument")]
    [Authorize]
    [Layout(typeof(AuthorizedLayout))]
    public class PublicDocument : UiElement
    {
        /// <summary>
        /// SVG markup strings passed as the Icon parameter; documentIcon is used both for the page
        /// header and for every document row.
        /// </summary>
        private const string documentIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 2c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6H6zm7 7V3.5L18.5 9H13z\"/>";
        private const string folderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V8c0-1.1-.9-2-2-2h-8l-2-2z\"/>";
        private const string downloadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
        private const string deleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

        [Inject]
        private PopupService popupService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private IJavaScriptService jsService { get; set; }

        [Inject]
        private IPublicDocumentService publicDocumentService { get; set; }

        [Inject]
        private ILocalizationService localization { get; set; }

        /// <summary>
        /// Picks the PublicDocument section of the document UI settings; the null-conditional
        /// leaves it null when that model is missing, and IsOperationAvailable below reads its
        /// Operations.
        /// </summary>
        public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object> UiSettingsSelector => CreateUiSettingsSelector<DocumentUiSettingsModel>(x => x?.PublicDocument);

        /// <summary>
        /// Root nodes of the tree. It starts empty, so the first render shows an empty tree until
        /// OnInitializedAsync replaces it with the loaded root directories.
        /// </summary>
        private HashSet<OptionallyDescribedEntity> TreeItems { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // When RenderInCurrentScope is false, nothing is rendered and the user is sent to
            // ./index instead.
            if (RenderInCurrentScope)
            {
                // Blazor sequence numbers are fixed literals so the renderer can match frames
                // between renders; they must stay constant per call site and must not be computed.
                builder.OpenComponent<ContentHeader>(0);
                builder.AddAttribute(1, "HeaderText", localization.GetString<DocumentLanguageModel>(x => x.Menu.PublicDocument));
                builder.AddAttribute(2, "Icon", documentIcon);
                builder.AddAttribute(3, "Class", "pa-2 my-2");
                builder.CloseComponent();

                builder.OpenComponent<MudPaper>(4);
                builder.AddAttribute(5, "Class", "pa-3 my-2");
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(paperBuilder =>
                {
                    paperBuilder.OpenComponent<MudTreeView<OptionallyDescribedEntity>>(7);
                    // MudTreeView calls ServerData with the expanded node to fetch its children,
                    // which routes into the entity overload of LoadServerData.
                    paperBuilder.AddAttribute(8, "ServerData", new Func<OptionallyDescribedEntity, Task<IReadOnlyCollection<TreeItemData<OptionallyDescribedEntity>>>>(async x => (await this.LoadServerData(x)).ToTreeItemData()));
                    paperBuilder.AddAttribute(9, "Items", this.TreeItems.ToTreeItemData());
                    paperBuilder.AddAttribute(10, "Hover", true);
                    paperBuilder.AddAttribute(11, "Width", "100%");
                    // Every node, directory or document, is drawn by BuildTreeItem with the node
                    // as the template context.
                    paperBuilder.AddAttribute(12, "ItemTemplate", (RenderFragment<TreeItemData<OptionallyDescribedEntity>>)(context => itemBuilder => this.BuildTreeItem(itemBuilder, context.Value!)));
                    paperBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                navigationManager.NavigateTo("./index");
            }
        }

        private void BuildTreeItem(RenderTreeBuilder builder, OptionallyDescribedEntity context)
        {
            builder.OpenComponent<MudTreeViewItem<OptionallyDescribedEntity>>(13);
            builder.AddAttribute(14, "Value", context);
            builder.AddAttribute(15, "IconColor", Color.Info);
            // Directories get the folder icon and are the only expandable nodes, so child loading
            // never runs for a document.
            builder.AddAttribute(16, "Icon", (context is PublicDocumentDirectory) ? folderIcon : documentIcon);
            builder.AddAttribute(17, "CanExpand", context is PublicDocumentDirectory);
            // The body template receives the MudTreeViewItem itself, which is passed on so a
            // delete can locate and refresh the item's parent.
            builder.AddAttribute(18, "BodyContent", (RenderFragment<MudTreeViewItem<OptionallyDescribedEntity>>)(treeViewItem => bodyBuilder => this.BuildTreeItemBody(bodyBuilder, context, treeViewItem)));
            builder.CloseComponent();
        }

        private void BuildTreeItemBody(RenderTreeBuilder builder, OptionallyDescribedEntity context, MudTreeViewItem<OptionallyDescribedEntity> treeViewItem)
        {
            builder.OpenComponent<MudStack>(19);
            builder.AddAttribute(20, "Row", true);
            builder.AddAttribute(21, "Justify", Justify.FlexEnd);
            builder.AddAttribute(22, "AlignItems", AlignItems.Center);
            builder.AddAttribute(23, "Class", "flex-grow-1 py-4");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                rowBuilder.OpenComponent<MudStack>(25);
                rowBuilder.AddAttribute(26, "Class", "flex-grow-1");
                rowBuilder.AddAttribute(27, "Spacing", 0);
                rowBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(nameBuilder =>
                {
                    nameBuilder.OpenComponent<MudText>(29);
                    // Name and description are passed through the localization service rather than
                    // shown raw.
                    nameBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(31, localization.GetString(context.Name))));
                    nameBuilder.CloseComponent();

                    // The second, smaller text line is emitted only when a description exists, so
                    // directories without one render just the name.
                    if (context.Description != null)
                    {
                        nameBuilder.OpenComponent<MudText>(32);
                        nameBuilder.AddAttribute(33, "Typo", Typo.body2);
                        nameBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(35, localization.GetString(context.Description))));
                        nameBuilder.CloseComponent();
                    }
                }));
                rowBuilder.CloseComponent();

                // Size, type and action buttons apply only to documents; directory rows end after
                // the name column.
                if (context is PublicDocumentModel document)
                {
                    rowBuilder.OpenComponent<MudStack>(36);
                    rowBuilder.AddAttribute(37, "Class", "flex-grow-1");
                    rowBuilder.AddAttribute(38, "Spacing", 0);
                    rowBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(infoBuilder =>
                    {
                        infoBuilder.OpenComponent<MudText>(40);
                        // The file type shown is the extension mapped from the document's MIME
                        // type by the MimeTypes library; it stays empty for a document without a
                        // file yet or of a type that the library doesn't know.
                        infoBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(42, MimeTypes.MimeTypeMap.GetExtension(document.MimeType ?? string.Empty, false))));
                        infoBuilder.CloseComponent();

                        infoBuilder.OpenComponent<MudText>(44);
                        infoBuilder.AddAttribute(45, "Typo", Typo.body2);
                        infoBuilder.AddAttribute(46, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddContent(47, localization.GetString<DocumentLanguageModel>(x => x.Pages.PublicDocument.Size));
                            textBuilder.AddMarkupContent(48, ": ");
                            textBuilder.OpenElement(49, "strong");
                            // The raw size is formatted by FileHelpers before display.
                            textBuilder.AddContent(50, FileHelpers.GetHumanReadableFileSize(document.Size));
                            textBuilder.CloseElement();
                        }));
                        infoBuilder.CloseComponent();
                    }));
                    rowBuilder.CloseComponent();

                    // The download button exists only when the public_download operation is
                    // enabled in the UI settings.
                    if (this.IsOperationAvailable<DocumentUiSettingsModel>(x => x.PublicDocument?.Operations,
                                                                           UiOperation.public_download))
                    {
                        rowBuilder.OpenComponent<MudIconButton>(51);
                        rowBuilder.AddAttribute(52, "Icon", downloadIcon);
                        rowBuilder.AddAttribute(53, "Variant", Variant.Filled);
                        rowBuilder.AddAttribute(54, "Class", "mr-3");
                        rowBuilder.AddAttribute(55, "Size", Size.Small);
                        rowBuilder.AddAttribute(56, "Color", Color.Primary);
                        // The button stays visible but disabled until the document status is
                        // Completed; for example, any status other than Completed gives Disabled =
                        // true.
                        rowBuilder.AddAttribute(57, "Disabled", document.Status != DocumentStatus.Completed);
                        rowBuilder.AddAttribute(58, "Title", localization.GetString<CoreLanguageModel>(x => x.General.Download));
                        rowBuilder.AddAttribute(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await this.DownloadDocument(context.EntryId)));
                        rowBuilder.CloseComponent();
                    }

                    // The delete button is gated separately by public_delete, so download and
                    // delete can each be shown without the other.
                    if (this.IsOperationAvailable<DocumentUiSettingsModel>(x => x.PublicDocument?.Operations,
                                                                           UiOperation.public_delete))
                    {
                        rowBuilder.OpenComponent<MudIconButton>(60);
                        rowBuilder.AddAttribute(61, "Icon", deleteIcon);
                        rowBuilder.AddAttribute(62, "Size", Size.Small);
                        rowBuilder.AddAttribute(63, "Title", localization.GetString<CoreLanguageModel>(x => x.General.Delete));
                        rowBuilder.AddAttribute(64, "Variant", Variant.Filled);
                        rowBuilder.AddAttribute(65, "Color", Color.Error);
                        rowBuilder.AddAttribute(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await this.DeleteDocument(treeViewItem, document)));
                        rowBuilder.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads only the root level; passing null selects top-level directories and skips the
        /// document query.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            this.TreeItems = await this.LoadServerData((int?)null);
        }

        /// <summary>
        /// Entry point used by the tree on expansion; it forwards the node's EntryId as the parent
        /// id.
        /// </summary>
        public async Task<HashSet<OptionallyDescribedEntity>> LoadServerData(OptionallyDescribedEntity parentNode)
            => await this.LoadServerData(parentNode.EntryId);

        /// <summary>
        /// Returns the children of a directory as one set, subdirectories first, then documents.
        /// </summary>
        public async Task<HashSet<OptionallyDescribedEntity>> LoadServerData(int? parentId)
        {
            // With no parent id, parentSelection is true and the service is asked for root
            // directories; with an id, for directories under that id.
            var directories = (await publicDocumentService.GetPublicDocumentDirectories(
                               parentDirectoryId: parentId,
                               parentSelection: !parentId.HasValue))
                              .Cast<OptionallyDescribedEntity>();

            // Documents are queried only for a concrete parent, filtering on ParentDirectoryId
            // equal to it, so documents never appear at the root level.
            if (parentId.HasValue)
            {
                var documents = (await this.publicDocumentService.Get(new QueryObject().AddFilter("ParentDirectoryId", parentId, FilterType.Equal, false)))
                                .Cast<OptionallyDescribedEntity>();

                directories = directories.Concat(documents);
            }

            // Materializing into a HashSet gives the set that is wrapped as MudTreeView's Items and
            // ServerData results.
            return directories.ToHashSet();
        }

        /// <summary>
        /// Fetches the document's stream and file name and hands them to the JavaScript service to
        /// start a browser download.
        /// </summary>
        public async Task DownloadDocument(int id)
        {
            var (fileStream, _, filename) = await publicDocumentService.DownloadPublicDocument(id);

            // A null stream ends the method silently; a missing file name falls back to
            // unknown_file.
            if (fileStream != null)
                await this.jsService.DownloadFile(fileStream, filename ?? "unknown_file");
        }

        /// <summary>
        /// The confirmation dialog is awaited first; any result other than Ok leaves the document
        /// untouched.
        /// </summary>
        private async Task DeleteDocument(MudTreeViewItem<OptionallyDescribedEntity> item, PublicDocumentModel document)
        {
            var result = await this.popupService.ShowMessageDialog(new()
            {
                CancelButtonText = this.localization.GetString<CoreLanguageModel>(x => x.General.Cancel),
                ConfirmButtonText = this.localization.GetString<CoreLanguageModel>(x => x.General.Delete),
                Type = DialogType.Deletion,
                Message = this.localization.GetString<DocumentLanguageModel>(x => x.Generals.DeleteMessage, document.Name),
                Title = this.localization.GetString<DocumentLanguageModel>(x => x.Generals.DeleteTitle)
            });

            if (result == PopupDialogResult.Ok)
            {
                // The callback passed to Delete makes the service show the default success message
                // through this page's popup service.
                var isDeleteSuccessed = await this.publicDocumentService.Delete(document.EntryId,
                                                                                x => x.ShowDefaultSuccessMessage(this.popupService));

                if (isDeleteSuccessed)
                {
                    // The item's parent is read through reflection from a non-public instance
                    // property named Parent. If that property is not found, the result is null and
                    // the tree is left as is even though the deletion succeeded.
                    var parent = (MudTreeViewItem<OptionallyDescribedEntity>)item
                                     .GetType()
                                     .GetProperty("Parent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?
                                     .GetValue(item);

                    if (parent is not null)
                    {
                        // Reloading the parent empties its items and loads them again, so the row
                        // disappears without reloading the whole tree.
                        await parent.ReloadAsync();
                    }
                }
            }
        }
    }
}
