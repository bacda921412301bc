namespace BlazarLabs.BlazarChain.Core.Models
{

    /// <summary>
    /// Whether a wallet is on the allow-list of the current sale.
    /// </summary>
    public enum WalletAllowState
    {
        Unknown,
        Allowed,
        NotAllowed
    }

}
