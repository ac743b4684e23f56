/*
 * Declares the authorized page for creating or editing a dog, reachable with or without an Id
 * route segment and rendered inside the main layout. Dog and auth services arrive through the
 * constructor, while notification services are set by property injection.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Exceptions;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Requests;
using Jaldezo.Client.Services.Authorization;
using Jaldezo.Client.Services.Dogs;
using Jaldezo.Client.Telemetry;
using Jaldezo.Shared.Constants.ApiRoutes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Runs;
using Jaldezo.Shared.Models.SplashJumps;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid.Commands;
using Telerik.FontIcons;

namespace Jaldezo.Client.Pages.Dogs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/dog/edit")]
[Route("/dog/edit/{Id}")]
public partial class DogDetail(IDogService dogService, IAuthService authService) : ComponentBase
{
    #region Injections

    /// <summary>
    /// Filled in by Blazor after construction, so it cannot be used from the constructor; default!
    /// only silences the nullable warning.
    /// </summary>
    [Inject]
    private NotificationService NotificationService { get; set; } = default!;

    /// <summary>
    /// A second injected property of the same service type, resolved separately from the one above.
    /// </summary>
    [Inject]
    private NotificationService NotificationSvc { get; set; } = default!;


    #endregion
    
}
