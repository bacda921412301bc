/*
 * Checks the sale status on the home page. An open sale invites the user to mint and to sign in. A
 * sale set to open four seconds after the server starts first shows the closed banner and its
 * countdown, then switches to the open state on its own.
 */
namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    /// <summary>
    /// The sale status on /.
    /// </summary>
    public class SaleStatusTests(BrowserSession session) : BrowserTestBase(session)
    {

        [Fact]
        public async Task An_open_sale_invites_to_mint()
        {
            await Session.StartServer();
            await Open("", "Mint your crystals");
            await WaitForText("Sign In or Create an Account");
        }

        [Fact]
        public async Task A_closed_sale_counts_down_then_opens()
        {
            await Session.StartServer("--Sale:OpensInSeconds=4");
            await Open("", "Minting is closed");
            await WaitForText("The Genesis Crystals sale starts in");
            await WaitForText("Mint your crystals");
            await WaitForNoText("Minting is closed");
        }

    }

}
