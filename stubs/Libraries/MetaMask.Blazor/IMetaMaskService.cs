// Stand-in for MetaMask.Blazor (not served here): the wallet service the client drives, and Enums.Chain.
using System.Text.Json;

namespace MetaMask.Blazor
{

    /// <summary>
    /// A browser wallet.
    /// </summary>
    public interface IMetaMaskService
    {

        #region Events

        /// <summary>
        /// Raised when the wallet's selected account changes.
        /// </summary>
        static event Func<string, Task>? AccountChangedEvent;

        /// <summary>
        /// Raised when the wallet moves to another chain.
        /// </summary>
        static event Func<(long, Enums.Chain), Task>? ChainChangedEvent;

        #endregion

        #region Methods

        ValueTask<bool> HasMetaMask();

        ValueTask ListenToEvents();

        ValueTask<bool> IsSiteConnected();

        ValueTask ConnectMetaMask();

        ValueTask<string> GetSelectedAddress();

        ValueTask<(long, Enums.Chain)> GetSelectedChain();

        /// <summary>
        /// Sends a JSON-RPC call through the wallet and returns its result.
        /// </summary>
        ValueTask<JsonElement> GenericRpc(string method, params object?[]? args);

        #endregion

    }

}

namespace MetaMask.Blazor.Enums
{

    /// <summary>
    /// A chain id, as the wallet reports it.
    /// </summary>
    public enum Chain : long
    {
    }

}
