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

var settings = builder.Configuration.Get<ClientAppSettings>() ?? new ClientAppSettings();
builder.Services.AddSingleton(settings);

builder.Services.AddScoped(_ => new HttpClient(new IncludeRequestCredentialsMessageHandler { InnerHandler = new HttpClientHandler() })
{
    BaseAddress = new Uri(builder.HostEnvironment.BaseAddress)
});
builder.Services.SetupComponentServices();
builder.Logging.SetupComponentLogging(settings);

builder.Services.AddSingleton<FeaturesStateContainer>();
builder.Services.AddSingleton<ProfileStateContainer>();
builder.Services.AddSingleton<SidebarStateContainer>();

builder.Services.AddAuthorizationCore(o => o.AddPolicies());
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddScoped<AuthenticationStateProvider, ServerAuthenticationStateProvider>();

builder.Services.AddBlazoredLocalStorage();
builder.Services.AddHxServices();
builder.Services.AddGeolocationServices();

await builder.Build().RunAsync();
