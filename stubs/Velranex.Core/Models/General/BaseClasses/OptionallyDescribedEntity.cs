// Stand-in of the Velranex.Core framework: only what the document module uses.
using Velranex.Core.Shared.General;

namespace Velranex.Core.Models.General.BaseClasses;

/// <summary>An entity with a localized name and an optional localized description.</summary>
public class OptionallyDescribedEntity
{
    public int EntryId { get; set; }
    public LocalizedString Name { get; set; } = new();
    public LocalizedString? Description { get; set; }
}
