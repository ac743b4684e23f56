using System.Net.Http.Json;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace Jaldezo.Client.Providers;

/// <summary>
/// The signed-in user is the one of the server's cookie: their claims are asked for once, and a
/// visitor without a session is anonymous.
/// </summary>
public class ServerAuthenticationStateProvider(HttpClient http) : AuthenticationStateProvider
{
    private Task<AuthenticationState> _state;

    public override Task<AuthenticationState> GetAuthenticationStateAsync() => _state ??= LoadAsync();

    private async Task<AuthenticationState> LoadAsync()
    {
        try
        {
            var claims = await http.GetFromJsonAsync<List<ClaimModel>>("Account/User");
            if (claims is { Count: > 0 })
            {
                var identity = new ClaimsIdentity(claims.Select(c => new Claim(c.Type, c.Value)), "Cookies");
                return new AuthenticationState(new ClaimsPrincipal(identity));
            }
        }
        catch (HttpRequestException)
        {
        }
        return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
    }

    private record ClaimModel(string Type, string Value);
}
