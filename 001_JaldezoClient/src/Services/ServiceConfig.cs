using Microsoft.Extensions.DependencyInjection;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Config.Settings;

namespace Jaldezo.Client.Services
{
    public static class ServiceConfig
    {
        public static IServiceCollection SetupComponentServices(this IServiceCollection services)
        {
            // Registered as a singleton so all subscribers to UnhandledExceptionThrown share one
            // instance.
            services.AddSingleton<IUnhandledExceptionSender, UnhandledExceptionSender>();

            // Every class in exactly this namespace is registered as itself with scoped lifetime;
            // sub-namespaces such as the API services are not matched by this filter.
            services.Scan(scan => scan
                .FromCallingAssembly()
                .AddClasses(classes => classes.InNamespaces("Jaldezo.Client.Services"))
                .AsSelf()
                .WithScopedLifetime());

            return services;
        }

        public static Microsoft.Extensions.Logging.ILoggingBuilder SetupComponentLogging(
            this Microsoft.Extensions.Logging.ILoggingBuilder logging,
            ClientAppSettings settings)
        {
            // Reporting runs next to any other logging providers already added.
            logging.AddProvider(new UnhandledExceptionProvider(settings));
            return logging;
        }
    }
}
