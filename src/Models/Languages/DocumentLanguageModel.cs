/*
 * Holds the module's default English texts as nested groups of settable strings. Localization
 * lookups reach them through lambda paths such as x => x.Menu.PublicDocument or x =>
 * x.Generals.DeleteMessage.
 */
namespace Velranex.Document.Models.Languages;

/// <summary>
/// English texts of the document module.
/// </summary>
public class DocumentLanguageModel
{
    /// <summary>
    /// Every group starts as a new instance, so a lookup path only meets null if a group has been
    /// set to null.
    /// </summary>
    public MenuTexts Menu { get; set; } = new();
    public PageTexts Pages { get; set; } = new();
    public GeneralTexts Generals { get; set; } = new();
    public DialogTexts Dialogs { get; set; } = new();
    public DocumentCategoryTexts DocumentCategory { get; set; } = new();

    public class MenuTexts
    {
        /// <summary>
        /// These three names match the page sections of DocumentUiSettingsModel.
        /// </summary>
        public string PublicDocument { get; set; } = "Public documents";
        public string UploadFile { get; set; } = "Upload file";
        public string UserDocument { get; set; } = "My documents";
    }

    public class PageTexts
    {
        public PublicDocumentTexts PublicDocument { get; set; } = new();
        public UserDocumentTexts UserDocument { get; set; } = new();
    }

    public class PublicDocumentTexts
    {
        /// <summary>
        /// The public document page shows this label followed by ": " and the formatted size in
        /// bold.
        /// </summary>
        public string Size { get; set; } = "Size";
        public string Name { get; set; } = "Name";
        public string Description { get; set; } = "Description";
    }

    public class UserDocumentTexts
    {
        /// <summary>
        /// These property names match the fields of UserDocument: DocumentName, Category, FileName,
        /// Size and FileUploadedAt.
        /// </summary>
        public string DocumentName { get; set; } = "Document name";
        public string Category { get; set; } = "Category";
        public string FileName { get; set; } = "File name";
        public string Size { get; set; } = "Size";
        public string FileUploadedAt { get; set; } = "Uploaded at";
    }

    public class GeneralTexts
    {
        /// <summary>
        /// {0} is a format placeholder; the delete dialog fills it with the document's name.
        /// </summary>
        public string DeleteMessage { get; set; } = "Do you really want to delete {0}?";
        public string DeleteTitle { get; set; } = "Delete document";
    }

    public class DialogTexts
    {
        public string SelectFile { get; set; } = "Select file";
        public string Directory { get; set; } = "Directory";
        /// <summary>
        /// This text takes one format argument in {0}.
        /// </summary>
        public string SelectedItem { get; set; } = "Selected: {0}";
        public string Data { get; set; } = "Data";
        public string Summary { get; set; } = "Summary";
    }

    /// <summary>
    /// A text for each DocumentCategory.
    /// </summary>
    public class DocumentCategoryTexts
    {
        /// <summary>
        /// There are seven properties here, one for each of the seven DocumentCategory members and
        /// named the same way.
        /// </summary>
        public string Other { get; set; } = "Other";
        public string Sst { get; set; } = "SST";
        public string Diagnosis { get; set; } = "Diagnosis";
        public string ImageResults { get; set; } = "Image results";
        public string Medication { get; set; } = "Medication";
        public string EnergyNutrition { get; set; } = "Energy and nutrition";
        public string Informed { get; set; } = "Informed consent";
    }
}
