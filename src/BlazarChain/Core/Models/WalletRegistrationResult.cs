namespace BlazarLabs.BlazarChain.Core.Models
{

    /// <summary>
    /// The back end's answer to a wallet registration.
    /// </summary>
    public class WalletRegistrationResult
    {

        #region Properties

        /// <summary>
        /// The wallet address named in the registration.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Whether the back end accepted the registration.
        /// </summary>
        public bool WasSuccessful { get; set; }

        #endregion

    }

}
