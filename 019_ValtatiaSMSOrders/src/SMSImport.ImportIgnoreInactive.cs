namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        /// <summary>
        /// Imports a new order inside the caller's transactions. Lines whose product is inactive are
        /// left out and returned in FailedItems; any other unresolved line rejects the order.
        /// </summary>
        public static ImportResultIgnoreInactiveProducts ImportIgnoreInactive(System.Data.SqlClient.SqlConnection scSmsConnection, System.Data.SqlClient.SqlTransaction stSmsTransaction, System.Data.SqlClient.SqlConnection scPcsConnection, System.Data.SqlClient.SqlTransaction stPcsTransaction, Data.SMSOrder soOrder)
        {
            return ImportInternalIgnoreInactiveProducts(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, true);
        }
    }
}
