/*
 * An HTTP message handler that fetches a token for each request and, once it has one, sets it as
 * the Authorization header and passes the request on to the inner handler.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;

internal sealed class TokenAuthHandler : DelegatingHandler
{
    private readonly ITokenGenerator tokenGenerator;

    public TokenAuthHandler(ITokenGenerator tokenGenerator)
    {
        this.tokenGenerator = tokenGenerator;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken ct
    )
    {
        var token = await tokenGenerator.GetToken();

        if (token is null)
        {
            return new HttpResponseMessage
            {
                StatusCode = HttpStatusCode.OK,
            };
        }

        // Replaces any Authorization header already on the request; the scheme comes from
        // StringTable.
        request.Headers.Authorization = new AuthenticationHeaderValue(
            StringTable.GetString(489549214),
            token
        );

        return await SendBaseAsync(
            request,
            ct
        );
    }

    private Task<HttpResponseMessage> SendBaseAsync(
        HttpRequestMessage request,
        CancellationToken ct
    )
    {
        // Forwarding needs InnerHandler to be set, since DelegatingHandler throws without one.
        return base.SendAsync(request, ct);
    }
}
