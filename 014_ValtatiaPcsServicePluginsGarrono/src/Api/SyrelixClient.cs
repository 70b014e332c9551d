/*
 * Talks to the SyreLix API through one HttpClient. It uploads and locks orders one request at a
 * time, and downloads orders, products and customers page by page. In the upload and lock loops,
 * each failed order adds an error and the loop moves on, so one bad order does not stop the rest;
 * everything is gathered into one FluentResults Result. Each download reads page one, takes its
 * page count, and hands the URI and count to PagedDownload, which appends the later pages to the
 * same list. Successful uploads and locks mark the order row and save it through the caller's
 * SqlConnection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Request;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Extensions;
using Valtatia.PcsServicePlugins.Garronor.Services;
using FluentResults;

namespace Valtatia.PcsServicePlugins.Garronor.Api;

/// <summary>
/// Calls the SyreLix API for orders, products and customers. Failures come back as FluentResults
/// errors instead of propagating as exceptions.
/// </summary>
public class SyrelixClient
{
    private readonly HttpClient _httpClient;
    private readonly IJsonService _jsonService;
    private readonly IUriBuilderService _uriBuilderService;
    private readonly JsonSerializerOptions _jsonOptions;

    /// <summary>
    /// Caps PagedDownload at page 1000 whatever page count the API reports, so a wrong count cannot
    /// make it loop without end.
    /// </summary>
    private const int LoopGuard = 1000;

    public SyrelixClient(HttpClient httpClient, IJsonService jsonService, IUriBuilderService uriBuilderService)
    {
        _httpClient = httpClient;
        _jsonService = jsonService;
        _uriBuilderService = uriBuilderService;

        // Lets numbers arrive as JSON strings, e.g. "5" for an int field; used for the download
        // and lock responses.
        _jsonOptions = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };
    }

    /// <summary>
    /// Posts each request in list order, each inside its own try. The result is Fail if any order
    /// failed, but it still carries the successes, so callers must read both lists. An empty list
    /// gives Ok with a message.
    /// </summary>
    public async Task<Result?> UpdateOrders(List<CreateSalesOrderRequest> salesOrderRequests, UploadOrderConfig orderConfig, SqlConnection sqlConnection)
    {
        if (salesOrderRequests.Count == 0)
        {
            return Result.Ok().WithSuccess(new Success("There were no sales order requests to upload."));
        }

        var errors = new List<IError>();
        var successes = new List<ISuccess>();

        foreach (var salesOrderRequest in salesOrderRequests)
        {
            try
            {
                // The packed-orders URI is rebuilt from orderConfig for every request.
                var httpResult = await _httpClient.PostAsStreamAsync(_uriBuilderService.GetPackedOrdersUri(orderConfig), salesOrderRequest);

                if (!httpResult.IsSuccessStatusCode)
                {
                    var responseContent = await httpResult.Content.ReadAsStringAsync();
                    // On a failure status, a JSON body is read as a validation error and kept as
                    // the error's data; any other body becomes a plain error with the status code
                    // and reason phrase.
                    if (_jsonService.IsValid(responseContent))
                    {
                        var message = JsonSerializer.Deserialize<PackOrderValidationErrorResponse>(responseContent);
                        errors.Add(new ApiValidationError(
                            message: $"Failed validation while uploading Pack Order Items. " +
                                     $"SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID}",
                            data: message));

                        continue;
                    }

                    errors.Add(new Error(
                        $"Failed to upload SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID}. Status code: {httpResult.StatusCode} Reason phrase: {httpResult.ReasonPhrase}"));
                    continue;
                }

                // The row is flagged and saved only after a success status, so a rejected order
                // keeps its unexported state. If SaveAsync throws, the API has already accepted
                // the order, yet it is reported through the catch as an error.
                salesOrderRequest.OrderRow.ExportedSyrelix = true;
                // Local time, not UTC.
                salesOrderRequest.OrderRow.ExportedSyrelixDate = DateTime.Now;
                await salesOrderRequest.OrderRow.SaveAsync(sqlConnection);

                successes.Add(new Success(message: $"Successfully uploaded sales order with SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID}"));
            }
            catch (Exception e)
            {
                // The per-order catch keeps the loop going and keeps the exception on the error.
                errors.Add(new ExceptionalError(
                    message: $"Exception caught in SyrelixClient.UpdateOrders calling endpoint: {e.Message} SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID}",
                    exception: e));
            }
        }

        Result? result;
        // Example: 3 requests with 1 rejected give a failed Result holding 1 error and 2
        // successes.
        if (errors.Count > 0)
        {
            result = Result.Fail(errors).WithSuccesses(successes);
        }
        else
        {
            result = Result.Ok().WithSuccesses(successes);
        }

        return result;
    }

    /// <summary>
    /// Returns null only when page one fails or throws; otherwise it returns all pages read
    /// together with one failed Result per bad later page. A partial list can therefore come back
    /// with errors.
    /// </summary>
    public async Task<(List<OrdersResponse>?, List<Result>)> DownloadOrders(DownloadOrderConfig orderConfig)
    {
        try
        {
            var uri = _uriBuilderService.GetOrdersUri(orderConfig);
            var httpResult = await _httpClient.GetAsync(uri);
            if (!httpResult.IsSuccessStatusCode)
            {
                return (null, new List<Result>
                {
                    Result.Fail($"Failed to download orders. Status code: {httpResult.StatusCode} Reason phrase: {httpResult.ReasonPhrase}")
                });
            }

            var ordersResponses = new List<OrdersResponse>();

            var responseStream = await httpResult.Content.ReadAsStreamAsync();
            var ordersResponse = await JsonSerializer.DeserializeAsync<OrdersResponse>(responseStream, _jsonOptions);
            // The page count sits on the nested order list pagination of page one; a null anywhere
            // on that path throws and is caught below.
            var pageCount = ordersResponse!.Data.OrderList.Pagination.PageCount;
            ordersResponses.Add(ordersResponse);

            // Page one is already in the list, so PagedDownload starts at page 2.
            var resultErrors = await PagedDownload<OrdersResponse>(uri, pageCount, "orders", ordersResponses);

            return (ordersResponses, resultErrors);
        }
        catch (Exception e)
        {
            return (null, new List<Result>
            {
                Result.Fail(new ExceptionalError($"Exception caught in SyrelixClient.DownloadOrders: {e.Message}", e))
            });
        }
    }

    /// <summary>
    /// An order is marked SyrelixOrderLocked only after the API confirms the lock. An empty list
    /// gives Ok with an explanatory message.
    /// </summary>
    public async Task<Result?> LockOrders(LockOrderConfig orderConfig, List<DbSmsOrders> orders, SqlConnection sqlConnection)
    {
        if (orders.Count == 0)
        {
            return Result.Ok().WithSuccess(new Success("There were no sales order lock requests to send."));
        }

        var errors = new List<IError>();
        var successes = new List<ISuccess>();

        foreach (var order in orders)
        {
            try
            {
                // The ID must parse as an int to build the lock URI; e.g. "12a" is recorded as an
                // error and skipped.
                var success = int.TryParse(order.ExternalOrderID, out var orderIdint);
                if (!success)
                {
                    errors.Add(new Error(
                            $"Failed to lock SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}. ExternalOrderID was not an integer {order.ExternalOrderID}."));

                    continue;
                }

                var httpResult = await _httpClient.GetAsync(_uriBuilderService.GetLockOrderUri(orderConfig, orderIdint));
                if (!httpResult.IsSuccessStatusCode)
                {
                    errors.Add(new Error(
                            $"Failed to lock SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}. Status code: {httpResult.StatusCode} Reason phrase: {httpResult.ReasonPhrase}"));

                    continue;
                }

                var responseStream = await httpResult.Content.ReadAsStreamAsync();
                var ordersResponse = await JsonSerializer.DeserializeAsync<LockOrderResponse>(responseStream, _jsonOptions);
                // A success status is not enough: a body Status of false also counts as a failure,
                // and the row is left unlocked.
                if (ordersResponse!.Status == false)
                {
                    errors.Add(new Error(
                            $"Failed to lock SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}. API responded with status false."));

                    continue;
                }

                order.SyrelixOrderLocked = true;
                await order.SaveAsync(sqlConnection);

                successes.Add(new Success(message: $"Successfully locked sales order with SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}"));
            }
            catch (Exception e)
            {
                // Unlike UpdateOrders, an exception ends the whole call with only that error,
                // dropping the errors and successes gathered so far; rows already saved stay
                // locked.
                return Result.Fail(new ExceptionalError($"Exception caught in SyrelixClient.LockOrder: {e.Message}", e));
            }
        }

        Result? result;
        if (errors.Count > 0)
        {
            result = Result.Fail(errors).WithSuccesses(successes);
        }
        else
        {
            result = Result.Ok().WithSuccesses(successes);
        }

        return result;
    }

    /// <summary>
    /// Same flow as DownloadOrders, except that the page count is read from the response's own
    /// Pagination.
    /// </summary>
    public async Task<(List<ProductResponse>?, List<Result>)> DownloadProducts(ProductConfig productConfig)
    {
        try
        {
            var uri = _uriBuilderService.GetProductsUri(productConfig);
            var httpResult = await _httpClient.GetAsync(uri);

            if (!httpResult.IsSuccessStatusCode)
            {
                return (null, new List<Result>
                {
                    Result.Fail($"Failed to download products. Status code: {httpResult.StatusCode} Reason phrase: {httpResult.ReasonPhrase}")
                });
            }

            var productResponses = new List<ProductResponse>();

            var responseStream = await httpResult.Content.ReadAsStreamAsync();
            var productResponse = await JsonSerializer.DeserializeAsync<ProductResponse>(responseStream, _jsonOptions);
            var pageCount = productResponse!.Pagination.PageCount;
            productResponses.Add(productResponse);

            var resultErrors = await PagedDownload<ProductResponse>(uri, pageCount, "products", productResponses);

            return (productResponses, resultErrors);
        }
        catch (Exception e)
        {
            return (null, new List<Result>
            {
                Result.Fail(new ExceptionalError($"Exception caught in SyrelixClient.DownloadProducts: {e.Message}", e))
            });
        }
    }

    /// <summary>
    /// Same flow as DownloadProducts, for customers.
    /// </summary>
    public async Task<(List<CustomerResponse>?, List<Result>)> DownloadCustomers(CustomerConfig customerConfig)
    {
        try
        {
            var uri = _uriBuilderService.GetCustomersUri(customerConfig);
            var httpResult = await _httpClient.GetAsync(uri);
            if (!httpResult.IsSuccessStatusCode)
            {
                return (null, new List<Result>
                {
                    Result.Fail($"Failed to download customers. Status code: {httpResult.StatusCode} Reason phrase: {httpResult.ReasonPhrase}")
                });
            }

            var customerResponses = new List<CustomerResponse>();

            var responseStream = await httpResult.Content.ReadAsStreamAsync();
            var customerResponse = await JsonSerializer.DeserializeAsync<CustomerResponse>(responseStream, _jsonOptions);

            var pageCount = customerResponse!.Pagination.PageCount;
            customerResponses.Add(customerResponse);

            var resultErrors = await PagedDownload<CustomerResponse>(uri, pageCount, "customers", customerResponses);

            return (customerResponses, resultErrors);
        }
        catch (Exception e)
        {
            return (null, new List<Result>
            {
                Result.Fail(new ExceptionalError($"Exception caught in SyrelixClient.DownloadCustomers: {e.Message}", e))
            });
        }
    }

    /// <summary>
    /// Fetches pages 2 up to pageCount, capped by LoopGuard, by adding a page argument to the
    /// first-page URI, and adds each parsed page to responses in page order. A failed page is
    /// skipped, so gaps in the list show only through the returned errors.
    /// </summary>
    private async Task<List<Result>> PagedDownload<T>(
        Uri uri,
        int pageCount,
        string downloadType,
        List<T> responses)
        where T : class
    {
        // A pageCount of 0 or less also returns no errors, because the loop starts at 2.
        if (pageCount == 1)
        {
            return [];
        }

        var errors = new List<Result>();

        // Example: pageCount 5 fetches pages 2, 3, 4 and 5; pageCount 5000 stops after page 1000.
        for (var currentPage = 2;
             currentPage <= pageCount && currentPage <= LoopGuard;
             ++currentPage)
        {
            try
            {
                var uriString = uri.OriginalString;
                // One '?' in the URI means the page is joined with '&', e.g. ...?x=1 becomes
                // ...?x=1&page=2. No '?', or two or more, gives '?page='.
                var uriSplitLength = uriString.Split('?').Length;
                var pageArgument = uriSplitLength == 2 ? $"&page={currentPage}" : $"?page={currentPage}";
                var uriBuilder = $"{uriString}{pageArgument}";

                var httpResult = await _httpClient.GetAsync(uriBuilder);
                if (!httpResult.IsSuccessStatusCode)
                {
                    errors.Add(Result.Fail(
                        $"Failed to download {downloadType}. Status code: {httpResult.StatusCode} Reason phrase: {httpResult.ReasonPhrase}"));
                    continue;
                }

                var responseStream = await httpResult.Content.ReadAsStreamAsync();
                var currentResponse = await JsonSerializer.DeserializeAsync<T>(responseStream, _jsonOptions);

                // A body of JSON null deserializes to null and is added to the list as null.
                responses.Add(currentResponse!);
            }
            catch (Exception e)
            {
                // The message names the page and the total, e.g. Page: 3 of 7.
                errors.Add(new Result().WithError(new ExceptionalError(
                    $"Exception caught in {nameof(SyrelixClient)}.{nameof(PagedDownload)} while downloading {downloadType} Page: {currentPage} of {pageCount}: {e.Message}",
                    e)));
            }
        }

        return errors;
    }
}
