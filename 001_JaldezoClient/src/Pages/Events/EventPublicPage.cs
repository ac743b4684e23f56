/*
 * Shows the public page for one event. It draws a map with a marker at the event's coordinates, a
 * header with watchlist buttons, an image carousel, and a card with location, pricing, contact,
 * notes, schedule, files and registration actions. OnParametersSetAsync loads the event, its
 * splashes, the season (only for qualifier-gated types), the facility, the user's registration and
 * the watch state into fields, and the render methods read those fields each time the tree is
 * rebuilt. The GoogleMap component is created during rendering. Both its OnAfterInit callback and
 * the parameter-set path call LoadMapMarker, so the marker is placed whichever of the two finishes
 * last. The render tree is built by hand with RenderTreeBuilder, and a nested attribute makes the
 * page render only interactively in WebAssembly, without prerendering.
 */
using Agilx.Extensions;

using GoogleMapsComponents;
using GoogleMapsComponents.Maps;
using GoogleMapsComponents.Maps.Coordinates;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using Jaldezo.Client.Components.Watchlist;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventImages;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.Facilities;

using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events
{
    /// <summary>
    /// Applies MainLayout, binds the route segment to EventId, and uses the nested render-mode
    /// attribute so the component runs only in the browser, where the JS interop calls for the map
    /// and downloads can run.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/public/event/{EventId}")]
    [EventPublicPage.WebAssemblyNoPrerender]
    public class EventPublicPage : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Route value from /public/event/{EventId}. It is passed unchanged to the event and
        /// registration services and into the registration URL built by Register.
        /// </summary>
        [Parameter]
        public string EventId { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private EventService EventService { get; set; }

        [Inject]
        private EventSplashService EventSplashService { get; set; }

        [Inject]
        private FacilityService FacilityService { get; set; }

        [Inject]
        private SeasonService SeasonService { get; set; }

        [Inject]
        private EventRegistrationService EventRegistrationService { get; set; }

        [Inject]
        private WatchlistService WatchlistService { get; set; }

        /// <summary>
        /// Page-level JS runtime used for scrollToRow and DownloadFile. Map objects are created
        /// through the map's own JsRuntime instead.
        /// </summary>
        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Assigned by the component reference capture in RenderPageContent, so it stays null until
        /// the first render that includes the GoogleMap component.
        /// </summary>
        private GoogleMap _map1;
        /// <summary>
        /// Built once in OnInitialized and passed to GoogleMap as its Options parameter.
        /// </summary>
        private GoogleMapsComponents.Maps.MapOptions mapOptions;
        /// <summary>
        /// Markers currently on the map. LoadMapMarker detaches and clears them before adding a new
        /// one, so at most one marker remains after each call.
        /// </summary>
        private List<Marker> _markers = new List<Marker>();
        /// <summary>
        /// Created in AfterMapRender through the map's JS runtime once the map has initialized.
        /// </summary>
        private LatLngBounds _bounds;
        private MarkerClustering _markerClustering;

        /// <summary>
        /// Stays null until LoadData finishes, and render methods check it before drawing anything
        /// that reads event fields. After loading it is never null, because a missing event is
        /// replaced by an empty model.
        /// </summary>
        private EventEditModel EventEditModel { get; set; }
        private FacilityEditModel FacilityEditModel { get; set; }
        private List<EventSplashEditModel> EventSplashes { get; set; }
        private bool IsRegisteredForEvent { get; set; }

        /// <summary>
        /// Captured by reference during render. AddToWatchlist calls Confirm on it, so it must have
        /// rendered at least once before the button can be used.
        /// </summary>
        private WatchlistOptionsConfirmModal _watchlistOptionsConfirmModal { get; set; }
        private bool _isDisposed = false;
        /// <summary>
        /// Null until LoadData asks the watchlist service. While it is null, the authorized header
        /// shows no watchlist button at all, which avoids showing the wrong one before the state is
        /// known.
        /// </summary>
        private bool? _IsWatched = null;
        /// <summary>
        /// Largest splash capacity per splash type. These values appear in the Day of Show line of
        /// the registration section.
        /// </summary>
        private int _djJumpCapacity = 0;
        private int _arJumpCapacity = 0;
        /// <summary>
        /// Season jump minimums for a nationals invite. They stay 0 unless RequiresQualifier was
        /// true when LoadData ran, and they are shown only in the national championship section.
        /// </summary>
        private int _djQMin = 0;
        private int _arQMin = 0;

        /// <summary>
        /// True for the four championship and finals types. It decides the season lookup, the
        /// qualifier price line, where the description appears and whether Other Notes is drawn. It
        /// reads EventEditModel directly, so it must only be evaluated after the model is set.
        /// </summary>
        private bool RequiresQualifier =>
            EventEditModel.Type == EventType.RegionalChampionship ||
            EventEditModel.Type == EventType.RegionalFinals ||
            EventEditModel.Type == EventType.NationalChampionship ||
            EventEditModel.Type == EventType.NationalFinals;

        #region Events

        /// <summary>
        /// Sets the map options before the first render, because the GoogleMap component receives
        /// them as a parameter when it is first built. LoadMapMarker restores the same center and
        /// zoom when there is no marker.
        /// </summary>
        protected override void OnInitialized()
        {
            mapOptions = new MapOptions
            {
                Zoom = 4,
                Center = new LatLngLiteral
                {
                    Lat = 40.119168,
                    Lng = -101.025419
                },
                MapTypeId = MapTypeId.Roadmap
            };
        }


        /// <summary>
        /// Only delegates to the base. Map setup happens in AfterMapRender, which the map component
        /// triggers once its JS object exists.
        /// </summary>
        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            return base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Runs from the GoogleMap OnAfterInit callback after the map's JS object is ready. If
        /// event data already loaded, the marker is placed now; otherwise the later LoadMapMarker
        /// call in OnParametersSetAsync places it.
        /// </summary>
        private async Task AfterMapRender()
        {
            // Uses the map's own JS runtime, which is available only after init; the result is
            // kept in _bounds.
            _bounds = await LatLngBounds.CreateAsync(_map1.JsRuntime);

            if (EventEditModel != null)
            {
                await LoadMapMarker();
            }
        }

        /// <summary>
        /// Runs on first load and whenever parameters are set again, such as navigating to another
        /// event on the same route, so all data and the marker are refreshed. LoadData must finish
        /// first because LoadMapMarker reads EventEditModel.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await LoadData(EventId);
            await LoadMapMarker();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Sends the user to this event's registration page; for example, EventId "abc" leads to
        /// /eventregistration/abc. Both Register buttons and the anonymous "Login to Register"
        /// button call it.
        /// </summary>
        public void Register()
        {
            NavigationManager.NavigateTo($"/eventregistration/{EventId}");
        }

        /// <summary>
        /// Replaces the event marker. It removes old markers, adds one marker with an info window
        /// when the event has non-zero coordinates, then either fits the map to that point or
        /// resets to the default view. Every step runs in one try block with an empty catch, so any
        /// exception, including one from a call made before the map component exists, leaves the
        /// page without a marker rather than stopping the load.
        /// </summary>
        private async Task LoadMapMarker()
        {
            try
            {
                // since we dispose of the markers during refresh, we need to create new ones here
                foreach (var m in _markers)
                {
                    // SetMap(null) removes each marker from the visible map. Clearing the list
                    // alone would drop the references but leave the old markers drawn.
                    await m.SetMap(null);
                }

                _markers.Clear();


                // Assumes LoadData has already set EventEditModel. The coordinates, name, dates
                // and id below are all read from this one model.
                var item = EventEditModel;

                // Zero counts as missing, just like null. For example, Latitude 35.2 with
                // Longitude 0 adds no marker, and the code falls through to the default center and
                // zoom.
                if (item.Latitude == null || item.Latitude == 0 || item.Longitude == null || item.Longitude == 0)
                {
                    // no need to proceed since we dont have a marker coordinate for this facility
                }
                else
                {
                    // Attaches the marker directly to the map through its interop object. The
                    // title falls back to an empty string when the event has no name.
                    var marker =
                        await Marker.CreateAsync(
                            _map1.JsRuntime,
                            new GoogleMarkerOptions
                            {
                                Position = new LatLngLiteral { Lat = item.Latitude.Value, Lng = item.Longitude.Value },
                                Map = _map1.InteropObject,
                                Title = item.Name ?? ""
                            });

                    // Name, facility name and location are HTML-encoded because InfoWindow content
                    // is inserted as HTML. Both dates use the M/d/yy pattern and are read with
                    // .Value, so this path expects them to be set. The link puts the raw
                    // coordinates into a Google Maps search URL.
                    var infoWindowHtml = $"<div style='font-weight:bold;'>{System.Net.WebUtility.HtmlEncode(item.Name)}</div><div>{System.Net.WebUtility.HtmlEncode(item.FacilityName)}</div><div>{item.StartDate.Value.ToString("M/d/yy")} - {item.EndDate.Value.ToString("M/d/yy")}</div><div>{System.Net.WebUtility.HtmlEncode(item.Location)}</div>" +
                                $"<a class='me-3' target='_blank' href='https://www.google.com/maps/search/?api=1&query={item.Latitude.Value},{item.Longitude.Value}'>View on Google Maps</a>";

                    // One info window is created per marker, and it is opened only when that
                    // marker is clicked.
                    var infoWindow = await InfoWindow.CreateAsync(_map1.JsRuntime, new InfoWindowOptions
                    {
                        Content = infoWindowHtml
                    });

                    // The lambda captures this call's marker, item and info window, so the
                    // listener from each refresh opens its own window for the current event.
                    var markerClickListener = await marker.AddListener<MouseEvent>("click", async e =>
                    {
                        // Calls a page-level JS function with a selector built from the event id
                        // with hyphens removed; for example, id "a1-b2" gives ".data-a1b2".
                        await JsRuntime.InvokeVoidAsync("scrollToRow", $".data-{item.Id.Replace("-", "")}");
                        await e.Stop();
                        var content = await marker.GetTitle();
                        await infoWindow.Open(_map1.InteropObject, marker);
                        // The handler runs from a map JS callback rather than a Blazor UI event,
                        // so a re-render is requested explicitly.
                        StateHasChanged();
                    });

                    _markers.Add(marker);
                }


                // An empty list means no usable coordinates were found above, so the else branch
                // returns the map to its initial view.
                if (_markers.Any())
                {
                    // The starting literal and the extending point below use the same coordinate,
                    // so the resulting box covers a single point.
                    var bounds = new LatLngBoundsLiteral(new LatLngLiteral
                    {
                        Lat = item.Latitude.Value,
                        Lng = item.Longitude.Value
                    }, null);

                    var latLng = new LatLngLiteral(item.Latitude.Value, item.Longitude.Value);


                    LatLngBoundsLiteral.CreateOrExtend(ref bounds, latLng);

                    // Fits the map to that point-sized box with a padding of 1.
                    await _map1.InteropObject.FitBounds(bounds, 1);

                    // Fitting a single point can zoom in very far, so the zoom is read back and
                    // capped at 15. For example, a fitted zoom of 21 becomes 15, while 12 is left
                    // alone.
                    var zoom = await _map1.InteropObject.GetZoom();

                    if (zoom > 15)
                    {
                        await _map1.InteropObject.SetZoom(15);
                    }
                }
                else
                {
                    // Same center and zoom as mapOptions in OnInitialized, so an event without
                    // coordinates shows the initial overview.
                    await _map1.InteropObject.SetCenter(new LatLngLiteral { Lat = 40.119168, Lng = -101.025419 });
                    await _map1.InteropObject.SetZoom(4);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fills every field the render methods read, in order: event, splashes, capacities, season
        /// minimums, facility, registration flag and watch state. It then requests a render. A null
        /// event becomes an empty model, so the later lookups run with whatever Id, SeasonId and
        /// FacilityId that empty model carries.
        /// </summary>
        protected async Task LoadData(string eventId)
        {
            var item = await EventService.GetByIdAsync(eventId);
            EventEditModel = item ?? new EventEditModel();
            // Looked up by the model's Id rather than the route value, so it follows whatever the
            // event service returned.
            EventSplashes = await EventSplashService.GetByEventId(EventEditModel.Id);
            // Takes the largest capacity among splashes of each type; for example, Distance Jump
            // splashes of 20 and 25 give 25. The ?? 0 covers a null splash list.
            _djJumpCapacity = EventSplashes?.Where(m => m.SplashType == SplashType.DistanceJump).Max(m => m.Capacity) ?? 0;
            _arJumpCapacity = EventSplashes?.Where(m => m.SplashType == SplashType.AirRetrieve).Max(m => m.Capacity) ?? 0;

            // The qualifier minimums are the event season's jump counts for a nationals invite.
            var season = RequiresQualifier ? await SeasonService.GetById(EventEditModel.SeasonId) : null;
            // For non-qualifier types there is no season lookup, so both minimums fall back to 0.
            _djQMin = season?.DistanceJumpMinimumJumpCountForNationalsInvite ?? 0;
            _arQMin = season?.AirRetrieveMinimumJumpCountForNationalsInvite ?? 0;

            // A missing facility becomes an empty model, so the location and contact sections
            // render blanks instead of dereferencing null.
            var facility = await FacilityService.GetById(EventEditModel.FacilityId);
            FacilityEditModel = facility ?? new FacilityEditModel();

            // Uses the route EventId. The result switches the button text to "Update Registration"
            // and lets registered users pass the deadline check in RenderRegistrationActions.
            IsRegisteredForEvent = await EventRegistrationService.IsRegisteredForEventAsync(eventId);

            // Setting a non-null value here is what makes the watchlist button appear for
            // authorized users.
            _IsWatched = await WatchlistService.IsEventWatched(EventEditModel.Id);

            // Renders the fully loaded page before OnParametersSetAsync goes on to place the map
            // marker.
            StateHasChanged();
        }
        private async Task AddToWatchlist()
        {
            // Opens the confirm modal for this event. The outcome comes back later through
            // ModalClosed into AddToWatchlistClosed, not from this await.
            await _watchlistOptionsConfirmModal.Confirm(WatchlistOptionsConfirmModalType.Event, EventId, null);
        }
        private void AddToWatchlistClosed(bool result)
        {
            // The modal's result becomes the watch state directly: true shows the Remove button on
            // the next render, and false keeps the Add button.
            _IsWatched = result;
        }
        private async Task RemoveFromWatchlist()
        {
            // Unwatches by model Id and then sets the flag to false, so the header switches back
            // to the Add button.
            await WatchlistService.UnwatchEvent(EventEditModel.Id);
            _IsWatched = false;
        }

        private async Task DownloadFile(string originalFileName, string url)
        {
            // Hands the original file name and URL to the page-level DownloadFile JS function. The
            // returned object is ignored.
            await JsRuntime.InvokeAsync<object>("DownloadFile", originalFileName, url);
        }
        #endregion

        /// <summary>
        /// Disposes only the map, and only when its reference was captured during rendering.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_map1 != null)
            {
                await _map1.DisposeAsync();
            }
        }

        #region Rendering

        /// <summary>
        /// Returns raw markup for a section title. The title is inserted without encoding, and
        /// every call in this file passes a fixed literal heading.
        /// </summary>
        private static string SectionHeading(string title) =>
            $"<h4 class=\"text-uppercase w-100\" style=\"border-bottom: 2px solid #595b66;\">{title}</h4>";

        /// <summary>
        /// Wraps the whole page in TelerikLayout and delegates the content to RenderPageContent.
        /// The sequence numbers throughout are fixed literals tied to source positions, which
        /// Blazor's diffing uses to match old and new frames, so they should stay constants when
        /// editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikLayout>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Before data loads, only the map and the watchlist modal render. The map is rendered
        /// unconditionally so _map1 exists and its OnAfterInit can fire while data is still
        /// loading.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            if (EventEditModel != null)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "col-md");
                builder.OpenComponent<HxBreadcrumb>(6);
                builder.AddComponentParameter(7, "Divider", ">");
                builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderBreadcrumbItems);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "style", "height: 300px;");
            // OnAfterInit is wired to AfterMapRender, which is the only place _bounds is created
            // and one of the two places the marker is placed.
            builder.OpenComponent<GoogleMap>(19);
            builder.AddComponentParameter(20, "Id", "map1");
            builder.AddComponentParameter(21, "Options", mapOptions);
            builder.AddComponentParameter(22, "Height", "300px");
            builder.AddComponentParameter(23, "OnAfterInit", EventCallback.Factory.Create(this, AfterMapRender));
            // Stores the rendered GoogleMap instance. LoadMapMarker and DisposeAsync depend on
            // this reference.
            builder.AddComponentReferenceCapture(24, component => _map1 = (GoogleMap)component);
            builder.CloseComponent();
            builder.CloseElement();

            if (EventEditModel != null)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "mt-4 container");

                RenderEventHeader(builder);

                // This guard ensures there is at least one image, which RenderCarouselItems needs
                // for its First fallback.
                if (EventEditModel.EventImages != null && EventEditModel.EventImages.Any())
                {
                    builder.OpenElement(56, "div");
                    builder.AddAttribute(57, "style", "height: 300px;margin-bottom:10px;");
                    builder.OpenComponent<HxCarousel>(58);
                    builder.AddComponentParameter(59, "Indicators", true);
                    builder.AddComponentParameter(60, "Controls", true);
                    builder.AddComponentParameter(61, "Dark", true);
                    // The interval is 10000 milliseconds, so slides advance every 10 seconds.
                    builder.AddComponentParameter(62, "Interval", (int?)10000);
                    builder.AddComponentParameter(63, "CssClass", "text-center h-100");
                    builder.AddAttribute(64, "ChildContent", (RenderFragment)RenderCarouselItems);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Event details go inside the card body through RenderEventDetails.
                builder.OpenComponent<HxCard>(78);
                builder.AddAttribute(79, "BodyTemplate", (RenderFragment)RenderEventDetails);
                builder.CloseComponent();

                builder.CloseElement();
            }

            // Always rendered so its reference is captured before any Add button can call
            // AddToWatchlist; ModalClosed feeds AddToWatchlistClosed.
            builder.OpenComponent<WatchlistOptionsConfirmModal>(330);
            builder.AddComponentParameter(331, "ModalClosed", EventCallback.Factory.Create<bool>(this, AddToWatchlistClosed));
            builder.AddComponentReferenceCapture(332, component => _watchlistOptionsConfirmModal = (WatchlistOptionsConfirmModal)component);
            builder.CloseComponent();
        }

        /// <summary>
        /// Two crumbs: the events list, then this event marked active and linking back to its own
        /// page through the model Id.
        /// </summary>
        private void RenderBreadcrumbItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxBreadcrumbItem>(9);
            builder.AddComponentParameter(10, "Href", "/public/events");
            builder.AddComponentParameter(11, "Text", "Events");
            builder.CloseComponent();

            builder.OpenComponent<HxBreadcrumbItem>(13);
            builder.AddComponentParameter(14, "Href", "/public/event/" + EventEditModel.Id);
            builder.AddComponentParameter(15, "Text", EventEditModel.Name);
            builder.AddComponentParameter(16, "Active", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the event name and date range on the left and, through AuthorizeView, the
        /// watchlist buttons on the right. Anonymous users get an empty fragment.
        /// </summary>
        private void RenderEventHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "mb-4");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "d-flex");

            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "flex-grow-1");
            builder.OpenElement(33, "h2");
            builder.AddAttribute(34, "class", "fw-bold");
            builder.AddContent(35, EventEditModel.Name);
            builder.CloseElement();
            // The null-conditionals let a missing date render as empty text on either side of the
            // dash.
            builder.AddContent(37, EventEditModel.StartDate?.ToLongDateString() + " - " + EventEditModel.EndDate?.ToLongDateString());
            builder.CloseElement();

            builder.OpenElement(39, "div");
            builder.OpenComponent<AuthorizeView>(40);
            builder.AddAttribute(41, "Authorized", (RenderFragment<AuthenticationState>)RenderWatchlistButtons);
            builder.AddAttribute(55, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => emptyBuilder => { }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Chooses among three states of _IsWatched: unknown shows nothing, watched shows a red
        /// Remove button, and not watched shows an Add button with a tooltip.
        /// </summary>
        private RenderFragment RenderWatchlistButtons(AuthenticationState context) => builder =>
        {
            // Still loading, or the watch service has not answered yet.
            if (!_IsWatched.HasValue)
            {
                return;
            }

            // Watched: the Remove button calls RemoveFromWatchlist, and the method returns so the
            // Add button is skipped.
            if (_IsWatched.Value)
            {
                builder.OpenComponent<HxButton>(42);
                builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveFromWatchlist));
                builder.AddComponentParameter(44, "Text", "Remove Event From Watchlist");
                builder.AddComponentParameter(45, "Color", (ThemeColor?)ThemeColor.Danger);
                builder.AddComponentParameter(46, "Icon", (IconBase)BootstrapIcon.Heart);
                builder.CloseComponent();
                return;
            }

            // Not watched: the Add button sits inside a tooltip and opens the confirm modal
            // through AddToWatchlist.
            builder.OpenComponent<HxTooltip>(47);
            builder.AddComponentParameter(48, "Text", "Get notified of important event updates");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(tooltipBuilder =>
            {
                tooltipBuilder.OpenComponent<HxButton>(50);
                tooltipBuilder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddToWatchlist));
                tooltipBuilder.AddComponentParameter(52, "Text", "Add Event To Watchlist");
                tooltipBuilder.AddComponentParameter(53, "Color", (ThemeColor?)ThemeColor.Primary);
                tooltipBuilder.AddComponentParameter(54, "Icon", (IconBase)BootstrapIcon.Heart);
                tooltipBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Puts the primary image first as the active slide, followed by the remaining images in
        /// list order, all at the Medium file-service size.
        /// </summary>
        private void RenderCarouselItems(RenderTreeBuilder builder)
        {
            var images = EventEditModel.EventImages;
            // For images A (not primary) and B (primary), B is shown first and active, then A.
            // When no image is flagged primary, the first image is used.
            var primaryImage = images.FirstOrDefault(m => m.PrimaryImage) ?? images.First();

            builder.OpenComponent<HxCarouselItem>(65);
            builder.AddComponentParameter(66, "Active", true);
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(imageBuilder =>
            {
                imageBuilder.OpenElement(68, "img");
                imageBuilder.AddAttribute(69, "style", "height:300px;");
                imageBuilder.AddAttribute(70, "src", FileServiceImageSizeExtensions.ToFileServiceSize(primaryImage.Url, FileServiceImageSizeExtensions.ImageSizes.Medium));
                imageBuilder.AddAttribute(71, "class", "img-fluid object-fit-cover");
                imageBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // Skips the image already shown as the active slide by comparing Ids.
            foreach (var image in images.Where(m => m.Id != primaryImage.Id))
            {
                builder.OpenComponent<HxCarouselItem>(72);
                builder.AddAttribute(73, "ChildContent", (RenderFragment)(imageBuilder =>
                {
                    imageBuilder.OpenElement(74, "img");
                    imageBuilder.AddAttribute(75, "style", "height:300px;");
                    imageBuilder.AddAttribute(76, "src", FileServiceImageSizeExtensions.ToFileServiceSize(image.Url, FileServiceImageSizeExtensions.ImageSizes.Medium));
                    imageBuilder.AddAttribute(77, "class", "img-fluid object-fit-cover");
                    imageBuilder.CloseElement();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Lays out the card sections in order. A cancelled event shows only location,
        /// registration, contact and the cancelled alert from RenderRegistrationActions.
        /// </summary>
        private void RenderEventDetails(RenderTreeBuilder builder)
        {
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "row gy-4");

            RenderLocation(builder);
            RenderRegistrationInfo(builder);
            RenderContactInfo(builder);

            if (EventEditModel.Status != EventStatus.Cancelled)
            {
                RenderEventNotes(builder);
                RenderEventTypeInfo(builder);

                // A non-null TrialEventId adds the fixed Hydro Dash trial section.
                if (EventEditModel.TrialEventId != null)
                {
                    builder.AddMarkupContent(230, "<section><div class=\"row\"><div class=\"col-12 childSpacing-10\"><h3 class=\"underline\" id=\"hdinfo\">Hydro Dash</h3>\r\n                                            <ul class=\"ul-list\"><li><strong>Hydro Dash</strong> will be offered at this event.  This splash is in the <strong>trial phase</strong>, and <span class=\"important-text\">scores earned at this event will <strong>not</strong> count toward any official JALDEZO titles</span>.</li>\r\n                                                <li>Hydro Dash scores will be tracked in the Member Portal and can be viewed during the trial phase, but please be aware that divisions shown during the 2019 season are tentative and will be fine-tuned as more data is collected.  After the trial phase is over, <strong>all scores will be removed</strong> and participants will start fresh with official splash data for the <strong>2020 season</strong>.</li>\r\n                                                <li>Dogs of any age can participate in this type of splash.</li></ul></div></div></section>");
                }

                // Adds the fixed try-its notice when the event allows them.
                if (EventEditModel.TryIts)
                {
                    builder.AddMarkupContent(231, "<div>" + SectionHeading("Try-Its At This Event") + "\r\n                                    <div class=\"p-2\"><ul class=\"ul-list\"><li>Try-its will be allowed as space permits and during Splashes if no competitors are waiting to jump. Try-its cost <strong>$10.00</strong>.</li></ul></div></div>");
                }

                RenderSchedule(builder);

                // Qualifier types already show the description in Event Notes, so it appears here
                // only for the other types and is never drawn twice.
                if (!RequiresQualifier)
                {
                    builder.OpenElement(252, "div");
                    builder.AddMarkupContent(253, SectionHeading("Other Notes"));
                    builder.OpenElement(254, "div");
                    builder.AddAttribute(255, "class", "p-2");
                    // The cast to MarkupString renders the description's HTML as markup rather
                    // than escaped text.
                    builder.AddContent(256, (MarkupString)EventEditModel.Description);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                RenderEventFiles(builder);
            }

            RenderRegistrationActions(builder);

            builder.CloseElement();
        }

        /// <summary>
        /// The facility name and phone come from the facility model; the street address, city,
        /// state and zip come from the event model.
        /// </summary>
        private void RenderLocation(RenderTreeBuilder builder)
        {
            builder.OpenElement(82, "div");
            builder.AddMarkupContent(83, SectionHeading("Location"));
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "p-2");

            builder.OpenElement(86, "div");
            builder.AddContent(87, FacilityEditModel?.Name);
            builder.CloseElement();

            builder.OpenElement(89, "div");
            builder.AddContent(90, EventEditModel.Address1);
            builder.CloseElement();

            builder.OpenElement(92, "div");
            builder.AddContent(93, EventEditModel.Address2);
            builder.CloseElement();

            builder.OpenElement(95, "div");
            builder.AddContent(96, $"{EventEditModel.City}, {EventEditModel.State}   {EventEditModel.Zip}");
            builder.CloseElement();

            builder.OpenElement(98, "div");
            builder.OpenElement(99, "a");
            builder.AddAttribute(100, "href", "tel:" + FacilityEditModel?.Phone);
            builder.AddContent(101, FacilityEditModel?.Phone);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the registration bullet list. It covers the deadline, invite rules, one of three
        /// price layouts and the payment terms.
        /// </summary>
        private void RenderRegistrationInfo(RenderTreeBuilder builder)
        {
            var item = EventEditModel;

            builder.OpenElement(103, "div");
            builder.AddMarkupContent(104, SectionHeading("Registration"));
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", "p-2");
            builder.OpenElement(107, "ul");
            builder.AddAttribute(108, "class", "ul-list");

            // The deadline is shown as a date with the fixed midnight Central Time wording; no
            // time-zone conversion is done here.
            if (item.RegistrationDeadline.HasValue)
            {
                builder.OpenElement(109, "li");
                builder.AddAttribute(110, "class", "important-text");
                builder.AddContent(111, "Online registration ");
                builder.OpenElement(112, "strong");
                builder.AddContent(113, "closes ");
                builder.AddContent(114, item.RegistrationDeadline.Value.ToString("M/d/yy"));
                builder.AddContent(115, " at midnight");
                builder.CloseElement();
                builder.AddContent(116, " (");
                builder.AddMarkupContent(117, "<span title=\"Central Time (GMT -0500)\">CDT</span>).");
                builder.CloseElement();
            }

            // InviteOnly and EarlyInvite are separate checks, but one value cannot match both, so
            // at most one of the two invite notices is shown.
            if (item.InviteOption == InviteOption.InviteOnly)
            {
                builder.AddMarkupContent(118, "<li class=\"important-text\">An invite is <strong>required</strong> to attend this event. Registration instructions will be sent <strong>via email</strong>.</li>");
            }

            if (item.InviteOption == InviteOption.EarlyInvite)
            {
                builder.AddMarkupContent(119, "<li>Early registration will be available by invite.  Invites are dog-specific, so you will only be able to register qualifying dogs during this time.</li>");
                // During early invite, the public opening line is shown only when an open date is
                // set, as date then time in h:mm tt.
                if (item.RegistrationOpenDate.HasValue)
                {
                    builder.OpenElement(120, "li");
                    builder.AddContent(121, "Registration will open to the public on ");
                    builder.OpenElement(122, "strong");
                    builder.AddContent(123, item.RegistrationOpenDate.Value.ToString("M/d/yy"));
                    builder.AddContent(124, " at ");
                    builder.AddContent(125, item.RegistrationOpenDate.Value.ToString("h:mm tt"));
                    builder.CloseElement();
                    builder.AddContent(126, ".");
                    builder.CloseElement();
                }
            }

            // Chooses the price layout. Qualifier types show PreRegPrice per discipline.
            // Otherwise, equal prices such as 25 and 25 give a single line, while PreRegPrice 20
            // with PricePerSplash 25 gives a pre-registration line plus an on-site line for 25.
            if (RequiresQualifier)
            {
                builder.OpenElement(127, "li");
                builder.AddContent(128, "Price per discipline for this event is ");
                builder.OpenElement(129, "strong");
                builder.AddContent(130, "$");
                builder.AddContent(131, item.PreRegPrice);
                builder.CloseElement();
                builder.AddContent(132, " (USD) per dog. ");
                builder.CloseElement();
                builder.AddMarkupContent(134, "<li class=\"important-text\">A qualifier is <strong>required</strong> to register for this event as well as the required number of jumps for the qualifying discipline.</li>");
            }
            else if (item.PricePerSplash == item.PreRegPrice)
            {
                builder.OpenElement(135, "li");
                builder.AddMarkupContent(136, "Price per splash for this event is ");
                builder.OpenElement(137, "strong");
                builder.AddContent(138, "$");
                builder.AddContent(139, item.PricePerSplash);
                builder.CloseElement();
                builder.AddMarkupContent(140, " (USD) per dog. ");
                if (!item.PrePayRequired)
                {
                    builder.AddMarkupContent(141, "<span>Payment is due upon check-in.</span>");
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(142, "li");
                builder.AddMarkupContent(143, "Pre-registration (online) price per splash for this event is ");
                builder.OpenElement(144, "strong");
                builder.AddContent(145, "$");
                builder.AddContent(146, item.PreRegPrice);
                builder.CloseElement();
                builder.AddMarkupContent(147, " (USD) per dog. ");
                if (!item.PrePayRequired)
                {
                    builder.AddMarkupContent(148, "<span>Payment is due upon check-in.</span>");
                }
                builder.CloseElement();

                // The on-site line is shown only when PricePerSplash is positive, so a price of 0
                // leaves just the pre-registration line.
                if (item.PricePerSplash > 0)
                {
                    builder.OpenElement(149, "li");
                    builder.AddContent(150, "Splashes can be purchased on-site the day of the event for ");
                    builder.OpenElement(151, "strong");
                    builder.AddContent(152, "$");
                    builder.AddContent(153, item.PricePerSplash);
                    builder.CloseElement();
                    builder.AddContent(154, " (USD) per dog.");
                    builder.CloseElement();
                }
            }

            // Qualifier types always show the prepayment notice. Otherwise, events without prepay
            // show check-in payment and the Day of Show limits; for example, capacities 25 and 30
            // read "25 dogs per Splash (Distance Jump), 30 dogs per Splash (Air Retrieve)".
            if (item.PrePayRequired || RequiresQualifier)
            {
                builder.AddMarkupContent(155, "<li><span class=\"important-text\">Payment is <strong>required</strong> to pre-register for this event online.</span></li>");
            }
            else
            {
                builder.AddMarkupContent(156, "<li>Payment is required at check-in for all pre-registered splashes. Refunds will not be issued if you fail to show up for your turn.</li>");
                builder.OpenElement(157, "li");
                builder.AddContent(158, "\"Day of Show\" entries may be available until limits are reached: ");
                builder.AddContent(159, _djJumpCapacity);
                builder.AddContent(160, " dogs per Splash (Distance Jump), ");
                builder.AddContent(161, _arJumpCapacity);
                builder.AddContent(162, " dogs per Splash (Air Retrieve), unless otherwise specified.");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each contact line renders only when the facility value is not null, empty or whitespace,
        /// so a facility with none of them leaves just the heading.
        /// </summary>
        private void RenderContactInfo(RenderTreeBuilder builder)
        {
            builder.OpenElement(164, "div");
            builder.AddMarkupContent(165, SectionHeading("Event Contact Info"));
            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "class", "p-2");

            if (!string.IsNullOrWhiteSpace(FacilityEditModel?.Website))
            {
                builder.OpenElement(168, "div");
                builder.AddContent(169, "Website: ");
                builder.OpenElement(170, "a");
                builder.AddAttribute(171, "href", FacilityEditModel.Website);
                builder.AddAttribute(172, "target", "_blank");
                builder.AddContent(173, FacilityEditModel.Website);
                builder.CloseElement();
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(FacilityEditModel?.Email))
            {
                builder.OpenElement(174, "div");
                builder.AddContent(333, "Contact Email Address: ");
                builder.OpenElement(334, "a");
                builder.AddAttribute(335, "href", "mailto:" + FacilityEditModel.Email);
                builder.AddContent(336, FacilityEditModel.Email);
                builder.CloseElement();
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(FacilityEditModel?.Phone))
            {
                builder.OpenElement(175, "div");
                builder.AddContent(176, "Contact Phone: ");
                builder.OpenElement(177, "strong");
                builder.AddContent(178, FacilityEditModel?.Phone);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Qualifier types show the description as the notes. Other types get a fixed list whose
        /// wording depends on NationalQualifier, MobileDockFacility, JumpCards, PrePayRequired and
        /// JumpsPerSplash.
        /// </summary>
        private void RenderEventNotes(RenderTreeBuilder builder)
        {
            var item = EventEditModel;

            builder.OpenElement(179, "div");
            builder.AddMarkupContent(180, SectionHeading("Event Notes"));

            if (RequiresQualifier)
            {
                builder.OpenElement(181, "div");
                // The description is rendered as raw markup here, the same way as in Other Notes.
                builder.AddContent(182, (MarkupString)item.Description);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(183, "ul");
                builder.AddAttribute(184, "class", "ul-list");

                builder.OpenElement(185, "li");
                builder.AddContent(186, "A JALDEZO Registration Number is required to enter, ");
                builder.OpenElement(187, "a");
                builder.AddAttribute(188, "href", "/Dog/register");
                builder.AddContent(189, "purchase here for $");
                // The link text shows the event's PreRegPrice as the amount.
                builder.AddContent(190, item.PreRegPrice);
                builder.AddContent(191, ".");
                builder.CloseElement();
                builder.CloseElement();

                // National qualifiers get two judged jumps with no practice jump; every other
                // non-qualifier type allows one optional practice jump.
                if (item.Type == EventType.NationalQualifier)
                {
                    builder.AddMarkupContent(192, "<li>Splashes include up to <strong>three minutes</strong> on the dock for <strong>two judged jumps</strong>. There will be no \"practice jumps\".</li>");
                }
                else
                {
                    builder.AddMarkupContent(193, "<li>Splashes include up to <strong>three minutes</strong> on the dock for <strong>one optional practice jump</strong> and <strong>two judged jumps</strong>. You must inform the judge prior to your jump if you want it to be considered a \"practice jump\".</li>");
                }

                if (item.MobileDockFacility)
                {
                    builder.AddMarkupContent(194, "<li>This event is being run by a JALDEZO mobile dock. Info on parking and other event site info can be found on the event description or on our <a href='https://www.facebook.com/example-page/' target=\"_BLANK\">social media page</a>.</li>");
                }

                // Open Splash events describe splash cards, plus a prepayment note when
                // PrePayRequired is set. Other events describe a posted running order instead.
                if (item.JumpCards)
                {
                    builder.AddMarkupContent(195, "<li>This event is an <strong>Open Splash</strong> event. This is done at Portable Dock trials and other shows that have timing conflicts with other dog events. The time for each splash for the day will be set such as 9am for example for all the splashes. You have <strong>between the posted start time and end time</strong> (either before AR starts or the end of the last day, usually 3pm) to complete your splashes for the day. When you check in you will be handed “Splash Cards” for each splash that you pay for. When you are ready to jump during the day, hand a splash card to the wrangler to get put into the running order. It is the handler's responsibility to be sure to be present it before their turn to jump. Please be aware that at many events, the running order board fills very quickly and early in the day. </li>");
                    if (item.PrePayRequired)
                    {
                        builder.AddMarkupContent(196, "<li><strong>Please Note:</strong> You must pay for all pre registered splashes at time of check-in. Any splashes not paid for will be put back into the event's on-site registration availability list and result in a no-show.  If you are registering multiple dogs there will be a no-show for each dog. You are responsible for all pre-registered splashes.</li>");
                    }
                }
                else
                {
                    builder.AddMarkupContent(197, "<li>The jump order is set by a posted running order. Each splash closes 30 minutes prior to start time. Failure to be present at the beginning of the splash can result if the forfeiture of jumping in that splash.</li>");
                }

                builder.OpenElement(198, "li");
                builder.AddContent(199, "Each distance jumping Splash allows ");
                builder.OpenElement(200, "strong");
                // The judged-jump count comes from the event model, not from a fixed number.
                builder.AddContent(201, item.JumpsPerSplash);
                builder.AddContent(202, " judged jumps");
                builder.CloseElement();
                builder.AddContent(203, ", back to back. The longest jump of them will be your Qualifying Score.");
                builder.CloseElement();

                builder.AddMarkupContent(205, "<li>You can earn a Diving Dog Title at this event. You must have five Qualifying Scores within a Division. JALDEZO titles are recognized by the AKC and CKC through their recognition programs. View their applications <a href=\"/web/pdf/JALDEZO-Title-Application-May-2014.pdf\">here (AKC)</a> and <a href=\"https://www.ckc.ca/en/Files/Forms/Shows-Trials/Exhibitors/Title-Application-Form\">here (CKC)</a>.</li>");
                builder.AddMarkupContent(206, "<li>Please read the official JALDEZO Rules, before you attend the Trial.</li>");

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// An exclusive chain: national championship or finals, regionals qualifier, national
        /// qualifier, then the IndependentEventFinals flag, which is checked only when the type
        /// matched none of the earlier ones. Regional championship and finals match none of the
        /// type checks.
        /// </summary>
        private void RenderEventTypeInfo(RenderTreeBuilder builder)
        {
            var type = EventEditModel.Type;

            if (type == EventType.NationalChampionship || type == EventType.NationalFinals)
            {
                builder.OpenElement(207, "section");
                builder.OpenElement(208, "div");
                builder.AddAttribute(209, "class", "row");
                builder.OpenElement(210, "div");
                builder.AddAttribute(211, "class", "col-12 childSpacing-10");
                builder.AddMarkupContent(212, "<h3 class=\"underline\">National Championship Event</h3>");
                builder.AddMarkupContent(213, "<div class=\"important-text\"><strong>This is a National Championship event.</strong></div>");
                builder.OpenElement(214, "ul");
                builder.AddAttribute(215, "class", "ul-list");
                builder.AddMarkupContent(216, "<li>In order to attend this event, your dog will need to have earned an invitation at a <strong>qualifying event </strong>or by satisfying any other condition listed in the Championship Invite Criteria, to earn a <strong>qualifying invite</strong>.</li>");

                builder.OpenElement(217, "li");
                builder.AddContent(218, "The dog will need to have completed the ");
                builder.AddMarkupContent(219, "<strong>required number of jumps</strong> (");
                // Minimums loaded from the season in LoadData; for example, season values of 10
                // and 8 read "10 for Distance Jump or 8 for Air Retrieve".
                builder.AddContent(220, _djQMin);
                builder.AddContent(221, " for Distance Jump or ");
                builder.AddContent(222, _arQMin);
                builder.AddContent(223, " for Air Retrieve) by the end of the season.");
                builder.CloseElement();

                builder.AddMarkupContent(225, "<li>The <strong>Division</strong> under which your dog will attend the championship is determined by the dog's season average at the end of the <?php echo $EventSeason; ?> season.  Splashes will be assigned automatically based on the dog's assigned division.</li>");
                builder.AddMarkupContent(226, "<li>There will be additional awards for <strong>Veteran</strong> dogs at this event (8 years of age or older).</li>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (type == EventType.RegionalsQualifier)
            {
                builder.AddMarkupContent(227, "<section><div class=\"row\"><div class=\"col-12 childSpacing-10\"><h3 class=\"underline\">JALDEZO Regionals Qualifier</h3>\r\n                                            <div class=\"important-text\"><span class=\"inlineIcon\"><svg class=\"fill-svg\"><use xlink:href=\"<?php echo $GLOBALS['SVG_PATH']; ?>#icon-badge\"></use></svg></span>\r\n                                                <strong>This is a qualifier event for the JALDEZO Diving Dog Regionals.</strong></div>\r\n                                            <ul class=\"ul-list\"><li>In order to qualify for Distance Jump, each dog must have a minimum of <strong>three DJ splashes</strong> completed at this event. We then take the <strong>average</strong> of the <strong>top three jumps</strong> from the event for each dog. Only the <strong>top 3 dogs in each division</strong> will receive an automatic Distance Jump invite to the Regionals.</li>\r\n\r\n                                                <li>Jumps in all the Splashes will count towards your JALDEZO/AKC titles.</li>\r\n\r\n                                                <li>The <strong>Air Retrieve</strong>  and <strong>Hydro Dash</strong> qualifier will be based on the highest score achieved at the event.  In both Open &amp; Lap, the <strong>Top 3 Finishers</strong> for each division will earn invites.</li></ul></div></div></section>");
            }
            else if (type == EventType.NationalQualifier)
            {
                builder.AddMarkupContent(228, "<section><div class=\"row\"><div class=\"col-12 childSpacing-10\"><h3 class=\"underline\">National Championship Qualifier</h3>\r\n                                            <div class=\"important-text\"><span class=\"inlineIcon\"><svg class=\"fill-svg\"><use xlink:href=\"<?php echo $GLOBALS['SVG_PATH']; ?>#icon-badge\"></use></svg></span>\r\n                                                <strong>This is a qualifier event for the National Championship.</strong></div>\r\n                                            <ul class=\"ul-list\"><li>In order to qualify for Distance Jump, each dog must have a minimum of <strong>three splashes</strong> completed at this event. We then take the <strong>average</strong> of the <strong>top three jumps</strong> from the event for each dog. Only the <strong>top 5 dogs in each division</strong> will receive an automatic invite to the Showcase.</li>\r\n\r\n                                                <li>Jumps in all the Splashes will count towards your JALDEZO/AKC titles.</li>\r\n\r\n                                                <li>The <strong>Air Retrieve</strong> and <strong>Hydro Dash</strong> qualifier will be based on the highest score achieved at the event.  In both Open &amp; Lap, the <strong>Top 5 Finishers</strong> for each division will earn invites.</li></ul></div></div></section>");
            }
            else if (EventEditModel.IndependentEventFinals)
            {
                builder.AddMarkupContent(229, "<section><div class=\"row\"><div class=\"col-12 childSpacing-10\"><h3 class=\"underline\">Independent Event Finals</h3>\r\n                                            <ul class=\"ul-list\"><li>This event will have an <strong>independent</strong> Facility Finals. The finals will <strong>not</strong> count towards JALDEZO jumps (averages, rankings, etc).</li>\r\n                                                <li>Each facility will determine how many dogs will make the Finals and the awards to be given, if any.</li>\r\n                                                <li>At least 3 jumps are required to participate in independent event finals.</li></ul></div></div></section>");
            }
        }

        /// <summary>
        /// Lists splashes grouped by calendar day under the Schedule heading.
        /// </summary>
        private void RenderSchedule(RenderTreeBuilder builder)
        {
            builder.OpenElement(232, "div");
            builder.AddMarkupContent(233, SectionHeading("Schedule"));
            builder.OpenElement(234, "div");
            builder.AddAttribute(235, "class", "p-2");
            builder.OpenElement(236, "div");
            builder.AddAttribute(237, "class", "childSpacing-10");

            // A null list leaves the heading with no body, while an empty list shows the "not
            // completed" message.
            if (EventSplashes != null)
            {
                if (EventSplashes.Any())
                {
                    // GroupBy keeps the order in which each date first appears, and splashes
                    // within a day keep list order. For example, splashes at 9:00 and 13:00 on one
                    // day and 9:00 the next day form two groups of two and one.
                    foreach (var day in EventSplashes.GroupBy(m => m.SplashDate.Date))
                    {
                        builder.OpenElement(238, "div");
                        builder.OpenElement(239, "strong");
                        // "D" is the long date pattern of the current culture.
                        builder.AddContent(240, day.Key.ToString("D"));
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(242, "ul");
                        builder.AddAttribute(243, "class", "nobullets childSpacing-10");
                        foreach (var splash in day)
                        {
                            builder.OpenElement(244, "li");
                            builder.AddContent(245, splash.SplashDate.ToString("h:mm tt"));
                            builder.AddContent(246, ": Splash #");
                            builder.AddContent(247, splash.SplashNumber);
                            builder.AddContent(248, " (");
                            // Shows the splash type's display attribute text rather than the enum
                            // name.
                            builder.AddContent(249, splash.SplashType.GetDisplayAttribute());
                            builder.AddMarkupContent(250, ")");
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.AddMarkupContent(251, "<p><em>This event's schedule has not been completed yet.</em></p>");
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Lists the facility files as a table with name, size and a download icon, or shows a
        /// muted "No files attached" note.
        /// </summary>
        private void RenderEventFiles(RenderTreeBuilder builder)
        {
            builder.OpenElement(257, "div");
            builder.AddMarkupContent(258, SectionHeading("Event Files"));
            builder.OpenElement(259, "div");
            builder.AddAttribute(260, "class", "row gy-2");
            builder.OpenElement(261, "div");
            builder.AddAttribute(262, "class", "col-12 col-xl-6");

            if (EventEditModel.EventFacilityFiles != null && EventEditModel.EventFacilityFiles.Any())
            {
                builder.OpenElement(263, "table");
                builder.AddAttribute(264, "class", "table table-sm table-striped");
                builder.AddMarkupContent(265, "<tr><th class=\"small\">Name</th>\r\n                                                    <th class=\"small\" style=\"text-align: right;\">Size</th>\r\n                                                    <th class=\"small\" style=\"text-align: right;\"></th></tr>");

                foreach (var file in EventEditModel.EventFacilityFiles)
                {
                    builder.OpenElement(266, "tr");
                    builder.AddAttribute(267, "class", "small");

                    builder.OpenElement(268, "td");
                    builder.AddAttribute(269, "style", "overflow: hidden;text-overflow: ellipsis;white-space: nowrap; max-width: 300px");
                    builder.OpenElement(270, "a");
                    builder.AddAttribute(271, "href", file.Url);
                    builder.AddAttribute(272, "target", "_blank");
                    builder.AddContent(273, file.Name);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(275, "td");
                    builder.AddAttribute(276, "style", "text-align: right;");
                    // The size cell stays empty when the file has no recorded size.
                    if (file.FileSize.HasValue)
                    {
                        builder.AddContent(277, FileHelper.FormatFileSize(file.FileSize.Value));
                    }
                    builder.CloseElement();

                    builder.OpenElement(279, "td");
                    builder.AddAttribute(280, "style", "text-align: right;");
                    builder.OpenComponent<HxTooltip>(281);
                    builder.AddComponentParameter(282, "Text", "Download / View File");
                    builder.AddAttribute(283, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<HxIcon>(284);
                        tooltipBuilder.AddComponentParameter(285, "style", "margin-left: 4px; cursor: pointer;");
                        // The foreach variable is fresh on each iteration, so each icon's callback
                        // downloads its own file.
                        tooltipBuilder.AddComponentParameter(286, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadFile(file.OriginalFileName, file.Url)));
                        tooltipBuilder.AddComponentParameter(287, "Icon", (IconBase)BootstrapIcon.CloudDownload);
                        tooltipBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(288, "<span class=\"small text-muted\">No files attached</span>");
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Checks run in order and the first match wins: cancelled, deadline passed for an
        /// unregistered user, invite-only, registration open, then a future open date. When none
        /// match, nothing is drawn.
        /// </summary>
        private void RenderRegistrationActions(RenderTreeBuilder builder)
        {
            if (EventEditModel.Status == EventStatus.Cancelled)
            {
                builder.AddMarkupContent(289, "<div class=\"row\"><div class=\"col-12\"><div class=\"alert caution\"><h4>This event has been cancelled.</h4></div></div></div>");
                return;
            }

            // Compared against local DateTime.Now. Users already registered skip this block, so
            // they can still reach "Update Registration" when a later branch applies.
            if (EventEditModel.RegistrationDeadline.HasValue && EventEditModel.RegistrationDeadline.Value < DateTime.Now && !IsRegisteredForEvent)
            {
                builder.AddMarkupContent(290, "<div class=\"row\"><div class=\"col-12\"><div class=\"block-caution\">This event is no longer open for registration.</div></div></div>");
                return;
            }

            // Invite-only events show Register or Update Registration to signed-in users and a
            // Login button to anonymous users, whatever the status.
            if (EventEditModel.InviteOption == InviteOption.InviteOnly)
            {
                builder.OpenComponent<AuthorizeView>(291);
                builder.AddAttribute(292, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
                {
                    authorizedBuilder.OpenElement(293, "div");
                    authorizedBuilder.AddAttribute(294, "class", "d-flex flex-row justify-content-center");
                    authorizedBuilder.OpenComponent<HxButton>(295);
                    authorizedBuilder.AddComponentParameter(296, "Color", (ThemeColor?)ThemeColor.Primary);
                    authorizedBuilder.AddComponentParameter(297, "Text", IsRegisteredForEvent ? "Update Registration" : "Register");
                    authorizedBuilder.AddComponentParameter(298, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Register));
                    authorizedBuilder.CloseComponent();
                    authorizedBuilder.CloseElement();
                }));
                builder.AddAttribute(299, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => anonymousBuilder =>
                {
                    anonymousBuilder.OpenComponent<HxButton>(300);
                    anonymousBuilder.AddComponentParameter(301, "Color", (ThemeColor?)ThemeColor.Primary);
                    anonymousBuilder.AddComponentParameter(302, "Text", "Login");
                    // Sends anonymous users to login with the current page URL escaped as
                    // returnUrl, so they come back to this event afterwards.
                    anonymousBuilder.AddComponentParameter(303, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                        NavigationManager.NavigateTo("/account/login?returnUrl=" + Uri.EscapeDataString(NavigationManager.Uri))));
                    anonymousBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (EventEditModel.Status == EventStatus.RegistrationOpen)
            {
                // Open registration shows the same Register or Update Registration button to
                // signed-in users.
                builder.OpenComponent<AuthorizeView>(304);
                builder.AddAttribute(305, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
                {
                    authorizedBuilder.OpenElement(306, "div");
                    authorizedBuilder.AddAttribute(307, "class", "d-flex flex-row justify-content-center");
                    authorizedBuilder.OpenComponent<HxButton>(308);
                    authorizedBuilder.AddComponentParameter(309, "Color", (ThemeColor?)ThemeColor.Primary);
                    authorizedBuilder.AddComponentParameter(310, "Text", IsRegisteredForEvent ? "Update Registration" : "Register");
                    authorizedBuilder.AddComponentParameter(311, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Register));
                    authorizedBuilder.CloseComponent();
                    authorizedBuilder.CloseElement();
                }));
                builder.AddAttribute(312, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => anonymousBuilder =>
                {
                    anonymousBuilder.OpenElement(313, "div");
                    anonymousBuilder.AddAttribute(314, "class", "d-flex flex-row justify-content-center");
                    anonymousBuilder.OpenComponent<HxButton>(315);
                    anonymousBuilder.AddComponentParameter(316, "Color", (ThemeColor?)ThemeColor.Primary);
                    anonymousBuilder.AddComponentParameter(317, "Text", "Login to Register");
                    // The anonymous button also calls Register, going straight to the registration
                    // route rather than the login page.
                    anonymousBuilder.AddComponentParameter(318, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Register));
                    anonymousBuilder.CloseComponent();
                    anonymousBuilder.CloseElement();
                }));
                builder.CloseComponent();
            }
            else if (EventEditModel.RegistrationOpenDate.HasValue)
            {
                // When registration is not open yet, the scheduled open date and time are shown in
                // M/d/yy h:mm tt.
                builder.OpenElement(319, "div");
                builder.AddAttribute(320, "class", "row");
                builder.OpenElement(321, "div");
                builder.AddAttribute(322, "class", "col-12");
                builder.OpenElement(323, "div");
                builder.AddAttribute(324, "class", "block-status");
                builder.OpenElement(325, "p");
                builder.AddContent(326, "Registration for this event will open on ");
                builder.OpenElement(327, "strong");
                builder.AddContent(328, EventEditModel.RegistrationOpenDate.Value.ToString("M/d/yy h:mm tt"));
                builder.CloseElement();
                builder.AddContent(329, ".");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        #endregion

        /// <summary>
        /// Render-mode attribute applied to the page itself, used so the page gets a fixed render
        /// mode through an attribute.
        /// </summary>
        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            /// <summary>
            /// WebAssembly interactivity with prerender off, so OnInitialized and the data loads
            /// run only in the browser.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
        }
    }
}
