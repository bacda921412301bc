/*
 * Renders ChildContent in a rounded, centered box whose background and text colors come from
 * Severity. Error uses danger, Warning uses warning, and every other value uses info. With
 * IsVisible at its default of false, nothing renders, so callers must set it to true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GarroLio.TalleTec.Blazor.Admin.Client.Models;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public partial class WarningPanel :
     ComponentBase
    {

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool IsVisible { get; set; } = false;

        [Parameter]
        public Severity Severity { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Callers must pass IsVisible as true explicitly; MintProgressPanel and
            // MintStateErrorPanel both do.
            if (!IsVisible)
            {
                return;
            }

            builder.OpenElement(0, "div");
            // Both helpers use the same mapping. For example, Severity.Progress yields
            // "bg-light-info text-info".
            builder.AddAttribute(1, "class", "rounded-xl text-center w-100 p-6 fs-3 fw-bolder mb-7 mt-5 " + GetBackgroundClass() + " " + GetTextClass());
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }

        private string GetBackgroundClass()
            => Severity switch
            {
                Severity.Error => "bg-light-danger",
                Severity.Warning => "bg-light-warning",
                _ => "bg-light-info"
            };

        private string GetTextClass()
            => Severity switch
            {
                Severity.Error => "text-danger",
                Severity.Warning => "text-warning",
                _ => "text-info"
            };

    }

}
