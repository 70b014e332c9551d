/*
 * Holds the fields read from one inbound EDI order interchange, together with its order lines in
 * EdiOrderDetail. The constructor sets most string fields to empty text and creates an empty
 * detail list, so callers can append lines without a null check. The buyer contact strings are not
 * initialised and start as null. The date, total and enum fields start at their default values.
 * The OpenText document id is fixed at construction and can only be read afterwards.
 */
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
	public class EdiInterchange
	{
		private readonly string _openTextDocumentId;
		/// <summary>
		/// The buyer name, phone, email and fax strings are left out here and start as null.
		/// </summary>
		public EdiInterchange(string openTextDocumentID)
		{
			this._openTextDocumentId = openTextDocumentID;
			this.InterchangeControlRefFrom = "";
			this.InterchangeControlRefTo = "";
			this.EdiAddressSender = "";
			this.EdiAddressReceiver = "";
			this.EdiMessageNo = "";
			this.EdiControlActionCode = "";
			this.ShipToDcNumber = "";
			this.VendorNo = "";
			this.BuyerCode = "";
			this.OrderNumber = "";
			this.OrderVersionNumber = "";
			this.OrderDetails = new List<EdiOrderDetail>();
		}

		// Interchange Header
		public string InterchangeControlRefFrom { get; set; }
		public string InterchangeControlRefTo { get; set; }
		public string EdiAddressSender { get; set; }
		public string EdiAddressReceiver { get; set; }

		// Message Header and Trailer
		public string EdiMessageNo { get; set; }
		/// <summary>
		/// Neither enum property is set here, so both start at the enum value 0.
		/// </summary>
		public EdiMessageType EdiMessageType { get; set; }
		public EdiOrderState EdiPoStatus { get; set; }

		// PCS custom segment
		public string EdiControlActionCode { get; set; }
		
		public string ShipToDcNumber { get; set; }
		
		// name and address         CUSTOMER AS VENDOR
		public string VendorNo { get; set; }
		
		// name and address         BUYER (CUSTOMER) AS BUYER
		public string BuyerCode { get; set; }
		
		// Order Identification           
		public string OrderNumber { get; set; }
		
		public string OrderVersionNumber { get; set; }
		
		// date/time/period  
		public DateTime OrderDate { get; set; }
		
		// Shipping Details
		public DateTime DeliveryDate { get; set; }
		
		public List<EdiOrderDetail> OrderDetails { get; set; }
		
		// Message Summary
		public decimal TotalValue { get; set; }

		public string BuyerName { get; set; }
		public string BuyerPhoneNumber { get; set; }
		public string BuyerEmailAddress { get; set; }
		public string BuyerFaxNumber { get; set; }

		// Non edi field, it is used to fetch data
		public long SmsOrderID { get; set; }
		public string OpenTextDocumentID => this._openTextDocumentId;
	}

	/// <summary>
	/// One order line. Its string properties start empty, and its numeric ones start at 0.
	/// </summary>
	public class EdiOrderDetail
	{
		public int LineNo { get; set; }
		public long Gtin { get; set; }
		public string ItemRefNo { get; set; } = "";
		public string VendorItemRefNo { get; set; } = "";
		public decimal Quantity { get; set; }
		public string Uom { get; set; } = "";
		public decimal UnitPriceGst { get; set; }
		public decimal UnitPriceExGst { get; set; }
		public int UnitPerLayer { get; set; }
		public int LayerPerPallet { get; set; }
		public string ConsumerUnit { get; set; } = "";
	}
}
