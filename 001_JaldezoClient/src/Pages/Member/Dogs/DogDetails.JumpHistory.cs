using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Pages.Dogs;
using static Jaldezo.Client.Pages.Dogs.DogDetail;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.DogHeights;
using Jaldezo.Client.Services.Api.DogImages;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.DogRegistrations;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.DogTitles;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Payments;
using Jaldezo.Shared.Models.SplashJumps;
using Square.WebPaymentsSdk.Models;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Member.Dogs;

#if REPEATS_DOGDETAILS // the attribute set of DogDetails.razor.cs (a route declared twice makes the router throw): not built
[Authorize]
[Route("/member/dogs/{DogId}")]
[Layout(typeof(MainLayout))]
#endif
public partial class DogDetails : ComponentBase {
	[Inject]
	private IJSRuntime JS { get; set; }
	[Inject]
	private IHxMessengerService MessengerService { get; set; }
	[Inject]
	private IHxMessageBoxService MessageBoxService { get; set; }
	[Inject]
	private PaymentService PaymentService { get; set; }
	[Inject]
	private DogInviteService DogInviteService { get; set; }
	[Inject]
	private QualifierService QualifierService { get; set; }
	[Inject]
	private EventRegistrationService EventRegistrationService { get; set; }
	[Inject]
	private DogRegistrationService DogRegistrationService { get; set; }
	[Inject]
	private SplashJumpService SplashJumpService { get; set; }
	[Inject]
	private DogTitleService DogTitleService { get; set; }
	[Inject]
	private BreedService BreedService { get; set; }
	[Inject]
	private DogHeightService DogHeightService { get; set; }
	[Inject]
	private DogImagesService DogImagesService { get; set; }
	[Inject]
	private DogService DogService { get; set; }
	[Inject]
	private NavigationManager NavigationManager { get; set; }

	private int CurrentPage { get; set; } = 1;

	private CardSettings _cardSettings = new CardSettings {
		BodyCssClass = $"dog-tp"
	};

	private List<DropdownItem> Sexes { get; set; } = new List<DropdownItem> {
		new DropdownItem { Name = "M", Value = "M" },
		new DropdownItem { Name = "F", Value = "F" }
	};

	private DogEventRegistrationGridFilterModel _eventRegistrationGridFilterModel = new DogEventRegistrationGridFilterModel();

	/// <summary>
	/// Renders three states from AllJumps: null means data is still loading and shows the loader,
	/// an empty collection shows the "No Jump History" card, and otherwise one tab per discipline.
	/// </summary>
	private void RenderJumpHistory(RenderTreeBuilder builder) {
		if (AllJumps == null) {
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex justify-content-center");
			builder.OpenComponent<TelerikLoaderContainer>(2);
			// Always true on this branch, because the loader only renders while AllJumps is null;
			// the block returns before the tabs are built.
			builder.AddComponentParameter(3, "Visible", AllJumps == null);
			builder.AddComponentParameter(4, "Text", "Please wait...");
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		if (AllJumps.Any()) {
			builder.OpenComponent<HxTabPanel>(5);
			builder.AddComponentParameter(6, "CssClass", "justify-content-center");
			// The first grouping's SplashType string must match the Id given to its HxTab in
			// RenderJumpTabs, or no tab starts active.
			builder.AddComponentParameter(7, "InitialActiveTabId", AllJumps.FirstOrDefault()?.SplashType.ToString());
			// Only the active tab's content is rendered, so the event cards for the other
			// disciplines are built when their tab is selected.
			builder.AddComponentParameter(8, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
			builder.AddComponentParameter(9, "NavVariant", NavVariant.Tabs);
			builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderJumpTabs);
			builder.CloseComponent();
			return;
		}

		builder.OpenComponent<HxCard>(11);
		builder.AddAttribute(12, "BodyTemplate", (RenderFragment)(body => {
			body.AddMarkupContent(13, "<div class=\"w-100 text-center\">No Jump History</div>");
		}));
		builder.CloseComponent();
	}

	private void RenderJumpTabs(RenderTreeBuilder builder) {
		// Sequence numbers 20-24 repeat on every pass; the loop keeps them in one fixed order so
		// the diff still lines up tab by tab.
		foreach (var grouping in AllJumps) {
			string titleCssClass = grouping.SplashType switch {
				SplashType.DistanceJump => "distance-color",
				SplashType.AirRetrieve => "ar-color",
				SplashType.HydroDash => "hd-color",
				_ => ""
			};

			builder.OpenComponent<HxTab>(20);
			// FirstOrDefault returns null when SplashTypesList has no entry for this SplashType,
			// and reading .Name would then throw, so every SplashType found in AllJumps needs a
			// list entry.
			builder.AddComponentParameter(21, "Title", SplashTypes.SplashTypesList.FirstOrDefault(m => m.Value == grouping.SplashType).Name);
			builder.AddComponentParameter(22, "TitleCssClass", titleCssClass);
			// The tab Id is the enum name, the same string passed as InitialActiveTabId.
			builder.AddComponentParameter(23, "Id", grouping.SplashType.ToString());
			builder.AddAttribute(24, "Content", (RenderFragment)(content => RenderGroupingJumps(content, grouping)));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// Adds one card per event in the grouping, and each eventJumps holds the jumps of a single
	/// event.
	/// </summary>
	private void RenderGroupingJumps(RenderTreeBuilder builder, SplashTypeGrouping grouping) {
		foreach (var eventJumps in grouping.Jumps) {
			// Any SplashType other than DistanceJump and AirRetrieve takes the HydroDash styles,
			// unlike the tab title, which uses no class for unmatched values.
			string cardCssClass = grouping.SplashType == SplashType.DistanceJump ? "dj-body-border" : grouping.SplashType == SplashType.AirRetrieve ? "ar-body-border" : "hd-body-border";
			string bodyCssClass = grouping.SplashType == SplashType.DistanceJump ? "dj-background" : grouping.SplashType == SplashType.AirRetrieve ? "ar-background" : "hd-background";
			string tableClass = grouping.SplashType == SplashType.DistanceJump ? "dj-table" : grouping.SplashType == SplashType.AirRetrieve ? "ar-table" : "hd-table";

			builder.OpenComponent<HxCard>(30);
			builder.AddComponentParameter(31, "CssClass", cardCssClass);
			builder.AddComponentParameter(32, "BodyCssClass", bodyCssClass);
			builder.AddComponentParameter(33, "style", "margin-top: 10px;");
			builder.AddAttribute(34, "HeaderTemplate", (RenderFragment)(header => {
				header.OpenElement(35, "div");
				header.AddAttribute(36, "class", "w-100");
				header.OpenElement(37, "h5");
				header.AddAttribute(38, "class", "mb-0 fw-bold");
				// The header takes the event name from the first jump and is empty when the event
				// has no jumps.
				header.AddContent(39, eventJumps.FirstOrDefault()?.EventName);
				header.CloseElement();
				header.CloseElement();
			}));
			// The lambda materialises eventJumps with ToList on every grid data request, so the
			// grid receives a list even when the group is only an enumerable.
			builder.AddAttribute(40, "BodyTemplate", (RenderFragment)(body => RenderSplashJumpGrid(body, tableClass, request => GetGridData(eventJumps.ToList()), grouping.SplashType)));
			builder.CloseComponent();
		}
	}
}
