/*
 * Creates sales invoices in Business Central for order rows that have no external order ID yet,
 * and writes each returned invoice number back to its row over one SQL connection.
 * CreateSalesInvoices builds a single access token request from the config, maps each item to the
 * generic request type and hands it to CreateSalesInvoice. CreateSalesInvoice posts the request
 * and turns error responses or exceptions into failed results instead of throwing. Per-item
 * failures are recorded without stopping the loop, and the combined result carries every success
 * message.
 */
using AutoMapper;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.PcsService.Common;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// TImplementation is the concrete type that response JSON is deserialized into behind
    /// ISalesInvoiceResponse. TSalesInvoiceRequest is the type AutoMapper produces and the body
    /// that is posted.
    /// </summary>
    public class CreateSalesInvoicesApi<TImplementation, TSalesInvoiceRequest> : ISalesInvoicesApi where TImplementation : class
                                                                                                  where TSalesInvoiceRequest : class
    {
        private readonly IBusinessCentralApi _businessCentralApi;
        private readonly JsonSerializerOptions _deserializerOptions;
        private readonly IMapper _mapper;
        private readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;

        public CreateSalesInvoicesApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            // System.Text.Json cannot deserialize straight to an interface, so this converter
            // factory is what lets CreateSalesInvoice read the response as ISalesInvoiceResponse
            // by building a TImplementation.
            _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, ISalesInvoiceResponse>());
            _mapper = mapper;
            // The cast requires the injected service to be a UriBuilderService, and any other
            // implementation throws InvalidCastException here at construction.
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;

        }

        public async Task<Result> CreateSalesInvoices(List<SyncSalesInvoiceResult> lstPurchaseInvoiceRequest, 
                                                      string strSqlConnectionString, 
                                                      SalesInvoicesConfig taskData)
        {
            try
            {
                List<IError> lstErrors = new List<IError>();
                List<ISuccess> lstSuccesses = new List<ISuccess>();
                // The token request is built once and reused for every post in the loop.
                // TokenRequestUri stays null when TokenUri is null or empty, and a malformed
                // non-empty value makes the Uri constructor throw before any invoice is sent.
                AccessTokenRequest accessToken = new AccessTokenRequest
                {
                    TokenRequestType  = taskData.BusinessCentralAuthorisationType,
                    ClientID = taskData.ClientID,
                    ClientSecret = taskData.Secret,
                    Scopes = new string[] { taskData.Scope },
                    TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
                };

                // The connection is opened once and shared by every SaveAsync call below, and it
                // is disposed when the method returns or throws.
                using (SqlConnection conExternal = new SqlConnection(strSqlConnectionString))
                {
                    await conExternal.OpenAsync();

                    // Rows that already hold an ExternalOrderID are skipped. A successful save
                    // sets that ID, so a later run over the same rows does not create the invoice
                    // twice.
                    foreach (var item in lstPurchaseInvoiceRequest.Where((x) => string.IsNullOrWhiteSpace(x.OrderRow.ExternalOrderID)))
                    {
                        try
                        {
                            var request = _mapper.Map<TSalesInvoiceRequest>(item.SalesInvoiceCreateRequest);
                            Result<ISalesInvoiceResponse>  createResult = await CreateSalesInvoice(item.OrderRow.OrderID, request, accessToken, taskData);

                            if (createResult.IsFailed)
                            {
                                // A failed create is recorded only on the item's LineResult and is
                                // not added to lstErrors, so it does not by itself make the
                                // overall result fail.
                                item.SalesInvoiceCreateRequest.LineResult = Result.Fail(createResult.Errors);
                                continue;
                            }

                            // The number is set in memory before saving, so if SaveAsync throws,
                            // the row object holds the number while the database does not.
                            item.OrderRow.ExternalOrderID = createResult.Value.No;

                            await item.OrderRow.SaveAsync(conExternal);

                            lstSuccesses.Add(new Success($"Sales Invoice SMS Order ID: {item.OrderRow.OrderID}" +
                                                    $" successfully created in BC the BC identifier {createResult.Value.No} has been stored in the Orders table."));

                        }
                        catch (Exception pobjException)
                        {
                            // The null-conditional accesses keep the error message from throwing
                            // when item or OrderRow is null.
                            lstErrors.Add(new ErrorWithException($"Exception caught in CreateSalesInvoices. While processing Sales Invoice SMS Order ID: {item?.OrderRow?.OrderID}",
                                                                 pobjException));
                        }
                    }

                    // Example: with three rows where two are created and one throws, the result is
                    // failed, with one error and two successes.
                    Result result = lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstSuccesses) : 
                                                          Result.Ok().WithSuccesses(lstSuccesses);

                    return result;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private async Task<Result<ISalesInvoiceResponse>> CreateSalesInvoice(int intSmsOrderID, TSalesInvoiceRequest sirSalesInvoiceRequest, AccessTokenRequest accessToken, SalesInvoicesConfig taskData)
        {
            try
            {
                using (HttpResponseMessage message = await _businessCentralApi.PostAsync(_uriBuilder.CreateSalesInvoicesUri(taskData), accessToken, sirSalesInvoiceRequest))
                {
                    if (!message.IsSuccessStatusCode)
                    {
                        var errorString = await message.Content.ReadAsStringAsync();
                        // A body that the JSON service accepts is parsed as a Business Central
                        // error to report its code and message. Any other body is reported as raw
                        // text.
                        if (_jsonService.IsValid(errorString))
                        {
                            BusinessCentralErrorResponse response = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(errorString);
                            return Result.Fail($"An error occurred calling CreateSalesInvoice. For SMS Order ID: {intSmsOrderID}" +
                                               $" Status Code: {message.StatusCode.ToString()} Reason: {message.ReasonPhrase} " +
                                               $"Error Code: {response?.Error?.Code} " +
                                               $"Error Message: {response?.Error?.Message} ");
                        }
                        else
                        {
                            return Result.Fail($"An error occurred calling CreateSalesInvoice. For SMS Order ID: {intSmsOrderID}" +
                                       $" Status Code: {message.StatusCode.ToString()} Reason: {message.ReasonPhrase} " +
                                       $" Error Message: {errorString} ");
                        }
                    }

                    // The success body is read as a stream, and the converter from the constructor
                    // builds the concrete response.
                    ISalesInvoiceResponse salesInvoiceResponse = await JsonSerializer.DeserializeAsync<ISalesInvoiceResponse>(await message.Content.ReadAsStreamAsync(), _deserializerOptions);

                    return Result.Ok(salesInvoiceResponse);
                }
            }
            catch (AccessTokenApiException pobjAuthorisationException)
            {
                // Token exceptions become a failed result that keeps the exception's Error and
                // inner exception, so the caller treats them like any other per-invoice failure.
                return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", pobjAuthorisationException, pobjAuthorisationException.Error, pobjAuthorisationException.InnerException));
            }
            catch (Exception pobjException)
            {
                return Result.Fail(new ErrorWithException("An Exception occurred calling the CreateSalesInvoice endpoint.", pobjException));
            }
        }
    }
}
