namespace Valtatia.Plugins.SMSWinForm
{
    using global::System;
    using global::System.Data.SqlClient;
    using global::System.Linq;
    using global::Valtatia.Plugins.SMSWinForm.Models;
    using global::Valtatia.SMSOrders;
    using global::Valtatia.SMSOrders.Data;

    /// <summary>
    /// Imports orders into SMS through Valtatia.SMSOrders' SMSImport, which resolves the products,
    /// prices unpriced lines and saves the order with its lines in one pair of transactions.
    /// </summary>
    public class clsSMSOrderImporting
    {
        private readonly string m_strPcsConnectionString;
        private readonly string m_strSmsConnectionString;

        public clsSMSOrderImporting(string strPcsConnectionString, string strSmsConnectionString)
        {
            m_strPcsConnectionString = strPcsConnectionString;
            m_strSmsConnectionString = strSmsConnectionString;
        }

        /// <summary>
        /// Imports one order and returns its new SMS order ID. The company is found by the order's
        /// company code, or by the default code when the order has none. With
        /// blnThrowInvalidItemMsg a line whose product is not found rejects the order; without it
        /// such lines are left out. An approved order is marked by its source, "EDI Importing_Approve".
        /// The checks for an existing order number or duplicated item, updating an order and the
        /// picked state are the order screen's own and have no counterpart in SMSImport: they are
        /// not applied (the till summary task turns the first four off).
        /// </summary>
        public int ImportOrderEDI(Order objOrder, string strDefaultSMSCompanyCode, bool blnCheckOrderNoExisting, bool blnThrowOrderExistingMsg, bool blnThrowInvalidItemMsg, bool blnIgnoreInactiveProducts, bool blnAutoApproveOrder, bool blnUpdateDuplicatedItem, bool blnUpdateOrder, int intOrderLocationID, bool blnUseOrderPrice, string strOrderPicked, int intCurrentEmployeeIDLogin, bool blnIsPickup)
        {
            using (SqlConnection scSmsConnection = new SqlConnection(m_strSmsConnectionString))
            using (SqlConnection scPcsConnection = new SqlConnection(m_strPcsConnectionString))
            {
                scSmsConnection.Open();
                scPcsConnection.Open();
                string strCompanyCode = string.IsNullOrWhiteSpace(objOrder.CompanyCode) ? strDefaultSMSCompanyCode : objOrder.CompanyCode;
                SMSOrder soOrder = ToSmsOrder(objOrder, GetCompanyID(scSmsConnection, strCompanyCode), blnAutoApproveOrder, intOrderLocationID, intCurrentEmployeeIDLogin, blnIsPickup);
                if (blnThrowInvalidItemMsg)
                    return SMSImport.ImportRemote(scSmsConnection, scPcsConnection, soOrder, blnIgnoreInactiveProducts).GetAwaiter().GetResult();
                return SMSImport.ImportWithResultAsync(scSmsConnection, scPcsConnection, soOrder, blnIgnoreInactiveProducts).GetAwaiter().GetResult().OrderID;
            }
        }

        /// <summary>
        /// The company's ID, or 0 when no company has the code (SMSImport then rejects the order
        /// as having no customer).
        /// </summary>
        private static int GetCompanyID(SqlConnection scConnection, string strCompanyCode)
        {
            using (SqlCommand scCommand = new SqlCommand("SELECT TOP 1 [CompanyID] FROM [Company] WHERE [CompanyCode] = @CompanyCode", scConnection))
            {
                scCommand.Parameters.AddWithValue("@CompanyCode", strCompanyCode ?? "");
                return Convert.ToInt32(scCommand.ExecuteScalar() ?? 0);
            }
        }

        /// <summary>
        /// The order's text dates are read in the current culture; a blank order date is now and
        /// a blank checkout date tomorrow. Line codes are SMS PLU codes and UOMs the item types.
        /// </summary>
        private static SMSOrder ToSmsOrder(Order objOrder, int intCompanyID, bool blnAutoApproveOrder, int intOrderLocationID, int intEmployeeID, bool blnIsPickup)
        {
            return new SMSOrder
            {
                CustomerID = intCompanyID,
                EmployeeID = intEmployeeID,
                OrderNumber = objOrder.OrderNumber,
                OrderDate = string.IsNullOrWhiteSpace(objOrder.OrderDate) ? DateTime.Now : DateTime.Parse(objOrder.OrderDate),
                DespatchDate = string.IsNullOrWhiteSpace(objOrder.OrderCheckoutDate) ? DateTime.Now.AddDays(1) : DateTime.Parse(objOrder.OrderCheckoutDate),
                OrderNote = objOrder.OrderNotes,
                DeliveryInstructions = objOrder.OrderInstructions,
                OrderSource = blnAutoApproveOrder ? "EDI Importing_Approve" : "EDI Importing",
                Active = !objOrder.OrderInactive,
                IsPickup = blnIsPickup,
                OrderLocationID = intOrderLocationID > 0 ? intOrderLocationID : (int?)null,
                OrderItems = objOrder.OrderLines.Select(olLine => new SMSOrderItem
                {
                    ProductCode = olLine.ItemCode,
                    ProductDescription = olLine.ItemDescription,
                    Qty = olLine.Quantity,
                    ItemType = olLine.UOM.Trim().ToUpper(),
                    ItemNotes = olLine.Notes,
                    PriceExTax = olLine.PriceExGST
                }).ToList()
            };
        }
    }
}
