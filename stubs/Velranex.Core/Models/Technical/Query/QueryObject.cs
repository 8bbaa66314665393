// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Text.Json.Serialization;

namespace Velranex.Core.Models.Technical.Query;

/// <summary>A query sent as JSON to the back end: filters, then sortings, then offset and limit.</summary>
public class QueryObject
{
    public List<QueryFilter> Filters { get; set; } = new();
    public List<QuerySorting> Sortings { get; set; } = new();
    public int? Offset { get; set; }
    public int? Limit { get; set; }

    public QueryObject AddFilter(string field, object? value, FilterType type, bool ignoreCase = true)
    {
        Filters.Add(new QueryFilter(field, value, type, ignoreCase));
        return this;
    }

    public static QueryObject FromBasicParts(IEnumerable<QueryFilter> filters, IEnumerable<QuerySorting> sortings, int offset, int limit)
        => new() { Filters = filters.ToList(), Sortings = sortings.ToList(), Offset = offset, Limit = limit };

    public static QueryObject FromBasicParts(IEnumerable<QueryFilter> filters) => new() { Filters = filters.ToList() };
}

public record QueryFilter(string Field, object? Value, FilterType Type, bool IgnoreCase);

public record QuerySorting(string Field, bool Descending);

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum FilterType
{
    Equal,
    Contains
}
