/*
 * Code-behind for the dog edit page. It loads a dog by the route Id, or starts a blank model with
 * today's birth date, and binds it to an EditContext. Saving calls DogService as an add or an
 * update, depending on whether the model has an Id. After each parameter change the page reloads
 * the dog and then builds grouped splash-jump and title-progress lists. The Telerik grid read
 * handlers page child records through per-feature services filtered by the dog's Id, and modal
 * closed callbacks rebind the matching grid so edits show up.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.DogHeights;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.DogOwners;
using Jaldezo.Client.Services.Api.DogRegistrations;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.DogTitles;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.DogOwners;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.SplashJumps;
using Jaldezo.Shared.Models.Qualifiers;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Jaldezo.Client.Helpers;

namespace Jaldezo.Client.Pages.Dogs;

[Authorize]
[Route("/dog/edit/{Id}")]
[Route("/dog/edit")]
[Layout(typeof(MainLayout))]
public partial class DogDetail
{
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private DogService DogService { get; set; }
    [Inject] private BreedService BreedService { get; set; }
    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
    [Inject] private UserService UserService { get; set; }
    [Inject] private DogHeightService DogHeightService { get; set; }
    [Inject] private SplashJumpService SplashJumpService { get; set; }
    [Inject] private DogRegistrationService DogRegistrationService { get; set; }
    [Inject] private DogInviteService DogInviteService { get; set; }
    [Inject] private DogTitleService DogTitleService { get; set; }
    [Inject] private DivisionService DivisionService { get; set; }
    [Inject] private DogOwnerService DogOwnerService { get; set; }
    [Inject] private QualifierService QualifierService { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    /// <summary>
    /// Filled only by the "/dog/edit/{Id}" route; on "/dog/edit" it stays null, so LoadData builds
    /// a new model.
    /// </summary>
    [Parameter] public string Id { get; set; }
    private string Title => IsNew ? "Add Dog" : "Edit Dog";
    private bool _saving;
    /// <summary>
    /// Derived from the model, not the route, so a successful add that reloads the saved dog with
    /// its Id turns the page into edit mode.
    /// </summary>
    private bool IsNew => DogEditModel?.Id == null;
    /// <summary>
    /// Set by ShouldISubmit and PreventSubmit to tell an Enter key press from a deliberate submit;
    /// entersubmit lasts only until the next ShouldISubmit call.
    /// </summary>
    public bool shouldsubmit { get; set; } = false;
    public bool entersubmit { get; set; } = false;

    private TelerikGrid<DogHeightGridModel> _heightGrid;
    private TelerikGrid<DogRegistrationGridModel> _registrationGrid;
    private TelerikGrid<DogInvitesGridModel> _invitesGrid;
    private TelerikGrid<QualifierGridModel> _qualifierGrid;
    private TelerikGrid<DogOwnerGridModel> _ownerGrid;
    private TelerikGrid<DogTitleGridModel> _dogTitlesGrid;
    private EditContext EditContext { get; set; }

    public List<SplashTypeGrouping> AllJumps { get; set; }
    public List<DogTitleTableItemModel> DogTitles { get; set; }
    public List<TitleProgressViewModel> TitleData { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Gives the markup a model and EditContext to bind to before the asynchronous load in
        // OnParametersSetAsync finishes.
        DogEditModel = new DogEditModel();
        EditContext = new EditContext(DogEditModel);
    }

    protected override async Task OnParametersSetAsync()
    {
        // Cleared before reloading so server errors from an earlier save or delete do not show
        // against the dog now being loaded.
        _additionalErrors.Clear();
        await LoadData(Id);

        EditContext = new EditContext(DogEditModel);

        // Both lookups read DogEditModel.Id, so they must run after LoadData has replaced the
        // model; for a new dog they return without querying.
        await GetSplashJumpsAsync();
        await GetTitlesAsync();
    }

    private async Task OnValidSubmit()
    {
        // Stays true across the awaited Add/Update call.
        _saving = true;
        _additionalErrors.Clear();

        // An add or an update is chosen by IsNew. For example, a model with Id null goes to
        // DogService.Add.
        var response = IsNew
            ? await DogService.Add(DogEditModel)
            : await DogService.Update(DogEditModel);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            MessengerService.AddInformation(IsNew ? "Dog created successfully." : "Dog updated successfully.");

            // The page is reloaded from the value the service returns as the id, so the form shows
            // the stored record.
            await LoadData(response.Data);
        }
        else
        {
            // Server validation failures are mapped into the EditContext and the returned extra
            // errors are kept for display.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }

        _saving = false;
    }

    private async Task SaveAndClose()
    {
        // The method needs an EditContext; without one there is nothing to validate.
        if (EditContext == null) return;

        var isValid = EditContext.Validate();

        if (isValid)
        {
            shouldsubmit = true;
            await OnValidSubmit();

            // The page closes only when both the server-side error list and the EditContext
            // messages are empty. A failed save therefore keeps the user on the page with the
            // errors visible.
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
        }
    }

    /// <summary>
    /// Telerik grid read handler. An unsaved dog has no Id to filter by, so it returns without
    /// querying. Otherwise it passes the grid's paging/sorting request plus the dog Id to the
    /// service.
    /// </summary>
    private async Task ReadHeightItems(GridReadEventArgs args)
    {
        if (DogEditModel.Id == null)
        {
            return;
        }

        var model = new DogHeightGridFilterModel
        {
            DataSourceRequest = args.Request,
            DogId = DogEditModel.Id
        };

        var gridResponse = await DogHeightService.GetGrid(model);
        // The service result is written back into args, which is how the grid receives its rows
        // and total.
        gridResponse.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    private async Task GetTitlesAsync()
    {
        if (DogEditModel.Id == null) return;

        var model = new DogDivisionFilterModel { DogId = DogEditModel.Id };
        DogTitles = await DogTitleService.GetTitlesWithProgressAsync(model);

        // Titles are grouped first by splash type and then by division. Stick divisions are
        // ordered ascending by StartMeasurement and all other types descending. Divisions and
        // splash types left with no titles are dropped.
        TitleData = DogTitles
            .GroupBy(m => m.SplashType)
            .Select(m => new TitleProgressViewModel
            {
                SplashType = m.Key,
                Divisions = m.GroupBy(j => j.Division)
                    .Select(j =>
                    {
                        // Titles are sorted by required legs, and the count runs up to and
                        // including the first title not yet awarded. Example: legs 5 (awarded), 10
                        // (not), 20 (not) gives FindIndex 1, +1 = 2, so titles 5 and 10 are kept.
                        // If every title is awarded, FindIndex gives -1 and the count is 0, so no
                        // titles are kept for that division.
                        var firstNonCompleteIndex = j.OrderBy(k => k.RequiredLegs)
                            .ToList()
                            .FindIndex(k => !k.DateAwarded.HasValue) + 1;

                        // Titles with zero current legs are also removed. The measurements come
                        // from the division's first title, so that title is assumed to share them
                        // with the rest of the group.
                        return new TitleProgressDivisionModel
                        {
                            Division = j.Key,
                            Titles = j.OrderBy(k => k.RequiredLegs)
                                .Take(firstNonCompleteIndex)
                                .Where(e => e.CurrentLegs != 0).ToList(),
                            StartMeasurement = j.FirstOrDefault().StartMeasurement,
                            EndMeasurement = j.FirstOrDefault().EndMeasurement
                        };
                    })
                    .OrderByDescending(k => m.Key == SplashType.Stick ? -k.StartMeasurement : k.StartMeasurement)
                    .Where(k => k.Titles.Any())
                    .ToList()
            })
            .Where(m => m.Divisions.Any())
            .OrderBy(m => m.SplashType)
            .ToList();
    }

    private async Task GetSplashJumpsAsync()
    {
        if (DogEditModel.Id == null) return;

        var model = new SplashJumpGridFilterModel { DogId = DogEditModel.Id };
        var jumps = await SplashJumpService.GetGrid(model);

        // Jumps are grouped by jump type, then split into one list per event. Events are ordered
        // newest first by their latest jump date. Types are ordered Regular, then Conformation,
        // then everything else.
        AllJumps = jumps.GroupBy(m => m.JumpType)
            .Select(m => new SplashTypeGrouping
            {
                SplashType = m.Key,
                Jumps = m.GroupBy(j => j.EventName)
                    .OrderByDescending(j => j.Max(k => k.Date))
                    .Select(j => j.ToList())
                    .ToList()
            })
            .OrderBy(m => m.SplashType == SplashType.Regular ? 0 :
                m.SplashType == SplashType.Conformation ? 1 : 2)
            .ToList();
        _initialLoad = false;
    }

    /// <summary>
    /// Wraps an already loaded list as a grid data-provider result, with no paging applied, so
    /// TotalCount equals the list length.
    /// </summary>
    public async Task<GridDataProviderResult<DogTitleTableItemModel>> GetTitleGridData(List<DogTitleTableItemModel> items)
    {
        return new GridDataProviderResult<DogTitleTableItemModel>
        {
            Data = items.ToList(),
            TotalCount = items.Count()
        };
    }

    /// <summary>
    /// Same as GetTitleGridData but rows are ordered by Splash ascending.
    /// </summary>
    public async Task<GridDataProviderResult<SplashJumpGridModel>> GetGridData(List<SplashJumpGridModel> items)
    {
        return new GridDataProviderResult<SplashJumpGridModel>
        {
            Data = items.OrderBy(m => m.Splash).ToList(),
            TotalCount = items.Count()
        };
    }

    public async Task PrintTitleAsync(string id)
    {
        var url = $"api/DogTitles/GetTitlePdf?id={id}";
        // Calls the browser's window.open with the PDF endpoint so the title document opens in a
        // new tab.
        await JS.InvokeVoidAsync("open", url, "_blank");
    }

    private async Task ReadRegistrationItems(GridReadEventArgs args)
    {
        if (DogEditModel.Id == null)
        {
            return;
        }

        var model = new DogRegistrationGridFilterModel
        {
            DataSourceRequest = args.Request,
            DogId = DogEditModel.Id
        };

        var gridResponse = await DogRegistrationService.GetGrid(model);
        gridResponse.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    private async Task ReadInviteItems(GridReadEventArgs args)
    {
        if (DogEditModel.Id == null)
        {
            return;
        }

        var model = new DogInvitesFilterModel
        {
            DataSourceRequest = args.Request,
            DogId = DogEditModel.Id
        };

        var gridResponse = await DogInviteService.GetGrid(model);
        gridResponse.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }
    
     private async Task ReadQualiferItems(GridReadEventArgs args)
    {
        if (DogEditModel.Id == null)
        {
            return;
        }

        var model = new QualifiersFilterModel
        {
            DataSourceRequest = args.Request,
            DogId = DogEditModel.Id
        };

        var gridResponse = await QualifierService.GetGrid(model);
        gridResponse.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }
    
    private async Task ReadOwnerItems(GridReadEventArgs args)
    {
        if (DogEditModel.Id == null)
        {
            return;
        }

        var model = new DogOwnerGridFilterModel
        {
            DataSourceRequest = args.Request,
            DogId = DogEditModel.Id
        };

        var gridResponse = await DogOwnerService.GetGrid(model);
        gridResponse.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }


    // grid modals
    private DogHeightEditModal _addEditDogHeightModal { get; set; }
    private DogInviteEditModal _addEditDogInviteModal { get; set; }
    private QualifierEditModal _addEditQualifierModal { get; set; }
    private DogRegistrationEditModal _addEditDogRegistrationModal { get; set; }
    private DogOwnerEditModal _addEditDogOwnerModal { get; set; }

    /// <summary>
    /// Rebind makes the grid call its read handler again, so records added or changed in the modal
    /// appear.
    /// </summary>
    public void DogHeightEditModalClosed()
    {
        _heightGrid.Rebind();
    }

    public void DogRegistrationEditModalClosed()
    {
        _registrationGrid.Rebind();
    }

    public void DogInviteEditModalClosed()
    {
        _invitesGrid.Rebind();
    }
    
    public void QualifierEditModalClosed()
    {
        _qualifierGrid.Rebind();
    }
    
    public void DogOwnerEditModalClosed()
    {
        _ownerGrid.Rebind();
    }

    // data

    protected async Task LoadData(string id = null)
    {
        // The breed dropdown list is refetched on every load, including the reload after each
        // save.
        Breeds = await BreedService.GetDropdownAsync();

        // When the lookup returns null, a fresh model is used instead. Its missing Id makes IsNew
        // true, so the next save adds a new dog.
        DogEditModel = id is not null
            ? await DogService.GetById(id) ?? new DogEditModel { Dob = DateOnly.FromDateTime(DateTime.Now) }
            : new DogEditModel { Dob = DateOnly.FromDateTime(DateTime.Now) };

        EditContext = new EditContext(DogEditModel);

        // Requested explicitly so the form re-renders against the replaced model and EditContext.
        StateHasChanged();
    }

    /// <summary>
    /// Only marks that Enter was pressed; the actual decision is made in ShouldISubmit.
    /// </summary>
    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    private async Task AddEditHeight(string id = null)
    {
        // Modal references are assigned only after render, so calls before then are ignored.
        if (_addEditDogHeightModal is null) return;
        await _addEditDogHeightModal.AddEdit(id);
    }

    private async Task AddEditRegistration(string id = null)
    {
        if (_addEditDogRegistrationModal is null) return;
        await _addEditDogRegistrationModal.AddEdit(id);
    }

    private async Task AddEditInvite(string id = null)
    {
        if (_addEditDogInviteModal is null) return;
        await _addEditDogInviteModal.AddEdit(id);
    }
    
    private async Task AddEditQualifier(string id = null)
    {
        if (_addEditQualifierModal is null) return;
        await _addEditQualifierModal.AddEdit(id);
    }
    
    private async Task AddEditOwnerAsync(string id = null)
    {
        if (_addEditDogOwnerModal is null) return;
        await _addEditDogOwnerModal.AddEdit(id);
    }

    public void ShouldISubmit()
    {
        // An Enter press since the last call sets shouldsubmit false; any other submit sets it
        // true. Resetting entersubmit afterwards means one Enter press affects only the next
        // submit.
        if (entersubmit == true)
        {
            shouldsubmit = false;
        }
        else
        {
            shouldsubmit = true;
        }

        entersubmit = false;
    }


    // delete
    private async Task Delete()
    {
        _additionalErrors.Clear();

        // Nothing is deleted unless the user confirms in the message box.
        var b = await MessageBox.ConfirmAsync("Delete Dog", $"Are you sure you want to delete dog {DogEditModel.CallName}?");
        if (!b) return;
        var response = await DogService.Delete(DogEditModel.Id);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await HandleCloseClick();
        }
        else
        {
            // Unlike a save failure, these errors are taken straight from the response and not
            // mapped into the EditContext.
            _additionalErrors = response.AdditionalErrors;
        }
    }

    private async Task HandleCloseClick()
    {
        // Used after a successful delete or save-and-close to return to the dog list.
        NavigationManager.NavigateTo("/dogs");
    }
}
