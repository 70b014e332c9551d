/*
 * Runs the OAuth2 authorization-code flow against authorize and token URIs held in settable
 * properties with defaults from the constructor. Authorize opens the sign-in page through
 * PerformWebAuth without a state value, turns an error in the redirect into an OAuth2Exception,
 * and returns the code with a null State. GetTokenAsync exchanges that code and RefreshTokenAsync
 * trades a refresh token. Each posts form fields to TokenUri and maps the JSON reply onto an
 * OAuth2Token whose expiry is pulled 15 seconds early.
 */
using Valtatia.OAuth2;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Valtatia.OAuth2.Core
{
    public class OAuth2Myob : OAuth2ApiBase
    {
        /// <summary>
        /// Deserialization target for the token reply. Keys absent from the JSON leave null strings
        /// and a zero expires_in, and the expiry calculation turns that zero into the current time.
        /// </summary>
        private class GetTokenResponse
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
        
        /// <summary>
        /// Used as the base that WebAuthorizeGetUrl appends query parameters to; replacing it
        /// changes only URLs built afterwards.
        /// </summary>
        private Uri _AuthorizeUri;

        public Uri AuthorizeUri
        {
            get
            {
                return _AuthorizeUri;
            }
            set
            {
                _AuthorizeUri = value;
            }
        }
        /// <summary>
        /// Target of both the code exchange and the refresh posts; the constructor's default can be
        /// replaced before calling either.
        /// </summary>
        private Uri _TokenUri;

        public Uri TokenUri
        {
            get
            {
    
                return _TokenUri;
            }
            set
            {
                _TokenUri = value;
            }
        }

        /// <summary>
        /// Both endpoints are complete URIs set here and read on each call, with no per-call path
        /// segment, so assigning the properties later redirects only later requests.
        /// </summary>
        public OAuth2Myob()
        {
            AuthorizeUri = new Uri("https://secure.myob.com/oauth2/account/authorize");
            TokenUri = new Uri("https://secure.myob.com/oauth2/v1/authorize");
        }
        /// <summary>
        /// Authorize sends no state; the desktop sign-in passes one, which is sent when not null.
        /// </summary>
        public override Uri WebAuthorizeGetUrl(string strState)
        {
            // With response_mode query, the redirect carries code, or error and error_description,
            // in its query string, which Authorize parses.
            return BuildUri(AuthorizeUri, new Param[]{
                                        new Param("client_id",ClientID),
                                        new Param("redirect_uri",RedirectUri),
                                        new Param("response_type","code"),
                                        new Param("response_mode","query"),
                                        new Param("scope",Scope),
                                        new Param("state",strState)
                                    });
        }

        public OAuth2AuthorizeResponse Authorize()
        {
            // A null state is passed, so there is nothing to compare on return and the response
            // built below has a null State.
            Uri AuthUri = WebAuthorizeGetUrl(null);

            // A null result from the web sign-in gives a null return; any other URI is searched
            // for error parameters before code.
            AuthUri = PerformWebAuth(AuthUri, new Uri(RedirectUri), new System.Drawing.Size(640, 800));

            if (AuthUri != null)
            {
                Dictionary<string, string> Params = GetUriParameters(AuthUri);
                // error_description takes priority over error, and code is read only when neither
                // is present, so a redirect carrying both code and error still throws.
                if (Params.ContainsKey("error_description"))
                {
                    throw new OAuth2Exception(Params["error_description"]);
                }
                else if (Params.ContainsKey("error"))
                {
                    throw new OAuth2Exception(Params["error"]);
                }
                else if (Params.ContainsKey("code"))
                {
                    return (new OAuth2AuthorizeResponse(Params["code"], null));
                }
                else
                {
                    throw new OAuth2Exception("Invalid response from server");
                }

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the client secret on every exchange, together with the scope and redirect URI used
        /// at sign-in, as form fields posted to TokenUri.
        /// </summary>
        public async Task<OAuth2Token> GetTokenAsync(string strAuthCode)
        {
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            dicParams.Add("client_id", ClientID);
            dicParams.Add("client_secret", ClientSecret);
            dicParams.Add("scope", Scope);
            dicParams.Add("code", strAuthCode);
            dicParams.Add("redirect_uri", RedirectUri);
            dicParams.Add("grant_type", "authorization_code");
            // The reply body is parsed as JSON; any field missing from it becomes null in the
            // returned token.
            string strRes = await PerformPostAsync(TokenUri, dicParams, null);
            GetTokenResponse Res = JsonConvert.DeserializeObject<GetTokenResponse>(strRes);

            // expires_in 1800 gives an expiry 1785 seconds from now, and any value of 15 or less
            // gives the current time.
            return new OAuth2Token()
            {
                AccessToken = Res.access_token,
                RefreshToken = Res.refresh_token,
                IdentityToken = Res.id_token,
                ExpiryUtc = DateTime.UtcNow.AddSeconds(Math.Max(0, checked(Res.expires_in - 15))),
                TokenType = Res.token_type
            };
        }

        /// <summary>
        /// The refresh post carries only the client credentials, the grant type and the refresh
        /// token, with no scope or redirect_uri.
        /// </summary>
        public async Task<OAuth2Token> RefreshTokenAsync(string strRefreshToken)
        {
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            dicParams.Add("client_id", ClientID);
            dicParams.Add("client_secret", ClientSecret);
            dicParams.Add("grant_type", "refresh_token");
            dicParams.Add("refresh_token", strRefreshToken);

            string strRes = await PerformPostAsync(TokenUri, dicParams, null);
            GetTokenResponse Res = JsonConvert.DeserializeObject<GetTokenResponse>(strRes);
            // Mapped as after the code exchange, so the returned RefreshToken is whatever the
            // reply holds, null if it sends none.
            return new OAuth2Token()
            {
                AccessToken = Res.access_token,
                RefreshToken = Res.refresh_token,
                IdentityToken = Res.id_token,
                ExpiryUtc = DateTime.UtcNow.AddSeconds(Math.Max(0, checked(Res.expires_in - 15))),
                TokenType = Res.token_type
            };
        }
    }
}
