using System.Numerics;
using Nethereum.Web3;

namespace BlazarLabs.BlazarChain.Core.Models
{

    /// <summary>
    /// What a verified wallet balance affords in the current sale, in Ether.
    /// </summary>
    public class BalanceVerifiedDetails
    {

        #region Fields

        private readonly BigInteger balance;
        private readonly BigInteger mintPrice;
        private readonly BigInteger estimatedGas;
        private readonly int maxPurchasable;

        #endregion

        #region Properties

        /// <summary>
        /// The short name of the chain's currency.
        /// </summary>
        public string ShortName { get; }

        public decimal CostPerNft { get; }

        /// <summary>
        /// The gas the deposit is estimated to need.
        /// </summary>
        public decimal EstimatedGas { get; }

        /// <summary>
        /// How many NFTs the balance pays for, gas included.
        /// </summary>
        public int WalletBalanceMaxNfts { get; }

        /// <summary>
        /// How many NFTs this wallet can buy now: what it may buy, as far as its balance pays for it.
        /// </summary>
        public int MaxNftsAllowed => Math.Min(maxPurchasable, WalletBalanceMaxNfts);

        /// <summary>
        /// What the requested NFTs cost, gas included.
        /// </summary>
        public decimal CryptoNeededForRequested { get; private set; }

        /// <summary>
        /// What the wallet lacks for the requested NFTs.
        /// </summary>
        public decimal AdditionalCryptoNeededForRequested { get; private set; }

        /// <summary>
        /// What the wallet lacks for all the NFTs it may buy.
        /// </summary>
        public decimal AdditionalCryptoNeededForMax { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Works out what <paramref name="balance"/> affords, from wei amounts.
        /// </summary>
        /// <param name="shortName">The short name of the chain's currency.</param>
        /// <param name="maxPurchasePerWallet">The sale's limit per wallet.</param>
        /// <param name="balance">The wallet's balance.</param>
        /// <param name="mintPrice">The price of one NFT.</param>
        /// <param name="estimatedGas">The gas of the deposit.</param>
        /// <param name="tokensAllowed">How many NFTs the back end lets the wallet mint.</param>
        public BalanceVerifiedDetails(string shortName, int maxPurchasePerWallet, BigInteger balance, BigInteger mintPrice, BigInteger estimatedGas, int tokensAllowed)
        {
            this.balance = balance;
            this.mintPrice = mintPrice;
            this.estimatedGas = estimatedGas;
            maxPurchasable = Math.Min(maxPurchasePerWallet, tokensAllowed);
            ShortName = shortName;
            CostPerNft = Web3.Convert.FromWei(mintPrice);
            EstimatedGas = Web3.Convert.FromWei(estimatedGas);
            WalletBalanceMaxNfts = balance <= estimatedGas || mintPrice.IsZero ? 0 : (int)BigInteger.Min((balance - estimatedGas) / mintPrice, int.MaxValue);
            AdditionalCryptoNeededForMax = Shortfall(maxPurchasable);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Works out the cost of <paramref name="tokensRequested"/> NFTs and what the wallet lacks for them.
        /// </summary>
        public void UpdateAdditionalNeeded(int tokensRequested)
        {
            CryptoNeededForRequested = Web3.Convert.FromWei(Cost(tokensRequested));
            AdditionalCryptoNeededForRequested = Shortfall(tokensRequested);
        }

        private BigInteger Cost(int tokens) => mintPrice * tokens + estimatedGas;

        private decimal Shortfall(int tokens) => Web3.Convert.FromWei(BigInteger.Max(Cost(tokens) - balance, BigInteger.Zero));

        #endregion

    }

}
