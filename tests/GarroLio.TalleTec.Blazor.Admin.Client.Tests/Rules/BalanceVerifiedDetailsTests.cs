/*
 * Checks the ether figures BalanceVerifiedDetails derives from wei amounts: how many tokens a
 * balance covers, what the limits cap that to, and the ether still lacking for the requested
 * quantity and for the maximum.
 */
using System.Numerics;
using BlazarLabs.BlazarChain.Core.Models;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Rules
{

    /// <summary>
    /// What a balance affords, in Ether, from wei amounts.
    /// </summary>
    public class BalanceVerifiedDetailsTests
    {

        /// <summary>
        /// Wei in one ether, 10^18.
        /// </summary>
        private static readonly BigInteger Ether = BigInteger.Pow(10, 18);

        [Fact]
        public void A_large_balance_affords_what_the_wallet_may_buy()
        {
            // At 2 ether a token plus 0.1 gas counted once, 10 ether covers four tokens (8.1) but
            // not five (10.1). The limits of 5 and 3 bring MaxNftsAllowed down to 3, and 2 tokens
            // cost 4.1, so nothing more is needed.
            var details = new BalanceVerifiedDetails("ETH", 5, 10 * Ether, 2 * Ether, Ether / 10, 3);
            details.UpdateAdditionalNeeded(2);
            Assert.Equal(4, details.WalletBalanceMaxNfts);
            Assert.Equal(3, details.MaxNftsAllowed);
            Assert.Equal(2m, details.CostPerNft);
            Assert.Equal(0.1m, details.EstimatedGas);
            Assert.Equal(4.1m, details.CryptoNeededForRequested);
            Assert.Equal(0m, details.AdditionalCryptoNeededForRequested);
            Assert.Equal(0m, details.AdditionalCryptoNeededForMax);
        }

        [Fact]
        public void A_small_balance_is_told_what_it_lacks()
        {
            // One ether can't pay for one token at 1 plus 0.1 gas, so nothing is affordable. One
            // token lacks 0.1 (1.1 − 1), and the 1.1 lacking for the maximum matches two tokens at
            // 2.1.
            var details = new BalanceVerifiedDetails("ETH", 2, Ether, Ether, Ether / 10, 3);
            details.UpdateAdditionalNeeded(1);
            Assert.Equal(0, details.WalletBalanceMaxNfts);
            Assert.Equal(0, details.MaxNftsAllowed);
            Assert.Equal(0.1m, details.AdditionalCryptoNeededForRequested);
            Assert.Equal(1.1m, details.AdditionalCryptoNeededForMax);
        }

        [Fact]
        public void The_per_wallet_limit_caps_what_may_be_bought()
        {
            // With no gas, 10 ether covers ten 1-ether tokens, but the limit of 1 caps what may be
            // bought.
            var details = new BalanceVerifiedDetails("ETH", 1, 10 * Ether, Ether, 0, 3);
            Assert.Equal(10, details.WalletBalanceMaxNfts);
            Assert.Equal(1, details.MaxNftsAllowed);
        }

    }

}
