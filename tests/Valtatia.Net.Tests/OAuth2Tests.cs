using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Valtatia.OAuth2.Core;
using Xunit;

namespace Valtatia.Net.Tests
{
    public class OAuth2Tests
    {
        private static OAuth2Xero Xero(LocalHttpServer server)
        {
            return new OAuth2Xero
            {
                ClientID = "cid",
                ClientSecret = "sec",
                RedirectUri = "http://localhost/cb",
                TokenUri = new Uri(server.BaseUri, "connect/token"),
                RevokeUri = new Uri(server.BaseUri, "connect/revocation"),
            };
        }

        [Fact]
        public async Task TokenIsRequestedRefreshedAndRevoked()
        {
            using (var server = new LocalHttpServer(r => Tuple.Create(200, r.Body.Contains("grant_type=refresh_token")
                ? "{\"access_token\":\"a2\",\"refresh_token\":\"r2\",\"expires_in\":10,\"token_type\":\"Bearer\"}"
                : "{\"access_token\":\"a1\",\"refresh_token\":\"r1\",\"id_token\":\"i1\",\"expires_in\":1800,\"token_type\":\"Bearer\"}")))
            {
                OAuth2Xero xero = Xero(server);

                OAuth2Token token = await xero.GetTokenAsync("code 1");
                OAuth2Token refreshed = await xero.RefreshTokenAsync(token.RefreshToken);
                await xero.RevokeTokenAsync(refreshed.RefreshToken);

                Assert.Equal(new[] { "a1", "r1", "i1", "Bearer" }, new[] { token.AccessToken, token.RefreshToken, token.IdentityToken, token.TokenType });
                Assert.InRange(token.ExpiryUtc.Value, DateTime.UtcNow.AddSeconds(1775), DateTime.UtcNow.AddSeconds(1785));
                Assert.Equal("a2", refreshed.AccessToken);
                Assert.InRange(refreshed.ExpiryUtc.Value, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(1));

                Assert.Equal("Basic Y2lkOnNlYw==", server.Requests[0].Authorization);
                Assert.Equal("grant_type=authorization_code&code=code+1&redirect_uri=http%3A%2F%2Flocalhost%2Fcb", server.Requests[0].Body);
                Assert.Equal("grant_type=refresh_token&refresh_token=r1", server.Requests[1].Body);
                Assert.Equal("/connect/revocation", server.Requests[2].PathAndQuery);
                Assert.Equal("token=r2", server.Requests[2].Body);
            }
        }

        [Fact]
        public async Task RejectedTokenRequestThrows()
        {
            using (var server = new LocalHttpServer(r => Tuple.Create(400, "{\"error\":\"invalid_grant\"}")))
            {
                await Assert.ThrowsAsync<HttpRequestException>(() => Xero(server).RefreshTokenAsync("old"));
            }
        }

        [Fact]
        public void TokenSerializesWithStoredFieldNames()
        {
            var token = new OAuth2Token { AccessToken = "a", RefreshToken = "r", TokenType = "Bearer", ExpiryUtc = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc) };

            string json = token.Serialize();
            OAuth2Token back = OAuth2Token.Deserialize(json);

            Assert.Contains("\"access_token\":\"a\"", json);
            Assert.Contains("\"expiry_utc\":\"2030-01-02T03:04:05Z\"", json);
            Assert.Equal(token.ExpiryUtc, back.ExpiryUtc);
            Assert.Equal("r", back.RefreshToken);
            Assert.Null(OAuth2Token.Deserialize("{\"access_token\":\"a\"}").ExpiryUtc);
        }

        [Fact]
        public void SignInUrlCarriesStateAndRedirectIsRead()
        {
            var google = new OAuth2Google { ClientID = "cid", RedirectUri = "http://localhost/cb", Scope = "openid email" };

            Uri url = google.WebAuthorizeGetUrl("s1");
            OAuth2AuthorizeResponse response = OAuth2ApiBase.WebAuthorizeComplete(new Uri("http://localhost/cb?code=c%2F1&state=s1"));

            Assert.Contains("scope=openid+email", url.Query);
            Assert.Contains("access_type=offline&state=s1", url.Query);
            Assert.DoesNotContain("state=", new OAuth2Myob { ClientID = "cid", RedirectUri = "http://localhost/cb" }.WebAuthorizeGetUrl(null).Query);
            Assert.Equal("c/1", response.Code);
            Assert.Equal("s1", response.State);
            Assert.Null(OAuth2ApiBase.WebAuthorizeComplete(null));
            var ex = Assert.Throws<OAuth2Exception>(() => OAuth2ApiBase.WebAuthorizeComplete(new Uri("http://localhost/cb?error=access_denied&error_description=User+cancelled")));
            Assert.Equal("User cancelled", ex.Message);
        }

        [Fact]
        public void SignInWithoutAnAllowedBrowserGivesNoResponse()
        {
            // No WebView2 runtime here and the legacy browser is not allowed by default.
            Assert.Null(new OAuth2Xero { ClientID = "cid", RedirectUri = "http://localhost/cb" }.Authorize());
        }
    }
}
