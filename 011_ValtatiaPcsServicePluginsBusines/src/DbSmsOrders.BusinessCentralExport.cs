/*
 * Selects orders in a date range for export to BC. One method returns orders that are marked
 * inactive, not yet exported, and have no negative totals or picked counts, each filled with its
 * lines, customer and suburb. The other groups orders in the range by the BC code of their active
 * company. Both build queries with CreateSelect and pass the optional connection and transaction
 * to every load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        public static async Task<List<DbSmsOrders>> GetMissingSalesOrdersInBusinessCentral(DateTime StartDate, DateTime EndDate, SqlConnection cn = null, SqlTransaction tran = null)
        {
            // OrderExportedBC counts as not exported when it is either NULL or 0.
            string[] whereParts = { "OrderCheckoutDate >= @StartDate AND OrderCheckoutDate <= @EndDate AND OrderInactive = 1 AND (OrderExportedBC IS NULL OR OrderExportedBC = 0)" };
            using (var cmd = CreateSelect(whereParts, null, null, cn, tran))
            {
                // .Date drops the time of day, so both bounds fall at midnight.
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime2).Value = StartDate.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime2).Value = EndDate.Date;
                var res = await LoadFromCommandListAsync(cmd);
                // Any order with a negative picked count or negative total is dropped from the
                // result.
                var ordersToRemove = res.Where(x => x.OrderItemsPicked < 0 || x.OrderTotal < 0).ToList();
                foreach (var row in ordersToRemove)
                {
                    res.Remove(row);
                }
                foreach (var order in res)
                {
                    {
                        var withBlock = order;
                        // These loads run one after another because the suburb lookup needs
                        // Customer.SuburbID. A null CompanyID makes .Value throw.
                        withBlock.OrderLines = await DbSmsOrdersDetails.LoadByOrderIDAsync(order.OrderID, cn, tran);
                        withBlock.Customer = await DbSmsCompany.LoadByIDAsync(order.CompanyID.Value, cn, tran);
                        withBlock.Suburb = await DbSmsSuburb.LoadByIDAsync(order.Customer.SuburbID, cn, tran);
                    }
                }

                return res;
            }
        }

        public static async Task<Dictionary<string, List<DbSmsOrders>>> getOrdersToExportToBC(DateTime StartDate, DateTime EndDate, SqlConnection cn = null, SqlTransaction tran = null)
        {
            var res = new Dictionary<string, List<DbSmsOrders>>();
            string[] whereParts = { "OrderedDate >= @StartDate AND OrderedDate <= @EndDate" };
            using (var cmd = CreateSelect(whereParts, null, null, cn, tran))
            {
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime2).Value = StartDate.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime2).Value = EndDate.Date;
                var list = await LoadFromCommandListAsync(cmd);
                // The returned dictionary is keyed by CompanyID and holds only active BC
                // companies.
                var companies = await new DbSmsCompany().GetActiveBcCompaniesAsync(cn, tran);
                foreach (var row in list)
                {
                    // Orders whose company is not in that set are skipped.
                    if (companies.ContainsKey(row.CompanyID.Value))
                    {
                        string bcCode = companies[row.CompanyID.Value].IntegrationSystemCompanyID;
                        // Orders are grouped by the company's IntegrationSystemCompanyID. For
                        // example, two companies that share a code end up in one list.
                        if (res.ContainsKey(bcCode))
                            res[bcCode].Add(row);
                        else
                            res.Add(bcCode, new List<DbSmsOrders>() { row });
                    }
                }
            }

            return res;
        }
    }
}
