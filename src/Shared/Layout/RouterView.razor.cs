/*
 * Renders one status paragraph inside a PageContainer, chosen by the RouterMode parameter the
 * parent sets. The three modes are authorization in progress, access denied, and no matching
 * route, and each member of the Mode enum has its own case.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout
{
    public class RouterView : ComponentBase
    {

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<CloudNimble.Blazor.Common.Controls.Metronic.PageContainer>(0);
            __builder.AddAttribute(1, "PageContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // Each case has its own sequence number, so a change of RouterMode between renders
                // replaces the paragraph instead of patching it. A Mode value outside the three
                // named members falls through every case and leaves the container empty.
                switch (RouterMode)
                {
                    case RouterView.Mode.Authorizing:
                        __builder2.AddMarkupContent(2, "<p>Determining session state, please wait...</p>");
                        break;
                    case RouterView.Mode.NotAuthorized:
                        __builder2.AddMarkupContent(3, "<p>You are not authorized to access this resource.</p>");
                        break;
                    case RouterView.Mode.NotFound:
                        __builder2.AddMarkupContent(4, "<p>Sorry, there\'s nothing at this address.</p>");
                        break;
                }
            }
            ));
            __builder.CloseComponent();
        }

        #region Parameters

        /// <summary>
        /// When the parent does not set this parameter, it keeps the default value 0, which is
        /// Authorizing, so the wait message is shown.
        /// </summary>
        [Parameter] public Mode RouterMode { get; set; }
        public enum Mode
        {
            Authorizing,
            NotAuthorized,
            NotFound,
        }

        #endregion

    }
}
