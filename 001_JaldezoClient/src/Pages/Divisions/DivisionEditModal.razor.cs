/*
 * Drives an offcanvas panel for adding, editing and deleting a division. A parent calls AddEdit
 * with an id or null; LoadData fetches the model or makes a blank one, rebuilds the EditContext
 * and the panel opens. Saving calls Add when the model has no Id and Update otherwise, then
 * reloads from the returned id or maps server errors onto the form. Successful SaveAndClose or
 * Delete hides the panel and raises ModalClosed.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Shared.Models.Divisions;

namespace Jaldezo.Client.Pages.Divisions;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class DivisionEditModal : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private DivisionService DivisionService { get; set; }

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = default!;

    [Parameter]
    public EventCallback ModalClosed { get; set; }


    private DivisionEditModel DivisionEditModel { get; set; } = new DivisionEditModel();

    private List<string> _additionalErrors = [];
    private string _persistentTabId = "details";
    private bool _saving;
    private bool _lastSaveSucceeded;

    private string Title
    {
        get
        {
            if (IsNew)
            {
                return "Add Division";
            }
            else
            {
                return "Edit Division";
            }
        }
    }

    private Havit.Blazor.Components.Web.Bootstrap.HxOffcanvas _addEditDivisionModal;

    private bool IsNew
    {
        // After a successful add, LoadData reloads by the returned id, so later saves from the
        // same panel go through Update.
        get => DivisionEditModel?.Id == null;
    }

    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }

    private EditContext EditContext { get; set; }

    protected override async Task OnInitializedAsync()
    {
        DivisionEditModel = new DivisionEditModel();
        EditContext = new EditContext(DivisionEditModel);
    }

    private async Task OnValidSubmit()
    {
        _saving = true;

        _additionalErrors.Clear();

        var response = IsNew ? await DivisionService.Add(DivisionEditModel) : await DivisionService.Update(DivisionEditModel);
        // Stored so SaveAndClose, which awaits this method, can decide whether to close without
        // inspecting the response itself.
        _lastSaveSucceeded = response.HttpResponseMessage.IsSuccessStatusCode;

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await LoadData(response.Data);
        }
        else
        {
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }

        _saving = false;
    }

    private async Task SaveAndClose()
    {
        // EditContext is assigned in OnInitializedAsync, so this only returns before
        // initialization has run.
        if (EditContext == null) { return; }

        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // Closes only when the request succeeded and no extra errors were collected; otherwise
            // the panel stays open showing them.
            if (_lastSaveSucceeded && (_additionalErrors == null || _additionalErrors.Count == 0))
            {
                await HandleCloseClick();
            }
        }
    }


    protected async Task LoadData(string id = null)
    {
        // Both a null id and a lookup that returns null produce a blank model.
        DivisionEditModel = id != null ? await DivisionService.GetById(id) ?? new DivisionEditModel() : new DivisionEditModel();
        // The form must get a new EditContext because the previous one is bound to the replaced
        // model instance.
        EditContext = new EditContext(DivisionEditModel);
        StateHasChanged();
    }

    public async Task AddEdit(string id = null)
    {
        _saving = false;
        // The panel reference exists only after rendering; before that the call returns without
        // loading anything.
        if (_addEditDivisionModal is null) return;
        _additionalErrors.Clear();
        await LoadData(id);
        await _addEditDivisionModal.ShowAsync();
    }

    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// PreventSubmit sets entersubmit on an Enter key press; this then makes shouldsubmit false for
    /// that one attempt and clears the flag so the next submit goes through.
    /// </summary>
    public void ShouldISubmit()
    {
        shouldsubmit = !entersubmit;
        entersubmit = false;
    }


    private async Task Delete()
    {
        _additionalErrors.Clear();

        if (await MessageBox.ConfirmAsync("Delete Division", $"Are you sure you want to delete division {DivisionEditModel.Title}?"))
        {
            var response = await DivisionService.Delete(DivisionEditModel.Id);

            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                // On failure the panel stays open and the response's own error list replaces the
                // current one.
                _additionalErrors = response.AdditionalErrors;
            }
        }
    }

    private async Task HandleCloseClick()
    {
        if (_addEditDivisionModal is null) return;
        await _addEditDivisionModal.HideAsync();
        // The parent is notified only after the panel has been hidden.
        await ModalClosed.InvokeAsync();
    }
}
