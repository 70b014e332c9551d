/*
 * Creates and drops a session temporary table named #Source for staging imported product rows, and
 * turns SQL command results into DbSmsProduct objects. A # table exists only in the connection's
 * session, so the caller must create it, fill it, use it and drop it on the same connection and
 * transaction. Both create methods use the name #Source, so only one of the two layouts can exist
 * at a time in a session. The reader helpers map either the first row or every row of a result to
 * objects, and LoadAllByIDAsync groups the rows from LoadAllAsync by product ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct : INotifyPropertyChanged
    {

        /// <summary>
        /// Builds the full staging layout with every product column. __RecordIndex__ is IDENTITY(0,
        /// 1), so inserted rows are numbered 0, 1, 2 and so on in insert order without the caller
        /// supplying a value. __MODIFIED__ is NOT NULL and has no default, so every insert must set
        /// it or the insert fails.
        /// </summary>
        public static async Task CreateTableForImportAsync(SqlConnection connection, SqlTransaction transaction)
        {
            string sql = "CREATE TABLE [#Source] ([ProductID] INT, [ProductPLUCode] VARCHAR(MAX), [ProductTypeID] INT, [ProductDescription] NVARCHAR(MAX), [ProductPackagingID] INT, [ProductPrice] SMALLMONEY, [PriceLvl1] SMALLMONEY, [PriceLvl2] SMALLMONEY, [PriceLvl3] SMALLMONEY, [PriceLvl4] SMALLMONEY, [PriceLvl5] SMALLMONEY, [PriceLvl6] SMALLMONEY, [PriceLvl7] SMALLMONEY, [PriceLvl8] SMALLMONEY, [PriceLvl9] SMALLMONEY, [PriceLvl10] SMALLMONEY, [PriceLvl11] SMALLMONEY, [PriceLvl12] SMALLMONEY, [PriceLvl13] SMALLMONEY, [PriceLvl14] SMALLMONEY, [PriceLvl15] SMALLMONEY, [PriceLvl16] SMALLMONEY, [PriceLvl17] SMALLMONEY, [PriceLvl18] SMALLMONEY, [PriceLvl19] SMALLMONEY, [PriceLvl20] SMALLMONEY, [ProductInactive] BIT, [ProductWeightBased] BIT, [ProductEANBarcode] BIGINT, [CyhperType] VARCHAR(MAX), [CompanyTypeID] SMALLINT, [ProductAccountingCode] VARCHAR(MAX), [ProductTax] BIT, [ProductLocationID] INT, [ProductWeight] SMALLMONEY, [ProductTypeOrder] VARCHAR(MAX), [SpecieCode] SMALLINT, [ProductAreaID] INT, [ProductGroupID] INT, [ProductCost] DECIMAL(29,9), [ProductOrderWarn] BIT, [ProductCustomText1] NVARCHAR(MAX), [ProductCustomText2] NVARCHAR(MAX), [ProductCustomerCode] VARCHAR(MAX), [ProductIsSynch] BIT, [PackSizeID] INT, [ProductLastSyncBL] DATETIME, [ProductLastSyncBN] DATETIME, [ProductLastSyncFS] DATETIME, [ProductBrandName] VARCHAR(MAX), [UnitOfMeasureID] INT, [ProductCurrentQTY] SMALLMONEY, [ProductCurrentWeight] SMALLMONEY, [PriceLvl21] SMALLMONEY, [PriceLvl22] SMALLMONEY, [PriceLvl23] SMALLMONEY, [PriceLvl24] SMALLMONEY, [PriceLvl25] SMALLMONEY, [PriceLvl26] SMALLMONEY, [PriceLvl27] SMALLMONEY, [PriceLvl28] SMALLMONEY, [PriceLvl29] SMALLMONEY, [PriceLvl30] SMALLMONEY, [ProductCustomText3] NVARCHAR(MAX), [ProductCustomText4] NVARCHAR(MAX), [ProductCustomText5] NVARCHAR(MAX), [ProductReplacementCode1] VARCHAR(MAX), [ProductReplacementCode2] VARCHAR(MAX), [ProductMinPrice] DECIMAL(29,9), [ProductGLCode] NVARCHAR(MAX), [ProductCategoryID] UNIQUEIDENTIFIER, [ProductFeightCost] DECIMAL(29,9), [ProductExcludeOrderSearch] BIT, [ProductAveWeight] SMALLMONEY, [IsEnableCarton] BIT, [ProductMarkProduction] BIT, [ProductOnCost] SMALLMONEY, [ProductOnHold] BIT, [ProductMaxPrice] SMALLMONEY, [IntegrationSystemProductID] VARCHAR(MAX), [ProductWebDescription] NVARCHAR(MAX), [CUACategory] VARCHAR(MAX), [CUASubCategory] VARCHAR(MAX), [ProductExcludePriceReset] BIT, [IntegrationSystemProductSource] VARCHAR(MAX), [ProductDefaultQuantity] DECIMAL(29,9), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (SqlCommand command = new SqlCommand(sql, connection, transaction))
            {
                // Replaces the default command timeout with the class's SQLTIMEOUT, as the other
                // commands in this file also do.
                command.CommandTimeout = SQLTIMEOUT;

                await command.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Key-only layout holding just ProductID. It can't be created while the full layout from
        /// CreateTableForImportAsync still exists in the same session.
        /// </summary>
        public static async Task CreateTableForImportKeysAsync(SqlConnection connection, SqlTransaction transaction)
        {
            string sql = "CREATE TABLE [#Source] ([ProductID] INT)";

            using (SqlCommand command = new SqlCommand(sql, connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;

                await command.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes whichever #Source layout exists. SQL Server raises an error if no #Source exists
        /// in this session.
        /// </summary>
        public static async Task DropTableForImportAsync(SqlConnection connection, SqlTransaction transaction)
        {
            string sql = "DROP TABLE [#Source]";

            using (SqlCommand command = new SqlCommand(sql, connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;

                await command.ExecuteNonQueryAsync();
            }
        }

        #region Singular Gets

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows.
        /// </summary>
        private static async Task<object> SingularExecutionAsync(SqlCommand command)
        {
            return await command.ExecuteScalarAsync();
        }

        /// <summary>
        /// Only the first row is mapped and any further rows are ignored. The result is null when
        /// the query returns no rows.
        /// </summary>
        private static async Task<DbSmsProduct> SingularFromReaderAsync(SqlCommand command)
        {
            DbSmsProduct obj = null;
            using (SqlDataReader reader = await command.ExecuteReaderAsync())
            {
                if (await reader.ReadAsync())
                    obj = new DbSmsProduct(reader);
            }
            return obj;
        }

        #endregion

        #region List Gets

        /// <summary>
        /// Returns an empty list, never null, when the query returns no rows. Rows keep the order
        /// the query returned them in.
        /// </summary>
        internal static async Task<List<DbSmsProduct>> ListFromReaderAsync(SqlCommand command)
        {
            List<DbSmsProduct> list = new List<DbSmsProduct>();
            using (SqlDataReader reader = await command.ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    list.Add(new DbSmsProduct(reader));
                }
            }
            return list;
        }

        #endregion

        #region Lookup Gets

        public static async Task<Lookup<int, DbSmsProduct>> LoadAllByIDAsync(SqlConnection connection, SqlTransaction transaction)
        {
            List<DbSmsProduct> list = await LoadAllAsync(connection, transaction);
            // ToLookup's runtime type is Lookup, so the cast succeeds. Repeated IDs share one key:
            // IDs 5, 5, 7 give key 5 with two products. An absent key yields an empty sequence,
            // not an exception.
            return (Lookup<int, DbSmsProduct>)list.ToLookup(p => p.m_intProductID);
        }

        #endregion

    }
}
