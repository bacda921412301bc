// Stand-in for CloudNimble.BlazorEssentials (not served here): ViewModelBase, with the members the client calls.
using Microsoft.AspNetCore.Components;

namespace CloudNimble.BlazorEssentials
{

    /// <summary>
    /// The base of a page's view model: the configuration, the application state and the page's StateHasChanged.
    /// </summary>
    public abstract class ViewModelBase<TConfig, TAppState> : ObservableBase, IDisposable
        where TAppState : AppStateBase
    {

        #region Properties

        public TAppState AppState { get; }

        /// <summary>
        /// The StateHasChanged of the page that shows this view model; unless one is given, the application state's.
        /// </summary>
        public StateHasChangedConfig StateHasChanged { get; }

        #endregion

        #region Constructors

        protected ViewModelBase(NavigationManager navigationManager, IHttpClientFactory httpClientFactory, TConfig configuration, TAppState appState)
            : this(navigationManager, httpClientFactory, configuration, appState, null)
        {
        }

        protected ViewModelBase(NavigationManager navigationManager, IHttpClientFactory httpClientFactory, TConfig configuration, TAppState appState,
            StateHasChangedConfig? stateHasChanged)
        {
            AppState = appState;
            StateHasChanged = stateHasChanged ?? appState.StateHasChanged;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
        }

        #endregion

    }

}
