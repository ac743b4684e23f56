/*
 * Provides an offcanvas panel for creating, editing, deleting and test-sending an email template.
 * A parent component calls AddEdit, which loads or creates the edit model, fills the test address
 * from the user's email claim, and then opens the panel through a reference captured during
 * rendering. The render tree is built by hand: the body holds an EditForm with the template fields
 * and a separate accordion for the test email, and the footer holds Delete, Cancel/Close and Save
 * buttons. Save and Delete call the template service, show a toast message, and raise OnSave or
 * OnDelete before hiding the panel when the request succeeds.
 */
using System.Linq.Expressions;
using System.Net;
using System.Security.Claims;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Shared.Models.Emails;

namespace Jaldezo.Client.Pages.Email;

/// <summary>
/// Access requires an authenticated user, and the nested attribute below sets the render mode, so
/// the component only runs interactively in the browser.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[EmailTemplateEditOffcanvas.WebAssemblyRenderMode]
public class EmailTemplateEditOffcanvas : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
    /// render; AddEdit and Close depend on it being set.
    /// </summary>
    private HxOffcanvas _editOffcanvas;
    [Inject] private IHxMessageBoxService MessageBoxService { get; set; }
    [Inject] private IHxMessengerService MessengerService { get; set; }
    [Inject] private EmailTemplateService EmailTemplateService { get; set; }
    
    /// <summary>
    /// Starts as a blank model so the first render shows an empty form and IsNew is true; AddEdit
    /// replaces it each time the panel opens.
    /// </summary>
    private EmailTemplateEditModel _editModel = new();
    /// <summary>
    /// Drives the Save button's Enabled flag. Save sets it to true and clears it only on failure;
    /// AddEdit clears it again for the next open.
    /// </summary>
    private bool _saving;
    /// <summary>
    /// Prefilled from the email claim on every AddEdit and bound two-way to the test address input,
    /// so edits are lost when the panel reopens.
    /// </summary>
    private string _testEmailAddress;

    private string Title
    {
        get
        {
            if (IsNew)
                return "Add Template";

            return "Edit Template";
        }
    }
    /// <summary>
    /// A model with a null Id counts as new, and so does a null model, because the null-conditional
    /// yields null; this selects Add versus Update and the Cancel/Close label.
    /// </summary>
    private bool IsNew => _editModel?.Id == null;

    /// <summary>
    /// Awaited in AddEdit to read the current user's claims, so an authentication state must be
    /// cascaded from an ancestor.
    /// </summary>
    [CascadingParameter] private Task<AuthenticationState> AuthState { get; set; }
    /// <summary>
    /// Raised only after a successful save or delete and before the panel hides, which lets the
    /// parent refresh its data.
    /// </summary>
    [Parameter] public EventCallback OnSave { get; set; }
    [Parameter] public EventCallback OnDelete { get; set; }

    /// <summary>
    /// With no id, a fresh model is used; otherwise the template is fetched first. The model is
    /// loaded before ShowAsync, so the panel never opens with stale data from a previous template.
    /// </summary>
    public async Task AddEdit(string id = null)
    {
        _saving = false;
        _editModel = id == null
            ? new EmailTemplateEditModel()
            : await EmailTemplateService.GetTemplateById(id);
        var auth = await AuthState;
        // If the user has no email claim, FindFirst gives null and the test address starts empty.
        _testEmailAddress = auth.User.FindFirst(ClaimTypes.Email)?.Value;
        await _editOffcanvas.ShowAsync();
    }

    /// <summary>
    /// Runs only from the form's OnValidSubmit, so data annotation validation has already passed.
    /// IsNew chooses between AddTemplate and UpdateTemplate.
    /// </summary>
    private async Task Save()
    {
        _saving = true;
        ApiResponse<string> response = null;
        if (IsNew)
            response = await EmailTemplateService.AddTemplate(_editModel);
        else
            response = await EmailTemplateService.UpdateTemplate(_editModel);

        // Only status 200 counts as success. For example, a 201 Created response goes to the error
        // branch.
        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
        {
            MessengerService.AddInformation("Template saved successfully!");
            await OnSave.InvokeAsync();
            await _editOffcanvas.HideAsync();
        }
        else
        {
            MessengerService.AddError("An error occurred while saving the template.");
            // Re-enables Save so the user can correct the input and retry while the panel stays
            // open.
            _saving = false;
        }
    }

    /// <summary>
    /// Asks for confirmation first; if the user declines, no request is sent. The Delete button is
    /// only rendered when the model has a non-blank Id.
    /// </summary>
    private async Task Delete()
    {
        var result = await MessageBoxService.ConfirmAsync("Delete Template", "Are you sure you want to delete this template?");
        if (!result)
            return;

        var response = await EmailTemplateService.DeleteTemplate(_editModel.Id);
        if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
        {
            MessengerService.AddInformation("Template deleted successfully!");
            await OnDelete.InvokeAsync();
            await _editOffcanvas.HideAsync();
        }
        else
        {
            MessengerService.AddError("An error occurred while deleting the template.");
        }
    }
    
    private async Task Close()
    {
        await _editOffcanvas.HideAsync();
    }
    
    /// <summary>
    /// Sends the current, possibly unsaved, edit model together with the address, so the test email
    /// reflects edits that have not been saved yet. Only status 200 is reported as success.
    /// </summary>
    private async Task SendTestEmail()
    {
        var model = new EmailTemplateTestEmailModel
        {
            EmailAddress = _testEmailAddress,
            EditModel = _editModel
        };
        var response = await EmailTemplateService.SendTemplateTestEmail(model);
        if (response.StatusCode == HttpStatusCode.OK)
            MessengerService.AddInformation("Test email sent successfully!");
        else
            MessengerService.AddError("An error occurred while sending the test email.");
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can match frames between renders.
    /// They must stay unique and constant rather than computed. A static backdrop means clicking
    /// outside does not close the panel, and the header close button is hidden, so the footer
    /// buttons are the way out.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxOffcanvas>(0);
        builder.AddComponentParameter(1, "Size", (OffcanvasSize?)OffcanvasSize.Large);
        builder.AddComponentParameter(2, "ShowCloseButton", (bool?)false);
        builder.AddComponentParameter(3, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
        builder.AddComponentParameter(4, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenElement(5, "h5");
            header.AddAttribute(6, "class", "mb-0");
            header.AddContent(7, Title);
            header.CloseElement();
        }));
        // The body and footer are separate fragments; the numbering jumps to 107 because BuildBody
        // uses 9 to 106.
        builder.AddComponentParameter(8, "BodyTemplate", (RenderFragment)BuildBody);
        builder.AddComponentParameter(107, "FooterTemplate", (RenderFragment)BuildFooter);
        // Captures the rendered HxOffcanvas instance into _editOffcanvas after each render so
        // AddEdit can show it and the handlers can hide it.
        builder.AddComponentReferenceCapture(136, value => _editOffcanvas = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder body)
    {
        // Guards against rendering the form before a model exists; the footer still renders
        // without a model.
        if (_editModel == null)
            return;

        // The form gets an id because the Save button lives in the footer, outside the form
        // element, and submits it through FormId.
        body.OpenComponent<EditForm>(9);
        body.AddComponentParameter(10, "Model", _editModel);
        body.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Save));
        body.AddComponentParameter(12, "id", "template-edit-form");
        body.AddComponentParameter(13, "ChildContent", (RenderFragment<EditContext>)(context => form =>
        {
            form.OpenComponent<HxTabPanel>(14);
            form.AddComponentParameter(15, "NavVariant", NavVariant.Underline);
            // Only the active tab's content is rendered; there is a single Details tab, which is
            // opened first.
            form.AddComponentParameter(16, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
            form.AddComponentParameter(17, "InitialActiveTabId", "details");
            form.AddComponentParameter(18, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<HxTab>(19);
                tabs.AddComponentParameter(20, "Title", "Details");
                tabs.AddComponentParameter(21, "Id", "details");
                tabs.AddComponentParameter(22, "Content", (RenderFragment)(tab =>
                {
                    tab.OpenComponent<HxCard>(23);
                    tab.AddComponentParameter(24, "BodyTemplate", (RenderFragment)BuildDetails);
                    tab.CloseComponent();
                }));
                tabs.CloseComponent();
            }));
            form.CloseComponent();
        }));
        body.CloseComponent();
        body.AddMarkupContent(79, "\r\n");

        body.OpenElement(80, "div");
        body.AddAttribute(81, "class", "row mb-2 mt-2");
        body.OpenElement(82, "div");
        body.AddAttribute(83, "class", "col-md-12");
        // The accordion sits after the EditForm closes, so the Send button neither submits the
        // form nor triggers its validation.
        body.OpenComponent<HxAccordion>(84);
        body.AddComponentParameter(85, "ChildContent", (RenderFragment)(accordion =>
        {
            accordion.OpenComponent<HxAccordionItem>(86);
            accordion.AddComponentParameter(87, "HeaderTemplate", (RenderFragment)(header => header.AddContent(88, "Send Test Email")));
            accordion.AddComponentParameter(89, "BodyTemplate", (RenderFragment)(item =>
            {
                item.OpenElement(90, "div");
                item.AddAttribute(91, "class", "row");

                item.OpenElement(92, "div");
                item.AddAttribute(93, "class", "col-md-10");
                item.OpenComponent<HxInputText>(94);
                item.AddComponentParameter(95, "Placeholder", "Test Email Address");
                item.AddComponentParameter(96, "Value", _testEmailAddress);
                // Writes straight into the field; the value is only read when SendTestEmail builds
                // its request.
                item.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _testEmailAddress = value));
                item.AddComponentParameter(98, "ValueExpression", (Expression<Func<string>>)(() => _testEmailAddress));
                item.CloseComponent();
                item.CloseElement();
                item.AddMarkupContent(99, "\r\n");

                item.OpenElement(100, "div");
                item.AddAttribute(101, "class", "col-md-2");
                item.OpenComponent<HxButton>(102);
                item.AddComponentParameter(103, "Size", (ButtonSize?)ButtonSize.Small);
                item.AddComponentParameter(104, "Color", (ThemeColor?)ThemeColor.Primary);
                item.AddComponentParameter(105, "Text", "Send");
                item.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendTestEmail));
                item.CloseComponent();
                item.CloseElement();

                item.CloseElement();
            }));
            accordion.CloseComponent();
        }));
        body.CloseComponent();
        body.CloseElement();
        body.CloseElement();
    }

    /// <summary>
    /// The validator is rendered inside the form's child content, so it attaches to the EditForm's
    /// EditContext and applies the data annotations on EmailTemplateEditModel. Each input binds
    /// through Value, ValueChanged and ValueExpression; the expression identifies the model field,
    /// so a Regular validation message appears under that input.
    /// </summary>
    private void BuildDetails(RenderTreeBuilder card)
    {
        card.OpenComponent<DataAnnotationsValidator>(25);
        card.CloseComponent();
        card.AddMarkupContent(26, "\r\n");

        card.OpenElement(27, "div");
        card.AddAttribute(28, "class", "row gy-2");

        card.OpenElement(29, "div");
        card.AddAttribute(30, "class", "col-12");
        card.OpenComponent<HxInputText>(31);
        card.AddComponentParameter(32, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        card.AddComponentParameter(33, "Label", "Name (internal use)");
        card.AddComponentParameter(34, "LabelCssClass", "small text-muted");
        // Reads _editModel without a null check, relying on BuildBody having returned early when
        // the model is null.
        card.AddComponentParameter(35, "Value", _editModel.Name);
        card.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editModel.Name = value));
        card.AddComponentParameter(37, "ValueExpression", (Expression<Func<string>>)(() => _editModel.Name));
        card.CloseComponent();
        card.CloseElement();
        card.AddMarkupContent(38, "\r\n");

        card.OpenElement(39, "div");
        card.AddAttribute(40, "class", "col-12");
        card.OpenComponent<HxInputText>(41);
        card.AddComponentParameter(42, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        card.AddComponentParameter(43, "Label", "Subject");
        card.AddComponentParameter(44, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(45, "Value", _editModel.Subject);
        card.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editModel.Subject = value));
        card.AddComponentParameter(47, "ValueExpression", (Expression<Func<string>>)(() => _editModel.Subject));
        card.CloseComponent();
        card.CloseElement();
        card.AddMarkupContent(48, "\r\n");

        card.OpenElement(49, "div");
        card.AddAttribute(50, "class", "col-12");
        card.OpenComponent<HxInputTextArea>(51);
        card.AddComponentParameter(52, "rows", "8");
        card.AddComponentParameter(53, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        card.AddComponentParameter(54, "Label", "Body");
        card.AddComponentParameter(55, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(56, "Value", _editModel.Body);
        card.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editModel.Body = value));
        card.AddComponentParameter(58, "ValueExpression", (Expression<Func<string>>)(() => _editModel.Body));
        card.CloseComponent();
        card.CloseElement();
        card.AddMarkupContent(59, "\r\n");

        card.OpenElement(60, "div");
        card.AddAttribute(61, "class", "col-12");
        card.OpenComponent<HxInputText>(62);
        card.AddComponentParameter(63, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        card.AddComponentParameter(64, "Label", "Action Button Text (optional)");
        card.AddComponentParameter(65, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(66, "Value", _editModel.ActionText);
        card.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editModel.ActionText = value));
        card.AddComponentParameter(68, "ValueExpression", (Expression<Func<string>>)(() => _editModel.ActionText));
        card.CloseComponent();
        card.CloseElement();
        card.AddMarkupContent(69, "\r\n");

        card.OpenElement(70, "div");
        card.AddAttribute(71, "class", "col-12");
        card.OpenComponent<HxInputText>(72);
        card.AddComponentParameter(73, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        card.AddComponentParameter(74, "Label", "Action Url (optional)");
        card.AddComponentParameter(75, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(76, "Value", _editModel.ActionUrl);
        card.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editModel.ActionUrl = value));
        card.AddComponentParameter(78, "ValueExpression", (Expression<Func<string>>)(() => _editModel.ActionUrl));
        card.CloseComponent();
        card.CloseElement();

        card.CloseElement();
    }

    /// <summary>
    /// Renders even when no model exists. Delete appears only for a non-blank Id, the secondary
    /// button reads Cancel for new templates and Close for existing ones, and Save is disabled
    /// while _saving is true.
    /// </summary>
    private void BuildFooter(RenderTreeBuilder footer)
    {
        footer.OpenElement(108, "div");
        footer.AddAttribute(109, "class", "w-100");

        if (!string.IsNullOrWhiteSpace(_editModel?.Id))
        {
            footer.OpenElement(110, "div");
            footer.AddAttribute(111, "style", "float: left;");
            footer.OpenComponent<HxButton>(112);
            footer.AddComponentParameter(113, "Text", "Delete");
            // Wraps Delete so the click's mouse arguments are discarded.
            footer.AddComponentParameter(114, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<MouseEventArgs, Task>(async _ => await Delete())));
            footer.AddComponentParameter(115, "Color", (ThemeColor?)ThemeColor.Danger);
            footer.AddComponentParameter(116, "Outline", (bool?)true);
            footer.AddComponentParameter(117, "Size", (ButtonSize?)ButtonSize.Small);
            footer.AddComponentParameter(118, "Icon", (IconBase)BootstrapIcon.Trash);
            footer.CloseComponent();
            footer.CloseElement();
        }

        footer.OpenElement(119, "div");
        footer.AddAttribute(120, "style", "float: right;");
        footer.OpenComponent<HxButton>(121);
        footer.AddComponentParameter(122, "CssClass", "me-1");
        footer.AddComponentParameter(123, "Color", (ThemeColor?)ThemeColor.Secondary);
        footer.AddComponentParameter(124, "Text", IsNew ? "Cancel" : "Close");
        footer.AddComponentParameter(125, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        footer.AddComponentParameter(126, "Size", (ButtonSize?)ButtonSize.Small);
        footer.CloseComponent();
        footer.AddMarkupContent(127, "\r\n");
        // Because this button is outside the form, FormId "template-edit-form" links it to the
        // EditForm in the body, and clicking it runs validation and then Save.
        footer.OpenComponent<HxSubmit>(128);
        footer.AddComponentParameter(129, "FormId", "template-edit-form");
        footer.AddComponentParameter(130, "Color", (ThemeColor?)ThemeColor.Primary);
        footer.AddComponentParameter(131, "Outline", (bool?)false);
        footer.AddComponentParameter(132, "Enabled", (bool?)!_saving);
        footer.AddComponentParameter(133, "Text", "Save");
        footer.AddComponentParameter(134, "Size", (ButtonSize?)ButtonSize.Small);
        footer.AddComponentParameter(135, "Icon", (IconBase)BootstrapIcon.Floppy);
        footer.CloseComponent();
        footer.CloseElement();

        footer.CloseElement();
    }

    /// <summary>
    /// Prerendering is disabled, so the component is not rendered on the server before the
    /// WebAssembly runtime takes over; the injected services and the cascaded auth state are first
    /// used in the browser.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
