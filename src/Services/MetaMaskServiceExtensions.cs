using System.Numerics;
using MetaMask.Blazor;
using Nethereum.Contracts;
using Nethereum.Hex.HexTypes;
using Nethereum.Web3;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Services
{

    /// <summary>
    /// Sends contract transactions through the wallet.
    /// </summary>
    public static class MetaMaskServiceExtensions
    {

        /// <summary>
        /// Sends <paramref name="function"/> to the contract at <paramref name="contractAddress"/> through the wallet.
        /// </summary>
        /// <param name="metaMaskService">The wallet that signs and sends the transaction.</param>
        /// <param name="web3">The node that numbers the sender's transactions.</param>
        /// <param name="nonceServiceFactory">Creates the sender's nonce service.</param>
        /// <param name="chainId">The chain the transaction is for.</param>
        /// <param name="contractAddress">The contract called.</param>
        /// <param name="function">The call, its sender and the amount it pays.</param>
        /// <returns>The transaction hash.</returns>
        public static async Task<string> SendTransaction<TFunction>(this IMetaMaskService metaMaskService, IWeb3 web3, INonceServiceFactory nonceServiceFactory,
            BigInteger chainId, string contractAddress, TFunction function) where TFunction : FunctionMessage
        {
            var input = function.CreateTransactionInput(contractAddress);
            var nonce = await nonceServiceFactory.Create(input.From, web3.Client).GetNextNonceAsync();
            var transaction = new
            {
                from = input.From,
                to = input.To,
                value = input.Value?.HexValue ?? "0x0",
                data = input.Data,
                nonce = nonce.HexValue,
                chainId = new HexBigInteger(chainId).HexValue,
            };
            return (await metaMaskService.GenericRpc("eth_sendTransaction", transaction)).GetString();
        }

    }

}
