/*
 * Browser tests that drive the client's account pages through a real page, using helpers of
 * BrowserTestBase to open an address, click, type and read text. Open is given an address and a
 * text the page is expected to show, and SignIn signs in with a name through the
 * authentication/login page. Several tests pass a returnUrl built from BrowserSession.AppRoot, so
 * that signing in lands on a chosen page. The tests match on the exact text the app renders, such
 * as menu labels and messages, so changing that text in the app breaks them.
 */
namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    /// <summary>
    /// Signing in and out, registration, and the pages around the mint.
    /// </summary>
    public class AccountTests(BrowserSession session) : BrowserTestBase(session)
    {

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // The base set-up runs first, and the server is started through the shared session
            // before any test opens a page.
            await Session.StartServer();
        }

        [Fact]
        public async Task The_account_menu_signs_in_and_out()
        {
            await Open("", "Mint your crystals");
            // The account menu is the last dropdown toggle on the page, so the script picks it
            // with at(-1) and clicks it inside the page.
            await Page.EvaluateExpressionAsync("[...document.querySelectorAll('.dropdown-toggle')].at(-1).click()");
            await Click(".dropdown-item", "Sign In");
            await SignIn("Grace Hopper");
            // The menu is opened again after signing in to reach the greeting and the Sign Out
            // item.
            await Page.EvaluateExpressionAsync("[...document.querySelectorAll('.dropdown-toggle')].at(-1).click()");
            await WaitForText("Hello, Grace Hopper!");
            // The !! turns the matched element, or null, into a bool, so this passes only when a
            // profile picture with a src is present.
            Assert.True(await Page.EvaluateExpressionAsync<bool>("!!document.querySelector('img[alt=\"User Profile Picture\"][src]')"));
            await Click(".dropdown-item", "Sign Out");
            await WaitForText("Sign In or Create an Account");
        }

        [Fact]
        public async Task The_sign_in_page_refuses_an_empty_name()
        {
            await Open("", "Sign In or Create an Account");
            await Click("button", "Sign In or Create an Account");
            await WaitForText("Your name");
            // The name field is still empty here, so the sign-in page should answer with its
            // message instead of signing in.
            await Press("#sign-in");
            await WaitForText("Please enter a name.");
        }

        [Fact]
        public async Task A_registered_user_is_offered_the_wallet()
        {
            // No returnUrl is given, so signing in returns to the app root, which shows the mint
            // text.
            await Open("authentication/login", "Your name");
            await SignIn("Ada");
            await WaitForText("Mint your crystals");
        }

        [Fact]
        public async Task Claims_lists_the_signed_in_users_claims()
        {
            await Open("authentication/login?returnUrl=" + Uri.EscapeDataString(BrowserSession.AppRoot + "claims"), "Your name");
            await SignIn("Ada", "Claim Type");
            var text = await Text();
            // The claims text puts a tab between a claim's type and its value, so each assertion
            // matches one row.
            Assert.Contains("name\tAda", text);
            Assert.Contains("role\tuser", text);
            Assert.Contains("picture", text);
        }

        [Fact]
        public async Task The_user_pages_open_for_a_signed_in_user()
        {
            await Open("authentication/login?returnUrl=" + Uri.EscapeDataString(BrowserSession.AppRoot + "AccountDetails"), "Your name");
            await SignIn("Ada", "How do you like me now?");
            // Blazor.navigateTo moves within the client without a page load, so the signed-in
            // state is kept.
            await Page.EvaluateExpressionAsync("Blazor.navigateTo('HelpCenter')");
            await WaitForText("Help desk stand-in: kb");
        }

        [Theory]
        [InlineData("claims")]
        [InlineData("AccountDetails")]
        public async Task A_protected_page_sends_a_signed_out_user_to_sign_in(string path)
        {
            await Open(path, "Your name");
            // The page text alone could match a sign-in form elsewhere, so the address is checked
            // as well.
            Assert.Contains("authentication/login", Page.Url);
        }

        [Fact]
        public async Task An_unknown_address_is_not_found()
            => await Open("nowhere", "Sorry, there's nothing at this address.");

    }

}
