/*
 * A message handler that marks each outgoing request so the browser's fetch includes credentials
 * such as cookies, cross-origin ones too.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Http;

namespace GarroLio.TalleTec.Blazor.Admin.Client
{
    public class IncludeRequestCredentialsMessageHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.SetBrowserRequestCredentials(BrowserRequestCredentials.Include);
            return base.SendAsync(request, cancellationToken);
        }
    }
}
