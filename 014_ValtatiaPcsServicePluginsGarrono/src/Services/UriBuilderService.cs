/*
 * Builds the request URIs for the Garronor endpoints from the per-endpoint settings objects. Each
 * method sets the scheme and host, joins the configured path and endpoint into the path, applies
 * the port only when one is set, adds any query string, and logs the result at debug level. Only
 * the orders URI adds computed query parameters: categories and a date window.
 */
using System;
using System.Linq;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public class UriBuilderService : IUriBuilderService
{
    public Uri GetCustomersUri(CustomerConfig customerConfig)
    {
        // Path is the configured Path, a slash, then the endpoint. If Path is empty, the result is
        // "/endpoint".
        var uriBuilder = new UriBuilder
                         {
                             Scheme = customerConfig.Scheme,
                             Host = customerConfig.BaseUri,
                             Path = $"{customerConfig.Path}/{customerConfig.CustomersEndpoint}",
                         };

        // With no port configured, the URI uses the default port for its scheme.
        if (customerConfig.Port != null)
        {
            uriBuilder.Port = (int)customerConfig.Port;
        }

        // A blank or whitespace-only query string is skipped, so the URI has no "?" part.
        if (false == string.IsNullOrWhiteSpace(customerConfig.CustomerQueryString))
        {
            uriBuilder.Query = customerConfig.CustomerQueryString;
        }

        // The debug log records the full URI, including any query string.
        Log.LogDebug("Get GetCustomersUri " + uriBuilder.Uri.OriginalString);
        
        return uriBuilder.Uri;
    }

    public Uri GetProductsUri(ProductConfig productsConfig)
    {
        var uriBuilder = new UriBuilder
        {
            Scheme = productsConfig.Scheme,
            Host = productsConfig.BaseUri,
            Path = $"{productsConfig.Path}/{productsConfig.ProductsEndpoint}",
        };

        if (productsConfig.Port != null)
        {
            uriBuilder.Port = (int)productsConfig.Port;
        }

        if (false == string.IsNullOrWhiteSpace(productsConfig.ProductsQueryString))
        {
            uriBuilder.Query = productsConfig.ProductsQueryString;
        }

        Log.LogDebug("Get GetProductUri " + uriBuilder.Uri.OriginalString);
        
        return uriBuilder.Uri;
    }
        
    /// <summary>
    /// The date window moves with the local clock. With a start cutoff of 7 and an end cutoff of 1,
    /// it runs from seven days ago to tomorrow, each date written as day-month-year.
    /// </summary>
    public Uri GetOrdersUri(DownloadOrderConfig orderConfig)
    {
        var uriBuilder = new UriBuilder
                         {
                             Scheme = orderConfig.Scheme,
                             Host = orderConfig.BaseUri,
                             Path = $"{orderConfig.Path}/{orderConfig.OrdersEndpoint}",
                         };

        if (orderConfig.Port != null)
        {
            uriBuilder.Port = (int)orderConfig.Port;
        }

        // Each category value gets its own "categories=" key, so values A and B
        // give "categories=A&categories=B".
        var categoryQueryFilter = "categories=" + string.Join("&categories=", orderConfig.Categories.Values);

        // A configured query string goes first, and the categories filter and dates are appended
        // after an "&". With no configured query string, the categories filter starts the query.
        // If Categories has no values, the query still carries a bare "categories=".
        if (false == string.IsNullOrWhiteSpace(orderConfig.OrdersQueryString))
        {
            uriBuilder.Query = $"{orderConfig.OrdersQueryString}&{categoryQueryFilter}&start_date={DateTime.Now.AddDays(-orderConfig.OrderDownloadStartDateCutoff):dd-MM-yyyy}&end_date={DateTime.Now.AddDays(orderConfig.OrderDownloadEndDateCutoff):dd-MM-yyyy}";
        }
        else
        {
            uriBuilder.Query = $"{categoryQueryFilter}&start_date={DateTime.Now.AddDays(-orderConfig.OrderDownloadStartDateCutoff):dd-MM-yyyy}&end_date={DateTime.Now.AddDays(orderConfig.OrderDownloadEndDateCutoff):dd-MM-yyyy}";
        }

        Log.LogDebug("Get OrdersUri " + uriBuilder.Uri.OriginalString);
        
        return uriBuilder.Uri;
    }
    
    public Uri GetPackedOrdersUri(UploadOrderConfig orderConfig)
    {
        var uriBuilder = new UriBuilder
                         {
                             Scheme = orderConfig.Scheme,
                             Host = orderConfig.BaseUri,
                             Path = $"{orderConfig.Path}/{orderConfig.PackedOrderEndpoint}"
                         };

        if (orderConfig.Port != null)
        {
            uriBuilder.Port = (int)orderConfig.Port;
        }

        if (!string.IsNullOrWhiteSpace(orderConfig.PackedOrderQueryString))
        {
            uriBuilder.Query = orderConfig.PackedOrderQueryString;
        }


        Log.LogDebug("Get OrdersUri " + uriBuilder.Uri.OriginalString);
        
        return uriBuilder.Uri;
    }

    /// <summary>
    /// orderId becomes the last path segment, so an endpoint "lock" and id 42 give a path ending
    /// "/lock/42".
    /// </summary>
    public Uri GetLockOrderUri(LockOrderConfig orderConfig, int orderId)
    {
        var uriBuilder = new UriBuilder
        {
            Scheme = orderConfig.Scheme,
            Host = orderConfig.BaseUri,
            Path = $"{orderConfig.Path}/{orderConfig.OrderLockEndpoint}/{orderId}"
        };

        if (orderConfig.Port != null)
        {
            uriBuilder.Port = (int)orderConfig.Port;
        }

        if (!string.IsNullOrWhiteSpace(orderConfig.OrderLockQueryString))
        {
            uriBuilder.Query = orderConfig.OrderLockQueryString;
        }

        Log.LogDebug("Get OrderLockUri " + uriBuilder.Uri.OriginalString);
        return uriBuilder.Uri;
    }
}
