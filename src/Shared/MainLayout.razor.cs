/*
 * Lays out the full page shell: a RadzenNotification element, the NavMenu sidebar, and a wrapper
 * holding Header, the routed Body and Footer, followed by ScrollTop. On initialization it
 * registers its own StateHasChanged as AppState's rerender callback, gives AppState the
 * AuthenticationStateProvider, and awaits RefreshClaimsPrincipal. Each time parameters are set, it
 * calls SetCurrentNavItem. Dispose clears the callback only if the callback still belongs to this
 * layout.
 */
using GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{

    public partial class MainLayout :
        LayoutComponentBase, IDisposable
    {

        [Inject] IndexViewModel viewModel { get; set; }
        [Inject] IJSRuntime JS { get; set; }
        [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] NavigationManager navManager { get; set; }
        [Inject] AppState appState { get; set; }

        [CascadingParameter] private Task<AuthenticationState> authenticationStateTask { get; set; }

        #region Lifecycle Events

        /// <inheritdoc />
        protected override void OnParametersSet()
        {
            // Runs whenever the layout receives parameters, such as a new Body after navigation.
            appState.SetCurrentNavItem();
        }


        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // The callback slot holds a single Action, so whichever layout initializes last
            // replaces any earlier registration.
            appState.StateHasChanged.Action = StateHasChanged;
            // Assigned before the refresh below, so the provider is already in place when that
            // refresh runs.
            appState.AuthenticationStateProvider = AuthenticationStateProvider;
            await appState.RefreshClaimsPrincipal();
        }


        /// <inheritdoc />
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "RadzenNotification");
            builder.CloseElement();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "page d-flex flex-row flex-column-fluid");
            builder.OpenComponent<NavMenu>(4);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "wrapper d-flex flex-column flex-row-fluid");
            builder.AddAttribute(8, "id", "kt_wrapper");
            builder.OpenComponent<Header>(9);
            builder.CloseComponent();
            // Routed page content sits between Header and Footer inside the wrapper.
            builder.AddContent(11, Body);
            builder.OpenComponent<Footer>(13);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<ScrollTop>(15);
            builder.CloseComponent();
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            // Delegate equality compares both target and method. It therefore matches only this
            // instance's StateHasChanged and leaves a later layout's registration alone.
            if (appState.StateHasChanged.Action == (Action)StateHasChanged)
            {
                // Replaced with a no-op, so later invocations do nothing instead of rerendering
                // this disposed layout.
                appState.StateHasChanged.Action = () => { };
            }
        }

        #endregion

    }

}
