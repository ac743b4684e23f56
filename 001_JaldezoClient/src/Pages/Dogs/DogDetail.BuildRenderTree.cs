using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Jaldezo.Client.Layouts;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.DogOwners;
using System.Linq.Expressions;
using System.Text.Json;
using Jaldezo.Shared.Constants.Enums;
using Havit.Blazor.Components.Web;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.Qualifiers;
using Agilx.Extensions;
using Jaldezo.Client.Icons;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.DogInvites;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;

namespace Jaldezo.Client.Pages.Dogs;

#if REPEATS_DOGDETAIL // repeats DogDetail.razor.cs / DogDetail.State.cs against service methods that do not exist: not built
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/dog/edit/{Id}")]
[Route("/dog/edit")]
#endif
public partial class DogDetail : ComponentBase
{
#if REPEATS_DOGDETAIL // repeats DogDetail.razor.cs / DogDetail.State.cs against service methods that do not exist: not built
    private EditContext EditContext { get; set; }
    private DogEditModel DogEditModel { get; set; } = new();
    private IEnumerable<DropdownItem> Breeds { get; set; } = new List<DropdownItem>();
    private bool _dogLoaded = false;
    private HashSet<string?> _additionalErrors;
    /// <summary>
    /// Set by form edits and by the child add/edit buttons. HandleCloseClick reads it to decide
    /// whether to confirm.
    /// </summary>
    private bool new_UnsavedChanges = false;
    private RedirectToLoginState RedirectState { get; set; } = new();

    /// <summary>
    /// The order here is the order shown, because AddSelect turns AutoSort off.
    /// </summary>
    private IEnumerable<DropdownItem<DogStatus>> Statuses { get; set; } = new List<DropdownItem<DogStatus>>
    {
        new() { Name = DogStatus.Active.GetDisplayAttribute(), Value = DogStatus.Active },
        new() { Name = DogStatus.Deceased.GetDisplayAttribute(), Value = DogStatus.Deceased },
        new() { Name = DogStatus.Retired.GetDisplayAttribute(), Value = DogStatus.Retired },
    };
    private int CurrentPage { get; set; } = 1;
    private bool IsNew { get; set; } = false;
    /// <summary>
    /// Cleared by the first grid read on any tab. It then hides the loaders on all grid tabs.
    /// </summary>
    private bool _initialLoad = true;

    private CardSettings _cardSettings = new CardSettings() { Padding = Spacing.Medium };
    private string _persistentTabId = "details";
    private bool _saving = false;
    private List<TitleProgressViewModel>? TitleData { get; set; }
#endif

    /// <summary>
    /// NoHeight uses !important so it wins over the inline height the Telerik grid sets.
    /// </summary>
    private const string PageStyles = @"<style>
    .dog-tp {
        min-height: calc(100vh - 125px);
    }

    .jump-division-col {
        width: 200px;
    }

    .jump-date-col {
        width: 200px;
    }

    .jump-splash-col {
        width: auto;
    }

    .jump-score-col {
        width: 120px;
        text-align: right;
    }

    .title-col {
        width: 100px;
    }

    .title-name-col {
        width: 300px;
    }

    .title-leg-col {
        width: 140px;
        text-align: right;
    }

    .title-date-col {
        width: 140px;
    }

    .title-status-col {
        width: 80px;
    }

    .NoHeight {
        height: auto !important;
    }
</style>";

#if REPEATS_DOGDETAIL // repeats DogDetail.razor.cs / DogDetail.State.cs against service methods that do not exist: not built
    /// <summary>
    /// A null Id means the new-dog route. Otherwise the dog is loaded, and a missing dog sends the
    /// user back to the list before anything else loads.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        DogEditModel ??= new DogEditModel();
        _additionalErrors = new HashSet<string?>();
        // An EditContext has to exist before the first render, because the Details tab hands it to
        // EditForm. This one wraps the empty model and is replaced once a dog is loaded.
        EditContext = new EditContext(DogEditModel);
        if (Id != null)
        {
            IsNew = false;
                      
            var data = await DogService.GetEditDogAsync(Id ?? DogEditModel.Id);
            // Returning here skips the dropdown, grid and region steps below, so nothing further
            // is requested for a dog that does not exist.
            if(data == null)
            {
                NavigationManager.NavigateTo("/dogs");
                return;
            }
            PageTitle = data.CallName;
            DogEditModel = data;
            // An EditContext is bound to one model instance, so swapping DogEditModel also needs a
            // new context. Otherwise the form would validate and track the discarded object. The
            // field-changed handler is attached only in this branch, so a new dog never sets
            // new_UnsavedChanges through edits.
            EditContext = new EditContext(DogEditModel);
            EditContext.OnFieldChanged += EditContext_OnFieldChanged;
            // Loading the record must not count as an edit. Otherwise Close would always ask for
            // confirmation right after opening an existing dog.
            EditContext.MarkAsUnmodified();
            new_UnsavedChanges = false;
            _dogLoaded = true;
            StateHasChanged();
        }
        else
        {
            _dogLoaded = true;
            PageTitle = "New Dog";
            IsNew = true;
            StateHasChanged();
        }
        await LoadDropdowns();

        // RefreshGrid does nothing while the reference is null. The reference is only assigned
        // once the Owners tab has rendered its grid.
        await RefreshGrid(_ownerGrid);

        // A dog without a working region defaults to the region found by the Constants.US keyword.
        // If that lookup returns null, the Id stays Guid.Empty. The form is then marked unmodified
        // again, so this default is not treated as a user change.
        if (DogEditModel.WorkingRegionId == Guid.Empty)
        {
            var regionData = await RegionService.GetRegionByKeywordAsync(Constants.US);
            DogEditModel.WorkingRegionId = regionData?.Id ?? Guid.Empty;
            EditContext.MarkAsUnmodified();
            new_UnsavedChanges = false;
        }
    }
