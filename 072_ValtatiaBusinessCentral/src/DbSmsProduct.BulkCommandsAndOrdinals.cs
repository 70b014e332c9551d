/*
 * Builds SQL Server commands that apply rows staged in the temp table [#Source] to [Product] in
 * bulk, either as a MERGE that can insert, update and delete, or as a join-based DELETE. The MERGE
 * writes each affected ProductID, the action taken and the source row's [__RecordIndex__] into a
 * table variable and selects it back, so a caller can map results to its input rows. [#Source]
 * must exist on the same connection, and within the same transaction, before either command runs.
 * It also loads products keyed by PLU code, keeping one row per code. Changes carries insert,
 * update and delete counts, and Ordinals resolves reader column positions once so rows can be read
 * by index.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns an unexecuted command whose WHEN clauses follow the three flags, in the order
        /// NOT MATCHED BY TARGET, NOT MATCHED BY SOURCE, then MATCHED. Partition field names are
        /// escaped where they name columns. In the delete clause they also become parameter names,
        /// and this method adds no parameters, so the caller must add one per partition field
        /// before executing.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Column order here matches the OUTPUT clause: the row's ProductID, the $action text
            // (INSERT, UPDATE or DELETE) and the source record index. For a DELETE,
            // INSERTED.[ProductID] and s.[__RecordIndex__] come back NULL, because no inserted row
            // or source row exists.
            string SQL = "DECLARE @Output TABLE([ProductID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n";
            SQL += "MERGE INTO [Product] AS d\r\n";
            SQL += "USING [#Source] AS s\r\n";
            // A source row matches a target row when both ProductIDs are non-null and equal, or
            // when both are NULL. For example, s.ProductID = 5 matches d.ProductID = 5. A source
            // row with NULL ProductID does not match d.ProductID = 5, so it falls to the insert
            // clause when blnInsert is set.
            SQL += "ON (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))\r\n";
            // Each partition field narrows the match with an extra equality. For example,
            // {"CompanyTypeID"} appends AND (d.[CompanyTypeID] = s.[CompanyTypeID]), so [#Source]
            // must carry every partition column. A null or empty array adds nothing.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                SQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            if (blnInsert)
            {
                // Unmatched source rows are inserted with every column except ProductID. The table
                // supplies that value, and the OUTPUT clause reports it back with the row's record
                // index.
                SQL += "WHEN NOT MATCHED BY TARGET\r\n";
                SQL += "    THEN INSERT ([ProductPLUCode], [ProductTypeID], [ProductDescription], [ProductPackagingID], [ProductPrice], [PriceLvl1], [PriceLvl2], [PriceLvl3], [PriceLvl4], [PriceLvl5], [PriceLvl6], [PriceLvl7], [PriceLvl8], [PriceLvl9], [PriceLvl10], [PriceLvl11], [PriceLvl12], [PriceLvl13], [PriceLvl14], [PriceLvl15], [PriceLvl16], [PriceLvl17], [PriceLvl18], [PriceLvl19], [PriceLvl20], [ProductInactive], [ProductWeightBased], [ProductEANBarcode], [CyhperType], [CompanyTypeID], [ProductAccountingCode], [ProductTax], [ProductLocationID], [ProductWeight], [ProductTypeOrder], [SpecieCode], [ProductAreaID], [ProductGroupID], [ProductCost], [ProductOrderWarn], [ProductCustomText1], [ProductCustomText2], [ProductCustomerCode], [ProductIsSynch], [PackSizeID], [ProductLastSyncBL], [ProductLastSyncBN], [ProductLastSyncFS], [ProductBrandName], [UnitOfMeasureID], [ProductCurrentQTY], [ProductCurrentWeight], [PriceLvl21], [PriceLvl22], [PriceLvl23], [PriceLvl24], [PriceLvl25], [PriceLvl26], [PriceLvl27], [PriceLvl28], [PriceLvl29], [PriceLvl30], [ProductCustomText3], [ProductCustomText4], [ProductCustomText5], [ProductReplacementCode1], [ProductReplacementCode2], [ProductMinPrice], [ProductGLCode], [ProductCategoryID], [ProductFeightCost], [ProductExcludeOrderSearch], [ProductAveWeight], [IsEnableCarton], [ProductMarkProduction], [ProductOnCost], [ProductOnHold], [ProductMaxPrice], [IntegrationSystemProductID], [ProductWebDescription])\r\n";
                SQL += "    VALUES (s.[ProductPLUCode], s.[ProductTypeID], s.[ProductDescription], s.[ProductPackagingID], s.[ProductPrice], s.[PriceLvl1], s.[PriceLvl2], s.[PriceLvl3], s.[PriceLvl4], s.[PriceLvl5], s.[PriceLvl6], s.[PriceLvl7], s.[PriceLvl8], s.[PriceLvl9], s.[PriceLvl10], s.[PriceLvl11], s.[PriceLvl12], s.[PriceLvl13], s.[PriceLvl14], s.[PriceLvl15], s.[PriceLvl16], s.[PriceLvl17], s.[PriceLvl18], s.[PriceLvl19], s.[PriceLvl20], s.[ProductInactive], s.[ProductWeightBased], s.[ProductEANBarcode], s.[CyhperType], s.[CompanyTypeID], s.[ProductAccountingCode], s.[ProductTax], s.[ProductLocationID], s.[ProductWeight], s.[ProductTypeOrder], s.[SpecieCode], s.[ProductAreaID], s.[ProductGroupID], s.[ProductCost], s.[ProductOrderWarn], s.[ProductCustomText1], s.[ProductCustomText2], s.[ProductCustomerCode], s.[ProductIsSynch], s.[PackSizeID], s.[ProductLastSyncBL], s.[ProductLastSyncBN], s.[ProductLastSyncFS], s.[ProductBrandName], s.[UnitOfMeasureID], s.[ProductCurrentQTY], s.[ProductCurrentWeight], s.[PriceLvl21], s.[PriceLvl22], s.[PriceLvl23], s.[PriceLvl24], s.[PriceLvl25], s.[PriceLvl26], s.[PriceLvl27], s.[PriceLvl28], s.[PriceLvl29], s.[PriceLvl30], s.[ProductCustomText3], s.[ProductCustomText4], s.[ProductCustomText5], s.[ProductReplacementCode1], s.[ProductReplacementCode2], s.[ProductMinPrice], s.[ProductGLCode], s.[ProductCategoryID], s.[ProductFeightCost], s.[ProductExcludeOrderSearch], s.[ProductAveWeight], s.[IsEnableCarton], s.[ProductMarkProduction], s.[ProductOnCost], s.[ProductOnHold], s.[ProductMaxPrice], s.[IntegrationSystemProductID], s.[ProductWebDescription])\r\n";
            }
            if (blnDelete)
            {
                // With partition fields, deletes are limited to target rows inside the partition
                // named by the parameters. For example, {"CompanyTypeID"} yields AND
                // (d.[CompanyTypeID] = @CompanyTypeID), so rows of other partitions are not
                // removed even though they are absent from [#Source]. The parameter name is the
                // raw field name prefixed with @, not the escaped form.
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    SQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                }
                else
                {
                    // Without partition fields, every [Product] row that has no matching [#Source]
                    // row is deleted, so only rows present in the source survive.
                    SQL += "WHEN NOT MATCHED BY SOURCE\r\n";
                }
                SQL += "    THEN DELETE\r\n";
            }
            if (blnUpdate)
            {
                // Matched rows are updated only when the column named by
                // BULK_MERGE_MODIFIED_FLAG_FIELD equals 1. The name is not qualified with d. or s.
                // Matched rows whose flag is not 1 are left as they are and produce no output row.
                SQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                // Every column but ProductID is copied from source to target. This list and the
                // insert lists name the same columns in the same order, so a column added to the
                // table must be added to all three.
                SQL += "    THEN UPDATE SET d.[ProductPLUCode] = s.[ProductPLUCode], d.[ProductTypeID] = s.[ProductTypeID], d.[ProductDescription] = s.[ProductDescription], d.[ProductPackagingID] = s.[ProductPackagingID], d.[ProductPrice] = s.[ProductPrice], d.[PriceLvl1] = s.[PriceLvl1], d.[PriceLvl2] = s.[PriceLvl2], d.[PriceLvl3] = s.[PriceLvl3], d.[PriceLvl4] = s.[PriceLvl4], d.[PriceLvl5] = s.[PriceLvl5], d.[PriceLvl6] = s.[PriceLvl6], d.[PriceLvl7] = s.[PriceLvl7], d.[PriceLvl8] = s.[PriceLvl8], d.[PriceLvl9] = s.[PriceLvl9], d.[PriceLvl10] = s.[PriceLvl10], d.[PriceLvl11] = s.[PriceLvl11], d.[PriceLvl12] = s.[PriceLvl12], d.[PriceLvl13] = s.[PriceLvl13], d.[PriceLvl14] = s.[PriceLvl14], d.[PriceLvl15] = s.[PriceLvl15], d.[PriceLvl16] = s.[PriceLvl16], d.[PriceLvl17] = s.[PriceLvl17], d.[PriceLvl18] = s.[PriceLvl18], d.[PriceLvl19] = s.[PriceLvl19], d.[PriceLvl20] = s.[PriceLvl20], d.[ProductInactive] = s.[ProductInactive], d.[ProductWeightBased] = s.[ProductWeightBased], d.[ProductEANBarcode] = s.[ProductEANBarcode], d.[CyhperType] = s.[CyhperType], d.[CompanyTypeID] = s.[CompanyTypeID], d.[ProductAccountingCode] = s.[ProductAccountingCode], d.[ProductTax] = s.[ProductTax], d.[ProductLocationID] = s.[ProductLocationID], d.[ProductWeight] = s.[ProductWeight], d.[ProductTypeOrder] = s.[ProductTypeOrder], d.[SpecieCode] = s.[SpecieCode], d.[ProductAreaID] = s.[ProductAreaID], d.[ProductGroupID] = s.[ProductGroupID], d.[ProductCost] = s.[ProductCost], d.[ProductOrderWarn] = s.[ProductOrderWarn], d.[ProductCustomText1] = s.[ProductCustomText1], d.[ProductCustomText2] = s.[ProductCustomText2], d.[ProductCustomerCode] = s.[ProductCustomerCode], d.[ProductIsSynch] = s.[ProductIsSynch], d.[PackSizeID] = s.[PackSizeID], d.[ProductLastSyncBL] = s.[ProductLastSyncBL], d.[ProductLastSyncBN] = s.[ProductLastSyncBN], d.[ProductLastSyncFS] = s.[ProductLastSyncFS], d.[ProductBrandName] = s.[ProductBrandName], d.[UnitOfMeasureID] = s.[UnitOfMeasureID], d.[ProductCurrentQTY] = s.[ProductCurrentQTY], d.[ProductCurrentWeight] = s.[ProductCurrentWeight], d.[PriceLvl21] = s.[PriceLvl21], d.[PriceLvl22] = s.[PriceLvl22], d.[PriceLvl23] = s.[PriceLvl23], d.[PriceLvl24] = s.[PriceLvl24], d.[PriceLvl25] = s.[PriceLvl25], d.[PriceLvl26] = s.[PriceLvl26], d.[PriceLvl27] = s.[PriceLvl27], d.[PriceLvl28] = s.[PriceLvl28], d.[PriceLvl29] = s.[PriceLvl29], d.[PriceLvl30] = s.[PriceLvl30], d.[ProductCustomText3] = s.[ProductCustomText3], d.[ProductCustomText4] = s.[ProductCustomText4], d.[ProductCustomText5] = s.[ProductCustomText5], d.[ProductReplacementCode1] = s.[ProductReplacementCode1], d.[ProductReplacementCode2] = s.[ProductReplacementCode2], d.[ProductMinPrice] = s.[ProductMinPrice], d.[ProductGLCode] = s.[ProductGLCode], d.[ProductCategoryID] = s.[ProductCategoryID], d.[ProductFeightCost] = s.[ProductFeightCost], d.[ProductExcludeOrderSearch] = s.[ProductExcludeOrderSearch], d.[ProductAveWeight] = s.[ProductAveWeight], d.[IsEnableCarton] = s.[IsEnableCarton], d.[ProductMarkProduction] = s.[ProductMarkProduction], d.[ProductOnCost] = s.[ProductOnCost], d.[ProductOnHold] = s.[ProductOnHold], d.[ProductMaxPrice] = s.[ProductMaxPrice], d.[IntegrationSystemProductID] = s.[IntegrationSystemProductID], d.[ProductWebDescription] = s.[ProductWebDescription]\r\n";
            }
            // OUTPUT ... INTO captures one row per inserted, updated or deleted record. Matched
            // rows that are skipped contribute nothing, so the number of result rows equals the
            // number of changes.
            SQL += "OUTPUT INSERTED.[ProductID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            // Selecting from the table variable returns the captured rows as the command's result
            // set, so the command is read with a data reader rather than a row count alone.
            SQL += "SELECT * FROM @Output";
            // The command is bound to the given connection and transaction, and its timeout comes
            // from the class's SQLTIMEOUT.
            return new SqlCommand(SQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes every [Product] row that matches a [#Source] row by the same NULL-aware
        /// ProductID rule as the merge. There is no partition filter and no modified-flag test, and
        /// the affected count is whatever the executing call reports.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string SQL = "DELETE d\r\nFROM [Product] d\r\nINNER JOIN [#Source] s ON (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL)))";
            return new SqlCommand(SQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles each closing bracket, so "a]b" becomes
        /// "[a]]b]" and is read as one identifier. A null name throws when Replace is called on it.
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Loads every product whose PLU code is non-empty into a dictionary keyed by that code,
        /// and keeps one product for each code. The SQL filter &lt;&gt; '' also drops NULL codes,
        /// because a comparison with NULL is not true, so every key is non-null. Keys use the
        /// dictionary's default comparer, which is ordinal and case-sensitive, so codes differing
        /// only in case stay separate.
        /// </summary>
        public static async Task<Dictionary<string, DbSmsProduct>> LoadProductByPLUAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            Dictionary<string, DbSmsProduct> productsByPLU = new Dictionary<string, DbSmsProduct>();
            DbSmsProduct existingItem;
            List<DbSmsProduct> loadedItems;

            // CreateSelect and LoadFromCommandListAsync build and run the query. The where-clause
            // array is passed as raw SQL text, and the two null arguments are passed through to
            // CreateSelect unchanged.
            loadedItems = await LoadFromCommandListAsync(CreateSelect(new[] { "[ProductPLUCode] <> ''" }, null, null, scConnection, stTransaction));
            foreach (DbSmsProduct loadedItem in loadedItems)
            {
                // Stored values are never null, so a null here means the code has not been seen
                // yet.
                existingItem = productsByPLU.ContainsKey(loadedItem.ProductPLUCode) ? productsByPLU[loadedItem.ProductPLUCode] : null;
                if (existingItem == null)
                {
                    productsByPLU.Add(loadedItem.ProductPLUCode, loadedItem);
                }
                else
                {
                    // A later row with the same code replaces the stored one only when the stored
                    // row has IsEnableCarton true and the later one does not. For example, if the
                    // stored row is true and the later row is false or null, the later row wins.
                    // If the stored row is false and the later row is true, the stored row stays.
                    // Once a non-carton row is stored, nothing replaces it.
                    if (existingItem.IsEnableCarton == true && loadedItem.IsEnableCarton != true)
                    {
                        productsByPLU[loadedItem.ProductPLUCode] = loadedItem;
                    }
                }
            }

            return productsByPLU;
        }

        /// <summary>
        /// Value type holding counts of inserted, updated and deleted rows plus their sum. The
        /// default value has every count at zero.
        /// </summary>
        public struct Changes
        {
            /// <summary>
            /// Total is set only by the constructor, so assigning the other fields afterwards does
            /// not change it.
            /// </summary>
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // The sum is checked, so counts whose total exceeds int.MaxValue throw
                // OverflowException instead of wrapping. For example, (3, 2, 1) gives Total 6.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }

        /// <summary>
        /// Holds the zero-based position of each Product column in one reader's result set, or -1
        /// for a column the result set lacks. Build one per result set and reuse it for every row
        /// rather than looking up names per row.
        /// </summary>
        public sealed class Ordinals
        {
            /// <summary>
            /// Each field holds the column's index in the reader, or -1 when the column is absent.
            /// Callers must test for -1 before reading by that index.
            /// </summary>
            public int FieldProductID;
            public int FieldProductPLUCode;
            public int FieldProductTypeID;
            public int FieldProductDescription;
            public int FieldProductPackagingID;
            public int FieldProductPrice;
            public int FieldPriceLvl1;
            public int FieldPriceLvl2;
            public int FieldPriceLvl3;
            public int FieldPriceLvl4;
            public int FieldPriceLvl5;
            public int FieldPriceLvl6;
            public int FieldPriceLvl7;
            public int FieldPriceLvl8;
            public int FieldPriceLvl9;
            public int FieldPriceLvl10;
            public int FieldPriceLvl11;
            public int FieldPriceLvl12;
            public int FieldPriceLvl13;
            public int FieldPriceLvl14;
            public int FieldPriceLvl15;
            public int FieldPriceLvl16;
            public int FieldPriceLvl17;
            public int FieldPriceLvl18;
            public int FieldPriceLvl19;
            public int FieldPriceLvl20;
            public int FieldProductInactive;
            public int FieldProductWeightBased;
            public int FieldProductEANBarcode;
            public int FieldCyhperType;
            public int FieldCompanyTypeID;
            public int FieldProductAccountingCode;
            public int FieldProductTax;
            public int FieldProductLocationID;
            public int FieldProductWeight;
            public int FieldProductTypeOrder;
            public int FieldSpecieCode;
            public int FieldProductAreaID;
            public int FieldProductGroupID;
            public int FieldProductCost;
            public int FieldProductOrderWarn;
            public int FieldProductCustomText1;
            public int FieldProductCustomText2;
            public int FieldProductCustomerCode;
            public int FieldProductIsSynch;
            public int FieldPackSizeID;
            public int FieldProductLastSyncBL;
            public int FieldProductLastSyncBN;
            public int FieldProductLastSyncFS;
            public int FieldProductBrandName;
            public int FieldUnitOfMeasureID;
            public int FieldProductCurrentQTY;
            public int FieldProductCurrentWeight;
            public int FieldPriceLvl21;
            public int FieldPriceLvl22;
            public int FieldPriceLvl23;
            public int FieldPriceLvl24;
            public int FieldPriceLvl25;
            public int FieldPriceLvl26;
            public int FieldPriceLvl27;
            public int FieldPriceLvl28;
            public int FieldPriceLvl29;
            public int FieldPriceLvl30;
            public int FieldProductCustomText3;
            public int FieldProductCustomText4;
            public int FieldProductCustomText5;
            public int FieldProductReplacementCode1;
            public int FieldProductReplacementCode2;
            public int FieldProductMinPrice;
            public int FieldProductGLCode;
            public int FieldProductCategoryID;
            public int FieldProductFeightCost;
            public int FieldProductExcludeOrderSearch;
            public int FieldProductAveWeight;
            public int FieldIsEnableCarton;
            public int FieldProductMarkProduction;
            public int FieldProductOnCost;
            public int FieldProductOnHold;
            public int FieldProductMaxPrice;
            public int FieldIntegrationSystemProductID;
            public int FieldProductWebDescription;

            /// <summary>
            /// The optional prefix is put in front of every column name before lookup. For example,
            /// a prefix of "p_" finds "p_ProductID", and null is treated as no prefix. The reader
            /// must expose its field names, so it must be open on a result set.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Collects the reader's column names by position, so a name's index in this list
                // equals its ordinal in the reader.
                List<string> Name = new List<string>();
                int I;

                // The loop runs FieldCount times. With zero columns it does not run, and every
                // ordinal below ends up -1.
                for (I = 0; I <= drReader.FieldCount - 1; I += 1)
                {
                    // Names are stored as the reader returns them, and IndexOf compares them ordinally
                    // against the built name. The first match wins when a result set repeats a column name.
                    Name.Add(drReader.GetName(I));
                }

                // IndexOf returns -1 when no column has this name, which is how an absent
                // ProductID is signalled to the row reader.
                FieldProductID = Name.IndexOf((strFieldPrefix ?? "") + "ProductID");
                FieldProductPLUCode = Name.IndexOf((strFieldPrefix ?? "") + "ProductPLUCode");
                FieldProductTypeID = Name.IndexOf((strFieldPrefix ?? "") + "ProductTypeID");
                FieldProductDescription = Name.IndexOf((strFieldPrefix ?? "") + "ProductDescription");
                FieldProductPackagingID = Name.IndexOf((strFieldPrefix ?? "") + "ProductPackagingID");
                FieldProductPrice = Name.IndexOf((strFieldPrefix ?? "") + "ProductPrice");
                // PriceLvl1 to PriceLvl20 are looked up one by one. Each lookup is independent, so
                // a result set may carry any subset of the levels.
                FieldPriceLvl1 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl1");
                FieldPriceLvl2 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl2");
                FieldPriceLvl3 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl3");
                FieldPriceLvl4 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl4");
                FieldPriceLvl5 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl5");
                FieldPriceLvl6 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl6");
                FieldPriceLvl7 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl7");
                FieldPriceLvl8 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl8");
                FieldPriceLvl9 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl9");
                FieldPriceLvl10 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl10");
                FieldPriceLvl11 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl11");
                FieldPriceLvl12 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl12");
                FieldPriceLvl13 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl13");
                FieldPriceLvl14 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl14");
                FieldPriceLvl15 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl15");
                FieldPriceLvl16 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl16");
                FieldPriceLvl17 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl17");
                FieldPriceLvl18 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl18");
                FieldPriceLvl19 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl19");
                FieldPriceLvl20 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl20");
                // Lookups follow the column order of the merge lists, but each ordinal depends
                // only on the name, so the order of these assignments does not affect the result.
                FieldProductInactive = Name.IndexOf((strFieldPrefix ?? "") + "ProductInactive");
                FieldProductWeightBased = Name.IndexOf((strFieldPrefix ?? "") + "ProductWeightBased");
                FieldProductEANBarcode = Name.IndexOf((strFieldPrefix ?? "") + "ProductEANBarcode");
                FieldCyhperType = Name.IndexOf((strFieldPrefix ?? "") + "CyhperType");
                FieldCompanyTypeID = Name.IndexOf((strFieldPrefix ?? "") + "CompanyTypeID");
                FieldProductAccountingCode = Name.IndexOf((strFieldPrefix ?? "") + "ProductAccountingCode");
                FieldProductTax = Name.IndexOf((strFieldPrefix ?? "") + "ProductTax");
                FieldProductLocationID = Name.IndexOf((strFieldPrefix ?? "") + "ProductLocationID");
                FieldProductWeight = Name.IndexOf((strFieldPrefix ?? "") + "ProductWeight");
                FieldProductTypeOrder = Name.IndexOf((strFieldPrefix ?? "") + "ProductTypeOrder");
                FieldSpecieCode = Name.IndexOf((strFieldPrefix ?? "") + "SpecieCode");
                FieldProductAreaID = Name.IndexOf((strFieldPrefix ?? "") + "ProductAreaID");
                FieldProductGroupID = Name.IndexOf((strFieldPrefix ?? "") + "ProductGroupID");
                FieldProductCost = Name.IndexOf((strFieldPrefix ?? "") + "ProductCost");
                FieldProductOrderWarn = Name.IndexOf((strFieldPrefix ?? "") + "ProductOrderWarn");
                FieldProductCustomText1 = Name.IndexOf((strFieldPrefix ?? "") + "ProductCustomText1");
                FieldProductCustomText2 = Name.IndexOf((strFieldPrefix ?? "") + "ProductCustomText2");
                FieldProductCustomerCode = Name.IndexOf((strFieldPrefix ?? "") + "ProductCustomerCode");
                FieldProductIsSynch = Name.IndexOf((strFieldPrefix ?? "") + "ProductIsSynch");
                FieldPackSizeID = Name.IndexOf((strFieldPrefix ?? "") + "PackSizeID");
                FieldProductLastSyncBL = Name.IndexOf((strFieldPrefix ?? "") + "ProductLastSyncBL");
                FieldProductLastSyncBN = Name.IndexOf((strFieldPrefix ?? "") + "ProductLastSyncBN");
                FieldProductLastSyncFS = Name.IndexOf((strFieldPrefix ?? "") + "ProductLastSyncFS");
                FieldProductBrandName = Name.IndexOf((strFieldPrefix ?? "") + "ProductBrandName");
                FieldUnitOfMeasureID = Name.IndexOf((strFieldPrefix ?? "") + "UnitOfMeasureID");
                FieldProductCurrentQTY = Name.IndexOf((strFieldPrefix ?? "") + "ProductCurrentQTY");
                FieldProductCurrentWeight = Name.IndexOf((strFieldPrefix ?? "") + "ProductCurrentWeight");
                // PriceLvl21 to PriceLvl30 come after the sync, brand and quantity columns,
                // matching their place in the merge column lists rather than following PriceLvl20.
                FieldPriceLvl21 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl21");
                FieldPriceLvl22 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl22");
                FieldPriceLvl23 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl23");
                FieldPriceLvl24 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl24");
                FieldPriceLvl25 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl25");
                FieldPriceLvl26 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl26");
                FieldPriceLvl27 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl27");
                FieldPriceLvl28 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl28");
                FieldPriceLvl29 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl29");
                FieldPriceLvl30 = Name.IndexOf((strFieldPrefix ?? "") + "PriceLvl30");
                FieldProductCustomText3 = Name.IndexOf((strFieldPrefix ?? "") + "ProductCustomText3");
                FieldProductCustomText4 = Name.IndexOf((strFieldPrefix ?? "") + "ProductCustomText4");
                FieldProductCustomText5 = Name.IndexOf((strFieldPrefix ?? "") + "ProductCustomText5");
                FieldProductReplacementCode1 = Name.IndexOf((strFieldPrefix ?? "") + "ProductReplacementCode1");
                FieldProductReplacementCode2 = Name.IndexOf((strFieldPrefix ?? "") + "ProductReplacementCode2");
                FieldProductMinPrice = Name.IndexOf((strFieldPrefix ?? "") + "ProductMinPrice");
                FieldProductGLCode = Name.IndexOf((strFieldPrefix ?? "") + "ProductGLCode");
                FieldProductCategoryID = Name.IndexOf((strFieldPrefix ?? "") + "ProductCategoryID");
                FieldProductFeightCost = Name.IndexOf((strFieldPrefix ?? "") + "ProductFeightCost");
                FieldProductExcludeOrderSearch = Name.IndexOf((strFieldPrefix ?? "") + "ProductExcludeOrderSearch");
                FieldProductAveWeight = Name.IndexOf((strFieldPrefix ?? "") + "ProductAveWeight");
                // This ordinal supplies IsEnableCarton, which LoadProductByPLUAsync compares when
                // two products share a PLU code.
                FieldIsEnableCarton = Name.IndexOf((strFieldPrefix ?? "") + "IsEnableCarton");
                FieldProductMarkProduction = Name.IndexOf((strFieldPrefix ?? "") + "ProductMarkProduction");
                FieldProductOnCost = Name.IndexOf((strFieldPrefix ?? "") + "ProductOnCost");
                FieldProductOnHold = Name.IndexOf((strFieldPrefix ?? "") + "ProductOnHold");
                FieldProductMaxPrice = Name.IndexOf((strFieldPrefix ?? "") + "ProductMaxPrice");
                FieldIntegrationSystemProductID = Name.IndexOf((strFieldPrefix ?? "") + "IntegrationSystemProductID");
                // This is the last column. A column added to the table needs its own field and
                // lookup here as well as entries in the merge lists.
                FieldProductWebDescription = Name.IndexOf((strFieldPrefix ?? "") + "ProductWebDescription");
            }
        }
    }
}
