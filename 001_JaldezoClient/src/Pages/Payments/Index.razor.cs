/*
 * Renders the payments admin page: a filter bar above a server-paged grid of payments, with
 * per-row actions and an expandable detail row. The whole render tree is built in C# instead of
 * markup. Every filter input writes into the shared Filter model through a property setter, and
 * that setter resets the page to 1 and calls Rebind on the captured grid. The grid then raises
 * OnRead, and ReadItems copies the current filter values plus the grid's own paging and sorting
 * request into a new model and asks PaymentService for that page. Export uses the same filter
 * values with one very large page and passes the returned bytes to a JavaScript download function,
 * while the refund modal and manual-update offcanvas are opened from row icons and rebind the grid
 * when they report a change.
 */
using System.Linq.Expressions;
using Agilx.Extensions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Components.Payments;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Payments;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid;
using Telerik.DataSource;
using Telerik.Documents.SpreadsheetStreaming;

namespace Jaldezo.Client.Pages.Payments;

/// <summary>
/// The Authorize attribute requires an authorized user to reach the route at all; the narrower
/// "Tenant Admin" policy check is made later, inside BuildRenderTree, by AuthorizeView. The last
/// attribute is the private nested class at the bottom of this type, which turns off server
/// prerendering for the page.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/Payments")]
[InteractiveWebAssemblyWithoutPrerendering]
public class Index : ComponentBase
{
    /// <summary>
    /// Holds the current filter values. The filter properties in the Search and Filter region read
    /// and write it. ReadItems and ExportToExcel copy from it into fresh models instead of sending
    /// it directly. ClearFilter replaces it with a new empty instance.
    /// </summary>
    private PaymentsFilterModel Filter { get; set; } = new PaymentsFilterModel();
    /// <summary>
    /// Kept as a single instance across every ReadItems call so that successive reads go through
    /// the same helper. When DebounceAsync returns true, ReadItems skips its request entirely.
    /// </summary>
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();

    /// <summary>
    /// Set by the reference capture in BuildCardBody, so it stays null until the first render has
    /// finished. OnFilter uses a null-conditional call because a setter could run before that
    /// capture. The other Rebind calls come from buttons and child components that exist only after
    /// rendering.
    /// </summary>
    private TelerikGrid<PaymentViewModel> _grid;
    /// <summary>
    /// References to the child components rendered once in BuildRenderTree; RefundPayment and
    /// UpdatePayment call Show on them, so they must be captured before any row icon is clicked.
    /// </summary>
    private RefundPaymentModal _refundPaymentModal;
    private ManualPaymentUpdateOffcanvas _manualPaymentUpdateOffcanvas;

    /// <summary>
    /// Stays true until the first ReadItems request completes, which keeps the
    /// TelerikLoaderContainer over the grid visible. Later reloads leave it false. A read that the
    /// debounce check skips does not clear it, and neither does a read where the service call
    /// throws.
    /// </summary>
    private bool _initialLoad = true;
    /// <summary>
    /// Bound both ways to the grid's Page parameter through PageChanged. OnFilter sets it back to
    /// 1, so a filter that shrinks the result does not leave the grid on a page beyond the new last
    /// page.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    /// <summary>
    /// PaymentService supplies both the grid pages and the export bytes. JS carries out the
    /// browser-side file download and the window.open call for receipts.
    /// </summary>
    [Inject] private PaymentService PaymentService { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IHxMessageBoxService MessageBoxService { get; set; }
    [Inject] private IHxMessengerService MessengerService { get; set; }

    /// <summary>
    /// Option lists for the three filter dropdowns, read from shared static lists each time the
    /// property is accessed; the names of those lists are used as they stand.
    /// </summary>
    private List<DropdownItem<PaymentType>> _paymentTypes => PaymentTypes.EventStatusesList;
    private List<DropdownItem<PaymentStatus>> _paymentStatuses => PaymentStatuses.EventStatusesList;
    private List<DropdownItem<PaymentSourceType>> _paymentSourceTypes => PaymentSourceTypes.PaymentSourceTypesList;


    /// <summary>
    /// Handler for the grid's OnRead event, which runs on the first render, on paging, sorting,
    /// grouping and column filtering, and whenever Rebind is called. It builds a request from the
    /// current filter properties plus the grid's DataSourceRequest, fetches one page from the
    /// service and writes it back into args for the grid to display.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // The current search text goes to the debounce helper. When the helper answers true, the
        // read ends here, args is left unfilled and no service call is made.
        if (await DebounceHelper.DebounceAsync(SearchText)) return;

        // A new model is built instead of sending Filter itself. That way, the request carries
        // args.Request with the grid's page, page size, sorts and column filters, while the page's
        // own Filter never holds a DataSourceRequest.
        var filter = new PaymentsFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            PaymentStatus = FilterPaymentStatus,
            PaymentSourceType = FilterPaymentSourceType,
            PaymentType = FilterPaymentType,
            FromDate = FromDate,
            ToDate = ToDate
        };

