/*
 * Startup extension methods. SetupComponentServices registers the exception sender and scans the
 * assembly to register the client services. SetupComponentLogging adds a logger provider that
 * forwards logged exceptions to Raygun.
 */
using Microsoft.Extensions.DependencyInjection;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Config.Settings;

namespace Jaldezo.Client.Services
{
    public static class ServiceConfig
    {
        public static IServiceCollection SetupComponentServices(this IServiceCollection services)
        {
            // UnhandledExceptionSender is also in the scanned namespace, so it gets two
            // registrations. One is a singleton behind IUnhandledExceptionSender, and the other is
            // its own type with scoped lifetime, each giving a separate instance.
            services.AddSingleton<IUnhandledExceptionSender, UnhandledExceptionSender>();

            // Every class in this namespace and its sub-namespaces, the API services among them, is
            // registered as itself with scoped lifetime.
            services.Scan(scan => scan
                .FromAssemblyOf<UnhandledExceptionSender>()
                .AddClasses(classes => classes.InNamespaces("Jaldezo.Client.Services"))
                .AsSelf()
                .WithScopedLifetime());

            return services;
        }

        public static Microsoft.Extensions.Logging.ILoggingBuilder SetupComponentLogging(
            this Microsoft.Extensions.Logging.ILoggingBuilder logging,
            ClientAppSettings settings)
        {
            // The provider keeps these settings and builds a new logger from them on each
            // CreateLogger call.
            logging.AddProvider(new UnhandledExceptionProvider(settings));
            return logging;
        }
    }
}
