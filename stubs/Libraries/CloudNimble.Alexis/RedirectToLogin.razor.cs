// Stand-in for CloudNimble.Alexis (a sign-in service, not had here): RedirectToLogin.
using Microsoft.AspNetCore.Components;

namespace CloudNimble.Alexis.Auth.Blazor.WebAssembly
{

    /// <summary>
    /// Sends the browser to the sign-in page, to come back to the current address.
    /// </summary>
    public class RedirectToLogin : ComponentBase
    {

        [Inject] private NavigationManager Navigation { get; set; } = default!;

        /// <inheritdoc />
        protected override void OnInitialized()
            => Navigation.NavigateTo($"authentication/login?returnUrl={Uri.EscapeDataString(Navigation.Uri)}");

    }

}
