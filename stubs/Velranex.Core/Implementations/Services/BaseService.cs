// Stand-in of the Velranex.Core framework: only what the document module uses.
using System.Net.Http.Json;
using Velranex.Core.Models.Technical.Query;

namespace Velranex.Core.Implementations.Services;

/// <summary>Reads and writes one entity set of the back end over HTTP.</summary>
public abstract class BaseService<TEntity>(HttpClient httpClient, string entitySet)
{
    protected HttpClient HttpClient => httpClient;

    protected string EntitySet => entitySet;

    public async Task<IEnumerable<TEntity?>> Get(QueryObject query)
        => await (await httpClient.PostAsJsonAsync($"{entitySet}/query", query)).Content.ReadFromJsonAsync<List<TEntity?>>() ?? [];

    public async Task<long> GetCount(QueryObject query)
        => await (await httpClient.PostAsJsonAsync($"{entitySet}/count", query)).Content.ReadFromJsonAsync<long>();

    /// <summary>The saved record, or null when the back end refused it.</summary>
    public async Task<TEntity?> Create(TEntity entity)
    {
        var response = await httpClient.PostAsJsonAsync(entitySet, entity);
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<TEntity>() : default;
    }

    /// <summary>Hands the response to the handler and tells whether the record was deleted.</summary>
    public async Task<bool> Delete(int id, Action<HttpResponseMessage> responseHandler)
    {
        var response = await httpClient.DeleteAsync($"{entitySet}/{id}");
        responseHandler(response);
        return response.IsSuccessStatusCode;
    }

    /// <summary>The stored file of a record with its MIME type and file name, or nulls when there is none.</summary>
    protected async Task<(Stream?, string?, string?)> GetFile(int id)
    {
        var response = await httpClient.GetAsync($"{entitySet}/{id}/file");
        if (!response.IsSuccessStatusCode)
            return (null, null, null);
        var headers = response.Content.Headers;
        return (await response.Content.ReadAsStreamAsync(), headers.ContentType?.MediaType, headers.ContentDisposition?.FileNameStar ?? headers.ContentDisposition?.FileName);
    }
}
