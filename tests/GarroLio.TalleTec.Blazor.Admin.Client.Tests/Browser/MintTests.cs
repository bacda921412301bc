/*
 * Drives the mint panel in the browser against the local server. Each test starts a server with
 * the sale or chain settings it needs, then connects the wallet. The quantity buttons are pressed
 * through the icon inside them, a mint ticks the checkbox and then presses Mint, and the outcomes
 * are read from the page text. One test reads the wallet's balance straight from the server's
 * JSON-RPC endpoint. Another opens a second tab in the same browser context, so that two mints
 * compete for the same wallet.
 */
using System.Net.Http.Json;
using System.Numerics;
using System.Text.Json;
using PuppeteerSharp;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    /// <summary>
    /// The quantity, the mint and its errors, and the supply running down.
    /// </summary>
    public class MintTests(BrowserSession session) : BrowserTestBase(session)
    {

        /// <summary>
        /// The panel starts at 3 with plus disabled; two minus presses step down to 1, where minus
        /// disables, and one plus brings it back to 2.
        /// </summary>
        [Fact]
        public async Task Plus_and_minus_keep_the_quantity_within_what_the_wallet_may_buy()
        {
            await Session.StartServer();
            await ConnectWallet();
            Assert.True(await IconDisabled("fa-plus"));
            await ClickIcon(Page, "fa-minus");
            await WaitForText("Total Required: 2.0");
            await ClickIcon(Page, "fa-minus");
            await WaitForText("Total Required: 1.0");
            Assert.Equal("1", await Page.EvaluateExpressionAsync<string>("document.querySelector('input[type=number]').value"));
            Assert.True(await IconDisabled("fa-minus"));
            await ClickIcon(Page, "fa-plus");
            await WaitForText("Total Required: 2.0");
        }

        [Fact]
        public async Task Mint_runs_to_the_token_ids_and_pays_the_deposit()
        {
            await Session.StartServer();
            await ConnectWallet();
            // Read before Mint ticks the checkbox, so the Mint button must start out disabled.
            Assert.True(await Page.EvaluateExpressionAsync<bool>("[...document.querySelectorAll('button')].find(b => b.innerText.includes('Mint')).disabled"));
            await Mint(Page);
            await WaitForText("Congratulations!");
            await WaitForText("Read the Post-Mint Guide");
            Assert.Contains("Crystals 1, 2, and 3 are now yours!", await Text());
            Assert.Contains("You've successfully minted 3 Crystal NFTs!", await Text());
            // 7000000000000000000 wei is 7 ether, so the balance must have fallen by more than the
            // cost of the three tokens alone leaves room for.
            Assert.True(await Balance("0x1234567890abcdef1234567890abcdef12345abc") < BigInteger.Parse("7000000000000000000"));
        }

        /// <summary>
        /// A supply of 2 against the starting quantity of 3 makes the reservation fail with the
        /// server's message.
        /// </summary>
        [Theory]
        [InlineData("Only 2 left in this sale, not 3.", "--Sale:Supply=2")]
        public async Task A_reservation_past_the_supply_fails(string message, params string[] settings)
        {
            await Session.StartServer(settings);
            await ConnectWallet();
            await Mint(Page);
            await WaitForText(message);
        }

        /// <summary>
        /// Both tabs connect and set 3 before either one mints, so the second mint is judged
        /// against what the first has used. With the defaults, the wallet's allowance is used up.
        /// With an allowance of 6 and a balance setting of 4, the allowance still holds but the
        /// deposit request fails.
        /// </summary>
        [Theory]
        [InlineData("This wallet may mint 0 more, not 3.")]
        [InlineData("The deposit request failed.", "--Sale:MaxPurchasePerWallet=6", "--Chain:Accounts:0:Balance=4")]
        public async Task A_second_mint_from_another_tab_fails_when_the_first_used_it_up(string message, params string[] settings)
        {
            await Session.StartServer(settings);
            var first = await Page.BrowserContext.NewPageAsync();
            foreach (var page in new[] { first, Page })
            {
                await page.BringToFrontAsync();
                await ConnectWallet(page: page);
                // Lowers the quantity to 3 from wherever it starts, since the starting value
                // depends on the server settings.
                while (await page.EvaluateExpressionAsync<string>("document.querySelector('input[type=number]').value") != "3")
                {
                    await ClickIcon(page, "fa-minus");
                }
            }
            await first.BringToFrontAsync();
            await Mint(first);
            await WaitForText("Congratulations!", first);
            await Page.BringToFrontAsync();
            await Mint(Page);
            await WaitForText(message);
        }

        /// <summary>
        /// Minting 3 leaves 2 of a supply of 5, which shows the scarce panel, or 0 of 3, which
        /// shows the sold-out panel.
        /// </summary>
        [Theory]
        [InlineData("The Crystals supply is almost sold out... only 2 left!", "--Sale:Supply=5")]
        [InlineData("We're all out of Crystals for the this sale!", "--Sale:Supply=3")]
        public async Task The_supply_panels_follow_the_supply(string message, params string[] settings)
        {
            await Session.StartServer(settings);
            await ConnectWallet();
            await Mint(Page);
            await WaitForText("Congratulations!");
            await WaitForText(message);
        }

        /// <summary>
        /// The checkbox has no text to match, so Press is used for it; Click then waits until Mint
        /// is enabled, which ticking the checkbox allows.
        /// </summary>
        private async Task Mint(IPage page)
        {
            await Press("input[type=checkbox]", page);
            await Click("button", "Mint", page);
        }

        /// <summary>
        /// Reads the button around the first element with that icon class; the script throws in the
        /// page if either is missing.
        /// </summary>
        private Task<bool> IconDisabled(string icon)
            => Page.EvaluateExpressionAsync<bool>($"document.querySelector('.{icon}').closest('button').disabled");

        /// <summary>
        /// Static and given the page, so it can drive either tab. It clicks at once without
        /// waiting, so callers wait for the total to change before the next click.
        /// </summary>
        private static Task ClickIcon(IPage page, string icon)
            => page.EvaluateExpressionAsync($"document.querySelector('.{icon}').closest('button').click()");

        /// <summary>
        /// Asks the server's RPC endpoint for the address's latest balance, outside the browser.
        /// </summary>
        private static async Task<BigInteger> Balance(string address)
        {
            using var http = new HttpClient();
            var response = await http.PostAsJsonAsync(BrowserSession.AppRoot + "rpc", new { jsonrpc = "2.0", id = 1, method = "eth_getBalance", @params = new[] { address, "latest" } });
            var hex = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("result").GetString()!;
            // The result is 0x-prefixed hex. The prefix is cut off and a 0 is put in front, so
            // that a top digit of 8 or more is not read as a sign: "0xf" parses as 15, not as -1.
            return BigInteger.Parse("0" + hex[2..], System.Globalization.NumberStyles.AllowHexSpecifier);
        }

    }

}
