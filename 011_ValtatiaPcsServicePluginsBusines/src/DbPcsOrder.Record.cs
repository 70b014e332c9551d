using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Reading a PCS [Order] row, saving it through the class's insert and update commands, and
    /// its change notification.
    /// </summary>
    public partial class DbPcsOrder
    {
        protected void RaisePropertyChanged(string strPropertyName)
        {
            PropertyChangedEvent?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }

        /// <summary>
        /// A stored row: neither new nor dirty.
        /// </summary>
        protected DbPcsOrder(SqlDataReader drReader)
        {
            m_gOrderID = Read<Guid>(drReader, "OrderID");
            m_dOrderDate = Read<DateTime?>(drReader, "OrderDate");
            m_dOrderRequiredDate = Read<DateTime?>(drReader, "OrderRequiredDate");
            m_dOrderReceivedDate = Read<DateTime?>(drReader, "OrderReceivedDate");
            m_decOperatorCode = Read<decimal?>(drReader, "OperatorCode");
            m_blnOrderIsCompleted = Read<bool?>(drReader, "OrderIsCompleted");
            m_strOrderNote = Read<string>(drReader, "OrderNote");
            m_blnOrderIsExported = Read<bool?>(drReader, "OrderIsExported");
            m_blnOrderIsLocked = Read<bool?>(drReader, "OrderIsLocked");
            m_dOrderLockDatetime = Read<DateTime?>(drReader, "OrderLockDatetime");
            m_blnOrderIsInactive = Read<bool?>(drReader, "OrderIsInactive");
            m_strSupplierCode = Read<string>(drReader, "SupplierCode");
            m_strOrderNumber = Read<string>(drReader, "OrderNumber");
            m_strOrderInvoiceNumber = Read<string>(drReader, "OrderInvoiceNumber");
            m_strOrderBillTo = Read<string>(drReader, "OrderBillTo");
            m_strOrderShipTo = Read<string>(drReader, "OrderShipTo");
            m_decOrderShippingCost = Read<decimal?>(drReader, "OrderShippingCost");
            m_decOrderOtherCost = Read<decimal?>(drReader, "OrderOtherCost");
            m_strOrderInternalNote = Read<string>(drReader, "OrderInternalNote");
            m_strOrderShipTo1 = Read<string>(drReader, "OrderShipTo1");
            m_strOrderShipTo2 = Read<string>(drReader, "OrderShipTo2");
            m_strOrderShipTo3 = Read<string>(drReader, "OrderShipTo3");
            m_blnOrderIsCollect = Read<bool?>(drReader, "OrderIsCollect");
            m_decOrderTemperature = Read<decimal?>(drReader, "OrderTemperature");
            m_blnOrderIsCredit = Read<bool?>(drReader, "OrderIsCredit");
            m_gOrderParentID = Read<Guid?>(drReader, "OrderParentID");
            m_blnOrderIsHalal = Read<bool?>(drReader, "OrderIsHalal");
            m_strOrderBatchDescription = Read<string>(drReader, "OrderBatchDescription");
            m_strOrderBatchComment = Read<string>(drReader, "OrderBatchComment");
            m_blnOrderCondition = Read<bool?>(drReader, "OrderCondition");
            m_blnOrderIsSent = Read<bool?>(drReader, "OrderIsSent");
            m_lngOrderLocation = Read<long?>(drReader, "OrderLocation");
            m_strExternalOrderID = Read<string>(drReader, "ExternalOrderID");
            m_blnOrderExportedBC = Read<bool?>(drReader, "OrderExportedBC");
            m_dOrderExportedBCDate = Read<DateTime?>(drReader, "OrderExportedBCDate");
        }

        private static T Read<T>(SqlDataReader drReader, string strColumn)
        {
            object objValue = drReader[strColumn];
            return objValue is DBNull ? default(T) : objValue is T tValue ? tValue : (T)Convert.ChangeType(objValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        private IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
                ("OrderID", m_gOrderID),
                ("OrderDate", m_dOrderDate),
                ("OrderRequiredDate", m_dOrderRequiredDate),
                ("OrderReceivedDate", m_dOrderReceivedDate),
                ("OperatorCode", m_decOperatorCode),
                ("OrderIsCompleted", m_blnOrderIsCompleted),
                ("OrderNote", m_strOrderNote),
                ("OrderIsExported", m_blnOrderIsExported),
                ("OrderIsLocked", m_blnOrderIsLocked),
                ("OrderLockDatetime", m_dOrderLockDatetime),
                ("OrderIsInactive", m_blnOrderIsInactive),
                ("SupplierCode", m_strSupplierCode),
                ("OrderNumber", m_strOrderNumber),
                ("OrderInvoiceNumber", m_strOrderInvoiceNumber),
                ("OrderBillTo", m_strOrderBillTo),
                ("OrderShipTo", m_strOrderShipTo),
                ("OrderShippingCost", m_decOrderShippingCost),
                ("OrderOtherCost", m_decOrderOtherCost),
                ("OrderInternalNote", m_strOrderInternalNote),
                ("OrderShipTo1", m_strOrderShipTo1),
                ("OrderShipTo2", m_strOrderShipTo2),
                ("OrderShipTo3", m_strOrderShipTo3),
                ("OrderIsCollect", m_blnOrderIsCollect),
                ("OrderTemperature", m_decOrderTemperature),
                ("OrderIsCredit", m_blnOrderIsCredit),
                ("OrderParentID", m_gOrderParentID),
                ("OrderIsHalal", m_blnOrderIsHalal),
                ("OrderBatchDescription", m_strOrderBatchDescription),
                ("OrderBatchComment", m_strOrderBatchComment),
                ("OrderCondition", m_blnOrderCondition),
                ("OrderIsSent", m_blnOrderIsSent),
                ("OrderLocation", m_lngOrderLocation),
                ("ExternalOrderID", m_strExternalOrderID),
                ("OrderExportedBC", m_blnOrderExportedBC),
                ("OrderExportedBCDate", m_dOrderExportedBCDate)
        };

        /// <summary>
        /// Inserts a new order, or updates a changed one by its OrderID; a stored unchanged order is
        /// left alone.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew && !m_blnIsDirty)
                return;
            using (SqlCommand scCommand = m_blnIsNew ? CreateInsert(scConnection, stTransaction) : CreateUpdate(scConnection, stTransaction))
            {
                foreach ((string strColumn, object objValue) in Values())
                    scCommand.Parameters["@" + strColumn].Value = objValue ?? DBNull.Value;
                await scCommand.ExecuteNonQueryAsync();
            }
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }
}
