/*
 * Turns plugin configuration into request URIs for each Syrelix endpoint and writes each result to
 * the debug log. Each method takes its scheme and host from the config, joins the base path and
 * endpoint with a slash, and sets a query when one applies. The order URI alone takes its query
 * from the injected functions service, so the order date window depends on which variant is
 * registered. The customers URI always uses a fixed status filter.
 */
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Request;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices;
using System;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class UriBuilderService : IUriBuilderService
    {
        /// <summary>
        /// Used only for the order query.
        /// </summary>
        private IFunctionsService functionsService;

        public UriBuilderService(IFunctionsService functionsService)
        {
            this.functionsService = functionsService;
        }

        public Uri GetCustomersUri(CustomerConfig customerConfig)
        {
            // BaseUri is assigned to Host, so it must hold a host name alone. A path or scheme in
            // it would end up in the wrong URI part.
            UriBuilder builder = new UriBuilder()
            {
                Scheme = customerConfig.Scheme,
                Host = customerConfig.BaseUri,
                Path = $"{customerConfig.Path}/{customerConfig.CustomersEndpoint}",
                Query = "status=Active"
            };
            Log.LogDebug("Get GetCustomersUri " + builder.Uri.OriginalString);
            return builder.Uri;
        }
        public Uri GetProductsUri(ProductConfig productsConfig)
        {
            UriBuilder builder = new UriBuilder()
            {
                Scheme = productsConfig.Scheme,
                Host = productsConfig.BaseUri,
                Path = $"{productsConfig.Path}/{productsConfig.ProductsEndpoint}"
            };

            // A blank query string leaves the URI with no query at all, rather than an empty
            // question mark.
            if (!string.IsNullOrWhiteSpace(productsConfig.ProductsQueryString))
            {
                builder.Query = productsConfig.ProductsQueryString;
            }

            Log.LogDebug("Get GetProductUri " + builder.Uri.OriginalString);

            return builder.Uri;
        }

        public Uri GetOrdersUri(DownloadOrderConfig orderConfig)
        {
            UriBuilder builder = new UriBuilder()
            {
                Scheme = orderConfig.Scheme,
                Host = orderConfig.BaseUri,
                Path = $"{orderConfig.Path}/{orderConfig.OrdersEndpoint}"                
            };

            // The query is always replaced by the variant's output, which always carries
            // start_date and end_date.
            builder.Query = functionsService.GetOrderListDownloadUri(orderConfig);
            
            Log.LogDebug("Get OrdersUri " + builder.Uri.OriginalString);
            return builder.Uri;
        }

        public Uri GetPackedOrdersUri(UploadOrderConfig orderConfig)
        {
            UriBuilder builder = new UriBuilder()
            {
                Scheme = orderConfig.Scheme,
                Host = orderConfig.BaseUri,
                Path = $"{orderConfig.Path}/{orderConfig.PackedOrderEndpoint}"
            };

            if (!string.IsNullOrWhiteSpace(orderConfig.PackedOrderQueryString))
            {
                builder.Query = orderConfig.PackedOrderQueryString;
            }

            Log.LogDebug("Get PackedOrdersUri " + builder.Uri.OriginalString);

            return builder.Uri;
        }

        public Uri GetLockOrderUri(LockOrderConfig orderConfig, int orderId)
        {
            // The order ID is added as the last path segment, so a lock request addresses one
            // order.
            UriBuilder builder = new UriBuilder()
            {
                Scheme = orderConfig.Scheme,
                Host = orderConfig.BaseUri,
                Path = $"{orderConfig.Path}/{orderConfig.OrderLockEndpoint}/{orderId}"
            };

            if (!string.IsNullOrWhiteSpace(orderConfig.OrderLockQueryString))
            {
                builder.Query = orderConfig.OrderLockQueryString;
            }

            Log.LogDebug("Get OrderLockUri " + builder.Uri.OriginalString);

            return builder.Uri;
        }

        public Uri GetBinLocationUri(BinLocationConfig binLocationConfig)
        {
            UriBuilder builder = new UriBuilder()
            {
                Scheme = binLocationConfig.Scheme,
                Host = binLocationConfig.BaseUri,
                Path = $"{binLocationConfig.Path}/{binLocationConfig.BinLocationEndpoint}"
            };

            if (!string.IsNullOrWhiteSpace(binLocationConfig.BinLocationQueryString))
            {
                builder.Query = binLocationConfig.BinLocationQueryString;
            }

            Log.LogDebug("Get BinLocationUri " + builder.Uri.OriginalString);

            return builder.Uri;
        }

        public Uri GetTruckRunUri(TruckRunConfig truckRunConfig)
        {
            UriBuilder builder = new UriBuilder()
            {
                Scheme = truckRunConfig.Scheme,
                Host = truckRunConfig.BaseUri,
                Path = $"{truckRunConfig.Path}/{truckRunConfig.TruckRunEndpoint}"
            };

            if (!string.IsNullOrWhiteSpace(truckRunConfig.TruckRunEndpoint))
            {
                builder.Query = truckRunConfig.TruckRunQueryString;
            }

            // The full URI is logged, query included, at debug level.
            Log.LogDebug("Get TruckRunUri " + builder.Uri.OriginalString);

            return builder.Uri;
        }
    }
}
