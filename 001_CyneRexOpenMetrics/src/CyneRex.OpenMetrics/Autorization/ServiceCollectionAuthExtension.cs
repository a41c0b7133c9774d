/*
 * Registers token acquisition and outgoing-request authorization in a dependency injection
 * container through two extension methods. AddOAuth builds the identity-provider options and
 * registers the token getter, memory cache and a singleton ITokenGenerator. AddOtlpAuth attaches
 * TokenAuthHandler to one named HTTP client.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization
{
    public static class ServiceCollectionAuthExtension
    {
        /// <summary>
        /// Добавление Авторизации Сервисов
        /// </summary>
        /// <param name="services">Коллекция сервисов</param>
        /// <param name="url">
        /// Метод, возвращающий адрес Connect сервера
        /// </param>
        /// <returns></returns>
        public static IServiceCollection AddOAuth(this IServiceCollection services, Func<string> url)
        {
            services.AddSingleton<IEndpointResolver, EmptyBaseAddressProvider>();
            services.AddTransient<ServerErrorHandler>();
            var options = new IdPOptions();
            // The url delegate is invoked only once, here at registration, so the address stays
            // fixed for the container's lifetime.
            options.SetUri(new Uri(url?.Invoke()));
            IdPTokenGetterExtension.AddIdPTokenGetter(services, options,
                builder => builder.AddHttpMessageHandler<ServerErrorHandler>());
            services.AddMemoryCache();
            services.AddSingleton<ITokenGenerator, TokenProvider>();

            return services;
        }

        public static IServiceCollection AddOtlpAuth(this IServiceCollection services)
        {
            services.AddTransient<TokenAuthHandler>()
                .AddHttpClient(StringTable.GetString(489549078))
                .AddHttpMessageHandler<TokenAuthHandler>();
            return services;
        }
    }
}
