/*
 * Endpoint resolver that returns an empty relative URI for every request.
 */
using System;

internal sealed class EmptyBaseAddressProvider : IEndpointResolver
{
    public Uri Resolve(EndpointRequest request)
    {
        return new Uri(string.Empty, UriKind.Relative);
    }
}
