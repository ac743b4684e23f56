// Stand-in for Havit.Blazor (not served by any registry here): registers the message box and messenger services.
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.Extensions.DependencyInjection;

namespace Havit.Blazor.Components.Web;

public static class ServiceCollectionExtensions
{
    /// <summary>Registers IHxMessageBoxService and IHxMessengerService; render HxMessageBoxHost and HxMessenger once in the layout.</summary>
    public static IServiceCollection AddHxServices(this IServiceCollection services)
    {
        services.AddScoped<IHxMessageBoxService, HxMessageBoxService>();
        services.AddScoped<IHxMessengerService, HxMessengerService>();
        return services;
    }
}
