/*
 * A DelegatingHandler that sets the browser fetch credentials mode to Include on each outgoing
 * request before passing it on. This makes cookies go along with cross-origin requests sent
 * through its HttpClient.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Http;

namespace Jaldezo.Client.SignalR
{
    public class IncludeRequestCredentialsMessageHandler : System.Net.Http.DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            request.SetBrowserRequestCredentials(Microsoft.AspNetCore.Components.WebAssembly.Http.BrowserRequestCredentials.Include);

            return base.SendAsync(request, cancellationToken);
        }
    }
}
