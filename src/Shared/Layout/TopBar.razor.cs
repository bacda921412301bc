/*
 * Renders the top bar's right-hand group as one fixed block. The block holds an empty spacer, a
 * button with id kt_activities_toggle that contains an inline 24 by 24 SVG, a user menu trigger
 * that shows a static avatar image, and a button titled "Show aside menu" that Bootstrap's
 * d-lg-none class hides on large screens. The component has no parameters, injected services or
 * state, so every render produces the same output.
 */
using Microsoft.AspNetCore.Components;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout
{
    public class TopBar : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The whole block goes in as a single markup frame, so Blazor treats it as one unit
            // and none of its inner elements can carry C# handlers. The toggles rely on their ids
            // and on the data-kt-menu attributes: trigger on click, attach to parent, placement
            // bottom-end, flip bottom.
            __builder.AddMarkupContent(0, "<div class=\"d-flex align-items-stretch flex-shrink-0\"><div class=\"d-flex align-items-stretch ms-1 ms-lg-3\"></div>\r\n    \r\n    \r\n    <div class=\"d-flex align-items-center ms-1 ms-lg-3\">" +
                "<div class=\"btn btn-icon btn-active-light-primary w-30px h-30px w-md-40px h-md-40px\" id=\"kt_activities_toggle\"><span class=\"svg-icon svg-icon-1\"><svg xmlns=\"http://ww" +
                "w.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"24px\" height=\"24px\" viewBox=\"0 0 24 24\" version=\"1.1\"><g stroke=\"none\" st" +
                "roke-width=\"1\" fill=\"none\" fill-rule=\"evenodd\"><rect x=\"0\" y=\"0\" width=\"24\" height=\"24\"></rect>\r\n                        <rect fill=\"#000000\" opacity=\"0.3" +
                "\" x=\"13\" y=\"4\" width=\"3\" height=\"16\" rx=\"1.5\"></rect>\r\n                        <rect fill=\"#000000\" x=\"8\" y=\"9\" width=\"3\" height=\"11\" rx=\"1.5\"></" +
                "rect>\r\n                        <rect fill=\"#000000\" x=\"18\" y=\"11\" width=\"3\" height=\"9\" rx=\"1.5\"></rect>\r\n                        <rect fill=\"#000000\" x=\"3\" y=" +
                "\"13\" width=\"3\" height=\"7\" rx=\"1.5\"></rect></g></svg></span></div></div>\r\n    \r\n    \r\n    <div class=\"d-flex align-items-center ms-1 ms-lg-3\" id=\"kt_header_user_menu_t" +
                "oggle\"><div class=\"cursor-pointer symbol symbol-30px symbol-md-40px\" data-kt-menu-trigger=\"click\" data-kt-menu-attach=\"parent\" data-kt-menu-placement=\"bo" +
                "ttom-end\" data-kt-menu-flip=\"bottom\"><img src=\"assets/media/avatars/150-1.jpg\" alt=\"metronic\"></div></div>\r\n    \r\n    \r\n    <div class=\"d-flex align-items-c" +
                "enter d-lg-none ms-1 me-1\" title=\"Show aside menu\"><div class=\"btn btn-icon btn-active-light-primary\" id=\"kt_aside_mobile_toggle\"><span class=\"svg-icon svg-ic" +
                "on-2x mt-1\"><i class=\"fad fa-bars\"></i></span></div></div></div>");
        }

    }
}
