/*
 * Builds the Uri for each remote call from the matching task config type. It covers product get,
 * create and patch, customer and supplier download, sales invoice and credit headers and lines,
 * purchase order headers and lines, and sales order headers and lines. Only the product patch and
 * sales order lines methods take an extra string identifier alongside the config.
 */
using System;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IUriBuilderService
    {
        Uri GetProductUri(SyncProductsConfig productsConfig);

        Uri ProductCreateUri(SyncProductsConfig productsConfig);

        Uri ProductPatchUri(string strProductID, SyncProductsConfig productsConfig);

        Uri GetCustomersUri(CustomerConfig customerConfig);

        Uri GetSuppliersUri(SupplierDownloadConfig customerConfig);

        Uri CreateSalesInvoicesUri(SalesInvoicesConfig salesInvoiceConfig);

        Uri CreateSalesInvoiceLinesUri(SalesInvoicesConfig salesInvoiceConfig);

        Uri PurchaseOrdersUri(PurchaseInvoiceConfig purchaseInvoiceConfig);

        Uri PurchaseOrdersLinesUri(PurchaseInvoiceConfig purchaseInvoiceConfig);

        Uri SalesOrdersUri(SalesOrdersConfig salesOrderConfig);

        Uri SalesOrdersLinesUri(string strHeaderID, SalesOrdersConfig salesOrderConfig);

        Uri CreateSalesCreditsUri(SalesCreditsConfig salesInvoiceConfig);

        Uri CreateSalesCreditsLinesUri(SalesCreditsConfig salesInvoiceConfig);
    }
}
