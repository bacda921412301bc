/*
 * Wires the admin client's AppState and IndexViewModel to a SignalR HubConnection whose transport
 * is a pair of in-memory pipes, and to HTTP clients whose every request is answered by the Api
 * delegate. The test acts as the hub server. Connect queues the handshake reply before starting
 * the hub, and Receive writes an invocation frame into the client's input and polls until a
 * condition holds. The class is also the hub's connection factory, so ConnectAsync hands the hub
 * the pipe ends instead of opening a socket.
 */
using System.IO.Pipelines;
using System.Net;
using System.Text;
using CloudNimble.BlazorEssentials;
using CloudNimble.EasyAF.OData;
using GarroLio.TalleTec.Blazor.Admin.Client.Services;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using MetaMask.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.SignalR.Protocol;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Nethereum.JsonRpc.Client;
using Nethereum.RPC.NonceServices;
using Nethereum.Web3;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Rules
{

    /// <summary>
    /// The client's AppState and IndexViewModel joined as Program joins them, on a hub connection the test speaks for
    /// and an API whose answers the test gives.
    /// </summary>
    public sealed class TestApp : IConnectionFactory, IAsyncDisposable
    {

        #region Fields

        /// <summary>
        /// toClient carries what the test writes to the hub, and fromClient carries what the hub
        /// writes; ConnectAsync crosses them over.
        /// </summary>
        private readonly Pipe toClient = new();
        private readonly Pipe fromClient = new();

        #endregion

        #region Properties

        /// <summary>
        /// Answers the client's HTTP requests.
        /// </summary>
        public Func<HttpRequestMessage, HttpResponseMessage> Api { get; set; } = _ => new HttpResponseMessage(HttpStatusCode.OK);

        public AppState AppState { get; }

        public HubConnection Hub { get; }

        public IndexViewModel ViewModel { get; }

        #endregion

        #region Constructors

        public TestApp(Bunit.BunitContext context, IMetaMaskService? wallet = null)
        {
            var navigationManager = context.Services.GetRequiredService<NavigationManager>();
            // In-memory settings give AdminConfiguration a loopback app root, an API root and a
            // client name.
            var configuration = new AdminConfiguration(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["AppRoot"] = "http://127.0.0.1/",
                ["ApiRoot"] = "http://127.0.0.1/api/",
                ["ApiClientName"] = "Api",
            }).Build());
            // The factory holds this TestApp, so every HttpClient it makes routes its requests
            // through the current Api delegate.
            var httpClientFactory = new HttpClientFactory(this);
            // Passing this as IConnectionFactory makes the hub connect over the pipes; the URI is
            // only the endpoint handed to ConnectAsync, which does not use it.
            Hub = new HubConnection(this, new JsonHubProtocol(), new UriEndPoint(new Uri("http://127.0.0.1/hub")),
                new ServiceCollection().BuildServiceProvider(), NullLoggerFactory.Instance);
            AppState = new AppState(Hub, navigationManager, httpClientFactory, configuration, new ApiClient(httpClientFactory, configuration),
                null!, null!, new StateHasChangedConfig());
            ViewModel = new IndexViewModel(wallet!, new Web3Factory(url => new Web3(url)),
                new NonceServiceFactory((account, client) => new InMemoryNonceService(account, client)),
                Hub, configuration, AppState, navigationManager, httpClientFactory);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Connects the hub and answers its handshake.
        /// </summary>
        public async Task Connect()
        {
            // The handshake reply is written before StartAsync, so it is already waiting when the
            // client reads its handshake response; an empty JSON object means the handshake
            // succeeded.
            await Send("{}");
            await Hub.StartAsync();
        }

        /// <summary>
        /// Sends the client the hub message <paramref name="target"/> and waits until <paramref name="handled"/> holds.
        /// </summary>
        public async Task Receive(string target, Func<bool> handled, params object[] arguments)
        {
            // Message type 1 is a SignalR invocation, which the client dispatches to the handler
            // it registered for target.
            await Send(System.Text.Json.JsonSerializer.Serialize(new { type = 1, target, arguments }));
            // Polls every 10 ms and fails after 200 attempts, about two seconds, if handled never
            // returns true.
            for (var attempt = 0; !handled(); attempt++)
            {
                Assert.True(attempt < 200, $"{target} was not handled.");
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Each JSON hub message ends with the 0x1E record separator, which the protocol uses to
        /// split frames.
        /// </summary>
        private async Task Send(string message) => await toClient.Writer.WriteAsync(Encoding.UTF8.GetBytes(message + "\u001e"));

        /// <inheritdoc />
        public ValueTask<ConnectionContext> ConnectAsync(EndPoint endpoint, CancellationToken cancellationToken = default)
            => ValueTask.FromResult<ConnectionContext>(new DefaultConnectionContext("test", new Transport(toClient.Reader, fromClient.Writer), new Transport(fromClient.Reader, toClient.Writer)));

        public async ValueTask DisposeAsync() => await Hub.DisposeAsync();

        #endregion

        /// <summary>
        /// Pairs one pipe's reader with the other pipe's writer, giving the client side and the
        /// test side each a duplex end.
        /// </summary>
        private record Transport(PipeReader Input, PipeWriter Output) : IDuplexPipe;

        private class HttpClientFactory(TestApp app) : IHttpClientFactory
        {
            /// <summary>
            /// The name is ignored, and each call returns a fresh client at the API root. Its
            /// handler reads Api on every request, so a test can change Api after construction.
            /// </summary>
            public HttpClient CreateClient(string name)
                => new(new Answering(app)) { BaseAddress = new Uri("http://127.0.0.1/api/") };
        }

        private class Answering(TestApp app) : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                => Task.FromResult(app.Api(request));
        }

    }

}
