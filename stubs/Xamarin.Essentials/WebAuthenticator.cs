// Stand-in for Xamarin.Essentials WebAuthenticator: no sign-in service is rebuilt; the browser is
// "opened" on the sign-in address (Launcher.Opened) and the answer is what its redirect to the
// callback carries: a fresh authorization code and the request's state.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;

namespace Xamarin.Essentials
{
    public static class WebAuthenticator
    {
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            Launcher.Opened.Add(url.OriginalString);
            var result = new WebAuthenticatorResult();
            result.Properties["code"] = Guid.NewGuid().ToString("N");
            if (HttpUtility.ParseQueryString(url.Query).Get("state") is string state)
                result.Properties["state"] = state;
            return Task.FromResult(result);
        }
    }

    public class WebAuthenticatorResult
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}
