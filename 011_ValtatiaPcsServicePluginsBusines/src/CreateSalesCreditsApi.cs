/*
 * Creates sales credits in Business Central over HTTP and writes the returned document number back
 * to the local credits row. CreateSalesCredits builds one token request from the config and opens
 * one SQL connection that every save shares. For each credit not yet linked to an external ID, it
 * maps the create request to TSalesCreditRequest and calls CreateSalesCredit. That method posts
 * the request and turns non-success responses into failed results. Success bodies are read through
 * a converter that builds TImplementation for the ISalesCreditResponse interface. API failures are
 * attached to the item, exceptions are collected as errors, and created credits are collected as
 * successes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using AutoMapper;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.PcsService.Common;
using FluentResults;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// TImplementation must be the concrete class that JSON for ISalesCreditResponse is read into,
    /// and TSalesCreditRequest is the body type posted to the endpoint.
    /// </summary>
    public class CreateSalesCreditsApi<TImplementation, TSalesCreditRequest> : ICreateSalesCreditsApi
        where TImplementation : class
        where TSalesCreditRequest : class, ICreateSalesCreditRequest
    {
        private readonly IBusinessCentralApi _businessCentralApi;
        /// <summary>
        /// These options are used only for success bodies, because they carry the interface
        /// converter. Error bodies are read with default options.
        /// </summary>
        private readonly JsonSerializerOptions _deserializerOptions;
        private readonly IMapper _mapper;
        private readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;


        public CreateSalesCreditsApi(IBusinessCentralApi businessCentralApi, IMapper mapper,
            IUriBuilderService uriBuilder,
            IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            _deserializerOptions.Converters.Add(
                new InterfaceConverterFactory<TImplementation, ISalesCreditResponse>());
            _mapper = mapper;
            // The cast is needed because CreateSalesCreditsUri is called on the concrete type.
            // Injecting any other IUriBuilderService implementation throws InvalidCastException
            // here.
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        public async Task<Result> CreateSalesCredits(List<SyncSalesCreditResult> lstPurchaseInvoiceRequest, string strSqlConnectionString, SalesCreditsConfig taskData)
        {
            var lstErrors = new List<IError>();
            var lstSuccess = new List<ISuccess>();
            // The token request is built once and reused for every post in the loop. An empty or
            // null TokenUri becomes a null URI rather than an invalid Uri.
            var accessToken = new AccessTokenRequest
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = new[] { taskData.Scope },
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            // The connection is opened outside the per-item try, so a failure here propagates to
            // the caller and no credits are processed.
            using var oSqlConnection = new SqlConnection(strSqlConnectionString);
            await oSqlConnection.OpenAsync();

            // Rows that already hold an ExternalCreditID are skipped, so running again does not
            // resend credits that were already created. The try wraps each item, so one failure
            // does not stop the rest.
            foreach (var item in lstPurchaseInvoiceRequest.Where(x => string.IsNullOrWhiteSpace(x.SalesCreditRow.ExternalCreditID)))
                try
                {
                    var createSalesCreditRequest = _mapper.Map<TSalesCreditRequest>(item.SalesCreditCreateRequest);
                    var response = await CreateSalesCredit(item.SalesCreditRow.CreditID, createSalesCreditRequest, accessToken, taskData);

                    if (response.IsFailed)
                    {
                        // API failures are recorded only on the item's LineResult and are not
                        // added to lstErrors. A batch whose only problems are API errors therefore
                        // still returns Ok.
                        item.SalesCreditCreateRequest.LineResult = Result.Fail(response.Errors);
                        continue;
                    }

                    // The ID is set in memory before the save. If SaveAsync throws, the row holds
                    // the ID, the database does not, and the exception is recorded as an error.
                    item.SalesCreditRow.ExternalCreditID = response.Value.No;
                    await item.SalesCreditRow.SaveAsync(oSqlConnection, null);

                    lstSuccess.Add(
                        new Success($"Sales Credit SMS Credit ID: {item.SalesCreditRow.CreditID}" +
                                    $" successfully created in BC the BC identifier {response.Value.No} has been stored in the Credits table.")
                        );
                }
                catch (Exception ex)
                {
                    lstErrors.Add(new ErrorWithException($"Exception caught in CreateSalesCredits. While processing Sales Credit SMS Credit ID: {item?.SalesCreditRow?.CreditID}",
                            ex));
                }

            // Example: three credits, two created and one throwing, give a failed result with one
            // error and two successes attached.
            var returnResult = lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstSuccess) : Result.Ok().WithSuccesses(lstSuccess);

            return returnResult;
        }

        private async Task<Result<ISalesCreditResponse>> CreateSalesCredit(int intSmsCreditID,TSalesCreditRequest sirSalesCreditRequest, AccessTokenRequest accessToken, SalesCreditsConfig taskData)
        {
            try
            {
                // The response is disposed when the method returns, after its content has been
                // read on either path.
                using var response = await _businessCentralApi.PostAsync<TSalesCreditRequest>(_uriBuilder.CreateSalesCreditsUri(taskData), accessToken, sirSalesCreditRequest);

                if (!response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // Valid JSON is parsed for Business Central's error code and message. Any
                    // other content is put into the error message as raw text.
                    if (this._jsonService.IsValid(content))
                    {
                        var error = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(content);
                        return Result.Fail(
                            new Error($"An error occurred calling CreateSalesCredit. For SMS Credit ID: {intSmsCreditID}" +
                                      $" Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} "+
                                      $"Error Code: {error?.Error?.Code} Error Message: {error?.Error?.Message} "));
                    }
                    return Result.Fail(new Error($"An error occurred calling CreateSalesCredit. For SMS Credit ID: {intSmsCreditID}" +
                                                 $" Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                                                 $" Error Message: {content} "));
                }
                // The custom options are required here because an interface cannot be instantiated
                // directly. The converter deserializes into TImplementation instead.
                ISalesCreditResponse responseBody = await JsonSerializer.DeserializeAsync<ISalesCreditResponse>(await response.Content.ReadAsStreamAsync(), _deserializerOptions);

                return Result.Ok(responseBody);
            }
            catch (AccessTokenApiException ex)
            {
                // Token failures keep the exception's Error and InnerException in the result.
                // Every other exception is wrapped with only the exception itself.
                return Result.Fail(new ErrorWithException($"An Exception occurred calling the CreateSalesCredit endpoint.", ex, ex.Error, ex.InnerException));
            }
            catch (Exception ex)
            {
                return Result.Fail(new ErrorWithException($"An Exception occurred calling the CreateSalesCredit endpoint.", ex));
            }
        }
    }
}
