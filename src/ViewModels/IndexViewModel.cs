/*
 * Drives the mint page. It tracks the MetaMask wallet and chain the user has selected, registers
 * the wallet and checks its allowance through a SignalR hub, and reads the wallet's native
 * balance. From that it works out how many NFTs the balance can pay for, then reserves tokens and
 * sends the deposit transaction. Most progress arrives as hub messages that the constructor binds
 * to MintState changes, and IndexViewModel_PropertyChanged turns each MintState change into the
 * text and severity held in MintProgress before asking the page to re-render. Per-wallet data
 * lives in WalletStatus objects cached in walletStatuses, with CurrentWalletStatus pointing at the
 * selected one. The usual order is InitiateWalletConnection, the account handler, hub
 * registration, GetWalletBalance, the balance-driven allowance check,
 * CalculateNftsPossibleFromBalance, InitiateDepositTransaction, and finally SubmitDeposit once the
 * hub confirms the reservation.
 */
using BlazarLabs.BlazarChain.Core.Models;
using CloudNimble.BlazorEssentials;
using CloudNimble.EasyAF.Core;
using Humanizer;
using GarroLio.TalleTec.Blazor.Admin.Client.Models;
using GarroLio.TalleTec.Blazor.Admin.Client.NethereumFunctions;
using GarroLio.TalleTec.Blazor.Admin.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using Nethereum.Contracts;
using Nethereum.Contracts.ContractHandlers;
using Nethereum.Hex.HexTypes;
using Nethereum.JsonRpc.Client;
using Nethereum.Util;
using Nethereum.Web3;
using MetaMask.Blazor;
using MetaMask.Blazor.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Numerics;
using System.Threading.Tasks;

namespace GarroLio.TalleTec.Blazor.Admin.Client.ViewModels
{

    /// <summary>
    /// The view model that controls the display that is seen when someone is trying to perform a mint.
    /// </summary>
    public class IndexViewModel : ViewModelBase<CloudNimble.EasyAF.Configuration.ConfigurationBase, AppState>
    {

        #region Properties

        /// <summary>
        /// Chain id most recently reported by MetaMask; MetaMaskService_ChainChangedEvent also
        /// copies it into CurrentWalletStatus.ChainId so the two stay equal.
        /// </summary>
        private int currentChainId;

        public int CurrentChainId 
        { 
            get => currentChainId; 
            set => Set(() => CurrentChainId, ref currentChainId, value);
        }

        /// <summary>
        /// The selected wallet's state object, one of the entries in walletStatuses; null until an
        /// account is reported and again after MetaMask reports a blank account.
        /// </summary>
        private WalletStatus currentWalletStatus;

        public WalletStatus CurrentWalletStatus { get => currentWalletStatus; set => Set(() => CurrentWalletStatus, ref currentWalletStatus, value); }

        /// <summary>
        /// Used both to send client requests (ClientRegisterWalletAddress, ClientCanUserMint,
        /// ClientReserveNfts, ClientCompleteDeposit) and to receive the progress messages bound in
        /// the constructor.
        /// </summary>
        public HubConnection HubConnection { get; set; }

        /// <summary>
        /// Errs toward true: it is false only when the expected chain, the wallet's chain and
        /// CurrentChainId are all known and the expected chain differs from CurrentChainId.
        /// Example: AppState.CurrentChainId 1, wallet ChainId 5 and CurrentChainId 5 give false;
        /// with AppState.CurrentChainId 0 the result is true. GetWalletBalance fetches nothing
        /// while this is false.
        /// </summary>
        public bool IsCorrectChain => AppState.CurrentChainId == 0 || (CurrentWalletStatus is null || CurrentWalletStatus.ChainId == 0) || (AppState.CurrentChainId == CurrentChainId);

        /// <summary>
        /// Gets whether the "-" decrement button is enabled.
        /// </summary>
        public bool IsDecrementEnabled
        {
            get
            {
                // A null wallet makes the lifted comparison false, so the button is off. Example
                // with TokensAllowed 3: quantity 1 disables decrement, while quantity 2 or 3
                // enables it.
                return (QuantityRequested > 1 && QuantityRequested <= CurrentWalletStatus?.TokensAllowed) == true;
            }
        }

        /// <summary>
        /// Gets whether the "+" increment button is enabled.
        /// </summary>
        public bool IsIncrementEnabled
        {
            get
            {
                // Mirrors IsDecrementEnabled at the top end. With TokensAllowed 3, quantities 1
                // and 2 enable the button and 3 disables it; a null wallet or quantity 0 also
                // disables it.
                return (QuantityRequested > 0 && QuantityRequested < CurrentWalletStatus?.TokensAllowed) == true;
            }
        }

        /// <summary>
        /// Gets whether the Final Mint button can be clicked.
        /// </summary>
        public bool IsMintEnabled
        {
            get
            {
                // Every condition must hold. The null check on CurrentWalletStatus comes before
                // any member access, so short-circuiting keeps the later clauses from touching a
                // null wallet. The last comparison is false while BalanceVerifiedDetails is null,
                // so minting stays off until CalculateNftsPossibleFromBalance has stored details.
                return AppState.CurrentChainId == CurrentChainId                                                                // They can only mint on the correct chain
                        && CurrentWalletStatus is not null                                                                      // If the wallet isn't null
                        && CurrentWalletStatus.ChainId == CurrentChainId                                                        // and if the right wallet is selected
                        && CurrentWalletStatus.AllowState == WalletAllowState.Allowed                                           // and if they are in the Allowlist
                        && CurrentWalletStatus.IsTermsChecked                                                                   // and if they've agreed to the Terms
                        && !CurrentWalletStatus.Balance.IsZero                                                                  // and we found a balance
                        && QuantityRequested > 0                                                                                // and they've requested at least 1
                        && QuantityRequested <= CurrentWalletStatus.BalanceVerifiedDetails?.WalletBalanceMaxNfts;               // and they can afford the transaction
            }
        }

