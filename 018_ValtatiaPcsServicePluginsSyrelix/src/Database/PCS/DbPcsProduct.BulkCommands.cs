/*
 * Builds the SQL commands that sync the [Product] table from a session temp table named [#Source],
 * and keeps per-column size data for that table. CreateBulkMerge writes one MERGE that inserts,
 * updates and deletes rows, filtered by optional partition columns, and returns one row per
 * changed record. CreateBulkDelete removes the Product rows that match the temp table. Both match
 * rows on fldProductCode in the same way, and the commands must run on the connection and
 * transaction where #Source was created and filled. The static arrays and constants give column
 * names, lengths and precisions in the same column order the MERGE uses.
 */
using Valtatia.PcsService.Common;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
	public partial class DbPcsProduct : INotifyPropertyChanged
	{
		/// <summary>
		/// Only builds the command text and returns it unexecuted; the caller runs it and reads its
		/// result set. The flags pick which WHEN clauses are added. For example, insert and update
		/// only gives a MERGE that never removes target rows. The partition names are wrapped by
		/// EscapeSqlName inside the ON clause, but the delete branch also uses them raw as
		/// parameter names. The result lists each affected row with its action and the
		/// [__RecordIndex__] it carried in #Source.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool enableInsert, bool enableUpdate, bool enableDelete, string[] astrPartitionFields, SqlConnection conn, SqlTransaction trans)
		{
			// Compose MERGE query
			string strQuery = "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
				"MERGE INTO [Product] AS d\r\n" +
				"USING [#Source] AS s\r\n" +
				"ON (((d.[fldProductCode] IS NOT NULL AND s.[fldProductCode] IS NOT NULL AND d.[fldProductCode] COLLATE DATABASE_DEFAULT = s.[fldProductCode] COLLATE DATABASE_DEFAULT) OR (d.[fldProductCode] IS NULL AND s.[fldProductCode] IS NULL)))\r\n";
			// Partition columns narrow the match beyond the product code. For example, { "StoreID"
			// } appends "AND (d.[StoreID] = s.[StoreID])", and { "A", "B" } gives "AND (d.[A] =
			// s.[A]) AND (d.[B] = s.[B])". A null or empty array adds nothing, so matching then
			// rests on fldProductCode alone.
			if (astrPartitionFields != null && astrPartitionFields.Length != 0)
			{
				// Compose data partitioning
				strQuery += "AND (" + string.Join(") AND (", from x in astrPartitionFields
														     select "d." + EscapeSqlName(x) + " = s." + EscapeSqlName(x)) + ")\r\n";
			}
			// A source row whose code (and partition values, if any) has no counterpart in Product
			// is inserted.
			if (enableInsert)
			{
				// NOT MATCHED BY TARGET means the source row has no matching target row under the
				// ON clause above.
				strQuery += "WHEN NOT MATCHED BY TARGET\r\n";
				// The column order here must line up one-to-one with the VALUES list below.
				// fldProductCode is included so the new row keeps the key that later merges match
				// on.
				strQuery += "    THEN INSERT ([fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], [fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], [fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], [fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], [fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], [fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], [fldProductMinLevel2], [fldProductMaxLevel], [fldProductLevelDays], [fldProductLevelDays2], [fldProductLastPrint], [fldProductTriger], [fldProductLastWarning], [fldProductMaxLevel2], [fldProductLevelWeight], [fldProductCounter], [fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], [fldProductPackets], [fldProductPacked], [fldProductPackedWeight], [fldProductNutritionAllergens], [fldProductNutritionIngredients], [fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], [fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], [fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductCustom1], [fldProductCustom2], [fldProductCustom3], [fldProductCustomText1], [fldProductCustomText2], [fldProductRetailReadyPackage], [fldPriceRetailCost], [fldPriceRetailPrice1], [fldPriceRetailPrice2], [fldPriceRetailPrice3], [fldPriceRetailPrice4], [fldPriceRetailPrice5], [fldPriceRetailPrice6], [fldProductRetailReadyDescription], [fldProductPickedTarget], [fldProductPickedTargetWeight], [fldProductRetailReadyFixWeight], [fldProductPiecesDependent], [fldPriceRetailPrice7], [fldPriceRetailPrice8], [fldPriceRetailPrice9], [fldPriceRetailPrice10], [fldProductHideReplenishment], [fldProductWarningDays], [fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductCustom4], [fldProductCustom5], [ProductIsSynch], [ProductLabel], [ProductPrice2], [ProductPosForeColor], [ProductPosBackColor], [ProductPosSortOrder], [ProductMinPrice], [PosAllowDiscount], [IgnoreVariableMeasure], [ProductGLCode], [fldMSARoastCombiOvenGradeID], [fldMSASousVideDicedGradeID], [fldMSARoastCold2GradeID], [fldMSARoastCold10GradeID], [fldModifiedDate], [fldProductCartonTareWeight], [IntegrationSystemProductSource], [IntegrationSystemProductID])\r\n";
				// Each value is read from the same-named column of #Source, so the temp table must
				// carry every column named here.
				strQuery += "    VALUES (s.[fldProductCode], s.[fldProductEANBarcode], s.[fldProductGeneralStatement], s.[fldProductDescription], s.[fldProductFixWeight], s.[fldProductMinWeight], s.[fldProductMaxWeight], s.[fldProductMSAGrade], s.[fldProductHungStyle], s.[fldMSAGrillGradeID], s.[fldMSACornGradeID], s.[fldMSARoastGradeID], s.[fldMSAStirFryGradeID], s.[fldMSASlowCookGradeID], s.[fldMSAThinSliceGradeID], s.[fldProductActive], s.[fldProductEnterPieces], s.[fldProductPrice], s.[fldProductUseExpiry], s.[fldProductTareWeight], s.[fldProductTypeID], s.[fldProductTax], s.[fldProductWeightBase], s.[fldSpecieCode], s.[fldProductPackage], s.[fldProductGrade], s.[fldProductAccountingCode], s.[fldProductMinLevel], s.[fldProductValue], s.[fldProductLevel], s.[fldProductPieces], s.[fldProductMinLevel2], s.[fldProductMaxLevel], s.[fldProductLevelDays], s.[fldProductLevelDays2], s.[fldProductLastPrint], s.[fldProductTriger], s.[fldProductLastWarning], s.[fldProductMaxLevel2], s.[fldProductLevelWeight], s.[fldProductCounter], s.[fldProductShelfSize], s.[fldProductPicked], s.[fldProductLocationID], s.[fldProductCustCode], s.[fldProductNonInventory], s.[fldProductPackets], s.[fldProductPacked], s.[fldProductPackedWeight], s.[fldProductNutritionAllergens], s.[fldProductNutritionIngredients], s.[fldProductNutritionPotassium], s.[fldProductNutritionSodium], s.[fldProductNutritionSugars], s.[fldProductNutritionCarbTotal], s.[fldProductNutritionFat], s.[fldProductNutritionFatTotal], s.[fldProductNutritionProtein], s.[fldProductNutritionEnergy], s.[fldProductNutritionSize], s.[fldProductNutritionServes], s.[fldProductCategoryID], s.[fldProductCustom1], s.[fldProductCustom2], s.[fldProductCustom3], s.[fldProductCustomText1], s.[fldProductCustomText2], s.[fldProductRetailReadyPackage], s.[fldPriceRetailCost], s.[fldPriceRetailPrice1], s.[fldPriceRetailPrice2], s.[fldPriceRetailPrice3], s.[fldPriceRetailPrice4], s.[fldPriceRetailPrice5], s.[fldPriceRetailPrice6], s.[fldProductRetailReadyDescription], s.[fldProductPickedTarget], s.[fldProductPickedTargetWeight], s.[fldProductRetailReadyFixWeight], s.[fldProductPiecesDependent], s.[fldPriceRetailPrice7], s.[fldPriceRetailPrice8], s.[fldPriceRetailPrice9], s.[fldPriceRetailPrice10], s.[fldProductHideReplenishment], s.[fldProductWarningDays], s.[fldMSAShabuShabuGradeID], s.[fldMSAYakinikuGradeID], s.[fldProductFrozen], s.[fldProductExport], s.[fldProductCustom4], s.[fldProductCustom5], s.[ProductIsSynch], s.[ProductLabel], s.[ProductPrice2], s.[ProductPosForeColor], s.[ProductPosBackColor], s.[ProductPosSortOrder], s.[ProductMinPrice], s.[PosAllowDiscount], s.[IgnoreVariableMeasure], s.[ProductGLCode], s.[fldMSARoastCombiOvenGradeID], s.[fldMSASousVideDicedGradeID], s.[fldMSARoastCold2GradeID], s.[fldMSARoastCold10GradeID], s.[fldModifiedDate], s.[fldProductCartonTareWeight], s.[IntegrationSystemProductSource], s.[IntegrationSystemProductID])\r\n";
			}
			// Without partitions, every Product row absent from #Source is deleted. With
			// partitions, only rows whose partition columns equal the supplied parameters are
			// deleted, so rows that belong to other partitions survive.
			if (enableDelete)
			{
				// Each partition field x becomes "d.[x] = @x". The caller must add a SqlParameter
				// named "@" plus the raw field name to the returned command, or execution fails
				// with an undeclared variable.
				if (astrPartitionFields != null && astrPartitionFields.Length != 0)
				{
					// Compose data partitioning
					strQuery += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", from x in astrPartitionFields
																				             select "d." + EscapeSqlName(x) + " = @" + x) + ")\r\n";
				}
				else
				{
					// An unfiltered NOT MATCHED BY SOURCE applies to the whole Product table, so
					// #Source must then hold the full wanted data set.
					strQuery += "WHEN NOT MATCHED BY SOURCE\r\n";
				}
				// Deleted rows have no source row, so the OUTPUT clause reports their
				// s.[__RecordIndex__] as NULL.
				strQuery += "    THEN DELETE\r\n";
			}
			// Only matched rows flagged with [__MODIFIED__] = 1 are rewritten. Matched rows with
			// any other flag value, or NULL, are left as they are and do not appear in the output.
			if (enableUpdate)
			{
				// [__MODIFIED__] is not prefixed with d. or s., so it must resolve to exactly one
				// side of the merge. #Source is expected to carry it beside [__RecordIndex__].
				strQuery += "WHEN MATCHED AND [__MODIFIED__] = 1\r\n";
				// fldProductCode is left out because it is the match key. Every other column is
				// overwritten from the source, including NULLs, so a partial source row would
				// blank target values.
				strQuery += "    THEN UPDATE SET d.[fldProductEANBarcode] = s.[fldProductEANBarcode], d.[fldProductGeneralStatement] = s.[fldProductGeneralStatement], d.[fldProductDescription] = s.[fldProductDescription], d.[fldProductFixWeight] = s.[fldProductFixWeight], d.[fldProductMinWeight] = s.[fldProductMinWeight], d.[fldProductMaxWeight] = s.[fldProductMaxWeight], d.[fldProductMSAGrade] = s.[fldProductMSAGrade], d.[fldProductHungStyle] = s.[fldProductHungStyle], d.[fldMSAGrillGradeID] = s.[fldMSAGrillGradeID], d.[fldMSACornGradeID] = s.[fldMSACornGradeID], d.[fldMSARoastGradeID] = s.[fldMSARoastGradeID], d.[fldMSAStirFryGradeID] = s.[fldMSAStirFryGradeID], d.[fldMSASlowCookGradeID] = s.[fldMSASlowCookGradeID], d.[fldMSAThinSliceGradeID] = s.[fldMSAThinSliceGradeID], d.[fldProductActive] = s.[fldProductActive], d.[fldProductEnterPieces] = s.[fldProductEnterPieces], d.[fldProductPrice] = s.[fldProductPrice], d.[fldProductUseExpiry] = s.[fldProductUseExpiry], d.[fldProductTareWeight] = s.[fldProductTareWeight], d.[fldProductTypeID] = s.[fldProductTypeID], d.[fldProductTax] = s.[fldProductTax], d.[fldProductWeightBase] = s.[fldProductWeightBase], d.[fldSpecieCode] = s.[fldSpecieCode], d.[fldProductPackage] = s.[fldProductPackage], d.[fldProductGrade] = s.[fldProductGrade], d.[fldProductAccountingCode] = s.[fldProductAccountingCode], d.[fldProductMinLevel] = s.[fldProductMinLevel], d.[fldProductValue] = s.[fldProductValue], d.[fldProductLevel] = s.[fldProductLevel], d.[fldProductPieces] = s.[fldProductPieces], d.[fldProductMinLevel2] = s.[fldProductMinLevel2], d.[fldProductMaxLevel] = s.[fldProductMaxLevel], d.[fldProductLevelDays] = s.[fldProductLevelDays], d.[fldProductLevelDays2] = s.[fldProductLevelDays2], d.[fldProductLastPrint] = s.[fldProductLastPrint], d.[fldProductTriger] = s.[fldProductTriger], d.[fldProductLastWarning] = s.[fldProductLastWarning], d.[fldProductMaxLevel2] = s.[fldProductMaxLevel2], d.[fldProductLevelWeight] = s.[fldProductLevelWeight], d.[fldProductCounter] = s.[fldProductCounter], d.[fldProductShelfSize] = s.[fldProductShelfSize], d.[fldProductPicked] = s.[fldProductPicked], d.[fldProductLocationID] = s.[fldProductLocationID], d.[fldProductCustCode] = s.[fldProductCustCode], d.[fldProductNonInventory] = s.[fldProductNonInventory], d.[fldProductPackets] = s.[fldProductPackets], d.[fldProductPacked] = s.[fldProductPacked], d.[fldProductPackedWeight] = s.[fldProductPackedWeight], d.[fldProductNutritionAllergens] = s.[fldProductNutritionAllergens], d.[fldProductNutritionIngredients] = s.[fldProductNutritionIngredients], d.[fldProductNutritionPotassium] = s.[fldProductNutritionPotassium], d.[fldProductNutritionSodium] = s.[fldProductNutritionSodium], d.[fldProductNutritionSugars] = s.[fldProductNutritionSugars], d.[fldProductNutritionCarbTotal] = s.[fldProductNutritionCarbTotal], d.[fldProductNutritionFat] = s.[fldProductNutritionFat], d.[fldProductNutritionFatTotal] = s.[fldProductNutritionFatTotal], d.[fldProductNutritionProtein] = s.[fldProductNutritionProtein], d.[fldProductNutritionEnergy] = s.[fldProductNutritionEnergy], d.[fldProductNutritionSize] = s.[fldProductNutritionSize], d.[fldProductNutritionServes] = s.[fldProductNutritionServes], d.[fldProductCategoryID] = s.[fldProductCategoryID], d.[fldProductCustom1] = s.[fldProductCustom1], d.[fldProductCustom2] = s.[fldProductCustom2], d.[fldProductCustom3] = s.[fldProductCustom3], d.[fldProductCustomText1] = s.[fldProductCustomText1], d.[fldProductCustomText2] = s.[fldProductCustomText2], d.[fldProductRetailReadyPackage] = s.[fldProductRetailReadyPackage], d.[fldPriceRetailCost] = s.[fldPriceRetailCost], d.[fldPriceRetailPrice1] = s.[fldPriceRetailPrice1], d.[fldPriceRetailPrice2] = s.[fldPriceRetailPrice2], d.[fldPriceRetailPrice3] = s.[fldPriceRetailPrice3], d.[fldPriceRetailPrice4] = s.[fldPriceRetailPrice4], d.[fldPriceRetailPrice5] = s.[fldPriceRetailPrice5], d.[fldPriceRetailPrice6] = s.[fldPriceRetailPrice6], d.[fldProductRetailReadyDescription] = s.[fldProductRetailReadyDescription], d.[fldProductPickedTarget] = s.[fldProductPickedTarget], d.[fldProductPickedTargetWeight] = s.[fldProductPickedTargetWeight], d.[fldProductRetailReadyFixWeight] = s.[fldProductRetailReadyFixWeight], d.[fldProductPiecesDependent] = s.[fldProductPiecesDependent], d.[fldPriceRetailPrice7] = s.[fldPriceRetailPrice7], d.[fldPriceRetailPrice8] = s.[fldPriceRetailPrice8], d.[fldPriceRetailPrice9] = s.[fldPriceRetailPrice9], d.[fldPriceRetailPrice10] = s.[fldPriceRetailPrice10], d.[fldProductHideReplenishment] = s.[fldProductHideReplenishment], d.[fldProductWarningDays] = s.[fldProductWarningDays], d.[fldMSAShabuShabuGradeID] = s.[fldMSAShabuShabuGradeID], d.[fldMSAYakinikuGradeID] = s.[fldMSAYakinikuGradeID], d.[fldProductFrozen] = s.[fldProductFrozen], d.[fldProductExport] = s.[fldProductExport], d.[fldProductCustom4] = s.[fldProductCustom4], d.[fldProductCustom5] = s.[fldProductCustom5], d.[ProductIsSynch] = s.[ProductIsSynch], d.[ProductLabel] = s.[ProductLabel], d.[ProductPrice2] = s.[ProductPrice2], d.[ProductPosForeColor] = s.[ProductPosForeColor], d.[ProductPosBackColor] = s.[ProductPosBackColor], d.[ProductPosSortOrder] = s.[ProductPosSortOrder], d.[ProductMinPrice] = s.[ProductMinPrice], d.[PosAllowDiscount] = s.[PosAllowDiscount], d.[IgnoreVariableMeasure] = s.[IgnoreVariableMeasure], d.[ProductGLCode] = s.[ProductGLCode], d.[fldMSARoastCombiOvenGradeID] = s.[fldMSARoastCombiOvenGradeID], d.[fldMSASousVideDicedGradeID] = s.[fldMSASousVideDicedGradeID], d.[fldMSARoastCold2GradeID] = s.[fldMSARoastCold2GradeID], d.[fldMSARoastCold10GradeID] = s.[fldMSARoastCold10GradeID], d.[fldModifiedDate] = s.[fldModifiedDate], d.[fldProductCartonTareWeight] = s.[fldProductCartonTareWeight], d.[IntegrationSystemProductSource] = s.[IntegrationSystemProductSource], d.[IntegrationSystemProductID] = s.[IntegrationSystemProductID]\r\n";
			}
			// $action yields the words INSERT, UPDATE or DELETE, which fit the NVARCHAR(10) column
			// declared at the start. Capturing into a table variable lets the final SELECT return
			// the rows as an ordinary result set.
			strQuery += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
			// This trailing SELECT is the command's only result set. A caller using ExecuteReader
			// gets one row per inserted, updated or deleted record, which it can map back to its
			// source items by record index.
			strQuery += "SELECT * FROM @Output";

			// SQLTIMEOUT sets CommandTimeout, which ADO.NET counts in seconds. Passing trans is
			// required when conn has an open transaction, or SqlCommand refuses to run.
			return new SqlCommand(strQuery, conn, trans) { CommandTimeout = SQLTIMEOUT };
		}

		/// <summary>
		/// Deletes every Product row whose code matches any row in #Source, using the same matching
		/// rule as the MERGE, and applies no partition filter. For example, a #Source row with code
		/// NULL deletes all Product rows whose code is NULL.
		/// </summary>
		protected static SqlCommand CreateBulkDelete(SqlConnection conn, SqlTransaction trans)
		{
			// The ON clause treats two NULL codes as equal, because plain "=" is never true for
			// NULL. COLLATE DATABASE_DEFAULT puts the temp table column, which comes from tempdb,
			// and the Product column in the same collation, so the comparison does not fail on a
			// collation conflict.
			return new SqlCommand("DELETE d\r\n" +
				"FROM [Product] d\r\n" +
				"INNER JOIN [#Source] s ON (((d.[fldProductCode] IS NOT NULL AND s.[fldProductCode] IS NOT NULL AND d.[fldProductCode] COLLATE DATABASE_DEFAULT = s.[fldProductCode] COLLATE DATABASE_DEFAULT) OR (d.[fldProductCode] IS NULL AND s.[fldProductCode] IS NULL)))", conn, trans) { CommandTimeout = SQLTIMEOUT };
		}

		/// <summary>
		/// Quotes an identifier in square brackets. A closing bracket inside the name is doubled so
		/// it cannot end the quoted name early. For example, "a]b" becomes "[a]]b]". A null name
		/// throws NullReferenceException from Replace.
		/// </summary>
		protected static string EscapeSqlName(string name)
		{
			// Only ']' needs doubling inside bracket quoting; '[' and other characters are valid
			// as they are.
			return "[" + name.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Column names already bracket-quoted, in the same order as the MERGE INSERT list. Keep
		/// this order, since FieldLengths and FieldPrecisions are read by position against it.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[] {"[fldProductCode]", "[fldProductEANBarcode]", "[fldProductGeneralStatement]", "[fldProductDescription]", "[fldProductFixWeight]", "[fldProductMinWeight]", "[fldProductMaxWeight]", "[fldProductMSAGrade]", "[fldProductHungStyle]", "[fldMSAGrillGradeID]", "[fldMSACornGradeID]", "[fldMSARoastGradeID]", "[fldMSAStirFryGradeID]", "[fldMSASlowCookGradeID]", "[fldMSAThinSliceGradeID]", "[fldProductActive]", "[fldProductEnterPieces]", "[fldProductPrice]", "[fldProductUseExpiry]", "[fldProductTareWeight]", "[fldProductTypeID]", "[fldProductTax]", "[fldProductWeightBase]", "[fldSpecieCode]", "[fldProductPackage]", "[fldProductGrade]", "[fldProductAccountingCode]", "[fldProductMinLevel]", "[fldProductValue]", "[fldProductLevel]", "[fldProductPieces]", "[fldProductMinLevel2]", "[fldProductMaxLevel]", "[fldProductLevelDays]", "[fldProductLevelDays2]", "[fldProductLastPrint]", "[fldProductTriger]", "[fldProductLastWarning]", "[fldProductMaxLevel2]", "[fldProductLevelWeight]", "[fldProductCounter]", "[fldProductShelfSize]", "[fldProductPicked]", "[fldProductLocationID]", "[fldProductCustCode]", "[fldProductNonInventory]", "[fldProductPackets]", "[fldProductPacked]", "[fldProductPackedWeight]", "[fldProductNutritionAllergens]", "[fldProductNutritionIngredients]", "[fldProductNutritionPotassium]", "[fldProductNutritionSodium]", "[fldProductNutritionSugars]", "[fldProductNutritionCarbTotal]", "[fldProductNutritionFat]", "[fldProductNutritionFatTotal]", "[fldProductNutritionProtein]", "[fldProductNutritionEnergy]", "[fldProductNutritionSize]", "[fldProductNutritionServes]", "[fldProductCategoryID]", "[fldProductCustom1]", "[fldProductCustom2]", "[fldProductCustom3]", "[fldProductCustomText1]", "[fldProductCustomText2]", "[fldProductRetailReadyPackage]", "[fldPriceRetailCost]", "[fldPriceRetailPrice1]", "[fldPriceRetailPrice2]", "[fldPriceRetailPrice3]", "[fldPriceRetailPrice4]", "[fldPriceRetailPrice5]", "[fldPriceRetailPrice6]", "[fldProductRetailReadyDescription]", "[fldProductPickedTarget]", "[fldProductPickedTargetWeight]", "[fldProductRetailReadyFixWeight]", "[fldProductPiecesDependent]", "[fldPriceRetailPrice7]", "[fldPriceRetailPrice8]", "[fldPriceRetailPrice9]", "[fldPriceRetailPrice10]", "[fldProductHideReplenishment]", "[fldProductWarningDays]", "[fldMSAShabuShabuGradeID]", "[fldMSAYakinikuGradeID]", "[fldProductFrozen]", "[fldProductExport]", "[fldProductCustom4]", "[fldProductCustom5]", "[ProductIsSynch]", "[ProductLabel]", "[ProductPrice2]", "[ProductPosForeColor]", "[ProductPosBackColor]", "[ProductPosSortOrder]", "[ProductMinPrice]", "[PosAllowDiscount]", "[IgnoreVariableMeasure]", "[ProductGLCode]", "[fldMSARoastCombiOvenGradeID]", "[fldMSASousVideDicedGradeID]", "[fldMSARoastCold2GradeID]", "[fldMSARoastCold10GradeID]", "[fldModifiedDate]", "[fldProductCartonTareWeight]", "[IntegrationSystemProductSource]", "[IntegrationSystemProductID]"};

		/// <summary>
		/// Position i gives the length of the column at position i in EscapedSelectFields, and null
		/// means no length is recorded. For example, index 0 is 25 for fldProductCode and index 8
		/// is 2 for fldProductHungStyle. A column added in the middle of the lists must be added
		/// here at the same index, or every later entry shifts onto the wrong column.
		/// </summary>
		public static readonly int?[] FieldLengths = new int?[] {25, null, null, null, null, null, null, null, 2, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 20, 20, 50, null, 18, 18, null, null, null, 7, 7, null, null, null, null, 18, null, null, null, null, 50, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 50, 50, 50, 50, 50, 20, null, null, null, null, null, null, null, 200, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 50, 50, null, 255, 18, 6, 6, null, 18, null, null, 50, null, null, null, null, null, 18, 50, 500};

		/// <summary>
		/// Parallel to FieldLengths. A non-null entry, such as 4 at index 28 for fldProductValue,
		/// sits beside a length entry for the same column, here 18.
		/// </summary>
		public static readonly int?[] FieldPrecisions = new int?[] {null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, 4, null, null, null, null, null, null, null, null, null, 4, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, null, null, null, 4, null, null, null, null, null, null, null, null, 4, null, null};

		/// <summary>
		/// The named constants repeat values from FieldLengths for direct use by column. A change
		/// to a column's size must be made both here and at its index in the array, since nothing
		/// ties the two together.
		/// </summary>
		public static readonly int FieldLength_fldProductCode = 25;
		public static readonly int FieldLength_fldProductHungStyle = 2;
		public static readonly int FieldLength_fldProductPackage = 20;
		public static readonly int FieldLength_fldProductGrade = 20;
		public static readonly int FieldLength_fldProductAccountingCode = 50;
		public static readonly int FieldLength_fldProductValue = 18;
		/// <summary>
		/// Precision constants exist only for the columns that have a non-null entry in
		/// FieldPrecisions, each one next to the length constant for the same column.
		/// </summary>
		public static readonly int FieldPrecision_fldProductValue = 4;
		public static readonly int FieldLength_fldProductLevel = 18;
		public static readonly int FieldPrecision_fldProductLevel = 4;
		public static readonly int FieldLength_fldProductLevelDays = 7;
		public static readonly int FieldLength_fldProductLevelDays2 = 7;
		public static readonly int FieldLength_fldProductLevelWeight = 18;
		public static readonly int FieldPrecision_fldProductLevelWeight = 4;
		public static readonly int FieldLength_fldProductCustCode = 50;
		public static readonly int FieldLength_fldProductCustom1 = 50;
		public static readonly int FieldLength_fldProductCustom2 = 50;
		public static readonly int FieldLength_fldProductCustom3 = 50;
		public static readonly int FieldLength_fldProductCustomText1 = 50;
		public static readonly int FieldLength_fldProductCustomText2 = 50;
		public static readonly int FieldLength_fldProductRetailReadyPackage = 20;
		public static readonly int FieldLength_fldProductRetailReadyDescription = 200;
		public static readonly int FieldLength_fldProductCustom4 = 50;
		public static readonly int FieldLength_fldProductCustom5 = 50;
		public static readonly int FieldLength_ProductLabel = 255;
		public static readonly int FieldLength_ProductPrice2 = 18;
		public static readonly int FieldPrecision_ProductPrice2 = 4;
		public static readonly int FieldLength_ProductPosForeColor = 6;
		public static readonly int FieldLength_ProductPosBackColor = 6;
		public static readonly int FieldLength_ProductMinPrice = 18;
		public static readonly int FieldPrecision_ProductMinPrice = 4;
		public static readonly int FieldLength_ProductGLCode = 50;
		public static readonly int FieldLength_fldProductCartonTareWeight = 18;
		public static readonly int FieldPrecision_fldProductCartonTareWeight = 4;
		public static readonly int FieldLength_IntegrationSystemProductSource = 50;
		/// <summary>
		/// The last entry of FieldLengths, 500, belongs to this column, which is also last in
		/// EscapedSelectFields.
		/// </summary>
		public static readonly int FieldLength_IntegrationSystemProductID = 500;
	}
}
