/*
 * Creates products in Business Central, one POST per queued product, and folds the outcomes into a
 * single FluentResults result. CreateRemoteProducts maps each queued request to the generic
 * request type and hands it, with one shared access token request, to CreateProduct. CreateProduct
 * sends the POST and turns any non-success response or exception into a failed result. A product
 * failure is recorded and the loop moves on; an AccessTokenApiException caught in the loop ends
 * the run at once.
 */
using AutoMapper;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.PcsService.Common;
using FluentResults;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using System;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// The type argument is the request shape actually posted; AutoMapper must have a map to it
    /// from CreateProductRequest.
    /// </summary>
    public class CreateProductsApi<TCreateProductRequest> : ICreateProductsApi
        where  TCreateProductRequest: class, ICreateProductRequest
    {
        private readonly IBusinessCentralApi _businessCentralApi;
        private readonly IMapper _mapper;
        private readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;

        public CreateProductsApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _mapper = mapper;
            // The cast needs the concrete UriBuilderService, which supplies ProductCreateUri; any
            // other IUriBuilderService implementation throws InvalidCastException here, at
            // construction.
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        public async Task<Result> CreateRemoteProducts(SyncProductResult sprSyncProductResult, SyncProductsConfig taskData)
        {
            List<IError> lstErrors = new List<IError>();
            List<ISuccess> lstSuccesses = new List<ISuccess>();

            // One token request is built before the loop and shared by every product. An invalid
            // TokenUri throws here, outside any catch, so no product is attempted; an empty one
            // (Basic auth needs none) is left null.
            AccessTokenRequest accessToken = new AccessTokenRequest()
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = [taskData.Scope],
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            // Each entry pairs the outgoing request with its source product; the source is used
            // only to name the PLU in exception messages.
            foreach ((CreateProductRequest ProductRequest, DbSmsProduct SmsProduct) in sprSyncProductResult.RemoteProductsToCreate)
            {
                try
                {
                    // Mapping runs inside the try, so a failed map is logged against that product
                    // and the loop continues.
                    TCreateProductRequest productRequest = _mapper.Map<TCreateProductRequest>(ProductRequest);

                    Result result = await CreateProduct(productRequest, accessToken, taskData);
                    if (result.IsFailed)
                    {
                        lstErrors.AddRange(result.Errors);
                        // Skips the success message but keeps processing the remaining products.
                        continue;
                    }

                    lstSuccesses.Add(new Success($"Product PLU: {ProductRequest.No} successfully created in BC."));
                }
                catch (AccessTokenApiException accessTokenApiException)
                {
                    // Returns immediately and drops the errors and successes gathered so far, so a
                    // single token failure here fails the whole run with only this error.
                    return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", accessTokenApiException, accessTokenApiException.Error, null));
                }
                catch (Exception exception)
                {
                    // The null-conditional keeps a null source product from throwing a second
                    // exception inside the handler.
                    lstErrors.Add(new ErrorWithException($"Exception caught in CreateRemoteProducts. While processing PLU: {SmsProduct?.ProductPLUCode}", exception));
                }
            }

            // Successes are attached in both cases, so for three products with one failure the
            // result is failed, carrying one error and two successes.
            return lstErrors.Count > 0 ? 
                Result.Fail(lstErrors).WithSuccesses(lstSuccesses) : 
                Result.Ok().WithSuccesses(lstSuccesses);
        }

        private async Task<Result> CreateProduct(TCreateProductRequest prProductRequest, AccessTokenRequest accessToken, SyncProductsConfig taskData)
        {
            try
            {
                using System.Net.Http.HttpResponseMessage webResponse = await _businessCentralApi.PostAsync(_uriBuilder.ProductCreateUri(taskData), accessToken, prProductRequest);

                // The response body is read only for non-success codes.
                if (webResponse.IsSuccessStatusCode)
                    return Result.Ok();

                string errorMessage = await webResponse.Content.ReadAsStringAsync();

                // A body that is not valid JSON is reported raw below; a JSON body is deserialized
                // for Business Central's error code and message.
                if (_jsonService.IsValid(errorMessage))
                {
                    // The null-conditionals in the message leave code and message blank if
                    // deserialization yields null or no error object.
                    BusinessCentralErrorResponse? deserializedResponse = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(errorMessage);

                    return Result.Fail(new Error($"An error occurred calling CreateProduct. " +
                        $"For SMS PLU: {prProductRequest.No} " +
                        $"Status Code: {webResponse.StatusCode.ToString()} " +
                        $"Reason: {webResponse.ReasonPhrase} " +
                        $"Error Code: {deserializedResponse?.Error?.Code} " +
                        $"Error Message: {deserializedResponse?.Error?.Message}"));
                }

                return Result.Fail(new Error($"An error occurred calling CreateProduct. " +
                        $"For SMS PLU: {prProductRequest.No} " +
                        $"Status Code: {webResponse.StatusCode.ToString()} " +
                        $"Reason: {webResponse.ReasonPhrase} " +
                        $"Error Message: {errorMessage}"));
            }
            catch (AccessTokenApiException accessTokenApiException)
            {
                // Catching the token failure here turns it into a failed result.
                return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", accessTokenApiException, accessTokenApiException.Error, accessTokenApiException.InnerException));
            }
            catch (Exception exception)
            {
                // Other exceptions from the POST or body read also become a failed result tagged
                // with the PLU.
                return Result.Fail(new ErrorWithException($"An Exception occurred calling the CreateProduct endpoint. For SMS PLU: {prProductRequest.No}", exception));
            }
        }
    }
}
