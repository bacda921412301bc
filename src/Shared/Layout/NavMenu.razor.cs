/*
 * Renders the sidebar. The logo links home and resets the current navigation item to the first
 * one. The menu groups the nav items the user may see by category, each group under an optional
 * header. The component re-renders whenever any AppState property changes. After the first render
 * it starts the page scripts that turn the data-kt attributes into a drawer, a scroll area and a
 * menu.
 */
using CloudNimble.BlazorEssentials;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout
{
    public class NavMenu : ComponentBase
    {

        #region Properties

        /// <summary>
        /// Source of NavItems and CurrentNavItem, and of the change events that re-render this
        /// menu.
        /// </summary>
        [Inject] private AppState appState { get; set; }

        [Inject] private IJSRuntime JS { get; set; }

        #endregion

        /// <summary>
        /// Sequence numbers are fixed positions that Blazor uses to diff renders, so they must stay
        /// unique and unchanged within this method.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "id", "kt_aside");
            __builder.AddAttribute(2, "class", "aside aside-dark aside-hoverable");
            // The data-kt-drawer attributes are read by KTDrawer.init in OnAfterRenderAsync. For
            // example, the activate value makes the aside a drawer by default and turns it off at
            // the lg breakpoint.
            __builder.AddAttribute(3, "data-kt-drawer", "true");
            __builder.AddAttribute(4, "data-kt-drawer-name", "aside");
            __builder.AddAttribute(5, "data-kt-drawer-activate", "{default: true, lg: false}");
            __builder.AddAttribute(6, "data-kt-drawer-overlay", "true");
            __builder.AddAttribute(7, "data-kt-drawer-width", "{default:\'200px\', \'300px\': \'250px\'}");
            __builder.AddAttribute(8, "data-kt-drawer-direction", "start");
            __builder.AddAttribute(9, "data-kt-drawer-toggle", "#kt_aside_mobile_toggle");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "aside-logo flex-column-auto pt-5 pb-5");
            __builder.AddAttribute(12, "id", "kt_aside_logo");
            __builder.OpenComponent<NavLink>(13);
            __builder.AddAttribute(14, "href", "");
            // Assumes NavItems holds at least one entry, since clicking the logo reads index 0.
            __builder.AddAttribute<MouseEventArgs>(15, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, () => appState.CurrentNavItem = appState.NavItems[0]));
            __builder.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddMarkupContent(17, "<img alt=\"Logo\" src=\"/assets/media/logos/logo-default-dark.svg\" class=\"max-h-50px logo-default\">\r\n            " +
                    "<img alt=\"Logo\" src=\"/assets/media/logos/logo-minimize-dark.svg\" class=\"max-h-50px logo-minimize\">");
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\r\n    \r\n    \r\n    ");
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "aside-menu flex-column-fluid");
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "hover-scroll-overlay-y my-5 my-lg-5");
            __builder.AddAttribute(23, "id", "kt_aside_menu_wrapper");
            __builder.AddAttribute(24, "data-kt-scroll", "true");
            __builder.AddAttribute(25, "data-kt-scroll-activate", "{default: false, lg: true}");
            __builder.AddAttribute(26, "data-kt-scroll-height", "auto");
            // KTScroll sizes this wrapper from the logo and footer elements named here, which is
            // why those elements carry matching ids.
            __builder.AddAttribute(27, "data-kt-scroll-dependencies", "#kt_aside_logo, #kt_aside_footer");
            __builder.AddAttribute(28, "data-kt-scroll-wrappers", "#kt_aside_menu");
            __builder.AddAttribute(29, "data-kt-scroll-offset", "0");
            __builder.OpenElement(30, "div");
            __builder.AddAttribute(31, "class", "menu menu-column menu-title-gray-800 menu-state-title-primary menu-state-icon-primary men" +
                "u-state-bullet-primary menu-arrow-gray-500");
            __builder.AddAttribute(32, "id", "kt_aside_menu");
            __builder.AddAttribute(33, "data-kt-menu", "true");
            // IsFixed makes children receive AppState once, without tracking it for changes.
            // Updates reach this menu through PropertyChanged instead.
            __builder.OpenComponent<CascadingValue<AppState>>(34);
            __builder.AddAttribute(35, "Value", appState);
            __builder.AddAttribute(36, "IsFixed", true);
            __builder.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(38);
                __builder2.AddAttribute(39, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                    // Filters to the items visible to the current user, then groups by Category in
                    // first-seen order. For example, categories "", "Admin", "Admin" produce two
                    // groups: one with no header and one headed Admin.
                    foreach (var group in appState.NavItems.Where(c => c.IsVisibleToUser(context.User)).GroupBy(c => c.Category))
                    {
                        // A blank category gets no header, and its items render directly.
                        if (!String.IsNullOrWhiteSpace(group.Key))
                        {
                            __builder3.OpenElement(40, "div");
                            __builder3.AddAttribute(41, "class", "menu-item");
                            // Keying the header by category lets diffing match headers correctly
                            // when groups appear or disappear between renders.
                            __builder3.SetKey(group.Key);
                            __builder3.OpenElement(42, "div");
                            __builder3.AddAttribute(43, "class", "menu-content pt-8 pb-2");
                            __builder3.OpenElement(44, "span");
                            __builder3.AddAttribute(45, "class", "menu-section text-muted text-uppercase fs-8 ls-1");
                            __builder3.AddContent(46, group.Key);
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                            __builder3.CloseElement();
                        }
                        // This IsVisible check runs after the per-user filter, so an item must
                        // pass both to render.
                        foreach (var item in group.Where(c => c.IsVisible))
                        {
                            __builder3.OpenComponent<CloudNimble.Blazor.Common.Controls.Metronic.MenuItemGroup>(47);
                            __builder3.AddAttribute(48, "NavigationItem", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CloudNimble.BlazorEssentials.Navigation.NavigationItem>(item));
                            __builder3.AddAttribute(49, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<CloudNimble.Blazor.Common.Controls.Metronic.MenuItem.MenuLinkStyle>(default(CloudNimble.Blazor.Common.Controls.Metronic.MenuItem.MenuLinkStyle)));
                            __builder3.CloseComponent();
                        }
                    }
                }
                ));
                // Users who are not authorized get an empty menu.
                __builder2.AddAttribute(50, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                {
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(51, "\r\n    \r\n    \r\n    <div class=\"aside-footer flex-column-auto\" id=\"kt_aside_footer\"></div>");
            __builder.CloseElement();
        }

        #region Lifecycle Methods

        protected override async Task OnInitializedAsync()
        {
            // Any AppState property change, such as CurrentNavItem, triggers a re-render of the
            // menu.
            appState.PropertyChanged += (sender, e) =>
            {
                StateHasChanged();
            };
            await Task.FromResult(0);
        }

        /// <summary>
        /// The scripts run only after the first render, because they need these elements in the
        /// DOM. Drawer, scroll, toggle and menu are initialized before the aside layout script.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await JS.InvokeVoidAsync("window.KTDrawer.init");
                await JS.InvokeVoidAsync("window.KTScroll.init");
                await JS.InvokeVoidAsync("window.KTToggle.init");
                await JS.InvokeVoidAsync("window.KTMenu.init");
                await JS.InvokeVoidAsync("window.KTLayoutAside.init");
            }
        }

        #endregion

    }
}
