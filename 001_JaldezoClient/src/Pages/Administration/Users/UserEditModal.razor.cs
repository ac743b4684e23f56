/*
 * Shows an offcanvas panel for adding or editing one user account, with a details tab, a
 * permissions tab and footer actions. A parent calls AddEditAsync, which loads the user through
 * UserService, pulls the permission list for the user's account type and then opens the panel. The
 * permission catalogue is built by reflection over nested types of the shared Permissions
 * constants and filtered by the account type's allowed list. Save sends the user and then its
 * permission list, and the password reset and activation text actions save first before they run.
 * The markup is built by hand in BuildRenderTree rather than from Razor.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.AccountTypes;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Constants.Authentication;
using Jaldezo.Shared.Models.AccountTypes;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Permissions;
using Jaldezo.Shared.Models.Users;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Shared.Extensions;

namespace Jaldezo.Client.Pages.Administration.Users
{
    [Authorize]
    public class UserEditModal : ComponentBase
    {
        /// <summary>
        /// Injected services. The auth provider is read once in OnInitializedAsync. The user,
        /// account type and impersonation services make every server call this panel issues.
        /// </summary>
        [Inject] private NavigationManager NavigationManager { get; set; } = null!;
        [Inject] protected IHxMessengerService MessengerService { get; set; } = default!;
        [Inject] private UserService UserService { get; set; } = null!;
        [Inject] private ImpersonationService ImpersonationService { get; set; } = default!;
        [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; } = default!;
        [Inject] protected AccountTypeService AccountTypeService { get; set; } = null!;
        [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
        [Inject] private FeaturesStateContainer FeaturesStateContainer { get; set; } = null!;

        /// <summary>
        /// Raised after a successful save and after the Close button hides the panel. It is also
        /// passed to the offcanvas as its OnClosed handler.
        /// </summary>
        [Parameter] public EventCallback OffCanvasClosed { get; set; }

        /// <summary>
        /// Account type most recently fetched by LoadPermissions. Its allowed and defaulted
        /// permission lists drive which checkboxes appear and which are pre-selected.
        /// </summary>
        private AccountTypeEditModel _accountTypeModel = default!;

        /// <summary>
        /// The user being edited. It is replaced on each LoadDataAsync call, so field bindings
        /// always point at the current instance.
        /// </summary>
        private UserEditModel UserEditModel { get; set; } = new();
        /// <summary>
        /// Errors from the server that could not be tied to a single field. They are shown in a
        /// block at the top of the form and cleared before each save, delete or open.
        /// </summary>
        private List<string> _additionalErrors = new();
        /// <summary>
        /// Captured EditForm. Its EditContext lets the reset and text buttons validate and save
        /// without going through the submit button.
        /// </summary>
        private EditForm? form { get; set; }
        /// <summary>
        /// True when AddEditAsync received a tenant id. With multi-tenancy on, it decides which
        /// account type list a system admin sees.
        /// </summary>
        private bool _editingTenantUser;
        
        /// <summary>
        /// Tab to open first. It tracks tab changes and is reset to "details" each time the panel
        /// is opened.
        /// </summary>
        private string _persistentTabId = "details";
        private HxOffcanvas? _addEditUserOffCanvas;
        private AuthenticationState _authState = default!;
        /// <summary>
        /// Computed once at initialization from the current user's AccountType claims. They control
        /// the account type lists and the impersonate button.
        /// </summary>
        private bool _isSysAdmin;
        private bool _isAdmin;
        
        /// <summary>
        /// Flattened permission catalogue for the selected account type: one entry per allowed
        /// permission value, tagged with its group name and description.
        /// </summary>
        private List<PermissionModel> _perms = new();
        private string _permissionKeyword = "";
        
        private string Title => IsNew ? "Add User" : "Edit User";
        /// <summary>
        /// A user counts as new until it has an Id. After a new user is saved, Save stores the
        /// returned Id, so the title and IsNew flip to edit.
        /// </summary>
        private bool IsNew => UserEditModel?.Id == null;
        private bool _resettingPassword;
        private bool _saving;


        /// <summary>
        /// Reads the authentication state before first render. The stored _authState is used again
        /// by LoadPermissions when it checks for the System Admin account type.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
            var user = _authState.User;

            _isSysAdmin = user.Claims.HasClaimAnyValue("AccountType", "System Admin");
            _isAdmin = user.Claims.HasClaimAnyValue("AccountType", "Admin");
        }
        
        /// <summary>
        /// Rebuilds _perms for the given account type and fills in the user's selected permissions.
        /// A null account type leaves _perms empty. For an existing user, the saved permissions
        /// replace the model's list. If that fetch returns null, the method stops with _perms still
        /// empty.
        /// </summary>
        private async Task LoadPermissions(string? accountTypeName)
        {
            _perms.Clear();
            if (accountTypeName == null)
            {
                return;
                
            }
            // An unknown account type name falls back to an empty model. The allowed list is then
            // null, so only the System Admin override below can add entries.
            _accountTypeModel = await AccountTypeService.GetByName(accountTypeName) ?? new AccountTypeEditModel();

            if (UserEditModel.Id != null)
            {
                var userperms = await UserService.GetUserPermissions(UserEditModel.Id);

                if (userperms == null)
                {
                    return;
                }
                
                // A fresh list is used so the server's permissions replace rather than append to
                // whatever the model already held.
                UserEditModel.Permissions = new List<string>();
                userperms.ForEach(p => UserEditModel.Permissions.Add(p.ClaimValue!));
            }

            // Defaults are applied only when the user has no permissions yet. A saved user with at
            // least one permission keeps exactly that selection.
            if (!UserEditModel.Permissions.Any() && _accountTypeModel.PermissionsDefaulted != null)
            {
                _accountTypeModel.PermissionsDefaulted.ForEach(p => UserEditModel.Permissions.Add(p));
            }

            // Each nested type of the Permissions constants class is treated as one permission
            // group. Its DisplayName and Description attributes become the group title and group
            // description.
            var allTypes = typeof(Jaldezo.Shared.Constants.Permission.Permissions).GetNestedTypes();

            foreach (var type in allTypes)
            {
                var displayName = string.Empty;
                var description = string.Empty;

                if (type.GetCustomAttributes(
                        typeof(DisplayNameAttribute), true).FirstOrDefault() is DisplayNameAttribute displayNameAttribute)
                {
                    displayName = displayNameAttribute.DisplayName;
                }

                if (type.GetCustomAttributes(
                        typeof(DescriptionAttribute), true).FirstOrDefault() is DescriptionAttribute descriptionAttribute)
                {
                    description = descriptionAttribute.Description;
                }

                // Each public static property, including inherited ones because of
                // FlattenHierarchy, is one permission. Its value's string form becomes the claim
                // value that gets stored.
                var subPerms = type.GetProperties(
                    BindingFlags.Public | BindingFlags.Static |
                    BindingFlags.FlattenHierarchy);

                foreach (var prop in subPerms)
                {
                    var propertyValue = prop.GetValue(null);
                    // Properties whose value is null are skipped entirely and never appear as
                    // checkboxes.
                    if (propertyValue is not null)
                    {
                        var propertyValueString = propertyValue.ToString();
                        var subDisplayName = string.Empty;
                        var subDescription = string.Empty;

                        if (prop.GetCustomAttributes(
                                typeof(DisplayNameAttribute), true).FirstOrDefault() is DisplayNameAttribute subDisplayNameAttribute)
                        {
                            subDisplayName = subDisplayNameAttribute.DisplayName;
                        }

                        if (prop.GetCustomAttributes(
                                typeof(DescriptionAttribute), true).FirstOrDefault() is DescriptionAttribute subDescriptionAttribute)
                        {
                            subDescription = subDescriptionAttribute.Description;
                        }

                        // A permission missing from the allowed list is still shown only when the
                        // selected type is System Admin or Developer and the current user holds
                        // the System Admin account type. For example, a permission not allowed for
                        // "Developer" appears for a System Admin editor but is hidden from an
                        // Admin editor.
                        if (_accountTypeModel.PermissionsAllowed == null || !_accountTypeModel.PermissionsAllowed.Contains(propertyValueString ?? ""))
                        {
                            if ((accountTypeName != "System Admin" && accountTypeName != "Developer") || !_authState.User.Claims.HasClaimAnyValue("AccountType", "System Admin"))
                            {
                                continue;
                            }

                        }
                        
                        // RoleId and UserId both carry the edited user's Id, which is null for a
                        // new user.
                        _perms.Add(new PermissionModel
                        {
                            RoleId = UserEditModel.Id,
                            ClaimValue = propertyValueString,
                            ClaimType = "Permission",
                            Group = displayName,
                            Description = description,
                            UserId = UserEditModel.Id,
                            ClaimDisplayName = subDisplayName,
                            ClaimDescription = subDescription
                        });
                    }

                }
            }
        }

        /// <summary>
        /// EditForm calls this only after its own validation passes. Save validates again before
        /// sending.
        /// </summary>
        private async Task OnValidSubmit(EditContext editContext)
        {
            await Save(editContext);
        }

        /// <summary>
        /// Validates, adds or updates the user, then on success saves permissions in a second call
        /// and closes the panel. If validation fails, it returns an empty response without any
        /// server call. The reset and text actions inspect this response to decide whether to
        /// continue.
        /// </summary>
        private async Task<ApiResponse<string>> Save(EditContext editContext)
        {
            await Task.Delay(1);

            if (!editContext.Validate()) return new ApiResponse<string>();

            // Drives the spinner on both Save submit buttons in the footer.
            _saving = true;

            _additionalErrors.Clear();

            ApiResponse<string> response;
            if (IsNew)
            {
                response = await UserService.Add(UserEditModel);
            }
            else
            {
                response = await UserService.Update(UserEditModel);
            }

            // Only a success status continues to the permission update. Any other status turns the
            // response into field errors on the edit context plus the general list returned by the
            // helper.
            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                if (IsNew)
                {
                    // For a new user, the server's response data is taken as the new Id. The
                    // permission update below and any later action then target that Id.
                    UserEditModel.Id = response.Data;
                }
                if (UserEditModel.Permissions != null)
                {
                    // Permissions are sent as a separate request after the user itself, so a new
                    // user must exist and have its Id before this runs.
                    await UserService.UpdateUserPermissions(UserEditModel.Permissions, UserEditModel.Id);
                }

                
                await _addEditUserOffCanvas.HideAsync();
                await OffCanvasClosed.InvokeAsync();
            }
            else
            {
                _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, response);
            }

            _saving = false;

            return response;
        }

        /// <summary>
        /// Resets the model and permissions for either a fresh user or an existing one. A new user
        /// gets only the tenant id. An existing id whose lookup returns null falls back to an empty
        /// model, which then counts as new.
        /// </summary>
        protected async Task LoadDataAsync(string? userId = null, string? tenantId = null)
        {
            _editingTenantUser = !string.IsNullOrWhiteSpace(tenantId);
            _perms.Clear();
            UserEditModel = userId != null ? await UserService.GetById(userId) ?? new UserEditModel() : new UserEditModel {TenantId = tenantId};

            // Permissions for a new user are loaded later, when an account type is chosen through
            // AccountTypeChanged.
            if (userId != null)
            {
                await LoadPermissions(UserEditModel.AccountType);
            }

            // Needed because this is called from a public method outside the normal event cycle,
            // so the new model must be pushed to the rendered form.
            StateHasChanged();
        }

        /// <summary>
        /// Public entry point for the parent. It does nothing until the offcanvas reference has
        /// been captured by the first render. It clears old errors, loads data, returns to the
        /// details tab with an empty permission search, and only then shows the panel.
        /// </summary>
        public async Task AddEditAsync(string? userId = null, string? tenantId = null)
        {
            if (_addEditUserOffCanvas == null)
            {
                return;
            }

            _additionalErrors.Clear();
            await LoadDataAsync(userId, tenantId);
            _persistentTabId = "details";
            _permissionKeyword = "";
            await _addEditUserOffCanvas.ShowAsync();
        }

        /// <summary>
        /// Saves the current form first, so unsaved edits and a new user's Id are in place before
        /// the reset email is requested. Any model-state or additional error, or a still-missing
        /// Id, stops it before the email call.
        /// </summary>
        private async Task SendPasswordResetAsync()
        {
            var response = await Save(form?.EditContext!);

            if (response.ModelStateErrors.Any() || response.AdditionalErrors.Any())
            {
                return;
            }

            if (UserEditModel.Id == null)
            {
                return;
            }

            // Shared flag that sets the spinner on the reset, Email and Text buttons.
            _resettingPassword = true;
            await Task.Delay(1);


            await UserService.ResetPassword(UserEditModel.Id);
            // Confirmation toast that hides itself after 3000 milliseconds.
            MessengerService.AddMessage(new MessengerMessage
            {
                Title = "Sent",
                Text = "Password reset email was sent.",
                Icon = BootstrapIcon.CheckCircle,
                CssClass = "bg-success text-white",
                AutohideDelay = 3000
            });
            _resettingPassword = false;
        }
        
        /// <summary>
        /// Same save-then-act sequence as SendPasswordResetAsync, but it calls the user activation
        /// text endpoint and shows no message afterwards.
        /// </summary>
        private async Task UserActivationTextAsync()
        {
            var response = await Save(form?.EditContext!);

            if (response.ModelStateErrors.Any() || response.AdditionalErrors.Any())
            {
                return;
            }

            if (UserEditModel.Id == null)
            {
                return;
            }

            _resettingPassword = true;
            await Task.Delay(1);


            await UserService.UserActivationText(UserEditModel.Id);
            _resettingPassword = false;
        }

        /// <summary>
        /// Starts impersonation for a saved user. On success it navigates to the root with
        /// forceLoad true, which reloads the whole app instead of routing within it.
        /// </summary>
        private async Task ImpersonateAsync()
        {
            if (UserEditModel.Id == null)
            {
                return;
            }

            var p = await ImpersonationService.StartImpersonation(UserEditModel.Id);

            if (p)
            {
                NavigationManager.NavigateTo("/", true);
            }
        }

        /// <summary>
        /// Asks for confirmation before deleting. On success it hides the panel. On failure the
        /// server's additional errors replace the error list shown at the top of the form.
        /// </summary>
        private async Task DeleteAsync()
        {
            _additionalErrors.Clear();
            if (await MessageBox.ConfirmAsync("Delete User", "Are you sure you want to delete this User?"))
            {
                var response = await UserService.Delete(UserEditModel);

                if (response.HttpResponseMessage.IsSuccessStatusCode)
                {
                    await _addEditUserOffCanvas.HideAsync();
                }
                else
                {
                    _additionalErrors = response.AdditionalErrors;
                }
            }
        }

        /// <summary>
        /// Close button handler. It hides the panel, then raises OffCanvasClosed so the parent can
        /// react. It does nothing if the offcanvas was never captured.
        /// </summary>
        private async Task HandleCloseClick()
        {
            if (_addEditUserOffCanvas == null)
            {
                return;
            }

            await _addEditUserOffCanvas.HideAsync();
            await OffCanvasClosed.InvokeAsync();
        }

        /// <summary>
        /// Stores the chosen account type on the model before rebuilding permissions, so the
        /// permission list always matches the selected type.
        /// </summary>
        private async Task AccountTypeChanged(string? accountType)
        {
            UserEditModel.AccountType = accountType;
            await LoadPermissions(accountType);
        }

        /// <summary>
        /// Root of the render tree: a large offcanvas with a static backdrop and no built-in close
        /// button, so it closes only through the footer buttons or after save or delete. The
        /// reference capture fills _addEditUserOffCanvas, which AddEditAsync and RenderBody depend
        /// on.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxOffcanvas>(0);
            builder.AddComponentParameter(1, "Backdrop", OffcanvasBackdrop.Static);
            builder.AddComponentParameter(2, "Title", Title);
            builder.AddComponentParameter(3, "Size", OffcanvasSize.Large);
            builder.AddComponentParameter(4, "OnClosed", EventCallback.Factory.Create(this, OffCanvasClosed));
            builder.AddComponentParameter(5, "ShowCloseButton", false);
            builder.AddAttribute(6, "BodyTemplate", new RenderFragment(RenderBody));
            builder.AddAttribute(7, "FooterTemplate", new RenderFragment(RenderFooter));
            builder.AddComponentReferenceCapture(8, value => _addEditUserOffCanvas = (HxOffcanvas)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders nothing until the offcanvas reference exists, so the form is only built once the
        /// panel can actually be shown.
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            if (_addEditUserOffCanvas == null)
            {
                return;
            }

            // The form Id "UserForm" is what the footer submit buttons target through FormId,
            // since the footer lies outside the form's own markup.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Id", "UserForm");
            builder.AddComponentParameter(2, "Model", UserEditModel);
            builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            builder.AddAttribute(4, "ChildContent", new RenderFragment<EditContext>(context => RenderFormContent));
            builder.AddComponentReferenceCapture(5, value => form = (EditForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Places form-level errors above the tabs. The empty div with class is-invalid sits before
        /// the invalid-feedback div, which is the sibling pattern Bootstrap uses to make
        /// invalid-feedback visible.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            if (_additionalErrors != null && _additionalErrors.Count > 0)
            {
                builder.OpenElement(1, "div");
                builder.AddMarkupContent(2, "<div class=\"is-invalid\"></div>");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "invalid-feedback");
                // Every error reuses sequence numbers 5 and 6 inside the loop. The diff then
                // matches rows by position.
                foreach (var error in _additionalErrors)
                {
                    builder.OpenElement(5, "div");
                    builder.AddContent(6, error);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenComponent<HxTabPanel>(7);
            builder.AddComponentParameter(8, "NavVariant", NavVariant.Underline);
            // Only the active tab's content is rendered, so the permission checkboxes are built
            // only while that tab is open.
            builder.AddComponentParameter(9, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
            builder.AddComponentParameter(10, "InitialActiveTabId", _persistentTabId);
            builder.AddComponentParameter(11, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => { _persistentTabId = tabId; }));
            builder.AddAttribute(12, "ChildContent", new RenderFragment(RenderTabs));
            builder.CloseComponent();
        }

        private void RenderTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxTab>(0);
            builder.AddComponentParameter(1, "Title", "Details");
            builder.AddComponentParameter(2, "Id", "details");
            builder.AddComponentParameter(3, "ContentCssClass", "sc-tab");
            // The details tab wraps its fields in a card. The permissions tab renders its own
            // cards, one per group.
            builder.AddAttribute(4, "Content", new RenderFragment(tabBuilder =>
            {
                tabBuilder.OpenComponent<HxCard>(0);
                tabBuilder.AddAttribute(1, "BodyTemplate", new RenderFragment(RenderDetails));
                tabBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<HxTab>(5);
            builder.AddComponentParameter(6, "Title", "Permissions");
            builder.AddComponentParameter(7, "Id", "permissions");
            builder.AddComponentParameter(8, "ContentCssClass", "sc-tab");
            builder.AddAttribute(9, "Content", new RenderFragment(RenderPermissions));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the detail fields in a Bootstrap grid row. Each field binds to UserEditModel
        /// through a value, a setter and an expression, and the expression ties validation messages
        /// to the right property.
        /// </summary>
        private void RenderDetails(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row gy-2");

            RenderTextInput(builder, 2, "col-12 col-sm-6", "First Name", UserEditModel.FirstName, value => UserEditModel.FirstName = value, () => UserEditModel.FirstName);
            RenderTextInput(builder, 3, "col-12 col-sm-6", "Last Name", UserEditModel.LastName, value => UserEditModel.LastName = value, () => UserEditModel.LastName);
            RenderTextInput(builder, 4, "col-12 col-sm-5", "Email", UserEditModel.Email, value => UserEditModel.Email = value, () => UserEditModel.Email);

            Expression<Func<string?>> phoneNumberExpression = () => UserEditModel.PhoneNumber;
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-12 col-sm-4");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "hx-form-group position-relative");
            builder.AddMarkupContent(9, "<label class=\"form-label small text-muted\">Phone Number</label>");
            // Telerik masked input for the phone number. The mask shows three digits in
            // parentheses, then three, then four.
            builder.OpenComponent<Telerik.Blazor.Components.TelerikMaskedTextBox>(10);
            builder.AddComponentParameter(11, "Mask", "(999) 000-0000");
            builder.AddComponentParameter(12, "Class", "w-100");
            builder.AddComponentParameter(13, "Value", UserEditModel.PhoneNumber);
            builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { UserEditModel.PhoneNumber = value; }));
            builder.AddComponentParameter(15, "ValueExpression", phoneNumberExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            Expression<Func<DateTime?>> birthdayExpression = () => UserEditModel.DateBirthdayLocal;
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12 col-sm-3");
            builder.OpenComponent<HxInputDate<DateTime?>>(18);
            builder.AddComponentParameter(19, "Label", "Birthday");
            builder.AddComponentParameter(20, "LabelCssClass", "small text-muted");
            // Birthday is limited to dates from 1 January 1900 up to today. The upper bound is
            // recomputed on each render.
            builder.AddComponentParameter(21, "MinDate", new DateTime(1900, 1, 1));
            builder.AddComponentParameter(22, "MaxDate", DateTime.Today);
            builder.AddComponentParameter(23, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(24, "Value", UserEditModel.DateBirthdayLocal);
            builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { UserEditModel.DateBirthdayLocal = value; }));
            builder.AddComponentParameter(26, "ValueExpression", birthdayExpression);
            builder.CloseComponent();
            builder.CloseElement();

            RenderTextInput(builder, 27, "col-12 col-sm-12 col-md-12 col-lg-6", "Address", UserEditModel.Address, value => UserEditModel.Address = value, () => UserEditModel.Address);
            RenderTextInput(builder, 28, "col-12 col-sm-12 col-md-12 col-lg-6", "Address 2", UserEditModel.Address2, value => UserEditModel.Address2 = value, () => UserEditModel.Address2);
            RenderTextInput(builder, 29, "col-12 col-sm-5 col-md-5 col-lg-6", "City", UserEditModel.City, value => UserEditModel.City = value, () => UserEditModel.City);
            RenderTextInput(builder, 30, "col-12 col-sm-3 col-md-3 col-lg-2 col-xl-2", "State", UserEditModel.State, value => UserEditModel.State = value, () => UserEditModel.State);
            RenderTextInput(builder, 31, "col-12 col-sm-4 col-md-4 col-lg-4", "Zip", UserEditModel.Zip, value => UserEditModel.Zip = value, () => UserEditModel.Zip);

            // Without the MultiTenancy feature, one of two flat lists is used depending on system
            // admin status. With it, exactly one of the two branches below renders: system admins
            // see the tenant list when editing a tenant user and the system list otherwise, and
            // everyone else sees the tenant list. Each branch has its own sequence number so the
            // diff treats them as separate selects.
            if (!FeaturesStateContainer.Features.ContainsKey("MultiTenancy"))
            {
                if (_isSysAdmin)
                {
                    RenderAccountTypeSelect(builder, 32, Shared.Constants.Authentication.AccountTypes.NoMultiTenancyListSystemAdminList);
                }
                else
                {
                    RenderAccountTypeSelect(builder, 33, Shared.Constants.Authentication.AccountTypes.NoMultiTenancyList);
                }
            }
            else
            {
                if (_isSysAdmin && _editingTenantUser || !_isSysAdmin)
                {
                    RenderAccountTypeSelect(builder, 34, Shared.Constants.Authentication.AccountTypes.TenantAdminList);
                }

                if (_isSysAdmin && !_editingTenantUser)
                {
                    RenderAccountTypeSelect(builder, 35, Shared.Constants.Authentication.AccountTypes.SystemAdminList);
                }
            }

            Expression<Func<bool>> isActiveExpression = () => UserEditModel.IsActive;
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "d-flex flex-row justify-content-between");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-md-3");
            builder.AddAttribute(40, "style", "padding-top: 6px;");
            builder.OpenComponent<HxSwitch>(41);
            builder.AddComponentParameter(42, "Text", "Active");
            builder.AddComponentParameter(43, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(44, "TextCssClass", "small text-muted");
            builder.AddComponentParameter(45, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(46, "Value", UserEditModel.IsActive);
            builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { UserEditModel.IsActive = value; }));
            builder.AddComponentParameter(48, "ValueExpression", isActiveExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(49, "<div></div>");

            // Impersonation is offered only for saved users, and only to admins or system admins.
            if (!IsNew && (_isSysAdmin || _isAdmin))
            {
                builder.OpenElement(50, "div");
                builder.OpenComponent<HxButton>(51);
                builder.AddComponentParameter(52, "Text", "Impersonate User");
                builder.AddComponentParameter(53, "Size", ButtonSize.Small);
                builder.AddComponentParameter(54, "Color", ThemeColor.Primary);
                builder.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ImpersonateAsync));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            if (!IsNew)
            {
                // Last login is shown in local time using the default string format, or "Never"
                // when no login time is stored.
                var lastLogin = UserEditModel.DateLastLoggedInUtc.HasValue
                    ? UserEditModel.DateLastLoggedInUtc.Value.ToLocalTime().ToString()
                    : "Never";

                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "d-flex flex-row justify-content-between");
                builder.OpenElement(58, "div");
                builder.AddMarkupContent(59, "Last Login: ");
                builder.AddContent(60, lastLogin);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Shared text field builder. OpenRegion gives the inner elements their own sequence
        /// numbering starting at 0. That is why several calls can reuse 0 to 8 while only the outer
        /// sequence differs per field.
        /// </summary>
        private void RenderTextInput(RenderTreeBuilder builder, int sequence, string columnCssClass, string label, string? value, Action<string?> valueChanged, Expression<Func<string?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnCssClass);
            builder.OpenComponent<HxInputText>(2);
            builder.AddComponentParameter(3, "Label", label);
            builder.AddComponentParameter(4, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(5, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.AddComponentParameter(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Account type dropdown. Its ValueChanged goes through AccountTypeChanged, so any
        /// selection also reloads the permission catalogue. AutoSort is off, so the items keep the
        /// order of the supplied list.
        /// </summary>
        private void RenderAccountTypeSelect(RenderTreeBuilder builder, int sequence, IEnumerable<DropdownItem> accountTypes)
        {
            Expression<Func<string?>> accountTypeExpression = () => UserEditModel.AccountType;

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 col-sm-6");
            builder.OpenComponent<HxSelect<string, DropdownItem>>(2);
            builder.AddComponentParameter(3, "Label", "Account Type");
            builder.AddComponentParameter(4, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(5, "Data", accountTypes);
            builder.AddComponentParameter(6, "TextSelector", new Func<DropdownItem, string?>(p => p.Name));
            builder.AddComponentParameter(7, "ValueSelector", new Func<DropdownItem, string?>(p => p.Value));
            builder.AddComponentParameter(8, "AutoSort", false);
            builder.AddComponentParameter(9, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(10, "Value", UserEditModel.AccountType);
            builder.AddComponentParameter(11, "ValueExpression", accountTypeExpression);
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, AccountTypeChanged));
            builder.AddComponentParameter(13, "Nullable", true);
            builder.AddComponentParameter(14, "NullText", "Select...");
            builder.AddComponentParameter(15, "NullDataText", "Loading...");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Filters groups by the search keyword against each permission's group, description or
        /// display name, ignoring case. An empty keyword matches everything because every string
        /// contains the empty string.
        /// </summary>
        private void RenderPermissions(RenderTreeBuilder builder)
        {
            Expression<Func<string>> keywordExpression = () => _permissionKeyword;

            builder.OpenComponent<HxInputText>(0);
            builder.AddComponentParameter(1, "BindEvent", BindEvent.OnChange);
            builder.AddComponentParameter(2, "Placeholder", "Search...");
            builder.AddComponentParameter(3, "Value", _permissionKeyword);
            // The search box binds on change rather than on input, so filtering happens when the
            // field loses focus or Enter is pressed.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _permissionKeyword = value; }));
            builder.AddComponentParameter(5, "ValueExpression", keywordExpression);
            builder.CloseComponent();

            var groups = _perms
                .Where(x => x.Group.Contains(_permissionKeyword, StringComparison.InvariantCultureIgnoreCase)
                            || x.Description.Contains(_permissionKeyword, StringComparison.InvariantCultureIgnoreCase)
                            || x.ClaimDisplayName.Contains(_permissionKeyword, StringComparison.InvariantCultureIgnoreCase))
                .Select(x => x.Group)
                .Distinct()
                .ToList();

            // A matching group shows all of its permissions, not just the ones that matched. For
            // example, a search that hits one permission in a five-permission group still lists
            // all five.
            foreach (var group in groups)
            {
                var unitPerms = _perms.Where(x => x.Group == group).ToList();

                builder.OpenComponent<HxCard>(6);
                builder.AddComponentParameter(7, "CssClass", "");
                builder.AddComponentParameter(8, "style", "margin-top: 8px;");
                builder.AddAttribute(9, "BodyTemplate", new RenderFragment(cardBuilder => RenderPermissionGroup(cardBuilder, group, unitPerms)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// One card per group. Each group's checkbox list binds to the same
        /// UserEditModel.Permissions list, and each checkbox uses the permission's claim value as
        /// its item value.
        /// </summary>
        private void RenderPermissionGroup(RenderTreeBuilder builder, string? group, List<PermissionModel> unitPerms)
        {
            Expression<Func<List<string>?>> permissionsExpression = () => UserEditModel.Permissions;

            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "text-muted small");
            builder.AddContent(2, group);
            builder.CloseElement();

            builder.OpenComponent<HxCheckboxList<string, PermissionModel>>(3);
            builder.AddComponentParameter(4, "ItemTextSelector", new Func<PermissionModel, string?>(item => item.ClaimDisplayName));
            builder.AddComponentParameter(5, "ItemValueSelector", new Func<PermissionModel, string?>(item => item.ClaimValue));
            builder.AddComponentParameter(6, "Data", unitPerms);
            builder.AddComponentParameter(7, "Value", UserEditModel.Permissions);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => { UserEditModel.Permissions = value; }));
            builder.AddComponentParameter(9, "ValueExpression", permissionsExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Footer with two copies of its buttons. The d-none d-sm-block set shows on small screens
        /// and wider, and the d-block d-sm-none set shows only on extra-small screens. Delete
        /// appears only once the user has an Id.
        /// </summary>
        private void RenderFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100");

            if (!string.IsNullOrWhiteSpace(UserEditModel.Id))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "d-none d-sm-block");
                builder.AddAttribute(4, "style", "float: left;");
                builder.OpenComponent<HxButton>(5);
                builder.AddComponentParameter(6, "Text", "Delete");
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteAsync));
                builder.AddComponentParameter(8, "Color", ThemeColor.Danger);
                builder.AddComponentParameter(9, "Outline", true);
                builder.AddComponentParameter(10, "Size", ButtonSize.Small);
                builder.AddComponentParameter(11, "Icon", BootstrapIcon.Trash);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "d-block d-sm-none");
                builder.AddAttribute(14, "style", "float: left;");
                builder.OpenComponent<HxButton>(15);
                builder.AddComponentParameter(16, "Icon", BootstrapIcon.Trash);
                builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteAsync));
                builder.AddComponentParameter(18, "Color", ThemeColor.Danger);
                builder.AddComponentParameter(19, "Outline", true);
                builder.AddComponentParameter(20, "Size", ButtonSize.Small);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-none d-sm-block");
            builder.AddAttribute(23, "style", "float: right;");

            builder.OpenComponent<HxButton>(24);
            builder.AddComponentParameter(25, "Text", "Close");
            builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
            builder.AddComponentParameter(27, "Color", ThemeColor.Secondary);
            builder.AddComponentParameter(28, "Size", ButtonSize.Small);
            builder.CloseComponent();

            builder.OpenComponent<HxButton>(29);
            builder.AddComponentParameter(30, "Text", "Send Password Reset Email");
            builder.AddComponentParameter(31, "Outline", true);
            builder.AddComponentParameter(32, "CssClass", "ms-2");
            builder.AddComponentParameter(33, "Size", ButtonSize.Small);
            builder.AddComponentParameter(34, "Icon", BootstrapIcon.Send);
            builder.AddComponentParameter(35, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(36, "Spinner", _resettingPassword);
            // Reset is enabled only when an email is present, and it shares the _resettingPassword
            // spinner with the Email and Text buttons.
            builder.AddComponentParameter(37, "Enabled", !string.IsNullOrWhiteSpace(UserEditModel.Email));
            builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendPasswordResetAsync));
            builder.CloseComponent();

            // Submits the form by its id, which runs EditForm validation and then OnValidSubmit.
            builder.OpenComponent<HxSubmit>(39);
            builder.AddComponentParameter(40, "Text", "Save");
            builder.AddComponentParameter(41, "CssClass", "ms-2");
            builder.AddComponentParameter(42, "Size", ButtonSize.Small);
            builder.AddComponentParameter(43, "Icon", BootstrapIcon.Floppy);
            builder.AddComponentParameter(44, "Spinner", _saving);
            builder.AddComponentParameter(45, "FormId", "UserForm");
            builder.AddComponentParameter(46, "Color", ThemeColor.Primary);
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "d-block d-sm-none");
            builder.AddAttribute(49, "style", "float: right;");

            builder.OpenComponent<HxButton>(50);
            builder.AddComponentParameter(51, "Text", "Close");
            builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
            builder.AddComponentParameter(53, "Color", ThemeColor.Secondary);
            builder.AddComponentParameter(54, "Size", ButtonSize.Small);
            builder.CloseComponent();

            // The compact Email button runs the same password reset flow as the wide-screen reset
            // button.
            builder.OpenComponent<HxButton>(55);
            builder.AddComponentParameter(56, "Text", "Email");
            builder.AddComponentParameter(57, "Icon", BootstrapIcon.Envelope);
            builder.AddComponentParameter(58, "Size", ButtonSize.Small);
            builder.AddComponentParameter(59, "Outline", true);
            builder.AddComponentParameter(60, "CssClass", "ms-2");
            builder.AddComponentParameter(61, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(62, "Spinner", _resettingPassword);
            builder.AddComponentParameter(63, "Enabled", !string.IsNullOrWhiteSpace(UserEditModel.Email));
            builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendPasswordResetAsync));
            builder.CloseComponent();

            // Enabled only when a phone number is present. It runs the save-then-text activation
            // flow.
            builder.OpenComponent<HxButton>(65);
            builder.AddComponentParameter(66, "Text", "Text");
            builder.AddComponentParameter(67, "Icon", BootstrapIcon.Phone);
            builder.AddComponentParameter(68, "Size", ButtonSize.Small);
            builder.AddComponentParameter(69, "CssClass", "ms-2");
            builder.AddComponentParameter(70, "Outline", true);
            builder.AddComponentParameter(71, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(72, "Spinner", _resettingPassword);
            builder.AddComponentParameter(73, "Enabled", !string.IsNullOrWhiteSpace(UserEditModel.PhoneNumber));
            builder.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UserActivationTextAsync));
            builder.CloseComponent();

            // Icon-only save button for extra-small screens. It submits the same form as the
            // wide-screen Save button.
            builder.OpenComponent<HxSubmit>(75);
            builder.AddComponentParameter(76, "Text", "");
            builder.AddComponentParameter(77, "Icon", BootstrapIcon.Floppy);
            builder.AddComponentParameter(78, "Size", ButtonSize.Small);
            builder.AddComponentParameter(79, "CssClass", "ms-2");
            builder.AddComponentParameter(80, "Spinner", _saving);
            builder.AddComponentParameter(81, "FormId", "UserForm");
            builder.AddComponentParameter(82, "Color", ThemeColor.Primary);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }
        
    }
}
