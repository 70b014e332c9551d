using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Valtatia;

namespace Valtatia.SMSOrders
{
    internal partial class DbPcsProduct : INotifyPropertyChanged
    {
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_strfldProductCode;
            drRow[1] = m_lngfldProductEANBarcode;
            drRow[2] = m_strfldProductGeneralStatement;
            drRow[3] = m_strfldProductDescription;
            drRow[4] = m_decfldProductFixWeight.HasValue ? m_decfldProductFixWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[5] = m_decfldProductMinWeight.HasValue ? m_decfldProductMinWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[6] = m_decfldProductMaxWeight.HasValue ? m_decfldProductMaxWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[7] = m_shtfldProductMSAGrade.HasValue ? m_shtfldProductMSAGrade.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[8] = m_strfldProductHungStyle??((object)System.DBNull.Value);
            drRow[9] = m_lngfldMSAGrillGradeID;
            drRow[10] = m_lngfldMSACornGradeID;
            drRow[11] = m_lngfldMSARoastGradeID;
            drRow[12] = m_lngfldMSAStirFryGradeID;
            drRow[13] = m_lngfldMSASlowCookGradeID;
            drRow[14] = m_lngfldMSAThinSliceGradeID;
            drRow[15] = m_blnfldProductActive;
            drRow[16] = m_blnfldProductEnterPieces;
            drRow[17] = m_decfldProductPrice.HasValue ? m_decfldProductPrice.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[18] = m_blnfldProductUseExpiry;
            drRow[19] = m_decfldProductTareWeight.HasValue ? m_decfldProductTareWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[20] = m_intfldProductTypeID.HasValue ? m_intfldProductTypeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[21] = m_blnfldProductTax.HasValue ? m_blnfldProductTax.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[22] = m_blnfldProductWeightBase.HasValue ? m_blnfldProductWeightBase.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[23] = m_shtfldSpecieCode.HasValue ? m_shtfldSpecieCode.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[24] = m_strfldProductPackage??((object)System.DBNull.Value);
            drRow[25] = m_strfldProductGrade??((object)System.DBNull.Value);
            drRow[26] = m_strfldProductAccountingCode??((object)System.DBNull.Value);
            drRow[27] = m_decfldProductMinLevel.HasValue ? m_decfldProductMinLevel.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[28] = m_decfldProductValue.HasValue ? m_decfldProductValue.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[29] = m_decfldProductLevel.HasValue ? m_decfldProductLevel.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[30] = m_intfldProductPieces.HasValue ? m_intfldProductPieces.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[31] = m_decfldProductMinLevel2.HasValue ? m_decfldProductMinLevel2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[32] = m_decfldProductMaxLevel.HasValue ? m_decfldProductMaxLevel.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[33] = m_strfldProductLevelDays??((object)System.DBNull.Value);
            drRow[34] = m_strfldProductLevelDays2??((object)System.DBNull.Value);
            drRow[35] = m_dfldProductLastPrint.HasValue ? m_dfldProductLastPrint.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[36] = m_blnfldProductTriger.HasValue ? m_blnfldProductTriger.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[37] = m_dfldProductLastWarning.HasValue ? m_dfldProductLastWarning.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[38] = m_decfldProductMaxLevel2.HasValue ? m_decfldProductMaxLevel2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[39] = m_decfldProductLevelWeight.HasValue ? m_decfldProductLevelWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[40] = m_blnfldProductCounter.HasValue ? m_blnfldProductCounter.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[41] = m_intfldProductShelfSize.HasValue ? m_intfldProductShelfSize.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[42] = m_intfldProductPicked.HasValue ? m_intfldProductPicked.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[43] = m_lngfldProductLocationID.HasValue ? m_lngfldProductLocationID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[44] = m_strfldProductCustCode??((object)System.DBNull.Value);
            drRow[45] = m_blnfldProductNonInventory.HasValue ? m_blnfldProductNonInventory.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[46] = m_decfldProductPackets.HasValue ? m_decfldProductPackets.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[47] = m_decfldProductPacked.HasValue ? m_decfldProductPacked.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[48] = m_decfldProductPackedWeight.HasValue ? m_decfldProductPackedWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[49] = m_strfldProductNutritionAllergens??((object)System.DBNull.Value);
            drRow[50] = m_strfldProductNutritionIngredients??((object)System.DBNull.Value);
            drRow[51] = m_decfldProductNutritionPotassium.HasValue ? m_decfldProductNutritionPotassium.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[52] = m_decfldProductNutritionSodium.HasValue ? m_decfldProductNutritionSodium.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[53] = m_decfldProductNutritionSugars.HasValue ? m_decfldProductNutritionSugars.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[54] = m_decfldProductNutritionCarbTotal.HasValue ? m_decfldProductNutritionCarbTotal.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[55] = m_decfldProductNutritionFat.HasValue ? m_decfldProductNutritionFat.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[56] = m_decfldProductNutritionFatTotal.HasValue ? m_decfldProductNutritionFatTotal.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[57] = m_decfldProductNutritionProtein.HasValue ? m_decfldProductNutritionProtein.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[58] = m_decfldProductNutritionEnergy.HasValue ? m_decfldProductNutritionEnergy.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[59] = m_decfldProductNutritionSize.HasValue ? m_decfldProductNutritionSize.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[60] = m_decfldProductNutritionServes.HasValue ? m_decfldProductNutritionServes.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[61] = m_lngfldProductCategoryID.HasValue ? m_lngfldProductCategoryID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[62] = m_strfldProductCustom1??((object)System.DBNull.Value);
            drRow[63] = m_strfldProductCustom2??((object)System.DBNull.Value);
            drRow[64] = m_strfldProductCustom3??((object)System.DBNull.Value);
            drRow[65] = m_strfldProductCustomText1??((object)System.DBNull.Value);
            drRow[66] = m_strfldProductCustomText2??((object)System.DBNull.Value);
            drRow[67] = m_strfldProductRetailReadyPackage??((object)System.DBNull.Value);
            drRow[68] = m_decfldPriceRetailCost.HasValue ? m_decfldPriceRetailCost.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[69] = m_decfldPriceRetailPrice1.HasValue ? m_decfldPriceRetailPrice1.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[70] = m_decfldPriceRetailPrice2.HasValue ? m_decfldPriceRetailPrice2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[71] = m_decfldPriceRetailPrice3.HasValue ? m_decfldPriceRetailPrice3.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[72] = m_decfldPriceRetailPrice4.HasValue ? m_decfldPriceRetailPrice4.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[73] = m_decfldPriceRetailPrice5.HasValue ? m_decfldPriceRetailPrice5.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[74] = m_decfldPriceRetailPrice6.HasValue ? m_decfldPriceRetailPrice6.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[75] = m_strfldProductRetailReadyDescription??((object)System.DBNull.Value);
            drRow[76] = m_intfldProductPickedTarget.HasValue ? m_intfldProductPickedTarget.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[77] = m_decfldProductPickedTargetWeight.HasValue ? m_decfldProductPickedTargetWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[78] = m_decfldProductRetailReadyFixWeight.HasValue ? m_decfldProductRetailReadyFixWeight.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[79] = m_blnfldProductPiecesDependent.HasValue ? m_blnfldProductPiecesDependent.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[80] = m_decfldPriceRetailPrice7.HasValue ? m_decfldPriceRetailPrice7.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[81] = m_decfldPriceRetailPrice8.HasValue ? m_decfldPriceRetailPrice8.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[82] = m_decfldPriceRetailPrice9.HasValue ? m_decfldPriceRetailPrice9.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[83] = m_decfldPriceRetailPrice10.HasValue ? m_decfldPriceRetailPrice10.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[84] = m_blnfldProductHideReplenishment.HasValue ? m_blnfldProductHideReplenishment.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[85] = m_intfldProductWarningDays.HasValue ? m_intfldProductWarningDays.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[86] = m_lngfldMSAShabuShabuGradeID;
            drRow[87] = m_lngfldMSAYakinikuGradeID;
            drRow[88] = m_blnfldProductFrozen.HasValue ? m_blnfldProductFrozen.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[89] = m_blnfldProductExport.HasValue ? m_blnfldProductExport.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[90] = m_strfldProductCustom4??((object)System.DBNull.Value);
            drRow[91] = m_strfldProductCustom5??((object)System.DBNull.Value);
            drRow[92] = m_blnProductIsSynch.HasValue ? m_blnProductIsSynch.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[93] = m_strProductLabel??((object)System.DBNull.Value);
            drRow[94] = m_decProductPrice2.HasValue ? m_decProductPrice2.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[95] = m_strProductPosForeColor??((object)System.DBNull.Value);
            drRow[96] = m_strProductPosBackColor??((object)System.DBNull.Value);
            drRow[97] = m_intProductPosSortOrder.HasValue ? m_intProductPosSortOrder.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[98] = m_decProductMinPrice.HasValue ? m_decProductMinPrice.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[99] = m_blnPosAllowDiscount;
            drRow[100] = m_blnIgnoreVariableMeasure.HasValue ? m_blnIgnoreVariableMeasure.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[101] = m_strProductGLCode??((object)System.DBNull.Value);
            drRow[102] = m_intfldMSARoastCombiOvenGradeID.HasValue ? m_intfldMSARoastCombiOvenGradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[103] = m_intfldMSASousVideDicedGradeID.HasValue ? m_intfldMSASousVideDicedGradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[104] = m_intfldMSARoastCold2GradeID.HasValue ? m_intfldMSARoastCold2GradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[105] = m_intfldMSARoastCold10GradeID.HasValue ? m_intfldMSARoastCold10GradeID.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[106] = m_dfldModifiedDate.HasValue ? m_dfldModifiedDate.GetValueOrDefault() : (object)System.DBNull.Value;
            drRow[107] = m_blnIsDirty;
        }

        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_strfldProductCode;
        }

        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scmdCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scmdCommand));
            }
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var scmdCommand = CreateCount(null, null, scConnection, stTransaction);
            return Conversions.ToInteger(await LoadFromScalarAsync(scmdCommand));
        }

        public static List<DbPcsProduct> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scmdCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scmdCommand);
            }
        }

        public static async Task<List<DbPcsProduct>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var scmdCommand = CreateSelect(null, null, null, scConnection, stTransaction);
            return await LoadFromCommandListAsync(scmdCommand);
        }
    }
}
