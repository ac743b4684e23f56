/*
 * Renders one dog as a clickable Bootstrap card inside a tooltip, built directly with
 * RenderTreeBuilder instead of markup. BuildRenderTree emits a stylesheet and the tooltip, whose
 * content is RenderCard; the card's header and body templates are RenderHeader and RenderBody.
 * ShowDetails picks between two layouts: the compact card shows the image, name, number and a
 * status badge, while the detailed card also adds DOB, breed and sex rows. Status sets two colors:
 * the badge color is recomputed on each render, and the border color is chosen once in
 * OnInitializedAsync. Clicking the card navigates to the dog's details page.
 */
using Agilx.Extensions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;

namespace Jaldezo.Client.Components.Dogs;

/// <summary>
/// Runs the card only as interactive WebAssembly with no prerender, through the nested attribute at
/// the end of the class.
/// </summary>
[DogCard.RenderModeInteractiveWebAssembly]
public class DogCard : ComponentBase
{
    /// <summary>
    /// Every card instance emits this as raw markup, so the style block repeats once for each card
    /// on the page.
    /// </summary>
    private const string CardBackgroundStyleSheet = "<style>\r\n    .dog-card-background {\r\n        background-image: url('images/dog-card-background.png');\r\n        padding: 6px !important;\r\n    }\r\n</style>\r\n";

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public DogCardViewModel DogModel { get; set; } = new DogCardViewModel();

    [Parameter]
    public bool ShowDetails { get; set; } = false;

    private string CardStyle
    {
        get
        {
            // Compact cards are capped at 300px high and 200px wide; detailed cards are at least
            // 400px high and at most 300px wide. Both draw the border in _borderColor.
            return ShowDetails is false ? $"max-height: 300px; max-width: 200px; margin: 6px; border: solid 2px {_borderColor}; cursor: pointer;" : $"min-height: 400px; max-width: 300px; margin: 10px; border: solid 2px {_borderColor}; cursor: pointer;";
        }
    }

    private string ImageDivStyle
    {
        get
        {
            return ShowDetails is false ? $"height: 100px; text-align: center;" : "height: 200px; text-align: center;";
        }
    }

    private string DogCardDogImageStyle
    {
        get
        {
            return ShowDetails is false ? $"max-height: 100px; box-shadow: rgba(99, 99, 99, 0.8) 0px 1px 4px 0px;" : $"max-height: 200px; max-width: 240px; box-shadow: rgba(99, 99, 99, 0.8) 0px 1px 4px 0px; margin: 10px";
        }
    }

    /// <summary>
    /// This is recomputed on every render, so the badge follows status changes. Inactive and
    /// Retired share Secondary, and any unlisted value gets Info.
    /// </summary>
    private ThemeColor StatusBadgeColor
    {
        get
        {
            return DogModel.Status switch
            {
                DogStatus.Active => ThemeColor.Success,
                DogStatus.Inactive => ThemeColor.Secondary,
                DogStatus.Retired => ThemeColor.Secondary,
                DogStatus.NonCompliant => ThemeColor.Danger,
                DogStatus.InfoNeeded => ThemeColor.Warning,
                DogStatus.Pending => ThemeColor.Primary,
                _ => ThemeColor.Info
            };
        }
    }

    /// <summary>
    /// Starts at the same value as the Active case, so the border matches Active until
    /// OnInitializedAsync runs.
    /// </summary>
    private string _borderColor = "#198754";

    /// <summary>
    /// Picks the border once for each component instance. Inactive and Pending have no case, so
    /// they fall to the default value. Because this runs only once, a later change to
    /// DogModel.Status does not change the border, unlike StatusBadgeColor.
    /// </summary>
    protected override Task OnInitializedAsync()
    {

        switch (DogModel.Status)
        {
            case DogStatus.Active:
                _borderColor = "#198754";
                break;
            case DogStatus.InfoNeeded:
                _borderColor = "#ffc107";
                break;
            case DogStatus.NonCompliant:
                _borderColor = "#dc3545";
                break;
            case DogStatus.Retired:
                _borderColor = "#6c757d";
                break;
            default:
                _borderColor = "#adb5bd";
                break;
        }

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Builds the route from the dog's Id; for example, Id 42 gives /member/dogs/42.
    /// </summary>
    private async Task NavigateToDogDetails()
    {
        NavigationManager.NavigateTo($"/member/dogs/{DogModel.Id}");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each sequence number is fixed to its call site, so the diff can match frames between
        // renders.
        builder.AddMarkupContent(0, CardBackgroundStyleSheet);
        builder.OpenComponent<HxTooltip>(1);
        builder.AddAttribute(2, "Text", $"Click to view {DogModel.CallName}'s details");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderCard);
        builder.CloseComponent();
    }

