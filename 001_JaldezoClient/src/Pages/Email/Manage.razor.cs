/*
 * Code-behind for a Blazor page that lists system emails in a Telerik grid with a search box and
 * offers add/edit navigation, delete and copy. The grid calls ReadItems, which builds a filter
 * from the search text and the grid request and hands the service result back to the grid.
 * Changing the search text or clearing the filter resets to page 1 and rebinds, which runs
 * ReadItems again. Delete and copy ask for confirmation first, set _isLoading around the service
 * call, then rebind.
 */
using System.Linq.Expressions;
using System.Net;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Emails;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.FontIcons;

namespace Jaldezo.Client.Pages.Email;

public partial class Manage
{
    [Inject] private IHxMessengerService MessengerService { get; set; } = null!;
    [Inject] private IHxMessageBoxService MessageBoxService { get; set; } = null!;
    [Inject] private EmailTemplateService EmailTemplateService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Starts true so the page shows as loading until the first ReadItems completes.
    /// </summary>
    private bool _isLoading = true;
    private DebounceHelper DebounceHelper { get; set; } = new();
    private SystemEmailFilterModel Filter { get; set; } = new();
    private int CurrentPage { get; set; } = 1;
    private TelerikGrid<SystemEmailViewModel> _grid = null!;

    private async Task ReadItems(GridReadEventArgs args)
    {
        // A true result ends this read without querying the service.
        if (await DebounceHelper.DebounceAsync(SearchText))
        {
            return;
        }
        
        // Builds a fresh filter rather than reusing Filter, carrying the grid's paging, sorting
        // and filtering request.
        var filter = new SystemEmailFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request
        };

        var response = await EmailTemplateService.GetSystemEmailsGrid(filter);
        response.ToTelerikDataClientResult(args);

        _isLoading = false;
    }

    private async Task AddEdit(string? id = null)
    {
        NavigationManager.NavigateTo(string.IsNullOrWhiteSpace(id) ? "/email/edit" : $"/email/edit/{id}");
    }

    private async Task DeleteEmail(string id)
    {
        if (!await MessageBoxService.ConfirmAsync("Notice",  "Are you sure you want to delete this email?"))
        {
            return;
        }

        _isLoading = true;
        StateHasChanged();
        
        var response = await EmailTemplateService.DeleteSystemEmail(id);
        // Only status 200 counts as success; any other status shows an error and skips the rebind.
        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
        {
            MessengerService.AddInformation("Email deleted successfully");
            _grid!.Rebind();
        }
        else
        {
            MessengerService.AddError("Error deleting email");
        }
        
        _isLoading = false;
        StateHasChanged();
    }

    private async Task CopyEmail(string id)
    {
        if (!await MessageBoxService.ConfirmAsync("Notice", "Are you sure you want to copy this email?"))
        {
            return;
        }

        _isLoading = true;
        StateHasChanged();
        
        // The copy result is not checked, so the grid is rebound either way.
        await EmailTemplateService.CopySystemEmail(id);
        _grid!.Rebind();
        
        _isLoading = false;
        StateHasChanged();
    }
        
    /// <summary>
    /// Every set resets to page 1 and rebinds, so each change triggers ReadItems.
    /// </summary>
    private string SearchText {
        get => Filter.SearchText ?? "";
        set {
            Filter.SearchText = value;
            OnFilter();
        }
    }
    
    private void OnFilter()
    {
        CurrentPage = 1;
        _grid?.Rebind();
    }
    
    public void ClearFilter()
    {
        // Replaces the whole filter, so SearchText reads back as an empty string.
        Filter = new SystemEmailFilterModel();
        OnFilter();
    }
}