        /// <summary>
        /// Gets and sets the <see cref="IMetaMaskService"/> dependency injection service.
        /// </summary>
        public IMetaMaskService MetaMaskService { get; set; }

        /// <summary>
        /// Gets the <see cref="IWeb3"/> dependency injection service.
        /// </summary>
        public IWeb3Factory Web3Factory { get; set; }

        /// <summary>
        /// Gets the <see cref="NonceServiceFactory"/> depencency injection service.
        /// </summary>
        public INonceServiceFactory NonceServiceFactory { get; set; }

        /// <summary>
        /// Holds the DisplayText, Severity and AdditionalDetails the page shows. Hub handlers write
        /// AdditionalDetails before changing MintState, so the text built for the new state can
        /// include it.
        /// </summary>
        public MintProgress MintProgress { get; set; }

        private MintState mintState;
        /// <summary>
        /// Central state of the mint flow. Each change runs the MintState branch of
        /// IndexViewModel_PropertyChanged, which rebuilds MintProgress text and severity. Handlers
        /// that need to repeat the same state call RaisePropertyChanged directly so the text is
        /// rebuilt anyway.
        /// </summary>
        public MintState MintState 
        { 
            get => mintState; 
            set => Set(() => MintState, ref mintState, value);
        }

        private int? tokenSupply;
        /// <summary>
        /// Null until the hub sends TokenSupplyScarce (the remaining count) or TokenSupplyExhausted
        /// (zero); only those two messages change it.
        /// </summary>
        public int? TokenSupply { get => tokenSupply; set => Set(() => TokenSupply, ref tokenSupply, value); }

        /// <summary>
        /// Gets or sets the list of Tokens returned from the most recent Mint.
        /// </summary>
        public List<int> TokensReceived { get; set; }

