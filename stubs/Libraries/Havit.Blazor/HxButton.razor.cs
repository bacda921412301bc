// Stand-in for Havit.Blazor.Components.Web.Bootstrap (not served here): HxButton.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Havit.Blazor.Components.Web.Bootstrap
{

    /// <summary>
    /// A button that calls <see cref="OnClick"/> while it is enabled.
    /// </summary>
    public class HxButton : ComponentBase
    {

        #region Parameters

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public ThemeColor? Color { get; set; }

        [Parameter] public string? CssClass { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        #endregion

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            // Only Color and CssClass reach the class; Havit's icon, size and spinner options are
            // absent here.
            builder.AddAttribute(2, "class", $"btn {(Color is null ? "" : "btn-" + Color.ToString()!.ToLowerInvariant())} {CssClass}");
            builder.AddAttribute(3, "disabled", !Enabled);
            builder.AddAttribute(4, "onclick", OnClick);
            builder.AddContent(5, ChildContent);
            builder.CloseElement();
        }

    }

}
