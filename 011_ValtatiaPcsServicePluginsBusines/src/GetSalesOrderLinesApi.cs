/*
 * Fetches the order lines for each supplied order header from Business Central and attaches them
 * to that header in place. GetSalesOrderLines builds one access-token request, then issues one GET
 * per header keyed by its ExternalOrderID. It records an Error for each failed call and a Success
 * for each header whose lines were mapped. Per-header failures do not stop the loop, but a token
 * exception ends the method at once.
 */
using AutoMapper;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;

using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

using System.Text.Json;

using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Target type of the AutoMapper mapping; GetSalesOrderLines reads only its SalesOrderLines
    /// list.
    /// </summary>
    public class SalesOrderLinesResultWrapper
    {
        private List<DbSmsOrdersDetails>? _SalesOrderLines;
        
        public SalesOrderLinesResultWrapper()
        {
            
        }

        public List<DbSmsOrdersDetails>? SalesOrderLines { get => _SalesOrderLines; set => _SalesOrderLines = value; }
    }

    /// <summary>
    /// The constructor matches the customers API: it needs a UriBuilderService, and it builds the
    /// deserializer options once for reuse across headers.
    /// </summary>
    public class GetSalesOrderLinesApi<TImplementation, TInterface> : IGetSalesOrderLinesApi
    {
        readonly IBusinessCentralApi _businessCentralApi;
        readonly JsonSerializerOptions _deserializerOptions;
        readonly IMapper _mapper;
        readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;
        public GetSalesOrderLinesApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, TInterface>());
            _mapper = mapper;
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        public async Task<Result> GetSalesOrderLines(List<DbSmsOrders> lstSalesQuotes, SalesOrdersConfig taskData)
        {
            var res = new List<Error>();
            var succ = new List<ISuccess>();

            // Built once before the loop and shared by every header's request.
            AccessTokenRequest tokenRequest = new AccessTokenRequest
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = new string[] { taskData.Scope },
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            // An empty list makes no calls and yields Result.Ok() with no successes.
            foreach (var salesOrderHeader in lstSalesQuotes)
            {
                try
                {

                    using (var response = await _businessCentralApi.GetAsync(_uriBuilder.SalesOrdersLinesUri(salesOrderHeader.ExternalOrderID, taskData), tokenRequest))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            // Read and parse the JSON:
                            var stringResult = await response.Content.ReadAsStringAsync();

                            if (_jsonService.IsValid(stringResult))
                            {
                                var businessCentralError = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(stringResult);
                                res.Add(new Error($"An error occurred calling GetSalesOrderLines. Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                                    $"Error Code: {businessCentralError?.Error?.Code} Error Message: {businessCentralError?.Error?.Message}"));
                            }
                            else
                            {
                                res.Add(
                                    new Error($"An error occurred calling GetSalesOrderLines. Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                                    $" Error Message: {stringResult}"));
                            }

                            // Skips mapping, leaving this header's OrderLines untouched, and moves
                            // on to the next header.
                            continue;
                        }
                        using (Stream content = await response.Content.ReadAsStreamAsync())
                        {
                            var implementation = await JsonSerializer.DeserializeAsync<TInterface>(content, _deserializerOptions);

                            var wrapperresult = _mapper.Map<SalesOrderLinesResultWrapper>(implementation!);
                            // Overwrites the caller's header object in place; the value may be
                            // null, since the wrapper property is nullable.
                            salesOrderHeader.OrderLines = wrapperresult.SalesOrderLines;


                            succ.Add(new Success($"Successfully retrieved SalesQuotes lines for Header {salesOrderHeader.ExternalOrderID}"));


                        }
                    }


                }
                catch (AccessTokenApiException accessTokenApiEx)
                {
                    // Returns immediately, so errors and successes gathered for earlier headers
                    // are dropped and later headers are never requested.
                    return Result.Fail(
                        new ErrorWithException(
                            "An Exception occurred calling the CreatePurchaseInvoice endpoint.",
                            accessTokenApiEx,
                            accessTokenApiEx.Error,
                            accessTokenApiEx.InnerException));
                }
                catch (Exception ex)
                {
                    // Other exceptions, such as a deserialization or mapping failure, are recorded
                    // against this header and the loop continues.
                    res.Add(new ErrorWithException(
                        "An Exception occurred calling the GetSalesOrderLines endpoint.",
                        ex));
                }
            }
            // A single error makes the whole result failed, but successes are still attached. For
            // example, three headers where the second returns 404 give a failed result with one
            // Error and two Successes.
            return res.Count > 0 ? Result.Fail(res).WithSuccesses(succ) : Result.Ok().WithSuccesses(succ);
        }
    }
}
