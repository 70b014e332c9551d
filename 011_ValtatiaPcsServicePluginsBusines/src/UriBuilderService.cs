/*
 * Builds the service URIs that the sync tasks use, each from its own config object. Every method
 * follows the same pattern: scheme and host come from the config, and the path is the config's
 * base path, a slash, then one endpoint name. The port is set only when one is configured, and the
 * result is logged at debug level. The read methods for products, customers, suppliers and sales
 * orders also add the config's query string when it is not blank, while the create methods add
 * none. ProductPatchUri and SalesOrdersLinesUri also take a record ID and place it in the path or
 * the query.
 */
using System;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class UriBuilderService : IUriBuilderService
    {
        /// <summary>
        /// The base path and endpoint are joined by a single slash, so neither should carry a slash
        /// at that join. For example, Path 'api/v2' with endpoint 'items' gives '/api/v2/items'.
        /// </summary>
        public Uri GetProductUri(SyncProductsConfig productsConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = productsConfig.Scheme,
                Host = productsConfig.Host,
                Path = $"{productsConfig.Path}/{productsConfig.ProductsEndPoint}",
            };
            // Without a configured port, UriBuilder keeps the scheme's default, so an https URI
            // shows no explicit port.
            if (productsConfig.Port.HasValue)
            {
                builder.Port = productsConfig.Port.Value;
            }

            // A blank or whitespace query string leaves the URI without a query. Any other value
            // is used as given, and UriBuilder puts the '?' in front of it.
            if (!string.IsNullOrWhiteSpace(productsConfig.ProductsQueryString))
            {
                builder.Query = productsConfig.ProductsQueryString;
            }
            // Reading builder.Uri constructs the Uri, so a malformed host or path throws a
            // UriFormatException here, before anything is returned.
            Log.LogDebug($"Get GetProductUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }
        /// <summary>
        /// Uses the same path as GetProductUri but never adds the query string, so the target is
        /// the bare products endpoint.
        /// </summary>
        public Uri ProductCreateUri(SyncProductsConfig productsConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = productsConfig.Scheme,
                Host = productsConfig.Host,
                Path = $"{productsConfig.Path}/{productsConfig.ProductsEndPoint}",
            };
            if (productsConfig.Port.HasValue)
            {
                builder.Port = productsConfig.Port.Value;
            }
            Log.LogDebug($"Get ProductCreateUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }
        /// <summary>
        /// Addresses one product by its ID, and the key syntax depends on the client. With endpoint
        /// 'items' and ID '1000', DraraTo gives items('1000') and Renvaria gives items(No='1000').
        /// </summary>
        public Uri ProductPatchUri(string strProductID, SyncProductsConfig productsConfig)
        {
            var builder = new UriBuilder()
            {
                Scheme = productsConfig.Scheme,
                Host = productsConfig.Host
            };
            switch (productsConfig.CurrentClient)
            {
                case TaskConfigBase.Client.DraraTo:
                    // EscapeDataString escapes the ID, so a '/' in it becomes %2F and cannot split
                    // the path into extra segments.
                    builder.Path = $"{productsConfig.Path}/{productsConfig.ProductsEndPoint}('{Uri.EscapeDataString(strProductID)}')";
                    break;
                case TaskConfigBase.Client.Renvaria:
                    builder.Path = $"{productsConfig.Path}/{productsConfig.ProductsEndPoint}(No='{Uri.EscapeDataString(strProductID)}')";
                    break;
                // Any other client value throws before a port is set or anything is logged, so
                // each new client needs its own case here.
                default:
                    throw new Exception($"Unknown Client type {productsConfig.CurrentClient}");
            }

            if (productsConfig.Port.HasValue)
            {
                builder.Port = productsConfig.Port.Value;
            }
            Log.LogDebug($"Get ProductPatchUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// Builds the customer list URI. As in GetProductUri, a non-blank CustomersQueryString
        /// becomes the query.
        /// </summary>
        public Uri GetCustomersUri(CustomerConfig customerConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = customerConfig.Scheme,
                Host = customerConfig.Host,
                Path = $"{customerConfig.Path}/{customerConfig.CustomersEndPoint}"
            };
            if (customerConfig.Port.HasValue)
            {
                builder.Port = customerConfig.Port.Value;
            }
            if (!string.IsNullOrWhiteSpace(customerConfig.CustomersQueryString))
            {
                builder.Query = customerConfig.CustomersQueryString;
            }
            Log.LogDebug($"Get GetCustomersUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// Applies the same pattern to the supplier list, with SuppliersQueryString as the optional
        /// query.
        /// </summary>
        public Uri GetSuppliersUri(SupplierDownloadConfig suppliersConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = suppliersConfig.Scheme,
                Host = suppliersConfig.Host,
                Path = $"{suppliersConfig.Path}/{suppliersConfig.SuppliersEndPoint}",
            };
            if (suppliersConfig.Port.HasValue)
            {
                builder.Port = suppliersConfig.Port.Value;
            }

            if (!string.IsNullOrWhiteSpace(suppliersConfig.SuppliersQueryString))
            {
                builder.Query = suppliersConfig.SuppliersQueryString;
            }
            Log.LogDebug($"Get GetSuppliersUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// Create targets take no query string, and the header and lines endpoints both come from
        /// the same SalesInvoicesConfig.
        /// </summary>
        public Uri CreateSalesInvoicesUri(SalesInvoicesConfig salesInvoiceConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = salesInvoiceConfig.Scheme,
                Host = salesInvoiceConfig.Host,
                Path = $"{salesInvoiceConfig.Path}/{salesInvoiceConfig.SalesInvoicesEndPoint}",
            };
            if (salesInvoiceConfig.Port.HasValue)
            {
                builder.Port = salesInvoiceConfig.Port.Value;
            }
            Log.LogDebug($"Get CreateSalesInvoicesUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        public Uri CreateSalesInvoiceLinesUri(SalesInvoicesConfig salesInvoiceConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = salesInvoiceConfig.Scheme,
                Host = salesInvoiceConfig.Host,
                Path = $"{salesInvoiceConfig.Path}/{salesInvoiceConfig.SalesInvoiceLinesEndPoint}",
            };
            if (salesInvoiceConfig.Port.HasValue)
            {
                builder.Port = salesInvoiceConfig.Port.Value;
            }
            Log.LogDebug($"Get CreateSalesInvoiceLinesUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// The purchase order and purchase order line URIs share PurchaseInvoiceConfig and differ
        /// only in the endpoint they append.
        /// </summary>
        public Uri PurchaseOrdersUri(PurchaseInvoiceConfig purchaseInvoiceConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = purchaseInvoiceConfig.Scheme,
                Host = purchaseInvoiceConfig.Host,
                Path = $"{purchaseInvoiceConfig.Path}/{purchaseInvoiceConfig.PurchaseOrdersEndPoint}",
            };
            if (purchaseInvoiceConfig.Port.HasValue)
            {
                builder.Port = purchaseInvoiceConfig.Port.Value;
            }
            Log.LogDebug($"Create PurchaseOrdersUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        public Uri PurchaseOrdersLinesUri(PurchaseInvoiceConfig purchaseInvoiceConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = purchaseInvoiceConfig.Scheme,
                Host = purchaseInvoiceConfig.Host,
                Path = $"{purchaseInvoiceConfig.Path}/{purchaseInvoiceConfig.PurchaseOrderLinesEndPoint}",
            };
            if (purchaseInvoiceConfig.Port.HasValue)
            {
                builder.Port = purchaseInvoiceConfig.Port.Value;
            }
            Log.LogDebug($"Get PurchaseOrdersLinesUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// Among the order URIs, only the sales order header and line methods read a query string
        /// from config.
        /// </summary>
        public Uri SalesOrdersUri(SalesOrdersConfig salesOrderConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = salesOrderConfig.Scheme,
                Host = salesOrderConfig.Host,
                Path = $"{salesOrderConfig.Path}/{salesOrderConfig.SalesOrdersEndPoint}",
            };
            if (salesOrderConfig.Port.HasValue)
            {
                builder.Port = salesOrderConfig.Port.Value;
            }

            if (!string.IsNullOrWhiteSpace(salesOrderConfig.SalesOrdersQueryString))
            {
                builder.Query = salesOrderConfig.SalesOrdersQueryString;
            }
            Log.LogDebug($"Get SalesOrdersUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// Builds the lines URI for one sales order header, with the header ID placed in the query
        /// rather than the path.
        /// </summary>
        public Uri SalesOrdersLinesUri(string strHeaderID, SalesOrdersConfig salesOrderConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = salesOrderConfig.Scheme,
                Host = salesOrderConfig.Host,
                Path = $"{salesOrderConfig.Path}/{salesOrderConfig.SalesOrderLinesEndPoint}",
            };
            if (salesOrderConfig.Port.HasValue)
            {
                builder.Port = salesOrderConfig.Port.Value;
            }

            // When SalesOrderLinesQueryString is blank, the URI has no query and strHeaderID is
            // not used at all.
            if (!string.IsNullOrWhiteSpace(salesOrderConfig.SalesOrderLinesQueryString))
            {
                // The header ID goes in as given, after a space and inside single quotes. For
                // example, query 'Q eq' and ID 'abc' give "Q eq 'abc'".
                builder.Query = $"{salesOrderConfig.SalesOrderLinesQueryString} '{strHeaderID}'";
            }
            Log.LogDebug($"Get SalesOrdersLinesUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        /// <summary>
        /// Builds the sales credit header target from SalesCreditsConfig. The lines method below
        /// differs only in using SalesCreditLinesEndPoint.
        /// </summary>
        public Uri CreateSalesCreditsUri(SalesCreditsConfig salesInvoiceConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = salesInvoiceConfig.Scheme,
                Host = salesInvoiceConfig.Host,
                Path = $"{salesInvoiceConfig.Path}/{salesInvoiceConfig.SalesCreditEndPoint}",
            };
            if (salesInvoiceConfig.Port.HasValue)
            {
                builder.Port = salesInvoiceConfig.Port.Value;
            }
            Log.LogDebug($"Get CreateSalesCreditsUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }

        public Uri CreateSalesCreditsLinesUri(SalesCreditsConfig salesInvoiceConfig)
        {
            var builder = new UriBuilder
            {
                Scheme = salesInvoiceConfig.Scheme,
                Host = salesInvoiceConfig.Host,
                Path = $"{salesInvoiceConfig.Path}/{salesInvoiceConfig.SalesCreditLinesEndPoint}",
            };
            if (salesInvoiceConfig.Port.HasValue)
            {
                builder.Port = salesInvoiceConfig.Port.Value;
            }
            Log.LogDebug($"Get CreateSalesCreditsLinesUri {builder.Uri.OriginalString}");
            return builder.Uri;
        }
    }
}
