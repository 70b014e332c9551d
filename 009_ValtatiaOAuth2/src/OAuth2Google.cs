/*
 * Runs an authorization-code sign-in against Google's endpoints and turns the replies into
 * OAuth2Token objects. Authorize builds the authorize URL with a fresh GUID as state and passes it
 * to PerformWebAuth. It then checks the URI that comes back for errors, a matching state and a
 * code. That code goes to GetTokenAsync, which posts it to TokenUri and maps the JSON reply
 * through the private GetTokenResponse. RefreshTokenAsync repeats the post and mapping with a
 * refresh_token grant. ClientID, ClientSecret, RedirectUri and Scope are read at call time and are
 * never set here.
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

    public class OAuth2Google : OAuth2ApiBase
    {
        /// <summary>
        /// Target for the token endpoint's JSON. Newtonsoft fills each property whose name matches
        /// a reply field and skips reply fields not listed. A reply without expires_in leaves it at
        /// 0, which the token methods turn into an expiry of now.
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

        /// <summary>
        /// Sets the default endpoints. AuthorizeUri and TokenUri can be replaced afterwards,
        /// because every method reads the properties when it runs.
        /// </summary>
        public OAuth2Google()
        {
            AuthorizeUri = new Uri("https://accounts.google.com/o/oauth2/v2/auth");
            TokenUri = new Uri("https://oauth2.googleapis.com/token");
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

        /// <summary>
        /// Combines the fixed code response type and query response mode with the configured
        /// client, redirect and scope values and the caller's state. access_type=offline asks for a
        /// refresh token along with the access token.
        /// </summary>
        public override Uri WebAuthorizeGetUrl(string strState)
        {
            return BuildUri(AuthorizeUri, new Param("response_type", "code"),
                new Param("client_id", ClientID),
                new Param("response_mode", "query"),
                new Param("redirect_uri", RedirectUri),
                new Param("scope", Scope),
                new Param("access_type", "offline"),
                new Param("state", strState));
        }

        public OAuth2AuthorizeResponse Authorize()
        {
            // A new GUID per call is the only value the returned state may carry; the comparison
            // below rejects any other.
            string strState = Guid.NewGuid().ToString();
            Uri uri = WebAuthorizeGetUrl(strState);

            // new Uri throws if RedirectUri is null or not an absolute URI. A null result from
            // PerformWebAuth makes Authorize return null instead of throwing.
            uri = PerformWebAuth(uri, new Uri(RedirectUri), new Size(640, 800));
            if (uri != null)
            {
                var @params = GetUriParameters(uri);
                // Errors are checked before state, so a provider error shows its own message even
                // when the error redirect carries no state. error_description wins over error
                // because it is tested first.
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
                // object.Equals accepts a null response state, so a missing state parameter fails
                // here instead of throwing.
                if (object.Equals(strState, strStateResponse) == false)
                {
                    throw new OAuth2Exception("OAuth2 flow returned an incorrect state value.");
                }
                if (@params.ContainsKey("code"))
                {
                    var params1 = @params["code"];
                    return new OAuth2AuthorizeResponse(params1, strStateResponse);
                }

                // Reached only when there is no error, the state matches, and no code parameter
                // came back.
                throw new OAuth2Exception("Invalid response from server");
            }

            return null;
        }

        /// <summary>
        /// The code must come from Authorize. RedirectUri is sent again because the OAuth standard
        /// requires it to match the authorize request. The client ID and secret go into the form
        /// and are also handed to CreateHttpBasicAuth.
        /// </summary>
        public async Task<OAuth2Token> GetTokenAsync(string strAuthCode)
        {
            var tokenPostData = new Dictionary<string, string>();
            tokenPostData.Add("code", strAuthCode);
            tokenPostData.Add("client_id", ClientID);
            tokenPostData.Add("client_secret", ClientSecret);
            tokenPostData.Add("redirect_uri", RedirectUri);
            tokenPostData.Add("grant_type", "authorization_code");
            var strResponse = await PerformPostAsync(TokenUri, tokenPostData, CreateHttpBasicAuth(ClientID, ClientSecret));
            // The 15-second margin makes the token look expired a little before the server's
            // limit. For example, expires_in 3600 gives an ExpiryUtc 3585 seconds from now.
            // expires_in 10 gives Max(0, -5) = 0, an expiry of now.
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
        /// Same post and mapping as GetTokenAsync, but with the refresh_token grant and no code or
        /// redirect_uri. RefreshToken is taken only from this reply, so if the reply omits it, the
        /// returned token holds null and the passed-in refresh token is not carried over.
        /// </summary>
        public async Task<OAuth2Token> RefreshTokenAsync(string strRefreshToken)
        {
            var tokenPostData = new Dictionary<string, string>();
            tokenPostData.Add("client_id", ClientID);
            tokenPostData.Add("client_secret", ClientSecret);
            tokenPostData.Add("grant_type", "refresh_token");
            tokenPostData.Add("refresh_token", strRefreshToken);
            var strResponse = await PerformPostAsync(TokenUri, tokenPostData, CreateHttpBasicAuth(ClientID, ClientSecret));
            var objResponse = JsonConvert.DeserializeObject<GetTokenResponse>(strResponse);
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
    }
}
