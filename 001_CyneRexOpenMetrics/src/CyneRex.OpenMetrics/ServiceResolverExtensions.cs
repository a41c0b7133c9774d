/*
 * Resolves a service from the current request's services when an HTTP request is active, otherwise
 * from a new scope, and wraps it so disposing releases only a scope this code created.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

internal static class ServiceResolverExtensions
{
    public static ScopedService<TService> ResolveScopedService<TService>(this IServiceProvider provider) where TService : class
    {
        TService service = provider.GetService<IHttpContextAccessor>()?.HttpContext?.RequestServices.GetRequiredService<TService>();
        // Scope stays null here so disposing the wrapper leaves the request's own scope alone.
        if (service != null)
        {
            return new ScopedService<TService>(service, null);
        }

        // The new scope belongs to the returned wrapper; callers must dispose the wrapper to
        // release the scoped services.
        IServiceScope scope = provider.CreateScope();
        return new ScopedService<TService>(scope.ServiceProvider.GetRequiredService<TService>(), scope);
    }

    public sealed class ScopedService<T> : IDisposable
    {
        private readonly T _service;

        private readonly IServiceScope _scope;

        public ScopedService(T service, IServiceScope scope = null)
        {
            _service = service;
            _scope = scope;
        }

        public T Service
        {
            get { return _service; }
        }

        public IServiceScope Scope
        {
            get { return _scope; }
        }

        public void Dispose()
        {
            Scope?.Dispose();
        }
    }
}
