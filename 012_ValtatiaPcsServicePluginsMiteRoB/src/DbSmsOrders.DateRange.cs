using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using FluentResults;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
  /// <summary>
  /// Database helper for SmsOrders table.
  /// </summary>
  public partial class DbSmsOrders : INotifyPropertyChanged
  {
    /// <summary>
    /// Load BC-created orders by date range: CheckoutDate between start and end.
    /// Excludes already exported orders (OrderExportedBC is NULL or 0).
    /// Returns a dictionary keyed by OrderNo.
    /// </summary>
    public static async Task<Dictionary<string, DbSmsOrders>> LoadBCOrdersByDateRangeAsync(
      SqlConnection connection,
      DateTime startDate,
      DateTime endDate,
      SqlTransaction transaction = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      // Empty when no order matches; never null.
      var dictionary = new Dictionary<string, DbSmsOrders>();

      using (SqlCommand command = CreateSelect(new[]
      {
        "OrderCheckoutDate >= @StartDate AND OrderCheckoutDate <= @EndDate" +
        " AND (OrderExportedBC IS NULL OR OrderExportedBC = 0)" +
        " AND OrderCreatedSource = 'Business_Central'"
      }, null, null, connection, transaction))
      {
        // Both bounds are inclusive. An end date at midnight excludes orders checked out later
        // that same day.
        command.Parameters.Add("@StartDate", SqlDbType.DateTime2).Value = startDate;
        command.Parameters.Add("@EndDate", SqlDbType.DateTime2).Value = endDate;

        // The cancellation token is not passed to any query; these loads run to completion once
        // started.
        List<DbSmsOrders> orders = await LoadFromCommandListAsync(command).ConfigureAwait(false);

        foreach (DbSmsOrders order in orders)
        {
          // Lines and company are fetched with one query each per order, within the caller's
          // transaction.
          order.OrderLines = await DbSmsOrdersDetails.LoadByOrderIDAsync(order.OrderID, connection, transaction).ConfigureAwait(false);
          // CompanyID.Value throws if an order has no company, which aborts the whole load.
          order.Company = await DbSmsCompany.LoadByIDAsync(order.CompanyID.Value, connection, transaction).ConfigureAwait(false);
          // Only the first order seen for an OrderNo is kept; later rows with the same number are
          // dropped, but their lines and company have already been loaded.
          if (!dictionary.ContainsKey(order.OrderNo))
          {
            dictionary.Add(order.OrderNo, order);
          }
        }
      }

      return dictionary;
    }

    /// <summary>
    /// Load orders by date range: CheckoutDate between start and end.
    /// Returns a dictionary keyed by Company's IntegrationSystemCompanyID → list of orders.
    /// Loads the companies once in bulk to avoid N+1 queries.
    /// </summary>
    public static async Task<Dictionary<string, List<DbSmsOrders>>> LoadByDateRangeAsync(
      SqlConnection connection,
      DateTime startDate,
      DateTime endDate,
      SqlTransaction transaction = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      var dictionary = new Dictionary<string, List<DbSmsOrders>>();

      using (SqlCommand command = CreateSelect(new[]
      {
        "OrderCheckoutDate >= @StartDate AND OrderCheckoutDate <= @EndDate"
      }, null, null, connection, transaction))
      {
        command.Parameters.Add("@StartDate", SqlDbType.DateTime2).Value = startDate;
        command.Parameters.Add("@EndDate", SqlDbType.DateTime2).Value = endDate;

        // Load orders first without populating Company/OrderLines per order.
        List<DbSmsOrders> orders = await LoadFromCommandListAsync(command).ConfigureAwait(false);

        // Bulk-load the companies keyed by company ID in a single query.
        Dictionary<int, DbSmsCompany> companyMap = await DbSmsCompany.LoadByIntegrationSystemCompanyIDAsync(connection, transaction).ConfigureAwait(false);

        foreach (DbSmsOrders order in orders)
        {
          // Orders whose company is not in the map are silently left out of the result rather than
          // failing.
          if (companyMap.ContainsKey(order.CompanyID.Value))
          {
            // Orders are grouped by the company's integration-system ID, so companies sharing one
            // ID end up in the same list.
            string integrationSystemCompanyID = companyMap[order.CompanyID.Value].IntegrationSystemCompanyID;
            if (dictionary.ContainsKey(integrationSystemCompanyID))
            {
              dictionary[integrationSystemCompanyID].Add(order);
            }
            else
            {
              dictionary.Add(integrationSystemCompanyID, new List<DbSmsOrders> { order });
            }
          }
        }
      }

      return dictionary;
    }
  }
}
