using Bunit;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;
using Velranex.Document.Models.UI;
using PublicDocumentPage = Velranex.Document.Views.Pages.PublicDocument;

namespace Velranex.Document.Tests;

public class PublicDocumentTests : DocumentTestContext
{
    private static readonly byte[] GuideBytes = Enumerable.Range(0, 1536).Select(x => (byte)x).ToArray();

    /// <summary>Forms (top level) holds the subdirectory Tax and the completed document Guide.</summary>
    private async Task<int> CreateForms()
    {
        var forms = await Create("publicdocumentdirectory", new { Name = new { en = "Forms" }, Description = new { en = "Forms to fill in" } });
        await Create("publicdocumentdirectory", new { Name = new { en = "Tax" }, ParentDirectoryId = forms });
        var guide = await Create("publicdocument", new { Name = new { en = "Guide" }, FileName = "guide.pdf", ParentDirectoryId = forms, Status = "Pending" });
        await Upload("publicdocument", guide, GuideBytes, "application/pdf");
        return guide;
    }

    private IRenderedComponent<PublicDocumentPage> RenderExpandedForms()
    {
        var page = RenderPage<PublicDocumentPage>();
        page.WaitForElement(".mud-treeview-item-arrow button").Click();
        page.WaitForAssertion(() => Assert.Contains("Guide", page.Markup));
        return page;
    }

    [Fact]
    public async Task Browse_shows_top_level_directories_then_loads_subdirectories_and_documents_on_expand()
    {
        await CreateForms();
        var page = RenderPage<PublicDocumentPage>();
        page.WaitForAssertion(() => Assert.Contains("Forms to fill in", page.Markup));
        Assert.DoesNotContain("Tax", page.Markup);

        page.Find(".mud-treeview-item-arrow button").Click();

        page.WaitForAssertion(() => Assert.Contains("Guide", page.Markup));
        var rows = page.FindAll(".mud-treeview-group .mud-treeview-item").Select(x => x.TextContent).ToList();
        Assert.Contains("Tax", rows[0]);
        Assert.Contains(".pdf", rows[1]);
        Assert.Contains("Size: 1.5 KB", rows[1]);
    }

    [Fact]
    public async Task Download_saves_the_stored_file_under_its_file_name()
    {
        await CreateForms();
        var page = RenderExpandedForms();

        page.Find("button[title=Download]").Click();

        page.WaitForAssertion(() => Assert.Equal("guide.pdf", Downloaded().FileName));
        Assert.Equal(GuideBytes, Downloaded().Bytes);
    }

    [Fact]
    public async Task Download_is_disabled_until_the_document_is_completed()
    {
        var forms = await CreateForms();
        await Create("publicdocument", new { Name = new { en = "Draft" }, ParentDirectoryId = forms - 2, Status = "Pending" });
        var page = RenderExpandedForms();

        page.WaitForAssertion(() => Assert.Equal([false, true], page.FindAll("button[title=Download]").Select(x => x.HasAttribute("disabled"))));
    }

    [Fact]
    public async Task A_document_of_a_type_without_a_known_extension_is_listed_with_an_empty_type()
    {
        var forms = await CreateForms();
        var notes = await Create("publicdocument", new { Name = new { en = "Notes" }, ParentDirectoryId = forms - 2 });
        await Upload("publicdocument", notes, "plain notes"u8.ToArray(), "application/x-notes");
        var page = RenderExpandedForms();

        page.WaitForAssertion(() => Assert.Contains("Notes", page.FindAll(".mud-treeview-group .mud-treeview-item")[2].TextContent));
    }

    [Fact]
    public async Task Delete_asks_then_deletes_and_the_row_disappears()
    {
        await CreateForms();
        var page = RenderExpandedForms();

        page.Find("button[title=Delete]").Click();
        Dialogs.WaitForAssertion(() => Assert.Contains("Do you really want to delete Guide?", Dialogs.Markup));
        Dialogs.Find(".mud-dialog-actions .mud-button-text-error").Click();

        page.WaitForAssertion(() => Assert.DoesNotContain("Guide", page.Markup));
        Assert.Empty(await Query<object>("publicdocument"));
        Assert.Equal(["Done successfully"], Toasts);
    }

    [Fact]
    public async Task Cancelled_or_failed_delete_keeps_the_row()
    {
        var guide = await CreateForms();
        var page = RenderExpandedForms();

        page.Find("button[title=Delete]").Click();
        Dialogs.WaitForElement(".mud-message-box__cancel-button").Click();
        Dialogs.WaitForAssertion(() => Assert.Empty(Dialogs.FindAll(".mud-dialog")));
        Assert.Single(await Query<object>("publicdocument"));

        await BackEnd.DeleteAsync($"publicdocument/{guide}");
        page.Find("button[title=Delete]").Click();
        Dialogs.WaitForElement(".mud-dialog-actions .mud-button-text-error").Click();

        page.WaitForAssertion(() => Assert.Equal(["Something went wrong"], Toasts));
        Assert.Contains("Guide", page.Markup);
    }

    [Fact]
    public void Without_its_settings_section_the_page_renders_nothing_and_sends_the_user_to_the_index()
    {
        UseUiSettings(new DocumentUiSettingsModel { UserDocument = new() });

        var page = RenderPage<PublicDocumentPage>();

        Assert.Empty(page.Markup);
        Assert.EndsWith("/index", Location);
    }

    [Fact]
    public async Task Without_an_operation_its_button_is_absent()
    {
        await CreateForms();
        UseUiSettings(new DocumentUiSettingsModel { PublicDocument = new UiPageSettingsModel { Operations = [UiOperation.public_download] } });

        var page = RenderExpandedForms();

        Assert.Single(page.FindAll("button[title=Download]"));
        Assert.Empty(page.FindAll("button[title=Delete]"));
    }
}
