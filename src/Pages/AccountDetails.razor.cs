/*
 * Renders the AccountDetails page for principals in the "user" role as a PageContainer whose
 * PageContent, ToolbarContent and ToolbarActions slots each hold fixed text. During initialization
 * it hands its own StateHasChanged to the injected IndexViewModel, so the view model can ask this
 * page to re-render.
 */
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Pages
{
    [Authorize(Roles = "user")]
    [Route("/AccountDetails")]
    public class AccountDetails : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Each integer passed to the builder is a sequence number that Blazor uses to match
            // frames between renders. Each must stay a fixed literal, unique within its builder,
            // and must not be computed.
            __builder.OpenComponent<CloudNimble.Blazor.Common.Controls.Metronic.PageContainer>(0);
            __builder.AddAttribute(1, "PageContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddMarkupContent(2, "<h1>How do you like me now?</h1>");
            }
            ));
            __builder.AddAttribute(3, "ToolbarContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddMarkupContent(4, "\r\n\t\tHi from the left!\r\n\t");
            }
            ));
            __builder.AddAttribute(5, "ToolbarActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddMarkupContent(6, "\r\n\t\tHi from the right!\r\n\t");
            }
            ));
            __builder.CloseComponent();
        }

        [Inject] private IndexViewModel viewModel { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // After this assignment the view model holds a delegate bound to this component
            // instance, so invoking it re-renders this page. The awaited Task.FromResult is
            // already complete, so initialization finishes without yielding.
            viewModel.StateHasChanged.Action = StateHasChanged;
            await Task.FromResult(0);
        }

    }
}
