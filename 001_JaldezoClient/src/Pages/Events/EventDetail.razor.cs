/*
 * Code-behind for the event detail page. It keeps the event being edited, the lookup lists for its
 * dropdowns and the event's splash rounds, each round's grid component being registered in a
 * dictionary keyed by round Id. Search input is stored in a shared filter model and then used to
 * show or hide those grids. Registration-grid actions call the registration service and then
 * rebind the grid. Printing, file download and map lookup are delegated to JS interop, server URLs
 * and the address service.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.EventSplashes;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Components.Facilities;
using Jaldezo.Client.Components.Generic.Selectors;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.EventImages;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.DogSplashes;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail
{
	/// <summary>
	/// Its Id is the key for image loading, facility files, print URLs and registration navigation,
	/// so those calls assume it is already loaded.
	/// </summary>
	private EventEditModel EventEditModel { get; set; } = new EventEditModel();
	private bool _initialLoad = true;

	/// <summary>
	/// Each round's Id must also be a key in GridComponentRefs, because the show, hide and close
	/// loops index that dictionary directly.
	/// </summary>
	private List<EventSplashGridModel> EventSplashes { get; set; } = new();


	//Component Refs
	private ProvinceSelector ProvinceSelector { get; set; } = new();
	private List<DropdownItem> Secretaries { get; set; } = [];
	private List<DropdownItem> Facilities { get; set; } = [];
	private List<DropdownItem> Seasons { get; set; } = [];
	private List<DivisionGridModel> Divisions { get; set; } = [];
	private EventSummariesModel EventSummaries { get; set; } = new();
	List<DogGridModel> DogsNotCheckedIn = new List<DogGridModel>();
	/// <summary>
	/// The bool Value is what is bound; false is labelled as payment at check-in, true as required.
	/// </summary>
	private List<DropdownItem<bool>> PreRegOptions { get; set; } =
	[
		new DropdownItem<bool>
		{
			Value = false,
			Name = "Disabled (Payment due at check-in)"
		},
		new DropdownItem<bool>
		{
			Value = true,
			Name = "Required"
		}
	];

	private EventSplashGridFilterModel EventSplashGridFilter { get; set; } = new();

	/// <summary>
	/// The three column lists share the first eight columns and differ after Division: jump columns
	/// here, time columns in the next list and grab and miss counts in the last.
	/// </summary>
	private List<string> DogSplashColumns { get; set; } = new()
	{
		"Jaldezo Number", "Call Name", "Qualifiers", "Breed", "Class", "Owner", "Score", "Division", "Paid No Show",
		"No Jump", "Jump 1", "Jump 2"
	};

	private List<string> DogSplashTimeColumns { get; set; } = new()
	{
		"Jaldezo Number", "Call Name", "Qualifiers", "Breed", "Class", "Owner", "Score", "Division", "Time 1", "Time 2",
		"Paid No Show", "No Jump"
	};

	private List<string> DogSplashARColumns { get; set; } = new()
	{
		"Jaldezo Number", "Call Name", "Qualifiers", "Breed", "Class", "Owner", "Score", "Division", "Highest",
		"1st Grab", "1st Miss", "Grabs", "Misses", "VW", "Paid No Show", "No Jump"
	};

	private CloseEventModel CloseEventModel { get; set; } = new();
	/// <summary>
	/// Starts on the "details" tab.
	/// </summary>
	private string _persistentTabId = "details";
	private List<string> _additionalErrors = new List<string>();

	private async Task ShowEventSplashesMatchingSearchText(SplashType splashType)
	{
		// A round matches only when SearchText is non-empty, so an empty search matches nothing
		// and the loop below hides every grid, including rounds of other splash types. Matching is
		// a case-insensitive prefix test on the dog's call name or its Jaldezo number as text, so
		// "12" matches numbers 12 and 1203.
		var matchingEventSplashes = EventSplashes
			.Where(m => m.SplashType == splashType)
			.Where(m => !string.IsNullOrEmpty(SearchText) && m.DogSplashes.Any(s =>
				s.CallName.StartsWith(SearchText, StringComparison.OrdinalIgnoreCase) ||
				s.JaldezoNumber.ToString().StartsWith(SearchText, StringComparison.OrdinalIgnoreCase)))
			.ToList();

		// Loops over every round, not only those of splashType, so rounds of other types are
		// hidden because they never match.
		foreach (var splash in EventSplashes)
		{
			if (matchingEventSplashes.Contains(splash))
			{
				// The indexer throws if a round's Id was never registered; the ?. only covers a
				// stored null reference.
				GridComponentRefs[splash.Id]?.ShowGrid();
			}
			else
			{
				GridComponentRefs[splash.Id]?.HideGrid();
			}
		}

		// Showing and hiding change child component state, so the page re-renders explicitly.
		StateHasChanged();
	}

	private async Task OpenFacilityFiles()
	{
		// The off-canvas reference is null until it has rendered, and the method then does
		// nothing.
		if (FacilityFilePickerOffCanvas == null)
		{
			return;
		}

		await FacilityFilePickerOffCanvas.AddEditFiles(EventEditModel.Id);
	}

	private async Task OpenImageOffCanvas()
	{
		if (EventImageOffCanvas == null)
		{
			return;
		}

		await EventImageOffCanvas.OpenEventImageOffCanvas(EventEditModel.Id);
	}

	public async Task LoadImages()
	{
		// Replaces the whole image list with a fresh fetch instead of merging.
		EventEditModel.EventImages = await EventImageService.GetImagesForEventAsync(EventEditModel.Id);
	}

	/// <summary>
	/// Filled with one grid component per round, keyed by round Id; all show and hide calls go
	/// through it.
	/// </summary>
	private Dictionary<string, EventSplashManualGridComponent> GridComponentRefs =
		new Dictionary<string, EventSplashManualGridComponent>();

	public async Task CloseAllGrids(SplashType splashType)
	{
		// Hides only rounds of the given type; other types keep their visibility.
		foreach (var splash in EventSplashes.Where(m => m.SplashType == splashType))
		{
			GridComponentRefs[splash.Id]?.HideGrid();
		}
	}

	private async Task GeoCodeAddress()
	{
		// The query is built as "{Address1} {City} {State}, {Zip}", so any empty part leaves extra
		// spaces in the string.
		var address =
			await AddressService.SearchAddress(
				$"{EventEditModel.Address1} {EventEditModel.City} {EventEditModel.State}, {EventEditModel.Zip}");

		if (address != null && address.Any())
		{
			// Only the first match is used; latitude and longitude stay unchanged when nothing is
			// found.
			var addressModel = address.First();
			EventEditModel.Latitude = addressModel.Latitude;
			EventEditModel.Longitude = addressModel.Longitude;
			StateHasChanged();
			MessengerService.AddInformation("Location lat/long was found");
		}
		else
		{
			MessengerService.AddError("Location not found");
		}
	}

	private async Task PrintJumpCardsAsync()
	{
		// With Id 42 the URL is "api/Events/PrintJumpCards?id=42&splashId=", with splashId left
		// empty, and it opens in a new browser tab through window.open.
		var obs = "api/Events/PrintJumpCards?id=" + EventEditModel.Id + "&splashId=";
		await JS.InvokeVoidAsync("open", obs, "_blank");
	}

	private async Task PrintRibbonLabelsAsync()
	{
		var obs = "api/Events/PrintRibbonLabels?id=" + EventEditModel.Id + "&splashId=";
		await JS.InvokeVoidAsync("open", obs, "_blank");
	}

	private async Task ReadEventRegItems(GridReadEventArgs args)
	{
		// Combines the grid's paging, sort and filter request with this page's event Id, so the
		// server returns only this event's registrations.
		var filter = new EventRegFilterModel
		{
			DataSourceRequest = args.Request,
			EventId = Id
		};
		var data = await EventRegistrationService.GetEventRegistrationGridAsync(filter);

		// Writes the result into args, which is how the Telerik grid receives its data.
		data.ToTelerikDataClientResult(args);
	}

	private async Task AddNoShow(EventRegistrationGridModel model)
	{
		var doit = await MessageBox.ConfirmAsync("Add No Show", "Are you sure you want to mark " + model.CallName +
		                                                        " as a no show?");
		if (doit)
		{
			// The row model is changed in place before saving, and Rebind then re-reads the grid
			// from the server.
			model.NoShow = true;
			await EventRegistrationService.UpdateEventRegistrationAsync(model);
			_eventRegGrid.Rebind();
		}
	}

	private async Task RemoveNoShow(EventRegistrationGridModel model)
	{
		var doit = await MessageBox.ConfirmAsync("Remove No Show", "Are you sure you want to mark " + model.CallName +
		                                                           " as present?");
		if (doit)
		{
			model.NoShow = false;
			await EventRegistrationService.UpdateEventRegistrationAsync(model);
			_eventRegGrid.Rebind();
		}
	}

	private async Task CheckIn(EventRegistrationGridModel model)
	{
		// The trailing true selects check-in mode, and the escaped current URL lets the
		// registration page return here with its query intact.
		NavigationManager.NavigateTo(
			$"/eventregistration/{EventEditModel.Id}/{model.OwnerId}/{model.DogId}/true?returnUrl={Uri.EscapeDataString(NavigationManager.Uri)}");
	}

	private async Task UnCheckIn(EventRegistrationGridModel model)
	{
		// Runs without confirmation, and it also reloads the splash rounds, not just the
		// registration grid.
		model.CheckedIn = false;
		await EventRegistrationService.UpdateEventRegistrationAsync(model);
		_eventRegGrid.Rebind();
		await GetEventSplashesAsync();
	}

	private async Task CancelEventReg(EventRegistrationGridModel model)
	{
		var doit = await MessageBox.ConfirmAsync("Cancel Registration", "Are you sure you want to cancel " +
		                                                                model.CallName +
		                                                                "'s event registration?");
		if (doit)
		{
			// Deletes the registration by its Id once the user confirms.
			await EventRegistrationService.DeleteAsync(model.Id);
			_eventRegGrid.Rebind();
		}
	}

	private async Task EditRegistration(EventRegistrationGridModel model)
	{
		// Same route as CheckIn but with false, so the registration opens for editing instead of
		// check-in.
		NavigationManager.NavigateTo(
			$"/eventregistration/{EventEditModel.Id}/{model.OwnerId}/{model.DogId}/false?returnUrl={Uri.EscapeDataString(NavigationManager.Uri)}");
	}

	private async Task CheckedOutDogsHideAsync()
	{
		await CheckedOutDogsModal.HideAsync();
	}

	private async Task CheckedOutDogsContinueAsync()
	{
		// The checked-out dogs modal closes first, then the close-event confirmation modal opens.
		await CheckedOutDogsHideAsync();
		await OpenCloseEventConfirmationModalAsync();
	}

	private async Task DownloadFile(string? originalFileName, string? url)
	{
		// Calls the page's JS function "DownloadFile" with the display name and URL; either may be
		// null.
		await JS.InvokeAsync<object>(
			"DownloadFile",
			originalFileName, url);
	}

	private TelerikGrid<EventRegistrationGridModel> _eventRegGrid { get; set; } = new();
	private Havit.Blazor.Components.Web.Bootstrap.CardSettings _cardSettings = new Havit.Blazor.Components.Web.Bootstrap.CardSettings() 
	{ BodyCssClass = "event-tp" };

	private string SearchText
	{
		// Never returns null, so StartsWith in the search filter always gets a string.
		get => EventSplashGridFilter.SearchText ?? "";
		set => EventSplashGridFilter.SearchText = value;
	}

	private bool ShowNotCheckedIn
	{
		get => EventSplashGridFilter.ShowNotCheckedIn;
		set => EventSplashGridFilter.ShowNotCheckedIn = value;
	}

	private async Task OnSearchTextChanged(string text, SplashType splashType)
	{
		// A null from the input is stored as an empty string, which by the matching rule hides
		// every grid.
		SearchText = text ?? "";
		await ShowEventSplashesMatchingSearchText(splashType);
	}

	private async Task OnShowNotCheckedInChanged(bool showNotCheckedIn, SplashType splashType)
	{
		// Only stores the flag and re-renders; unlike a search change, it does not run the show
		// and hide pass over the grids.
		ShowNotCheckedIn = showNotCheckedIn;
		StateHasChanged(); // Manually trigger re-render if necessary
	}
}
