/*
 * Settings read by SaleLine: the tax rate used to split inc-tax totals, and the kinds of product
 * excluded from a sale-wide percentage discount.
 */
namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal class SaleConfig
	{
		public long DefaultCustomerID { get; set; }
		public decimal TaxRate { get; set; } = 0.1m;

		public bool NoDiscountOnMarkdowns { get; set; } = true;
		public bool NoDiscountOnPriceBreak { get; set; } = true;
		public bool NoDiscountOnKits { get; set; } = true;
		public string DefaultSaleAccountProduct { get; set; } = "ACCOUNT";
	}
}
