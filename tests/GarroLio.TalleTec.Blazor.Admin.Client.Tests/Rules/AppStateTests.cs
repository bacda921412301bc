/*
 * Tests AppState's loading of sale summaries through TestApp, whose Api delegate supplies the
 * response to each HTTP request the client makes. A summary body fills the current sale and its
 * remaining allocation, or the next-sale status. A success without a body, or a server error,
 * leaves those members null, and the load's result tells the two cases apart. The last test
 * connects TestApp's hub and checks that the Connected message, carrying a chain id, makes both
 * summary requests post that chain id and sets CurrentChainId.
 */
using System.Net;
using Bunit;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Rules
{

    /// <summary>
    /// AppState loading the sale summaries from the API.
    /// </summary>
    public class AppStateTests : BunitContext
    {

        [Fact]
        public async Task A_sale_summary_becomes_the_current_sale_and_its_allocation()
        {
            await using var app = new TestApp(this);
            app.Api = request => new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent("{\"DisplayName\":\"Genesis\",\"RemainingAllocation\":7,\"NextDate\":\"2030-01-01T00:00:00+00:00\"}"),
            };
            Assert.True(await app.AppState.LoadCurrentSaleSummary());
            Assert.Equal("Genesis", app.AppState.CurrentSale.DisplayName);
            Assert.Equal(7, app.AppState.RemainingAllocation);
            // Api returns the same body for every request, so the next-sale load reads the same
            // JSON, here for its NextDate.
            Assert.True(await app.AppState.LoadNextSaleSummary());
            Assert.True(app.AppState.NextSaleStatus.RequiresTimer);
            Assert.Equal(2030, app.AppState.NextSaleStatus.NextDate!.Value.Year);
        }

        [Theory]
        [InlineData(HttpStatusCode.OK, true)]
        [InlineData(HttpStatusCode.InternalServerError, false)]
        public async Task No_sale_or_a_failure_clears_the_sale(HttpStatusCode status, bool succeeds)
        {
            await using var app = new TestApp(this);
            // No body at all: OK counts as a success with nothing to show, 500 as a failure, and
            // in both cases every summary stays null.
            app.Api = request => new HttpResponseMessage(status);
            Assert.Equal(succeeds, await app.AppState.LoadCurrentSaleSummary());
            Assert.Null(app.AppState.CurrentSale);
            Assert.Equal(succeeds, await app.AppState.LoadNextSaleSummary());
            Assert.Null(app.AppState.NextSaleStatus);
            Assert.Equal(succeeds, await app.AppState.LoadCurrentSale());
            Assert.Null(app.AppState.CurrentSale);
        }

        [Fact]
        public async Task Connected_loads_both_summaries_with_the_hubs_chain()
        {
            await using var app = new TestApp(this);
            var bodies = new List<string>();
            app.Api = request =>
            {
                // Locked so that two requests reaching Api together cannot add to the list at the
                // same time.
                lock (bodies)
                {
                    bodies.Add(request.Content!.ReadAsStringAsync().Result);
                }
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{\"DisplayName\":\"Genesis\"}") };
            };
            await app.Connect();
            await app.Receive("Connected", () => app.AppState.LoadingStatus == CloudNimble.BlazorEssentials.LoadingStatus.Loaded, 1337);
            // Both bodies are the same, so this passes whichever summary request was sent first.
            Assert.Equal(["{\"chainId\":1337}", "{\"chainId\":1337}"], bodies);
            Assert.Equal(1337, app.AppState.CurrentChainId);
        }

    }

}
