using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Metrics
{
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Добавляет в сервис коллекцию зависимости- IMetricsStaticInfo <br/>
        /// При помощи которого можно переопределить базовый класс MetricsStaticInfo
        /// </summary>
        /// <param name="services">Коллекция сервисов</param>
        public static IServiceCollection AddMetricsStaticInfo(this IServiceCollection services)
        {
            services.AddSingleton<global::OpenMetrics.Metrics.IMetricsStaticInfo, global::OpenMetrics.Metrics.MetricsStaticInfo>();
            return services;
        }
    }
}
