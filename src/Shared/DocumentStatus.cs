using System.Text.Json.Serialization;

namespace Velranex.Document.Shared;

/// <summary>
/// Status of a public document: the back end sets Completed once its file is stored.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DocumentStatus
{
    Pending,
    Completed
}
