/*
 * Builds a product object from the current row of a SqlDataReader by copying 110 columns, ordinals
 * 0 through 109, into the class's backing fields. Columns are read by position only, never by
 * name, so the query feeding the reader must return them in exactly this order. Columns that may
 * hold NULL are checked with IsDBNull and stored as null. The others are unboxed directly and
 * assume a value is present.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Being protected, this constructor can only be called from within this class hierarchy.
        /// The reader must already sit on a row, meaning Read() returned true; otherwise
        /// SqlDataReader throws InvalidOperationException on the first index access. The
        /// constructor only reads the current row and never calls Read or Close, so advancing and
        /// disposing the reader stay with the caller.
        /// </summary>
        protected DbPcsProduct(SqlDataReader reader)
        {
            // Ordinals 0 to 3 have no IsDBNull guard, so a NULL in any of them arrives as
            // DBNull.Value and the cast throws InvalidCastException. These columns must therefore
            // be non-null in the result set.
            _paramfldProductCode = (string)reader[0];
            // A cast from object is an unboxing conversion and needs the exact CLR type. A bigint
            // column unboxes to long, but an int column at this ordinal would throw
            // InvalidCastException even though int fits in long.
            _paramfldProductEANBarcode = (long)reader[1];
            _paramfldProductGeneralStatement = (string)reader[2];
            _paramfldProductDescription = (string)reader[3];
            // Each guarded column follows the same pattern. If column 4 is NULL the field becomes
            // null; if it holds 2.500 the boxed decimal is unboxed and stored as 2.500m. The guard
            // must run before the cast, because casting DBNull.Value to decimal throws.
            _paramfldProductFixWeight = reader.IsDBNull(4) ? (decimal?)null : (decimal)reader[4];
            _paramfldProductMinWeight = reader.IsDBNull(5) ? (decimal?)null : (decimal)reader[5];
            _paramfldProductMaxWeight = reader.IsDBNull(6) ? (decimal?)null : (decimal)reader[6];
            // A smallint column boxes as short, so this cast and the one at ordinal 23 need that
            // exact type. A tinyint column would box as byte and fail here.
            _paramfldProductMSAGrade = reader.IsDBNull(7) ? (short?)null : (short)reader[7];
            // For strings the guard turns DBNull into a real null reference, which a plain string
            // cast would not do.
            _paramfldProductHungStyle = reader.IsDBNull(8) ? (string)null : (string)reader[8];
            // Ordinals 9 to 14 are unguarded like 0 to 3, so every row must carry a value for each
            // of them.
            _paramfldMSAGrillGradeID = (long)reader[9];
            _paramfldMSACornGradeID = (long)reader[10];
            _paramfldMSARoastGradeID = (long)reader[11];
            _paramfldMSAStirFryGradeID = (long)reader[12];
            _paramfldMSASlowCookGradeID = (long)reader[13];
            _paramfldMSAThinSliceGradeID = (long)reader[14];
            // Ordinals 15, 16 and 18 are cast straight to bool, so these bit columns must be
            // non-null. The same holds later for ordinal 99.
            _paramfldProductActive = (bool)reader[15];
            _paramfldProductEnterPieces = (bool)reader[16];
            _paramfldProductPrice = reader.IsDBNull(17) ? (decimal?)null : (decimal)reader[17];
            _paramfldProductUseExpiry = (bool)reader[18];
            _paramfldProductTareWeight = reader.IsDBNull(19) ? (decimal?)null : (decimal)reader[19];
            // An int column is needed here. The guarded variant only avoids the DBNull case and
            // does not relax the exact-type rule of unboxing.
            _paramfldProductTypeID = reader.IsDBNull(20) ? (int?)null : (int)reader[20];
            _paramfldProductTax = reader.IsDBNull(21) ? (bool?)null : (bool)reader[21];
            _paramfldProductWeightBase = reader.IsDBNull(22) ? (bool?)null : (bool)reader[22];
            _paramfldSpecieCode = reader.IsDBNull(23) ? (short?)null : (short)reader[23];
            _paramfldProductPackage = reader.IsDBNull(24) ? (string)null : (string)reader[24];
            _paramfldProductGrade = reader.IsDBNull(25) ? (string)null : (string)reader[25];
            _paramfldProductAccountingCode = reader.IsDBNull(26) ? (string)null : (string)reader[26];
            _paramfldProductMinLevel = reader.IsDBNull(27) ? (decimal?)null : (decimal)reader[27];
            _paramfldProductValue = reader.IsDBNull(28) ? (decimal?)null : (decimal)reader[28];
            _paramfldProductLevel = reader.IsDBNull(29) ? (decimal?)null : (decimal)reader[29];
            _paramfldProductPieces = reader.IsDBNull(30) ? (int?)null : (int)reader[30];
            _paramfldProductMinLevel2 = reader.IsDBNull(31) ? (decimal?)null : (decimal)reader[31];
            _paramfldProductMaxLevel = reader.IsDBNull(32) ? (decimal?)null : (decimal)reader[32];
            _paramfldProductLevelDays = reader.IsDBNull(33) ? (string)null : (string)reader[33];
            _paramfldProductLevelDays2 = reader.IsDBNull(34) ? (string)null : (string)reader[34];
            // A datetime column comes back as a boxed DateTime. Any DateTimeKind handling is left
            // to whatever reads the field.
            _paramfldProductLastPrint = reader.IsDBNull(35) ? (DateTime?)null : (DateTime)reader[35];
            _paramfldProductTriger = reader.IsDBNull(36) ? (bool?)null : (bool)reader[36];
            _paramfldProductLastWarning = reader.IsDBNull(37) ? (DateTime?)null : (DateTime)reader[37];
            _paramfldProductMaxLevel2 = reader.IsDBNull(38) ? (decimal?)null : (decimal)reader[38];
            _paramfldProductLevelWeight = reader.IsDBNull(39) ? (decimal?)null : (decimal)reader[39];
            _paramfldProductCounter = reader.IsDBNull(40) ? (bool?)null : (bool)reader[40];
            _paramfldProductShelfSize = reader.IsDBNull(41) ? (int?)null : (int)reader[41];
            _paramfldProductPicked = reader.IsDBNull(42) ? (int?)null : (int)reader[42];
            // The ordinals run strictly in sequence. If a column were inserted into the query
            // before this point, every later index would read its neighbour's column, and most
            // such shifts would surface as InvalidCastException rather than silent wrong values.
            _paramfldProductLocationID = reader.IsDBNull(43) ? (long?)null : (long)reader[43];
            _paramfldProductCustCode = reader.IsDBNull(44) ? (string)null : (string)reader[44];
            _paramfldProductNonInventory = reader.IsDBNull(45) ? (bool?)null : (bool)reader[45];
            _paramfldProductPackets = reader.IsDBNull(46) ? (decimal?)null : (decimal)reader[46];
            _paramfldProductPacked = reader.IsDBNull(47) ? (decimal?)null : (decimal)reader[47];
            _paramfldProductPackedWeight = reader.IsDBNull(48) ? (decimal?)null : (decimal)reader[48];
            _paramfldProductNutritionAllergens = reader.IsDBNull(49) ? (string)null : (string)reader[49];
            _paramfldProductNutritionIngredients = reader.IsDBNull(50) ? (string)null : (string)reader[50];
            _paramfldProductNutritionPotassium = reader.IsDBNull(51) ? (decimal?)null : (decimal)reader[51];
            _paramfldProductNutritionSodium = reader.IsDBNull(52) ? (decimal?)null : (decimal)reader[52];
            _paramfldProductNutritionSugars = reader.IsDBNull(53) ? (decimal?)null : (decimal)reader[53];
            _paramfldProductNutritionCarbTotal = reader.IsDBNull(54) ? (decimal?)null : (decimal)reader[54];
            _paramfldProductNutritionFat = reader.IsDBNull(55) ? (decimal?)null : (decimal)reader[55];
            _paramfldProductNutritionFatTotal = reader.IsDBNull(56) ? (decimal?)null : (decimal)reader[56];
            _paramfldProductNutritionProtein = reader.IsDBNull(57) ? (decimal?)null : (decimal)reader[57];
            _paramfldProductNutritionEnergy = reader.IsDBNull(58) ? (decimal?)null : (decimal)reader[58];
            _paramfldProductNutritionSize = reader.IsDBNull(59) ? (decimal?)null : (decimal)reader[59];
            _paramfldProductNutritionServes = reader.IsDBNull(60) ? (decimal?)null : (decimal)reader[60];
            _paramfldProductCategoryID = reader.IsDBNull(61) ? (long?)null : (long)reader[61];
            _paramfldProductCustom1 = reader.IsDBNull(62) ? (string)null : (string)reader[62];
            _paramfldProductCustom2 = reader.IsDBNull(63) ? (string)null : (string)reader[63];
            _paramfldProductCustom3 = reader.IsDBNull(64) ? (string)null : (string)reader[64];
            _paramfldProductCustomText1 = reader.IsDBNull(65) ? (string)null : (string)reader[65];
            _paramfldProductCustomText2 = reader.IsDBNull(66) ? (string)null : (string)reader[66];
            _paramfldProductRetailReadyPackage = reader.IsDBNull(67) ? (string)null : (string)reader[67];
            _paramfldPriceRetailCost = reader.IsDBNull(68) ? (decimal?)null : (decimal)reader[68];
            _paramfldPriceRetailPrice1 = reader.IsDBNull(69) ? (decimal?)null : (decimal)reader[69];
            _paramfldPriceRetailPrice2 = reader.IsDBNull(70) ? (decimal?)null : (decimal)reader[70];
            _paramfldPriceRetailPrice3 = reader.IsDBNull(71) ? (decimal?)null : (decimal)reader[71];
            _paramfldPriceRetailPrice4 = reader.IsDBNull(72) ? (decimal?)null : (decimal)reader[72];
            _paramfldPriceRetailPrice5 = reader.IsDBNull(73) ? (decimal?)null : (decimal)reader[73];
            _paramfldPriceRetailPrice6 = reader.IsDBNull(74) ? (decimal?)null : (decimal)reader[74];
            _paramfldProductRetailReadyDescription = reader.IsDBNull(75) ? (string)null : (string)reader[75];
            _paramfldProductPickedTarget = reader.IsDBNull(76) ? (int?)null : (int)reader[76];
            _paramfldProductPickedTargetWeight = reader.IsDBNull(77) ? (decimal?)null : (decimal)reader[77];
            _paramfldProductRetailReadyFixWeight = reader.IsDBNull(78) ? (decimal?)null : (decimal)reader[78];
            _paramfldProductPiecesDependent = reader.IsDBNull(79) ? (bool?)null : (bool)reader[79];
            _paramfldPriceRetailPrice7 = reader.IsDBNull(80) ? (decimal?)null : (decimal)reader[80];
            _paramfldPriceRetailPrice8 = reader.IsDBNull(81) ? (decimal?)null : (decimal)reader[81];
            _paramfldPriceRetailPrice9 = reader.IsDBNull(82) ? (decimal?)null : (decimal)reader[82];
            _paramfldPriceRetailPrice10 = reader.IsDBNull(83) ? (decimal?)null : (decimal)reader[83];
            _paramfldProductHideReplenishment = reader.IsDBNull(84) ? (bool?)null : (bool)reader[84];
            _paramfldProductWarningDays = reader.IsDBNull(85) ? (int?)null : (int)reader[85];
            // Ordinals 86 and 87 are unguarded again, even though the surrounding columns are
            // guarded. They must hold non-null bigint values in every row.
            _paramfldMSAShabuShabuGradeID = (long)reader[86];
            _paramfldMSAYakinikuGradeID = (long)reader[87];
            _paramfldProductFrozen = reader.IsDBNull(88) ? (bool?)null : (bool)reader[88];
            _paramfldProductExport = reader.IsDBNull(89) ? (bool?)null : (bool)reader[89];
            _paramfldProductCustom4 = reader.IsDBNull(90) ? (string)null : (string)reader[90];
            _paramfldProductCustom5 = reader.IsDBNull(91) ? (string)null : (string)reader[91];
            _paramProductIsSynch = reader.IsDBNull(92) ? (bool?)null : (bool)reader[92];
            _paramProductLabel = reader.IsDBNull(93) ? (string)null : (string)reader[93];
            _paramProductPrice2 = reader.IsDBNull(94) ? (decimal?)null : (decimal)reader[94];
            _paramProductPosForeColor = reader.IsDBNull(95) ? (string)null : (string)reader[95];
            _paramProductPosBackColor = reader.IsDBNull(96) ? (string)null : (string)reader[96];
            _paramProductPosSortOrder = reader.IsDBNull(97) ? (int?)null : (int)reader[97];
            _paramProductMinPrice = reader.IsDBNull(98) ? (decimal?)null : (decimal)reader[98];
            // Ordinal 99 is unguarded and must be a non-null bit.
            _paramPosAllowDiscount = (bool)reader[99];
            _paramIgnoreVariableMeasure = reader.IsDBNull(100) ? (bool?)null : (bool)reader[100];
            _paramProductGLCode = reader.IsDBNull(101) ? (string)null : (string)reader[101];
            // Ordinals 102 to 105 unbox through int?, which accepts a boxed int. The IsDBNull
            // check is still required, because unboxing DBNull.Value to int? throws instead of
            // yielding null.
            _paramfldMSARoastCombiOvenGradeID = reader.IsDBNull(102) ? (int?)null : (int?)reader[102];
            _paramfldMSASousVideDicedGradeID = reader.IsDBNull(103) ? (int?)null : (int?)reader[103];
            _paramfldMSARoastCold2GradeID = reader.IsDBNull(104) ? (int?)null : (int?)reader[104];
            _paramfldMSARoastCold10GradeID = reader.IsDBNull(105) ? (int?)null : (int?)reader[105];
            // Unboxing through DateTime? behaves the same as the plain DateTime casts above once
            // DBNull has been excluded.
            _paramfldModifiedDate = reader.IsDBNull(106) ? (DateTime?)null : (DateTime?)reader[106];
            // Ordinal 107 follows the same nullable-unbox pattern for a decimal column.
            _paramfldProductCartonTareWeight = reader.IsDBNull(107) ? (decimal?)null : (decimal?)reader[107];
            _paramIntegrationSystemProductSource = reader.IsDBNull(108) ? (string)null : (string)reader[108];
            // Ordinal 109 is the last one read. Any columns past it in the result set are ignored,
            // while a reader with fewer than 110 columns throws IndexOutOfRangeException at the
            // first missing ordinal.
            _paramIntegrationSystemProductID = reader.IsDBNull(109) ? (string)null : (string)reader[109];
        }
    }
}
