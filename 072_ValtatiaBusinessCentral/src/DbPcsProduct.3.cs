/*
 * Maps the column names of a SqlDataReader result to ordinal positions for product rows, and
 * defines a small tally of row changes. The Ordinals constructor reads every column name from the
 * reader once, then searches that list for each expected product column name, with an optional
 * prefix, and stores the position it finds. A column absent from the result set gets -1, so one
 * Ordinals instance can serve queries that select only some product columns. Changes is a plain
 * value holder for inserted, updated and deleted counts plus their sum, which is fixed when it is
 * constructed.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Valtatia.BusinessCentral
{
    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        public sealed partial class Ordinals
        {
            /// <summary>
            /// Takes the reader's current column layout, so it should be built after the command
            /// has executed and before the columns change. A null prefix is treated as an empty
            /// string. For example, with prefix "p_" the code looks for a column named
            /// "p_fldProductCode". Without a prefix it looks for "fldProductCode".
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Collects the column names in reader order. Each name's position in this list
                // therefore equals the ordinal the reader expects, and later lookups can use
                // IndexOf.
                List<string> stringList = new List<string>();
                // Upper bound of the loop below, which is inclusive. With zero columns this is -1,
                // the loop never runs, and every field below ends up -1.
                int num = checked(drReader.FieldCount - 1);
                int index = 0;
                // Runs from 0 to FieldCount - 1 inclusive, visiting each column exactly once.
                while (index <= num)
                {
                    // GetName returns the column's name or alias as the query produced it, so
                    // aliased columns must use the expected names to be found.
                    stringList.Add(drReader.GetName(index));
                    checked { ++index; }
                }
                // List IndexOf compares strings with the default string comparer, which is
                // case-sensitive and ordinal, so "FLDPRODUCTCODE" would not match. If a name
                // appears twice, the first position wins. For example, with columns
                // [fldProductCode, fldProductDescription], this field gets 0,
                // FieldfldProductDescription gets 1, and every other field gets -1.
                this.FieldfldProductCode = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCode");
                this.FieldfldProductEANBarcode = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductEANBarcode");
                this.FieldfldProductGeneralStatement = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductGeneralStatement");
                this.FieldfldProductDescription = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductDescription");
                // The three weight columns are resolved independently. Any subset may be present,
                // and each one missing yields -1.
                this.FieldfldProductFixWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductFixWeight");
                this.FieldfldProductMinWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMinWeight");
                this.FieldfldProductMaxWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMaxWeight");
                this.FieldfldProductMSAGrade = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMSAGrade");
                this.FieldfldProductHungStyle = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductHungStyle");
                // Starts a run of per-cooking-method grade ID columns. Each column is looked up
                // separately, so a query that omits some of them still resolves the others.
                this.FieldfldMSAGrillGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSAGrillGradeID");
                this.FieldfldMSACornGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSACornGradeID");
                this.FieldfldMSARoastGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSARoastGradeID");
                this.FieldfldMSAStirFryGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSAStirFryGradeID");
                this.FieldfldMSASlowCookGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSASlowCookGradeID");
                this.FieldfldMSAThinSliceGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSAThinSliceGradeID");
                this.FieldfldProductActive = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductActive");
                this.FieldfldProductEnterPieces = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductEnterPieces");
                // Each lookup is a linear scan of the name list. Construction cost grows with the
                // number of columns times the number of names searched, which is one reason to
                // build an instance once per result set rather than once per row.
                this.FieldfldProductPrice = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPrice");
                this.FieldfldProductUseExpiry = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductUseExpiry");
                this.FieldfldProductTareWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductTareWeight");
                this.FieldfldProductTypeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductTypeID");
                this.FieldfldProductTax = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductTax");
                this.FieldfldProductWeightBase = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductWeightBase");
                this.FieldfldSpecieCode = stringList.IndexOf((strFieldPrefix ?? "") + "fldSpecieCode");
                this.FieldfldProductPackage = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPackage");
                this.FieldfldProductGrade = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductGrade");
                this.FieldfldProductAccountingCode = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductAccountingCode");
                // The level and level-2 columns are distinct names. Because matching is exact,
                // "fldProductMinLevel" never resolves to the position of "fldProductMinLevel2", or
                // the reverse.
                this.FieldfldProductMinLevel = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMinLevel");
                this.FieldfldProductValue = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductValue");
                this.FieldfldProductLevel = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLevel");
                this.FieldfldProductPieces = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPieces");
                this.FieldfldProductMinLevel2 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMinLevel2");
                this.FieldfldProductMaxLevel = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMaxLevel");
                this.FieldfldProductLevelDays = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLevelDays");
                this.FieldfldProductLevelDays2 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLevelDays2");
                this.FieldfldProductLastPrint = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLastPrint");
                this.FieldfldProductTriger = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductTriger");
                this.FieldfldProductLastWarning = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLastWarning");
                this.FieldfldProductMaxLevel2 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductMaxLevel2");
                this.FieldfldProductLevelWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLevelWeight");
                this.FieldfldProductCounter = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCounter");
                this.FieldfldProductShelfSize = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductShelfSize");
                this.FieldfldProductPicked = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPicked");
                this.FieldfldProductLocationID = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductLocationID");
                this.FieldfldProductCustCode = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustCode");
                this.FieldfldProductNonInventory = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNonInventory");
                this.FieldfldProductPackets = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPackets");
                this.FieldfldProductPacked = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPacked");
                this.FieldfldProductPackedWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPackedWeight");
                // Starts the nutrition columns. Like all other lookups, each one returns -1 when
                // the result set lacks that column.
                this.FieldfldProductNutritionAllergens = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionAllergens");
                this.FieldfldProductNutritionIngredients = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionIngredients");
                this.FieldfldProductNutritionPotassium = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionPotassium");
                this.FieldfldProductNutritionSodium = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionSodium");
                this.FieldfldProductNutritionSugars = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionSugars");
                this.FieldfldProductNutritionCarbTotal = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionCarbTotal");
                this.FieldfldProductNutritionFat = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionFat");
                this.FieldfldProductNutritionFatTotal = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionFatTotal");
                this.FieldfldProductNutritionProtein = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionProtein");
                this.FieldfldProductNutritionEnergy = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionEnergy");
                this.FieldfldProductNutritionSize = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionSize");
                this.FieldfldProductNutritionServes = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductNutritionServes");
                this.FieldfldProductCategoryID = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCategoryID");
                this.FieldfldProductCustom1 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustom1");
                this.FieldfldProductCustom2 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustom2");
                this.FieldfldProductCustom3 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustom3");
                this.FieldfldProductCustomText1 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustomText1");
                this.FieldfldProductCustomText2 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustomText2");
                this.FieldfldProductRetailReadyPackage = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductRetailReadyPackage");
                // Retail prices 1 to 6 are looked up here, and prices 7 to 10 further down. The
                // split affects only the order of lookups, not the stored positions, which depend
                // solely on the reader's columns.
                this.FieldfldPriceRetailCost = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailCost");
                this.FieldfldPriceRetailPrice1 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice1");
                this.FieldfldPriceRetailPrice2 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice2");
                this.FieldfldPriceRetailPrice3 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice3");
                this.FieldfldPriceRetailPrice4 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice4");
                this.FieldfldPriceRetailPrice5 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice5");
                this.FieldfldPriceRetailPrice6 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice6");
                this.FieldfldProductRetailReadyDescription = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductRetailReadyDescription");
                this.FieldfldProductPickedTarget = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPickedTarget");
                this.FieldfldProductPickedTargetWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPickedTargetWeight");
                this.FieldfldProductRetailReadyFixWeight = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductRetailReadyFixWeight");
                this.FieldfldProductPiecesDependent = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductPiecesDependent");
                // Each numbered price name is matched exactly. "fldPriceRetailPrice1" therefore
                // never takes the position of "fldPriceRetailPrice10", even though one name is a
                // prefix of the other.
                this.FieldfldPriceRetailPrice7 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice7");
                this.FieldfldPriceRetailPrice8 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice8");
                this.FieldfldPriceRetailPrice9 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice9");
                this.FieldfldPriceRetailPrice10 = stringList.IndexOf((strFieldPrefix ?? "") + "fldPriceRetailPrice10");
                this.FieldfldProductHideReplenishment = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductHideReplenishment");
                this.FieldfldProductWarningDays = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductWarningDays");
                this.FieldfldMSAShabuShabuGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSAShabuShabuGradeID");
                this.FieldfldMSAYakinikuGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSAYakinikuGradeID");
                this.FieldfldProductFrozen = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductFrozen");
                this.FieldfldProductExport = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductExport");
                this.FieldfldProductCustom4 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustom4");
                this.FieldfldProductCustom5 = stringList.IndexOf((strFieldPrefix ?? "") + "fldProductCustom5");
                // From here, several names lack the "fld" prefix. The caller's prefix is still
                // prepended, so with prefix "p_" the search is for "p_ProductIsSynch".
                this.FieldProductIsSynch = stringList.IndexOf((strFieldPrefix ?? "") + "ProductIsSynch");
                this.FieldProductLabel = stringList.IndexOf((strFieldPrefix ?? "") + "ProductLabel");
                this.FieldProductPrice2 = stringList.IndexOf((strFieldPrefix ?? "") + "ProductPrice2");
                this.FieldProductPosForeColor = stringList.IndexOf((strFieldPrefix ?? "") + "ProductPosForeColor");
                this.FieldProductPosBackColor = stringList.IndexOf((strFieldPrefix ?? "") + "ProductPosBackColor");
                this.FieldProductPosSortOrder = stringList.IndexOf((strFieldPrefix ?? "") + "ProductPosSortOrder");
                this.FieldProductMinPrice = stringList.IndexOf((strFieldPrefix ?? "") + "ProductMinPrice");
                this.FieldPosAllowDiscount = stringList.IndexOf((strFieldPrefix ?? "") + "PosAllowDiscount");
                this.FieldIgnoreVariableMeasure = stringList.IndexOf((strFieldPrefix ?? "") + "IgnoreVariableMeasure");
                this.FieldProductGLCode = stringList.IndexOf((strFieldPrefix ?? "") + "ProductGLCode");
                // More grade ID columns. They follow the same absent-means-minus-one rule as the
                // earlier grade block.
                this.FieldfldMSARoastCombiOvenGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSARoastCombiOvenGradeID");
                this.FieldfldMSASousVideDicedGradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSASousVideDicedGradeID");
                this.FieldfldMSARoastCold2GradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSARoastCold2GradeID");
                this.FieldfldMSARoastCold10GradeID = stringList.IndexOf((strFieldPrefix ?? "") + "fldMSARoastCold10GradeID");
                // Last lookup. After this, every field holds either a valid ordinal between 0 and
                // FieldCount - 1, or -1.
                this.FieldfldModifiedDate = stringList.IndexOf((strFieldPrefix ?? "") + "fldModifiedDate");
            }
        }

        /// <summary>
        /// Value type holding the result of a batch of row changes. Copies are independent, so
        /// changing one copy does not affect another.
        /// </summary>
        public struct Changes
        {
            /// <summary>
            /// Set only by the constructor below. Writing to Inserted, Updated or Deleted
            /// afterwards does not recompute it, so it can drift from their sum.
            /// </summary>
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            /// <summary>
            /// No range check is made. Negative counts are stored as given and included in Total.
            /// </summary>
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
              // Resets every field to zero first, so the struct is fully assigned before the
              // individual fields are written.
              this = default(Changes);
              // The checked sum throws OverflowException if the three counts add up past
              // int.MaxValue instead of wrapping to a negative total. For example, 3 inserted, 2
              // updated and 1 deleted gives a Total of 6.
              this.Total = checked (intInserted + intUpdated + intDeleted);
              // The three counts are stored exactly as passed, so a caller can read back the
              // breakdown that produced Total.
              this.Inserted = intInserted;
              this.Updated = intUpdated;
              this.Deleted = intDeleted;
            }
        }
    }
}
