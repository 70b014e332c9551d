/*
 * Loads the line items of one order template into a DataTable named OrderTemplateDetails, joined
 * to Product so each line also carries the product's weight-based flag and cost. Rows come back
 * sorted by the template's own line order, and an unknown template ID yields an empty table rather
 * than null.
 */
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSOrderTemplateDetails
    {
        internal static DataTable GetOrderTemplateDetails(SqlConnection sqlConn, int intOrderTemplateID)
        {
            // The inner join drops any template line whose ProductID has no matching Product row,
            // so the table can hold fewer rows than the template has lines.
            string selectCommand =
                "SELECT OrderTemplatesDetails.OrderTemplateID, OrderTemplatesDetails.ProductID, OrderTemplatesDetails.OrderTemplateQty, OrderTemplatesDetails.OrderTemplatePrice, OrderTemplatesDetails.OrderTemplateNote " +
                ", OrderTemplatesDetails.OrderTemplateItemType, OrderTemplatesDetails.OrderTemplatesOrder, Product.ProductWeightBased, Product.ProductCost " +
                " FROM OrderTemplatesDetails INNER JOIN Product ON OrderTemplatesDetails.ProductID = Product.ProductID " +
                "WHERE OrderTemplateID=@OrderTemplateID " +
                "ORDER BY OrderTemplatesDetails.OrderTemplateID, OrderTemplatesDetails.OrderTemplatesOrder";
            using (SqlCommand cmdSelect = new SqlCommand(selectCommand, sqlConn))
            {
                cmdSelect.Parameters.Add(new SqlParameter("@OrderTemplateID", intOrderTemplateID));
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(cmdSelect);
                var selectData = new DataTable("OrderTemplateDetails");
                // Fill opens the connection itself if it is closed and restores its state
                // afterwards, so callers may pass an open or a closed connection.
                sqlAdapter.Fill(selectData);
                return selectData;
            }
        }
    }
}
