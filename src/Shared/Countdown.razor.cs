using Humanizer;
using Humanizer.Localisation;
using GarroLio.Lunar.Core.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Timers;
using Timer = System.Timers.Timer;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    /// <summary>
    /// Displays a countdown timer until the provided time.
    /// </summary>
    public partial class Countdown :
        ComponentBase, IDisposable
    {

        #region Private Fields

        /// <summary>
        /// Null until OnInitializedAsync. Parameters are set first, so the Status setter cannot
        /// start the timer on the first pass.
        /// </summary>
        Timer? timer;
        AssetSaleSummary? tokenSaleStatus;

        #endregion

        #region Public Properties

        /// <summary>
        /// The sale whose start is counted down to.
        /// </summary>
        [Parameter]
        public AssetSaleSummary? Status
        {
            get => tokenSaleStatus;
            set
            {
                tokenSaleStatus = value;
                // Each new Status starts or stops the timer according to its RequiresTimer.
                if (value?.RequiresTimer == true)
                {
                    timer?.Start();
                }
                else
                {
                    timer?.Stop();
                }
            }
        }

        /// <summary>
        /// Action to execute when the timer has expired.
        /// </summary>
        [Parameter]
        public Action? CountdownExpiredAction { get; set; }

        #endregion

        #region Private Properties

        [Inject]
        NavigationManager navigationManager { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs once a second on a timer thread, not the renderer's.
        /// </summary>
        public void CountDownTimer(object source, ElapsedEventArgs e)
        {
            // we've got a timer coming from a different thread here, so we have to push it back 
            // to the main thread with InvokeAsync -- just calling StateHasChanged won't work
            InvokeAsync(StateHasChanged);

            // also need to check to see if we've elapsed and need to update our parentviews ViewMode
            if (Status!.NextDate < DateTimeOffset.UtcNow)
            {
                CountdownExpiredAction?.Invoke();
                timer!.Stop();
            }
        }

        #endregion

        #region Lifecycle Events

        protected override async Task OnInitializedAsync()
        {
            timer = new Timer(1000);
            timer.Elapsed += CountDownTimer;
            // Catches up on the first Status, which arrived while the timer was still null.
            timer.Enabled = Status?.RequiresTimer == true;
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered until a status is supplied.
            if (Status is null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-dismissible bg-info d-flex flex-column rounded-0 flex-sm-row p-6 mb-0 w-100");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column flex-center text-dark text-center");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "fs-3 fw-bolder text-white");
            builder.AddContent(8, "The ");
            builder.AddContent(9, Status.DisplayName);
            builder.AddContent(10, " sale starts ");
            builder.AddContent(11, GetTimeRemainingText());
            builder.AddContent(12, ".");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Up to four units, from weeks down to seconds. Empty units count toward the four, so 2
        /// days, 3 hours, 0 minutes and 5 seconds shows days, hours and seconds.
        /// </summary>
        private string GetTimeRemainingText()
            => Status?.NextDate is null
                ? "soon"
                : "in " + (Status.NextDate.Value - DateTimeOffset.UtcNow).Humanize(4, true, maxUnit: TimeUnit.Week, minUnit: TimeUnit.Second);

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // Stops further ticks from reaching a disposed component.
            timer?.Dispose();
        }

        #endregion

    }

}
