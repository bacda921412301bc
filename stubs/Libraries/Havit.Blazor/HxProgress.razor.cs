// Stand-in for Havit.Blazor.Components.Web.Bootstrap (not served here): HxProgress and HxProgressBar.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Havit.Blazor.Components.Web.Bootstrap
{

    /// <summary>
    /// A progress bar's track, from <see cref="MinValue"/> to <see cref="MaxValue"/>.
    /// </summary>
    public class HxProgress : ComponentBase
    {

        [Parameter] public bool Animated { get; set; }

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? CssClass { get; set; }

        [Parameter] public float MaxValue { get; set; } = 100;

        [Parameter] public float MinValue { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"progress {CssClass}");
            builder.OpenComponent<CascadingValue<HxProgress>>(2);
            builder.AddAttribute(3, "Value", this);
            builder.AddAttribute(4, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

    }

    /// <summary>
    /// A bar filled to <see cref="Value"/> within its <see cref="HxProgress"/>, showing <see cref="Label"/>.
    /// </summary>
    public class HxProgressBar : ComponentBase
    {

        [CascadingParameter] public HxProgress? Progress { get; set; }

        [Parameter] public ThemeColor? Color { get; set; }

        [Parameter] public string? CssClass { get; set; }

        [Parameter] public string? Label { get; set; }

        [Parameter] public float Value { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var min = Progress?.MinValue ?? 0;
            var max = Progress?.MaxValue ?? 100;
            var percent = (Value - min) / (max - min) * 100;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"progress-bar {(Progress?.Animated == true ? "progress-bar-striped progress-bar-animated" : "")} {(Color is null ? "" : "bg-" + Color.ToString()!.ToLowerInvariant())} {CssClass}");
            builder.AddAttribute(2, "role", "progressbar");
            builder.AddAttribute(3, "style", $"width: {percent.ToString(CultureInfo.InvariantCulture)}%");
            builder.AddContent(4, Label);
            builder.CloseElement();
        }

    }

}
