/*
 * Posts purchase orders to a Business Central API and writes each returned order number back to
 * its SQL order row. CreatePurchaseInvoices builds one access token request and opens one SQL
 * connection, then handles each row that has no external ID. For each such row it maps the request
 * to TPurchaseOrderRequest and calls CreatePurchaseInvoice, which posts it and turns the HTTP
 * response or any exception into a Result. Success messages and caught exceptions are gathered
 * into a single combined Result.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Exceptions;
using Valtatia.BusinessCentral.Api.Exceptions.Authorisation;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Services.Api;
using FluentResults;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using Valtatia.Logging;
using System.Data.SqlClient;
using Valtatia.PcsService.Common;
using Valtatia.InterfaceConverterFactory;

#endregion

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

/// <summary>
/// TImplementation is the concrete class built when a response is read as IPurchaseOrderResponse,
/// and TPurchaseOrderRequest is the body type that rows are mapped to.
/// </summary>
public class CreatePurchaseOrdersApi<TImplementation, TPurchaseOrderRequest>
    : ICreatePurchaseOrdersApi
    where TImplementation : class
    where TPurchaseOrderRequest : class
{
    private readonly IBusinessCentralApi _businessCentralApi;
    private readonly JsonSerializerOptions _deserializerOptions;
    private readonly IMapper _mapper;
    private readonly UriBuilderService _uriBuilder;
    private readonly IJsonService _jsonService;

    public CreatePurchaseOrdersApi(IBusinessCentralApi businessCentralApi, IMapper mapper, IUriBuilderService uriBuilder, IJsonService jsonService)
    {
        _businessCentralApi = businessCentralApi;
        _deserializerOptions = new JsonSerializerOptions();
        // Without this converter, System.Text.Json cannot create the interface type read at the
        // success path of CreatePurchaseInvoice.
        _deserializerOptions.Converters.Add(new InterfaceConverterFactory<TImplementation, IPurchaseOrderResponse>());
        _mapper = mapper;
        // The cast throws InvalidCastException if the injected IUriBuilderService is not a
        // UriBuilderService.
        _uriBuilder = (UriBuilderService)uriBuilder;
        _jsonService = jsonService;
    }

    public async Task<Result> CreatePurchaseInvoices(List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequest, string strSqlConnectionString, PurchaseInvoiceConfig taskData)
    {
        var lstErrors = new List<IError>();
        var lstResult = new List<ISuccess>();

        // One token request is built per batch and reused for every row, and an empty TokenUri
        // becomes a null Uri.
        var accessToken = new AccessTokenRequest
        {
            TokenRequestType = taskData.BusinessCentralAuthorisationType,
            ClientID = taskData.ClientID,
            ClientSecret = taskData.Secret,
            Scopes = [taskData.Scope],
            TokenRequestUri = string.IsNullOrEmpty(taskData.TokenUri) ? null : new Uri(taskData.TokenUri)
        };
        // A single connection is shared by every SaveAsync call in the loop. A failure to open it
        // is not caught here, but the finally block still disposes it.
        var objSqlConn = new SqlConnection(strSqlConnectionString);
        try
        {
            await objSqlConn.OpenAsync();
        
            // Rows that already hold an ExternalOrderID are skipped, so a rerun does not post
            // orders whose number was already saved.
            foreach (var objData in lstPurchaseInvoiceRequest.Where(x => string.IsNullOrWhiteSpace(x.OrderRow.ExternalOrderID)))
            {
                try
                {
                    var objSmsOrderRequest = _mapper.Map<TPurchaseOrderRequest>(objData.PurchaseInvoiceRequest);
                    var objResult = await CreatePurchaseInvoice(objData.OrderRow.OrderID, objSmsOrderRequest, accessToken, taskData);
                    if (objResult.IsFailed)
                    {
                        // An API failure is stored on the row's LineResult, not in lstErrors, so
                        // on its own it leaves the overall result Ok.
                        objData.PurchaseInvoiceRequest.LineResult = Result.Fail(objResult.Errors);
                        continue;
                    }

                    // The ID is set before saving. If SaveAsync throws, the row keeps the ID in
                    // memory, the exception is collected below, and the loop moves on to the next
                    // row.
                    objData.OrderRow.ExternalOrderID = objResult.Value.No;
                    await objData.OrderRow.SaveAsync(objSqlConn);
                    lstResult.Add(new Success($"Purchase Invoice PCS Order ID: {objData.OrderRow.OrderID}" +
                                              $" successfully created in BC the BC identifier {objResult.Value.No} has been stored in the Orders table."));
                }
                catch (Exception objException)
                {
                    // Mapping and saving exceptions are recorded here so that one bad row does not
                    // stop the batch.
                    lstErrors.Add(new ErrorWithException($"Exception caught in CreatePurchaseInvoices. While processing Purchase Invoice PCS Order ID: {objData?.OrderRow?.OrderID}"
                                , objException));
                }
            }
        }
        finally
        {
            objSqlConn.Dispose();
        }
        // Any collected exception fails the whole result while keeping the successes. For example,
        // three rows with one save exception give Fail with one error and two successes.
        return lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstResult) : Result.Ok().WithSuccesses(lstResult);   
    }

    private async Task<Result<IPurchaseOrderResponse>> CreatePurchaseInvoice(Guid gudSmsOrderID, TPurchaseOrderRequest sirSalesInvoiceRequest, AccessTokenRequest accessToken, PurchaseInvoiceConfig taskData)
    {
        try
        {
            using HttpResponseMessage httpResponseMessage =
                await _businessCentralApi.PostAsync(_uriBuilder.PurchaseOrdersUri(taskData), accessToken, sirSalesInvoiceRequest);

            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                // On a failed status, a body that is valid JSON is parsed as a Business Central
                // error to extract its code and message, and otherwise the raw body is quoted.
                var strResult = await httpResponseMessage.Content.ReadAsStringAsync();
                
                if (_jsonService.IsValid(strResult))
                {
                    var objErrOutObject =
                        JsonSerializer.Deserialize<Valtatia.BusinessCentral.Api.Contracts.Api.Responses.BusinessCentralErrorResponse>(strResult);
                    return Result.Fail(new Error($"An error occurred calling CreatePurchaseInvoice. For PCS Order ID: {gudSmsOrderID}" +
                                                 $" Status Code: {httpResponseMessage.StatusCode.ToString()} Reason: {httpResponseMessage.ReasonPhrase} " +
                                                 $"Error Code: {objErrOutObject?.Error?.Code} Error Message: {objErrOutObject?.Error?.Message} "));
                }

                return Result.Fail(new Error($"An error occurred calling CreatePurchaseInvoice. For PCS Order ID: {gudSmsOrderID}" +
                                             $" Status Code: {httpResponseMessage.StatusCode.ToString()} Reason: {httpResponseMessage.ReasonPhrase} " +
                                             $" Error Message: {strResult} "));
            }

            return Result.Ok(await JsonSerializer.DeserializeAsync<IPurchaseOrderResponse>(await httpResponseMessage.Content.ReadAsStreamAsync(), _deserializerOptions));
        }
        catch (AccessTokenApiException objException)
        {
            // The token error and inner exception are attached to the error so that authorisation
            // failures keep their detail.
            return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint."
                , objException, objException.Error, objException.InnerException));
        }
        catch (Exception objException)
        {
            // Every other exception is turned into a failed Result, so it reaches the caller as a
            // row failure rather than a thrown exception.
            return Result.Fail(new ErrorWithException("An Exception occurred calling the CreatePurchaseInvoice endpoint.", objException));
        }
    }
}
