// Stand-in for Havit.Blazor (not served by any registry here): what every input shares: label, value binding, EditContext notification, validation messages.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Havit.Blazor.Components.Web.Bootstrap;

public abstract class HxInputBase<TValue> : ComponentBase, IDisposable
{
    [Parameter] public TValue Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
    [Parameter] public string Label { get; set; }
    [Parameter] public string LabelCssClass { get; set; }
    [Parameter] public string InputCssClass { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool? Enabled { get; set; }
    [Parameter] public ValidationMessageMode? ValidationMessageMode { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object> AdditionalAttributes { get; set; }

    [CascadingParameter] private EditContext CascadedEditContext { get; set; }

    private EditContext _editContext;
    private FieldIdentifier? _field;
    private ValidationMessageStore _parsingMessages;
    private string _parsingError;

    protected string InputId { get; } = "hx" + Guid.NewGuid().ToString("N")[..8];
    protected bool IsEnabled => Enabled != false;

    /// <summary>The expression naming the bound field, for validation.</summary>
    protected virtual Expression<Func<TValue>> FieldExpression => ValueExpression;

    /// <summary>A message of the input itself (e.g. text that is not a number), shown with the validation messages;
    /// as in Blazor's inputs it is kept on the EditContext, so the form stays invalid until the text is corrected.</summary>
    protected string ParsingError
    {
        get => _parsingError;
        set
        {
            if (value != _parsingError && _field is { } id && _editContext != null)
            {
                _parsingMessages ??= new ValidationMessageStore(_editContext);
                _parsingMessages.Clear(id);
                if (value != null)
                {
                    _parsingMessages.Add(id, value);
                }
                _editContext.NotifyValidationStateChanged();
            }
            _parsingError = value;
        }
    }

    protected IEnumerable<string> Messages
    {
        get
        {
            var messages = _field is { } id && _editContext != null ? _editContext.GetValidationMessages(id) : Enumerable.Empty<string>();
            return ParsingError == null || _parsingMessages != null ? messages : messages.Append(ParsingError);
        }
    }

    protected string InvalidClass => Messages.Any() ? "is-invalid" : null;

    protected override void OnParametersSet()
    {
        if (!ReferenceEquals(_editContext, CascadedEditContext))
        {
            DetachEditContext();
            _editContext = CascadedEditContext;
            if (_editContext != null)
            {
                _editContext.OnValidationStateChanged += OnValidationStateChanged;
            }
        }
        _field = CreateField(FieldExpression);
    }

    protected async Task SetValueAsync(TValue value)
    {
        ParsingError = null;
        Value = value;
        await ValueChanged.InvokeAsync(value);
        if (_field is { } field)
        {
            _editContext?.NotifyFieldChanged(field);
        }
    }

    /// <summary>The label above the input, when Label is set.</summary>
    protected RenderFragment LabelMarkup => builder =>
    {
        if (!string.IsNullOrEmpty(Label))
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", InputId);
            builder.AddAttribute(2, "class", CssClasses.Join("form-label", LabelCssClass));
            builder.AddContent(3, Label);
            builder.CloseElement();
        }
    };

    /// <summary>The validation messages of the bound field, below the input.</summary>
    protected RenderFragment MessagesMarkup => builder =>
    {
        var cssClass = ValidationMessageMode == Bootstrap.ValidationMessageMode.Tooltip ? "invalid-tooltip d-block" : "invalid-feedback d-block";
        foreach (var message in Messages)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddContent(2, message);
            builder.CloseElement();
        }
    };

    private static FieldIdentifier? CreateField(Expression<Func<TValue>> expression)
    {
        try
        {
            return expression == null ? null : FieldIdentifier.Create(expression);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    private void OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e) => InvokeAsync(StateHasChanged);

    private void DetachEditContext()
    {
        if (_editContext != null)
        {
            _editContext.OnValidationStateChanged -= OnValidationStateChanged;
        }
    }

    public virtual void Dispose() => DetachEditContext();
}
