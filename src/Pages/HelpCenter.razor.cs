/*
 * Renders the help center page, limited to the "user" role, as a PageContainer with a
 * knowledge-base embed and a Contact Us card holding a conversations embed, both marked by
 * data-reamaze-embed attributes. The injected HelpCenterViewModel receives this component's
 * StateHasChanged at initialization. After the first render, the page calls the global
 * Reamaze.reload function through JS interop so the embeds can act on markup that is now in the
 * DOM.
 */
using CloudNimble.EasyAF.Core;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Reflection.Metadata.Ecma335;
using System.Threading.Tasks;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Pages
{
    [Authorize(Roles = "user")]
    [Route("/HelpCenter")]
    public class HelpCenter : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CloudNimble.Blazor.Common.Controls.Metronic.PageContainer>(0);
            __builder.AddAttribute(1, "PageContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // The embed divs are inserted empty, and nothing in this component fills them. The
                // conversations embed carries a fixed subject in data-reamaze-embed-subject.
                __builder2.AddMarkupContent(2, "<div class=\"help-center\"><div class=\"row h-100\"><div class=\"col-xl-9 col-lg-12\"><div data-reamaze-embed=" +
                    "\"kb\"></div></div>\r\n                <div class=\"col-xl-3 col-lg-12\"><div class=\"card\"><div class=\"card-body p-0\"><ul class=\"list-gro" +
                    "up list-group-flush\"><li class=\"list-group-item\"><h2 class=\"font-medium text-inverse\">Contact Us</h2></li>\r\n                                <li clas" +
                    "s=\"list-group-item\"><div data-reamaze-embed=\"conversations\" data-reamaze-embed-subject=\"I need help with something!\"></div></li></ul></div></div></div></d" +
                    "iv></div></div>");
            }
            ));
            __builder.CloseComponent();
        }

        #region Properties

        [Inject] private IJSRuntime JS { get; set; }

        [Inject] private HelpCenterViewModel viewModel { get; set; }

        #endregion

        #region Overridden Methods

        protected override async Task OnInitializedAsync()
        {
            viewModel.StateHasChanged.Action = StateHasChanged;
            await Task.FromResult(0);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The elements exist in the DOM only after rendering, which is why the reload runs
            // here and not in OnInitializedAsync. Limiting it to the first render keeps later
            // re-renders, such as those requested through the view model, from reloading the
            // embeds again.
            if (firstRender)
            {
                await JS.InvokeVoidAsync("Reamaze.reload");
            }
        }

        #endregion

    }
}
