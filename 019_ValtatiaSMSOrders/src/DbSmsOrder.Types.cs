using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder
    {
        /// <summary>
        /// Column positions in a reader for the constructor that reads by ordinal; -1 marks a
        /// column the query did not return.
        /// </summary>
        public sealed class Ordinals
        {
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
        }

        /// <summary>
        /// Counts of the rows a bulk action inserted, updated and deleted.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
            protected static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return Task.Run(() => CreateMergeSourceTempTable(scConnection, stTransaction));
        }

        protected static Task UploadMergeRecordsToTempAsync(DbSmsOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return Task.Run(() => UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction));
        }

        protected static Task<Changes> ProcessMergeAsync(DbSmsOrder[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return Task.Run(() => ProcessMerge(atRecords, scMerge, scConnection, stTransaction));
        }

        protected static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Orders matching every filter given; a null filter is left out. Dates match on the day.
        /// </summary>
        public static List<DbSmsOrder> Search(DateTime? dOrderedDate, DateTime? dCheckoutDate, int? intCustomerID, string strOrderNotes, string strOrderSource, string strOrderCreationSource, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSearch(dOrderedDate, dCheckoutDate, intCustomerID, strOrderNotes, strOrderSource, strOrderCreationSource, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        public static async Task<List<DbSmsOrder>> SearchAsync(DateTime? dOrderedDate, DateTime? dCheckoutDate, int? intCustomerID, string strOrderNotes, string strOrderSource, string strOrderCreationSource, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSearch(dOrderedDate, dCheckoutDate, intCustomerID, strOrderNotes, strOrderSource, strOrderCreationSource, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// One page of the orders matching the filters, sorted by strSort (OrderID when null): an
        /// order ID, an ordered-date range, the inactive flag as status (0 or 1), and parts of the
        /// company name, order number and purchase order reference.
        /// </summary>
        public static async Task<List<DbSmsOrder>> SearchAsync(int? intOrderID, DateTime? dFrom, DateTime? dTo, int? intStatus, string strCompanyName, string strOrderNo, string strReference, string strSort, int intPage, int intPageSize, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstWhere = new List<string>();
            var lstParams = new List<SqlParameter>();
            AddFilter(lstWhere, lstParams, intOrderID, "[OrderID] = @OrderID", "@OrderID", SqlDbType.Int);
            AddFilter(lstWhere, lstParams, dFrom, "[OrderedDate] >= @From", "@From", SqlDbType.DateTime);
            AddFilter(lstWhere, lstParams, dTo, "[OrderedDate] <= @To", "@To", SqlDbType.DateTime);
            AddFilter(lstWhere, lstParams, intStatus, "[OrderInactive] = @Status", "@Status", SqlDbType.Int);
            AddFilter(lstWhere, lstParams, Like(strCompanyName), "[CompanyID] IN (SELECT [CompanyID] FROM [Company] WHERE [CompanyName] LIKE @CompanyName)", "@CompanyName", SqlDbType.NVarChar);
            AddFilter(lstWhere, lstParams, Like(strOrderNo), "[OrderNo] LIKE @OrderNo", "@OrderNo", SqlDbType.NVarChar);
            AddFilter(lstWhere, lstParams, Like(strReference), "[OrderPurchaseOrderNo] LIKE @Reference", "@Reference", SqlDbType.NVarChar);
            using (SqlCommand scCommand = CreateSelect(lstWhere.ToArray(), lstParams.ToArray(), new[] { strSort ?? "[OrderID]" }, scConnection, stTransaction))
                return (await LoadFromCommandListAsync(scCommand)).Skip((Math.Max(intPage, 1) - 1) * intPageSize).Take(intPageSize).ToList();
        }

        private static SqlCommand CreateSearch(DateTime? dOrderedDate, DateTime? dCheckoutDate, int? intCustomerID, string strOrderNotes, string strOrderSource, string strOrderCreationSource, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var lstWhere = new List<string>();
            var lstParams = new List<SqlParameter>();
            AddFilter(lstWhere, lstParams, dOrderedDate?.Date, "CAST([OrderedDate] AS DATE) = @OrderedDate", "@OrderedDate", SqlDbType.Date);
            AddFilter(lstWhere, lstParams, dCheckoutDate?.Date, "CAST([OrderCheckoutDate] AS DATE) = @CheckoutDate", "@CheckoutDate", SqlDbType.Date);
            AddFilter(lstWhere, lstParams, intCustomerID, "[CompanyID] = @CompanyID", "@CompanyID", SqlDbType.Int);
            AddFilter(lstWhere, lstParams, Like(strOrderNotes), "[OrderNote] LIKE @OrderNote", "@OrderNote", SqlDbType.NVarChar);
            AddFilter(lstWhere, lstParams, strOrderSource, "[OrderSource] = @OrderSource", "@OrderSource", SqlDbType.NVarChar);
            AddFilter(lstWhere, lstParams, strOrderCreationSource, "[OrderCreatedSource] = @OrderCreatedSource", "@OrderCreatedSource", SqlDbType.NVarChar);
            return CreateSelect(lstWhere.ToArray(), lstParams.ToArray(), null, scConnection, stTransaction);
        }

        private static void AddFilter(List<string> lstWhere, List<SqlParameter> lstParams, object objValue, string strCondition, string strParam, SqlDbType sdtType)
        {
            if (objValue == null)
                return;
            lstWhere.Add(strCondition);
            lstParams.Add(CreateParam(strParam, sdtType, objValue));
        }

        private static string Like(string strText)
        {
            return string.IsNullOrEmpty(strText) ? null : "%" + strText + "%";
        }

        /// <summary>
        /// The order as SMSOrder data: its lines with their product codes and receiver line numbers,
        /// and its delivery when it has one.
        /// </summary>
        public SMSOrder ToSmsOrder(DbSmsOrderDelivery dodDelivery, List<DbSmsOrderDetail> lstDetails, Lookup<int, DbSmsSpotlessProcessedOrderItem> lkProcessedItems, int? intAccuracyDigits, Lookup<int, DbSmsProduct> lkProducts)
        {
            var soOrder = new SMSOrder
            {
                OrderID = OrderID,
                EmployeeID = EmployeeID,
                CustomerID = CompanyID ?? 0,
                SalesRepID = SalesRepID,
                OrderDate = OrderedDate,
                DespatchDate = OrderCheckoutDate,
                OrderNumber = OrderPurchaseOrderNo,
                OrderNote = OrderNote,
                DeliveryInstructions = OrderInstructions,
                OrderSource = OrderSource,
                OrderCreationSource = OrderCreatedSource,
                Active = !OrderInactive,
                InvoiceNumber = OrderNo,
                OrderLocationID = OrdersLocationID,
                IsPickup = OrderPickup,
                OrderPickedTotalExTax = OrderTotal,
                OrderPickedTotalIncTax = OrderTotalInc,
                FreightCompanyID = FreightCompanyID,
                ExternalOrderID = ExternalOrderID,
                PickUpLocation = PickUpLocation,
                OrderPOReceiveConfirmed = OrderPOReceiveConfirmed ?? false,
                DeliveryDetails = dodDelivery?.ToSmsOrderDelivery()
            };
            foreach (DbSmsOrderDetail dodDetail in lstDetails)
            {
                DbSmsProduct dspProduct = lkProducts[dodDetail.ProductID].FirstOrDefault();
                int.TryParse(lkProcessedItems[dodDetail.ProductID].FirstOrDefault()?.LineNumber, out int intLineNum);
                soOrder.OrderItems.Add(new SMSOrderItem
                {
                    ProductID = dodDetail.ProductID,
                    ProductCode = dspProduct?.ProductPLUCode,
                    ProductDescription = dspProduct?.ProductDescription,
                    ItemType = dodDetail.OrderItemType,
                    Qty = dodDetail.ItemQuantity ?? 0,
                    ItemNotes = dodDetail.OrderItemNote,
                    PriceExTax = dodDetail.ItemUnitPrice,
                    SpotlessLineNum = intLineNum,
                    HasBeenPicked = dodDetail.ProductPick,
                    PickedCount = dodDetail.OrdersDetailQtyPicked,
                    PickedWeight = dodDetail.OrdersDetailWgtPicked,
                    PriceChangeReason = dodDetail.PriceChangeReason,
                    OrderDetailsID = dodDetail.OrderDetailsID,
                    WeightBased = dodDetail.OrderItemWeightBased,
                    AccuracyDigits = intAccuracyDigits,
                    Taxable = dodDetail.OrdersDetailProductTax,
                    OrdersDetailOnlineLineID = dodDetail.OrdersDetailOnlineLineID?.ToString(),
                    ExternalOrderLineID = dodDetail.ExternalOrderLineID,
                    MetaData = string.IsNullOrEmpty(dodDetail.OrdersDetailMetaData) ? null : XDocument.Parse(dodDetail.OrdersDetailMetaData)
                });
            }
            return soOrder;
        }
    }
}
