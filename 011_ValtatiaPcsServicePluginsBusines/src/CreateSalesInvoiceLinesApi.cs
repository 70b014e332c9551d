/*
 * Sends each not-yet-sent line of a batch of sales invoices to Business Central and writes the
 * returned line number back to the matching order detail row. CreateSalesInvoiceLines opens one
 * SQL connection for the whole batch and builds one access-token request from the config. For each
 * invoice it picks the lines with no external line number, maps each to TSalesInvoiceLineRequest,
 * and hands it to CreateSalesInvoiceLine, which posts it and turns HTTP failures and exceptions
 * into failed Results. Each successful line is saved at once. An invoice's order row is marked
 * exported only when all of its pending lines succeed. Errors and successes collect across the
 * whole batch, so one failing line or invoice does not stop the rest.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using Valtatia.PcsService.Common;
using AutoMapper;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;


#pragma warning disable CS1591

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{ 
    /// <summary>
    /// TImplementation is the concrete type the JSON converter builds when a response is read as
    /// ISalesInvoiceLineResponse.
    /// </summary>
    public class CreateSalesInvoiceLinesApi<TImplementation, TSalesInvoiceLineRequest> : ISalesInvoiceLinesApi where TImplementation : class where TSalesInvoiceLineRequest : class, ISalesInvoiceLineRequest
    {
        private readonly IBusinessCentralApi _businessCentralApi;
        /// <summary>
        /// Built once per instance with the interface converter; the error-body parsing in
        /// CreateSalesInvoiceLine uses default options instead.
        /// </summary>
        private readonly JsonSerializerOptions _deserializerOptions;
        private readonly IMapper _mapper;
        /// <summary>
        /// Held as the concrete UriBuilderService, so the constructor's cast throws
        /// InvalidCastException if any other IUriBuilderService implementation is injected.
        /// </summary>
        private readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;
        public CreateSalesInvoiceLinesApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            // Without this converter, DeserializeAsync<ISalesInvoiceLineResponse> cannot construct
            // the interface; with it the result is a TImplementation instance.
            _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, ISalesInvoiceLineResponse>());
            _mapper = mapper;
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        public async Task<Result> CreateSalesInvoiceLines(List<SyncSalesInvoiceResult> lstSalesInvoiceRequests, string strSqlConnectionString, SalesInvoicesConfig taskData)
        {
            Result result;
            // An empty batch returns Ok without building a token request or opening a connection.
            if (lstSalesInvoiceRequests.Count == 0)
            {
                result = Result.Ok();
            }
            else
            {
                int processedlines = 0;
                List<IError> errors = new List<IError>();
                List<ISuccess> successes = new List<ISuccess>();
                // One token request is reused for every line call in the batch. An empty TokenUri
                // becomes a null Uri, but a malformed one makes the Uri constructor throw here,
                // before any try block, so the exception leaves the method.
                AccessTokenRequest accessToken = new AccessTokenRequest
                {
                    TokenRequestType = taskData.BusinessCentralAuthorisationType,
                    ClientID = taskData.ClientID,
                    ClientSecret = taskData.Secret,
                    Scopes = new string[]
                    {
                        taskData.Scope
                    },
                    TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
                };
                // This connection is shared by every SaveAsync call below and is disposed in the
                // finally block.
                SqlConnection connection = new SqlConnection(strSqlConnectionString);
                try
                {
                    // An OpenAsync failure is not caught by the per-invoice handlers; it
                    // propagates to the caller after the connection is disposed.
                    await connection.OpenAsync();
                    foreach (SyncSalesInvoiceResult invoice in lstSalesInvoiceRequests)
                    {
                        try
                        {
                            // Counts successful lines of the current invoice only, for the
                            // completeness check after the loop.
                            processedlines = 0;
                            // Lines that already carry a Business Central line number from an
                            // earlier run are skipped, so rerunning a batch resumes where it
                            // stopped. Example: 5 lines, 2 already numbered, gives 3 pending.
                            SyncSalesInvoiceLineResult[] pendingLines = (from x in invoice.SalesInvoiceCreateRequest.SalesInvoiceLines
                                                                  where string.IsNullOrWhiteSpace(x.OrderDetailsRow.ExternalLineNumber)
                                                                  select x).ToArray<SyncSalesInvoiceLineResult>();
                            SyncSalesInvoiceLineResult[] array2 = pendingLines;
                            for (int i = 0; i < array2.Length; i++)
                            {
                                SyncSalesInvoiceLineResult invoiceLine = array2[i];
                                try
                                {
                                    // The mapping source is the line's own
                                    // SalesInvoiceCreateRequest, not the invoice's.
                                    TSalesInvoiceLineRequest salesInvoiceLine = _mapper.Map<TSalesInvoiceLineRequest>(invoiceLine.SalesInvoiceCreateRequest);
                                    // The order's ExternalOrderID is passed as the document number
                                    // that CreateSalesInvoiceLine writes onto the request.
                                    Result<ISalesInvoiceLineResponse> lineResult = await CreateSalesInvoiceLine(invoice.OrderRow.ExternalOrderID, invoiceLine.OrderDetailsRow.OrderID, invoiceLine.OrderDetailsRow.ProductID, salesInvoiceLine, accessToken, taskData);
                                    if (lineResult.IsFailed)
                                    {
                                        errors.AddRange(lineResult.Errors);
                                        // A failed line is not counted, so processedlines ends
                                        // short and the order is not marked exported.
                                        continue;
                                    }
                                    // The row is updated in memory before SaveAsync; if the save
                                    // throws, the catch below records the error and the counter is
                                    // not incremented.
                                    invoiceLine.OrderDetailsRow.ExternalLineNumber = Conversions.ToString(lineResult.Value.LineNumber);
                                    await invoiceLine.OrderDetailsRow.SaveAsync(connection, null);
                                    // checked makes an overflow throw OverflowException rather
                                    // than wrap.
                                    processedlines = checked(processedlines + 1);
                                    successes.Add(new Success(string.Format("Sales Invoice Line SMS Order ID: {0} Product ID: {1}", invoiceLine.OrderDetailsRow.OrderID, invoiceLine.OrderDetailsRow.ProductID) + string.Format(" successfully created in BC the BC identifier {0} has been stored in the OrdersDetails table.", lineResult.Value.LineNumber)));
                                }
                                catch (Exception ex3)
                                {
                                    ProjectData.SetProjectError(ex3);
                                    Exception ex = ex3;
                                    List<IError> list2 = errors;
                                    string format = "Exception caught in CreateSalesInvoiceLines. While processing Sales Invoice Line SMS Order ID: {0}";
                                    object orderID;
                                    // The null checks let the message be built even when the line
                                    // or its OrderDetailsRow is null; string.Format renders a null
                                    // argument as empty text.
                                    if (invoiceLine == null)
                                    {
                                        orderID = null;
                                    }
                                    else
                                    {
                                        orderID = invoiceLine.OrderDetailsRow?.OrderID;
                                    }
                                    string text = string.Format(format, orderID);
                                    string format2 = " SMS Product ID: {0}";
                                    object productID;
                                    if (invoiceLine == null)
                                    {
                                        productID = null;
                                    }
                                    else
                                    {
                                        productID = invoiceLine.OrderDetailsRow?.ProductID;
                                    }
                                    list2.Add(new ErrorWithException(text + string.Format(format2, productID), ex, null, null));
                                    ProjectData.ClearProjectError();
                                }
                            }
                            // Example: 3 pending lines with 2 successes gives 2 != 3, so the order
                            // stays unexported and the next run retries only the unnumbered line.
                            // With no pending lines, 0 == 0 and the order is marked exported at
                            // once.
                            if (processedlines == pendingLines.Length)
                            {
                                invoice.OrderRow.OrderExportedBC = new bool?(true);
                                invoice.OrderRow.OrderExported = new bool?(true);
                                // Local time, not UTC, is stored.
                                invoice.OrderRow.OrderExportedBCDate = new DateTime?(DateTime.Now);
                                await invoice.OrderRow.SaveAsync(connection, null);
                                successes.Add(new Success(string.Format("Sales Invoice SMS Order ID: {0}", invoice.OrderRow.OrderID) + string.Format(" successfully created in BC the BC identifier {0} has been stored in the Order table.", invoice.OrderRow.ExternalOrderID)));
                            }
                            processedlines = 0;
                        }
                        catch (Exception ex4)
                        {
                            ProjectData.SetProjectError(ex4);
                            Exception ex2 = ex4;
                            List<IError> list2 = errors;
                            string format = "Exception caught in CreateSalesInvoiceLines. While processing Sales Invoice SMS Order ID: {0}";
                            object orderID;
                            if (invoice == null)
                            {
                                orderID = null;
                            }
                            else
                            {
                                orderID = invoice.OrderRow?.OrderID;
                            }
                            // The message includes the ExternalOrderID, so the invoice can be
                            // found in Business Central when the order row exists.
                            list2.Add(new ErrorWithException(string.Format(format, orderID) + string.Format(" BC identifier: {0}", (invoice != null) ? invoice.OrderRow?.ExternalOrderID : null), ex2, null, null));
                            ProjectData.ClearProjectError();
                        }
                    }
                    // A failed Result still carries every success, so callers can report partial
                    // progress.
                    result = ((errors.Count > 0) ? Result.Fail(errors).WithSuccesses(successes) : Result.Ok().WithSuccesses(successes));
                }
                finally
                {
                    // Runs on every path, including exceptions escaping from OpenAsync, so the
                    // connection is always released.
                    if (connection != null)
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Posts one line to Business Central. Failures come back as a failed Result instead of an
        /// exception. intOrderID and intProductID are used only in messages.
        /// </summary>
        private async Task<Result<ISalesInvoiceLineResponse>> CreateSalesInvoiceLine(string strSalesInvoiceNo, int intOrderID, int intProductID, TSalesInvoiceLineRequest silSalesInvoiceLine, AccessTokenRequest accessToken, SalesInvoicesConfig taskData)
        {
            Result<ISalesInvoiceLineResponse> result;
            try
            {
                // Mutates the caller's mapped request object rather than a copy.
                silSalesInvoiceLine.DocumentNo = strSalesInvoiceNo;
                // The using block disposes the response on every branch, including early failure
                // results.
                using (HttpResponseMessage response = await _businessCentralApi.PostAsync<TSalesInvoiceLineRequest>(_uriBuilder.CreateSalesInvoiceLinesUri(taskData), accessToken, silSalesInvoiceLine))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        string message = await response.Content.ReadAsStringAsync();
                        BusinessCentralErrorResponse businessCentralErrorResponse;
                        Result<ISalesInvoiceLineResponse> failedResult;
                        // Only a body that is valid JSON is parsed as a Business Central error;
                        // any other body is put into the message as raw text.
                        if (_jsonService.IsValid(message))
                        {
                            // Default options are enough here because BusinessCentralErrorResponse
                            // is a concrete type; the null-conditional chain below leaves code and
                            // message empty when the error object is missing.
                            businessCentralErrorResponse = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(message, (JsonSerializerOptions)null);
                            string errorPrefix = string.Format("An error occurred calling CreateSalesInvoiceLine. For SMS Order ID: {0} Product ID: {1}", intOrderID, intProductID);
                            string statusFormat = " Status Code: {0} Reason: {1} ";
                            HttpStatusCode statusCode = response.StatusCode;
                            failedResult = Result.Fail(new Error(errorPrefix + string.Format(statusFormat, statusCode.ToString(), response.ReasonPhrase) + string.Format("Error Code: {0} Error Message: {1}", businessCentralErrorResponse?.Error?.Code, businessCentralErrorResponse?.Error?.Message)));
                        }
                        else
                        {
                            string errorPrefix = string.Format("An error occurred calling CreateSalesInvoiceLine. For SMS Order ID: {0} Product ID: {1}", intOrderID, intProductID);
                            string statusFormat = " Status Code: {0} Reason: {1} ";
                            HttpStatusCode statusCode = response.StatusCode;
                            failedResult = Result.Fail(new Error(errorPrefix + string.Format(statusFormat, statusCode.ToString(), response.ReasonPhrase) + string.Format(" Error Message: {0}", message)));
                        }
                        result = failedResult;
                    }
                    else
                    {
                        using (Stream stream = await response.Content.ReadAsStreamAsync())
                        {
                            // A JSON null body yields Ok with a null value; the caller then throws
                            // at the LineNumber read, and its per-line catch records that.
                            ISalesInvoiceLineResponse salesInvoiceLines = await JsonSerializer.DeserializeAsync<ISalesInvoiceLineResponse>(stream, _deserializerOptions, default(CancellationToken));
                            result = Result.Ok<ISalesInvoiceLineResponse>(salesInvoiceLines);
                        }
                    }
                }
            }
            catch (AccessTokenApiException ex4)
            {
                ProjectData.SetProjectError(ex4);
                AccessTokenApiException ex = ex4;
                result = Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", ex, ex.Error, ex.InnerException));
                ProjectData.ClearProjectError();
            }
            catch (Exception ex5)
            {
                ProjectData.SetProjectError(ex5);
                Exception ex2 = ex5;
                result = Result.Fail(new ErrorWithException(string.Format("An Exception occurred calling the CreateSalesInvoiceLine endpoint. For SMS Order ID: {0} Product ID: {1}", intOrderID, intProductID), ex2, null, null));
                ProjectData.ClearProjectError();
            }
            return result;
        }
    }
}
