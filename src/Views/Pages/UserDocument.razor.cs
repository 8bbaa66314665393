namespace Velranex.Document.Views.Pages;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Core.Interfaces.Services;
using Core.Models.General;
using Core.Models.General.Popup;
using Core.Models.Language;
using Core.Models.Technical.Query;
using Core.Models.UI;
using Core.Shared.UI;
using Core.Views.Components.Base;
using Core.Views.Components.DataGrid;
using Core.Views.Layouts;
using Core.Views.ViewLogic;

using Interfaces.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using Models.Languages;
using Models.UI;
using Models.UserDocument;

using MudBlazor;

using Shared;

/// <summary>
///     UiElement implementation for UserDocument to manage user documents.
/// </summary>
[Route("/userdocument")]
[Authorize]
[Layout(typeof(AuthorizedLayout))]
public partial class UserDocument : UiElement
{
    /// <summary>
    ///     Reference to dataGrid component
    /// </summary>
    private IDataGrid<Models.UserDocument.UserDocument>? dataGrid;
    
    // ReSharper disable RedundantDefaultMemberInitializer
    /// <summary>
    ///     String for filtering with document name
    /// </summary>
    private string? documentName = null;

    /// <summary>
    ///     String id to filter with category
    /// </summary>
    private string? category = null;
    // ReSharper restore RedundantDefaultMemberInitializer

    /// <summary>
    ///     UI settings selector
    /// </summary>
    public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object?> UiSettingsSelector
        => CreateUiSettingsSelector<DocumentUiSettingsModel>(x => x?.UserDocument);

    /// <summary>
    ///     Function for retrieving documents
    /// </summary>
    /// <param name="query">User query</param>
    /// <returns>List of documents matching query</returns>
    private async Task<IEnumerable<Models.UserDocument.UserDocument?>>
        GetPatientDocuments(QueryObject query)
        => await userDocumentService.Get(
            ComplexQueryBuilder(query));

    /// <summary>
    ///     Function for counting all documents matching user query
    /// </summary>
    /// <param name="query">User query</param>
    /// <returns>Count of all documents matching user query</returns>
    private async Task<int> CountEntities(QueryObject query) 
        => (int) await userDocumentService.GetCount(
            ComplexQueryBuilder(query));

    /// <summary>
    ///     Complex filter query builder
    /// </summary>
    /// <param name="query">User query</param>
    /// <returns>Query with filters</returns>
    private QueryObject ComplexQueryBuilder(QueryObject query)
    {
        if (!string.IsNullOrEmpty(documentName))
        {
            query.AddFilter(
                nameof(Models.UserDocument.UserDocument.DocumentName),
                documentName,
                FilterType.Contains);
        }

        if (!string.IsNullOrEmpty(category))
        {
            query.AddFilter(
                nameof(Models.UserDocument.UserDocument.Category),
                category,
                FilterType.Equal);
        }

        return query;
    }

    /// <summary>
    ///     Function for deletion of documents
    /// </summary>
    /// <param name="document">Document that should be deleted</param>
    private async Task DeleteDocument(Models.UserDocument.UserDocument document)
    {
        PopupSettings dialogOptions = new()
        {
            CancelButtonText = localizationService.GetString<CoreLanguageModel>(x => x.General.Cancel),
            ConfirmButtonText = localizationService.GetString<CoreLanguageModel>(x => x.General.Delete),
            Type = DialogType.YesNo,
            Message = localizationService.GetString<DocumentLanguageModel>(x => x.Generals.DeleteMessage,
                document.DocumentName),
            Title = localizationService.GetString<DocumentLanguageModel>(x => x.Generals.DeleteTitle)
        };
        PopupDialogResult result = await popupService.ShowMessageDialog(dialogOptions);
        if (result == PopupDialogResult.Confirm)
        {
            if (await userDocumentService.Delete(document.EntryId, response 
                    => DefaultErrorProvider.ShowDefaultDeleteSuccessMessage(response, popupService))
                && dataGrid != null)
            {
                await DataGridRefresh();
            }
        }
    }

    /// <summary>
    ///     Document download function
    /// </summary>
    /// <param name="document">Document that should be downloaded</param>
    private async Task DownloadDocument(Models.UserDocument.UserDocument document)
    {
        (System.IO.Stream? file, string? _, string? fileDownloadName) =
            await userDocumentService.DownloadUserDocument(document.EntryId);

        if (file != null)
        {
            await jsService.DownloadFile(file, fileDownloadName ?? "noname");
        }
    }

    /// <summary>
    ///     Function for refreshing datagrid
    /// </summary>
    /// <returns>Task</returns>
    private async Task DataGridRefresh()
    {
        await dataGrid!.RefreshData();
    }
}
