/*
 * Tests IndexViewModel through TestApp, with a Wallet class in place of the browser wallet
 * service. Wallet always reports address 0x123 and answers every RPC call with the static Balance
 * in hex. The constructor fills AppState with a collection on chain 1337 and a sale at 1 per token
 * with up to 3 per wallet, and TestApp's hub is connected before each test. Some tests set
 * MintState and read the progress message. Others send a hub message and wait for the state it
 * leads to, then check the figures, the collected token ids and which buttons are enabled.
 */
using System.Numerics;
using System.Text.Json;
using BlazarLabs.BlazarChain.Core.Models;
using Bunit;
using GarroLio.Lunar.Core.Models;
using MetaMask.Blazor;
using MetaMask.Blazor.Enums;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Tests.Rules
{

    /// <summary>
    /// IndexViewModel: the message for each step, the hub messages that move it on, and what the buttons allow.
    /// </summary>
    public class IndexViewModelTests : BunitContext, IAsyncLifetime
    {

        private static readonly BigInteger Ether = BigInteger.Pow(10, 18);
        private const string Address = "0x123";

        /// <summary>
        /// xUnit creates a new instance of this class for each test, so each test gets its own app
        /// and hub.
        /// </summary>
        private readonly TestApp app;

        public IndexViewModelTests()
        {
            app = new TestApp(this, new Wallet());
            app.AppState.AssetCollectionChain = new AssetCollectionChain
            {
                ContractAddress = "0x5a1e",
                AssetCollection = new AssetCollection { DisplayName = "Crystals" },
                ChainNetwork = new ChainNetwork { ChainId = 1337, DisplayName = "Testnet", ShortName = "ETH", PrimaryRpcUrl = "http://127.0.0.1:9/" },
            };
            app.AppState.CurrentSale = new AssetSale { DisplayName = "Genesis", MintPrice = 1, MaxPurchasePerWallet = 3 };
        }

        /// <summary>
        /// Runs before each test, so every test starts with its hub connected; the app is disposed
        /// after the test.
        /// </summary>
        public Task InitializeAsync() => app.Connect();

        Task IAsyncLifetime.DisposeAsync() => app.DisposeAsync().AsTask();

        /// <summary>
        /// MintProgress follows from MintState alone. The quantity of 2 shows up in the reservation
        /// message, but the completion message still reads 0, so it is not taken from
        /// QuantityRequested.
        /// </summary>
        [Theory]
        [InlineData(MintState.NftReservationInitiated, Severity.Progress, "We're telling Contoso BlazarChain to reserve 2 Crystal NFTs...")]
        [InlineData(MintState.WalletAllocationLimitReached, Severity.Warning, "You've minted all the Crystal NFTs you can")]
        [InlineData(MintState.WalletNotAllowlisted, Severity.Error, "This wallet is not on the Allowlist")]
        [InlineData(MintState.TransactionComplete, Severity.None, "You've successfully minted 0 Crystal NFTs!")]
        public void Each_step_has_its_message_and_severity(MintState state, Severity severity, string message)
        {
            app.ViewModel.QuantityRequested = 2;
            app.ViewModel.MintState = state;
            Assert.Equal(severity, app.ViewModel.MintProgress.Severity);
            Assert.StartsWith(message, app.ViewModel.MintProgress.DisplayText);
        }

        [Fact]
        public async Task A_wallet_that_may_mint_gets_its_figures()
        {
            // Just over one ether at a price of 1. After WalletCanMint with 1, the quantity
            // becomes 1 and the balance covers one token.
            await ConnectWallet(Ether + 62572);
            await app.Receive("WalletCanMint", () => app.ViewModel.MintState == MintState.NftCalculationFinished, 1);
            Assert.Equal(1, app.ViewModel.QuantityRequested);
            Assert.Equal(WalletAllowState.Allowed, app.ViewModel.CurrentWalletStatus.AllowState);
            Assert.Equal(1, app.ViewModel.CurrentWalletStatus.BalanceVerifiedDetails.WalletBalanceMaxNfts);
        }

        [Fact]
        public async Task A_wallet_that_has_minted_all_it_may_is_told_so()
        {
            // WalletCanMint with 0 leaves nothing to mint, which leads to the allocation-limit
            // state.
            await ConnectWallet(Ether);
            await app.Receive("WalletCanMint", () => app.ViewModel.MintState == MintState.WalletAllocationLimitReached, 0);
        }

        [Fact]
        public async Task A_wallet_off_the_allow_list_is_refused()
        {
            await ConnectWallet(Ether);
            await app.Receive("WalletNotAllowListed", () => app.ViewModel.MintState == MintState.WalletNotAllowlisted, Address);
            Assert.Equal(WalletAllowState.NotAllowed, app.ViewModel.CurrentWalletStatus.AllowState);
        }

        [Fact]
        public async Task An_error_shows_what_follows_the_code()
        {
            // The code before " | " is dropped, and the text after it opens the message.
            await app.Receive("NftsReservationFailed", () => app.ViewModel.MintState == MintState.NftReservationFailed, "E42 | Sold out.");
            Assert.Equal(Severity.Error, app.ViewModel.MintProgress.Severity);
            Assert.StartsWith("Sold out. Please open a ticket", app.ViewModel.MintProgress.DisplayText);
        }

        [Fact]
        public async Task Each_deposit_check_counts_down_the_attempts_left()
        {
            // The counts sent are 1, 3 and 4. The message counts down what is left, up to 2 more
            // after 3 and 1 more after 4, which fits five checks in all.
            await app.Receive("DepositTransactionAcknowledged", () => app.ViewModel.MintState == MintState.DepositTransactionAcknowledged, 1);
            Assert.StartsWith("BlazarChain has started watching the Testnet", app.ViewModel.MintProgress.DisplayText);
            await app.Receive("DepositTransactionAcknowledged", () => app.ViewModel.MintProgress.DisplayText.Contains("up to 2 more times"), 3);
            await app.Receive("DepositTransactionAcknowledged", () => app.ViewModel.MintProgress.DisplayText.EndsWith("wait 1 more time."), 4);
        }

        [Fact]
        public async Task Issued_tokens_are_collected_until_the_process_completes()
        {
            // Each issued token is added to TokensReceived, and the progress text names the latest
            // one, #6 after the second.
            await app.Receive("TokenIssuedToRequestor", () => app.ViewModel.TokensReceived.Count == 1, new TokenIssuedResult { Success = true, TokenId = 5 });
            await app.Receive("TokenIssuedToRequestor", () => app.ViewModel.TokensReceived.Count == 2, new TokenIssuedResult { Success = true, TokenId = 6 });
            Assert.Contains("Meteorite #6", app.ViewModel.MintProgress.DisplayText);
            await app.Receive("ProcessCompleted", () => app.ViewModel.MintState == MintState.TransactionComplete, 2);
            Assert.Equal([5, 6], app.ViewModel.TokensReceived);
            Assert.Equal("You've successfully minted 2 Crystal NFTs!", app.ViewModel.MintProgress.DisplayText);
        }

        [Fact]
        public async Task The_supply_messages_set_what_is_left()
        {
            // TokenSupplyScarce carries the number left; TokenSupplyExhausted carries no number
            // and sets the supply to zero.
            await app.Receive("TokenSupplyScarce", () => app.ViewModel.TokenSupply == 4, 4);
            await app.Receive("TokenSupplyExhausted", () => app.ViewModel.TokenSupply == 0);
        }

        [Fact]
        public async Task The_quantity_buttons_stay_within_the_wallets_allowance()
        {
            // With TokensAllowed at 3, minus is disabled at the floor of 1 and plus is disabled at
            // 3.
            await ConnectWallet(10 * Ether);
            app.ViewModel.CurrentWalletStatus.TokensAllowed = 3;
            app.ViewModel.QuantityRequested = 1;
            Assert.False(app.ViewModel.IsDecrementEnabled);
            Assert.True(app.ViewModel.IsIncrementEnabled);
            app.ViewModel.QuantityRequested = 3;
            Assert.True(app.ViewModel.IsDecrementEnabled);
            Assert.False(app.ViewModel.IsIncrementEnabled);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("terms")]
        [InlineData("allow-list")]
        [InlineData("chain")]
        [InlineData("quantity")]
        [InlineData("balance")]
        public async Task Mint_is_enabled_only_when_everything_is_in_place(string? missing)
        {
            // Each case breaks one condition: terms unticked, wallet not allowed, view model on
            // chain 1 instead of 1337, quantity 0, or a price of 6 ether, so that 10 ether covers
            // only 1 of the 2 requested. Null breaks none, so only that case enables Mint.
            await ConnectWallet(10 * Ether);
            var wallet = app.ViewModel.CurrentWalletStatus;
            app.AppState.CurrentChainId = 1337;
            app.ViewModel.CurrentChainId = missing == "chain" ? 1 : 1337;
            wallet.ChainId = 1337;
            wallet.AllowState = missing == "allow-list" ? WalletAllowState.NotAllowed : WalletAllowState.Allowed;
            wallet.IsTermsChecked = missing != "terms";
            wallet.BalanceVerifiedDetails = new BalanceVerifiedDetails("ETH", 3, wallet.Balance, (missing == "balance" ? 6 : 1) * Ether, 0, 3);
            app.ViewModel.QuantityRequested = missing == "quantity" ? 0 : 2;
            Assert.Equal(missing is null, app.ViewModel.IsMintEnabled);
        }

        private async Task ConnectWallet(BigInteger balance)
        {
            // Set before connecting, since the wallet answers every RPC call with this value.
            Wallet.Balance = balance;
            await app.ViewModel.InitiateWalletConnection();
            // Reports a successful registration for the wallet's address, then waits until the
            // view model holds the balance the wallet reported.
            await app.Receive("WalletRegistrationFinished", () => app.ViewModel.CurrentWalletStatus.Balance == balance,
                new WalletRegistrationResult { Address = Address, WasSuccessful = true });
        }

        /// <summary>
        /// A wallet with one account on chain 1337.
        /// </summary>
        private class Wallet : IMetaMaskService
        {
            /// <summary>
            /// Static, so a test can set it without reaching the instance held inside TestApp.
            /// </summary>
            public static BigInteger Balance { get; set; }

            public ValueTask<bool> HasMetaMask() => ValueTask.FromResult(true);

            public ValueTask ListenToEvents() => ValueTask.CompletedTask;

            public ValueTask<bool> IsSiteConnected() => ValueTask.FromResult(true);

            public ValueTask ConnectMetaMask() => ValueTask.CompletedTask;

            public ValueTask<string> GetSelectedAddress() => ValueTask.FromResult(Address);

            /// <summary>
            /// Chain id 0 and the default Chain; tests that need 1337 set the chain ids on the view
            /// model and the wallet status themselves.
            /// </summary>
            public ValueTask<(long, Chain)> GetSelectedChain() => ValueTask.FromResult((0L, (Chain)0));

            /// <summary>
            /// Returns the balance as 0x-prefixed lowercase hex whatever the method. BigInteger
            /// adds a leading 0 when the top digit is 8 or more, so one ether comes back as
            /// 0x0de0b6b3a7640000.
            /// </summary>
            public ValueTask<JsonElement> GenericRpc(string method, params object?[]? args)
                => ValueTask.FromResult(JsonSerializer.SerializeToElement("0x" + Balance.ToString("x")));
        }

    }

}
