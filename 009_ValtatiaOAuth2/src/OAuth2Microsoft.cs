/*
 * Runs the OAuth2 authorization-code sign-in against the Microsoft identity platform v2.0
 * endpoints for the tenant held in Tenant. Authorize builds the login URL with a fresh GUID as
 * state and shows it through the base class's PerformWebAuth. It then checks the redirect for
 * errors and a matching state, and returns the code. GetTokenAsync exchanges that code, and
 * RefreshTokenAsync later trades a refresh token. Both post form fields to the tenant's token
 * endpoint and map the JSON reply onto an OAuth2Token.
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
    public class OAuth2Microsoft : OAuth2ApiBase
    {
        /// <summary>
        /// Shape of the token endpoint's JSON reply. The property names match the JSON keys, and
        /// any key the reply lacks leaves its field null, or 0 for expires_in.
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
        /// Path segment placed into both the authorize and token URLs. It is read each time a URL
        /// is built, so a change affects only later calls.
        /// </summary>
        private string _Tenant;

        public string Tenant
        {
            get
            {
                return _Tenant;
            }
            set
            {
                _Tenant = value;
            }
        }

        public OAuth2Microsoft()
        {

            Tenant = "organizations";
        }

        /// <summary>
        /// Asks for a code returned in the query string. The server echoes strState back, and
        /// Authorize compares it with what it sent.
        /// </summary>
        public override Uri WebAuthorizeGetUrl(string strState)
        {
            Uri loginuri = new Uri("https://login.microsoftonline.com/" + Tenant + "/oauth2/v2.0/authorize");
            return BuildUri(loginuri, new Param[]{
                                            new Param("response_type","code"),
                                            new Param("client_id",ClientID),
                                            new Param("response_mode","query"),
                                            new Param("redirect_uri",RedirectUri),
                                            new Param("scope",Scope),
                                            new Param("state",strState)
                                        });
        }

        public OAuth2AuthorizeResponse Authorize()
        {
            string strState = null;

            AllowInternetExplorer = true;

            // A new GUID on each call serves as the state value, and the redirect must carry it
            // back unchanged or the check below throws.
            string rnd = Guid.NewGuid().ToString();
            Uri loginuri = WebAuthorizeGetUrl(rnd);
            // The returned URI is parsed for query parameters below; a null result makes Authorize
            // return null rather than throw.
            loginuri = PerformWebAuth(loginuri, new Uri(RedirectUri), new System.Drawing.Size(640, 800));

            if (loginuri != null)
            {
                Dictionary<string, string> Params = GetUriParameters(loginuri);
                // error_description is checked first, so the exception carries the readable text
                // when both it and error are present.
                if (Params.ContainsKey("error_description"))
                {
                    throw new OAuth2Exception(Params["error_description"]);
                }
                else if (Params.ContainsKey("error"))
                {
                    throw new OAuth2Exception(Params["error"]);
                }

                if (Params.ContainsKey("state"))
                {
                    strState = Params["state"];
                }

                // A missing state leaves strState null, which never equals the GUID, so a redirect
                // without state also throws here.
                if (!object.Equals(rnd, strState))
                {
                    throw new OAuth2Exception("OAuth2 flow returned an incorrect state value.");
                }

                if (Params.ContainsKey("code"))
                {
                    // Create and return the OAuth2AuthorizeResponse from the returned uri params
                    return (new OAuth2AuthorizeResponse(Params["code"], strState));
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
        /// Exchanges the code from Authorize. redirect_uri and scope are taken from the same
        /// properties used to build the login URL, so those properties should stay unchanged
        /// between the two calls.
        /// </summary>
        public async Task<OAuth2Token> GetTokenAsync(string strAuthCode)
        {
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            dicParams.Add("client_id", ClientID);
            dicParams.Add("scope", Scope);
            dicParams.Add("code", strAuthCode);
            dicParams.Add("redirect_uri", RedirectUri);
            dicParams.Add("grant_type", "authorization_code");
            // The secret is sent only when set, so a client with an empty or null ClientSecret
            // posts the form without that field.
            if (!string.IsNullOrEmpty(ClientSecret))
            {
                dicParams.Add("client_secret", ClientSecret);
            }
            Uri tokenuri = new Uri("https://login.microsoftonline.com/" + Tenant + "/oauth2/v2.0/token");
            string strRes = await PerformPostAsync(tokenuri, dicParams, null);
            GetTokenResponse Res = JsonConvert.DeserializeObject<GetTokenResponse>(strRes);

            // Expiry is pulled 15 seconds before the server's figure. For example, expires_in 3600
            // gives now plus 3585 s, while 0 or a missing value gives -15, which Math.Max clamps
            // to now. checked makes a subtraction below int.MinValue throw OverflowException.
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
        /// Posts the refresh_token grant to the same tenant token endpoint. The reply is mapped as
        /// in GetTokenAsync, so a reply with no refresh_token yields a null RefreshToken and the
        /// old one is not carried over.
        /// </summary>
        public async Task<OAuth2Token> RefreshTokenAsync(string strRefreshToken)
        {
            Dictionary<string, string> dicParams = new Dictionary<string, string>();
            dicParams.Add("client_id", ClientID);
            dicParams.Add("scope", Scope);
            dicParams.Add("refresh_token", strRefreshToken);
            dicParams.Add("grant_type", "refresh_token");
            if (!string.IsNullOrEmpty(ClientSecret))
            {
                dicParams.Add("client_secret", ClientSecret);
            }
            Uri tokenuri = new Uri("https://login.microsoftonline.com/" + Tenant + "/oauth2/v2.0/token");

            string strRes = await PerformPostAsync(tokenuri, dicParams, null);
            GetTokenResponse Res = JsonConvert.DeserializeObject<GetTokenResponse>(strRes);
            // Same 15-second early expiry and clamp to the current time as after the code
            // exchange.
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
