/*
 * Fetches sales orders from Business Central for one SalesOrdersConfig and returns them as a
 * FluentResults result. It builds an access token request from the config and sends a GET to the
 * URI from the UriBuilderService. A failed status becomes an error result. A successful body is
 * deserialized into TInterface and mapped by AutoMapper to SalesOrdersResultWrapper, whose list is
 * returned. Exceptions are turned into failed results rather than thrown.
 */
#pragma warning disable CS8618

using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.PcsService.Common;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;
using Error = FluentResults.Error;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

/// <summary>
/// TInterface is the type the reply is read into, and TImplementation is the concrete class the
/// converter creates for it.
/// </summary>
public class GetSalesOrdersApi<TImplementation, TInterface> : IGetSalesOrdersApi
    where TImplementation : class
    
{
    private readonly IBusinessCentralApi _businessCentralApi;
    private readonly JsonSerializerOptions _deserializerOptions;
    private readonly AutoMapper.IMapper _mapper;
    private readonly UriBuilderService _uriBuilder;
    private readonly IJsonService _jsonService;

    public GetSalesOrdersApi(IBusinessCentralApi businessCentralApi, AutoMapper.IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
    {
        _businessCentralApi = businessCentralApi;
        // Options are built once per instance and reused on every call, so the converter is added
        // a single time.
        _deserializerOptions = new JsonSerializerOptions();
        // The converter lets the serializer build TInterface from the reply; it requires
        // TImplementation to be a class.
        _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, TInterface>());
        _mapper = mapper;
        // The cast requires the concrete UriBuilderService; any other IUriBuilderService
        // implementation throws InvalidCastException when the object is constructed.
        _uriBuilder = (UriBuilderService)uriBuilder;
        _jsonService = jsonService;
    }

    public async Task<Result<List<DbSmsOrders>>> GetSalesOrders(SalesOrdersConfig taskData)
    {
        try
        {
            var accessTokenRequest = new AccessTokenRequest
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = [taskData.Scope],
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            using HttpResponseMessage httpResponse =
                await _businessCentralApi.GetAsync(_uriBuilder.SalesOrdersUri(taskData), accessTokenRequest);

            // On a non-success status, the body is read as text so it can be reported, and the
            // method returns without deserializing any orders.
            if (!httpResponse.IsSuccessStatusCode)
            {
                var jsonResp = await httpResponse.Content.ReadAsStringAsync();

                if (_jsonService.IsValid(jsonResp))
                {
                    // This uses default serializer options, not _deserializerOptions. The status
                    // code prints as its enum name, so a 404 shows as NotFound. If the parsed
                    // response has no Error, the null-conditionals leave Code and Message blank
                    // instead of throwing.
                    var errorResponse = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(jsonResp);
                    return Result.Fail(
                        new Error($"An error occurred calling GetSalesOrders. Status Code: {httpResponse.StatusCode.ToString()} Reason: {httpResponse.ReasonPhrase} " +
                        $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message}")
                    );
                }
                else
                {
                    // A body the JSON service rejects is copied verbatim into the error message.
                    return Result.Fail(
                        new Error($"An error occurred calling GetSalesOrders. Status Code: {httpResponse.StatusCode.ToString()} Reason: {httpResponse.ReasonPhrase} " +
                        $" Error Message: {jsonResp}")
                    );
                }
            }

            // Malformed JSON throws JsonException here, which the general catch turns into a
            // failed result.
            var instance = await JsonSerializer.DeserializeAsync<TInterface>(
                await httpResponse.Content.ReadAsStreamAsync(), _deserializerOptions);

            // Only the SalesOrders list of the mapped wrapper is returned, and the wrapper itself
            // is discarded.
            return Result.Ok(_mapper.Map<SalesOrdersResultWrapper>(instance).SalesOrders);
        }
        catch (AccessTokenApiException e)
        {
            // Token failures keep the exception's Error and inner exception on the result, so
            // their detail survives alongside the message.
            return Result.Fail(
                new ErrorWithException("An Exception occurred calling the GetSalesOrders endpoint.",
                    e, e.Error, e.InnerException));
        }
        catch (Exception e)
        {
            // Any other exception, including a malformed TokenUri, a JSON parse failure or a
            // mapping error, becomes a failed result with no extra error detail.
            return Result.Fail(
                new ErrorWithException("An Exception occurred calling the GetSalesOrders endpoint.",
                    e, null, null));
        }
    }
}
