/*
 * Exercises the user document page through bUnit against documents seeded with Create and Upload
 * before each render. Each test seeds first, then renders, then waits for the grid, because rows
 * arrive asynchronously. Names reads the first cell of each body row, so assertions compare the
 * visible order. CreateReports builds a predictable mix of names, categories and sizes, which lets
 * one seeded set check the default order, paging and sorting together. Later tests change the UI
 * settings, local storage or dialog answers to reach the page's other paths.
 */
using Bunit;
using MudBlazor;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;
using Velranex.Document.Models.UI;
using UserDocumentPage = Velranex.Document.Views.Pages.UserDocument;

namespace Velranex.Document.Tests;

public class UserDocumentTests : DocumentTestContext
{
    /// <summary>
    /// Indexed with i % 7, so the twelfth report (i = 11) gets "Medication".
    /// </summary>
    private static readonly string[] Categories = ["Other", "Sst", "Diagnosis", "ImageResults", "Medication", "EnergyNutrition", "Informed"];

    /// <summary>Creates the documents one after another, the first the oldest; gives their names in that order.</summary>
    private async Task<List<string>> CreateReports(int count)
    {
        // Multiplying by 7 makes creation order differ from alphabetical order. With count 12, i =
        // 0, 1, 2 give A, H, C, and because 7 shares no factor with 12, all twelve letters are
        // distinct. With count 2 the names are Report A, then Report B.
        var names = Enumerable.Range(0, count).Select(i => $"Report {(char)('A' + i * 7 % count)}").ToList();
        for (var i = 0; i < count; i++)
            await Create("userdocument", new { DocumentName = names[i], Category = Categories[i % 7], FileName = $"report{i}.txt", Size = i });
        return names;
    }

    private static List<string> Names(IRenderedComponent<UserDocumentPage> page)
        => page.FindAll("tbody tr td:first-child").Select(x => x.TextContent.Trim()).ToList();

    [Fact]
    public async Task List_shows_newest_first_pages_through_the_total_and_sorts_by_a_clicked_header()
    {
        var names = await CreateReports(12);

        var page = RenderPage<UserDocumentPage>();

        // The default page size is ten, so the first page holds the ten newest documents.
        page.WaitForAssertion(() => Assert.Equal(names.AsEnumerable().Reverse().Take(10), Names(page)));
        Assert.Contains("Medication", page.Find("tbody tr").TextContent);
        Assert.Contains("11 bytes", page.Find("tbody tr").TextContent);
        Assert.Contains("1-10 of 12", page.Markup);
        // The third pager action button moves to the second page, which holds the two oldest
        // documents, still newest first.
        page.FindAll(".mud-table-pagination-actions button")[2].Click();
        page.WaitForAssertion(() => Assert.Equal(names.Take(2).Reverse(), Names(page)));
        page.FindAll(".sortable-column-header").First(x => x.TextContent.Contains("Document name")).Click();
        // Sorting by name stays on the second page, so it shows the last two of the twelve sorted
        // names, Report K and Report L.
        page.WaitForAssertion(() => Assert.Equal(names.Order().Skip(10), Names(page)));
    }

    [Fact]
    public async Task Starts_with_the_page_size_kept_in_local_storage()
    {
        await CreateReports(12);
        // A stored size of 50 lets all twelve documents fit on one page instead of ten.
        JSInterop.Setup<string?>("localStorage.getItem", "UserDocumentDataGrid").SetResult("50");

        var page = RenderPage<UserDocumentPage>();

        page.WaitForAssertion(() => Assert.Equal(12, Names(page).Count));
    }

