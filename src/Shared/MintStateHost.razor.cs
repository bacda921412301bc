/*
 * A container that cascades itself to its child content, so panels can register through AddPanel.
 * HasMintState reports whether any registered MintStatePanel shows a given state. Each
 * registration re-renders the host.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public partial class MintStateHost :
        ComponentBase
    {

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public MintState CurrentState { get; set; }

        [Parameter]
        public bool IsCorrectChain { get; set; }

        public List<MintStatePanelBase> Panels { get; private set; } = new();

        public bool HasMintState(MintState mintState)
            => Panels.OfType<MintStatePanel>().Any(c => c.VisibleState == mintState);

        internal void AddPanel(MintStatePanelBase panel)
        {
            Panels.Add(panel);
            // Re-renders so the host reflects the newly added panel.
            StateHasChanged();
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<MintStateHost>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(valueBuilder => valueBuilder.AddContent(3, ChildContent)));
            builder.CloseComponent();
        }

    }

}
