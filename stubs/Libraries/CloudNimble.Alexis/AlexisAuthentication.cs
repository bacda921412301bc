// Stand-in for CloudNimble.Alexis (a sign-in service over MSAL, not had here): the registration call and the
// authentication state, kept in the browser's session storage by the stand-in sign-in page.
using System.Security.Claims;
using System.Text.Json;
using CloudNimble.Alexis.Auth.Blazor.WebAssembly;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

namespace Microsoft.Extensions.DependencyInjection
{

    /// <summary>
    /// Registers the sign-in.
    /// </summary>
    public static class AlexisServiceCollectionExtensions
    {

        /// <summary>
        /// Registers authorization, the signed-in user's state and the sign-out state.
        /// </summary>
        public static IServiceCollection SetupMsalWithAlexisAuthentication(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddAuthorizationCore();
            services.AddScoped<AuthenticationStateProvider, AlexisAuthenticationStateProvider>();
            services.AddScoped<SignOutSessionStateManager>();
            return services;
        }

    }

}

namespace CloudNimble.Alexis.Auth.Blazor.WebAssembly
{

    /// <summary>
    /// The signed-in user, read from the browser's session storage.
    /// </summary>
    public class AlexisAuthenticationStateProvider(IJSRuntime js) : AuthenticationStateProvider
    {

        #region Constants

        internal const string StorageKey = "Alexis.User";

        #endregion

        #region Methods

        /// <inheritdoc />
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var stored = await js.InvokeAsync<string?>("sessionStorage.getItem", StorageKey);
            if (stored is null)
            {
                return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            }
            var user = JsonSerializer.Deserialize<Dictionary<string, string>>(stored)!;
            var claims = user.Select(c => new Claim(c.Key, c.Value)).Append(new Claim("role", "user"));
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, "Alexis", "name", "role")));
        }

        #endregion

    }

}
