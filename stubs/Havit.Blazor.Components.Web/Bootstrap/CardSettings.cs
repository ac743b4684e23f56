// Stand-in for Havit.Blazor (not served by any registry here): card options for a tab panel shown as a card.
namespace Havit.Blazor.Components.Web.Bootstrap;

public class CardSettings
{
    public string BodyCssClass { get; set; }
    public Spacing? Padding { get; set; }
}
