/*
 * Builds the SQL Server commands that copy rows between a temporary [#Source] table and the
 * [Product] table, and lets the retail price columns be reached by number. CreateBulkMerge
 * assembles a MERGE whose WHEN clauses are switched on by its insert, update and delete flags, and
 * whose match can be narrowed by partition columns. CreateBulkDelete removes the target rows that
 * match source rows on the same key. Both expect [#Source] to exist already, on the connection and
 * transaction passed in, and they share the null-safe, collation-neutral match on fldProductCode.
 * A static constructor scans the public properties once so that the indexer can map an integer
 * level to the matching fldPriceRetailPrice<n> property.
 */
namespace Valtatia.SMSOrders
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    internal partial class DbPcsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns a command that merges every row of [#Source] into [Product] and reports each
        /// affected row. The command is only built here, not run. [#Source] must carry every
        /// inserted column plus [__RecordIndex__], and the modified-flag column when blnUpdate is
        /// set. When astrPartitionFields is used with blnDelete, the caller must add one parameter
        /// per partition field before running it.
        /// </summary>
        private static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The table variable collects one row per action so the final SELECT can return it.
            // The key match treats two NULL codes as equal, which a plain = would not. COLLATE
            // DATABASE_DEFAULT on both sides avoids a collation conflict between the temp table,
            // created under tempdb's collation, and the user table.
            string strSql =
"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
"MERGE INTO [Product] AS d\r\n" +
"USING [#Source] AS s\r\n" +
"ON (((d.[fldProductCode] IS NOT NULL AND s.[fldProductCode] IS NOT NULL AND d.[fldProductCode] COLLATE DATABASE_DEFAULT = s.[fldProductCode] COLLATE DATABASE_DEFAULT) OR (d.[fldProductCode] IS NULL AND s.[fldProductCode] IS NULL)))\r\n";
            // A null or empty partition array adds nothing, so rows match on the product code
            // alone.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                // Each partition column becomes an extra ANDed equality in the ON clause. For
                // example, { "fldSpecieCode", "fldProductTypeID" } appends "AND (d.[fldSpecieCode]
                // = s.[fldSpecieCode]) AND (d.[fldProductTypeID] = s.[fldProductTypeID])". These
                // use plain =, so a NULL partition value on either side never matches.
                strSql += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }
            if (blnInsert)
            {
                // Source rows with no target match are inserted. The column list below and its
                // VALUES list must stay in the same order, one source column for each target
                // column.
                strSql += "WHEN NOT MATCHED BY TARGET\r\n";
                // Lists every column, including the fldProductCode key. The order is the same as
                // in EscapedSelectFields.
                strSql += "    THEN INSERT ([fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductMinLevel2], [fldProductMaxLevel], [fldProductLevelDays], [fldProductLevelDays2], [fldProductLastPrint], [fldProductTriger], [fldProductLastWarning], [fldProductMaxLevel2], [fldProductLevelWeight], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductPackedWeight], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductCustom1], [fldProductCustom2], [fldProductCustom3], [fldProductCustomText1], [fldProductCustomText2], [fldProductRetailReadyPackage], [fldPriceRetailCost], [fldPriceRetailPrice1], [fldPriceRetailPrice2], [fldPriceRetailPrice3], [fldPriceRetailPrice4], [fldPriceRetailPrice5], [fldPriceRetailPrice6], [fldProductRetailReadyDescription], [fldProductPickedTarget], [fldProductPickedTargetWeight], [fldProductRetailReadyFixWeight], [fldProductPiecesDependent], [fldPriceRetailPrice7], [fldPriceRetailPrice8], [fldPriceRetailPrice9], [fldPriceRetailPrice10], [fldProductHideReplenishment], [fldProductWarningDays], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductCustom4], [fldProductCustom5], [ProductIsSynch], [ProductLabel], [ProductPrice2], [ProductPosForeColor], [ProductPosBackColor], [ProductPosSortOrder], [ProductMinPrice], [PosAllowDiscount], [IgnoreVariableMeasure], [ProductGLCode], [fldMSARoastCombiOvenGradeID], [fldMSASousVideDicedGradeID], [fldMSARoastCold2GradeID], [fldMSARoastCold10GradeID], [fldModifiedDate])\r\n";
                strSql += "    VALUES (s.[fldProductCode], s.[fldProductEANBarcode], s.[fldProductGeneralStatement], s.[fldProductDescription], s.[fldProductFixWeight], s.[fldProductMinWeight], s.[fldProductMaxWeight], s.[fldProductMSAGrade], s.[fldProductHungStyle], s.[fldMSAGrillGradeID], s.[fldMSACornGradeID], s.[fldMSARoastGradeID], s.[fldMSAStirFryGradeID], s.[fldMSASlowCookGradeID], s.[fldMSAThinSliceGradeID], s.[fldProductActive], s.[fldProductEnterPieces], s.[fldProductPrice], s.[fldProductUseExpiry], s.[fldProductTareWeight], s.[fldProductTypeID], s.[fldProductTax], s.[fldProductWeightBase], s.[fldSpecieCode], s.[fldProductPackage], s.[fldProductGrade], s.[fldProductAccountingCode], s.[fldProductMinLevel], s.[fldProductValue], s.[fldProductLevel], s.[fldProductPieces], s.[fldProductMinLevel2], s.[fldProductMaxLevel], s.[fldProductLevelDays], s.[fldProductLevelDays2], s.[fldProductLastPrint], s.[fldProductTriger], s.[fldProductLastWarning], s.[fldProductMaxLevel2], s.[fldProductLevelWeight], s.[fldProductCounter], s.[fldProductShelfSize], s.[fldProductPicked], s.[fldProductLocationID], s.[fldProductCustCode], s.[fldProductNonInventory], s.[fldProductPackets], s.[fldProductPacked], s.[fldProductPackedWeight], s.[fldProductNutritionAllergens], s.[fldProductNutritionIngredients], s.[fldProductNutritionPotassium], s.[fldProductNutritionSodium], s.[fldProductNutritionSugars], s.[fldProductNutritionCarbTotal], s.[fldProductNutritionFat], s.[fldProductNutritionFatTotal], s.[fldProductNutritionProtein], s.[fldProductNutritionEnergy], s.[fldProductNutritionSize], s.[fldProductNutritionServes], s.[fldProductCategoryID], s.[fldProductCustom1], s.[fldProductCustom2], s.[fldProductCustom3], s.[fldProductCustomText1], s.[fldProductCustomText2], s.[fldProductRetailReadyPackage], s.[fldPriceRetailCost], s.[fldPriceRetailPrice1], s.[fldPriceRetailPrice2], s.[fldPriceRetailPrice3], s.[fldPriceRetailPrice4], s.[fldPriceRetailPrice5], s.[fldPriceRetailPrice6], s.[fldProductRetailReadyDescription], s.[fldProductPickedTarget], s.[fldProductPickedTargetWeight], s.[fldProductRetailReadyFixWeight], s.[fldProductPiecesDependent], s.[fldPriceRetailPrice7], s.[fldPriceRetailPrice8], s.[fldPriceRetailPrice9], s.[fldPriceRetailPrice10], s.[fldProductHideReplenishment], s.[fldProductWarningDays], s.[fldMSAShabuShabuGradeID], s.[fldMSAYakinikuGradeID], s.[fldProductFrozen], s.[fldProductExport], s.[fldProductCustom4], s.[fldProductCustom5], s.[ProductIsSynch], s.[ProductLabel], s.[ProductPrice2], s.[ProductPosForeColor], s.[ProductPosBackColor], s.[ProductPosSortOrder], s.[ProductMinPrice], s.[PosAllowDiscount], s.[IgnoreVariableMeasure], s.[ProductGLCode], s.[fldMSARoastCombiOvenGradeID], s.[fldMSASousVideDicedGradeID], s.[fldMSARoastCold2GradeID], s.[fldMSARoastCold10GradeID], s.[fldModifiedDate])\r\n";
            }
            if (blnDelete)
            {
                // With partition fields, only target rows whose partition columns equal the
                // supplied parameter values are deleted. Rows in other partitions survive even
                // though they are absent from [#Source].
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    // Each parameter is named "@" plus the raw field name, so "fldSpecieCode"
                    // needs a parameter "@fldSpecieCode" on the command. Only the column side goes
                    // through EscapeSqlName.
                    strSql += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                }
                else
                {
                    // Without partitions, every [Product] row whose code is not in [#Source] is
                    // deleted, so the source must hold the full set of rows to keep.
                    strSql += "WHEN NOT MATCHED BY SOURCE\r\n";
                }
                strSql += "    THEN DELETE\r\n";
            }
            if (blnUpdate)
            {
                // Only matched rows whose modified flag equals 1 are rewritten, so unchanged
                // source rows cost no update and produce no output row.
                strSql += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                // fldProductCode is left out of the SET list because it is the match key and is
                // already equal on both sides.
                strSql += "    THEN UPDATE SET d.[fldProductEANBarcode] = s.[fldProductEANBarcode], d.[fldProductGeneralStatement] = s.[fldProductGeneralStatement], d.[fldProductDescription] = s.[fldProductDescription], d.[fldProductFixWeight] = s.[fldProductFixWeight], d.[fldProductMinWeight] = s.[fldProductMinWeight], d.[fldProductMaxWeight] = s.[fldProductMaxWeight], d.[fldProductMSAGrade] = s.[fldProductMSAGrade], d.[fldProductHungStyle] = s.[fldProductHungStyle], d.[fldMSAGrillGradeID] = s.[fldMSAGrillGradeID], d.[fldMSACornGradeID] = s.[fldMSACornGradeID], d.[fldMSARoastGradeID] = s.[fldMSARoastGradeID], d.[fldMSAStirFryGradeID] = s.[fldMSAStirFryGradeID], d.[fldMSASlowCookGradeID] = s.[fldMSASlowCookGradeID], d.[fldMSAThinSliceGradeID] = s.[fldMSAThinSliceGradeID], d.[fldProductActive] = s.[fldProductActive], d.[fldProductEnterPieces] = s.[fldProductEnterPieces], d.[fldProductPrice] = s.[fldProductPrice], d.[fldProductUseExpiry] = s.[fldProductUseExpiry], d.[fldProductTareWeight] = s.[fldProductTareWeight], d.[fldProductTypeID] = s.[fldProductTypeID], d.[fldProductTax] = s.[fldProductTax], d.[fldProductWeightBase] = s.[fldProductWeightBase], d.[fldSpecieCode] = s.[fldSpecieCode], d.[fldProductPackage] = s.[fldProductPackage], d.[fldProductGrade] = s.[fldProductGrade], d.[fldProductAccountingCode] = s.[fldProductAccountingCode], d.[fldProductMinLevel] = s.[fldProductMinLevel], d.[fldProductValue] = s.[fldProductValue], d.[fldProductLevel] = s.[fldProductLevel], d.[fldProductPieces] = s.[fldProductPieces], d.[fldProductMinLevel2] = s.[fldProductMinLevel2], d.[fldProductMaxLevel] = s.[fldProductMaxLevel], d.[fldProductLevelDays] = s.[fldProductLevelDays], d.[fldProductLevelDays2] = s.[fldProductLevelDays2], d.[fldProductLastPrint] = s.[fldProductLastPrint], d.[fldProductTriger] = s.[fldProductTriger], d.[fldProductLastWarning] = s.[fldProductLastWarning], d.[fldProductMaxLevel2] = s.[fldProductMaxLevel2], d.[fldProductLevelWeight] = s.[fldProductLevelWeight], d.[fldProductCounter] = s.[fldProductCounter], d.[fldProductShelfSize] = s.[fldProductShelfSize], d.[fldProductPicked] = s.[fldProductPicked], d.[fldProductLocationID] = s.[fldProductLocationID], d.[fldProductCustCode] = s.[fldProductCustCode], d.[fldProductNonInventory] = s.[fldProductNonInventory], d.[fldProductPackets] = s.[fldProductPackets], d.[fldProductPacked] = s.[fldProductPacked], d.[fldProductPackedWeight] = s.[fldProductPackedWeight], d.[fldProductNutritionAllergens] = s.[fldProductNutritionAllergens], d.[fldProductNutritionIngredients] = s.[fldProductNutritionIngredients], d.[fldProductNutritionPotassium] = s.[fldProductNutritionPotassium], d.[fldProductNutritionSodium] = s.[fldProductNutritionSodium], d.[fldProductNutritionSugars] = s.[fldProductNutritionSugars], d.[fldProductNutritionCarbTotal] = s.[fldProductNutritionCarbTotal], d.[fldProductNutritionFat] = s.[fldProductNutritionFat], d.[fldProductNutritionFatTotal] = s.[fldProductNutritionFatTotal], d.[fldProductNutritionProtein] = s.[fldProductNutritionProtein], d.[fldProductNutritionEnergy] = s.[fldProductNutritionEnergy], d.[fldProductNutritionSize] = s.[fldProductNutritionSize], d.[fldProductNutritionServes] = s.[fldProductNutritionServes], d.[fldProductCategoryID] = s.[fldProductCategoryID], d.[fldProductCustom1] = s.[fldProductCustom1], d.[fldProductCustom2] = s.[fldProductCustom2], d.[fldProductCustom3] = s.[fldProductCustom3], d.[fldProductCustomText1] = s.[fldProductCustomText1], d.[fldProductCustomText2] = s.[fldProductCustomText2], d.[fldProductRetailReadyPackage] = s.[fldProductRetailReadyPackage], d.[fldPriceRetailCost] = s.[fldPriceRetailCost], d.[fldPriceRetailPrice1] = s.[fldPriceRetailPrice1], d.[fldPriceRetailPrice2] = s.[fldPriceRetailPrice2], d.[fldPriceRetailPrice3] = s.[fldPriceRetailPrice3], d.[fldPriceRetailPrice4] = s.[fldPriceRetailPrice4], d.[fldPriceRetailPrice5] = s.[fldPriceRetailPrice5], d.[fldPriceRetailPrice6] = s.[fldPriceRetailPrice6], d.[fldProductRetailReadyDescription] = s.[fldProductRetailReadyDescription], d.[fldProductPickedTarget] = s.[fldProductPickedTarget], d.[fldProductPickedTargetWeight] = s.[fldProductPickedTargetWeight], d.[fldProductRetailReadyFixWeight] = s.[fldProductRetailReadyFixWeight], d.[fldProductPiecesDependent] = s.[fldProductPiecesDependent], d.[fldPriceRetailPrice7] = s.[fldPriceRetailPrice7], d.[fldPriceRetailPrice8] = s.[fldPriceRetailPrice8], d.[fldPriceRetailPrice9] = s.[fldPriceRetailPrice9], d.[fldPriceRetailPrice10] = s.[fldPriceRetailPrice10], d.[fldProductHideReplenishment] = s.[fldProductHideReplenishment], d.[fldProductWarningDays] = s.[fldProductWarningDays], d.[fldMSAShabuShabuGradeID] = s.[fldMSAShabuShabuGradeID], d.[fldMSAYakinikuGradeID] = s.[fldMSAYakinikuGradeID], d.[fldProductFrozen] = s.[fldProductFrozen], d.[fldProductExport] = s.[fldProductExport], d.[fldProductCustom4] = s.[fldProductCustom4], d.[fldProductCustom5] = s.[fldProductCustom5], d.[ProductIsSynch] = s.[ProductIsSynch], d.[ProductLabel] = s.[ProductLabel], d.[ProductPrice2] = s.[ProductPrice2], d.[ProductPosForeColor] = s.[ProductPosForeColor], d.[ProductPosBackColor] = s.[ProductPosBackColor], d.[ProductPosSortOrder] = s.[ProductPosSortOrder], d.[ProductMinPrice] = s.[ProductMinPrice], d.[PosAllowDiscount] = s.[PosAllowDiscount], d.[IgnoreVariableMeasure] = s.[IgnoreVariableMeasure], d.[ProductGLCode] = s.[ProductGLCode], d.[fldMSARoastCombiOvenGradeID] = s.[fldMSARoastCombiOvenGradeID], d.[fldMSASousVideDicedGradeID] = s.[fldMSASousVideDicedGradeID], d.[fldMSARoastCold2GradeID] = s.[fldMSARoastCold2GradeID], d.[fldMSARoastCold10GradeID] = s.[fldMSARoastCold10GradeID], d.[fldModifiedDate] = s.[fldModifiedDate]\r\n";
            }
            // $action gives INSERT, UPDATE or DELETE for each affected row. For a DELETE from NOT
            // MATCHED BY SOURCE there is no source row, so [__RecordIndex__] comes back NULL. For
            // inserts and updates it identifies which source row caused the action.
            strSql += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
            // Returns the collected actions as a result set, so the caller runs this command with
            // a reader.
            strSql += "SELECT * FROM @Output";
            // The command is bound to the given transaction, so it must run on that connection
            // while the transaction is open.
            return new SqlCommand(strSql, scConnection, stTransaction)
                   {
                       CommandTimeout = SQLTIMEOUT
                   };
        }

        /// <summary>
        /// Returns a command that deletes each [Product] row whose code matches a row in [#Source].
        /// It uses the same NULL-equals-NULL, DATABASE_DEFAULT collation match as the merge. It
        /// takes no partition fields, and only the code column of [#Source] is read.
        /// </summary>
        private static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The INNER JOIN limits the delete to target rows with a source match. A target row
            // matched by several source rows is still deleted only once.
            string strSql =
