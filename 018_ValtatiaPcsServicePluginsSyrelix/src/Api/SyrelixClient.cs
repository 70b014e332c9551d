/*
 * Sends sales orders and lock requests to the SyreLix API and downloads orders, products,
 * customers, bin locations and truck runs, turning HTTP and JSON outcomes into FluentResults
 * values. Each call builds its address through the injected URI builder and sends it with the
 * shared HttpClient. Upload and lock loop over their items and, after a successful reply, mark and
 * save the matching SMS row on the given connection. Orders, products and customers read the first
 * page themselves, then pass its page count and their result list to PagedDownload, which appends
 * later pages to that same list and returns per-page failures.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Request;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Extensions;
using Valtatia.PcsServicePlugins.Syrelix.Services;
using FluentResults;

namespace Valtatia.PcsServicePlugins.Syrelix.Api
{
  /// <summary>
  /// Talks to the SyreLix API. Batch calls collect a result per item instead of stopping at the
  /// first failure, except where noted.
  /// </summary>
  public class SyrelixClient : ISyrelixClient
  {
    private readonly HttpClient _httpClient;
    private readonly IJsonService _jsonService;
    private readonly IUriBuilderService _uriBuilder;
    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// Caps PagedDownload at page 1000, so a reported page count of 5000 still fetches only pages 2
    /// to 1000.
    /// </summary>
    private const int LoopGuard = 1000;

    public SyrelixClient(HttpClient httpClient, IJsonService jsonService, IUriBuilderService uriBuilderService)
    {
      _httpClient = httpClient;
      _jsonService = jsonService;
      _uriBuilder = uriBuilderService;
      // Lets numeric fields arrive as quoted JSON strings, such as "12", when these options are
      // passed to the deserializer.
      _jsonOptions = new JsonSerializerOptions{NumberHandling = JsonNumberHandling.AllowReadingFromString};
    }

    /// <summary>
    /// Posts each request separately to the packed orders endpoint. A failing order adds an error
    /// and the loop moves on, and any recorded error makes the result failed while it still carries
    /// the successes.
    /// </summary>
    public async Task<Result> UpdateOrders(List<CreateSalesOrderRequest> salesOrderRequests, UploadOrderConfig orderConfig, SqlConnection sqlConnection)
    {
      // An empty list returns success with a message and sends no request.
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
          var response = await _httpClient.PostAsStreamAsync(_uriBuilder.GetPackedOrdersUri(orderConfig), salesOrderRequest);
          if (!response.IsSuccessStatusCode)
          {
            var content = await response.Content.ReadAsStringAsync();
            // A JSON body is first read as a validation error. When that parses, only the ApiError
            // is kept; when parsing throws, both the raw-content error and the status-code error
            // below are recorded.
            if (_jsonService.IsValid(content))
            {
              try
              {
                var validationError = JsonSerializer.Deserialize<PackOrderValidationErrorResponse>(content);
                errors.Add(new ApiError(
                  "Failed validation while uploading Pack Order Items. " +
                  $"SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID}", validationError));
                continue;
              }
              catch
              {
                errors.Add(new Error("Failed validation while uploading Pack Order Items. " +
                                     $"SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID} Response: {content}"));
              }
            }

            errors.Add(new Error($"Failed to upload SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: { salesOrderRequest.OrderRow.OrderID}. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}"));
            continue;
          }

          // The row is marked only after the POST succeeded, stamped with local time; if SaveAsync
          // then throws, the upload has already happened but the order is reported through the
          // catch as an exception error.
          salesOrderRequest.OrderRow.ExportedSyrelix = true;
          salesOrderRequest.OrderRow.ExportedSyrelixDate = DateTime.Now;
          await salesOrderRequest.OrderRow.SaveAsync(sqlConnection);
          successes.Add(new Success($"Successfully uploaded sales order with SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: { salesOrderRequest.OrderRow.OrderID}"));
        }
        catch (Exception e)
        {
          errors.Add(new ExceptionalError($"Exception caught in SyrelixClient.UpdateOrders calling endpoint: {e.Message} " +
                                          $"SyreLix OrderId: {salesOrderRequest.OrderId}, SMS OrderId: {salesOrderRequest.OrderRow.OrderID}", e));
        }
      }

      return errors.Count > 0 ? Result.Fail(errors).WithSuccesses(successes) : Result.Ok().WithSuccesses(successes);
    }

    /// <summary>
    /// Returns null responses on an HTTP failure or exception but an empty list when the API
    /// answers status false, so callers must handle both; on success the list holds page 1 followed
    /// by any later pages that loaded.
    /// </summary>
    public async Task<(List<OrdersResponse> responses, List<Result> errors)> DownloadOrders(DownloadOrderConfig orderConfig)
    {
      try
      {
        var uri = _uriBuilder.GetOrdersUri(orderConfig);
        var response = await _httpClient.GetAsync(uri);
        if (!response.IsSuccessStatusCode)
        {
          return (null, new List<Result> { Result.Fail($"Failed to download orders. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}") });
        }

        var orderResponses = new List<OrdersResponse>();
        var ordersResponse = await JsonSerializer.DeserializeAsync<OrdersResponse>(await response.Content.ReadAsStreamAsync(), _jsonOptions);

        if (!ordersResponse.Status)
        {
          return (new List<OrdersResponse>(), new List<Result>{Result.Fail(new ApiError("Failed to retrieve order list", ordersResponse))});
        }

        // A missing Data, OrderList or Pagination object here throws and is returned through the
        // catch as an exception error.
        var pageCount = ordersResponse.Data.OrderList.Pagination.PageCount;
        orderResponses.Add(ordersResponse);
        var returnValue = (orderResponses, await this.PagedDownload(uri, pageCount, "orders", orderResponses));
        return returnValue;
      }
      catch (Exception e)
      {
        return (null, new List<Result> { Result.Fail(new ExceptionalError("Exception caught in SyrelixClient.DownloadOrders: " + e.Message, e)) });
      }
    }

    /// <summary>
    /// Unlike UpdateOrders, an exception on any order returns at once with only that error,
    /// dropping the successes and errors gathered so far and sending nothing for later orders; rows
    /// already saved stay locked.
    /// </summary>
    public async Task<Result> LockOrders(LockOrderConfig orderConfig, List<DbSmsOrders> orders, SqlConnection sqlConnection)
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
          var externalOrderId = 0;
          // The lock address takes an integer id, so an ExternalOrderID such as "A12" is reported
          // and skipped without a request.
          if (!int.TryParse(order.ExternalOrderID, out externalOrderId))
          {
            errors.Add(new Error($"Failed to lock SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}. ExternalOrderID was not an integer {order.ExternalOrderID}."));
            continue;
          }

          var response = await _httpClient.GetAsync(_uriBuilder.GetLockOrderUri(orderConfig, externalOrderId));
          if (!response.IsSuccessStatusCode)
          {
            errors.Add(new Error($"Failed to lock SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: { order.OrderID}. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}"));
            continue;
          }

          var lockResponse = await JsonSerializer.DeserializeAsync<LockOrderResponse>(await response.Content.ReadAsStreamAsync(), _jsonOptions);

          // A 2xx reply can still carry status false; that counts as a failure and the row is not
          // marked.
          if (!lockResponse.Status)
          {
            errors.Add(new Error($"Failed to lock SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}. API responded with status false."));
            continue;
          }

          order.SyrelixOrderLocked = true;
          await order.SaveAsync(sqlConnection);
          successes.Add(new Success($"Successfully locked sales order with SyreLix OrderId: {order.ExternalOrderID}, SMS OrderId: {order.OrderID}"));
        }
        catch (Exception e)
        {
          return Result.Fail(new ExceptionalError("Exception caught in SyrelixClient.LockOrder: " + e.Message, e));
        }
      }

      return errors.Count > 0 ? Result.Fail(errors).WithSuccesses(successes) : Result.Ok().WithSuccesses(successes);
    }

    /// <summary>
    /// Same flow as DownloadOrders, except the first page counts as valid when Products is non-null
    /// rather than by a status flag.
    /// </summary>
    public async Task<(List<ProductsResponse> productResponses, List<Result> errors)> DownloadProducts(ProductConfig productConfig)
    {
      try
      {
        var uri = _uriBuilder.GetProductsUri(productConfig);
        var response = await _httpClient.GetAsync(uri);
        if (!response.IsSuccessStatusCode)
        {
          return (null, new List<Result> { Result.Fail($"Failed to download products. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}") });
        }

        var productResponses = new List<ProductsResponse>();
        var productsResponse = await JsonSerializer.DeserializeAsync<ProductsResponse>(await response.Content.ReadAsStreamAsync(), _jsonOptions);

        // A null Products list gives an empty response list with an ApiError, not null.
        if (productsResponse.Products == null)
        {
          return (new List<ProductsResponse>(), new List<Result>{Result.Fail(new ApiError("Failed to retrieve products list", productsResponse))});
        }

        var pageCount = productsResponse.Pagination.PageCount;
        productResponses.Add(productsResponse);
        var returnValue = (productResponses, await this.PagedDownload(uri, pageCount, "products", productResponses));
        return returnValue;
      }
      catch (Exception e)
      {
        return (null, new List<Result> { Result.Fail(new ExceptionalError("Exception caught in SyrelixClient.DownloadProducts: " + e.Message, e)) });
      }
    }

    /// <summary>
    /// Same flow as DownloadProducts, judging the first page by a non-null Customers list.
    /// </summary>
    public async Task<(List<CustomersResponse> customersResponse, List<Result> errorResponses)> DownloadCustomers(CustomerConfig customerConfig)
    {
      try
      {
        var uri = _uriBuilder.GetCustomersUri(customerConfig);
        var response = await _httpClient.GetAsync(uri);
        if (!response.IsSuccessStatusCode)
        {
          return (null, new List<Result> { Result.Fail($"Failed to download customers. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}") });
        }

        var customerResponses = new List<CustomersResponse>();
        var customersResponse = await JsonSerializer.DeserializeAsync<CustomersResponse>(await response.Content.ReadAsStreamAsync(), _jsonOptions);

        if (customersResponse.Customers == null)
        {
          return (new List<CustomersResponse>(), new List<Result> { Result.Fail(new ApiError("Failed to retrieve customers list", customersResponse)) });
        }

        var pageCount = customersResponse.Pagination.PageCount;
        customerResponses.Add(customersResponse);
        var returnValue = (customerResponses, await this.PagedDownload(uri, pageCount, "customers", customerResponses));
        return returnValue;
      }
      catch (Exception e)
      {
        return (null, new List<Result> { Result.Fail(new ExceptionalError("Exception caught in SyrelixClient.DownloadCustomers: " + e.Message, e)) });
      }
    }

    /// <summary>
    /// Single request with no paging; the parsed body is returned inside the result only when its
    /// status is true.
    /// </summary>
    public async Task<Result<BinsLocationResponse>> DownloadBinLocations(BinLocationConfig binLocationConfig)
    {
      try
      {
        var uri = _uriBuilder.GetBinLocationUri(binLocationConfig);
        var response = await _httpClient.GetAsync(uri);
        if (!response.IsSuccessStatusCode)
        {
          return Result.Fail($"Failed to download bin locations. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}");
        }

        var binLocationResponse = await JsonSerializer.DeserializeAsync<BinsLocationResponse>(await response.Content.ReadAsStreamAsync(), _jsonOptions);

        if (!binLocationResponse.Status)
        {
          return Result.Fail(new ApiError("Failed to retrieve bin location list", binLocationResponse));
        }

        return Result.Ok(binLocationResponse);
      }
      catch (Exception e)
      {
        return Result.Fail(new ExceptionalError("Exception caught in SyrelixClient.DownloadBinLocations: " + e.Message, e));
      }
    }

    /// <summary>
    /// Same single-request flow as DownloadBinLocations, for truck runs.
    /// </summary>
    public async Task<Result<TruckRunsResponse>> DownloadTruckRuns(TruckRunConfig truckRunConfig)
    {
      try
      {
        var uri = _uriBuilder.GetTruckRunUri(truckRunConfig);
        var response = await _httpClient.GetAsync(uri);
        if (!response.IsSuccessStatusCode)
        {
          return Result.Fail($"Failed to download truck runs. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}");
        }

        var truckRunResponse = await JsonSerializer.DeserializeAsync<TruckRunsResponse>(await response.Content.ReadAsStreamAsync(), _jsonOptions);

        if (!truckRunResponse.Status)
        {
          return Result.Fail(new ApiError("Failed to retrieve truck run list", truckRunResponse));
        }

        return Result.Ok(truckRunResponse);
      }
      catch (Exception e)
      {
        return Result.Fail(new ExceptionalError("Exception caught in SyrelixClient.DownloadTruckRuns: " + e.Message, e));
      }
    }
    
    /// <summary>
    /// Fetches pages 2 to pageCount, appending each parsed page to the caller's list in page order
    /// and returning one failed Result per page that errored. A failed page is skipped, so with
    /// pageCount 4 and page 3 failing, the list ends as pages 1, 2 and 4.
    /// </summary>
    private async Task<List<Result>> PagedDownload<T>(Uri uri, int pageCount, string downloadType, List<T> responses) where T : class
    {
      // Page 1 was already read by the caller; a count of 0 or below also fetches nothing, since
      // the loop starts at 2.
      if (pageCount == 1)
      {
        return new List<Result>();
      }
      var errors = new List<Result>();
      for (var i = 2; i <= pageCount && i <= LoopGuard; i++)
      {
        try
        {
          var fullUri = uri.OriginalString;
          // With exactly one '?' in the address the page is added as another parameter, so
          // orders?from=1 becomes orders?from=1&page=2; otherwise a query is started with ?page=2.
          var uriWithPage = fullUri.Split('?').Length == 2
            ? $"{fullUri}&page={i}"
            : $"{fullUri}?page={i}";

          var response = await _httpClient.GetAsync(uriWithPage);
          if (!response.IsSuccessStatusCode)
          {
            errors.Add(Result.Fail($"Failed to download {downloadType}. Status code: {response.StatusCode} Reason phrase: {response.ReasonPhrase}"));
            continue;
          }

          var otherOrdersResponse = await JsonSerializer.DeserializeAsync<T>(await response.Content.ReadAsStreamAsync(), _jsonOptions);
          // The body is not checked here, so a page that parses to null or carries status false is
          // still added.
          responses.Add(otherOrdersResponse);
        }
        catch (Exception e)
        {
          errors.Add(new ExceptionalError(
            $"Exception caught in {nameof(SyrelixClient)}.{nameof(PagedDownload)} while downloading {downloadType} Page: {i} of {pageCount}: {e.Message}", e));
        }
      }

      return errors;
    }
  }
}
