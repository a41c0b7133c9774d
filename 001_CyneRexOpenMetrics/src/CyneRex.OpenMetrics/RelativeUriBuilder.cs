/*
 * Builds a relative URI from a request's name, for example api/metrics/cpu/data for the name cpu.
 */
using System;

internal sealed class RelativeUriBuilder : IEndpointResolver
{
    public Uri Resolve(EndpointRequest request)
    {
        return new Uri("api/metrics/" + request.GetName() + "/data", UriKind.Relative);
    }
}