        /// <summary>
        /// Starts at 0. The WalletCanMint handler sets it to the wallet's full allowance, and each
        /// change refreshes the funds shortfall through the QuantityRequested branch of
        /// IndexViewModel_PropertyChanged.
        /// </summary>
        private int quantityRequested;
        /// <summary>
        /// Gets and sets the Quantity of NFTs that have been requested.
        /// </summary>
        public int QuantityRequested
        {
            get => quantityRequested;
            set => Set(() => QuantityRequested, ref quantityRequested, value);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Appended to several failure messages in the MintState display switch.
        /// </summary>
        private const string discordInstructions = "Please open a ticket on Discord or email support@contoso.example with your wallet address and we'll get it fixed for you.";
        /// <summary>
        /// Per-session cache of wallets seen through MetaMask, matched by lower-cased address;
        /// replaced with an empty list when MetaMask reports a blank account.
        /// </summary>
        private List<WalletStatus> walletStatuses;
        /// <summary>
        /// Set when the selected wallet's Balance changes and cleared at the end of a successful
        /// CalculateNftsPossibleFromBalance. This makes the WalletCanMint handler rerun the
        /// calculation after a balance change even when the allowance is unchanged.
        /// </summary>
        private bool wasBalanceDirty;

        #endregion

        #region Constructors

        /// <summary>
        /// Wires every hub message handler and event subscription up front. Only httpClientFactory
        /// and appState are checked for null here. Dispose removes the view-model, AppState and
        /// MetaMask subscriptions made at the end.
        /// </summary>
        public IndexViewModel(IMetaMaskService metaMaskService, IWeb3Factory web3Factory, INonceServiceFactory nonceServiceFactory, HubConnection hubConnection, CloudNimble.EasyAF.Configuration.ConfigurationBase configuration, AppState appState, NavigationManager uriHelper, IHttpClientFactory httpClientFactory) : base(uriHelper, httpClientFactory, configuration, appState)
        {
            Ensure.ArgumentNotNull(httpClientFactory, nameof(httpClientFactory));
            Ensure.ArgumentNotNull(appState, nameof(appState));

            //Setup state management
            HubConnection = hubConnection;
            MetaMaskService = metaMaskService;
            Web3Factory = web3Factory;
            NonceServiceFactory = nonceServiceFactory;
            MintProgress = new MintProgress();
            TokensReceived = new List<int>();

            walletStatuses = new List<WalletStatus>();

            // Table for hub messages that follow one pattern: set MintProgress.Severity and
            // AdditionalDetails, then switch to a MintState. valueType picks the handler shape:
            // null means no payload, string means a text detail, and int means a number.
            var signalRBindings = new Dictionary<string, (MintState newState, Severity severity, Type valueType)>()
            {
                {"NftsReservationReceived", (MintState.NftReservationReceived, Severity.Progress, null) },
                {"DepositTransactionLogged", (MintState.DepositTransactionLogged, Severity.Progress, null) },
                {"DepositTransactionMined", (MintState.DepositMined, Severity.Progress, null) },
                {"DepositTransactionVerified", (MintState.DepositVerified, Severity.Progress, null) },
                {"MintTransactionStarted", (MintState.MintQueued, Severity.Progress, null) },
                {"MintTransactionLogged", (MintState.MintTransactionLogged, Severity.Progress, null) },
                {"MintTransactionVerified", (MintState.MintVerified, Severity.Progress, null) },
                {"UnusedBalanceRefunded", (MintState.RefundMined, Severity.Warning, null) },

                //Error messages
                {"UserRegistrationFailed", (MintState.UserRegistrationFailed, Severity.Error, null) },
                {"WalletCanMintFailed", (MintState.WalletCanMintFailed, Severity.Error, typeof(string)) },
                {"NftsReservationFailed", (MintState.NftReservationFailed, Severity.Error, typeof(string)) },
                {"DepositTransactionFailed", (MintState.DepositTransactionFailed, Severity.Error, typeof(string)) },
                {"DepositTransactionLoggingFailed", (MintState.DepositTransactionLoggingFailed, Severity.Error, null) },
                {"MintTransactionFailed", (MintState.MintFailed, Severity.Error, typeof(string)) },

                //Final
                {"ProcessCompleted", (MintState.TransactionComplete, Severity.Info, typeof(int)) }
            };

            // In C# each foreach iteration has its own state variable, so every lambda below
            // captures its own table entry rather than the last one.
            foreach (KeyValuePair<string, (MintState newState, Severity severity, Type valueType)> state in signalRBindings)
            {
                if (state.Value.valueType == typeof(string))
                {
                    // String payloads keep only the text after the first " | ". Example: "Code |
                    // Sale closed" becomes "Sale closed", while text with no separator is kept
                    // whole.
                    HubConnection.On<string>(state.Key, (string value) =>
                    {
                        MintProgress.Severity = state.Value.severity;
                        MintProgress.AdditionalDetails = (value.Contains(" | ") ? value[(value.IndexOf(" | ") + 3)..] : value);
                        // MintState is set last so the display switch, run from the property
                        // change, sees the new AdditionalDetails. That handler's Severity switch
                        // then replaces the severity written above.
                        MintState = state.Value.newState;
                    });
                    continue;
                }

                if (state.Value.valueType == typeof(int))
                {
                    // ProcessCompleted is the only int entry; its number is stored as text in
                    // AdditionalDetails.
                    HubConnection.On<int>(state.Key, (int value) =>
                    {
                        MintProgress.Severity = state.Value.severity;
                        MintProgress.AdditionalDetails = value.ToString(); ;
                        MintState = state.Value.newState;
                    });
                    continue;
                }

                // Messages without a payload clear AdditionalDetails, so detail text from an
                // earlier state does not leak into the new message.
                HubConnection.On(state.Key, () =>
                {
                    MintProgress.Severity = state.Value.severity;
                    MintProgress.AdditionalDetails = string.Empty;
                    MintState = state.Value.newState;
                });
            }

            //Non-standard messages

            HubConnection.On("UserRegistered", () =>
                MintState = MintState.UserRegistered
            );

            // Registration result. On failure only the state changes. On success the matching
            // cached wallet is marked registered and its balance is fetched, which continues the
            // flow through the Balance change.
            HubConnection.On<WalletRegistrationResult>("WalletRegistrationFinished", async (WalletRegistrationResult result) =>
            {
                MintState = result.WasSuccessful ? MintState.WalletRegistered : MintState.WalletRegistrationFailed;

                if (!result.WasSuccessful)
                {
                    return;
                }

                // An exact string comparison against the lower-cased addresses stored by
                // MetaMaskService_AccountChangedEvent.
                var wallet = walletStatuses.Where(c => c.Address == result.Address).FirstOrDefault();
                if (wallet is null)
                {
                    Console.WriteLine("Wallet was null.");
                    return;
                }

                wallet.IsRegistered = true;
                // Not awaited; the handler returns while the balance request runs.
                GetWalletBalance();
            });

            // The hub's answer to ClientCanUserMint, giving how many tokens the selected wallet
            // may still mint; the requested quantity defaults to that full count. Zero means the
            // allocation is used up and no calculation runs. Otherwise the wallet is marked
            // allowed, and the NFT calculation reruns only if the count differs from the previous
            // one or the balance changed since the last calculation.
            HubConnection.On<int>("WalletCanMint", (int tokenCount) =>
            {
                var previousBalance = CurrentWalletStatus.TokensAllowed;
                QuantityRequested = tokenCount;
                CurrentWalletStatus.TokensAllowed = tokenCount;

                if (tokenCount == 0)
                {
                    MintState = MintState.WalletAllocationLimitReached;
                }
                else
                {
                    CurrentWalletStatus.AllowState = WalletAllowState.Allowed;
                    MintState = MintState.WalletCanMint;
                    if (previousBalance != CurrentWalletStatus.TokensAllowed || wasBalanceDirty)
                    {
                        // The task is discarded; the calculation reports its outcome through
                        // MintState.
                        _ = CalculateNftsPossibleFromBalance();
                    }
                }
            });

            // Reservation confirmed. SubmitDeposit is started without awaiting, passing the
            // transaction id from the hub, the current quantity and the gas total from
            // CalculateNftsPossibleFromBalance.
            HubConnection.On<Guid>("NftsReserved", (Guid transactionId) =>
            {
                MintState = MintState.NftsReserved;
                SubmitDeposit(transactionId, QuantityRequested, CurrentWalletStatus.EstimatedGas);
            });

            // The mined token count is not used; only the state moves on.
            HubConnection.On<int>("MintTransactionMined", (int issuedTokenCount) =>
            {
                MintState = MintState.MintMined;
            });

            // Retry countdown: AdditionalDetails becomes 5 minus the attempt number. Attempt 1
            // gives "4", which the display switch treats as the first watch; attempt 3 gives "2",
            // shown as "up to 2 more times". If the state is already
            // DepositTransactionAcknowledged, the change is raised by hand so the text is rebuilt
            // with the new count.
            HubConnection.On<int>("DepositTransactionAcknowledged", (int attemptsCount) =>
            {
                MintProgress.Severity = Severity.Progress;
                MintProgress.AdditionalDetails = (5 - attemptsCount).ToString();
                if (mintState == MintState.DepositTransactionAcknowledged)
                {
                    RaisePropertyChanged(() => this.MintState);
                }
                else
                {
                    MintState = MintState.DepositTransactionAcknowledged;
                }
            });

            // Same countdown as DepositTransactionAcknowledged, applied to the mint transaction.
            HubConnection.On<int>("MintTransactionAcknowledged", (int attemptsCount) =>
            {
                MintProgress.Severity = Severity.Progress;
                MintProgress.AdditionalDetails = (5 - attemptsCount).ToString();
                if (mintState == MintState.MintTransactionAcknowledged)
                {
                    RaisePropertyChanged(() => this.MintState);
                }
                else
                {
                    MintState = MintState.MintTransactionAcknowledged;
                }
            });

            // Each issued token is added to TokensReceived, whose count feeds the
            // TransactionComplete message. A repeated TokenIssued state is re-raised so every
            // token gets its own message. Unsuccessful results are ignored.
            HubConnection.On<TokenIssuedResult>("TokenIssuedToRequestor", (TokenIssuedResult tokenIssuedResult) =>
            {
                if (tokenIssuedResult.Success)
                {
                    TokensReceived.Add(tokenIssuedResult.TokenId);
                    MintProgress.AdditionalDetails = tokenIssuedResult.TokenId.ToString();
                    if (MintState == MintState.TokenIssued)
                    {
                        RaisePropertyChanged(() => MintState);
                    }
                    else
                    {
                        MintState = MintState.TokenIssued;
                    }
                }
            });

            // Marks the cached wallet with that address as not allowed. If the user switches back
            // to it later, MetaMaskService_AccountChangedEvent stops at WalletNotAllowlisted
            // without another balance check.
            HubConnection.On<string>("WalletNotAllowListed", (string walletAddress) =>
            {
                walletStatuses.Where(c => c.Address == walletAddress).FirstOrDefault().AllowState = WalletAllowState.NotAllowed;
                MintState = MintState.WalletNotAllowlisted;
            });


            HubConnection.On<int>("TokenSupplyScarce", (int remainingSupply) =>
            {
                TokenSupply = remainingSupply;
            });

            HubConnection.On("TokenSupplyExhausted", () =>
            {
                TokenSupply = 0;
            });

            HubConnection.On("NoCurentSale", () =>
            {
                AppState.CurrentSale = null;
                StateHasChanged.Action.Invoke();
            });

            // The MetaMask events are subscribed through the IMetaMaskService type rather than the
            // injected instance, and Dispose removes them the same way.
            PropertyChanged += IndexViewModel_PropertyChanged;
            AppState.PropertyChanged += AppState_PropertyChanged;
            IMetaMaskService.AccountChangedEvent += MetaMaskService_AccountChangedEvent;
            IMetaMaskService.ChainChangedEvent += MetaMaskService_ChainChangedEvent;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The single place that turns property changes into UI. MintState changes rebuild
        /// MintProgress, QuantityRequested changes refresh the funds shortfall, and every change
        /// ends with a re-render request.
        /// </summary>
        private void IndexViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The first switch maps each state to its message, reading AdditionalDetails for
                // states that carry data such as counts, token ids or error text. The acknowledged
                // states treat "4" as the first watch and otherwise say how many retries remain.
                // Humanizer's ToQuantity with ShowQuantityAs.None yields only the word: "time" for
                // 1 and "times" otherwise. Unlisted states, such as WalletCanMint or
                // NftCalculationFinished, show empty text. The second switch sets Severity, and
                // unlisted states, including RefundMined and TransactionComplete, get
                // Severity.None.
                case "MintState":

                    // Add some debugging output
                    Console.WriteLine("MintState: " + Enum.GetName(MintState));

                    // Push a new MintState message to the user
                    MintProgress.DisplayText = MintState switch
                    {
                        MintState.UserRegistrationStarted => "Checking Contoso Account registration...",
                        MintState.WalletConnected => "Registering Wallet with Contoso BlazarChain...",
                        MintState.WalletRegistrationStarted => "Registering the selected Wallet address with Contoso BlazarChain...",
                        MintState.WalletRegistered => "Wallet registered successfully.",
                        MintState.CanWalletMintStarted => "Checking how many NFTs this wallet address can mint...",
                        MintState.BalanceCheckRequested => "MetaMask is retrieving your wallet balance...",
                        MintState.BalanceVerified => "MetaMask balance retrieved successfully.",
                        MintState.NftCalculationStarted => "BlazarChain is calculating how many NFTs you can purchase...",
                        MintState.NftReservationInitiated => $"We're telling Contoso BlazarChain to reserve {this.QuantityRequested} Crystal NFTs...",
                        MintState.NftReservationReceived => "Contoso BlazarChain has received your NFT reservation...",
                        MintState.NftsReserved => "We've reserved " + MintProgress.AdditionalDetails + " NFTs for you. Crafting your MetaMask deposit...",
                        MintState.DepositTransactionStarted => $"We're preparing your Deposit transaction...",
                        MintState.DepositTransactionSent => "MetaMask transmitted your Deposit. Updating the details in BlazarChain...",
                        MintState.DepositTransactionLogged => $"We're telling BlazarChain to watch the {AppState.AssetCollectionChain.ChainNetwork.DisplayName} for your deposit. Almost there! (Stay on target)",
                        MintState.DepositTransactionAcknowledged => (MintProgress.AdditionalDetails == "4") switch
                        {
                            // This means the first try failed, but it was automatically retried. Users don't need to know about the Automagic.
                            true => "BlazarChain has started watching the " + AppState.AssetCollectionChain.ChainNetwork.DisplayName + " for your deposit. The rest of the process from here will usually take 2-3 minutes.",
                            false => $"BlazarChain is continuing to watch the {AppState.AssetCollectionChain.ChainNetwork.DisplayName} for your deposit. We will wait {(MintProgress.AdditionalDetails == "1" ? "" : "up to ")}{MintProgress.AdditionalDetails} more {"times".ToQuantity(int.Parse(MintProgress.AdditionalDetails), ShowQuantityAs.None)}."
                        },
                        MintState.DepositMined => "The first " + AppState.AssetCollectionChain.ChainNetwork.DisplayName + " node has mined your deposit. Waiting for validation...",
                        MintState.DepositVerified => "Your deposit has been mined by enough nodes to be considered valid. Preparing to queue your " + AppState.AssetCollectionChain.AssetCollection.DisplayName + " airdrop.",
                        MintState.MintQueued => $"BlazarChain is queuing your {AppState.AssetCollectionChain.AssetCollection.DisplayName} airdrop to the {AppState.AssetCollectionChain.ChainNetwork.DisplayName}.",

                        MintState.MintTransactionAcknowledged => (MintProgress.AdditionalDetails == "4") switch
                        {
                            // This means the first try failed, but it was automatically retried. Users don't need to know about the Automagic.
                            true => "BlazarChain has started processing your " + AppState.AssetCollectionChain.AssetCollection.DisplayName + " airdrop.",
                            false => $"BlazarChain has restarted processing your {AppState.AssetCollectionChain.AssetCollection.DisplayName} airdrop. We will wait {(MintProgress.AdditionalDetails == "1" ? "" : "up to ")}{MintProgress.AdditionalDetails} more {"times".ToQuantity(int.Parse(MintProgress.AdditionalDetails), ShowQuantityAs.None)}."
                        },
                        MintState.MintTransactionLogged => "We're telling BlazarChain to watch the " + AppState.AssetCollectionChain.ChainNetwork.DisplayName + " for your airdrop.",
                        MintState.MintMined => $"The first {AppState.AssetCollectionChain.ChainNetwork.DisplayName} node has mined your {AppState.AssetCollectionChain.AssetCollection.DisplayName} airdrop. Waiting for validation...",
                        MintState.MintVerified => "Your " + AppState.AssetCollectionChain.AssetCollection.DisplayName + " have been mined by enough nodes to be considered valid.",
                        MintState.TokenIssued => $"Oh, what's this? Looks like another {AppState.AssetCollectionChain.AssetCollection.DisplayName.Singularize()}. It must be yours! (hands you Meteorite #{MintProgress.AdditionalDetails})",
                        MintState.UserRegistrationFailed => "BlazarChain could not register your user account. " + discordInstructions,
                        MintState.MetaMaskNotInstalled => "MetaMask is not installed. If you're on Desktop, please install MetaMask and refresh the page. On Mobile, please use the browser that is built into the MetaMask app.",
                        MintState.MetaMaskConnectionRejected => "You rejected the MetaMask connection. Maybe don't do that again?",
                        MintState.WalletRegistrationFailed => "Your wallet registration failed. " + discordInstructions,
                        MintState.WalletNotAllowlisted => "This wallet is not on the Allowlist (Whitelist) for this sale. Maybe try another account?",
                        MintState.WalletCanMintFailed => $"{MintProgress.AdditionalDetails} {discordInstructions}",
                        MintState.WalletAllocationLimitReached => "You've minted all the " + AppState.AssetCollectionChain.AssetCollection.DisplayName.Singularize() + " NFTs you can from this wallet. Congrats! Head to our supported marketplaces to snag more on the secondary market.",
                        MintState.BalanceInsufficient => $"You’ll need {CurrentWalletStatus.BalanceVerifiedDetails.AdditionalCryptoNeededForMax} more {CurrentWalletStatus.BalanceVerifiedDetails.ShortName} for this transaction.",
                        MintState.NftCalculationFailed => "Could not calculate the number of NFTs you're allowed to buy. " + discordInstructions,
                        MintState.NftReservationFailed => $"{MintProgress.AdditionalDetails} {discordInstructions}",
                        MintState.DepositTransactionFailed => "The deposit request failed. Please refresh the page and try again.",
                        MintState.DepositTransactionLoggingFailed => "BlazarChain did not like something about the Deposit. " + discordInstructions,
                        MintState.MintFailed => $"Your NFTs failed to mint. The blockchain returned: '{MintProgress.AdditionalDetails}'. {discordInstructions}",
                        MintState.BlockchainUnavailable => "Contoso BlazarChain is working, but the " + AppState.AssetCollectionChain.ChainNetwork.DisplayName + " is not responding to our requests. Please try refreshing the page in a few minutes.",
                        MintState.TransactionComplete => $"You've successfully minted {TokensReceived.Count} {AppState.AssetCollectionChain.AssetCollection.DisplayName.Singularize()} {"NFTs".ToQuantity(TokensReceived.Count, ShowQuantityAs.None)}!",
                        _ => "",
                    };

                    // Set the icons and colors for the UI MintProgress UI
                    MintProgress.Severity = MintState switch
                    {
                        MintState.UserRegistrationStarted => Severity.Progress,
                        MintState.WalletConnected => Severity.Progress,
                        MintState.WalletRegistrationStarted => Severity.Progress,
                        MintState.WalletRegistered => Severity.Progress,
                        MintState.CanWalletMintStarted => Severity.Progress,
                        MintState.BalanceCheckRequested => Severity.Progress,
                        MintState.BalanceVerified => Severity.Progress,
                        MintState.NftCalculationStarted => Severity.Progress,
                        MintState.NftReservationInitiated => Severity.Progress,
                        MintState.NftReservationReceived => Severity.Progress,
                        MintState.NftsReserved => Severity.Progress,
                        MintState.DepositTransactionStarted => Severity.Progress,
                        MintState.DepositTransactionSent => Severity.Progress,
                        MintState.DepositTransactionLogged => Severity.Progress,
                        MintState.DepositTransactionAcknowledged => Severity.Progress,
                        MintState.DepositMined => Severity.Progress,
                        MintState.DepositVerified => Severity.Progress,
                        MintState.MintQueued => Severity.Progress,
                        MintState.MintTransactionAcknowledged => Severity.Progress,
                        MintState.MintTransactionLogged => Severity.Progress,
                        MintState.MintMined => Severity.Progress,
                        MintState.MintVerified => Severity.Progress,
                        MintState.TokenIssued => Severity.Progress,
                        MintState.UserRegistrationFailed => Severity.Error,
                        MintState.MetaMaskNotInstalled => Severity.Error,
                        MintState.MetaMaskConnectionRejected => Severity.Error,
                        MintState.WalletRegistrationFailed => Severity.Error,
                        MintState.WalletNotAllowlisted => Severity.Error,
                        MintState.WalletCanMintFailed => Severity.Error,
                        MintState.WalletAllocationLimitReached => Severity.Warning,
                        MintState.BalanceInsufficient => Severity.Error,
                        MintState.NftCalculationFailed => Severity.Error,
                        MintState.NftReservationFailed => Severity.Error,
                        MintState.DepositTransactionFailed => Severity.Error,
                        MintState.DepositTransactionLoggingFailed => Severity.Error,
                        MintState.MintFailed => Severity.Error,
                        MintState.BlockchainUnavailable => Severity.Error,
                        _ => Severity.None
                    };
                    break;
                // Keeps the shortfall in BalanceVerifiedDetails in step with the chosen quantity;
                // skipped while there is no wallet or no details.
                case "QuantityRequested":
                    CurrentWalletStatus?.BalanceVerifiedDetails?.UpdateAdditionalNeeded(QuantityRequested);
                    break;
                default:
                    break;
            }
            // Runs for every property of this view model, including those not handled above.
            StateHasChanged.Action.Invoke();
        }


