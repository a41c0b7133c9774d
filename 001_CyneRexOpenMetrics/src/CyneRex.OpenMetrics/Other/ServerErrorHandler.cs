/*
 * Message handler that turns any response with status 500 or above into an HttpRequestException;
 * responses with lower codes pass through unchanged.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ServerErrorHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var response = await base.SendAsync(request, cancellationToken);
        EnsureNoServerError(response);
        return response;
    }

    private static void EnsureNoServerError(HttpResponseMessage response)
    {
        if ((int)response.StatusCode < 500)
            return;

        // The caller never receives this response, so it is released here before throwing.
        response.Dispose();
        throw new HttpRequestException(string.Format(StringTable.GetString(489549132), response.StatusCode), null);
    }
}
