using System.Text.Json.Serialization;

namespace Velranex.Document.Shared;

/// <summary>
/// Category of a user document, serialized as its name as the category filter sends it.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DocumentCategory
{
    Other,
    Sst,
    Diagnosis,
    ImageResults,
    Medication,
    EnergyNutrition,
    Informed
}
