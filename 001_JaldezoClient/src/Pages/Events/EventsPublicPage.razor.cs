/*
 * Drives a public event search page that keeps a Telerik grid and a Google map in step with one
 * shared filter. Every filter property setter writes into Filter and calls OnFilter, which resets
 * paging and rebinds the grid. ReadItems then fetches a page from EventService and stores its
 * rows. Markers are drawn only after both the map has rendered (AfterMapRender) and a grid read
 * has finished, whichever comes second. Browser geolocation is reverse-geocoded into the Address
 * filter, which triggers a fresh search once the position arrives.
 */
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Components.Generic;
using Jaldezo.Shared.Models.Address;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Shared;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.JSInterop;
using Jaldezo.Client.Layouts;
using Jaldezo.Shared.Extensions;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Blazor.Geolocation.WebAssembly;
using GoogleMapsComponents;
using GoogleMapsComponents.Maps;

namespace Jaldezo.Client.Pages.Events;

[Layout(typeof(MainLayout))]
[Route("/public/events")]
public partial class EventsPublicPage : IAsyncDisposable
{

    #region Properties

    [Inject] private NavigationManager NavigationManager { get; set; }
    
    [Inject] private EventService EventService { get; set; }
    
    [Inject] private AddressService AddressService { get; set; }
    
    [Inject] private IGeolocationService GeolocationService { get; set; }
    
    [Inject] private IJSRuntime JsRuntime { get; set; }
    
    /// <summary>
    /// Search state shared by the grid read and every filter property; the start date defaults to
    /// today in UTC and the radius to "500".
    /// </summary>
    private EventGridFilterModel Filter { get; set; } = new EventGridFilterModel()
    {
        StartDate = DateOnly.FromDateTime(DateTime.UtcNow),
        Distance = "500"
    };
    
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();

    private List<EventGridModel> CurrentGridData { get; set; } = [];
    
    private int CurrentPage { get; set; } = 1;

    private GoogleMap _map1;
    
    private MapOptions mapOptions;
    
    private LatLngBounds _bounds;
    
    private MarkerClustering _markerClustering;
    
    private bool _isMapReady = false;
    
    private bool _isGridReady = false;
    
    private bool _isMarkersLoading = false;
    
    private bool _isDisposed = false;
    
    private bool _initialLoad = true;

    private List<Marker> _markers = [];
    
    /// <summary>
    /// Radius choices offered to the user, as strings to match Filter.Distance.
    /// </summary>
    private List<string> _distances = ["500", "100", "50"];

    private TelerikGrid<EventGridModel> _grid;

