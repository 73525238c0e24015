// Stand-in for the maker's Blazor framework: what every input control shares (label, binding, validation message).
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace SnkNetBlazor.Controls;

public abstract class SnkControlBase<TModel> : ComponentBase, IDisposable
{
    [CascadingParameter] protected EditContext EditContext { get; set; }
    [Parameter] public TModel Value { get; set; }
    [Parameter] public EventCallback<TModel> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TModel>> ValueExpression { get; set; }
    [Parameter] public Expression<Func<TModel>> ValidationFor { get; set; }
    [Parameter] public string LabelText { get; set; }
    [Parameter] public bool HideLabel { get; set; }
    [Parameter] public bool HidePreSpace { get; set; }
    [Parameter] public bool Required { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public string CssClass { get; set; } = "";
    [Parameter] public string Placeholder { get; set; } = "";
    [Parameter] public string Type { get; set; } = "text";

    protected readonly string Id = "snk" + Guid.NewGuid().ToString("N")[..8];
    EditContext subscribed;

    protected override void OnParametersSet()
    {
        if (subscribed == EditContext)
            return;
        Dispose();
        subscribed = EditContext;
        if (subscribed != null)
            subscribed.OnValidationStateChanged += OnValidationStateChanged;
    }

    void OnValidationStateChanged(object sender, ValidationStateChangedEventArgs e) => InvokeAsync(StateHasChanged);

    protected FieldIdentifier? Field
    {
        get
        {
            var expression = ValidationFor ?? ValueExpression;
            return expression == null ? null : FieldIdentifier.Create(expression);
        }
    }

    /// <summary>LabelText, else the [Display] name of the bound field, else its name.</summary>
    protected string Label
    {
        get
        {
            if (LabelText != null)
                return LabelText;
            var body = (ValidationFor ?? ValueExpression)?.Body;
            var member = (body as MemberExpression ?? (body as UnaryExpression)?.Operand as MemberExpression)?.Member;
            return member?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? member?.Name ?? "";
        }
    }

    protected IEnumerable<string> Messages
    {
        get
        {
            var identifier = Field;
            return EditContext != null && identifier.HasValue ? EditContext.GetValidationMessages(identifier.Value) : Enumerable.Empty<string>();
        }
    }

    protected string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";

    protected async Task SetValueAsync(TModel value)
    {
        Value = value;
        await ValueChanged.InvokeAsync(value);
        if (EditContext != null && Field is FieldIdentifier field)
            EditContext.NotifyFieldChanged(field);
    }

    /// <summary>Takes typed text as the bound type; text that does not convert gives the type's default.</summary>
    protected Task SetTextAsync(string text)
    {
        BindConverter.TryConvertTo<TModel>(text, CultureInfo.InvariantCulture, out var value);
        return SetValueAsync(value);
    }

    public void Dispose()
    {
        if (subscribed != null)
            subscribed.OnValidationStateChanged -= OnValidationStateChanged;
        subscribed = null;
    }
}
