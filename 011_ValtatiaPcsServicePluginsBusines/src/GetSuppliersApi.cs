/*
 * Downloads suppliers from Business Central for one SupplierDownloadConfig and returns them as a
 * FluentResults result. An access token request and a GET to the suppliers URI come first. A
 * non-success reply is turned into an error message built from its body. Otherwise the body is
 * read as TInterface through the interface converter and mapped to SuppliersResultWrapper, whose
 * Suppliers list is the result. Exceptions end as failed results.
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
/// The mapper must be able to map the object deserialized as TInterface to SuppliersResultWrapper.
/// </summary>
public class GetSuppliersApi<TImplementation, TInterface> : IGetSuppliersApi
    where TImplementation : class
{
    private readonly IBusinessCentralApi _businessCentralApi;
    private readonly JsonSerializerOptions _deserializerOptions;
    private readonly UriBuilderService _uriBuilder;
    private readonly AutoMapper.IMapper _mapper;
    private readonly IJsonService _jsonService;

    public GetSuppliersApi(IBusinessCentralApi businessCentralApi, AutoMapper.IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
    {
        _businessCentralApi = businessCentralApi;
        // A fresh options instance keeps this converter separate from other serializer settings.
        _deserializerOptions = new JsonSerializerOptions();
        _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, TInterface>());
        _mapper = mapper;
        // Passing an IUriBuilderService that is not a UriBuilderService fails this cast at
        // construction.
        _uriBuilder = (UriBuilderService)uriBuilder;
        _jsonService = jsonService;
    }

    public async Task<Result<List<DbPcsSupplier>>> GetSuppliers(SupplierDownloadConfig taskData)
    {
        try
        {
            // A malformed TokenUri throws here and ends up in the general catch as a failed
            // result; an empty one (Basic auth needs none) is left null.
            var accessTokenRequest = new AccessTokenRequest
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = [taskData.Scope],
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            using HttpResponseMessage httpResponse = await _businessCentralApi.GetAsync(
                _uriBuilder.GetSuppliersUri(taskData), accessTokenRequest);

            // Failure statuses return early with an error built from the body, while success falls
            // through to deserialization.
            if (!httpResponse.IsSuccessStatusCode)
            {
                // The whole body is buffered as a string because it may be echoed in the error
                // text.
                string jsonResp = await httpResponse.Content.ReadAsStringAsync();

                if (_jsonService.IsValid(jsonResp))
                {
                    // The error shape is read with default options, and a reply whose Error is
                    // missing still yields a message, with an empty code and text.
                    var errorResponse = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(jsonResp);
                    return Result.Fail(
                        new Error($"An error occurred calling GetSuppliers. Status Code: {httpResponse.StatusCode.ToString()} Reason: {httpResponse.ReasonPhrase} " +
                        $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message}")
                    );
                }
                else
                {
                    // Non-JSON bodies are reported verbatim after the status code and reason
                    // phrase.
                    return Result.Fail(
                        new Error($"An error occurred calling GetSuppliers. Status Code: {httpResponse.StatusCode.ToString()} Reason: {httpResponse.ReasonPhrase} " +
                        $" Error Message: {jsonResp}")
                    );
                }
            }

            // Reading as TInterface relies on the converter factory to create TImplementation.
            var instance = await JsonSerializer.DeserializeAsync<TInterface>(
                await httpResponse.Content.ReadAsStreamAsync(), _deserializerOptions);

            // Only Suppliers from the mapped wrapper is returned.
            return Result.Ok(_mapper.Map<SuppliersResultWrapper>(instance).Suppliers);
        }
        catch (AccessTokenApiException e)
        {
            // AccessTokenApiException is caught before Exception, so its Error and inner exception
            // travel with the result.
            return Result.Fail(
                new ErrorWithException("An Exception occurred calling the GetSuppliers endpoint.",
                    e, e.Error, e.InnerException));
        }
        catch (Exception e)
        {
            // Everything else, such as a JsonException or an AutoMapper exception, fails with null
            // detail fields.
            return Result.Fail(
                new ErrorWithException("An Exception occurred calling the GetSuppliers endpoint.",
                    e, null, null));
        }
    }
}
