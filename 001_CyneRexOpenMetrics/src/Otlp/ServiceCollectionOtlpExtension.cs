using System;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Meters;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;

namespace CyneRex.OpenMetrics.Otlp
{
    public static class ServiceCollectionOtlpExtension
    {
        /// <summary>
        /// Добавление отправки otlp метрик
        /// </summary>
        /// <param name="services"></param>
        /// <param name="url">Адрес, на который будет отправлять otlp метрик</param>
        /// <param name="configure">
        /// делегат,используется для добавления в meter провайдер других meter-ов
        /// </param>
        /// <returns></returns>
        public static IServiceCollection AddOtlpMetrics(this IServiceCollection services, Func<string> url, Action<MeterProviderBuilder> configure)
        {
            services.AddOpenTelemetry().WithMetrics(meterProviderBuilder =>
            {
                meterProviderBuilder
                .AddOtlpExporter((options, _) =>
                    {
                        options.Protocol = OtlpExportProtocol.HttpProtobuf;
                        options.Endpoint = new Uri(url?.Invoke());
                    })
                .AddDiagnosticsHardwareInfoMetrics()
                .AddDiagnosticsSoftwareMetrics();

                configure(meterProviderBuilder);
            });
            return services;
        }
    }
}
