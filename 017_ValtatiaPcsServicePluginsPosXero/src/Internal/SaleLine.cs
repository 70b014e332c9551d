/*
 * Turns one sale product row into a priced line. It normalises quantity and sign, computes the
 * undiscounted total as unit price times quantity, and subtracts a percentage discount when the
 * sale's discount type and the config allow it. Rounding to cents happens on whole-line amounts,
 * and ex-tax is backed out of inc-tax at the configured rate. CheckIsDiscountable gates both the
 * discounted unit price and the discount amount, so the two agree on whether a discount applies.
 */
using System;
using Valtatia.PcsServicePlugins.PosExoSaleExport;
using DbPcsSaleProduct = Valtatia.PcsServicePlugins.PosExoSaleExport.DbPcsSalesProduct;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal class SaleLine
	{
		public int LineNum { get; }
		public string ProductPLU { get; }
		public string Description { get; }
		public decimal Quantity { get; }
		public bool IsRefund { get; }
		public bool Taxable { get; }
		public bool WeightBased { get; }
		public bool IsGiftCardSale { get; }
		public bool IsSurcharge { get; }
		public bool IsDiscountable { get; }
		public decimal UnitPriceUndiscountedIncTax { get; }
		public decimal UnitPriceDiscountedIncTax { get; }
		public Money LineTotalUndiscounted { get; }
		public Money DiscountAmount { get; }
		public Money LineTotalDiscounted { get; }

		public DbPcsSaleProduct SaleProduct { get; }

		public SaleLine(
			DbPcsSaleProduct line,
			DbPcsDiscountType discountType,
			decimal unitPriceUndiscountedIncTaxValue,
			SaleConfig config)
		{
			// Fix the sign for weighted products
			decimal lineQty = line.fldSaleProductWeightBased.GetValueOrDefault()
				? Math.Abs(line.fldSaleProductWeight) * line.fldSaleProductQuantity
				: line.fldSaleProductQuantity;

			// Negation rules:
			// * Assume the sign of the weight is right
			// * If the weight is not right then the quantity should be made to match the weight instead
			// * Both weight and quantity should have the same sign in the end
			if (!(line.fldSaleProductWeight < 0m && lineQty < 0m))
			{
				// Only a negative weight paired with a positive quantity is flipped. For example,
				// weight -0.5 and quantity 2 give 0.5 x 2 = 1, then -1. A positive weight with a
				// negative quantity stays negative.
				if (line.fldSaleProductWeight < 0m && lineQty > 0m)
				{
					lineQty = -lineQty;
				}
			}

			LineNum = line.fldSaleProductID;
			ProductPLU = line.ProductPLU;
			Description = line.fldSaleProductDescription;
			Quantity = lineQty;
			// Decided from the final sign, so a zero quantity counts as a sale.
			IsRefund = lineQty < 0;
			Taxable = line.Taxable.GetValueOrDefault();
			WeightBased = line.fldSaleProductWeightBased.GetValueOrDefault();
			// Case-insensitive, and throws NullReferenceException if ProductPLU is null.
			IsGiftCardSale = line.ProductPLU.Equals("GIFTCARD", StringComparison.OrdinalIgnoreCase) ||
								line.ProductPLU.Equals("ADDGIFTCARD", StringComparison.OrdinalIgnoreCase);
			IsSurcharge = line.IsSurchargeRow.GetValueOrDefault();
			IsDiscountable = line.IsDiscountable.GetValueOrDefault(true);
			UnitPriceUndiscountedIncTax = unitPriceUndiscountedIncTaxValue;
			// The percentage is applied as a fraction: 0.1 turns a 5.00 unit price into 4.50. This
			// unit price is not rounded and does not feed the line totals, which come from
			// GetDiscountAmount.
			if (discountType != null && line?.fldSaleProductPrice != null && (discountType?.fldDiscountTypePercentage ?? 0.0M) != 0.0M && CheckIsDiscountable(line, config))
			{
				UnitPriceDiscountedIncTax = unitPriceUndiscountedIncTaxValue - unitPriceUndiscountedIncTaxValue * (discountType?.fldDiscountTypePercentage ?? 0.0M);
			}
			else
			{
				UnitPriceDiscountedIncTax = unitPriceUndiscountedIncTaxValue;
			}
			LineTotalUndiscounted = CalculateLineTotal(unitPriceUndiscountedIncTaxValue, lineQty, line.Taxable.GetValueOrDefault(), config.TaxRate);
			DiscountAmount = GetDiscountAmount(LineTotalUndiscounted.IncTax, discountType, line, config);
			// The discounted total is the undiscounted total minus the discount, component by
			// component, so it inherits both splits.
			LineTotalDiscounted = LineTotalUndiscounted - DiscountAmount;

			SaleProduct = line;
		}

		public override string ToString() =>
			$"{(!IsRefund ? Quantity : -Quantity):N3} x \"{Description}\" @ {UnitPriceDiscountedIncTax:C2}/{(WeightBased ? "kg" : "ea")} = {LineTotalDiscounted.IncTax:C2}";

		private static Money CalculateLineTotal(decimal unitPriceInc, decimal quantity, bool taxable, decimal taxRate)
		{
			// Example at rate 0.1: 3 x 3.33 = 9.99 inc, 9.99 / 1.1 = 9.0818 rounds to 9.08 ex, and
			// tax is 0.91. Tax is the remainder, so ExTax + Tax always equals IncTax.
			decimal resultIncTax = RoundMoneyToWholeCents(unitPriceInc * quantity);
			decimal resultExTax = taxable ? RoundMoneyToWholeCents(resultIncTax / (1m + taxRate)) : resultIncTax;
			decimal resultTax = resultIncTax - resultExTax;

			return new Money(resultExTax, resultTax, resultIncTax);
		}

		private static Money GetDiscountAmount(decimal lineTotalUndiscountedIncTax, DbPcsDiscountType discountType, DbPcsSaleProduct saleProduct, SaleConfig config)
		{
			decimal discountIncTax = 0.0m;
			decimal discountExTax = 0.0m;
			decimal discountTax = 0.0m;

			// Same gate as the constructor's discounted unit price.
			if (discountType != null && (discountType?.fldDiscountTypePercentage ?? 0.0M) != 0.0M && CheckIsDiscountable(saleProduct, config))
			{
				// Round the amount we discount for the entire line rather than discounting and then rounding each individual line
				discountIncTax = RoundMoneyToWholeCents(lineTotalUndiscountedIncTax * (discountType?.fldDiscountTypePercentage ?? 0.0M));
				// Ex-tax is taken from the unrounded discount, not from discountIncTax. For
				// example, 9.99 at 0.1 gives 0.999, so inc is 1.00, ex is 0.908 rounded to 0.91,
				// and tax is 0.09. That leaves a discounted line of 8.17 + 0.82 = 8.99.
				discountExTax = saleProduct.Taxable.GetValueOrDefault() ? RoundMoneyToWholeCents(lineTotalUndiscountedIncTax * (discountType?.fldDiscountTypePercentage ?? 0.0M) / (1.0m + config.TaxRate)) : discountIncTax;
				discountTax = discountIncTax - discountExTax;
			}

			return new Money(discountExTax, discountTax, discountIncTax);
		}

		/// <summary>
		/// Returns false at the first rule that excludes the row. The markdown, price-break and kit
		/// rules apply only when their config flag is set, while the account product and surcharge
		/// exclusions always apply. A missing IsDiscountable value counts as discountable.
		/// </summary>
		private static bool CheckIsDiscountable(DbPcsSaleProduct saleProduct, SaleConfig config)
		{
			if (config.NoDiscountOnMarkdowns)
			{
				if (saleProduct.fldSaleProductPriceOrg.HasValue)
				{
					// A markdown is any price that differs from the original by more than half a
					// cent: 4.99 against 5.00 is excluded, while 5.004 against 5.00 is not.
					if (Math.Abs(saleProduct.fldSaleProductPrice - saleProduct.fldSaleProductPriceOrg.Value) > 0.005m)
					{
						return false;
					}
				}
			}

			if (config.NoDiscountOnPriceBreak)
			{
				if (saleProduct.IsPriceBreak.GetValueOrDefault())
				{
					return false;
				}
			}

			if (config.NoDiscountOnKits)
			{
				// A kit itself and any row with a parent row are both treated as kit parts.
				if (saleProduct.PosKitID != null || saleProduct.ParentSaleProductID != null)
				{
					return false;
				}
			}

			// Plain string equality, so this check is case-sensitive, unlike the gift-card check.
			if (saleProduct.ProductPLU == config.DefaultSaleAccountProduct)
			{
				return false;
			}
			if (saleProduct.IsSurchargeRow.GetValueOrDefault())
			{
				return false;
			}

			return saleProduct.IsDiscountable.GetValueOrDefault(true);
		}

		// Bankers rounding to 2dp happens automatically
		private static decimal RoundMoneyToWholeCents(decimal value) => Math.Round(value, 2, MidpointRounding.ToEven);
	}
}
