namespace IlRifiutologo
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Xamarin.Forms;

    /// <summary>
    /// Builds the consent addresses and makes the web-service calls that link and unlink the app
    /// account with the voice-assistant skill. The consent addresses are put together from fixed
    /// client, scope, redirect and state values. LinkAccount posts the two authorization codes as
    /// JSON to the account-linking endpoint, and DeleteLinkAsync removes a link by user id. Both
    /// network calls catch every exception and report it through App.Logger instead of throwing.
    /// </summary>
    public static class AlexaServices
    {
        private const string RedirectUrl = "https://www.wasteguide.example/alexa";
        /// <summary>
        /// Read from Net.TorbetroServices.BaseUrl on every access, so each call uses the current
        /// base address.
        /// </summary>
        private static string WSBaseUrl => Net.TorbetroServices.BaseUrl;
        private const string ClientId = "YOUR_ALEXA_CLIENT_ID";
        private const string SkillStage = "live";
        private const string UnlinkSkillStage = "dp";
        private const string SkillId = "YOUR_SKILL_ID";
        private const string State = "xxx";
        private static readonly string[] AlexaRedirectHosts = { "alexa.amazon.com", "layla.amazon.com", "pitangui.amazon.com", "alexa.amazon.co.jp" };

        public static string AlexaAppUrl
        {
            get
            {
                // The values are inserted as they are, without URL encoding, and include
                // skill_stage. AmazonUrl below uses the same client, scope, redirect and state but
                // no stage.
                return $"https://alexa.amazon.com/spa/skill-account-linking-consent?fragment=skill-account-linking-consent&client_id={ClientId}&scope=alexa::skills:account_linking&skill_stage={SkillStage}&response_type=code&redirect_uri={RedirectUrl}&state={State}";
            }
        }

        public static string AmazonUrl
        {
            get
            {
                return $"https://www.amazon.com/ap/oa?client_id={ClientId}&scope=alexa::skills:account_linking&response_type=code&redirect_uri={RedirectUrl}&state={State}";
            }
        }

        /// <summary>
        /// True for an https address on one of the assistant's hosts, the only places an /xauth link
        /// may send the login code back to.
        /// </summary>
        public static bool IsAlexaRedirect(string url)
        {
            // The host must match a listed entry exactly, so a subdomain fails. A plain http
            // address, a relative string or null all return false.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Scheme == Uri.UriSchemeHttps && Array.IndexOf(AlexaRedirectHosts, uri.Host) >= 0;
        }

        public static async Task LinkAccount(string alexaToken, string authenticationCode)
        {
            try
            {
                var url = $"{WSBaseUrl}/account-linking/";

                using (var client = new HttpClient())
                {
                    var request = new LinkAccountRequest
                    {
                        AuthorizationCode = authenticationCode,
                        AmazonAuthorizationCode = alexaToken
                    };

                    var json = JsonConvert.SerializeObject(request);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                    // The response is not read, so a server error status ends the method the same
                    // way as success.
                    await client.PostAsync(url, content);
                }
            }
            catch(Exception ex)
            {
                // The exception is reported only when App.Logger is set and is never rethrown, so
                // callers cannot tell a failed link from a successful one.
                App.Logger?.Report(ex);
            }
        }

        public static async Task<bool> DeleteLinkAsync(int userId)
        {
            // Built before the try so that the catch block can report it.
            string url = $"{WSBaseUrl}/account-linking/{userId}";

            try
            {
                var client = new HttpClient();
                // ConfigureAwait(false) lets the continuation run off the UI thread, so callers
                // must marshal any UI update.
                var response = await client.DeleteAsync(url).ConfigureAwait(false);

                // True only for a 2xx status. Any exception falls through to return false.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, new Dictionary<string, string> { { "userId", userId.ToString() }, { "url", url } });
            }

            return false;
        }

        public static string UnlinkFallbackUrl = "https://www.amazon.it/dp/YOUR_SKILL_ID";
        /// <summary>
        /// Evaluated once, at type initialization: Android gets an https address and every other
        /// platform gets the alexa: scheme.
        /// </summary>
        public static string UnlinkUrl = (Device.RuntimePlatform == "Android") ? "https://alexa.amazon.com/spa/index.html#skills/dp/YOUR_SKILL_ID" : "alexa://anytext?spa=index.html#skills/dp/YOUR_SKILL_ID";
    }
}
