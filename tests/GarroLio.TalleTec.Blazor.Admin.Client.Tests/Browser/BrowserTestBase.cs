using PuppeteerSharp;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    /// <summary>
    /// A page of its own for each test, and the steps a person takes in it.
    /// </summary>
    [Collection(nameof(BrowserSession))]
    public abstract class BrowserTestBase(BrowserSession session) : IAsyncLifetime
    {

        #region Fields

        /// <summary>
        /// Console and page errors gathered over the whole test; DisposeAsync fails the test if any
        /// were seen.
        /// </summary>
        private readonly List<string> errors = new();

        #endregion

        #region Properties

        protected IPage Page { get; private set; } = default!;

        protected BrowserSession Session => session;

        #endregion

        #region Lifecycle

        public virtual async Task InitializeAsync()
        {
            // A fresh browser context for each test, so a sign-in or stored state from one test
            // never reaches the next. Extra tabs opened from Page.BrowserContext share it.
            var context = await session.Browser.CreateBrowserContextAsync();
            Page = await context.NewPageAsync();
            // 20000 ms, set on Page only; a tab opened later keeps its own default.
            Page.DefaultTimeout = 20000;
            Page.Console += (_, e) =>
            {
                // Failed resource loads are left out, so a missing file alone does not fail the
                // test; any other console error does.
                if (e.Message.Type == ConsoleType.Error && !e.Message.Text.StartsWith("Failed to load resource"))
                {
                    errors.Add(e.Message.Text);
                }
            };
            Page.PageError += (_, e) => errors.Add(e.Message);
        }

        public async Task DisposeAsync()
        {
            // Closing the context closes every tab opened in it. The assert comes after, so the
            // tabs are closed even when it throws.
            await Page.BrowserContext.CloseAsync();
            Assert.Empty(errors);
        }

        #endregion

        #region Steps

        /// <summary>
        /// Opens <paramref name="path"/> and waits for <paramref name="text"/>.
        /// </summary>
        protected async Task Open(string path, string text, IPage? page = null)
        {
            await (page ?? Page).GoToAsync(BrowserSession.AppRoot + path);
            await WaitForText(text, page);
        }

        protected Task WaitForText(string text, IPage? page = null)
            => (page ?? Page).WaitForFunctionAsync("t => document.body.innerText.includes(t)", text);

        protected Task WaitForNoText(string text)
            => Page.WaitForFunctionAsync("t => !document.body.innerText.includes(t)", text);

        /// <summary>
        /// Presses the enabled <paramref name="selector"/> whose text contains <paramref name="text"/>, once there is one.
        /// </summary>
        protected async Task Click(string selector, string text, IPage? page = null)
        {
            // Polls until the script returns an element, skipping disabled ones so a button that
            // is not yet enabled is never pressed. The element comes back as a handle, so the
            // click lands on that same one.
            var element = await (page ?? Page).WaitForFunctionAsync(
                "(s, t) => [...document.querySelectorAll(s)].find(e => e.innerText.includes(t) && !e.disabled)", selector, text);
            // A script click rather than a mouse click, so an element lying over it or a shift in
            // layout cannot take the press.
            await element.EvaluateFunctionAsync("e => e.click()");
        }

        /// <summary>
        /// Presses <paramref name="selector"/> itself once it is there, so that a late change of layout can't move it from under the press.
        /// </summary>
        protected async Task Press(string selector, IPage? page = null)
            => await (await (page ?? Page).WaitForSelectorAsync(selector)).EvaluateFunctionAsync("e => e.click()");

        protected Task<string> Text() => Page.EvaluateExpressionAsync<string>("document.body.innerText");

        /// <summary>
        /// Signs in as <paramref name="name"/> on the sign-in page and waits for the page it returns to.
        /// </summary>
        protected async Task SignIn(string name, string returnText = "Connect Wallet", IPage? page = null)
        {
            // TypeAsync needs #name to be there, so the form is awaited first.
            await WaitForText("Your name", page);
            await (page ?? Page).TypeAsync("#name", name);
            await Press("#sign-in", page);
            await WaitForText(returnText, page);
        }

        /// <summary>
        /// Signs in and connects the wallet, up to the mint panel.
        /// </summary>
        protected async Task ConnectWallet(string expected = "Total Required", IPage? page = null)
        {
            await Open("authentication/login", "Your name", page);
            await SignIn("Ada", page: page);
            await Click("button", "Connect Wallet", page);
            await WaitForText(expected, page);
        }

        #endregion

    }

}
