/*
 * Awaits the cascaded authentication state once at initialization and keeps the current user's
 * claims for the page to render.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace Jaldezo.Client.Pages.Dashboard;

public partial class DashboardPage : ComponentBase
{
    [CascadingParameter]
    private Task<AuthenticationState> AuthState { get; set; } = null!;

    private IEnumerable<Claim> claims = [];

    protected override async Task OnInitializedAsync()
    {
        // With no cascading authentication state supplied, claims stay empty.
        if (AuthState is null)
        {
            return;
        }

        var authState = await AuthState;
        claims = authState.User.Claims;
    }
}
