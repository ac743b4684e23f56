/*
 * After the first render in the browser, calls a JavaScript function named load once, with the
 * injected client settings as its only argument. Later renders do nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Shared.Config.Settings;

namespace Jaldezo.Client.Components.Generic.Interop
{
    [RaygunJSLoader.WebAssemblyNoPrerenderAttribute]
    public class RaygunJSLoader : ComponentBase
    {
        [Inject] private IJSRuntime JsInterop { get; set; }
        [Inject] private ClientAppSettings Settings { get; set; }

        protected override async void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                // The call is awaited inside an async void override, so the render pipeline does
                // not wait for it to finish.
                await JsInterop.InvokeVoidAsync("load", new object?[]{Settings});
            }
        }

        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
