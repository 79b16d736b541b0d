/*
 * Sends authenticated HTTP requests to the backend through one HttpClient that is set up at
 * construction. With Apim on, it uses the Apim URL and a subscription-key header; otherwise it
 * uses the Apil URL and Basic authentication. The GET methods turn an endpoint and its parameters
 * into a relative URL through a BuildApiUrl overload. That overload adds a version prefix when
 * Apim is off, then path segments, a query string or both. Every public method throws
 * InternetException when there is no Internet access, and also when an HttpRequestException
 * occurs, after logging it. A non-success status gives null, default or false, except in
 * GetResponseAsync, which returns the response as it is.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Web;
using Cynolin.AutoDb.Constants;
using Cynolin.AutoDb.Models;
using Cynolin.AutoDb.Models.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Networking;

namespace Cynolin.AutoDb.Services.Base;

public class ApiClientService : IApiClientService
{
    /// <summary>
    /// One client is shared by all requests. Its BaseAddress makes the URLs built here relative,
    /// and its default headers carry the credentials.
    /// </summary>
    private readonly HttpClient _client;
    private readonly IOptions<BackendSettings> _config;
    private readonly ILogger<ApiClientService> _logger;
    private readonly IConnectivity _connectivity;

    public ApiClientService(IOptions<BackendSettings> config, ILogger<ApiClientService> logger, IConnectivity connectivity)
    {
        _config = config ?? throw new ArgumentNullException(nameof(config));
        _logger = logger;
        _connectivity = connectivity;

        // This must run after _config is assigned, because GetHttpClient reads _config.Value to
        // choose the base address and credentials.
        _client = GetHttpClient();
    }

    public async Task<IEnumerable<T>?> GetEnumerableAsync<T>(string endpoint, string? parameter = null)
    {
        // A null parameter still becomes a segment: endpoint "e" with no parameter builds "e/",
        // because AddNoNameParameters appends "/" followed by an empty string.
        var uri = BuildApiUrl(endpoint, new List<string?>() { parameter });
        CheckConnectivity();

        try
        {
            var response = await _client.GetAsync(uri);

            if (response.IsSuccessStatusCode)
            {
                // Unlike GetAsyncInternal, this method does not catch a JsonException from a
                // malformed body, so it reaches the caller.
                return await response.Content.ReadFromJsonAsync<IEnumerable<T>>();
            }

            return null;
        }
        catch (HttpRequestException exception)
        {
            _logger.LogError($"GetEnumerableAsync - {exception.Message} - {exception.InnerException?.Message}");

            // The caller gets only InternetException; the exception and inner messages are kept
            // only in the log.
            throw new InternetException();
        }
    }

    public async Task<T?> GetAsync<T>(string endpoint, string? parameter = null)
    {
        var uri = BuildApiUrl(endpoint, new List<string?>() { parameter });

        return await GetAsyncInternal<T>(uri);
    }

    /// <summary>
    /// Each value becomes a path segment in order, e.g. ["a", "b"] on endpoint "e" gives "e/a/b".
    /// </summary>
    public async Task<T?> GetAsync<T>(string endpoint, IEnumerable<string?> parameters)
    {
        var uri = BuildApiUrl(endpoint, parameters);

        return await GetAsyncInternal<T>(uri);
    }

    /// <summary>
    /// Pairs become a query string with URL-encoded values, e.g. {q: "a b"} gives "e?q=a+b"; an
    /// empty dictionary leaves "e?".
    /// </summary>
    public async Task<T?> GetAsync<T>(string endpoint, Dictionary<string, string> parameters)
    {
        var uri = BuildApiUrl(endpoint, parameters);

        return await GetAsyncInternal<T>(uri);
    }

    /// <summary>
    /// Path segments come before the query, e.g. segments ["7"] and {q: "x"} give "e/7?q=x".
    /// </summary>
    public async Task<T?> GetAsync<T>(string endpoint, Dictionary<string, string> parameters,
        IEnumerable<string?> noNameParameters)
    {
        var uri = BuildApiUrl(endpoint, parameters, noNameParameters);

        return await GetAsyncInternal<T>(uri);
    }

    /// <summary>
    /// A tuple list lets a key repeat, e.g. [("id","1"),("id","2")] gives "e?id=1&amp;id=2"; a null
    /// value yields "id=".
    /// </summary>
    public async Task<T?> GetAsync<T>(string endpoint, List<Tuple<string, string?>> parameters)
    {
        var uri = BuildApiUrl(endpoint, parameters);

        return await GetAsyncInternal<T>(uri);
    }

    /// <summary>
    /// The response is returned for any status and is not disposed here, so the caller reads and
    /// releases it.
    /// </summary>
    public async Task<HttpResponseMessage> GetResponseAsync(string endpoint, string? parameter = null)
    {
        var uri = BuildApiUrl(endpoint, new List<string?>() { parameter });
        CheckConnectivity();

        try
        {
            return await _client.GetAsync(uri);
        }
        catch (HttpRequestException exception)
        {
            _logger.LogError($"GetResponseAsync - {exception.Message} - {exception.InnerException?.Message}");

            throw new InternetException();
        }
    }

    /// <summary>
    /// The url is sent as given, not through BuildApiUrl, so no version prefix is added; a relative
    /// url resolves against BaseAddress.
    /// </summary>
    public async Task<bool> UrlExists(string url)
    {
        CheckConnectivity();

        try
        {
            var response = await _client.SendAsync(new HttpRequestMessage(HttpMethod.Head, url));

            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException exception)
        {
            _logger.LogError($"UrlExists - {exception.Message} - {exception.InnerException?.Message}");

            throw new InternetException();
        }
    }

    /// <summary>
    /// Returns default for any non-success status, like GetEnumerableAsync; a body that is not
    /// valid JSON for T is logged and gives default, not an exception.
    /// </summary>
    private async Task<T?> GetAsyncInternal<T>(string url)
    {
        CheckConnectivity();

        try
        {
            var response = await _client.GetAsync(url);

            if (!response.IsSuccessStatusCode)
            {
                return default;
            }

            return await response.Content.ReadFromJsonAsync<T>();
        }
        catch (HttpRequestException exception)
        {
            _logger.LogError($"GetAsync - {exception.Message} - {exception.InnerException?.Message}");

            throw new InternetException();
        }
        catch (System.Text.Json.JsonException exception)
        {
            _logger.LogError($"GetAsync - {exception.Message} - {exception.InnerException?.Message}");
            return default;
        }
    }

    private string BuildApiUrl(string endpoint, IEnumerable<string?>? parameters = null)
    {
        var uri = GetEndpointUriWithVersion(endpoint);
        uri = AddNoNameParameters(uri, parameters);

        return uri.ToString();
    }

    private string BuildApiUrl(string endpoint, Dictionary<string, string>? parameters = null, IEnumerable<string?>? noNameParameters = null)
    {
        var uri = GetEndpointUriWithVersion(endpoint);
        uri = AddNoNameParameters(uri, noNameParameters);
        uri = AddDictionaryParameters(uri, parameters);

        var result = uri.ToString();

        // Removes the "&" left after the last pair, e.g. "e?a=1&b=2&" becomes "e?a=1&b=2".
        if (result.EndsWith('&'))
        {
            result = result.Substring(0, result.Length - 1);
        }
        
        return result;
    }

    private string BuildApiUrl(string endpoint, List<Tuple<string, string?>>? parameters = null)
    {
        var uri = GetEndpointUriWithVersion(endpoint);

        if (parameters != null)
        {
            uri.Append("?");

            foreach (var parameter in parameters)
            {
                // Only the value is URL-encoded; the key is inserted verbatim.
                uri.Append($"{parameter.Item1}={HttpUtility.UrlEncode(parameter.Item2)}&");
            }
        }

        var result = uri.ToString();

        if (result.EndsWith('&'))
        {
            result = result.Substring(0, result.Length - 1);
        }

        return result;
    }

    private StringBuilder AddNoNameParameters(StringBuilder uri, IEnumerable<string?>? parameters = null)
    {
        if (parameters != null)
        {
            foreach (var parameter in parameters)
            {
                // Segments are not URL-encoded, so a value containing "/" produces extra segments.
                uri.Append($"/{parameter}");
            }
        }

        return uri;
    }

    private StringBuilder AddDictionaryParameters(StringBuilder uri, Dictionary<string, string>? parameters = null)
    {
        if (parameters != null)
        {
            uri.Append('?');

            foreach (var parameter in parameters)
            {
                uri.Append($"{parameter.Key}={HttpUtility.UrlEncode(parameter.Value)}&");
            }
        }

        return uri;
    }

    /// <summary>
    /// With Apim on, the endpoint is used unchanged. Otherwise, each ApiConstants prefix that the
    /// endpoint starts with puts its version segment in front. The checks are independent, so an
    /// endpoint matching several prefixes gets several segments in the order written, and one
    /// matching none gets none.
    /// </summary>
    private StringBuilder GetEndpointUriWithVersion(string endpoint)
    {
        var uri = new StringBuilder();

        if (!_config.Value.UseApim)
        {
            if (endpoint.StartsWith(ApiConstants.Fahrzeugdaten))
            {
                uri.Append(ApiConstants.FahrzeugdatenApilVersion);
            }

            if (endpoint.StartsWith(ApiConstants.Crashtest))
            {
                uri.Append(ApiConstants.CrashtestApilVersion);
            }

            if (endpoint.StartsWith(ApiConstants.Rueckrufe))
            {
                uri.Append(ApiConstants.RueckrufeApilVersion);
            }

            if (endpoint.StartsWith(ApiConstants.Gebrauchtwageninfos))
            {
                uri.Append(ApiConstants.GebrauchtwageninfosApilVersion);
            }
        }

        uri.Append(endpoint);

        return uri;
    }

    private HttpClient GetHttpClient()
    {
        // The handler decompresses gzip and deflate response bodies automatically.
        var client = new HttpClient(GetHttpClientHandler(false));

        if (_config.Value.UseApim)
        {
            client.BaseAddress = new Uri(_config.Value.Apim.Url);
            // The key is a default header, so every request through this client carries it.
            client.DefaultRequestHeaders.Add("ocp-apim-subscription-key", _config.Value.Apim.SubscriptionKey);
        }
        else
        {
            client.BaseAddress = new Uri(_config.Value.Apil.Url);

            // Encoding "user:password" as ASCII turns any non-ASCII character into "?" before the
            // Base64 step.
            var authHeader = Convert.ToBase64String(Encoding.ASCII.GetBytes(_config.Value.Apil.User + ":" + _config.Value.Apil.Password));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authHeader);
        }

        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        return client;
    }

    private HttpClientHandler GetHttpClientHandler(bool insecure = false)
    {
        return new HttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        };
    }

    /// <summary>
    /// Any access level other than full Internet, such as Local or ConstrainedInternet, throws
    /// before a request is sent.
    /// </summary>
    private void CheckConnectivity()
    {
        if (_connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            throw new InternetException();
        }
    }
}
