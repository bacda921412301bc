/*
 * Shows its ChildContent in an error-styled WarningPanel only while the host's CurrentState, read
 * as an integer, lies between 900 and 999. Any other state renders nothing.
 */
using GarroLio.TalleTec.Blazor.Admin.Client.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public partial class MintStateErrorPanel :
     MintStatePanelBase
    {

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Tests the enum's numeric value: 950 shows the panel, 1000 does not. Unlike
            // MintStatePanel, there is no IsCorrectChain check.
            if ((int)Parent.CurrentState >= 900 && (int)Parent.CurrentState < 1000)
            {
                builder.OpenComponent<WarningPanel>(0);
                builder.AddAttribute(1, "Severity", Severity.Error);
                builder.AddAttribute(2, "IsVisible", true);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder => panelBuilder.AddContent(4, ChildContent)));
                builder.CloseComponent();
            }
        }

    }

}