"DELETE d\r\n" +
"FROM [Product] d\r\n" +
"INNER JOIN [#Source] s ON (((d.[fldProductCode] IS NOT NULL AND s.[fldProductCode] IS NOT NULL AND d.[fldProductCode] COLLATE DATABASE_DEFAULT = s.[fldProductCode] COLLATE DATABASE_DEFAULT) OR (d.[fldProductCode] IS NULL AND s.[fldProductCode] IS NULL)))";
            return new SqlCommand(strSql, scConnection, stTransaction)
                   {
                       CommandTimeout = SQLTIMEOUT
                   };
        }

        /// <summary>
        /// Wraps an identifier in square brackets and doubles any closing bracket inside it. For
        /// example, "a]b" becomes "[a]]b]", so the name stays a single identifier inside generated
        /// SQL.
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Bracketed names of every [Product] column, in the same order as the INSERT column list
        /// and the Ordinals fields. Any column added or moved must change all three together.
        /// </summary>
        private static string[] EscapedSelectFields = new string[] {
            "[fldProductCode]",
            "[fldProductEANBarcode]",
            "[fldProductGeneralStatement]",
            "[fldProductDescription]",
            "[fldProductFixWeight]",
            "[fldProductMinWeight]",
            "[fldProductMaxWeight]",
            "[fldProductMSAGrade]",
            "[fldProductHungStyle]",
            "[fldMSAGrillGradeID]",
            "[fldMSACornGradeID]",
            "[fldMSARoastGradeID]",
            "[fldMSAStirFryGradeID]",
            "[fldMSASlowCookGradeID]",
            "[fldMSAThinSliceGradeID]",
            "[fldProductActive]",
            "[fldProductEnterPieces]",
            "[fldProductPrice]",
            "[fldProductUseExpiry]",
            "[fldProductTareWeight]",
            "[fldProductTypeID]",
            "[fldProductTax]",
            "[fldProductWeightBase]",
            "[fldSpecieCode]",
            "[fldProductPackage]",
            "[fldProductGrade]",
            "[fldProductAccountingCode]",
            "[fldProductMinLevel]",
            "[fldProductValue]",
            "[fldProductLevel]",
            "[fldProductPieces]",
            "[fldProductMinLevel2]",
            "[fldProductMaxLevel]",
            "[fldProductLevelDays]",
            "[fldProductLevelDays2]",
            "[fldProductLastPrint]",
            "[fldProductTriger]",
            "[fldProductLastWarning]",
            "[fldProductMaxLevel2]",
            "[fldProductLevelWeight]",
            "[fldProductCounter]",
            "[fldProductShelfSize]",
            "[fldProductPicked]",
            "[fldProductLocationID]",
            "[fldProductCustCode]",
            "[fldProductNonInventory]",
            "[fldProductPackets]",
            "[fldProductPacked]",
            "[fldProductPackedWeight]",
            "[fldProductNutritionAllergens]",
            "[fldProductNutritionIngredients]",
            "[fldProductNutritionPotassium]",
            "[fldProductNutritionSodium]",
            "[fldProductNutritionSugars]",
            "[fldProductNutritionCarbTotal]",
            "[fldProductNutritionFat]",
            "[fldProductNutritionFatTotal]",
            "[fldProductNutritionProtein]",
            "[fldProductNutritionEnergy]",
            "[fldProductNutritionSize]",
            "[fldProductNutritionServes]",
            "[fldProductCategoryID]",
            "[fldProductCustom1]",
            "[fldProductCustom2]",
            "[fldProductCustom3]",
            "[fldProductCustomText1]",
            "[fldProductCustomText2]",
            "[fldProductRetailReadyPackage]",
            "[fldPriceRetailCost]",
            "[fldPriceRetailPrice1]",
            "[fldPriceRetailPrice2]",
            "[fldPriceRetailPrice3]",
            "[fldPriceRetailPrice4]",
            "[fldPriceRetailPrice5]",
            "[fldPriceRetailPrice6]",
            "[fldProductRetailReadyDescription]",
            "[fldProductPickedTarget]",
            "[fldProductPickedTargetWeight]",
            "[fldProductRetailReadyFixWeight]",
            "[fldProductPiecesDependent]",
            "[fldPriceRetailPrice7]",
            "[fldPriceRetailPrice8]",
            "[fldPriceRetailPrice9]",
            "[fldPriceRetailPrice10]",
            "[fldProductHideReplenishment]",
            "[fldProductWarningDays]",
            "[fldMSAShabuShabuGradeID]",
            "[fldMSAYakinikuGradeID]",
            "[fldProductFrozen]",
            "[fldProductExport]",
            "[fldProductCustom4]",
            "[fldProductCustom5]",
            "[ProductIsSynch]",
            "[ProductLabel]",
            "[ProductPrice2]",
            "[ProductPosForeColor]",
            "[ProductPosBackColor]",
            "[ProductPosSortOrder]",
            "[ProductMinPrice]",
            "[PosAllowDiscount]",
            "[IgnoreVariableMeasure]",
            "[ProductGLCode]",
            "[fldMSARoastCombiOvenGradeID]",
            "[fldMSASousVideDicedGradeID]",
            "[fldMSARoastCold2GradeID]",
            "[fldMSARoastCold10GradeID]",
            "[fldModifiedDate]"};
        public sealed partial class Ordinals
        {
            /// <summary>
            /// Each field holds an int position for the column of the same name, in the column
            /// order used throughout this class.
            /// </summary>
            public int FieldfldProductCode;
            public int FieldfldProductEANBarcode;
            public int FieldfldProductGeneralStatement;
            public int FieldfldProductDescription;
            public int FieldfldProductFixWeight;
            public int FieldfldProductMinWeight;
            public int FieldfldProductMaxWeight;
            public int FieldfldProductMSAGrade;
            public int FieldfldProductHungStyle;
            public int FieldfldMSAGrillGradeID;
            public int FieldfldMSACornGradeID;
            public int FieldfldMSARoastGradeID;
            public int FieldfldMSAStirFryGradeID;
            public int FieldfldMSASlowCookGradeID;
            public int FieldfldMSAThinSliceGradeID;
            public int FieldfldProductActive;
            public int FieldfldProductEnterPieces;
            public int FieldfldProductPrice;
            public int FieldfldProductUseExpiry;
            public int FieldfldProductTareWeight;
            public int FieldfldProductTypeID;
            public int FieldfldProductTax;
            public int FieldfldProductWeightBase;
            public int FieldfldSpecieCode;
            public int FieldfldProductPackage;
            public int FieldfldProductGrade;
            public int FieldfldProductAccountingCode;
            public int FieldfldProductMinLevel;
            public int FieldfldProductValue;
            public int FieldfldProductLevel;
            public int FieldfldProductPieces;
            public int FieldfldProductMinLevel2;
            public int FieldfldProductMaxLevel;
            public int FieldfldProductLevelDays;
            public int FieldfldProductLevelDays2;
            public int FieldfldProductLastPrint;
            public int FieldfldProductTriger;
            public int FieldfldProductLastWarning;
            public int FieldfldProductMaxLevel2;
            public int FieldfldProductLevelWeight;
            public int FieldfldProductCounter;
            public int FieldfldProductShelfSize;
            public int FieldfldProductPicked;
            public int FieldfldProductLocationID;
            public int FieldfldProductCustCode;
            public int FieldfldProductNonInventory;
            public int FieldfldProductPackets;
            public int FieldfldProductPacked;
            public int FieldfldProductPackedWeight;
            public int FieldfldProductNutritionAllergens;
            public int FieldfldProductNutritionIngredients;
            public int FieldfldProductNutritionPotassium;
            public int FieldfldProductNutritionSodium;
            public int FieldfldProductNutritionSugars;
            public int FieldfldProductNutritionCarbTotal;
            public int FieldfldProductNutritionFat;
            public int FieldfldProductNutritionFatTotal;
            public int FieldfldProductNutritionProtein;
            public int FieldfldProductNutritionEnergy;
            public int FieldfldProductNutritionSize;
            public int FieldfldProductNutritionServes;
            public int FieldfldProductCategoryID;
            public int FieldfldProductCustom1;
            public int FieldfldProductCustom2;
            public int FieldfldProductCustom3;
            public int FieldfldProductCustomText1;
            public int FieldfldProductCustomText2;
            public int FieldfldProductRetailReadyPackage;
            public int FieldfldPriceRetailCost;
            public int FieldfldPriceRetailPrice1;
            public int FieldfldPriceRetailPrice2;
            public int FieldfldPriceRetailPrice3;
            public int FieldfldPriceRetailPrice4;
            public int FieldfldPriceRetailPrice5;
            public int FieldfldPriceRetailPrice6;
            public int FieldfldProductRetailReadyDescription;
            public int FieldfldProductPickedTarget;
            public int FieldfldProductPickedTargetWeight;
            public int FieldfldProductRetailReadyFixWeight;
            public int FieldfldProductPiecesDependent;
            public int FieldfldPriceRetailPrice7;
            public int FieldfldPriceRetailPrice8;
            public int FieldfldPriceRetailPrice9;
            public int FieldfldPriceRetailPrice10;
            public int FieldfldProductHideReplenishment;
            public int FieldfldProductWarningDays;
            public int FieldfldMSAShabuShabuGradeID;
            public int FieldfldMSAYakinikuGradeID;
            public int FieldfldProductFrozen;
            public int FieldfldProductExport;
            public int FieldfldProductCustom4;
            public int FieldfldProductCustom5;
            public int FieldProductIsSynch;
            public int FieldProductLabel;
            public int FieldProductPrice2;
            public int FieldProductPosForeColor;
            public int FieldProductPosBackColor;
            public int FieldProductPosSortOrder;
            public int FieldProductMinPrice;
            public int FieldPosAllowDiscount;
            public int FieldIgnoreVariableMeasure;
            public int FieldProductGLCode;
            public int FieldfldMSARoastCombiOvenGradeID;
            public int FieldfldMSASousVideDicedGradeID;
            public int FieldfldMSARoastCold2GradeID;
            public int FieldfldMSARoastCold10GradeID;
            public int FieldfldModifiedDate;
        }

        /// <summary>
        /// IndexerName gives the compiled indexer property the name "fldPriceRetailPrice" instead
        /// of Item. That name is exactly 19 characters, so the length test in
        /// GetPriceRetailPricePropDic leaves the indexer itself out of the map.
        /// </summary>
        [IndexerName("fldPriceRetailPrice")]
        public Nullable<decimal> this[int intLevel]
        {
            // For example, product[3] looks up level 3 and reads the fldPriceRetailPrice3 property
            // through reflection. A level with no matching property throws KeyNotFoundException
            // from the dictionary lookup.
            get
            {
                // The boxed property value is unboxed to decimal?, and a null property value comes
                // back as null.
                return (Nullable<decimal>)ms_dicfldPriceRetailPrice[intLevel].GetValue(this);
            }
            // Writes through the property's own setter, so any logic in that setter, such as
            // change notification, still runs.
            set
            {
                ms_dicfldPriceRetailPrice[intLevel].SetValue(this, value);
            }
        }

        /// <summary>
        /// Runs once, before the first use of the type, so the price map is ready before any
        /// indexer access.
        /// </summary>
        static DbPcsProduct()
        {
            ms_dicfldPriceRetailPrice = GetPriceRetailPricePropDic();
        }

        /// <summary>
        /// Builds the map from level number to price property by reading names at run time. The
        /// indexer therefore follows whatever fldPriceRetailPrice&lt;n&gt; properties the class
        /// declares, without a hand-written switch.
        /// </summary>
        private static Dictionary<int, PropertyInfo> GetPriceRetailPricePropDic()
        {
            Dictionary<int, PropertyInfo> dic = new Dictionary<int, PropertyInfo>();
            // Only public instance properties are scanned, so static or non-public price
            // properties never enter the map.
            foreach (var property in typeof(DbPcsProduct).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                int intLevel;
                // The prefix test ignores case, and the text after the 19-character prefix must
                // parse as an int. "fldPriceRetailPrice10" gives 10, while a name such as
                // "fldPriceRetailPriceX" fails TryParse and is skipped.
                if (property.Name.Length > 19 && property.Name.ToLower().StartsWith("fldpriceretailprice") && int.TryParse(property.Name.Substring(19), out intLevel))
                {
                    // Assigning through the indexer means that two names parsing to the same
                    // level, such as "...Price1" and "...Price01", do not throw. The one
                    // enumerated last wins.
                    dic[intLevel] = property;
                }
            }
            // Levels with no matching property are simply absent, so the map can have gaps. Level
            // 0 exists only if a property ends in 0.
            return dic;
        }
    }
}
