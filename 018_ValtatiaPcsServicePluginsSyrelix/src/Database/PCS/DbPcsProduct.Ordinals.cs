/*
 * Works out, once per result set, where each product column sits in a SqlDataReader so that rows
 * can later be read by position instead of by name, and defines a small tally of row changes. The
 * Ordinals constructor reads all column names from the reader, lowercases them, and looks up each
 * expected column name (with an optional prefix) in that list. Each lookup stores the zero-based
 * column position, or -1 when the column is not in the select list. An Ordinals instance is only
 * valid for readers whose columns come in the same order as the one it was built from. Changes is
 * an immutable count of inserted, updated and deleted rows whose Total is fixed when it is
 * constructed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Data.SqlClient;
using Autofac;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS {
    public partial class DbPcsProduct : INotifyPropertyChanged {

        #region Members

        /// <summary>
        /// Each public int holds the position of one column in the reader's current result set. A
        /// value of -1 means the column was not returned, so callers should check for it before
        /// calling a positional getter such as GetInt32 or GetString, which would fail on -1. The
        /// fields are public and mutable, so code holding an instance can overwrite a position
        /// after it is built.
        /// </summary>
        public sealed class Ordinals {
            /// <summary>
            /// Each field declared here starts at -1 and is reassigned by the constructor to its
            /// IndexOf result. After construction, -1 therefore means the name lookup found no
            /// matching column, not that the field was never set.
            /// </summary>
            public int FieldfldProductCode = -1;
            public int FieldfldProductEANBarcode = -1;
            public int FieldfldProductGeneralStatement = -1;
            public int FieldfldProductDescription = -1;
            public int FieldfldProductFixWeight = -1;
            public int FieldfldProductMinWeight = -1;
            public int FieldfldProductMaxWeight = -1;
            public int FieldfldProductMSAGrade = -1;
            public int FieldfldProductHungStyle = -1;
            public int FieldfldMSAGrillGradeID = -1;
            public int FieldfldMSACornGradeID = -1;
            public int FieldfldMSARoastGradeID = -1;
            public int FieldfldMSAStirFryGradeID = -1;
            public int FieldfldMSASlowCookGradeID = -1;
            public int FieldfldMSAThinSliceGradeID = -1;
            public int FieldfldProductActive = -1;
            public int FieldfldProductEnterPieces = -1;
            public int FieldfldProductPrice = -1;
            public int FieldfldProductUseExpiry = -1;
            public int FieldfldProductTareWeight = -1;
            public int FieldfldProductTypeID = -1;
            public int FieldfldProductTax = -1;
            public int FieldfldProductWeightBase = -1;
            public int FieldfldSpecieCode = -1;
            public int FieldfldProductPackage = -1;
            public int FieldfldProductGrade = -1;
            public int FieldfldProductAccountingCode = -1;
            public int FieldfldProductMinLevel = -1;
            public int FieldfldProductValue = -1;
            public int FieldfldProductLevel = -1;
            public int FieldfldProductPieces = -1;
            public int FieldfldProductMinLevel2 = -1;
            public int FieldfldProductMaxLevel = -1;
            public int FieldfldProductLevelDays = -1;
            public int FieldfldProductLevelDays2 = -1;
            public int FieldfldProductLastPrint = -1;
            public int FieldfldProductTriger = -1;
            public int FieldfldProductLastWarning = -1;
            public int FieldfldProductMaxLevel2 = -1;
            public int FieldfldProductLevelWeight = -1;
            public int FieldfldProductCounter = -1;
            public int FieldfldProductShelfSize = -1;
            public int FieldfldProductPicked = -1;
            public int FieldfldProductLocationID = -1;
            public int FieldfldProductCustCode = -1;
            public int FieldfldProductNonInventory = -1;
            public int FieldfldProductPackets = -1;
            public int FieldfldProductPacked = -1;
            public int FieldfldProductPackedWeight = -1;
            public int FieldfldProductNutritionAllergens = -1;
            public int FieldfldProductNutritionIngredients = -1;
            public int FieldfldProductNutritionPotassium = -1;
            public int FieldfldProductNutritionSodium = -1;
            public int FieldfldProductNutritionSugars = -1;
            public int FieldfldProductNutritionCarbTotal = -1;
            public int FieldfldProductNutritionFat = -1;
            public int FieldfldProductNutritionFatTotal = -1;
            public int FieldfldProductNutritionProtein = -1;
            public int FieldfldProductNutritionEnergy = -1;
            public int FieldfldProductNutritionSize = -1;
            public int FieldfldProductNutritionServes = -1;
            public int FieldfldProductCategoryID = -1;
            public int FieldfldProductCustom1 = -1;
            public int FieldfldProductCustom2 = -1;
            public int FieldfldProductCustom3 = -1;
            public int FieldfldProductCustomText1 = -1;
            public int FieldfldProductCustomText2 = -1;
            public int FieldfldProductRetailReadyPackage = -1;
            public int FieldfldPriceRetailCost = -1;
            public int FieldfldPriceRetailPrice1 = -1;
            public int FieldfldPriceRetailPrice2 = -1;
            public int FieldfldPriceRetailPrice3 = -1;
            public int FieldfldPriceRetailPrice4 = -1;
            public int FieldfldPriceRetailPrice5 = -1;
            public int FieldfldPriceRetailPrice6 = -1;
            public int FieldfldProductRetailReadyDescription = -1;
            public int FieldfldProductPickedTarget = -1;
            public int FieldfldProductPickedTargetWeight = -1;
            public int FieldfldProductRetailReadyFixWeight = -1;
            public int FieldfldProductPiecesDependent = -1;
            public int FieldfldPriceRetailPrice7 = -1;
            public int FieldfldPriceRetailPrice8 = -1;
            public int FieldfldPriceRetailPrice9 = -1;
            public int FieldfldPriceRetailPrice10 = -1;
            public int FieldfldProductHideReplenishment = -1;
            public int FieldfldProductWarningDays = -1;
            public int FieldfldMSAShabuShabuGradeID = -1;
            public int FieldfldMSAYakinikuGradeID = -1;
            public int FieldfldProductFrozen = -1;
            public int FieldfldProductExport = -1;
            public int FieldfldProductCustom4 = -1;
            public int FieldfldProductCustom5 = -1;
            /// <summary>
            /// From here on, several lookups use names with no "fld" part, such as
            /// "productissynch", so the reader's column must be named exactly that, after
            /// lowercasing and any prefix.
            /// </summary>
            public int FieldProductIsSynch = -1;
            public int FieldProductLabel = -1;
            public int FieldProductPrice2 = -1;
            public int FieldProductPosForeColor = -1;
            public int FieldProductPosBackColor = -1;
            public int FieldProductPosSortOrder = -1;
            public int FieldProductMinPrice = -1;
            public int FieldPosAllowDiscount = -1;
            public int FieldIgnoreVariableMeasure = -1;
            public int FieldProductGLCode = -1;
            /// <summary>
            /// These later grade columns follow the same pattern as the earlier ones: each is
            /// looked up independently, so a query may return any subset of them.
            /// </summary>
            public int FieldfldMSARoastCombiOvenGradeID = -1;
            public int FieldfldMSASousVideDicedGradeID = -1;
            public int FieldfldMSARoastCold2GradeID = -1;
            public int FieldfldMSARoastCold10GradeID = -1;
            public int FieldfldModifiedDate = -1;
            public int FieldfldProductCartonTareWeight = -1;
            public int FieldIntegrationSystemProductSource = -1;
            public int FieldIntegrationSystemProductID = -1;

            /// <summary>
            /// The reader must be open and must already describe its result set, because only
            /// FieldCount and GetName are used and no row is read. fieldPrefix lets the same
            /// lookups work when the query aliases every column with a leading tag. For example,
            /// with prefix "p_" the constructor looks for "p_fldproductcode". The prefix is added
            /// as given and is not lowercased, while the column names are, so a prefix with capital
            /// letters will never match.
            /// </summary>
            public Ordinals(SqlDataReader reader, string fieldPrefix = null) {
                // The names are gathered into a list first so that each of the lookups below is a
                // plain in-memory string search. The reader's metadata is not queried again for
                // every field.
                List<string> names = new List<string>();
                // With a reader that has zero columns, the loop does nothing and the list stays
                // empty. Every IndexOf below then returns -1, so all positions come out as
                // "missing" rather than throwing.
                for (int i = 0; i < reader.FieldCount; i += 1) {
                    // List index i matches reader column i, so an IndexOf result can be passed
                    // straight back to the reader as a column ordinal. Lowercasing makes the match
                    // ignore case: a column returned as "fldProductCode" or "FLDPRODUCTCODE" both
                    // become "fldproductcode".
                    names.Add(reader.GetName(i).ToLower());
                }

                // A null prefix is treated as empty, so the search is for the bare lowercase name.
                // Example: with columns [fldProductCode, fldProductDescription] and no prefix, the
                // list is ["fldproductcode", "fldproductdescription"]. This line yields 0, the
                // description lookup yields 1, and every other field gets -1. If two columns share
                // a name, for example from a join, IndexOf returns the first one and the later
                // duplicate is never used.
                FieldfldProductCode = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcode");
                // Every lookup from here on has the same shape: prefix plus a lowercase literal,
                // matched against whole names. A column whose alias differs even slightly from the
                // literal gets -1 rather than an error. Adding a new column therefore means adding
                // a field above and a matching line here.
                FieldfldProductEANBarcode = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducteanbarcode");
                FieldfldProductGeneralStatement = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductgeneralstatement");
                FieldfldProductDescription = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductdescription");
                FieldfldProductFixWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductfixweight");
                FieldfldProductMinWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductminweight");
                FieldfldProductMaxWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductmaxweight");
                FieldfldProductMSAGrade = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductmsagrade");
                FieldfldProductHungStyle = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducthungstyle");
                FieldfldMSAGrillGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsagrillgradeid");
                FieldfldMSACornGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsacorngradeid");
                FieldfldMSARoastGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsaroastgradeid");
                FieldfldMSAStirFryGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsastirfrygradeid");
                FieldfldMSASlowCookGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsaslowcookgradeid");
                FieldfldMSAThinSliceGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsathinslicegradeid");
                FieldfldProductActive = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductactive");
                FieldfldProductEnterPieces = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductenterpieces");
                FieldfldProductPrice = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductprice");
                FieldfldProductUseExpiry = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductuseexpiry");
                FieldfldProductTareWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducttareweight");
                FieldfldProductTypeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducttypeid");
                FieldfldProductTax = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducttax");
                FieldfldProductWeightBase = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductweightbase");
                FieldfldSpecieCode = names.IndexOf((fieldPrefix ?? string.Empty) + "fldspeciecode");
                FieldfldProductPackage = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpackage");
                FieldfldProductGrade = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductgrade");
                FieldfldProductAccountingCode = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductaccountingcode");
                FieldfldProductMinLevel = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductminlevel");
                FieldfldProductValue = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductvalue");
                FieldfldProductLevel = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductlevel");
                FieldfldProductPieces = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpieces");
                // IndexOf compares whole strings, so "fldproductminlevel" on the line above does
                // not match this column and this lookup does not pick up that one. The two stay
                // separate even though one name starts with the other.
                FieldfldProductMinLevel2 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductminlevel2");
                FieldfldProductMaxLevel = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductmaxlevel");
                FieldfldProductLevelDays = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductleveldays");
                // Same whole-name rule as above: "fldproductleveldays" and "fldproductleveldays2"
                // resolve to different positions, or -1 each, independently.
                FieldfldProductLevelDays2 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductleveldays2");
                FieldfldProductLastPrint = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductlastprint");
                FieldfldProductTriger = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducttriger");
                FieldfldProductLastWarning = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductlastwarning");
                // The "maxlevel" and "maxlevel2" lookups are likewise independent of each other,
                // and the order in which the columns appear in the query does not matter.
                FieldfldProductMaxLevel2 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductmaxlevel2");
                FieldfldProductLevelWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductlevelweight");
                FieldfldProductCounter = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcounter");
                FieldfldProductShelfSize = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductshelfsize");
                FieldfldProductPicked = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpicked");
                FieldfldProductLocationID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductlocationid");
                FieldfldProductCustCode = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustcode");
                FieldfldProductNonInventory = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnoninventory");
                FieldfldProductPackets = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpackets");
                FieldfldProductPacked = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpacked");
                FieldfldProductPackedWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpackedweight");
                FieldfldProductNutritionAllergens = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionallergens");
                FieldfldProductNutritionIngredients = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritioningredients");
                FieldfldProductNutritionPotassium = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionpotassium");
                FieldfldProductNutritionSodium = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionsodium");
                FieldfldProductNutritionSugars = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionsugars");
                FieldfldProductNutritionCarbTotal = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritioncarbtotal");
                FieldfldProductNutritionFat = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionfat");
                FieldfldProductNutritionFatTotal = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionfattotal");
                FieldfldProductNutritionProtein = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionprotein");
                FieldfldProductNutritionEnergy = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionenergy");
                FieldfldProductNutritionSize = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionsize");
                FieldfldProductNutritionServes = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductnutritionserves");
                FieldfldProductCategoryID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcategoryid");
                FieldfldProductCustom1 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustom1");
                FieldfldProductCustom2 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustom2");
                FieldfldProductCustom3 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustom3");
                FieldfldProductCustomText1 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustomtext1");
                FieldfldProductCustomText2 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustomtext2");
                FieldfldProductRetailReadyPackage = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductretailreadypackage");
                FieldfldPriceRetailCost = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailcost");
                // "fldpriceretailprice1" does not match "fldpriceretailprice10", because the whole
                // name must be equal. With both columns present, each price gets its own position.
                FieldfldPriceRetailPrice1 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice1");
                FieldfldPriceRetailPrice2 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice2");
                FieldfldPriceRetailPrice3 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice3");
                FieldfldPriceRetailPrice4 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice4");
                FieldfldPriceRetailPrice5 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice5");
                FieldfldPriceRetailPrice6 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice6");
                FieldfldProductRetailReadyDescription = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductretailreadydescription");
                FieldfldProductPickedTarget = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpickedtarget");
                FieldfldProductPickedTargetWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpickedtargetweight");
                FieldfldProductRetailReadyFixWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductretailreadyfixweight");
                FieldfldProductPiecesDependent = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductpiecesdependent");
                // Prices 7 to 10 are looked up here, separately from prices 1 to 6. Their
                // positions depend only on where the query puts them, not on the order of these
                // lines.
                FieldfldPriceRetailPrice7 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice7");
                FieldfldPriceRetailPrice8 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice8");
                FieldfldPriceRetailPrice9 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice9");
                FieldfldPriceRetailPrice10 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldpriceretailprice10");
                FieldfldProductHideReplenishment = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproducthidereplenishment");
                FieldfldProductWarningDays = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductwarningdays");
                FieldfldMSAShabuShabuGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsashabushabugradeid");
                FieldfldMSAYakinikuGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsayakinikugradeid");
                FieldfldProductFrozen = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductfrozen");
                FieldfldProductExport = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductexport");
                FieldfldProductCustom4 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustom4");
                FieldfldProductCustom5 = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcustom5");
                // The literal has no "fld" part. With a prefix of "x_", the expected column is
                // "x_productissynch".
                FieldProductIsSynch = names.IndexOf((fieldPrefix ?? string.Empty) + "productissynch");
                FieldProductLabel = names.IndexOf((fieldPrefix ?? string.Empty) + "productlabel");
                FieldProductPrice2 = names.IndexOf((fieldPrefix ?? string.Empty) + "productprice2");
                FieldProductPosForeColor = names.IndexOf((fieldPrefix ?? string.Empty) + "productposforecolor");
                FieldProductPosBackColor = names.IndexOf((fieldPrefix ?? string.Empty) + "productposbackcolor");
                FieldProductPosSortOrder = names.IndexOf((fieldPrefix ?? string.Empty) + "productpossortorder");
                FieldProductMinPrice = names.IndexOf((fieldPrefix ?? string.Empty) + "productminprice");
                // This lookup and the next one use names that start with neither "fld" nor
                // "product". Only the prefix, if any, is placed in front.
                FieldPosAllowDiscount = names.IndexOf((fieldPrefix ?? string.Empty) + "posallowdiscount");
                FieldIgnoreVariableMeasure = names.IndexOf((fieldPrefix ?? string.Empty) + "ignorevariablemeasure");
                FieldProductGLCode = names.IndexOf((fieldPrefix ?? string.Empty) + "productglcode");
                FieldfldMSARoastCombiOvenGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsaroastcombiovengradeid");
                FieldfldMSASousVideDicedGradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsasousvidedicedgradeid");
                FieldfldMSARoastCold2GradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsaroastcold2gradeid");
                FieldfldMSARoastCold10GradeID = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmsaroastcold10gradeid");
                // Like every other lookup, a query that omits this column leaves the position at
                // -1 without raising an error. Any code that reads it must handle the missing
                // case.
                FieldfldModifiedDate = names.IndexOf((fieldPrefix ?? string.Empty) + "fldmodifieddate");
                FieldfldProductCartonTareWeight = names.IndexOf((fieldPrefix ?? string.Empty) + "fldproductcartontareweight");
                FieldIntegrationSystemProductSource = names.IndexOf((fieldPrefix ?? string.Empty) + "integrationsystemproductsource");
                // After the constructor finishes, the instance holds only integers and keeps no
                // reference to the reader. It can outlive the reader, but its positions still
                // describe only that reader's column layout.
                FieldIntegrationSystemProductID = names.IndexOf((fieldPrefix ?? string.Empty) + "integrationsystemproductid");
                
            }
        }

        /// <summary>
        /// Counts of rows affected by an operation, split by kind. Because it is a struct with
        /// readonly fields, a copy cannot be changed after construction. default(Changes) has every
        /// count, including Total, at zero.
        /// </summary>
        public struct Changes {

            /// <summary>
            /// Total is computed once in the constructor from the other three counts and is not
            /// recalculated. It always equals the sum passed in at construction.
            /// </summary>
            public readonly int Total;
            public readonly int Inserted;
            public readonly int Updated;
            public readonly int Deleted;

            /// <summary>
            /// The counts are stored as given, with no range check. A negative argument is kept and
            /// lowers Total. For example, (5, 0, -1) gives a Total of 4.
            /// </summary>
            public Changes(int insertedCount, int updatedCount, int deletedCount) {
                // Total is set before the three parts, but the order has no effect because it uses
                // the arguments rather than the fields. Example: Changes(2, 3, 1) gives Inserted
                // 2, Updated 3, Deleted 1 and Total 6.
                Total = insertedCount + updatedCount + deletedCount;
                Inserted = insertedCount;
                Updated = updatedCount;
                Deleted = deletedCount;
            }
        }

        #endregion
    }
}
