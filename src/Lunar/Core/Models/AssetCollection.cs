namespace GarroLio.Lunar.Core.Models
{

    /// <summary>
    /// A collection of NFTs.
    /// </summary>
    public class AssetCollection
    {

        #region Properties

        /// <summary>
        /// The collection's name. AppState selects it when loading the chain.
        /// </summary>
        public string DisplayName { get; set; }

        #endregion

    }

}
