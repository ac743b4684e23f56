/*
 * Drives an offcanvas form for adding or editing a dog owner linked to the DogId parameter. A
 * parent calls AddEdit, which loads the model through LoadData, rebuilds the EditContext around it
 * and shows the panel. The save actions validate locally, then OnValidSubmit adds or updates
 * through DogOwnerService. The panel closes only when neither the server nor the EditContext
 * reported errors. Successful saves and deletes hide the panel and then invoke ModalClosed.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.DogOwners;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogOwners;

namespace Jaldezo.Client.Pages.Dogs;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class DogOwnerEditModal : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private DogOwnerService DogOwnerService { get; set; } = default!;

    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
    [Parameter] public string? DogId { get; set; }

    [Parameter] public EventCallback ModalClosed { get; set; }

    private DogOwnerEditModel DogOwnerEditModel { get; set; } = new();

    private string Title => IsNew ? "Add Dog Owner" : "Edit Dog Owner";

    private string DropdownPlaceholder = "Placeholder";

    /// <summary>
    /// A model without an Id counts as new, so the title and the choice between Add and Update
    /// follow whatever record was last loaded.
    /// </summary>
    private bool IsNew => DogOwnerEditModel?.Id == null;

    private string _persistentTabId = "details";

    List<string> _additionalErrors = new();

    private bool _saving;

    private HxOffcanvas? _addEditDogOwnerModal;

    public bool shouldsubmit { get; set; } = false;

    public bool entersubmit { get; set; } = false;

    private EditContext EditContext { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        DogOwnerEditModel = new DogOwnerEditModel();
        EditContext = new EditContext(DogOwnerEditModel);
    }

    private async Task OnValidSubmit()
    {
        _saving = true;

        _additionalErrors.Clear();

        var response = IsNew
            ? await DogOwnerService.Add(DogOwnerEditModel)
            : await DogOwnerService.Update(DogOwnerEditModel);

        // On success the model is reloaded by the id in response.Data, so a newly added owner
        // comes back with its Id and IsNew turns false.
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await LoadData(response.Data);
        }
        else
        {
            // The helper receives the EditContext and the failed response; its returned list
            // replaces _additionalErrors, which the save actions check before closing.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }

        _saving = false;
    }
    
    private async Task SaveAndClose()
    {
        if (EditContext is null)
        {
            return;
        }

        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // Both sources are checked because OnValidSubmit can report problems through either
            // one; any error keeps the panel open for correction.
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
        }
    }
    
    private async Task SaveAndSendInvite()
    {
        if (EditContext is null)
        {
            return;
        }

        if (EditContext.Validate())
        {
            DogOwnerEditModel.SendInvite = true;
            shouldsubmit = true;
            await OnValidSubmit();
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }

            // The flag is cleared afterwards so that a later plain save from the same model does
            // not send another invite.
            DogOwnerEditModel.SendInvite = false;
        }
    }

    protected async Task LoadData(string? id = null)
    {
        // A null id, or a null result from GetById, yields a fresh model that carries only the
        // current DogId.
        DogOwnerEditModel = id is not null
            ? await DogOwnerService.GetById(id) ?? new DogOwnerEditModel{ DogId = DogId}
            : new DogOwnerEditModel{ DogId = DogId};

        // The EditContext is tied to one model instance, so it is rebuilt whenever the model is
        // replaced; otherwise validation would run against the discarded object.
        EditContext = new EditContext(DogOwnerEditModel);
        StateHasChanged();
    }

    public async Task AddEdit(string? id = null)
    {
        _saving = false;
        // Without the rendered offcanvas reference there is nothing to show, so the call returns
        // without loading data.
        if (_addEditDogOwnerModal is null)
        {
            return;
        }

        _additionalErrors.Clear();

        await LoadData(id);
        await _addEditDogOwnerModal.ShowAsync();
    }

    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter" )
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Pairs with PreventSubmit: a submit right after Enter sets shouldsubmit to false, and any
    /// other submit sets it to true. entersubmit is cleared in both cases.
    /// </summary>
    public void ShouldISubmit()
    {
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

    private async Task Delete()
    {
        _additionalErrors.Clear();
        if (await MessageBox.ConfirmAsync("Delete Dog Owner",
                $"Are you sure you want to delete dog owner {DogOwnerEditModel.OwnerName}?"))
        {
            var result = await DogOwnerService.Delete(DogOwnerEditModel.Id);

            if (result.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                // When the delete fails, the panel stays open and the service's error list is
                // shown instead.
                _additionalErrors = result.AdditionalErrors;
            }
        }
    }

    private async Task HandleCloseClick()
    {
        if (_addEditDogOwnerModal is null)
        {
            return;
        }

        await _addEditDogOwnerModal.HideAsync();
        // ModalClosed is raised only after the panel has finished hiding.
        await ModalClosed.InvokeAsync();
    }

}
