/*
 * Renders a single fixed element with id kt_scrolltop and data-kt-scrolltop set to true, holding a
 * chevron icon. The markup carries no Blazor event handlers, so any scrolling it triggers depends
 * on those attributes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout
{
    public class ScrollTop : ComponentBase
    {

        #region Properties

        [Inject] private IJSRuntime JS { get; set; }

        #endregion

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div id=\"kt_scrolltop\" class=\"scrolltop\" data-kt-scrolltop=\"true\"><span class=\"svg-icon\"><i class=" +
                "\"fad fa-chevron-double-right\"></i></span></div>");
        }

        #region Lifecycle Methods

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
            }
        }

        #endregion

    }
}
