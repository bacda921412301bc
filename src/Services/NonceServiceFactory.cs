/*
 * Wraps a creation delegate so that callers ask for a nonce service per account and client. Each
 * call to Create runs the delegate again, so whether nonce state is shared between calls depends
 * entirely on that delegate.
 */
using Nethereum.JsonRpc.Client;
using Nethereum.RPC.NonceServices;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Services
{

    /// <summary>
    /// Creates an <see cref="INonceService"/> with the function that Program registers.
    /// </summary>
    public class NonceServiceFactory : INonceServiceFactory
    {

        #region Fields

        private readonly Func<string, IClient, INonceService> create;

        #endregion

        #region Constructors

        public NonceServiceFactory(Func<string, IClient, INonceService> create) => this.create = create;

        #endregion

        #region Methods

        /// <inheritdoc />
        public INonceService Create(string account, IClient client) => create(account, client);

        #endregion

    }

}
