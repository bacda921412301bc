using Nethereum.JsonRpc.Client;
using Nethereum.RPC.NonceServices;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Services
{

    /// <summary>
    /// Creates the <see cref="INonceService"/> that numbers an account's transactions.
    /// </summary>
    public interface INonceServiceFactory
    {

        /// <summary>
        /// Creates an <see cref="INonceService"/> for <paramref name="account"/>, reading its count through <paramref name="client"/>.
        /// </summary>
        INonceService Create(string account, IClient client);

    }

}
