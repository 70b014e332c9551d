/*
 * Sends sales credit lines to Business Central and records the outcome in SQL.
 * CreateSalesCreditLines walks each credit, picks the lines that have no external line number yet,
 * maps each one to TSalesCreditLineRequest and passes it to CreateSalesCreditLine. That method
 * posts the line and turns any HTTP or exception failure into a failed Result. Each returned line
 * number is saved to its row over one shared open connection, and a credit is marked exported only
 * when all of its pending lines succeed. Errors and successes are gathered across all credits and
 * returned together, so one failure does not stop the rest.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using AutoMapper;

using Microsoft.VisualBasic.CompilerServices;
using FluentResults;

using Valtatia.BusinessCentral.Api.Services.Api;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.PcsService.Common;
using Valtatia.InterfaceConverterFactory;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// TImplementation is the concrete type that line responses are deserialized into, and
    /// TSalesCreditLineRequest is the request body that the mapper produces for each line.
    /// </summary>
    public class CreateSalesCreditLinesApi<TImplementation, TSalesCreditLineRequest>
        : ICreateSalesCreditLinesApi
        where TImplementation : class
        where TSalesCreditLineRequest : class, ISalesCreditLineRequest
    {
        private readonly IBusinessCentralApi _businessCentralApi;
        private readonly JsonSerializerOptions _deserializerOptions;
        private readonly IMapper _mapper;
        private readonly UriBuilderService _uriBuilder;
        private readonly IJsonService _jsonService;

        public CreateSalesCreditLinesApi(
            IBusinessCentralApi businessCentralApi,
            IMapper mapper,
            IUriBuilderService uriBuilder,
            IJsonService jsonService)
        {
            _businessCentralApi = businessCentralApi;
            _deserializerOptions = new JsonSerializerOptions();
            _deserializerOptions.Converters.Add(
                 new InterfaceConverterFactory<TImplementation, ISalesCreditLineResponse>()
             );
            _mapper = mapper;
            // The injected service must be a UriBuilderService, or this cast throws
            // InvalidCastException and the constructor fails.
            _uriBuilder = ((UriBuilderService)(uriBuilder));
            _jsonService = jsonService;
        }

        public async Task<Result> CreateSalesCreditLines(
            System.Collections.Generic.List<SyncSalesCreditResult> lstSalesCreditRequests,
            string strSqlConnectionString,
            SalesCreditsConfig taskData)
        {
            // An empty list returns success without opening a SQL connection.
            if (lstSalesCreditRequests.Count == 0)
            {
                return Result.Ok();
            }

            int intNumberOfLinesProcessed = 0;
            var Errors = new System.Collections.Generic.List<IError>();
            var successes = new System.Collections.Generic.List<ISuccess>();

            // One token request is built and reused for every line post, and an empty TokenUri
            // becomes a null Uri.
            var accessToken = new AccessTokenRequest
            {
                TokenRequestType = taskData.BusinessCentralAuthorisationType,
                ClientID = taskData.ClientID,
                ClientSecret = taskData.Secret,
                Scopes = new string[] { taskData.Scope },
                TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
            };

            // A single connection serves every row save below and is disposed once all credits are
            // done.
            using (SqlConnection conn = new SqlConnection(strSqlConnectionString))
            {
                await conn.OpenAsync();

                foreach (SyncSalesCreditResult syncSalesCredits in lstSalesCreditRequests)
                {
                    try
                    {
                        intNumberOfLinesProcessed = 0;

                        // Only lines with a blank ExternalLineNumber are sent, so a rerun skips
                        // lines already created. For example, with 3 lines where 1 is numbered, 2
                        // are posted.
                        var salesCreditLineResponses = ((SyncSalesCreditLinesResult[])syncSalesCredits.SalesCreditCreateRequest.SalesCreditLines.Where(x => string.IsNullOrWhiteSpace(x.SalesCreditLineRow.ExternalLineNumber)).ToArray());
                        foreach (SyncSalesCreditLinesResult syncSalesCreditLinesResult in salesCreditLineResponses)
                        {
                            try
                            {
                                //sales credit lines can be created in the normal way.

                                var mapped = _mapper.Map<TSalesCreditLineRequest>(syncSalesCreditLinesResult.SalesCreditLineCreateRequest);

                                // The credit's ExternalCreditID is passed as the document number
                                // that CreateSalesCreditLine writes onto the request.
                                var salesCreditLineResult = await CreateSalesCreditLine(
                                    syncSalesCredits.SalesCreditRow.ExternalCreditID,
                                    syncSalesCredits.SalesCreditRow.OrderID,
                                    syncSalesCreditLinesResult.SalesCreditLineRow.ProductID,
                                    mapped,
                                    accessToken,
                                    taskData);

                                // A failed line is not counted, so the credit stays unexported and
                                // its line is retried on a later run.
                                if (salesCreditLineResult.IsFailed)
                                {
                                    Errors.AddRange(salesCreditLineResult.Errors);
                                    continue;
                                }

                                syncSalesCreditLinesResult.SalesCreditLineRow.ExternalLineNumber = Conversions.ToString(salesCreditLineResult.Value.LineNumber);

                                await syncSalesCreditLinesResult.SalesCreditLineRow.SaveAsync(conn, null);

                                // Counted after the save, so a line whose save throws does not
                                // count as processed.
                                intNumberOfLinesProcessed = System.Convert.ToInt32(intNumberOfLinesProcessed + 1);

                                successes.Add(new Success($"Sales Credit Line SMS Credit ID: {syncSalesCreditLinesResult.SalesCreditLineRow.CreditID} Product ID: {syncSalesCreditLinesResult.SalesCreditLineRow.ProductID}" +
                                    $" successfully created in BC the BC identifier {salesCreditLineResult.Value.LineNumber} has been stored in the OrdersDetails table."));
                            }
                            catch (Exception excSalesOrderLineRow)
                            {
                                // The exception is placed in the Visual Basic runtime error state
                                // and cleared once it has been recorded, so the loop moves on to
                                // the next line.
                                ProjectData.SetProjectError(excSalesOrderLineRow);
                                var ex = excSalesOrderLineRow;

                                Errors.Add(new ErrorWithException($"Exception caught in CreateSalesCreditLines. While processing Sales Credit Line SMS Credit ID: {syncSalesCreditLinesResult?.SalesCreditLineRow?.CreditID} SMS Product ID: {syncSalesCreditLinesResult?.SalesCreditLineRow?.ProductID}", ex));
                                ProjectData.ClearProjectError();
                            }
                        }

                        // The count is compared with the pending lines only. If 2 of 2 pending
                        // lines succeed, the credit is marked exported even if other lines were
                        // created earlier. With no pending lines, 0 equals 0, so the credit is
                        // marked at once.
                        if(intNumberOfLinesProcessed == salesCreditLineResponses.Length)
                        {
                            syncSalesCredits.SalesCreditRow.CreditExportedBC = true;
                            // This uses local server time, not UTC.
                            syncSalesCredits.SalesCreditRow.CreditExportedBCDate = DateTime.Now;
                            await syncSalesCredits.SalesCreditRow.SaveAsync(conn, null);
                            successes.Add(new Success($"Sales Credit SMS Credit ID: {syncSalesCredits.SalesCreditRow.CreditID}" +
                                               $" successfully created in BC the BC identifier {syncSalesCredits.SalesCreditRow.ExternalCreditID} has been stored in the Order table."));
                        }

                        // Reset for the next credit. The count is also reset at the start of each
                        // credit, so an exception that skips this line does not carry it over.
                        intNumberOfLinesProcessed = 0;
                    }
                    catch (Exception exc)
                    {
                        // Catches failures outside the per-line catch, such as the line filter or
                        // the credit row save. Only the current credit is skipped.
                        ProjectData.SetProjectError(exc);
                        var ex = exc;

                        Errors.Add(new ErrorWithException($"Exception caught in CreateSalesCreditLines. While processing Sales Credit SMS Credit ID: {syncSalesCredits?.SalesCreditRow?.CreditID}" +
                            $" BC identifier: {syncSalesCredits?.SalesCreditRow?.ExternalCreditID}", ex));

                        ProjectData.ClearProjectError();
                    }
                }
            }

            // A failure still carries the successes, so the caller can see partial progress.
            return Errors.Count > 0 ?
                Result.Fail(Errors).WithSuccesses(successes) :
                Result.Ok().WithSuccesses(successes);
        }

        /// <summary>
        /// Never throws: HTTP errors and exceptions both come back as failed results. The order and
        /// product IDs are used only in error messages.
        /// </summary>
        private async Task<Result<ISalesCreditLineResponse>> CreateSalesCreditLine(
            string strSalesInvoiceNo,
            int intOrderID,
            int intProductID,
            TSalesCreditLineRequest silSalesCreditLine,
            AccessTokenRequest accessToken,
            SalesCreditsConfig taskData)
        {
            try
            {
                // This sets the document number on the mapped request object itself before it is
                // posted.
                silSalesCreditLine.DocumentNo = strSalesInvoiceNo;

                // Disposing the response releases its content stream once the result is built.
                using (HttpResponseMessage response = await _businessCentralApi.PostAsync<TSalesCreditLineRequest>(_uriBuilder.CreateSalesCreditsLinesUri(taskData), accessToken, silSalesCreditLine))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var stream = await response.Content.ReadAsStreamAsync();
                        var jsonResponse = await JsonSerializer.DeserializeAsync<ISalesCreditLineResponse>(stream, _deserializerOptions);

                        return Result.Ok(jsonResponse);
                    }

                    var json = await response.Content.ReadAsStringAsync();
                    if (_jsonService.IsValid(json))
                    {
                        var response1 = JsonSerializer.Deserialize<BusinessCentralErrorResponse>(json);
                        return Result.Fail(
                            new Error($"An error occurred calling CreateSalesCreditLine. For SMS Order ID: {intOrderID} Product ID: {intProductID}" +
                                $" Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                                $"Error Code: {response1?.Error?.Code} Error Message: {response1?.Error?.Message}"));
                    }

                    return Result.Fail(
                        new Error($"An error occurred calling CreateSalesCreditLine. For SMS Order ID: {intOrderID} Product ID: {intProductID}" +
                            $" Status Code: {response.StatusCode} Reason: {response.ReasonPhrase} " +
                            $" Error Message: {json}"));
                }
            }
            catch (AccessTokenApiException ex)
            {
                ProjectData.SetProjectError(ex);
                Result<ISalesCreditLineResponse> result = Result.Fail(new ErrorWithException($"An Exception occurred calling the CreateSalesCreditLine endpoint.", ex, ex.Error, ex.InnerException));
                ProjectData.ClearProjectError();
                return result;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Result<ISalesCreditLineResponse> result = Result.Fail(new ErrorWithException($"An Exception occurred calling the CreateSalesCreditLine endpoint. For SMS Order ID: {intOrderID} Product ID: {intProductID}", ex));
                ProjectData.ClearProjectError();
                return result;
            }
        }
    }
}
