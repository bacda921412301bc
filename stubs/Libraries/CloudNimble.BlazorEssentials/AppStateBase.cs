// Stand-in for CloudNimble.BlazorEssentials (not served here): AppStateBase, with the members the client calls.
using System.Security.Claims;
using CloudNimble.BlazorEssentials.Navigation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

namespace CloudNimble.BlazorEssentials
{

    /// <summary>
    /// The application-wide state of a Blazor client.
    /// </summary>
    public abstract class AppStateBase : ObservableBase, IDisposable
    {

        #region Fields

        private readonly NavigationManager navigationManager;
        private LoadingStatus loadingStatus;
        private ClaimsPrincipal? claimsPrincipal;
        private NavigationItem? currentNavItem;

        #endregion

        #region Properties

        public AuthenticationStateProvider? AuthenticationStateProvider { get; set; }

        /// <summary>
        /// The signed-in user, as <see cref="RefreshClaimsPrincipal"/> last read it.
        /// </summary>
        public ClaimsPrincipal? ClaimsPrincipal { get => claimsPrincipal; set => Set(() => ClaimsPrincipal, ref claimsPrincipal, value); }

        public NavigationItem? CurrentNavItem { get => currentNavItem; set => Set(() => CurrentNavItem, ref currentNavItem, value); }

        public IHttpClientFactory HttpClientFactory { get; }

        public LoadingStatus LoadingStatus { get => loadingStatus; set => Set(() => LoadingStatus, ref loadingStatus, value); }

        public List<NavigationItem> NavItems { get; private set; } = new();

        public StateHasChangedConfig StateHasChanged { get; }

        #endregion

        #region Constructors

        protected AppStateBase(NavigationManager navigationManager, IHttpClientFactory httpClientFactory, IJSRuntime jsRuntime,
            IWebAssemblyHostEnvironment environment, StateHasChangedConfig stateHasChanged)
        {
            this.navigationManager = navigationManager;
            HttpClientFactory = httpClientFactory;
            StateHasChanged = stateHasChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the items of the navigation menu.
        /// </summary>
        public void LoadNavItems(List<NavigationItem> navItems) => NavItems = navItems;

        /// <summary>
        /// Reads the signed-in user from <see cref="AuthenticationStateProvider"/>.
        /// </summary>
        public async Task RefreshClaimsPrincipal()
            => ClaimsPrincipal = (await AuthenticationStateProvider!.GetAuthenticationStateAsync()).User;

        /// <summary>
        /// Makes the navigation item for the current address the current one.
        /// </summary>
        public void SetCurrentNavItem()
        {
            var path = "/" + navigationManager.ToBaseRelativePath(navigationManager.Uri).Split('?', '#')[0];
            CurrentNavItem = NavItems.FirstOrDefault(c => string.Equals(c.Url, path, StringComparison.OrdinalIgnoreCase));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

    }

}
