/*
 * Reads and writes rows of the Product table in SQL Server through ADO.NET, with each method
 * taking a caller-supplied SqlConnection and building its own SqlCommand for that call. Insert
 * writes one full row from a long positional argument list, and Update writes any chosen set of
 * columns for one product code. The remaining methods read the whole table, a filtered product
 * list, the price columns of one product, or a single price value. No state is kept between calls.
 * Insert, Update, GetPrice and GetRetailPrice need a connection that is already open, while the
 * methods built on SqlDataAdapter.Fill open and close a closed connection themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// Data-access helpers for the Product table. The class has no fields and every member is
    /// static and internal, so callers in the same assembly use it through the type name and share
    /// nothing between calls.
    /// </summary>
    public class DBPCSProduct
    {
        /// <summary>
        /// Inserts one Product row by binding each argument to the parameter named after its
        /// column. Nullable arguments without a value, and null optional strings, are stored as SQL
        /// NULL. Non-nullable long and bool arguments are always written as given, so a grade ID of
        /// 0 is stored as 0, not NULL. The arguments follow the same order as the column list.
        /// Callers passing them positionally must keep that order, because many neighbouring
        /// arguments share a type (for example the ten retail prices), and a swap compiles without
        /// any warning.
        /// </summary>
        internal static void Insert(SqlConnection scConnection,
                                    string strfldProductCode,
                                    long lngfldProductEANBarcode,
                                    string strfldProductGeneralStatement,
                                    string strfldProductDescription,
                                    decimal? decfldProductFixWeight,
                                    decimal? decfldProductMinWeight,
                                    decimal? decfldProductMaxWeight,
                                    short? shtfldProductMSAGrade,
                                    string strfldProductHungStyle,
                                    long lngfldMSAGrillGradeID,
                                    long lngfldMSACornGradeID,
                                    long lngfldMSARoastGradeID,
                                    long lngfldMSAStirFryGradeID,
                                    long lngfldMSASlowCookGradeID,
                                    long lngfldMSAThinSliceGradeID,
                                    bool? blnfldProductActive,
                                    bool blnfldProductEnterPieces,
                                    decimal? decfldProductPrice,
                                    bool blnfldProductUseExpiry,
                                    decimal? decfldProductTareWeight,
                                    int? intfldProductTypeID,
                                    bool? blnfldProductTax,
                                    bool? blnfldProductWeightBase,
                                    short? shtfldSpecieCode,
                                    string strfldProductPackage,
                                    string strfldProductGrade,
                                    string strfldProductAccountingCode,
                                    decimal? decfldProductMinLevel,
                                    decimal? decfldProductValue,
                                    decimal? decfldProductLevel,
                                    int? intfldProductPieces,
                                    decimal? decfldProductLevelWeight,
                                    decimal? decfldProductMaxLevel2,
                                    DateTime? dtfldProductLastWarning,
                                    bool? blnfldProductTriger,
                                    DateTime? dtfldProductLastPrint,
                                    string strfldProductLevelDays2,
                                    string strfldProductLevelDays,
                                    decimal? decfldProductMaxLevel,
                                    decimal? decfldProductMinLevel2,
                                    bool? blnfldProductCounter,
                                    int? intfldProductShelfSize,
                                    int? intfldProductPicked,
                                    long? lngfldProductLocationID,
                                    string strfldProductCustCode,
                                    bool? blnfldProductNonInventory,
                                    decimal? decfldProductPackets,
                                    decimal? decfldProductPacked,
                                    string strfldProductNutritionAllergens,
                                    string strfldProductNutritionIngredients,
                                    decimal? decfldProductNutritionPotassium,
                                    decimal? decfldProductNutritionSodium,
                                    decimal? decfldProductNutritionSugars,
                                    decimal? decfldProductNutritionCarbTotal,
                                    decimal? decfldProductNutritionFat,
                                    decimal? decfldProductNutritionFatTotal,
                                    decimal? decfldProductNutritionProtein,
                                    decimal? decfldProductNutritionEnergy,
                                    decimal? decfldProductNutritionSize,
                                    decimal? decfldProductNutritionServes,
                                    long? lngfldProductCategoryID,
                                    decimal? decfldProductPackedWeight,
                                    long lngfldMSAShabuShabuGradeID,
                                    long lngfldMSAYakinikuGradeID,
                                    bool? blnfldProductFrozen,
                                    bool? blnfldProductExport,
                                    int? intfldProductWarningDays,
                                    bool? blnfldProductHideReplenishment,
                                    decimal? decfldPriceRetailPrice10,
                                    decimal? decfldPriceRetailPrice9,
                                    decimal? decfldPriceRetailPrice8,
                                    decimal? decfldPriceRetailPrice7,
                                    bool? blnfldProductPiecesDependent,
                                    decimal? decfldProductRetailReadyFixWeight,
                                    decimal? decfldProductPickedTargetWeight,
                                    int? intfldProductPickedTarget,
                                    string strfldProductRetailReadyPackage,
                                    string strfldProductRetailReadyDescription,
                                    decimal? decfldPriceRetailPrice6,
                                    decimal? decfldPriceRetailPrice5,
                                    decimal? decfldPriceRetailPrice4,
                                    decimal? decfldPriceRetailPrice3,
                                    decimal? decfldPriceRetailPrice2,
                                    decimal? decfldPriceRetailPrice1,
                                    decimal? decfldPriceRetailCost,
                                    bool? blnProductIsSynch)
        {
            string SQL;

            // Every failure inside this block, whether it comes from binding or from execution, is
            // caught below and rethrown with the method and table named in the message.
            try
            {
                // The SQL for record insertion or update
                SQL = "INSERT INTO [Product] ([fldProductCode], [fldProductEANBarcode], [fldProductGeneralStatement], [fldProductDescription], "
                          + "[fldProductFixWeight], [fldProductMinWeight], [fldProductMaxWeight], [fldProductMSAGrade], [fldProductHungStyle], "
                          + "[fldMSAGrillGradeID], [fldMSACornGradeID], [fldMSARoastGradeID], [fldMSAStirFryGradeID], [fldMSASlowCookGradeID], [fldMSAThinSliceGradeID], "
                          + "[fldProductActive], [fldProductEnterPieces], [fldProductPrice], [fldProductUseExpiry], [fldProductTareWeight], "
                          + "[fldProductTypeID], [fldProductTax], [fldProductWeightBase], [fldSpecieCode], [fldProductPackage], [fldProductGrade], "
                          + "[fldProductAccountingCode], [fldProductMinLevel], [fldProductValue], [fldProductLevel], [fldProductPieces], "
                          + "[fldProductLevelWeight], [fldProductMaxLevel2], [fldProductLastWarning], [fldProductTriger], [fldProductLastPrint], "
                          + "[fldProductLevelDays2], [fldProductLevelDays], [fldProductMaxLevel], [fldProductMinLevel2], [fldProductCounter], "
                          + "[fldProductShelfSize], [fldProductPicked], [fldProductLocationID], [fldProductCustCode], [fldProductNonInventory], "
                          + "[fldProductPackets], [fldProductPacked], [fldProductNutritionAllergens], [fldProductNutritionIngredients], "
                          + "[fldProductNutritionPotassium], [fldProductNutritionSodium], [fldProductNutritionSugars], [fldProductNutritionCarbTotal], "
                          + "[fldProductNutritionFat], [fldProductNutritionFatTotal], [fldProductNutritionProtein], [fldProductNutritionEnergy], "
                          + "[fldProductNutritionSize], [fldProductNutritionServes], [fldProductCategoryID], [fldProductPackedWeight], "
                          + "[fldMSAShabuShabuGradeID], [fldMSAYakinikuGradeID], [fldProductFrozen], [fldProductExport], [fldProductWarningDays], "
                          + "[fldProductHideReplenishment], [fldPriceRetailPrice10], [fldPriceRetailPrice9], [fldPriceRetailPrice8], [fldPriceRetailPrice7], "
                          + "[fldProductPiecesDependent], [fldProductRetailReadyFixWeight], [fldProductPickedTargetWeight], [fldProductPickedTarget], "
                          + "[fldProductRetailReadyPackage], [fldProductRetailReadyDescription], [fldPriceRetailPrice6], [fldPriceRetailPrice5], "
                          + "[fldPriceRetailPrice4], [fldPriceRetailPrice3], [fldPriceRetailPrice2], [fldPriceRetailPrice1], [fldPriceRetailCost], "
                          + "[ProductIsSynch]"
                          + ") values ("
                          + "@fldProductCode, @fldProductEANBarcode, @fldProductGeneralStatement, @fldProductDescription, "
                          + "@fldProductFixWeight, @fldProductMinWeight, @fldProductMaxWeight, @fldProductMSAGrade, @fldProductHungStyle, "
                          + "@fldMSAGrillGradeID, @fldMSACornGradeID, @fldMSARoastGradeID, @fldMSAStirFryGradeID, @fldMSASlowCookGradeID, @fldMSAThinSliceGradeID, "
                          + "@fldProductActive, @fldProductEnterPieces, @fldProductPrice, @fldProductUseExpiry, @fldProductTareWeight, "
                          + "@fldProductTypeID, @fldProductTax, @fldProductWeightBase, @fldSpecieCode, @fldProductPackage, @fldProductGrade, "
                          + "@fldProductAccountingCode, @fldProductMinLevel, @fldProductValue, @fldProductLevel, @fldProductPieces, "
                          + "@fldProductLevelWeight, @fldProductMaxLevel2, @fldProductLastWarning, @fldProductTriger, @fldProductLastPrint, "
                          + "@fldProductLevelDays2, @fldProductLevelDays, @fldProductMaxLevel, @fldProductMinLevel2, @fldProductCounter, "
                          + "@fldProductShelfSize, @fldProductPicked, @fldProductLocationID, @fldProductCustCode, @fldProductNonInventory, "
                          + "@fldProductPackets, @fldProductPacked, @fldProductNutritionAllergens, @fldProductNutritionIngredients, "
                          + "@fldProductNutritionPotassium, @fldProductNutritionSodium, @fldProductNutritionSugars, @fldProductNutritionCarbTotal, "
                          + "@fldProductNutritionFat, @fldProductNutritionFatTotal, @fldProductNutritionProtein, @fldProductNutritionEnergy, "
                          + "@fldProductNutritionSize, @fldProductNutritionServes, @fldProductCategoryID, @fldProductPackedWeight, "
                          + "@fldMSAShabuShabuGradeID, @fldMSAYakinikuGradeID, @fldProductFrozen, @fldProductExport, @fldProductWarningDays, "
                          + "@fldProductHideReplenishment, @fldPriceRetailPrice10, @fldPriceRetailPrice9, @fldPriceRetailPrice8, @fldPriceRetailPrice7, "
                          + "@fldProductPiecesDependent, @fldProductRetailReadyFixWeight, @fldProductPickedTargetWeight, @fldProductPickedTarget, "
                          + "@fldProductRetailReadyPackage, @fldProductRetailReadyDescription, @fldPriceRetailPrice6, @fldPriceRetailPrice5, "
                          + "@fldPriceRetailPrice4, @fldPriceRetailPrice3, @fldPriceRetailPrice2, @fldPriceRetailPrice1, @fldPriceRetailCost, "
                          + "@ProductIsSynch)";

                // The column list and the VALUES list are matched by position, so a new column
                // must go in at the same place in both and also get a parameter below. The
                // parameters themselves are matched by name, so the order of the Add calls does
                // not affect which column receives which value.
                using (SqlCommand scCommand = new SqlCommand(SQL, scConnection))
                {
                    // The limit is in seconds. An insert that runs longer raises a timeout
                    // SqlException, which the catch below wraps like any other error.
                    scCommand.CommandTimeout = 30;

                    // Add new record
                    scCommand.Parameters.Add("@fldProductCode", SqlDbType.NVarChar).Value = strfldProductCode;
                    // Non-nullable values such as the EAN barcode are bound directly, with no
                    // DBNull branch, so the inserted row always has a value in these columns.
                    scCommand.Parameters.Add("@fldProductEANBarcode", SqlDbType.BigInt).Value = lngfldProductEANBarcode;
                    // The product code, general statement and description are bound as given, with
                    // no DBNull substitution. A null string leaves the parameter value null, which
                    // SqlClient treats as a parameter that was not supplied, so these three need
                    // non-null values.
                    scCommand.Parameters.Add("@fldProductGeneralStatement", SqlDbType.NVarChar).Value = strfldProductGeneralStatement;
                    scCommand.Parameters.Add("@fldProductDescription", SqlDbType.NVarChar).Value = strfldProductDescription;
                    // A nullable value with nothing in it is sent as DBNull.Value. A parameter
                    // whose Value is null would count as missing and the statement would fail. For
                    // example, a null FixWeight stores NULL in fldProductFixWeight, while 2.5
                    // stores 2.5. Decimal weights are typed as SqlDbType.Money, which holds four
                    // decimal places.
                    if (decfldProductFixWeight.HasValue) { scCommand.Parameters.Add("@fldProductFixWeight", SqlDbType.Money).Value = decfldProductFixWeight; } else { scCommand.Parameters.Add("@fldProductFixWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductMinWeight.HasValue) { scCommand.Parameters.Add("@fldProductMinWeight", SqlDbType.Money).Value = decfldProductMinWeight; } else { scCommand.Parameters.Add("@fldProductMinWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductMaxWeight.HasValue) { scCommand.Parameters.Add("@fldProductMaxWeight", SqlDbType.Money).Value = decfldProductMaxWeight; } else { scCommand.Parameters.Add("@fldProductMaxWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (shtfldProductMSAGrade.HasValue) { scCommand.Parameters.Add("@fldProductMSAGrade", SqlDbType.SmallInt).Value = shtfldProductMSAGrade; } else { scCommand.Parameters.Add("@fldProductMSAGrade", SqlDbType.SmallInt).Value = DBNull.Value; }
                    // Optional strings are tested with is null instead of HasValue, but get the
                    // same DBNull substitution. An empty string is not null, so it is stored as an
                    // empty string rather than NULL.
                    if (strfldProductHungStyle is null) { scCommand.Parameters.Add("@fldProductHungStyle", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductHungStyle", SqlDbType.NVarChar).Value = strfldProductHungStyle; }
                    // The six MSA grade IDs here, and the two further down, are plain longs. They
                    // are always written as numbers and can never be NULL.
                    scCommand.Parameters.Add("@fldMSAGrillGradeID", SqlDbType.BigInt).Value = lngfldMSAGrillGradeID;
                    scCommand.Parameters.Add("@fldMSACornGradeID", SqlDbType.BigInt).Value = lngfldMSACornGradeID;
                    scCommand.Parameters.Add("@fldMSARoastGradeID", SqlDbType.BigInt).Value = lngfldMSARoastGradeID;
                    scCommand.Parameters.Add("@fldMSAStirFryGradeID", SqlDbType.BigInt).Value = lngfldMSAStirFryGradeID;
                    scCommand.Parameters.Add("@fldMSASlowCookGradeID", SqlDbType.BigInt).Value = lngfldMSASlowCookGradeID;
                    scCommand.Parameters.Add("@fldMSAThinSliceGradeID", SqlDbType.BigInt).Value = lngfldMSAThinSliceGradeID;
                    // A nullable bool maps to bit 1 or 0 when it has a value, and to NULL
                    // otherwise. This gives the column three possible states.
                    if (blnfldProductActive.HasValue) { scCommand.Parameters.Add("@fldProductActive", SqlDbType.Bit).Value = blnfldProductActive; } else { scCommand.Parameters.Add("@fldProductActive", SqlDbType.Bit).Value = DBNull.Value; }
                    // EnterPieces and UseExpiry are non-nullable bools, so they are always written
                    // as 1 or 0.
                    scCommand.Parameters.Add("@fldProductEnterPieces", SqlDbType.Bit).Value = blnfldProductEnterPieces;
                    if (decfldProductPrice.HasValue) { scCommand.Parameters.Add("@fldProductPrice", SqlDbType.Money).Value = decfldProductPrice; } else { scCommand.Parameters.Add("@fldProductPrice", SqlDbType.Money).Value = DBNull.Value; }
                    scCommand.Parameters.Add("@fldProductUseExpiry", SqlDbType.Bit).Value = blnfldProductUseExpiry;
                    if (decfldProductTareWeight.HasValue) { scCommand.Parameters.Add("@fldProductTareWeight", SqlDbType.Money).Value = decfldProductTareWeight; } else { scCommand.Parameters.Add("@fldProductTareWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (intfldProductTypeID.HasValue) { scCommand.Parameters.Add("@fldProductTypeID", SqlDbType.Int).Value = intfldProductTypeID; } else { scCommand.Parameters.Add("@fldProductTypeID", SqlDbType.Int).Value = DBNull.Value; }
                    if (blnfldProductTax.HasValue) { scCommand.Parameters.Add("@fldProductTax", SqlDbType.Bit).Value = blnfldProductTax; } else { scCommand.Parameters.Add("@fldProductTax", SqlDbType.Bit).Value = DBNull.Value; }
                    if (blnfldProductWeightBase.HasValue) { scCommand.Parameters.Add("@fldProductWeightBase", SqlDbType.Bit).Value = blnfldProductWeightBase; } else { scCommand.Parameters.Add("@fldProductWeightBase", SqlDbType.Bit).Value = DBNull.Value; }
                    if (shtfldSpecieCode.HasValue) { scCommand.Parameters.Add("@fldSpecieCode", SqlDbType.SmallInt).Value = shtfldSpecieCode; } else { scCommand.Parameters.Add("@fldSpecieCode", SqlDbType.SmallInt).Value = DBNull.Value; }
                    if (strfldProductPackage is null) { scCommand.Parameters.Add("@fldProductPackage", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductPackage", SqlDbType.NVarChar).Value = strfldProductPackage; }
                    if (strfldProductGrade is null) { scCommand.Parameters.Add("@fldProductGrade", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductGrade", SqlDbType.NVarChar).Value = strfldProductGrade; }
                    if (strfldProductAccountingCode is null) { scCommand.Parameters.Add("@fldProductAccountingCode", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductAccountingCode", SqlDbType.NVarChar).Value = strfldProductAccountingCode; }
                    if (decfldProductMinLevel.HasValue) { scCommand.Parameters.Add("@fldProductMinLevel", SqlDbType.Money).Value = decfldProductMinLevel; } else { scCommand.Parameters.Add("@fldProductMinLevel", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductValue.HasValue) { scCommand.Parameters.Add("@fldProductValue", SqlDbType.Decimal).Value = decfldProductValue; } else { scCommand.Parameters.Add("@fldProductValue", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductLevel.HasValue) { scCommand.Parameters.Add("@fldProductLevel", SqlDbType.Money).Value = decfldProductLevel; } else { scCommand.Parameters.Add("@fldProductLevel", SqlDbType.Money).Value = DBNull.Value; }
                    if (intfldProductPieces.HasValue) { scCommand.Parameters.Add("@fldProductPieces", SqlDbType.Int).Value = intfldProductPieces; } else { scCommand.Parameters.Add("@fldProductPieces", SqlDbType.Int).Value = DBNull.Value; }
                    if (decfldProductLevelWeight.HasValue) { scCommand.Parameters.Add("@fldProductLevelWeight", SqlDbType.Money).Value = decfldProductLevelWeight; } else { scCommand.Parameters.Add("@fldProductLevelWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductMaxLevel2.HasValue) { scCommand.Parameters.Add("@fldProductMaxLevel2", SqlDbType.Money).Value = decfldProductMaxLevel2; } else { scCommand.Parameters.Add("@fldProductMaxLevel2", SqlDbType.Money).Value = DBNull.Value; }
                    // Dates are typed as SqlDbType.DateTime. Values outside that SQL type's range,
                    // such as DateTime.MinValue, make the insert fail and end up in the catch
                    // below.
                    if (dtfldProductLastWarning.HasValue) { scCommand.Parameters.Add("@fldProductLastWarning", SqlDbType.DateTime).Value = dtfldProductLastWarning; } else { scCommand.Parameters.Add("@fldProductLastWarning", SqlDbType.DateTime).Value = DBNull.Value; }
                    if (blnfldProductTriger.HasValue) { scCommand.Parameters.Add("@fldProductTriger", SqlDbType.Bit).Value = blnfldProductTriger; } else { scCommand.Parameters.Add("@fldProductTriger", SqlDbType.Bit).Value = DBNull.Value; }
                    if (dtfldProductLastPrint.HasValue) { scCommand.Parameters.Add("@fldProductLastPrint", SqlDbType.DateTime).Value = dtfldProductLastPrint; } else { scCommand.Parameters.Add("@fldProductLastPrint", SqlDbType.DateTime).Value = DBNull.Value; }
                    if (strfldProductLevelDays2 is null) { scCommand.Parameters.Add("@fldProductLevelDays2", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductLevelDays2", SqlDbType.NVarChar).Value = strfldProductLevelDays2; }
                    if (strfldProductLevelDays is null) { scCommand.Parameters.Add("@fldProductLevelDays", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductLevelDays", SqlDbType.NVarChar).Value = strfldProductLevelDays; }
                    if (decfldProductMaxLevel.HasValue) { scCommand.Parameters.Add("@fldProductMaxLevel", SqlDbType.Money).Value = decfldProductMaxLevel; } else { scCommand.Parameters.Add("@fldProductMaxLevel", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductMinLevel2.HasValue) { scCommand.Parameters.Add("@fldProductMinLevel2", SqlDbType.Money).Value = decfldProductMinLevel2; } else { scCommand.Parameters.Add("@fldProductMinLevel2", SqlDbType.Money).Value = DBNull.Value; }
                    if (blnfldProductCounter.HasValue) { scCommand.Parameters.Add("@fldProductCounter", SqlDbType.Bit).Value = blnfldProductCounter; } else { scCommand.Parameters.Add("@fldProductCounter", SqlDbType.Bit).Value = DBNull.Value; }
                    if (intfldProductShelfSize.HasValue) { scCommand.Parameters.Add("@fldProductShelfSize", SqlDbType.Int).Value = intfldProductShelfSize; } else { scCommand.Parameters.Add("@fldProductShelfSize", SqlDbType.Int).Value = DBNull.Value; }
                    if (intfldProductPicked.HasValue) { scCommand.Parameters.Add("@fldProductPicked", SqlDbType.Int).Value = intfldProductPicked; } else { scCommand.Parameters.Add("@fldProductPicked", SqlDbType.Int).Value = DBNull.Value; }
                    // The location and category IDs are nullable longs. Without a value they are
                    // stored as NULL, unlike the grade IDs above.
                    if (lngfldProductLocationID.HasValue) { scCommand.Parameters.Add("@fldProductLocationID", SqlDbType.BigInt).Value = lngfldProductLocationID; } else { scCommand.Parameters.Add("@fldProductLocationID", SqlDbType.BigInt).Value = DBNull.Value; }
                    if (strfldProductCustCode is null) { scCommand.Parameters.Add("@fldProductCustCode", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductCustCode", SqlDbType.NVarChar).Value = strfldProductCustCode; }
                    if (blnfldProductNonInventory.HasValue) { scCommand.Parameters.Add("@fldProductNonInventory", SqlDbType.Bit).Value = blnfldProductNonInventory; } else { scCommand.Parameters.Add("@fldProductNonInventory", SqlDbType.Bit).Value = DBNull.Value; }
                    if (decfldProductPackets.HasValue) { scCommand.Parameters.Add("@fldProductPackets", SqlDbType.Money).Value = decfldProductPackets; } else { scCommand.Parameters.Add("@fldProductPackets", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductPacked.HasValue) { scCommand.Parameters.Add("@fldProductPacked", SqlDbType.Money).Value = decfldProductPacked; } else { scCommand.Parameters.Add("@fldProductPacked", SqlDbType.Money).Value = DBNull.Value; }
                    if (strfldProductNutritionAllergens is null) { scCommand.Parameters.Add("@fldProductNutritionAllergens", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductNutritionAllergens", SqlDbType.NVarChar).Value = strfldProductNutritionAllergens; }
                    if (strfldProductNutritionIngredients is null) { scCommand.Parameters.Add("@fldProductNutritionIngredients", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductNutritionIngredients", SqlDbType.NVarChar).Value = strfldProductNutritionIngredients; }
                    if (decfldProductNutritionPotassium.HasValue) { scCommand.Parameters.Add("@fldProductNutritionPotassium", SqlDbType.Money).Value = decfldProductNutritionPotassium; } else { scCommand.Parameters.Add("@fldProductNutritionPotassium", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionSodium.HasValue) { scCommand.Parameters.Add("@fldProductNutritionSodium", SqlDbType.Money).Value = decfldProductNutritionSodium; } else { scCommand.Parameters.Add("@fldProductNutritionSodium", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionSugars.HasValue) { scCommand.Parameters.Add("@fldProductNutritionSugars", SqlDbType.Money).Value = decfldProductNutritionSugars; } else { scCommand.Parameters.Add("@fldProductNutritionSugars", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionCarbTotal.HasValue) { scCommand.Parameters.Add("@fldProductNutritionCarbTotal", SqlDbType.Money).Value = decfldProductNutritionCarbTotal; } else { scCommand.Parameters.Add("@fldProductNutritionCarbTotal", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionFat.HasValue) { scCommand.Parameters.Add("@fldProductNutritionFat", SqlDbType.Money).Value = decfldProductNutritionFat; } else { scCommand.Parameters.Add("@fldProductNutritionFat", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionFatTotal.HasValue) { scCommand.Parameters.Add("@fldProductNutritionFatTotal", SqlDbType.Money).Value = decfldProductNutritionFatTotal; } else { scCommand.Parameters.Add("@fldProductNutritionFatTotal", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionProtein.HasValue) { scCommand.Parameters.Add("@fldProductNutritionProtein", SqlDbType.Money).Value = decfldProductNutritionProtein; } else { scCommand.Parameters.Add("@fldProductNutritionProtein", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionEnergy.HasValue) { scCommand.Parameters.Add("@fldProductNutritionEnergy", SqlDbType.Money).Value = decfldProductNutritionEnergy; } else { scCommand.Parameters.Add("@fldProductNutritionEnergy", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionSize.HasValue) { scCommand.Parameters.Add("@fldProductNutritionSize", SqlDbType.Money).Value = decfldProductNutritionSize; } else { scCommand.Parameters.Add("@fldProductNutritionSize", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductNutritionServes.HasValue) { scCommand.Parameters.Add("@fldProductNutritionServes", SqlDbType.Money).Value = decfldProductNutritionServes; } else { scCommand.Parameters.Add("@fldProductNutritionServes", SqlDbType.Money).Value = DBNull.Value; }
                    if (lngfldProductCategoryID.HasValue) { scCommand.Parameters.Add("@fldProductCategoryID", SqlDbType.BigInt).Value = lngfldProductCategoryID; } else { scCommand.Parameters.Add("@fldProductCategoryID", SqlDbType.BigInt).Value = DBNull.Value; }
                    if (decfldProductPackedWeight.HasValue) { scCommand.Parameters.Add("@fldProductPackedWeight", SqlDbType.Money).Value = decfldProductPackedWeight; } else { scCommand.Parameters.Add("@fldProductPackedWeight", SqlDbType.Money).Value = DBNull.Value; }
                    // These two grade IDs sit late in the column list but follow the same
                    // always-written rule as the other MSA grade IDs.
                    scCommand.Parameters.Add("@fldMSAShabuShabuGradeID", SqlDbType.BigInt).Value = lngfldMSAShabuShabuGradeID;
                    scCommand.Parameters.Add("@fldMSAYakinikuGradeID", SqlDbType.BigInt).Value = lngfldMSAYakinikuGradeID;
                    if (blnfldProductFrozen.HasValue) { scCommand.Parameters.Add("@fldProductFrozen", SqlDbType.Bit).Value = blnfldProductFrozen; } else { scCommand.Parameters.Add("@fldProductFrozen", SqlDbType.Bit).Value = DBNull.Value; }
                    if (blnfldProductExport.HasValue) { scCommand.Parameters.Add("@fldProductExport", SqlDbType.Bit).Value = blnfldProductExport; } else { scCommand.Parameters.Add("@fldProductExport", SqlDbType.Bit).Value = DBNull.Value; }
                    if (intfldProductWarningDays.HasValue) { scCommand.Parameters.Add("@fldProductWarningDays", SqlDbType.Int).Value = intfldProductWarningDays; } else { scCommand.Parameters.Add("@fldProductWarningDays", SqlDbType.Int).Value = DBNull.Value; }
                    if (blnfldProductHideReplenishment.HasValue) { scCommand.Parameters.Add("@fldProductHideReplenishment", SqlDbType.Bit).Value = blnfldProductHideReplenishment; } else { scCommand.Parameters.Add("@fldProductHideReplenishment", SqlDbType.Bit).Value = DBNull.Value; }
                    // Retail prices 10 down to 7 come before PiecesDependent here, just as they do
                    // in the column list and the argument list.
                    if (decfldPriceRetailPrice10.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice10", SqlDbType.Money).Value = decfldPriceRetailPrice10; } else { scCommand.Parameters.Add("@fldPriceRetailPrice10", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice9.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice9", SqlDbType.Money).Value = decfldPriceRetailPrice9; } else { scCommand.Parameters.Add("@fldPriceRetailPrice9", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice8.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice8", SqlDbType.Money).Value = decfldPriceRetailPrice8; } else { scCommand.Parameters.Add("@fldPriceRetailPrice8", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice7.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice7", SqlDbType.Money).Value = decfldPriceRetailPrice7; } else { scCommand.Parameters.Add("@fldPriceRetailPrice7", SqlDbType.Money).Value = DBNull.Value; }
                    if (blnfldProductPiecesDependent.HasValue) { scCommand.Parameters.Add("@fldProductPiecesDependent", SqlDbType.Bit).Value = blnfldProductPiecesDependent; } else { scCommand.Parameters.Add("@fldProductPiecesDependent", SqlDbType.Bit).Value = DBNull.Value; }
                    if (decfldProductRetailReadyFixWeight.HasValue) { scCommand.Parameters.Add("@fldProductRetailReadyFixWeight", SqlDbType.Money).Value = decfldProductRetailReadyFixWeight; } else { scCommand.Parameters.Add("@fldProductRetailReadyFixWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldProductPickedTargetWeight.HasValue) { scCommand.Parameters.Add("@fldProductPickedTargetWeight", SqlDbType.Money).Value = decfldProductPickedTargetWeight; } else { scCommand.Parameters.Add("@fldProductPickedTargetWeight", SqlDbType.Money).Value = DBNull.Value; }
                    if (intfldProductPickedTarget.HasValue) { scCommand.Parameters.Add("@fldProductPickedTarget", SqlDbType.Int).Value = intfldProductPickedTarget; } else { scCommand.Parameters.Add("@fldProductPickedTarget", SqlDbType.Int).Value = DBNull.Value; }
                    if (strfldProductRetailReadyPackage is null) { scCommand.Parameters.Add("@fldProductRetailReadyPackage", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductRetailReadyPackage", SqlDbType.NVarChar).Value = strfldProductRetailReadyPackage; }
                    if (strfldProductRetailReadyDescription is null) { scCommand.Parameters.Add("@fldProductRetailReadyDescription", SqlDbType.NVarChar).Value = DBNull.Value; } else { scCommand.Parameters.Add("@fldProductRetailReadyDescription", SqlDbType.NVarChar).Value = strfldProductRetailReadyDescription; }
                    // Retail prices 6 down to 1 and then the cost come last before the sync flag.
                    // This matches their position in the column list and the argument list.
                    if (decfldPriceRetailPrice6.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice6", SqlDbType.Money).Value = decfldPriceRetailPrice6; } else { scCommand.Parameters.Add("@fldPriceRetailPrice6", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice5.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice5", SqlDbType.Money).Value = decfldPriceRetailPrice5; } else { scCommand.Parameters.Add("@fldPriceRetailPrice5", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice4.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice4", SqlDbType.Money).Value = decfldPriceRetailPrice4; } else { scCommand.Parameters.Add("@fldPriceRetailPrice4", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice3.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice3", SqlDbType.Money).Value = decfldPriceRetailPrice3; } else { scCommand.Parameters.Add("@fldPriceRetailPrice3", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice2.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice2", SqlDbType.Money).Value = decfldPriceRetailPrice2; } else { scCommand.Parameters.Add("@fldPriceRetailPrice2", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailPrice1.HasValue) { scCommand.Parameters.Add("@fldPriceRetailPrice1", SqlDbType.Money).Value = decfldPriceRetailPrice1; } else { scCommand.Parameters.Add("@fldPriceRetailPrice1", SqlDbType.Money).Value = DBNull.Value; }
                    if (decfldPriceRetailCost.HasValue) { scCommand.Parameters.Add("@fldPriceRetailCost", SqlDbType.Money).Value = decfldPriceRetailCost; } else { scCommand.Parameters.Add("@fldPriceRetailCost", SqlDbType.Money).Value = DBNull.Value; }
                    // ProductIsSynch is the one column without the fld prefix, and its parameter
                    // name matches that column name exactly.
                    if (blnProductIsSynch.HasValue) { scCommand.Parameters.Add("@ProductIsSynch", SqlDbType.Bit).Value = blnProductIsSynch; } else { scCommand.Parameters.Add("@ProductIsSynch", SqlDbType.Bit).Value = DBNull.Value; }
                    // This runs on the caller's connection, which must already be open. The
                    // affected-row count is not used. Any constraint violation reported by the
                    // server surfaces as a SqlException and is caught below.
                    scCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException, and its message is appended to
                // the prefix. Callers therefore see one ApplicationException type for any insert
                // failure.
                throw new ApplicationException("clsPCSProduct.Insert: Error inserting record to table \"Product\": " + ex.Message, ex);
            }
        }

        internal static void Update(SqlConnection scConnection, string strfldProductCode, params SqlParameter[] aspParams)
        {
            // Holds one "[column] = @param" fragment per parameter, in the order the parameters
            // were passed.
            List<string> clauses = new List<string>();
            string SQL;

            try
            {
                // Build the query from the dynamic parameters.
                // Excluding the key parameter. This has special provision.
                foreach (SqlParameter p in aspParams)
                {
                    // This check runs inside the try, so its ApplicationException is caught and
                    // rewrapped below. The caller then sees the Update prefix, followed by this
                    // message, in the outer exception.
                    if (!p.ParameterName.StartsWith("@"))
                    {
                        // Add an exception to avoid field name typos.
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + p.ParameterName);
                    }
                    // Only the name is written into the SQL text, and the value stays a bound
                    // parameter. A name that is not a Product column makes the server reject the
                    // statement. With no parameters at all, the SET list is empty, the statement
                    // is not valid SQL, and the server error comes back wrapped.
                    clauses.Add("[" + p.ParameterName.TrimStart('@') + "] = " + p.ParameterName);
                }

                // The SQL for record insertion or update
                SQL = "UPDATE [Product] SET " + string.Join(", ", clauses.ToArray()) + " WHERE [fldProductCode] = @fldProductCode";

                using (SqlCommand scCommand = new SqlCommand(SQL, scConnection))
                {
                    // The limit is in seconds, the same as in Insert. An update that runs longer
                    // raises a timeout SqlException, which the catch below wraps like any other
                    // error.
                    scCommand.CommandTimeout = 30;

                    // The key is bound separately so that the WHERE clause always has its
                    // @fldProductCode value, whatever the caller passes.
                    scCommand.Parameters.Add(new SqlParameter("@fldProductCode", strfldProductCode));
                    // The caller's SqlParameter objects are attached to this command directly. A
                    // SqlParameter already held by another command's parameter collection cannot
                    // be added, so callers should build fresh parameters for each call.
                    scCommand.Parameters.AddRange(aspParams);
                    // The caller's connection must already be open. The number of rows changed is
                    // ignored.
                    scCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure, including the missing-'@' check above, keeping the original
                // as InnerException.
                throw new ApplicationException("clsPCSProduct.Update: Error updating record in table \"Product\": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the code, description, weight-base flag and fldProductCustom5 of active products
        /// that have at least one Transaction row and whose fldProductCustom5 converts to a
        /// uniqueidentifier. TRY_CAST yields NULL instead of an error for text that is not a GUID.
        /// Such products are left out instead of making the whole query fail.
        /// </summary>
        internal static DataTable GetGAPProductTable(SqlConnection scConnection)
        {
            DataTable dtTable;

            try
            {
                // do not sync all active products
                string strSQL = @"SELECT DISTINCT 
                                        [Product].fldProductCode, 
                                        [Product].fldProductDescription, 
                                        [Product].fldProductWeightBase,
                                        [Product].[fldProductCustom5]
                                FROM   [Product] INNER JOIN [Transaction] 
                                ON [Product].fldProductCode = [Transaction].fldProductCode 
                                WHERE  [Product].fldProductActive=1 AND TRY_CAST([Product].[fldProductCustom5] AS UNIQUEIDENTIFIER) IS NOT NULL";

                // The inner join gives one row per matching transaction, and DISTINCT folds these
                // back into one row per product. A product with five transactions appears once,
                // and a product with none does not appear.
                using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter(scCommand))
                    {
                        // The returned table is named "Products", which differs from the "Product"
                        // name used by GetProductDataTable.
                        dtTable = new DataTable("Products");
                        // Fill opens the connection if it is closed and closes it again
                        // afterwards, so a closed connection is accepted here.
                        da.Fill(dtTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any query or fill error is rethrown as ApplicationException with the original as
                // InnerException.
                throw new ApplicationException("DBPCSProduct.GetProductTable: Error retrieving data from table \"Products\": " + ex.Message, ex);
            }

            // This line is reached only after a successful Fill, so the table is never null. It
            // may have zero rows.
            return dtTable;
        }

        /// <summary>
        /// Loads every row and every column of Product. The columns follow the table's current
        /// schema, so they include ones that Insert never writes, such as fldProductCustom5 and
        /// ProductPrice2. An empty table still returns its columns with zero rows.
        /// </summary>
        internal static DataTable GetProductDataTable(SqlConnection scConnection)
        {
            DataTable dtTable;

            try
            {
                // Setup the data adapter
                string strSQL = "SELECT * FROM [Product]";
                using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection))
                {
                    // The limit is in seconds. Loading the whole table can take longer than a
                    // single-row statement, and a timeout is wrapped by the catch below.
                    scCommand.CommandTimeout = 30;
                    using (SqlDataAdapter da = new SqlDataAdapter(scCommand))
                    {
                        dtTable = new DataTable("Product");
                        // As in GetGAPProductTable, Fill handles a closed connection by opening it
                        // and closing it again.
                        da.Fill(dtTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any query or fill error is rethrown as ApplicationException, keeping the
                // original exception.
                throw new ApplicationException("DBPCSProducts.GetProductDataTable: Error retrieving data from table \"Product\": " + ex.Message, ex);
            }

            return dtTable;
        }

        /// <summary>
        /// Returns a new DataSet holding one table, "PRODUCT", with the cost, the ten retail prices
        /// and ProductPrice2 for the given code. An unknown code gives that table with zero rows.
        /// There is no try/catch here, so a SqlException reaches the caller unwrapped, unlike
        /// Insert and Update.
        /// </summary>
        internal static DataSet GetPriceDataset(SqlConnection sqlConn, string strProductCode)
        {
            string strSQL = @"SELECT        
                                fldProductCode, 
                                fldPriceRetailCost, 
                                fldPriceRetailPrice1, 
                                fldPriceRetailPrice2, 
                                fldPriceRetailPrice3, 
                                fldPriceRetailPrice4, 
                                fldPriceRetailPrice5, 
                                fldPriceRetailPrice6, 
                                fldPriceRetailPrice7, 
                                fldPriceRetailPrice8, 
                                fldPriceRetailPrice9, 
                                fldPriceRetailPrice10, 
                                ProductPrice2 
                            FROM PRODUCT WHERE (fldProductCode = @fldProductCode)";

            DataSet ds;
            using (SqlCommand cmd = new SqlCommand(strSQL, sqlConn))
            {
                // AddWithValue infers the parameter type from the string argument, here NVarChar.
                cmd.Parameters.AddWithValue("@fldProductCode", strProductCode);

                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                ds = new DataSet();
                // The table name passed to Fill is the name callers use to find the result in
                // ds.Tables.
                adapter.Fill(ds, "PRODUCT");
            }
            return ds;
        }

        /// <summary>
        /// Returns fldProductPrice for the code, or 0. A result of 0 can therefore mean a stored 0,
        /// a NULL price or a code with no row. Exceptions are not wrapped.
        /// </summary>
        internal static decimal GetPrice(SqlConnection sqlConn, string strProductCode)
        {
            // This stays 0 unless a row with a non-NULL price is read.
            decimal price = 0;

            string strSQL = @"SELECT fldProductPrice FROM Product
                                WHERE (fldProductCode = @fldProductCode)";

            //write query using parameters to improve performance
            using (SqlCommand cmd = new SqlCommand(strSQL, sqlConn))
            {
                cmd.Parameters.AddWithValue("@fldProductCode", strProductCode);

                // ExecuteReader needs an open connection. Unlike the Fill-based methods, this one
                // does not open it.
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // Every matching row is read. If several rows share the code, the last
                    // non-NULL price read is the one returned.
                    while (reader.Read())
                    {
                        // The DBNull test keeps Convert.ToDecimal from being given a database
                        // NULL. A NULL price leaves the previous value, or 0, in place.
                        if (!(reader["fldProductPrice"] is DBNull)) { price = Convert.ToDecimal(reader["fldProductPrice"]); }
                    }
                    reader.Close();
                }
            }

            // When no rows match, the loop never runs and the initial 0 is returned.
            return price;
        }

        /// <summary>
        /// Returns one retail price column for the code. Level 0 selects fldPriceRetailCost, and
        /// any other level n selects fldPriceRetailPrice followed by n, so level 4 reads
        /// fldPriceRetailPrice4. Levels 1 to 10 name the price columns that Insert writes. As in
        /// GetPrice, a missing row or a NULL value gives 0.
        /// </summary>
        internal static decimal GetRetailPrice(SqlConnection sqlConn, string strProductCode, int intRetailLevel)
        {
            // This is the result when no row matches or the chosen column is NULL.
            decimal price = 0;

            string strSQL = "";
            // Level 0 is handled separately because the cost column does not follow the numbered
            // naming pattern.
            if (intRetailLevel == 0)
            {
                //Cost
                strSQL = @"SELECT fldPriceRetailCost FROM Product
                                WHERE (fldProductCode = @fldProductCode)";
            }
            else
            {
                //Price 1 - 10
                strSQL = @"SELECT fldPriceRetailPrice" + intRetailLevel + @" FROM Product
                                WHERE (fldProductCode = @fldProductCode)";
            }

            // The connection must already be open, because the reader below does not open it.
            using (SqlCommand cmd = new SqlCommand(strSQL, sqlConn))
            {
                // Only the product code is a bound parameter. The column is chosen by the SQL text
                // built above.
                cmd.Parameters.AddWithValue("@fldProductCode", strProductCode);

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The column is read by ordinal 0 because its name changes with the level.
                        // The query selects only this one column.
                        if (!reader.IsDBNull(0)) { price = Convert.ToDecimal(reader[0]); }
                    }
                    reader.Close();
                }
            }

            // If more than one row matched, this holds the last non-NULL value read. Otherwise it
            // holds that row's value, or 0.
            return price;
        }
    }
}
