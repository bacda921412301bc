using System;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Pages.Account
{
    /// <summary>
    /// Page listing the claims of the signed-in user.
    /// </summary>
    [Authorize]
    [Route("/claims")]
    public class Claims : ComponentBase
    {

        #region Rendering

        /// <summary>
        /// Renders the claims table for authorized users, or a login notice otherwise.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literals rather than counters because the diff pairs frames by
            // sequence, so each number must stay tied to one source position across renders.
            builder.OpenComponent<AuthorizeView>(0);

            // The attribute names given with these fragments must match AuthorizeView's parameter
            // names exactly.
            RenderFragment<AuthenticationState> authorized = context => inner => RenderClaimsTable(inner, context);
            builder.AddAttribute(1, "Authorized", authorized);

            RenderFragment<AuthenticationState> notAuthorized = context => inner =>
                inner.AddMarkupContent(13, "\r\n        Login required to review claims.\r\n    ");
            builder.AddAttribute(12, "NotAuthorized", notAuthorized);

            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a table with one row per claim of the current identity.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        /// <param name="state">The current authentication state.</param>
        private static void RenderClaimsTable(RenderTreeBuilder builder, AuthenticationState state)
        {
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-bordered table-striped table-condensed table-responsive");
            builder.AddMarkupContent(4, "<thead><tr><th>Claim Type</th>\r\n                    <th>Claim Value</th></tr></thead>\r\n            ");

            builder.OpenElement(5, "tbody");
            var identity = state.User.Identity as ClaimsIdentity;
            // Every row reuses sequences 6 to 11, so rows are matched by position and cells update
            // in place.
            foreach (var claim in identity.Claims)
            {
                builder.OpenElement(6, "tr");

                builder.OpenElement(7, "td");
                // AddContent emits claim text as encoded text, so it cannot add markup; raw markup
                // here is only constant literals.
                builder.AddContent(8, claim.Type);
                builder.CloseElement();

                builder.AddMarkupContent(9, "\r\n                    ");

                builder.OpenElement(10, "td");
                builder.AddContent(11, claim.Value);
                builder.CloseElement();

                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion

    }

}
