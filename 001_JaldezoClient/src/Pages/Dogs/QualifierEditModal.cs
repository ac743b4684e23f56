/*
 * Renders a Blazor offcanvas form for adding, editing or deleting one regional qualifier record of
 * a dog, built in code rather than markup. On first load it fetches the dog, the breed list, the
 * seasons and an event list. The parent then calls AddEdit, which loads a record through LoadData
 * before showing the panel. The "Save & continue" submit button runs OnValidSubmit through the
 * EditForm, and the Save button runs it through SaveAndClose. All these paths share
 * QualifierEditModel, EditContext, _saving, _closeAfterSave and _additionalErrors, and closing is
 * reported to the parent through ModalClosed.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Qualifiers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api;

namespace Jaldezo.Client.Pages.Dogs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [WebAssemblyWithoutPrerender]
    public class QualifierEditModal : ComponentBase
    {
        /// <summary>
        /// True while an add or update request is in flight; the footer disables both save buttons
        /// from it, and AddEdit resets it when a record is opened.
        /// </summary>
        private bool _saving;
        /// <summary>
        /// Set only by SaveAndClose and read once by OnValidSubmit, so the panel hides after a
        /// successful save from the Save button but stays open after "Save &amp; continue".
        /// </summary>
        private bool _closeAfterSave;

        /// <summary>
        /// Set to true by SaveAndClose, and set by ShouldISubmit to false when the last submit
        /// click followed an Enter key press and to true otherwise.
        /// </summary>
        public bool shouldsubmit { get; set; }
        /// <summary>
        /// Set by PreventSubmit when Enter is pressed and cleared again by each ShouldISubmit call.
        /// </summary>
        public bool entersubmit { get; set; }

        [Inject] private QualifierService QualifierService { get; set; } = null!;

        [Inject] private SeasonService SeasonService { get; set; } = null!;

        [Inject] private DogService DogService { get; set; } = null!;

        [Inject] private BreedService BreedService { get; set; } = null!;

        [Inject] private EventService EventService { get; set; } = null!;
        [Inject] protected IHxMessageBoxService MessageBox { get; set; } = null!;

        /// <summary>
        /// Dog whose qualifier is edited; it is used to fetch the dog on initialization and is
        /// stamped onto every new model LoadData creates.
        /// </summary>
        [Parameter] public string? DogId { get; set; }

        /// <summary>
        /// Raised by HandleCloseClick after the panel is hidden; the bool tells the parent whether
        /// to reload the dog, and every call in this component passes false.
        /// </summary>
        [Parameter] public EventCallback<bool> ModalClosed { get; set; }

        private QualifierEditModel QualifierEditModel { get; set; } = new();

        /// <summary>
        /// Read-only dog details shown at the top of the form. After initialization its BreedId
        /// holds the breed's display name, not an id.
        /// </summary>
        private DogEditModel Dog = new();
        private HxOffcanvas? _addEditDogRegistrationModal;

        /// <summary>
        /// Remembers the selected tab so a re-render of the tab panel reopens the same tab; it
        /// starts on the single "details" tab.
        /// </summary>
        private string? _persistentTabId = "details";

        private List<DropdownItem> Events { get; set; } = new();
        private List<DropdownItem<QualifierReason>> Reasons { get; set; } = QualifierReasons.QualifierReasonsList;
        private List<DropdownItem> Seasons { get; set; } = new();
        private List<DropdownItem> Divisions { get; set; } = new()
        {
            new DropdownItem { Name = "Elite", Value = "Elite" },
            new DropdownItem { Name = "Master", Value = "Master" },
            new DropdownItem { Name = "Senior", Value = "Senior" },
            new DropdownItem { Name = "Junior", Value = "Junior" },
            new DropdownItem { Name = "Novice", Value = "Novice" }
        };

        private string Title => QualifierEditModel.Id == null ? "Add Dog Regional Qualifier" : "Edit Dog Regional Qualifier";

        private List<string> _additionalErrors = new();
        /// <summary>
        /// Uses ?. so a null model also counts as new; the Cancel/Close caption and the choice
        /// between Add and Update both depend on it.
        /// </summary>
        private bool IsNew => QualifierEditModel?.Id == null;

        private EditContext? EditContext { get; set; }

        protected override async Task OnInitializedAsync()
        {
            QualifierEditModel = new();
            EditContext = new(QualifierEditModel);

            // Runs once, because the component renders in the browser without prerendering; the
            // dog is not reloaded when AddEdit opens a different qualifier.
            Dog = await DogService.GetById(DogId);
            var breeds = await BreedService.GetDropdownAsync();
            // Replaces the breed id with the matching dropdown name for display. For example,
            // BreedId "7" with a breed item { Name = "Border Collie", Value = "7" } shows "Border
            // Collie"; with no match the field becomes null and the Breed box is empty.
            Dog.BreedId = breeds.Where(m => m.Value == Dog.BreedId).Select(m => m.Name).FirstOrDefault();

            Seasons = await SeasonService.GetDropdownAsync();
            // The season is matched by its Name equal to the local year string, so if no season
            // carries that name, currentYear is null and the Value access below throws.
            var currentYear = Seasons.FirstOrDefault(m => m.Name == DateTime.Now.Year.ToString());
            // The first event list is loaded for the current-year season; LoadData then loads the
            // list for the season the model holds.
            Events = await EventService.GetEventsForQualifiersAsync(currentYear.Value);
        }

        private async Task OnValidSubmit()
        {
            // Copies the flag and clears it before any await, so a later "Save & continue" submit
            // cannot inherit a close request from an earlier Save click.
            bool closeAfterSave = _closeAfterSave;
            _closeAfterSave = false;
            _saving = true;
            // Errors from a previous attempt are cleared here so they do not stay on screen after
            // a successful save.
            _additionalErrors.Clear();

            ApiResponse<string>? response;
            if (IsNew)
            {
                response = await QualifierService.Add(QualifierEditModel);
            }
            else
            {
                response = await QualifierService.Update(QualifierEditModel);
            }

            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                // Reloads by the id the server returns, so a newly added record comes back with
                // its Id set. The title then switches to "Edit", the Delete button appears, and
                // the next save goes through Update.
                await LoadData(response.Data);
            }
            else
            {
                // Maps the failed response onto EditContext field messages and returns any errors
                // that could not be tied to a field; those are listed at the top of the details
                // card.
                _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
            }

            _saving = false;

            // The panel closes only for the Save button and only when the save left no errors; a
            // null list counts as no errors.
            if (closeAfterSave && (_additionalErrors == null || _additionalErrors.Count == 0))
            {
                await HandleCloseClick(false);
            }
        }

        private async Task SaveAndClose()
        {
            // EditContext is only null before OnInitializedAsync has built it; in that case
            // nothing is saved.
            if (EditContext == null)
                return;

            // The Save button is an ordinary button, not a form submit, so validation has to be
            // run here by hand before OnValidSubmit is called directly.
            if (EditContext.Validate())
            {
                shouldsubmit = true;
                _closeAfterSave = true;
                await OnValidSubmit();
            }
        }

        /// <summary>
        /// Load the given qualifier (or a new one) into the edit component
        /// </summary>
        protected async Task LoadData(string? id = null)
        {
            // With an id, the stored record is fetched; if the service returns null, a blank model
            // with only DogId is used, so it has no date, reason or season. Without an id, a new
            // model defaults to today's UTC date, Reason Total and the season named after the
            // local year.
            QualifierEditModel = id != null ? await QualifierService.GetById(id) ?? new QualifierEditModel { DogId = DogId } :
                new QualifierEditModel
                {
                    DogId = DogId,
                    DateEarned = DateTime.UtcNow,
                    Reason = QualifierReason.Total,
                    SeasonId = Seasons.FirstOrDefault(m => m.Name == DateTime.Now.Year.ToString()).Value
                };

            // Events are reloaded only when the model has a season; otherwise the previously
            // loaded list stays in the Event dropdown.
            if (QualifierEditModel.SeasonId != null)
            {
                Events = await EventService.GetEventsForQualifiersAsync(QualifierEditModel.SeasonId);
            }

            // A fresh EditContext drops validation messages and modified-field state left by the
            // previously loaded record. The EditForm picks up the new context on the next render,
            // which StateHasChanged queues.
            EditContext = new(QualifierEditModel);
            StateHasChanged();
        }

        private async Task SeasonChangedAsync(string value)
        {
            QualifierEditModel.SeasonId = value;
            // The event is cleared because the event list is per season, and the previously chosen
            // event would not be in the list loaded next.
            QualifierEditModel.EventId = null;

            Events = await EventService.GetEventsForQualifiersAsync(QualifierEditModel.SeasonId);
        }

        /// <summary>
        ///     Called from the parent to show the modal
        /// </summary>
        public async Task AddEdit(string? id = null)
        {
            _saving = false;

            if (_addEditDogRegistrationModal == null)
                return;

            _additionalErrors.Clear();

            await LoadData(id);
            await _addEditDogRegistrationModal.ShowAsync();
        }

        /// <summary>
        /// Records an Enter key press so that ShouldISubmit can tell a keyboard-triggered submit
        /// apart from a mouse click.
        /// </summary>
        public void PreventSubmit(KeyboardEventArgs ev)
        {
            if (ev.Key == "Enter")
            {
                entersubmit = true;
            }
        }

        /// <summary>
        /// Runs on each click of the "Save &amp; continue" submit button. It sets shouldsubmit to
        /// false when an Enter press came just before and true otherwise, then clears the Enter
        /// flag for the next submit.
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

            // Comparing with true also treats a null result as "no", so the record is deleted only
            // on an explicit confirmation.
            var result =
                await MessageBox.ConfirmAsync("Delete Dog Invite", $"Are you sure you want to delete dog Invite {QualifierEditModel.DateEarned} {QualifierEditModel.Reason}?");
            if (result == true)
            {
                var response = await QualifierService.Delete(QualifierEditModel.Id);
                if (response.HttpResponseMessage.IsSuccessStatusCode)
                {
                    // After a successful delete the panel is hidden; the parent gets false, the
                    // same value as on a plain close.
                    await HandleCloseClick(false);
                }
                else
                {
                    // Unlike a failed save, server errors here are taken straight from
                    // AdditionalErrors without mapping them to form fields.
                    _additionalErrors = response.AdditionalErrors;
                }
            }
        }

        /// <summary>
        /// Hides the panel first and then notifies the parent; without the captured offcanvas
        /// reference it does neither.
        /// </summary>
        private async Task HandleCloseClick(bool reloadDog)
        {
            if (_addEditDogRegistrationModal == null)
                return;
            await _addEditDogRegistrationModal.HideAsync();
            await ModalClosed.InvokeAsync(reloadDog);
        }

        /// <summary>
        /// Wraps everything in a large HxOffcanvas with a static backdrop and no header close
        /// button, so the panel closes only through the footer buttons or code. The component
        /// reference captured at the end is what AddEdit and HandleCloseClick act on.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxOffcanvas>(0);
            builder.AddComponentParameter(1, "Size", (OffcanvasSize?)OffcanvasSize.Large);
            builder.AddComponentParameter(2, "ShowCloseButton", (bool?)false);
            builder.AddComponentParameter(3, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
            builder.AddAttribute(4, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(5, "h5");
                header.AddAttribute(6, "class", "mb-0");
                header.AddContent(7, Title);
                header.CloseElement();
            }));
            builder.AddAttribute(8, "BodyTemplate", (RenderFragment)BuildBody);
            builder.AddAttribute(9, "FooterTemplate", (RenderFragment)BuildFooter);
            builder.AddComponentReferenceCapture(10, value => _addEditDogRegistrationModal = (HxOffcanvas)value);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            // The form is built only once the offcanvas reference exists; the same reference also
            // lets AddEdit proceed.
            if (_addEditDogRegistrationModal == null)
                return;

            // The form Id "DogRegistrationForm" is the target of the footer's HxSubmit FormId.
            // That button sits outside the form in the footer template and submits it through this
            // id.
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Id", "DogRegistrationForm");
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            // The form is given the EditContext, not a model, so SaveAndClose validates and
            // LoadData replaces the same context that the inputs report to.
            builder.AddComponentParameter(3, "EditContext", EditContext);
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => BuildTabs));
            builder.CloseComponent();
        }

        private void BuildTabs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxTabPanel>(0);
            builder.AddComponentParameter(1, "NavVariant", NavVariant.Underline);
            // Only the active tab's content is rendered, and InitialActiveTabId together with the
            // ActiveTabIdChanged callback keep the chosen tab across re-renders.
            builder.AddComponentParameter(2, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
            builder.AddComponentParameter(3, "InitialActiveTabId", _persistentTabId);
            builder.AddComponentParameter(4, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => { _persistentTabId = tabId; }));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(tabs =>
            {
                tabs.OpenComponent<HxTab>(6);
                tabs.AddComponentParameter(7, "Title", "Details");
                tabs.AddComponentParameter(8, "Id", "details");
                tabs.AddAttribute(9, "Content", (RenderFragment)(content =>
                {
                    content.OpenComponent<HxCard>(10);
                    content.AddAttribute(11, "BodyTemplate", (RenderFragment)BuildDetails);
                    content.CloseComponent();
                }));
                tabs.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDetails(RenderTreeBuilder builder)
        {
            // Validates QualifierEditModel against its data annotations on submit and on field
            // changes, which is also what EditContext.Validate in SaveAndClose relies on.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            if (_additionalErrors != null && _additionalErrors.Count > 0)
            {
                builder.OpenElement(1, "div");
                // The empty is-invalid element comes before the invalid-feedback block because
                // Bootstrap only shows invalid-feedback after an is-invalid sibling. Without it,
                // the error list would stay hidden.
                builder.AddMarkupContent(2, "<div class=\"is-invalid\"></div>");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "invalid-feedback");
                foreach (var error in _additionalErrors)
                {
                    // The sequence numbers repeat on each loop pass, which Blazor allows for
                    // elements produced in a loop.
                    builder.OpenElement(5, "div");
                    builder.AddContent(6, error);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row gy-2");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-6");
            // The three dog fields are disabled and show the Dog loaded on initialization; their
            // change callbacks write only to Dog and never reach the qualifier model sent to the
            // server.
            builder.OpenComponent<HxInputNumber<int>>(11);
            builder.AddComponentParameter(12, "Enabled", (bool?)false);
            builder.AddComponentParameter(13, "Label", "JALDEZO#");
            builder.AddComponentParameter(14, "Value", Dog.JaldezoId);
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { Dog.JaldezoId = value; }));
            builder.AddComponentParameter(16, "ValueExpression", (Expression<Func<int>>)(() => Dog.JaldezoId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-6");
            builder.OpenComponent<HxInputText>(19);
            builder.AddComponentParameter(20, "Enabled", (bool?)false);
            builder.AddComponentParameter(21, "Label", "Name");
            builder.AddComponentParameter(22, "Value", Dog.CallName);
            builder.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Dog.CallName = value; }));
            builder.AddComponentParameter(24, "ValueExpression", (Expression<Func<string>>)(() => Dog.CallName));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "col-12");
            builder.OpenComponent<HxInputText>(27);
            builder.AddComponentParameter(28, "Enabled", (bool?)false);
            builder.AddComponentParameter(29, "Label", "Breed");
            builder.AddComponentParameter(30, "Value", Dog.BreedId);
            builder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { Dog.BreedId = value; }));
            builder.AddComponentParameter(32, "ValueExpression", (Expression<Func<string>>)(() => Dog.BreedId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "col-6");
            builder.OpenComponent<HxInputDate<DateTime>>(35);
            builder.AddComponentParameter(36, "Label", "Date Earned");
            builder.AddComponentParameter(37, "Value", QualifierEditModel.DateEarned);
            builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { QualifierEditModel.DateEarned = value; }));
            builder.AddComponentParameter(39, "ValueExpression", (Expression<Func<DateTime>>)(() => QualifierEditModel.DateEarned));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "col-6");
            builder.OpenComponent<HxSelect<string, DropdownItem>>(42);
            builder.AddComponentParameter(43, "Value", QualifierEditModel.SeasonId);
            builder.AddComponentParameter(44, "ValueExpression", (Expression<Func<string>>)(() => QualifierEditModel.SeasonId));
            // Choosing a season goes through SeasonChangedAsync, which also clears the event and
            // reloads the Event list; Nullable false leaves no empty option to pick.
            builder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, SeasonChangedAsync));
            builder.AddComponentParameter(46, "Label", "Season");
            builder.AddComponentParameter(47, "Data", (IEnumerable<DropdownItem>)Seasons);
            builder.AddComponentParameter(48, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
            builder.AddComponentParameter(49, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
            builder.AddComponentParameter(50, "Nullable", (bool?)false);
            // AutoSort false keeps the order in which the season service returned the items.
            builder.AddComponentParameter(51, "AutoSort", false);
            builder.AddComponentParameter(52, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(53, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col-12");
            builder.OpenComponent<HxSelect<string, DropdownItem>>(56);
            builder.AddComponentParameter(57, "Label", "Event");
            // This list is replaced whenever the season changes or a record is loaded, so it only
            // offers events of the selected season.
            builder.AddComponentParameter(58, "Data", (IEnumerable<DropdownItem>)Events);
            builder.AddComponentParameter(59, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
            builder.AddComponentParameter(60, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
            builder.AddComponentParameter(61, "Nullable", (bool?)false);
            builder.AddComponentParameter(62, "AutoSort", false);
            builder.AddComponentParameter(63, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(64, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
            builder.AddComponentParameter(65, "Value", QualifierEditModel.EventId);
            builder.AddComponentParameter(66, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { QualifierEditModel.EventId = value; }));
            builder.AddComponentParameter(67, "ValueExpression", (Expression<Func<string>>)(() => QualifierEditModel.EventId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "col-6");
            builder.OpenComponent<HxInputDate<DateTime>>(70);
            builder.AddComponentParameter(71, "Label", "Date Earned");
            builder.AddComponentParameter(72, "Value", QualifierEditModel.DateEarned);
            builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => { QualifierEditModel.DateEarned = value; }));
            builder.AddComponentParameter(74, "ValueExpression", (Expression<Func<DateTime>>)(() => QualifierEditModel.DateEarned));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "col-6");
            builder.OpenComponent<HxSelect<string, DropdownItem>>(77);
            builder.AddComponentParameter(78, "Label", "Division");
            // The division options are the fixed list declared on the component, and the value
            // stored on the model is the division name itself.
            builder.AddComponentParameter(79, "Data", (IEnumerable<DropdownItem>)Divisions);
            builder.AddComponentParameter(80, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
            builder.AddComponentParameter(81, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
            builder.AddComponentParameter(82, "AutoSort", false);
            builder.AddComponentParameter(83, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(84, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
            builder.AddComponentParameter(85, "Value", QualifierEditModel.DivisionId);
            builder.AddComponentParameter(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { QualifierEditModel.DivisionId = value; }));
            builder.AddComponentParameter(87, "ValueExpression", (Expression<Func<string>>)(() => QualifierEditModel.DivisionId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "col-6");
            builder.OpenComponent<HxSelect<QualifierReason, DropdownItem<QualifierReason>>>(90);
            builder.AddComponentParameter(91, "Label", "Reason");
            // The reason options are the shared QualifierReasons list, and the enum value is bound
            // directly to the model's Reason.
            builder.AddComponentParameter(92, "Data", (IEnumerable<DropdownItem<QualifierReason>>)Reasons);
            builder.AddComponentParameter(93, "TextSelector", (Func<DropdownItem<QualifierReason>, string>)(p => p.Name));
            builder.AddComponentParameter(94, "ValueSelector", (Func<DropdownItem<QualifierReason>, QualifierReason>)(p => p.Value));
            builder.AddComponentParameter(95, "AutoSort", false);
            builder.AddComponentParameter(96, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(97, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
            builder.AddComponentParameter(98, "Value", QualifierEditModel.Reason);
            builder.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<QualifierReason>(this, value => { QualifierEditModel.Reason = value; }));
            builder.AddComponentParameter(100, "ValueExpression", (Expression<Func<QualifierReason>>)(() => QualifierEditModel.Reason));
            builder.CloseComponent();
            builder.CloseElement();

            // An empty half-width column that fills out the last row of the grid.
            builder.AddMarkupContent(101, "<div class=\"col-6\"></div>");
            builder.CloseElement();
        }

        private void BuildFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100");

            // Delete is offered only for a record with a non-blank Id, that is, one that already
            // exists on the server.
            if (!string.IsNullOrWhiteSpace(QualifierEditModel.Id))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "style", "float: left;");
                builder.OpenComponent<HxButton>(4);
                builder.AddComponentParameter(5, "Text", "Delete");
                builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                builder.AddComponentParameter(7, "Color", (ThemeColor?)ThemeColor.Danger);
                builder.AddComponentParameter(8, "Outline", (bool?)true);
                builder.AddComponentParameter(9, "Size", (ButtonSize?)ButtonSize.Small);
                builder.AddComponentParameter(10, "Icon", (IconBase)BootstrapIcon.Trash);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "style", "float: right;");

            builder.OpenComponent<HxButton>(13);
            builder.AddComponentParameter(14, "CssClass", "me-1");
            builder.AddComponentParameter(15, "Color", (ThemeColor?)ThemeColor.Secondary);
            // The same button reads "Cancel" for a new record and "Close" for an existing one;
            // both only hide the panel, and no changes are saved.
            builder.AddComponentParameter(16, "Text", IsNew ? "Cancel" : "Close");
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCloseClick(false)));
            builder.AddComponentParameter(18, "Size", (ButtonSize?)ButtonSize.Small);
            builder.CloseComponent();

            // "Save & continue" submits the form by FormId, so the EditForm validates and calls
            // OnValidSubmit with _closeAfterSave still false, and the panel stays open. Its
            // OnClick runs ShouldISubmit alongside the submit.
            builder.OpenComponent<HxSubmit>(19);
            builder.AddComponentParameter(20, "FormId", "DogRegistrationForm");
            builder.AddComponentParameter(21, "Color", (ThemeColor?)ThemeColor.Primary);
            builder.AddComponentParameter(22, "Outline", (bool?)true);
            builder.AddComponentParameter(23, "Enabled", (bool?)!_saving);
            builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShouldISubmit));
            builder.AddComponentParameter(25, "Size", (ButtonSize?)ButtonSize.Small);
            builder.AddComponentParameter(26, "Icon", (IconBase)BootstrapIcon.Floppy);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(28, "Save & continue")));
            builder.CloseComponent();

            builder.OpenComponent<HxButton>(29);
            builder.AddComponentParameter(30, "Color", (ThemeColor?)ThemeColor.Primary);
            builder.AddComponentParameter(31, "Text", "Save");
            builder.AddComponentParameter(32, "Enabled", (bool?)!_saving);
            // Save runs SaveAndClose, which validates by hand and asks OnValidSubmit to close the
            // panel when the save succeeds.
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
            builder.AddComponentParameter(34, "Size", (ButtonSize?)ButtonSize.Small);
            builder.AddComponentParameter(35, "Icon", (IconBase)BootstrapIcon.Floppy);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Renders interactively in the browser with prerendering turned off, so initialization
            /// and the service calls run only once, on the client.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
