using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// The work of the three GAP tasks. The API address and login, the store and the last product
    /// sync date are SMS [Config] values: GAPAPIURL, GAPAPIUser, GAPAPIPassword, GAPStoreID and
    /// GAPLastSyncProductDate.
    /// </summary>
    public class GAPHelpers
    {
        private const int PAGE_SIZE = 100;

        private readonly string m_strConnectionString_PCS;
        private readonly string m_strConnectionString_SMS;

        public GAPHelpers(string strPCSConnection, string strSMSConnection)
        {
            m_strConnectionString_PCS = strPCSConnection;
            m_strConnectionString_SMS = strSMSConnection;
        }

        private static GAPAPI CreateApi(SqlConnection sqlConnSMS)
        {
            string strURL = DBSMSConfig.GetValue(sqlConnSMS, "GAPAPIURL");
            if (string.IsNullOrWhiteSpace(strURL))
                throw new ApplicationException("SMS config value \"GAPAPIURL\" is not set");
            return new GAPAPI(strURL, DBSMSConfig.GetValue(sqlConnSMS, "GAPAPIUser") ?? "", DBSMSConfig.GetValue(sqlConnSMS, "GAPAPIPassword") ?? "");
        }

        /// <summary>
        /// Products changed since the last sync go to PCS and SMS, suppliers to SMS companies and
        /// open store orders to SMS orders; then the sync date moves to today.
        /// </summary>
        public async Task DownloadDataAsync(IPluginDatabaseService pdsDatabase)
        {
            using (SqlConnection sqlConn = new SqlConnection(pdsDatabase.SmsConnectionString))
            {
                sqlConn.Open();
                GAPAPI gaApi = CreateApi(sqlConn);
                string strStoreID = DBSMSConfig.GetValue(sqlConn, "GAPStoreID") ?? "";
                DateTime dtmLastSync = GeneralMethods.ParseDateTime(DBSMSConfig.GetValue(sqlConn, "GAPLastSyncProductDate", "2000-01-01"));

                int intCount = await gaApi.GetProductCounts(dtmLastSync, strStoreID);
                List<Model.Product> lstProducts = new List<Model.Product>();
                for (int intSkip = 0; intSkip < intCount; intSkip += PAGE_SIZE)
                    lstProducts.AddRange(await gaApi.GetProducts(dtmLastSync, strStoreID, "", "", intSkip, PAGE_SIZE));
                Log.LogDebug($"GAP products to import: {lstProducts.Count}");
                if (lstProducts.Count > 0)
                {
                    new PCSDBHelpers(m_strConnectionString_PCS, m_strConnectionString_SMS).InsertPCSProducts(lstProducts);
                    new SMSDBHelpers(m_strConnectionString_PCS, m_strConnectionString_SMS).InsertProducts(lstProducts);
                }

                SMSDBHelpers smsHelpers = new SMSDBHelpers(m_strConnectionString_PCS, m_strConnectionString_SMS);
                List<Model.Customer> lstCustomers = await gaApi.GetCustomers();
                Log.LogDebug($"GAP customers to import: {lstCustomers.Count}");
                if (lstCustomers.Count > 0)
                    smsHelpers.InsertCustomers(lstCustomers);

                List<Model.GAPOrder> lstOrders = await gaApi.GetOrders(strStoreID);
                Log.LogDebug($"GAP orders to import: {lstOrders.Count}");
                if (lstOrders.Count > 0)
                    smsHelpers.InsertOrders(lstOrders);

                DBSMSConfig.UpdateValue(sqlConn, "GAPLastSyncProductDate", DateTime.Today.ToString("yyyy-MM-dd"));
            }
        }

        /// <summary>
        /// For each replenishment location, the store's sales of each PCS product linked to GAP
        /// (its GUID in fldProductCustom5) since the location's last sales sync are taken off PCS
        /// stock on hand as a negative [Transaction] at the location's pallet location. A MinValue
        /// start means the last sync date, a MinValue end means today.
        /// </summary>
        public async Task DowloadGAPSalesAndDeductPCSSOHAsync(DateTime dtmStartDate, DateTime dtmEndDate)
        {
            DateTime dtmEnd = dtmEndDate == DateTime.MinValue ? DateTime.Today : dtmEndDate;
            using (SqlConnection sqlConnSMS = new SqlConnection(m_strConnectionString_SMS))
            using (SqlConnection sqlConnPCS = new SqlConnection(m_strConnectionString_PCS))
            {
                sqlConnSMS.Open();
                sqlConnPCS.Open();
                GAPAPI gaApi = CreateApi(sqlConnSMS);
                DataTable dtProducts = DBPCSProduct.GetGAPProductTable(sqlConnPCS);

                foreach (DataRow drLocation in DBSMSxReplenishmentLocation.GetReplenishmentLocation(sqlConnSMS).Rows)
                {
                    DateTime dtmStart = dtmStartDate != DateTime.MinValue ? dtmStartDate
                        : Convert.IsDBNull(drLocation["LastGAPSalesSyncDate"]) ? dtmEnd : Conversions.ToDate(drLocation["LastGAPSalesSyncDate"]).Date.AddDays(1);
                    if (dtmStart > dtmEnd)
                        continue;
                    string strStoreID = Conversions.ToString(drLocation["CompanyCode"]);

                    foreach (DataRow drProduct in dtProducts.Rows)
                    {
                        Model.SalesHistory shSales = await gaApi.GetStoreSalesTotalByProduct(new Guid(Conversions.ToString(drProduct["fldProductCustom5"])), strStoreID, dtmStart, dtmEnd);
                        if (shSales == null || shSales.quantity == 0)
                            continue;
                        using (SqlCommand cmd = new SqlCommand("INSERT INTO [Transaction] ([fldProductCode], [fldPalletLocationID], [fldTransactionDate], [fldTransactionQuantity], [fldTransactionNotes]) VALUES (@fldProductCode, @fldPalletLocationID, @fldTransactionDate, @fldTransactionQuantity, @fldTransactionNotes)", sqlConnPCS))
                        {
                            cmd.Parameters.AddWithValue("@fldProductCode", drProduct["fldProductCode"]);
                            cmd.Parameters.AddWithValue("@fldPalletLocationID", drLocation["PalletLocationID"]);
                            cmd.Parameters.AddWithValue("@fldTransactionDate", dtmEnd);
                            cmd.Parameters.AddWithValue("@fldTransactionQuantity", -(decimal)shSales.quantity);
                            cmd.Parameters.AddWithValue("@fldTransactionNotes", $"GAP sales {strStoreID} {dtmStart:yyyy-MM-dd} to {dtmEnd:yyyy-MM-dd}");
                            cmd.ExecuteNonQuery();
                        }
                    }

                    DBSMSxReplenishmentLocation.Update(sqlConnSMS, Conversions.ToInteger(drLocation["ReplenishmentLocationID"]), new SqlParameter("@LastGAPSalesSyncDate", dtmEnd));
                }
            }
        }

        /// <summary>
        /// For each replenishment due on the day's weekday, orders for the company the products of
        /// its species in the quantity the store sold over FromLastWeekSalesDays days a week
        /// earlier, for delivery on the production day, as an approved SMS order.
        /// </summary>
        public async Task CreateReplenishmentOrderAsync(DateTime dtmDate)
        {
            DateTime dtmDay = dtmDate == DateTime.MinValue ? DateTime.Today : dtmDate.Date;
            using (SqlConnection sqlConn = new SqlConnection(m_strConnectionString_SMS))
            {
                sqlConn.Open();
                GAPAPI gaApi = CreateApi(sqlConn);
                Dictionary<string, Guid> dicGuids = DBSMSProduct.GetGAPProductTable(sqlConn).Rows.Cast<DataRow>()
                    .GroupBy(r => Conversions.ToString(r["ProductPLUCode"])).ToDictionary(g => g.Key, g => new Guid(Conversions.ToString(g.First()["ProductCustomText5"])));
                SMSDBHelpers smsHelpers = new SMSDBHelpers(m_strConnectionString_PCS, m_strConnectionString_SMS);

                foreach (DataRow drConfig in DBSMSxReplenishmentConfig.GetActiveReplenishment(sqlConn, dtmDay.DayOfWeek.ToString()).Rows)
                {
                    string strStoreID = Conversions.ToString(drConfig["CompanyCode"]);
                    DateTime dtmSalesStart = dtmDay.AddDays(-7);
                    DateTime dtmSalesEnd = dtmSalesStart.AddDays(Math.Max(GeneralMethods.ParseInteger(drConfig["FromLastWeekSalesDays"], 1), 1) - 1);
                    DateTime dtmDelivery = GeneralMethods.GetDateOfCurrentWeek(dtmDay, GeneralMethods.ParseDayOfWeek(Conversions.ToString(drConfig["ReplenishmentProductionDay"])));
                    List<string> lstSpecies = Conversions.ToString(drConfig["ProductSpecies"]).Split(',', ';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();

                    SMSDBHelpers.SMSOrder oOrder = new SMSDBHelpers.SMSOrder()
                    {
                        OrderNumber = $"REP-{strStoreID}-{dtmDay:yyyyMMdd}",
                        CompanyCode = strStoreID,
                        CompanyName = Conversions.ToString(drConfig["CompanyName"]),
                        OrderDate = Conversions.ToString(dtmDay),
                        OrderCheckoutDate = Conversions.ToString(dtmDelivery),
                        OrderNotes = Conversions.ToString(drConfig["ReplenishmentConfigDescription"]),
                        OrderLines = new List<SMSDBHelpers.SMSOrderLine>()
                    };

                    foreach (DataRow drProduct in DBSMSProduct.GetProductTableBySpecies(sqlConn, lstSpecies).Rows)
                    {
                        string strPLU = Conversions.ToString(drProduct["ProductPLUCode"]);
                        if (!dicGuids.TryGetValue(strPLU, out Guid guidProduct))
                            continue;
                        Model.SalesHistory shSales = await gaApi.GetStoreSalesTotalByProduct(guidProduct, strStoreID, dtmSalesStart, dtmSalesEnd);
                        if (shSales == null || shSales.quantity <= 0)
                            continue;
                        bool blnWeight = Conversions.ToBoolean(drProduct["ProductWeightBased"]);
                        oOrder.OrderLines.Add(new SMSDBHelpers.SMSOrderLine()
                        {
                            Line = oOrder.OrderLines.Count + 1,
                            ItemCode = strPLU,
                            ItemDescription = Conversions.ToString(drProduct["ProductDescription"]),
                            UOM = blnWeight ? "KILO" : "EACH",
                            Quantity = blnWeight ? (decimal)shSales.quantity : Math.Ceiling((decimal)shSales.quantity)
                        });
                    }

                    Log.LogDebug($"Replenishment order {oOrder.OrderNumber}: {oOrder.OrderLines.Count} lines");
                    if (oOrder.OrderLines.Count > 0)
                        smsHelpers.ImportOrderEDI(oOrder, strStoreID, blnThrowOrderExistingMsg: false, blnThrowInvalidItemMsg: false, blnAutoApproveOrder: true, intOrderLocationID: GeneralMethods.ParseInteger(drConfig["OrderLocationID"]));
                }
            }
        }
    }
}
