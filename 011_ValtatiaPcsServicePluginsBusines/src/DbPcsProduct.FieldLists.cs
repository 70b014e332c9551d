/*
 * Holds the column metadata for product rows, set once in a static constructor. Three
 * position-aligned arrays are filled: bracket-escaped column names, maximum lengths and
 * precisions. Entry i of each array describes the same column. The most-used limits are also
 * copied into named fields so callers can use them without an index. Warning 1591 (missing XML
 * comments on public members) is turned off for the file, since the generated members have no doc
 * comments.
 */
#pragma warning disable 1591

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    #region Using">
    using System.ComponentModel;
    using System.Data.SqlClient;
    using PlantControlSystem.Service.DataContracts;
    #endregion

    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// The runtime runs a static constructor once, before the type's first use, so every
        /// instance and static caller sees these arrays already filled. Editing a column means
        /// changing all three arrays at the same position, plus the matching named field if there
        /// is one.
        /// </summary>
        static DbPcsProduct()
        {
            // Square brackets are SQL Server identifier quoting, so these names can go straight
            // into a SELECT list. They hold the column order that the two arrays below rely on.
            EscapedSelectFields = new[] { "[fldProductCode]", "[fldProductEANBarcode]", "[fldProductGeneralStatement]", "[fldProductDescription]", "[fldProductFixWeight]", "[fldProductMinWeight]", "[fldProductMaxWeight]", "[fldProductMSAGrade]", "[fldProductHungStyle]", "[fldMSAGrillGradeID]", "[fldMSACornGradeID]", "[fldMSARoastGradeID]", "[fldMSAStirFryGradeID]", "[fldMSASlowCookGradeID]", "[fldMSAThinSliceGradeID]", "[fldProductActive]", "[fldProductEnterPieces]", "[fldProductPrice]", "[fldProductUseExpiry]", "[fldProductTareWeight]", "[fldProductTypeID]", "[fldProductTax]", "[fldProductWeightBase]", "[fldSpecieCode]", "[fldProductPackage]", "[fldProductGrade]", "[fldProductAccountingCode]", "[fldProductMinLevel]", "[fldProductValue]", "[fldProductLevel]", "[fldProductPieces]", "[fldProductMinLevel2]", "[fldProductMaxLevel]", "[fldProductLevelDays]", "[fldProductLevelDays2]", "[fldProductLastPrint]", "[fldProductTriger]", "[fldProductLastWarning]", "[fldProductMaxLevel2]", "[fldProductLevelWeight]", "[fldProductCounter]", "[fldProductShelfSize]", "[fldProductPicked]", "[fldProductLocationID]", "[fldProductCustCode]", "[fldProductNonInventory]", "[fldProductPackets]", "[fldProductPacked]", "[fldProductPackedWeight]", "[fldProductNutritionAllergens]", "[fldProductNutritionIngredients]", "[fldProductNutritionPotassium]", "[fldProductNutritionSodium]", "[fldProductNutritionSugars]", "[fldProductNutritionCarbTotal]", "[fldProductNutritionFat]", "[fldProductNutritionFatTotal]", "[fldProductNutritionProtein]", "[fldProductNutritionEnergy]", "[fldProductNutritionSize]", "[fldProductNutritionServes]", "[fldProductCategoryID]", "[fldProductCustom1]", "[fldProductCustom2]", "[fldProductCustom3]", "[fldProductCustomText1]", "[fldProductCustomText2]", "[fldProductRetailReadyPackage]", "[fldPriceRetailCost]", "[fldPriceRetailPrice1]", "[fldPriceRetailPrice2]", "[fldPriceRetailPrice3]", "[fldPriceRetailPrice4]", "[fldPriceRetailPrice5]", "[fldPriceRetailPrice6]", "[fldProductRetailReadyDescription]", "[fldProductPickedTarget]", "[fldProductPickedTargetWeight]", "[fldProductRetailReadyFixWeight]", "[fldProductPiecesDependent]", "[fldPriceRetailPrice7]", "[fldPriceRetailPrice8]", "[fldPriceRetailPrice9]", "[fldPriceRetailPrice10]", "[fldProductHideReplenishment]", "[fldProductWarningDays]", "[fldMSAShabuShabuGradeID]", "[fldMSAYakinikuGradeID]", "[fldProductFrozen]", "[fldProductExport]", "[fldProductCustom4]", "[fldProductCustom5]", "[ProductIsSynch]", "[ProductLabel]", "[ProductPrice2]", "[ProductPosForeColor]", "[ProductPosBackColor]", "[ProductPosSortOrder]", "[ProductMinPrice]", "[PosAllowDiscount]", "[IgnoreVariableMeasure]", "[ProductGLCode]", "[fldMSARoastCombiOvenGradeID]", "[fldMSASousVideDicedGradeID]", "[fldMSARoastCold2GradeID]", "[fldMSARoastCold10GradeID]", "[fldModifiedDate]", "[fldProductCartonTareWeight]" };
            // Each entry is the length limit of the column at the same position, with null where
            // no length is recorded. For example, position 0 is [fldProductCode] with 25, and
            // position 8 is [fldProductHungStyle] with 2, matching the named fields set below.
            // Inserting or removing a column without updating this array shifts every later limit
            // onto the wrong column.
            FieldLengths = new int?[] { 25, null, null, null, null, null, null, null, 2, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 20, 20, 50, null, null, null, null, null, null, 7, 7, null, null, null, null, null, null, null, null, null, 50, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 50, 50, 50, 50, 50, 20, null, null, null, null, null, null, null, 200, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 50, 50, null, 255, 18, 6, 6, null, 18, null, null, 50, null, null, null, null, null, 18 };
            // The only non-null entries line up with ProductPrice2, ProductMinPrice and
            // fldProductCartonTareWeight. Each of those also has length 18 in the array above.
            FieldPrecisions = new int?[] { null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, null, null, null, 4, null, null, null, null, null, null, null, null, 4 };
            // These named fields repeat values already stored by position in FieldLengths, so the
            // two must be kept equal by hand. A change to one without the other leaves two
            // different limits for the same column.
            FieldLength_fldProductCode = 25;
            FieldLength_fldProductHungStyle = 2;
            FieldLength_fldProductPackage = 20;
            FieldLength_fldProductGrade = 20;
            FieldLength_fldProductAccountingCode = 50;
            FieldLength_fldProductLevelDays = 7;
            FieldLength_fldProductLevelDays2 = 7;
            FieldLength_fldProductCustCode = 50;
            FieldLength_fldProductCustom1 = 50;
            FieldLength_fldProductCustom2 = 50;
            FieldLength_fldProductCustom3 = 50;
            FieldLength_fldProductCustomText1 = 50;
            FieldLength_fldProductCustomText2 = 50;
            FieldLength_fldProductRetailReadyPackage = 20;
            FieldLength_fldProductRetailReadyDescription = 200;
            FieldLength_fldProductCustom4 = 50;
            FieldLength_fldProductCustom5 = 50;
            FieldLength_ProductLabel = 255;
            // ProductPrice2, ProductMinPrice and fldProductCartonTareWeight each get both a length
            // of 18 and a precision of 4. These are the only columns whose precision is also
            // published as a named field.
            FieldLength_ProductPrice2 = 18;
            // Matches the 4 stored for ProductPrice2 in FieldPrecisions. It must change together
            // with that entry.
            FieldPrecision_ProductPrice2 = 4;
            FieldLength_ProductPosForeColor = 6;
            FieldLength_ProductPosBackColor = 6;
            FieldLength_ProductMinPrice = 18;
            FieldPrecision_ProductMinPrice = 4;
            FieldLength_ProductGLCode = 50;
            FieldLength_fldProductCartonTareWeight = 18;
            FieldPrecision_fldProductCartonTareWeight = 4;
        }
    }
}
