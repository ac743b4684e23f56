/*
 * Feeds server-side data to two Telerik grids for the current dog, one for invites and one for
 * qualifiers. Each read handler builds a filter from the grid's request and the dog's Id, awaits
 * its service's GetGrid, and passes the result with the event args to ToTelerikDataClientResult,
 * then clears the shared _isLoading flag.
 */
using Microsoft.AspNetCore.Components;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Shared.Models.Qualifiers;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Member.Dogs;

public partial class DogDetails: ComponentBase
{
    private async Task ReadInviteItems(GridReadEventArgs args)
    {
        // With no dog Id, no fetch runs and _isLoading stays as it was.
        if (_dogEditModel?.Id is null)
        {
            return;
        }

        var filter = new DogInvitesFilterModel()
        {
            DataSourceRequest = args.Request,
            DogId = _dogEditModel?.Id
        };
        
        (await DogInviteService.GetGrid(filter)).ToTelerikDataClientResult(args);
        
        // Only reached after GetGrid succeeds; a thrown exception skips it.
        _isLoading = false;
    }
    
    private async Task ReadQualiferItems(GridReadEventArgs args)
    {
        if (_dogEditModel?.Id is null)
        {
            return;
        }

        var filter = new QualifiersFilterModel()
        {
            DataSourceRequest = args.Request,
            DogId = _dogEditModel?.Id
        };
        
        (await QualifierService.GetGrid(filter)).ToTelerikDataClientResult(args);
        
        _isLoading = false;
    }
}