        /// <summary>
        /// Only the sale-related AppState properties trigger a re-render here.
        /// </summary>
        private void AppState_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentSale":
                case "NextSaleStatus":
                    StateHasChanged.Action.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Attached to each cached WalletStatus through a weak event, so it fires for any cached
        /// wallet. Both branches act on CurrentWalletStatus, not on the sender.
        /// </summary>
        private void WalletStatus_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A chain change needs a fresh balance, because eth_getBalance goes through
                // MetaMask on whichever chain it currently uses.
                case "ChainId":
                    GetWalletBalance();
                    break;
                // A new balance restarts the allowance check. The hub answers with WalletCanMint,
                // and wasBalanceDirty makes that handler recalculate the affordable NFTs.
                case "Balance":
                    wasBalanceDirty = true;
                    // Not awaited; the reply comes back as a hub message.
                    HubConnection.InvokeAsync("ClientCanUserMint", CurrentWalletStatus.Address);
                    MintState = MintState.CanWalletMintStarted;
                    break;
            }
            StateHasChanged.Action.Invoke();
        }

        /// <summary>
        /// Stores the new chain id and copies it to the current wallet. That ChainId change starts
        /// a balance refresh through WalletStatus_PropertyChanged. Ignored while no wallet is
        /// selected.
        /// </summary>
        private async Task MetaMaskService_ChainChangedEvent((long, Chain) arg)
        {
            if (CurrentWalletStatus == null) return;

            CurrentChainId = (int)arg.Item2;

            //These are the two places we keep the chain id now, so make sure they're synched.
            CurrentWalletStatus.ChainId = CurrentChainId;

            Console.WriteLine($"ClainId: {CurrentChainId}");
        }

        /// <summary>
        /// Runs when MetaMask reports a different account, and directly from
        /// InitiateWalletConnection. It reuses or creates the cached WalletStatus for the address,
        /// then takes the first step still needed: registration, the not-allowlisted message, or a
        /// balance check.
        /// </summary>
        private async Task MetaMaskService_AccountChangedEvent(string arg)
        {
            // If the account is null, the user disconnected, possibly overriding the auto-connect. BlazarChain cannot access the user's Wallet.
            if (string.IsNullOrWhiteSpace(arg))
            {
                // A blank account means MetaMask no longer exposes a wallet, so the cache and
                // selection are dropped and the state resets to UserRegistered.
                walletStatuses = new List<WalletStatus>();
                CurrentWalletStatus = null;
                MintState = MintState.UserRegistered;
                return;
            }

            if (CurrentWalletStatus is not null)
            {
                // Remembers where the previous wallet's flow stood before the selection moves.
                CurrentWalletStatus.LastMintState = MintState;
            }

            //normalize the address.
            arg = arg.ToLower();

            //Check to see if this browsing session has interacted with this wallet address. If not, create the state object
            var wallet = walletStatuses.Where(c => c.Address == arg).FirstOrDefault();
            if (wallet is null)
            {
                wallet = new WalletStatus()
                {
                    Address = arg,
                    IsConnected = true
                };
                // Weak subscription: the WalletStatus holds no strong reference to this view model
                // through this handler.
                System.Waf.Foundation.WeakEvent.PropertyChanged.Add(wallet, WalletStatus_PropertyChanged);
                walletStatuses.Add(wallet);
            }
            
            CurrentWalletStatus = wallet;

            //If the wallet is registered, see how many Crystals they can claim
            if (!CurrentWalletStatus.IsRegistered)
            {
                // The registration result arrives as WalletRegistrationFinished, which then
                // fetches the balance; nothing more happens here until then.
                HubConnection.InvokeAsync("ClientRegisterWalletAddress", CurrentWalletStatus.Address);
                MintState = MintState.WalletRegistrationStarted;
                return;
            }

            if (CurrentWalletStatus.AllowState == WalletAllowState.NotAllowed)
            {
                MintState = MintState.WalletNotAllowlisted;
                return;
            }
            // Registered and not refused, so the flow continues with the balance, which leads to
            // the allowance check.
            GetWalletBalance();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the Balance for the currently selected wallet
        /// </summary>
        public async Task GetWalletBalance()
        {
            // Requires a selected wallet, since CurrentWalletStatus is read before any check.
            // IsCheckingBalance stops overlapping requests, and nothing is fetched on the wrong
            // chain. An unchanged balance restores the previous state, so Balance never changes
            // and the allowance check is not repeated. A new balance is written, and
            // WalletStatus_PropertyChanged then starts that check.
            if (!CurrentWalletStatus.IsCheckingBalance && !string.IsNullOrWhiteSpace(CurrentWalletStatus.Address) && IsCorrectChain)
            {
                try
                {
                    MintState previousState = MintState;
                    MintState = MintState.BalanceCheckRequested;
                    CurrentWalletStatus.IsCheckingBalance = true;
                    // eth_getBalance returns a hex quantity such as "0x1a". Removing the x gives
                    // "01a", and the leading zero stops BigInteger.Parse with AllowHexSpecifier
                    // from reading a high first digit as a sign, so the result is 26 wei.
                    string hexBalanceString = (await MetaMaskService.GenericRpc("eth_getBalance", new[] { CurrentWalletStatus.Address, "latest" })).ToString().Remove(1, 1);
                    var balance = BigInteger.Parse(hexBalanceString, System.Globalization.NumberStyles.AllowHexSpecifier);
                    // IsCheckingBalance is still true at this point. If this write changes
                    // ChainId, the GetWalletBalance call started by WalletStatus_PropertyChanged
                    // returns without fetching.
                    CurrentWalletStatus.ChainId = CurrentChainId;
                    CurrentWalletStatus.IsCheckingBalance = false;
                    MintState = MintState.BalanceVerified;

                    if (balance != CurrentWalletStatus.Balance)
                    {
                        CurrentWalletStatus.Balance = balance;
                    }
                    else
                    {
                        MintState = previousState;
                    }
                }
                catch (JSException ex)
                {
                    // A JavaScript failure from the MetaMask call is reported as the chain being
                    // unavailable.
                    CurrentWalletStatus.IsCheckingBalance = false;
                    MintState = MintState.BlockchainUnavailable;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // Any other failure, such as a result that will not parse, sets the balance to
                    // -1 and shows BalanceInsufficient.
                    CurrentWalletStatus.IsCheckingBalance = false;
                    CurrentWalletStatus.Balance = -1;
                    MintState = MintState.BalanceInsufficient;
                }
            }
        }


        /// <summary>
        /// Entry point for connecting. It checks that MetaMask is present, starts listening for its
        /// events, asks for site access if needed, and selects the current account if none is
        /// selected. It then reads the chain so the chain check has a value even if no chain change
        /// event arrives. A refused connection request ends with MetaMaskConnectionRejected.
        /// </summary>
        public async Task InitiateWalletConnection()
        {
            var HasMetaMask = await MetaMaskService.HasMetaMask();
            if (!HasMetaMask)
            {
                MintState = MintState.MetaMaskNotInstalled;
                return;
            }

            await MetaMaskService.ListenToEvents();

            var IsSiteConnected = await MetaMaskService.IsSiteConnected();
            if (!IsSiteConnected)
            {
                try
                {
                    await MetaMaskService.ConnectMetaMask();
                    IsSiteConnected = true;
                }
                catch (Exception)
                {
                    MintState = MintState.MetaMaskConnectionRejected;
                    return;
                }
            }

            // When no account event has selected a wallet yet, the current address is fetched and
            // passed through the same account handler.
            if (CurrentWalletStatus is null)
            {
                var selectedAddress = await MetaMaskService.GetSelectedAddress();
                await MetaMaskService_AccountChangedEvent(selectedAddress);
            }

            CurrentWalletStatus.IsConnected = IsSiteConnected;
            // Replaces whatever state the account handler just set, such as
            // WalletRegistrationStarted; later hub messages move it on.
            MintState = MintState.WalletConnected;

            // This line is needed to let the app state know the Chain has been already selected before this component mounted. Otherwise, the app state doesn't know if the users' connected chain is the correct one or not.
            await GetSelectedChain();

        }

        /// <summary>
        /// Starts the purchase by asking the hub to reserve QuantityRequested tokens for the
        /// current wallet. The call is not awaited; the reply is NftsReserved, whose handler calls
        /// SubmitDeposit.
        /// </summary>
        public async Task InitiateDepositTransaction()
        {
            HubConnection.InvokeAsync("ClientReserveNfts", CurrentWalletStatus.Address, QuantityRequested);
            MintState = MintState.NftReservationInitiated;
        }


        /// <summary>
        /// Works out the gas budget and how many NFTs the balance can buy, then stores the result
        /// as BalanceVerifiedDetails. A real gas estimate is requested only when the balance
        /// exceeds one mint price plus twice the fixed fallback gas value. Otherwise, or when
        /// estimation fails with anything but an RPC timeout or unknown RPC error, the fallback is
        /// used. Those two RPC errors end the method with BlockchainUnavailable, and any other
        /// exception ends it with NftCalculationFailed.
        /// </summary>
        internal async Task CalculateNftsPossibleFromBalance()
        {
            MintState = MintState.NftCalculationStarted;
            try 
            {
                HexBigInteger depositGasEstimate = null;
                IWeb3 web3 = Web3Factory.Create(AppState.AssetCollectionChain.ChainNetwork.PrimaryRpcUrl);
                IContractTransactionHandler<DepositFunction> depositHandler = web3.Eth.GetContractTransactionHandler<DepositFunction>();
                // The sale's mint price is in ether and is converted to wei so it can be compared
                // with the wei balance and used as the deposit value.
                var mintPriceInWei = Web3.Convert.ToWei(new BigDecimal(AppState.CurrentSale.MintPrice.Value, 0), Nethereum.Util.UnitConversion.EthUnit.Ether);

                // assuming the user has enough to cover the mint, we go on to confirm that the gas price is also in their means
                if (CurrentWalletStatus.Balance > mintPriceInWei + new HexBigInteger("0x7a36") + new HexBigInteger("0x7a36"))
                {
                    // try - the user may not have the gas to make this transaction, or the parameters may not be set up correctly
                    try
                    {
                        DepositFunction deposit = new DepositFunction()
                        {
                            FromAddress = CurrentWalletStatus.Address,
                            AmountToSend = mintPriceInWei
                        };
                        // Estimates gas for depositing one token's price to the collection
                        // contract from the user's address.
                        depositGasEstimate = await depositHandler.EstimateGasAsync(AppState.AssetCollectionChain.ContractAddress, deposit);
                    }
                    catch (RpcClientTimeoutException rpcEx)
                    {
                        Console.WriteLine(rpcEx.Message);
                        MintState = MintState.BlockchainUnavailable;
                        return;
                    }
                    catch (RpcClientUnknownException rpcEx)
                    {
                        Console.WriteLine(rpcEx.Message);
                        MintState = MintState.BlockchainUnavailable;
                        return;
                    }
                    catch (Exception ex)
                    {
                        depositGasEstimate = new HexBigInteger("0x7a36");
                    }
                }
                else
                {
                    depositGasEstimate = new HexBigInteger("0x7a36");
                }

                // The estimate is scaled by the allowance and doubled. Example: an estimate of
                // 50,000 with TokensAllowed 3 gives 300,000. SubmitDeposit later divides this back
                // by TokensAllowed.
                CurrentWalletStatus.EstimatedGas = (BigInteger)depositGasEstimate * CurrentWalletStatus.TokensAllowed * 2;
                // BalanceVerifiedDetails derives the affordable maximum from the balance, price,
                // gas and allowance; UpdateAdditionalNeeded then records the shortfall for the
                // current quantity.
                var details = new BalanceVerifiedDetails(AppState.AssetCollectionChain.ChainNetwork.ShortName, AppState.CurrentSale.MaxPurchasePerWallet, CurrentWalletStatus.Balance, mintPriceInWei, CurrentWalletStatus.EstimatedGas, CurrentWalletStatus.TokensAllowed);
                details.UpdateAdditionalNeeded(quantityRequested);
                // Clearing the flag means a later WalletCanMint with the same allowance skips this
                // calculation until the balance changes again.
                wasBalanceDirty = false;
                CurrentWalletStatus.BalanceVerifiedDetails = details;
                // The details are stored before the state changes, so the BalanceInsufficient
                // message can read its shortfall from them when zero NFTs are affordable.
                MintState = details.MaxNftsAllowed < 1 ? MintState.BalanceInsufficient : MintState.NftCalculationFinished;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MintState = MintState.NftCalculationFailed;
            }
        }
 
        /// <summary>
        /// Reads MetaMask's current chain and runs it through the chain-changed handler, so a chain
        /// chosen before this page loaded is still recorded.
        /// </summary>
        internal async ValueTask GetSelectedChain()
        {
            var chain = await MetaMaskService.GetSelectedChain();
            await MetaMaskService_ChainChangedEvent(chain);
        }

        /// <summary>
        /// Sends the deposit for reserved tokens through MetaMask and reports the transaction hash
        /// to the hub along with the reservation id. The value sent is the token count times the
        /// sum of the price and the per-token gas share. Example, continuing 300,000 total gas with
        /// TokensAllowed 3: each token adds 100,000, so 2 tokens send twice the price in wei plus
        /// 200,000. RPC timeouts and unknown RPC errors give BlockchainUnavailable; any other
        /// exception, including division by a zero TokensAllowed, gives DepositTransactionFailed.
        /// </summary>
        internal async Task SubmitDeposit(Guid transactionId, int tokensRequested, BigInteger estimatedGas)
        {
            try
            {
                // we need a gas estimate per item, not for the entire transaction
                BigInteger depositTransactionGas = estimatedGas / CurrentWalletStatus.TokensAllowed;

                // submit the deposit
                IWeb3 web3 = Web3Factory.Create(AppState.AssetCollectionChain.ChainNetwork.PrimaryRpcUrl);
                DepositFunction deposit = new DepositFunction()
                {
                    FromAddress = CurrentWalletStatus.Address,
                    AmountToSend = tokensRequested * Web3.Convert.ToWei(new BigDecimal(AppState.CurrentSale.MintPrice.Value, 0), Nethereum.Util.UnitConversion.EthUnit.Ether) + (tokensRequested * depositTransactionGas),
                };

                // The chain id comes from the wallet, which the chain handlers keep equal to
                // CurrentChainId; the nonce service factory is passed along for building the
                // transaction.
                string transactionHash = await MetaMaskService.SendTransaction(web3, NonceServiceFactory, new BigInteger(CurrentWalletStatus.ChainId), AppState.AssetCollectionChain.ContractAddress, deposit);
                // Not awaited; the server's follow-up arrives as the deposit progress messages
                // bound in the constructor.
                HubConnection.InvokeAsync("ClientCompleteDeposit", AppState.AssetCollectionChain.Id, transactionId, transactionHash);
                MintState = MintState.DepositTransactionSent;
            }
            catch (RpcClientTimeoutException rpcEx)
            {
                Console.WriteLine(rpcEx.Message);
                MintState = MintState.BlockchainUnavailable;
            }
            catch (RpcClientUnknownException rpcEx)
            {
                Console.WriteLine(rpcEx.Message);
                MintState = MintState.BlockchainUnavailable;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MintState = MintState.DepositTransactionFailed;
            }


        }

        /// <summary>
        /// Runs the base cleanup, then removes the subscriptions added at the end of the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
            PropertyChanged -= IndexViewModel_PropertyChanged;
            AppState.PropertyChanged -= AppState_PropertyChanged;
            IMetaMaskService.AccountChangedEvent -= MetaMaskService_AccountChangedEvent;
            IMetaMaskService.ChainChangedEvent -= MetaMaskService_ChainChangedEvent;
        }

        #endregion

    }

}
