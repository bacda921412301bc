namespace GarroLio.Lunar.Core.Models
{

    /// <summary>
    /// A sale of the NFTs of an asset collection.
    /// </summary>
    public class AssetSale
    {

        #region Properties

        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The price of one NFT, in whole Ether.
        /// </summary>
        public long? MintPrice { get; set; }

        public int MaxPurchasePerWallet { get; set; }

        #endregion

    }

}
