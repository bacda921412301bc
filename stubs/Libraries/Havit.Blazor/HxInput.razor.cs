// Stand-in for Havit.Blazor.Components.Web.Bootstrap (not served here): HxInputCheckbox and HxInputNumber, bound two-way.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Havit.Blazor.Components.Web.Bootstrap
{

    /// <summary>
    /// A checkbox with a label, bound to a <see cref="bool"/>.
    /// </summary>
    public class HxInputCheckbox : ComponentBase
    {

        [Parameter] public string? CssClass { get; set; }

        [Parameter] public string? LabelCssClass { get; set; }

        [Parameter] public RenderFragment? LabelTemplate { get; set; }

        [Parameter] public bool Value { get; set; }

        [Parameter] public EventCallback<bool> ValueChanged { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No validation message is rendered for the checkbox.
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", CssClass);
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "class", "form-check-input");
            builder.AddAttribute(5, "checked", Value);
            builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder<bool>(this, ValueChanged.InvokeAsync, Value));
            builder.CloseElement();
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", $"form-check-label {LabelCssClass}");
            builder.AddContent(9, LabelTemplate);
            builder.CloseElement();
            builder.CloseElement();
        }

    }

    /// <summary>
    /// A number box bound to a <typeparamref name="TValue"/>.
    /// </summary>
    public class HxInputNumber<TValue> : ComponentBase
    {

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public string? InputCssClass { get; set; }

        [Parameter] public TValue? Value { get; set; }

        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders a bare input with no label, hint or validation message, which Havit's input
            // components render around the field.
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "number");
            builder.AddAttribute(2, "class", $"form-control {InputCssClass}");
            builder.AddAttribute(3, "disabled", !Enabled);
            builder.AddAttribute(4, "value", BindConverter.FormatValue(Value, CultureInfo.InvariantCulture));
            builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder<TValue>(this, ValueChanged.InvokeAsync, Value!, CultureInfo.InvariantCulture));
            builder.CloseElement();
        }

    }

}
