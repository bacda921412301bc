/*
 * Signs in and connects the wallet in the browser against the local server. The tests check the
 * shortened address, the network and the balance figures shown, the messages for wallets that may
 * not mint, and the message when the client has no wallet settings.
 */
using System.Text.Json.Nodes;
using PuppeteerSharp;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    /// <summary>
    /// Connecting the wallet, and what stops it.
    /// </summary>
    public class WalletTests(BrowserSession session) : BrowserTestBase(session)
    {

        [Fact]
        public async Task Connecting_shows_the_wallet_and_what_it_affords()
        {
            await Session.StartServer();
            await Open("authentication/login", "Your name");
            await SignIn("Ada");
            await Press("button.dropdown-toggle");
            await WaitForText("Waiting for MetaMask connection...");
            await Click("button", "Connect Wallet");
            await WaitForText("BlazarChain Testnet");
            await WaitForText("Total Required");
            var text = await Text();
            // The address is shown as its first five and last three characters.
            Assert.Contains("0x123...abc", text);
            Assert.Contains("10 ETH", text);
            Assert.Contains("Wallet Balance: 10 ETH", text);
            Assert.Contains("Total Required: 3.0", text);
            Assert.Contains("Breakdown: 3 ETH + ", text);
        }

        /// <summary>
        /// Two allow-list entries of 0x0 keep the test wallet off the list, and a balance setting
        /// of 0.5 leads to the Recheck Balance prompt instead of the mint panel.
        /// </summary>
        [Theory]
        [InlineData("This wallet is not on the Allowlist", "--Sale:AllowList:0=0x0", "--Sale:AllowList:1=0x0")]
        [InlineData("Recheck Balance", "--Chain:Accounts:0:Balance=0.5")]
        public async Task A_wallet_that_cannot_mint_is_told_why(string message, params string[] settings)
        {
            await Session.StartServer(settings);
            await ConnectWallet(message);
        }

        [Fact]
        public async Task Without_a_wallet_the_user_is_told_to_install_one()
        {
            await Session.StartServer();
            // Once interception is on, every request must be continued or answered, or the page
            // stalls. Only appsettings.json is answered here, with the real file minus that one
            // section, so the client starts without wallet settings.
            await Page.SetRequestInterceptionAsync(true);
            Page.Request += async (_, e) =>
            {
                if (!e.Request.Url.EndsWith("appsettings.json"))
                {
                    await e.Request.ContinueAsync();
                    return;
                }
                // Fetched with HttpClient outside the page, so this handler never intercepts its
                // own request.
                var settings = JsonNode.Parse(await new HttpClient().GetStringAsync(e.Request.Url))!.AsObject();
                settings.Remove("MetaMask");
                await e.Request.RespondAsync(new ResponseData { Body = settings.ToJsonString(), ContentType = "application/json" });
            };
            await ConnectWallet("MetaMask is not installed.");
        }

    }

}
