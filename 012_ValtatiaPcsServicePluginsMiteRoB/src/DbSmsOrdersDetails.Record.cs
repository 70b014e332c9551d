using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// An SMS [OrdersDetails] row: read whole, so that saving a changed line writes it back
    /// through the class's update command; the columns the receiving sync reads and sets are
    /// properties.
    /// </summary>
    public partial class DbSmsOrdersDetails
    {
        public const int SQLTIMEOUT = SmsTable.SQLTIMEOUT;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        private static readonly string[] COLUMNS = { "OrderID", "ProductID", "OrderItemType", "ItemUnitPrice", "ItemQuantity", "OrderItemWeight", "OrderItemQuantity", "ProductPick", "PriceChangeReason", "OrderItemWeightBased", "InPickingList", "OrderItemNote", "OrderDetailsID", "OrderItemPickInfo", "OrderItemCost", "OrderItemStatusCode", "OrderItemReady", "OrderItemIsProduced", "OrdersDetailMinBBD", "OrdersDetailMaxBBD", "OrdersDetailBatchNo", "OrdersDetailLock", "OrdersDetailLockDate", "OrdersDetailLockMachine", "OrdersDetailLevelUpdated", "OrdersDetailCartonCount", "OrdersDetailCartonPicked", "OrdersDetailOnlineLineID", "OrdersDetailLotNo", "OrdersDetailQtyPicked", "OrdersDetailWgtPicked", "OrdersDetailNotePicked", "OrderDetailMarkProduction", "OrderDetailPackageSize", "ItemQuantityOriginal", "OrdersDetailEANCode", "OrdersDetailUnitPerLayer", "OrdersDetailLayerPerPallet", "OrdersDetailItemRefNo", "OrdersDetailItemVendorRefNo", "OrdersDetailUOM", "OrdersDetailConsumerUnit", "OrderItemPieces", "OrdersDetailLockBy", "OrdersDetailProductTax", "ExternalOrderLineID" };

        private int m_OrderID;
        private int m_ProductID;
        private string m_OrderItemType;
        private decimal? m_ItemUnitPrice;
        private decimal? m_ItemQuantity;
        private decimal? m_OrderItemWeight;
        private decimal? m_OrderItemQuantity;
        private bool? m_ProductPick;
        private string m_PriceChangeReason;
        private bool m_OrderItemWeightBased;
        private bool? m_InPickingList;
        private string m_OrderItemNote;
        private int? m_OrderDetailsID;
        private string m_OrderItemPickInfo;
        private decimal? m_OrderItemCost;
        private string m_OrderItemStatusCode;
        private bool? m_OrderItemReady;
        private bool? m_OrderItemIsProduced;
        private DateTime? m_OrdersDetailMinBBD;
        private DateTime? m_OrdersDetailMaxBBD;
        private string m_OrdersDetailBatchNo;
        private bool? m_OrdersDetailLock;
        private DateTime? m_OrdersDetailLockDate;
        private string m_OrdersDetailLockMachine;
        private bool? m_OrdersDetailLevelUpdated;
        private int? m_OrdersDetailCartonCount;
        private int? m_OrdersDetailCartonPicked;
        private long? m_OrdersDetailOnlineLineID;
        private string m_OrdersDetailLotNo;
        private decimal? m_OrdersDetailQtyPicked;
        private decimal? m_OrdersDetailWgtPicked;
        private string m_OrdersDetailNotePicked;
        private bool? m_OrderDetailMarkProduction;
        private decimal? m_OrderDetailPackageSize;
        private decimal? m_ItemQuantityOriginal;
        private string m_OrdersDetailEANCode;
        private int? m_OrdersDetailUnitPerLayer;
        private int? m_OrdersDetailLayerPerPallet;
        private string m_OrdersDetailItemRefNo;
        private string m_OrdersDetailItemVendorRefNo;
        private string m_OrdersDetailUOM;
        private string m_OrdersDetailConsumerUnit;
        private int? m_OrderItemPieces;
        private string m_OrdersDetailLockBy;
        private bool? m_OrdersDetailProductTax;
        private string m_ExternalOrderLineID;
        private bool m_blnIsDirty;
        private DbSmsProduct _Product;

        public event PropertyChangedEventHandler PropertyChanged;

        public int OrderID
        {
            get { return m_OrderID; }
            set
            {
                if (!Equals(m_OrderID, value))
                {
                    m_OrderID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderID)));
                }
            }
        }
        public int ProductID
        {
            get { return m_ProductID; }
            set
            {
                if (!Equals(m_ProductID, value))
                {
                    m_ProductID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductID)));
                }
            }
        }
        public decimal? OrderItemWeight
        {
            get { return m_OrderItemWeight; }
            set
            {
                if (!Equals(m_OrderItemWeight, value))
                {
                    m_OrderItemWeight = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderItemWeight)));
                }
            }
        }
        public decimal? OrderItemQuantity
        {
            get { return m_OrderItemQuantity; }
            set
            {
                if (!Equals(m_OrderItemQuantity, value))
                {
                    m_OrderItemQuantity = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderItemQuantity)));
                }
            }
        }
        public bool OrderItemWeightBased
        {
            get { return m_OrderItemWeightBased; }
            set
            {
                if (!Equals(m_OrderItemWeightBased, value))
                {
                    m_OrderItemWeightBased = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrderItemWeightBased)));
                }
            }
        }
        public long? OrdersDetailOnlineLineID
        {
            get { return m_OrdersDetailOnlineLineID; }
            set
            {
                if (!Equals(m_OrdersDetailOnlineLineID, value))
                {
                    m_OrdersDetailOnlineLineID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OrdersDetailOnlineLineID)));
                }
            }
        }
        public string ExternalOrderLineID
        {
            get { return m_ExternalOrderLineID; }
            set
            {
                if (!Equals(m_ExternalOrderLineID, value))
                {
                    m_ExternalOrderLineID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ExternalOrderLineID)));
                }
            }
        }

        /// <summary>
        /// A stored line.
        /// </summary>
        protected DbSmsOrdersDetails(SqlDataReader drReader)
        {
            m_OrderID = SmsTable.Read<int>(drReader, "OrderID");
            m_ProductID = SmsTable.Read<int>(drReader, "ProductID");
            m_OrderItemType = SmsTable.Read<string>(drReader, "OrderItemType");
            m_ItemUnitPrice = SmsTable.Read<decimal?>(drReader, "ItemUnitPrice");
            m_ItemQuantity = SmsTable.Read<decimal?>(drReader, "ItemQuantity");
            m_OrderItemWeight = SmsTable.Read<decimal?>(drReader, "OrderItemWeight");
            m_OrderItemQuantity = SmsTable.Read<decimal?>(drReader, "OrderItemQuantity");
            m_ProductPick = SmsTable.Read<bool?>(drReader, "ProductPick");
            m_PriceChangeReason = SmsTable.Read<string>(drReader, "PriceChangeReason");
            m_OrderItemWeightBased = SmsTable.Read<bool>(drReader, "OrderItemWeightBased");
            m_InPickingList = SmsTable.Read<bool?>(drReader, "InPickingList");
            m_OrderItemNote = SmsTable.Read<string>(drReader, "OrderItemNote");
            m_OrderDetailsID = SmsTable.Read<int?>(drReader, "OrderDetailsID");
            m_OrderItemPickInfo = SmsTable.Read<string>(drReader, "OrderItemPickInfo");
            m_OrderItemCost = SmsTable.Read<decimal?>(drReader, "OrderItemCost");
            m_OrderItemStatusCode = SmsTable.Read<string>(drReader, "OrderItemStatusCode");
            m_OrderItemReady = SmsTable.Read<bool?>(drReader, "OrderItemReady");
            m_OrderItemIsProduced = SmsTable.Read<bool?>(drReader, "OrderItemIsProduced");
            m_OrdersDetailMinBBD = SmsTable.Read<DateTime?>(drReader, "OrdersDetailMinBBD");
            m_OrdersDetailMaxBBD = SmsTable.Read<DateTime?>(drReader, "OrdersDetailMaxBBD");
            m_OrdersDetailBatchNo = SmsTable.Read<string>(drReader, "OrdersDetailBatchNo");
            m_OrdersDetailLock = SmsTable.Read<bool?>(drReader, "OrdersDetailLock");
            m_OrdersDetailLockDate = SmsTable.Read<DateTime?>(drReader, "OrdersDetailLockDate");
            m_OrdersDetailLockMachine = SmsTable.Read<string>(drReader, "OrdersDetailLockMachine");
            m_OrdersDetailLevelUpdated = SmsTable.Read<bool?>(drReader, "OrdersDetailLevelUpdated");
            m_OrdersDetailCartonCount = SmsTable.Read<int?>(drReader, "OrdersDetailCartonCount");
            m_OrdersDetailCartonPicked = SmsTable.Read<int?>(drReader, "OrdersDetailCartonPicked");
            m_OrdersDetailOnlineLineID = SmsTable.Read<long?>(drReader, "OrdersDetailOnlineLineID");
            m_OrdersDetailLotNo = SmsTable.Read<string>(drReader, "OrdersDetailLotNo");
            m_OrdersDetailQtyPicked = SmsTable.Read<decimal?>(drReader, "OrdersDetailQtyPicked");
            m_OrdersDetailWgtPicked = SmsTable.Read<decimal?>(drReader, "OrdersDetailWgtPicked");
            m_OrdersDetailNotePicked = SmsTable.Read<string>(drReader, "OrdersDetailNotePicked");
            m_OrderDetailMarkProduction = SmsTable.Read<bool?>(drReader, "OrderDetailMarkProduction");
            m_OrderDetailPackageSize = SmsTable.Read<decimal?>(drReader, "OrderDetailPackageSize");
            m_ItemQuantityOriginal = SmsTable.Read<decimal?>(drReader, "ItemQuantityOriginal");
            m_OrdersDetailEANCode = SmsTable.Read<string>(drReader, "OrdersDetailEANCode");
            m_OrdersDetailUnitPerLayer = SmsTable.Read<int?>(drReader, "OrdersDetailUnitPerLayer");
            m_OrdersDetailLayerPerPallet = SmsTable.Read<int?>(drReader, "OrdersDetailLayerPerPallet");
            m_OrdersDetailItemRefNo = SmsTable.Read<string>(drReader, "OrdersDetailItemRefNo");
            m_OrdersDetailItemVendorRefNo = SmsTable.Read<string>(drReader, "OrdersDetailItemVendorRefNo");
            m_OrdersDetailUOM = SmsTable.Read<string>(drReader, "OrdersDetailUOM");
            m_OrdersDetailConsumerUnit = SmsTable.Read<string>(drReader, "OrdersDetailConsumerUnit");
            m_OrderItemPieces = SmsTable.Read<int?>(drReader, "OrderItemPieces");
            m_OrdersDetailLockBy = SmsTable.Read<string>(drReader, "OrdersDetailLockBy");
            m_OrdersDetailProductTax = SmsTable.Read<bool?>(drReader, "OrdersDetailProductTax");
            m_ExternalOrderLineID = SmsTable.Read<string>(drReader, "ExternalOrderLineID");
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) =>
            SmsTable.Select("OrdersDetails", COLUMNS, astrWhere, aspParams, astrSort, scConnection, stTransaction);

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction) =>
            SmsTable.Count("OrdersDetails", astrWhere, aspParams, scConnection, stTransaction);

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand) => await scCommand.ExecuteScalarAsync();

        /// <summary>
        /// Writes a changed line back by its order and product; an unchanged line is left alone.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsDirty)
                return;
            using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
            {
                scCommand.Parameters["@OrderID"].Value = (object)m_OrderID ?? DBNull.Value;
                scCommand.Parameters["@ProductID"].Value = (object)m_ProductID ?? DBNull.Value;
                scCommand.Parameters["@OrderItemType"].Value = (object)m_OrderItemType ?? DBNull.Value;
                scCommand.Parameters["@ItemUnitPrice"].Value = (object)m_ItemUnitPrice ?? DBNull.Value;
                scCommand.Parameters["@ItemQuantity"].Value = (object)m_ItemQuantity ?? DBNull.Value;
                scCommand.Parameters["@OrderItemWeight"].Value = (object)m_OrderItemWeight ?? DBNull.Value;
                scCommand.Parameters["@OrderItemQuantity"].Value = (object)m_OrderItemQuantity ?? DBNull.Value;
                scCommand.Parameters["@ProductPick"].Value = (object)m_ProductPick ?? DBNull.Value;
                scCommand.Parameters["@PriceChangeReason"].Value = (object)m_PriceChangeReason ?? DBNull.Value;
                scCommand.Parameters["@OrderItemWeightBased"].Value = (object)m_OrderItemWeightBased ?? DBNull.Value;
                scCommand.Parameters["@InPickingList"].Value = (object)m_InPickingList ?? DBNull.Value;
                scCommand.Parameters["@OrderItemNote"].Value = (object)m_OrderItemNote ?? DBNull.Value;
                scCommand.Parameters["@OrderDetailsID"].Value = (object)m_OrderDetailsID ?? DBNull.Value;
                scCommand.Parameters["@OrderItemPickInfo"].Value = (object)m_OrderItemPickInfo ?? DBNull.Value;
                scCommand.Parameters["@OrderItemCost"].Value = (object)m_OrderItemCost ?? DBNull.Value;
                scCommand.Parameters["@OrderItemStatusCode"].Value = (object)m_OrderItemStatusCode ?? DBNull.Value;
                scCommand.Parameters["@OrderItemReady"].Value = (object)m_OrderItemReady ?? DBNull.Value;
                scCommand.Parameters["@OrderItemIsProduced"].Value = (object)m_OrderItemIsProduced ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailMinBBD"].Value = (object)m_OrdersDetailMinBBD ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailMaxBBD"].Value = (object)m_OrdersDetailMaxBBD ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailBatchNo"].Value = (object)m_OrdersDetailBatchNo ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLock"].Value = (object)m_OrdersDetailLock ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLockDate"].Value = (object)m_OrdersDetailLockDate ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLockMachine"].Value = (object)m_OrdersDetailLockMachine ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLevelUpdated"].Value = (object)m_OrdersDetailLevelUpdated ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailCartonCount"].Value = (object)m_OrdersDetailCartonCount ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailCartonPicked"].Value = (object)m_OrdersDetailCartonPicked ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailOnlineLineID"].Value = (object)m_OrdersDetailOnlineLineID ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLotNo"].Value = (object)m_OrdersDetailLotNo ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailQtyPicked"].Value = (object)m_OrdersDetailQtyPicked ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailWgtPicked"].Value = (object)m_OrdersDetailWgtPicked ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailNotePicked"].Value = (object)m_OrdersDetailNotePicked ?? DBNull.Value;
                scCommand.Parameters["@OrderDetailMarkProduction"].Value = (object)m_OrderDetailMarkProduction ?? DBNull.Value;
                scCommand.Parameters["@OrderDetailPackageSize"].Value = (object)m_OrderDetailPackageSize ?? DBNull.Value;
                scCommand.Parameters["@ItemQuantityOriginal"].Value = (object)m_ItemQuantityOriginal ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailEANCode"].Value = (object)m_OrdersDetailEANCode ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailUnitPerLayer"].Value = (object)m_OrdersDetailUnitPerLayer ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLayerPerPallet"].Value = (object)m_OrdersDetailLayerPerPallet ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailItemRefNo"].Value = (object)m_OrdersDetailItemRefNo ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailItemVendorRefNo"].Value = (object)m_OrdersDetailItemVendorRefNo ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailUOM"].Value = (object)m_OrdersDetailUOM ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailConsumerUnit"].Value = (object)m_OrdersDetailConsumerUnit ?? DBNull.Value;
                scCommand.Parameters["@OrderItemPieces"].Value = (object)m_OrderItemPieces ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailLockBy"].Value = (object)m_OrdersDetailLockBy ?? DBNull.Value;
                scCommand.Parameters["@OrdersDetailProductTax"].Value = (object)m_OrdersDetailProductTax ?? DBNull.Value;
                scCommand.Parameters["@ExternalOrderLineID"].Value = (object)m_ExternalOrderLineID ?? DBNull.Value;
                await scCommand.ExecuteNonQueryAsync();
            }
            m_blnIsDirty = false;
        }
    }
}
