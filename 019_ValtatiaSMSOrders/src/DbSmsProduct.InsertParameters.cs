/*
 * Holds two helpers of the product record: one raises the change notification for a named
 * property, and one copies the record's fields into a prepared insert command. SetParamsInsert
 * fills the command's parameters purely by position, from index 0 to 84, so the caller must supply
 * a command whose parameter collection already has at least 85 entries, declared in the same order
 * as the assignments here. Fields that can hold no value are sent as DBNull.Value. The remaining
 * fields are written unchanged. Nothing is executed here: the caller runs the command after this
 * method returns.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Notifies any PropertyChanged subscribers that the given property changed, passing this
        /// record as sender and the name unchanged, so bindings can refresh that one property.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // The delegate is copied into a local first, so that a handler removed on another
            // thread between the null test and the call cannot leave a null delegate to be
            // invoked.
            PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
            // With no subscribers the delegate is null and the method simply returns without
            // raising anything.
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        /// <summary>
        /// Parameters are addressed by index, not name, so adding, removing or reordering a column
        /// in the insert statement means shifting every index after it here too. A command with
        /// fewer than 85 parameters fails at the first missing index, after the earlier values have
        /// already been set.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // The first block of fields, indices 0 to 28, is assigned directly without a null
            // check, so a null held here is passed on as null rather than converted to
            // DBNull.Value.
            scCommand.Parameters[0].Value = m_strProductPLUCode;
            scCommand.Parameters[1].Value = m_intProductTypeID;
            scCommand.Parameters[2].Value = m_strProductDescription;
            scCommand.Parameters[3].Value = m_intProductPackagingID;
            // Price levels 1 to 20 sit at consecutive indices, level n at index n + 4: level 1 at
            // 5 and level 20 at 24.
            scCommand.Parameters[4].Value = m_decProductPrice;
            scCommand.Parameters[5].Value = m_decPriceLvl1;
            scCommand.Parameters[6].Value = m_decPriceLvl2;
            scCommand.Parameters[7].Value = m_decPriceLvl3;
            scCommand.Parameters[8].Value = m_decPriceLvl4;
            scCommand.Parameters[9].Value = m_decPriceLvl5;
            scCommand.Parameters[10].Value = m_decPriceLvl6;
            scCommand.Parameters[11].Value = m_decPriceLvl7;
            scCommand.Parameters[12].Value = m_decPriceLvl8;
            scCommand.Parameters[13].Value = m_decPriceLvl9;
            scCommand.Parameters[14].Value = m_decPriceLvl10;
            scCommand.Parameters[15].Value = m_decPriceLvl11;
            scCommand.Parameters[16].Value = m_decPriceLvl12;
            scCommand.Parameters[17].Value = m_decPriceLvl13;
            scCommand.Parameters[18].Value = m_decPriceLvl14;
            scCommand.Parameters[19].Value = m_decPriceLvl15;
            scCommand.Parameters[20].Value = m_decPriceLvl16;
            scCommand.Parameters[21].Value = m_decPriceLvl17;
            scCommand.Parameters[22].Value = m_decPriceLvl18;
            scCommand.Parameters[23].Value = m_decPriceLvl19;
            scCommand.Parameters[24].Value = m_decPriceLvl20;
            // Indices 25 to 28 follow directly after the twentieth price level and are still
            // assigned with no null mapping.
            scCommand.Parameters[25].Value = m_blnProductInactive;
            scCommand.Parameters[26].Value = m_blnProductWeightBased;
            scCommand.Parameters[27].Value = m_lngProductEANBarcode;
            scCommand.Parameters[28].Value = m_strCyhperType;
            // From here most fields map absence to DBNull.Value. The (object) cast gives both
            // branches of the conditional a common type, since DBNull and the field's value type
            // have no other conversion between them. For example, a field holding 3 is boxed and
            // sent as 3, while an empty one sends DBNull.Value.
            scCommand.Parameters[29].Value = (m_shtCompanyTypeID != null) ? (object)m_shtCompanyTypeID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[30].Value = m_strProductAccountingCode;
            scCommand.Parameters[31].Value = (m_blnProductTax != null) ? (object)m_blnProductTax.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[32].Value = (m_intProductLocationID != null) ? (object)m_intProductLocationID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[33].Value = (m_decProductWeight != null) ? (object)m_decProductWeight.GetValueOrDefault() : DBNull.Value;
            // String fields use the reversed test, checking for null first, but the effect matches
            // the nullable fields: a null string becomes DBNull.Value, while an empty string is
            // sent as an empty string.
            scCommand.Parameters[34].Value = (m_strProductTypeOrder == null) ? DBNull.Value : (object)m_strProductTypeOrder;
            scCommand.Parameters[35].Value = (m_shtSpecieCode != null) ? (object)m_shtSpecieCode.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[36].Value = (m_intProductAreaID != null) ? (object)m_intProductAreaID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[37].Value = (m_intProductGroupID != null) ? (object)m_intProductGroupID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[38].Value = (m_decProductCost != null) ? (object)m_decProductCost.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[39].Value = (m_blnProductOrderWarn != null) ? (object)m_blnProductOrderWarn.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[40].Value = (m_strProductCustomText1 == null) ? DBNull.Value : (object)m_strProductCustomText1;
            scCommand.Parameters[41].Value = (m_strProductCustomText2 == null) ? DBNull.Value : (object)m_strProductCustomText2;
            scCommand.Parameters[42].Value = (m_strProductCustomerCode == null) ? DBNull.Value : (object)m_strProductCustomerCode;
            scCommand.Parameters[43].Value = (m_blnProductIsSynch != null) ? (object)m_blnProductIsSynch.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[44].Value = (m_intPackSizeID != null) ? (object)m_intPackSizeID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[45].Value = (m_dProductLastSyncBL != null) ? (object)m_dProductLastSyncBL.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[46].Value = (m_dProductLastSyncBN != null) ? (object)m_dProductLastSyncBN.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[47].Value = (m_dProductLastSyncFS != null) ? (object)m_dProductLastSyncFS.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[48].Value = (m_strProductBrandName == null) ? DBNull.Value : (object)m_strProductBrandName;
            scCommand.Parameters[49].Value = (m_intUnitOfMeasureID != null) ? (object)m_intUnitOfMeasureID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[50].Value = (m_decProductCurrentQTY != null) ? (object)m_decProductCurrentQTY.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[51].Value = (m_decProductCurrentWeight != null) ? (object)m_decProductCurrentWeight.GetValueOrDefault() : DBNull.Value;
            // Price levels 21 to 30 differ from levels 1 to 20 in being nullable, and they sit at
            // index n + 31: level 21 at 52 and level 30 at 61.
            scCommand.Parameters[52].Value = (m_decPriceLvl21 != null) ? (object)m_decPriceLvl21.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[53].Value = (m_decPriceLvl22 != null) ? (object)m_decPriceLvl22.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[54].Value = (m_decPriceLvl23 != null) ? (object)m_decPriceLvl23.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[55].Value = (m_decPriceLvl24 != null) ? (object)m_decPriceLvl24.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[56].Value = (m_decPriceLvl25 != null) ? (object)m_decPriceLvl25.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[57].Value = (m_decPriceLvl26 != null) ? (object)m_decPriceLvl26.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[58].Value = (m_decPriceLvl27 != null) ? (object)m_decPriceLvl27.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[59].Value = (m_decPriceLvl28 != null) ? (object)m_decPriceLvl28.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[60].Value = (m_decPriceLvl29 != null) ? (object)m_decPriceLvl29.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[61].Value = (m_decPriceLvl30 != null) ? (object)m_decPriceLvl30.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[62].Value = (m_strProductCustomText3 == null) ? DBNull.Value : (object)m_strProductCustomText3;
            scCommand.Parameters[63].Value = (m_strProductCustomText4 == null) ? DBNull.Value : (object)m_strProductCustomText4;
            scCommand.Parameters[64].Value = (m_strProductCustomText5 == null) ? DBNull.Value : (object)m_strProductCustomText5;
            scCommand.Parameters[65].Value = (m_strProductReplacementCode1 == null) ? DBNull.Value : (object)m_strProductReplacementCode1;
            scCommand.Parameters[66].Value = (m_strProductReplacementCode2 == null) ? DBNull.Value : (object)m_strProductReplacementCode2;
            scCommand.Parameters[67].Value = (m_decProductMinPrice != null) ? (object)m_decProductMinPrice.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[68].Value = (m_strProductGLCode == null) ? DBNull.Value : (object)m_strProductGLCode;
            // The category identifier follows the same pattern as the numeric fields: unset sends
            // DBNull.Value, otherwise the boxed value.
            scCommand.Parameters[69].Value = (m_gProductCategoryID != null) ? (object)m_gProductCategoryID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[70].Value = (m_decProductFeightCost != null) ? (object)m_decProductFeightCost.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[71].Value = (m_blnProductExcludeOrderSearch != null) ? (object)m_blnProductExcludeOrderSearch.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[72].Value = (m_decProductAveWeight != null) ? (object)m_decProductAveWeight.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[73].Value = (m_blnIsEnableCarton != null) ? (object)m_blnIsEnableCarton.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[74].Value = (m_blnProductMarkProduction != null) ? (object)m_blnProductMarkProduction.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[75].Value = (m_decProductOnCost != null) ? (object)m_decProductOnCost.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[76].Value = (m_blnProductOnHold != null) ? (object)m_blnProductOnHold.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[77].Value = (m_decProductMaxPrice != null) ? (object)m_decProductMaxPrice.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[78].Value = (m_strIntegrationSystemProductID == null) ? DBNull.Value : (object)m_strIntegrationSystemProductID;
            scCommand.Parameters[79].Value = (m_strProductWebDescription == null) ? DBNull.Value : (object)m_strProductWebDescription;
            scCommand.Parameters[80].Value = (m_strCUACategory == null) ? DBNull.Value : (object)m_strCUACategory;
            scCommand.Parameters[81].Value = (m_strCUASubCategory == null) ? DBNull.Value : (object)m_strCUASubCategory;
            // This field is assigned directly, with no DBNull mapping, unlike the nullable fields
            // around it.
            scCommand.Parameters[82].Value = m_blnProductExcludePriceReset;
            scCommand.Parameters[83].Value = (m_strIntegrationSystemProductSource == null) ? DBNull.Value : (object)m_strIntegrationSystemProductSource;
            // Index 84 is the last one written, which is why the command must carry at least 85
            // parameters. Like index 82, this value is assigned without a null mapping.
            scCommand.Parameters[84].Value = m_decProductDefaultQuantity;
        }
    }
}
