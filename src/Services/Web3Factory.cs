using Nethereum.Web3;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Services
{

    /// <summary>
    /// Creates an <see cref="IWeb3"/> with the function that Program registers.
    /// </summary>
    public class Web3Factory : IWeb3Factory
    {

        #region Fields

        private readonly Func<string, IWeb3> create;

        #endregion

        #region Constructors

        public Web3Factory(Func<string, IWeb3> create) => this.create = create;

        #endregion

        #region Methods

        /// <inheritdoc />
        public IWeb3 Create(string url) => create(url);

        #endregion

    }

}
