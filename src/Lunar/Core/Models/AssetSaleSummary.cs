namespace GarroLio.Lunar.Core.Models
{

    /// <summary>
    /// What anyone may see of a sale before signing in.
    /// </summary>
    public class AssetSaleSummary
    {

        #region Properties

        /// <summary>
        /// The sale's name, shown in the Countdown banner.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// AppState copies this into its RemainingAllocation. Null when the back end sends no
        /// value.
        /// </summary>
        public int? RemainingAllocation { get; set; }

        /// <summary>
        /// Whether the time to <see cref="NextDate"/> is counted down.
        /// </summary>
        public bool RequiresTimer { get; set; }

        /// <summary>
        /// When the sale opens.
        /// </summary>
        public DateTimeOffset? NextDate { get; set; }

        #endregion

    }

}
