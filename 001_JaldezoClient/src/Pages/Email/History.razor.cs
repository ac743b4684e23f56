/*
 * Shows SendGrid email events in a Telerik grid that loads one page at a time from the server.
 * ReadItems takes the grid's paging and sort request, adds the current search text, fetches
 * through SendgridService and writes the result back into the event args. Changing or clearing the
 * search resets to page one and rebinds the grid.
 */
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Sendgrid;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Sendgrid;

namespace Jaldezo.Client.Pages.Email;

[Layout(typeof(MainLayout))]
public partial class History : ComponentBase
{
    [Inject]
    private SendgridService SendgridService { get; set; }

    private SendgridEventsGridFilterModel Filter { get; set; } = new SendgridEventsGridFilterModel();
    private TelerikGrid<SendGridEventViewModel> _grid;
    private bool _initialLoad = true;

    /// <summary>
    /// Only SearchText is copied from Filter into the query; paging and sorting come from the
    /// grid's own request.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        var query = new SendgridEventsGridFilterModel { SearchText = SearchText, DataSourceRequest = args.Request };

        var response = await SendgridService.GetEvents(query);

        response.ToTelerikDataClientResult(args);

        _initialLoad = false;
    }

    /// <summary>
    /// The grid starts sorted newest first by DateCreatedUtc.
    /// </summary>
    private void OnStateInit(GridStateEventArgs<SendGridEventViewModel> args)
    {
        var state = new GridState<SendGridEventViewModel>
        {
            SortDescriptors = new List<SortDescriptor>
            {
                new()
                {
                    Member = nameof(SendGridEventViewModel.DateCreatedUtc),
                    SortDirection = ListSortDirection.Descending
                }
            }
        };

        args.GridState = state;
    }

    private string SearchText
    {
        // A null search reads as an empty string.
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    private void OnFilter()
    {
        // Going back to page one stops a narrower result set from being read at a page past its
        // end.
        _grid.CurrentPage = 1;
        _grid.Rebind();
    }

    public void ClearFilter()
    {
        Filter = new SendgridEventsGridFilterModel();
        OnFilter();
    }
}