    private void RenderCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "style", CardStyle);
        builder.AddAttribute(2, "CssClass", "hover-container");
        builder.AddAttribute(3, "BodyCssClass", "dog-card-background");
        // The callback is created with this as its receiver, so the card component re-renders
        // after the navigation handler completes.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToDogDetails));
        builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)RenderHeader);
        builder.AddAttribute(6, "BodyTemplate", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.OpenElement(2, "div");
        builder.OpenElement(3, "span");
        builder.AddContent(4, $"{DogModel.CallName} ");
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "small text-muted");
        builder.AddContent(7, $"(#{DogModel.JaldezoNumber})");
        builder.CloseElement();
        builder.CloseElement();
        // This empty div is the second flex child; with justify-content-between, it keeps the name
        // block at the left edge.
        builder.AddMarkupContent(8, "<div></div>");
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", ImageDivStyle);
        builder.OpenElement(2, "img");
        // When PrimaryImageUrl is null, the card shows the bundled silhouette image instead.
        builder.AddAttribute(3, "src", DogModel.PrimaryImageUrl ?? "images/jumping-dog-silhouette.png");
        builder.AddAttribute(4, "class", "img-fluid");
        builder.AddAttribute(5, "style", DogCardDogImageStyle);
        builder.AddAttribute(6, "alt", "jumping dog");
        builder.CloseElement();
        builder.CloseElement();

        if (ShowDetails)
        {
            // Sequences 7 to 9 each open a region in AddDetailRow, so the helper's own numbers
            // restart at 0 and do not clash with this method's numbers.
            AddDetailRow(builder, 7, "row mt-2", "DOB", BoldText(DogModel.Dob));
            AddDetailRow(builder, 8, "row", "BREED", content =>
            {
                content.OpenElement(0, "div");
                // Long breed names are cut to one line, with an ellipsis at 190px.
                content.AddAttribute(1, "style", "overflow: hidden;text-overflow: ellipsis;white-space: nowrap; max-width: 190px");
                content.AddContent(2, BoldText(DogModel.Breed));
                content.CloseElement();
            });
            AddDetailRow(builder, 9, "row", "SEX", BoldText(DogModel.Sex));
        }

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12");
        builder.OpenComponent<HxBadge>(14);
        builder.AddAttribute(15, "CssClass", "w-100");
        builder.AddAttribute(16, "style", "margin-top: 6px;");
        builder.AddAttribute(17, "Color", (ThemeColor?)StatusBadgeColor);
        // The badge text comes from GetDisplayAttribute on the status.
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(0, DogModel.Status.GetDisplayAttribute())));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps one label and value row in a region numbered by the caller. The label is inserted as
    /// raw markup, and the value is rendered as a fragment in the col-8 column.
    /// </summary>
    private static void AddDetailRow(RenderTreeBuilder builder, int sequence, string rowClass, string label, RenderFragment value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", rowClass);
        builder.AddMarkupContent(2, $"<div class=\"col-4\"><span class=\"small text-muted\">{label}: </span></div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-8");
        builder.AddContent(5, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment that captures value and renders it in a bold span. Taking object lets
    /// values of any type be passed.
    /// </summary>
    private static RenderFragment BoldText(object? value)
    {
        return builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "fw-bold");
            builder.AddContent(2, value);
            builder.CloseElement();
        };
    }

    /// <summary>
    /// Nested subclass of RenderModeAttribute that fixes the mode to WebAssembly with prerender
    /// off, so the card renders only in the browser.
    /// </summary>
    private sealed class RenderModeInteractiveWebAssemblyAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
