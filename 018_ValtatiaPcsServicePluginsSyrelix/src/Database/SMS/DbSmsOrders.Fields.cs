using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>The [Orders] columns that the other parts of this class read and write, the ones the SyreLix tasks use as properties, and their order queries.</summary>
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        public const int SQLTIMEOUT = 30000;

        public event PropertyChangedEventHandler PropertyChanged;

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
        private DateTime? _paramSyrelixOrderDelayTimeStamp;

        public int OrderID => _paramOrderID;

        public string OrderInstructions => _paramOrderInstructions;

        /// <summary>The order's customer; loaded with the lines by GetOrdersForUploadAsync.</summary>
        public DbSmsCompany Customer { get; private set; }

        public List<DbSmsOrdersDetails> OrderLines { get; private set; } = new List<DbSmsOrdersDetails>();

        public string ExternalOrderID { get => _paramExternalOrderID; set => Set(ref _paramExternalOrderID, value, nameof(ExternalOrderID)); }

        public bool? ExportedSyrelix { get => _paramExportedSyrelix; set => Set(ref _paramExportedSyrelix, value, nameof(ExportedSyrelix)); }

        public DateTime? ExportedSyrelixDate { get => _paramExportedSyrelixDate; set => Set(ref _paramExportedSyrelixDate, value, nameof(ExportedSyrelixDate)); }

        public bool? SyrelixOrderLocked { get => _paramSyrelixOrderLocked; set => Set(ref _paramSyrelixOrderLocked, value, nameof(SyrelixOrderLocked)); }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>Writes the order's values back to its row.</summary>
        public async Task SaveAsync(SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            using var cmd = CreateUpdate(sqlConnection, transaction);
            SetParamsUpdate(cmd);
            await cmd.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// The active orders downloaded from SyreLix (they carry its order id) and ordered between
        /// startDate and endDate that are not locked there yet.
        /// </summary>
        public static Task<List<DbSmsOrders>> GetOrdersAsync(SqlConnection sqlConnection, DateTime startDate, DateTime endDate) =>
            LoadAsync("SELECT * FROM [Orders] WHERE [OrderSource] LIKE 'SyreLix%' AND ISNULL([ExternalOrderID], '') <> '' AND [OrderInactive] = 0 AND ISNULL([SyrelixOrderLocked], 0) = 0 AND [OrderedDate] BETWEEN @StartDate AND @EndDate",
                sqlConnection, startDate, endDate);

        /// <summary>
        /// The orders with an outside order id ordered between startDate and endDate, by their
        /// customer's company code.
        /// </summary>
        public static async Task<Dictionary<string, List<DbSmsOrders>>> GetOrdersByCompanyCode(SqlConnection sqlConnection, DateTime startDate, DateTime endDate)
        {
            var ordersByCompanyCode = new Dictionary<string, List<DbSmsOrders>>();
            foreach (var (order, companyCode) in await LoadAsync("SELECT o.*, c.[CompanyCode] AS [__CompanyCode__] FROM [Orders] o INNER JOIN [Company] c ON o.[CompanyID] = c.[CompanyID] WHERE ISNULL(o.[ExternalOrderID], '') <> '' AND o.[OrderedDate] BETWEEN @StartDate AND @EndDate",
                sqlConnection, startDate, endDate, "__CompanyCode__"))
            {
                if (!ordersByCompanyCode.TryGetValue(companyCode, out var orders))
                    ordersByCompanyCode.Add(companyCode, orders = new List<DbSmsOrders>());
                orders.Add(order);
            }
            return ordersByCompanyCode;
        }

        /// <summary>
        /// The packed orders downloaded from SyreLix (they carry its order id), ordered between
        /// startDate and endDate, that are not uploaded there yet; with their customer and lines
        /// (each with its product) when withLines is set.
        /// </summary>
        public static async Task<List<DbSmsOrders>> GetOrdersForUploadAsync(SqlConnection sqlConnection, DateTime startDate, DateTime endDate, SqlTransaction transaction, bool withLines)
        {
            var orders = await LoadAsync("SELECT * FROM [Orders] WHERE ISNULL([ExternalOrderID], '') <> '' AND [OrderPackaged] = 1 AND [OrderInactive] = 0 AND ISNULL([ExportedSyrelix], 0) = 0 AND [OrderedDate] BETWEEN @StartDate AND @EndDate",
                sqlConnection, startDate, endDate, transaction);
            if (withLines)
            {
                foreach (var order in orders)
                {
                    order.Customer = order._paramCompanyID.HasValue ? await DbSmsCompany.LoadByIDAsync(order._paramCompanyID.Value, sqlConnection, transaction) : null;
                    order.OrderLines = await DbSmsOrdersDetails.LoadByOrderIDAsync(order.OrderID, sqlConnection, transaction);
                }
            }
            return orders;
        }

        private static async Task<List<DbSmsOrders>> LoadAsync(string sql, SqlConnection sqlConnection, DateTime startDate, DateTime endDate, SqlTransaction transaction = null) =>
            (await LoadAsync(sql, sqlConnection, startDate, endDate, null, transaction)).ConvertAll(x => x.order);

        private static async Task<List<(DbSmsOrders order, string extra)>> LoadAsync(string sql, SqlConnection sqlConnection, DateTime startDate, DateTime endDate, string extraColumn, SqlTransaction transaction = null)
        {
            var orders = new List<(DbSmsOrders, string)>();
            using var cmd = new SqlCommand(sql, sqlConnection, transaction) { CommandTimeout = SQLTIMEOUT };
            cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
            cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate;
            using var reader = await cmd.ExecuteReaderAsync();
            var ords = new Ordinals(reader);
            while (await reader.ReadAsync())
                orders.Add((new DbSmsOrders(reader, ords), extraColumn == null || reader.IsDBNull(reader.GetOrdinal(extraColumn)) ? null : reader[extraColumn].ToString()));
            return orders;
        }
    }
}
