// Stand-in for the BlazarChain back end's SignalR hub: the conversation the client's AppState and IndexViewModel
// listen for, computed from the sale records and the chain node, with short pauses so a person can follow it.
using Microsoft.AspNetCore.SignalR;

namespace BlazarChain.Server
{

    /// <summary>
    /// Registers users and wallets, reserves NFTs and mints them once the node holds their deposit.
    /// </summary>
    public class BlazarChainHub(SaleBook sales, ChainNode node, IConfiguration configuration) : Hub
    {

        #region Properties

        private TimeSpan Pause => TimeSpan.FromMilliseconds(configuration.GetValue<int>("PauseMilliseconds"));

        #endregion

        #region Methods

        /// <inheritdoc />
        public override async Task OnConnectedAsync() => await Clients.Caller.SendAsync("Connected", node.ChainId);

        public async Task ClientRegisterUser(string? userId)
            => await Clients.Caller.SendAsync(string.IsNullOrWhiteSpace(userId) ? "UserRegistrationFailed" : "UserRegistered");

        public async Task ClientRegisterWalletAddress(string address)
        {
            await Task.Delay(Pause);
            await Clients.Caller.SendAsync("WalletRegistrationFinished", new { Address = address, WasSuccessful = true });
        }

        public async Task ClientCanUserMint(string address)
        {
            await Task.Delay(Pause);
            if (!sales.IsAllowed(address))
            {
                await Clients.Caller.SendAsync("WalletNotAllowListed", address);
                return;
            }
            await Clients.Caller.SendAsync("WalletCanMint", sales.Allowance(address));
        }

        public async Task ClientReserveNfts(string address, int quantity)
        {
            await Clients.Caller.SendAsync("NftsReservationReceived");
            await Task.Delay(Pause);
            var (reservation, refusal) = sales.Reserve(address, quantity);
            if (reservation is null)
            {
                await Clients.Caller.SendAsync("NftsReservationFailed", refusal);
                return;
            }
            await Clients.Caller.SendAsync("NftsReserved", reservation.Id);
            if (sales.Supply == 0)
            {
                await Clients.All.SendAsync("TokenSupplyExhausted");
            }
            else if (sales.Supply <= sales.ScarceAt)
            {
                await Clients.All.SendAsync("TokenSupplyScarce", sales.Supply);
            }
        }

        public async Task ClientCompleteDeposit(Guid assetCollectionChainId, Guid reservationId, string transactionHash)
        {
            var (tokenIds, refusal) = sales.CompleteDeposit(reservationId, node.FindTransaction(transactionHash), configuration["Chain:ContractAddress"]!);
            if (tokenIds is null)
            {
                await Clients.Caller.SendAsync("DepositTransactionFailed", refusal);
                return;
            }
            foreach (var step in new (string Message, object[] Arguments)[]
            {
                ("DepositTransactionLogged", []),
                ("DepositTransactionAcknowledged", [1]),
                ("DepositTransactionMined", []),
                ("DepositTransactionVerified", []),
                ("MintTransactionStarted", []),
                ("MintTransactionLogged", []),
                ("MintTransactionMined", [tokenIds.Length]),
                ("MintTransactionVerified", []),
            })
            {
                await Task.Delay(Pause);
                await Clients.Caller.SendCoreAsync(step.Message, step.Arguments);
            }
            foreach (var tokenId in tokenIds)
            {
                await Task.Delay(Pause);
                await Clients.Caller.SendAsync("TokenIssuedToRequestor", new { Success = true, TokenId = tokenId });
            }
            await Clients.Caller.SendAsync("ProcessCompleted", tokenIds.Length);
        }

        #endregion

    }

}
