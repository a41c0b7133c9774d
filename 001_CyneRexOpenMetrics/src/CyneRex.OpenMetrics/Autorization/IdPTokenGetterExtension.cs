/*
 * Registers a named HTTP client aimed at the identity provider, lets the caller customise its
 * builder, and applies the handler lifetime. It then registers a scoped token requester that takes
 * a factory-created client of the same name and the resolved endpoint resolver.
 */
using System;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization;

public static class IdPTokenGetterExtension
{
    public static IServiceCollection AddIdPTokenGetter(
        this IServiceCollection services,
        IdPOptions options,
        Action<IHttpClientBuilder> httpClientBuilderOptions = null)
    {
        var httpClientBuilder = services.AddHttpClient(StringTable.GetString(489549155),
            (client) =>
            {
                // Reads options.Uri each time a client is created, so a later SetUri still
                // applies.
                client.BaseAddress = options.Uri;
            });

        httpClientBuilderOptions?.Invoke(httpClientBuilder);

        httpClientBuilder.SetHandlerLifetime(options.HandlerLifetime);

        services.AddScoped<ITokenRequester>((s) =>
        {
            // Must match the registration name, or the factory returns a default client without
            // this base address.
            var httpClientName = StringTable.GetString(489549155);
            var httpClient = s.GetRequiredService<IHttpClientFactory>().CreateClient(httpClientName);
            var endpointResolver = s.GetRequiredService<IEndpointResolver>();
            return new HttpIdPTokenGetter(httpClient, endpointResolver);
        });

        return services;
    }
}
