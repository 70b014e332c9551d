/*
 * Copies DbSmsCompany records into a session temp table named #Source with SqlBulkCopy, and
 * manages that table's lifetime. The caller first creates #Source (either the full column layout
 * or a key-only layout), then calls MergeAsync to fill it, and finally drops it. Every call must
 * share one connection and transaction, because a # temp table is visible only to the session that
 * created it. A separate loader returns the companies that carry an integration-system ID, keyed
 * by that ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

// ReSharper disable All
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public partial class DbSmsCompany : INotifyPropertyChanged
{
    /// <summary>
    /// Needs #Source to exist already on this connection, so CreateTempTableAsync must be called
    /// first. Each object fills its own row through SetRowMerge before the whole table is sent in
    /// one bulk copy.
    /// </summary>
    public static async Task MergeAsync(DbSmsCompany[] objects, SqlConnection conn, SqlTransaction tran)
    {
        using (DataTable table = CreateBulkMergeTable())
        {
            foreach (DbSmsCompany dbSmsCompany in objects)
            {
                DataRow dataRow = table.NewRow();
                dbSmsCompany.SetRowMerge(dataRow);
                table.Rows.Add(dataRow);
            }

            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, tran))
            {
                bulkCopy.DestinationTableName = "#Source";
                // Columns are mapped by name rather than position, so the DataTable's column order
                // does not have to match #Source. Any #Source column without a matching DataTable
                // column, such as the identity __RecordIndex__, is left for the server to fill.
                foreach (DataColumn dataColumn in table.Columns)
                {
                    bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
                }
                await bulkCopy.WriteToServerAsync(table);
            }
        }
    }

    public static async Task CreateTempTableAsync(SqlConnection conn, SqlTransaction tran)
    {
        // __RecordIndex__ is numbered by the server from 0, so three inserted rows get 0, 1 and 2.
        string cmdText = "CREATE TABLE [#Source] ([CompanyID] INT, [SuburbID] INT, [CompanyName] VARCHAR(MAX), [CompanyAddress] VARCHAR(MAX), [StateID] INT, [CompanyPricingLevel] SMALLINT, [CompanyInactive] BIT, [CompanyWebsite] VARCHAR(MAX), [CompanyTruckRunNo] INT, [CompanyDeliveryPriority] INT, [CompanyTerminalNo] BIGINT, [CompanyTypeID] SMALLINT, [CompanyCode] VARCHAR(MAX), [CompanyPostalAddress] VARCHAR(MAX), [CompanyStatus] SMALLINT, [CompanyEditDate] DATETIME, [CompanyRebate] SMALLMONEY, [GroupID] INT, [CompanyCreditDays] VARCHAR(MAX), [CompanyRequiresOrderNo] BIT, [CompanyEmailAddress] VARCHAR(MAX), [CompanyFax] VARCHAR(MAX), [CompanyTel] VARCHAR(MAX), [CompanyCustomText3] VARCHAR(MAX), [CompanyCustomText2] VARCHAR(MAX), [CompanyCustomText1] VARCHAR(MAX), [CompanyCustomText5] VARCHAR(MAX), [CompanyCustomText4] VARCHAR(MAX), [CompanyStandingOrderNoDate] DATETIME, [CompanyStandingOrderNo] VARCHAR(MAX), [CompanyNote] VARCHAR(MAX), [CompanyIsSynch] BIT, [CompanyIsEnableCarton] BIT, [HQID] INT, [CompanyReferenceCode] VARCHAR(MAX), [HooksOnLoan] INT, [CompanyDiscount] SMALLMONEY, [CompanyOrderNote] VARCHAR(MAX), [CompanySalesNote] VARCHAR(MAX), [CompanyEntity] VARCHAR(MAX), [CompanyPostcode] VARCHAR(MAX), [CompanyContact] VARCHAR(MAX), [CountryID] UNIQUEIDENTIFIER, [ExcludeExport] BIT, [CompanyNotifyBackOrder] BIT, [CompanyReqCtnPacking] BIT, [SiteID] INT, [CompanyModified] DATETIME, [CompanyEmailOnExport] BIT, [CompanyMargin] DECIMAL(29,9), [CompanyExoAccNo] NVARCHAR(MAX), [CompanyConsumerKey] NVARCHAR(MAX), [CompanyConsumerSecret] NVARCHAR(MAX), [CompanyABN] NVARCHAR(MAX), [CompanyEnableBatchLot] BIT, [FreightCompanyID] INT, [VendorNo] NVARCHAR(MAX), [VendorName] NVARCHAR(MAX), [SalesForceAccountSFID] NVARCHAR(MAX), [SaleManager] VARCHAR(MAX), [ExcludeEmailInvoice] BIT, [CompanyCurrencyCode] VARCHAR(MAX), [IsDistributionCentre] BIT, [PaymentTermID] INT, [IncotermID] INT, [MinDeliveryDays] INT, [IntegrationSystemCompanyID] NVARCHAR(MAX), [CompanyExcludeReport] BIT, [CompanyDeliveryNote] VARCHAR(MAX), [CompanyShopKey] VARCHAR(MAX), [CompanyOpeningTime] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
        using (SqlCommand command = new SqlCommand(cmdText, conn, tran))
        {
            command.CommandTimeout = SQLTIMEOUT;
            await command.ExecuteNonQueryAsync();
        }
    }

    public static async Task CreateTempKeyTableAsync(SqlConnection conn, SqlTransaction tran)
    {
        // This uses the same #Source name as the full layout, so only one of the two layouts can
        // exist in a session at a time.
        string cmdText = "CREATE TABLE [#Source] ([CompanyID] INT)";
        using (SqlCommand command = new SqlCommand(cmdText, conn, tran))
        {
            command.CommandTimeout = SQLTIMEOUT;
            await command.ExecuteNonQueryAsync();
        }
    }

    public static async Task DropTempTableAsync(SqlConnection conn, SqlTransaction tran)
    {
        string cmdText = "DROP TABLE [#Source]";
        using (SqlCommand command = new SqlCommand(cmdText, conn, tran))
        {
            command.CommandTimeout = SQLTIMEOUT;
            await command.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Returns the first column of the first row, or null when the query returns no rows.
    /// </summary>
    public static async Task<object> ExecuteScalarAsync(SqlCommand command)
    {
        return await command.ExecuteScalarAsync();
    }

    public static async Task<Dictionary<string, DbSmsCompany>> LoadByIntegrationSystemCompanyIDAsync(SqlConnection conn, SqlTransaction tran)
    {
        string[] where = new string[]
        {
            "[IntegrationSystemCompanyID] IS NOT NULL"
        };
        using (SqlCommand command = CreateSelect(where, null, null, conn, tran))
        {
            List<DbSmsCompany> list = await LoadFromCommandListAsync(command);
            // ToDictionary throws if two companies share an IntegrationSystemCompanyID. The IS NOT
            // NULL filter keeps null keys out of the dictionary.
            return list.ToDictionary(x => x.IntegrationSystemCompanyID);
        }
    }
}
