/*
 * Finds where each column of an orders result set sits in a SqlDataReader, and carries counts of
 * inserted, updated and deleted rows. The Ordinals constructor first reads every column name from
 * the reader and lower-cases it. It then looks up each expected order column, with an optional
 * name prefix, and stores the column's position or -1 in a public int field. Those fields are
 * plain positions in that one column layout, so they only apply to readers whose columns come in
 * the same order. Changes is a small immutable value that fixes its total at construction from the
 * three counts it is given.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Data.SqlClient;

using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
	///<summary>
	///DbSmsOrders
	///</summary>
	public partial class DbSmsOrders : INotifyPropertyChanged
	{

        #region Inner Types

        /// <summary>
        /// Helper class holding the ordinals of the reader fields, for performance reasons.
        /// </summary>
        public sealed class Ordinals
        {
            /// <summary>
            /// Each field below holds the zero-based position of one column in the reader given to
            /// the constructor, or -1 when no column with that name (after the prefix) exists; the
            /// fields are public and writable, so nothing stops later code from changing them.
            /// </summary>
            public int FieldOrderID;
            public int FieldEmployeeID;
            public int FieldOrderedDate;
            public int FieldOrderInstructions;
            public int FieldOrderPackaged;
            public int FieldOrderPickup;
            public int FieldOrderCheckoutDate;
            public int FieldOrderInactive;
            public int FieldOrderNo;
            public int FieldOrderHalfPackaged;
            public int FieldCompanyID;
            public int FieldOrderNote;
            public int FieldOrderDelivery;
            public int FieldOrderAccountID;
            public int FieldOrderReady;
            public int FieldOrderExported;
            public int FieldOrderHookCount;
            public int FieldOrderCartonCount;
            public int FieldOrderSlip;
            public int FieldOrderLockDateTime;
            public int FieldOrderLocked;
            public int FieldOrderUploaded;
            public int FieldOrderUpdatePackedDate;
            public int FieldOrderItemsOrdered;
            public int FieldOrderItemsPicked;
            public int FieldOrderTotal;
            public int FieldCreditInvoiceNum;
            public int FieldCreditNote;
            public int FieldCreditReasonID;
            public int FieldSalesRepID;
            public int FieldFreightCompanyID;
            public int FieldOrderDiscount;
            public int FieldOrdersLocationID;
            public int FieldOrderPrinted;
            public int FieldOrderExportedDate;
            public int FieldOrderSource;
            public int FieldOrderTotalInc;
            public int FieldOrderCreditID;
            public int FieldOrderFreshCarton;
            public int FieldOrderFrozenCarton;
            public int FieldOrderPalletCount;
            public int FieldOrderIsFromStore;
            public int FieldOrderCreatedSource;
            public int FieldOrderIsSync;
            public int FieldOrderExportedProDoc;
            public int FieldOrderExportedDateProDoc;
            public int FieldOrderExportedSalesForce;
            public int FieldOrderExportedDateSalesForce;
            public int FieldOrderFirstPrintedDateTime;
            public int FieldSalesForceOrderSFID;
            public int FieldIsGroupInvoicing;
            public int FieldOrderMYOBInv;
            public int FieldOrderRemoteID;
            public int FieldOrderCompanyDiscount;
            public int FieldOrderPrintedDate;
            public int FieldOrderWeightPicked;
            public int FieldOrderPurchaseOrderNo;
            public int FieldOrderConNoteNo;
            public int FieldOrderPOAUploaded;
            public int FieldOrderASNUploaded;
            public int FieldOrderEmailedDate;
            public int FieldOrderUpdatedDate;
            public int FieldOrderCurrencyCode;
            public int FieldOrderExchangeRate;
            public int FieldOrderExchangeRateDate;
            public int FieldOrderExchangeRateDealNumber;
            public int FieldOrderExchangeRateLocked;
            public int FieldOrderPOReceiveConfirmed;
            public int FieldOrderProcessed;
            public int FieldOrderProcessedDate;
            public int FieldOrderEmailed;
            public int FieldOrderASNNumber;
            public int FieldIncotermID;
            public int FieldOrderEmailNotified;
            public int FieldOrderEmailNotifiedDate;
            public int FieldOrderApplyFreight;
            public int FieldOrderBuyerCode;
            public int FieldOrderSupplierCode;
            public int FieldOrderShipToDCCode;
            public int FieldOrderVersionNo;
            public int FieldOrderDeliveryDate;
            public int FieldOrderLockMachine;
            public int FieldOrderLockBy;
            public int FieldPaymentTermID;
            public int FieldOrderCreditDays;
            public int FieldOrderPickSlipPrinted;
            public int FieldOrderPickSlipPrintedDate;
            public int FieldOrderExcludeReport;
            public int FieldOrderPriceReset;
            public int FieldOrderPriceResetDate;
            public int FieldExternalOrderID;
            public int FieldOrderConfirmationSMS;
            public int FieldOrderConfirmationSMSDate;
            public int FieldOrderExportedBC;
            public int FieldOrderExportedBCDate;
            public int FieldOrderManualDiscount;
            public int FieldOrderTypeID;
            public int FieldLinkedOrderID;
            public int FieldPickUpLocation;
            public int FieldFuelLevyApplied;
            public int FieldExportedSyrelix;
            public int FieldExportedSyrelixDate;
            public int FieldSyrelixOrderLocked;
            public int FieldSyrelixOrderDelayTimeStamp;

            /// <summary>
            /// Only FieldCount and GetName are used, so the reader's column layout is read without
            /// moving to a row. A null fieldPrefix is treated as empty. The prefix itself is not
            /// lower-cased, so a prefix containing capitals can never match the lower-cased names
            /// and every field ends up -1.
            /// </summary>
            public Ordinals(SqlDataReader reader, string fieldPrefix = null)            
            {
                // Names go in by position, so an index in this list is the reader column ordinal
                // itself, which is what lets IndexOf return an ordinal directly.
                List<string> Fields = new List<string>();
                // With FieldCount of 0 the list stays empty and every lookup below yields -1.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Lower-casing makes the match independent of the case the query returned; for
                    // example, a column "OrderID" is stored as "orderid" and matches the
                    // lower-case literal below.
                    Fields.Add(reader.GetName(i).ToLower());
                }

                // IndexOf uses whole-string equality and returns the first match. So if a join
                // returns two columns named orderid, the first one wins. For example, with prefix
                // "o_" and columns "O_OrderID", "O_OrderNo", the list is "o_orderid", "o_orderno":
                // FieldOrderID becomes 0, FieldOrderNo becomes 1 and FieldEmployeeID becomes -1.
                // Each lookup scans the list, so the work grows with the number of columns times
                // the 104 lookups, paid once per constructor call.
                FieldOrderID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderid");
                FieldEmployeeID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "employeeid");
                FieldOrderedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordereddate");
                FieldOrderInstructions = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderinstructions");
                FieldOrderPackaged = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpackaged");
                FieldOrderPickup = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpickup");
                FieldOrderCheckoutDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercheckoutdate");
                FieldOrderInactive = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderinactive");
                // Matching is exact, not by substring, so "orderno" does not pick up "ordernote"
                // or "orderpurchaseorderno" even though they contain it.
                FieldOrderNo = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderno");
                FieldOrderHalfPackaged = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderhalfpackaged");
                // The name is looked up without an "order" part, so a result set only satisfies it
                // with a column named plain companyid (plus any prefix).
                FieldCompanyID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "companyid");
                FieldOrderNote = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordernote");
                FieldOrderDelivery = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderdelivery");
                FieldOrderAccountID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderaccountid");
                FieldOrderReady = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderready");
                FieldOrderExported = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexported");
                FieldOrderHookCount = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderhookcount");
                FieldOrderCartonCount = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercartoncount");
                FieldOrderSlip = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderslip");
                FieldOrderLockDateTime = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderlockdatetime");
                FieldOrderLocked = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderlocked");
                FieldOrderUploaded = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderuploaded");
                FieldOrderUpdatePackedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderupdatepackeddate");
                FieldOrderItemsOrdered = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderitemsordered");
                FieldOrderItemsPicked = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderitemspicked");
                // "ordertotal" and "ordertotalinc" further down stay apart because only whole
                // names match. A reader that has just one of them sets that field and leaves the
                // other at -1.
                FieldOrderTotal = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordertotal");
                FieldCreditInvoiceNum = Fields.IndexOf((fieldPrefix ?? string.Empty) + "creditinvoicenum");
                FieldCreditNote = Fields.IndexOf((fieldPrefix ?? string.Empty) + "creditnote");
                FieldCreditReasonID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "creditreasonid");
                FieldSalesRepID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "salesrepid");
                FieldFreightCompanyID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "freightcompanyid");
                FieldOrderDiscount = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderdiscount");
                // The looked-up name begins "orders", not "order", so only a column spelled
                // orderslocationid is found here.
                FieldOrdersLocationID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderslocationid");
                FieldOrderPrinted = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderprinted");
                FieldOrderExportedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexporteddate");
                FieldOrderSource = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordersource");
                FieldOrderTotalInc = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordertotalinc");
                FieldOrderCreditID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercreditid");
                FieldOrderFreshCarton = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderfreshcarton");
                FieldOrderFrozenCarton = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderfrozencarton");
                FieldOrderPalletCount = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpalletcount");
                FieldOrderIsFromStore = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderisfromstore");
                FieldOrderCreatedSource = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercreatedsource");
                FieldOrderIsSync = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderissync");
                FieldOrderExportedProDoc = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedprodoc");
                FieldOrderExportedDateProDoc = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexporteddateprodoc");
                FieldOrderExportedSalesForce = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedsalesforce");
                // The expected name has "date" before "salesforce", which differs from the field
                // name's word order; it is the string literal, not the field name, that must match
                // the column.
                FieldOrderExportedDateSalesForce = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexporteddatesalesforce");
                FieldOrderFirstPrintedDateTime = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderfirstprinteddatetime");
                // No prefix separator is added, so with prefix "o_" the column looked up is
                // "o_salesforceordersfid"; any separator has to be part of fieldPrefix itself.
                FieldSalesForceOrderSFID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "salesforceordersfid");
                FieldIsGroupInvoicing = Fields.IndexOf((fieldPrefix ?? string.Empty) + "isgroupinvoicing");
                FieldOrderMYOBInv = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordermyobinv");
                FieldOrderRemoteID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderremoteid");
                FieldOrderCompanyDiscount = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercompanydiscount");
                FieldOrderPrintedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderprinteddate");
                FieldOrderWeightPicked = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderweightpicked");
                FieldOrderPurchaseOrderNo = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpurchaseorderno");
                FieldOrderConNoteNo = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderconnoteno");
                FieldOrderPOAUploaded = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpoauploaded");
                FieldOrderASNUploaded = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderasnuploaded");
                FieldOrderEmailedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderemaileddate");
                FieldOrderUpdatedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderupdateddate");
                FieldOrderCurrencyCode = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercurrencycode");
                FieldOrderExchangeRate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangerate");
                FieldOrderExchangeRateDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangeratedate");
                // Every lookup repeats the null-coalescing of fieldPrefix, so a null prefix
                // behaves exactly like "" for each field.
                FieldOrderExchangeRateDealNumber = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangeratedealnumber");
                FieldOrderExchangeRateLocked = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexchangeratelocked");
                FieldOrderPOReceiveConfirmed = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderporeceiveconfirmed");
                FieldOrderProcessed = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderprocessed");
                FieldOrderProcessedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderprocesseddate");
                FieldOrderEmailed = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderemailed");
                FieldOrderASNNumber = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderasnnumber");
                FieldIncotermID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "incotermid");
                FieldOrderEmailNotified = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderemailnotified");
                FieldOrderEmailNotifiedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderemailnotifieddate");
                FieldOrderApplyFreight = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderapplyfreight");
                FieldOrderBuyerCode = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderbuyercode");
                FieldOrderSupplierCode = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordersuppliercode");
                FieldOrderShipToDCCode = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordershiptodccode");
                // The version number gets a position like any other field; nothing here checks it
                // or compares it with anything else.
                FieldOrderVersionNo = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderversionno");
                FieldOrderDeliveryDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderdeliverydate");
                FieldOrderLockMachine = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderlockmachine");
                FieldOrderLockBy = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderlockby");
                FieldPaymentTermID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "paymenttermid");
                FieldOrderCreditDays = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordercreditdays");
                FieldOrderPickSlipPrinted = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpickslipprinted");
                FieldOrderPickSlipPrintedDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpickslipprinteddate");
                FieldOrderExcludeReport = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexcludereport");
                FieldOrderPriceReset = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpricereset");
                FieldOrderPriceResetDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderpriceresetdate");
                // This name does not start with "order", so it is matched as "externalorderid"
                // with only the prefix in front.
                FieldExternalOrderID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "externalorderid");
                FieldOrderConfirmationSMS = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderconfirmationsms");
                FieldOrderConfirmationSMSDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderconfirmationsmsdate");
                FieldOrderExportedBC = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedbc");
                FieldOrderExportedBCDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "orderexportedbcdate");
                FieldOrderManualDiscount = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordermanualdiscount");
                FieldOrderTypeID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "ordertypeid");
                FieldLinkedOrderID = Fields.IndexOf((fieldPrefix ?? string.Empty) + "linkedorderid");
                FieldPickUpLocation = Fields.IndexOf((fieldPrefix ?? string.Empty) + "pickuplocation");
                // As with every lookup before it, a missing column is not an error here: the field
                // is simply set to -1.
                FieldFuelLevyApplied = Fields.IndexOf((fieldPrefix ?? string.Empty) + "fuellevyapplied");
                // These names carry "syrelix" in lower case because the stored column names are
                // lower-cased before matching.
                FieldExportedSyrelix = Fields.IndexOf((fieldPrefix ?? string.Empty) + "exportedsyrelix");
                // "exportedsyrelixdate" is a separate whole name from "exportedsyrelix" on the
                // line above, so each column gets its own position.
                FieldExportedSyrelixDate = Fields.IndexOf((fieldPrefix ?? string.Empty) + "exportedsyrelixdate");
                FieldSyrelixOrderLocked = Fields.IndexOf((fieldPrefix ?? string.Empty) + "syrelixorderlocked");
                // After this last lookup the constructor ends without checking the results. Any
                // column that is absent stays -1 in its field, and code reading through that field
                // has to deal with it.
                FieldSyrelixOrderDelayTimeStamp = Fields.IndexOf((fieldPrefix ?? string.Empty) + "syrelixorderdelaytimestamp");
 
            }
        }

        /// <summary>
        /// Helper struct holding counters for modified entities
        /// </summary>
        public struct Changes
        {
            /// <summary>
            /// Total is set only in the constructor as the sum of the three counts. Because every
            /// field is readonly, a Changes value cannot drift out of step with its parts after it
            /// is made.
            /// </summary>
            public readonly int Total;
            public readonly int Inserted;
            public readonly int Updated;
            public readonly int Deleted;

            /// <summary>
            /// The counts are taken as given, with no range check, so a negative count is accepted
            /// and lowers Total. For example, inserted 2, updated 3 and deleted -1 gives Total 4.
            /// </summary>
            public Changes(int insertedCount, int updatedCount, int deletedCount)
            {
                // The sum is computed before the parts are stored but from the same arguments, so
                // the order of these assignments does not matter. For example, inserted 2, updated
                // 3 and deleted 1 gives Total 6. default(Changes) skips this constructor, leaves
                // all four values at 0 and so is still consistent.
                Total = insertedCount + updatedCount + deletedCount;
                Inserted = insertedCount;
                Updated = updatedCount;
                Deleted = deletedCount;
            }
        }
        #endregion
    }
}
