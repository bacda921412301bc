/*
 * Renders the Countdown component with bUnit. The tests check its banner text for a set and an
 * unset next date, that it calls CountdownExpiredAction when the time runs out, and that two
 * banners keep separate timers. They also check that a banner whose sale needs no timer, or that
 * has been removed, never calls the action. The timing tests run on real time: they wait up to
 * five seconds for an expiry, and two and a half seconds to show that none happens.
 */
using Bunit;
using GarroLio.Lunar.Core.Models;
using GarroLio.TalleTec.Blazor.Admin.Client.Shared;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Rules
{

    /// <summary>
    /// The countdown banner to the next sale.
    /// </summary>
    public class CountdownTests : BunitContext
    {

        [Theory]
        [InlineData(185430.5, "The Genesis sale starts in 2 days, 3 hours, 30 minutes, 30 seconds.")]
        [InlineData(null, "The Genesis sale starts soon.")]
        public void The_banner_tells_the_time_to_the_sale(double? seconds, string text)
        {
            var status = new AssetSaleSummary { DisplayName = "Genesis", NextDate = seconds is null ? null : DateTimeOffset.UtcNow.AddSeconds(seconds.Value) };
            Assert.Equal(text, Render<Countdown>(p => p.Add(c => c.Status, status)).Find("span").TextContent);
        }

        [Fact]
        public async Task The_banner_calls_its_action_when_the_time_is_up()
        {
            var expired = new TaskCompletionSource();
            var status = new AssetSaleSummary { DisplayName = "Genesis", RequiresTimer = true, NextDate = DateTimeOffset.UtcNow.AddSeconds(1) };
            Render<Countdown>(p => p.Add(c => c.Status, status).Add(c => c.CountdownExpiredAction, () => expired.TrySetResult()));
            // WhenAny returns the expired task only if the action ran within five seconds of a
            // one-second countdown.
            Assert.Same(expired.Task, await Task.WhenAny(expired.Task, Task.Delay(5000)));
        }

        [Fact]
        public async Task Each_banner_counts_on_its_own_timer()
        {
            var expired = new TaskCompletionSource();
            var first = Render<Countdown>(p => p.Add(c => c.Status, new AssetSaleSummary { RequiresTimer = true, NextDate = DateTimeOffset.UtcNow.AddDays(1) }));
            Render<Countdown>(p => p.Add(c => c.Status, new AssetSaleSummary { RequiresTimer = true, NextDate = DateTimeOffset.UtcNow.AddSeconds(1) })
                .Add(c => c.CountdownExpiredAction, () => expired.TrySetResult()));
            // The first banner is re-rendered with an empty status; the second must still expire,
            // which shows that its timer does not depend on the first banner's.
            first.Render(p => p.Add(c => c.Status, new AssetSaleSummary()));
            Assert.Same(expired.Task, await Task.WhenAny(expired.Task, Task.Delay(5000)));
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public async Task A_banner_counts_only_while_its_sale_needs_a_timer_and_it_is_shown(bool requiresTimer, bool removed)
        {
            var expired = false;
            // Half a second ahead, so either banner would expire well within the 2.5-second wait
            // if it kept counting.
            var status = new AssetSaleSummary { RequiresTimer = requiresTimer, NextDate = DateTimeOffset.UtcNow.AddSeconds(0.5) };
            Render<Countdown>(p => p.Add(c => c.Status, status).Add(c => c.CountdownExpiredAction, () => expired = true));
            if (removed)
            {
                await DisposeComponentsAsync();
            }
            await Task.Delay(2500);
            Assert.False(expired);
        }

    }

}
