namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    public class SaleStatusTests(BrowserSession session) : BrowserTestBase(session)
    {

        [Fact]
        public async Task An_open_sale_invites_to_mint()
        {
            await Session.StartServer();
            await Open("", "Mint your crystals");
            await WaitForText("Sign In or Create an Account");
        }

    }

}
