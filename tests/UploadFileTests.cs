/*
 * bUnit tests that seed a back end with a directory Forms and its child Tax, render the UploadFile
 * wizard, and drive it by picking a file, expanding the tree, choosing Tax, typing a name and
 * pressing Next. They then check Next's enabled state, the toasts, the stored documents and the
 * stored file bytes. RenderWizard must run first, because it assigns page, which every other
 * helper reads.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using Velranex.Core.Views.Components.Language;
using Velranex.Core.Views.Components.Wizard;
using Velranex.Document.Shared;
using Velranex.Document.Views.Pages;

namespace Velranex.Document.Tests;

public class UploadFileTests : DocumentTestContext
{
    /// <summary>
    /// The literal is 17 ASCII bytes, which is why the tests wait for "17 bytes" in the markup
    /// after picking it.
    /// </summary>
    private static readonly byte[] FileBytes = "%PDF-1.4 tax form"u8.ToArray();

    private IRenderedComponent<UploadFile> page = default!;

    /// <summary>
    /// Single throws unless exactly one MudButton's markup contains "Next", so this also checks
    /// there is one Next button.
    /// </summary>
    private bool NextIsOpen => !page.FindComponents<MudButton>().Single(x => x.Markup.Contains("Next")).Instance.Disabled;

    /// <summary>Renders the wizard over the directory Forms with its subdirectory Tax; gives Tax's id.</summary>
    private async Task<int> RenderWizard()
    {
        var forms = await Create("publicdocumentdirectory", new { Name = new { en = "Forms" } });
        var tax = await Create("publicdocumentdirectory", new { Name = new { en = "Tax" }, ParentDirectoryId = forms });
        page = RenderPage<UploadFile>();
        page.WaitForAssertion(() => Assert.Contains("Forms", page.Markup));
        return tax;
    }

    private void SelectFile() => page.FindComponent<InputFile>()
        .UploadFiles(InputFileContent.CreateFromBinary(FileBytes, "tax.pdf", contentType: "application/pdf"));

    private void GoNext() => page.FindComponents<MudButton>().Single(x => x.Markup.Contains("Next")).Find("button").Click();

    private void SelectTax()
    {
        // Clicks the first tree arrow to expand Forms so that Tax is rendered; WaitForAssertion
        // retries the click on Tax until that item appears.
        page.Find(".mud-treeview-item-arrow button").Click();
        page.WaitForAssertion(() => page.FindAll(".mud-treeview-item-content").Single(x => x.TextContent.Contains("Tax")).Click());
    }

    private void TypeName(string text)
    {
        // Writes the same text into every input of the first LocalizedStringInput, so each
        // language field gets the name.
        foreach (var input in page.FindComponents<LocalizedStringInput>()[0].FindAll("input"))
            input.Input(text);
    }

    /// <summary>Goes from the picked file through the directory Tax and the given name to the upload button.</summary>
    private IElement GoToUploadButton(string name)
    {
        GoNext();
        SelectTax();
        // Waits for the selection to render before pressing Next, since Next stays disabled until
        // a directory is chosen.
        page.WaitForAssertion(() => Assert.Contains("Selected: Tax", page.Markup));
        GoNext();
        TypeName(name);
        GoNext();
        return page.FindComponents<MudButton>().Single(x => x.Markup.Contains("Upload file")).Find("button");
    }

    [Fact]
    public async Task Upload_creates_the_document_in_the_chosen_directory_stores_its_file_and_returns_to_step_one()
    {
        var tax = await RenderWizard();

        SelectFile();
        page.WaitForAssertion(() => Assert.Contains("17 bytes", page.Markup));
        GoToUploadButton("Tax form").Click();

        page.WaitForAssertion(() => Assert.DoesNotContain("tax.pdf", page.Markup));
        // Step one is recognised by reference equality between the first WizardStep and the
        // wizard's ActiveStep.
        Assert.Same(page.FindComponents<WizardStep>()[0].Instance, page.FindComponent<Wizard>().Instance.ActiveStep);
        Assert.Equal(["Done successfully"], Toasts);
        var document = Assert.Single(await Query<Models.PublicDocument.PublicDocument>("publicdocument"));
        Assert.Equal(("Tax form", tax, DocumentStatus.Completed), (document.Name["en"], document.ParentDirectoryId, document.Status));
        Assert.Equal(FileBytes, await BackEnd.GetByteArrayAsync($"publicdocument/{document.EntryId}/file"));
    }

    [Fact]
    public async Task A_file_over_the_size_cap_picked_after_another_uploads_nothing_under_its_name()
    {
        await RenderWizard();

        SelectFile();
        page.WaitForAssertion(() => Assert.Contains("17 bytes", page.Markup));
        // The test expects picking a 512001-byte file to throw IOException out of UploadFiles.
        Assert.Throws<IOException>(() => page.FindComponent<InputFile>()
            .UploadFiles(InputFileContent.CreateFromBinary(new byte[512001], "big.pdf", contentType: "application/pdf")));
        // Awaited so the click handler finishes before the toasts and stored documents are
        // checked.
        await GoToUploadButton("Big form").ClickAsync(new());

        Assert.Empty(Toasts);
        Assert.Empty(await Query<Models.PublicDocument.PublicDocument>("publicdocument"));
    }

    [Fact]
    public async Task Next_stays_closed_until_a_file_a_directory_and_a_valid_name_are_given()
    {
        await RenderWizard();

        Assert.False(NextIsOpen);
        SelectFile();
        page.WaitForAssertion(() => Assert.True(NextIsOpen));
        GoNext();
        Assert.False(NextIsOpen);
        SelectTax();
        page.WaitForAssertion(() => Assert.True(NextIsOpen));
        GoNext();
        Assert.False(NextIsOpen);
        // A name of only a space does not enable Next.
        TypeName(" ");
        Assert.False(NextIsOpen);
        TypeName("Tax form");
        Assert.True(NextIsOpen);
    }
}
