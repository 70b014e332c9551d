/*
 * Runs an authorization-code sign-in against Xero's endpoints, and can also revoke a token.
 * Authorize builds the authorize URL with a fresh GUID as state and passes it to PerformWebAuth.
 * The returned URI must carry no error, the same state and a code. GetTokenAsync exchanges that
 * code at TokenUri, and RefreshTokenAsync swaps a refresh token there; both map the JSON reply
 * through the private GetTokenResponse into an OAuth2Token. In these token calls and the revoke
 * call, the client credentials are passed to CreateHttpBasicAuth, not added to the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Valtatia.OAuth2.Core
{

    public class OAuth2Xero : OAuth2ApiBase
    {
        /// <summary>
        /// Target for the token endpoint's JSON. Newtonsoft matches properties to reply fields by
        /// name, and a reply without expires_in leaves 0, which becomes an expiry of now.
        /// </summary>
        class GetTokenResponse
        {
            private string _access_token;
            public string access_token
            {
                get
                {
                    return _access_token;
                }

                set
                {
                    _access_token = value;
                }
            }

            private string _id_token;
            public string id_token
            {
                get
                {
                    return _id_token;
                }

                set
                {
                    _id_token = value;
                }
            }

            private int _expires_in;
            public int expires_in
            {
                get
                {
                    return _expires_in;
                }

                set
                {
                    _expires_in = value;
                }
            }

            private string _token_type;
            public string token_type
            {
                get
                {
                    return _token_type;
                }

                set
                {
                    _token_type = value;
                }
            }

            private string _refresh_token;
            public string refresh_token
            {
                get
                {
                    return _refresh_token;
                }

                set
                {
                    _refresh_token = value;
                }
            }
        }
        private Uri _AuthorizeUri;
        private Uri _TokenUri;
        private Uri _RevokeUri;

        /// <summary>
        /// Sets all three default endpoints. RevokeUri is read only by RevokeTokenAsync, and each
        /// endpoint can be replaced before the call that uses it.
        /// </summary>
        public OAuth2Xero()
        {
            AuthorizeUri = new Uri("https://login.xero.com/identity/connect/authorize");
            TokenUri = new Uri("https://identity.xero.com/connect/token");
            RevokeUri = new Uri("https://identity.xero.com/connect/revocation");
        }

        public Uri AuthorizeUri
        {
            get { return _AuthorizeUri; }
            set { _AuthorizeUri = value; }
        }

        public Uri TokenUri
        {
            get { return _TokenUri; }
            set { _TokenUri = value; }
        }

        public Uri RevokeUri
        {
            get { return _RevokeUri; }
            set { _RevokeUri = value; }
        }

        /// <summary>
        /// Same parameters as the Google builder minus access_type, so any request for offline
        /// access has to be carried in Scope.
        /// </summary>
        public override Uri WebAuthorizeGetUrl(string strState)
        {
            return BuildUri(AuthorizeUri, new Param("response_type", "code"),
                new Param("client_id", ClientID),
                new Param("response_mode", "query"),
                new Param("redirect_uri", RedirectUri),
                new Param("scope", Scope),
                new Param("state", strState));
        }

        public OAuth2AuthorizeResponse Authorize()
        {
            // A new GUID per call is the value the returned state must equal; any other value is
            // rejected below.
            string strState = Guid.NewGuid().ToString();
            Uri uri = WebAuthorizeGetUrl(strState);

            // Passes RedirectUri as an absolute Uri and an 838 by 684 size. When PerformWebAuth
            // returns null, Authorize returns null instead of throwing.
            uri = PerformWebAuth(uri, new Uri(RedirectUri), new Size(838, 684));
            if (uri != null)
            {
                var @params = GetUriParameters(uri);
                // Error checks come before the state check, so a provider error is reported even
                // without state. error_description takes precedence over error.
                if (@params.ContainsKey("error_description"))
                {
                    throw new OAuth2Exception(@params["error_description"]);
                }
                if (@params.ContainsKey("error"))
                {
                    throw new OAuth2Exception(@params["error"]);
                }
                string strStateResponse = null;
                if (@params.ContainsKey("state"))
                {
                    strStateResponse = @params["state"];
                }
                // object.Equals copes with a null response state, so a missing state fails here
                // rather than throwing.
                if (object.Equals(strState, strStateResponse) == false)
                {
                    throw new OAuth2Exception("OAuth2 flow returned an incorrect state value.");
                }
                if (@params.ContainsKey("code"))
                {
                    var params1 = @params["code"];
                    return new OAuth2AuthorizeResponse(params1, strStateResponse);
                }

                // Reached when there is no error, the state matches, but no code came back.
                throw new OAuth2Exception("Invalid response from server");
            }

            return null;
        }

        /// <summary>
        /// The form holds only the grant type, the code and RedirectUri, which the OAuth standard
        /// requires to match the one used in Authorize. The client is identified only through the
        /// header built by CreateHttpBasicAuth.
        /// </summary>
        public async Task<OAuth2Token> GetTokenAsync(string strAuthCode)
        {
            var tokenPostData = new Dictionary<string, string>();
            tokenPostData.Add("grant_type", "authorization_code");
            tokenPostData.Add("code", strAuthCode);
            tokenPostData.Add("redirect_uri", RedirectUri);
            // The reply string is parsed below. An expires_in of 1800 gives an ExpiryUtc 1785
            // seconds from now, and any value of 15 or less gives the current time.
            var strResponse = await PerformPostAsync(TokenUri, tokenPostData, CreateHttpBasicAuth(ClientID, ClientSecret));

            // Json part
            var objResponse = JsonConvert.DeserializeObject<GetTokenResponse>(strResponse);
            // Record the token and expiry
            var objToken = new OAuth2Token
            {
                AccessToken = objResponse.access_token,
                RefreshToken = objResponse.refresh_token,
                IdentityToken = objResponse.id_token,
                ExpiryUtc = (DateTime.UtcNow.AddSeconds(Math.Max(0, objResponse.expires_in - 15))),
                TokenType = objResponse.token_type
            };
            return objToken;
        }

        /// <summary>
        /// Posts the refresh_token grant with the same basic credentials and maps the reply the
        /// same way as GetTokenAsync.
        /// </summary>
        public async Task<OAuth2Token> RefreshTokenAsync(string strRefreshToken)
        {
            var tokenPostData = new Dictionary<string, string>();
            tokenPostData.Add("grant_type", "refresh_token");
            tokenPostData.Add("refresh_token", strRefreshToken);
            var strResponse = await PerformPostAsync(TokenUri, tokenPostData, CreateHttpBasicAuth(ClientID, ClientSecret));
            // Json part
            var objResponse = JsonConvert.DeserializeObject<GetTokenResponse>(strResponse);
            // RefreshToken comes only from this reply; if the reply has none, the result holds
            // null rather than the token passed in.
            var objToken = new OAuth2Token
            {
                AccessToken = objResponse.access_token,
                RefreshToken = objResponse.refresh_token,
                IdentityToken = objResponse.id_token,
                ExpiryUtc = (DateTime.UtcNow.AddSeconds(Math.Max(0, objResponse.expires_in - 15))),
                TokenType = objResponse.token_type
            };
            return objToken;
        }

        /// <summary>
        /// Sends whatever string it receives as the token field to RevokeUri and discards the reply
        /// body. Exceptions from PerformPostAsync reach the caller through the awaited task, since
        /// nothing catches them.
        /// </summary>
        public async Task RevokeTokenAsync(string strRefreshToken)
        {
            var tokenPostData = new Dictionary<string, string>();
            tokenPostData.Add("token", strRefreshToken);
            var unused = await PerformPostAsync(RevokeUri, tokenPostData, CreateHttpBasicAuth(ClientID, ClientSecret));
        }
    }
}
