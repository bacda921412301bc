namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    public class MintTests(BrowserSession session) : BrowserTestBase(session)
    {

        [Fact]
        public async Task Mint_runs_to_the_token_ids()
        {
            await Session.StartServer();
            await ConnectWallet();
            await Page.ClickAsync("input[type=checkbox]");
            await Click("button", "Mint");
            await WaitForText("Congratulations!");
            await WaitForText("Read the Post-Mint Guide");
            Assert.Contains("1, 2, and 3", await Text());
        }

    }

}
