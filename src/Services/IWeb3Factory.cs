using Nethereum.Web3;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Services
{

    /// <summary>
    /// Creates the <see cref="IWeb3"/> that talks to a chain's node.
    /// </summary>
    public interface IWeb3Factory
    {

        /// <summary>
        /// Creates an <see cref="IWeb3"/> for the node at <paramref name="url"/>.
        /// </summary>
        IWeb3 Create(string url);

    }

}
