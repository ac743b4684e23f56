/*
 * Code-behind for an offcanvas panel that adds, edits and deletes a judge. AddEdit loads a blank
 * or fetched model, rebuilds the EditContext and shows the panel. OnValidSubmit enforces the
 * Regular/Senior rule, then calls Add or Update and reloads by the returned id, or maps server
 * validation errors. SaveAndClose closes the panel only when no errors remain, and
 * HandleCloseClick hides it and raises ModalClosed. UpdateCountry swaps State between remembered
 * United States and Canada values.
 */
using System.ComponentModel.DataAnnotations;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Selectors;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Judges;

namespace Jaldezo.Client.Components.Judges;

public partial class JudgeEditOffCanvasComponent
{
    private bool _saving;
    /// <summary>
    /// Replaced on every load, so EditContext must be rebuilt alongside it to validate the current
    /// instance.
    /// </summary>
    private JudgeEditModel JudgeEditModel { get; set; } = new();

    private HxOffcanvas _addEditJudgeModal;

    [Inject]
    private NavigationManager NavigationManager { get; set; }
    
    /// <summary>
    /// Its Data list pairs Name and Value; LoadData and UpdateCountry use it to tell
    /// ProvinceSelector values from other State text.
    /// </summary>
    private ProvinceSelector ProvinceSelector { get; set; } = new();

    [Inject]
    private JudgeService JudgeService { get; set; }

    [Inject]
    private FacilityService FacilityService { get; set; }

    private string _persistentTabId = "details";

    [Inject] protected IHxMessageBoxService MessageBox { get; set; }

    [Parameter]
    public EventCallback ModalClosed { get; set; }

    private string Title => IsNew ? "Add Judge" : "Edit Judge";

    /// <summary>
    /// A null Id selects Add over Update and sets the title.
    /// </summary>
    private bool IsNew => JudgeEditModel?.Id == null;
    
    /// <summary>
    /// Errors not bound to a field; a non-empty list after OnValidSubmit keeps SaveAndClose from
    /// closing the panel.
    /// </summary>
    private List<string> _additionalErrors = new();
    
    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }

    private EditContext EditContext { get; set; }

    /// <summary>
    /// These hold the State last used under each country, so switching back restores it.
    /// </summary>
    private string OldStateName { get; set; }
    private string OldProvinceName { get; set; }

    private List<DropdownItem> JudgeTypes { get; set; }

    private List<DropdownItem> Facilities { get; set; }

    protected override async Task OnInitializedAsync()
    {
        JudgeEditModel = new JudgeEditModel();
        EditContext = new EditContext(JudgeEditModel);
        JudgeTypes = await JudgeService.GetJudgeTypesDropdown();
        Facilities = await FacilityService.GetDropdown();
        OldStateName = null;
        OldProvinceName = null;
    }

    private async Task OnValidSubmit()
    {
        _saving = true;
        _additionalErrors.Clear();

        // The model stores type ids, so the ids are looked up by display name.
        var regularType = JudgeTypes.FirstOrDefault(m => m.Name == "Regular");
        string regularTypeId = regularType.Value;

        var seniorType = JudgeTypes.FirstOrDefault(m => m.Name == "Senior");
        string seniorTypeId = seniorType.Value;

        // For example, if Regular is "2" and Senior is "5", selected ids ["2","5"] add an error
        // and no API call is made.
        if (JudgeEditModel.JudgeTypeIds.Any(m => m == regularTypeId) &&
            JudgeEditModel.JudgeTypeIds.Any(m => m == seniorTypeId))
        {
            _additionalErrors.Add("Judge cannot be both Regular and Senior.");
            _saving = false;
            return;
        }

        // On success, Data carries the judge's id, and the form is reloaded from the server by it.
        ApiResponse<string> response = IsNew ? await JudgeService.Add(JudgeEditModel) : await JudgeService.Update(JudgeEditModel);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await LoadData(response.Data);
        }
        else
        {
            // Server errors are attached to EditContext fields, and the rest are returned for
            // display.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }

        _saving = false;
    }
    
    private async Task SaveAndClose()
    {
        if (EditContext == null)
        {
            return;
        }

        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // Closes only when neither custom errors nor field messages remain after the submit.
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
        }
    }
    
    protected async Task LoadData(string id = null)
    {
        // Falls back to a blank model when GetById returns null.
        JudgeEditModel = id == null ? new JudgeEditModel() : await JudgeService.GetById(id) ?? new JudgeEditModel();
        EditContext = new EditContext(JudgeEditModel);
        // A State holding a selector Name is converted to that entry's Value, which the selector
        // binds to.
        if (ProvinceSelector.Data.Any(m => m.Name == JudgeEditModel.State))
        {
            JudgeEditModel.State = ProvinceSelector.Data.FirstOrDefault(m =>  m.Name == JudgeEditModel.State).Value;
        }
        StateHasChanged();
    }

    public async Task AddEdit(string id = null)
    {
        _saving = false;
        // Until the panel reference is set by rendering, nothing is loaded or shown.
        if (_addEditJudgeModal == null)
        {
	        return;
        }

        _additionalErrors.Clear();

        await LoadData(id);
        await _addEditJudgeModal.ShowAsync();
    }

    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter") { entersubmit = true; }
    }
    
    /// <summary>
    /// An Enter press marks only the next submit as suppressed, and the flag is then reset.
    /// </summary>
    public void ShouldISubmit()
    {
        if (entersubmit)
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
        // Deletes only after confirmation; on failure the server's errors are shown and the panel
        // stays open.
        if (await MessageBox.ConfirmAsync("Delete Judge", $"Are you sure you want to delete judge {JudgeEditModel.Name}?"))
        {
            ApiResponse<string> response = await JudgeService.Delete(JudgeEditModel.Id);
            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                _additionalErrors = response.AdditionalErrors;
            }
        }
    }

    private async Task HandleCloseClick()
    {
        if (_addEditJudgeModal == null)
        {
	        return;
        }

        await _addEditJudgeModal.HideAsync();
        await ModalClosed.InvokeAsync();
    }
    
    private async Task UpdateCountry(Country country)
    {
        JudgeEditModel.Country = country;
        // Switching to the United States while State is a selector value or null saves it as the
        // province and restores the last state.
        if (ProvinceSelector.Data.Any(m => m.Value == JudgeEditModel.State) || JudgeEditModel.State == null)
        {
            if (JudgeEditModel.Country == Country.UnitedStates)
            {
                OldProvinceName = JudgeEditModel.State;
                JudgeEditModel.State = OldStateName;
            }
        }
        // For example, switching to Canada with "Texas", not a selector value, saves it as
        // OldStateName and restores OldProvinceName.
        if (!ProvinceSelector.Data.Any(m => m.Value == JudgeEditModel.State) || JudgeEditModel.State == null)
        {
            if (JudgeEditModel.Country == Country.Canada)
            {
                OldStateName = JudgeEditModel.State;
                JudgeEditModel.State = OldProvinceName;
            }
        }
        StateHasChanged();
    }
}
