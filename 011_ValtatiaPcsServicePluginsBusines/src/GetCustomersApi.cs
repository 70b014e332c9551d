/*
 * Fetches a customer list from a Business Central endpoint and returns it as a FluentResults
 * result. GetCustomersList builds an access-token request from the config and issues one GET to
 * the URI from the builder service. A non-success status is reported using the response body. A
 * success body is deserialized as TInterface, mapped to CustomerResultWrapper, and its Customers
 * list becomes the value. Exceptions are returned as failed results, never thrown.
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
    /// TImplementation is used only to build the converter factory; TInterface is also the type the
    /// success body is deserialized as.
    /// </summary>
    public class GetCustomersApi<TImplementation, TInterface> : ICustomersApi
    {
        readonly IBusinessCentralApi _businessCentralApi;
        /// <summary>
        /// Built once in the constructor and reused by every call, so the converter is registered
        /// once per instance.
        /// </summary>
        readonly JsonSerializerOptions _deserializerOptions;
        readonly IMapper _mapper;
        readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;

        public GetCustomersApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, TInterface>());
            _mapper = mapper;
            // The cast requires the supplied IUriBuilderService to be a UriBuilderService; any
            // other implementation throws InvalidCastException during construction.
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        public async Task<Result<List<DbSmsCompany>>> GetCustomersList(CustomerConfig taskData)
        {
            Result<List<DbSmsCompany>> result;
            try
            {
                // Built per call from the config; new Uri throws on a malformed TokenUri (an empty
                // one is left null, as Basic auth needs none), which the general catch below turns
                // into a failed result.
                var tokenRequest = new AccessTokenRequest
                {
                    TokenRequestType = taskData.BusinessCentralAuthorisationType,
                    ClientID = taskData.ClientID,
                    ClientSecret = taskData.Secret,
                    Scopes = new string[] { taskData.Scope },
                    TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
                };

                using (var response = await _businessCentralApi.GetAsync(_uriBuilder.GetCustomersUri(taskData), tokenRequest))
                {
                    // A failed status never reaches deserialization; returning from inside the
                    // using block still disposes the response.
                    if (!response.IsSuccessStatusCode)
                    {
                        // Read and parse the JSON:
                        var stringResult = await response.Content.ReadAsStringAsync();

                        // Only a body that passes the JSON check is parsed as
                        // BusinessCentralErrorResponse; if the error node is absent, the
                        // null-conditional reads leave Code and Message empty in the message.
                        if (_jsonService.IsValid(stringResult))
                        {
                            var businessCentralError = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(stringResult);
                            return Result.Fail(
                                new Error(
                                    $"An error occurred calling GetCustomersList. Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                                    $"Error Code: {businessCentralError?.Error?.Code} Error Message: {businessCentralError?.Error?.Message}"));
                        }

                        // A non-JSON body, such as an HTML page or an empty string, is quoted
                        // verbatim.
                        return Result.Fail(
                            new Error(
                                $"An error occurred calling GetCustomersList. Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                                $" Error Message: {stringResult}"));
                    }

                    using (Stream content = await response.Content.ReadAsStreamAsync())
                    {
                        // The null-forgiving operator only silences the compiler; a JSON null body
                        // still reaches the mapper.
                        var implementation = await JsonSerializer.DeserializeAsync<TInterface>(content, _deserializerOptions);
                        result = Result.Ok(_mapper.Map<CustomerResultWrapper>(
                            implementation!).Customers);
                    }
                }
            }
            catch (AccessTokenApiException accessTokenApiEx)
            {
                // Token failures are caught first, so their Error and InnerException are carried
                // into the result alongside the exception.
                return Result.Fail(
                    new ErrorWithException(
                        "An Exception occurred calling the CreatePurchaseInvoice endpoint.",
                        accessTokenApiEx,
                        accessTokenApiEx.Error,
                        accessTokenApiEx.InnerException));
            }
            catch (Exception ex)
            {
                // Any other failure becomes a failed result with the exception attached, including
                // a malformed TokenUri or a deserialization or mapping error.
                return Result.Fail(
                    new ErrorWithException(
                        "An Exception occurred calling the GetCustomersList endpoint.",
                        ex));
            }

            // Reached only on the success path, where result was assigned inside the stream block.
            return result;
        }
    }
} 
