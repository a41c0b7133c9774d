using System;
using Microsoft.Extensions.DependencyInjection;

// Контейнер сервисов приложения (заполняется в Bootstrapper.Main)
static class Startup
{
    public static IServiceProvider ServiceProvider { get; set; }

    public static void ConfigureServices(IServiceCollection services)
    {
        services.AddSingleton(Global.SettingsManager.SettingsLocationManager.Instance);
    }
}
