/*
 * Builds the app's top-level routing tree. Authentication state is cascaded to everything below
 * it. The Router looks for routable pages in this client's assembly and in the assembly that holds
 * RedirectToLogin. A matched route is rendered by AuthorizeRouteView inside SimpleLayout unless
 * the page names its own layout. Pending authorization, denied authorization and unmatched URLs
 * each fall back to RouterView, with a mode telling it which case applies. A visitor without a
 * signed-in identity who reaches a protected page is sent to login instead of seeing a denial
 * panel.
 */
using GarroLio.TalleTec.Blazor.Admin.Client.Shared;
using GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using static Microsoft.AspNetCore.Components.Routing.Router;

namespace GarroLio.TalleTec.Blazor.Admin.Client
{
    /// <summary>
    /// Router component for this Blazor client app.
    /// </summary>
    public class App : ComponentBase
    {
        /// <summary>
        /// The sequence numbers passed to each call mark fixed positions in the tree, which Blazor
        /// uses to diff one render against the next, so they must stay constant and unique within
        /// this method.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CascadingAuthenticationState>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<Router>(2);
                __builder2.AddAttribute(3, "AppAssembly", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Reflection.Assembly>(typeof(global::GarroLio.TalleTec.Blazor.Admin.Client.Program).Assembly));
                // Adding this assembly lets the router discover routable components defined there
                // alongside the app's own pages.
                __builder2.AddAttribute(4, "AdditionalAssemblies", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::System.Reflection.Assembly>>(new global::System.Reflection.Assembly[] { typeof(global::CloudNimble.Alexis.Auth.Blazor.WebAssembly.RedirectToLogin).Assembly }));
                // With exact matches preferred, a template that matches the whole path wins over a
                // broader template that could also match it.
                __builder2.AddAttribute(5, "PreferExactMatches", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddAttribute(6, "Found", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.RouteData>)(routeData => (__builder3) =>
                {
                    __builder3.OpenComponent<AuthorizeRouteView>(7);
                    __builder3.AddAttribute(8, "RouteData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RouteData>(routeData));
                    // Applied only to matched pages that declare no layout of their own.
                    __builder3.AddAttribute(9, "DefaultLayout", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Type>(typeof(global::GarroLio.TalleTec.Blazor.Admin.Client.Shared.SimpleLayout)));
                    __builder3.AddAttribute(10, "Authorizing", (global::Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<RouterView>(11);
                        __builder4.AddAttribute(12, "RouterMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.RouterView.Mode>(GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.RouterView.Mode.Authorizing));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddAttribute(13, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)(context => (__builder4) =>
                    {
                        // Splits the two denial cases: a user with no authenticated identity is
                        // redirected to login, while a signed-in user who fails authorization gets
                        // the NotAuthorized panel.
                        if (!context.User.Identity.IsAuthenticated)
                        {
                            __builder4.OpenComponent<global::CloudNimble.Alexis.Auth.Blazor.WebAssembly.RedirectToLogin>(14);
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            __builder4.OpenComponent<RouterView>(15);
                            __builder4.AddAttribute(16, "RouterMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.RouterView.Mode>(GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.RouterView.Mode.NotAuthorized));
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                }));
                // Used when no routable component matches the URL, whatever the user's
                // authentication state.
                __builder2.AddAttribute(17, "NotFound", (global::Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<RouterView>(18);
                    __builder3.AddAttribute(19, "RouterMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.RouterView.Mode>(GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout.RouterView.Mode.NotFound));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
