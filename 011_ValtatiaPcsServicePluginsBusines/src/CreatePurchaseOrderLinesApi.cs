/*
 * Sends purchase invoice lines to Business Central and records each outcome in SQL.
 * CreatePurchaseInvoiceLines opens one SqlConnection and walks each order's lines that have no
 * external line number yet. Each line is mapped to the request type, posted through
 * CreatePurchaseInvoiceLine, and on success its returned line number and export flag are saved to
 * the order detail row. When every selected line of an order succeeds, the order row is flagged as
 * exported too. Errors and successes from all orders go into one Result, so a failed line or order
 * does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using AutoMapper;
using Valtatia.BusinessCentral.Api;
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
    /// TImplementation is the concrete type that response JSON for IPurchaseOrderLineResponse is
    /// deserialized into, and TPurchaseOrderLineRequest is the type each line's create request is
    /// mapped to before posting.
    /// </summary>
    public class CreatePurchaseOrderLinesApi<TImplementation, TPurchaseOrderLineRequest> : ICreatePurchaseOrderLinesApi
            where TImplementation : class
        where TPurchaseOrderLineRequest : class, IPurchaseOrderLineRequest
    {
        private IBusinessCentralApi _businessCentralApi;
        /// <summary>
        /// These options carry the interface converter, so
        /// DeserializeAsync&lt;IPurchaseOrderLineResponse&gt; can build a TImplementation; error
        /// bodies are deserialized without them.
        /// </summary>
        private JsonSerializerOptions _deserializerOptions;
        private IMapper _mapper;
        private UriBuilderService _uriBuilder;

        public CreatePurchaseOrderLinesApi(IBusinessCentralApi businessCentralApi,
            IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            _deserializerOptions.Converters.Add(
                new InterfaceConverterFactory<TImplementation,
                    IPurchaseOrderLineResponse>());

            _mapper = mapper;
            // The interface is cast to the concrete UriBuilderService because
            // PurchaseOrdersLinesUri is called on it; an IUriBuilderService of any other type
            // makes the constructor throw InvalidCastException.
            _uriBuilder = (UriBuilderService)uriBuilder;
            _jsonService = jsonService;
        }

        private readonly IJsonService _jsonService;

        public async Task<Result> CreatePurchaseInvoiceLines(List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequests, string strSqlConnectionString, PurchaseInvoiceConfig taskData)
        {
            // An empty list returns success with no messages and never opens a database
            // connection.
            if(lstPurchaseInvoiceRequests.Count == 0)
                return Result.Ok();

            int iPILineCount = 0;
            List<IError> lstErrors = new List<IError>();
            List<ISuccess> lstSuccesses = new List<ISuccess>();
            // One token request is built from the config and reused for every post. An empty
            // TokenUri gives a null TokenRequestUri, while a malformed one throws here, outside
            // any try, so the exception reaches the caller.
            AccessTokenRequest accessToken = new AccessTokenRequest()
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = new string[] { taskData.Scope },
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            // A single connection serves every row save in the run, and each SaveAsync call is
            // passed an explicit null transaction.
            using (SqlConnection sqlConnection=new SqlConnection(strSqlConnectionString))
            {
                await sqlConnection.OpenAsync();

                foreach (SyncPurchaseInvoiceResult syncPurchaseInvoiceResult in lstPurchaseInvoiceRequests)
                {
                    try
                    {
                        // The line count starts at zero for each order because it is compared with
                        // that order's selected lines after the inner loop.
                        iPILineCount = 0;

                        //Do not process PI Lines with an external line number already
                        SyncPurchaseInvoiceLineResult[] arrLines = syncPurchaseInvoiceResult.PurchaseInvoiceRequest.PurchaseInvoiceLines.ToArray().Where(x => String.IsNullOrWhiteSpace(x.OrderDetailsRow.ExternalLineNumber)).ToArray();
                        // arrLines is fixed before posting, so its length is the target the
                        // success count must reach for the order to be marked exported.
                        foreach (SyncPurchaseInvoiceLineResult syncPurchaseInvoiceLineResult in arrLines)
                        {
                            try
                            {
                                TPurchaseOrderLineRequest sipl = _mapper.Map<TPurchaseOrderLineRequest>(syncPurchaseInvoiceLineResult.PurchaseInvoiceLineCreateRequest);

                                // The order's ExternalOrderID becomes the document number on the
                                // request. If OrderID is null, .Value throws, and the inner catch
                                // records that as a line error.
                                Result<IPurchaseOrderLineResponse> result = await CreatePurchaseInvoiceLine(syncPurchaseInvoiceResult.OrderRow.ExternalOrderID, syncPurchaseInvoiceLineResult.OrderDetailsRow.OrderID.Value,
                                    syncPurchaseInvoiceLineResult.OrderDetailsRow.ProductCode, sipl, accessToken, taskData);

                                // A failed line is skipped without changing its row, so its
                                // ExternalLineNumber stays empty and the filter above selects it
                                // again on a later run.
                                if (result.IsFailed)
                                {
                                    lstErrors.AddRange(result.Errors);
                                    continue;
                                }

                                // Storing the Business Central line number is what excludes this
                                // line from later runs.
                                syncPurchaseInvoiceLineResult.OrderDetailsRow.ExternalLineNumber = result.Value.LineNumber.ToString();
                                syncPurchaseInvoiceLineResult.OrderDetailsRow.ExportedToBC = true;
                                syncPurchaseInvoiceLineResult.OrderDetailsRow.ExportedToBCDate = DateTime.Now;
                                await syncPurchaseInvoiceLineResult.OrderDetailsRow.SaveAsync(sqlConnection, (SqlTransaction)null);
                                // The line counts toward the order only after its row save has
                                // finished without throwing.
                                iPILineCount += 1;
                                lstSuccesses.Add(new Success($"Purchase Invoice Line PCS Order ID: {syncPurchaseInvoiceLineResult.OrderDetailsRow.OrderID} Product ID: {syncPurchaseInvoiceLineResult.OrderDetailsRow.ProductCode}" +
                                                                      $" successfully created in BC the BC identifier {result.Value.LineNumber} has been stored in the OrderDetails table."));
                            }
                            catch (Exception ex)
                            {
                                // The exception is attached to the error, and the null-conditional
                                // lookups keep building the message from raising a second
                                // exception.
                                lstErrors.Add(new ErrorWithException($"Exception caught in CreatePurchaseInvoiceLines. While processing Purchase Invoice Line PCS Order ID: {syncPurchaseInvoiceLineResult?.OrderDetailsRow?.OrderID}" +
                                                                     $" PCS Product ID: {syncPurchaseInvoiceLineResult?.OrderDetailsRow?.ProductCode}", ex));
                                continue;
                            }
                        }

                        // With 3 selected lines of which 2 succeed, 2 != 3 and the order is left
                        // unflagged. If every line already had an external number, arrLines is
                        // empty, 0 == 0, and the order is flagged exported without any post.
                        if (iPILineCount == arrLines.Length)
                        {
                            syncPurchaseInvoiceResult.OrderRow.OrderExportedBC = true;
                            syncPurchaseInvoiceResult.OrderRow.OrderExportedBCDate = DateTime.Now;
                            await syncPurchaseInvoiceResult.OrderRow.SaveAsync(sqlConnection, (SqlTransaction)null);
                            lstSuccesses.Add(new Success($"Purchase Invoice Line PCS Order ID: {syncPurchaseInvoiceResult.OrderRow.OrderID}" +
                                                                  $" successfully created in BC the BC identifier {syncPurchaseInvoiceResult.OrderRow.ExternalOrderID} has been stored in the Order table."));
                        }

                        // The counter is shared across orders and must be reset here, or successes
                        // from one order would be added to the next order's total. It is also reset
                        // at the start of each order, so an order that throws does not carry it over.
                        iPILineCount = 0;
                    }
                    catch (Exception)
                    {
                        // The exception is not attached here, only the order identifiers. This
                        // catch covers failures outside the per-line catch, such as reading the
                        // order's lines or saving the order row.
                        lstErrors.Add(new Error($"Exception caught in CreatePurchaseInvoiceLines. While processing Purchase Invoice PCS Order ID: {syncPurchaseInvoiceResult?.OrderRow?.OrderID}" +
                                                 $" BC identifier: {syncPurchaseInvoiceResult?.OrderRow?.ExternalOrderID}"));
                        continue;
                    }
                }
            }

            // A failed Result still carries the successes, so the caller can see which lines and
            // orders went through.
            return lstErrors.Count > 0
                ? Result.Fail(lstErrors).WithSuccesses(lstSuccesses)
                : Result.Ok().WithSuccesses(lstSuccesses);
        }

        private async Task<Result<IPurchaseOrderLineResponse>> CreatePurchaseInvoiceLine(string strPurchaseInvoiceNo, Guid gudOrderID, string strPlu, TPurchaseOrderLineRequest PurchaseOrderLineRequest,
                                                                                AccessTokenRequest accessToken, PurchaseInvoiceConfig taskData)
        {
            try
            {
                // The mapped request object is changed in place to carry the document number
                // before it is posted.
                PurchaseOrderLineRequest.DocumentNo = strPurchaseInvoiceNo;

                using HttpResponseMessage response = await _businessCentralApi
                    .PostAsync(_uriBuilder.PurchaseOrdersLinesUri(taskData), accessToken,
                        PurchaseOrderLineRequest);
                // For a non-success status the body is read as text. Valid JSON is parsed as a
                // Business Central error to pull out its code and message, and any other body is
                // included raw.
                if (!response.IsSuccessStatusCode)
                {
                    string strResponseContent = await response.Content.ReadAsStringAsync();
                    if (_jsonService.IsValid(strResponseContent))
                    {
                        BusinessCentralErrorResponse fnoFNObjectResponse =
                            JsonSerializer.Deserialize<BusinessCentralErrorResponse>(strResponseContent);

                        return Result.Fail(new Error(
                            $"An error occurred calling CreatePurchaseInvoiceLine. For PCS Order ID: {gudOrderID} Product ID: {strPlu}" +
                            $" Status Code: {response.StatusCode.ToString()} Reason: {response.ReasonPhrase} " +
                            $"Error Code: {fnoFNObjectResponse?.Error?.Code} " +
                            $"Error Message: {fnoFNObjectResponse?.Error?.Message}"));

                    }

                    return Result.Fail(new Error($"An error occurred calling CreatePurchaseInvoiceLine. For PCS Order ID: {gudOrderID} Product ID: {strPlu}" +
                                                 $" Status Code: {response.StatusCode.ToString()} Reason: {response.ReasonPhrase} " +
                                                 $" Error Message: {strResponseContent}"));
                }

                // A success body is deserialized through the interface converter, so the response
                // is built as a TImplementation.
                Stream responseStream = await response.Content.ReadAsStreamAsync();
                IPurchaseOrderLineResponse pilResponse =
                    await JsonSerializer.DeserializeAsync<IPurchaseOrderLineResponse>(responseStream,
                        _deserializerOptions);
                return Result.Ok(pilResponse);
            }
            catch (AccessTokenApiException ex)
            {
                // This catch comes before the general one because AccessTokenApiException is more
                // specific. It attaches the API error and the inner exception but does not name
                // the order or product.
                return Result.Fail(new ErrorWithException($"An Exception occurred calling the CreatePurchaseInvoice endpoint.",
                    ex, ex.Error, ex.InnerException));

            }
            catch (Exception ex)
            {
                // Any other exception, such as a network or deserialization failure, becomes a
                // failed Result instead of propagating, so the caller records it like an HTTP
                // error.
                return Result.Fail(new ErrorWithException($"An Exception occurred calling the CreatePurchaseInvoiceLine endpoint. For PCS Order ID: {gudOrderID} Product ID: {strPlu}", ex));
            }
        }
    }
}
