/*
 * Copies a product entity's field values into the parameters of SqlCommand objects for inserting,
 * updating and deleting a product row, and raises property-change notifications for listeners.
 * Each setter writes by position, not by parameter name, so the caller must supply a command whose
 * parameter collection is already built in exactly the order these methods assume. Insert and
 * update fill positions 0 through 107 with the same fields in the same sequence, while delete
 * fills only position 0 with the product code. Nullable values are turned into DBNull.Value so
 * ADO.NET sends SQL NULL rather than leaving a parameter without a value. The setters only assign
 * values and never execute the command themselves.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.Garronor.Database.PCS
{
    public partial class DbPcsProduct : INotifyPropertyChanged
    {
        
        #region INotifyPropertyChanged Members

		/// <summary>
		/// Passes the given name unchanged inside a new PropertyChangedEventArgs, with this
		/// instance as the sender, so the name must match the public property for bindings to
		/// react. By the standard convention, a null or empty name tells listeners that all
		/// properties changed.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			// With no handlers attached the event is null and the method returns without doing
			// anything; invoking a null delegate would throw NullReferenceException, which this
			// check prevents.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

        #endregion

        #region Entity setters

        /// <summary>
        /// Fills an insert command positionally: index N of cmd.Parameters receives the Nth field
        /// in the sequence below, from the product code at 0 to the carton tare weight at 107. The
        /// command must contain at least 108 parameters declared in this same order. A shorter
        /// collection makes the indexer throw, and a reordered one sends values to the wrong
        /// parameters without any error.
        /// </summary>
        protected void SetParamsInsert(SqlCommand cmd)
        {
            
        
            // The first four fields, like several ID and flag fields further down, are assigned
            // without the DBNull fallback, so whatever those fields hold is passed to the
            // parameter as it stands.
            cmd.Parameters[0].Value = this._paramfldProductCode;
            cmd.Parameters[1].Value = this._paramfldProductEANBarcode;
            cmd.Parameters[2].Value = this._paramfldProductGeneralStatement;
            cmd.Parameters[3].Value = this._paramfldProductDescription;
            // Casting to object boxes the field. When a nullable field has no value, the box is a
            // null reference, and ?? replaces it with DBNull.Value so the database receives NULL.
            // For example, with no fixed weight set, parameter 4 gets DBNull.Value; with a weight
            // set, the boxed weight is sent.
            cmd.Parameters[4].Value = (object)this._paramfldProductFixWeight ?? DBNull.Value;
            cmd.Parameters[5].Value = (object)this._paramfldProductMinWeight ?? DBNull.Value;
            cmd.Parameters[6].Value = (object)this._paramfldProductMaxWeight ?? DBNull.Value;
            cmd.Parameters[7].Value = (object)this._paramfldProductMSAGrade ?? DBNull.Value;
            cmd.Parameters[8].Value = (object)this._paramfldProductHungStyle ?? DBNull.Value;
            // Positions 9 through 16 take their fields directly with no null substitution. These
            // are the grill, corn, roast, stir-fry, slow-cook and thin-slice grade IDs, followed
            // by the active and enter-pieces values.
            cmd.Parameters[9].Value = this._paramfldMSAGrillGradeID;
            cmd.Parameters[10].Value = this._paramfldMSACornGradeID;
            cmd.Parameters[11].Value = this._paramfldMSARoastGradeID;
            cmd.Parameters[12].Value = this._paramfldMSAStirFryGradeID;
            cmd.Parameters[13].Value = this._paramfldMSASlowCookGradeID;
            cmd.Parameters[14].Value = this._paramfldMSAThinSliceGradeID;
            cmd.Parameters[15].Value = this._paramfldProductActive;
            cmd.Parameters[16].Value = this._paramfldProductEnterPieces;
            // Position 18, use-expiry, is the only direct assignment between 17 and 85; every
            // other slot in that range uses the DBNull fallback.
            cmd.Parameters[17].Value = (object)this._paramfldProductPrice ?? DBNull.Value;
            cmd.Parameters[18].Value = this._paramfldProductUseExpiry;
            cmd.Parameters[19].Value = (object)this._paramfldProductTareWeight ?? DBNull.Value;
            cmd.Parameters[20].Value = (object)this._paramfldProductTypeID ?? DBNull.Value;
            cmd.Parameters[21].Value = (object)this._paramfldProductTax ?? DBNull.Value;
            cmd.Parameters[22].Value = (object)this._paramfldProductWeightBase ?? DBNull.Value;
            cmd.Parameters[23].Value = (object)this._paramfldSpecieCode ?? DBNull.Value;
            cmd.Parameters[24].Value = (object)this._paramfldProductPackage ?? DBNull.Value;
            cmd.Parameters[25].Value = (object)this._paramfldProductGrade ?? DBNull.Value;
            cmd.Parameters[26].Value = (object)this._paramfldProductAccountingCode ?? DBNull.Value;
            cmd.Parameters[27].Value = (object)this._paramfldProductMinLevel ?? DBNull.Value;
            cmd.Parameters[28].Value = (object)this._paramfldProductValue ?? DBNull.Value;
            cmd.Parameters[29].Value = (object)this._paramfldProductLevel ?? DBNull.Value;
            cmd.Parameters[30].Value = (object)this._paramfldProductPieces ?? DBNull.Value;
            cmd.Parameters[31].Value = (object)this._paramfldProductMinLevel2 ?? DBNull.Value;
            cmd.Parameters[32].Value = (object)this._paramfldProductMaxLevel ?? DBNull.Value;
            cmd.Parameters[33].Value = (object)this._paramfldProductLevelDays ?? DBNull.Value;
            cmd.Parameters[34].Value = (object)this._paramfldProductLevelDays2 ?? DBNull.Value;
            cmd.Parameters[35].Value = (object)this._paramfldProductLastPrint ?? DBNull.Value;
            cmd.Parameters[36].Value = (object)this._paramfldProductTriger ?? DBNull.Value;
            cmd.Parameters[37].Value = (object)this._paramfldProductLastWarning ?? DBNull.Value;
            cmd.Parameters[38].Value = (object)this._paramfldProductMaxLevel2 ?? DBNull.Value;
            cmd.Parameters[39].Value = (object)this._paramfldProductLevelWeight ?? DBNull.Value;
            cmd.Parameters[40].Value = (object)this._paramfldProductCounter ?? DBNull.Value;
            cmd.Parameters[41].Value = (object)this._paramfldProductShelfSize ?? DBNull.Value;
            cmd.Parameters[42].Value = (object)this._paramfldProductPicked ?? DBNull.Value;
            cmd.Parameters[43].Value = (object)this._paramfldProductLocationID ?? DBNull.Value;
            cmd.Parameters[44].Value = (object)this._paramfldProductCustCode ?? DBNull.Value;
            cmd.Parameters[45].Value = (object)this._paramfldProductNonInventory ?? DBNull.Value;
            cmd.Parameters[46].Value = (object)this._paramfldProductPackets ?? DBNull.Value;
            cmd.Parameters[47].Value = (object)this._paramfldProductPacked ?? DBNull.Value;
            cmd.Parameters[48].Value = (object)this._paramfldProductPackedWeight ?? DBNull.Value;
            cmd.Parameters[49].Value = (object)this._paramfldProductNutritionAllergens ?? DBNull.Value;
            cmd.Parameters[50].Value = (object)this._paramfldProductNutritionIngredients ?? DBNull.Value;
            cmd.Parameters[51].Value = (object)this._paramfldProductNutritionPotassium ?? DBNull.Value;
            cmd.Parameters[52].Value = (object)this._paramfldProductNutritionSodium ?? DBNull.Value;
            cmd.Parameters[53].Value = (object)this._paramfldProductNutritionSugars ?? DBNull.Value;
            cmd.Parameters[54].Value = (object)this._paramfldProductNutritionCarbTotal ?? DBNull.Value;
            cmd.Parameters[55].Value = (object)this._paramfldProductNutritionFat ?? DBNull.Value;
            cmd.Parameters[56].Value = (object)this._paramfldProductNutritionFatTotal ?? DBNull.Value;
            cmd.Parameters[57].Value = (object)this._paramfldProductNutritionProtein ?? DBNull.Value;
            cmd.Parameters[58].Value = (object)this._paramfldProductNutritionEnergy ?? DBNull.Value;
            cmd.Parameters[59].Value = (object)this._paramfldProductNutritionSize ?? DBNull.Value;
            cmd.Parameters[60].Value = (object)this._paramfldProductNutritionServes ?? DBNull.Value;
            cmd.Parameters[61].Value = (object)this._paramfldProductCategoryID ?? DBNull.Value;
            cmd.Parameters[62].Value = (object)this._paramfldProductCustom1 ?? DBNull.Value;
            cmd.Parameters[63].Value = (object)this._paramfldProductCustom2 ?? DBNull.Value;
            cmd.Parameters[64].Value = (object)this._paramfldProductCustom3 ?? DBNull.Value;
            cmd.Parameters[65].Value = (object)this._paramfldProductCustomText1 ?? DBNull.Value;
            cmd.Parameters[66].Value = (object)this._paramfldProductCustomText2 ?? DBNull.Value;
            cmd.Parameters[67].Value = (object)this._paramfldProductRetailReadyPackage ?? DBNull.Value;
            cmd.Parameters[68].Value = (object)this._paramfldPriceRetailCost ?? DBNull.Value;
            cmd.Parameters[69].Value = (object)this._paramfldPriceRetailPrice1 ?? DBNull.Value;
            cmd.Parameters[70].Value = (object)this._paramfldPriceRetailPrice2 ?? DBNull.Value;
            cmd.Parameters[71].Value = (object)this._paramfldPriceRetailPrice3 ?? DBNull.Value;
            cmd.Parameters[72].Value = (object)this._paramfldPriceRetailPrice4 ?? DBNull.Value;
            cmd.Parameters[73].Value = (object)this._paramfldPriceRetailPrice5 ?? DBNull.Value;
            cmd.Parameters[74].Value = (object)this._paramfldPriceRetailPrice6 ?? DBNull.Value;
            cmd.Parameters[75].Value = (object)this._paramfldProductRetailReadyDescription ?? DBNull.Value;
            cmd.Parameters[76].Value = (object)this._paramfldProductPickedTarget ?? DBNull.Value;
            cmd.Parameters[77].Value = (object)this._paramfldProductPickedTargetWeight ?? DBNull.Value;
            cmd.Parameters[78].Value = (object)this._paramfldProductRetailReadyFixWeight ?? DBNull.Value;
            cmd.Parameters[79].Value = (object)this._paramfldProductPiecesDependent ?? DBNull.Value;
            cmd.Parameters[80].Value = (object)this._paramfldPriceRetailPrice7 ?? DBNull.Value;
            cmd.Parameters[81].Value = (object)this._paramfldPriceRetailPrice8 ?? DBNull.Value;
            cmd.Parameters[82].Value = (object)this._paramfldPriceRetailPrice9 ?? DBNull.Value;
            cmd.Parameters[83].Value = (object)this._paramfldPriceRetailPrice10 ?? DBNull.Value;
            cmd.Parameters[84].Value = (object)this._paramfldProductHideReplenishment ?? DBNull.Value;
            cmd.Parameters[85].Value = (object)this._paramfldProductWarningDays ?? DBNull.Value;
            // Positions 86 and 87, the shabu-shabu and yakiniku grade IDs, go back to direct
            // assignment. The later grade IDs at 102 to 105 do fall back to DBNull.Value.
            cmd.Parameters[86].Value = this._paramfldMSAShabuShabuGradeID;
            cmd.Parameters[87].Value = this._paramfldMSAYakinikuGradeID;
            cmd.Parameters[88].Value = (object)this._paramfldProductFrozen ?? DBNull.Value;
            cmd.Parameters[89].Value = (object)this._paramfldProductExport ?? DBNull.Value;
            cmd.Parameters[90].Value = (object)this._paramfldProductCustom4 ?? DBNull.Value;
            cmd.Parameters[91].Value = (object)this._paramfldProductCustom5 ?? DBNull.Value;
            // From position 92 on, the fields use the _param prefix instead of _paramfld. The
            // order of these assignments, not the field names, decides which parameter each value
            // lands in.
            cmd.Parameters[92].Value = (object)this._paramProductIsSynch ?? DBNull.Value;
            cmd.Parameters[93].Value = (object)this._paramProductLabel ?? DBNull.Value;
            cmd.Parameters[94].Value = (object)this._paramProductPrice2 ?? DBNull.Value;
            cmd.Parameters[95].Value = (object)this._paramProductPosForeColor ?? DBNull.Value;
            cmd.Parameters[96].Value = (object)this._paramProductPosBackColor ?? DBNull.Value;
            cmd.Parameters[97].Value = (object)this._paramProductPosSortOrder ?? DBNull.Value;
            cmd.Parameters[98].Value = (object)this._paramProductMinPrice ?? DBNull.Value;
            // Position 99, the allow-discount field, is the last direct assignment in the insert
            // sequence; every slot after it uses the DBNull fallback.
            cmd.Parameters[99].Value = this._paramPosAllowDiscount;
            cmd.Parameters[100].Value = (object)this._paramIgnoreVariableMeasure ?? DBNull.Value;
            cmd.Parameters[101].Value = (object)this._paramProductGLCode ?? DBNull.Value;
            cmd.Parameters[102].Value = (object)this._paramfldMSARoastCombiOvenGradeID ?? DBNull.Value;
            cmd.Parameters[103].Value = (object)this._paramfldMSASousVideDicedGradeID ?? DBNull.Value;
            cmd.Parameters[104].Value = (object)this._paramfldMSARoastCold2GradeID ?? DBNull.Value;
            cmd.Parameters[105].Value = (object)this._paramfldMSARoastCold10GradeID ?? DBNull.Value;
            // The modified date at 106 is copied from the entity field like every other value. No
            // timestamp is generated here, so the database gets whatever the entity held when this
            // method runs, or NULL if it holds nothing.
            cmd.Parameters[106].Value = (object)this._paramfldModifiedDate ?? DBNull.Value;
            // Index 107 is the highest slot written. Adding a value means appending a parameter to
            // the command and adding a matching line at the same index both here and in
            // SetParamsUpdate.
            cmd.Parameters[107].Value = (object)this._paramfldProductCartonTareWeight ?? DBNull.Value;
            
        }

        /// <summary>
        /// Fills an update command with the same 108 positional assignments as SetParamsInsert,
        /// including the product code at index 0, so the two commands must share one parameter
        /// layout. The product code sits in the same collection as the other values, so which row
        /// is changed is decided by the command text the caller prepared, not by this method.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand cmd)
        {
            
            // A change to the order or count of assignments here must be mirrored in
            // SetParamsInsert, and the reverse. Nothing ties the two lists together or checks them
            // against the command's parameter names.
            cmd.Parameters[0].Value = this._paramfldProductCode;
            cmd.Parameters[1].Value = this._paramfldProductEANBarcode;
            cmd.Parameters[2].Value = this._paramfldProductGeneralStatement;
            cmd.Parameters[3].Value = this._paramfldProductDescription;
            // Nullable fields again use the object cast with ?? DBNull.Value. For example, a
            // missing min or max weight reaches the database as NULL rather than as any default
            // number.
            cmd.Parameters[4].Value = (object)this._paramfldProductFixWeight ?? DBNull.Value;
            cmd.Parameters[5].Value = (object)this._paramfldProductMinWeight ?? DBNull.Value;
            cmd.Parameters[6].Value = (object)this._paramfldProductMaxWeight ?? DBNull.Value;
            cmd.Parameters[7].Value = (object)this._paramfldProductMSAGrade ?? DBNull.Value;
            cmd.Parameters[8].Value = (object)this._paramfldProductHungStyle ?? DBNull.Value;
            // As in the insert setter, positions 0 to 3, 9 to 16, 18, 86, 87 and 99 are assigned
            // directly; every other position gets DBNull.Value when its field is null.
            cmd.Parameters[9].Value = this._paramfldMSAGrillGradeID;
            cmd.Parameters[10].Value = this._paramfldMSACornGradeID;
            cmd.Parameters[11].Value = this._paramfldMSARoastGradeID;
            cmd.Parameters[12].Value = this._paramfldMSAStirFryGradeID;
            cmd.Parameters[13].Value = this._paramfldMSASlowCookGradeID;
            cmd.Parameters[14].Value = this._paramfldMSAThinSliceGradeID;
            cmd.Parameters[15].Value = this._paramfldProductActive;
            cmd.Parameters[16].Value = this._paramfldProductEnterPieces;
            cmd.Parameters[17].Value = (object)this._paramfldProductPrice ?? DBNull.Value;
            cmd.Parameters[18].Value = this._paramfldProductUseExpiry;
            cmd.Parameters[19].Value = (object)this._paramfldProductTareWeight ?? DBNull.Value;
            cmd.Parameters[20].Value = (object)this._paramfldProductTypeID ?? DBNull.Value;
            cmd.Parameters[21].Value = (object)this._paramfldProductTax ?? DBNull.Value;
            cmd.Parameters[22].Value = (object)this._paramfldProductWeightBase ?? DBNull.Value;
            cmd.Parameters[23].Value = (object)this._paramfldSpecieCode ?? DBNull.Value;
            cmd.Parameters[24].Value = (object)this._paramfldProductPackage ?? DBNull.Value;
            cmd.Parameters[25].Value = (object)this._paramfldProductGrade ?? DBNull.Value;
            cmd.Parameters[26].Value = (object)this._paramfldProductAccountingCode ?? DBNull.Value;
            cmd.Parameters[27].Value = (object)this._paramfldProductMinLevel ?? DBNull.Value;
            cmd.Parameters[28].Value = (object)this._paramfldProductValue ?? DBNull.Value;
            cmd.Parameters[29].Value = (object)this._paramfldProductLevel ?? DBNull.Value;
            cmd.Parameters[30].Value = (object)this._paramfldProductPieces ?? DBNull.Value;
            cmd.Parameters[31].Value = (object)this._paramfldProductMinLevel2 ?? DBNull.Value;
            cmd.Parameters[32].Value = (object)this._paramfldProductMaxLevel ?? DBNull.Value;
            cmd.Parameters[33].Value = (object)this._paramfldProductLevelDays ?? DBNull.Value;
            cmd.Parameters[34].Value = (object)this._paramfldProductLevelDays2 ?? DBNull.Value;
            cmd.Parameters[35].Value = (object)this._paramfldProductLastPrint ?? DBNull.Value;
            cmd.Parameters[36].Value = (object)this._paramfldProductTriger ?? DBNull.Value;
            cmd.Parameters[37].Value = (object)this._paramfldProductLastWarning ?? DBNull.Value;
            cmd.Parameters[38].Value = (object)this._paramfldProductMaxLevel2 ?? DBNull.Value;
            cmd.Parameters[39].Value = (object)this._paramfldProductLevelWeight ?? DBNull.Value;
            cmd.Parameters[40].Value = (object)this._paramfldProductCounter ?? DBNull.Value;
            cmd.Parameters[41].Value = (object)this._paramfldProductShelfSize ?? DBNull.Value;
            cmd.Parameters[42].Value = (object)this._paramfldProductPicked ?? DBNull.Value;
            cmd.Parameters[43].Value = (object)this._paramfldProductLocationID ?? DBNull.Value;
            cmd.Parameters[44].Value = (object)this._paramfldProductCustCode ?? DBNull.Value;
            cmd.Parameters[45].Value = (object)this._paramfldProductNonInventory ?? DBNull.Value;
            cmd.Parameters[46].Value = (object)this._paramfldProductPackets ?? DBNull.Value;
            cmd.Parameters[47].Value = (object)this._paramfldProductPacked ?? DBNull.Value;
            cmd.Parameters[48].Value = (object)this._paramfldProductPackedWeight ?? DBNull.Value;
            cmd.Parameters[49].Value = (object)this._paramfldProductNutritionAllergens ?? DBNull.Value;
            cmd.Parameters[50].Value = (object)this._paramfldProductNutritionIngredients ?? DBNull.Value;
            cmd.Parameters[51].Value = (object)this._paramfldProductNutritionPotassium ?? DBNull.Value;
            cmd.Parameters[52].Value = (object)this._paramfldProductNutritionSodium ?? DBNull.Value;
            cmd.Parameters[53].Value = (object)this._paramfldProductNutritionSugars ?? DBNull.Value;
            cmd.Parameters[54].Value = (object)this._paramfldProductNutritionCarbTotal ?? DBNull.Value;
            cmd.Parameters[55].Value = (object)this._paramfldProductNutritionFat ?? DBNull.Value;
            cmd.Parameters[56].Value = (object)this._paramfldProductNutritionFatTotal ?? DBNull.Value;
            cmd.Parameters[57].Value = (object)this._paramfldProductNutritionProtein ?? DBNull.Value;
            cmd.Parameters[58].Value = (object)this._paramfldProductNutritionEnergy ?? DBNull.Value;
            cmd.Parameters[59].Value = (object)this._paramfldProductNutritionSize ?? DBNull.Value;
            cmd.Parameters[60].Value = (object)this._paramfldProductNutritionServes ?? DBNull.Value;
            cmd.Parameters[61].Value = (object)this._paramfldProductCategoryID ?? DBNull.Value;
            cmd.Parameters[62].Value = (object)this._paramfldProductCustom1 ?? DBNull.Value;
            cmd.Parameters[63].Value = (object)this._paramfldProductCustom2 ?? DBNull.Value;
            cmd.Parameters[64].Value = (object)this._paramfldProductCustom3 ?? DBNull.Value;
            cmd.Parameters[65].Value = (object)this._paramfldProductCustomText1 ?? DBNull.Value;
            cmd.Parameters[66].Value = (object)this._paramfldProductCustomText2 ?? DBNull.Value;
            cmd.Parameters[67].Value = (object)this._paramfldProductRetailReadyPackage ?? DBNull.Value;
            cmd.Parameters[68].Value = (object)this._paramfldPriceRetailCost ?? DBNull.Value;
            cmd.Parameters[69].Value = (object)this._paramfldPriceRetailPrice1 ?? DBNull.Value;
            cmd.Parameters[70].Value = (object)this._paramfldPriceRetailPrice2 ?? DBNull.Value;
            cmd.Parameters[71].Value = (object)this._paramfldPriceRetailPrice3 ?? DBNull.Value;
            cmd.Parameters[72].Value = (object)this._paramfldPriceRetailPrice4 ?? DBNull.Value;
            cmd.Parameters[73].Value = (object)this._paramfldPriceRetailPrice5 ?? DBNull.Value;
            cmd.Parameters[74].Value = (object)this._paramfldPriceRetailPrice6 ?? DBNull.Value;
            cmd.Parameters[75].Value = (object)this._paramfldProductRetailReadyDescription ?? DBNull.Value;
            cmd.Parameters[76].Value = (object)this._paramfldProductPickedTarget ?? DBNull.Value;
            cmd.Parameters[77].Value = (object)this._paramfldProductPickedTargetWeight ?? DBNull.Value;
            cmd.Parameters[78].Value = (object)this._paramfldProductRetailReadyFixWeight ?? DBNull.Value;
            cmd.Parameters[79].Value = (object)this._paramfldProductPiecesDependent ?? DBNull.Value;
            cmd.Parameters[80].Value = (object)this._paramfldPriceRetailPrice7 ?? DBNull.Value;
            cmd.Parameters[81].Value = (object)this._paramfldPriceRetailPrice8 ?? DBNull.Value;
            cmd.Parameters[82].Value = (object)this._paramfldPriceRetailPrice9 ?? DBNull.Value;
            cmd.Parameters[83].Value = (object)this._paramfldPriceRetailPrice10 ?? DBNull.Value;
            cmd.Parameters[84].Value = (object)this._paramfldProductHideReplenishment ?? DBNull.Value;
            cmd.Parameters[85].Value = (object)this._paramfldProductWarningDays ?? DBNull.Value;
            cmd.Parameters[86].Value = this._paramfldMSAShabuShabuGradeID;
            cmd.Parameters[87].Value = this._paramfldMSAYakinikuGradeID;
            cmd.Parameters[88].Value = (object)this._paramfldProductFrozen ?? DBNull.Value;
            cmd.Parameters[89].Value = (object)this._paramfldProductExport ?? DBNull.Value;
            cmd.Parameters[90].Value = (object)this._paramfldProductCustom4 ?? DBNull.Value;
            cmd.Parameters[91].Value = (object)this._paramfldProductCustom5 ?? DBNull.Value;
            cmd.Parameters[92].Value = (object)this._paramProductIsSynch ?? DBNull.Value;
            cmd.Parameters[93].Value = (object)this._paramProductLabel ?? DBNull.Value;
            cmd.Parameters[94].Value = (object)this._paramProductPrice2 ?? DBNull.Value;
            cmd.Parameters[95].Value = (object)this._paramProductPosForeColor ?? DBNull.Value;
            cmd.Parameters[96].Value = (object)this._paramProductPosBackColor ?? DBNull.Value;
            cmd.Parameters[97].Value = (object)this._paramProductPosSortOrder ?? DBNull.Value;
            cmd.Parameters[98].Value = (object)this._paramProductMinPrice ?? DBNull.Value;
            cmd.Parameters[99].Value = this._paramPosAllowDiscount;
            cmd.Parameters[100].Value = (object)this._paramIgnoreVariableMeasure ?? DBNull.Value;
            cmd.Parameters[101].Value = (object)this._paramProductGLCode ?? DBNull.Value;
            cmd.Parameters[102].Value = (object)this._paramfldMSARoastCombiOvenGradeID ?? DBNull.Value;
            cmd.Parameters[103].Value = (object)this._paramfldMSASousVideDicedGradeID ?? DBNull.Value;
            cmd.Parameters[104].Value = (object)this._paramfldMSARoastCold2GradeID ?? DBNull.Value;
            cmd.Parameters[105].Value = (object)this._paramfldMSARoastCold10GradeID ?? DBNull.Value;
            cmd.Parameters[106].Value = (object)this._paramfldModifiedDate ?? DBNull.Value;
            // The last slot is again index 107. A command built with fewer parameters throws on
            // the first missing index, so the values assigned before that point are set but the
            // missing ones never are.
            cmd.Parameters[107].Value = (object)this._paramfldProductCartonTareWeight ?? DBNull.Value;
            
        }

		/// <summary>
		/// Fills a delete command that needs only one parameter: the product code at index 0. This
		/// method touches nothing else, so any extra parameters on the command keep whatever values
		/// they already held.
		/// </summary>
		protected void SetParamsDelete(SqlCommand cmd)
        {
			// The product code is assigned directly without the DBNull fallback, the same way the
			// insert and update setters write it at this index.
			cmd.Parameters[0].Value = this._paramfldProductCode;
        }
        #endregion

    }

}
