using System.Data.SqlClient;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// The column positions of an order search: the Orders columns, and the ERP company number
    /// (IntegrationSystemCompanyID) where the query joins it in. Taken from the first row read.
    /// </summary>
    public class OrderSearchOrdinals
    {
        public DbSmsOrders.Ordinals Order { get; private set; }

        public int FieldIntegrationSystemCompanyID { get; private set; } = -1;

        public void Initialise(SqlDataReader drReader)
        {
            if (Order != null)
                return;
            Order = new DbSmsOrders.Ordinals(drReader);
            for (int i = 0; i < drReader.FieldCount; i++)
                if (drReader.GetName(i).ToLower() == "integrationsystemcompanyid")
                    FieldIntegrationSystemCompanyID = i;
        }
    }

    public partial class DbSmsOrders : IDictionaryRecord
    {
        /// <summary>
        /// Stored orders are filed under their customer's ERP number, as new ones are under their
        /// sell-to customer.
        /// </summary>
        public string DictionaryKey => SellToCustomerNo;

        /// <summary>
        /// One order of a search row; its sell-to customer is the row's ERP company number.
        /// </summary>
        public static DbSmsOrders RetrieveDataByReader(ref SqlDataReader drReader, OrderSearchOrdinals osOrdinals)
        {
            osOrdinals.Initialise(drReader);
            DbSmsOrders dsoOrder = new DbSmsOrders(drReader, osOrdinals.Order);
            if (osOrdinals.FieldIntegrationSystemCompanyID > -1 && !drReader.IsDBNull(osOrdinals.FieldIntegrationSystemCompanyID))
                dsoOrder.SellToCustomerNo = drReader.GetValue(osOrdinals.FieldIntegrationSystemCompanyID).ToString();
            return dsoOrder;
        }
    }
}
