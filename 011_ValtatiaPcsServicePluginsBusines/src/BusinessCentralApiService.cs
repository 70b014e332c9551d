/*
 * Calls a Business Central web API through an injected client to read suppliers, customers and
 * items, to create and patch items, and to create sales and purchase invoices with their lines,
 * wrapping each API outcome in a FluentResults result. Every call builds its URI from the task's
 * base URI and sends the one access-token request built in the constructor. On a non-success
 * status, the call reads the body as a Business Central error to build the failure message. The
 * batch methods loop over sync rows and call a private single-item method per row. They write the
 * returned Business Central number back onto the local order or order-detail row over one shared
 * open SQL connection, then gather errors and success messages into one result. Invoice headers
 * have to be created before their lines, because the line methods post each line under the order's
 * stored ExternalOrderID.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Services.Api;
using FluentResults;
using Valtatia.BusinessCentral;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

/// <summary>
/// Apart from the three fields set in the constructor, the service keeps no state of its own. The
/// batch methods do change the rows and request objects passed in to them: they set external
/// numbers, export flags, LineResult and DocumentNo.
/// </summary>
public class BusinessCentralApiService : IBusinessCentralApiService
{
    /// <summary>
    /// Built once per instance and sent with every request. Its property values are copied from
    /// TaskConfig at construction, so later changes to those config properties are not seen by this
    /// token request. BaseUri, by contrast, is read from _taskData on each call.
    /// </summary>
    private readonly AccessTokenRequest _accessToken;
    private readonly IBusinessCentralApi _businessCentralApi;
    private readonly TaskConfig _taskData;

    public BusinessCentralApiService(IBusinessCentralApi businessCentralApi, TaskConfig taskData)
    {
        _businessCentralApi = businessCentralApi;
        _taskData = taskData;
        // An empty or null TokenUri leaves TokenRequestUri null instead of passing an empty string
        // to new Uri. A non-empty value that is not an absolute URI makes new Uri throw, so
        // construction fails. Scopes always holds exactly the one configured scope.
        _accessToken = new AccessTokenRequest
        {
            TokenRequestType = _taskData.BusinessCentralAuthorisationType,
            ClientID = _taskData.ClientID,
            ClientSecret = _taskData.Secret,
            Scopes = [_taskData.Scope],
            TokenRequestUri = string.IsNullOrEmpty(_taskData.TokenUri) ? null : new Uri(_taskData.TokenUri),
        };
    }

    /// <summary>
    /// Reads the whole FP_Vendor set with no filter. A non-success status becomes a failed result
    /// carrying status, reason, and the Business Central error code and message. Any exception,
    /// including an error body that is not valid JSON, becomes a failed result with the exception
    /// attached.
    /// </summary>
    public async Task<Result<SuppliersResponse>> GetSuppliers()
    {
        try
        {
            using var response =
                await _businessCentralApi.GetAsync(new Uri($"{_taskData.BaseUri}/FP_Vendor"), _accessToken);

            // The body is read as an error only on this path. The null-conditional access leaves
            // code and message blank when the body parses but holds no error object. An empty or
            // non-JSON body makes DeserializeAsync throw, so the catch below handles it instead.
            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail<SuppliersResponse>(
                    new Error(
                            $"An error occurred calling GetSuppliers. Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message}"));
            }

            // A body of JSON null deserializes to null and is still returned as Ok, so a caller
            // reading the value has to allow for null.
            var suppliersResponse =
                await JsonSerializer.DeserializeAsync<SuppliersResponse>(await response.Content.ReadAsStreamAsync());

            return Result.Ok(suppliersResponse);
        }
        catch (Exception ex)
        {
            // The exception is kept inside ErrorWithException, so its details travel with the
            // failed result rather than being lost to the message text.
            return Result.Fail(new ErrorWithException("An Exception occurred calling the GetSuppliers endpoint.", ex));
        }
    }

    /// <summary>
    /// Requests only customers whose ADFP_Status is not 'Inactive', filtered on the server by the
    /// OData query. The $ in $filter is literal text, because only braces interpolate in the
    /// string.
    /// </summary>
    public async Task<Result<CustomersResponse>> GetCustomersList()
    {
        try
        {
            using var response =
                await _businessCentralApi.GetAsync(
                    new Uri($"{_taskData.BaseUri}/FP_Customer" +
                            $"?$filter=ADFP_Status ne 'Inactive'"), _accessToken);

            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail<CustomersResponse>(
                    new Error(
                            $"An error occurred calling GetCustomersList. Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message}"));
            }

            var customersResponse =
                await JsonSerializer.DeserializeAsync<CustomersResponse>(await response.Content.ReadAsStreamAsync());

            return Result.Ok(customersResponse);
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException("An Exception occurred calling the GetCustomersList endpoint.",
                ex));
        }
    }

    /// <summary>
    /// Requests only items whose Type equals 'Non-Inventory'. Errors and exceptions are handled the
    /// same way as in the other read calls.
    /// </summary>
    public async Task<Result<ProductsResponse>> GetProducts()
    {
        try
        {
            using var response =
                await _businessCentralApi.GetAsync(
                    new Uri($"{_taskData.BaseUri}/FP_Item?$filter=Type eq 'Non-Inventory'"), _accessToken);

            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail<ProductsResponse>(
                    new Error(
                            $"An error occurred calling GetCustomers. Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message}"));
            }

            var productsResponse =
                await JsonSerializer.DeserializeAsync<ProductsResponse>(await response.Content.ReadAsStreamAsync());

            return Result.Ok(productsResponse);
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException("An Exception occurred calling the GetCustomers endpoint.", ex));
        }
    }
    
    /// <summary>
    /// Creates one invoice header per row that has no ExternalOrderID yet, then stores the returned
    /// number on the order. Once that number is saved, a rerun skips the order and
    /// CreateSalesInvoiceLines has a document number to post lines under.
    /// </summary>
    public async Task<Result> CreateSalesInvoices(
        List<SyncSalesInvoiceResult> lstPurchaseInvoiceRequest,
        string strSqlConnectionString)
    {
        // The connection is opened before the loop, even when no row qualifies, and every
        // SaveAsync below uses it. It sits outside any try, so a failed open throws out of this
        // method rather than returning a failed result.
        using var sqlConnection = new SqlConnection(strSqlConnectionString);
        await sqlConnection.OpenAsync();

        var lstErrors = new List<IError>();
        var lstSuccess = new List<ISuccess>();

        // Rows with a non-blank ExternalOrderID already have a Business Central invoice. Filtering
        // them out keeps the batch from creating a second header for the same order.
        foreach (var row in lstPurchaseInvoiceRequest
                     .Where(x => string.IsNullOrWhiteSpace(x.OrderRow.ExternalOrderID)))
        {
            try
            {
                var result = await CreateSalesInvoice(row.OrderRow.OrderID, row.SalesInvoiceCreateRequest);

                if (result.IsFailed)
                {
                    // An API failure is stored on the row's request LineResult and is not added to
                    // lstErrors. The returned result therefore only fails for exceptions caught
                    // below, and the row keeps its blank ExternalOrderID.
                    row.SalesInvoiceCreateRequest.LineResult = Result.Fail(result.Errors);
                    continue;
                }

                // Setting and saving ExternalOrderID here is what marks the header as created for
                // later runs and for the line step.
                row.OrderRow.ExternalOrderID = result.Value.No;
                await row.OrderRow.SaveAsync(sqlConnection);

                lstSuccess.Add(new Success(
                    $"Sales Invoice SMS Order ID: {row.OrderRow.OrderID}"
                    + $" successfully created in BC the BC identifier {result.Value.No} "
                    + $"has been stored in the Orders table."));
            }
            catch (Exception ex)
            {
                // The message carries the order ID. The null-conditional access lets it still be
                // built when the row or its OrderRow is null.
                lstErrors.Add(
                    new Error(
                        $"Exception caught in CreateSalesInvoices. While processing Sales Invoice SMS Order ID:" +
                        $" {row?.OrderRow?.OrderID}"));
            }
        }
        // Successes are attached in both branches, so a batch with some failures still reports
        // which orders were created.
        return lstErrors.Count > 0
            ? Result.Fail(lstErrors).WithSuccesses(lstSuccess)
            : Result.Ok().WithSuccesses(lstSuccess);
    }

    /// <summary>
    /// Posts one sales invoice header as given. The order ID is used only inside error messages,
    /// and the deserialized response supplies the number the caller stores.
    /// </summary>
    private async Task<Result<SalesInvoiceResponse>> CreateSalesInvoice(
        int intSmsOrderID,
        CreateSalesInvoiceRequest sirSalesInvoiceRequest)
    {
        try
        {
            using var response =
                await _businessCentralApi.PostAsync(
                    new Uri($"{_taskData.BaseUri}/FP_SalesInvoice"),
                    _accessToken,
                    sirSalesInvoiceRequest);

            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail<SalesInvoiceResponse>(
                    new Error(
                            $"An error occurred calling CreateSalesInvoice. " +
                            $"For SMS Order ID: {intSmsOrderID}" +
                            $" Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message} "));
            }

            var salesInvoiceResponse =
                await JsonSerializer.DeserializeAsync<SalesInvoiceResponse>(await response.Content.ReadAsStreamAsync());

            return Result.Ok(salesInvoiceResponse);
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException("An Exception occurred calling the CreateSalesInvoice endpoint.",
                ex));
        }
    }

    /// <summary>
    /// For each row, posts every line that has no ExternalLineNumber under that row's
    /// ExternalOrderID. The order is marked exported only when every line that was pending for it
    /// at the start of this pass succeeds.
    /// </summary>
    public async Task<Result> CreateSalesInvoiceLines(
        List<SyncSalesInvoiceResult> lstSalesInvoiceRequests,
        string strSqlConnectionString)
    {
        // An empty list returns Ok at once, before any SQL connection is created or opened.
        if (lstSalesInvoiceRequests.Count == 0)
            return Result.Ok();

        // Counts successful lines for the current row only. It is compared with the pending count
        // and reset at the end of each row.
        var totalCreated = 0;
        var lstErrors = new List<IError>();
        var lstSuccess = new List<ISuccess>();
        using var sqlConnection = new SqlConnection(strSqlConnectionString);
        await sqlConnection.OpenAsync();

        foreach (var row in lstSalesInvoiceRequests)
        {
            try
            {
                // ToArray fixes the pending set before any line gets a number. Without it, the
                // lazy Where would be re-evaluated after numbers are set, and Length would no
                // longer match the lines tried in this pass.
                var linesToCreate =
                    row.SalesInvoiceCreateRequest.SalesInvoiceLines.Where(s =>
                        string.IsNullOrWhiteSpace(s.OrderDetailsRow.ExternalLineNumber)).ToArray();

                // Each line has its own try, so one failed or throwing line is recorded and the
                // remaining lines of the same order are still sent.
                foreach (var line in linesToCreate)
                {
                    try
                    {
                        var result = await CreateSalesInvoiceLine(
                            row.OrderRow.ExternalOrderID,
                            line.OrderDetailsRow.OrderID,
                            line.OrderDetailsRow.ProductID,
                            line.SalesInvoiceCreateRequest);

                        if (result.IsFailed)
                        {
                            lstErrors.AddRange(result.Errors);
                            continue;
                        }

                        totalCreated++;
                        // The line number is stored as its string form. A non-blank value here
                        // excludes this line from the pending set on the next run.
                        line.OrderDetailsRow.ExternalLineNumber = result.Value.LineNumber.ToString();
                        await line.OrderDetailsRow.SaveAsync(sqlConnection);

                        lstSuccess.Add(new Success(
                            $"Sales Invoice Line SMS Order ID: {line.OrderDetailsRow.OrderID}" +
                            $" Product ID: {line.OrderDetailsRow.ProductID}"
                            + $" successfully created in BC the BC identifier {result.Value.LineNumber} "
                            + $"has been stored in the Product table."));
                    }
                    catch (Exception ex)
                    {
                        lstErrors.Add(
                            new Error(
                                $"Exception caught in CreateSalesInvoiceLines. While processing Sales Invoice" +
                                $" Line SMS Order ID: {line?.OrderDetailsRow?.OrderID}" +
                                $" SMS Product ID: {line?.OrderDetailsRow?.ProductID}"));
                    }
                }

                // Example: 3 lines pending and 2 succeed, so 2 ≠ 3 and the order stays unexported.
                // On the next run only the failed line is pending, and if it succeeds, 1 = 1 marks
                // the order. When no line is pending, 0 = 0 marks the order exported straight
                // away.
                if (totalCreated == linesToCreate.Length)
                {
                    row.OrderRow.OrderExportedBC = true;
                    // DateTime.Now records local server time, not UTC.
                    row.OrderRow.OrderExportedBCDate = DateTime.Now;
                    await row.OrderRow.SaveAsync(sqlConnection);
                    lstSuccess.Add(new Success(
                        $"Sales Invoice SMS Order ID: {row.OrderRow.OrderID}"
                        + $" successfully created in BC the BC identifier {row.OrderRow.ExternalOrderID} "
                        + $"has been stored in the Order table."));
                }

                // Without this reset, successes from one row would count toward the next row's
                // comparison.
                totalCreated = 0;
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-line try, such as reading the line collection
                // or saving the order's export flag. The row is recorded as an error and the loop
                // moves on.
                lstErrors.Add(
                    new Error(
                        $"Exception caught in CreateSalesInvoiceLines. While processing Sales Invoice" +
                        $" SMS Order ID: {row?.OrderRow?.OrderID}" +
                        $" BC identifier: {row?.OrderRow?.ExternalOrderID}"));
            }
        }

        return lstErrors.Count > 0
            ? Result.Fail(lstErrors).WithSuccesses(lstSuccess)
            : Result.Ok().WithSuccesses(lstSuccess);
    }

    /// <summary>
    /// Sets DocumentNo on the caller's line request before posting, so the request object carries
    /// the invoice number afterwards. The order and product IDs are used only in messages.
    /// </summary>
    private async Task<Result<SalesInvoiceLineResponse>> CreateSalesInvoiceLine(
        string strSalesInvoiceNo,
        int intOrderID,
        int intProductID,
        CreateSalesInvoiceLineRequest silSalesInvoiceLine)
    {
        try
        {
            silSalesInvoiceLine.DocumentNo = strSalesInvoiceNo;
            using var response =
                await _businessCentralApi.PostAsync(new Uri($"{_taskData.BaseUri}/FP_SalesInvoiceLines"),
                    _accessToken, silSalesInvoiceLine);

            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail<SalesInvoiceLineResponse>(
                    new Error(
                            $"An error occurred calling CreateSalesInvoiceLine. " +
                            $"For SMS Order ID: {intOrderID} Product ID: {intProductID}" +
                            $" Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message}"));
            }

            var salesInvoiceLineResponse =
                await JsonSerializer.DeserializeAsync<SalesInvoiceLineResponse>(
                    await response.Content.ReadAsStreamAsync());

            return Result.Ok(salesInvoiceLineResponse);
        }
        catch (Exception ex)
        {
            return Result.Fail(
                new ErrorWithException($"An Exception occurred calling the CreateSalesInvoiceLine endpoint." +
                                       $" For SMS Order ID: {intOrderID} Product ID: {intProductID}", ex));
        }
    }
    
     /// <summary>
     /// Patches each item in turn, awaiting one before the next. There is no try here, because
     /// PatchProduct turns its own exceptions into failed results. Merge combines all of the
     /// per-item results into one, which fails if any of them failed.
     /// </summary>
     public async Task<Result> PatchRemoteProducts(
        SyncProductResult sprSyncProductResult)
    {
        List<FluentResults.Result> lstResults = [];
        
        foreach (var remoteProducts in sprSyncProductResult.RemoteProductsToUpdate)
        {
            var result = await PatchProduct(remoteProducts);
            lstResults.Add(result);
        }
         
        return lstResults.Merge();
    }
    
    /// <summary>
    /// Unlike the invoice batches, creating an item writes nothing back locally. The paired
    /// DbSmsProduct is used only to name the PLU in an exception message.
    /// </summary>
    public async Task<Result> CreateRemoteProducts(
        SyncProductResult sprSyncProductResult)
    {
        List<IError> lstErrors = [];
        List<ISuccess> lstSuccess = [];
        
        // Each entry pairs the request to send with the local product it came from. Both are
        // declared nullable, so the catch below reads the product through null-conditional access.
        foreach ((CreateProductRequest? crpProductRequest, DbSmsProduct? dspDbSmsProduct) in sprSyncProductResult.RemoteProductsToCreate)
        {
            try
            {
                // A failed API call adds its errors and skips the success message. The success
                // message is built here because CreateProduct returns no value.
                var result = await CreateProduct(crpProductRequest);
                if (result.IsFailed)
                {
                    lstErrors.AddRange(result.Errors);
                    continue;
                }
                lstSuccess.Add(new Success($"Product PLU: {crpProductRequest.No} successfully created in BC."));
            }
            catch (Exception ex)
            {
                lstErrors.Add(new Error(
                    $"Exception caught in CreateRemoteProducts. " +
                    $"While processing PLU: {dspDbSmsProduct?.ProductPLUCode}"));
            }
        }
       
        return lstErrors.Count > 0
            ? Result.Fail(lstErrors).WithSuccesses(lstSuccess)
            : Result.Ok().WithSuccesses(lstSuccess);
    }
    
    /// <summary>
    /// Posts a new item to FP_Item and ignores the response body on success. Only the status code
    /// decides the outcome.
    /// </summary>
    private async Task<Result> CreateProduct(
        CreateProductRequest prProductRequest)
    {
        try
        {
            using var response =
                await _businessCentralApi.PostAsync(new Uri($"{_taskData.BaseUri}/FP_Item"), _accessToken,
                    prProductRequest);

            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail(
                    new Error(
                            $"An error occurred calling CreateProduct. " +
                            $"For SMS PLU: {prProductRequest.No} Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message}"));
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException(
                $"An Exception occurred calling the CreateProduct endpoint. For SMS PLU: {prProductRequest.No}", ex));
        }
    }

     /// <summary>
     /// Sends a PATCH to the item keyed by its number in quotes. For example, No "1001" gives
     /// {BaseUri}/FP_Item('1001'). On success the result carries its own success message, which
     /// Merge later gathers.
     /// </summary>
     private async Task<Result> PatchProduct(
        PatchProductRequest pprProductRequest)
    {
        try
        {
            using var response =
                await _businessCentralApi.PatchAsync(
                    new Uri($"{_taskData.BaseUri}/FP_Item('{pprProductRequest.No}')"),
                    _accessToken, pprProductRequest);

            if (!response.IsSuccessStatusCode)
            {
                var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                    await response.Content.ReadAsStreamAsync());

                return Result.Fail(
                    new Error(
                            $"An error occurred calling PatchProduct. " +
                            $"For SMS PLU: {pprProductRequest.No} Status Code: {response.StatusCode}" +
                            $" Reason: {response.ReasonPhrase} " +
                            $"Error Code: {errorResponse?.Error?.Code}" +
                            $" Error Message: {errorResponse?.Error?.Message}"));
            }

            return Result
                .Ok()
                .WithSuccess(new Success($"Product PLU: {pprProductRequest.No} successfully updated in BC."));
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException(
                $"An Exception occurred calling the PatchProduct endpoint. For SMS PLU: {pprProductRequest.No}", ex));
        }
    }

     /// <summary>
     /// Follows the same flow as CreateSalesInvoices for purchase invoices. Only rows without an
     /// ExternalOrderID are posted, the returned number is saved on the order, and API failures go
     /// to the request's LineResult rather than to lstErrors.
     /// </summary>
     public async Task<Result> CreatePurchaseInvoices(
       List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequest,
       string strSqlConnectionString)
   {
       // A single connection is opened before the loop and shared by every order save. A failed
       // open throws out of the method.
       using var sqlConnection = new SqlConnection(strSqlConnectionString);
       await sqlConnection.OpenAsync();

       var lstErrors = new List<IError>();
       var lstSuccess = new List<ISuccess>();

       foreach (var row in lstPurchaseInvoiceRequest
                    .Where(x => string.IsNullOrWhiteSpace(x.OrderRow.ExternalOrderID)))
       {
           try
           {
               // Here the order ID is a Guid and is passed only for the error text of the
               // single-invoice call.
               var result = await CreatePurchaseInvoice(row.OrderRow.OrderID, row.PurchaseInvoiceRequest);

               if (result.IsFailed)
               {
                   row.PurchaseInvoiceRequest.LineResult = Result.Fail(result.Errors);
                   continue;
               }

               row.OrderRow.ExternalOrderID = result.Value.No;
               await row.OrderRow.SaveAsync(sqlConnection);

               lstSuccess.Add(new Success(
                   $"Purchase Invoice PCS Order ID: {row.OrderRow.OrderID}"
                   + $" successfully created in BC the BC identifier {result.Value.No} "
                   + $"has been stored in the Orders table."));
           }
           catch (Exception ex)
           {
               lstErrors.Add(
                   new Error(
                       $"Exception caught in CreatePurchaseInvoices. While processing Purchase Invoice PCS Order ID:" +
                       $" {row?.OrderRow?.OrderID}"));
           }
       }
       
       return lstErrors.Count > 0
           ? Result.Fail(lstErrors).WithSuccesses(lstSuccess)
           : Result.Ok().WithSuccesses(lstSuccess);
   }

   /// <summary>
   /// Posts one purchase invoice header as given. The order ID appears only in error messages, and
   /// the deserialized response provides the number the caller saves.
   /// </summary>
   private async Task<Result<PurchaseInvoiceResponse>> CreatePurchaseInvoice(
       Guid gudSmsOrderID,
       CreatePurchaseInvoiceRequest sirSalesInvoiceRequest)
   {
       try
       {
           using var response =
               await _businessCentralApi.PostAsync(
                   new Uri($"{_taskData.BaseUri}/FP_PurchaseInvoice"),
                   _accessToken,
                   sirSalesInvoiceRequest);

           if (!response.IsSuccessStatusCode)
           {
               var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                   await response.Content.ReadAsStreamAsync());

               return Result.Fail<PurchaseInvoiceResponse>(
                   new Error(
                           $"An error occurred calling CreatePurchaseInvoice. " +
                           $"For PCS Order ID: {gudSmsOrderID}" +
                           $" Status Code: {response.StatusCode}" +
                           $" Reason: {response.ReasonPhrase} " +
                           $"Error Code: {errorResponse?.Error?.Code}" +
                           $" Error Message: {errorResponse?.Error?.Message} "));
           }

           var salesInvoiceResponse =
               await JsonSerializer.DeserializeAsync<PurchaseInvoiceResponse>(
                   await response.Content.ReadAsStreamAsync());

           return Result.Ok(salesInvoiceResponse);
       }
       catch (Exception ex)
       {
           return Result.Fail(new ErrorWithException(
               "An Exception occurred calling the CreatePurchaseInvoice endpoint.",
               ex));
       }
   }

   /// <summary>
   /// Follows the same flow as CreateSalesInvoiceLines for purchase lines. Pending lines are those
   /// without an ExternalLineNumber, each posts under the row's ExternalOrderID, and the order is
   /// marked exported only when all lines pending this pass succeed.
   /// </summary>
   public async Task<Result> CreatePurchaseInvoiceLines(
       List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequests,
       string strSqlConnectionString)
   {
       // An empty list returns Ok before any connection is opened.
       if (lstPurchaseInvoiceRequests.Count == 0)
           return Result.Ok();

       var totalCreated = 0;
       var lstErrors = new List<IError>();
       var lstSuccess = new List<ISuccess>();
       using var sqlConnection = new SqlConnection(strSqlConnectionString);
       await sqlConnection.OpenAsync();

       foreach (var row in lstPurchaseInvoiceRequests)
       {
           try
           {
               // ToArray freezes the pending lines so that Length matches the number tried, even
               // though ExternalLineNumber is set during the loop.
               var linesToCreate =
                   row.PurchaseInvoiceRequest.PurchaseInvoiceLines.Where(s =>
                       string.IsNullOrWhiteSpace(s.OrderDetailsRow.ExternalLineNumber)).ToArray();

               foreach (var line in linesToCreate)
               {
                   try
                   {
                       // OrderID is nullable, and .Value throws InvalidOperationException when it
                       // has no value. The inner catch then records that line as an error, it is
                       // not counted, and the order stays unexported.
                       var result = await CreatePurchaseInvoiceLine(
                           row.OrderRow.ExternalOrderID,
                           line.OrderDetailsRow.OrderID.Value,
                           line.OrderDetailsRow.ProductCode,
                           line.PurchaseInvoiceLineCreateRequest);

                       if (result.IsFailed)
                       {
                           lstErrors.AddRange(result.Errors);
                           continue;
                       }

                       totalCreated++;
                       // Saving the returned line number drops this line from the pending set on
                       // later runs.
                       line.OrderDetailsRow.ExternalLineNumber = result.Value.LineNumber.ToString();
                       await line.OrderDetailsRow.SaveAsync(sqlConnection);

                       lstSuccess.Add(new Success(
                           $"Purchase Invoice Line PCS Order ID: {line.OrderDetailsRow.OrderID} Product ID: {line.OrderDetailsRow.ProductCode}"
                           + $" successfully created in BC the BC identifier {result.Value.LineNumber} "
                           + $"has been stored in the Product table."));
                   }
                   catch (Exception ex)
                   {
                       lstErrors.Add(
                           new Error(
                               $"Exception caught in CreatePurchaseInvoiceLines. While processing Purchase Invoice" +
                               $" Line PCS Order ID: {line?.OrderDetailsRow?.OrderID} PCS Product ID: {line?.OrderDetailsRow?.ProductCode}"));
                   }
               }

               // The export flag is set only when every pending line of this row succeeded. With
               // no pending lines, 0 equals 0 and the order is marked at once.
               if (totalCreated == linesToCreate.Length)
               {
                   row.OrderRow.OrderExportedBC = true;
                   row.OrderRow.OrderExportedBCDate = DateTime.Now;
                   await row.OrderRow.SaveAsync(sqlConnection);
                   lstSuccess.Add(new Success(
                       $"Purchase Invoice PCS Order ID: {row.OrderRow.OrderID}"
                       + $" successfully created in BC the BC identifier {row.OrderRow.ExternalOrderID} "
                       + $"has been stored in the Order table."));
               }

               // Resets the per-row success count so the next row's comparison starts from zero.
               totalCreated = 0;
           }
           catch (Exception ex)
           {
               // Reached for failures outside the per-line try, such as the order save. The
               // message names the order and its Business Central number.
               lstErrors.Add(
                   new Error(
                       $"Exception caught in CreatePurchaseInvoiceLines. While processing Purchase Invoice" +
                       $" PCS Order ID: {row?.OrderRow?.OrderID}" +
                       $" BC identifier: {row?.OrderRow?.ExternalOrderID}"));
           }
       }

       return lstErrors.Count > 0
           ? Result.Fail(lstErrors).WithSuccesses(lstSuccess)
           : Result.Ok().WithSuccesses(lstSuccess);
   }

   /// <summary>
   /// Writes the invoice number into the caller's line request as DocumentNo, then posts it to
   /// FP_PurchaseInvoiceLines. The order ID and PLU appear only in messages.
   /// </summary>
   private async Task<Result<PurchaseInvoiceLineResponse>> CreatePurchaseInvoiceLine(
       string strPurchaseInvoiceNo,
       Guid gudOrderID,
       string strPlu,
       CreatePurchaseInvoiceLineRequest silSalesInvoiceLine)
   {
       try
       {
           silSalesInvoiceLine.DocumentNo = strPurchaseInvoiceNo;

           using var response =
               await _businessCentralApi.PostAsync(new Uri($"{_taskData.BaseUri}/FP_PurchaseInvoiceLines"),
                   _accessToken, silSalesInvoiceLine);

           if (!response.IsSuccessStatusCode)
           {
               var errorResponse = await JsonSerializer.DeserializeAsync<BusinessCentralErrorResponse>(
                   await response.Content.ReadAsStreamAsync());

               return Result.Fail<PurchaseInvoiceLineResponse>(
                   new Error(
                           $"An error occurred calling CreatePurchaseInvoiceLine. " +
                           $"For PCS Order ID: {gudOrderID} Product ID: {strPlu}" +
                           $" Status Code: {response.StatusCode}" +
                           $" Reason: {response.ReasonPhrase} " +
                           $"Error Code: {errorResponse?.Error?.Code}" +
                           $" Error Message: {errorResponse?.Error?.Message}"));
           }

           var salesInvoiceLineResponse =
               await JsonSerializer.DeserializeAsync<PurchaseInvoiceLineResponse>(
                   await response.Content.ReadAsStreamAsync());

           return Result.Ok(salesInvoiceLineResponse);
       }
       catch (Exception ex)
       {
           return Result.Fail(
               new ErrorWithException($"An Exception occurred calling the CreatePurchaseInvoiceLine endpoint." +
                                      $" For PCS Order ID: {gudOrderID} Product ID: {strPlu}", ex));
       }
   }
}
