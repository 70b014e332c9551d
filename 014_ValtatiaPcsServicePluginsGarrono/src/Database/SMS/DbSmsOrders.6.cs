/*
 * Resolves, once per result set, the zero-based column position of each order field that a
 * SqlDataReader returns, so that rows can later be read by index instead of by name. It also
 * defines a small value type that tallies inserted, updated and deleted rows. The Ordinals
 * constructor first collects every column name in lower case, then looks up each field name,
 * optionally prefixed, in that list. A column the reader lacks leaves its field at -1. Changes
 * only carries counts and derives their sum once, when it is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        public sealed partial class Ordinals
        {
            /// <summary>
            /// The reader's result shape must be fixed, since the stored positions are valid only
            /// for that reader's columns. The optional fieldPrefix lets the same lookups work when
            /// order columns come back with a common leading text, for example from a join aliased
            /// as o_orderid, o_employeeid and so on. With prefix "o_" the order ID lookup searches
            /// for "o_orderid".
            /// </summary>
            public Ordinals(SqlDataReader reader, string fieldPrefix = null)
            {
                // Names are added in column order, so each list index equals the reader's column
                // ordinal and IndexOf can return that ordinal directly.
                List<string> names = new List<string>();

                // A reader with no columns leaves the list empty, and every field below then ends
                // up as -1.
                for (int columnOrdinal = 0; columnOrdinal < reader.FieldCount; columnOrdinal++)
                {
                    // Lowercasing makes the match case-insensitive on the column side: columns
                    // named OrderID and ORDERID both become orderid. The prefix and the literal
                    // names below are not lowercased, so a prefix matches only when it is passed
                    // in lower case.
                    names.Add(reader.GetName(columnOrdinal).ToLower());
                }

                // Each lookup returns the ordinal of the first column with that exact lowercased
                // name, or -1 if there is none. Code reading a field that a query may omit must
                // therefore check for -1 first. If two columns share a name, such as orderid from
                // two joined tables without aliases, the earlier one wins. A null prefix is
                // treated as empty, so the bare name is searched. Each IndexOf scans the whole
                // list once, but this happens only once per reader.
                FieldOrderID = names.IndexOf($"{fieldPrefix ?? string.Empty}orderid");
                FieldEmployeeID = names.IndexOf($"{fieldPrefix ?? string.Empty}employeeid");
                FieldOrderedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}ordereddate");
                FieldOrderInstructions = names.IndexOf($"{fieldPrefix ?? string.Empty}orderinstructions");
                FieldOrderPackaged = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpackaged");
                FieldOrderPickup = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpickup");
                FieldOrderCheckoutDate = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercheckoutdate");
                FieldOrderInactive = names.IndexOf($"{fieldPrefix ?? string.Empty}orderinactive");
                FieldOrderNo = names.IndexOf($"{fieldPrefix ?? string.Empty}orderno");
                FieldOrderHalfPackaged = names.IndexOf($"{fieldPrefix ?? string.Empty}orderhalfpackaged");
                FieldCompanyID = names.IndexOf($"{fieldPrefix ?? string.Empty}companyid");
                FieldOrderNote = names.IndexOf($"{fieldPrefix ?? string.Empty}ordernote");
                FieldOrderDelivery = names.IndexOf($"{fieldPrefix ?? string.Empty}orderdelivery");
                FieldOrderAccountID = names.IndexOf($"{fieldPrefix ?? string.Empty}orderaccountid");
                FieldOrderReady = names.IndexOf($"{fieldPrefix ?? string.Empty}orderready");
                FieldOrderExported = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexported");
                FieldOrderHookCount = names.IndexOf($"{fieldPrefix ?? string.Empty}orderhookcount");
                FieldOrderCartonCount = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercartoncount");
                FieldOrderSlip = names.IndexOf($"{fieldPrefix ?? string.Empty}orderslip");
                FieldOrderLockDateTime = names.IndexOf($"{fieldPrefix ?? string.Empty}orderlockdatetime");
                FieldOrderLocked = names.IndexOf($"{fieldPrefix ?? string.Empty}orderlocked");
                FieldOrderUploaded = names.IndexOf($"{fieldPrefix ?? string.Empty}orderuploaded");
                FieldOrderUpdatePackedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderupdatepackeddate");
                FieldOrderItemsOrdered = names.IndexOf($"{fieldPrefix ?? string.Empty}orderitemsordered");
                FieldOrderItemsPicked = names.IndexOf($"{fieldPrefix ?? string.Empty}orderitemspicked");
                FieldOrderTotal = names.IndexOf($"{fieldPrefix ?? string.Empty}ordertotal");
                FieldCreditInvoiceNum = names.IndexOf($"{fieldPrefix ?? string.Empty}creditinvoicenum");
                FieldCreditNote = names.IndexOf($"{fieldPrefix ?? string.Empty}creditnote");
                FieldCreditReasonID = names.IndexOf($"{fieldPrefix ?? string.Empty}creditreasonid");
                FieldSalesRepID = names.IndexOf($"{fieldPrefix ?? string.Empty}salesrepid");
                FieldFreightCompanyID = names.IndexOf($"{fieldPrefix ?? string.Empty}freightcompanyid");
                FieldOrderDiscount = names.IndexOf($"{fieldPrefix ?? string.Empty}orderdiscount");
                // Every lookup is independent, so one missing or misnamed column affects only its
                // own field. Names must equal the query's column names exactly after lowercasing,
                // with no spaces or underscores, as with orderslocationid here.
                FieldOrdersLocationID = names.IndexOf($"{fieldPrefix ?? string.Empty}orderslocationid");
                FieldOrderPrinted = names.IndexOf($"{fieldPrefix ?? string.Empty}orderprinted");
                FieldOrderExportedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexporteddate");
                FieldOrderSource = names.IndexOf($"{fieldPrefix ?? string.Empty}ordersource");
                FieldOrderTotalInc = names.IndexOf($"{fieldPrefix ?? string.Empty}ordertotalinc");
                FieldOrderCreditID = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercreditid");
                FieldOrderFreshCarton = names.IndexOf($"{fieldPrefix ?? string.Empty}orderfreshcarton");
                FieldOrderFrozenCarton = names.IndexOf($"{fieldPrefix ?? string.Empty}orderfrozencarton");
                FieldOrderPalletCount = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpalletcount");
                FieldOrderIsFromStore = names.IndexOf($"{fieldPrefix ?? string.Empty}orderisfromstore");
                FieldOrderCreatedSource = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercreatedsource");
                FieldOrderIsSync = names.IndexOf($"{fieldPrefix ?? string.Empty}orderissync");
                FieldOrderExportedProDoc = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexportedprodoc");
                FieldOrderExportedDateProDoc = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexporteddateprodoc");
                FieldOrderExportedSalesForce = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexportedsalesforce");
                FieldOrderExportedDateSalesForce = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexporteddatesalesforce");
                FieldOrderFirstPrintedDateTime = names.IndexOf($"{fieldPrefix ?? string.Empty}orderfirstprinteddatetime");
                FieldSalesForceOrderSFID = names.IndexOf($"{fieldPrefix ?? string.Empty}salesforceordersfid");
                FieldIsGroupInvoicing = names.IndexOf($"{fieldPrefix ?? string.Empty}isgroupinvoicing");
                FieldOrderMYOBInv = names.IndexOf($"{fieldPrefix ?? string.Empty}ordermyobinv");
                FieldOrderRemoteID = names.IndexOf($"{fieldPrefix ?? string.Empty}orderremoteid");
                FieldOrderCompanyDiscount = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercompanydiscount");
                FieldOrderPrintedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderprinteddate");
                FieldOrderWeightPicked = names.IndexOf($"{fieldPrefix ?? string.Empty}orderweightpicked");
                FieldOrderPurchaseOrderNo = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpurchaseorderno");
                FieldOrderConNoteNo = names.IndexOf($"{fieldPrefix ?? string.Empty}orderconnoteno");
                FieldOrderPOAUploaded = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpoauploaded");
                FieldOrderASNUploaded = names.IndexOf($"{fieldPrefix ?? string.Empty}orderasnuploaded");
                FieldOrderEmailedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderemaileddate");
                FieldOrderUpdatedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderupdateddate");
                FieldOrderCurrencyCode = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercurrencycode");
                FieldOrderExchangeRate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexchangerate");
                FieldOrderExchangeRateDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexchangeratedate");
                FieldOrderExchangeRateDealNumber = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexchangeratedealnumber");
                FieldOrderExchangeRateLocked = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexchangeratelocked");
                FieldOrderPOReceiveConfirmed = names.IndexOf($"{fieldPrefix ?? string.Empty}orderporeceiveconfirmed");
                FieldOrderProcessed = names.IndexOf($"{fieldPrefix ?? string.Empty}orderprocessed");
                FieldOrderProcessedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderprocesseddate");
                FieldOrderEmailed = names.IndexOf($"{fieldPrefix ?? string.Empty}orderemailed");
                FieldOrderASNNumber = names.IndexOf($"{fieldPrefix ?? string.Empty}orderasnnumber");
                FieldIncotermID = names.IndexOf($"{fieldPrefix ?? string.Empty}incotermid");
                FieldOrderEmailNotified = names.IndexOf($"{fieldPrefix ?? string.Empty}orderemailnotified");
                FieldOrderEmailNotifiedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderemailnotifieddate");
                FieldOrderApplyFreight = names.IndexOf($"{fieldPrefix ?? string.Empty}orderapplyfreight");
                FieldOrderBuyerCode = names.IndexOf($"{fieldPrefix ?? string.Empty}orderbuyercode");
                FieldOrderSupplierCode = names.IndexOf($"{fieldPrefix ?? string.Empty}ordersuppliercode");
                FieldOrderShipToDCCode = names.IndexOf($"{fieldPrefix ?? string.Empty}ordershiptodccode");
                FieldOrderVersionNo = names.IndexOf($"{fieldPrefix ?? string.Empty}orderversionno");
                FieldOrderDeliveryDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderdeliverydate");
                FieldOrderLockMachine = names.IndexOf($"{fieldPrefix ?? string.Empty}orderlockmachine");
                FieldOrderLockBy = names.IndexOf($"{fieldPrefix ?? string.Empty}orderlockby");
                FieldPaymentTermID = names.IndexOf($"{fieldPrefix ?? string.Empty}paymenttermid");
                FieldOrderCreditDays = names.IndexOf($"{fieldPrefix ?? string.Empty}ordercreditdays");
                FieldOrderPickSlipPrinted = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpickslipprinted");
                FieldOrderPickSlipPrintedDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpickslipprinteddate");
                FieldOrderExcludeReport = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexcludereport");
                FieldOrderPriceReset = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpricereset");
                FieldOrderPriceResetDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderpriceresetdate");
                FieldExternalOrderID = names.IndexOf($"{fieldPrefix ?? string.Empty}externalorderid");
                FieldOrderConfirmationSMS = names.IndexOf($"{fieldPrefix ?? string.Empty}orderconfirmationsms");
                FieldOrderConfirmationSMSDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderconfirmationsmsdate");
                FieldOrderExportedBC = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexportedbc");
                FieldOrderExportedBCDate = names.IndexOf($"{fieldPrefix ?? string.Empty}orderexportedbcdate");
                FieldOrderManualDiscount = names.IndexOf($"{fieldPrefix ?? string.Empty}ordermanualdiscount");
                FieldOrderTypeID = names.IndexOf($"{fieldPrefix ?? string.Empty}ordertypeid");
                FieldLinkedOrderID = names.IndexOf($"{fieldPrefix ?? string.Empty}linkedorderid");
                FieldPickUpLocation = names.IndexOf($"{fieldPrefix ?? string.Empty}pickuplocation");
                FieldFuelLevyApplied = names.IndexOf($"{fieldPrefix ?? string.Empty}fuellevyapplied");
                FieldExportedSyrelix = names.IndexOf($"{fieldPrefix ?? string.Empty}exportedsyrelix");
                FieldExportedSyrelixDate = names.IndexOf($"{fieldPrefix ?? string.Empty}exportedsyrelixdate");
                // This is the last field resolved. A new column for the order record needs a
                // matching lookup in this list, or the constructor never sets its position.
                FieldSyrelixOrderLocked = names.IndexOf($"{fieldPrefix ?? string.Empty}syrelixorderlocked");
            }
        }

        /// <summary>
        /// Value type holding the outcome of a write as row counts. A default instance, made
        /// without this constructor, reports zero for all four counts.
        /// </summary>
        public struct Changes
        {
            /// <summary>
            /// All four counts are readonly, so they are fixed once the constructor runs and Total
            /// cannot fall out of step with its parts.
            /// </summary>
            public readonly int Total;
            public readonly int Inserted;
            public readonly int Updated;
            public readonly int Deleted;

            /// <summary>
            /// Counts are taken as given, with no range check, so negative values pass through and
            /// reduce Total.
            /// </summary>
            public Changes(int insertedCount, int updatedCount, int deletedCount)
            {
                // Total is computed once here rather than on each read. For 2 inserted, 3 updated
                // and 1 deleted, Total is 6. In the default unchecked context, a sum past
                // int.MaxValue wraps to a negative number instead of throwing.
                Total = insertedCount + updatedCount + deletedCount;
                Inserted = insertedCount;
                Updated = updatedCount;
                Deleted = deletedCount;
            }
        }
    }
}
