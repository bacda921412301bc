/*
 * Renders the header bar: a small-screen logo link, a sidebar-minimize toggle button, the current
 * page title from AppState.CurrentNavItem, an empty nav container and the TopBar component. On
 * initialization it subscribes to AppState.PropertyChanged so that any change to the shared state
 * rerenders the header. Dispose removes that same subscription.
 */
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout
{

    /// <summary>
    /// The header for all page layouts.
    /// </summary>
    public partial class Header :
        ComponentBase,
        IDisposable
    {

        /// <summary>
        /// Shared state whose PropertyChanged event triggers rerenders and whose CurrentNavItem
        /// supplies the title.
        /// </summary>
        [Inject] AppState appState { get; set; }

        /// <summary>
        /// Stored so that Dispose can detach the exact delegate instance. A fresh lambda would not
        /// match, and the subscription would stay attached.
        /// </summary>
        private PropertyChangedEventHandler? appStateChangedHandler;

        #region Lifecycle Events

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // Ignores sender and arguments, so every property change, whichever property it is,
            // causes a rerender.
            appStateChangedHandler = (_, _) => StateHasChanged();
            appState.PropertyChanged += appStateChangedHandler;
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "kt_header");
            // This overload adds a style attribute with no value.
            builder.AddAttribute(2, "style");
            builder.AddAttribute(3, "class", "header align-items-stretch");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container-fluid d-flex align-items-stretch justify-content-between");
            builder.AddMarkupContent(6,
                "<div class=\"d-flex align-items-center flex-grow-0\">" +
                "<a href=\"?page=index\" class=\"d-lg-none\"><img alt=\"Logo\" src=\"assets/media/logos/logo-minimize.svg\" class=\"h-30px\"></a>" +
                "</div>");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex align-items-stretch justify-content-start flex-grow-1");
            builder.AddMarkupContent(9,
                "<div style=\"height: unset;\" class=\"btn btn-icon w-auto ps-0 btn-active-color-primary d-none d-lg-inline-flex me-2 me-lg-5\" " +
                "data-kt-toggle=\"true\" data-kt-toggle-state=\"active\" data-kt-toggle-target=\"body\" data-kt-toggle-name=\"aside-minimize\">" +
                "<span class=\"svg-icon svg-icon-2 rotate-180\"><i class=\"fad fa-arrow-to-left\"></i></span>" +
                "</div>");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex align-items-center me-3");
            builder.OpenElement(12, "h1");
            builder.AddAttribute(13, "class", "d-flex align-items-center text-dark fw-bolder my-1 fs-3");
            // A null CurrentNavItem leaves the h1 empty instead of throwing.
            builder.AddContent(14, appState.CurrentNavItem?.PageTitle);
            // The divider span appears only when the nav item has a Department parameter. The
            // department itself is not rendered here.
            if (appState.CurrentNavItem?.Parameters?.Department != null)
            {
                builder.AddMarkupContent(15, "<span class=\"h-20px border-gray-200 border-start ms-3 mx-2\"></span>");
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(16, "<div class=\"d-flex align-items-stretch\" id=\"kt_header_nav\"></div>");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex align-items-stretch ms-auto flex-shrink-0");
            builder.OpenComponent<TopBar>(19);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Detaches the handler saved at initialization, so later AppState changes stop calling
            // StateHasChanged on this disposed header. If initialization never ran, the handler is
            // null and removing it does nothing.
            appState.PropertyChanged -= appStateChangedHandler;
        }

        #endregion
    }

}
