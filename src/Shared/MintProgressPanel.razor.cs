/*
 * Shows one MintProgress entry in one of two ways. If its Severity is Progress, it is a
 * permanently full, animated progress bar labeled with DisplayText. Otherwise it is a WarningPanel
 * styled by that Severity. VisibleSeverity acts as a filter, and when it is set, entries of other
 * severities render nothing. Because the class inherits MintStatePanelBase, it must sit inside a
 * MintStateHost and registers with that host when initialized.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using GarroLio.TalleTec.Blazor.Admin.Client.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public partial class MintProgressPanel :
     MintStatePanelBase
    {

        [Parameter]
        public MintProgress MintProgress { get; set; }

        [Parameter]
        public MintState CurrentMintState { get; set; }

        [Parameter]
        public Severity? VisibleSeverity { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null VisibleSeverity disables the filter. For example, with VisibleSeverity set to
            // Error, a Progress entry returns here and renders empty.
            if (VisibleSeverity.HasValue && VisibleSeverity.Value != MintProgress.Severity)
            {
                return;
            }

            if (MintProgress.Severity == Severity.Progress)
            {
                // Min 0, max 1 and value 1 keep the bar full. The animation, not the fill level,
                // indicates ongoing work.
                builder.OpenComponent<HxProgress>(0);
                builder.AddAttribute(1, "Animated", true);
                builder.AddAttribute(2, "MinValue", 0f);
                builder.AddAttribute(3, "MaxValue", 1f);
                builder.AddAttribute(4, "CssClass", "flex-center flex-grow-1 lh-1 h-70px");
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(progressBuilder =>
                {
                    progressBuilder.OpenComponent<HxProgressBar>(6);
                    progressBuilder.AddAttribute(7, "CssClass", "h-70px fs-4 fw-bolder text-wrap lh-sm px-3 px-md-2");
                    progressBuilder.AddAttribute(8, "Color", ThemeColor.Primary);
                    progressBuilder.AddAttribute(9, "Value", 1f);
                    progressBuilder.AddAttribute(10, "Label", MintProgress.DisplayText);
                    progressBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            // WarningPanel maps Error to danger styling, Warning to warning styling, and any other
            // severity to info styling.
            builder.OpenComponent<WarningPanel>(11);
            builder.AddAttribute(12, "Severity", MintProgress.Severity);
            builder.AddAttribute(13, "IsVisible", true);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(panelBuilder => panelBuilder.AddContent(15, MintProgress.DisplayText)));
            builder.CloseComponent();
        }

    }

}
