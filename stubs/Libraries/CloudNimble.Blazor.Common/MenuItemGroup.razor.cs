// Stand-in for CloudNimble.Blazor.Common.Controls.Metronic (not served here): MenuItemGroup and MenuItem.MenuLinkStyle.
using CloudNimble.BlazorEssentials.Navigation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace CloudNimble.Blazor.Common.Controls.Metronic
{

    /// <summary>
    /// A link of the navigation menu.
    /// </summary>
    public class MenuItemGroup : ComponentBase
    {

        #region Parameters

        [Parameter] public NavigationItem? NavigationItem { get; set; }

        [Parameter] public MenuItem.MenuLinkStyle Style { get; set; }

        #endregion

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "menu-item");
            builder.OpenComponent<NavLink>(2);
            builder.AddAttribute(3, "class", "menu-link");
            builder.AddAttribute(4, "href", NavigationItem?.Url);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(b => b.AddContent(6, NavigationItem?.PageTitle)));
            builder.CloseComponent();
            builder.CloseElement();
        }

    }

    /// <summary>
    /// A menu entry.
    /// </summary>
    public class MenuItem
    {

        /// <summary>
        /// How a menu link is drawn.
        /// </summary>
        public enum MenuLinkStyle
        {
            Link
        }

    }

}
