/*
 * Lays out a minimal page: a RadzenNotification element, the routed Body centered in flex
 * containers, and ScrollTop, with no nav menu, header or footer. Initialization matches
 * MainLayout's except that it awaits AppState.StartSignalRHub before refreshing the claims
 * principal. Each parameter set updates the current nav item. Dispose resets AppState's rerender
 * callback only if that callback is still this layout's.
 */
using GarroLio.TalleTec.Blazor.Admin.Client.Shared.Layout;
using GarroLio.TalleTec.Blazor.Admin.Client.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace GarroLio.TalleTec.Blazor.Admin.Client.Shared
{


    public partial class SimpleLayout :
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
            appState.SetCurrentNavItem();
        }


        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Registers this layout as the single rerender callback, replacing any earlier one,
            // such as that of a MainLayout used on a previous page.
            appState.StateHasChanged.Action = StateHasChanged;
            appState.AuthenticationStateProvider = AuthenticationStateProvider;
            // Awaited before the claims refresh. If the hub start throws, the refresh below does
            // not run.
            await appState.StartSignalRHub();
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
            builder.AddAttribute(3, "class", "d-flex flex-column flex-root");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column flex-center flex-column-fluid");
            builder.AddContent(6, Body);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<ScrollTop>(8);
            builder.CloseComponent();
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            // Matches only this instance's StateHasChanged, so a layout that registered later
            // keeps its callback.
            if (appState.StateHasChanged.Action == (Action)StateHasChanged)
            {
                appState.StateHasChanged.Action = () => { };
            }
        }

        #endregion

    }

}