    /// <summary>
    /// Search Text Property
    /// </summary>
    private string SearchText
    {
        // Null is read as empty, so the debounce key in ReadItems is never null.
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;

            OnFilter();
        }
    }

    /// <summary>
    /// Address Property
    /// </summary>
    private AddressLocationModel Address
    {
        get => Filter.Address;

        set
        {
            Filter.Address = value;

            OnFilter();
        }
    }
    
    /// <summary>
    /// Distance Property
    /// </summary>
    private string Distance
    {
        get => Filter.Distance ?? "500";
        
        set
        {
            Filter.Distance = value;

            OnFilter();
        }
    }
    
    /// <summary>
    /// StartDate Property
    /// </summary>
    private DateOnly? StartDate
    {
        // A null start date reads back as today's UTC date, but Filter itself keeps the null.
        get => Filter.StartDate ?? DateOnly.FromDateTime(DateTime.UtcNow);
        
        set
        {
            Filter.StartDate = value;

            OnFilter();
        }
    }
    
    /// <summary>
    /// EndDate Property
    /// </summary>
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
    /// Clearing the marker flag lets the read that follows redraw markers even if an earlier draw
    /// never reset it; Rebind makes the grid call ReadItems again.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        _isMarkersLoading = false;
        _grid?.Rebind();
    }

    /// <summary>
    /// Replaces the whole model rather than going through the property setters, so only one rebind
    /// happens; the defaults must stay in line with the initializer of Filter.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new EventGridFilterModel()
        {
            StartDate = DateOnly.FromDateTime(DateTime.UtcNow),
            Distance = "500"
        };
        
        OnFilter();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Default view at zoom 4 on a fixed center; LoadMapMarkers returns to it when no event has a
    /// usable position.
    /// </summary>
    protected override void OnInitialized()
    {
        mapOptions = new MapOptions()
        {
            Zoom = 4,
            Center = new LatLngLiteral()
            {
                Lat = 40.119168,
                Lng = -101.025419
            },
            MapTypeId = MapTypeId.Roadmap
        };
    }

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnParametersSetAsync()
    {

    }

    /// <summary>
    /// Marks the map ready and draws markers without waiting for geolocation, whose callback
    /// arrives later.
    /// </summary>
    private async Task AfterMapRender()
    {
        _bounds = await LatLngBounds.CreateAsync(_map1.JsRuntime);
        
        GeolocationService.GetCurrentPosition(result =>
        {


            // The callback hands off to a task that reverse-geocodes the position and takes the
            // first address found. Assigning it through the Address setter rebinds the grid, so
            // results are re-filtered around the user.
            _ = Task.Run(async () =>
            {
                var addresses = await AddressService.AddressesFromLatLong(new LatLngLiteral()
                {
                    Lat = result.Coords.Latitude,
                    Lng = result.Coords.Longitude
                });

                if (addresses != null && addresses.Any())
                {
                    Address = addresses.First();

                    StateHasChanged();
                }
            });
        });
        _isMapReady = true;
        await LoadMapMarkers();
    }
    
    /// <summary>
    /// If DebounceAsync returns true for the current search text, this read is dropped and the grid
    /// data is left unchanged.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        if (await DebounceHelper.DebounceAsync(SearchText))
        {
            return;
        }

        // Carries the grid's paging, sorting and grouping request to the server along with the
        // filter.
        Filter.DataSourceRequest = args.Request;
        
        var data = await EventService.GetPublicGrid(Filter);

        data.ToTelerikDataClientResult(args);

        // The page rows are kept for marker drawing and for the coordinate lookups on click and on
        // ViewMapLocation.
        CurrentGridData = args.Data.Cast<EventGridModel>().ToList();
        
        _isGridReady = true;
        await LoadMapMarkers();
        _initialLoad = false;
    }

    /// <summary>
    /// Navigates to the public event page for the given id.
    /// </summary>
    private async Task ViewEvent(string id)
    {
        NavigationManager.NavigateTo($"/public/event/{id}");
    }
    
    /// <summary>
    /// Navigates to the public facility page for the given id.
    /// </summary>
    private async Task ViewFacility(string id)
    {
        NavigationManager.NavigateTo($"/public/facility/{id}");
    }


    /// <summary>
    /// Does nothing until both ready flags are set. It then removes old markers from the map, adds
    /// one marker with an info window for each row that has a position, and fits the view to them.
    /// </summary>
    private async Task LoadMapMarkers()
    {
        if (_isGridReady && _isMapReady)
        {
            // Both the grid read and map init call this method; the flag keeps a second call from
            // rebuilding markers while one is already running. It is cleared when drawing finishes
            // so the next read can redraw.
            if (_isMarkersLoading)
                return;

            _isMarkersLoading = true;

            foreach (var marker in _markers)
            {
                await marker.SetMap(null);
            }

            _markers.Clear();

            var curr = CurrentGridData.Where(m => m.Latitude.HasValue && m.Longitude.HasValue);

            // Rows with a null or zero coordinate are skipped; for example, latitude 0 with
            // longitude 12.3 gets no marker.
            var data = curr.Where(m => m.Latitude != 0 && m.Longitude != 0).ToList();

            foreach (var m in data)
            {
                try
                {
                    var marker = await Marker.CreateAsync(_map1.JsRuntime, new GoogleMarkerOptions()
                    {
                        Position = new LatLngLiteral()
                        {
                            Lat = m.Latitude.Value,
                            Lng = m.Longitude.Value
                        },
                        Map = _map1.InteropObject,
                        Title = m.Name ?? ""
                    });

                    // Text fields are HTML-encoded before being placed in the markup. The id is
                    // first URI-escaped for the link path and then HTML-encoded for the attribute.
                    var content = new[]
                    {
                        $"<div style='font-weight:bold;'>{WebUtility.HtmlEncode(m.Name)}</div>" +
                        $"<div>{WebUtility.HtmlEncode(m.FacilityName)}</div>" +
                        $"<div>{m.StartDate.Value:M/d/yy} - {m.EndDate.Value:M/d/yy}</div>" +
                        $"<div>{WebUtility.HtmlEncode(m.Location)}</div>",
                        m.PrimaryPhotoUrl != null
                            ? $"<div style='text-align: center;margin-bottom: 5px;'><img class=\"object-fit-cover border rounded\" style='height:115px;' src='{WebUtility.HtmlEncode(m.PrimaryPhotoUrl)}'></img></div>"
                            : "",
                        "<a style='float: right;' target='_blank' href='/public/event/",
                        WebUtility.HtmlEncode(Uri.EscapeDataString(m.Id ?? "")),
                        $"'>View Event</a>",
                        $"<a class='me-3' target='_blank' href='https://www.google.com/maps/search/?api=1&query={m.Latitude.Value},{m.Longitude.Value}'>View on Google Maps</a>"
                    };

                    var contentString = string.Concat(content);
                    var infoWindow = await InfoWindow.CreateAsync(_map1.JsRuntime, new GoogleMapsComponents.Maps.InfoWindowOptions
                    {
                        Content = contentString,
                        Position = new LatLngLiteral()
                        {
                            Lat = m.Latitude.Value,
                            Lng = m.Longitude.Value
                        }
                    });

                    // Add listener for marker click
                    await marker.AddListener("click", async (MouseEvent e) =>
                    {
                        // Matches by exact coordinates, so when several events share one spot the
                        // first grid row with that position is scrolled to.
                        var eventGridModel = CurrentGridData.FirstOrDefault(m => m.Latitude == e.LatLng.Lat && m.Longitude == e.LatLng.Lng);
                        
                        if (eventGridModel is not null)
                        {
                            // Calls a page-level JS function by name. The row class is the id with
                            // hyphens removed, so id "ab-12" targets ".data-ab12".
                            await JsRuntime.InvokeVoidAsync("scrollToRow", $".data-{eventGridModel.Id.Replace("-", "")}");
                        }
                        
                        // Stops the click from reaching the map itself.
                        await e.Stop();

                        var markerTitle = await marker.GetTitle();
                        
                        // Open the info window at the marker
                        await infoWindow.Open(_map1.InteropObject, marker);
                        
                        StateHasChanged();
                    });

                    _markers.Add(marker);
                }
                catch (Exception e)
                {
                }
            }

            if (_markers.Any())
            {
                var positions = data.Select(m => new LatLngLiteral() { Lat = m.Latitude.Value, Lng = m.Longitude.Value }).ToList();

                // Bounds start as the first position and are widened by each position in turn, so
                // they enclose every drawn marker.
                LatLngBoundsLiteral bounds =
                    new(new LatLngLiteral() { Lat = positions.First().Lat, Lng = positions.First().Lng });
                
                foreach (var position in positions)
                {
                    LatLngBoundsLiteral.CreateOrExtend(ref bounds, position);
                }

                // Fits the view to the bounds with a padding of 1.
                await _map1.InteropObject.FitBounds(bounds, 1);

                double zoom = await _map1.InteropObject.GetZoom();

                // A single marker gives zero-size bounds that would zoom in to the maximum, so
                // zoom is capped at 15.
                if (zoom > 15)
                {
                    await _map1.InteropObject.SetZoom(15);
                }

            }
            else
            {
                // With no markers, the view returns to the default center and zoom from
                // OnInitialized.
                await _map1.InteropObject.SetCenter(mapOptions.Center);
                await _map1.InteropObject.SetZoom(mapOptions.Zoom.Value);

            }

            _isMarkersLoading = false;
        }
    }

    /// <summary>
    /// Centers the map on the given point at zoom 9, then scrolls the grid to the first row at
    /// exactly those coordinates, if any.
    /// </summary>
    private async Task ViewMapLocation(double modelLatitude, double modelLongitude)
    {
        await _map1.InteropObject.SetCenter(new LatLngLiteral()
        {
            Lat = modelLatitude,
            Lng = modelLongitude
        });
        await _map1.InteropObject.SetZoom(9);

        var eventGridModel = CurrentGridData.FirstOrDefault(m => m.Latitude == modelLatitude && m.Longitude == modelLongitude);

        if (eventGridModel is not null)
        {
            await JsRuntime.InvokeVoidAsync("scrollToRow", $".data-{eventGridModel.Id.Replace("-", "")}");
        }
    }

    /// <summary>
    /// Passes the typed text to the address search and wraps the items for the autosuggest.
    /// </summary>
    private async Task<AutosuggestDataProviderResult<AddressLocationModel>> ProvideAddressSuggestions(
        AutosuggestDataProviderRequest request)
    {
        var items = await AddressService.SearchAddress(request.UserInput);

        return new AutosuggestDataProviderResult<AddressLocationModel>
        {
            Data = items
        };
    }

    /// <summary>
    /// The selected value is already a full address model, so it is returned unchanged; null stays
    /// null.
    /// </summary>
    private async Task<AddressLocationModel> ResolveAddressAutosuggestItemFromValue(AddressLocationModel value)
    {
        if (value is null) return null;
        
        return value;
    }
    
    public async ValueTask DisposeAsync()
    {
        // The map exists only after the component has rendered it, hence the null check.
        if (_map1 != null) await _map1.DisposeAsync();
    }
    #endregion
}
