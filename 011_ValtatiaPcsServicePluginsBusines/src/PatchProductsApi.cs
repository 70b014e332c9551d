/*
 * Sends updated product data to Business Central with one PATCH request per product and merges the
 * outcomes into a single FluentResults result. PatchRemoteProducts builds one token request from
 * the sync config and uses AutoMapper to turn the products to update into TPatchProductRequest
 * objects. It then awaits PatchProduct for each of them in turn. PatchProduct addresses each
 * product by its No value, sends the request object as the body, and turns every outcome,
 * exceptions included, into a result that names the PLU. A failed product therefore does not stop
 * the products after it.
 */
using System;
using AutoMapper;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using Valtatia.BusinessCentral.Api;
using Valtatia.BusinessCentral.Api.Exceptions;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using Valtatia.BusinessCentral.Api.FluentResults;
using FluentResults;
using Valtatia.PcsService.Common;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class PatchProductsApi<TPatchProductRequest> : IPatchProductsApi where TPatchProductRequest : class, IPatchProductRequest
    {

        private readonly IBusinessCentralApi _businessCentralApi;
        private readonly IMapper _mapper;
        private readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;

        public PatchProductsApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService )
        {
            _businessCentralApi = businessCentralApi;
            _mapper = mapper;
            // Only the concrete UriBuilderService works here, because any other IUriBuilderService
            // implementation makes this cast throw.
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        //For Every remote product, patch the product with the new data
        public async Task<Result> PatchRemoteProducts(SyncProductResult sprSyncProductResult, SyncProductsConfig taskData)
        {
            List<Result> results = new List<Result>();
            // The token request is built once, outside any try block, and shared by every patch,
            // so a malformed TokenUri throws UriFormatException out of this method before any
            // request is sent.
            var accessToken = new AccessTokenRequest()
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = new string[] { taskData.Scope },
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            // Requests run one after another, never in parallel, and the mapping from
            // RemoteProductsToUpdate completes before the first patch is sent.
            foreach (TPatchProductRequest item in _mapper.Map<List<TPatchProductRequest>>(sprSyncProductResult.RemoteProductsToUpdate))
            {
                Result response = await PatchProduct(item, accessToken, taskData);
                results.Add(response);
            }

            // Merge folds the per-product results into the single result returned to the caller.
            return EnumerableExtensions.Merge(results);
        }

        private async Task<Result> PatchProduct(TPatchProductRequest pprProductRequest, AccessTokenRequest accessToken, SyncProductsConfig taskData)
        {
            try
            {
                // The PLU in No both builds the patch URI and appears in every message below, and
                // the whole request object is sent as the PATCH body.
                using (HttpResponseMessage response = await _businessCentralApi.PatchAsync(_uriBuilder.ProductPatchUri(pprProductRequest.No, taskData), accessToken,  pprProductRequest))
                {
                    if(!response.IsSuccessStatusCode)
                    {
                        // If IsValid accepts the error body, it is parsed as a Business Central
                        // error to get its code and message, and otherwise the raw text goes into
                        // the failure message.
                        var errorJson = await response.Content.ReadAsStringAsync();
                        if(_jsonService.IsValid(errorJson))
                        {
                            var errorResponse = System.Text.Json.JsonSerializer.Deserialize<BusinessCentralErrorResponse>(errorJson);
                            return Result.Fail($"An error occurred calling PatchProduct. For SMS PLU: {pprProductRequest.No} Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " 
                            + $"Error Code: {errorResponse?.Error?.Code} Error Message: {errorResponse?.Error?.Message}");
                        }
                        else
                            return Result.Fail($"An error occurred calling PatchProduct. For SMS PLU: {pprProductRequest.No} Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " 
                                + $" Error Message: {errorJson}");
                    }
                    else
                        return Result.Ok().WithSuccess($"Product PLU: {pprProductRequest.No} successfully updated in BC.");
                }
            }
            catch (AccessTokenApiException ex)
            {
                // Token failures keep the exception's Error and InnerException, but unlike the
                // general catch below, this message does not include the PLU.
                return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", ex, ex.Error, ex.InnerException));
            }
            catch (Exception ex)
            {
                return Result.Fail(new ErrorWithException($"An Exception occurred calling the PatchProduct endpoint. For SMS PLU: {pprProductRequest.No}", ex, null, null));
            }
        }
    }
}
