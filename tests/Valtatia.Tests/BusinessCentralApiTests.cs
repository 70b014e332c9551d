using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Valtatia.BusinessCentral.Api;
using Valtatia.BusinessCentral.Api.Constants;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.Extensions;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.BusinessCentral.Api.Services.Authorisation;
using Xunit;

namespace Valtatia.Tests
{
    public class BusinessCentralApiTests
    {
        private static ServiceProvider Services()
        {
            var services = new ServiceCollection();
            services.AddBusinessCentralApi(new BusinessCentralApiOptions { HttpClientMaxRetries = 2, HttpClientRetryDelay = TimeSpan.FromMilliseconds(10) });
            services.AddBusinessCentralAuthorisation();
            return services.BuildServiceProvider();
        }

        private static AccessTokenRequest OAuth2(LocalHttpServer server, string clientID = "app") => new AccessTokenRequest
        {
            TokenRequestType = TokenRequestType.OAuth2,
            ClientID = clientID,
            ClientSecret = "secret",
            Scopes = new[] { "api/.default" },
            TokenRequestUri = new Uri(server.BaseUri + "token")
        };

        [Fact]
        public async Task CachesTheTokenAndRetriesFailedCalls()
        {
            int itemCalls = 0;
            using (var server = new LocalHttpServer((request, body) =>
            {
                if (request.Url.AbsolutePath == "/token")
                    return (200, "{\"token_type\":\"Bearer\",\"expires_in\":3600,\"access_token\":\"tok-1\"}");
                return Interlocked.Increment(ref itemCalls) == 1 ? (503, "busy") : (200, "{\"value\":[]}");
            }))
            using (var provider = Services())
            {
                var api = provider.GetRequiredService<IBusinessCentralApi>();
                var first = await api.GetAsync(new Uri(server.BaseUri + "FP_Item"), OAuth2(server));
                var second = await api.PatchAsync(new Uri(server.BaseUri + "FP_Item('A1')"), OAuth2(server), new { Description = "x" });

                Assert.True(first.IsSuccessStatusCode);
                Assert.True(second.IsSuccessStatusCode);
                var requests = server.Requests.ToArray();
                var token = Assert.Single(requests, r => r.StartsWith("POST /token"));
                Assert.Contains("grant_type=client_credentials", token);
                Assert.Contains("client_id=app", token);
                Assert.Equal(2, requests.Count(r => r.StartsWith("GET /FP_Item Bearer tok-1")));
                Assert.Contains(requests, r => r.StartsWith("PATCH /FP_Item('A1') Bearer tok-1 {\"Description\":\"x\"}"));
            }
        }

        [Fact]
        public async Task TokenEndpointErrorIsRaisedWithItsDetails()
        {
            using (var server = new LocalHttpServer((request, body) => (400, "{\"error\":\"invalid_client\",\"error_description\":\"bad secret\",\"error_codes\":[7000215]}")))
            using (var provider = Services())
            {
                var service = provider.GetRequiredService<IAuthorisationService>();
                var ex = await Assert.ThrowsAsync<AccessTokenApiException>(() => service.RequestAuthorisationTokenAsync(OAuth2(server)));
                Assert.Equal("invalid_client", ex.Error.Error);
                Assert.Equal(7000215, Assert.Single(ex.Error.ErrorCodes));
            }
        }

        [Fact]
        public async Task RequestsAreValidated()
        {
            using (var provider = Services())
            {
                var service = provider.GetRequiredService<IAuthorisationService>();
                await Assert.ThrowsAsync<ArgumentNullException>(() => service.RequestAuthorisationTokenAsync(null));
                await Assert.ThrowsAsync<ArgumentException>(() => service.RequestAuthorisationTokenAsync(new AccessTokenRequest()));
                var ex = await Assert.ThrowsAsync<ValidationException>(() => service.RequestAuthorisationTokenAsync(new AccessTokenRequest { TokenRequestType = TokenRequestType.Basic, ClientSecret = "pw" }));
                Assert.Single(ex.Errors);
            }
        }

        [Fact]
        public void InitializeServesBasicTokensWithoutAContainer()
        {
            ValtatiaBusinessCentralApi.Initialize(new BusinessCentralApiOptions());
            var token = new AuthorisationService().RequestAuthorisationToken(new AccessTokenRequest { TokenRequestType = TokenRequestType.Basic, ClientID = "user", ClientSecret = "pw" });
            Assert.Equal("Basic", token.TokenType);
            Assert.Equal(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("user:pw")), token.AccessToken);
        }
    }
}
