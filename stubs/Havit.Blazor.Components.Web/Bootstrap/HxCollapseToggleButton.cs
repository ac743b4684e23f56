// Stand-in for Havit.Blazor (not served by any registry here): a button meant to toggle collapses; without Bootstrap's script its OnClick does the work.
using Microsoft.AspNetCore.Components;

namespace Havit.Blazor.Components.Web.Bootstrap;

public class HxCollapseToggleButton : HxButton
{
    /// <summary>The selector of the collapses it toggles; kept for the caller, as no script reads it here.</summary>
    [Parameter] public string CollapseTarget { get; set; }
}
