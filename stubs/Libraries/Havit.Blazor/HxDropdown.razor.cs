// Stand-in for Havit.Blazor.Components.Web.Bootstrap (not served here): the dropdown components.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Havit.Blazor.Components.Web.Bootstrap
{

    /// <summary>
    /// A dropdown: its toggle button opens and closes its menu.
    /// </summary>
    public class HxDropdownButtonGroup : ComponentBase
    {

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? CssClass { get; set; }

        /// <summary>
        /// Whether the menu is open.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Open state lives only in Blazor; unlike Bootstrap's dropdown, a click outside the menu
        /// or on an item does not close it.
        /// </summary>
        internal void Toggle()
        {
            IsOpen = !IsOpen;
            StateHasChanged();
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"btn-group dropdown {CssClass}");
            builder.OpenComponent<CascadingValue<HxDropdownButtonGroup>>(2);
            builder.AddAttribute(3, "Value", this);
            builder.AddAttribute(4, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

    }

    /// <summary>
    /// The button that opens and closes its dropdown.
    /// </summary>
    public class HxDropdownToggleButton : ComponentBase
    {

        [CascadingParameter] public HxDropdownButtonGroup? Dropdown { get; set; }

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? CssClass { get; set; }

        /// <summary>
        /// Accepted but never read, so the offset has no effect here.
        /// </summary>
        [Parameter] public (int Skidding, int Distance)? DropdownOffset { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", $"btn dropdown-toggle {CssClass}");
            builder.AddAttribute(3, "aria-expanded", Dropdown?.IsOpen == true ? "true" : "false");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => Dropdown?.Toggle()));
            builder.AddContent(5, ChildContent);
            builder.CloseElement();
        }

    }

    /// <summary>
    /// The menu of a dropdown, shown while it is open.
    /// </summary>
    public class HxDropdownMenu : ComponentBase
    {

        [CascadingParameter] public HxDropdownButtonGroup? Dropdown { get; set; }

        [Parameter] public DropdownMenuAlignment? Alignment { get; set; }

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? CssClass { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While closed, the menu is left out of the markup entirely rather than hidden by CSS
            // as in Bootstrap.
            if (Dropdown?.IsOpen != true)
            {
                return;
            }
            builder.OpenElement(0, "ul");
            // Only End alignment adds a class; any other value gives the default start alignment.
            builder.AddAttribute(1, "class", $"dropdown-menu show {(Alignment == DropdownMenuAlignment.End ? "dropdown-menu-end" : "")} {CssClass}");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }

    }

    /// <summary>
    /// A heading in a dropdown menu.
    /// </summary>
    public class HxDropdownHeader : ComponentBase
    {

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? CssClass { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", $"dropdown-header {CssClass}");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }

    }

    /// <summary>
    /// An entry of a dropdown menu that calls <see cref="OnClick"/> while it is enabled.
    /// </summary>
    public class HxDropdownItem : ComponentBase
    {

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? CssClass { get; set; }

        [Parameter] public bool Enabled { get; set; } = true;

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "li");
            builder.OpenElement(1, "button");
            builder.AddAttribute(2, "type", "button");
            builder.AddAttribute(3, "class", $"dropdown-item {CssClass}");
            builder.AddAttribute(4, "disabled", !Enabled);
            builder.AddAttribute(5, "onclick", OnClick);
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }

    }

    /// <summary>
    /// A line between the entries of a dropdown menu.
    /// </summary>
    public class HxDropdownDivider : ComponentBase
    {

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
            => builder.AddMarkupContent(0, "<li><hr class=\"dropdown-divider\"></li>");

    }

}
