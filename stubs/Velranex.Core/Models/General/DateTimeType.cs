// Stand-in of the Velranex.Core framework: only what the document module uses.
namespace Velranex.Core.Models.General;

public enum DateTimeType
{
    Date
}
