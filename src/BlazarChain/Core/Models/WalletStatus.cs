using System.ComponentModel;
using System.Numerics;
using System.Runtime.CompilerServices;
using Nethereum.Web3;

namespace BlazarLabs.BlazarChain.Core.Models
{

    /// <summary>
    /// What this browsing session knows of one wallet address.
    /// </summary>
    public class WalletStatus : INotifyPropertyChanged
    {

        #region Fields

        private int chainId;
        private BigInteger balance;

        #endregion

        #region Properties

        public string Address { get; set; }

        public bool IsConnected { get; set; }

        public bool IsRegistered { get; set; }

        /// <summary>
        /// The chain the wallet is on; raises <see cref="PropertyChanged"/> when it changes.
        /// </summary>
        public int ChainId { get => chainId; set => Set(ref chainId, value); }

        /// <summary>
        /// The wallet's balance in wei; raises <see cref="PropertyChanged"/> when it changes.
        /// </summary>
        public BigInteger Balance { get => balance; set => Set(ref balance, value); }

        /// <summary>
        /// The balance in Ether, as shown to the user.
        /// </summary>
        public decimal DisplayBalance => Math.Round(Web3.Convert.FromWei(Balance), 8);

        /// <summary>
        /// How many NFTs the back end lets this wallet mint.
        /// </summary>
        public int TokensAllowed { get; set; }

        public WalletAllowState AllowState { get; set; }

        public bool IsTermsChecked { get; set; }

        public bool IsCheckingBalance { get; set; }

        public BigInteger EstimatedGas { get; set; }

        public BalanceVerifiedDetails BalanceVerifiedDetails { get; set; }

        public MintState LastMintState { get; set; }

        #endregion

        #region Events

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Methods

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }

}