#endif

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// The styles are emitted as raw markup ahead of the layout on every render. They supply the
    /// column widths and the NoHeight class used below.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, PageStyles);
        builder.OpenComponent<TelerikLayout>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(3);
            // The Authorized fragment ignores the authentication state. Any signed-in user sees
            // the same content.
            layoutBuilder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => RenderAuthorizedContent));
            // Users who are not signed in get only the redirect component, so the rest of the page
            // never renders for them.
            layoutBuilder.AddAttribute(5, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(6);
                notAuthorizedBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers restart at zero inside each RenderFragment lambda. Each fragment has its
    /// own frame sequence.
    /// </summary>
    private void RenderAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md");
        builder.OpenComponent<HxBreadcrumb>(4);
        builder.AddComponentParameter(5, "Divider", ">");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(breadcrumbBuilder =>
        {
            breadcrumbBuilder.OpenComponent<HxBreadcrumbItem>(0);
            breadcrumbBuilder.AddComponentParameter(1, "Href", "/");
            breadcrumbBuilder.AddComponentParameter(2, "Text", "Home");
            breadcrumbBuilder.CloseComponent();
            breadcrumbBuilder.OpenComponent<HxBreadcrumbItem>(3);
            breadcrumbBuilder.AddComponentParameter(4, "Href", "/dogs");
            breadcrumbBuilder.AddComponentParameter(5, "Text", "Dogs");
            breadcrumbBuilder.CloseComponent();
            breadcrumbBuilder.OpenComponent<HxBreadcrumbItem>(6);
            breadcrumbBuilder.AddComponentParameter(7, "Href", "/dog/edit/" + DogEditModel.Id);
            breadcrumbBuilder.AddComponentParameter(8, "Text", $"{DogEditModel.CallName} ({DogEditModel.JaldezoId})");
            breadcrumbBuilder.AddComponentParameter(9, "Active", true);
            breadcrumbBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-md");
        builder.OpenComponent<HxTabPanel>(11);
        builder.AddComponentParameter(12, "Variant", TabPanelVariant.Card);
        builder.AddComponentParameter(13, "CardSettings", _cardSettings);
        // With ActiveTabOnly, only the selected tab's content is in the render tree. The grid and
        // modal references of the other tabs stay null or stale until their tab is shown.
        // InitialActiveTabId applies only when the panel is first created.
        builder.AddComponentParameter(14, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddComponentParameter(15, "InitialActiveTabId", _persistentTabId);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(tabsBuilder =>
        {
            // Every tab except Details is disabled until the dog has an Id. Child records are
            // always tied to a saved dog.
            var hasId = !string.IsNullOrEmpty(DogEditModel.Id);
            AddTab(tabsBuilder, "Details", "details", null, RenderDetailsTab);
            AddTab(tabsBuilder, "Heights", "heights", hasId, RenderHeightsTab);
            AddTab(tabsBuilder, "Registrations", "registrations", hasId, RenderRegistrationsTab);
            AddTab(tabsBuilder, "Qualifiers/Invites", "invites", hasId, RenderQualifiersTab);
            AddTab(tabsBuilder, "Owners/Handlers", "owners", hasId, RenderOwnersTab);
            AddTab(tabsBuilder, "Titles", "titles", hasId, RenderTitlesTab);
            AddTab(tabsBuilder, "Jump History", "jumphistory", hasId, RenderJumpHistoryTab);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The Content fragment is attached as an attribute, so the tab panel decides when to render
    /// it.
    /// </summary>
    private static void AddTab(RenderTreeBuilder builder, string title, string id, bool? enabled, RenderFragment content)
    {
        builder.OpenComponent<HxTab>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "Id", id);
        builder.AddComponentParameter(3, "ContentCssClass", "");
        // A null value leaves Enabled unset, so the Details tab keeps HxTab's own default instead
        // of being forced either way.
        if (enabled.HasValue)
        {
            builder.AddComponentParameter(4, "Enabled", enabled.Value);
        }
        builder.AddAttribute(5, "Content", content);
        builder.CloseComponent();
    }

    private void RenderDetailsTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        builder.AddComponentParameter(2, "EditContext", EditContext);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.OpenComponent<DataAnnotationsValidator>(4);
            formBuilder.CloseComponent();
            formBuilder.OpenComponent<HxCard>(5);
            formBuilder.AddComponentParameter(6, "BodyCssClass", "");
            formBuilder.AddAttribute(7, "BodyTemplate", (RenderFragment)RenderDetailsBody);
            formBuilder.AddAttribute(8, "FooterTemplate", (RenderFragment)RenderDetailsFooter);
            formBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The extra error list is drawn only when _additionalErrors has entries. Null and empty both
    /// show nothing.
    /// </summary>
    private void RenderDetailsBody(RenderTreeBuilder builder)
    {
        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            builder.OpenElement(0, "div");
            // Bootstrap shows .invalid-feedback only when a sibling .is-invalid element comes
            // before it. This empty div exists just to make the error list visible.
            builder.AddMarkupContent(1, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "invalid-feedback");
            // The same sequence numbers repeat on each loop pass. Blazor expects this: sequence
            // numbers identify a place in the code, not one item.
            foreach (var error in _additionalErrors)
            {
                builder.OpenElement(4, "div");
                builder.AddContent(5, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row gy-2 col-xl-6 col-lg-12 col-md-12 col-sm-12");
        AddTextInput(builder, "col-6", "Call Name", DogEditModel.CallName, value => DogEditModel.CallName = value, () => DogEditModel.CallName);
        AddTextInput(builder, "col-12", "Full Name", DogEditModel.FullName, value => DogEditModel.FullName = value, () => DogEditModel.FullName);
        AddSelect(builder, "col-6", "Breed", Breeds, p => p.Name, p => p.Value, DogEditModel.BreedId, value => DogEditModel.BreedId = value, () => DogEditModel.BreedId);
        AddSelect(builder, "col-4", "Sex", Sexes, p => p.Name, p => p.Value, DogEditModel.Sex, value => DogEditModel.Sex = value, () => DogEditModel.Sex);

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-4");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "k-form-field");
        builder.AddMarkupContent(12, "<label for=\"g-standard\" class=\"k-label k-form-label mb-2 small text-muted\">Date of Birth</label>");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "k-form-field-wrap");
        builder.OpenComponent<TelerikDatePicker<DateOnly>>(15);
        builder.AddComponentParameter(16, "Value", DogEditModel.Dob);
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<DateOnly>(this, value => DogEditModel.Dob = value));
        builder.AddComponentParameter(18, "ValueExpression", (Expression<Func<DateOnly>>)(() => DogEditModel.Dob));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        AddTextInput(builder, "col-12", "Dog Notes", DogEditModel.DogNotes, value => DogEditModel.DogNotes = value, () => DogEditModel.DogNotes);
        AddSelect(builder, "col-4", "Dog Status", Statuses, p => p.Name, p => p.Value, DogEditModel.DogStatus, value => DogEditModel.DogStatus = value, () => DogEditModel.DogStatus);
        AddTextInput(builder, "col-4", "Class", DogEditModel.Class, value => DogEditModel.Class = value, () => DogEditModel.Class, enabled: false);
        builder.CloseElement();
    }

    /// <summary>
    /// valueExpression identifies the bound field, so validation messages and CSS state attach to
    /// the correct model property.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, string columnCssClass, string label, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression, bool? enabled = null)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnCssClass);
        builder.OpenComponent<HxInputText>(2);
        // A null value leaves Enabled unset, so HxInputText keeps its default. Only Class passes
        // false, making it read-only.
        if (enabled.HasValue)
        {
            builder.AddComponentParameter(3, "Enabled", enabled.Value);
        }
        builder.AddComponentParameter(4, "Label", label);
        builder.AddComponentParameter(5, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(6, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(7, "Value", value);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        builder.AddComponentParameter(9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void AddSelect<TValue, TItem>(RenderTreeBuilder builder, string columnCssClass, string label, IEnumerable<TItem> data, Func<TItem, string> textSelector, Func<TItem, TValue> valueSelector, TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnCssClass);
        builder.OpenComponent<HxSelect<TValue, TItem>>(2);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "Data", data);
        builder.AddComponentParameter(5, "TextSelector", textSelector);
        builder.AddComponentParameter(6, "ValueSelector", valueSelector);
        // AutoSort is off, so options keep the order of the data, for example Active, Deceased,
        // Retired for Statuses.
        builder.AddComponentParameter(7, "AutoSort", false);
        builder.AddComponentParameter(8, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(9, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(10, "Value", value);
        builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<TValue>(this, valueChanged));
        builder.AddComponentParameter(12, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderDetailsFooter(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div style=\"float: left;\"></div>");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "style", "float: right;");
        // Delete appears only for a dog that already has an Id, since a new dog has nothing on the
        // server to delete.
        if (!string.IsNullOrWhiteSpace(DogEditModel?.Id))
        {
            builder.OpenComponent<HxButton>(3);
            builder.AddComponentParameter(4, "Size", ButtonSize.Small);
            builder.AddComponentParameter(5, "Text", "Delete");
            builder.AddComponentParameter(6, "Style", "margin-right: 25px;");
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddComponentParameter(8, "Color", ThemeColor.Danger);
            builder.AddComponentParameter(9, "Outline", true);
            builder.AddComponentParameter(10, "Icon", BootstrapIcon.Trash);
            builder.CloseComponent();
        }
        builder.OpenComponent<HxButton>(11);
        builder.AddComponentParameter(12, "Size", ButtonSize.Small);
        builder.AddComponentParameter(13, "Text", IsNew ? "Cancel" : "Close");
        builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddComponentParameter(15, "Color", ThemeColor.Secondary);
        builder.CloseComponent();
        builder.AddMarkupContent(16, " ");
        // HxSubmit submits the EditForm, so OnValidSubmit runs only when DataAnnotations
        // validation passes. The Save button below validates by hand instead.
        builder.OpenComponent<HxSubmit>(17);
        builder.AddComponentParameter(18, "Size", ButtonSize.Small);
        builder.AddComponentParameter(19, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(20, "Outline", true);
        builder.AddComponentParameter(21, "Icon", BootstrapIcon.Floppy);
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(submitBuilder => submitBuilder.AddContent(23, "Save & continue")));
        builder.CloseComponent();
        builder.AddMarkupContent(24, " ");
        builder.OpenComponent<HxButton>(25);
        builder.AddComponentParameter(26, "Size", ButtonSize.Small);
        builder.AddComponentParameter(27, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(28, "Text", "Save");
        // Save is disabled once a valid save has started, so a second click cannot send another
        // upsert.
        builder.AddComponentParameter(29, "Enabled", !_saving);
        builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
        builder.AddComponentParameter(31, "Icon", BootstrapIcon.Floppy);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private RenderFragment CardHeader(string title, string buttonText, Func<Task> onAdd) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.OpenElement(2, "h5");
        builder.AddAttribute(3, "class", "mb-0");
        builder.AddContent(4, title);
        builder.CloseElement();
        builder.OpenComponent<HxButton>(5);
        builder.AddComponentParameter(6, "Size", ButtonSize.Small);
        builder.AddComponentParameter(7, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onAdd));
        builder.AddComponentParameter(9, "Icon", BootstrapIcon.PlusCircle);
        builder.AddComponentParameter(10, "Text", buttonText);
        builder.CloseComponent();
        builder.CloseElement();
    };

    private static void AddLoader(RenderTreeBuilder builder, bool visible)
    {
        builder.OpenComponent<TelerikLoaderContainer>(0);
        builder.AddComponentParameter(1, "Visible", visible);
        builder.AddComponentParameter(2, "Text", "Please wait...");
        builder.CloseComponent();
    }

    /// <summary>
    /// With OnRead set, the handler supplies every page, sort and filter result. PageSize 25 is
    /// what the grid requests per read.
    /// </summary>
    private void AddTelerikGrid<TItem>(RenderTreeBuilder builder, string height, bool groupable, string? cssClass, Func<GridReadEventArgs, Task> onRead, RenderFragment columns, Action<TelerikGrid<TItem>> captureReference) where TItem : class
    {
        builder.OpenComponent<TelerikGrid<TItem>>(0);
        builder.AddComponentParameter(1, "Height", height);
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Pageable", true);
        builder.AddComponentParameter(4, "Groupable", groupable);
        builder.AddComponentParameter(5, "PageSize", 25);
        if (cssClass != null)
        {
            builder.AddComponentParameter(6, "Class", cssClass);
        }
        builder.AddComponentParameter(7, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, onRead));
        // Each row gets the row-hover class. EditActionTemplate's hover-target div sits inside
        // such a row.
        builder.AddComponentParameter(8, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddComponentParameter(9, "SelectionMode", Telerik.Blazor.GridSelectionMode.None);
        builder.AddComponentParameter(10, "FilterMode", Telerik.Blazor.GridFilterMode.FilterMenu);
        // All grids bind Page to the same CurrentPage. Paging one grid changes the page value
        // passed to any other grid rendered in the same pass, such as the qualifier and invite
        // grids on one tab.
        builder.AddComponentParameter(11, "Page", CurrentPage);
        builder.AddComponentParameter(12, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(13, "GridColumns", columns);
        // The captured reference is assigned only after the grid renders. Code that reads the
        // field earlier sees null, or a grid from a tab that is no longer shown.
        builder.AddComponentReferenceCapture(14, value => captureReference((TelerikGrid<TItem>)value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Optional settings are added only when given, so an unset one keeps the GridColumn default
    /// instead of being overwritten with null.
    /// </summary>
    private static void AddGridColumn(RenderTreeBuilder builder, string? field, string title, string width, RenderFragment<object>? template = null, Telerik.Blazor.ColumnTextAlign? textAlign = null, bool? filterable = null, bool locked = false)
    {
        builder.OpenComponent<GridColumn>(0);
        if (field != null)
        {
            builder.AddComponentParameter(1, "Field", field);
        }
        builder.AddComponentParameter(2, "Title", title);
        builder.AddComponentParameter(3, "Width", width);
        if (textAlign.HasValue)
        {
            builder.AddComponentParameter(4, "TextAlign", textAlign.Value);
        }
        if (filterable.HasValue)
        {
            builder.AddComponentParameter(5, "Filterable", filterable.Value);
        }
        if (locked)
        {
            builder.AddComponentParameter(6, "Locked", true);
        }
        if (template != null)
        {
            builder.AddAttribute(7, "Template", template);
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// Grid templates receive the row as object. A row of any other type than TModel renders
    /// nothing, not an error.
    /// </summary>
    private RenderFragment<object> LinkTemplate<TModel>(Func<TModel, object?> content, Func<TModel, Task> onClick) where TModel : class => context => builder =>
    {
        if (context is TModel model)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "custom-ellipsis hover-link");
            builder.AddAttribute(2, "style", "cursor: pointer;");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => onClick(model)));
            builder.AddContent(4, content(model));
            builder.CloseElement();
        }
    };

    /// <summary>
    /// A null cssClass omits the class attribute entirely instead of rendering an empty one.
    /// </summary>
    private static RenderFragment<object> TextTemplate<TModel>(string elementName, string? cssClass, Func<TModel, string?> text) where TModel : class => context => builder =>
    {
        if (context is TModel model)
        {
            builder.OpenElement(0, elementName);
            if (cssClass != null)
            {
                builder.AddAttribute(1, "class", cssClass);
            }
            builder.AddContent(2, text(model));
            builder.CloseElement();
        }
    };

    private static RenderFragment<object> EllipsisTemplate<TModel>(Func<TModel, string?> text) where TModel : class
        => TextTemplate("div", "custom-ellipsis", text);

    private RenderFragment<object> EditActionTemplate<TModel>(Func<TModel, Task> onEdit) where TModel : class => context => builder =>
    {
        if (context is TModel model)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "hover-target");
            builder.OpenComponent<HxTooltip>(2);
            builder.AddComponentParameter(3, "Text", "Edit");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(tooltipBuilder =>
            {
                tooltipBuilder.OpenComponent<HxIcon>(5);
                tooltipBuilder.AddComponentParameter(6, "Icon", BootstrapIcon.PencilFill);
                tooltipBuilder.AddComponentParameter(7, "style", "cursor: pointer; margin-left: 10px;");
                tooltipBuilder.AddComponentParameter(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => onEdit(model)));
                tooltipBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    };

    /// <summary>
    /// The icon set is chosen by the caller, so the qualifier and invite grids share this template
    /// while showing their own icons.
    /// </summary>
    private static RenderFragment<object> SplashTypeTemplate<TModel>(Func<TModel, SplashType> splashTypeSelector, IconBase distanceJumpIcon, IconBase airRetrieveIcon, IconBase hydroDashIcon) where TModel : class => context => builder =>
    {
        if (context is TModel model)
        {
            var splashType = splashTypeSelector(model);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center align-items-center qualified-height qualified-event");
            // A splash type outside the three handled cases falls back to this icon. That happens
            // whatever icon set the caller passed, so qualifier rows can show an invite icon.
            IconBase icon = CustomPngIcon.NationsInviteDistanceJump;
            switch (splashType)
            {
                case SplashType.DistanceJump:
                    icon = distanceJumpIcon;
                    break;
                case SplashType.AirRetrieve:
                    icon = airRetrieveIcon;
                    break;
                case SplashType.HydroDash:
                    icon = hydroDashIcon;
                    break;
            }
            builder.OpenComponent<HxIcon>(2);
            builder.AddComponentParameter(3, "CssClass", "qualified-badge");
            builder.AddComponentParameter(4, "Icon", icon);
            builder.AddComponentParameter(5, "title", splashType.GetDisplayAttribute());
            builder.CloseComponent();
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Builds text such as "Reason Division (at Event)". The division and event parts are left out
    /// when empty or null.
    /// </summary>
    private static RenderFragment<object> ReasonTemplate<TModel>(Func<TModel, Enum> reason, Func<TModel, string?> divisionName, Func<TModel, string?> eventName) where TModel : class => context => builder =>
    {
        if (context is TModel model)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "span");
            builder.AddContent(2, reason(model).GetDisplayAttribute());
            builder.CloseElement();
            var division = divisionName(model);
            if (!string.IsNullOrEmpty(division))
            {
                builder.OpenElement(3, "span");
                builder.AddContent(4, " " + division);
                builder.CloseElement();
            }
            var eventText = eventName(model);
            if (!string.IsNullOrEmpty(eventText))
            {
                builder.OpenElement(5, "span");
                builder.AddContent(6, " (at " + eventText + ")");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    };

    /// <summary>
    /// When the condition holds, only "Conditions met" is rendered. The jumps-needed text therefore
    /// appears only while the count is below the requirement.
    /// </summary>
    private static RenderFragment<object> SplashStatusTemplate<TModel>(Func<TModel, bool> conditionsMet, Func<TModel, object?> jumpsNeeded) where TModel : class => context => builder =>
    {
        if (context is TModel model)
        {
            if (conditionsMet(model))
            {
                builder.AddMarkupContent(0, "<div>Conditions met</div>");
                return;
            }
            builder.OpenElement(1, "div");
            builder.AddContent(2, jumpsNeeded(model));
            builder.AddContent(3, " jumps needed");
            builder.CloseElement();
        }
    };

    /// <summary>
    /// Each child modal gets the current dog's Id as DogId. The reference capture is how AddEdit*
    /// methods later reach Show and Close.
    /// </summary>
    private void AddEditModal<TModal>(RenderTreeBuilder builder, object modalClosed, Action<TModal> captureReference) where TModal : IComponent
    {
        builder.OpenComponent<TModal>(0);
        builder.AddComponentParameter(1, "ModalClosed", modalClosed);
        builder.AddComponentParameter(2, "DogId", DogEditModel.Id);
        builder.AddComponentReferenceCapture(3, value => captureReference((TModal)value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Both the add button and the edit links go through AddEditHeight. A null Id opens the modal
    /// for a new height.
    /// </summary>
    private void RenderHeightsTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "HeaderTemplate", CardHeader("Heights", "Add Height", () => AddEditHeight(null)));
        builder.AddAttribute(2, "BodyTemplate", (RenderFragment)(bodyBuilder =>
        {
            AddLoader(bodyBuilder, _initialLoad);
            // Height grid rows are groupable; the registration, qualifier and invite grids are
            // not.
            AddTelerikGrid<DogHeightGridModel>(bodyBuilder, "calc(100vh - 240px)", true, null, ReadHeightItems, columnsBuilder =>
            {
                AddGridColumn(columnsBuilder, "Height", "Height", "130px", LinkTemplate<DogHeightGridModel>(model => model.Height, model => AddEditHeight(model.Id)), textAlign: Telerik.Blazor.ColumnTextAlign.Right);
                AddGridColumn(columnsBuilder, "Verified", "Verified", "130px", context => templateBuilder =>
                {
                    if (((DogHeightGridModel)context).Verified)
                    {
                        templateBuilder.OpenElement(0, "div");
                        templateBuilder.AddAttribute(1, "class", "d-flex justify-content-center text-success");
                        templateBuilder.OpenComponent<HxIcon>(2);
                        templateBuilder.AddComponentParameter(3, "Icon", BootstrapIcon.CheckCircleFill);
                        templateBuilder.CloseComponent();
                        templateBuilder.CloseElement();
                    }
                });
                AddGridColumn(columnsBuilder, "DateCreatedUtc", "Date Created", "180px", context => templateBuilder =>
                {
                    // The stored UTC time is converted to the browser's local zone and shown on a
                    // 12-hour clock with AM/PM.
                    templateBuilder.AddContent(0, ((DogHeightGridModel)context).DateCreatedUtc.ToLocalTime().ToString("MM/dd/yyyy hh:mm tt"));
                }, textAlign: Telerik.Blazor.ColumnTextAlign.Left);
                AddGridColumn(columnsBuilder, "JudgeName", "Judge Name", "250px;", EllipsisTemplate<DogHeightGridModel>(model => model.JudgeName));
                AddGridColumn(columnsBuilder, "EventName", "Event Name", "450px;", EllipsisTemplate<DogHeightGridModel>(model => model.EventName));
                AddGridColumn(columnsBuilder, "LastModifiedBy", "Last Modified By", "200px;", EllipsisTemplate<DogHeightGridModel>(model => model.LastModifiedBy));
                AddGridColumn(columnsBuilder, null, "Actions", "75px", EditActionTemplate<DogHeightGridModel>(model => AddEditHeight(model.Id)), locked: true);
            }, grid => _heightGrid = grid);
        }));
        builder.CloseComponent();

        AddEditModal<DogHeightEditModal>(builder, EventCallback.Factory.Create(this, DogHeightEditModalClosed), modal => _addEditDogHeightModal = modal);
    }

    private void RenderRegistrationsTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "HeaderTemplate", CardHeader("Registrations", "Add Registration", () => AddEditRegistration(null)));
        builder.AddAttribute(2, "BodyTemplate", (RenderFragment)(bodyBuilder =>
        {
            AddLoader(bodyBuilder, _initialLoad);
            AddTelerikGrid<DogRegistrationGridModel>(bodyBuilder, "calc(100vh - 240px)", false, null, ReadRegistrationItems, columnsBuilder =>
            {
                AddGridColumn(columnsBuilder, "RegistrationType", "Type", "130px", LinkTemplate<DogRegistrationGridModel>(model => model.RegistrationType, model => AddEditRegistration(model.Id)));
                AddGridColumn(columnsBuilder, "RegistrationNumber", "Number", "130px");
                AddGridColumn(columnsBuilder, "RegistrationDescription", "Description", "500px", EllipsisTemplate<DogRegistrationGridModel>(model => model.RegistrationDescription));
                AddGridColumn(columnsBuilder, "IsActive", "Active", "120px", context => templateBuilder =>
                {
                    var isActive = ((DogRegistrationGridModel)context).IsActive;
                    templateBuilder.OpenComponent<HxBadge>(0);
                    templateBuilder.AddComponentParameter(1, "Type", BadgeType.RoundedPill);
                    templateBuilder.AddComponentParameter(2, "CssClass", "w-100");
                    templateBuilder.AddComponentParameter(3, "Color", isActive ? ThemeColor.Success : ThemeColor.Danger);
                    templateBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(badgeBuilder => badgeBuilder.AddContent(5, isActive ? "Active" : "Inactive")));
                    templateBuilder.CloseComponent();
                });
                AddGridColumn(columnsBuilder, null, "Actions", "75px", EditActionTemplate<DogRegistrationGridModel>(model => AddEditRegistration(model.Id)), locked: true);
            }, grid => _registrationGrid = grid);
        }));
        builder.CloseComponent();

        AddEditModal<DogRegistrationEditModal>(builder, EventCallback.Factory.Create<bool>(this, DogRegistrationEditModalClosed), modal => _addEditDogRegistrationModal = modal);
    }

    private void RenderQualifiersTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "HeaderTemplate", CardHeader("Regional Qualifers", "Add Qualifier", () => AddEditQualifier(null)));
        builder.AddAttribute(2, "BodyTemplate", (RenderFragment)(bodyBuilder =>
        {
            AddLoader(bodyBuilder, _initialLoad);
            // NoHeight, defined in PageStyles, overrides the grid's fixed Height with height auto
            // and !important. This lets the qualifier and invite grids stack on one tab, each
            // sized to its rows.
            AddTelerikGrid<QualifierGridModel>(bodyBuilder, "calc(100vh - 210px)", false, "NoHeight", ReadQualiferItems, columnsBuilder =>
            {
                AddGridColumn(columnsBuilder, "SplashType", "Type", "70px", SplashTypeTemplate<QualifierGridModel>(model => model.SplashType, CustomPngIcon.QualifiedRegionalsDistanceJump, CustomPngIcon.QualifiedRegionalsAirRetrieve, CustomPngIcon.QualifiedRegionalsHydroDash), filterable: false);
                AddGridColumn(columnsBuilder, "Season", "Season", "80px");
                AddGridColumn(columnsBuilder, "Class", "Class", "90px");
                AddGridColumn(columnsBuilder, "DateEarned", "Date Earned", "150px", TextTemplate<QualifierGridModel>("span", null, model => model.DateEarned?.ToShortDateString()));
                AddGridColumn(columnsBuilder, "Reason", "Reason", "400px", ReasonTemplate<QualifierGridModel>(model => model.Reason, model => model.DivisionName, model => model.EventName));
                AddGridColumn(columnsBuilder, "SplashesRequired", "Splashes Required", "130px", TextTemplate<QualifierGridModel>("div", null, model => $"{model.SplashCount}/{model.SplashesRequired} splashes"), filterable: false);
                // The Field only drives sorting. "Class" makes this Status column sort by class,
                // while the template shows the splash status. For example, SplashesRequired 5 and
                // SplashCount 3 gives "2 jumps needed", and 5 of 5 gives "Conditions met".
                AddGridColumn(columnsBuilder, "Class", "Status", "130px", SplashStatusTemplate<QualifierGridModel>(model => model.SplashCount >= model.SplashesRequired, model => model.SplashesRequired - model.SplashCount), filterable: false);
                AddGridColumn(columnsBuilder, null, "Actions", "75px", EditActionTemplate<QualifierGridModel>(model => AddEditQualifier(model.Id)), locked: true);
            }, grid => _qualifierGrid = grid);
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxCard>(3);
        builder.AddAttribute(4, "HeaderTemplate", CardHeader("National Invites", "Add Invite", () => AddEditInvite(null)));
        builder.AddAttribute(5, "BodyTemplate", (RenderFragment)(bodyBuilder =>
        {
            AddLoader(bodyBuilder, _initialLoad);
            AddTelerikGrid<DogInvitesGridModel>(bodyBuilder, "calc(100vh - 210px)", false, "NoHeight", ReadInviteItems, columnsBuilder =>
            {
                AddGridColumn(columnsBuilder, "SplashType", "Type", "70px", SplashTypeTemplate<DogInvitesGridModel>(model => model.SplashType, CustomPngIcon.NationsInviteDistanceJump, CustomPngIcon.NationsInviteAirRetrieve, CustomPngIcon.NationsInviteHydroDash), filterable: false);
                AddGridColumn(columnsBuilder, "Season", "Season", "80px");
                AddGridColumn(columnsBuilder, "Class", "Class", "90px");
                AddGridColumn(columnsBuilder, "DateEarned", "Date Earned", "150px", TextTemplate<DogInvitesGridModel>("span", null, model => model.DateEarned?.ToShortDateString()));
                AddGridColumn(columnsBuilder, "Reason", "Reason", "400px", ReasonTemplate<DogInvitesGridModel>(model => model.Reason, model => model.DivisionName, model => model.EventName));
                AddGridColumn(columnsBuilder, "SplashesRequired", "Splashes Required", "130px", TextTemplate<DogInvitesGridModel>("div", null, model => $"{model.SplashCount}/{model.SplashesRequired} splashes"), filterable: false);
                AddGridColumn(columnsBuilder, "Class", "Status", "130px", SplashStatusTemplate<DogInvitesGridModel>(model => model.SplashCount >= model.SplashesRequired, model => model.SplashesRequired - model.SplashCount), filterable: false);
                AddGridColumn(columnsBuilder, null, "Actions", "75px", EditActionTemplate<DogInvitesGridModel>(model => AddEditInvite(model.Id)), locked: true);
            }, grid => _invitesGrid = grid);
        }));
        builder.CloseComponent();

        AddEditModal<QualifierEditModal>(builder, EventCallback.Factory.Create<bool>(this, QualifierEditModalClosed), modal => _addEditQualifierModal = modal);
        AddEditModal<DogInviteEditModal>(builder, EventCallback.Factory.Create<bool>(this, DogInviteEditModalClosed), modal => _addEditDogInviteModal = modal);
    }

    private void RenderOwnersTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "HeaderTemplate", CardHeader("Owners", "Add Owner", () => AddEditOwnerAsync(null)));
        builder.AddAttribute(2, "BodyTemplate", (RenderFragment)(bodyBuilder =>
        {
            AddLoader(bodyBuilder, _initialLoad);
            AddTelerikGrid<DogOwnerGridModel>(bodyBuilder, "calc(100vh - 240px)", true, null, ReadOwnerItems, columnsBuilder =>
            {
                AddGridColumn(columnsBuilder, "Name", "Name", "130px", LinkTemplate<DogOwnerGridModel>(model => model.Name ?? "none", model => AddEditOwnerAsync(model.Id)));
                AddGridColumn(columnsBuilder, "OwnerType", "Type", "130px", context => templateBuilder =>
                {
                    if (context is DogOwnerGridModel model)
                    {
                        templateBuilder.AddContent(0, model.OwnerType.GetDisplayAttribute());
                    }
                });
            }, grid => _ownerGrid = grid);
        }));
        builder.CloseComponent();

        AddEditModal<DogOwnerEditModal>(builder, EventCallback.Factory.Create(this, DogOwnerEditModalClosed), modal => _addEditDogOwnerModal = modal);
    }

    private void RenderTitlesTab(RenderTreeBuilder builder)
    {
        // Only a loader is rendered until DogTitles is set. The title cards below are built from
        // TitleData.
        if (DogTitles == null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center");
            AddLoader(builder, DogTitles == null);
            builder.CloseElement();
            return;
        }
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container d-flex flex-column gap-5");
        if (!TitleData.Any())
        {
            builder.OpenComponent<HxCard>(4);
            builder.AddAttribute(5, "BodyTemplate", (RenderFragment)(emptyBuilder => emptyBuilder.AddMarkupContent(6, "<div class=\"w-100 text-center\">No Titles Yet</div>")));
            builder.CloseComponent();
        }
        foreach (var titleProgress in TitleData)
        {
            builder.OpenComponent<HxCard>(7);
            builder.AddAttribute(8, "HeaderTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(0, "div");
                headerBuilder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
                headerBuilder.OpenElement(2, "h5");
                headerBuilder.AddAttribute(3, "class", "mb-0");
                headerBuilder.AddContent(4, titleProgress.SplashType.GetDisplayAttribute());
                headerBuilder.CloseElement();
                headerBuilder.CloseElement();
            }));
            builder.AddAttribute(9, "BodyTemplate", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(0, "div");
                bodyBuilder.AddAttribute(1, "class", "d-flex flex-column gap-5");
                foreach (var division in titleProgress.Divisions)
                {
                    bodyBuilder.OpenElement(2, "div");
                    bodyBuilder.OpenElement(3, "div");
                    bodyBuilder.AddAttribute(4, "class", "d-flex flex-row justify-content-between");
                    bodyBuilder.OpenElement(5, "h4");
                    bodyBuilder.AddContent(6, division.Division);
                    bodyBuilder.CloseElement();
                    bodyBuilder.OpenElement(7, "h4");
                    // HydroDash ranges are plain numbers: start with one decimal, end with three,
                    // for example 12.5 - 14.250. Other splash types are converted with
                    // ToFeetInches.
                    if (titleProgress.SplashType == SplashType.HydroDash)
                    {
                        bodyBuilder.AddContent(8, division.StartMeasurement?.ToString("0.0"));
                        bodyBuilder.AddContent(9, " - ");
                        bodyBuilder.AddContent(10, division.EndMeasurement?.ToString("0.000"));
                    }
                    else
                    {
                        bodyBuilder.AddContent(11, DecimalExtensions.ToFeetInches(division.StartMeasurement, false));
                        bodyBuilder.AddContent(12, " - ");
                        bodyBuilder.AddContent(13, DecimalExtensions.ToFeetInches(division.EndMeasurement, false));
                    }
                    bodyBuilder.CloseElement();
                    bodyBuilder.CloseElement();

                    bodyBuilder.OpenComponent<HxGrid<DogTitleTableItemModel>>(14);
                    bodyBuilder.AddComponentParameter(15, "DataProvider", (GridDataProviderDelegate<DogTitleTableItemModel>)(request => GetTitleGridData(division.Titles)));
                    // A page size this large puts each division's titles on one page.
                    // GetTitleGridData ignores the request's paging and always returns the full
                    // list.
                    bodyBuilder.AddComponentParameter(16, "PageSize", 10000);
                    bodyBuilder.AddComponentParameter(17, "Responsive", true);
                    bodyBuilder.AddComponentParameter(18, "Striped", true);
                    bodyBuilder.AddComponentParameter(19, "SelectionEnabled", false);
                    bodyBuilder.AddAttribute(20, "Columns", (RenderFragment)RenderTitleColumns);
                    bodyBuilder.CloseComponent();
                    bodyBuilder.CloseElement();
                }
                bodyBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void RenderTitleColumns(RenderTreeBuilder builder)
    {
        AddTitleColumn(builder, "fw-bold text-muted", "title-col", "Title", s => s.Title?.ToString());
        AddTitleColumn(builder, "fw-bold text-muted", "title-name-col", "Name", s => s.Name?.ToString());
        AddTitleColumn(builder, "fw-bold text-muted text-end", "title-leg-col", "Required Legs", s => s.RequiredLegs.ToString());
        AddTitleColumn(builder, "fw-bold text-muted text-end", "title-leg-col", "Current Legs", s => s.CurrentLegs.ToString());
        // Clamped at zero, so extra legs never show a negative count. RequiredLegs 3 and
        // CurrentLegs 5 shows 0, not -2.
        AddTitleColumn(builder, "fw-bold text-muted text-end", "title-leg-col", "Remaining", s => Math.Max(0, s.RequiredLegs - s.CurrentLegs).ToString());
        // M/dd/yyyy leaves the month unpadded but pads the day, so the ninth day of a single-digit
        // month prints as 3/09/yyyy.
        AddTitleColumn(builder, "fw-bold text-muted", "title-date-col", "Earned", s => s.DateEarned?.ToString("M/dd/yyyy"));
        AddTitleColumn(builder, "fw-bold text-muted", "title-date-col", "Awarded", s => s.DateAwarded?.ToString("M/dd/yyyy"));
        AddTitleColumn(builder, "fw-bold text-muted", "title-status-col", "Status", itemTemplate: title => statusBuilder =>
        {
            if (title.DateAwarded.HasValue)
            {
                statusBuilder.OpenElement(0, "div");
                statusBuilder.AddAttribute(1, "class", "d-flex justify-content-center text-success");
                statusBuilder.OpenComponent<HxIcon>(2);
                statusBuilder.AddComponentParameter(3, "Icon", BootstrapIcon.CheckCircleFill);
                statusBuilder.CloseComponent();
                statusBuilder.CloseElement();
            }
        });
        // The print action, like the Status check, appears only for titles with DateAwarded set.
        // Earned but unawarded titles get neither.
        AddTitleColumn(builder, "fw-bold text-muted", "title-status-col", "Action", itemTemplate: title => actionBuilder =>
        {
            if (title.DateAwarded.HasValue)
            {
                actionBuilder.OpenComponent<HxTooltip>(0);
                actionBuilder.AddComponentParameter(1, "Text", "Print");
                actionBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<HxIcon>(3);
                    tooltipBuilder.AddComponentParameter(4, "Icon", BootstrapIcon.PrinterFill);
                    tooltipBuilder.AddComponentParameter(5, "style", "cursor: pointer; margin-left: 10px;");
                    tooltipBuilder.AddComponentParameter(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrintTitleAsync(title.Id)));
                    tooltipBuilder.CloseComponent();
                }));
                actionBuilder.CloseComponent();
            }
        });
    }

    /// <summary>
    /// The text selector and template are both optional. Only the ones given are set, so a column
    /// uses whichever HxGridColumn parameter was provided.
    /// </summary>
    private static void AddTitleColumn(RenderTreeBuilder builder, string headerCssClass, string itemCssClass, string headerText, Func<DogTitleTableItemModel, string?>? itemTextSelector = null, RenderFragment<DogTitleTableItemModel>? itemTemplate = null)
    {
        builder.OpenComponent<HxGridColumn<DogTitleTableItemModel>>(0);
        builder.AddComponentParameter(1, "HeaderCssClass", headerCssClass);
        builder.AddComponentParameter(2, "ItemCssClass", itemCssClass);
        builder.AddComponentParameter(3, "HeaderText", headerText);
        if (itemTextSelector != null)
        {
            builder.AddComponentParameter(4, "ItemTextSelector", itemTextSelector);
        }
        if (itemTemplate != null)
        {
            builder.AddComponentParameter(5, "ItemTemplate", itemTemplate);
        }
        builder.CloseComponent();
    }

#if REPEATS_DOGDETAIL // repeats DogDetail.razor.cs / DogDetail.State.cs against service methods that do not exist: not built
    /// <summary>
    /// Any field edit in the Details form marks the dog as changed. This only happens for contexts
    /// that had this handler attached.
    /// </summary>
    private void EditContext_OnFieldChanged(object? sender, FieldChangedEventArgs e)
    {
        new_UnsavedChanges = true;
    }

    private List<DogJumpHistoryGridModel> jumpHistory { get; set; } = new List<DogJumpHistoryGridModel>();
    private TelerikGrid<DogHeightGridModel>? _heightGrid;
    private TelerikGrid<DogRegistrationGridModel>? _registrationGrid;
    private DogHeightEditModal? _addEditDogHeightModal;
    private DogRegistrationEditModal? _addEditDogRegistrationModal;
    private TelerikGrid<QualifierGridModel>? _qualifierGrid;
    private TelerikGrid<DogInvitesGridModel>? _invitesGrid;
    private QualifierEditModal? _addEditQualifierModal;
    private DogInviteEditModal? _addEditDogInviteModal;
    private DogOwnerEditModal? _addEditDogOwnerModal;
    private TelerikGrid<DogOwnerGridModel>? _ownerGrid;
    private int CurrentPage2 { get; set; } = 1;

    private async Task HandleCloseClick()
    {
        // A new dog always asks before leaving, even if untouched. An existing dog asks only after
        // a field change or after a child add/edit button has been used.
        if (IsNew || new_UnsavedChanges)
        {
            await UserInteractionService.ShowDialog("Return to Dogs?", "Are you sure you want to cancel your changes and return to the Dogs screen?", DialogStatus.Warning, YesNoDialogButtons.YesNo, async (data) =>
            {
                if (data)
                {
                    await ConfirmationService.CloseConfirmationModal();
                    NavigationManager.NavigateTo("/dogs");
                }
                else
                {
                    await ConfirmationService.CloseConfirmationModal();
                }
            });
        }
        else
        {
            NavigationManager.NavigateTo("/dogs");
        }
        
    }

    /// <summary>
    /// Navigation to the list happens only after the upsert call finishes and the service reports
    /// success.
    /// </summary>
    private async Task OnValidSubmit()
    {
        // The region keyword sent to the service is looked up from WorkingRegionId. When no region
        // in Regions matches, including Guid.Empty, it falls back to Constants.US.
        DogEditModel.Region = Regions.FirstOrDefault(r => r.Id == DogEditModel.WorkingRegionId)?.Keyword ?? Constants.US;
        // Trim is called on both names directly, so FullName and CallName must be non-null when a
        // submit reaches this point.
        DogEditModel.FullName = DogEditModel.FullName.Trim();
        DogEditModel.CallName = DogEditModel.CallName.Trim();
        if (!await DogService.UpsertDogAsync(DogEditModel.ToUpsertModel()))
        {
            _saving = false;
            UiMessageService.AddError("Save failed");
            return;
        }
        NavigationManager.NavigateTo("/dogs");
    }

    /// <summary>
    /// Validation runs on the current EditContext by hand because this button is not a submit
    /// button. Failures only add a message.
    /// </summary>
    private async Task SaveAndClose()
    {
        var valid = EditContext.Validate();
        if (valid)
        {
            _saving = true;
            await OnValidSubmit();
        }
        else
        {
            UiMessageService.AddError("Correct validation errors to save.");
        }
    }

    /// <summary>
    /// Saves the dog before any child record is opened, so a brand-new dog gets an Id the child
    /// modal can refer to. If validation fails or the upsert returns false, the callback never runs
    /// and the modal stays closed. The callback is an Action, so an async lambda passed in is
    /// started but not awaited; SmartSave returns once the lambda reaches its first await.
    /// </summary>
    private async Task SmartSave(Action callback)
    {
        var valid = EditContext.Validate();
        if (valid)
        {
            bool success = await DogService.UpsertDogAsync(DogEditModel.ToUpsertModel());
            if (success)
            {
                callback.Invoke();
            }
            else
            {
                UiMessageService.AddError("Save failed");
            }
        }
        else
        {
            UiMessageService.AddError("Correct validation errors to save.");
        }
    }

    private async Task OnInvalidSubmit(EditContext context)
    {
        _additionalErrors = context.GetValidationMessages().ToHashSet();
        _saving = false;
    }

    /// <summary>
    /// Only a successful delete closes the dialog and leaves the page. On failure, the dialog stays
    /// open and an error message is added.
    /// </summary>
    private async Task Delete()
    {
        await UserInteractionService.ShowDialog("Confirm Delete", "Are you sure you want to delete the current Dog?", DialogStatus.Warning, YesNoDialogButtons.YesNo, async (data) =>
        {
            if (data)
            {
                var success = await DogService.DeleteDogAsync(DogEditModel.Id);
                if (success)
                {
                    await ConfirmationService.CloseConfirmationModal();
                    UiMessageService.AddMessage("Delete success");
                    NavigationManager.NavigateTo("/dogs");
                }
                else
                {
                    UiMessageService.AddMessage("Delete failed", Severity.Error);
                }
            }
            else
            {
                await ConfirmationService.CloseConfirmationModal();
            }
        });

    }

    /// <summary>
    /// Hands the whole in-memory list to the grid. Sorting, filtering and paging from args are not
    /// applied here.
    /// </summary>
    private async Task ReadJumpHistoryItems(GridReadEventArgs args)
    {       
        args.Data = jumpHistory;
        args.Total = jumpHistory.Count;
    }

    private List<DogTitleTableItemModel> titleHistory { get; set; } = new List<DogTitleTableItemModel>();

    /// <summary>
    /// A null title list produces an empty result instead of an exception. The request argument is
    /// not used, so every call returns all titles.
    /// </summary>
    private async Task<GridDataProviderResult<DogTitleTableItemModel>> GetTitleGridData(List<DogTitleTableItemModel> titles)
    {
        if (titles != null)
        {
            return new GridDataProviderResult<DogTitleTableItemModel> { Data = titles };
        }
        else
        {
            return new GridDataProviderResult<DogTitleTableItemModel>();
        }
    }

    /// <summary>
    /// DogId limits the results to this dog. The grid's own filter, sort and paging go through
    /// ToFilterRequest.
    /// </summary>
    private async Task ReadRegistrationItems(GridReadEventArgs args)
    {
        var request = await DogRegistrationService.GetDogRegistrationsAsync(new DogRegistrationFilterModel()
        {
            Filter = args.Request.ToFilterRequest(),
            DogId = DogEditModel.Id
        });
        // A null Data from the service becomes an empty array, so the grid shows no rows instead
        // of failing. Total is still taken as returned.
        args.Data = request.Data ?? [];
        args.Total = request.Total;
        // _initialLoad is shared by every tab's loader. Once any grid has read once, the loaders
        // on the other tabs are hidden as well.
        _initialLoad = false;
    }

    private async Task ReadHeightItems(GridReadEventArgs args)
    {
        var request = await DogHeightService.GetDogHeightsAsync(new DogHeightFilterModel()
        {
            Filter = args.Request.ToFilterRequest(),
            DogId = DogEditModel.Id
        });
        args.Data = request.Data ?? [];
        args.Total = request.Total;
        _initialLoad = false;
    }

    private async Task ReadQualiferItems(GridReadEventArgs args)
    {
        var request = await DogQualifierService.GetDogQualifiersAsync(new QualifierFilterModel()
        {
            Filter = args.Request.ToFilterRequest(),
            DogId = DogEditModel.Id
        });
        args.Data = request.Data ?? [];
        args.Total = request.Total;
        _initialLoad = false;
    }

    private async Task ReadInviteItems(GridReadEventArgs args)
    {
        var request = await DogInviteService.GetDogInvitesAsync(new DogInviteFilterModel()
        {
            Filter = args.Request.ToFilterRequest(),
            DogId = DogEditModel.Id
        });
        args.Data = request.Data ?? [];
        args.Total = request.Total;
        _initialLoad = false;
    }

    private async Task ReadOwnerItems(GridReadEventArgs args)
    {
        var request = await DogOwnerService.GetDogOwnersAsync(new DogOwnerFilterModel()
        {
            Filter = args.Request.ToFilterRequest(),
            DogId = DogEditModel.Id
        });
        args.Data = request.Data ?? [];
        args.Total = request.Total;
        _initialLoad = false;
    }

    /// <summary>
    /// Skips a grid that has not rendered yet, so callers can pass a reference that is still null.
    /// </summary>
    private async Task RefreshGrid<T>(TelerikGrid<T> grid) where T : class
    {
        if (grid != null)
        {
            // Rebind makes the grid call its OnRead handler again, so the rows come back from the
            // service with the current filter and page.
            await grid.Rebind();
            await grid.Refresh();
        }
    }

    private async Task LoadDropdowns()
    {
        var breedData = await BreedService.GetBreedsAsync();
        // If the service returns null, Breeds keeps its previous value, which is the empty list on
        // first load.
        if (breedData != null)
        {
            Breeds = breedData.Select(p => new DropdownItem() { Value = p.Id, Name = p.Breed1 }).ToList();
        }
    }

    /// <summary>
    /// The modal reference is assigned only after the Heights tab has rendered, and this handler is
    /// wired from inside that tab.
    /// </summary>
    private void DogHeightEditModalClosed()
    {
        _addEditDogHeightModal.Close();
    }

    private void DogRegistrationEditModalClosed()
    {
        _addEditDogRegistrationModal.Close();
    }

    private async Task AddEditHeight(string? id)
    {
        new_UnsavedChanges = true;
        // Setting the flag before the save means that, from now on, Close asks for confirmation,
        // even if this save succeeds and nothing else changes.
        await SmartSave(async () => await _addEditDogHeightModal.Show(id));
    }

    private async Task AddEditRegistration(string? id)
    {
        new_UnsavedChanges = true;
        await SmartSave(async () => await _addEditDogRegistrationModal.Show(id));
    }

    private async Task AddEditQualifier(string? id)
    {
        new_UnsavedChanges = true;
        await SmartSave(async () => await _addEditQualifierModal.Show(id));
    }

    private async Task AddEditInvite(string? id)
    {
        new_UnsavedChanges = true;
        await SmartSave(async () => await _addEditDogInviteModal.Show(id));
    }

    private void QualifierEditModalClosed()
    {
        _addEditQualifierModal.Close();
    }

    private void DogInviteEditModalClosed()
    {
        _addEditDogInviteModal.Close();
    }

    private async Task AddEditOwnerAsync(string? id)
    {
        new_UnsavedChanges = true;
        await SmartSave(async () => await _addEditDogOwnerModal.Show(id));
    }

    private void DogOwnerEditModalClosed()
    {
        _addEditDogOwnerModal.Close();
    }

    /// <summary>
    /// Opens the printable certificate through the page's JavaScript openWindow function, passing
    /// the route of the title print page.
    /// </summary>
    private async Task PrintTitleAsync(string dogTitleId)
    {
        await JSService.InvokeVoidAsync("openWindow", $"/title/print/{dogTitleId}");
    }
    /// <summary>
    /// The file name is the dog's Id followed by _JumpHistory. The rows are the in-memory
    /// jumpHistory list, not a fresh service call.
    /// </summary>
    private async Task DownloadJumpHistoryAsync()
    {
        FileExportService.ExportCSV($"{DogEditModel.Id}_JumpHistory", jumpHistory);
        await Task.CompletedTask;
    }
#endif
}
