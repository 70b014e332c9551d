/*
 * Reads order templates that are active, tied to a company and scheduled on at least one weekday.
 * Each is returned in a DataTable named OrderTemplates with the company name, the seven day flags
 * and the order number, instructions and note. Both queries share one column list and one set of
 * filters, and the second also keeps only templates whose description contains the text
 * Replenishment. Neither query takes parameters, so the whole qualifying set comes back in one
 * call.
 */
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSOrderTemplates
    {
        internal static DataTable GetActiveStandingOrders(SqlConnection sqlConn)
        {
            // A template with all seven day flags at 0 is left out even when it is active. The
            // inner join on Company also drops templates whose company row is missing.
            string selectCommand =
                "SELECT OrderTemplates.OrderTemplateID, OrderTemplates.CompanyID, Company.CompanyName, OrderTemplates.OrderTemplateDescription " +
                " , OrderTemplateSun, OrderTemplateMon, OrderTemplateTue, OrderTemplateWed, OrderTemplateThu, OrderTemplateFri, OrderTemplateSat " +
                " , OrderTemplateOrderNo, OrderTemplateOrderInstructions, OrderTemplateOrderNote " +
                "FROM OrderTemplates INNER JOIN Company ON OrderTemplates.CompanyID = Company.CompanyID " +
                "WHERE (OrderTemplateActive = 1) " +
                "AND OrderTemplates.CompanyID IS NOT NUll " +
                "AND (OrderTemplateSun=1 OR OrderTemplateMon=1 OR OrderTemplateTue=1 OR " + 
                " OrderTemplateWed=1 OR " +
                " OrderTemplateThu=1 OR OrderTemplateFri=1 OR OrderTemplateSat=1)";
            using (SqlCommand cmdSelect = new SqlCommand(selectCommand, sqlConn))
            {
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(cmdSelect);
                var selectData = new DataTable("OrderTemplates");
                sqlAdapter.Fill(selectData);
                return selectData;
            }
        }
        internal static DataTable GetActiveReplenishmentTemplates(SqlConnection sqlConn)
        {
            // This is the standing-order query plus a LIKE filter. The leading and trailing %
            // match Replenishment anywhere in the description, so a description such as 'Weekly
            // Replenishment A' is kept.
            string selectCommand =
                "SELECT OrderTemplates.OrderTemplateID, OrderTemplates.CompanyID, Company.CompanyName, OrderTemplates.OrderTemplateDescription " +
                " , OrderTemplateSun, OrderTemplateMon, OrderTemplateTue, OrderTemplateWed, OrderTemplateThu, OrderTemplateFri, OrderTemplateSat " +
                " , OrderTemplateOrderNo, OrderTemplateOrderInstructions, OrderTemplateOrderNote " +
                "FROM OrderTemplates INNER JOIN Company ON OrderTemplates.CompanyID = Company.CompanyID " +
                "WHERE (OrderTemplateActive = 1) " +
                "AND OrderTemplates.CompanyID IS NOT NUll " +
                "AND OrderTemplates.OrderTemplateDescription LIKE '%Replenishment%' " +
                "AND (OrderTemplateSun=1 OR OrderTemplateMon=1 OR OrderTemplateTue=1 OR " +
                " OrderTemplateWed=1 OR " +
                " OrderTemplateThu=1 OR OrderTemplateFri=1 OR OrderTemplateSat=1)";
            using (SqlCommand cmdSelect = new SqlCommand(selectCommand, sqlConn))
            {
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(cmdSelect);
                var selectData = new DataTable("OrderTemplates");
                sqlAdapter.Fill(selectData);
                return selectData;
            }
        }
    }
}
