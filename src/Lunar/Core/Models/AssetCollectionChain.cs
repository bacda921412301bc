namespace GarroLio.Lunar.Core.Models
{

    /// <summary>
    /// An asset collection as deployed on one chain.
    /// </summary>
    public class AssetCollectionChain
    {

        #region Properties

        public Guid Id { get; set; }

        public string ContractAddress { get; set; }

        public ChainNetwork ChainNetwork { get; set; }

        public AssetCollection AssetCollection { get; set; }

        #endregion

    }

}
