/*
 * Routes Nethereum JSON-RPC calls through the browser wallet instead of an HTTP node. Each
 * request's method and raw parameters go to the wallet's generic RPC call, and the result is
 * wrapped in a response that carries the request's id. Parameters that are not an object array
 * reach the wallet as null. A batch runs as separate requests side by side, and Task.WhenAll keeps
 * the answers in request order.
 */
using MetaMask.Blazor;
using Nethereum.JsonRpc.Client;
using Nethereum.JsonRpc.Client.RpcMessages;

namespace BlazarLabs.BlazarChain.Core
{

    /// <summary>
    /// An <see cref="IClient"/> that passes JSON-RPC requests to the wallet.
    /// </summary>
    public class MetaMaskWeb3ClientFactory : ClientBase, IContractProxyFactory
    {

        #region Fields

        /// <summary>
        /// The wallet bridge that every request goes through, set once by the constructor.
        /// </summary>
        private readonly IMetaMaskService metaMaskService;

        #endregion

        #region Constructors

        public MetaMaskWeb3ClientFactory(IMetaMaskService metaMaskService) => this.metaMaskService = metaMaskService;

        #endregion

        #region Methods

        /// <inheritdoc />
        public override async Task<RpcResponseMessage> SendAsync(RpcRequestMessage request, string route = null)
            => new RpcResponseMessage(request.Id, await metaMaskService.GenericRpc(request.Method, request.RawParameters as object[]));

        /// <inheritdoc />
        protected override async Task<RpcResponseMessage[]> SendAsync(RpcRequestMessage[] requests)
            => await Task.WhenAll(requests.Select(c => SendAsync(c)));

        #endregion

    }

}
