/*
 * Starts the WebAssembly client: it mounts App and HeadOutlet, reads settings and registers
 * services through AddClientServices, sets up logging, then runs. AddClientServices takes the
 * HttpClient as a factory. Here the factory builds a client whose base address is the host's, and
 * ServerAuthenticationStateProvider and the other services share that scoped client.
 */
using Blazored.LocalStorage;
using Havit.Blazor.Components.Web;
using Jaldezo.Client;
using Jaldezo.Client.Providers;
using Jaldezo.Client.Services;
using Jaldezo.Client.SignalR;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Config;
using Jaldezo.Shared.Config.Settings;
using Blazor.Geolocation.WebAssembly;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// If no configuration section binds, default settings are used, so services never get a null
// settings object.
var settings = builder.Configuration.Get<ClientAppSettings>() ?? new ClientAppSettings();
Program.AddClientServices(builder.Services, settings,
    _ => new HttpClient(new IncludeRequestCredentialsMessageHandler { InnerHandler = new HttpClientHandler() })
    {
        // Relative requests such as "Account/User" resolve against the address the app was served
        // from.
        BaseAddress = new Uri(builder.HostEnvironment.BaseAddress)
    });
builder.Logging.SetupComponentLogging(settings);

await builder.Build().RunAsync();

public partial class Program
{
    /// <summary>
    /// The services the pages inject; the HttpClient talks to the server the app came from.
    /// </summary>
    public static IServiceCollection AddClientServices(IServiceCollection services, ClientAppSettings settings,
        Func<IServiceProvider, HttpClient> httpClient)
    {
        services.AddSingleton(settings);
        // Scoped so each scope gets one client from the factory; in WebAssembly, scoped services
        // effectively live as long as the app.
        services.AddScoped(httpClient);
        services.SetupComponentServices();

        // Singletons, so every page reads and changes the same state objects.
        services.AddSingleton<FeaturesStateContainer>();
        services.AddSingleton<ProfileStateContainer>();
        services.AddSingleton<SidebarStateContainer>();

        services.AddAuthorizationCore(o => o.AddPolicies());
        services.AddCascadingAuthenticationState();
        // Replaces the default provider so AuthorizeView and the policies get their user from the
        // server.
        services.AddScoped<AuthenticationStateProvider, ServerAuthenticationStateProvider>();

        services.AddBlazoredLocalStorage();
        services.AddHxServices();
        services.AddGeolocationServices();
        return services;
    }
}
