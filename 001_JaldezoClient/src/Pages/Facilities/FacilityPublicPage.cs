/*
 * Shows the public page for one facility, chosen by the route id, and renders it only in the
 * browser through WebAssembly with no prerender. Each time parameters are set it loads the
 * facility, its upcoming events and the user's watch status, then draws a map, a header, an image
 * carousel, a details card and a watchlist panel that depends on sign-in state. The map marker
 * needs both the loaded data and the map's JavaScript objects, and either can be ready first, so
 * two paths place it: OnParametersSetAsync after loading when _bounds already exists, and
 * AfterMapRender when the data is already there. Watch status starts as null for unknown, and the
 * load, the remove button and the modal's close callback set it to true or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using GoogleMapsComponents;
using GoogleMapsComponents.Maps;
using GoogleMapsComponents.Maps.Coordinates;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Watchlist;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Microsoft.JSInterop;

namespace Jaldezo.Client.Pages.Facilities;

/// <summary>
/// The id stays a string and goes unchanged to the facility, event and watchlist services and to
/// the watchlist modal.
/// </summary>
[Route("/public/facility/{FacilityId}")]
[Layout(typeof(MainLayout))]
[FacilityPublicPage.WebAssemblyNoPrerenderAttribute]
public class FacilityPublicPage : ComponentBase, IAsyncDisposable
{
	[Parameter] public string FacilityId { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private FacilityService FacilityService { get; set; }
	[Inject] private EventService EventService { get; set; }
	[Inject] private WatchlistService WatchlistService { get; set; }
	[Inject] private IJSRuntime JsRuntime { get; set; }
	
	
	
	/// <summary>
	/// Set by the component reference capture when BuildPageContent renders the map, so it is null
	/// until the first render has run.
	/// </summary>
	GoogleMap? _map1;
	MapOptions mapOptions;
	FacilityEditModel FacilityEditModel { get; set; }
	Jaldezo.Client.Components.Watchlist.WatchlistOptionsConfirmModal _watchlistOptionsConfirmModal {get;set;}
	private List<EventEditModel> EventEditModels { get; set; }
	/// <summary>
	/// Only its presence matters: non-null means the map's JavaScript side has initialised and
	/// markers can be created.
	/// </summary>
	private LatLngBounds? _bounds;
	/// <summary>
	/// Holds the markers placed by the last LoadMapMarker call so the next call can take them off
	/// the map; with the code below it has at most one entry.
	/// </summary>
	private List<GoogleMapsComponents.Maps.Marker> _markers = new ();
	private MarkerClustering? _markerClustering;
	private bool _isDisposed = false;
	
	/// <summary>
	/// mapOptions has to exist before the first render, because BuildPageContent passes it to the
	/// map as Options.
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
	
	protected override Task OnAfterRenderAsync(bool firstRender) => base.OnAfterRenderAsync(firstRender);

	private async Task AfterMapRender()
	{
		// Runs only from the map's OnAfterInit callback, so the captured _map1 is already set when
		// it is dereferenced here.
		_bounds = await LatLngBounds.CreateAsync(_map1!.JsRuntime);

		// A null model means LoadData has not finished yet; OnParametersSetAsync places the marker
		// once it does.
		if (FacilityEditModel != null)
		{
			await LoadMapMarker();
		}
	}
	
	/// <summary>
	/// Data is loaded before the marker, because LoadMapMarker reads FacilityEditModel and would
	/// fail if it were still null. The marker waits for the map's JavaScript side (_bounds is set
	/// once it is ready); when the data comes first, AfterMapRender places it.
	/// </summary>
	protected override async Task OnParametersSetAsync()
	{
		await LoadData(FacilityId);
		if (_bounds != null)
		{
			await LoadMapMarker();
		}
	}

	async Task LoadMapMarker()
	{
		// Detaching each old marker before clearing the list keeps a previous facility's pin from
		// staying drawn when new parameters reuse this component.
		foreach (Marker marker in _markers)
		{ 
			await marker.SetMap(null);
		}
		_markers.Clear();
		var item = FacilityEditModel;
		
		// A zero on either coordinate counts as missing, just like null. For example, latitude 0
		// with longitude 12 gives no marker, and the else branch below resets the view.
		if (item.Latitude != null && item.Latitude != 0 && item.Longitude != null && item.Longitude != 0)
		{
			//add map marker
			var marker = await GoogleMapsComponents.Maps.Marker.CreateAsync(_map1.JsRuntime, new GoogleMarkerOptions()
			{
				Position = new GoogleMapsComponents.Maps.LatLngLiteral
					(
						item.Latitude.Value,
						item.Longitude.Value
					),
				Map = _map1.InteropObject,
				Title = item.Name ?? ""
			});

			// The name and location are HTML-encoded because the info window shows this string as
			// HTML. The coordinates go into the search link as they are.
			var info = $"<div style='font-weight:bold;'>{WebUtility.HtmlEncode(item.Name)}</div>" +
			           $"<div>{WebUtility.HtmlEncode(item.Location?.ToString())}</div>" +
			           $"<a class='me-3' target='_blank' href='https://www.google.com/maps/search/?api=1&query={item.Latitude},{item.Longitude}'>View on Google Maps</a>";
			
			var infoWindow = await GoogleMapsComponents.Maps.InfoWindow.CreateAsync(_map1.JsRuntime, new InfoWindowOptions
			{
				Content = info,
				Position = new GoogleMapsComponents.Maps.LatLngLiteral
					{
						Lat = item.Latitude.Value,
						Lng = item.Longitude.Value
					}
			});
			
			// A click calls the page script scrollToRow with a class selector made from the id
			// with its hyphens removed, so id "ab-12" gives ".data-ab12". That function must exist
			// in the page's JavaScript, or InvokeVoidAsync throws. The click event is then stopped
			// and the info window opens anchored to the marker.
			await marker.AddListener<MouseEvent>("click", async e =>
			{
				await JsRuntime.InvokeVoidAsync("scrollToRow", ".data-" + item.Id.Replace("-", ""));
				await e.Stop();
				await marker.GetTitle();
				await infoWindow.Open(_map1.InteropObject, marker);
				StateHasChanged();
			});
			
			_markers.Add(marker);
		}
		
		// The box is built from a single point, so fitting it can zoom in very close. The cap
		// keeps the zoom at 15 or less: a fitted zoom of 20 becomes 15, while 12 is left as it is.
		if (_markers.Any())
		{
			//get all markers boundaries then fit bounds to include all locations
			var bounds = new LatLngBoundsLiteral(new LatLngLiteral
			{
				Lat = item.Latitude.Value,
				Lng = item.Longitude.Value
			});
			LatLngBoundsLiteral.CreateOrExtend(ref bounds, new LatLngLiteral(item.Latitude.Value, item.Longitude.Value));

			await _map1.InteropObject.FitBounds(bounds, 1);

			//get the current zoom, if it's too close, zoom out.
			var zoom = await _map1.InteropObject.GetZoom();
			if (zoom > 15)
			{
				await _map1.InteropObject.SetZoom(15);
			}
		}
		else
		{
			//revert back to center of US...
			await _map1.InteropObject.SetCenter(new GoogleMapsComponents.Maps.LatLngLiteral
			{
				Lat = 40.119168,
				Lng = -101.025419
			});
			// Goes back to the same center and zoom 4 that OnInitialized sets, so a facility with
			// no usable coordinates shows the opening view.
			await _map1.InteropObject.SetZoom(4);
		}

	}
	
	protected async Task LoadData(string facilityId)
	{
		// A missing facility becomes an empty model, so the page still renders with blank fields
		// and LoadMapMarker finds no coordinates.
		var facility = await FacilityService.GetById(facilityId);
		FacilityEditModel = facility ?? new FacilityEditModel();

		var events = await EventService.GetByFacilityId(facilityId) ?? new List<EventEditModel>();
		// Keeps only events that start today or later by local date, sorted earliest first. An
		// event with no start date is dropped, which lets the events list use StartDate.Value
		// without a check.
		EventEditModels = events
			.Where(m => m.StartDate is not null && m.StartDate.Value >= DateOnly.FromDateTime(DateTime.Now))
			.OrderBy(m => m.StartDate)
			.ToList();

		var isWatched = await WatchlistService.IsFacilityWatched(FacilityEditModel.Id);
		_IsWatched = isWatched;
		// Renders as soon as all three calls finish, so the watchlist panel can show its button.
		StateHasChanged();
	}

	/// <summary>
	/// Null until LoadData finishes; while it is null the signed-in panel shows only its heading
	/// and no button.
	/// </summary>
	bool? _IsWatched;
	async Task RemoveFromWatchlist()
	{
		// The flag changes only after the unwatch call completes, so if the call throws the panel
		// keeps showing the remove button.
		await WatchlistService.UnwatchFacility(FacilityEditModel.Id);
		_IsWatched = false;
	}

	/// <summary>
	/// Receives the modal's result when it closes: true shows the facility as watched, false keeps
	/// the add button.
	/// </summary>
	void AddToWatchlistClosed(bool result)
	{
		_IsWatched = result;
	}
	
	async Task AddToWatchlist()
	{
		// The modal reference exists only when the signed-in view has rendered, and that is the
		// only view with this button. The outcome arrives later through ModalClosed, not from this
		// await.
		await _watchlistOptionsConfirmModal.Confirm(WatchlistOptionsConfirmModalType.Facility, FacilityId);
	}
	
	/// <summary>
	/// Disposes the map component only if a render has captured it.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		if (_map1 is not null)
		{
			await _map1.DisposeAsync();
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The whole page is passed to the layout component as its child content.
		builder.OpenComponent<TelerikLayout>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildPageContent);
		builder.CloseComponent();
	}

	private void BuildPageContent(RenderTreeBuilder builder)
	{
		// The breadcrumb reads the model's id and name, so it waits for the model.
		if (FacilityEditModel is not null)
		{
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "row");
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "col-md");
			builder.OpenComponent<HxBreadcrumb>(6);
			builder.AddAttribute(7, "Divider", ">");
			builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildBreadcrumbItems);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
		}

		// The map renders before any data exists, so its JavaScript start-up runs at the same time
		// as LoadData. That is why the marker has two paths for being placed.
		builder.OpenElement(17, "div");
		builder.AddAttribute(18, "style", "height: 300px;");
		builder.OpenComponent<GoogleMap>(19);
		builder.AddAttribute(20, "Id", "map1");
		builder.AddAttribute(21, "Options", mapOptions);
		builder.AddAttribute(22, "Height", "300px");
		// Once the map's JavaScript side is ready it calls AfterMapRender.
		builder.AddAttribute(23, "OnAfterInit", EventCallback.Factory.Create(this, AfterMapRender));
		builder.AddComponentReferenceCapture(24, value => _map1 = (GoogleMap)value);
		builder.CloseComponent();
		builder.CloseElement();

		// Both values are set in LoadData, and the details card lists events without a null check,
		// so the main content waits for both.
		if (FacilityEditModel is not null && EventEditModels is not null)
		{
			builder.OpenElement(25, "div");
			builder.AddAttribute(26, "class", "mt-4 container");

			builder.OpenElement(27, "div");
			builder.AddAttribute(28, "class", "mb-4");
			if (FacilityEditModel.LogoUrl is not null)
			{
				builder.OpenElement(29, "div");
				builder.AddAttribute(30, "style", "float:left;");
				builder.OpenElement(31, "img");
				builder.AddAttribute(32, "style", "height:70px;margin-right:10px;");
				builder.AddAttribute(33, "class", "object-fit-cover");
				builder.AddAttribute(34, "src", FacilityEditModel.LogoUrl);
				builder.AddAttribute(35, "alt", FacilityEditModel.LogoUrl + " Logo");
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.OpenElement(36, "div");
			builder.AddAttribute(37, "style", "float:left;");
			builder.OpenElement(38, "h2");
			builder.AddContent(39, FacilityEditModel.Name);
			builder.CloseElement();
			if (FacilityEditModel.Website is not null)
			{
				builder.OpenElement(40, "div");
				builder.AddAttribute(41, "class", "faciltyLogo");
				builder.OpenElement(42, "a");
				builder.AddAttribute(43, "href", FacilityEditModel.Website);
				builder.AddAttribute(44, "target", "_blank");
				builder.AddContent(45, FacilityEditModel.Website);
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.AddMarkupContent(46, "<div class=\"clearfix\"></div>");
			builder.CloseElement();

			// BuildCarouselItems calls First() when no image is flagged primary, so the carousel
			// is rendered only when the list has at least one image.
			if (FacilityEditModel.FacilityImages is not null && FacilityEditModel.FacilityImages.Any())
			{
				builder.OpenElement(47, "div");
				builder.AddAttribute(48, "style", "height: 300px;margin-bottom:10px;");
				builder.OpenComponent<HxCarousel>(49);
				builder.AddAttribute(50, "Indicators", true);
				builder.AddAttribute(51, "Controls", true);
				builder.AddAttribute(52, "Dark", true);
				builder.AddAttribute(53, "Interval", (int?)10000);
				builder.AddAttribute(54, "CssClass", "text-center h-100");
				builder.AddAttribute(55, "ChildContent", (RenderFragment)BuildCarouselItems);
				builder.CloseComponent();
				builder.CloseElement();
			}

			builder.OpenComponent<HxCard>(69);
			builder.AddAttribute(70, "BodyTemplate", (RenderFragment)BuildFacilityDetails);
			builder.CloseComponent();

			builder.OpenComponent<AuthorizeView>(117);
			// The authentication context is ignored; each state gets a fixed fragment.
			builder.AddAttribute(118, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildWatchlistAuthorized));
			builder.AddAttribute(143, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => BuildWatchlistNotAuthorized));
			builder.CloseComponent();

			builder.CloseElement();
		}
	}

	private void BuildBreadcrumbItems(RenderTreeBuilder builder)
	{
		builder.OpenComponent<HxBreadcrumbItem>(9);
		builder.AddAttribute(10, "Href", "/public/facilities");
		builder.AddAttribute(11, "Text", "Facilities");
		builder.CloseComponent();
		builder.OpenComponent<HxBreadcrumbItem>(13);
		builder.AddAttribute(14, "Href", "/public/facility/" + FacilityEditModel.Id);
		builder.AddAttribute(15, "Text", FacilityEditModel.Name);
		builder.AddAttribute(16, "Active", true);
		builder.CloseComponent();
	}

	private void BuildCarouselItems(RenderTreeBuilder builder)
	{
		// The image flagged primary comes first and is the active slide. If none is flagged, the
		// first image in the list takes its place.
		var primaryImage = FacilityEditModel.FacilityImages.FirstOrDefault(m => m.PrimaryImage) ?? FacilityEditModel.FacilityImages.First();

		builder.OpenComponent<HxCarouselItem>(56);
		builder.AddAttribute(57, "Active", true);
		builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(59, "img");
			content.AddAttribute(60, "style", "height:300px;");
			content.AddAttribute(61, "src", FileServiceImageSizeExtensions.ToFileServiceSize(primaryImage.Url, FileServiceImageSizeExtensions.ImageSizes.Medium));
			content.AddAttribute(62, "class", "img-fluid object-fit-cover");
			content.CloseElement();
		}));
		builder.CloseComponent();

		// The primary image is left out here by Id so it is not shown twice; any other image with
		// the same Id is left out as well.
		foreach (var image in FacilityEditModel.FacilityImages.Where(m => m.Id != primaryImage.Id))
		{
			builder.OpenComponent<HxCarouselItem>(63);
			builder.AddAttribute(64, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenElement(65, "img");
				content.AddAttribute(66, "style", "height:300px;");
				content.AddAttribute(67, "src", FileServiceImageSizeExtensions.ToFileServiceSize(image.Url, FileServiceImageSizeExtensions.ImageSizes.Medium));
				content.AddAttribute(68, "class", "img-fluid object-fit-cover");
				content.CloseElement();
			}));
			builder.CloseComponent();
		}
	}

	private void BuildFacilityDetails(RenderTreeBuilder builder)
	{
		builder.OpenElement(71, "div");
		builder.AddAttribute(72, "class", "row gy-4");

		builder.OpenElement(73, "div");
		builder.AddMarkupContent(74, "<h4 class=\"text-uppercase w-100\" style=\"border-bottom: 2px solid #595b66;\">Location</h4>");
		builder.OpenElement(75, "div");
		builder.AddAttribute(76, "class", "p-2");
		builder.OpenElement(77, "div");
		builder.AddContent(78, FacilityEditModel?.Name);
		builder.CloseElement();
		builder.OpenElement(80, "div");
		builder.AddContent(81, FacilityEditModel.Address1);
		builder.CloseElement();
		builder.OpenElement(83, "div");
		builder.AddContent(84, FacilityEditModel.AdditionalAddressInfo);
		builder.CloseElement();
		builder.OpenElement(86, "div");
		builder.AddContent(87, $"{FacilityEditModel.City}, {FacilityEditModel.State}   {FacilityEditModel.Zip}");
		builder.CloseElement();
		builder.OpenElement(89, "div");
		builder.OpenElement(90, "a");
		builder.AddAttribute(91, "href", "tel:" + FacilityEditModel?.Phone);
		builder.AddContent(92, FacilityEditModel?.Phone);
		builder.CloseElement();
		builder.CloseElement();
		builder.OpenElement(94, "ul");
		builder.AddAttribute(95, "class", "mt-2 ul-list");
		builder.OpenElement(96, "li");
		builder.AddContent(97, "This is an ");
		builder.OpenElement(98, "em");
		// Any LocationType other than Indoor is shown as "Outdoor".
		builder.AddContent(99, FacilityEditModel.LocationType == LocationType.Indoor ? "Indoor" : "Outdoor");
		builder.AddContent(100, " Facility");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(102, "div");
		builder.AddMarkupContent(103, "<h4 class=\"text-uppercase w-100\" style=\"border-bottom: 2px solid #595b66;\">Upcoming Events</h4>");
		builder.OpenElement(104, "div");
		builder.AddAttribute(105, "class", "p-2");
		if (EventEditModels.Any())
		{
			foreach (var e in EventEditModels)
			{
				builder.OpenElement(106, "div");
				builder.OpenElement(107, "a");
				builder.AddAttribute(108, "href", "/public/event/" + e.Id);
				builder.AddAttribute(109, "target", "_blank");
				builder.AddContent(110, e.Name);
				builder.CloseElement();
				builder.AddMarkupContent(111, "<span> on </span>");
				builder.OpenElement(112, "span");
				builder.AddAttribute(113, "class", "fw-bold");
				// Value is safe here because LoadData removed events with no start date. The
				// format gives month/day/two-digit year with no leading zeros.
				builder.AddContent(114, e.StartDate.Value.ToString("M/d/yy"));
				builder.CloseElement();
				builder.CloseElement();
			}
		}
		else
		{
			builder.AddMarkupContent(115, "<div>Sorry, there are no events currently scheduled at this facility...</div>");
		}
		builder.CloseElement();
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildWatchlistAuthorized(RenderTreeBuilder builder)
	{
		builder.OpenComponent<HxAlert>(119);
		builder.AddAttribute(120, "Color", ThemeColor.Info);
		builder.AddAttribute(121, "ChildContent", (RenderFragment)(content =>
		{
			content.AddMarkupContent(122, "<h3 class=\"w-100 text-center\">New Event Email Notification</h3>");
			// Shows no message or button until the watch status is known.
			if (_IsWatched.HasValue)
			{
				if (_IsWatched.Value)
				{
					content.AddMarkupContent(123, "<div>You've added this facility to your <a href=\"/watchlist\">Watchlist</a></div>");
					content.OpenElement(124, "div");
					content.AddAttribute(125, "class", "mt-3 w-100 text-center");
					content.OpenComponent<HxButton>(126);
					content.AddAttribute(127, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveFromWatchlist));
					content.AddAttribute(128, "Text", "Remove Facility From Watchlist");
					content.AddAttribute(129, "Color", (ThemeColor?)ThemeColor.Danger);
					content.AddAttribute(130, "Icon", BootstrapIcon.Heart);
					content.CloseComponent();
					content.CloseElement();
				}
				else
				{
					content.AddMarkupContent(131, "<div>Want to be notified whenever a new event is approved at this facility? Click the <b>Add To Watchlist</b> button to add it to your list of <a href=\"/watchlist\">Favorite Facilities</a>. You'll receive an email or text notification whenever a new event is available.</div>");
					content.OpenElement(132, "div");
					content.AddAttribute(133, "class", "mt-3 w-100 text-center");
					content.OpenComponent<HxButton>(134);
					content.AddAttribute(135, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddToWatchlist));
					content.AddAttribute(136, "Text", "Add Facility To Watchlist");
					content.AddAttribute(137, "Color", (ThemeColor?)ThemeColor.Primary);
					content.AddAttribute(138, "Icon", BootstrapIcon.Heart);
					content.CloseComponent();
					content.CloseElement();
				}
			}
		}));
		builder.CloseComponent();

		// The modal is rendered inside the signed-in view, and its reference is captured for
		// AddToWatchlist.
		builder.OpenComponent<WatchlistOptionsConfirmModal>(140);
		builder.AddAttribute(141, "ModalClosed", EventCallback.Factory.Create<bool>(this, AddToWatchlistClosed));
		builder.AddComponentReferenceCapture(142, value => _watchlistOptionsConfirmModal = (WatchlistOptionsConfirmModal)value);
		builder.CloseComponent();
	}

	/// <summary>
	/// Static because it uses no page state; a signed-out visitor is only pointed to the login
	/// page.
	/// </summary>
	private static void BuildWatchlistNotAuthorized(RenderTreeBuilder builder)
	{
		builder.OpenComponent<HxAlert>(144);
		builder.AddAttribute(145, "Color", ThemeColor.Info);
		builder.AddAttribute(146, "ChildContent", (RenderFragment)(content =>
		{
			content.AddMarkupContent(147, "<h3 class=\"w-100 text-center\">New Event Email Notification</h3>");
			content.AddMarkupContent(148, "<div>Want to be notified whenever a new event is approved at this facility? <a href=\"/account/login\">Log In</a> with your JALDEZO account and click the <b>Add To Watchlist</b> button to add it to your list of <b>watched Facilities</b>. You'll receive an email or text notification whenever a new event is available.</div>");
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Puts interactive WebAssembly rendering with prerender off on the page, so the services and
	/// the map's JavaScript interop run only in the browser.
	/// </summary>
	private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
	{
		public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
	}
}
