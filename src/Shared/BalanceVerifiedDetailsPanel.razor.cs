/*
 * Shows a wallet's balance check for an NFT purchase: the current balance, the total crypto
 * required, a breakdown of per-NFT cost plus estimated gas, and a warning box when more crypto
 * must be added. The rows are passed as a fragment to a MintStatePanel with VisibleState
 * NftCalculationFinished. That panel shows them only while its host is in that state and on the
 * correct chain. Nothing renders until CurrentWalletStatus carries BalanceVerifiedDetails.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GarroLio.TalleTec.Blazor.Admin.Client.Models;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using BlazarLabs.BlazarChain.Core.Models;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public class BalanceVerifiedDetailsPanel :
     ComponentBase
    {

        /// <summary>
        /// Supplies the displayed balance and the BalanceVerifiedDetails that hold every other
        /// amount and the currency ShortName.
        /// </summary>
        [Parameter]
        public WalletStatus CurrentWalletStatus { get; set; }

        /// <summary>
        /// Multiplied by CostPerNft in the breakdown row. For example, 3 tokens at 0.05 each shows
        /// 0.15.
        /// </summary>
        [Parameter]
        public int TokensRequested { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This guard is what lets BuildDetailsContent read
            // CurrentWalletStatus.BalanceVerifiedDetails without checking CurrentWalletStatus for
            // null.
            if (CurrentWalletStatus?.BalanceVerifiedDetails is null)
            {
                return;
            }

            // The rows are not rendered directly. MintStatePanel receives them as ChildContent and
            // decides, from its host's state and chain check, whether they appear.
            builder.OpenComponent<MintStatePanel>(0);
            builder.AddAttribute(1, "VisibleState", MintState.NftCalculationFinished);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildDetailsContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three label-and-amount rows, each followed by ShortName, then an optional warning
        /// block for shortfalls.
        /// </summary>
        private void BuildDetailsContent(RenderTreeBuilder builder)
        {
            var details = CurrentWalletStatus.BalanceVerifiedDetails;

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-muted fs-4 fs-md-2");
            builder.AddMarkupContent(5, "<strong>Wallet Balance:</strong> ");
            builder.AddContent(6, CurrentWalletStatus.DisplayBalance);
            builder.AddContent(7, " ");
            builder.AddContent(8, details?.ShortName);
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "text-muted fs-4 fs-md-2");
            builder.AddMarkupContent(12, "<strong>Total Required:</strong> ");
            builder.AddContent(13, details?.CryptoNeededForRequested);
            builder.AddContent(14, " ");
            builder.AddContent(15, details?.ShortName);
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "text-muted fs-4 fs-md-2");
            builder.AddMarkupContent(19, "<strong>Breakdown:</strong> ");
            // Multiplies the per-NFT cost by the requested count, then appends gas. For example, 3
            // tokens at 0.05 with 0.01 gas renders "0.15 X + 0.01 Gas", where X is ShortName.
            builder.AddContent(20, TokensRequested * details?.CostPerNft);
            builder.AddContent(21, " ");
            builder.AddContent(22, details?.ShortName);
            builder.AddContent(23, " + ");
            builder.AddContent(24, details?.EstimatedGas);
            builder.AddContent(25, " Gas");
            builder.CloseElement();

            // The outer warning box opens only if at least one shortfall is above zero. A lifted
            // comparison against null is false, so null details render no box.
            if (details?.AdditionalCryptoNeededForRequested > 0 || details?.AdditionalCryptoNeededForMax > 0)
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "rounded-xl bg-light-warning text-center text-warning w-100 p-6 fs-3 fw-bolder mb-7 mt-5");

                // The two shortfall rows are independent, so the box can hold one row or both.
                // Each row keeps fixed sequence numbers, so the diff matches them whichever row is
                // present.
                if (details?.AdditionalCryptoNeededForRequested > 0)
                {
                    builder.OpenElement(28, "div");
                    builder.AddContent(29, "- Purchase the requested NFTs by adding ");
                    builder.AddContent(30, details?.AdditionalCryptoNeededForRequested);
                    builder.AddContent(31, " ");
                    builder.AddContent(32, details?.ShortName);
                    builder.AddContent(33, " to this wallet.");
                    builder.CloseElement();
                }

                if (details?.AdditionalCryptoNeededForMax > 0)
                {
                    builder.OpenElement(34, "div");
                    builder.AddContent(35, "- Purchase the maximum NFTs by adding ");
                    builder.AddContent(36, details?.AdditionalCryptoNeededForMax);
                    builder.AddContent(37, " ");
                    builder.AddContent(38, details?.ShortName);
                    builder.AddContent(39, " to this wallet.");
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
        }

    }

}
