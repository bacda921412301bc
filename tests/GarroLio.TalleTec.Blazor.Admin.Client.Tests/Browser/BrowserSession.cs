/*
 * Launches one headless browser for every test in the BrowserSession collection, and starts, stops
 * and restarts the local server that the client's pages and RPC calls go to. Root and AppRoot are
 * static and resolved once: Root is the solution folder found above the test output, and both the
 * server's build path and its --Urls come from them. Each test calls StartServer with its own
 * settings. StartServer kills any server this session is still running, and DisposeAsync kills the
 * last one before closing the browser, so this session never has two servers holding AppRoot at
 * once.
 */
using System.Diagnostics;
using System.Text.Json;
using PuppeteerSharp;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Browser
{

    /// <summary>
    /// Headless Chromium, shared by the browser tests, and the stand-in server they start on the client's AppRoot.
    /// </summary>
    public sealed class BrowserSession : IAsyncLifetime
    {

        #region Properties

        /// <summary>
        /// Folder holding the .slnx file, found by walking up from the test output; every other
        /// path in this class is built from it.
        /// </summary>
        public static string Root { get; } = FindRoot();

        /// <summary>
        /// The client's AppRoot, from its wwwroot/appsettings.json.
        /// </summary>
        public static string AppRoot { get; } = JsonDocument.Parse(File.ReadAllText(Path.Combine(Root, "src", "wwwroot", "appsettings.json")))
            .RootElement.GetProperty("AppRoot").GetString()!;

        public IBrowser Browser { get; private set; } = default!;

        /// <summary>
        /// Process of the server started last, or null when none runs; StopServer clears it after
        /// the kill, so a second StopServer call does nothing.
        /// </summary>
        private Process? server;

        #endregion

        #region Methods

        public async Task InitializeAsync()
            => Browser = await Puppeteer.LaunchAsync(new LaunchOptions
            {
                ExecutablePath = "/usr/bin/chromium",
                Headless = true,
                Args = ["--no-sandbox", "--disable-gpu", "--disable-background-networking"],
            });

        public async Task DisposeAsync()
        {
            // The server is stopped first, so no server process is left running even if closing
            // the browser throws.
            StopServer();
            await Browser.CloseAsync();
        }

        /// <summary>
        /// Starts the stand-in server with its settings overridden by <paramref name="settings"/>, as on its command line.
        /// </summary>
        public async Task StartServer(params string[] settings)
        {
            StopServer();
            // Name of the folder above the output folder, which is the build configuration: an
            // output folder ending in bin/Debug/net10.0 yields Debug, so the server is run from
            // the build of the same configuration.
            var configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;
            var output = Path.Combine(Root, "stubs", "BlazarChain.Server", "bin", configuration, "net10.0");
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = output, RedirectStandardOutput = true };
            // The test's own settings come after the fixed arguments on the command line; --Urls
            // drops AppRoot's trailing slash.
            foreach (var argument in new[] { "BlazarChain.Server.dll", $"--Urls={AppRoot.TrimEnd('/')}", "--PauseMilliseconds=20" }.Concat(settings))
            {
                start.ArgumentList.Add(argument);
            }
            server = Process.Start(start)!;
            using var http = new HttpClient();
            // Polls AppRoot every 100 ms until the server answers with success.
            // EnsureSuccessStatusCode also throws HttpRequestException, so an error status is
            // retried like a refused connection. Attempts 0 to 99 are caught, and a failure on
            // attempt 100 is rethrown, after roughly ten seconds of waiting.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    (await http.GetAsync(AppRoot)).EnsureSuccessStatusCode();
                    return;
                }
                catch (HttpRequestException) when (attempt < 100)
                {
                    await Task.Delay(100);
                }
            }
        }

        /// <summary>
        /// Kill(true) ends the whole process tree, and WaitForExit holds the caller until it has
        /// exited, before a new server is started on the same address.
        /// </summary>
        private void StopServer()
        {
            server?.Kill(true);
            server?.WaitForExit();
            server = null;
        }

        private static string FindRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            // Stops at the first folder holding any .slnx file; if there is none up to the file
            // system root, Parent becomes null and the next EnumerateFiles throws.
            while (!directory.EnumerateFiles("*.slnx").Any())
            {
                directory = directory.Parent!;
            }
            return directory.FullName;
        }

        #endregion

    }

    /// <summary>
    /// Test classes that name this collection share one BrowserSession, and xUnit runs a
    /// collection's tests one after another, so their servers are never started concurrently.
    /// </summary>
    [CollectionDefinition(nameof(BrowserSession))]
    public class BrowserCollection : ICollectionFixture<BrowserSession>
    {
    }

}
