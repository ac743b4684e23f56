/*
 * Renders a large offcanvas side panel that adds, edits and deletes a single breed through
 * BreedService, with all its markup built by hand in BuildRenderTree. A parent calls AddEdit with
 * an optional id. LoadData then fetches or creates the BreedEditModel and rebuilds the
 * EditContext, and the panel is shown. Saving goes through OnValidSubmit, reached from the Save
 * button via SaveAndClose or from the Save & continue submit button via the EditForm. Errors
 * collect in _additionalErrors and are drawn above the fields, and closing hides the panel and
 * raises ModalClosed.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Shared.Models.Breeds;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaldezo.Client.Pages.Breeds
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [WebAssemblyWithoutPrerendering]
    public class BreedEditModal : ComponentBase
    {
        /// <summary>
        /// True while an Add or Update call is pending; the footer save buttons render disabled
        /// from it, and AddEdit resets it when the panel is reopened.
        /// </summary>
        private bool _saving = false;
        /// <summary>
        /// Set only after a successful save in OnValidSubmit; SaveAndClose reads it to decide
        /// whether to hide the panel.
        /// </summary>
        private bool _saveSucceeded = false;

        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private BreedService BreedService { get; set; }
        [Inject] protected IHxMessageBoxService MessageBox { get; set; }
        /// <summary>
        /// Raised by HandleCloseClick after hiding, and also handed to the offcanvas as its
        /// OnClosed callback.
        /// </summary>
        [Parameter] public EventCallback ModalClosed { get; set; }
        private string Title => IsNew ? "Add Breed" : "Edit Breed";
        /// <summary>
        /// A model counts as new only while its Id is null; an empty-string Id counts as existing
        /// here, though the footer's IsNullOrWhiteSpace check still hides Delete for it.
        /// </summary>
        private bool IsNew => BreedEditModel?.Id == null;

        private BreedEditModel BreedEditModel { get; set; } = new();
        /// <summary>
        /// Written by ShouldISubmit and by SaveAndClose before it saves.
        /// </summary>
        public bool shouldsubmit {get; set; }
        /// <summary>
        /// Set by PreventSubmit when Enter is pressed, and cleared again by the next ShouldISubmit
        /// call.
        /// </summary>
        public bool entersubmit {get; set; }
        /// <summary>
        /// Filled by the reference capture at the end of BuildRenderTree, so it is null until the
        /// first render completes; AddEdit, HandleCloseClick and the body template all check for
        /// that.
        /// </summary>
        private HxOffcanvas _addEditBreedModal;
        private string DropdownPlaceholder = "Placeholder";

        private List<Jaldezo.Shared.Models.Generic.DropdownItem> PlaceholderDropdownItems { get; set; } = new()
        {
            new Jaldezo.Shared.Models.Generic.DropdownItem { Name = "Placeholder", Value = "Placeholder" },
        };

        /// <summary>
        /// Bound to the current BreedEditModel instance; LoadData replaces both together so
        /// validation targets the same object the inputs edit.
        /// </summary>
        private EditContext EditContext { get; set; }

        /// <summary>
        /// Remembers the selected tab: ActiveTabIdChanged writes it and it is fed back as
        /// InitialActiveTabId, starting on the details tab.
        /// </summary>
        private string _persistentTabId= "details";
        /// <summary>
        /// Server-side or delete errors that are not tied to one field; the body shows them in a
        /// block above the inputs whenever the list is non-empty.
        /// </summary>
        private List<string> _additionalErrors = new();

        protected override async Task OnInitializedAsync()
        {
            // Initialize the model and EditContext
            BreedEditModel = new BreedEditModel();
            // Gives the EditForm a context before any id is loaded, so the first render has
            // something to bind to.
            EditContext = new EditContext(BreedEditModel);
        }

        /// <summary>
        /// Runs the API call for both save paths: the EditForm invokes it after its own validation
        /// when the Save &amp; continue button posts the form, and SaveAndClose calls it directly
        /// after validating by hand.
        /// </summary>
        private async Task OnValidSubmit()
        {

            _saving = true;
            _saveSucceeded = false;
            // Clearing first keeps messages from an earlier attempt from appearing beside a new
            // result.
            _additionalErrors.Clear();

            // Example: a breed whose Id is null goes to Add, while one loaded with an Id goes to
            // Update.
            var apiResponse = IsNew
                ? await BreedService.Add(BreedEditModel)
                : await BreedService.Update(BreedEditModel);

            if (apiResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                _saveSucceeded = true;
                // Reloads the record by the id carried in the response data. After an add, the
                // panel therefore holds the saved breed with its Id, so IsNew turns false, the
                // title becomes Edit Breed, Cancel becomes Close and Delete appears.
                await LoadData(apiResponse.Data);
            }
            else
            {
                // On failure the returned list replaces the error list; the EditContext is passed
                // along with the response.
                _additionalErrors = Helpers.ApiResponseHelper.ProcessServerValidation(EditContext, apiResponse);
            }

            // Reset after either outcome so the save buttons are enabled again.
            _saving = false;
        }

        private async Task SaveAndClose()
        {
            if (EditContext == null) return; // Ensure EditContext is not null

            // The Save button is not a form submit, so validation runs here by hand through the
            // DataAnnotationsValidator registered on this EditContext.
            if (EditContext.Validate())
            {
                // Validation succeeded
                shouldsubmit = true;
                await OnValidSubmit();
                // Closes only when the save succeeded; a failed save leaves the panel open with
                // the messages visible.
                if (_saveSucceeded)
                {
                    await HandleCloseClick();
                }

            }
            
        }

        /// <summary>
        /// An id is looked up through GetById. A null result, or no id at all, yields a blank
        /// model, which then counts as new. StateHasChanged queues a render so the inputs show the
        /// replaced model.
        /// </summary>
        protected async Task LoadData(string id = null)
        {
            BreedEditModel = id != null
                    ? await BreedService.GetById(id) ?? new BreedEditModel()
                    : new BreedEditModel();
            EditContext = new(BreedEditModel);
            StateHasChanged();
        }

        /// <summary>
        /// Entry point for a parent. It returns without doing anything if the panel has not
        /// rendered yet. Otherwise it clears old errors and loads the record before showing the
        /// panel, so the content is in place when the panel opens.
        /// </summary>
        public async Task AddEdit(string id = null)
        {
            _saving = false;
            if (_addEditBreedModal == null)
            {
                return;
            }

            _additionalErrors.Clear();

            await LoadData(id);

            await _addEditBreedModal.ShowAsync();
        }

        public void PreventSubmit(KeyboardEventArgs ev)
        {
            // Only the Enter key sets the flag; other keys leave it as it was.
            if (ev.Key == "Enter")
            {
                entersubmit = true;
            }
           
        }

        /// <summary>
        /// Example: pressing Enter and then clicking sets shouldsubmit false, while a plain click
        /// sets it true; either way entersubmit is cleared for the next round.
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

            // Declining the confirmation leaves everything as it is.
            var deleteSuccessful = await MessageBox.ConfirmAsync("Delete Breed", $"Are you sure you want to delete breed {BreedEditModel.BreedName}?");
            if (deleteSuccessful)
            {
                var response = await BreedService.Delete(BreedEditModel.Id);
                if (response.HttpResponseMessage.IsSuccessStatusCode)
                {
                    await HandleCloseClick();
                }
                else
                {
                    // The response's AdditionalErrors replace the list directly, without going
                    // through field-level processing.
                    _additionalErrors = response.AdditionalErrors;
                }
            }
        }

        /// <summary>
        /// Hides the panel before raising ModalClosed, and does nothing if the panel reference has
        /// not been captured yet.
        /// </summary>
        private async Task HandleCloseClick()
        {
            if (_addEditBreedModal == null)
            {
                return;
            }
            
            await _addEditBreedModal.HideAsync();
            await ModalClosed.InvokeAsync();
        }

        /// <summary>
        /// Sequence numbers are fixed constants tied to source position, which Blazor's diffing
        /// relies on. The error loop reuses 32 and 33 for each message, and new elements need new
        /// numbers rather than renumbering existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxOffcanvas>(0);
            // With a static backdrop and no header close button, clicking outside does not close
            // the panel; the footer buttons close it through HandleCloseClick.
            builder.AddComponentParameter(1, "Size", (OffcanvasSize?)OffcanvasSize.Large);
            builder.AddComponentParameter(2, "OnClosed", ModalClosed);
            builder.AddComponentParameter(3, "ShowCloseButton", (bool?)false);
            builder.AddComponentParameter(4, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
            builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(6, "h5");
                header.AddAttribute(7, "class", "mb-0");
                header.AddContent(8, Title);
                header.CloseElement();
            }));
            builder.AddAttribute(9, "BodyTemplate", (RenderFragment)(body =>
            {
                // The form renders only once the panel reference exists, which is after the first
                // render; the StateHasChanged call in LoadData then fills it in.
                if (_addEditBreedModal != null)
                {
                    body.OpenComponent<EditForm>(10);
                    // This Id links the form to the footer's HxSubmit through its FormId, because
                    // that button sits outside the form.
                    body.AddComponentParameter(11, "Id", "BreedForm");
                    body.AddComponentParameter(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
                    body.AddComponentParameter(13, "EditContext", EditContext);
                    body.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<HxTabPanel>(15);
                        form.AddComponentParameter(16, "NavVariant", NavVariant.Underline);
                        // Only the active tab's content is rendered.
                        form.AddComponentParameter(17, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
                        form.AddComponentParameter(18, "InitialActiveTabId", _persistentTabId);
                        form.AddComponentParameter(19, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
                        form.AddAttribute(20, "ChildContent", (RenderFragment)(tabs =>
                        {
                            tabs.OpenComponent<HxTab>(21);
                            tabs.AddComponentParameter(22, "Title", "Details");
                            tabs.AddComponentParameter(23, "Id", "details");
                            tabs.AddAttribute(24, "Content", (RenderFragment)(tab =>
                            {
                                tab.OpenComponent<HxCard>(25);
                                tab.AddAttribute(26, "BodyTemplate", (RenderFragment)(card =>
                                {
                                    card.OpenComponent<DataAnnotationsValidator>(27);
                                    card.CloseComponent();

                                    // The empty is-invalid div sits before the invalid-feedback
                                    // div because Bootstrap shows invalid-feedback only after an
                                    // is-invalid sibling.
                                    if (_additionalErrors != null && _additionalErrors.Count > 0)
                                    {
                                        card.OpenElement(28, "div");
                                        card.AddMarkupContent(29, "<div class=\"is-invalid\"></div>");
                                        card.OpenElement(30, "div");
                                        card.AddAttribute(31, "class", "invalid-feedback");
                                        foreach (var error in _additionalErrors)
                                        {
                                            card.OpenElement(32, "div");
                                            card.AddContent(33, error);
                                            card.CloseElement();
                                        }
                                        card.CloseElement();
                                        card.CloseElement();
                                    }

                                    card.OpenElement(34, "div");
                                    card.AddAttribute(35, "class", "row gy-2");

                                    card.OpenElement(36, "div");
                                    card.AddAttribute(37, "class", "col-12");
                                    card.OpenComponent<HxInputText>(38);
                                    card.AddComponentParameter(39, "Label", "Breed Name");
                                    card.AddComponentParameter(40, "LabelCssClass", "small text-muted");
                                    card.AddComponentParameter(41, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
                                    card.AddComponentParameter(42, "Value", BreedEditModel.BreedName);
                                    card.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BreedEditModel.BreedName = value));
                                    // ValueExpression lets the input locate its field in the
                                    // EditContext, so validation messages for BreedName appear
                                    // under it.
                                    card.AddComponentParameter(44, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => BreedEditModel.BreedName));
                                    card.CloseComponent();
                                    card.CloseElement();

                                    card.AddMarkupContent(45, " ");
                                    card.OpenElement(46, "div");
                                    card.AddAttribute(47, "class", "col-12");
                                    card.OpenComponent<HxInputText>(48);
                                    card.AddComponentParameter(49, "Label", "Breed Ab");
                                    card.AddComponentParameter(50, "LabelCssClass", "small text-muted");
                                    card.AddComponentParameter(51, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
                                    card.AddComponentParameter(52, "Value", BreedEditModel.BreedAb);
                                    card.AddComponentParameter(53, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BreedEditModel.BreedAb = value));
                                    card.AddComponentParameter(54, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => BreedEditModel.BreedAb));
                                    card.CloseComponent();
                                    card.CloseElement();

                                    card.AddMarkupContent(55, " ");
                                    card.OpenElement(56, "div");
                                    card.AddAttribute(57, "class", "col-12");
                                    card.OpenComponent<HxInputText>(58);
                                    // No ValidationMessageMode is set for this optional field, so
                                    // the input's default applies.
                                    card.AddComponentParameter(59, "Label", "AKC Url (optional)");
                                    card.AddComponentParameter(60, "LabelCssClass", "small text-muted");
                                    card.AddComponentParameter(61, "Value", BreedEditModel.AkcUrl);
                                    card.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BreedEditModel.AkcUrl = value));
                                    card.AddComponentParameter(63, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => BreedEditModel.AkcUrl));
                                    card.CloseComponent();
                                    card.CloseElement();

                                    card.AddMarkupContent(64, " ");
                                    card.OpenElement(65, "div");
                                    card.AddAttribute(66, "class", "col-12");
                                    card.OpenComponent<HxInputTextArea>(67);
                                    card.AddComponentParameter(68, "rows", "5");
                                    card.AddComponentParameter(69, "Label", "AKC Description (optional)");
                                    card.AddComponentParameter(70, "LabelCssClass", "small text-muted");
                                    card.AddComponentParameter(71, "Value", BreedEditModel.AkcDescription);
                                    card.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BreedEditModel.AkcDescription = value));
                                    card.AddComponentParameter(73, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string>>)(() => BreedEditModel.AkcDescription));
                                    card.CloseComponent();
                                    card.CloseElement();

                                    card.AddMarkupContent(74, " ");
                                    card.OpenElement(75, "div");
                                    card.AddAttribute(76, "class", "col-3");
                                    card.OpenComponent<HxSwitch>(77);
                                    card.AddComponentParameter(78, "Label", "Active");
                                    card.AddComponentParameter(79, "LabelCssClass", "small text-muted");
                                    card.AddComponentParameter(80, "Value", BreedEditModel.IsActive);
                                    // The switch writes straight into the model's IsActive flag on
                                    // each toggle.
                                    card.AddComponentParameter(81, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => BreedEditModel.IsActive = value));
                                    card.AddComponentParameter(82, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => BreedEditModel.IsActive));
                                    card.CloseComponent();
                                    card.CloseElement();

                                    card.CloseElement();
                                }));
                                tab.CloseComponent();
                            }));
                            tabs.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    body.CloseComponent();
                }
            }));
            builder.AddAttribute(83, "FooterTemplate", (RenderFragment)(footer =>
            {
                footer.OpenElement(84, "div");
                footer.AddAttribute(85, "class", "w-100");

                // Delete appears only for a record with a non-blank Id.
                if (!string.IsNullOrWhiteSpace(BreedEditModel.Id))
                {
                    footer.OpenElement(86, "div");
                    footer.AddAttribute(87, "style", "float: left;");
                    footer.OpenComponent<HxButton>(88);
                    footer.AddComponentParameter(89, "Text", "Delete");
                    footer.AddComponentParameter(90, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                    footer.AddComponentParameter(91, "Color", (ThemeColor?)ThemeColor.Danger);
                    footer.AddComponentParameter(92, "Outline", (bool?)true);
                    footer.AddComponentParameter(93, "Size", (ButtonSize?)ButtonSize.Small);
                    footer.AddComponentParameter(94, "Icon", BootstrapIcon.Trash);
                    footer.CloseComponent();
                    footer.CloseElement();
                }

                footer.OpenElement(95, "div");
                footer.AddAttribute(96, "style", "float: right;");

                footer.OpenComponent<HxButton>(97);
                footer.AddComponentParameter(98, "CssClass", "me-1");
                footer.AddComponentParameter(99, "Color", (ThemeColor?)ThemeColor.Secondary);
                // Cancel for a new breed and Close for an existing one; both only close the panel,
                // without saving.
                footer.AddComponentParameter(100, "Text", IsNew ? "Cancel" : "Close");
                footer.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
                footer.AddComponentParameter(102, "Size", (ButtonSize?)ButtonSize.Small);
                footer.CloseComponent();

                footer.AddMarkupContent(103, " ");
                // Submits the form by its id, so EditForm validates and calls OnValidSubmit while
                // the panel stays open; ShouldISubmit also runs on the click.
                footer.OpenComponent<HxSubmit>(104);
                footer.AddComponentParameter(105, "FormId", "BreedForm");
                footer.AddComponentParameter(106, "Color", (ThemeColor?)ThemeColor.Primary);
                footer.AddComponentParameter(107, "Outline", (bool?)true);
                // Disabled while a save is in flight, which blocks a second submit during the
                // awaited API call.
                footer.AddComponentParameter(108, "Enabled", (bool?)!_saving);
                footer.AddComponentParameter(109, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShouldISubmit));
                footer.AddComponentParameter(110, "Size", (ButtonSize?)ButtonSize.Small);
                footer.AddComponentParameter(111, "Icon", BootstrapIcon.Floppy);
                footer.AddAttribute(112, "ChildContent", (RenderFragment)(submit => submit.AddMarkupContent(113, "Save &amp; continue")));
                footer.CloseComponent();

                footer.AddMarkupContent(114, " ");
                footer.OpenComponent<HxButton>(115);
                footer.AddComponentParameter(116, "Color", (ThemeColor?)ThemeColor.Primary);
                footer.AddComponentParameter(117, "Text", "Save");
                footer.AddComponentParameter(118, "Enabled", (bool?)!_saving);
                // Validates, saves, and closes the panel only when the save succeeded.
                footer.AddComponentParameter(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
                footer.AddComponentParameter(120, "Size", (ButtonSize?)ButtonSize.Small);
                footer.AddComponentParameter(121, "Icon", BootstrapIcon.Floppy);
                footer.CloseComponent();

                footer.CloseElement();
                footer.CloseElement();
            }));
            // Stores the offcanvas instance after render; every show and hide call goes through
            // this reference.
            builder.AddComponentReferenceCapture(122, component => _addEditBreedModal = (HxOffcanvas)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Makes the component run interactively on WebAssembly in the browser with server
        /// prerendering turned off; Mode builds a new render mode object on each read.
        /// </summary>
        private sealed class WebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
        }
    }
}
