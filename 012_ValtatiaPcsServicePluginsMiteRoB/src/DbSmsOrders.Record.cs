using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// The SMS [Orders] columns the purchase order sync reads and writes (the order, its company,
    /// its number and the ERP export flag), with its lines, company and the highest ERP line
    /// number among its lines; reading and saving rows.
    /// </summary>
    public partial class DbSmsOrders
    {
        public sealed partial class Ordinals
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
            public int FieldExternalOrderID;
            public int FieldOrderExportedBC;
            public int FieldOrderExportedBCDate;
        }

        public const int SQLTIMEOUT = SmsTable.SQLTIMEOUT;

        private static readonly string[] COLUMNS = { "OrderID", "CompanyID", "OrderNo", "OrderExportedBC", "OrderExportedBCDate" };

        private int m_intOrderID;
        private int? m_intCompanyID;
        private string m_strOrderNo;
        private bool? m_blnOrderExportedBC;
        private DateTime? m_dOrderExportedBCDate;
        private bool m_blnIsNew;
        private bool m_blnIsDirty;
        private List<DbSmsOrdersDetails> m_lstOrderLines;

        public event PropertyChangedEventHandler PropertyChanged;

        public int OrderID
        {
            get { return m_intOrderID; }
            set
            {
                if (!Equals(m_intOrderID, value))
                {
                    m_intOrderID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderID)));
                }
            }
        }
        public int? CompanyID
        {
            get { return m_intCompanyID; }
            set
            {
                if (!Equals(m_intCompanyID, value))
                {
                    m_intCompanyID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CompanyID)));
                }
            }
        }
        public string OrderNo
        {
            get { return m_strOrderNo; }
            set
            {
                if (!Equals(m_strOrderNo, value))
                {
                    m_strOrderNo = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderNo)));
                }
            }
        }
        public bool? OrderExportedBC
        {
            get { return m_blnOrderExportedBC; }
            set
            {
                if (!Equals(m_blnOrderExportedBC, value))
                {
                    m_blnOrderExportedBC = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderExportedBC)));
                }
            }
        }
        public DateTime? OrderExportedBCDate
        {
            get { return m_dOrderExportedBCDate; }
            set
            {
                if (!Equals(m_dOrderExportedBCDate, value))
                {
                    m_dOrderExportedBCDate = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderExportedBCDate)));
                }
            }
        }

        /// <summary>
        /// Setting the lines also sets CurrentMaxLine to the highest ERP line number among them.
        /// </summary>
        public List<DbSmsOrdersDetails> OrderLines
        {
            get { return m_lstOrderLines; }
            set
            {
                m_lstOrderLines = value;
                CurrentMaxLine = (int)(value?.Select(l => l.OrdersDetailOnlineLineID ?? 0).DefaultIfEmpty(0).Max() ?? 0);
            }
        }

        /// <summary>
        /// The ERP line number last given out for this order; new receiving lines are numbered on
        /// from it.
        /// </summary>
        public int CurrentMaxLine { get; set; }

        public DbSmsCompany Company { get; set; }

        public DbSmsOrders()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// A stored row: neither new nor dirty.
        /// </summary>
        protected DbSmsOrders(SqlDataReader drReader)
        {
            m_intOrderID = SmsTable.Read<int>(drReader, "OrderID");
            m_intCompanyID = SmsTable.Read<int?>(drReader, "CompanyID");
            m_strOrderNo = SmsTable.Read<string>(drReader, "OrderNo");
            m_blnOrderExportedBC = SmsTable.Read<bool?>(drReader, "OrderExportedBC");
            m_dOrderExportedBCDate = SmsTable.Read<DateTime?>(drReader, "OrderExportedBCDate");
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) =>
            SmsTable.Select("Orders", COLUMNS, astrWhere, aspParams, astrSort, scConnection, stTransaction);

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction) =>
            SmsTable.Count("Orders", astrWhere, aspParams, scConnection, stTransaction);

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue) => SmsTable.Param(strName, sdtType, objValue);

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand) => await scCommand.ExecuteScalarAsync();

        protected static async Task<DbSmsOrders> LoadFromCommandAsync(SqlCommand scCommand) => (await LoadFromCommandListAsync(scCommand)).FirstOrDefault();

        protected static async Task<List<DbSmsOrders>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsOrders> lstOrders = new List<DbSmsOrders>();
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                while (await drReader.ReadAsync())
                    lstOrders.Add(new DbSmsOrders(drReader));
            return lstOrders;
        }

        /// <summary>
        /// Inserts the carried columns and returns the new OrderID as its one row.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction) =>
            new SqlCommand("INSERT INTO [Orders] ([CompanyID], [OrderNo], [OrderExportedBC], [OrderExportedBCDate]) OUTPUT INSERTED.[OrderID] VALUES (@CompanyID, @OrderNo, @OrderExportedBC, @OrderExportedBCDate)", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction) =>
            new SqlCommand("UPDATE [Orders] SET [CompanyID] = @CompanyID, [OrderNo] = @OrderNo, [OrderExportedBC] = @OrderExportedBC, [OrderExportedBCDate] = @OrderExportedBCDate WHERE [OrderID] = @OrderID", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters.Add(CreateParam("@CompanyID", SqlDbType.Int, m_intCompanyID));
            scCommand.Parameters.Add(CreateParam("@OrderNo", SqlDbType.NVarChar, m_strOrderNo));
            scCommand.Parameters.Add(CreateParam("@OrderExportedBC", SqlDbType.Bit, m_blnOrderExportedBC));
            scCommand.Parameters.Add(CreateParam("@OrderExportedBCDate", SqlDbType.DateTime, m_dOrderExportedBCDate));
        }

        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            SetParamsInsert(scCommand);
            scCommand.Parameters.Add(CreateParam("@OrderID", SqlDbType.Int, m_intOrderID));
        }
    }
}
