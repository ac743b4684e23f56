// Stand-in for Telerik UI for Blazor (not served by any registry here): one step of the stepper, which registers with it and renders nothing.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components;

public class StepperStep : ComponentBase
{
    [CascadingParameter] private TelerikStepper Stepper { get; set; }

    [Parameter] public string Label { get; set; }

    protected override void OnInitialized() => Stepper?.AddStep(this);
}
