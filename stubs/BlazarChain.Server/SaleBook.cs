// Stand-in for the BlazarChain back end's sale records: the current and next sale from the settings (Sale, NextSale),
// the allow-list, each wallet's reservations and the supply left.
using System.Numerics;

namespace BlazarChain.Server
{

    /// <summary>
    /// NFTs reserved for a wallet, waiting for its deposit.
    /// </summary>
    public record Reservation(Guid Id, string Wallet, int Quantity, BigInteger Price);

    /// <summary>
    /// The sales and what has been reserved and minted from the current one.
    /// </summary>
    public class SaleBook
    {

        #region Fields

        private readonly object gate = new();
        private readonly IConfigurationSection sale;
        private readonly IConfigurationSection nextSale;
        private readonly HashSet<string> allowList;
        private readonly Dictionary<Guid, Reservation> reservations = new();
        private readonly HashSet<string> usedDeposits = new();
        private int nextTokenId = 1;

        #endregion

        #region Properties

        public static readonly Guid SaleId = new("0f6c1d0e-5a1e-4c1d-9a1e-000000000001");

        public bool IsOpen => DateTimeOffset.UtcNow >= OpensAt;

        public string SaleType => sale["SaleType"]!;

        public string CollectionName => sale["CollectionName"]!;

        public DateTimeOffset OpensAt { get; }

        public DateTimeOffset? NextOpensAt { get; }

        public int Supply { get; private set; }

        public int ScarceAt { get; }

        public BigInteger MintPrice { get; }

        private int MaxPerWallet => sale.GetValue<int>("MaxPurchasePerWallet");

        #endregion

        #region Constructors

        public SaleBook(IConfiguration configuration)
        {
            sale = configuration.GetSection("Sale");
            nextSale = configuration.GetSection("NextSale");
            allowList = sale.GetSection("AllowList").GetChildren().Select(c => c.Value!.ToLowerInvariant()).ToHashSet();
            OpensAt = DateTimeOffset.UtcNow.AddSeconds(sale.GetValue<double>("OpensInSeconds"));
            NextOpensAt = nextSale.Exists() ? DateTimeOffset.UtcNow.AddSeconds(nextSale.GetValue<double>("OpensInSeconds")) : null;
            Supply = sale.GetValue<int>("Supply");
            ScarceAt = sale.GetValue<int>("ScarceAt");
            MintPrice = ChainNode.ToWei(sale.GetValue<decimal>("MintPrice"));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The summary of the open sale, or null.
        /// </summary>
        public object? CurrentSummary() => IsOpen ? new { DisplayName = sale["DisplayName"], RemainingAllocation = Supply } : null;

        /// <summary>
        /// The summary of the sale that opens next, or null.
        /// </summary>
        public object? NextSummary()
            => !IsOpen ? new { DisplayName = sale["DisplayName"], RemainingAllocation = Supply, NextDate = OpensAt }
                : NextOpensAt > DateTimeOffset.UtcNow ? new { DisplayName = nextSale["DisplayName"], NextDate = NextOpensAt } : null;

        /// <summary>
        /// The open sale, or null.
        /// </summary>
        public object? Current()
            => IsOpen ? new { Id = SaleId, DisplayName = sale["DisplayName"], MintPrice = sale.GetValue<long>("MintPrice"), MaxPurchasePerWallet = MaxPerWallet } : null;

        public bool IsAllowed(string wallet) => allowList.Contains(wallet.ToLowerInvariant());

        /// <summary>
        /// How many more NFTs <paramref name="wallet"/> may mint from this sale.
        /// </summary>
        public int Allowance(string wallet)
        {
            lock (gate)
            {
                return Math.Max(0, MaxPerWallet - reservations.Values.Where(c => c.Wallet == wallet.ToLowerInvariant()).Sum(c => c.Quantity));
            }
        }

        /// <summary>
        /// Reserves <paramref name="quantity"/> NFTs for <paramref name="wallet"/>.
        /// </summary>
        /// <returns>The reservation, or why it was refused.</returns>
        public (Reservation? Reservation, string? Refusal) Reserve(string wallet, int quantity)
        {
            lock (gate)
            {
                if (!IsOpen || !IsAllowed(wallet))
                {
                    return (null, "This wallet cannot mint from this sale.");
                }
                var allowance = Allowance(wallet);
                if (quantity < 1 || quantity > allowance)
                {
                    return (null, $"This wallet may mint {allowance} more, not {quantity}.");
                }
                if (quantity > Supply)
                {
                    return (null, $"Only {Supply} left in this sale, not {quantity}.");
                }
                var reservation = new Reservation(Guid.NewGuid(), wallet.ToLowerInvariant(), quantity, MintPrice * quantity);
                reservations[reservation.Id] = reservation;
                Supply -= quantity;
                return (reservation, null);
            }
        }

        /// <summary>
        /// Checks that <paramref name="deposit"/> pays for the reservation, and mints its tokens.
        /// </summary>
        /// <returns>The token ids, or why the deposit was refused.</returns>
        public (int[]? TokenIds, string? Refusal) CompleteDeposit(Guid reservationId, ChainTransaction? deposit, string contractAddress)
        {
            lock (gate)
            {
                if (!reservations.TryGetValue(reservationId, out var reservation))
                {
                    return (null, "There is no such reservation.");
                }
                if (deposit is null || deposit.From != reservation.Wallet || !deposit.To.Equals(contractAddress, StringComparison.OrdinalIgnoreCase)
                    || deposit.Value < reservation.Price || !usedDeposits.Add(deposit.Hash))
                {
                    return (null, "The chain holds no payment from this wallet for this reservation.");
                }
                var tokenIds = Enumerable.Range(nextTokenId, reservation.Quantity).ToArray();
                nextTokenId += reservation.Quantity;
                return (tokenIds, null);
            }
        }

        #endregion

    }

}
