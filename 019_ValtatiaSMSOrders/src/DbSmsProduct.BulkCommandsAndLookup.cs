/*
 * Applies a batch of product rows, staged in the session temp table [#Source], to the [Product]
 * table, and loads every product into a lookup keyed by product ID. CreateBulkMerge builds one
 * MERGE statement from flags that switch its insert, delete and update branches on or off, and
 * partition fields narrow its scope. It reports each affected row's ID, action and source row
 * index. CreateBulkDelete removes target rows that match staged rows. Both commands only run once
 * [#Source] exists on the given connection, and they run under the caller's transaction with
 * SQLTIMEOUT. EscapeSqlName brackets the partition column names placed into the SQL.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// This is a INotifyPropertyChanged type that represents
    /// a business entity.
    /// </summary>
    internal partial class DbSmsProduct : INotifyPropertyChanged
    {
        #region Methods

        #region Bulk operations support

        /// <summary>
        /// Builds the command but does not run it. With partition fields and blnDelete set, the SQL
        /// refers to an @ parameter for each field, so the caller must add those parameters before
        /// running it.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The ON test matches rows that have equal ProductID values, or rows where both IDs
            // are NULL. A staged row with NULL ProductID matches only a target row whose ProductID
            // is also NULL, so otherwise it counts as not matched by target. Partition fields then
            // extend this ON test: ["X","Y"] appends "AND (d.[X] = s.[X]) AND (d.[Y] = s.[Y])". If
            // several staged rows match one target row in an update or delete branch, the MERGE
            // fails.
            string strSQL =
                "DECLARE @Output TABLE([ProductID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);" +
                "\r\nMERGE INTO [Product] AS d" +
                "\r\nUSING [#Source] AS s" +
                "\r\nON (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))" +
                "\r\n";

            // If partioning fields exist, partition data
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                strSQL +=
                    "AND (" +
                    string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) +
                    ")" +
                    "\r\n";

            // Unmatched staged rows are inserted with every listed column except ProductID, so the
            // table itself supplies ProductID and OUTPUT INSERTED reports it back.
            if (blnInsert)
            {
                // The insert column list and the VALUES list must keep the same order, because
                // values are assigned by position.
                strSQL +=
                    "WHEN NOT MATCHED BY TARGET" +
                    "\r\n    THEN INSERT ([ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductTax], [ProductLocationID], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductOrderWarn], [ProductCustomText1], [ProductCustomText2], [ProductCustomerCode], [ProductIsSynch], [PackSizeID], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch], [ProductAveWeight], [IsEnableCarton], [ProductMarkProduction], [ProductOnCost], [ProductOnHold], [ProductMaxPrice], [IntegrationSystemProductID], [ProductWebDescription], [CUACategory], [CUASubCategory], [ProductExcludePriceReset], [IntegrationSystemProductSource], [ProductDefaultQuantity])" +
                    "\r\n    VALUES (s.[ProductPLUCode], s.[ProductTypeID], s.[ProductDescription], s.[ProductPackagingID], s.[ProductPrice], s.[PriceLvl1], s.[PriceLvl2], s.[PriceLvl3], s.[PriceLvl4], s.[PriceLvl5], s.[PriceLvl6], s.[PriceLvl7], s.[PriceLvl8], s.[PriceLvl9], s.[PriceLvl10], s.[PriceLvl11], s.[PriceLvl12], s.[PriceLvl13], s.[PriceLvl14], s.[PriceLvl15], s.[PriceLvl16], s.[PriceLvl17], s.[PriceLvl18], s.[PriceLvl19], s.[PriceLvl20], s.[ProductInactive], s.[ProductWeightBased], s.[ProductEANBarcode], s.[CyhperType], s.[CompanyTypeID], s.[ProductAccountingCode], s.[ProductTax], s.[ProductLocationID], s.[ProductWeight], s.[ProductTypeOrder], s.[SpecieCode], s.[ProductAreaID], s.[ProductGroupID], s.[ProductCost], s.[ProductOrderWarn], s.[ProductCustomText1], s.[ProductCustomText2], s.[ProductCustomerCode], s.[ProductIsSynch], s.[PackSizeID], s.[ProductLastSyncBL], s.[ProductLastSyncBN], s.[ProductLastSyncFS], s.[ProductBrandName], s.[UnitOfMeasureID], s.[ProductCurrentQTY], s.[ProductCurrentWeight], s.[PriceLvl21], s.[PriceLvl22], s.[PriceLvl23], s.[PriceLvl24], s.[PriceLvl25], s.[PriceLvl26], s.[PriceLvl27], s.[PriceLvl28], s.[PriceLvl29], s.[PriceLvl30], s.[ProductCustomText3], s.[ProductCustomText4], s.[ProductCustomText5], s.[ProductReplacementCode1], s.[ProductReplacementCode2], s.[ProductMinPrice], s.[ProductGLCode], s.[ProductCategoryID], s.[ProductFeightCost], s.[ProductExcludeOrderSearch], s.[ProductAveWeight], s.[IsEnableCarton], s.[ProductMarkProduction], s.[ProductOnCost], s.[ProductOnHold], s.[ProductMaxPrice], s.[IntegrationSystemProductID], s.[ProductWebDescription], s.[CUACategory], s.[CUASubCategory], s.[ProductExcludePriceReset], s.[IntegrationSystemProductSource], s.[ProductDefaultQuantity])" +
                    "\r\n";
            }

            // The delete branch removes target rows that no staged row matched.
            if (blnDelete)
            {
                // With partitions, only target rows whose partition columns equal the matching @
                // parameter are deleted, so rows in other partitions survive. Field "X" gives
                // "d.[X] = @X": the column is escaped but the parameter name is the raw field
                // name. Without partitions, every unmatched row in [Product] is deleted.
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                    strSQL +=
                        "WHEN NOT MATCHED BY SOURCE AND (" +
                        string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) +
                        ")" +
                        "\r\n";
                else
                    strSQL +=
                        "WHEN NOT MATCHED BY SOURCE" +
                        "\r\n";

                // Both forms of the WHEN NOT MATCHED BY SOURCE clause share this action.
                strSQL +=
                    "    THEN DELETE" +
                    "\r\n";
            }

            // Matched rows are updated only when their modified-flag column equals 1. Matched rows
            // without the flag are left unchanged and produce no output row.
            if (blnUpdate)
            {
                strSQL +=
                    "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1" +
                    "\r\n";
                // Every column except ProductID is overwritten from the staged row, so the ID
                // never changes on update.
                strSQL +=
                    "    THEN UPDATE SET d.[ProductPLUCode] = s.[ProductPLUCode], d.[ProductTypeID] = s.[ProductTypeID], d.[ProductDescription] = s.[ProductDescription], d.[ProductPackagingID] = s.[ProductPackagingID], d.[ProductPrice] = s.[ProductPrice], d.[PriceLvl1] = s.[PriceLvl1], d.[PriceLvl2] = s.[PriceLvl2], d.[PriceLvl3] = s.[PriceLvl3], d.[PriceLvl4] = s.[PriceLvl4], d.[PriceLvl5] = s.[PriceLvl5], d.[PriceLvl6] = s.[PriceLvl6], d.[PriceLvl7] = s.[PriceLvl7], d.[PriceLvl8] = s.[PriceLvl8], d.[PriceLvl9] = s.[PriceLvl9], d.[PriceLvl10] = s.[PriceLvl10], d.[PriceLvl11] = s.[PriceLvl11], d.[PriceLvl12] = s.[PriceLvl12], d.[PriceLvl13] = s.[PriceLvl13], d.[PriceLvl14] = s.[PriceLvl14], d.[PriceLvl15] = s.[PriceLvl15], d.[PriceLvl16] = s.[PriceLvl16], d.[PriceLvl17] = s.[PriceLvl17], d.[PriceLvl18] = s.[PriceLvl18], d.[PriceLvl19] = s.[PriceLvl19], d.[PriceLvl20] = s.[PriceLvl20], d.[ProductInactive] = s.[ProductInactive], d.[ProductWeightBased] = s.[ProductWeightBased], d.[ProductEANBarcode] = s.[ProductEANBarcode], d.[CyhperType] = s.[CyhperType], d.[CompanyTypeID] = s.[CompanyTypeID], d.[ProductAccountingCode] = s.[ProductAccountingCode], d.[ProductTax] = s.[ProductTax], d.[ProductLocationID] = s.[ProductLocationID], d.[ProductWeight] = s.[ProductWeight], d.[ProductTypeOrder] = s.[ProductTypeOrder], d.[SpecieCode] = s.[SpecieCode], d.[ProductAreaID] = s.[ProductAreaID], d.[ProductGroupID] = s.[ProductGroupID], d.[ProductCost] = s.[ProductCost], d.[ProductOrderWarn] = s.[ProductOrderWarn], d.[ProductCustomText1] = s.[ProductCustomText1], d.[ProductCustomText2] = s.[ProductCustomText2], d.[ProductCustomerCode] = s.[ProductCustomerCode], d.[ProductIsSynch] = s.[ProductIsSynch], d.[PackSizeID] = s.[PackSizeID], d.[ProductLastSyncBL] = s.[ProductLastSyncBL], d.[ProductLastSyncBN] = s.[ProductLastSyncBN], d.[ProductLastSyncFS] = s.[ProductLastSyncFS], d.[ProductBrandName] = s.[ProductBrandName], d.[UnitOfMeasureID] = s.[UnitOfMeasureID], d.[ProductCurrentQTY] = s.[ProductCurrentQTY], d.[ProductCurrentWeight] = s.[ProductCurrentWeight], d.[PriceLvl21] = s.[PriceLvl21], d.[PriceLvl22] = s.[PriceLvl22], d.[PriceLvl23] = s.[PriceLvl23], d.[PriceLvl24] = s.[PriceLvl24], d.[PriceLvl25] = s.[PriceLvl25], d.[PriceLvl26] = s.[PriceLvl26], d.[PriceLvl27] = s.[PriceLvl27], d.[PriceLvl28] = s.[PriceLvl28], d.[PriceLvl29] = s.[PriceLvl29], d.[PriceLvl30] = s.[PriceLvl30], d.[ProductCustomText3] = s.[ProductCustomText3], d.[ProductCustomText4] = s.[ProductCustomText4], d.[ProductCustomText5] = s.[ProductCustomText5], d.[ProductReplacementCode1] = s.[ProductReplacementCode1], d.[ProductReplacementCode2] = s.[ProductReplacementCode2], d.[ProductMinPrice] = s.[ProductMinPrice], d.[ProductGLCode] = s.[ProductGLCode], d.[ProductCategoryID] = s.[ProductCategoryID], d.[ProductFeightCost] = s.[ProductFeightCost], d.[ProductExcludeOrderSearch] = s.[ProductExcludeOrderSearch], d.[ProductAveWeight] = s.[ProductAveWeight], d.[IsEnableCarton] = s.[IsEnableCarton], d.[ProductMarkProduction] = s.[ProductMarkProduction], d.[ProductOnCost] = s.[ProductOnCost], d.[ProductOnHold] = s.[ProductOnHold], d.[ProductMaxPrice] = s.[ProductMaxPrice], d.[IntegrationSystemProductID] = s.[IntegrationSystemProductID], d.[ProductWebDescription] = s.[ProductWebDescription], d.[CUACategory] = s.[CUACategory], d.[CUASubCategory] = s.[CUASubCategory], d.[ProductExcludePriceReset] = s.[ProductExcludePriceReset], d.[IntegrationSystemProductSource] = s.[IntegrationSystemProductSource], d.[ProductDefaultQuantity] = s.[ProductDefaultQuantity]" +
                    "\r\n";
            }
            // Each affected row yields its ID, its $action (INSERT, UPDATE or DELETE) and the
            // staged row's index, which lets the caller map results back to its batch. For deleted
            // rows, INSERTED.[ProductID] and s.[__RecordIndex__] are NULL, because no inserted row
            // or source row exists.
            strSQL +=
                "OUTPUT INSERTED.[ProductID], $action, s.[__RecordIndex__] INTO @Output;" +
                "\r\n";

            // The rows collected in @Output are returned as an ordinary result set after the MERGE
            // has finished.
            strSQL +=
                "SELECT * FROM @Output";

            // The caller owns the returned command and must run and dispose of it. The
            // transaction, if one is given, must belong to scConnection.
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes each [Product] row matched to a staged row by the same NULL-safe ProductID test
        /// used in the merge. No partition fields, flags or output are involved. A target row
        /// matched by several staged rows is still deleted only once.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Only the ProductID column of [#Source] is read here.
            string strSQL =
                "DELETE d" +
                "\r\nFROM [Product] d" +
                "\r\nINNER JOIN [#Source] s ON (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))";

            // Running this command with ExecuteNonQuery returns the number of deleted rows.
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in brackets so it can be placed into the SQL text as an identifier. A null
        /// name throws, because Replace is called on it.
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            // Doubling each closing bracket keeps it inside the identifier: "A]B" becomes
            // "[A]]B]".
            return "[" + strName.Replace("]", "]]") + "]";
        }
        #endregion Bulk operations support

        // Loads ALL records
        public static Lookup<int, DbSmsProduct> GetLookup(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Groups every loaded product by m_intProductID, and an empty table yields an empty
            // lookup. Looking up an absent key returns an empty sequence, not an error. The cast
            // works because ToLookup in LINQ to Objects returns a Lookup instance.
            return (Lookup<int, DbSmsProduct>)LoadAll(scConnection, stTransaction)
                .ToLookup((p) => p.m_intProductID);
        }
        /// <summary>
        /// The async form of GetLookup, with the same result and rules.
        /// </summary>
        public static async Task<Lookup<int, DbSmsProduct>> GetLookupAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Only the load is awaited. Grouping the loaded rows into the lookup then runs
            // synchronously on the continuation.
            return (Lookup<int, DbSmsProduct>)(await LoadAllAsync(scConnection, stTransaction))
                .ToLookup((p) => p.m_intProductID);
        }

        #endregion
    }
}
