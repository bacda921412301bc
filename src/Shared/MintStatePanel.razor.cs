/*
 * MintStatePanelBase ties panels to a cascading MintStateHost. On initialization it requires the
 * host to exist, then registers the panel with AddPanel unless it is already listed.
 * MintStatePanel renders its ChildContent only while the host's CurrentState equals VisibleState
 * and IsCorrectChain is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public partial class MintStatePanel :
     MintStatePanelBase
    {

        [Parameter]
        public MintState VisibleState { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both conditions are evaluated on every render. A wrong chain hides the content even
            // when the state matches.
            if (Parent.CurrentState == VisibleState && Parent.IsCorrectChain)
            {
                builder.AddContent(0, ChildContent);
            }
        }

    }

    public partial class MintStatePanelBase :
        ComponentBase
    {

        #region Public Properties

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [CascadingParameter]
        public MintStateHost Parent { get; set; }

        #endregion

        #region Lifecycle Events

        protected override void OnInitialized()
        {
            // Fails fast outside a MintStateHost, because the derived panels read Parent while
            // rendering.
            if (Parent is null)
            {
                throw new ArgumentNullException(nameof(Parent), $"{nameof(MintStatePanel)} must exist within a {nameof(MintStateHost)}.");
            }

            base.OnInitialized();

            // The Contains check keeps this instance from being added to the host's Panels more
            // than once.
            if (!Parent.Panels.Contains(this))
            {
                Parent.AddPanel(this);
            }
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The base render passes ChildContent through unconditionally. The derived panels
            // override it with their own visibility tests.
            builder.AddContent(0, ChildContent);
        }

        #endregion

    }

}
