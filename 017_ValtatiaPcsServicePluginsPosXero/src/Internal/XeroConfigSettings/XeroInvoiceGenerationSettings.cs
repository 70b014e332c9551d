using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal.XeroConfigSettings
{
	/// <summary>
	/// What the sales are grouped by into one invoice.
	/// </summary>
	public enum XeroAggregationKeyFields
	{
		SaleDate,
		RegisterName,
		PaymentProcess
	}

	/// <summary>
	/// The sale totals an invoice line can take its amount from.
	/// </summary>
	public enum XeroInvoiceLineDataSource
	{
		TaxableUndiscounted,
		TaxableDiscounted,
		TaxableDiscountAmount,
		TaxableSurchargesTotal,
		NonTaxUndiscounted,
		NonTaxDiscounted,
		NonTaxDiscountAmount,
		NonTaxSurchargesTotal,
		GiftCardSellTotal,
		CashRounding,
		OversUnders
	}

	/// <summary>
	/// How a sale was paid; a payment line takes the totals of the processes it lists.
	/// </summary>
	public enum XeroPaymentProcess
	{
		Unknown,
		Cash,
		Eft,
		EftSurcharge,
		EftAmex,
		EftAmexSurcharge,
		EftMoto,
		EftMotoSurcharge,
		EftMotoAmex,
		EftMotoAmexSurcharge,
		Cheque,
		Account,
		Voucher,
		GiftCard,
		LoyaltyApp,
		ValtatiaLoyalty,
		OverUnder
	}

	/// <summary>
	/// One invoice line: its tagged description, account and tax code, and the totals it adds up.
	/// </summary>
	public class XeroInvoiceItemLineDefinition
	{
		public string Description { get; set; }
		public string AccountCode { get; set; }
		public string TaxCode { get; set; }
		public List<XeroInvoiceLineDataSource> Sources { get; set; } = new List<XeroInvoiceLineDataSource>();
		public bool Negate { get; set; }
	}

	/// <summary>
	/// One payment line: its tagged description, the account paid into, and the payment processes it adds up.
	/// </summary>
	public class XeroInvoicePaymentLineDefinition
	{
		public string Description { get; set; }
		public string AccountCode { get; set; }
		public List<XeroPaymentProcess> Sources { get; set; } = new List<XeroPaymentProcess>();
		public bool Negate { get; set; }
	}

	/// <summary>
	/// The Xero sales export set up in PCS Manager (PCS config "XeroInvoicingConfiguration", JSON):
	/// the organisation, the default contact, how sales are grouped and the invoice and payment lines.
	/// </summary>
	public class XeroInvoiceGenerationSettings
	{
		public string OrganisationID { get; set; }
		public Guid ContactID { get; set; }
		public string Description { get; set; }
		public bool Aggregate { get; set; }
		public List<XeroAggregationKeyFields> AggregationFields { get; set; } = new List<XeroAggregationKeyFields>();
		public List<XeroInvoiceItemLineDefinition> TemplateItemLines { get; set; } = new List<XeroInvoiceItemLineDefinition>();
		public List<XeroInvoicePaymentLineDefinition> TemplatePaymentLines { get; set; } = new List<XeroInvoicePaymentLineDefinition>();
		public string TrackingCategory1 { get; set; }
		public string TrackingOption1 { get; set; }
		public string TrackingCategory2 { get; set; }
		public string TrackingOption2 { get; set; }

		public static XeroInvoiceGenerationSettings Load(string rawSettings)
		{
			return JsonConvert.DeserializeObject<XeroInvoiceGenerationSettings>(rawSettings) ?? throw new FormatException("The Xero invoicing configuration is empty.");
		}
	}
}
