/*
 * Copies the product's pending field values into the ordinal parameters of prepared SQL commands
 * for insert, update and delete, and raises change notifications for bound consumers. The insert
 * and update fillers write the same 110 values in the same order, positions 0 through 109. Each
 * command must therefore declare its parameters in exactly that order. The delete filler writes
 * only position 0, the product code. No method here creates parameters: the caller builds the
 * command and adds its parameters, calls the matching filler, then executes, and values that hold
 * null are sent as DBNull.Value so the database stores NULL.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        #region NotifyProperty

        /// <summary>
        /// Raises PropertyChanged with the given name. The null-conditional invoke makes the call a
        /// no-op when no handler is attached, so setters can call it before any binding exists. The
        /// name is passed through unchanged; by the INotifyPropertyChanged convention, a null or
        /// empty name tells listeners that all properties changed.
        /// </summary>
        protected void RaisePropertyChanged(String propertyName)
        {
            // The null-conditional operator reads the event delegate once before invoking it. If
            // another thread removes the last handler between the check and the call, this cannot
            // throw a NullReferenceException.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Insert / Update / Delete Command

        /// <summary>
        /// Fills all 110 positional parameters of an insert command from the object's _param
        /// fields. Each line only overwrites Value on a parameter the caller already added, so one
        /// prepared command can be reused for many products by calling this before each execute.
        /// The name, type and size of each parameter stay as the caller defined them.
        /// </summary>
        protected void SetParamsInsert(SqlCommand cmd)
        {
            // Positions 0 to 3 are assigned without DBNull substitution, so whatever the field
            // holds is passed unchanged. ADO.NET treats a parameter whose Value is a null
            // reference as not supplied rather than as SQL NULL, unlike the DBNull.Value used for
            // most later positions.
            cmd.Parameters[0].Value = _paramfldProductCode;
            cmd.Parameters[1].Value = _paramfldProductEANBarcode;
            cmd.Parameters[2].Value = _paramfldProductGeneralStatement;
            cmd.Parameters[3].Value = _paramfldProductDescription;
            // Nullable values are boxed to Object first so that ?? can mix them with DBNull.Value.
            // A nullable holding no value boxes to a null reference. Example: an unset fixed
            // weight boxes to null, so DBNull.Value is sent and the column gets SQL NULL. A fixed
            // weight of 2.5 boxes to 2.5 and is sent as is.
            cmd.Parameters[4].Value = (Object)_paramfldProductFixWeight ?? DBNull.Value;
            cmd.Parameters[5].Value = (Object)_paramfldProductMinWeight ?? DBNull.Value;
            cmd.Parameters[6].Value = (Object)_paramfldProductMaxWeight ?? DBNull.Value;
            cmd.Parameters[7].Value = (Object)_paramfldProductMSAGrade ?? DBNull.Value;
            cmd.Parameters[8].Value = (Object)_paramfldProductHungStyle ?? DBNull.Value;
            // Positions 9 to 16 go back to direct assignment like 0 to 3. The insert sends
            // whatever these fields currently hold, including whatever they were left at if never
            // set, and no null conversion takes place.
            cmd.Parameters[9].Value = _paramfldMSAGrillGradeID;
            cmd.Parameters[10].Value = _paramfldMSACornGradeID;
            cmd.Parameters[11].Value = _paramfldMSARoastGradeID;
            cmd.Parameters[12].Value = _paramfldMSAStirFryGradeID;
            cmd.Parameters[13].Value = _paramfldMSASlowCookGradeID;
            cmd.Parameters[14].Value = _paramfldMSAThinSliceGradeID;
            cmd.Parameters[15].Value = _paramfldProductActive;
            cmd.Parameters[16].Value = _paramfldProductEnterPieces;
            // Position 17 resumes the null-to-DBNull pattern. Position 18 is the only other direct
            // assignment in this stretch, and from 19 onward the conversion applies again until
            // 86.
            cmd.Parameters[17].Value = (Object)_paramfldProductPrice ?? DBNull.Value;
            cmd.Parameters[18].Value = _paramfldProductUseExpiry;
            cmd.Parameters[19].Value = (Object)_paramfldProductTareWeight ?? DBNull.Value;
            cmd.Parameters[20].Value = (Object)_paramfldProductTypeID ?? DBNull.Value;
            cmd.Parameters[21].Value = (Object)_paramfldProductTax ?? DBNull.Value;
            cmd.Parameters[22].Value = (Object)_paramfldProductWeightBase ?? DBNull.Value;
            cmd.Parameters[23].Value = (Object)_paramfldSpecieCode ?? DBNull.Value;
            cmd.Parameters[24].Value = (Object)_paramfldProductPackage ?? DBNull.Value;
            cmd.Parameters[25].Value = (Object)_paramfldProductGrade ?? DBNull.Value;
            cmd.Parameters[26].Value = (Object)_paramfldProductAccountingCode ?? DBNull.Value;
            // Positions 49 to 60 use the same conversion. Only a null becomes SQL NULL, so empty
            // or zero values pass through as they are and are stored as such rather than as NULL.
            cmd.Parameters[27].Value = (Object)_paramfldProductMinLevel ?? DBNull.Value;
            cmd.Parameters[28].Value = (Object)_paramfldProductValue ?? DBNull.Value;
            cmd.Parameters[29].Value = (Object)_paramfldProductLevel ?? DBNull.Value;
            cmd.Parameters[30].Value = (Object)_paramfldProductPieces ?? DBNull.Value;
            cmd.Parameters[31].Value = (Object)_paramfldProductMinLevel2 ?? DBNull.Value;
            cmd.Parameters[32].Value = (Object)_paramfldProductMaxLevel ?? DBNull.Value;
            cmd.Parameters[33].Value = (Object)_paramfldProductLevelDays ?? DBNull.Value;
            cmd.Parameters[34].Value = (Object)_paramfldProductLevelDays2 ?? DBNull.Value;
            cmd.Parameters[35].Value = (Object)_paramfldProductLastPrint ?? DBNull.Value;
            cmd.Parameters[36].Value = (Object)_paramfldProductTriger ?? DBNull.Value;
            cmd.Parameters[37].Value = (Object)_paramfldProductLastWarning ?? DBNull.Value;
            cmd.Parameters[38].Value = (Object)_paramfldProductMaxLevel2 ?? DBNull.Value;
            cmd.Parameters[39].Value = (Object)_paramfldProductLevelWeight ?? DBNull.Value;
            cmd.Parameters[40].Value = (Object)_paramfldProductCounter ?? DBNull.Value;
            cmd.Parameters[41].Value = (Object)_paramfldProductShelfSize ?? DBNull.Value;
            cmd.Parameters[42].Value = (Object)_paramfldProductPicked ?? DBNull.Value;
            cmd.Parameters[43].Value = (Object)_paramfldProductLocationID ?? DBNull.Value;
            cmd.Parameters[44].Value = (Object)_paramfldProductCustCode ?? DBNull.Value;
            cmd.Parameters[45].Value = (Object)_paramfldProductNonInventory ?? DBNull.Value;
            cmd.Parameters[46].Value = (Object)_paramfldProductPackets ?? DBNull.Value;
            cmd.Parameters[47].Value = (Object)_paramfldProductPacked ?? DBNull.Value;
            cmd.Parameters[48].Value = (Object)_paramfldProductPackedWeight ?? DBNull.Value;
            cmd.Parameters[49].Value = (Object)_paramfldProductNutritionAllergens ?? DBNull.Value;
            cmd.Parameters[50].Value = (Object)_paramfldProductNutritionIngredients ?? DBNull.Value;
            cmd.Parameters[51].Value = (Object)_paramfldProductNutritionPotassium ?? DBNull.Value;
            cmd.Parameters[52].Value = (Object)_paramfldProductNutritionSodium ?? DBNull.Value;
            cmd.Parameters[53].Value = (Object)_paramfldProductNutritionSugars ?? DBNull.Value;
            cmd.Parameters[54].Value = (Object)_paramfldProductNutritionCarbTotal ?? DBNull.Value;
            cmd.Parameters[55].Value = (Object)_paramfldProductNutritionFat ?? DBNull.Value;
            cmd.Parameters[56].Value = (Object)_paramfldProductNutritionFatTotal ?? DBNull.Value;
            cmd.Parameters[57].Value = (Object)_paramfldProductNutritionProtein ?? DBNull.Value;
            cmd.Parameters[58].Value = (Object)_paramfldProductNutritionEnergy ?? DBNull.Value;
            cmd.Parameters[59].Value = (Object)_paramfldProductNutritionSize ?? DBNull.Value;
            cmd.Parameters[60].Value = (Object)_paramfldProductNutritionServes ?? DBNull.Value;
            cmd.Parameters[61].Value = (Object)_paramfldProductCategoryID ?? DBNull.Value;
            cmd.Parameters[62].Value = (Object)_paramfldProductCustom1 ?? DBNull.Value;
            cmd.Parameters[63].Value = (Object)_paramfldProductCustom2 ?? DBNull.Value;
            cmd.Parameters[64].Value = (Object)_paramfldProductCustom3 ?? DBNull.Value;
            cmd.Parameters[65].Value = (Object)_paramfldProductCustomText1 ?? DBNull.Value;
            cmd.Parameters[66].Value = (Object)_paramfldProductCustomText2 ?? DBNull.Value;
            cmd.Parameters[67].Value = (Object)_paramfldProductRetailReadyPackage ?? DBNull.Value;
            cmd.Parameters[68].Value = (Object)_paramfldPriceRetailCost ?? DBNull.Value;
            cmd.Parameters[69].Value = (Object)_paramfldPriceRetailPrice1 ?? DBNull.Value;
            cmd.Parameters[70].Value = (Object)_paramfldPriceRetailPrice2 ?? DBNull.Value;
            cmd.Parameters[71].Value = (Object)_paramfldPriceRetailPrice3 ?? DBNull.Value;
            cmd.Parameters[72].Value = (Object)_paramfldPriceRetailPrice4 ?? DBNull.Value;
            cmd.Parameters[73].Value = (Object)_paramfldPriceRetailPrice5 ?? DBNull.Value;
            cmd.Parameters[74].Value = (Object)_paramfldPriceRetailPrice6 ?? DBNull.Value;
            cmd.Parameters[75].Value = (Object)_paramfldProductRetailReadyDescription ?? DBNull.Value;
            cmd.Parameters[76].Value = (Object)_paramfldProductPickedTarget ?? DBNull.Value;
            cmd.Parameters[77].Value = (Object)_paramfldProductPickedTargetWeight ?? DBNull.Value;
            cmd.Parameters[78].Value = (Object)_paramfldProductRetailReadyFixWeight ?? DBNull.Value;
            cmd.Parameters[79].Value = (Object)_paramfldProductPiecesDependent ?? DBNull.Value;
            // Retail prices 1 to 6 sit at positions 69 to 74, but prices 7 to 10 sit at 80 to 83.
            // The numbering in the field names does not follow the parameter index, so check the
            // index rather than the name when matching values to the command text.
            cmd.Parameters[80].Value = (Object)_paramfldPriceRetailPrice7 ?? DBNull.Value;
            cmd.Parameters[81].Value = (Object)_paramfldPriceRetailPrice8 ?? DBNull.Value;
            cmd.Parameters[82].Value = (Object)_paramfldPriceRetailPrice9 ?? DBNull.Value;
            cmd.Parameters[83].Value = (Object)_paramfldPriceRetailPrice10 ?? DBNull.Value;
            cmd.Parameters[84].Value = (Object)_paramfldProductHideReplenishment ?? DBNull.Value;
            cmd.Parameters[85].Value = (Object)_paramfldProductWarningDays ?? DBNull.Value;
            // Positions 86 and 87 break the pattern of their neighbours and are assigned directly,
            // so a null in these fields is not converted to DBNull.Value.
            cmd.Parameters[86].Value = _paramfldMSAShabuShabuGradeID;
            cmd.Parameters[87].Value = _paramfldMSAYakinikuGradeID;
            cmd.Parameters[88].Value = (Object)_paramfldProductFrozen ?? DBNull.Value;
            cmd.Parameters[89].Value = (Object)_paramfldProductExport ?? DBNull.Value;
            cmd.Parameters[90].Value = (Object)_paramfldProductCustom4 ?? DBNull.Value;
            cmd.Parameters[91].Value = (Object)_paramfldProductCustom5 ?? DBNull.Value;
            // From position 92 the field names drop the fld segment, but the mapping stays purely
            // positional. Only the index decides which SQL parameter receives each value;
            // parameter names play no part here.
            cmd.Parameters[92].Value = (Object)_paramProductIsSynch ?? DBNull.Value;
            cmd.Parameters[93].Value = (Object)_paramProductLabel ?? DBNull.Value;
            cmd.Parameters[94].Value = (Object)_paramProductPrice2 ?? DBNull.Value;
            cmd.Parameters[95].Value = (Object)_paramProductPosForeColor ?? DBNull.Value;
            cmd.Parameters[96].Value = (Object)_paramProductPosBackColor ?? DBNull.Value;
            cmd.Parameters[97].Value = (Object)_paramProductPosSortOrder ?? DBNull.Value;
            cmd.Parameters[98].Value = (Object)_paramProductMinPrice ?? DBNull.Value;
            // Position 99 is assigned directly, and position 100 onward resumes the DBNull
            // conversion for the rest of the list.
            cmd.Parameters[99].Value = _paramPosAllowDiscount;
            cmd.Parameters[100].Value = (Object)_paramIgnoreVariableMeasure ?? DBNull.Value;
            cmd.Parameters[101].Value = (Object)_paramProductGLCode ?? DBNull.Value;
            cmd.Parameters[102].Value = (Object)_paramfldMSARoastCombiOvenGradeID ?? DBNull.Value;
            cmd.Parameters[103].Value = (Object)_paramfldMSASousVideDicedGradeID ?? DBNull.Value;
            cmd.Parameters[104].Value = (Object)_paramfldMSARoastCold2GradeID ?? DBNull.Value;
            cmd.Parameters[105].Value = (Object)_paramfldMSARoastCold10GradeID ?? DBNull.Value;
            // The modified date is sent exactly as it was set on the object, and nothing in this
            // method stamps the current time. If the field holds null, the row receives NULL at
            // this position.
            cmd.Parameters[106].Value = (Object)_paramfldModifiedDate ?? DBNull.Value;
            cmd.Parameters[107].Value = (Object)_paramfldProductCartonTareWeight ?? DBNull.Value;
            cmd.Parameters[108].Value = (Object)_paramIntegrationSystemProductSource ?? DBNull.Value;
            // Position 109 is the last one written. A command with fewer than 110 parameters makes
            // the indexer throw partway through, after the earlier positions have already been
            // assigned. Parameters beyond 109 keep whatever Value they already had.
            cmd.Parameters[109].Value = (Object)_paramIntegrationSystemProductID ?? DBNull.Value;
        }
        /// <summary>
        /// Writes the same 110 positions as SetParamsInsert, with the same direct or DBNull
        /// handling per index, so the update command must use the identical parameter order. Any
        /// change to one list, such as adding a column or moving an index, must be mirrored in the
        /// other list and in both command texts. Otherwise values land in the wrong columns, with
        /// no error whenever their types happen to convert.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand cmd)
        {
            // Position 0 carries the product code here, as in the insert. This method sets only
            // values, so whether the update command also uses this position to select the row
            // depends on its command text.
            cmd.Parameters[0].Value = _paramfldProductCode;
            cmd.Parameters[1].Value = _paramfldProductEANBarcode;
            cmd.Parameters[2].Value = _paramfldProductGeneralStatement;
            cmd.Parameters[3].Value = _paramfldProductDescription;
            cmd.Parameters[4].Value = (Object)_paramfldProductFixWeight ?? DBNull.Value;
            cmd.Parameters[5].Value = (Object)_paramfldProductMinWeight ?? DBNull.Value;
            cmd.Parameters[6].Value = (Object)_paramfldProductMaxWeight ?? DBNull.Value;
            cmd.Parameters[7].Value = (Object)_paramfldProductMSAGrade ?? DBNull.Value;
            cmd.Parameters[8].Value = (Object)_paramfldProductHungStyle ?? DBNull.Value;
            cmd.Parameters[9].Value = _paramfldMSAGrillGradeID;
            cmd.Parameters[10].Value = _paramfldMSACornGradeID;
            cmd.Parameters[11].Value = _paramfldMSARoastGradeID;
            cmd.Parameters[12].Value = _paramfldMSAStirFryGradeID;
            cmd.Parameters[13].Value = _paramfldMSASlowCookGradeID;
            cmd.Parameters[14].Value = _paramfldMSAThinSliceGradeID;
            cmd.Parameters[15].Value = _paramfldProductActive;
            cmd.Parameters[16].Value = _paramfldProductEnterPieces;
            cmd.Parameters[17].Value = (Object)_paramfldProductPrice ?? DBNull.Value;
            cmd.Parameters[18].Value = _paramfldProductUseExpiry;
            cmd.Parameters[19].Value = (Object)_paramfldProductTareWeight ?? DBNull.Value;
            cmd.Parameters[20].Value = (Object)_paramfldProductTypeID ?? DBNull.Value;
            cmd.Parameters[21].Value = (Object)_paramfldProductTax ?? DBNull.Value;
            cmd.Parameters[22].Value = (Object)_paramfldProductWeightBase ?? DBNull.Value;
            cmd.Parameters[23].Value = (Object)_paramfldSpecieCode ?? DBNull.Value;
            cmd.Parameters[24].Value = (Object)_paramfldProductPackage ?? DBNull.Value;
            cmd.Parameters[25].Value = (Object)_paramfldProductGrade ?? DBNull.Value;
            cmd.Parameters[26].Value = (Object)_paramfldProductAccountingCode ?? DBNull.Value;
            cmd.Parameters[27].Value = (Object)_paramfldProductMinLevel ?? DBNull.Value;
            cmd.Parameters[28].Value = (Object)_paramfldProductValue ?? DBNull.Value;
            cmd.Parameters[29].Value = (Object)_paramfldProductLevel ?? DBNull.Value;
            cmd.Parameters[30].Value = (Object)_paramfldProductPieces ?? DBNull.Value;
            cmd.Parameters[31].Value = (Object)_paramfldProductMinLevel2 ?? DBNull.Value;
            cmd.Parameters[32].Value = (Object)_paramfldProductMaxLevel ?? DBNull.Value;
            cmd.Parameters[33].Value = (Object)_paramfldProductLevelDays ?? DBNull.Value;
            cmd.Parameters[34].Value = (Object)_paramfldProductLevelDays2 ?? DBNull.Value;
            cmd.Parameters[35].Value = (Object)_paramfldProductLastPrint ?? DBNull.Value;
            cmd.Parameters[36].Value = (Object)_paramfldProductTriger ?? DBNull.Value;
            cmd.Parameters[37].Value = (Object)_paramfldProductLastWarning ?? DBNull.Value;
            cmd.Parameters[38].Value = (Object)_paramfldProductMaxLevel2 ?? DBNull.Value;
            cmd.Parameters[39].Value = (Object)_paramfldProductLevelWeight ?? DBNull.Value;
            cmd.Parameters[40].Value = (Object)_paramfldProductCounter ?? DBNull.Value;
            cmd.Parameters[41].Value = (Object)_paramfldProductShelfSize ?? DBNull.Value;
            cmd.Parameters[42].Value = (Object)_paramfldProductPicked ?? DBNull.Value;
            cmd.Parameters[43].Value = (Object)_paramfldProductLocationID ?? DBNull.Value;
            cmd.Parameters[44].Value = (Object)_paramfldProductCustCode ?? DBNull.Value;
            cmd.Parameters[45].Value = (Object)_paramfldProductNonInventory ?? DBNull.Value;
            cmd.Parameters[46].Value = (Object)_paramfldProductPackets ?? DBNull.Value;
            cmd.Parameters[47].Value = (Object)_paramfldProductPacked ?? DBNull.Value;
            cmd.Parameters[48].Value = (Object)_paramfldProductPackedWeight ?? DBNull.Value;
            cmd.Parameters[49].Value = (Object)_paramfldProductNutritionAllergens ?? DBNull.Value;
            cmd.Parameters[50].Value = (Object)_paramfldProductNutritionIngredients ?? DBNull.Value;
            cmd.Parameters[51].Value = (Object)_paramfldProductNutritionPotassium ?? DBNull.Value;
            cmd.Parameters[52].Value = (Object)_paramfldProductNutritionSodium ?? DBNull.Value;
            cmd.Parameters[53].Value = (Object)_paramfldProductNutritionSugars ?? DBNull.Value;
            cmd.Parameters[54].Value = (Object)_paramfldProductNutritionCarbTotal ?? DBNull.Value;
            cmd.Parameters[55].Value = (Object)_paramfldProductNutritionFat ?? DBNull.Value;
            cmd.Parameters[56].Value = (Object)_paramfldProductNutritionFatTotal ?? DBNull.Value;
            cmd.Parameters[57].Value = (Object)_paramfldProductNutritionProtein ?? DBNull.Value;
            cmd.Parameters[58].Value = (Object)_paramfldProductNutritionEnergy ?? DBNull.Value;
            cmd.Parameters[59].Value = (Object)_paramfldProductNutritionSize ?? DBNull.Value;
            cmd.Parameters[60].Value = (Object)_paramfldProductNutritionServes ?? DBNull.Value;
            cmd.Parameters[61].Value = (Object)_paramfldProductCategoryID ?? DBNull.Value;
            cmd.Parameters[62].Value = (Object)_paramfldProductCustom1 ?? DBNull.Value;
            cmd.Parameters[63].Value = (Object)_paramfldProductCustom2 ?? DBNull.Value;
            cmd.Parameters[64].Value = (Object)_paramfldProductCustom3 ?? DBNull.Value;
            cmd.Parameters[65].Value = (Object)_paramfldProductCustomText1 ?? DBNull.Value;
            cmd.Parameters[66].Value = (Object)_paramfldProductCustomText2 ?? DBNull.Value;
            cmd.Parameters[67].Value = (Object)_paramfldProductRetailReadyPackage ?? DBNull.Value;
            cmd.Parameters[68].Value = (Object)_paramfldPriceRetailCost ?? DBNull.Value;
            cmd.Parameters[69].Value = (Object)_paramfldPriceRetailPrice1 ?? DBNull.Value;
            cmd.Parameters[70].Value = (Object)_paramfldPriceRetailPrice2 ?? DBNull.Value;
            cmd.Parameters[71].Value = (Object)_paramfldPriceRetailPrice3 ?? DBNull.Value;
            cmd.Parameters[72].Value = (Object)_paramfldPriceRetailPrice4 ?? DBNull.Value;
            cmd.Parameters[73].Value = (Object)_paramfldPriceRetailPrice5 ?? DBNull.Value;
            cmd.Parameters[74].Value = (Object)_paramfldPriceRetailPrice6 ?? DBNull.Value;
            cmd.Parameters[75].Value = (Object)_paramfldProductRetailReadyDescription ?? DBNull.Value;
            cmd.Parameters[76].Value = (Object)_paramfldProductPickedTarget ?? DBNull.Value;
            cmd.Parameters[77].Value = (Object)_paramfldProductPickedTargetWeight ?? DBNull.Value;
            cmd.Parameters[78].Value = (Object)_paramfldProductRetailReadyFixWeight ?? DBNull.Value;
            cmd.Parameters[79].Value = (Object)_paramfldProductPiecesDependent ?? DBNull.Value;
            cmd.Parameters[80].Value = (Object)_paramfldPriceRetailPrice7 ?? DBNull.Value;
            cmd.Parameters[81].Value = (Object)_paramfldPriceRetailPrice8 ?? DBNull.Value;
            cmd.Parameters[82].Value = (Object)_paramfldPriceRetailPrice9 ?? DBNull.Value;
            cmd.Parameters[83].Value = (Object)_paramfldPriceRetailPrice10 ?? DBNull.Value;
            cmd.Parameters[84].Value = (Object)_paramfldProductHideReplenishment ?? DBNull.Value;
            cmd.Parameters[85].Value = (Object)_paramfldProductWarningDays ?? DBNull.Value;
            cmd.Parameters[86].Value = _paramfldMSAShabuShabuGradeID;
            cmd.Parameters[87].Value = _paramfldMSAYakinikuGradeID;
            cmd.Parameters[88].Value = (Object)_paramfldProductFrozen ?? DBNull.Value;
            cmd.Parameters[89].Value = (Object)_paramfldProductExport ?? DBNull.Value;
            cmd.Parameters[90].Value = (Object)_paramfldProductCustom4 ?? DBNull.Value;
            cmd.Parameters[91].Value = (Object)_paramfldProductCustom5 ?? DBNull.Value;
            cmd.Parameters[92].Value = (Object)_paramProductIsSynch ?? DBNull.Value;
            cmd.Parameters[93].Value = (Object)_paramProductLabel ?? DBNull.Value;
            cmd.Parameters[94].Value = (Object)_paramProductPrice2 ?? DBNull.Value;
            cmd.Parameters[95].Value = (Object)_paramProductPosForeColor ?? DBNull.Value;
            cmd.Parameters[96].Value = (Object)_paramProductPosBackColor ?? DBNull.Value;
            cmd.Parameters[97].Value = (Object)_paramProductPosSortOrder ?? DBNull.Value;
            cmd.Parameters[98].Value = (Object)_paramProductMinPrice ?? DBNull.Value;
            cmd.Parameters[99].Value = _paramPosAllowDiscount;
            cmd.Parameters[100].Value = (Object)_paramIgnoreVariableMeasure ?? DBNull.Value;
            cmd.Parameters[101].Value = (Object)_paramProductGLCode ?? DBNull.Value;
            cmd.Parameters[102].Value = (Object)_paramfldMSARoastCombiOvenGradeID ?? DBNull.Value;
            cmd.Parameters[103].Value = (Object)_paramfldMSASousVideDicedGradeID ?? DBNull.Value;
            cmd.Parameters[104].Value = (Object)_paramfldMSARoastCold2GradeID ?? DBNull.Value;
            cmd.Parameters[105].Value = (Object)_paramfldMSARoastCold10GradeID ?? DBNull.Value;
            cmd.Parameters[106].Value = (Object)_paramfldModifiedDate ?? DBNull.Value;
            cmd.Parameters[107].Value = (Object)_paramfldProductCartonTareWeight ?? DBNull.Value;
            cmd.Parameters[108].Value = (Object)_paramIntegrationSystemProductSource ?? DBNull.Value;
            cmd.Parameters[109].Value = (Object)_paramIntegrationSystemProductID ?? DBNull.Value;
        }
        /// <summary>
        /// Fills the one parameter a delete command needs: position 0 gets the product code, so the
        /// delete command must declare the code as its first parameter. Any further parameters on
        /// that command are left untouched. A command with no parameters makes the indexer throw.
        /// </summary>
        protected void SetParamsDelete(SqlCommand cmd)
        {
            // Assigned directly, as in the other two fillers. The same product code field feeds
            // position 0 of all three commands, so it must hold the intended product's code before
            // any of them is filled.
            cmd.Parameters[0].Value = _paramfldProductCode;
        }
        #endregion
    }
}
