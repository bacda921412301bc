namespace BlazarLabs.BlazarChain.Core.Models
{

    /// <summary>
    /// One token minted to the requestor.
    /// </summary>
    public class TokenIssuedResult
    {

        #region Properties

        /// <summary>
        /// Whether minting this token succeeded.
        /// </summary>
        public bool Success { get; set; }

        public int TokenId { get; set; }

        #endregion

    }

}
