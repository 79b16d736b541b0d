/*
 * Contract for backend reads: typed GETs that yield T or null, a raw response, and a HEAD
 * existence check. The GetAsync overloads differ only in how parameters become path segments or a
 * query string.
 */
using System.Net.Http;

namespace Cynolin.AutoDb.Services.Base;

public interface IApiClientService
{
    Task<T?> GetAsync<T>(string endpoint, string? parameter = null);
    Task<T?> GetAsync<T>(string endpoint, IEnumerable<string?> parameters);
    Task<T?> GetAsync<T>(string endpoint, Dictionary<string, string> parameters);
    Task<T?> GetAsync<T>(string endpoint, List<Tuple<string, string?>> parameters);
    Task<T?> GetAsync<T>(string endpoint, Dictionary<string, string> parameters, IEnumerable<string?> noNameParameters);
    Task<IEnumerable<T>?> GetEnumerableAsync<T>(string endpoint, string? parameter = null);
    Task<HttpResponseMessage> GetResponseAsync(string endpoint, string? parameter = null);
    Task<bool> UrlExists(string url);
}
