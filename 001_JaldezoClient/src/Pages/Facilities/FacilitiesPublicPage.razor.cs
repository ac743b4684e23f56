/*
 * Public facility finder page that shows a map of markers above a data grid, both driven by one
 * shared filter model. Each filter property writes into the model and calls OnFilter, which
 * rebinds the grid; the grid's read handler fetches matching facilities, keeps the rows, and
 * redraws the markers. Markers are drawn only once both the map's init callback and a grid read
 * have run, and only once per filter change. After the map initializes, the browser's position is
 * reverse-geocoded into the address filter, which starts one more filtered read.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web.Bootstrap;
using Blazor.Geolocation.WebAssembly;
using GoogleMapsComponents;
using GoogleMapsComponents.Maps;
using GoogleMapsComponents.Maps.Coordinates;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Address;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Facilities;

/// <summary>
/// Render mode comes from the nested attribute below, so the page runs only in WebAssembly, is
/// never prerendered, and its lifecycle and JS interop calls run only in the browser.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/public/facilities")]
[InteractiveWebAssemblyWithoutPrerender]
public class FacilitiesPublicPage : ComponentBase, IAsyncDisposable
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    
    [Inject] 
    private FacilityService FacilityService { get; set; }
    
    [Inject]
    private AddressService AddressService { get; set; }
    
    [Inject]
    private IGeolocationService GeolocationService { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Markers now on the map; LoadMapMarkers detaches and clears them before drawing the next set,
    /// so stale pins do not pile up.
    /// </summary>
    private List<Marker> _markers = new List<Marker>();
    private TelerikGrid<FacilityPublicGridModel> _grid;
    private GoogleMap _map1;

    /// <summary>
    /// Shared filter sent to the server on each grid read; ClearFilter replaces the whole object,
    /// so state must live here and not in copies.
    /// </summary>
    private EventGridFilterModel Filter { get; set; } = new EventGridFilterModel() { Distance = "500" };
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();

    private MapOptions mapOptions;
    bool _initialLoad = true;
    private List<string> _events = new List<string>();
    private List<string> _distances = new List<string>() { "500", "100", "50" };
    private LatLngBounds _bounds;
    /// <summary>
    /// Rows from the latest grid read; marker drawing and both lookups from a position to a row
    /// search this list.
    /// </summary>
    private List<FacilityPublicGridModel> CurrentGridData { get; set; } = new List<FacilityPublicGridModel>();

    protected override void OnInitialized()
    {
        // Starting view for the map; LoadMapMarkers returns to these same center and zoom values
        // when no marker could be drawn.
        mapOptions = new MapOptions()
        {
            Zoom = 4,
            Center = new LatLngLiteral() { Lat = 40.119168, Lng = -101.025419 },
            MapTypeId = MapTypeId.Roadmap,
        };
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }
    
    protected override async Task OnParametersSetAsync()
    {
    }

    /// <summary>
    /// Runs from the map's OnAfterInit callback, so _map1 is set and its JS runtime can be used
    /// from here.
    /// </summary>
    private async Task AfterMapRender()
    {
        _bounds = await LatLngBounds.CreateAsync(_map1.JsRuntime);
        
        GeolocationService.GetCurrentPosition(
            result =>
            {
                // Started without awaiting, so the callback returns at once; setting Address goes
                // through its setter, which calls OnFilter and starts another grid read using the
                // found address.
                _ = Task.Run(async () =>
                {
                    var addresses = await AddressService.AddressesFromLatLong(new LatLngLiteral() { Lat = result.Coords.Latitude, Lng = result.Coords.Longitude });

                    // When the lookup returns null or nothing, the address filter is left
                    // unchanged and no extra read happens.
                    if (addresses is not null && addresses.Any())
                    {
                        #pragma warning disable CA1416
                        Address = addresses.First();
                        #pragma warning restore CA1416

                        StateHasChanged();
                    }
                });
            }
        );
        
        // Marks the map ready before trying markers; if no grid read has finished yet,
        // LoadMapMarkers returns and ReadItems draws them later.
        _isMapReady = true;
        await LoadMapMarkers();
    }
    
    private bool _isGridReady = false;
    /// <summary>
    /// Guard that lets markers be drawn once per filter change; it is set when drawing starts and
    /// cleared only by OnFilter, so later reads with the same filter leave the map alone.
    /// </summary>
    private bool _isMarkersLoading = false;
    private bool _isDisposed = false;
    
    /// <summary>
    /// Grid OnRead handler: merges the grid's request into Filter, fetches one result from
    /// FacilityService, gives it to the grid, keeps the rows and then draws markers.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // The Telerik Grid requests data via the ReadItems method
        // the request includes all user interactions - paging, sorting, filtering, grouping

        // if you need to refresh the grid, call its Rebind() method - it will trigger ReadItems

        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
        {
            // When the debounce helper returns true this read is dropped, leaving the grid rows,
            // CurrentGridData and the markers as they were.
            return;
        }

        // Puts the grid's own request (paging and sorting) into the filter so the server applies
        // it together with the search fields.
        Filter.DataSourceRequest = args.Request;

        var data = await FacilityService.GetPublicGrid(Filter);

        // args.Data is read right after this call, so this is where the grid's rows are filled
        // from the server result.
        data.ToTelerikDataClientResult(args);
        
        CurrentGridData = args.Data.Cast<FacilityPublicGridModel>().ToList();
        
        
        // Grid counts as ready from the first read on; if the map is not initialized yet,
        // LoadMapMarkers returns and AfterMapRender draws them later.
        _isGridReady = true;
        await LoadMapMarkers();
        
        // Cleared after the first completed read, which hides the loader that BuildCardBody shows
        // while this is true.
        _initialLoad = false;
    }

    private int CurrentPage { get; set; } = 1;
    
    private async Task ViewFacility(string id)
    {
        NavigationManager.NavigateTo($"/public/facility/{id}");
    }
    
    /// <summary>
    /// Each filter property below reads from and writes into Filter, and every setter calls
    /// OnFilter, so any change resets the page and reloads grid and markers.
    /// </summary>
    private string SearchText { 
        get
        {
            return Filter.SearchText ?? "";
        }
        set
        {
            Filter.SearchText = value;

            OnFilter();
        } 
    }

     private AddressLocationModel? Address {
        get
        {
            return Filter.Address;
        }
        set
        {
            Filter.Address = value;

            OnFilter();
        } 
    }
    
     private string Distance {
         get
         {
             // A null Distance shows as 500 here, but Filter keeps the null that was set.
             return Filter.Distance ?? "500";
         }
         set
         {
             Filter.Distance = value;
     
             OnFilter();
         } 
     }

     private DateOnly? StartDate
     {
         // Shows today's UTC date when unset, but this getter does not write it back, so
         // Filter.StartDate stays null until a setter or ClearFilter sets it.
         get => Filter.StartDate ?? DateOnly.FromDateTime(DateTime.UtcNow);
         set
         {
             Filter.StartDate = value;

             OnFilter();
         }
     }

    private DateOnly? EndDate
    {
        get => Filter.EndDate;
        set
        {
            Filter.EndDate = value;
            OnFilter();
        }
    }

    /// <summary>
    /// Page goes back to 1 and the marker guard is cleared before Rebind, so the read that Rebind
    /// starts redraws the markers; before the grid reference is captured, Rebind is skipped.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        _isMarkersLoading = false;
        _grid?.Rebind();
    }

    public void ClearFilter()
    {
        // Replaces the whole filter, so search text and address are dropped too, while the start
        // date is set explicitly to today's UTC date and the distance to 500.
        Filter = new EventGridFilterModel() { StartDate = DateOnly.FromDateTime(DateTime.UtcNow), Distance = "500" };

        OnFilter();
    }
    
    /// <summary>
    /// Rebuilds all markers from CurrentGridData and fits the view to them; it needs both ready
    /// flags and returns at once while the guard is set.
    /// </summary>
    private async Task LoadMapMarkers()
    {
        if (!_isGridReady || !_isMapReady)
        {
            return;
        }
        
        if(_isMarkersLoading)
        {
            return;
        }

        _isMarkersLoading = true;
            
        foreach (var marker in this._markers)
        {
            await marker.SetMap(null);
        }
            
        _markers.Clear();

        // Only rows with both coordinates present and non-zero get a marker; a row at Lat 0, Lng
        // 10 is left out, the same test the Address column uses to decide if it is clickable.
        var data = CurrentGridData.Where(m => m.Latitude.HasValue && m.Longitude.HasValue)
            .Where(m => m.Latitude != 0 && m.Longitude != 0)
            .ToList();
            
        foreach (var model in data)
        {
            // Any exception for one facility skips just that facility; the rest are still drawn,
            // so _markers may hold fewer entries than data.
            try
            {
                var marker = await Marker.CreateAsync(_map1.JsRuntime, new MarkerOptions()
                {
                    Position = new LatLngLiteral()
                    {
                        Lat = model.Latitude.Value,
                        Lng = model.Longitude.Value
                    },
                    Map = _map1.InteropObject,
                    Title = model.Name ?? ""
                });

                string mapLink = $@"<a class='me-3' target='_blank' href='https://www.google.com/maps/search/?api=1&query={model.Latitude},{model.Longitude}'>View on Google Maps</a>";
                
                // The id is escaped for the URL path and then HTML-encoded for the attribute, so
                // an id "a b" becomes "/public/facility/a%20b".
                string facilityLink = $@"<a style='float: right;' target='_blank' href='/public/facility/{System.Net.WebUtility.HtmlEncode(Uri.EscapeDataString(model.Id ?? ""))}'>View Facility</a>";
                
                // Empty when the facility has no primary photo, so no image block is put into the
                // info window.
                string? imageLink = model.PrimaryPhotoUrl != null ? $@"<div style='text-align: center;margin-bottom: 5px;'><img class=""object-fit-cover border rounded"" style='height:115px;' src='{System.Net.WebUtility.HtmlEncode(model.PrimaryPhotoUrl)}'></img></div>" : "";
                
                // Name and location are HTML-encoded before going into the info window markup,
                // which the map shows as HTML.
                var content = $@"<div style='font-weight:bold;'>{System.Net.WebUtility.HtmlEncode(model.Name)}</div><div>{System.Net.WebUtility.HtmlEncode(model.Location)}</div>{imageLink}{facilityLink}<div>{mapLink}</div>";
                
                var infoWindow = await GoogleMapsComponents.Maps.InfoWindow.CreateAsync(
                    _map1.JsRuntime,
                    new InfoWindowOptions()
                    {
                        Content = content,
                        Position = new LatLngLiteral()
                        {
                            Lat = model.Latitude.Value,
                            Lng = model.Longitude.Value
                        }
                    }
                );

                await marker.AddListener<MouseEvent>("click", async e =>
                {
                    // The grid row is found by exact coordinate equality with the clicked point;
                    // if several facilities share a position, the first one in the list is the one
                    // scrolled to.
                    var selectedItem =
                        CurrentGridData.FirstOrDefault(m => m.Latitude == e.LatLng.Lat && m.Longitude == e.LatLng.Lng);

                    if (selectedItem is not null)
                    {
                        // Row CSS classes are "data-" plus the id with hyphens removed (see
                        // OnRowRender), so id "ab-12" gives selector ".data-ab12" here.
                        await JsRuntime.InvokeVoidAsync("scrollToRow", $".data-{selectedItem.Id.Replace("-", "")}");
                    }

                    await _map1.InteropObject.PanTo(e.LatLng);
                    #pragma warning disable BL0005
                    // Opens the info window created for this marker, anchored to it, after panning
                    // the map to the click.
                    await infoWindow.Open(_map1.InteropObject, marker);
                    StateHasChanged();
                    #pragma warning restore BL0005
                });
                
                _markers.Add(marker);
            }
            catch (Exception)
            {
            }

        }

        // At least one marker means data is non-empty, so allPoints.First() below cannot fail even
        // when some marker creation failed.
        if (_markers.Any())
        {
            var allPoints = data.Select(m => new LatLngLiteral()
            {
                Lat = m.Latitude.Value,
                Lng = m.Longitude.Value
            }).ToList();

            // Bounds start as the first point and grow with each point in the loop; the first
            // point is added twice, which does not change the box.
            var tmpBounds = new LatLngBoundsLiteral(north: new LatLngLiteral()
            {
                Lat = allPoints.First().Lat,
                Lng = allPoints.First().Lng
            }, south: null);
            foreach (var point in allPoints)
            {
                LatLngBoundsLiteral.CreateOrExtend(ref tmpBounds, point);
            }
            
            await _map1.InteropObject.FitBounds(tmpBounds, OneOf.OneOf<int, Padding>.FromT0(1));

            // FitBounds on one facility, or on several at one spot, makes a zero-size box; this
            // cap keeps zoom at 15 or less in such cases.
            if (await _map1.InteropObject.GetZoom() > 15)
            {
                await _map1.InteropObject.SetZoom(15);
            }
        }
        else
        {
            // With no markers the view goes back to the starting center and zoom 4 used in
            // mapOptions.
            await _map1.InteropObject.SetCenter(new LatLngLiteral()
            {
                Lat = 40.119168,
                Lng = -101.025419
            });
            
            await _map1.InteropObject.SetZoom(4);
        }
    }

    /// <summary>
    /// Used by the Address column: centers the map on the facility at zoom 9 and scrolls the first
    /// grid row at those coordinates into view.
    /// </summary>
    private async Task ViewMapLocation(double modelLatitude, double modelLongitude)
    {
        // Pan and zoom map
        await _map1.InteropObject.SetCenter(new LatLngLiteral { Lat = modelLatitude, Lng = modelLongitude });
        await _map1.InteropObject.SetZoom(9);

        var selectedRecord = CurrentGridData.FirstOrDefault(m => m.Latitude == modelLatitude && m.Longitude == modelLongitude);

        if (selectedRecord is not null)
        {
            await JsRuntime.InvokeVoidAsync("scrollToRow", $".data-{selectedRecord.Id.Replace("-", "")}");
        }
    }

    private bool _isMapReady = false;

    /// <summary>
    /// Autosuggest data source: passes the typed text to SearchAddress and returns the found
    /// addresses unchanged as the suggestion list.
    /// </summary>
    private async Task<AutosuggestDataProviderResult<AddressLocationModel>> ProvideAddressSuggestions(AutosuggestDataProviderRequest request)
    {
        var addresses = await AddressService.SearchAddress(request.UserInput);

        return new AutosuggestDataProviderResult<AddressLocationModel>()
        {
            Data = addresses
        };
    }

    /// <summary>
    /// The autosuggest's value selector is identity, so the stored value already is the item and is
    /// returned as is; null stays null.
    /// </summary>
    private async Task<AddressLocationModel?> ResolveAddressAutosuggestItemFromValue(AddressLocationModel value)
    {
        if (value is null)
        {
            return null;
        }

        return value;
    }
    
    /// <summary>
    /// Only the map component is disposed, and only once its reference has been captured.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_map1 != null)
        {
            await _map1.DisposeAsync();
        }
    }

    /// <summary>
    /// Builds markup by hand; the sequence numbers are fixed literals so the Blazor diff can match
    /// frames from one render to the next, and they must not be computed or reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Style block for the grid-row-highlight class used on grid rows.
        builder.AddMarkupContent(0, "<style>\r\n    .grid-row-highlight {\r\n        background-color: gainsboro !important;\r\n    }\r\n</style>\r\n\r\n");
        builder.OpenComponent<TelerikLayout>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<EnvironmentPageTitle>(3);
            layout.AddAttribute(4, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(5, "Facilities - ");
                title.AddContent(6, "JALDEZO");
            }));
            layout.CloseComponent();

            layout.OpenElement(8, "div");
            layout.AddAttribute(9, "class", "row");
            layout.OpenElement(10, "div");
            layout.AddAttribute(11, "class", "col-md");
            layout.OpenComponent<HxCard>(12);
            layout.AddAttribute(13, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.AddMarkupContent(14, "<div class=\"d-flex w-100 justify-content-between\"><h5 class=\"mb-0\">Facilities</h5></div>");
            }));
            // Card body comes from BuildCardBody, which holds the filters, the map and the grid.
            layout.AddAttribute(15, "BodyTemplate", (RenderFragment)BuildCardBody);
            layout.CloseComponent();
            layout.CloseElement();
            layout.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void BuildCardBody(RenderTreeBuilder body)
    {
        body.OpenElement(16, "div");
        body.AddAttribute(17, "class", "row");

        body.OpenElement(18, "div");
        body.AddAttribute(19, "class", "col-xxl-4");
        body.OpenElement(20, "div");
        body.AddAttribute(21, "class", "row gy-2 gx-2 publiceventsmapfilter");
        BuildFilters(body);
        body.CloseElement();
        body.CloseElement();

        body.OpenElement(72, "div");
        body.AddAttribute(73, "class", "col-12");
        body.OpenElement(74, "div");
        body.AddAttribute(75, "style", "height: 400px;");
        // The map's OnAfterInit triggers AfterMapRender, and the reference capture sets _map1,
        // which all the map calls in this class use.
        body.OpenComponent<GoogleMap>(76);
        body.AddComponentParameter(77, "Id", "eventsGrid");
        body.AddComponentParameter(78, "Options", mapOptions);
        body.AddComponentParameter(79, "Height", "100%");
        body.AddComponentParameter(80, "OnAfterInit", EventCallback.Factory.Create(this, AfterMapRender));
        body.AddComponentReferenceCapture(81, reference => _map1 = (GoogleMap)reference);
        body.CloseComponent();
        body.CloseElement();
        body.CloseElement();

        body.CloseElement();

        body.OpenElement(83, "div");
        body.AddAttribute(84, "class", "mt-3");
        body.OpenElement(85, "div");
        body.AddAttribute(86, "class", "position-relative");
        body.OpenComponent<TelerikLoaderContainer>(87);
        // Loader stays visible until the first ReadItems completes and clears _initialLoad.
        body.AddComponentParameter(88, "Visible", _initialLoad);
        body.AddComponentParameter(89, "Text", "Please wait...");
        body.CloseComponent();
        BuildGrid(body);
        body.CloseElement();
        body.CloseElement();
    }

    private void BuildFilters(RenderTreeBuilder filters)
    {
        filters.OpenElement(22, "div");
        filters.AddAttribute(23, "class", "col-xl-3");
        // Distance choice from a fixed list; AutoSort off keeps the order 500, 100, 50.
        filters.OpenComponent<HxSelect<string, string>>(24);
        filters.AddComponentParameter(25, "Data", (IEnumerable<string>)_distances);
        filters.AddComponentParameter(26, "AutoSort", false);
        filters.AddComponentParameter(27, "TextSelector", (Func<string, string>)(p => p));
        filters.AddComponentParameter(28, "ValueSelector", (Func<string, string>)(p => p));
        filters.AddComponentParameter(29, "Nullable", (bool?)true);
        filters.AddComponentParameter(30, "NullText", "select distance..");
        filters.AddComponentParameter(31, "NullDataText", "Loading...");
        filters.AddComponentParameter(32, "Value", Distance);
        // Value, ValueChanged and ValueExpression form a two-way binding; changes go through the
        // Distance setter, which calls OnFilter.
        filters.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Distance = value));
        filters.AddComponentParameter(34, "ValueExpression", (Expression<Func<string>>)(() => Distance));
        filters.CloseComponent();
        filters.CloseElement();

        filters.OpenElement(36, "div");
        filters.AddAttribute(37, "class", "col-xl-12");
        // Address search whose value is the whole address model, shown by FormattedAddress;
        // choosing one sets Address and reloads through OnFilter.
        filters.OpenComponent<HxAutosuggest<AddressLocationModel, AddressLocationModel>>(38);
        filters.AddComponentParameter(39, "Placeholder", "Search Address");
        filters.AddComponentParameter(40, "DataProvider", new AutosuggestDataProviderDelegate<AddressLocationModel>(ProvideAddressSuggestions));
        filters.AddComponentParameter(41, "ValueSelector", (Func<AddressLocationModel, AddressLocationModel>)(address => address));
        filters.AddComponentParameter(42, "TextSelector", (Func<AddressLocationModel, string>)(address => address.FormattedAddress));
        // Suggestions are requested only after the typing pause set here, 500 milliseconds.
        filters.AddComponentParameter(43, "Delay", (int?)500);
        filters.AddComponentParameter(44, "AdditionalAttributes", (IReadOnlyDictionary<string, object>)new Dictionary<string, object>() { { "autocomplete", "new-password" } });
        filters.AddComponentParameter(45, "ItemFromValueResolver", new Func<AddressLocationModel, Task<AddressLocationModel?>>(ResolveAddressAutosuggestItemFromValue));
        filters.AddComponentParameter(46, "Value", Address);
        filters.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<AddressLocationModel>(this, value => Address = value));
        filters.AddComponentParameter(48, "ValueExpression", (Expression<Func<AddressLocationModel>>)(() => Address));
        filters.AddAttribute(49, "EmptyTemplate", (RenderFragment)(empty =>
        {
            empty.AddMarkupContent(50, "<span class=\"p-2\">No matching addresses</span>");
        }));
        filters.CloseComponent();
        filters.CloseElement();

        filters.OpenElement(52, "div");
        filters.AddAttribute(53, "class", "col-12");
        filters.OpenComponent<HxInputText>(54);
        // OnChange binding updates SearchText on the change event, not on each keystroke, so a
        // read starts only when the text is committed.
        filters.AddComponentParameter(55, "BindEvent", BindEvent.OnChange);
        filters.AddComponentParameter(56, "Placeholder", "Search by Facilty Name");
        filters.AddComponentParameter(57, "Value", SearchText);
        filters.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        filters.AddComponentParameter(59, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        filters.CloseComponent();
        filters.CloseElement();

        filters.OpenElement(61, "div");
        filters.AddAttribute(62, "class", "col-lg-4 col-md-12");
        filters.OpenElement(63, "div");
        filters.AddAttribute(64, "class", "d-inline-flex align-items-center");
        filters.AddAttribute(65, "style", "margin-bottom: 5px;");
        filters.OpenComponent<HxButton>(66);
        filters.AddComponentParameter(67, "Text", "Clear");
        filters.AddComponentParameter(68, "Color", (ThemeColor?)ThemeColor.Secondary);
        filters.AddComponentParameter(69, "Outline", (bool?)false);
        // Clear calls ClearFilter, which resets the whole filter and rebinds.
        filters.AddComponentParameter(70, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        filters.CloseComponent();
        filters.CloseElement();
        filters.CloseElement();
    }

    /// <summary>
    /// Grid with sorting, paging UI, grouping, selection and filtering turned off; rows come only
    /// from ReadItems, which OnRead points to.
    /// </summary>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<FacilityPublicGridModel>>(91);
        builder.AddComponentParameter(92, "Class", "publiceventsgridheight");
        builder.AddComponentParameter(93, "Sortable", false);
        builder.AddComponentParameter(94, "Pageable", false);
        builder.AddComponentParameter(95, "Groupable", false);
        builder.AddComponentParameter(96, "PageSize", 25);
        builder.AddComponentParameter(97, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(98, "OnRowRender", (Action<GridRowRenderEventArgs>)(row =>
        {
            // Sets a per-row CSS class from the id with hyphens removed, which the scrollToRow
            // calls use as their selector.
            row.Class = "row-hover data-" + ((FacilityPublicGridModel)row.Item).Id.Replace("-", "");
        }));
        builder.AddComponentParameter(99, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(100, "FilterMode", GridFilterMode.None);
        builder.AddComponentParameter(101, "Page", CurrentPage);
        // PageChanged keeps CurrentPage in step so OnFilter can set it back to 1.
        builder.AddComponentParameter(102, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(103, "GridColumns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<GridColumn>(104);
            columns.AddComponentParameter(105, "Field", "Name");
            columns.AddComponentParameter(106, "Title", "Facility Name");
            columns.AddComponentParameter(107, "Width", "170px");
            columns.AddAttribute(108, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is FacilityPublicGridModel model)
                {
                    cell.OpenElement(109, "div");
                    cell.AddAttribute(110, "class", "custom-ellipsis hover-link");
                    cell.AddAttribute(111, "style", "cursor: pointer;");
                    // Clicking the name opens the public detail page for that facility id.
                    cell.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewFacility(model.Id)));
                    cell.AddContent(113, model.Name);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(115);
            columns.AddComponentParameter(116, "Field", "Location");
            columns.AddComponentParameter(117, "Title", "Address");
            columns.AddComponentParameter(118, "Width", "170px");
            columns.AddAttribute(119, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is FacilityPublicGridModel model)
                {
                    // The location is clickable only when both coordinates exist and neither is 0,
                    // matching the rows LoadMapMarkers draws; other rows show plain text.
                    if (model.Latitude.HasValue && model.Latitude.Value != 0 && model.Longitude.HasValue && model.Longitude.Value != 0)
                    {
                        cell.OpenElement(120, "div");
                        cell.AddAttribute(121, "class", "custom-ellipsis link");
                        cell.AddAttribute(122, "style", "cursor: pointer;");
                        cell.AddAttribute(123, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewMapLocation(model.Latitude.GetValueOrDefault(), model.Longitude.GetValueOrDefault())));
                        cell.AddContent(124, model.Location);
                        cell.CloseElement();
                    }
                    else
                    {
                        cell.AddContent(125, model.Location);
                    }
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(127);
            columns.AddComponentParameter(128, "Field", "LocationType");
            columns.AddComponentParameter(129, "Title", "Location");
            columns.AddComponentParameter(130, "Width", "170px");
            columns.AddAttribute(131, "Template", (RenderFragment<object>)(context => cell =>
            {
                if (context is FacilityPublicGridModel model)
                {
                    cell.OpenElement(132, "div");
                    cell.AddAttribute(133, "class", "custom-ellipsis");
                    cell.AddContent(134, (object)model.LocationType);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();

            // No template here, so the grid shows the NumberOfEvents field as it is.
            columns.OpenComponent<GridColumn>(136);
            columns.AddComponentParameter(137, "Field", "NumberOfEvents");
            columns.AddComponentParameter(138, "Title", "Events");
            columns.AddComponentParameter(139, "Width", "170px");
            columns.CloseComponent();
        }));
        // Captured so OnFilter can call Rebind; until this runs, _grid is null and rebinding is
        // skipped.
        builder.AddComponentReferenceCapture(140, reference => _grid = (TelerikGrid<FacilityPublicGridModel>)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Render mode attribute applied to the page; passing false to InteractiveWebAssemblyRenderMode
    /// turns prerendering off.
    /// </summary>
    private sealed class InteractiveWebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
