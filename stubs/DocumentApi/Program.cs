// Stand-in of the document back end: a small ASP.NET minimal API whose entity sets
// (publicdocument, publicdocumentdirectory, userdocument, ...) are lists of JSON objects in memory.
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var caseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
var sets = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
var files = new Dictionary<(string Set, int Id), (byte[] Bytes, string MimeType)>();
var nextId = 0;

List<JsonObject> Set(string name) => sets.TryGetValue(name, out var set) ? set : sets[name] = new();
JsonObject? Find(string set, int id) => Set(set).FirstOrDefault(x => (int?)x["EntryId"] == id);
async Task<JsonObject> Read(HttpRequest request) => (await JsonNode.ParseAsync(request.Body, caseInsensitive))!.AsObject();

// Filters: Equal and Contains on any field in any case; a null value matches a missing or null field.
bool Matches(JsonObject record, JsonNode filter)
{
    var field = record[(string)filter["field"]!];
    var value = filter["value"];
    if (value is null)
        return field is null;
    var comparison = (bool?)filter["ignoreCase"] ?? true ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
    var text = field?.ToString() ?? string.Empty;
    return (string?)filter["type"] == "Contains" ? text.Contains(value.ToString(), comparison) : field is not null && text.Equals(value.ToString(), comparison);
}

int Compare(JsonNode? left, JsonNode? right) =>
    left is JsonValue l && l.TryGetValue<double>(out var x) && right is JsonValue r && r.TryGetValue<double>(out var y)
        ? x.CompareTo(y)
        : string.Compare(left?.ToString(), right?.ToString(), StringComparison.OrdinalIgnoreCase);

IEnumerable<JsonObject> Filtered(string set, JsonObject query) =>
    Set(set).Where(record => (query["filters"]?.AsArray() ?? []).All(filter => Matches(record, filter!)));

app.MapPost("{set}/query", async (string set, HttpRequest request) =>
{
    var query = await Read(request);
    lock (sets)
    {
        var records = Filtered(set, query);
        foreach (var sorting in (query["sortings"]?.AsArray() ?? []).Reverse())
        {
            var field = (string)sorting!["field"]!;
            var comparer = Comparer<JsonNode?>.Create(Compare);
            records = (bool?)sorting["descending"] == true ? records.OrderByDescending(x => x[field], comparer) : records.OrderBy(x => x[field], comparer);
        }
        return Results.Ok(records.Skip((int?)query["offset"] ?? 0).Take((int?)query["limit"] ?? int.MaxValue).ToList());
    }
});

app.MapPost("{set}/count", async (string set, HttpRequest request) =>
{
    var query = await Read(request);
    lock (sets)
        return Filtered(set, query).Count();
});

app.MapPost("{set}", async (string set, HttpRequest request) =>
{
    var record = await Read(request);
    lock (sets)
    {
        record["EntryId"] = ++nextId;
        record["CreatedAt"] = DateTime.UtcNow.ToString("o");
        Set(set).Add(record);
        return record;
    }
});

app.MapDelete("{set}/{id:int}", (string set, int id) =>
{
    lock (sets)
    {
        if (Find(set, id) is not { } record)
            return Results.NotFound();
        Set(set).Remove(record);
        files.Remove((set, id));
        return Results.Ok();
    }
});

app.MapPost("{set}/{id:int}/file", async (string set, int id, HttpRequest request) =>
{
    var file = (await request.ReadFormAsync()).Files[0];
    using var bytes = new MemoryStream();
    await file.CopyToAsync(bytes);
    lock (sets)
    {
        if (Find(set, id) is not { } record)
            return Results.NotFound();
        files[(set, id)] = (bytes.ToArray(), file.ContentType);
        record["MimeType"] = file.ContentType;
        record["Size"] = file.Length;
        record["FileUploadedAt"] = DateTime.UtcNow.ToString("o");
        record["Status"] = "Completed";
        return Results.Ok(id);
    }
});

app.MapGet("{set}/{id:int}/file", (string set, int id) =>
{
    lock (sets)
        return Find(set, id) is { } record && files.TryGetValue((set, id), out var file)
            ? Results.File(file.Bytes, file.MimeType, (string?)record["FileName"])
            : Results.NotFound();
});

app.Run();
