// Stand-in for Havit.Blazor (not served by any registry here): a submit button, tied by FormId to a form anywhere on the page.
using Microsoft.AspNetCore.Components;

namespace Havit.Blazor.Components.Web.Bootstrap;

public class HxSubmit : HxButton
{
    /// <summary>The id of the form it submits (the button's <c>form</c> attribute).</summary>
    [Parameter] public string FormId { get; set; }

    protected override string ButtonType => "submit";
    protected override string Form => FormId;
    protected override ThemeColor DefaultColor => ThemeColor.Primary;
}
