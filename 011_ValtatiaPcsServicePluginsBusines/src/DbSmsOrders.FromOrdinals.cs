/*
 * Fills a DbSmsOrders instance from the row a SqlDataReader is currently positioned on, using an
 * Ordinals object that supplies one column index per field. Each field has its own index check, so
 * a query that returns only some columns leaves the other fields at whatever they were initialised
 * with instead of failing. Values are converted with the Visual Basic runtime's Conversions
 * helpers, and most nullable columns are tested with IsDBNull first so that a database NULL
 * becomes a null field. The caller must already have called Read and got true, and the constructor
 * neither advances nor closes the reader.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public partial class DbSmsOrders : INotifyPropertyChanged
	{

		/// <summary>Creates a new <b>DbSmsOrders</b> instance.</summary>
		public DbSmsOrders(SqlDataReader drReader, Ordinals oOrdinals)
		  {
			// A negative ordinal marks a column the query did not return, and only indexes above
			// -1 are read. For example, with FieldOrderID = 0 the first column is converted into
			// m_intOrderID, while with FieldOrderID = -1 the field is left untouched.
			if (oOrdinals.FieldOrderID > -1)
			  m_intOrderID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderID]);
			// Columns are read in the fixed order of these statements, not in ordinal order, so
			// the reader must allow random column access. With CommandBehavior.SequentialAccess, a
			// column whose ordinal is lower than one already read could not be read. The m_ fields
			// are written directly rather than through properties, so no property setter code runs
			// while the object is built.
			if (oOrdinals.FieldEmployeeID > -1)
			  m_intEmployeeID = Conversions.ToInteger(drReader[oOrdinals.FieldEmployeeID]);
			// OrderedDate has no IsDBNull test, like OrderID, EmployeeID, OrderInstructions and
			// the flags up to OrderHalfPackaged, so queries that include these columns are
			// expected to return a value for them.
			if (oOrdinals.FieldOrderedDate > -1)
			  m_dOrderedDate = Conversions.ToDate(drReader[oOrdinals.FieldOrderedDate]);
			if (oOrdinals.FieldOrderInstructions > -1)
			  m_strOrderInstructions = Conversions.ToString(drReader[oOrdinals.FieldOrderInstructions]);
			// Conversions.ToBoolean takes a boxed bool from a bit column as it is, and it also
			// converts numbers, where any non-zero value becomes true.
			if (oOrdinals.FieldOrderPackaged > -1)
			  m_blnOrderPackaged = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPackaged]);
			if (oOrdinals.FieldOrderPickup > -1)
			  m_blnOrderPickup = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPickup]);
			// CheckoutDate is stored in a non-nullable DateTime, unlike most of the later date
			// columns, which use DateTime? and can be null.
			if (oOrdinals.FieldOrderCheckoutDate > -1)
			  m_dOrderCheckoutDate = Conversions.ToDate(drReader[oOrdinals.FieldOrderCheckoutDate]);
			if (oOrdinals.FieldOrderInactive > -1)
			  m_blnOrderInactive = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderInactive]);
			if (oOrdinals.FieldOrderNo > -1)
			  m_strOrderNo = Conversions.ToString(drReader[oOrdinals.FieldOrderNo]);
			if (oOrdinals.FieldOrderHalfPackaged > -1)
			  m_blnOrderHalfPackaged = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderHalfPackaged]);
			// This is the nullable pattern used from here on: IsDBNull chooses between an int?
			// holding the converted value and an empty int?. A column value of 42 gives
			// m_intCompanyID = 42, and a NULL gives a field whose HasValue is false instead of a
			// conversion attempt.
			if (oOrdinals.FieldCompanyID > -1)
			  m_intCompanyID = !drReader.IsDBNull(oOrdinals.FieldCompanyID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldCompanyID])) : new int?();
			// OrderNote and OrderDelivery have no IsDBNull guard, unlike the nullable column just
			// before them, so they depend on the column being non-null.
			if (oOrdinals.FieldOrderNote > -1)
			  m_strOrderNote = Conversions.ToString(drReader[oOrdinals.FieldOrderNote]);
			if (oOrdinals.FieldOrderDelivery > -1)
			  m_blnOrderDelivery = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDelivery]);
			// This is the string pattern: on DBNull the conditional yields null, and
			// Conversions.ToString(null) returns null. A NULL column therefore leaves
			// m_strOrderAccountID null rather than an empty string, and any other value is stored
			// in its string form.
			if (oOrdinals.FieldOrderAccountID > -1)
			  m_strOrderAccountID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderAccountID) ? null : drReader[oOrdinals.FieldOrderAccountID]);
			// Nullable flags such as OrderReady have three states: true, false, and no value for a
			// database NULL. Code that reads them has to check HasValue before using Value.
			if (oOrdinals.FieldOrderReady > -1)
			  m_blnOrderReady = !drReader.IsDBNull(oOrdinals.FieldOrderReady) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderReady])) : new bool?();
			if (oOrdinals.FieldOrderExported > -1)
			  m_blnOrderExported = !drReader.IsDBNull(oOrdinals.FieldOrderExported) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExported])) : new bool?();
			// Hook and carton counts are int?, so a NULL count stays distinct from a stored zero.
			if (oOrdinals.FieldOrderHookCount > -1)
			  m_intOrderHookCount = !drReader.IsDBNull(oOrdinals.FieldOrderHookCount) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldOrderHookCount])) : new int?();
			if (oOrdinals.FieldOrderCartonCount > -1)
			  m_intOrderCartonCount = !drReader.IsDBNull(oOrdinals.FieldOrderCartonCount) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldOrderCartonCount])) : new int?();
			if (oOrdinals.FieldOrderSlip > -1)
			  m_blnOrderSlip = !drReader.IsDBNull(oOrdinals.FieldOrderSlip) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderSlip])) : new bool?();
			// The lock timestamp uses the same guarded pattern with DateTime?, and
			// Conversions.ToDate accepts a DateTime value as it is.
			if (oOrdinals.FieldOrderLockDateTime > -1)
			  m_dOrderLockDateTime = !drReader.IsDBNull(oOrdinals.FieldOrderLockDateTime) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderLockDateTime])) : new DateTime?();
			if (oOrdinals.FieldOrderLocked > -1)
			  m_blnOrderLocked = !drReader.IsDBNull(oOrdinals.FieldOrderLocked) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderLocked])) : new bool?();
			if (oOrdinals.FieldOrderUploaded > -1)
			  m_blnOrderUploaded = !drReader.IsDBNull(oOrdinals.FieldOrderUploaded) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderUploaded])) : new bool?();
			if (oOrdinals.FieldOrderUpdatePackedDate > -1)
			  m_dOrderUpdatePackedDate = !drReader.IsDBNull(oOrdinals.FieldOrderUpdatePackedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderUpdatePackedDate])) : new DateTime?();
			// Quantity and amount columns go through Conversions.ToDecimal into Decimal?, so a
			// decimal column keeps its exact value without passing through a floating-point type.
			if (oOrdinals.FieldOrderItemsOrdered > -1)
			  m_decOrderItemsOrdered = !drReader.IsDBNull(oOrdinals.FieldOrderItemsOrdered) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemsOrdered])) : new Decimal?();
			if (oOrdinals.FieldOrderItemsPicked > -1)
			  m_decOrderItemsPicked = !drReader.IsDBNull(oOrdinals.FieldOrderItemsPicked) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemsPicked])) : new Decimal?();
			if (oOrdinals.FieldOrderTotal > -1)
			  m_decOrderTotal = !drReader.IsDBNull(oOrdinals.FieldOrderTotal) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderTotal])) : new Decimal?();
			// The credit invoice number and credit note use the string pattern, so each is either
			// null or the column's text.
			if (oOrdinals.FieldCreditInvoiceNum > -1)
			  m_strCreditInvoiceNum = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCreditInvoiceNum) ? null : drReader[oOrdinals.FieldCreditInvoiceNum]);
			if (oOrdinals.FieldCreditNote > -1)
			  m_strCreditNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCreditNote) ? null : drReader[oOrdinals.FieldCreditNote]);
			if (oOrdinals.FieldCreditReasonID > -1)
			  m_intCreditReasonID = !drReader.IsDBNull(oOrdinals.FieldCreditReasonID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldCreditReasonID])) : new int?();
			if (oOrdinals.FieldSalesRepID > -1)
			  m_intSalesRepID = !drReader.IsDBNull(oOrdinals.FieldSalesRepID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldSalesRepID])) : new int?();
			if (oOrdinals.FieldFreightCompanyID > -1)
			  m_intFreightCompanyID = !drReader.IsDBNull(oOrdinals.FieldFreightCompanyID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldFreightCompanyID])) : new int?();
			if (oOrdinals.FieldOrderDiscount > -1)
			  m_decOrderDiscount = !drReader.IsDBNull(oOrdinals.FieldOrderDiscount) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDiscount])) : new Decimal?();
			if (oOrdinals.FieldOrdersLocationID > -1)
			  m_intOrdersLocationID = !drReader.IsDBNull(oOrdinals.FieldOrdersLocationID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldOrdersLocationID])) : new int?();
			if (oOrdinals.FieldOrderPrinted > -1)
			  m_blnOrderPrinted = !drReader.IsDBNull(oOrdinals.FieldOrderPrinted) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPrinted])) : new bool?();
			if (oOrdinals.FieldOrderExportedDate > -1)
			  m_dOrderExportedDate = !drReader.IsDBNull(oOrdinals.FieldOrderExportedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedDate])) : new DateTime?();
			if (oOrdinals.FieldOrderSource > -1)
			  m_strOrderSource = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderSource) ? null : drReader[oOrdinals.FieldOrderSource]);
			if (oOrdinals.FieldOrderTotalInc > -1)
			  m_decOrderTotalInc = !drReader.IsDBNull(oOrdinals.FieldOrderTotalInc) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderTotalInc])) : new Decimal?();
			// OrderCreditID is converted with Conversions.ToDecimal into a Decimal? field, so in
			// this class it is a decimal rather than an int.
			if (oOrdinals.FieldOrderCreditID > -1)
			  m_decOrderCreditID = !drReader.IsDBNull(oOrdinals.FieldOrderCreditID) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderCreditID])) : new Decimal?();
			if (oOrdinals.FieldOrderFreshCarton > -1)
			  m_intOrderFreshCarton = !drReader.IsDBNull(oOrdinals.FieldOrderFreshCarton) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldOrderFreshCarton])) : new int?();
			if (oOrdinals.FieldOrderFrozenCarton > -1)
			  m_intOrderFrozenCarton = !drReader.IsDBNull(oOrdinals.FieldOrderFrozenCarton) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldOrderFrozenCarton])) : new int?();
			if (oOrdinals.FieldOrderPalletCount > -1)
			  m_intOrderPalletCount = !drReader.IsDBNull(oOrdinals.FieldOrderPalletCount) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldOrderPalletCount])) : new int?();
			// OrderIsFromStore is a nullable flag, so a NULL here stays different from false.
			if (oOrdinals.FieldOrderIsFromStore > -1)
			  m_blnOrderIsFromStore = !drReader.IsDBNull(oOrdinals.FieldOrderIsFromStore) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderIsFromStore])) : new bool?();
			if (oOrdinals.FieldOrderCreatedSource > -1)
			  m_strOrderCreatedSource = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderCreatedSource) ? null : drReader[oOrdinals.FieldOrderCreatedSource]);
			if (oOrdinals.FieldOrderIsSync > -1)
			  m_blnOrderIsSync = !drReader.IsDBNull(oOrdinals.FieldOrderIsSync) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderIsSync])) : new bool?();
			if (oOrdinals.FieldOrderExportedProDoc > -1)
			  m_blnOrderExportedProDoc = !drReader.IsDBNull(oOrdinals.FieldOrderExportedProDoc) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExportedProDoc])) : new bool?();
			if (oOrdinals.FieldOrderExportedDateProDoc > -1)
			  m_dOrderExportedDateProDoc = !drReader.IsDBNull(oOrdinals.FieldOrderExportedDateProDoc) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedDateProDoc])) : new DateTime?();
			if (oOrdinals.FieldOrderExportedSalesForce > -1)
			  m_blnOrderExportedSalesForce = !drReader.IsDBNull(oOrdinals.FieldOrderExportedSalesForce) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExportedSalesForce])) : new bool?();
			if (oOrdinals.FieldOrderExportedDateSalesForce > -1)
			  m_dOrderExportedDateSalesForce = !drReader.IsDBNull(oOrdinals.FieldOrderExportedDateSalesForce) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedDateSalesForce])) : new DateTime?();
			if (oOrdinals.FieldOrderFirstPrintedDateTime > -1)
			  m_dOrderFirstPrintedDateTime = !drReader.IsDBNull(oOrdinals.FieldOrderFirstPrintedDateTime) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderFirstPrintedDateTime])) : new DateTime?();
			// The stored identifier is kept as text, with null standing for a database NULL.
			if (oOrdinals.FieldSalesForceOrderSFID > -1)
			  m_strSalesForceOrderSFID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSalesForceOrderSFID) ? null : drReader[oOrdinals.FieldSalesForceOrderSFID]);
			if (oOrdinals.FieldIsGroupInvoicing > -1)
			  m_blnIsGroupInvoicing = !drReader.IsDBNull(oOrdinals.FieldIsGroupInvoicing) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldIsGroupInvoicing])) : new bool?();
			if (oOrdinals.FieldOrderMYOBInv > -1)
			  m_strOrderMYOBInv = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderMYOBInv) ? null : drReader[oOrdinals.FieldOrderMYOBInv]);
			// The remote ID bypasses the Conversions helpers. After the IsDBNull test, the boxed
			// value is fetched through RuntimeHelpers.GetObjectValue and unboxed with a direct
			// Guid cast. The column must therefore return a System.Guid, such as a
			// uniqueidentifier, because unboxing any other type throws InvalidCastException.
			if (oOrdinals.FieldOrderRemoteID > -1)
			  m_gOrderRemoteID = !drReader.IsDBNull(oOrdinals.FieldOrderRemoteID) ? new Guid?(RuntimeHelpers.GetObjectValue(drReader[oOrdinals.FieldOrderRemoteID]) == null ? new Guid() : (Guid) RuntimeHelpers.GetObjectValue(drReader[oOrdinals.FieldOrderRemoteID])) : new Guid?();
			// The company discount is a Decimal? that is null for a NULL column and otherwise
			// holds the converted amount.
			if (oOrdinals.FieldOrderCompanyDiscount > -1)
			  m_decOrderCompanyDiscount = !drReader.IsDBNull(oOrdinals.FieldOrderCompanyDiscount) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderCompanyDiscount])) : new Decimal?();
			if (oOrdinals.FieldOrderPrintedDate > -1)
			  m_dOrderPrintedDate = !drReader.IsDBNull(oOrdinals.FieldOrderPrintedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderPrintedDate])) : new DateTime?();
			if (oOrdinals.FieldOrderWeightPicked > -1)
			  m_decOrderWeightPicked = !drReader.IsDBNull(oOrdinals.FieldOrderWeightPicked) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderWeightPicked])) : new Decimal?();
			if (oOrdinals.FieldOrderPurchaseOrderNo > -1)
			  m_strOrderPurchaseOrderNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderPurchaseOrderNo) ? null : drReader[oOrdinals.FieldOrderPurchaseOrderNo]);
			if (oOrdinals.FieldOrderConNoteNo > -1)
			  m_strOrderConNoteNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderConNoteNo) ? null : drReader[oOrdinals.FieldOrderConNoteNo]);
			if (oOrdinals.FieldOrderPOAUploaded > -1)
			  m_blnOrderPOAUploaded = !drReader.IsDBNull(oOrdinals.FieldOrderPOAUploaded) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPOAUploaded])) : new bool?();
			if (oOrdinals.FieldOrderASNUploaded > -1)
			  m_blnOrderASNUploaded = !drReader.IsDBNull(oOrdinals.FieldOrderASNUploaded) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderASNUploaded])) : new bool?();
			if (oOrdinals.FieldOrderEmailedDate > -1)
			  m_dOrderEmailedDate = !drReader.IsDBNull(oOrdinals.FieldOrderEmailedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderEmailedDate])) : new DateTime?();
			if (oOrdinals.FieldOrderUpdatedDate > -1)
			  m_dOrderUpdatedDate = !drReader.IsDBNull(oOrdinals.FieldOrderUpdatedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderUpdatedDate])) : new DateTime?();
			// The currency code, exchange rate, rate date, deal number and rate-locked flag are
			// each read on their own, and nothing here checks that they are present together. A
			// row can therefore produce a rate with a null currency code.
			if (oOrdinals.FieldOrderCurrencyCode > -1)
			  m_strOrderCurrencyCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderCurrencyCode) ? null : drReader[oOrdinals.FieldOrderCurrencyCode]);
			if (oOrdinals.FieldOrderExchangeRate > -1)
			  m_decOrderExchangeRate = !drReader.IsDBNull(oOrdinals.FieldOrderExchangeRate) ? new Decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldOrderExchangeRate])) : new Decimal?();
			if (oOrdinals.FieldOrderExchangeRateDate > -1)
			  m_dOrderExchangeRateDate = !drReader.IsDBNull(oOrdinals.FieldOrderExchangeRateDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderExchangeRateDate])) : new DateTime?();
			if (oOrdinals.FieldOrderExchangeRateDealNumber > -1)
			  m_strOrderExchangeRateDealNumber = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderExchangeRateDealNumber) ? null : drReader[oOrdinals.FieldOrderExchangeRateDealNumber]);
			if (oOrdinals.FieldOrderExchangeRateLocked > -1)
			  m_blnOrderExchangeRateLocked = !drReader.IsDBNull(oOrdinals.FieldOrderExchangeRateLocked) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExchangeRateLocked])) : new bool?();
			if (oOrdinals.FieldOrderPOReceiveConfirmed > -1)
			  m_blnOrderPOReceiveConfirmed = !drReader.IsDBNull(oOrdinals.FieldOrderPOReceiveConfirmed) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPOReceiveConfirmed])) : new bool?();
			// The processed flag and its date are independent nullable reads, so the object can
			// hold a processed flag of true with no processed date.
			if (oOrdinals.FieldOrderProcessed > -1)
			  m_blnOrderProcessed = !drReader.IsDBNull(oOrdinals.FieldOrderProcessed) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderProcessed])) : new bool?();
			if (oOrdinals.FieldOrderProcessedDate > -1)
			  m_dOrderProcessedDate = !drReader.IsDBNull(oOrdinals.FieldOrderProcessedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderProcessedDate])) : new DateTime?();
			if (oOrdinals.FieldOrderEmailed > -1)
			  m_blnOrderEmailed = !drReader.IsDBNull(oOrdinals.FieldOrderEmailed) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderEmailed])) : new bool?();
			if (oOrdinals.FieldOrderASNNumber > -1)
			  m_strOrderASNNumber = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderASNNumber) ? null : drReader[oOrdinals.FieldOrderASNNumber]);
			if (oOrdinals.FieldIncotermID > -1)
			  m_intIncotermID = !drReader.IsDBNull(oOrdinals.FieldIncotermID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldIncotermID])) : new int?();
			if (oOrdinals.FieldOrderEmailNotified > -1)
			  m_blnOrderEmailNotified = !drReader.IsDBNull(oOrdinals.FieldOrderEmailNotified) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderEmailNotified])) : new bool?();
			if (oOrdinals.FieldOrderEmailNotifiedDate > -1)
			  m_dOrderEmailNotifiedDate = !drReader.IsDBNull(oOrdinals.FieldOrderEmailNotifiedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderEmailNotifiedDate])) : new DateTime?();
			// OrderApplyFreight is a nullable flag like the others, so code that reads it must
			// handle the no-value case.
			if (oOrdinals.FieldOrderApplyFreight > -1)
			  m_blnOrderApplyFreight = !drReader.IsDBNull(oOrdinals.FieldOrderApplyFreight) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderApplyFreight])) : new bool?();
			if (oOrdinals.FieldOrderBuyerCode > -1)
			  m_strOrderBuyerCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderBuyerCode) ? null : drReader[oOrdinals.FieldOrderBuyerCode]);
			if (oOrdinals.FieldOrderSupplierCode > -1)
			  m_strOrderSupplierCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderSupplierCode) ? null : drReader[oOrdinals.FieldOrderSupplierCode]);
			if (oOrdinals.FieldOrderShipToDCCode > -1)
			  m_strOrderShipToDCCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderShipToDCCode) ? null : drReader[oOrdinals.FieldOrderShipToDCCode]);
			// OrderVersionNo is kept as a string, so whatever type the column has is stored as its
			// text form.
			if (oOrdinals.FieldOrderVersionNo > -1)
			  m_strOrderVersionNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderVersionNo) ? null : drReader[oOrdinals.FieldOrderVersionNo]);
			if (oOrdinals.FieldOrderDeliveryDate > -1)
			  m_dOrderDeliveryDate = !drReader.IsDBNull(oOrdinals.FieldOrderDeliveryDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderDeliveryDate])) : new DateTime?();
			if (oOrdinals.FieldOrderLockMachine > -1)
			  m_strOrderLockMachine = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderLockMachine) ? null : drReader[oOrdinals.FieldOrderLockMachine]);
			if (oOrdinals.FieldOrderLockBy > -1)
			  m_strOrderLockBy = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderLockBy) ? null : drReader[oOrdinals.FieldOrderLockBy]);
			if (oOrdinals.FieldPaymentTermID > -1)
			  m_intPaymentTermID = !drReader.IsDBNull(oOrdinals.FieldPaymentTermID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldPaymentTermID])) : new int?();
			// OrderCreditDays is also taken as a string through Conversions.ToString, so a numeric
			// column value of 30 would be stored as the text "30".
			if (oOrdinals.FieldOrderCreditDays > -1)
			  m_strOrderCreditDays = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderCreditDays) ? null : drReader[oOrdinals.FieldOrderCreditDays]);
			if (oOrdinals.FieldOrderPickSlipPrinted > -1)
			  m_blnOrderPickSlipPrinted = !drReader.IsDBNull(oOrdinals.FieldOrderPickSlipPrinted) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPickSlipPrinted])) : new bool?();
			if (oOrdinals.FieldOrderPickSlipPrintedDate > -1)
			  m_dOrderPickSlipPrintedDate = !drReader.IsDBNull(oOrdinals.FieldOrderPickSlipPrintedDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderPickSlipPrintedDate])) : new DateTime?();
			// OrderExcludeReport and OrderPriceReset go back to the unguarded pattern and are
			// stored as plain bool, while the price-reset date that follows is nullable.
			if (oOrdinals.FieldOrderExcludeReport > -1)
			  m_blnOrderExcludeReport = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExcludeReport]);
			if (oOrdinals.FieldOrderPriceReset > -1)
			  m_blnOrderPriceReset = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPriceReset]);
			if (oOrdinals.FieldOrderPriceResetDate > -1)
			  m_dOrderPriceResetDate = !drReader.IsDBNull(oOrdinals.FieldOrderPriceResetDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderPriceResetDate])) : new DateTime?();
			if (oOrdinals.FieldExternalOrderID > -1)
			  m_strExternalOrderID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldExternalOrderID) ? null : drReader[oOrdinals.FieldExternalOrderID]);
			// OrderConfirmationSMS is a plain bool read without an IsDBNull test, while its date
			// is a nullable DateTime? that is null when the column is NULL.
			if (oOrdinals.FieldOrderConfirmationSMS > -1)
			  m_blnOrderConfirmationSMS = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderConfirmationSMS]);
			if (oOrdinals.FieldOrderConfirmationSMSDate > -1)
			  m_dOrderConfirmationSMSDate = !drReader.IsDBNull(oOrdinals.FieldOrderConfirmationSMSDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderConfirmationSMSDate])) : new DateTime?();
			// OrderExportedBC and its date follow the nullable pattern used for the other export
			// flags and dates.
			if (oOrdinals.FieldOrderExportedBC > -1)
			  m_blnOrderExportedBC = !drReader.IsDBNull(oOrdinals.FieldOrderExportedBC) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExportedBC])) : new bool?();
			if (oOrdinals.FieldOrderExportedBCDate > -1)
			  m_dOrderExportedBCDate = !drReader.IsDBNull(oOrdinals.FieldOrderExportedBCDate) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedBCDate])) : new DateTime?();
			// The manual discount is a plain decimal with no IsDBNull guard, unlike OrderDiscount
			// and OrderCompanyDiscount, which are Decimal?.
			if (oOrdinals.FieldOrderManualDiscount > -1)
			  m_decOrderManualDiscount = Conversions.ToDecimal(drReader[oOrdinals.FieldOrderManualDiscount]);
			// Conversions.ToInteger rounds a fractional value to the nearest even integer instead
			// of truncating, so 2.5 would become 2 and 3.5 would become 4. This only matters if
			// the column is not an integer type.
			if (oOrdinals.FieldOrderTypeID > -1)
			  m_intOrderTypeID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderTypeID]);
			// LinkedOrderID is converted with Conversions.ToLong into long?, so it can hold values
			// beyond the int range.
			if (oOrdinals.FieldLinkedOrderID > -1)
			  m_lngLinkedOrderID = !drReader.IsDBNull(oOrdinals.FieldLinkedOrderID) ? new long?(Conversions.ToLong(drReader[oOrdinals.FieldLinkedOrderID])) : new long?();
			// The last column is guarded by an early return instead of an if around the
			// assignment, which works only because nothing follows it. Any field added after this
			// point would be skipped whenever PickUpLocation is absent from the query.
			if (oOrdinals.FieldPickUpLocation <= -1)
			  return;
			// This uses the same string pattern as the other optional text columns, storing null
			// for a database NULL and the column's text otherwise.
			m_strPickUpLocation = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldPickUpLocation) ? null : drReader[oOrdinals.FieldPickUpLocation]);
		  }
	}
}
