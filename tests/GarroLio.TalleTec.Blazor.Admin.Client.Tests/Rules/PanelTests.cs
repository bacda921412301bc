/*
 * Renders the shared panel components with bUnit and checks the markup each produces. WarningPanel
 * is checked alone for its severity colors and its visibility. MintStatePanel and
 * MintStateErrorPanel are nested as child content of a MintStateHost, whose CurrentState and
 * IsCorrectChain decide which child shows. MintProgressPanel is rendered inside a host and
 * filtered by severity. A MintStatePanel rendered with no host is expected to throw.
 */
using Bunit;
using GarroLio.TalleTec.Blazor.Admin.Client.Shared;
using Microsoft.AspNetCore.Components;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Rules
{

    /// <summary>
    /// Which panels show for a step, and how.
    /// </summary>
    public class PanelTests : BunitContext
    {

        [Theory]
        [InlineData(Severity.Error, "bg-light-danger text-danger")]
        [InlineData(Severity.Warning, "bg-light-warning text-warning")]
        [InlineData(Severity.Info, "bg-light-info text-info")]
        public void A_warning_panel_takes_the_colors_of_its_severity(Severity severity, string classes)
        {
            var panel = Render<WarningPanel>(p => p.Add(c => c.Severity, severity).Add(c => c.IsVisible, true).AddChildContent("Careful"));
            // EndsWith rather than Equal, so the panel may carry other classes, but the severity
            // pair must come last in the class attribute.
            Assert.EndsWith(classes, panel.Find("div").GetAttribute("class"));
            Assert.Equal("Careful", panel.Find("div").TextContent);
        }

        [Fact]
        public void A_hidden_warning_panel_renders_nothing()
            => Assert.Empty(Render<WarningPanel>(p => p.Add(c => c.IsVisible, false).AddChildContent("Careful")).Markup);

        [Theory]
        [InlineData(MintState.UserRegistered, true, "connect")]
        [InlineData(MintState.NftCalculationFinished, true, "mint")]
        [InlineData(MintState.NftCalculationFinished, false, "")]
        [InlineData(MintState.WalletConnected, true, "")]
        public void A_host_shows_the_panel_of_its_state_on_the_right_chain(MintState state, bool isCorrectChain, string shown)
        {
            var host = Render<MintStateHost>(p => p
                .Add(c => c.CurrentState, state)
                .Add(c => c.IsCorrectChain, isCorrectChain)
                .AddChildContent<MintStatePanel>(panel => panel.Add(c => c.VisibleState, MintState.UserRegistered).AddChildContent("connect"))
                .AddChildContent<MintStatePanel>(panel => panel.Add(c => c.VisibleState, MintState.NftCalculationFinished).AddChildContent("mint")));
            // The whole markup is compared: on the right chain only the panel whose VisibleState
            // equals CurrentState renders, so UserRegistered gives "connect". The wrong chain, or
            // a state with no panel such as WalletConnected, gives empty markup.
            Assert.Equal(shown, host.Markup);
            // This holds in every case, even when nothing is shown, so a panel's state is known to
            // the host whether or not it renders.
            Assert.True(host.Instance.HasMintState(MintState.UserRegistered));
        }

        [Theory]
        [InlineData(MintState.NftReservationFailed, true)]
        [InlineData(MintState.NftCalculationFinished, false)]
        public void An_error_panel_shows_while_its_host_is_in_an_error_state(MintState state, bool shown)
        {
            var host = Render<MintStateHost>(p => p
                .Add(c => c.CurrentState, state)
                .AddChildContent<MintStateErrorPanel>(panel => panel.AddChildContent("failed")));
            // NftReservationFailed counts as an error state and shows the panel's content, while
            // NftCalculationFinished does not.
            Assert.Equal(shown, host.Markup.Contains("failed"));
        }

        [Fact]
        public void A_panel_outside_a_host_is_refused()
            => Assert.Throws<ArgumentNullException>(() => Render<MintStatePanel>(p => p.Add(c => c.VisibleState, MintState.UserRegistered)));

        [Theory]
        [InlineData(Severity.Progress, Severity.Progress, "progress-bar")]
        [InlineData(Severity.Error, Severity.Error, "text-danger")]
        [InlineData(Severity.Progress, Severity.Error, null)]
        public void A_progress_panel_shows_messages_of_its_severity(Severity severity, Severity visibleSeverity, string? shownAs)
        {
            var progress = new MintProgress { Severity = severity, DisplayText = "Reserving..." };
            // The host is given no CurrentState, and the panel is expected to show only when
            // MintProgress.Severity equals VisibleSeverity. For example, Progress against Error
            // renders empty markup.
            var host = Render<MintStateHost>(p => p.AddChildContent<MintProgressPanel>(panel => panel
                .Add(c => c.MintProgress, progress)
                .Add(c => c.VisibleSeverity, visibleSeverity)));
            if (shownAs is null)
            {
                Assert.Empty(host.Markup);
                return;
            }
            // The severity decides the markup: Progress renders a progress-bar and Error a
            // text-danger element, each with the display text.
            Assert.Contains(shownAs, host.Markup);
            Assert.Contains("Reserving...", host.Markup);
        }

    }

}