    [Fact]
    public async Task Filters_keep_names_containing_the_text_in_any_case_and_one_category_and_refresh_loads_again()
    {
        await Create("userdocument", new { DocumentName = "Blood report", Category = "Diagnosis" });
        await Create("userdocument", new { DocumentName = "Old blood report", Category = "Medication" });
        await Create("userdocument", new { DocumentName = "X-ray", Category = "Diagnosis" });
        var page = RenderPage<UserDocumentPage>();
        page.WaitForAssertion(() => Assert.Equal(3, Names(page).Count));

        page.FindComponent<MudTextField<string>>().Find("input").Input("REPORT");
        // "X-ray" drops out, and the remaining two stay newest first.
        page.WaitForAssertion(() => Assert.Equal(["Old blood report", "Blood report"], Names(page)));
        var category = page.FindComponent<MudSelect<string>>();
        await category.InvokeAsync(() => category.Instance.SelectOption("Diagnosis"));
        page.WaitForAssertion(() => Assert.Equal(["Blood report"], Names(page)));

        await Create("userdocument", new { DocumentName = "New report", Category = "Diagnosis" });
        page.Find("button[title=Refresh]").Click();
        // The refreshed load still applies both filters, so the new Diagnosis report appears above
        // the older one.
        page.WaitForAssertion(() => Assert.Equal(["New report", "Blood report"], Names(page)));
    }

    [Fact]
    public async Task Download_saves_the_stored_file_under_its_file_name()
    {
        var id = await Create("userdocument", new { DocumentName = "Blood report", FileName = "blood.txt" });
        await Upload("userdocument", id, "haemoglobin"u8.ToArray(), "text/plain");
        var page = RenderPage<UserDocumentPage>();

        page.WaitForElement("button[title=Download]").Click();

        page.WaitForAssertion(() => Assert.Equal("blood.txt", Downloaded().FileName));
        Assert.Equal("haemoglobin"u8.ToArray(), Downloaded().Bytes);
    }

    [Fact]
    public async Task Delete_asks_then_deletes_and_reloads_the_grid()
    {
        await CreateReports(2);
        var page = RenderPage<UserDocumentPage>();

        page.WaitForElement("button[title=Delete]").Click();
        // Newest first puts Report B on the first row, so its Delete button is the one found.
        Dialogs.WaitForAssertion(() => Assert.Contains("Do you really want to delete Report B?", Dialogs.Markup));
        Dialogs.Find(".mud-dialog-actions .mud-button-text-primary").Click();

        page.WaitForAssertion(() => Assert.Equal(["Report A"], Names(page)));
        Assert.Single(await Query<object>("userdocument"));
        Assert.Equal(["Done successfully"], Toasts);
    }

    [Fact]
    public async Task Cancel_keeps_the_document()
    {
        await CreateReports(1);
        var page = RenderPage<UserDocumentPage>();

        page.WaitForElement("button[title=Delete]").Click();
        Dialogs.WaitForElement(".mud-message-box__cancel-button").Click();

        // Waiting for the dialog to close makes sure the cancel has finished before the store is
        // checked.
        Dialogs.WaitForAssertion(() => Assert.Empty(Dialogs.FindAll(".mud-dialog")));
        Assert.Single(await Query<object>("userdocument"));
        Assert.Empty(Toasts);
    }

    [Fact]
    public void Without_its_settings_section_the_page_renders_nothing_and_sends_the_user_to_the_index()
    {
        // Only a public document section is set, so the user document section is absent.
        UseUiSettings(new DocumentUiSettingsModel { PublicDocument = new() });

        var page = RenderPage<UserDocumentPage>();

        Assert.Empty(page.Markup.Trim());
        Assert.EndsWith("/index", Location);
    }

    [Fact]
    public async Task Without_an_operation_its_button_is_absent()
    {
        await CreateReports(1);
        UseUiSettings(new DocumentUiSettingsModel { UserDocument = new UiPageSettingsModel { Operations = [UiOperation.Delete] } });

        var page = RenderPage<UserDocumentPage>();

        // Waiting for Delete makes sure the row has loaded, so the missing Download button is not
        // just an empty grid.
        page.WaitForElement("button[title=Delete]");
        Assert.Empty(page.FindAll("button[title=Download]"));
    }
}