        // The filter passes through SpecifyDateTimeKind with DateTimeKind.Local before it is sent.
        // ToTelerikDataClientResult then hands the returned rows and total to the grid through
        // args.
        var result = await PaymentService.GetGrid(filter.SpecifyDateTimeKind(DateTimeKind.Local));
        result.ToTelerikDataClientResult(args);
        // Cleared only after the service call and the hand-off both return, so an exception from
        // either leaves the loader showing.
        _initialLoad = false;
    }

    /// <summary>
    /// Exports every row matching the current filters, not just the grid's visible page. The
    /// request asks for page 1 with a page size of 1,000,000, so a result of 2,340 rows all fits on
    /// that single page. Grid sorting and column filters are not included, because no args.Request
    /// exists here.
    /// </summary>
    private async Task ExportToExcel()
    {
        var filter = new PaymentsFilterModel
        {
            SearchText = SearchText,
            PaymentStatus = FilterPaymentStatus,
            PaymentSourceType = FilterPaymentSourceType,
            PaymentType = FilterPaymentType,
            FromDate = FromDate,
            ToDate = ToDate,
            DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 1000000 }
        };
        // A null result ends the export quietly. No message is shown and no download starts.
        var data = await PaymentService.GetGridExcelData(filter.SpecifyDateTimeKind(DateTimeKind.Local));

        if (data == null)
            return;

        // The name embeds the local date as yyyyMMdd: a four-digit year, then a two-digit month
        // and day with no separators, followed by the xlsx extension.
        var fileName = $"JALDEZO-Payments-{DateTime.Now:yyyyMMdd}.xlsx";

        // The workbook bytes are base64-encoded and placed in a data URL with the spreadsheet MIME
        // type, so the browser can save them without a second request. Base64 grows the payload by
        // about a third: 3 MB of bytes becomes about 4 MB of text sent through interop.
        string base64 = Convert.ToBase64String(data);

        var fileUrl = $"data:application/vnd.openxmlformats-officedocument.spreadsheetml.sheet;base64,{base64}";

        // DownloadFile is a JavaScript function looked up on the window object; it receives the
        // file name and the data URL.
        await JS.InvokeVoidAsync("DownloadFile", fileName, fileUrl);
    }

    /// <summary>
    /// Interop resolves "open" against the window object, so this calls window.open with the
    /// "_blank" target and the receipt opens in a new tab.
    /// </summary>
    private async Task OpenReceiptInNewTab(string url)
    {
        await JS.InvokeVoidAsync("open", url, "_blank");
    }

    /// <summary>
    /// Only opens the modal for the given row. The refund itself happens inside RefundPaymentModal,
    /// and the grid reload comes through its PaymentRefunded callback, wired in BuildRenderTree.
    /// </summary>
    private async Task RefundPayment(PaymentViewModel paymentViewModel)
    {
        await _refundPaymentModal.Show(paymentViewModel);
    }

    /// <summary>
    /// Only opens the offcanvas for the given row. Saving happens inside
    /// ManualPaymentUpdateOffcanvas, and its OnSave callback rebinds the grid afterwards.
    /// </summary>
    private async Task UpdatePayment(PaymentViewModel paymentViewModel)
    {
        await _manualPaymentUpdateOffcanvas.Show(paymentViewModel);
    }

    #region Excel export
    /// <summary>
    /// Adjusts the column list for the grid's built-in Excel export. It adds four field-bound
    /// columns for values the grid shows only in the detail row, or not at all, and then sets
    /// currency formats on two existing columns.
    /// </summary>
    private void OnExcelBeforeExport(GridBeforeExcelExportEventArgs args)
    {
        GridExcelExportColumn jaldezoIdColumn = new()
        {
            Title = "Jaldezo#",
            Field = nameof(PaymentViewModel.JaldezoNumber)
        };

        GridExcelExportColumn dogNameColumn = new()
        {
            Title = "Dog Name",
            Field = nameof(PaymentViewModel.DogName)
        };

        GridExcelExportColumn userEmailColumn = new()
        {
            Title = "User Email",
            Field = nameof(PaymentViewModel.UserEmail)
        };

        GridExcelExportColumn eventNameColumn = new()
        {
            Title = "Event Name",
            Field = nameof(PaymentViewModel.EventName)
        };

        // Inserted at positions 0 to 3 in this order, so these four lead the sheet and every
        // column already in the list moves right by four places.
        args.Columns.Insert(0, jaldezoIdColumn);
        args.Columns.Insert(1, dogNameColumn);
        args.Columns.Insert(2, userEmailColumn);
        args.Columns.Insert(3, eventNameColumn);

        // These indexes account for the four inserts: entries at positions 2 and 3 before the
        // inserts now sit at 6 and 7. In BuildGridColumns' declaration order, the third and fourth
        // columns are Amount and Fee, and these two get the built-in two-decimal currency format.
        args.Columns[6].NumberFormat = BuiltInNumberFormats.GetCurrency2();
        args.Columns[7].NumberFormat = BuiltInNumberFormats.GetCurrency2();
    }
    #endregion

    #region Search and Filter
    /// <summary>
    /// Bound to the search box. Reading turns a null search into an empty string. Writing stores
    /// the value and runs OnFilter, so each committed search resets paging and reloads the grid.
    /// </summary>
    private string SearchText
    {
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    /// <summary>
    /// The date and dropdown filters follow the same pattern as SearchText. Each setter writes one
    /// Filter field and calls OnFilter, and null means no value has been chosen for that filter.
    /// </summary>
    private DateTime? FromDate
    {
        get => Filter.FromDate;
        set
        {
            Filter.FromDate = value;
            OnFilter();
        }
    }

    private DateTime? ToDate
    {
        get => Filter.ToDate;
        set
        {
            Filter.ToDate = value;
            OnFilter();
        }
    }

    private PaymentStatus? FilterPaymentStatus
    {
        get => Filter.PaymentStatus;
        set
        {
            Filter.PaymentStatus = value;
            OnFilter();
        }
    }

    private PaymentType? FilterPaymentType
    {
        get => Filter.PaymentType;
        set
        {
            Filter.PaymentType = value;
            OnFilter();
        }
    }

    private PaymentSourceType? FilterPaymentSourceType
    {
        get => Filter.PaymentSourceType;
        set
        {
            Filter.PaymentSourceType = value;
            OnFilter();
        }
    }

    /// <summary>
    /// Paging is reset before the rebind, so the read that Rebind triggers asks for page 1. The
    /// null-conditional call covers any setter that runs before BuildCardBody has captured the
    /// grid.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        _grid?.Rebind();
    }

    /// <summary>
    /// Replacing the whole model clears every filter in one step. The rebind then reads the empty
    /// values through the getters, and the next render pushes them back into the inputs, so the
    /// search box shows an empty string and every dropdown shows its "All" option.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new PaymentsFilterModel();
        OnFilter();
    }
    #endregion

    #region Layout
    /// <summary>
    /// Builds the page tree by hand. The integer passed to each builder call is a sequence number
    /// that Blazor's diffing uses to match positions between renders, so each must stay fixed and
    /// unique for its place in the code. The numbers continue across BuildRenderTree,
    /// BuildCardBody, BuildGridColumns and BuildPaymentDetail, so a new element needs a number no
    /// other call uses.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<AuthorizeView>(2);
            // Only users who satisfy the "Tenant Admin" policy see the Authorized content;
            // everyone else gets the NotAuthorized branch further down.
            layout.AddComponentParameter(3, "Policy", "Tenant Admin");
            layout.AddComponentParameter(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => page =>
            {
                page.OpenComponent<EnvironmentPageTitle>(5);
                page.AddComponentParameter(6, "ChildContent", (RenderFragment)(title =>
                {
                    title.AddContent(7, "Dogs - ");
                    title.AddContent(8, "JALDEZO");
                }));
                page.CloseComponent();

                page.OpenElement(10, "div");
                page.AddAttribute(11, "class", "row");
                page.OpenElement(12, "div");
                page.AddAttribute(13, "class", "col-md");
                page.OpenComponent<HxCard>(14);
                page.AddComponentParameter(15, "HeaderTemplate", (RenderFragment)(header =>
                {
                    header.AddMarkupContent(16, "<h5 class=\"mb-0\">Payments</h5>");
                }));
                // The card body is delegated to BuildCardBody. It runs again each time the card
                // renders, so it always reads the current filter values.
                page.AddComponentParameter(17, "BodyTemplate", (RenderFragment)BuildCardBody);
                page.CloseComponent();
                page.CloseElement();
                page.CloseElement();

                // The modal and offcanvas sit outside the card and are rendered once for the page,
                // with their references captured for the row icons. Both report changes by calling
                // Rebind directly, not OnFilter, so the grid reloads on the page it was already
                // showing.
                page.OpenComponent<RefundPaymentModal>(374);
                page.AddComponentParameter(375, "PaymentRefunded", EventCallback.Factory.Create(this, () => _grid.Rebind()));
                page.AddComponentReferenceCapture(376, value => _refundPaymentModal = (RefundPaymentModal)value);
                page.CloseComponent();

                page.OpenComponent<ManualPaymentUpdateOffcanvas>(378);
                page.AddComponentParameter(379, "OnSave", EventCallback.Factory.Create(this, () => _grid.Rebind()));
                page.AddComponentReferenceCapture(380, value => _manualPaymentUpdateOffcanvas = (ManualPaymentUpdateOffcanvas)value);
                page.CloseComponent();
            }));
            layout.AddComponentParameter(381, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => redirect =>
            {
                // Users who fail the policy are sent to the login component instead of being shown
                // a message.
                redirect.OpenComponent<RedirectToLogin>(382);
                redirect.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders everything inside the card: a row with the search box and three buttons, a row with
    /// five filter inputs, then the loader and the grid. The inputs are bound to the filter
    /// properties, so every change passes through OnFilter.
    /// </summary>
    private void BuildCardBody(RenderTreeBuilder body)
    {
        body.OpenElement(18, "div");
        body.AddAttribute(19, "class", "row mb-2");
        body.OpenElement(20, "div");
        body.AddAttribute(21, "class", "col-lg-8 col-md-12");
        body.OpenComponent<HxInputText>(22);
        // OnChange binding commits the search text only when the input fires its change event, on
        // blur or Enter, not on every key press. The grid therefore reloads once per committed
        // search.
        body.AddComponentParameter(23, "BindEvent", BindEvent.OnChange);
        body.AddComponentParameter(24, "Placeholder", "Search by JALDEZO Id, Dog Name, Event Name or Order Number");
        body.AddComponentParameter(25, "Value", SearchText);
        // ValueChanged goes through the SearchText setter, which calls OnFilter. ValueExpression
        // gives the input a field identity, which the component needs for validation.
        body.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        body.AddComponentParameter(27, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        body.CloseComponent();
        body.CloseElement();

        body.OpenElement(29, "div");
        body.AddAttribute(30, "class", "col-lg-4 col-md-12");
        body.OpenElement(31, "div");
        body.AddAttribute(32, "class", "d-inline-flex align-items-center");
        body.OpenComponent<HxButton>(33);
        body.AddComponentParameter(34, "Text", "Clear");
        body.AddComponentParameter(35, "Color", ThemeColor.Secondary);
        body.AddComponentParameter(36, "Outline", true);
        // Clear calls ClearFilter, which resets every filter and the page number together.
        body.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        body.CloseComponent();
        body.OpenComponent<HxButton>(39);
        body.AddComponentParameter(40, "Text", "Refresh");
        body.AddComponentParameter(41, "style", "margin-left: 6px;");
        body.AddComponentParameter(42, "Color", ThemeColor.Secondary);
        body.AddComponentParameter(43, "Outline", true);
        // Refresh rebinds without touching CurrentPage or the filters, so the page on screen
        // reloads as it is.
        body.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _grid.Rebind()));
        body.CloseComponent();
        body.OpenComponent<HxButton>(46);
        body.AddComponentParameter(47, "Text", "Export");
        body.AddComponentParameter(48, "style", "margin-left: 6px;");
        body.AddComponentParameter(49, "Color", ThemeColor.Secondary);
        body.AddComponentParameter(50, "Outline", false);
        // Export runs ExportToExcel, which fetches its data from the service instead of using the
        // grid's loaded rows.
        body.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportToExcel));
        body.CloseComponent();
        body.CloseElement();
        body.CloseElement();
        body.CloseElement();

        body.OpenElement(53, "div");
        body.AddAttribute(54, "class", "row mb-2");

        body.OpenElement(55, "div");
        body.AddAttribute(56, "class", "col-md-3");
        // Each dropdown is a nullable HxSelect. Its null option, labeled "All …", means no value
        // is chosen for that filter, and AutoSort set to false keeps the order of the source list.
        // ValueChanged goes through the filter property setter, so a selection resets paging and
        // reloads.
        body.OpenComponent<HxSelect<PaymentType?, DropdownItem<PaymentType>>>(57);
        body.AddComponentParameter(58, "Label", "Payment Type");
        body.AddComponentParameter(59, "LabelCssClass", "small text-muted");
        body.AddComponentParameter(60, "Data", _paymentTypes);
        body.AddComponentParameter(61, "TextSelector", new Func<DropdownItem<PaymentType>, string>(p => p.Name));
        body.AddComponentParameter(62, "ValueSelector", new Func<DropdownItem<PaymentType>, PaymentType?>(p => p.Value));
        body.AddComponentParameter(63, "AutoSort", false);
        body.AddComponentParameter(64, "ValidationMessageMode", ValidationMessageMode.Regular);
        body.AddComponentParameter(65, "Nullable", true);
        body.AddComponentParameter(66, "NullText", "All Payment Types");
        body.AddComponentParameter(67, "NullDataText", "Loading...");
        body.AddComponentParameter(68, "Value", FilterPaymentType);
        body.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<PaymentType?>(this, value => FilterPaymentType = value));
        body.AddComponentParameter(70, "ValueExpression", (Expression<Func<PaymentType?>>)(() => FilterPaymentType));
        body.CloseComponent();
        body.CloseElement();

        body.OpenElement(72, "div");
        body.AddAttribute(73, "class", "col-md-3");
        body.OpenComponent<HxSelect<PaymentStatus?, DropdownItem<PaymentStatus>>>(74);
        body.AddComponentParameter(75, "Label", "Payment Status");
        body.AddComponentParameter(76, "LabelCssClass", "small text-muted");
        body.AddComponentParameter(77, "Data", _paymentStatuses);
        body.AddComponentParameter(78, "TextSelector", new Func<DropdownItem<PaymentStatus>, string>(p => p.Name));
        body.AddComponentParameter(79, "ValueSelector", new Func<DropdownItem<PaymentStatus>, PaymentStatus?>(p => p.Value));
        body.AddComponentParameter(80, "AutoSort", false);
        body.AddComponentParameter(81, "ValidationMessageMode", ValidationMessageMode.Regular);
        body.AddComponentParameter(82, "Nullable", true);
        body.AddComponentParameter(83, "NullText", "All Payment Statuses");
        body.AddComponentParameter(84, "NullDataText", "Loading...");
        body.AddComponentParameter(85, "Value", FilterPaymentStatus);
        body.AddComponentParameter(86, "ValueChanged", EventCallback.Factory.Create<PaymentStatus?>(this, value => FilterPaymentStatus = value));
        body.AddComponentParameter(87, "ValueExpression", (Expression<Func<PaymentStatus?>>)(() => FilterPaymentStatus));
        body.CloseComponent();
        body.CloseElement();

        body.OpenElement(89, "div");
        body.AddAttribute(90, "class", "col-md-2");
        body.OpenComponent<HxSelect<PaymentSourceType?, DropdownItem<PaymentSourceType>>>(91);
        body.AddComponentParameter(92, "Label", "Payment Source");
        body.AddComponentParameter(93, "LabelCssClass", "small text-muted");
        body.AddComponentParameter(94, "Data", _paymentSourceTypes);
        body.AddComponentParameter(95, "TextSelector", new Func<DropdownItem<PaymentSourceType>, string>(p => p.Name));
        body.AddComponentParameter(96, "ValueSelector", new Func<DropdownItem<PaymentSourceType>, PaymentSourceType?>(p => p.Value));
        body.AddComponentParameter(97, "AutoSort", false);
        body.AddComponentParameter(98, "ValidationMessageMode", ValidationMessageMode.Regular);
        body.AddComponentParameter(99, "Nullable", true);
        body.AddComponentParameter(100, "NullText", "All Payment Sources");
        body.AddComponentParameter(101, "NullDataText", "Loading...");
        body.AddComponentParameter(102, "Value", FilterPaymentSourceType);
        body.AddComponentParameter(103, "ValueChanged", EventCallback.Factory.Create<PaymentSourceType?>(this, value => FilterPaymentSourceType = value));
        body.AddComponentParameter(104, "ValueExpression", (Expression<Func<PaymentSourceType?>>)(() => FilterPaymentSourceType));
        body.CloseComponent();
        body.CloseElement();

        body.OpenElement(106, "div");
        body.AddAttribute(107, "class", "col-md-2");
        // Each date picker writes its own bound through its property setter; either may be left
        // null, and both are sent as chosen.
        body.OpenComponent<HxInputDate<DateTime?>>(108);
        body.AddComponentParameter(109, "Label", "From Date");
        body.AddComponentParameter(110, "LabelCssClass", "small text-muted");
        body.AddComponentParameter(111, "Value", FromDate);
        body.AddComponentParameter(112, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => FromDate = value));
        body.AddComponentParameter(113, "ValueExpression", (Expression<Func<DateTime?>>)(() => FromDate));
        body.CloseComponent();
        body.CloseElement();

        body.OpenElement(115, "div");
        body.AddAttribute(116, "class", "col-md-2");
        body.OpenComponent<HxInputDate<DateTime?>>(117);
        body.AddComponentParameter(118, "Label", "To Date");
        body.AddComponentParameter(119, "LabelCssClass", "small text-muted");
        body.AddComponentParameter(120, "Value", ToDate);
        body.AddComponentParameter(121, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => ToDate = value));
        body.AddComponentParameter(122, "ValueExpression", (Expression<Func<DateTime?>>)(() => ToDate));
        body.CloseComponent();
        body.CloseElement();

        body.CloseElement();

        body.OpenElement(124, "div");
        body.AddAttribute(125, "class", "mt-3");
        body.OpenElement(126, "div");
        body.AddAttribute(127, "class", "position-relative");
        body.OpenComponent<TelerikLoaderContainer>(128);
        // Driven by _initialLoad, so the overlay shows only until the first successful read; later
        // reloads leave it hidden.
        body.AddComponentParameter(129, "Visible", _initialLoad);
        body.AddComponentParameter(130, "Text", "Please wait...");
        body.CloseComponent();
        // Server-driven grid: OnRead supplies each page, so the grid holds only the rows returned
        // for the current request. With PageSize 25, page 3 asks for rows 51 to 75. Page is bound
        // both ways through CurrentPage and PageChanged.
        body.OpenComponent<TelerikGrid<PaymentViewModel>>(132);
        body.AddComponentParameter(133, "Height", "calc(100vh - 240px)");
        body.AddComponentParameter(134, "Sortable", true);
        body.AddComponentParameter(135, "Pageable", true);
        body.AddComponentParameter(136, "Groupable", true);
        body.AddComponentParameter(137, "PageSize", 25);
        body.AddComponentParameter(138, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        // Every row gets the row-hover class, whatever its data.
        body.AddComponentParameter(139, "OnRowRender", new Action<GridRowRenderEventArgs>(row => row.Class = "row-hover"));
        body.AddComponentParameter(140, "SelectionMode", GridSelectionMode.None);
        body.AddComponentParameter(141, "FilterMode", GridFilterMode.FilterMenu);
        body.AddComponentParameter(142, "Page", CurrentPage);
        body.AddComponentParameter(143, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        body.AddComponentParameter(144, "GridColumns", (RenderFragment)BuildGridColumns);
        // Gives each row an expandable detail section, built by BuildPaymentDetail from that row's
        // model.
        body.AddComponentParameter(286, "DetailTemplate", (RenderFragment<PaymentViewModel>)BuildPaymentDetail);
        // Captures the grid instance once it has rendered, for the Rebind calls in OnFilter and
        // the callbacks.
        body.AddComponentReferenceCapture(372, value => _grid = (TelerikGrid<PaymentViewModel>)value);
        body.CloseComponent();
        body.CloseElement();
        body.CloseElement();
    }

    /// <summary>
    /// Declares the grid columns in display order. Each template receives the row as object and
    /// checks that it is a PaymentViewModel before rendering, so any other value leaves the cell
    /// empty. Columns without a Field are computed per cell.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(145);
        columns.AddComponentParameter(146, "Field", nameof(PaymentViewModel.DateCreatedUtc));
        columns.AddComponentParameter(147, "Title", "Created");
        columns.AddComponentParameter(148, "Width", "200px");
        columns.AddComponentParameter(149, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                cell.OpenElement(150, "span");
                // Timestamps are stored in UTC and shown in the viewer's local time in the general
                // short date-and-time format. A null date gives an empty span.
                cell.AddContent(151, payment.DateCreatedUtc?.ToLocalTime().ToString("g"));
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(153);
        columns.AddComponentParameter(154, "Field", nameof(PaymentViewModel.DateLastModifiedUtc));
        columns.AddComponentParameter(155, "Title", "Updated");
        columns.AddComponentParameter(156, "Width", "200px");
        columns.AddComponentParameter(157, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                cell.OpenElement(158, "span");
                cell.AddContent(159, payment.DateLastModifiedUtc?.ToLocalTime().ToString("g"));
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(161);
        columns.AddComponentParameter(162, "Field", nameof(PaymentViewModel.Amount));
        columns.AddComponentParameter(163, "Title", "Amount");
        columns.AddComponentParameter(164, "Width", "120px");
        columns.AddComponentParameter(165, "TextAlign", ColumnTextAlign.Right);
        columns.AddComponentParameter(166, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                cell.OpenElement(167, "span");
                // Formatted as currency in the current culture, so the symbol and separators
                // follow the browser's culture.
                cell.AddContent(168, payment.Amount.ToString("C"));
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(170);
        columns.AddComponentParameter(171, "Field", nameof(PaymentViewModel.PaymentFee));
        columns.AddComponentParameter(172, "Title", "Fee");
        columns.AddComponentParameter(173, "Width", "120px");
        columns.AddComponentParameter(174, "TextAlign", ColumnTextAlign.Right);
        columns.AddComponentParameter(175, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                cell.OpenElement(176, "span");
                cell.AddContent(177, payment.PaymentFee.ToString("C"));
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        // Total has no Field, so the grid has nothing to sort or filter on here. The value is
        // computed per cell: an Amount of 50.00 with a fee of 1.75 shows 51.75 in bold.
        columns.OpenComponent<GridColumn>(179);
        columns.AddComponentParameter(180, "Title", "Total");
        columns.AddComponentParameter(181, "Width", "120px");
        columns.AddComponentParameter(182, "TextAlign", ColumnTextAlign.Right);
        columns.AddComponentParameter(183, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                var total = payment.Amount + payment.PaymentFee;
                cell.OpenElement(184, "span");
                cell.AddAttribute(185, "class", "fw-bold");
                cell.AddContent(186, total.ToString("C"));
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(188);
        columns.AddComponentParameter(189, "Field", nameof(PaymentViewModel.PaymentType));
        columns.AddComponentParameter(190, "Title", "Type");
        columns.AddComponentParameter(191, "Width", "200px");
        columns.AddComponentParameter(192, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                cell.OpenElement(193, "span");
                // The enum value is shown through GetDisplayAttribute instead of its raw member
                // name.
                cell.AddContent(194, payment.PaymentType.GetDisplayAttribute());
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(196);
        columns.AddComponentParameter(197, "Field", nameof(PaymentViewModel.PaymentStatus));
        columns.AddComponentParameter(198, "Title", "Status");
        columns.AddComponentParameter(199, "Width", "140px");
        columns.AddComponentParameter(200, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                // A status without an entry here is shown in the secondary color. The dictionary
                // is rebuilt for each cell.
                var statusColors = new Dictionary<PaymentStatus, ThemeColor>
                {
                    { PaymentStatus.Completed, ThemeColor.Success },
                    { PaymentStatus.Failed, ThemeColor.Danger },
                    { PaymentStatus.Pending, ThemeColor.Warning },
                    { PaymentStatus.Refunded, ThemeColor.Info },
                    { PaymentStatus.Disputed, ThemeColor.Info },
                    { PaymentStatus.PartiallyRefunded, ThemeColor.Info },
                    { PaymentStatus.Declined, ThemeColor.Danger },
                    { PaymentStatus.Error, ThemeColor.Danger },
                    { PaymentStatus.RefundPending, ThemeColor.Info },
                    { PaymentStatus.Approved, ThemeColor.Success },
                    { PaymentStatus.Canceled, ThemeColor.Secondary }
                };

                cell.OpenComponent<HxBadge>(201);
                cell.AddComponentParameter(202, "CssClass", "w-100");
                cell.AddComponentParameter(203, "Type", BadgeType.RoundedPill);
                // Looks up the badge color by status, falling back to secondary. For example, a
                // Failed payment gets a Danger badge and a Completed one gets Success.
                cell.AddComponentParameter(204, "Color", statusColors.GetValueOrDefault(payment.PaymentStatus, ThemeColor.Secondary));
                cell.AddComponentParameter(205, "ChildContent", (RenderFragment)(badge =>
                {
                    badge.AddContent(206, payment.PaymentStatus.GetDisplayAttribute());
                }));
                cell.CloseComponent();
            }
        }));
        columns.CloseComponent();

        // Icon-only column with an empty title, and column filtering is turned off. Source types
        // without a case below render an empty cell, as do credit cards whose brand matches none
        // of the four strings.
        columns.OpenComponent<GridColumn>(208);
        columns.AddComponentParameter(209, "Field", nameof(PaymentViewModel.PaymentSourceType));
        columns.AddComponentParameter(210, "Title", "");
        columns.AddComponentParameter(211, "Width", "50px");
        columns.AddComponentParameter(212, "Filterable", false);
        columns.AddComponentParameter(213, "TextAlign", ColumnTextAlign.Center);
        columns.AddComponentParameter(214, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not PaymentViewModel payment)
                return;

            switch (payment.PaymentSourceType)
            {
                case PaymentSourceType.Ach:
                    cell.OpenComponent<HxTooltip>(215);
                    cell.AddComponentParameter(216, "Text", "ACH PAYMENT");
                    cell.AddComponentParameter(217, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<HxIcon>(218);
                        tooltip.AddComponentParameter(219, "Icon", BootstrapIcon.Bank);
                        tooltip.CloseComponent();
                    }));
                    cell.CloseComponent();
                    break;

                case PaymentSourceType.ManualBankTransfer:
                    cell.OpenComponent<HxTooltip>(220);
                    cell.AddComponentParameter(221, "Text", "MANUAL BANK TRANSFER");
                    cell.AddComponentParameter(222, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<HxIcon>(223);
                        tooltip.AddComponentParameter(224, "Icon", BootstrapIcon.HouseGear);
                        tooltip.CloseComponent();
                    }));
                    cell.CloseComponent();
                    break;

                case PaymentSourceType.CreditCard:
                    // The brand comparison is exact and case-sensitive, so a brand of "visa" in
                    // lower case would show no logo.
                    if (payment.SquareCardBrand == "VISA")
                    {
                        cell.OpenComponent<HxTooltip>(225);
                        cell.AddComponentParameter(226, "Text", "VISA");
                        cell.AddComponentParameter(227, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.AddMarkupContent(228, "<img src=\"/images/payments/visa.svg\" alt=\"Credit Card\" width=\"32px\">");
                        }));
                        cell.CloseComponent();
                    }
                    else if (payment.SquareCardBrand == "MASTERCARD")
                    {
                        cell.OpenComponent<HxTooltip>(229);
                        cell.AddComponentParameter(230, "Text", "MASTERCARD");
                        cell.AddComponentParameter(231, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.AddMarkupContent(232, "<img src=\"/images/payments/mastercard.svg\" alt=\"Credit Card\" width=\"32px\">");
                        }));
                        cell.CloseComponent();
                    }
                    else if (payment.SquareCardBrand == "AMERICAN_EXPRESS")
                    {
                        cell.OpenComponent<HxTooltip>(233);
                        cell.AddComponentParameter(234, "Text", "AMERICAN EXPRESS");
                        cell.AddComponentParameter(235, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.AddMarkupContent(236, "<img src=\"/images/payments/amex.svg\" alt=\"Credit Card\" width=\"32px\">");
                        }));
                        cell.CloseComponent();
                    }
                    else if (payment.SquareCardBrand == "DISCOVER")
                    {
                        cell.OpenComponent<HxTooltip>(237);
                        cell.AddComponentParameter(238, "Text", "DISCOVER");
                        cell.AddComponentParameter(239, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.AddMarkupContent(240, "<img src=\"/images/payments/discover.svg\" alt=\"Credit Card\" width=\"32px\">");
                        }));
                        cell.CloseComponent();
                    }
                    break;

                case PaymentSourceType.Check:
                    cell.OpenComponent<HxTooltip>(241);
                    cell.AddComponentParameter(242, "Text", "PHYSICAL CHECK");
                    cell.AddComponentParameter(243, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.AddMarkupContent(244, "<img src=\"/images/payments/check-payment.svg\" alt=\"Physical check\" width=\"32px\">");
                    }));
                    cell.CloseComponent();
                    break;

                case PaymentSourceType.Paypal:
                    cell.OpenComponent<HxTooltip>(245);
                    cell.AddComponentParameter(246, "Text", "PAYPAL");
                    cell.AddComponentParameter(247, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.AddMarkupContent(248, "<img src=\"/images/payments/paypal-grid.svg\" alt=\"Paypal\" width=\"32px\">");
                    }));
                    cell.CloseComponent();
                    break;
            }
        }));
        columns.CloseComponent();

        // Shows the card's last four digits when present. The bank account's last four appear only
        // when the card value is null, and when both are null the cell is empty.
        columns.OpenComponent<GridColumn>(250);
        columns.AddComponentParameter(251, "Title", "Acct");
        columns.AddComponentParameter(252, "Width", "60px");
        columns.AddComponentParameter(253, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel payment)
            {
                if (payment.SquareCCLastFour != null)
                {
                    cell.OpenElement(254, "span");
                    cell.AddContent(255, payment.SquareCCLastFour ?? "");
                    cell.CloseElement();
                }
                else if (payment.SquareBankAccountLastFour != null)
                {
                    cell.OpenElement(256, "span");
                    cell.AddContent(257, payment.SquareBankAccountLastFour ?? "");
                    cell.CloseElement();
                }
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(259);
        columns.AddComponentParameter(260, "Width", "100px");
        columns.AddComponentParameter(261, "Title", "Actions");
        // Builds the row's action icons inside one div. Each icon's onclick captures that row's
        // model, so clicks act on the row where the icon was rendered.
        columns.AddComponentParameter(262, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is PaymentViewModel model)
            {
                cell.OpenElement(263, "div");
                cell.AddAttribute(264, "class", "hover-target");

                // The receipt icon appears only when a receipt URL exists. Clicking it opens the
                // URL in a new tab through OpenReceiptInNewTab.
                if (model.ReceiptUrl != null)
                {
                    cell.OpenComponent<HxTooltip>(265);
                    cell.AddComponentParameter(266, "Text", "View the receipt for this payment");
                    cell.AddComponentParameter(267, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<HxIcon>(268);
                        tooltip.AddComponentParameter(269, "Icon", BootstrapIcon.Receipt);
                        tooltip.AddComponentParameter(270, "style", "cursor: pointer");
                        tooltip.AddComponentParameter(271, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenReceiptInNewTab(model.ReceiptUrl)));
                        tooltip.CloseComponent();
                    }));
                    cell.CloseComponent();
                }

                // Refund is offered only for Completed payments. PartiallyRefunded, Approved and
                // every other status get no refund icon.
                if (model.PaymentStatus == PaymentStatus.Completed)
                {
                    cell.OpenComponent<HxTooltip>(272);
                    cell.AddComponentParameter(273, "Text", "Refund this payment");
                    cell.AddComponentParameter(274, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<HxIcon>(275);
                        tooltip.AddComponentParameter(276, "Icon", BootstrapIcon.ArrowCounterclockwise);
                        tooltip.AddComponentParameter(277, "style", "cursor: pointer; margin-left: 6px;");
                        tooltip.AddComponentParameter(278, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RefundPayment(model)));
                        tooltip.CloseComponent();
                    }));
                    cell.CloseComponent();
                }

                // The update icon is shown for every row, whatever its status or source.
                cell.OpenComponent<HxTooltip>(279);
                cell.AddComponentParameter(280, "Text", "Update this payment");
                cell.AddComponentParameter(281, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(282);
                    tooltip.AddComponentParameter(283, "Icon", BootstrapIcon.PencilFill);
                    tooltip.AddComponentParameter(284, "style", "cursor: pointer; margin-left: 6px;");
                    tooltip.AddComponentParameter(285, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdatePayment(model)));
                    tooltip.CloseComponent();
                }));
                cell.CloseComponent();

                cell.CloseElement();
            }
        }));
        columns.CloseComponent();
    }

    /// <summary>
    /// Returns the fragment for a row's detail area. It always shows user and email, then an id
    /// line chosen by source type, then dog and event lines chosen by payment type, and finally a
    /// refund table when the payment has refunds. A null row renders nothing.
    /// </summary>
    private RenderFragment BuildPaymentDetail(PaymentViewModel payment) => detail =>
    {
        if (payment == null)
            return;

        detail.OpenElement(287, "p");
        detail.AddMarkupContent(288, "<strong>User:</strong>");
        detail.OpenElement(289, "span");
        detail.AddAttribute(290, "style", "margin-left: 8px;");
        detail.AddContent(291, payment.UserDisplayName);
        detail.CloseElement();
        detail.CloseElement();

        detail.OpenElement(293, "p");
        detail.AddMarkupContent(294, "<strong>Email:</strong>");
        detail.OpenElement(295, "span");
        detail.AddAttribute(296, "style", "margin-left: 8px;");
        detail.AddContent(297, payment.UserEmail);
        detail.CloseElement();
        detail.CloseElement();

        // Credit card and ACH payments show the Square order id, PayPal shows its payment id, and
        // every other source shows neither line.
        if (payment.PaymentSourceType is PaymentSourceType.CreditCard or PaymentSourceType.Ach)
        {
            detail.OpenElement(298, "p");
            detail.AddMarkupContent(299, "<strong>Square Order Id:</strong>");
            detail.OpenElement(300, "span");
            detail.AddAttribute(301, "style", "margin-left: 8px;");
            detail.AddContent(302, payment.SquareOrderId);
            detail.CloseElement();
            detail.CloseElement();
        }
        else if (payment.PaymentSourceType == PaymentSourceType.Paypal)
        {
            detail.OpenElement(303, "p");
            detail.AddMarkupContent(304, "<strong>Paypal Payment Id:</strong>");
            detail.OpenElement(305, "span");
            detail.AddAttribute(306, "style", "margin-left: 8px;");
            detail.AddContent(307, payment.PaypalPaymentId);
            detail.CloseElement();
            detail.CloseElement();
        }

        // Dog registration shows only the dog, event entry shows both the dog and the event, and
        // event fee shows only the event. Any other payment type adds no line here.
        if (payment.PaymentType == PaymentType.DogRegistration)
        {
            detail.OpenElement(308, "p");
            detail.AddMarkupContent(309, "<strong>Dog:</strong>");
            detail.OpenElement(310, "span");
            detail.AddAttribute(311, "style", "margin-left: 8px;");
            detail.AddContent(312, payment.DogName);
            detail.CloseElement();
            detail.CloseElement();
        }
        else if (payment.PaymentType == PaymentType.EventEntry)
        {
            detail.OpenElement(313, "p");
            detail.AddMarkupContent(314, "<strong>Dog:</strong>");
            detail.OpenElement(315, "span");
            detail.AddAttribute(316, "style", "margin-left: 8px;");
            detail.AddContent(317, payment.DogName);
            detail.CloseElement();
            detail.CloseElement();

            detail.OpenElement(319, "p");
            detail.AddMarkupContent(320, "<strong>Event:</strong>");
            detail.OpenElement(321, "span");
            detail.AddAttribute(322, "style", "margin-left: 8px;");
            detail.AddContent(323, payment.EventName);
            detail.CloseElement();
            detail.CloseElement();
        }
        else if (payment.PaymentType == PaymentType.EventFee)
        {
            detail.OpenElement(324, "p");
            detail.AddMarkupContent(325, "<strong>Event:</strong>");
            detail.OpenElement(326, "span");
            detail.AddAttribute(327, "style", "margin-left: 8px;");
            detail.AddContent(328, payment.EventName);
            detail.CloseElement();
            detail.CloseElement();
        }

        // The table is written only when Refunds is non-null and has at least one entry, so a
        // payment without refunds gets no empty table header.
        if (payment.Refunds != null && payment.Refunds.Count > 0)
        {
            detail.OpenElement(329, "table");
            detail.AddAttribute(330, "class", "table table-sm table-striped");
            detail.AddMarkupContent(331, "<thead><tr><th style=\"width: 180px;\">Refund Date</th><th style=\"width: 100px;\">Amount</th><th>Reason</th><th style=\"width: 120px;\">Ref#</th><th style=\"width: 100px; text-align: center;\"></th></tr></thead>");
            detail.OpenElement(332, "tbody");

            foreach (var refund in payment.Refunds)
            {
                // Every pass of the loop reuses the same sequence numbers. This works because each
                // iteration produces the same element structure, and rows are matched by position.
                detail.OpenElement(333, "tr");

                detail.OpenElement(334, "td");
                // Refund dates are converted from UTC to local time and formatted the same way as
                // the grid's date columns.
                detail.AddContent(335, refund.DateCreatedUtc.ToLocalTime().ToString("g"));
                detail.CloseElement();

                detail.OpenElement(337, "td");
                // Amount is nullable here, and a null amount leaves the cell empty.
                detail.AddContent(338, refund.Amount?.ToString("C"));
                detail.CloseElement();

                detail.OpenElement(340, "td");
                detail.AddContent(341, refund.Reason);
                detail.CloseElement();

                detail.OpenElement(343, "td");
                detail.AddAttribute(344, "style", "width: 120px;");
                // A PayPal refund id takes precedence over a Square id. The cell shows the first
                // 10 characters followed by "..." and keeps the full id in the tooltip, so a
                // 24-character id appears as its first 10 characters plus three dots.
                if (refund.PaypalRefundId != null)
                {
                    detail.OpenComponent<HxTooltip>(345);
                    detail.AddComponentParameter(346, "Text", refund.PaypalRefundId);
                    detail.AddComponentParameter(347, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenElement(348, "span");
                        tooltip.AddAttribute(349, "class", "small text-muted");
                        tooltip.AddContent(350, refund.PaypalRefundId?.Substring(0, 10) + "...");
                        tooltip.CloseElement();
                    }));
                    detail.CloseComponent();
                }
                else if (refund.SquareRefundId != null)
                {
                    detail.OpenComponent<HxTooltip>(351);
                    detail.AddComponentParameter(352, "Text", refund.SquareRefundId);
                    detail.AddComponentParameter(353, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenElement(354, "span");
                        tooltip.AddAttribute(355, "class", "small text-muted");
                        tooltip.AddContent(356, refund.SquareRefundId?.Substring(0, 10) + "...");
                        tooltip.CloseElement();
                    }));
                    detail.CloseComponent();
                }
                detail.CloseElement();

                detail.OpenElement(358, "td");
                detail.AddAttribute(359, "style", "text-align: center;");
                // IsPartialRefund picks the badge: an Info "PARTIAL" pill when set, and a Success
                // "FULL" pill otherwise.
                if (refund.IsPartialRefund)
                {
                    detail.OpenComponent<HxBadge>(360);
                    detail.AddComponentParameter(361, "CssClass", "w-100");
                    detail.AddComponentParameter(362, "Type", BadgeType.RoundedPill);
                    detail.AddComponentParameter(363, "Color", ThemeColor.Info);
                    detail.AddComponentParameter(364, "ChildContent", (RenderFragment)(badge =>
                    {
                        badge.AddContent(365, "PARTIAL");
                    }));
                    detail.CloseComponent();
                }
                else
                {
                    detail.OpenComponent<HxBadge>(366);
                    detail.AddComponentParameter(367, "CssClass", "w-100");
                    detail.AddComponentParameter(368, "Type", BadgeType.RoundedPill);
                    detail.AddComponentParameter(369, "Color", ThemeColor.Success);
                    detail.AddComponentParameter(370, "ChildContent", (RenderFragment)(badge =>
                    {
                        badge.AddContent(371, "FULL");
                    }));
                    detail.CloseComponent();
                }
                detail.CloseElement();

                detail.CloseElement();
            }

            detail.CloseElement();
            detail.CloseElement();
        }
    };

    /// <summary>
    /// Supplies the render mode named in the page's attribute: interactive WebAssembly with
    /// prerender set to false. The component is not rendered on the server first and only runs once
    /// the WebAssembly runtime has loaded in the browser.
    /// </summary>
    private sealed class InteractiveWebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
    #endregion
}
