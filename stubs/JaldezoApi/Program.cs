// Stand-in for the Jaldezo backend, which is not in this code base: serves the built client and the api/... endpoints it calls.
using JaldezoApi.Auth;
using JaldezoApi.Endpoints;
using JaldezoApi.Store;

var builder = WebApplication.CreateBuilder(args);

// Serve the referenced client's files (wwwroot, _framework) from the build output in any environment.
builder.WebHost.UseStaticWebAssets();

// All data lives in memory, seeded from seed.json beside the project (or beside the built app).
var seedPath = new[] { builder.Environment.ContentRootPath, AppContext.BaseDirectory }
    .Select(folder => Path.Combine(folder, "seed.json"))
    .FirstOrDefault(File.Exists)
    ?? throw new FileNotFoundException("seed.json was found neither in the content root nor beside the app.");
builder.Services.AddSingleton(_ => DataStore.FromFile(seedPath));
builder.Services.AddSingleton<FileStore>();

builder.Services.AddStandInAuthentication();

var app = builder.Build();

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseAuthentication();
app.UseAuthorization();

// Sign-in page, sign-out, current user: /Account/...
AccountEndpoints.Map(app);

// api/...: signed-in users only (401, never a redirect), except endpoints marked AllowAnonymous.
// Each class in Endpoints/ maps api/{Controller}/... with its static Map(api).
var api = app.MapGroup("api").RequireAuthorization();
foreach (var map in typeof(Program).Assembly.GetTypes()
             .Where(t => t.Namespace == typeof(AccountEndpoints).Namespace && t != typeof(AccountEndpoints))
             .Select(t => t.GetMethod("Map", [typeof(IEndpointRouteBuilder)]))
             .Where(m => m is { IsStatic: true }))
{
    map.Invoke(null, [api]);
}

// An unknown api/... path is a 404, not the client's index.html.
app.MapFallback("api/{**path}", () => Results.NotFound()).AllowAnonymous();
app.MapFallbackToFile("index.html");

app.Run();

/// <summary>Public so that tests can host the server with WebApplicationFactory&lt;Program&gt;.</summary>
public partial class Program { }
