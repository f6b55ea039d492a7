// Stand-in for Dropbox.Api's sign-in helpers (DropboxOAuth2Helper, OAuth2Response, OAuthResponseType, DropboxCertHelper): a sign-in that lets the local account in at once, with no security.
using System;
using System.Collections.Generic;

namespace Dropbox.Api
{
    public enum OAuthResponseType
    {
        Token,
        Code
    }

    public static class DropboxOAuth2Helper
    {
        /// <summary>
        /// There is no sign-in page: the returned address is the redirect URI itself, carrying the
        /// answer the service redirects with once the user allowed the app: a new access token of the
        /// local account (recorded, so that the account check accepts it), its uid and the request's
        /// state. Nothing outside this machine is contacted.
        /// </summary>
        public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, Uri redirectUri, string state = null)
        {
            if (redirectUri == null) throw new ArgumentNullException("redirectUri");
            string answer = "access_token=" + Uri.EscapeDataString(LocalStore.IssueToken()) + "&token_type=bearer&uid="
                + Uri.EscapeDataString(LocalStore.AccountId) + "&state=" + Uri.EscapeDataString(state ?? string.Empty);
            var builder = new UriBuilder(redirectUri);
            if (oauthResponseType == OAuthResponseType.Token)
                builder.Fragment = answer;
            else
                builder.Query = answer;
            return builder.Uri;
        }

        /// <summary>Reads access_token, uid and state from the redirect URI's fragment as given.</summary>
        public static OAuth2Response ParseTokenFragment(Uri redirectedUri)
        {
            if (redirectedUri == null) throw new ArgumentNullException("redirectedUri");
            var values = new Dictionary<string, string>();
            foreach (string pair in redirectedUri.Fragment.TrimStart('#').Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                values[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }

            string value;
            if (!values.ContainsKey("access_token"))
                throw new ArgumentException("The supplied uri does not contain an access_token in its fragment.", "redirectedUri");

            return new OAuth2Response(values["access_token"],
                values.TryGetValue("uid", out value) ? value : null,
                values.TryGetValue("state", out value) ? value : null);
        }
    }

    public sealed class OAuth2Response
    {
        internal OAuth2Response(string accessToken, string uid, string state)
        {
            AccessToken = accessToken;
            Uid = uid;
            State = state;
        }

        public string AccessToken { get; private set; }

        public string Uid { get; private set; }

        public string State { get; private set; }
    }

    /// <summary>No certificates to pin: nothing is sent over the network.</summary>
    public static class DropboxCertHelper
    {
        public static void InitializeCertPinning()
        {
        }
    }
}
