/*
 * Renders a fixed, centered loading indicator: the app logo with ld ld-breath classes above the
 * text "Loading...". It has no parameters or state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    /// <summary>
    /// Displays Loading message.
    /// </summary>
    public partial class Loading :
        ComponentBase
    {

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A single markup block at sequence 0, so the render output never changes.
            builder.AddMarkupContent(0,
                "<div class=\"d-flex align-items-center justify-content-center h-75 w-100\">" +
                "<div class=\"col-6 mx-auto text-center loading\">" +
                "<div><img src=\"images/app-logo.svg\" class=\"ld ld-breath\"></div>" +
                "<div>Loading...</div>" +
                "</div></div>");
        }

    }

}
