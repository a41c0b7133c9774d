/*
 * Posts an event batch as JSON through the injected HttpClient and returns the response body as
 * text. PostPayloadAsync serializes and wraps the batch, then SendRequestAsync sends it and turns
 * a non-success status into an exception.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class EventUploader
{
    private readonly HttpClient _httpClient;

    public EventUploader(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<string> PostPayloadAsync(
        EventBatch body,
        CancellationToken ct = default
    )
    {
        // No RequestUri is set, so HttpClient sends the request to its BaseAddress.
        using var request = new HttpRequestMessage
        {
            Method = HttpMethod.Post,
        };

        // Null members such as an unset Options are left out of the JSON.
        var bodyJson = JsonConvert.SerializeObject(
            body,
            Formatting.Indented,
            new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
            }
        );

        request.Content = new StringContent(
            bodyJson,
            Encoding.UTF8,
            StringTable.GetString(489548899)
        );

        return await SendRequestAsync(
            request,
            ct
        );
    }

    private async Task<string> SendRequestAsync(
        HttpRequestMessage request,
        CancellationToken ct
    )
    {
        var response = await _httpClient.SendAsync(request, ct);

        // Throws HttpRequestException for non-2xx statuses, so callers only receive bodies of
        // successful responses.
        response.EnsureSuccessStatusCode();

        return await response
            .Content
            .ReadAsStringAsync();
    }
}
