/*
 * Reads order data and configuration values from SQL Server. Two selection methods return tables
 * of order IDs whose status flags match a company, and two detail methods take one such order ID
 * and return its header fields joined to one row per order line. The order methods run on a
 * connection the caller passes in, while config reads open their own connection from the plugin
 * database service's SMS connection string. GetConfigValueAsync calls UpdateValue to store the
 * default when a key has no non-empty value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.OpenText.Services
{
    public class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// Set once in the constructor and read only for SmsConnectionString when config values are
        /// looked up.
        /// </summary>
        private IPluginDatabaseService _pluginDatabaseService;
        /// <summary>
        /// Used as a prefix in the invoicing filter, so the trailing % there matches any source
        /// that begins with this text.
        /// </summary>
        private const string OrderSourceName = "EDIB2B Order";

        public DatabaseService(IPluginDatabaseService pluginDatabaseService)
        {
            _pluginDatabaseService = pluginDatabaseService;
        }

        public DataTable GetOrderIdsForPurchaseOrderAcknowledgments(SqlConnection sqlConnection, int companyId)
        {
            // An order qualifies when its source starts with "EDIB2B Order" and has "Approve"
            // somewhere after it. It must not be exported yet, must have its PO receipt confirmed,
            // must not have its acknowledgment uploaded yet, and must be active. A NULL flag
            // counts the same as 0.
            var query = $"SELECT o.OrderID FROM Orders o WHERE o.OrderSource LIKE 'EDIB2B Order%Approve%' " +
                $"AND (o.OrderExported = 0 OR o.OrderExported IS NULL) " +
                $"AND o.OrderPOReceiveConfirmed=1 " +
                $"AND (o.OrderPOAUploaded = 0 OR o.OrderPOAUploaded IS NULL) " +
                $"AND CompanyID = @CompanyID AND OrderInactive = 0";

            using (var sqlCommand = new SqlCommand(query, sqlConnection))
            {
                sqlCommand.Parameters.AddWithValue("@CompanyID", companyId);
                // Fill opens a closed connection itself and closes it again afterwards, so the
                // caller's connection need not be open.
                var aAdapter = new SqlDataAdapter(sqlCommand);
                var orderIds = new DataTable("Orders");
                aAdapter.Fill(orderIds);
                return orderIds;
            }
        }

        public DataTable GetOrderIdsForInvoicing(SqlConnection sqlConnection, int companyId)
        {
            var query = new StringBuilder();
            query.Append("SELECT Orders.OrderID ");
            query.Append("FROM Orders ");
            // Invoicing selects orders that are both inactive and exported, which is the reverse
            // of the acknowledgment filter on these two flags.
            query.Append("WHERE Orders.OrderInactive=1 AND Orders.OrderExported=1 ");
            query.Append($"AND Orders.OrderSource LIKE '{OrderSourceName}%' ");
            query.Append("AND (Orders.OrderUploaded = 0 OR Orders.OrderUploaded IS NULL) ");
            query.Append("AND Orders.CompanyID = @CompanyID");

            using (var sqlCommand = new SqlCommand(query.ToString(), sqlConnection))
            {
                sqlCommand.Parameters.AddWithValue("@CompanyID", companyId);
                using (var aAdapter = new SqlDataAdapter(sqlCommand))
                {
                    var orderIds = new DataTable("OrderIds");
                    aAdapter.Fill(orderIds);
                    return orderIds;
                }
            }
        }

        /// <summary>
        /// When a transaction is passed, the command enlists in it, which SqlCommand needs if the
        /// connection already has a transaction open.
        /// </summary>
        public DataTable GetPurchaseOrderAcknowledgement(SqlConnection sqlConnection, long orderId, SqlTransaction transaction = null)
        {
            var query = new StringBuilder();
            query.Append("SELECT Orders.OrderShipToDCCode, Orders.OrderSource, Orders.OrderNo, Orders.OrderVersionNo, Orders.OrderBuyerCode, Orders.OrderSupplierCode, Orders.OrderCheckoutDate ");
            query.Append(" , OrdersDetails.OrderDetailsID, OrdersDetails.ItemQuantity, OrdersDetails.ItemQuantityOriginal, OrdersDetails.ItemUnitPrice, OrdersDetails.OrderItemQuantity, OrdersDetails.OrderItemWeight, OrdersDetails.OrderItemWeightBased, OrdersDetails.ProductPick");
            query.Append(" , OrdersDetails.ExternalOrderLineID, OrdersDetails.OrdersDetailEANCode, OrdersDetails.OrdersDetailUnitPerLayer, OrdersDetails.OrdersDetailLayerPerPallet, OrdersDetails.OrdersDetailConsumerUnit ");
            query.Append(" , Product.ProductEANBarcode, Product.ProductWeightBased, Company.CompanyABN");
            query.Append(" , Company.VendorNo, Company.IsDistributionCentre");
            query.Append(" , [Group].GroupName");
            query.Append(" , [Group].GroupEDIAddress");
            query.Append(" FROM Orders ");
            // Inner joins drop any line whose product, company or group row is missing. An order
            // with no matching lines yields an empty table, not an error.
            query.Append(" INNER JOIN OrdersDetails ON Orders.OrderID = OrdersDetails.OrderID");
            query.Append(" INNER JOIN Company ON Orders.CompanyID = Company.CompanyID ");
            query.Append(" INNER JOIN [Group] ON Company.GroupID = [Group].GroupID");
            query.Append(" INNER JOIN Product ON OrdersDetails.ProductID = Product.ProductID ");
            query.Append(" WHERE Orders.OrderID = @OrderID");
            // Rows come out in line-ID order, so callers can rely on a stable line sequence.
            // Header columns repeat on every row.
            query.Append(" ORDER BY OrdersDetails.OrderDetailsID");

            using (var sqlCommand = new SqlCommand(query.ToString(), sqlConnection, transaction))
            {
                sqlCommand.Parameters.AddWithValue("@OrderID", orderId);
                using (var aAdapter = new SqlDataAdapter(sqlCommand))
                {
                    var poa = new DataTable();
                    aAdapter.Fill(poa);
                    return poa;
                }
            }
        }

        /// <summary>
        /// Runs synchronously and returns a filled table. It adds invoice-only columns such as the
        /// ASN number, UOM, product tax and description to the acknowledgment-style join.
        /// </summary>
        public DataTable GetInvoiceAsync(SqlConnection sqlConnection, long orderId)
        {
            var query = new StringBuilder();
            query.Append("SELECT Orders.OrderSource, Orders.OrderNo, Orders.OrderVersionNo, Orders.OrderBuyerCode, Orders.OrderSupplierCode, Orders.OrderShipToDCCode, Orders.OrderCheckoutDate, Orders.OrderAccountID, Orders.OrderASNNumber");
            query.Append(" , OrdersDetails.ItemQuantityOriginal, OrdersDetails.OrderDetailsID, OrdersDetails.ItemQuantity, OrdersDetails.ItemUnitPrice");
            query.Append(" , OrdersDetails.OrderItemQuantity, OrdersDetails.OrderItemWeight, OrdersDetails.OrderItemWeightBased ");
            query.Append(" , OrdersDetails.ExternalOrderLineID, OrdersDetails.OrdersDetailEANCode, OrdersDetails.OrdersDetailItemRefNo, OrdersDetails.OrdersDetailItemVendorRefNo, OrdersDetails.OrdersDetailUOM, OrdersDetails.OrdersDetailUnitPerLayer, OrdersDetails.OrdersDetailLayerPerPallet, OrdersDetails.OrdersDetailConsumerUnit ");
            query.Append(" , Product.ProductPLUCode, Product.ProductDescription, Product.ProductEANBarcode, Product.ProductWeightBased, Product.ProductTax, Product.ProductCustomText4");
            query.Append(" , Company.VendorNo, Company.IsDistributionCentre, Company.CompanyABN");
            query.Append(" , [Group].GroupName");
            query.Append(" , [Group].GroupEDIAddress");
            query.Append(" FROM Orders ");
            query.Append(" INNER JOIN OrdersDetails ON Orders.OrderID = OrdersDetails.OrderID");
            query.Append(" INNER JOIN Company ON Orders.CompanyID = Company.CompanyID ");
            query.Append(" INNER JOIN [Group] ON Company.GroupID = [Group].GroupID");
            query.Append(" INNER JOIN  Product ON OrdersDetails.ProductID = Product.ProductID ");
            query.Append(" WHERE (Orders.OrderID = @OrderID)");
            query.Append(" ORDER BY OrdersDetails.OrderDetailsID");

            using (var sqlCommand = new SqlCommand(query.ToString(), sqlConnection))
            {
                sqlCommand.Parameters.AddWithValue("@OrderID", orderId);
                using (var aAdapter = new SqlDataAdapter(sqlCommand))
                {
                    var invoice = new DataTable();
                    aAdapter.Fill(invoice);
                    return invoice;
                }
            }
        }

        public async Task<string> GetConfigValueAsync(string configKey, string defaultConfigValue = null)
        {
            var configValue = string.Empty;
            // TOP 1 takes a single row if the key occurs more than once.
            var sql = "SELECT TOP 1 fldConfigValue FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";
            using (var connection = new SqlConnection(_pluginDatabaseService.SmsConnectionString))
            {
                await connection.OpenAsync();

                using var command = new SqlCommand(sql, connection);

                command.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar).Value = configKey;
                // A missing row gives null, and a NULL column gives DBNull, whose ToString is
                // empty. Both fall through to the default just like an empty stored value.
                configValue = (await command.ExecuteScalarAsync())?.ToString() ?? "";
                if (!string.IsNullOrEmpty(configValue))
                {
                    return configValue;
                }

                // The default is written through the same open connection before it is returned.
                // For example, if the key is absent and the default is "30", a row with "30" is
                // inserted and the next call reads "30" from the table. A null default is stored
                // as a database NULL.
                await UpdateValue(connection, configKey, defaultConfigValue);
                configValue = defaultConfigValue;
            }
            return configValue;
        }

        /// <summary>
        /// Expects an already open connection, because it executes without opening one. It inserts
        /// the key when no row exists and otherwise overwrites every row with that key.
        /// </summary>
        public async Task UpdateValue(SqlConnection sqlConnection, string configKey, string configValue)
        {

            var cmd = "SELECT Count(fldConfigKey) FROM [Config]  WHERE [fldConfigKey] = @fldConfigKey";
            using var scCommand = new SqlCommand(cmd, sqlConnection);
            scCommand.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar).Value = configKey;
            // Both parameters are added up front so that the same command object can later run
            // either the INSERT or the UPDATE without being rebuilt.
            scCommand.Parameters.Add("@fldConfigValue", SqlDbType.NVarChar).Value = (object)configValue ?? DBNull.Value;

            // If the count cannot be parsed, count stays 0 and the INSERT branch is taken.
            _ = int.TryParse((await scCommand.ExecuteScalarAsync()).ToString(), out int count);
            cmd = count == 0 ? "INSERT INTO Config (fldConfigKey,fldConfigValue) VALUES(@fldConfigKey, @fldConfigValue)" :
                "UPDATE [Config] SET [fldConfigValue] = @fldConfigValue WHERE [fldConfigKey] = @fldConfigKey";

            // Changing CommandText keeps the parameters already attached, so @fldConfigKey and
            // @fldConfigValue carry over to the write.
            scCommand.CommandText = cmd;
            await scCommand.ExecuteNonQueryAsync();
        }
    }
}
