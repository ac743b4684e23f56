// Stand-in for Havit.Blazor (not served by any registry here): a checkbox drawn as a Bootstrap switch.
namespace Havit.Blazor.Components.Web.Bootstrap;

public class HxSwitch : HxCheckbox
{
    protected override bool IsSwitch => true;
}
