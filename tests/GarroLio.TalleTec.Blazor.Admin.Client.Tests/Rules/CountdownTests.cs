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
            Assert.Same(expired.Task, await Task.WhenAny(expired.Task, Task.Delay(5000)));
        }

    }

}
