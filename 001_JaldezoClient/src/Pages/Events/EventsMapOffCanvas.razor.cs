/*
 * Shows a bottom offcanvas with a Google map above a Telerik grid for a list of event rows that a
 * caller hands over through ShowAsync. Two readiness flags coordinate the work. The map's
 * OnAfterInit callback sets one flag, and ShowAsync sets the other. Whichever arrives second
 * actually plots the markers and requests driving routes, because LoadMapMarkers and AddDirections
 * return early until both are set. Marker clicks and Location cell clicks scroll the grid through
 * a page-level scrollToRow JS function, using the per-row CSS class added in OnRowRender. The
 * markup is built by hand in BuildRenderTree, BuildBody, BuildGridColumns and BuildFooter.
 */
using System.Net;
using Blazor.Geolocation.WebAssembly;
using GoogleMapsComponents;
using GoogleMapsComponents.Maps;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Shared.Models.Events;
using OneOf;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events;

/// <summary>
/// The nested attribute at the end of the class makes this component interactive on WebAssembly
/// with prerendering turned off.
/// </summary>
[Layout(typeof(MainLayout))]
[EventsMapOffCanvas.WebAssemblyNoPrerenderRenderMode]
public class EventsMapOffCanvas : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Assigned by the component reference capture in BuildRenderTree, so it is null until the
    /// first render; HandleCloseClick checks for that, while ShowAsync assumes it is already set.
    /// </summary>
    private HxOffcanvas? _eventsMapModal;

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private EventService EventService { get; set; } = default!;
    [Inject] private AddressService AddressService { get; set; } = default!;
    [Inject] private IGeolocationService GeolocationService { get; set; } = default!;
    [Inject] private IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// Invoked by HandleCloseClick after the offcanvas has been hidden.
    /// </summary>
    [Parameter] public EventCallback ModalClosed { get; set; }
    protected override void OnInitialized()
    {
        // Set before the first render so that BuildBody passes these options to the GoogleMap
        // component; LoadMapMarkers resets to the same center and zoom when no marker can be
        // placed.
        mapOptions = new MapOptions
        {
            Zoom = 4, // Initial zoom level
            Center = new LatLngLiteral
            {
                Lat = 40.119168, Lng = -101.025419 // Default center location
            },
            MapTypeId = MapTypeId.Roadmap
        };
    }

    protected override async Task OnParametersSetAsync()
    {
        
    }

    private TelerikGrid<EventGridModel>? _grid;
    /// <summary>
    /// Assigned by the reference capture in BuildBody; every use with ! relies on the map having
    /// rendered and finished its OnAfterInit.
    /// </summary>
    private GoogleMap? _map1;
    private MapOptions? mapOptions;
    private LatLngBounds? _bounds;
    
    /// <summary>
    /// Runs from the map's OnAfterInit once the JS map exists. If ShowAsync already supplied rows,
    /// this loads the markers and routes that ShowAsync had to skip; otherwise both calls return at
    /// their readiness checks.
    /// </summary>
    private async Task AfterMapRender()
    {
        _bounds = await LatLngBounds.CreateAsync(_map1!.JsRuntime);

        _isMapReady = true;
        
        await LoadMapMarkers();
        
        await AddDirections();
    }
    
    /// <summary>
    /// For each row after the first, requests a driving route from the first row's address and
    /// replaces that row's Distance with the route length in miles. Each route is also drawn on the
    /// map.
    /// </summary>
    private async Task AddDirections()
    {
        if (!_isGridReady || !_isMapReady)
        {
            return;
        }
        
        // The first row is the origin; an empty list or a first row without an address means there
        // is nothing to route from.
        if (_currentGridData.FirstOrDefault()?.LocationWithAddress == null) return;
        
        var waypoints = new List<DirectionsWaypoint>();
        
        // Skips the origin row itself, and rows whose Distance is zero or negative are never
        // routed. The ToList snapshot is taken before any Distance is overwritten.
        foreach (var conflictLocation in _currentGridData.Skip(1).Where(m => m.Distance > 0).ToList())
        {
            // A separate renderer bound to the map is created for each destination, so every route
            // stays drawn instead of each new one replacing the last.
            var renderer = await DirectionsRenderer.CreateAsync(_map1!.JsRuntime, new DirectionsRendererOptions
            {
                Map = _map1.InteropObject
            });
            var request = new DirectionsRequest
            {
                Origin = (_currentGridData.FirstOrDefault()?.LocationWithAddress ?? ""),
                Destination = (conflictLocation.LocationWithAddress ?? ""),
                Waypoints = waypoints,
                TravelMode = TravelMode.Driving
            };
            
            // Sends the request to the Directions service and draws the returned route through
            // this renderer; a null result leaves the row's existing Distance unchanged.
            var result = await renderer.Route(request);

            if (result != null)
            {
                // Leg distances are in meters and are summed over every leg of every route, then
                // divided by meters per mile; for example, 80467 m / 1609.34 is about 50.0, which
                // the Distance column shows as 50 mi.
                conflictLocation.Distance = result.Routes.Sum(m =>
                    m.Legs.Sum(mm => (float)mm.Distance.Value)) / 1609.34;
            }
        }
    }
    
    /// <summary>
    /// Public entry point for the parent: stores the title and rows, loads markers and routes if
    /// the map is ready, then opens the offcanvas.
    /// </summary>
    public async Task ShowAsync(string title, List<EventGridModel> currentGridData)
    {
        _title = title;
        // Keeps the caller's list instance, so the Distance values written by AddDirections land
        // on the caller's row objects.
        _currentGridData = currentGridData;
        
        _isGridReady = true;
        // LoadMapMarkers sets this flag and never clears it, so resetting it here is what lets
        // each ShowAsync call redraw the markers.
        _isMarkersLoading = false;
        
        await LoadMapMarkers();
        
        await AddDirections();

        // Hides the grid's loader on the next render.
        _initialLoad = false;

        // Opened only after the marker and route calls return; when the map was already
        // initialized, the rows already carry their driving distances at this point.
        await _eventsMapModal!.ShowAsync();
    }
    
    private async Task ViewEvent(string id)
    {
        // The global open function is called with a relative path, so the event edit page opens in
        // a new browser window or tab.
        await JS.InvokeVoidAsync("open", $"/event/edit/{id}");
    }
    private async Task ViewFacility(string id)
    {
        await JS.InvokeVoidAsync("open", $"/facility/edit/{id}");
    }
    
    private EventGridFilterModel Filter { get; set; } = new()
    {
        StartDate = DateOnly.FromDateTime(DateTime.UtcNow),
        Distance = "500"
    };
    
    private DebounceHelper DebounceHelper { get; set; } = new();
    
    private List<EventGridModel> _currentGridData { get; set; } = new();
    /// <summary>
    /// Drives the grid's loader overlay, which is visible until the first ShowAsync completes.
    /// </summary>
    private bool _initialLoad = true;
    private bool _isGridReady = false;
    private bool _isMapReady = false;
    /// <summary>
    /// Acts as a once-per-ShowAsync guard. A later AfterMapRender cannot reload markers after
    /// ShowAsync has already loaded them, but if the map was not ready during ShowAsync, the flag
    /// is still false and AfterMapRender performs the load.
    /// </summary>
    private bool _isMarkersLoading = false;
    private string _title = "";
    /// <summary>
    /// Markers currently attached to the map, kept so the next load can detach them first.
    /// </summary>
    private List<Marker> _markers = new();

    /// <summary>
    /// Replaces all map markers with one marker and click-to-open info window per plottable row,
    /// then fits the view to those points or falls back to the default view.
    /// </summary>
    private async Task LoadMapMarkers()
    {
        if (_isGridReady == false || _isMapReady == false || _isMarkersLoading)
        {
            return;
        }
        
        _isMarkersLoading = true;
        
        // Clear existing markers
        foreach (var marker in _markers)
        {
            // Setting the map to null removes the marker from the map display.
            await marker.SetMap(null);
        }
        _markers.Clear();
        
        var markersQuery = _currentGridData.Where(m => m.Latitude.HasValue && m.Longitude.HasValue);
        // A coordinate of exactly 0 is treated as missing; for example, a row at Lat 0, Lng 35
        // gets no marker. The Location column uses the same rule to decide whether to show a link.
        var markers = markersQuery.Where(m => (m.Latitude != 0.0 && m.Longitude != 0.0)).ToList();
        
        foreach (var model in markers)
        {
            try
            {
                var marker = await Marker.CreateAsync(_map1!.JsRuntime, new GoogleMarkerOptions
                {
                    Position = new LatLngLiteral()
                    {
                        Lat = (double)model.Latitude!,
                        Lng = (double)model.Longitude!
                    },
                    Map = _map1.InteropObject,
                    Title = model.Name ?? ""
                });

                
                // Text fields are HTML-encoded before being placed into the info window markup. If
                // a row lacks StartDate or EndDate, .Value throws, the catch below absorbs the
                // exception, and that row gets no marker.
                var content1 = $"<div style='font-weight:bold;'>{WebUtility.HtmlEncode(model.Name)}</div>" +
                               $"<div>{WebUtility.HtmlEncode(model.FacilityName)}</div>" +
                               $"<div>{model.StartDate!.Value:M/d/yy} - {model.EndDate!.Value:M/d/yy}</div>" +
                               $"<div>{WebUtility.HtmlEncode(model.Location)}</div>" +
                               (model.PrimaryPhotoUrl != null ? $"<div style='text-align: center;margin-bottom: 5px;'><img class=\"object-fit-cover border rounded\" style='height:115px;' src='{WebUtility.HtmlEncode(model.PrimaryPhotoUrl)}'></img></div>" : "") +
                               $"<a style='float: right;' target='_blank' href='/public/event/{WebUtility.HtmlEncode(model.Id)}'>View Event</a>" +
                               $"<a class='me-3' target='_blank' href='https://www.google.com/maps/search/?api=1&query={model.Latitude},{model.Longitude}'>View on Google Maps</a>";
                
                // Each marker gets its own info window at the same coordinates, opened only from
                // the click listener below.
                var infoWindow = await InfoWindow.CreateAsync(_map1.JsRuntime, new()
                {
                    Content = content1,
                    Position = new LatLngLiteral
                    {
                        Lat = (double)model.Latitude,
                        Lng = (double)model.Longitude
                    }
                });
                

                await marker.AddListener<MouseEvent>("click", async (e) =>
                {
                    // Finds the grid row by exact equality between the click position and the row
                    // coordinates; when several rows share coordinates, the first one is used.
                    var foundGridMarker = _currentGridData.FirstOrDefault(m => m.Latitude == e.LatLng.Lat && m.Longitude == e.LatLng.Lng);

                    if (foundGridMarker != null)
                    {
                        // The selector matches the class set in OnRowRender, for example id ab-12
                        // becomes .data-ab12.
                        await JS.InvokeVoidAsync("scrollToRow", $".data-{foundGridMarker.Id.Replace("-", "")}");
                    }
            
                    // Stops the click from propagating further on the map side.
                    await e.Stop();

                    var title = await marker.GetTitle();

                    // Anchors the info window to the clicked marker.
                    await infoWindow.Open(_map1.InteropObject, marker);
            
                    StateHasChanged();
                });
                
                // Only markers created without an exception are tracked for later removal.
                _markers.Add(marker);
            }
            catch (Exception e)
            {
                
            }
        }
        
        if (_markers.Any())
        {
            // Bounds are built from every filtered row, not only from the markers that were
            // created successfully.
            var allLngs = markers.Select(m => new LatLngLiteral
            {
                Lat = (double)m.Latitude!,
                Lng = (double)m.Longitude!
            }).ToList();
            
            // Seeds the bounds with the first point; CreateOrExtend then grows it to cover each
            // point, and repeating the first point leaves it unchanged.
            LatLngBoundsLiteral bounds = new(new LatLngLiteral
            {
                Lat = allLngs.First().Lat,
                Lng = allLngs.First().Lng
            }, null);
            
            foreach (var latLngLiteral in allLngs)
            {
                LatLngBoundsLiteral.CreateOrExtend(ref bounds, latLngLiteral);
            }
            
            try
            {
                // The T0 branch of the OneOf supplies an integer padding of 1 pixel around the
                // fitted bounds.
                await _map1!.InteropObject.FitBounds(bounds, OneOf<int, GoogleMapsComponents.Maps.Coordinates.Padding>.FromT0(1));

                // A single marker, or several at the same spot, gives zero-size bounds that zoom
                // in as far as possible, so the zoom is capped at 15.
                var zoom = await _map1.InteropObject.GetZoom();
                // Check if it's too zoomed in and adjust
                if (zoom > 15)
                {
                    await _map1.InteropObject.SetZoom(15);
                }
            }
            catch (Exception e)
            {
                
            }
        }
        else
        {
            // Same center and zoom as the initial options in OnInitialized.
            await _map1!.InteropObject.SetCenter(new LatLngLiteral
            {
                Lat = (double)40.119168, Lng = -101.025419
            });
            await _map1.InteropObject.SetZoom(4); // Initial zoom level
        }
    }

    /// <summary>
    /// Called from a Location cell: centers the map on that row's point at zoom 9 and scrolls the
    /// grid to the first row with those exact coordinates.
    /// </summary>
    private async Task ViewMapLocation(double modelLatitude, double modelLongitude)
    {
        await _map1!.InteropObject.SetCenter(new LatLngLiteral
        {
            Lat = (double)modelLatitude, Lng = (double)modelLongitude
        });
        await _map1.InteropObject.SetZoom(9);

        var foundGridMarker = _currentGridData.FirstOrDefault(m => m.Latitude == modelLatitude && m.Longitude == modelLongitude);

        if (foundGridMarker != null)
        {
            await JS.InvokeVoidAsync("scrollToRow", $".data-{foundGridMarker.Id.Replace("-", "")}");
        }
    }

    /// <summary>
    /// Wired both to the offcanvas OnClosed event and to the footer Close button, and raises
    /// ModalClosed after hiding the offcanvas.
    /// </summary>
    private async Task HandleCloseClick()
    {
        if (_eventsMapModal == null) return;

        await _eventsMapModal!.HideAsync();

        await ModalClosed.InvokeAsync();
    }

    /// <summary>
    /// Disposes the GoogleMap component's JS resources when this component is disposed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_map1 != null)
        {
            await _map1.DisposeAsync();
        }
    }

    /// <summary>
    /// Hand-written render tree. The sequence numbers are constant per call site and increase in
    /// source order, which Blazor's diffing relies on, so keep them that way when adding nodes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Defines the gray row-highlight class and sets the offcanvas height to 90vh for the
        // fullscreenoffcanvas class applied just below.
        builder.AddMarkupContent(0, "<style>\r\n    .grid-row-highlight {\r\n        background-color: gainsboro !important;\r\n    }\r\n\r\n    .fullscreenoffcanvas.offcanvas, .fullscreenoffcanvas.offcanvas-xxl, .fullscreenoffcanvas.offcanvas-xl, .fullscreenoffcanvas.offcanvas-lg, .fullscreenoffcanvas.offcanvas-md, .fullscreenoffcanvas.offcanvas-sm {\r\n        --bs-offcanvas-height: 90vh !important;\r\n    }\r\n</style>\r\n\r\n\r\n");
        builder.OpenComponent<HxOffcanvas>(1);
        builder.AddComponentParameter(2, "CssClass", "fullscreenoffcanvas");
        builder.AddComponentParameter(3, "Placement", (OffcanvasPlacement?)OffcanvasPlacement.Bottom);
        builder.AddComponentParameter(4, "Size", (OffcanvasSize?)OffcanvasSize.Large);
        builder.AddComponentParameter(5, "OnClosed", EventCallback.Factory.Create(this, HandleCloseClick));
        builder.AddComponentParameter(6, "ShowCloseButton", (bool?)true);
        // With a static backdrop, clicking outside the offcanvas does not close it.
        builder.AddComponentParameter(7, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
        // The header reads _title at render time, so it shows whatever ShowAsync last stored.
        builder.AddAttribute(8, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenElement(9, "h5");
            header.AddAttribute(10, "class", "mb-0");
            header.AddContent(11, _title);
            header.CloseElement();
        }));
        builder.AddAttribute(12, "BodyTemplate", (RenderFragment)BuildBody);
        builder.AddAttribute(13, "FooterTemplate", (RenderFragment)BuildFooter);
        builder.AddComponentReferenceCapture(14, value => _eventsMapModal = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The map takes a fixed 400px; the grid height calc(90vh - 580px) takes its share of the 90vh
    /// offcanvas below it.
    /// </summary>
    private void BuildBody(RenderTreeBuilder body)
    {
        body.OpenElement(0, "div");
        body.AddAttribute(1, "class", "row");
        body.OpenElement(2, "div");
        body.AddAttribute(3, "class", "col-md");

        body.OpenElement(4, "div");
        body.AddAttribute(5, "class", "row");
        body.OpenElement(6, "div");
        body.AddAttribute(7, "class", "col-12");
        body.OpenElement(8, "div");
        body.AddAttribute(9, "style", "height: 400px;");
        body.OpenComponent<GoogleMap>(10);
        body.AddComponentParameter(11, "Id", "eventsGrid");
        body.AddComponentParameter(12, "Options", mapOptions);
        body.AddComponentParameter(13, "Height", "100%");
        // The map reports readiness through this callback, which starts AfterMapRender.
        body.AddComponentParameter(14, "OnAfterInit", EventCallback.Factory.Create(this, AfterMapRender));
        body.AddComponentReferenceCapture(15, value => _map1 = (GoogleMap)value);
        body.CloseComponent();
        body.CloseElement();
        body.CloseElement();
        body.CloseElement();

        body.OpenElement(16, "div");
        body.AddAttribute(17, "class", "mt-3");
        body.OpenElement(18, "div");
        body.AddAttribute(19, "class", "position-relative");

        body.OpenComponent<TelerikLoaderContainer>(20);
        body.AddComponentParameter(21, "Visible", _initialLoad);
        body.AddComponentParameter(22, "Text", "Please wait...");
        body.CloseComponent();

        body.OpenComponent<TelerikGrid<EventGridModel>>(23);
        body.AddComponentParameter(24, "Height", "calc(90vh - 580px)");
        body.AddComponentParameter(25, "Class", "publiceventsgridheight");
        body.AddComponentParameter(26, "Sortable", false);
        body.AddComponentParameter(27, "Pageable", false);
        body.AddComponentParameter(28, "Groupable", false);
        // Bound to the current list reference, so the grid shows the rows and distances that
        // ShowAsync and AddDirections set once the component re-renders.
        body.AddComponentParameter(29, "Data", (IEnumerable<EventGridModel>)_currentGridData);
        body.AddComponentParameter(30, "OnRowRender", new Action<GridRowRenderEventArgs>(args =>
        {
            // Adds a per-row class made of the id without hyphens, giving scrollToRow a selector
            // to find this row.
            args.Class = "row-hover data-" + ((EventGridModel)args.Item).Id.Replace("-", "");
        }));
        body.AddComponentParameter(31, "SelectionMode", GridSelectionMode.None);
        body.AddComponentParameter(32, "FilterMode", GridFilterMode.None);
        body.AddAttribute(33, "GridColumns", (RenderFragment)BuildGridColumns);
        body.AddComponentReferenceCapture(34, value => _grid = (TelerikGrid<EventGridModel>)value);
        body.CloseComponent();

        body.CloseElement();
        body.CloseElement();
        body.CloseElement();
        body.CloseElement();
    }

    private void BuildGridColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(0);
        columns.AddComponentParameter(1, "Title", "Dates");
        columns.AddComponentParameter(2, "Width", "120px");
        // Each template receives the row as object, and the pattern check renders nothing for any
        // other type.
        columns.AddAttribute(3, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EventGridModel model)
            {
                cell.OpenElement(4, "span");
                // A missing date renders as an empty string on its side of the dash.
                cell.AddContent(5, $"{model.StartDate?.ToString("MM/dd/yyyy")} - {model.EndDate?.ToString("MM/dd/yyyy")}");
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(6);
        columns.AddComponentParameter(7, "Field", nameof(EventGridModel.Name));
        columns.AddComponentParameter(8, "Title", "Name");
        columns.AddComponentParameter(9, "Width", "120px");
        columns.AddAttribute(10, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EventGridModel model)
            {
                cell.OpenElement(11, "div");
                cell.AddAttribute(12, "class", "custom-ellipsis hover-link");
                cell.AddAttribute(13, "style", "cursor: pointer;");
                cell.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewEvent(model.Id)));
                cell.AddContent(15, model.Name);
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(16);
        columns.AddComponentParameter(17, "Field", nameof(EventGridModel.FacilityName));
        columns.AddComponentParameter(18, "Title", "Facility Name");
        columns.AddComponentParameter(19, "Width", "170px");
        columns.AddAttribute(20, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EventGridModel model)
            {
                cell.OpenElement(21, "div");
                cell.AddAttribute(22, "class", "custom-ellipsis hover-link");
                cell.AddAttribute(23, "style", "cursor: pointer;");
                cell.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewFacility(model.FacilityId)));
                cell.AddContent(25, model.FacilityName);
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(26);
        columns.AddComponentParameter(27, "Field", nameof(EventGridModel.Location));
        columns.AddComponentParameter(28, "Title", "Location");
        columns.AddComponentParameter(29, "Width", "170px");
        columns.AddAttribute(30, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EventGridModel model)
            {
                // Rows that can be plotted get a clickable link that moves the map; others show
                // the address as plain text.
                if (model.Latitude.HasValue && model.Latitude.Value != 0 &&
                    model.Longitude.HasValue && model.Longitude.Value != 0)
                {
                    cell.OpenElement(31, "div");
                    cell.AddAttribute(32, "class", "custom-ellipsis link");
                    cell.AddAttribute(33, "style", "cursor: pointer;");
                    cell.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => ViewMapLocation(model.Latitude.GetValueOrDefault(), model.Longitude.GetValueOrDefault())));
                    cell.AddContent(35, model.LocationWithAddress);
                    cell.CloseElement();
                }
                else
                {
                    cell.AddContent(36, model.LocationWithAddress);
                }
            }
        }));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(37);
        columns.AddComponentParameter(38, "Field", nameof(EventGridModel.Distance));
        columns.AddComponentParameter(39, "Title", "Distance");
        columns.AddComponentParameter(40, "Width", "100px");
        columns.AddComponentParameter(41, "HeaderClass", "text-end");
        columns.AddComponentParameter(42, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
        columns.AddAttribute(43, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EventGridModel model)
            {
                cell.OpenElement(44, "span");
                // Math.Round on a double rounds halves to even, so 2.5 shows as 2 mi and 3.5 as 4
                // mi.
                cell.AddContent(45, $"{Math.Round(model.Distance)} mi");
                cell.CloseElement();
            }
        }));
        columns.CloseComponent();
    }

    private void BuildFooter(RenderTreeBuilder footer)
    {
        footer.OpenElement(0, "div");
        footer.AddAttribute(1, "class", "w-100");
        footer.OpenElement(2, "div");
        footer.AddAttribute(3, "style", "float: right;");
        footer.OpenComponent<HxButton>(4);
        footer.AddComponentParameter(5, "CssClass", "me-1");
        footer.AddComponentParameter(6, "Color", (ThemeColor?)ThemeColor.Secondary);
        footer.AddComponentParameter(7, "Text", "Close");
        // Uses the same close handler as the offcanvas OnClosed event.
        footer.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        footer.AddComponentParameter(9, "Size", (ButtonSize?)ButtonSize.Small);
        footer.CloseComponent();
        footer.CloseElement();
        footer.CloseElement();
    }

    /// <summary>
    /// Applied to the class above, this gives interactive WebAssembly rendering without a prerender
    /// pass.
    /// </summary>
    private sealed class WebAssemblyNoPrerenderRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
