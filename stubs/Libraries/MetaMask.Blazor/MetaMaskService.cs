// Stand-in for MetaMask.Blazor (not served here): a plain wallet whose accounts and chain are those of the node at
// the address in the client's settings (MetaMask:NodeUrl); with no address set, there is no wallet.
using System.Net.Http.Json;
using System.Text.Json;
using MetaMask.Blazor.Enums;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace MetaMask.Blazor
{

    /// <summary>
    /// A wallet that passes its calls to a JSON-RPC node holding its unlocked accounts.
    /// </summary>
    public class MetaMaskService : IMetaMaskService
    {

        #region Fields

        private readonly HttpClient httpClient;
        private readonly string? nodeUrl;
        private bool isConnected;
        private int requestId;

        #endregion

        #region Constructors

        public MetaMaskService(IHttpClientFactory httpClientFactory, IConfiguration configuration)
        {
            httpClient = httpClientFactory.CreateClient();
            nodeUrl = configuration["MetaMask:NodeUrl"];
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public ValueTask<bool> HasMetaMask() => ValueTask.FromResult(!string.IsNullOrWhiteSpace(nodeUrl));

        /// <inheritdoc />
        public ValueTask ListenToEvents() => ValueTask.CompletedTask;

        /// <inheritdoc />
        public ValueTask<bool> IsSiteConnected() => ValueTask.FromResult(isConnected);

        /// <inheritdoc />
        public async ValueTask ConnectMetaMask()
        {
            await GenericRpc("eth_requestAccounts");
            isConnected = true;
        }

        /// <inheritdoc />
        public async ValueTask<string> GetSelectedAddress() => (await GenericRpc("eth_accounts"))[0].GetString()!;

        /// <inheritdoc />
        public async ValueTask<(long, Chain)> GetSelectedChain()
        {
            var chainId = Convert.ToInt64((await GenericRpc("eth_chainId")).GetString(), 16);
            return (chainId, (Chain)chainId);
        }

        /// <inheritdoc />
        public async ValueTask<JsonElement> GenericRpc(string method, params object?[]? args)
        {
            var response = await httpClient.PostAsJsonAsync(nodeUrl, new { jsonrpc = "2.0", id = ++requestId, method, @params = args ?? [] });
            var message = await response.Content.ReadFromJsonAsync<JsonElement>();
            if (message.TryGetProperty("error", out var error))
            {
                throw new JSException(error.GetProperty("message").GetString()!);
            }
            return message.GetProperty("result");
        }

        #endregion

    }

    /// <summary>
    /// Registers the wallet.
    /// </summary>
    public static class MetaMaskServiceCollectionExtensions
    {

        public static IServiceCollection AddMetaMaskBlazor(this IServiceCollection services)
            => services.AddScoped<IMetaMaskService, MetaMaskService>();

    }

}
