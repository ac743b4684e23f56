// Stand-in for Telerik UI for Blazor (not served by any registry here): what the stand-in inputs share, a bound Value.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Telerik.Blazor.Components;

/// <summary>
/// Value / ValueChanged / ValueExpression (so `@bind-Value` works), Enabled and Class. A new value is
/// passed up through ValueChanged and told to the surrounding EditForm, so its validation runs.
/// </summary>
public abstract class StandInInputBase<TValue> : ComponentBase
{
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    [Parameter] public bool Enabled { get; set; } = true;
    [Parameter] public string Class { get; set; }

    [CascadingParameter] private EditContext EditContext { get; set; }

    protected async Task SetValueAsync(TValue value)
    {
        Value = value;
        await ValueChanged.InvokeAsync(value);
        if (EditContext != null && ValueExpression != null)
            EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
    }
}
