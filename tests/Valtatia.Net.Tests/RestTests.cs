using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.JalreRex;
using Valtatia.RestLib;
using Xunit;

namespace Valtatia.Net.Tests
{
    public class RestTests
    {
        public class Item
        {
            public int Id;
            public string Name;
        }

        [Fact]
        public async Task RestfulRequestorSendsAuthAndParamsAndReadsJson()
        {
            using (var server = new LocalHttpServer(r => Tuple.Create(r.Method == "POST" ? 201 : 200, r.Method == "POST" ? r.Body : "[{\"Id\":7,\"Name\":\"a b\"}]")))
            {
                var requestor = new RestfulRequestor { BaseUri = server.BaseUri, AuthScheme = "Bearer", AuthValue = "tok" };

                List<Item> items = requestor.ExecuteGet<List<Item>>("api/items/", new Param("q", "a&b"), new Param("all", true));
                Item posted = await requestor.ExecutePostAsync<Item>("api/items", new Item { Id = 3, Name = "x" });

                Assert.Equal("a b", Assert.Single(items).Name);
                Assert.Equal(3, posted.Id);
                Assert.Equal("/api/items/?q=a%26b&all=true", server.Requests[0].PathAndQuery);
                Assert.All(server.Requests, r => Assert.Equal("Bearer tok", r.Authorization));
                Assert.Equal("{\"Id\":3,\"Name\":\"x\"}", server.Requests[1].Body);
            }
        }

        [Theory]
        [InlineData(404, typeof(ApiNotFoundException))]
        [InlineData(401, typeof(ApiUnauthorizedException))]
        [InlineData(400, typeof(ApiBadRequestException))]
        [InlineData(500, typeof(ApiInternalServerErrorException))]
        [InlineData(409, typeof(ApiOtherException))]
        public async Task ErrorStatusBecomesTypedException(int status, Type expected)
        {
            using (var server = new LocalHttpServer(r => Tuple.Create(status, "no such thing")))
            {
                var requestor = new RestfulRequestor { BaseUri = server.BaseUri };

                Exception sync = Record.Exception(() => requestor.ExecuteDelete("api/items/1"));
                Exception async = await Record.ExceptionAsync(() => requestor.ExecuteGetAsync<Item>("api/items/1"));

                Assert.IsType(expected, sync);
                Assert.IsType(expected, async);
                Assert.Equal("no such thing", sync.Message);
            }
        }

        [Fact]
        public void NoContentGivesDefaultWithoutParsing()
        {
            using (var server = new LocalHttpServer(r => Tuple.Create(204, "")))
            {
                var requestor = new RestfulRequestor { BaseUri = server.BaseUri };

                Assert.Null(requestor.ExecutePut<Item>("api/items/1", new Item()));
            }
        }

        [Fact]
        public async Task TeltaBexQueriesSendKeyAndDatesAndClearEmptyReplies()
        {
            using (var server = new LocalHttpServer(r =>
                r.PathAndQuery.StartsWith("/api/querylotbodies/") ? Tuple.Create(200, "[{\"lotno\":\"0Rows\"}]")
                : r.PathAndQuery.StartsWith("/api/querycartons/") ? Tuple.Create(200, "[{\"ProductID\":\"No Rows Found\"}]")
                : r.PathAndQuery.StartsWith("/api/queryorders/") ? Tuple.Create(200, "[{\"OrderNo\":0}]")
                : Tuple.Create(404, "unknown")))
            {
                var service = new TeltaBexWebService(server.BaseUri.Host, server.BaseUri.Port, "key1");
                var from = new DateTime(2024, 3, 5, 14, 30, 0);

                Assert.Empty(await service.QueryLotBodiesAsync(from, from.AddDays(1)));
                Assert.Empty(service.QueryCartons(from, from.AddHours(1), blnActions: true, oOwned: TeltaBexWebService.Owned.Purchased));
                Assert.Empty(await service.QueryOrdersAsync(from, from.AddHours(1)));
                await Assert.ThrowsAsync<ApiNotFoundException>(() => service.QueryProdSpecsAsync(from, true));

                Assert.Equal("/api/querylotbodies/?APIKey=key1&dateFrom=2024-03-05&dateTo=2024-03-06", server.Requests[0].PathAndQuery);
                Assert.Equal("/api/querycartons/?APIKey=key1&dateFrom=2024-03-05T14%3a30%3a00&dateTo=2024-03-05T15%3a30%3a00&actions=true&actions=Purchased", server.Requests[1].PathAndQuery);
                Assert.Equal("/api/queryprodspecs/?APIKey=key1&last_modified=2024-03-05&packaging=true", server.Requests[3].PathAndQuery);
            }
        }
    }
}
