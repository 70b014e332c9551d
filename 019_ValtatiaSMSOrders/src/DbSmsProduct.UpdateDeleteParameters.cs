/*
 * Copies a product's in-memory field values into the parameters of an already-built SqlCommand,
 * with one method for an update and one for a delete. Neither method creates, names or runs
 * parameters. Each writes only the Value of parameters looked up by position, so the command must
 * already hold its parameters in exactly the order used here. The update path sends every listed
 * field and turns absent optional values into DBNull.Value, while the delete path needs only the
 * product key. Both methods read the class's private fields and change none of them.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Valtatia.SMSOrders
{
    partial class DbSmsProduct : INotifyPropertyChanged
    {
        #region Util Methods

        /// <summary>
        /// Fills parameters 0 through 85, 86 in all, of an update command from the current field
        /// values. Because access is by index, a command with fewer parameters throws
        /// ArgumentOutOfRangeException at the first missing index. A command whose parameters are
        /// ordered differently would silently put values into the wrong columns. Adding a column
        /// means appending a parameter at the matching position both here and wherever the command
        /// is built.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            // The product key goes first, and the delete method writes it to the same index.
            scCommand.Parameters[0].Value = m_intProductID;
			// Indexes 1 through 29, and index 31 below, are assigned as they stand, with no
			// conversion of null to DBNull.Value.
			scCommand.Parameters[1].Value = m_strProductPLUCode;
			scCommand.Parameters[2].Value = m_intProductTypeID;
			scCommand.Parameters[3].Value = m_strProductDescription;
			scCommand.Parameters[4].Value = m_intProductPackagingID;
			scCommand.Parameters[5].Value = m_decProductPrice;
			scCommand.Parameters[6].Value = m_decPriceLvl1;
			scCommand.Parameters[7].Value = m_decPriceLvl2;
			scCommand.Parameters[8].Value = m_decPriceLvl3;
			scCommand.Parameters[9].Value = m_decPriceLvl4;
			scCommand.Parameters[10].Value = m_decPriceLvl5;
			scCommand.Parameters[11].Value = m_decPriceLvl6;
			scCommand.Parameters[12].Value = m_decPriceLvl7;
			scCommand.Parameters[13].Value = m_decPriceLvl8;
			scCommand.Parameters[14].Value = m_decPriceLvl9;
			scCommand.Parameters[15].Value = m_decPriceLvl10;
			scCommand.Parameters[16].Value = m_decPriceLvl11;
			scCommand.Parameters[17].Value = m_decPriceLvl12;
			scCommand.Parameters[18].Value = m_decPriceLvl13;
			scCommand.Parameters[19].Value = m_decPriceLvl14;
			scCommand.Parameters[20].Value = m_decPriceLvl15;
			scCommand.Parameters[21].Value = m_decPriceLvl16;
			scCommand.Parameters[22].Value = m_decPriceLvl17;
			scCommand.Parameters[23].Value = m_decPriceLvl18;
			scCommand.Parameters[24].Value = m_decPriceLvl19;
			scCommand.Parameters[25].Value = m_decPriceLvl20;
			scCommand.Parameters[26].Value = m_blnProductInactive;
			scCommand.Parameters[27].Value = m_blnProductWeightBased;
			scCommand.Parameters[28].Value = m_lngProductEANBarcode;
			scCommand.Parameters[29].Value = m_strCyhperType;
			// Optional nullable fields use a conditional with both branches cast to object,
			// because C# has no common type between a nullable value and DBNull. On a
			// SqlParameter, a null Value means no value was supplied, whereas DBNull.Value sends
			// SQL NULL. For example, a null m_shtCompanyTypeID writes NULL to the column, while a
			// value such as 3 is boxed and sent as 3.
			scCommand.Parameters[30].Value = m_shtCompanyTypeID == null ? (object) DBNull.Value : (object) m_shtCompanyTypeID;
			scCommand.Parameters[31].Value = m_strProductAccountingCode;
			scCommand.Parameters[32].Value = m_blnProductTax == null ? (object) DBNull.Value : (object) m_blnProductTax;
			scCommand.Parameters[33].Value = m_intProductLocationID == null ? (object) DBNull.Value : (object) m_intProductLocationID;
			scCommand.Parameters[34].Value = m_decProductWeight == null ? (object) DBNull.Value : (object) m_decProductWeight;
			// Reference-type fields use the null-coalescing operator instead. The cast to object
			// is what lets a string and DBNull.Value share one expression, so a null
			// m_strProductTypeOrder becomes DBNull.Value and a non-null string is passed through
			// unchanged.
			scCommand.Parameters[35].Value = m_strProductTypeOrder ?? (object) DBNull.Value;
			scCommand.Parameters[36].Value = m_shtSpecieCode == null ? (object) DBNull.Value : (object) m_shtSpecieCode;
			scCommand.Parameters[37].Value = m_intProductAreaID == null ? (object) DBNull.Value : (object) m_intProductAreaID;
			scCommand.Parameters[38].Value = m_intProductGroupID == null ? (object) DBNull.Value : (object) m_intProductGroupID;
			scCommand.Parameters[39].Value = m_decProductCost == null ? (object) DBNull.Value : (object) m_decProductCost;
			scCommand.Parameters[40].Value = m_blnProductOrderWarn == null ? (object) DBNull.Value : (object) m_blnProductOrderWarn;
			scCommand.Parameters[41].Value = m_strProductCustomText1 ?? (object) DBNull.Value;
			scCommand.Parameters[42].Value = m_strProductCustomText2 ?? (object) DBNull.Value;
			scCommand.Parameters[43].Value = m_strProductCustomerCode ?? (object) DBNull.Value;
			scCommand.Parameters[44].Value = m_blnProductIsSynch == null ? (object) DBNull.Value : (object) m_blnProductIsSynch;
			scCommand.Parameters[45].Value = m_intPackSizeID == null ? (object) DBNull.Value : (object) m_intPackSizeID;
			// The three sync fields at indexes 46 to 48 follow the same rule: each is either sent
			// as its boxed value or as SQL NULL when unset.
			scCommand.Parameters[46].Value = m_dProductLastSyncBL == null ? (object) DBNull.Value : (object) m_dProductLastSyncBL;
			scCommand.Parameters[47].Value = m_dProductLastSyncBN == null ? (object) DBNull.Value : (object) m_dProductLastSyncBN;
			scCommand.Parameters[48].Value = m_dProductLastSyncFS == null ? (object) DBNull.Value : (object) m_dProductLastSyncFS;
			scCommand.Parameters[49].Value = m_strProductBrandName ?? (object) DBNull.Value;
			scCommand.Parameters[50].Value = m_intUnitOfMeasureID == null ? (object) DBNull.Value : (object) m_intUnitOfMeasureID;
			scCommand.Parameters[51].Value = m_decProductCurrentQTY == null ? (object) DBNull.Value : (object) m_decProductCurrentQTY;
			scCommand.Parameters[52].Value = m_decProductCurrentWeight == null ? (object) DBNull.Value : (object) m_decProductCurrentWeight;
			// Price levels 21 to 30 sit at indexes 53 to 62. Unlike levels 1 to 20 at indexes 6 to
			// 25, they are converted to DBNull.Value when null.
			scCommand.Parameters[53].Value = m_decPriceLvl21 == null ? (object) DBNull.Value : (object) m_decPriceLvl21;
			scCommand.Parameters[54].Value = m_decPriceLvl22 == null ? (object) DBNull.Value : (object) m_decPriceLvl22;
			scCommand.Parameters[55].Value = m_decPriceLvl23 == null ? (object) DBNull.Value : (object) m_decPriceLvl23;
			scCommand.Parameters[56].Value = m_decPriceLvl24 == null ? (object) DBNull.Value : (object) m_decPriceLvl24;
			scCommand.Parameters[57].Value = m_decPriceLvl25 == null ? (object) DBNull.Value : (object) m_decPriceLvl25;
			scCommand.Parameters[58].Value = m_decPriceLvl26 == null ? (object) DBNull.Value : (object) m_decPriceLvl26;
			scCommand.Parameters[59].Value = m_decPriceLvl27 == null ? (object) DBNull.Value : (object) m_decPriceLvl27;
			scCommand.Parameters[60].Value = m_decPriceLvl28 == null ? (object) DBNull.Value : (object) m_decPriceLvl28;
			scCommand.Parameters[61].Value = m_decPriceLvl29 == null ? (object) DBNull.Value : (object) m_decPriceLvl29;
			scCommand.Parameters[62].Value = m_decPriceLvl30 == null ? (object) DBNull.Value : (object) m_decPriceLvl30;
			scCommand.Parameters[63].Value = m_strProductCustomText3 ?? (object) DBNull.Value;
			scCommand.Parameters[64].Value = m_strProductCustomText4 ?? (object) DBNull.Value;
			scCommand.Parameters[65].Value = m_strProductCustomText5 ?? (object) DBNull.Value;
			scCommand.Parameters[66].Value = m_strProductReplacementCode1 ?? (object) DBNull.Value;
			scCommand.Parameters[67].Value = m_strProductReplacementCode2 ?? (object) DBNull.Value;
			scCommand.Parameters[68].Value = m_decProductMinPrice == null ? (object) DBNull.Value : (object) m_decProductMinPrice;
			scCommand.Parameters[69].Value = m_strProductGLCode ?? (object) DBNull.Value;
			scCommand.Parameters[70].Value = m_gProductCategoryID == null ? (object) DBNull.Value : (object) m_gProductCategoryID;
			scCommand.Parameters[71].Value = m_decProductFeightCost == null ? (object) DBNull.Value : (object) m_decProductFeightCost;
			scCommand.Parameters[72].Value = m_blnProductExcludeOrderSearch == null ? (object) DBNull.Value : (object) m_blnProductExcludeOrderSearch;
			scCommand.Parameters[73].Value = m_decProductAveWeight == null ? (object) DBNull.Value : (object) m_decProductAveWeight;
			scCommand.Parameters[74].Value = m_blnIsEnableCarton == null ? (object) DBNull.Value : (object) m_blnIsEnableCarton;
			scCommand.Parameters[75].Value = m_blnProductMarkProduction == null ? (object) DBNull.Value : (object) m_blnProductMarkProduction;
			scCommand.Parameters[76].Value = m_decProductOnCost == null ? (object) DBNull.Value : (object) m_decProductOnCost;
			scCommand.Parameters[77].Value = m_blnProductOnHold == null ? (object) DBNull.Value : (object) m_blnProductOnHold;
			scCommand.Parameters[78].Value = m_decProductMaxPrice == null ? (object) DBNull.Value : (object) m_decProductMaxPrice;
			scCommand.Parameters[79].Value = m_strIntegrationSystemProductID ?? (object) DBNull.Value;
			scCommand.Parameters[80].Value = m_strProductWebDescription ?? (object) DBNull.Value;
			scCommand.Parameters[81].Value = m_strCUACategory ?? (object) DBNull.Value;
			scCommand.Parameters[82].Value = m_strCUASubCategory ?? (object) DBNull.Value;
			// Index 83 and the final index 85 are assigned directly, like the leading block, while
			// index 84 between them gets the null conversion.
			scCommand.Parameters[83].Value = m_blnProductExcludePriceReset;
			scCommand.Parameters[84].Value = m_strIntegrationSystemProductSource ?? (object) DBNull.Value;
			scCommand.Parameters[85].Value = m_decProductDefaultQuantity;
        
        }
        
        /// <summary>
        /// Fills a delete command, which needs only the product key. The command must have that key
        /// as its first parameter, and any further parameters it holds are left untouched.
        /// </summary>
        protected void SetParamsDelete(System.Data.SqlClient.SqlCommand scCommand)
        {
            // Uses the same key field and index as the update, so one key position serves both
            // commands.
            scCommand.Parameters[0].Value = m_intProductID;
        }

        #endregion // Util Methods
    }
}
