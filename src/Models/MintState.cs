/*
 * Lists the steps of a mint as an enum grouped by hundreds: startup from 100, wallet checks from
 * 200, mint and transaction steps from 300, and errors from 900. Inside a group, each member
 * without an explicit value counts up by one from the one before it. Inserting a member therefore
 * renumbers all the members after it in that group.
 */
namespace GarroLio.TalleTec.Blazor.Admin.Client.Models
{

    /// <summary>
    /// The steps of a mint, in the order they happen. Errors are numbered from 900 to 999.
    /// </summary>
    public enum MintState
    {

        #region Startup

        NotStarted = 0,
        ApplicationStarted = 100,
        /// <summary>
        /// Numbered 101, one past ApplicationStarted.
        /// </summary>
        UserRegistrationStarted,
        UserRegistered,

        #endregion

        #region Wallet

        MetaMaskInstalled = 200,
        WalletConnected,
        ChainConnectionVerified,
        WalletRegistrationStarted,
        WalletRegistered,
        BalanceCheckRequested,
        BalanceVerified,
        CanWalletMintStarted,
        WalletCanMint,
        NftCalculationStarted,
        /// <summary>
        /// Numbered 210, the last of the wallet group.
        /// </summary>
        NftCalculationFinished,

        #endregion

        #region Mint

        NftReservationInitiated = 300,
        NftReservationReceived,
        /// <summary>
        /// Numbered 302 by its place in the mint group, so it falls below the error range that
        /// starts at 900.
        /// </summary>
        MintTransactionCompleteFailure,
        NftsReserved,
        DepositTransactionStarted,
        DepositTransactionSent,
        DepositTransactionLogged,
        DepositTransactionAcknowledged,
        DepositMined,
        DepositVerified,
        MintQueued,
        MintTransactionAcknowledged,
        MintTransactionLogged,
        MintMined,
        MintVerified,
        TokenIssued,
        RefundMined,
        /// <summary>
        /// Numbered 317.
        /// </summary>
        TransactionComplete,

        #endregion

        #region Errors

        UserRegistrationFailed = 900,
        MetaMaskNotInstalled,
        MetaMaskConnectionRejected,
        WalletRegistrationFailed,
        WalletNotAllowlisted,
        WalletCanMintFailed,
        WalletAllocationLimitReached,
        BalanceInsufficient,
        NftCalculationFailed,
        NftReservationFailed,
        DepositTransactionFailed,
        DepositTransactionLoggingFailed,
        MintFailed,
        /// <summary>
        /// Numbered 913.
        /// </summary>
        BlockchainUnavailable,

        #endregion

    }

}
