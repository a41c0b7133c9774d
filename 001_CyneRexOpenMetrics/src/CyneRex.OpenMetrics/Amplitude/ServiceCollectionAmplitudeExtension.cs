/*
 * Registers the metrics upload pipeline in the service collection: a singleton event store and
 * producer, a typed HTTP client for the uploader, a batch builder and a background hosted service.
 * Options for the key holder and for backoff are configured alongside.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Amplitude;

public static class ServiceCollectionAmplitudeExtension
{
    public static IServiceCollection UseAmplitudeMetricsServices(this IServiceCollection services)
    {
        // The Uri constructor throws during registration if this string is not an absolute URI.
        var baseUri = new Uri(StringTable.GetString(489548808));
        var apiKey = StringTable.GetString(489548837);

        services.AddSingleton<EventStore>();

        services.AddSingleton<IAmplitudeProducer, AmplitudeEventSender>();

        services
            .AddHttpClient<EventUploader>()
            .ConfigureHttpClient(client =>
            {
                client.BaseAddress = baseUri;
            });

        services.AddSingleton<AmplitudeBatchBuilder>().Configure<StringBox>(options =>
        {
            options.SetValue(apiKey);
        });

        services.AddHostedService<PeriodicWorkerService>()
            .Configure<BackoffSettings>(options =>
            {
                options.InitialDelay = 30;
                options.MaxDelay = 120;
                options.MaxFailures = 30;
            });
        return services;
    }
}
