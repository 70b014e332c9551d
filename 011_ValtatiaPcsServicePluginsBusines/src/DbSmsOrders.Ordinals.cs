/*
 * Works out where each DbSmsOrders column sits in a SqlDataReader result, and holds the async
 * helpers that count, list, look up by OrderID and save records. The Ordinals constructor reads
 * only the reader's column names and keeps one zero-based position per known column, or -1 when
 * that column is missing. GetMax, Search and SelectByAnyKey each build a command with CreateCount
 * or CreateSelect and hand it to a load helper, passing through any connection and transaction
 * they were given. SaveAsync uses the instance flags m_blnIsNew and m_blnIsDirty to decide whether
 * to insert, update or do nothing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        public sealed partial class Ordinals
        {
            /// <summary>
            /// Uses only the result's schema through GetName, so it can be built before the first
            /// Read. Matching ignores the case of column names only, because the column names are
            /// lowercased but strFieldPrefix is not. A prefix must therefore be given in lower case
            /// to match. A null prefix is treated as empty.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Names are added in ordinal order, so a name's index in this list is the same as
                // its reader ordinal.
                var strColumns = new System.Collections.Generic.List<string>();

                // The upper bound is computed once. A result with no columns skips the loop, and
                // every field then ends up as -1.
                for (int intCounter = 0, loopTo = drReader.FieldCount - 1; intCounter <= loopTo; intCounter++)
                    strColumns.Add(drReader.GetName(intCounter).ToLower());
                // IndexOf returns the first match. If the same name appears twice, for example
                // from a join, the earlier column wins. With columns OrderID and EmployeeID and no
                // prefix, FieldOrderID is 0 and FieldEmployeeID is 1. With prefix "o_", the column
                // must be named o_orderid.
                FieldOrderID = strColumns.IndexOf((strFieldPrefix ?? "") + "orderid");
                FieldEmployeeID = strColumns.IndexOf((strFieldPrefix ?? "") + "employeeid");
                FieldOrderedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "ordereddate");
                FieldOrderInstructions = strColumns.IndexOf((strFieldPrefix ?? "") + "orderinstructions");
                FieldOrderPackaged = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpackaged");
                FieldOrderPickup = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpickup");
                FieldOrderCheckoutDate = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercheckoutdate");
                FieldOrderInactive = strColumns.IndexOf((strFieldPrefix ?? "") + "orderinactive");
                FieldOrderNo = strColumns.IndexOf((strFieldPrefix ?? "") + "orderno");
                FieldOrderHalfPackaged = strColumns.IndexOf((strFieldPrefix ?? "") + "orderhalfpackaged");
                // The prefix is added to every lookup, including names such as companyid that do
                // not begin with order. A prefixed result must therefore prefix all of its
                // columns.
                FieldCompanyID = strColumns.IndexOf((strFieldPrefix ?? "") + "companyid");
                FieldOrderNote = strColumns.IndexOf((strFieldPrefix ?? "") + "ordernote");
                FieldOrderDelivery = strColumns.IndexOf((strFieldPrefix ?? "") + "orderdelivery");
                FieldOrderAccountID = strColumns.IndexOf((strFieldPrefix ?? "") + "orderaccountid");
                FieldOrderReady = strColumns.IndexOf((strFieldPrefix ?? "") + "orderready");
                FieldOrderExported = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexported");
                FieldOrderHookCount = strColumns.IndexOf((strFieldPrefix ?? "") + "orderhookcount");
                FieldOrderCartonCount = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercartoncount");
                FieldOrderSlip = strColumns.IndexOf((strFieldPrefix ?? "") + "orderslip");
                FieldOrderLockDateTime = strColumns.IndexOf((strFieldPrefix ?? "") + "orderlockdatetime");
                FieldOrderLocked = strColumns.IndexOf((strFieldPrefix ?? "") + "orderlocked");
                FieldOrderUploaded = strColumns.IndexOf((strFieldPrefix ?? "") + "orderuploaded");
                FieldOrderUpdatePackedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderupdatepackeddate");
                FieldOrderItemsOrdered = strColumns.IndexOf((strFieldPrefix ?? "") + "orderitemsordered");
                FieldOrderItemsPicked = strColumns.IndexOf((strFieldPrefix ?? "") + "orderitemspicked");
                FieldOrderTotal = strColumns.IndexOf((strFieldPrefix ?? "") + "ordertotal");
                FieldCreditInvoiceNum = strColumns.IndexOf((strFieldPrefix ?? "") + "creditinvoicenum");
                FieldCreditNote = strColumns.IndexOf((strFieldPrefix ?? "") + "creditnote");
                FieldCreditReasonID = strColumns.IndexOf((strFieldPrefix ?? "") + "creditreasonid");
                FieldSalesRepID = strColumns.IndexOf((strFieldPrefix ?? "") + "salesrepid");
                FieldFreightCompanyID = strColumns.IndexOf((strFieldPrefix ?? "") + "freightcompanyid");
                FieldOrderDiscount = strColumns.IndexOf((strFieldPrefix ?? "") + "orderdiscount");
                FieldOrdersLocationID = strColumns.IndexOf((strFieldPrefix ?? "") + "orderslocationid");
                FieldOrderPrinted = strColumns.IndexOf((strFieldPrefix ?? "") + "orderprinted");
                FieldOrderExportedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexporteddate");
                FieldOrderSource = strColumns.IndexOf((strFieldPrefix ?? "") + "ordersource");
                FieldOrderTotalInc = strColumns.IndexOf((strFieldPrefix ?? "") + "ordertotalinc");
                FieldOrderCreditID = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercreditid");
                FieldOrderFreshCarton = strColumns.IndexOf((strFieldPrefix ?? "") + "orderfreshcarton");
                FieldOrderFrozenCarton = strColumns.IndexOf((strFieldPrefix ?? "") + "orderfrozencarton");
                FieldOrderPalletCount = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpalletcount");
                FieldOrderIsFromStore = strColumns.IndexOf((strFieldPrefix ?? "") + "orderisfromstore");
                FieldOrderCreatedSource = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercreatedsource");
                FieldOrderIsSync = strColumns.IndexOf((strFieldPrefix ?? "") + "orderissync");
                FieldOrderExportedProDoc = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexportedprodoc");
                FieldOrderExportedDateProDoc = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexporteddateprodoc");
                FieldOrderExportedSalesForce = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexportedsalesforce");
                FieldOrderExportedDateSalesForce = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexporteddatesalesforce");
                FieldOrderFirstPrintedDateTime = strColumns.IndexOf((strFieldPrefix ?? "") + "orderfirstprinteddatetime");
                FieldSalesForceOrderSFID = strColumns.IndexOf((strFieldPrefix ?? "") + "salesforceordersfid");
                FieldIsGroupInvoicing = strColumns.IndexOf((strFieldPrefix ?? "") + "isgroupinvoicing");
                FieldOrderMYOBInv = strColumns.IndexOf((strFieldPrefix ?? "") + "ordermyobinv");
                FieldOrderRemoteID = strColumns.IndexOf((strFieldPrefix ?? "") + "orderremoteid");
                FieldOrderCompanyDiscount = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercompanydiscount");
                FieldOrderPrintedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderprinteddate");
                FieldOrderWeightPicked = strColumns.IndexOf((strFieldPrefix ?? "") + "orderweightpicked");
                FieldOrderPurchaseOrderNo = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpurchaseorderno");
                FieldOrderConNoteNo = strColumns.IndexOf((strFieldPrefix ?? "") + "orderconnoteno");
                FieldOrderPOAUploaded = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpoauploaded");
                FieldOrderASNUploaded = strColumns.IndexOf((strFieldPrefix ?? "") + "orderasnuploaded");
                FieldOrderEmailedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderemaileddate");
                FieldOrderUpdatedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderupdateddate");
                FieldOrderCurrencyCode = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercurrencycode");
                FieldOrderExchangeRate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexchangerate");
                FieldOrderExchangeRateDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexchangeratedate");
                FieldOrderExchangeRateDealNumber = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexchangeratedealnumber");
                FieldOrderExchangeRateLocked = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexchangeratelocked");
                FieldOrderPOReceiveConfirmed = strColumns.IndexOf((strFieldPrefix ?? "") + "orderporeceiveconfirmed");
                FieldOrderProcessed = strColumns.IndexOf((strFieldPrefix ?? "") + "orderprocessed");
                FieldOrderProcessedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderprocesseddate");
                FieldOrderEmailed = strColumns.IndexOf((strFieldPrefix ?? "") + "orderemailed");
                FieldOrderASNNumber = strColumns.IndexOf((strFieldPrefix ?? "") + "orderasnnumber");
                FieldIncotermID = strColumns.IndexOf((strFieldPrefix ?? "") + "incotermid");
                FieldOrderEmailNotified = strColumns.IndexOf((strFieldPrefix ?? "") + "orderemailnotified");
                FieldOrderEmailNotifiedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderemailnotifieddate");
                FieldOrderApplyFreight = strColumns.IndexOf((strFieldPrefix ?? "") + "orderapplyfreight");
                FieldOrderBuyerCode = strColumns.IndexOf((strFieldPrefix ?? "") + "orderbuyercode");
                FieldOrderSupplierCode = strColumns.IndexOf((strFieldPrefix ?? "") + "ordersuppliercode");
                FieldOrderShipToDCCode = strColumns.IndexOf((strFieldPrefix ?? "") + "ordershiptodccode");
                FieldOrderVersionNo = strColumns.IndexOf((strFieldPrefix ?? "") + "orderversionno");
                FieldOrderDeliveryDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderdeliverydate");
                FieldOrderLockMachine = strColumns.IndexOf((strFieldPrefix ?? "") + "orderlockmachine");
                FieldOrderLockBy = strColumns.IndexOf((strFieldPrefix ?? "") + "orderlockby");
                FieldPaymentTermID = strColumns.IndexOf((strFieldPrefix ?? "") + "paymenttermid");
                FieldOrderCreditDays = strColumns.IndexOf((strFieldPrefix ?? "") + "ordercreditdays");
                FieldOrderPickSlipPrinted = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpickslipprinted");
                FieldOrderPickSlipPrintedDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpickslipprinteddate");
                FieldOrderExcludeReport = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexcludereport");
                FieldOrderPriceReset = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpricereset");
                FieldOrderPriceResetDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderpriceresetdate");
                FieldExternalOrderID = strColumns.IndexOf((strFieldPrefix ?? "") + "externalorderid");
                FieldOrderConfirmationSMS = strColumns.IndexOf((strFieldPrefix ?? "") + "orderconfirmationsms");
                FieldOrderConfirmationSMSDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderconfirmationsmsdate");
                FieldOrderExportedBC = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexportedbc");
                FieldOrderExportedBCDate = strColumns.IndexOf((strFieldPrefix ?? "") + "orderexportedbcdate");
                FieldOrderManualDiscount = strColumns.IndexOf((strFieldPrefix ?? "") + "ordermanualdiscount");
                FieldOrderTypeID = strColumns.IndexOf((strFieldPrefix ?? "") + "ordertypeid");
                FieldLinkedOrderID = strColumns.IndexOf((strFieldPrefix ?? "") + "linkedorderid");
                FieldPickUpLocation = strColumns.IndexOf((strFieldPrefix ?? "") + "pickuplocation");
            }
        }

        /// <summary>
        /// Holds counts of inserted, updated and deleted rows along with their sum.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

        /// <summary>
        /// Negative counts are accepted as given and feed straight into Total.
        /// </summary>
        public Changes(int intInserted, int intUpdated, int intDeleted)
        {
            // Checked addition throws OverflowException if the sum goes past int.MaxValue instead
            // of wrapping around. For example, 2 inserted, 3 updated and 1 deleted give a Total of
            // 6.
            Total = checked(intInserted + intUpdated + intDeleted);
            Inserted = intInserted;
            Updated = intUpdated;
            Deleted = intDeleted;
        }
    }


        /// <summary>
        /// Returns the scalar produced by the CreateCount command built with both filter arguments
        /// null, converted to int with the Visual Basic conversion rules.
        /// </summary>
        private static async System.Threading.Tasks.Task<int> GetMax(SqlConnection sqlConn = null, SqlTransaction sqlTran = null)
        {
            // The await sits inside the using block, so the command is disposed only after the
            // scalar has been read.
            using (SqlCommand sqlCmd = CreateCount(null, null, sqlConn, sqlTran))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(sqlCmd));
            }
        }

        /// <summary>
        /// Loads every record the unfiltered CreateSelect command returns, as a list in the order
        /// the load helper gives them.
        /// </summary>
        private static async System.Threading.Tasks.Task<System.Collections.Generic.List<DbSmsOrders>> Search(SqlConnection sqlConn = null, SqlTransaction sqlTran = null)
        {
            using (SqlCommand sqlCmd = CreateSelect(null, null, null, sqlConn, sqlTran))
            {
                return await LoadFromCommandListAsync(sqlCmd);
            }
        }


        /// <summary>
        /// Looks a record up by OrderID alone. Whatever LoadFromCommandAsync produces for zero or
        /// many rows is passed back unchanged.
        /// </summary>
        private static async System.Threading.Tasks.Task<DbSmsOrders> SelectByAnyKey(int OrderID, SqlConnection oConn = null, SqlTransaction oTran = null)
        {
            // The key goes in as an Int parameter named @OrderID, and the filter text refers to
            // that name. The two must stay in step, and the SQL text stays the same whatever the
            // value.
            using (SqlCommand oCmd = CreateSelect(new[] { "[OrderID] = @OrderID" }, new[] { CreateParam("@OrderID", SqlDbType.Int, OrderID) }, null, oConn, oTran))
            {
                return await LoadFromCommandAsync(oCmd);
            }
        }

        /// <summary>
        /// A new record is inserted, and the call returns without checking the dirty flag. An
        /// existing dirty record is updated. A record that is neither new nor dirty sends no
        /// command at all.
        /// </summary>
        public async System.Threading.Tasks.Task SaveAsync(SqlConnection sqlConn = null, SqlTransaction sqlTran = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand sqlCmd = CreateInsert(sqlConn, sqlTran))
                {
                    // The parameter values are copied from the instance before the command runs,
                    // so any change made to the object after this point is not saved by this call.
                    SetParamsInsert(sqlCmd);
                    // The insert is run as a reader because its first result row carries the key
                    // the database generated.
                    using (SqlDataReader reader = await sqlCmd.ExecuteReaderAsync())
                    {
                        try
                        {
                            // If the insert returns no row, OrderID keeps its previous value, but
                            // the flags below are still cleared.
                            if (await reader.ReadAsync())
                                OrderID = Conversions.ToInteger(reader[0]);
                        }
                        finally
                        {
                            // Closing in finally frees the connection for later commands on it
                            // even if ToInteger throws.
                            reader.Close();
                        }
                    }
                    // These lines run only after the reader is done. If execution throws, the
                    // record stays marked new, so a later SaveAsync tries the insert again.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                    // Ending here means one call issues at most one command, either an insert or
                    // an update.
                    return;
                }
            }

            if (m_blnIsDirty)
            {
                using (SqlCommand sqlCmd = CreateUpdate(sqlConn, sqlTran))
                {
                    SetParamsUpdate(sqlCmd);
                    // The affected row count is thrown away, so an update that matches no row
                    // still clears the flags below.
                    await sqlCmd.ExecuteNonQueryAsync();
                    // The flags are reset only after the update completes. If the update throws,
                    // the record stays dirty and can be saved again.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }
    }
}
