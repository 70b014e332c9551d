using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
	/// <summary>
	/// The DbSmsOrders class is used to access the SMS database Orders table.
	/// </summary>
	public partial class DbSmsOrders : System.ComponentModel.INotifyPropertyChanged
	{

		/// <summary>
		/// Holds the zero-based column position of each order field in one SqlDataReader result
		/// set, looked up once by name so rows can then be read by index. A field whose column is
		/// not in the result set holds -1, so callers must check for -1 before reading that field.
		/// The positions describe only the column layout of the reader they were built from and
		/// must not be reused for a query that returns columns in a different order.
		/// </summary>
		public sealed class Ordinals
		{
			/// <summary>
			/// Gets the ordinal for the FieldOrderID field.
			/// </summary>
			public int FieldOrderID;

			/// <summary>
			/// Gets the ordinal for the FieldEmployeeID field.
			/// </summary>
			public int FieldEmployeeID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderedDate field.
			/// </summary>
			public int FieldOrderedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderInstructions field.
			/// </summary>
			public int FieldOrderInstructions;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPackaged field.
			/// </summary>
			public int FieldOrderPackaged;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPickup field.
			/// </summary>
			public int FieldOrderPickup;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCheckoutDate field.
			/// </summary>
			public int FieldOrderCheckoutDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderInactive field.
			/// </summary>
			public int FieldOrderInactive;

			/// <summary>
			/// Gets the ordinal for the FieldOrderNo field.
			/// </summary>
			public int FieldOrderNo;

			/// <summary>
			/// Gets the ordinal for the FieldOrderHalfPackaged field.
			/// </summary>
			public int FieldOrderHalfPackaged;

			/// <summary>
			/// Gets the ordinal for the FieldCompanyID field.
			/// </summary>
			public int FieldCompanyID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderNote field.
			/// </summary>
			public int FieldOrderNote;

			/// <summary>
			/// Gets the ordinal for the FieldOrderDelivery field.
			/// </summary>
			public int FieldOrderDelivery;

			/// <summary>
			/// Gets the ordinal for the FieldOrderAccountID field.
			/// </summary>
			public int FieldOrderAccountID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderReady field.
			/// </summary>
			public int FieldOrderReady;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExported field.
			/// </summary>
			public int FieldOrderExported;

			/// <summary>
			/// Gets the ordinal for the FieldOrderHookCount field.
			/// </summary>
			public int FieldOrderHookCount;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCartonCount field.
			/// </summary>
			public int FieldOrderCartonCount;

			/// <summary>
			/// Gets the ordinal for the FieldOrderSlip field.
			/// </summary>
			public int FieldOrderSlip;

			/// <summary>
			/// Gets the ordinal for the FieldOrderLockDateTime field.
			/// </summary>
			public int FieldOrderLockDateTime;

			/// <summary>
			/// Gets the ordinal for the FieldOrderLocked field.
			/// </summary>
			public int FieldOrderLocked;

			/// <summary>
			/// Gets the ordinal for the FieldOrderUploaded field.
			/// </summary>
			public int FieldOrderUploaded;

			/// <summary>
			/// Gets the ordinal for the FieldOrderUpdatePackedDate field.
			/// </summary>
			public int FieldOrderUpdatePackedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderItemsOrdered field.
			/// </summary>
			public int FieldOrderItemsOrdered;

			/// <summary>
			/// Gets the ordinal for the FieldOrderItemsPicked field.
			/// </summary>
			public int FieldOrderItemsPicked;

			/// <summary>
			/// Gets the ordinal for the FieldOrderTotal field.
			/// </summary>
			public int FieldOrderTotal;

			/// <summary>
			/// Gets the ordinal for the FieldCreditInvoiceNum field.
			/// </summary>
			public int FieldCreditInvoiceNum;

			/// <summary>
			/// Gets the ordinal for the FieldCreditNote field.
			/// </summary>
			public int FieldCreditNote;

			/// <summary>
			/// Gets the ordinal for the FieldCreditReasonID field.
			/// </summary>
			public int FieldCreditReasonID;

			/// <summary>
			/// Gets the ordinal for the FieldSalesRepID field.
			/// </summary>
			public int FieldSalesRepID;

			/// <summary>
			/// Gets the ordinal for the FieldFreightCompanyID field.
			/// </summary>
			public int FieldFreightCompanyID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderDiscount field.
			/// </summary>
			public int FieldOrderDiscount;

			/// <summary>
			/// Gets the ordinal for the FieldOrdersLocationID field.
			/// </summary>
			public int FieldOrdersLocationID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPrinted field.
			/// </summary>
			public int FieldOrderPrinted;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedDate field.
			/// </summary>
			public int FieldOrderExportedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderSource field.
			/// </summary>
			public int FieldOrderSource;

			/// <summary>
			/// Gets the ordinal for the FieldOrderTotalInc field.
			/// </summary>
			public int FieldOrderTotalInc;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCreditID field.
			/// </summary>
			public int FieldOrderCreditID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderFreshCarton field.
			/// </summary>
			public int FieldOrderFreshCarton;

			/// <summary>
			/// Gets the ordinal for the FieldOrderFrozenCarton field.
			/// </summary>
			public int FieldOrderFrozenCarton;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPalletCount field.
			/// </summary>
			public int FieldOrderPalletCount;

			/// <summary>
			/// Gets the ordinal for the FieldOrderIsFromStore field.
			/// </summary>
			public int FieldOrderIsFromStore;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCreatedSource field.
			/// </summary>
			public int FieldOrderCreatedSource;

			/// <summary>
			/// Gets the ordinal for the FieldOrderIsSync field.
			/// </summary>
			public int FieldOrderIsSync;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedProDoc field.
			/// </summary>
			public int FieldOrderExportedProDoc;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedDateProDoc field.
			/// </summary>
			public int FieldOrderExportedDateProDoc;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedSalesForce field.
			/// </summary>
			public int FieldOrderExportedSalesForce;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedDateSalesForce field.
			/// </summary>
			public int FieldOrderExportedDateSalesForce;

			/// <summary>
			/// Gets the ordinal for the FieldOrderFirstPrintedDateTime field.
			/// </summary>
			public int FieldOrderFirstPrintedDateTime;

			/// <summary>
			/// Gets the ordinal for the FieldSalesForceOrderSFID field.
			/// </summary>
			public int FieldSalesForceOrderSFID;

			/// <summary>
			/// Gets the ordinal for the FieldIsGroupInvoicing field.
			/// </summary>
			public int FieldIsGroupInvoicing;

			/// <summary>
			/// Gets the ordinal for the FieldOrderMYOBInv field.
			/// </summary>
			public int FieldOrderMYOBInv;

			/// <summary>
			/// Gets the ordinal for the FieldOrderRemoteID field.
			/// </summary>
			public int FieldOrderRemoteID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCompanyDiscount field.
			/// </summary>
			public int FieldOrderCompanyDiscount;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPrintedDate field.
			/// </summary>
			public int FieldOrderPrintedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderWeightPicked field.
			/// </summary>
			public int FieldOrderWeightPicked;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPurchaseOrderNo field.
			/// </summary>
			public int FieldOrderPurchaseOrderNo;

			/// <summary>
			/// Gets the ordinal for the FieldOrderConNoteNo field.
			/// </summary>
			public int FieldOrderConNoteNo;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPOAUploaded field.
			/// </summary>
			public int FieldOrderPOAUploaded;

			/// <summary>
			/// Gets the ordinal for the FieldOrderASNUploaded field.
			/// </summary>
			public int FieldOrderASNUploaded;

			/// <summary>
			/// Gets the ordinal for the FieldOrderEmailedDate field.
			/// </summary>
			public int FieldOrderEmailedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderUpdatedDate field.
			/// </summary>
			public int FieldOrderUpdatedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCurrencyCode field.
			/// </summary>
			public int FieldOrderCurrencyCode;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExchangeRate field.
			/// </summary>
			public int FieldOrderExchangeRate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExchangeRateDate field.
			/// </summary>
			public int FieldOrderExchangeRateDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExchangeRateDealNumber field.
			/// </summary>
			public int FieldOrderExchangeRateDealNumber;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExchangeRateLocked field.
			/// </summary>
			public int FieldOrderExchangeRateLocked;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPOReceiveConfirmed field.
			/// </summary>
			public int FieldOrderPOReceiveConfirmed;

			/// <summary>
			/// Gets the ordinal for the FieldOrderProcessed field.
			/// </summary>
			public int FieldOrderProcessed;

			/// <summary>
			/// Gets the ordinal for the FieldOrderProcessedDate field.
			/// </summary>
			public int FieldOrderProcessedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderEmailed field.
			/// </summary>
			public int FieldOrderEmailed;

			/// <summary>
			/// Gets the ordinal for the FieldOrderASNNumber field.
			/// </summary>
			public int FieldOrderASNNumber;

			/// <summary>
			/// Gets the ordinal for the FieldIncotermID field.
			/// </summary>
			public int FieldIncotermID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderEmailNotified field.
			/// </summary>
			public int FieldOrderEmailNotified;

			/// <summary>
			/// Gets the ordinal for the FieldOrderEmailNotifiedDate field.
			/// </summary>
			public int FieldOrderEmailNotifiedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderApplyFreight field.
			/// </summary>
			public int FieldOrderApplyFreight;

			/// <summary>
			/// Gets the ordinal for the FieldOrderBuyerCode field.
			/// </summary>
			public int FieldOrderBuyerCode;

			/// <summary>
			/// Gets the ordinal for the FieldOrderSupplierCode field.
			/// </summary>
			public int FieldOrderSupplierCode;

			/// <summary>
			/// Gets the ordinal for the FieldOrderShipToDCCode field.
			/// </summary>
			public int FieldOrderShipToDCCode;

			/// <summary>
			/// Gets the ordinal for the FieldOrderVersionNo field.
			/// </summary>
			public int FieldOrderVersionNo;

			/// <summary>
			/// Gets the ordinal for the FieldOrderDeliveryDate field.
			/// </summary>
			public int FieldOrderDeliveryDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderLockMachine field.
			/// </summary>
			public int FieldOrderLockMachine;

			/// <summary>
			/// Gets the ordinal for the FieldOrderLockBy field.
			/// </summary>
			public int FieldOrderLockBy;

			/// <summary>
			/// Gets the ordinal for the FieldPaymentTermID field.
			/// </summary>
			public int FieldPaymentTermID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderCreditDays field.
			/// </summary>
			public int FieldOrderCreditDays;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPickSlipPrinted field.
			/// </summary>
			public int FieldOrderPickSlipPrinted;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPickSlipPrintedDate field.
			/// </summary>
			public int FieldOrderPickSlipPrintedDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExcludeReport field.
			/// </summary>
			public int FieldOrderExcludeReport;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPriceReset field.
			/// </summary>
			public int FieldOrderPriceReset;

			/// <summary>
			/// Gets the ordinal for the FieldOrderPriceResetDate field.
			/// </summary>
			public int FieldOrderPriceResetDate;

			/// <summary>
			/// Gets the ordinal for the FieldExternalOrderID field.
			/// </summary>
			public int FieldExternalOrderID;

			/// <summary>
			/// Gets the ordinal for the FieldOrderConfirmationSMS field.
			/// </summary>
			public int FieldOrderConfirmationSMS;

			/// <summary>
			/// Gets the ordinal for the FieldOrderConfirmationSMSDate field.
			/// </summary>
			public int FieldOrderConfirmationSMSDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedBC field.
			/// </summary>
			public int FieldOrderExportedBC;

			/// <summary>
			/// Gets the ordinal for the FieldOrderExportedBCDate field.
			/// </summary>
			public int FieldOrderExportedBCDate;

			/// <summary>
			/// Gets the ordinal for the FieldOrderManualDiscount field.
			/// </summary>
			public int FieldOrderManualDiscount;

			/// <summary>
			/// Gets the ordinal for the FieldOrderTypeID field.
			/// </summary>
			public int FieldOrderTypeID;

			/// <summary>
			/// Gets the ordinal for the FieldLinkedOrderID field.
			/// </summary>
			public int FieldLinkedOrderID;

			/// <summary>
			/// Gets the ordinal for the FieldPickUpLocation field.
			/// </summary>
			public int FieldPickUpLocation;

			/// <summary>
			/// Gets the ordinal for the FieldFuelLevyApplied field.
			/// </summary>
			public int FieldFuelLevyApplied;

			/// <summary>
			/// Gets the ordinal for the FieldExportedSyrelix field.
			/// </summary>
			public int FieldExportedSyrelix;

			/// <summary>
			/// Gets the ordinal for the FieldExportedSyrelixDate field.
			/// </summary>
			public int FieldExportedSyrelixDate;

			/// <summary>
			/// Gets the ordinal for the FieldSyrelixOrderLocked field.
			/// </summary>
			public int FieldSyrelixOrderLocked;


			/// <summary>
			/// Initializes a new instance of the Ordinals class.
			/// </summary>
			/// <param name="reader">The SqlDataReader that will be used to intialize the ordinals.</param>
			public Ordinals(SqlDataReader reader, string fieldPrefix = null)
			{
				// Column names are collected in reader order, so a name's index in this list
				// equals its ordinal in the reader. For example, a result set of OrderID,
				// CompanyID, OrderTotal with no prefix gives FieldOrderID = 0, FieldCompanyID = 1,
				// FieldOrderTotal = 2 and -1 for every other field.
				var validFields = new List<string>();
				// Only the schema is used, so this works before the first Read call and on a
				// result set with no rows. A result set with no columns leaves every field at -1.
				for (var counter = 0; counter < reader.FieldCount; counter++)
				{
					// Names are lower-cased so the lower-case keys below match regardless of how
					// the query spells a column. The prefix is not lower-cased, so it has to be
					// passed in lower case or no prefixed column will match.
					validFields.Add(reader.GetName(counter).ToLower());
				}
				// A null prefix is treated as no prefix. The prefix lets a query with joined
				// tables alias this table's columns, e.g. prefix "o_" maps the column "o_OrderID"
				// to FieldOrderID. IndexOf returns the first match, so if two columns share a
				// name, the left-most one wins. A missing column gives -1 rather than an
				// exception.
				FieldOrderID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderid");
				FieldEmployeeID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "employeeid");
				FieldOrderedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordereddate");
				FieldOrderInstructions = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderinstructions");
				FieldOrderPackaged = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpackaged");
				FieldOrderPickup = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpickup");
				FieldOrderCheckoutDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercheckoutdate");
				FieldOrderInactive = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderinactive");
				FieldOrderNo = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderno");
				FieldOrderHalfPackaged = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderhalfpackaged");
				FieldCompanyID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "companyid");
				FieldOrderNote = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordernote");
				FieldOrderDelivery = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderdelivery");
				FieldOrderAccountID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderaccountid");
				FieldOrderReady = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderready");
				// The match is on the whole name, not a leading part, so "orderexported" never
				// picks up "orderexporteddate" or the other columns that start with it. The same
				// holds for "orderprinted" and "orderprinteddate" and similar pairs.
				FieldOrderExported = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexported");
				FieldOrderHookCount = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderhookcount");
				FieldOrderCartonCount = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercartoncount");
				FieldOrderSlip = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderslip");
				FieldOrderLockDateTime = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderlockdatetime");
				FieldOrderLocked = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderlocked");
				FieldOrderUploaded = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderuploaded");
				FieldOrderUpdatePackedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderupdatepackeddate");
				FieldOrderItemsOrdered = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderitemsordered");
				FieldOrderItemsPicked = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderitemspicked");
				FieldOrderTotal = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordertotal");
				FieldCreditInvoiceNum = validFields.IndexOf((fieldPrefix ?? string.Empty) + "creditinvoicenum");
				FieldCreditNote = validFields.IndexOf((fieldPrefix ?? string.Empty) + "creditnote");
				FieldCreditReasonID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "creditreasonid");
				FieldSalesRepID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "salesrepid");
				FieldFreightCompanyID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "freightcompanyid");
				FieldOrderDiscount = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderdiscount");
				FieldOrdersLocationID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderslocationid");
				FieldOrderPrinted = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderprinted");
				FieldOrderExportedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexporteddate");
				FieldOrderSource = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordersource");
				FieldOrderTotalInc = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordertotalinc");
				FieldOrderCreditID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercreditid");
				FieldOrderFreshCarton = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderfreshcarton");
				FieldOrderFrozenCarton = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderfrozencarton");
				FieldOrderPalletCount = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpalletcount");
				FieldOrderIsFromStore = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderisfromstore");
				FieldOrderCreatedSource = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercreatedsource");
				FieldOrderIsSync = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderissync");
				FieldOrderExportedProDoc = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedprodoc");
				FieldOrderExportedDateProDoc = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexporteddateprodoc");
				FieldOrderExportedSalesForce = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedsalesforce");
				FieldOrderExportedDateSalesForce = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexporteddatesalesforce");
				FieldOrderFirstPrintedDateTime = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderfirstprinteddatetime");
				FieldSalesForceOrderSFID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "salesforceordersfid");
				FieldIsGroupInvoicing = validFields.IndexOf((fieldPrefix ?? string.Empty) + "isgroupinvoicing");
				FieldOrderMYOBInv = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordermyobinv");
				FieldOrderRemoteID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderremoteid");
				FieldOrderCompanyDiscount = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercompanydiscount");
				FieldOrderPrintedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderprinteddate");
				FieldOrderWeightPicked = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderweightpicked");
				FieldOrderPurchaseOrderNo = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpurchaseorderno");
				FieldOrderConNoteNo = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderconnoteno");
				FieldOrderPOAUploaded = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpoauploaded");
				FieldOrderASNUploaded = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderasnuploaded");
				FieldOrderEmailedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderemaileddate");
				FieldOrderUpdatedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderupdateddate");
				FieldOrderCurrencyCode = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercurrencycode");
				FieldOrderExchangeRate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangerate");
				FieldOrderExchangeRateDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangeratedate");
				FieldOrderExchangeRateDealNumber = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangeratedealnumber");
				FieldOrderExchangeRateLocked = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangeratelocked");
				FieldOrderPOReceiveConfirmed = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderporeceiveconfirmed");
				FieldOrderProcessed = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderprocessed");
				FieldOrderProcessedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderprocesseddate");
				FieldOrderEmailed = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderemailed");
				FieldOrderASNNumber = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderasnnumber");
				FieldIncotermID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "incotermid");
				FieldOrderEmailNotified = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderemailnotified");
				FieldOrderEmailNotifiedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderemailnotifieddate");
				FieldOrderApplyFreight = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderapplyfreight");
				FieldOrderBuyerCode = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderbuyercode");
				FieldOrderSupplierCode = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordersuppliercode");
				FieldOrderShipToDCCode = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordershiptodccode");
				FieldOrderVersionNo = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderversionno");
				FieldOrderDeliveryDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderdeliverydate");
				FieldOrderLockMachine = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderlockmachine");
				FieldOrderLockBy = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderlockby");
				FieldPaymentTermID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "paymenttermid");
				FieldOrderCreditDays = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordercreditdays");
				FieldOrderPickSlipPrinted = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpickslipprinted");
				FieldOrderPickSlipPrintedDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpickslipprinteddate");
				FieldOrderExcludeReport = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexcludereport");
				FieldOrderPriceReset = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpricereset");
				FieldOrderPriceResetDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderpriceresetdate");
				FieldExternalOrderID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "externalorderid");
				FieldOrderConfirmationSMS = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderconfirmationsms");
				FieldOrderConfirmationSMSDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderconfirmationsmsdate");
				FieldOrderExportedBC = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedbc");
				FieldOrderExportedBCDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedbcdate");
				FieldOrderManualDiscount = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordermanualdiscount");
				FieldOrderTypeID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "ordertypeid");
				FieldLinkedOrderID = validFields.IndexOf((fieldPrefix ?? string.Empty) + "linkedorderid");
				FieldPickUpLocation = validFields.IndexOf((fieldPrefix ?? string.Empty) + "pickuplocation");
				FieldFuelLevyApplied = validFields.IndexOf((fieldPrefix ?? string.Empty) + "fuellevyapplied");
				FieldExportedSyrelix = validFields.IndexOf((fieldPrefix ?? string.Empty) + "exportedsyrelix");
				FieldExportedSyrelixDate = validFields.IndexOf((fieldPrefix ?? string.Empty) + "exportedsyrelixdate");
				FieldSyrelixOrderLocked = validFields.IndexOf((fieldPrefix ?? string.Empty) + "syrelixorderlocked");
			}
		}

		/// <summary>
		/// Counts of rows inserted, updated and deleted by one batch of changes, with their sum.
		/// </summary>
		public struct Changes
		{
			/// <summary>
			/// Always the sum of the three counts below as they were given to the constructor. A
			/// default instance has all four values at zero.
			/// </summary>
			public readonly int Total;
			public readonly int Inserted;
			public readonly int Updated;
			public readonly int Deleted;

			/// <summary>
			/// Counts are taken as given, and negative values are not rejected.
			/// </summary>
			public Changes(int insertedCount, int updatedCount, int deletedCount)
			{
				// For example, 3 inserted, 2 updated and 1 deleted give a Total of 6. The addition
				// is unchecked by default, so a sum past int.MaxValue wraps to a negative number
				// instead of throwing.
				Total = insertedCount + updatedCount + deletedCount;
				Inserted = insertedCount;
				Updated = updatedCount;
				Deleted = deletedCount;
			}
		}
	}
}
