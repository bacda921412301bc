// Stand-in for CloudNimble.Blazor.Common.Controls.Metronic (not served here): PageContainer.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CloudNimble.Blazor.Common.Controls.Metronic
{

    /// <summary>
    /// A page with a toolbar above its content.
    /// </summary>
    public class PageContainer : ComponentBase
    {

        #region Parameters

        [Parameter] public RenderFragment? PageContent { get; set; }

        [Parameter] public RenderFragment? ToolbarContent { get; set; }

        [Parameter] public RenderFragment? ToolbarActions { get; set; }

        #endregion

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "toolbar d-flex justify-content-between");
            builder.OpenElement(2, "div");
            builder.AddContent(3, ToolbarContent);
            builder.CloseElement();
            builder.OpenElement(4, "div");
            builder.AddContent(5, ToolbarActions);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "post d-flex flex-column-fluid");
            builder.AddContent(8, PageContent);
            builder.CloseElement();
        }

    }

}
