using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    /// <summary>The [Orders] columns that the other parts of this class read and write, and the order queries the EDI tasks run.</summary>
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        public const int SQLTIMEOUT = 30000;

        private int _paramOrderID;
        private int _paramEmployeeID;
        private DateTime _paramOrderedDate;
        private string _paramOrderInstructions;
        private bool _paramOrderPackaged;
        private bool _paramOrderPickup;
        private DateTime _paramOrderCheckoutDate;
        private bool _paramOrderInactive;
        private string _paramOrderNo;
        private bool _paramOrderHalfPackaged;
        private int? _paramCompanyID;
        private string _paramOrderNote;
        private bool _paramOrderDelivery;
        private string _paramOrderAccountID;
        private bool? _paramOrderReady;
        private bool? _paramOrderExported;
        private int? _paramOrderHookCount;
        private int? _paramOrderCartonCount;
        private bool? _paramOrderSlip;
        private DateTime? _paramOrderLockDateTime;
        private bool? _paramOrderLocked;
        private bool? _paramOrderUploaded;
        private DateTime? _paramOrderUpdatePackedDate;
        private decimal? _paramOrderItemsOrdered;
        private decimal? _paramOrderItemsPicked;
        private decimal? _paramOrderTotal;
        private string _paramCreditInvoiceNum;
        private string _paramCreditNote;
        private int? _paramCreditReasonID;
        private int? _paramSalesRepID;
        private int? _paramFreightCompanyID;
        private decimal? _paramOrderDiscount;
        private int? _paramOrdersLocationID;
        private bool? _paramOrderPrinted;
        private DateTime? _paramOrderExportedDate;
        private string _paramOrderSource;
        private decimal? _paramOrderTotalInc;
        private decimal? _paramOrderCreditID;
        private int? _paramOrderFreshCarton;
        private int? _paramOrderFrozenCarton;
        private int? _paramOrderPalletCount;
        private bool? _paramOrderIsFromStore;
        private string _paramOrderCreatedSource;
        private bool? _paramOrderIsSync;
        private bool? _paramOrderExportedProDoc;
        private DateTime? _paramOrderExportedDateProDoc;
        private bool? _paramOrderExportedSalesForce;
        private DateTime? _paramOrderExportedDateSalesForce;
        private DateTime? _paramOrderFirstPrintedDateTime;
        private string _paramSalesForceOrderSFID;
        private bool? _paramIsGroupInvoicing;
        private string _paramOrderMYOBInv;
        private Guid? _paramOrderRemoteID;
        private decimal? _paramOrderCompanyDiscount;
        private DateTime? _paramOrderPrintedDate;
        private decimal? _paramOrderWeightPicked;
        private string _paramOrderPurchaseOrderNo;
        private string _paramOrderConNoteNo;
        private bool? _paramOrderPOAUploaded;
        private bool? _paramOrderASNUploaded;
        private DateTime? _paramOrderEmailedDate;
        private DateTime? _paramOrderUpdatedDate;
        private string _paramOrderCurrencyCode;
        private decimal? _paramOrderExchangeRate;
        private DateTime? _paramOrderExchangeRateDate;
        private string _paramOrderExchangeRateDealNumber;
        private bool? _paramOrderExchangeRateLocked;
        private bool? _paramOrderPOReceiveConfirmed;
        private bool? _paramOrderProcessed;
        private DateTime? _paramOrderProcessedDate;
        private bool? _paramOrderEmailed;
        private string _paramOrderASNNumber;
        private int? _paramIncotermID;
        private bool? _paramOrderEmailNotified;
        private DateTime? _paramOrderEmailNotifiedDate;
        private bool? _paramOrderApplyFreight;
        private string _paramOrderBuyerCode;
        private string _paramOrderSupplierCode;
        private string _paramOrderShipToDCCode;
        private string _paramOrderVersionNo;
        private DateTime? _paramOrderDeliveryDate;
        private string _paramOrderLockMachine;
        private string _paramOrderLockBy;
        private int? _paramPaymentTermID;
        private string _paramOrderCreditDays;
        private bool? _paramOrderPickSlipPrinted;
        private DateTime? _paramOrderPickSlipPrintedDate;
        private bool _paramOrderExcludeReport;
        private bool _paramOrderPriceReset;
        private DateTime? _paramOrderPriceResetDate;
        private string _paramExternalOrderID;
        private bool _paramOrderConfirmationSMS;
        private DateTime? _paramOrderConfirmationSMSDate;
        private bool? _paramOrderExportedBC;
        private DateTime? _paramOrderExportedBCDate;
        private decimal _paramOrderManualDiscount;
        private int _paramOrderTypeID;
        private long? _paramLinkedOrderID;
        private string _paramPickUpLocation;
        private bool _paramFuelLevyApplied;
        private bool? _paramExportedSyrelix;
        private DateTime? _paramExportedSyrelixDate;
        private bool? _paramSyrelixOrderLocked;

        /// <summary>
        /// The orders of the window [startDate, endDate] (by OrderedDate) that came from an outside
        /// system, i.e. have an ExternalOrderID.
        /// </summary>
        public static async Task<List<OrderByCompany>> GetOrdersByCompany(SqlConnection sqlConnection, DateTime startDate, DateTime endDate)
        {
            var orders = new List<OrderByCompany>();
            using var cmd = new SqlCommand("SELECT [ExternalOrderID], ISNULL([OrderExported], 0), CAST(CASE WHEN ISNULL([OrderItemsPicked], 0) > 0 THEN 1 ELSE 0 END AS BIT) FROM [Orders] WHERE [ExternalOrderID] IS NOT NULL AND [OrderedDate] BETWEEN @StartDate AND @EndDate", sqlConnection) { CommandTimeout = SQLTIMEOUT };
            cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
            cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate;
            using var reader = await cmd.ExecuteReaderAsync();
            while (await reader.ReadAsync())
                orders.Add(new OrderByCompany((string)reader[0], (bool)reader[1], (bool)reader[2]));
            return orders;
        }

        /// <summary>Marks the order's invoice as sent (or not).</summary>
        public static Task UpdateOrderUploaded(bool uploaded, long orderId, SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            return UpdateFlag("OrderUploaded", uploaded, orderId, sqlConnection, transaction);
        }

        /// <summary>Marks the order's purchase order acknowledgement as sent (or not).</summary>
        public static Task UpdatePurchaseOrderAcknowledgmentUploaded(bool uploaded, long orderId, SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            return UpdateFlag("OrderPOAUploaded", uploaded, orderId, sqlConnection, transaction);
        }

        private static async Task UpdateFlag(string column, bool value, long orderId, SqlConnection sqlConnection, SqlTransaction transaction)
        {
            using var cmd = new SqlCommand($"UPDATE [Orders] SET {EscapeSqlName(column)} = @Value WHERE [OrderID] = @OrderID", sqlConnection, transaction) { CommandTimeout = SQLTIMEOUT };
            cmd.Parameters.Add("@Value", SqlDbType.Bit).Value = value;
            cmd.Parameters.Add("@OrderID", SqlDbType.Int).Value = orderId;
            await cmd.ExecuteNonQueryAsync();
        }
    }
}
