/*
 * Authorized page at /documents that shows documents in a Telerik grid, filtered by search text
 * and an inactive toggle held in Filter. The grid loads its rows through ReadItems. Changing
 * either filter property resets the grid to page one and rebinds it, so ReadItems runs again. Row
 * clicks, the add/edit action and search box picks all open DocumentsEditModal with a document id.
 * Selected rows can be requested as an emailed zip, and single files are downloaded through a
 * JavaScript DownloadFile function.
 */
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Documents;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Documents;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Documents;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documents")]
public partial class DocumentsGridPage : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private DocumentService DocumentService { get; set; }

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; }

    [Inject]
    public IJSRuntime JS { get; set; }

    private DocumentsEditModal DocumentsEditModal { get; set; }

    private DocumentEditModel DocumentEditModel { get; set; }

    private DocumentGridFilterModel Filter { get; set; } = new();

    private DebounceHelper DebounceHelper { get; set; } = new();

    private TelerikGrid<DocumentGridModel> _grid;

    private IEnumerable<DocumentGridModel> SelectedDocuments { get; set; } = [];
    private bool _initialLoad = true;

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    protected async override Task OnParametersSetAsync()
    {
    }

    private async Task ReadItems(GridReadEventArgs args)
    {
        // When the helper returns true the read stops here, so nothing is written into args and
        // _initialLoad keeps its value.
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
            return;

        // A new filter is built from the current properties plus the grid's own paging and sorting
        // request, rather than reusing Filter.
        var filter = new DocumentGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive,
        };

        var items = await DocumentService.GetGrid(filter);

        // Hands the service result back to the grid through args, which completes the read.
        items.ToTelerikDataClientResult(args);

        _initialLoad = false;
    }

    private async Task AddEditAsync(string id = null)
    {
        // The modal reference is only set once it has rendered, so earlier calls do nothing.
        if (DocumentsEditModal is null)
            return;

        await DocumentsEditModal.AddEditAsync(id);
    }

    private async Task OnRowClick(GridRowClickEventArgs obj)
    {
        if (DocumentsEditModal is null)
            return;

        // Rows whose item is not a DocumentGridModel are ignored.
        if (obj.Item is not DocumentGridModel item)
            return;

        await DocumentsEditModal.AddEditAsync(item.Id);
    }

    private async Task DownloadAsync(string id)
    {
        var document = await DocumentService.GetById(id);

        await JS.InvokeAsync<object>("DownloadFile", document.OriginalFileName, document.Url);
    }

    private async Task DownloadSelectedDocumentsAsync()
    {
        // SelectedDocuments starts empty, so sending with no selection posts an empty id list.
        var body = new DocumentZipModel
        {
            DocumentIds = SelectedDocuments.Select(m => m.Id).ToList()
        };

        await DocumentService.EmailZip(body);

        await MessageBox.ShowAsync(
            "Request Sent",
            "You should receive an email shortly with a download link.",
            MessageBoxButtons.Ok);
    }

    private void OnSelect(IEnumerable<DocumentGridModel> selectionList)
    {
        SelectedDocuments = selectionList;
    }

    private async Task<SearchBoxDataProviderResult<DocumentEditModel>> ProvideSearchResults(SearchBoxDataProviderRequest request)
    {
        // Any failure, including a cancelled request, yields an empty list, so the search box
        // shows no matches instead of failing.
        try
        {
            var filter = new DocumentAzureSearchModel
            {
                SearchText = request.UserInput,
                Limit = 30,
            };

            var result = await DocumentService.GetAzureSearchResults(filter, request.CancellationToken);

            return new SearchBoxDataProviderResult<DocumentEditModel>
            {
                Data = result
            };
        }
        catch (Exception)
        {
            return new SearchBoxDataProviderResult<DocumentEditModel>
            {
                Data = []
            };
        }
    }

    private async Task OnItemSelected(DocumentEditModel item)
    {
        await DocumentsEditModal.AddEditAsync(item.Id);
    }

    private void OnTextQueryTriggered(string text)
    {
    }

    private string SearchText
    {
        // A null search text reads as an empty string, so the filter and debounce never see null.
        get => Filter.SearchText ?? "";
        set
        {
            // Every assignment refreshes the grid, even when the value has not changed.
            Filter.SearchText = value;
            OnFilter();
        }
    }

    private bool ShowInactive
    {
        get => Filter.ShowInactive;
        set
        {
            Filter.ShowInactive = value;
            OnFilter();
        }
    }

    private void OnFilter()
    {
        // Going back to page one keeps a narrower result from opening on a page past its end.
        // _grid must already be bound by its component reference.
        _grid.CurrentPage = 1;
        _grid.Rebind();
    }

    public void ClearFilter()
    {
        // Replacing the whole model resets both the text and the inactive flag and refreshes the
        // grid only once.
        Filter = new DocumentGridFilterModel();
        OnFilter();
    }

}
