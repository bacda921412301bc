/*
 * Code-behind for the index page, which hands the injected view model a way to re-render this
 * component, navigates to login or logout, starts a wallet connection, and adjusts a requested
 * quantity. The quantity is kept at 1 or more on decrement and stops rising at the wallet's
 * verified NFT maximum when one is known.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.SignalR.Client;
using CloudNimble.BlazorEssentials.Navigation;
using Vidazor;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Pages
{

    /// <summary>
    /// Partial class for the <see cref="Index.razor"/> file for this application.
    /// </summary>
    public partial class Index
    {

        #region Parameters

        /// <summary>
        /// A <see cref="List{ActionButton}"/> for buttons shown when the user is authenticated.
        /// </summary>
        [Parameter]
        public List<ActionButton> AuthenticatedActions { get; set; } = new();

        /// <summary>
        /// A <see cref="List{ActionButton}"/> for buttons shown when the user is NOT authenticated.
        /// </summary>
        [Parameter]
        public List<ActionButton> UnauthenticatedActions { get; set; } = new();

        #endregion

        #region Fields

        /// <summary>
        /// Read only in ConnectWallet, where Play is called only when this is non-null.
        /// </summary>
        private VidazorVideo video;

        #endregion

        #region Private Properties

        [Inject]
        private HubConnection hubConnection { get; set; } = default!;

        [Inject]
        private SignOutSessionStateManager SignOutManager { get; set; } = default!;

        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        [Inject]
        private AppState appState { get; set; } = default!;

        [Inject]
        private IndexViewModel viewModel { get; set; } = default!;

        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Gives the view model this component's re-render callback, so the view model can
            // refresh the page after its own async work.
            viewModel.StateHasChanged.Action = StateHasChanged;
            await Task.CompletedTask;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Callback to forward user to the authentication/login page in response to an 'Account Actions > Sign In' event.
        /// </summary>
        protected void BeginLogin()
        {
            Navigation.NavigateTo("authentication/login");
        }

        private async Task BeginLogout(MouseEventArgs args)
        {
            // The sign-out state must be recorded before navigating, or the logout page rejects
            // the request.
            await SignOutManager.SetSignOutState();
            Navigation.NavigateTo("authentication/logout");
        }

        #endregion

        #region Public Methods

        public async Task ConnectWallet()
        {
            if (video is not null)
            {
                // Playback starts before the wallet connection is awaited, so the video runs while
                // the connection is in progress.
                video.Play();
            }
            await viewModel.InitiateWalletConnection();
        }

        public void IncrementInterval()
        {
            // With quantity 3 and a maximum of 3 this returns unchanged. If the maximum is null,
            // the lifted comparison is false, so the increment always proceeds.
            if (viewModel.QuantityRequested >= viewModel.CurrentWalletStatus?.BalanceVerifiedDetails?.WalletBalanceMaxNfts) { return; }
            else
            {
                viewModel.QuantityRequested++;
                StateHasChanged();
            }
        }

        public void DecrementInterval()
        {
            // With quantity 2 this gives 1. Quantity 1, or 0 and below, is set to 1, and both
            // branches re-render.
            if (viewModel.QuantityRequested > 1)
            {
                viewModel.QuantityRequested--;
                StateHasChanged();
            }
            else
            {
                viewModel.QuantityRequested = 1;
                StateHasChanged();
            }
        }

        #endregion
    }
}
