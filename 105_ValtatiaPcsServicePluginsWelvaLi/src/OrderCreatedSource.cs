/*
 * Holds string constants that name where an order was created. Because each is a const, its value
 * is compiled into every caller that reads it.
 */
using Microsoft.VisualBasic;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    internal static class OrderCreatedSource
    {
        public const string SMS = "SMS";
        public const string Spotless = "Spotless";
        public const string CaterCare = "CaterCare";
        public const string SMSWebsite = "SMSWebsite";
        public const string Shopify = "Shopify";
        public const string WooCommerce = "WooCommerce";
        public const string ExcelUpload = "ExcelUpload";
        public const string ExcelImport = "ExcelImport";
        public const string TemplateImport = "TemplateImport";
    }
}
