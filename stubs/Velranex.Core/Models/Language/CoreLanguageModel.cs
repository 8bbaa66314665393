// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Models.Language;

/// <summary>The framework's English texts.</summary>
public class CoreLanguageModel
{
    public GeneralTexts General { get; set; } = new();
    public FilteringTexts Filtering { get; set; } = new();

    public class GeneralTexts
    {
        public string Download { get; set; } = "Download";
        public string Delete { get; set; } = "Delete";
        public string Cancel { get; set; } = "Cancel";
        public string Select { get; set; } = "Select";
        public string UploadFile { get; set; } = "Upload file";
        public string Success { get; set; } = "Done successfully";
        public string Error { get; set; } = "Something went wrong";
        public string Refresh { get; set; } = "Refresh";
    }

    public class FilteringTexts
    {
        public string Filter { get; set; } = "Filter";
    }
}
