// Stand-in for CloudNimble.Alexis (a sign-in service, not had here): the authentication/{action} page. login asks
// for a name and signs that user in; logout checks the sign-out state and signs out. Both end with a full page load.
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;

namespace CloudNimble.Alexis.Auth.Blazor.WebAssembly
{

    /// <summary>
    /// Signs a user in or out.
    /// </summary>
    [Route("authentication/{action}")]
    public class Authentication : ComponentBase
    {

        #region Fields

        private string name = "";
        private string? message;

        #endregion

        #region Properties

        [Parameter] public string? Action { get; set; }

        [SupplyParameterFromQuery] public string? ReturnUrl { get; set; }

        [Inject] private IJSRuntime JS { get; set; } = default!;

        [Inject] private NavigationManager Navigation { get; set; } = default!;

        [Inject] private SignOutSessionStateManager SignOutManager { get; set; } = default!;

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            if (Action != "logout")
            {
                return;
            }
            if (await SignOutManager.ValidateSignOutState())
            {
                await JS.InvokeVoidAsync("sessionStorage.removeItem", AlexisAuthenticationStateProvider.StorageKey);
                Navigation.NavigateTo("", forceLoad: true);
                return;
            }
            message = "The sign-out was not asked for.";
        }

        private async Task SignIn()
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                message = "Please enter a name.";
                return;
            }
            var user = new Dictionary<string, string>
            {
                ["name"] = name.Trim(),
                ["sub"] = Guid.NewGuid().ToString(),
                ["picture"] = "_content/Libraries/picture.svg",
            };
            await JS.InvokeVoidAsync("sessionStorage.setItem", AlexisAuthenticationStateProvider.StorageKey, JsonSerializer.Serialize(user));
            Navigation.NavigateTo(ReturnUrl?.StartsWith(Navigation.BaseUri) == true ? ReturnUrl! : "", forceLoad: true);
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container py-10");
            if (Action == "login")
            {
                builder.AddMarkupContent(2, "<h1>Sign In</h1><label for=\"name\">Your name</label>");
                builder.OpenElement(3, "input");
                builder.AddAttribute(4, "id", "name");
                builder.AddAttribute(5, "class", "form-control");
                builder.AddAttribute(6, "value", name);
                builder.AddAttribute(7, "oninput", EventCallback.Factory.CreateBinder(this, value => name = value, name));
                builder.CloseElement();
                builder.OpenElement(8, "button");
                builder.AddAttribute(9, "id", "sign-in");
                builder.AddAttribute(10, "class", "btn btn-primary mt-5");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create(this, SignIn));
                builder.AddContent(12, "Sign In");
                builder.CloseElement();
            }
            builder.OpenElement(13, "p");
            builder.AddAttribute(14, "class", "text-danger");
            builder.AddContent(15, message);
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

    }

}
