/*
 * Shows and saves one user account in Blazor, either an administrator editing any user by id or a
 * signed-in member viewing their own profile, and builds all of its UI in code with
 * RenderTreeBuilder. OnInitializedAsync reads the authentication state into the admin flags and
 * the current user id, then LoadDataAsync fetches the UserEditModel and, when an id was routed,
 * LoadPermissions builds the grantable permission list by reflection. The tab panel shows a
 * details form plus dog, no-show and excuse-note grids, and each grid pulls its rows on demand,
 * filtered by UserEditModel.Id. Save sends edits of the signed-in user's own record to
 * ProfileService and all other edits to UserService, then stores permissions and navigates to the
 * id's edit route. Profile pictures go through the upload component, then UploadOnSuccess opens
 * the cropper, and CropImage uploads the cropped image and updates the user.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Blazored.LocalStorage;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Users;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Icons;
using Jaldezo.Client.Services.Api.AccountTypes;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Pages.VetNotes;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Constants.Authentication;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Constants.Permission;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.AccountTypes;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Permissions;
using Jaldezo.Shared.Models.Users;
using Jaldezo.Shared.Models.VetNotes;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Breadcrumb.Models;
using Agilx.Extensions;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Components.Users;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.VetNotes;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Breadcrumb.Models;
using Cropper.Blazor.Components;
using Cropper.Blazor.Extensions;
using Cropper.Blazor.Models;
using Microsoft.AspNetCore.WebUtilities;
using Jaldezo.Client.Services.Api.Upload;
using Telerik.FontIcons;

namespace Jaldezo.Client.Pages.Administration.Users;

/// <summary>
/// The page requires an authenticated user. The four routes feed the two optional parameters: the
/// bare edit route leaves UserId null, which means a new user, and the profile routes can carry a
/// TabId. The nested attribute at the bottom of the class makes the page interactive in WebAssembly
/// with no prerender.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/administration/user/edit/{UserId}")]
[Route("/administration/user/edit/")]
[Route("/profile/")]
[Route("/profile/{TabId}")]
[MemberProfilePage.WebAssemblyRenderMode]
public class MemberProfilePage : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] protected IHxMessengerService MessengerService { get; set; }
    [Inject] private UserService UserService { get; set; }
    [Inject] private ImpersonationService ImpersonationService { get; set; }
    /// <summary>
    /// The property is named like a method but holds the AuthenticationStateProvider.
    /// OnInitializedAsync calls its GetAuthenticationStateAsync method once and keeps the result in
    /// _authState.
    /// </summary>
    [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }
    [Inject] protected AccountTypeService AccountTypeService { get; set; }
    [Inject] private DogService DogService { get; set; }
    [Inject] private VetNoteService VetNoteService { get; set; }
    [Inject] private EventRegistrationService EventRegistrationService { get; set; }
    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private ProfileService ProfileService { get; set; }

    /// <summary>
    /// Null on the bare edit route and on both profile routes. LoadDataAsync treats null as "no
    /// stored user", so the page shows a blank model and skips the permission load.
    /// </summary>
    [Parameter]
    public string UserId { get; set; }
    
    /// <summary>
    /// Read only in OnInitializedAsync, where it seeds _persistentTabId. A useful value matches one
    /// of the HxTab ids: details, dogs, noshow or notes.
    /// </summary>
    [Parameter]
    public string TabId { get; set; }

    /// <summary>
    /// Both flags come from the signed-in user's AccountType claim and are checked separately. They
    /// gate the account settings card, the impersonate and delete buttons, and the event links in
    /// the no-show grid.
    /// </summary>
    private bool _isSysAdmin;
    private bool _isAdmin;
    /// <summary>
    /// Id of the signed-in user. Comparing it with UserEditModel.Id decides whether the page edits
    /// the viewer's own record, which changes the save path, the dog link target and whether
    /// picture upload is enabled.
    /// </summary>
    private string _userId;
    /// <summary>
    /// Set by the reference capture in RenderDetailsContent, so it holds a value only once the
    /// details tab has rendered. The password-reset and activation-text actions take its
    /// EditContext to run Save.
    /// </summary>
    private EditForm form { get; set; }
    private string Title => !IsNew ? "Edit User" : "Add User";
    /// <summary>
    /// One flag shared by the password-reset and activation-text actions. It drives the spinner on
    /// all three contact buttons in the footer, so either action spins every one of them.
    /// </summary>
    private bool _resettingPassword;
    /// <summary>
    /// Drives the spinner on both submit buttons. Save sets it and calls StateHasChanged before
    /// awaiting the server, so the spinner appears during the request.
    /// </summary>
    private bool _saving;
    /// <summary>
    /// Set in LoadDataAsync when the URI contains "profile". RenderBreadcrumbItems reads it to
    /// choose the "Profile" trail over the Users trail.
    /// </summary>
    private bool isProfile;
    
    /// <summary>
    /// Account type settings loaded by name in LoadPermissions. Its PermissionsDefaulted list seeds
    /// an empty permission set, and its PermissionsAllowed list limits which permissions enter
    /// _perms.
    /// </summary>
    private AccountTypeEditModel _accountTypeModel;

    /// <summary>
    /// Form model bound by the EditForm and by every input below. LoadDataAsync replaces it as a
    /// whole, so any component parameter that holds the old instance is refreshed only on the next
    /// render.
    /// </summary>
    UserEditModel UserEditModel { get; set; } = new();

    HxOffcanvas _addEditUserOffCanvas;
    AuthenticationState _authState = null!;

    /// <summary>
    /// Captured when the dogs tab renders. OnFilter rebinds it to force a new OnRead.
    /// </summary>
    TelerikGrid<DogGridModel> _grid;
    /// <summary>
    /// Two-way bound to the dog grid's Page parameter, starting at page 1. OnFilter resets it to 1
    /// before a rebind so the reload starts from the first page.
    /// </summary>
    private int CurrentPage { get; set; } = 1;
    /// <summary>
    /// True while ReadItems waits on the server. It shows the loader overlay above the dog grid.
    /// </summary>
    private bool _initialLoad;

    /// <summary>
    /// Reference, page number and loading flag for the excuse-note grid. They mirror the dog grid
    /// fields and are used by RenderVetNotesGrid and ReadNoteItems.
    /// </summary>
    TelerikGrid<VetNoteGridModel> _vetGrid;
    private int CurrentVetGridPage { get; set; } = 1;
    private bool _initialVetGridLoad;
    /// <summary>
    /// True whenever the model has no Id, including when the model itself is null, because of the
    /// ?. operator. It disables the three data tabs, hides account actions and disables picture
    /// upload.
    /// </summary>
    private bool IsNew => UserEditModel?.Id == null;

    /// <summary>
    /// Server messages that are not tied to a single field. They render as a red list above the
    /// personal details, Save and DeleteAsync replace the list, and initialization clears it.
    /// </summary>
    private List<string> _additionalErrors = new();

    /// <summary>
    /// The order matters: _authState must be set before LoadDataAsync, because LoadPermissions
    /// reads _authState.User to decide whether System Admin rules apply.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        var user = _authState.User;
        _isSysAdmin = user.Claims.HasClaimAnyValue("AccountType", "System Admin");
        _isAdmin = user.Claims.HasClaimAnyValue("AccountType", "Admin");

        _additionalErrors.Clear();

        // Kept as a plain string so later comparisons with UserEditModel.Id need no further claim
        // lookups.
        _userId = user.GetId();
        
        await LoadDataAsync(UserId);

        // A routed TabId such as "/profile/dogs" opens that tab. Without one, the details tab
        // opens. The value is applied after data loading, so the first render after loading
        // already shows the chosen tab.
        if (!string.IsNullOrEmpty(TabId))
        {
            _persistentTabId = TabId;
        }
        else
        {
            _persistentTabId = "details";
        }
    }

    /// <summary>
    /// Fills _perms with the permissions the editor may grant, and fills UserEditModel.Permissions
    /// with the user's current or default permissions. It runs from LoadDataAsync when a user id is
    /// routed, and from AccountTypeChanged whenever the select changes.
    /// </summary>
    private async Task LoadPermissions(string accountTypeName)
    {
        // Cleared first so that each call rebuilds the list instead of appending to it. As a
        // result, every early return below leaves _perms empty.
        _perms.Clear();
        // With no account type chosen (a new user before the select is used), nothing is loaded,
        // and _accountTypeModel keeps its earlier value.
        if (accountTypeName == null) return;
        // A name the service does not resolve falls back to a blank AccountTypeEditModel. The
        // filters below then see that model's default lists and not a null object.
        _accountTypeModel = accountTypeName != null ? await AccountTypeService.GetByName(accountTypeName) ?? new AccountTypeEditModel() : new AccountTypeEditModel();
        // Only stored users have server-side permissions. For a new user, the model's existing
        // Permissions list is kept as it is.
        if (UserEditModel.Id != null)
        {
            var perms = await UserService.GetUserPermissions(UserEditModel.Id);
            // A null response ends the method here. _perms stays empty, and the model keeps its
            // previous Permissions.
            if (perms == null) return;
            // A fresh list replaces the old one. Reloading after an account type change therefore
            // shows exactly the stored claim values, with no duplicates.
            UserEditModel.Permissions = new List<string>();
            perms.ForEach(p => { UserEditModel.Permissions.Add(p.ClaimValue); });
        }

        // Defaults apply only while the permission list is empty. For example, an existing user
        // with no stored permissions gets the account type's PermissionsDefaulted, while a user
        // with even one stored permission keeps only that set.
        if (!UserEditModel.Permissions.Any() && _accountTypeModel.PermissionsDefaulted != null)
        {
            _accountTypeModel.PermissionsDefaulted.ForEach(p => { UserEditModel.Permissions.Add(p); });
        }


        // Each nested type of Permissions acts as one permission group. Its DisplayName becomes
        // the group name and its Description the group description, and both stay empty strings
        // when the attribute is missing.
        foreach (var @class in typeof(Jaldezo.Shared.Constants.Permission.Permissions).GetNestedTypes())
        {
            string group = string.Empty;
            string groupDescription = string.Empty;
            // Inherited attributes are included (the second argument is true), and only the first
            // match is used.
            if (@class.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true).FirstOrDefault() is
                DisplayNameAttribute attribute)
            {
                group = attribute.DisplayName;
            }

            if (@class.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is DescriptionAttribute descAttribute)
            {
                groupDescription = descAttribute.Description;
            }

            // Every public static property, including inherited ones through FlattenHierarchy, is
            // a candidate permission. Its runtime value, turned into a string, becomes the claim
            // value stored for the user.
            foreach (var prop in @class.GetProperties(
                         System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static |
                         System.Reflection.BindingFlags.FlattenHierarchy))
            {
                // A null property value is skipped, so it never becomes a selectable permission.
                var propertyValue = prop.GetValue(null);
                if (propertyValue == null) continue;
                string permissionValue = propertyValue.ToString();
                string claimDisplayName = string.Empty;
                string claimDescription = string.Empty;

                if (prop.GetCustomAttributes(typeof(DisplayNameAttribute), true).FirstOrDefault() is DisplayNameAttribute permissionDescriptionAttribute)
                {
                    claimDisplayName = permissionDescriptionAttribute.DisplayName;
                }

                if (prop.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault() is
                    DescriptionAttribute permissionDescriptionAttribute2)
                {
                    claimDescription = permissionDescriptionAttribute2.Description;
                }

                // Only add the permission to allowed perms if it is allowed. Otherwise, skip it to not allow a user to add it.
                // The user that is editing this perms will not be able to add them if they are trying to edit someone else
                if ((_accountTypeModel.PermissionsAllowed == null || !_accountTypeModel.PermissionsAllowed.Contains(permissionValue ?? "")) && !(
                        (accountTypeName == "System Admin" ||
                         accountTypeName == "Developer") &&
                        _authState.User.Claims.HasClaimAnyValue("AccountType",
                            "System Admin"))) continue;


                // Reaching this point means the permission is either in the account type's allowed
                // list, or the edited type is "System Admin" or "Developer" and the viewer holds
                // the System Admin claim. For example, a System Admin editing a Developer sees
                // every permission, while an Admin editing the same user sees only the allowed
                // list. RoleId and UserId both carry the edited user's Id, which is null for a new
                // user.
                _perms.Add(new PermissionModel()
                {
                    RoleId = UserEditModel.Id,
                    ClaimValue = permissionValue,
                    ClaimType = "Permission",
                    Group = group,
                    Description = groupDescription,
                    UserId = UserEditModel.Id,
                    ClaimDisplayName = claimDisplayName,
                    ClaimDescription = claimDescription
                });
            }
        }
    }

    /// <summary>
    /// The EditForm calls this after its own validation passes. Save validates again, so the path
    /// is shared with the footer actions that call Save directly.
    /// </summary>
    private async Task OnValidSubmit(EditContext editContext)
    {
        await Save(editContext);
    }

    /// <summary>
    /// Saves the form and returns the API response, so that callers can check it for errors. An
    /// invalid form returns an empty ApiResponse without calling the server.
    /// </summary>
    private async Task<ApiResponse<string>> Save(EditContext editContext)
    {
        // This is a hack to let the modelstate errors get cleared correctly on the form
        await Task.Delay(1);
        // Validate runs the DataAnnotationsValidator rules added in RenderPersonalDetails and
        // marks invalid fields for display.
        if (!editContext.Validate())
        {
            return new ApiResponse<string>();
        }

        // The flag is set and the page re-rendered before the first server call, so the submit
        // spinner is visible while the request runs.
        _saving = true;
        StateHasChanged();

        _additionalErrors.Clear();

        ApiResponse<string> response;

        // The viewer is saving their own record, so the request goes to ProfileService. This
        // branch skips the permission update, the navigation and the server-validation mapping
        // done for administrator saves.
        if (_userId == UserEditModel.Id)
        {
            response = await ProfileService.Update(UserEditModel);
        }
        else
        {
            // A new model is created through Add; a stored one goes through Update. Both return
            // the same ApiResponse<string> shape.
            response = IsNew ? await UserService.Add(UserEditModel) : await UserService.Update(UserEditModel);
            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                if (IsNew)
                {
                    // For an add, the response Data holds the new user's id. It must be stored
                    // before the permissions call and the navigation below, which both use it.
                    UserEditModel.Id = response.Data;
                }

                // Permissions are saved as a separate call after the user record, and only when
                // the model holds a list.
                if (UserEditModel.Permissions != null)
                {
                    await UserService.UpdateUserPermissions(UserEditModel.Permissions, UserEditModel.Id);
                }
            
                // Moves the browser to the edit route for this id without forcing a reload. After
                // an add, the address then carries the new id.
                NavigationManager.NavigateTo( $"/administration/user/edit/{UserEditModel.Id}", false, false);
            }
            else
            {
                // Server validation results are mapped onto the EditContext. The messages it
                // returns become _additionalErrors and are shown above the personal details.
                _additionalErrors = ApiResponseHelper.ProcessServerValidation<string>(editContext, response);
            }
        }
        
        // Reset after both branches so the spinner stops whether the save succeeded or failed.
        _saving = false;
        StateHasChanged();

        return response;
    }

    /// <summary>
    /// Chooses where the model comes from, loads permissions for a routed id, and points the
    /// cropper at any existing picture. OnInitializedAsync calls it once with the routed UserId.
    /// </summary>
    protected async Task LoadDataAsync(string userId = null)
    {
        _perms.Clear();
        // A substring test on the whole URI, so both "/profile/" and "/profile/{TabId}" load the
        // signed-in user's own profile, whatever UserId holds.
        if (NavigationManager.Uri.Contains("profile"))
        {
            isProfile = true;
            UserEditModel = await ProfileService.Get();
        }
        else
        {
            // No id, or an id the service does not return, falls back to a blank model, which
            // makes IsNew true.
            UserEditModel = userId != null ? await UserService.GetById(userId) ?? new UserEditModel() : new UserEditModel();
        }

        // Permissions are loaded only for a routed id, so the profile routes and the bare add
        // route skip them. A new user gets permissions once an account type is picked.
        if (userId != null)
        {
            await LoadPermissions(UserEditModel.AccountType);
        }

        // An existing picture sets the cropper source in advance, so clicking the image can open
        // the cropper on it.
        if (UserEditModel.ProfilePictureUrl != null)
        {
            // Takes everything after the last slash. For example, ".../photos/abc.jpg" gives
            // "abc.jpg". A URL with no slash gives LastIndexOf -1, plus 1 is 0, so the whole
            // string is used.
            var fileName = UserEditModel.ProfilePictureUrl.Substring(UserEditModel.ProfilePictureUrl.LastIndexOf('/')  + 1);
            SetCropperUrl(fileName);
        }

        StateHasChanged();
    }

    /// <summary>
    /// OnRead handler of the dog grid. It sends the grid's paging, sorting and filtering request
    /// with the edited user as owner, hides inactive dogs, and writes the server result back into
    /// args for the grid to show.
    /// </summary>
    async Task ReadItems(GridReadEventArgs args)
    {
        _initialLoad = true;
        StateHasChanged();

        // UserEditModel.Id filters the grid to this user's dogs. The dogs tab stays disabled while
        // the Id is null, so this does not run for a new user.
        var model = new DogGridFilterModel
        {
            DataSourceRequest = args.Request,
            OwnerUserId = UserEditModel.Id,
            ShowInactive = false
        };

        var data = await DogService.GetGrid(model);
        data.ToTelerikDataClientResult(args);

        _initialLoad = false;

        StateHasChanged();
    }

    /// <summary>
    /// Same pattern as ReadItems for the excuse-note grid, filtered by the edited user's id, with
    /// inactive notes hidden and its own loader flag.
    /// </summary>
    async Task ReadNoteItems(GridReadEventArgs args)
    {
        _initialVetGridLoad = true;
        StateHasChanged();

        var model = new VetNoteGridFilterModel
        {
            DataSourceRequest = args.Request,
            UserId = UserEditModel.Id,
            ShowInactive = false
        };

        var data = await VetNoteService.GetGrid(model);
        data.ToTelerikDataClientResult<VetNoteGridModel>(args);

        _initialVetGridLoad = false;

        StateHasChanged();
    }

    /// <summary>
    /// Opens the dog in a new window through the browser's open function. An admin viewing someone
    /// else's record goes to the administrative dog editor. Everyone else, including an admin on
    /// their own record, goes to the member dog page, whose path has no leading slash.
    /// </summary>
    private async Task EditDog(string id)
    {
        if (_isAdmin && _userId != UserEditModel.Id)
        {
            await JS.InvokeVoidAsync("open", $"/dog/edit/{id}");
        }
        else
        {
            await JS.InvokeVoidAsync("open", $"member/dogs/{id}");
        }
    }

    /// <summary>
    /// Opens the event editor in a new window. The Splash column passes "{EventId}/eventsplashes"
    /// as the id, which opens "/event/edit/{EventId}/eventsplashes".
    /// </summary>
    private async Task EditEvent(string id)
    {
        await JS.InvokeVoidAsync("open", $"/event/edit/{id}");
    }

    /// <summary>
    /// Data provider for the no-show HxGrid. It ignores the grid request and returns the member's
    /// whole no-show list, with TotalCount equal to the number of rows. Together with the grid's
    /// PageSize of 10000, this shows everything on one page.
    /// </summary>
    public async Task<GridDataProviderResult<NoShowMemberGridModel>> GetNoShowGridData()
    {
        var data = await EventRegistrationService.GetMemberEventNoShows(UserEditModel.Id);
        return new GridDataProviderResult<NoShowMemberGridModel>
        {
            Data = data.ToList(),
            TotalCount = data.Count
        };
    }

    /// <summary>
    /// Saves first, so unsaved edits such as a changed email are stored and a new user gets an id
    /// before the reset email is requested. It stops if the save reported field or general errors,
    /// or if there is still no id.
    /// </summary>
    private async Task SendPasswordResetAsync()
    {
        // form is the captured EditForm. Its EditContext lets Save validate exactly the inputs
        // shown on the details tab.
        var response = await Save(form?.EditContext);
        if (response.ModelStateErrors.Keys.Any() || response.AdditionalErrors.Any()) return;
        if (UserEditModel.Id == null) return;
        _resettingPassword = true;
        await Task.Delay(1);
        await UserService.ResetPassword(UserEditModel.Id);
        // Shows a green success toast that hides itself after 3000 ms.
        MessengerService.AddMessage(new MessengerMessage
        {
            Title = "Sent",
            Text = "Password reset email was sent.",
            Icon = BootstrapIcon.CheckCircle,
            CssClass = "bg-success text-white",
            AutohideDelay = 3000,
        });
        _resettingPassword = false;
    }
    
    /// <summary>
    /// Same save-then-act sequence as SendPasswordResetAsync, but it requests the activation text.
    /// It shares the _resettingPassword spinner flag and shows no toast.
    /// </summary>
    private async Task UserActivationTextAsync()
    {
        var response = await Save(form?.EditContext);
        if (response.ModelStateErrors.Keys.Any() || response.AdditionalErrors.Any()) return;
        if (UserEditModel.Id == null) return;
        _resettingPassword = true;
        await Task.Delay(1);
        await UserService.UserActivationText(UserEditModel.Id);
        _resettingPassword = false;
    }

    /// <summary>
    /// Does nothing without a stored id. On success it starts the session as the chosen user.
    /// </summary>
    private async Task ImpersonateAsync()
    {
        if (UserEditModel.Id == null) return;
        var success = await ImpersonationService.StartImpersonation(UserEditModel.Id);
        if (success)
        {
            // forceLoad true makes a full page load at the root, so the client application starts
            // again under the impersonated identity.
            NavigationManager.NavigateTo("/", true);
        }
    }

    /// <summary>
    /// Asks for confirmation through the message box service and deletes only when confirmed.
    /// Success returns to the user list, and failure shows the server's general errors on the form.
    /// </summary>
    private async Task DeleteAsync()
    {
        _additionalErrors.Clear();
        // The title and question are shown in a modal dialog. Cancelling leaves the page
        // unchanged, apart from clearing _additionalErrors just above.
        var confirmed = await MessageBox.ConfirmAsync("Delete User", "Are you sure you want to delete this User?");
        if (confirmed)
        {
            var response = await UserService.Delete(UserEditModel);
            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                // Replaces the error list with the server's AdditionalErrors so they appear above
                // the personal details.
                _additionalErrors = response.AdditionalErrors;
            }
        }
    }

    /// <summary>
    /// Returns to the administrative user list without a full reload. The Close buttons and a
    /// successful delete both use it, including on the profile page.
    /// </summary>
    private async Task HandleCloseClick()
    {
        NavigationManager.NavigateTo("/administration/users", false, false);
    }

    /// <summary>
    /// Handler for the Account Type select's ValueChanged. The select passes no value of its own,
    /// so the new value must be written to the model here before permissions are rebuilt for it.
    /// </summary>
    private async Task AccountTypeChanged(string accountType)
    {
        UserEditModel.AccountType = accountType;
        await LoadPermissions(accountType);
    }
    private VetNoteEditModal VetNoteEditModal { get; set; }

    /// <summary>
    /// Fired when the excuse-note modal closes. It resets CurrentPage to 1 and asks _grid to
    /// reload, and the ?. makes this a no-op while that grid has never rendered.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        _grid?.Rebind();
    }

    private UploadExcuseNote UploadExcuseNoteModal { get; set; }
    /// <summary>
    /// Opens the excuse-note upload modal for the edited user. The modal is rendered outside the
    /// tab panel, so its reference exists whichever tab is active. The null check covers a click
    /// before the first render has captured it.
    /// </summary>
    private async Task ShowNoShowModal()
    {
        if (UploadExcuseNoteModal == null)
        {
            return;
        }
        
        await UploadExcuseNoteModal.OpenExcuseNoteModalAsync(UserEditModel.Id);
    }
    /// <summary>
    /// Passes the note id to the edit modal. The pencil icon in the notes grid calls it with the
    /// row's id, and the parameter defaults to null.
    /// </summary>
    private async Task AddEditVetNote(string id = null)
    {
        if (VetNoteEditModal == null)
        {
            return;
        }

        await VetNoteEditModal.AddEdit(id);
    }

    private TelerikUpload UploadRef { get; set; }

    /// <summary>
    /// Opens the browser file picker of the captured TelerikUpload, which exists only while the
    /// details tab is rendered.
    /// </summary>
    public async Task OpenFileUpload()
    {
        UploadRef.OpenSelectFilesDialog();
    }

    /// <summary>
    /// Success handler of the picture upload. It reads the uploaded file description from the
    /// response body, stores it on the model, points the cropper at the new file and shows the
    /// cropper. The progress state is reset whichever operation finished.
    /// </summary>
    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        if (e.Operation == UploadOperationType.Upload)
        {
            // Property names are matched case-insensitively, so a camel-case JSON body still fills
            // the UploadedFile properties.
            var uploadedFile = System.Text.Json.JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new System.Text.Json.JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
            
            if (uploadedFile != null)
            {
                UserEditModel.ProfilePictureId = uploadedFile.Id;
                UserEditModel.ProfilePictureUrl = uploadedFile.Url;
                // Keeps the text before the first dot as the base name for the cropped upload. For
                // example, "my.photo.jpg" becomes "my".
                UserEditModel.OriginalProfilePictureFileName = uploadedFile.OriginalFileName.Split('.')[0];

                SetCropperUrl(uploadedFile.FileName);
                _cropperVisible = true;
                StateHasChanged();
            }
        }

        // Reset here and in UploadOnError, so every completed attempt clears the progress state
        // set by UploadOnUpload and UploadOnProgress.
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    /// <summary>
    /// The next three handlers track upload state: OnUpload marks the upload as running, OnProgress
    /// stores the reported percentage, and OnError resets both values.
    /// </summary>
    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }

    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        _fileUploadProgressValue = e.Progress;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    [Inject]
    private UploadService UploadService { get; set; }
    
    /// <summary>
    /// Points the cropper at a new image through the download endpoint. Any existing cropper
    /// instance is destroyed and its previous object URL revoked before downloadUrl is replaced, so
    /// the old image is released first.
    /// </summary>
    private void SetCropperUrl(string fileName)
    {
        // The ?. calls do nothing while the cropper has never been shown and CropperComponent is
        // still null.
        CropperComponent?.Destroy();
        CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
        // Builds an absolute URL from the base URI, which ends in a slash, plus the relative
        // endpoint. For example, fileName "abc.jpg" gives
        // "{BaseUri}api/download/DownloadPhoto?fileName=abc.jpg".
        downloadUrl = NavigationManager.BaseUri + $"api/download/DownloadPhoto?fileName={fileName}";
        StateHasChanged();
    }
    
    private int _fileUploadProgressValue = 0;
    private bool _isUploading;
    /// <summary>
    /// Captured only while _cropperVisible is true. SetCropperUrl and CropImage act on whichever
    /// instance was captured last.
    /// </summary>
    public CropperComponent CropperComponent;
    /// <summary>
    /// Switches the picture area between the static image (false) and the cropper with its Crop
    /// Image button (true).
    /// </summary>
    private bool _cropperVisible = false;

    private string downloadUrl;

    /// <summary>
    /// An aspect ratio of 1 forces a square crop selection, matching the square 200 × 200 display
    /// of the saved picture.
    /// </summary>
    private Options Options = new()
    {
        AspectRatio = 1
    };
    
    /// <summary>
    /// Crops the current selection, uploads it as a new public file, stores the returned id and URL
    /// on the model, and saves the user through UserService.Update. A failed upload shows an error
    /// and leaves the cropper open; otherwise the cropper closes.
    /// </summary>
    private async Task CropImage()
    {
        // Caps the cropped canvas at 4096 pixels on each side. A larger selection is scaled down
        // with high-quality smoothing.
        var maxSize = 4096;
        
        
        var options = new GetCroppedCanvasOptions
        {
            MaxHeight = maxSize,
            MaxWidth = maxSize,
            ImageSmoothingQuality = ImageSmoothingQuality.High.ToEnumString()
        };

        // The crop comes back as a data URL string. DataUrlHelper parses it into upload form,
        // tagged with the original file's base name.
        var image = await CropperComponent.GetCroppedCanvasDataURLAsync(options);

        var dataUrlHelper = new DataUrlHelper
        {
            OriginalFileName = UserEditModel.OriginalProfilePictureFileName
        };
        
        dataUrlHelper.Parse(image);
        
        var uploadResponse = await UploadService.UploadPublicFileAsync(dataUrlHelper);
        // A response without Data is treated as a failed upload. The model keeps its previous
        // picture and the method stops before saving the user.
        if (uploadResponse.Data == null)
        {
            MessengerService.AddError("Profile picture upload failed");
            return;
        }

        UserEditModel.ProfilePictureUrl = uploadResponse.Data.Url;
        UserEditModel.ProfilePictureId = uploadResponse.Data.Id;
        
        // A failed update only shows an error message. The model keeps the new picture URL, and
        // the cropper still closes below.
        var updateResponse = await UserService.Update(UserEditModel);
        if (!updateResponse.HttpResponseMessage.IsSuccessStatusCode)
            MessengerService.AddError("Profile update failed");
        
        // Hiding the cropper switches the area back to the static image, which now reads the new
        // ProfilePictureUrl.
        _cropperVisible = false;
        StateHasChanged();
    }
    /// <summary>
    /// Click handler of the displayed picture. It reopens the cropper on downloadUrl, which
    /// LoadDataAsync or the last upload set.
    /// </summary>
    private async Task EditCroppedImage()
    {
        _cropperVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Its Features dictionary decides which account type list the select offers: the presence of
    /// the "MultiTenancy" key selects the tenant list.
    /// </summary>
    [Inject]
    private FeaturesStateContainer FeaturesStateContainer { get; set; }

    /// <summary>
    /// Two-way bound to the tab panel's ActiveTabId, so re-renders keep the tab the user last
    /// chose. It starts at "details" and may be replaced by a routed TabId.
    /// </summary>
    private string _persistentTabId = "details";

    /// <summary>
    /// Grantable permission entries rebuilt by LoadPermissions. Each entry carries its group and
    /// claim display text from the Permissions attributes.
    /// </summary>
    private List<PermissionModel> _perms = new();

    /// <summary>
    /// Applies the dog-tp class to the tab panel's card body. PageStyles gives that class a minimum
    /// height tied to the viewport.
    /// </summary>
    private CardSettings _cardSettings = new()
    {
        BodyCssClass = "dog-tp"
    };

    /// <summary>
    /// Maps dog status to badge colour. A status without an entry here gets the plain (secondary) badge.
    /// </summary>
    private static readonly Dictionary<DogStatus, ThemeColor> DogStatusColors = new()
    {
        { DogStatus.Active, ThemeColor.Success },
        { DogStatus.Inactive, ThemeColor.Danger },
        { DogStatus.Banned, ThemeColor.Danger },
        { DogStatus.Retired, ThemeColor.Dark },
        { DogStatus.Deceased, ThemeColor.Dark },
        { DogStatus.Pending, ThemeColor.Warning }
    };

    /// <summary>
    /// Page-scoped CSS emitted as raw markup before the layout. The card fills the viewport minus
    /// 125px, the dog grid uses the viewport minus 210px but never less than 400px, and the paw tab
    /// icon is pushed down 4px.
    /// </summary>
    private const string PageStyles =
        "<style>\n" +
        "    .dog-tp {\n        min-height: calc(100vh - 125px);\n    }\n\n" +
        "    .gridheight {\n        height: calc(100vh - 210px);\n        min-height: 400px;\n    }\n\n" +
        "    .paw-margin {\n        margin-top: 4px;\n    }\n" +
        "</style>\n";

    /// <summary>
    /// Top of the hand-built render tree: the style block first, then a TelerikLayout whose child
    /// content is the whole page. Each call site uses fixed sequence numbers, so the renderer can
    /// match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, PageStyles);
        builder.OpenComponent<TelerikLayout>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPage);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the breadcrumb row, then the tab panel, then the two modals. The modals sit outside
    /// the panel and are always rendered, so ShowNoShowModal and AddEditVetNote can reach them from
    /// any tab.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md");
        builder.OpenComponent<HxBreadcrumb>(4);
        builder.AddAttribute(5, "Divider", ">");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderBreadcrumbItems);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-md");
        builder.OpenComponent<HxTabPanel>(14);
        builder.AddAttribute(15, "Variant", TabPanelVariant.Card);
        builder.AddAttribute(16, "CardSettings", _cardSettings);
        // Only the active tab's content is built. Each grid's OnRead therefore runs when its tab
        // is shown, and the form reference exists only while the details tab is active.
        builder.AddAttribute(17, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddAttribute(18, "InitialActiveTabId", "details");
        builder.AddAttribute(19, "ActiveTabId", _persistentTabId);
        // Writes the newly selected tab id back into _persistentTabId, which makes the ActiveTabId
        // binding two-way.
        builder.AddAttribute(20, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, value => { _persistentTabId = value; }));
        builder.AddAttribute(21, "ChildContent", (RenderFragment)RenderTabs);
        builder.CloseComponent();

        // The capture callback stores the modal instance after it is created. Until that first
        // render completes, the property is null, which the open methods check.
        builder.OpenComponent<UploadExcuseNote>(22);
        builder.AddComponentReferenceCapture(23, value => UploadExcuseNoteModal = (UploadExcuseNote)value);
        builder.CloseComponent();

        builder.OpenComponent<VetNoteEditModal>(24);
        builder.AddAttribute(25, "ModalClosed", EventCallback.Factory.Create(this, OnFilter));
        builder.AddComponentReferenceCapture(26, value => VetNoteEditModal = (VetNoteEditModal)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the breadcrumb trail. The administrator trail is Home &gt; Users &gt; user name, and
    /// the profile trail is Home &gt; Profile. Each branch uses its own sequence numbers.
    /// </summary>
    private void RenderBreadcrumbItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxBreadcrumbItem>(0);
        builder.AddAttribute(1, "Href", "/");
        builder.AddAttribute(2, "Text", "Home");
        builder.CloseComponent();

        // On the administrator path, the last item links back to this page and shows the edited
        // user's Name, which is empty for a new user.
        if (!isProfile)
        {
            builder.OpenComponent<HxBreadcrumbItem>(3);
            builder.AddAttribute(4, "Href", "/administration/users");
            builder.AddAttribute(5, "Text", "Users");
            builder.CloseComponent();
            builder.OpenComponent<HxBreadcrumbItem>(6);
            builder.AddAttribute(7, "Href", "/administration/user/edit/" + UserEditModel.Id);
            builder.AddAttribute(8, "Text", UserEditModel.Name);
            builder.AddAttribute(9, "Active", true);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<HxBreadcrumbItem>(10);
            builder.AddAttribute(11, "Text", "Profile");
            builder.AddAttribute(12, "Active", true);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Declares the four tabs. Their Ids are the values a routed TabId can select.
    /// </summary>
    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTab>(0);
        builder.AddAttribute(1, "Id", "details");
        builder.AddAttribute(2, "ContentCssClass", "");
        builder.AddAttribute(3, "TitleTemplate", TabTitle(BootstrapIcon.PersonFill, null, "Details"));
        builder.AddAttribute(4, "Content", (RenderFragment)RenderDetailsContent);
        builder.CloseComponent();

        builder.OpenComponent<HxTab>(10);
        builder.AddAttribute(11, "Id", "dogs");
        // The dogs, no-show and notes tabs are disabled for a new user, because every query they
        // run is keyed on the user Id.
        builder.AddAttribute(12, "Enabled", !IsNew);
        builder.AddAttribute(13, "ContentCssClass", "");
        builder.AddAttribute(14, "TitleTemplate", TabTitle(CustomSvgIcon.Paw, "paw-margin", "Registered Dogs"));
        builder.AddAttribute(15, "Content", (RenderFragment)RenderDogsContent);
        builder.CloseComponent();

        builder.OpenComponent<HxTab>(20);
        builder.AddAttribute(21, "Id", "noshow");
        builder.AddAttribute(22, "Enabled", !IsNew);
        builder.AddAttribute(23, "ContentCssClass", "");
        builder.AddAttribute(24, "TitleTemplate", TabTitle(BootstrapIcon.CalendarX, null, "No Show History"));
        builder.AddAttribute(25, "Content", (RenderFragment)RenderNoShowContent);
        builder.CloseComponent();

        builder.OpenComponent<HxTab>(30);
        builder.AddAttribute(31, "Id", "notes");
        builder.AddAttribute(32, "Enabled", !IsNew);
        builder.AddAttribute(33, "ContentCssClass", "mt-3");
        builder.AddAttribute(34, "TitleTemplate", TabTitle(BootstrapIcon.CardList, null, "Excuse Notes"));
        builder.AddAttribute(35, "Content", (RenderFragment)RenderVetNotesContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a reusable title fragment with an icon and a label. The CssClass attribute is left
    /// out entirely when iconCssClass is null, so the HxIcon keeps its default. Only the dogs tab
    /// passes a class, "paw-margin".
    /// </summary>
    private static RenderFragment TabTitle(IconBase icon, string iconCssClass, string title) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.OpenComponent<HxIcon>(2);
        if (iconCssClass != null)
        {
            builder.AddAttribute(3, "CssClass", iconCssClass);
        }
        builder.AddAttribute(4, "Icon", icon);
        builder.CloseComponent();
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "style", "margin-left: 6px;");
        builder.AddContent(7, title);
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Wraps the user card in an EditForm whose Id is "UserForm". Both HxSubmit buttons name that
    /// form by FormId, and a valid submit runs OnValidSubmit.
    /// </summary>
    private void RenderDetailsContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Id", "UserForm");
        // The callback is created with this component as receiver, so the page re-renders after
        // the save completes.
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        builder.AddAttribute(3, "Model", UserEditModel);
        // The EditContext passed to the child content is not used here. Save takes the context
        // from its caller instead.
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => RenderUserCard));
        builder.AddComponentReferenceCapture(5, value => form = (EditForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The card body holds the input columns and the footer holds the action buttons. Both are
    /// separate fragments built below.
    /// </summary>
    private void RenderUserCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "BodyCssClass", "bg-body-secondary");
        builder.AddAttribute(2, "BodyTemplate", (RenderFragment)RenderUserCardBody);
        builder.AddAttribute(3, "FooterTemplate", (RenderFragment)RenderUserCardFooter);
        builder.CloseComponent();
    }

    private void RenderUserCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12 col-xxl-6");
        builder.OpenComponent<HxCard>(4);
        builder.AddAttribute(5, "BodyTemplate", (RenderFragment)RenderPersonalDetails);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col-12 col-xxl-6");
        // The account settings card is rendered only for Admin or System Admin viewers, so plain
        // members cannot see or change account type, status or flags.
        if (_isAdmin || _isSysAdmin)
        {
            builder.OpenComponent<HxCard>(8);
            builder.AddAttribute(9, "BodyTemplate", (RenderFragment)RenderAccountSettings);
            builder.CloseComponent();
        }

        // The region gives RenderProfilePicture its own sequence-number space, so its numbers
        // starting at 0 cannot clash with the ones used here.
        builder.OpenRegion(10);
        RenderProfilePicture(builder);
        builder.CloseRegion();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the personal-details inputs. It also adds the validator that applies the model's
    /// data-annotation rules to the EditForm.
    /// </summary>
    private void RenderPersonalDetails(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class");
        builder.OpenComponent<DataAnnotationsValidator>(2);
        builder.CloseComponent();

        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            // Bootstrap shows an .invalid-feedback element only after an .is-invalid sibling, so
            // an empty .is-invalid div comes first to make the server error list visible.
            builder.OpenElement(3, "div");
            builder.AddMarkupContent(4, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "invalid-feedback");
            foreach (var error in _additionalErrors)
            {
                builder.OpenElement(7, "div");
                builder.AddContent(8, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row gy-2");

        // Each AddTextInput call passes the current value, a setter and a field expression.
        // Together these work like a two-way binding, and the expression lets validation messages
        // attach to the right property.
        AddTextInput(builder, 11, "col-12 col-sm-6", "First Name", UserEditModel.FirstName, value => UserEditModel.FirstName = value, () => UserEditModel.FirstName);
        AddTextInput(builder, 12, "col-12 col-sm-6", "Last Name", UserEditModel.LastName, value => UserEditModel.LastName = value, () => UserEditModel.LastName);
        AddTextInput(builder, 13, "col-12 col-sm-5", "Email", UserEditModel.Email, value => UserEditModel.Email = value, () => UserEditModel.Email);

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-12 col-sm-4");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "hx-form-group position-relative");
        builder.AddMarkupContent(18, "<label class=\"form-label small text-muted\">Phone Number</label>");
        // Masked phone input, in the same three-part binding form as the text inputs. The mask
        // fixes the parentheses, space and hyphen positions in the entered number.
        builder.OpenComponent<TelerikMaskedTextBox>(19);
        builder.AddAttribute(20, "Mask", "(999) 000-0000");
        builder.AddAttribute(21, "Class", "w-100");
        builder.AddAttribute(22, "Value", UserEditModel.PhoneNumber);
        builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => UserEditModel.PhoneNumber = value));
        builder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => UserEditModel.PhoneNumber));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "col-12 col-sm-3");
        // Birthday is limited to the range from the first of January 1900 to today. DateTime.Today
        // is read on each render, so the upper limit follows the current date.
        builder.OpenComponent<HxInputDate<DateTime?>>(27);
        builder.AddAttribute(28, "Label", "Birthday");
        builder.AddAttribute(29, "LabelCssClass", "small text-muted");
        builder.AddAttribute(30, "MinDate", new DateTime(1900, 1, 1));
        builder.AddAttribute(31, "MaxDate", DateTime.Today);
        builder.AddAttribute(32, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddAttribute(33, "Value", UserEditModel.DateBirthdayLocal);
        builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => UserEditModel.DateBirthdayLocal = value));
        builder.AddAttribute(35, "ValueExpression", (Expression<Func<DateTime?>>)(() => UserEditModel.DateBirthdayLocal));
        builder.CloseComponent();
        builder.CloseElement();

        AddTextInput(builder, 36, "col-12 col-sm-12 col-md-12 col-lg-6", "Address", UserEditModel.Address, value => UserEditModel.Address = value, () => UserEditModel.Address);
        AddTextInput(builder, 37, "col-12 col-sm-12 col-md-12 col-lg-6", "Address 2", UserEditModel.Address2, value => UserEditModel.Address2 = value, () => UserEditModel.Address2);
        AddTextInput(builder, 38, "col-12 col-sm-5 col-md-5 col-lg-6", "City", UserEditModel.City, value => UserEditModel.City = value, () => UserEditModel.City);
        AddTextInput(builder, 39, "col-12 col-sm-3 col-md-3 col-lg-2 col-xl-2", "State", UserEditModel.State, value => UserEditModel.State = value, () => UserEditModel.State);
        AddTextInput(builder, 40, "col-12 col-sm-4 col-md-4 col-lg-4", "Zip", UserEditModel.Zip, value => UserEditModel.Zip = value, () => UserEditModel.Zip);

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the administrator-only account settings: the account type select, status flags, the
    /// read-only no-show count, the active switch, impersonation and last login.
    /// </summary>
    private void RenderAccountSettings(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        IEnumerable<DropdownItem> accountTypes;
        // Without the MultiTenancy feature, System Admin viewers get the SystemAdmin variant of
        // the non-tenant list and other admins get the plain list. With the feature, every viewer
        // gets the tenant admin list.
        if (!FeaturesStateContainer.Features.ContainsKey("MultiTenancy"))
        {
            accountTypes = _isSysAdmin ? Shared.Constants.Authentication.AccountTypes.NoMultiTenancyListSystemAdminList : Shared.Constants.Authentication.AccountTypes.NoMultiTenancyList;
        }
        else
        {
            accountTypes = Shared.Constants.Authentication.AccountTypes.TenantAdminList;
        }

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12 col-sm-4");
        // Shows each DropdownItem's Name and stores its Value. AutoSort is off so the list keeps
        // its constant order, and Nullable adds a "Select..." entry for no account type.
        builder.OpenComponent<HxSelect<string, DropdownItem>>(4);
        builder.AddAttribute(5, "Label", "Account Type");
        builder.AddAttribute(6, "LabelCssClass", "small text-muted");
        builder.AddAttribute(7, "Data", accountTypes);
        builder.AddAttribute(8, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
        builder.AddAttribute(9, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
        builder.AddAttribute(10, "AutoSort", false);
        builder.AddAttribute(11, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddAttribute(12, "Value", UserEditModel.AccountType);
        builder.AddAttribute(13, "ValueExpression", (Expression<Func<string>>)(() => UserEditModel.AccountType));
        // The change goes to AccountTypeChanged, which stores the value and rebuilds the
        // permission list.
        builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<string>(this, AccountTypeChanged));
        builder.AddAttribute(15, "Nullable", true);
        builder.AddAttribute(16, "NullText", "Select...");
        builder.AddAttribute(17, "NullDataText", "Loading...");
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "col-12 col-sm-8");
        builder.AddMarkupContent(20, "<label class=\"form-label small text-muted\">Account Status</label>");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "d-flex flex-row");
        builder.AddAttribute(23, "style", "margin-top: 6px;");
        AddCheckbox(builder, 24, "small me-3", "Banned (Behavioral)", UserEditModel.Banned, value => UserEditModel.Banned = value, () => UserEditModel.Banned);
        AddCheckbox(builder, 25, "small", "Suspended (Financial)", UserEditModel.Suspended, value => UserEditModel.Suspended = value, () => UserEditModel.Suspended);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-12 col-sm-4");
        // Disabled, so the count is display-only. The ValueChanged setter exists only to complete
        // the binding triple.
        builder.OpenComponent<HxInputNumber<int?>>(28);
        builder.AddAttribute(29, "Label", "Event No-Shows");
        builder.AddAttribute(30, "Enabled", false);
        builder.AddAttribute(31, "LabelCssClass", "small text-muted");
        builder.AddAttribute(32, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddAttribute(33, "Value", UserEditModel.NoShowCount);
        builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => UserEditModel.NoShowCount = value));
        builder.AddAttribute(35, "ValueExpression", (Expression<Func<int?>>)(() => UserEditModel.NoShowCount));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "col-12 col-sm-8");
        builder.AddMarkupContent(38, "<label class=\"form-label small text-muted\">Pre-Registration Status</label>");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "d-flex flex-column");
        builder.AddAttribute(41, "style", "margin-top: 6px;");
        AddCheckbox(builder, 42, "small", "No Pre-Registration", UserEditModel.NoPreReg, value => UserEditModel.NoPreReg = value, () => UserEditModel.NoPreReg);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "d-flex flex-row justify-content-between");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "col-md-3");
        builder.AddAttribute(47, "style", "padding-top: 6px;");
        builder.OpenComponent<HxSwitch>(48);
        builder.AddAttribute(49, "Text", "Active");
        builder.AddAttribute(50, "LabelCssClass", "small text-muted");
        builder.AddAttribute(51, "TextCssClass", "small");
        builder.AddAttribute(52, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddAttribute(53, "Value", UserEditModel.IsActive);
        builder.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => UserEditModel.IsActive = value));
        builder.AddAttribute(55, "ValueExpression", (Expression<Func<bool>>)(() => UserEditModel.IsActive));
        builder.CloseComponent();
        builder.CloseElement();
        // The empty div acts as a middle spacer for justify-content-between, pushing the
        // impersonate button to the right edge.
        builder.AddMarkupContent(56, "<div></div>");
        // Impersonation is offered only for a stored user and only to admins.
        if (!IsNew && (_isSysAdmin || _isAdmin))
        {
            builder.OpenElement(57, "div");
            builder.OpenComponent<HxButton>(58);
            builder.AddAttribute(59, "Text", "Impersonate User");
            builder.AddAttribute(60, "Size", ButtonSize.Small);
            builder.AddAttribute(61, "Color", ThemeColor.Primary);
            builder.AddAttribute(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ImpersonateAsync));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();

        if (!IsNew)
        {
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "d-flex flex-row justify-content-between mt-3");
            builder.OpenElement(65, "div");
            builder.AddMarkupContent(66, "Last Login: ");
            // A UTC timestamp is converted with ToLocalTime before display. A user who has never
            // logged in shows "Never".
            builder.AddContent(67, UserEditModel.DateLastLoggedInUtc.HasValue
                ? UserEditModel.DateLastLoggedInUtc.Value.ToLocalTime().ToString()
                : "Never");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Renders the picture upload button, then either the current picture or the cropper with its
    /// Crop Image button.
    /// </summary>
    private void RenderProfilePicture(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12 mb-3");
        builder.OpenElement(2, "div");
        builder.OpenComponent<TelerikUpload>(3);
        // The file is posted to the upload endpoint under the form field "file". The removal field
        // name is set to "fileToRemove".
        builder.AddAttribute(4, "SaveUrl", "/api/file/UploadPublicFile");
        builder.AddAttribute(5, "SaveField", "file");
        builder.AddAttribute(6, "RemoveField", "fileToRemove");
        builder.AddAttribute(7, "AllowedExtensions", new List<string> { ".jpg", ".JPG", ".png", ".PNG", ".jpeg", ".JPEG", ".heic", ".HEIC", ".heif", ".HEIF" });
        // MaxFileSize is in bytes: 20480000 bytes is 20000 KiB, about 19.5 MiB. Extensions are
        // listed in both lower and upper case.
        builder.AddAttribute(8, "MaxFileSize", 20480000L);
        builder.AddAttribute(9, "Multiple", false);
        // Upload is enabled only for a stored record that belongs to the signed-in user. An admin
        // editing someone else therefore sees the button disabled.
        builder.AddAttribute(10, "Enabled", !IsNew && _userId == UserEditModel.Id);
        builder.AddAttribute(11, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, UploadOnSuccess));
        builder.AddAttribute(12, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, UploadOnProgress));
        builder.AddAttribute(13, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, UploadOnUpload));
        builder.AddAttribute(14, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, UploadOnError));
        builder.AddAttribute(15, "SelectFilesButtonTemplate", (RenderFragment)(template =>
        {
            template.OpenComponent<TelerikFontIcon>(0);
            template.AddAttribute(1, "Icon", FontIcon.Camera);
            template.CloseComponent();
            template.AddMarkupContent(2, "Select Profile Picture");
        }));
        builder.AddComponentReferenceCapture(16, value => UploadRef = (TelerikUpload)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // The static picture shows only while the cropper is closed, the URL is not blank and the
        // URL is not the placeholder image. It requests the ExtraSmall size, and a click reopens
        // the cropper.
        if (!_cropperVisible && !string.IsNullOrWhiteSpace(UserEditModel.ProfilePictureUrl) && UserEditModel.ProfilePictureUrl != "/images/user_placeholder.png")
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-12 mb-3 d-flex justify-content-center");
            builder.OpenElement(19, "img");
            // ToFileServiceSize adapts the stored URL to the requested image size, and the result
            // is displayed in a 200 × 200 box.
            builder.AddAttribute(20, "src", UserEditModel.ProfilePictureUrl?.ToFileServiceSize(FileServiceImageSizeExtensions.ImageSizes.ExtraSmall));
            builder.AddAttribute(21, "class", "rounded mx-auto d-block mb-4 cursor-pointer cover");
            builder.AddAttribute(22, "style", "width: 200px; height: 200px;");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditCroppedImage));
            builder.CloseElement();
            builder.CloseElement();
        }

        // The cropper loads downloadUrl inside a 300px-high box with the square Options. Its
        // reference is captured for CropImage and SetCropperUrl.
        if (_cropperVisible)
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-12 mb-3");
            builder.AddAttribute(26, "style", "width: 100%; height: 300px;");
            builder.OpenComponent<CropperComponent>(27);
            builder.AddAttribute(28, "Class", "cropper-container");
            builder.AddAttribute(29, "ErrorLoadImageClass", "cropper-error-load");
            builder.AddAttribute(30, "Src", downloadUrl);
            builder.AddAttribute(31, "Options", Options);
            builder.AddComponentReferenceCapture(32, value => CropperComponent = (CropperComponent)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-12 mb-3 d-flex justify-content-center");
            builder.OpenComponent<HxButton>(35);
            builder.AddAttribute(36, "Color", ThemeColor.Primary);
            builder.AddAttribute(37, "Text", "Crop Image");
            builder.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CropImage));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Builds two copies of the footer. The labelled one shows from the small breakpoint up, and
    /// the compact one shows only on extra-small screens. Both copies call the same handlers and
    /// share the same spinner flags.
    /// </summary>
    private void RenderUserCardFooter(RenderTreeBuilder builder)
    {
        // Delete needs a stored id and an admin viewer, so it never appears for a new user or for
        // a plain member.
        var canDelete = !string.IsNullOrWhiteSpace(UserEditModel.Id) && (_isAdmin || _isSysAdmin);

        // The wide copy: labelled Delete, Close, the password reset email button and Save.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-none d-sm-block");
        builder.AddAttribute(2, "style", "float: right;");
        if (canDelete)
        {
            AddDeleteButton(builder, 3, "Delete");
        }
        AddCloseButton(builder, 4);

        builder.OpenComponent<HxButton>(5);
        builder.AddAttribute(6, "Text", "Send Password Reset Email");
        builder.AddAttribute(7, "Outline", true);
        builder.AddAttribute(8, "CssClass", "");
        builder.AddAttribute(9, "Size", ButtonSize.Small);
        builder.AddAttribute(10, "Icon", BootstrapIcon.Send);
        builder.AddAttribute(11, "Color", ThemeColor.Primary);
        builder.AddAttribute(12, "Spinner", _resettingPassword);
        builder.AddAttribute(13, "Enabled", !string.IsNullOrWhiteSpace(UserEditModel.Email));
        builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendPasswordResetAsync));
        builder.CloseComponent();

        AddSaveButton(builder, 15, "Save");
        builder.CloseElement();

        // The narrow copy: icon-only Delete, Close, an Email button that also sends the password
        // reset, a Text button that sends the activation text, and an unlabelled Save. Email needs
        // a non-blank email, and Text needs a non-blank phone number.
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "d-block d-sm-none");
        builder.AddAttribute(22, "style", "float: right;");
        if (canDelete)
        {
            AddDeleteButton(builder, 23, null);
        }
        AddCloseButton(builder, 24);

        builder.OpenComponent<HxButton>(25);
        builder.AddAttribute(26, "Text", "Email");
        builder.AddAttribute(27, "Icon", BootstrapIcon.Envelope);
        builder.AddAttribute(28, "Size", ButtonSize.Small);
        builder.AddAttribute(29, "Outline", true);
        builder.AddAttribute(30, "CssClass", "");
        builder.AddAttribute(31, "Color", ThemeColor.Primary);
        builder.AddAttribute(32, "Spinner", _resettingPassword);
        builder.AddAttribute(33, "Enabled", !string.IsNullOrWhiteSpace(UserEditModel.Email));
        builder.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendPasswordResetAsync));
        builder.CloseComponent();

        builder.OpenComponent<HxButton>(35);
        builder.AddAttribute(36, "Text", "Text");
        builder.AddAttribute(37, "Icon", BootstrapIcon.Phone);
        builder.AddAttribute(38, "Size", ButtonSize.Small);
        builder.AddAttribute(39, "CssClass", "");
        builder.AddAttribute(40, "Outline", true);
        builder.AddAttribute(41, "Color", ThemeColor.Primary);
        builder.AddAttribute(42, "Spinner", _resettingPassword);
        builder.AddAttribute(43, "Enabled", !string.IsNullOrWhiteSpace(UserEditModel.PhoneNumber));
        builder.AddAttribute(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UserActivationTextAsync));
        builder.CloseComponent();

        AddSaveButton(builder, 45, "");
        builder.CloseElement();
    }

    /// <summary>
    /// An outlined red delete button wrapped in its own region. A null text omits the Text
    /// attribute altogether, which gives the icon-only variant used in the narrow footer.
    /// </summary>
    private void AddDeleteButton(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxButton>(0);
        // The attribute is skipped, not set to null, so the button keeps its default text
        // behaviour.
        if (text != null)
        {
            builder.AddAttribute(1, "Text", text);
        }
        builder.AddAttribute(2, "Icon", BootstrapIcon.Trash);
        builder.AddAttribute(3, "Style", "margin-right: 25px;");
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteAsync));
        builder.AddAttribute(5, "Color", ThemeColor.Danger);
        builder.AddAttribute(6, "Outline", true);
        builder.AddAttribute(7, "Size", ButtonSize.Small);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Grey Close button, in its own region, that returns to the user list.
    /// </summary>
    private void AddCloseButton(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxButton>(0);
        builder.AddAttribute(1, "Text", "Close");
        builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddAttribute(3, "Color", ThemeColor.Secondary);
        builder.AddAttribute(4, "Size", ButtonSize.Small);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a submit button that is not nested as a direct child of the form element. It still
    /// submits the details form through its FormId and shows the _saving spinner.
    /// </summary>
    private void AddSaveButton(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxSubmit>(0);
        builder.AddAttribute(1, "Text", text);
        builder.AddAttribute(2, "Icon", BootstrapIcon.Floppy);
        builder.AddAttribute(3, "Size", ButtonSize.Small);
        builder.AddAttribute(4, "CssClass", "");
        builder.AddAttribute(5, "Spinner", _saving);
        // Must match the EditForm Id set in RenderDetailsContent, or the button would not submit
        // that form.
        builder.AddAttribute(6, "FormId", "UserForm");
        builder.AddAttribute(7, "Color", ThemeColor.Primary);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one labelled HxInputText in a column div. The region lets every caller pass a single
    /// sequence number while the inner numbers restart at 0.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string columnCssClass, string label, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnCssClass);
        builder.OpenComponent<HxInputText>(2);
        builder.AddAttribute(3, "Label", label);
        builder.AddAttribute(4, "LabelCssClass", "small text-muted");
        builder.AddAttribute(5, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddAttribute(6, "Value", value);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        builder.AddAttribute(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one HxCheckbox with the same value, setter and expression triple, inside its own
    /// region.
    /// </summary>
    private void AddCheckbox(RenderTreeBuilder builder, int sequence, string textCssClass, string text, bool value, Action<bool> valueChanged, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxCheckbox>(0);
        builder.AddAttribute(1, "TextCssClass", textCssClass);
        builder.AddAttribute(2, "Text", text);
        builder.AddAttribute(3, "Value", value);
        builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
        builder.AddAttribute(5, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Puts the dog grid inside a card body.
    /// </summary>
    private void RenderDogsContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "BodyTemplate", (RenderFragment)RenderDogsGrid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the dog grid. A loader overlay shows while ReadItems runs, and the grid reads
    /// server-side through OnRead, 25 rows per page, with filter menus and rows marked by the
    /// row-hover class.
    /// </summary>
    private void RenderDogsGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row gy-2");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "position-relative");

        // The overlay is positioned over the grid by the surrounding position-relative div and is
        // visible only while _initialLoad is true.
        builder.OpenComponent<TelerikLoaderContainer>(6);
        builder.AddAttribute(7, "Visible", _initialLoad);
        builder.AddAttribute(8, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<DogGridModel>>(9);
        builder.AddAttribute(10, "Class", "gridheight");
        builder.AddAttribute(11, "Sortable", true);
        builder.AddAttribute(12, "Pageable", true);
        builder.AddAttribute(13, "Groupable", false);
        builder.AddAttribute(14, "PageSize", 25);
        // Every page, sort or filter change calls ReadItems, which asks the server again.
        builder.AddAttribute(15, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddAttribute(16, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddAttribute(17, "SelectionMode", GridSelectionMode.None);
        builder.AddAttribute(18, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(19, "Page", CurrentPage);
        builder.AddAttribute(20, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(21, "GridColumns", (RenderFragment)RenderDogColumns);
        builder.AddComponentReferenceCapture(22, value => _grid = (TelerikGrid<DogGridModel>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Defines the dog grid's columns. Telerik passes each row to a template as object, so the
    /// templates test or cast it to DogGridModel first.
    /// </summary>
    private void RenderDogColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "JaldezoNumber");
        builder.AddAttribute(2, "Title", "JALDEZO ID");
        builder.AddAttribute(3, "Width", "120px");
        // The pattern match means a row of another type renders an empty cell. A matching row
        // renders its number as a link that opens the dog through EditDog.
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is DogGridModel dog)
            {
                AddLinkCell(cell, 0, () => EditDog(dog.Id), dog.JaldezoNumber);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "CallName");
        builder.AddAttribute(7, "Title", "Call Name");
        builder.AddAttribute(8, "Width", "170px");
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is DogGridModel dog)
            {
                AddLinkCell(cell, 0, () => EditDog(dog.Id), dog.CallName);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddAttribute(11, "Title", "Qualifiers");
        builder.AddAttribute(12, "Width", "100px");
        // The Qualifiers column has no Field, so it is not bound to a data field for sorting or
        // filtering. It shows three discipline icons side by side, with negative margins to keep
        // the row height.
        builder.AddAttribute(13, "Template", (RenderFragment<object>)(context => cell =>
        {
            var dog = context as DogGridModel;
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "d-flex flex-row justify-content-center");
            cell.AddAttribute(2, "style", "margin-top:-10px; margin-bottom:-10px;");
            AddQualifierIcon(cell, 3, $"{dog.Season}", "Distance Jump", dog.NationalsInviteDistanceJump, dog.QualifiedDistanceJump,
                CustomPngIcon.NationsInviteDistanceJump, CustomPngIcon.QualifiedRegionalsDistanceJump);
            AddQualifierIcon(cell, 4, $"{dog.Season}", "Air Retrieve", dog.NationalsInviteAirRetrieve, dog.QualifiedAirRetrieve,
                CustomPngIcon.NationsInviteAirRetrieve, CustomPngIcon.QualifiedRegionalsAirRetrieve);
            AddQualifierIcon(cell, 5, $"{dog.Season}", "Hydro Dash", dog.NationalsInviteHydroDash, dog.QualifiedHydroDash,
                CustomPngIcon.NationsInviteHydroDash, CustomPngIcon.QualifiedRegionalsHydroDash);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddAttribute(15, "Field", "Breed");
        builder.AddAttribute(16, "Title", "Breed");
        builder.AddAttribute(17, "Width", "300px");
        builder.AddAttribute(18, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is DogGridModel dog)
            {
                AddTextCell(cell, 0, dog.Breed);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(19);
        builder.AddAttribute(20, "Field", "Class");
        builder.AddAttribute(21, "Title", "Class");
        builder.AddAttribute(22, "Width", "130px");
        builder.AddAttribute(23, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(24);
        builder.AddAttribute(25, "Field", "Dob");
        builder.AddAttribute(26, "Title", "DOB");
        builder.AddAttribute(27, "Width", "130px");
        builder.AddAttribute(28, "Filterable", false);
        builder.AddAttribute(29, "TextAlign", ColumnTextAlign.Left);
        builder.AddAttribute(30, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is DogGridModel dog)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "custom-ellipsis");
                cell.AddContent(2, dog.Dob.ToString());
                // A dog counts as a veteran once its eighth birthday is strictly before today. On
                // the birthday itself no star shows; from the next day the star tooltip appears.
                if (dog.Dob.AddYears(8) < DateOnly.FromDateTime(DateTime.Now))
                {
                    cell.OpenComponent<HxTooltip>(3);
                    cell.AddAttribute(4, "Text", "This dog is a veteran");
                    cell.AddAttribute(5, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<HxIcon>(0);
                        tooltip.AddAttribute(1, "Icon", BootstrapIcon.StarFill);
                        tooltip.CloseComponent();
                    }));
                    cell.CloseComponent();
                }
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(31);
        builder.AddAttribute(32, "Field", "Sex");
        builder.AddAttribute(33, "Title", "Sex");
        builder.AddAttribute(34, "Width", "90px");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(35);
        builder.AddAttribute(36, "Field", "Status");
        builder.AddAttribute(37, "Title", "Status");
        builder.AddAttribute(38, "Width", "120px");
        builder.AddAttribute(39, "Template", (RenderFragment<object>)(context => cell =>
        {
            var dog = (DogGridModel)context;
            cell.OpenComponent<HxBadge>(0);
            cell.AddAttribute(1, "CssClass", "w-100");
            cell.AddAttribute(2, "Type", BadgeType.RoundedPill);
            cell.AddAttribute(3, "Color", DogStatusColors.GetValueOrDefault(dog.Status, ThemeColor.Secondary));
            cell.AddAttribute(4, "ChildContent", (RenderFragment)(badge => badge.AddContent(0, dog.Status)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Picks one icon, title and CSS class per discipline. An invite takes precedence over a
    /// regional qualification, which takes precedence over the unearned badge.
    /// </summary>
    private static void AddQualifierIcon(RenderTreeBuilder builder, int sequence, string season, string discipline, bool invited, bool qualified, IconBase invitedIcon, IconBase qualifiedIcon)
    {
        // For example, invited true and qualified true gives the invite icon and the title
        // "{season} Invite to National Showcase in Hydro Dash". With both false, the title is "Did
        // not qualify for Hydro Dash" and the class is not-qualified-badge.
        IconBase icon = invited ? invitedIcon : qualified ? qualifiedIcon : CustomSvgIcon.BadgeUnearned;
        string title = invited
            ? $"{season} Invite to National Showcase in {discipline}"
            : qualified
                ? $"{season} Qualifier for Regionals in {discipline}"
                : $"Did not qualify for {discipline}";
        string cssClass = !invited && !qualified ? "not-qualified-badge" : "qualified-badge";

        builder.OpenRegion(sequence);
        builder.OpenComponent<HxIcon>(0);
        builder.AddAttribute(1, "CssClass", cssClass);
        builder.AddAttribute(2, "Icon", icon);
        builder.AddAttribute(3, "title", title);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A clickable text cell. It is an instance method because EventCallback.Factory.Create needs
    /// this component as receiver, so the page re-renders after the click handler finishes.
    /// </summary>
    private void AddLinkCell(RenderTreeBuilder builder, int sequence, Func<Task> onClick, object content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "custom-ellipsis hover-link");
        builder.AddAttribute(2, "style", "cursor: pointer;");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddContent(4, content);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A static, non-clickable counterpart of AddLinkCell with the same ellipsis styling.
    /// </summary>
    private static void AddTextCell(RenderTreeBuilder builder, int sequence, object content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "custom-ellipsis");
        builder.AddContent(2, content);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Puts the no-show grid inside a card body.
    /// </summary>
    private void RenderNoShowContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "BodyTemplate", (RenderFragment)RenderNoShowGrid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the striped, responsive no-show HxGrid with selection disabled. Its data comes in one
    /// call to GetNoShowGridData.
    /// </summary>
    private void RenderNoShowGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row gy-2");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "position-relative");

        builder.OpenComponent<HxGrid<NoShowMemberGridModel>>(6);
        // The grid request is discarded, and the PageSize of 10000 puts the whole returned list on
        // one page.
        builder.AddAttribute(7, "DataProvider", (GridDataProviderDelegate<NoShowMemberGridModel>)(request => GetNoShowGridData()));
        builder.AddAttribute(8, "PageSize", 10000);
        builder.AddAttribute(9, "Responsive", true);
        builder.AddAttribute(10, "Striped", true);
        builder.AddAttribute(11, "SelectionEnabled", false);
        builder.AddAttribute(12, "Columns", (RenderFragment)RenderNoShowColumns);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Defines the no-show columns. Admin viewers get links to the event editor, while the dog
    /// columns link through EditDog for every viewer.
    /// </summary>
    private void RenderNoShowColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxGridColumn<NoShowMemberGridModel>>(0);
        builder.AddAttribute(1, "HeaderCssClass", "");
        builder.AddAttribute(2, "ItemCssClass", "title-col");
        builder.AddAttribute(3, "HeaderText", "Event");
        // The two branches use different region sequence numbers, 0 and 1, so switching between a
        // link and plain text replaces the frame rather than updating it.
        builder.AddAttribute(4, "ItemTemplate", (RenderFragment<NoShowMemberGridModel>)(noShow => cell =>
        {
            if (_isAdmin)
            {
                AddLinkCell(cell, 0, () => EditEvent(noShow.EventId), noShow.EventName);
            }
            else
            {
                AddTextCell(cell, 1, noShow.EventName);
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxGridColumn<NoShowMemberGridModel>>(5);
        builder.AddAttribute(6, "HeaderCssClass", "");
        builder.AddAttribute(7, "ItemCssClass", "title-name-col");
        builder.AddAttribute(8, "HeaderText", "Splash");
        builder.AddAttribute(9, "ItemTemplate", (RenderFragment<NoShowMemberGridModel>)(noShow => cell =>
        {
            // Builds the splash path that EditEvent appends to "/event/edit/". For admins the
            // whole "Splash #n" cell becomes a link.
            var url = noShow.EventId + "/eventsplashes";
            cell.OpenElement(0, "div");
            if (_isAdmin)
            {
                cell.AddAttribute(1, "class", "custom-ellipsis hover-link");
                cell.AddAttribute(2, "style", "cursor: pointer;");
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditEvent(url)));
            }
            else
            {
                cell.AddAttribute(4, "class", "custom-ellipsis");
            }
            cell.AddMarkupContent(5, "Splash #");
            cell.AddContent(6, noShow.EventSplashNumber);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxGridColumn<NoShowMemberGridModel>>(10);
        builder.AddAttribute(11, "HeaderCssClass", "");
        builder.AddAttribute(12, "ItemCssClass", "title-date-col");
        builder.AddAttribute(13, "HeaderText", "Earned");
        // Formats the splash date as month without a leading zero, a two-digit day and a
        // four-digit year, separated by slashes.
        builder.AddAttribute(14, "ItemTextSelector", (Func<NoShowMemberGridModel, string>)(noShow => noShow.EventSplashDate.ToString("M/dd/yyyy")));
        builder.CloseComponent();

        builder.OpenComponent<HxGridColumn<NoShowMemberGridModel>>(15);
        builder.AddAttribute(16, "HeaderText", "JALDEZO ID");
        builder.AddAttribute(17, "ItemTemplate", (RenderFragment<NoShowMemberGridModel>)(noShow => cell =>
        {
            // Both dog columns open the dog through EditDog, which chooses the administrative or
            // member page itself.
            AddLinkCell(cell, 0, () => EditDog(noShow.DogId), noShow.JaldezoNumber);
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxGridColumn<NoShowMemberGridModel>>(18);
        builder.AddAttribute(19, "HeaderText", "Call Name");
        builder.AddAttribute(20, "ItemTemplate", (RenderFragment<NoShowMemberGridModel>)(noShow => cell =>
        {
            AddLinkCell(cell, 0, () => EditDog(noShow.DogId), noShow.CallName);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Puts the excuse-note grid in a card whose header holds the add button.
    /// </summary>
    private void RenderVetNotesContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "HeaderTemplate", (RenderFragment)RenderVetNotesHeader);
        builder.AddAttribute(2, "BodyTemplate", (RenderFragment)RenderVetNotesGrid);
        builder.CloseComponent();
    }

    /// <summary>
    /// The "Add Excuse Note" button opens the excuse-note upload modal through ShowNoShowModal.
    /// </summary>
    private void RenderVetNotesHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-end");
        builder.OpenComponent<HxButton>(2);
        builder.AddAttribute(3, "Text", "Add Excuse Note");
        builder.AddAttribute(4, "Size", ButtonSize.Small);
        builder.AddAttribute(5, "Color", ThemeColor.Primary);
        builder.AddAttribute(6, "Icon", BootstrapIcon.CardList);
        builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowNoShowModal));
        builder.AddAttribute(8, "CssClass", "me-2");
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the excuse-note grid in the same way as the dog grid, with its own loader flag, page
    /// number, OnRead handler and reference.
    /// </summary>
    private void RenderVetNotesGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row gy-2");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "position-relative");

        builder.OpenComponent<TelerikLoaderContainer>(6);
        builder.AddAttribute(7, "Visible", _initialVetGridLoad);
        builder.AddAttribute(8, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<VetNoteGridModel>>(9);
        builder.AddAttribute(10, "Class", "defaultgridheight");
        builder.AddAttribute(11, "Sortable", true);
        builder.AddAttribute(12, "Pageable", true);
        builder.AddAttribute(13, "Groupable", false);
        builder.AddAttribute(14, "PageSize", 25);
        builder.AddAttribute(15, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadNoteItems));
        builder.AddAttribute(16, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddAttribute(17, "SelectionMode", GridSelectionMode.None);
        builder.AddAttribute(18, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(19, "Page", CurrentVetGridPage);
        builder.AddAttribute(20, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentVetGridPage = value));
        builder.AddAttribute(21, "GridColumns", (RenderFragment)RenderVetNoteColumns);
        builder.AddComponentReferenceCapture(22, value => _vetGrid = (TelerikGrid<VetNoteGridModel>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Defines the excuse-note columns. The three text columns cast each row directly, while the
    /// Type and Status columns map enum values to badge colours.
    /// </summary>
    private void RenderVetNoteColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Field", "DogName");
        builder.AddAttribute(2, "Title", "Dog Name");
        builder.AddAttribute(3, "Width", "200px");
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
        {
            AddTextCell(cell, 0, ((VetNoteGridModel)context).DogName);
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "VetName");
        builder.AddAttribute(7, "Title", "Vet/Doctor Name");
        builder.AddAttribute(8, "Width", "200px");
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => cell =>
        {
            AddTextCell(cell, 0, ((VetNoteGridModel)context).VetName);
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddAttribute(11, "Field", "VetClinic");
        builder.AddAttribute(12, "Title", "Clinic Name");
        builder.AddAttribute(13, "Width", "200px");
        builder.AddAttribute(14, "Template", (RenderFragment<object>)(context => cell =>
        {
            AddTextCell(cell, 0, ((VetNoteGridModel)context).VetClinic);
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(15);
        builder.AddAttribute(16, "Field", "Type");
        builder.AddAttribute(17, "Title", "Type");
        builder.AddAttribute(18, "Width", "100px");
        builder.AddAttribute(19, "Template", (RenderFragment<object>)(context => cell =>
        {
            var note = (VetNoteGridModel)context;
            // Vet and Doctor notes get a primary badge and Other a secondary one. Any other value
            // maps to null, and no badge is drawn. The badge text comes from the enum's display
            // attribute.
            ThemeColor? color = note.Type switch
            {
                NoteType.Vet => ThemeColor.Primary,
                NoteType.Doctor => ThemeColor.Primary,
                NoteType.Other => ThemeColor.Secondary,
                _ => null
            };
            if (color.HasValue)
            {
                AddBadge(cell, 0, color.Value, note.Type.GetDisplayAttribute());
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(20);
        builder.AddAttribute(21, "Field", "Status");
        builder.AddAttribute(22, "Title", "Status");
        builder.AddAttribute(23, "Width", "100px");
        builder.AddAttribute(24, "Template", (RenderFragment<object>)(context => cell =>
        {
            var note = (VetNoteGridModel)context;
            // Pending, Denied and Approved map to warning, danger and success colours. Any other
            // status draws no badge. The text is the enum member name.
            ThemeColor? color = note.Status switch
            {
                VetNoteStatus.Pending => ThemeColor.Warning,
                VetNoteStatus.Denied => ThemeColor.Danger,
                VetNoteStatus.Approved => ThemeColor.Success,
                _ => null
            };
            if (color.HasValue)
            {
                AddBadge(cell, 0, color.Value, note.Status.ToString());
            }
        }));
        builder.CloseComponent();

        // Locked keeps the Actions column in place while the other columns scroll horizontally.
        builder.OpenComponent<GridColumn>(25);
        builder.AddAttribute(26, "Title", "Actions");
        builder.AddAttribute(27, "Width", "75px");
        builder.AddAttribute(28, "Locked", true);
        builder.AddAttribute(29, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is VetNoteGridModel note)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "d-flex flex-row");
                cell.AddAttribute(2, "style", "gap:10px;");
                cell.OpenElement(3, "div");
                cell.AddAttribute(4, "class", "hover-target");
                cell.OpenComponent<HxTooltip>(5);
                cell.AddAttribute(6, "Text", "Edit");
                cell.AddAttribute(7, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(0);
                    tooltip.AddAttribute(1, "Icon", BootstrapIcon.PencilFill);
                    tooltip.AddAttribute(2, "style", "cursor: pointer; margin-left: 10px;");
                    // The pencil opens the edit modal for this note. When the modal closes, its
                    // ModalClosed callback runs OnFilter.
                    tooltip.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditVetNote(note.Id)));
                    tooltip.CloseComponent();
                }));
                cell.CloseComponent();
                cell.CloseElement();
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// A full-width pill badge with the given colour and text, wrapped in its own region.
    /// </summary>
    private static void AddBadge(RenderTreeBuilder builder, int sequence, ThemeColor color, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxBadge>(0);
        builder.AddAttribute(1, "Type", BadgeType.RoundedPill);
        builder.AddAttribute(2, "CssClass", "w-100");
        builder.AddAttribute(3, "Color", color);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(badge => badge.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The class-level attribute uses this nested type. The page runs interactively in WebAssembly
    /// with prerendering off, so OnInitializedAsync and its API calls run only in the browser.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
