using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Jaldezo.Client;

/// <summary>
/// Renders the component as interactive WebAssembly, prerendered or not.
/// </summary>
public sealed class RenderModeInteractiveWebAssemblyAttribute(bool prerender) : RenderModeAttribute
{
    public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender);
}
