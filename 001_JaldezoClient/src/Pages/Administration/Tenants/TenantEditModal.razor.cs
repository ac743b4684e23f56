/*
 * Drives an offcanvas form for creating, editing and deleting a tenant through TenantService. A
 * caller opens it with AddEditAsync, which clears old errors, loads the tenant or a blank model,
 * and shows the panel. On valid submit the model is added when it has no Id and updated otherwise;
 * success hides the panel, while failure keeps it open and shows the errors. Deleting asks for
 * confirmation first, and the close button hides the panel and raises OffCanvasClosed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Helpers;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Services.Api.Tenants;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Models.Tenants;

namespace Jaldezo.Client.Pages.Administration.Tenants;

[Authorize]
public partial class TenantEditModal : ComponentBase
{
    [Inject] TenantService TenantService { get; set; } = null!;
    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = null!;

    [Parameter]
    public EventCallback OffCanvasClosed { get; set; }

    string Title => IsNew ? "Add Tenant" : "Edit Tenant";

    /// <summary>
    /// A model whose Id is null counts as new, so it is sent to Add and the title reads "Add
    /// Tenant".
    /// </summary>
    bool IsNew => TenantEditModel?.Id == null;

    TenantEditModel TenantEditModel { get; set; } = new();

    List<string> _additionalErrors = new();
    bool _saving;

    HxOffcanvas _addEditTenantOffCanvas = null!;
    string _persistentTabId = "details";

    protected async Task LoadDataAsync(string? tenantId = null)
    {
        // If GetById returns null, a blank model is used, so the form falls back to adding a new
        // tenant.
        TenantEditModel = tenantId != null ? (await TenantService.GetById(tenantId) ?? new()) : new();
        StateHasChanged();
    }

    async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear();

        var response = IsNew
            ? await TenantService.Add(TenantEditModel)
            : await TenantService.Update(TenantEditModel);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await _addEditTenantOffCanvas.HideAsync();
        }
        else
        {
            // The panel stays open, and the server's validation result is applied to the edit
            // context.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, response);
        }

        _saving = false;
    }

    public async Task AddEditAsync(string? tenantId = null)
    {
        // Returns without doing anything while the offcanvas reference is still null.
        if (_addEditTenantOffCanvas == null)
        {
            return;
        }
        _additionalErrors.Clear();
        await LoadDataAsync(tenantId);
        await _addEditTenantOffCanvas.ShowAsync();
        _persistentTabId = "details";
    }

    async Task DeleteAsync()
    {
        _additionalErrors.Clear();

        if (await MessageBox.ConfirmAsync("Delete Tenant", "Are you sure you want to delete this tenant and all of it's users?"))
        {
            var response = await TenantService.Delete(TenantEditModel);
            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await _addEditTenantOffCanvas.HideAsync();
            }
            else
            {
                // Delete errors are shown from the response as they are, without going through an
                // edit context.
                _additionalErrors = response.AdditionalErrors;
            }
        }
    }

    async Task HandleCloseClick()
    {
        if (_addEditTenantOffCanvas == null)
        {
            return;
        }
        await _addEditTenantOffCanvas.HideAsync();
        // The parent is told the panel closed only after it has been hidden.
        await OffCanvasClosed.InvokeAsync();
    }
}
