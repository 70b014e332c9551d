/*
 * Holds the Business Central endpoint names and OData query strings used to download purchase
 * orders and their lines. Its constructor reads them from the task parameter dictionary, on top of
 * whatever TaskConfigBase reads.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public class PurchaseInvoiceConfig : TaskConfigBase
	{
		private string _PurchaseOrdersEndPoint;
		private string _PurchaseOrdersQueryString;
		private string _PurchaseOrderLinesEndPoint;
		private string _PurchaseOrderLinesQueryString;

		public string PurchaseOrdersEndPoint
		{
			get => _PurchaseOrdersEndPoint; set => _PurchaseOrdersEndPoint = value;
		}
		public string PurchaseOrdersQueryString
		{
			get => _PurchaseOrdersQueryString; set => _PurchaseOrdersQueryString = value;
		}
		public string PurchaseOrderLinesEndPoint
		{
			get => _PurchaseOrderLinesEndPoint; set => _PurchaseOrderLinesEndPoint = value;
		}
		public string PurchaseOrderLinesQueryString
		{
			get => _PurchaseOrderLinesQueryString; set => _PurchaseOrderLinesQueryString = value;
		}
		/// <summary>
		/// Each parameter key is the property name taken with nameof, so renaming a property
		/// changes the task parameter key it expects.
		/// </summary>
		public PurchaseInvoiceConfig(Dictionary<string, string> parameters)
			: base(parameters)
		{
			// Endpoints are read with GetParamString. The query strings below use
			// GetOptionalParamString, so a missing query string becomes an empty string rather
			// than null.
			PurchaseOrdersEndPoint = ParamsHelper.GetParamString(parameters, nameof(PurchaseOrdersEndPoint));
			PurchaseOrdersQueryString = ParamsHelper.GetOptionalParamString(parameters, nameof(PurchaseOrdersQueryString), string.Empty);
			PurchaseOrderLinesEndPoint = ParamsHelper.GetParamString(parameters, nameof(PurchaseOrderLinesEndPoint));
			PurchaseOrderLinesQueryString = ParamsHelper.GetOptionalParamString(parameters, nameof(PurchaseOrderLinesQueryString), string.Empty);
		}
	}
}
