namespace GarroLio.Lunar.Core.Models
{

    /// <summary>
    /// A blockchain network and the node the client talks to.
    /// </summary>
    public class ChainNetwork
    {

        #region Properties

        public int ChainId { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The short name of the network's currency.
        /// </summary>
        public string ShortName { get; set; }

        public string PrimaryRpcUrl { get; set; }

        #endregion

    }

}
