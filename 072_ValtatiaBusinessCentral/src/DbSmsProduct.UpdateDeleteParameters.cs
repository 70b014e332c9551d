/*
 * Copies this object's field values into the parameters of prepared ADO.NET commands for updating
 * and deleting one SMSPRODUCT row. Parameters are set by position, not by name, so each command
 * must already hold its parameters in exactly the order used here. Nullable value fields and most
 * string fields become DBNull.Value when they hold no value. The delete setup reads only the
 * product ID, while the update setup writes all 81 positions from index 0 to 80.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Data.SqlClient;

namespace Valtatia.BusinessCentral
{
	/// <summary>
	/// Data access class for "SMSPRODUCT" database table.
	/// </summary>
	public partial class DbSmsProduct : INotifyPropertyChanged
	{
		#region Methods

		#region ORM Code
		#region Database mappings

		/// <summary>
		/// Sets up 'UPDATE' command parameters and binds 'SqlParameters' to this instance of 'DbSmsProduct'.
		/// </summary>
		/// <param name="scCommand">ADO.NET 'SqlCommand' object that is setup for 'UPDATE'.</param>
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			// The command must already contain at least 81 parameters, because indexing past the
			// end of the collection fails. If a field or a column in the command text is
			// reordered, values shift into the wrong columns without any error, since nothing here
			// checks parameter names or types.
			scCommand.Parameters[0].Value = m_intProductID;
			// Fields from index 0 to 29 are assigned exactly as they are, with no null-to-DBNull
			// mapping. This differs from the later string fields, which are checked for null
			// first.
			scCommand.Parameters[1].Value = m_strProductPLUCode;
			scCommand.Parameters[2].Value = m_intProductTypeID;
			scCommand.Parameters[3].Value = m_strProductDescription;
			scCommand.Parameters[4].Value = m_intProductPackagingID;
			scCommand.Parameters[5].Value = m_decProductPrice;
			// Price levels 1 to 20 fill indexes 6 to 25 (level n goes to index n + 5, so level 7
			// goes to 12). Levels 21 to 30 come much later, at indexes 53 to 62 (level n goes to
			// index n + 32).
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
			// A nullable value field is written as its boxed value when HasValue is true, and as
			// DBNull.Value otherwise. For example, a company type of 3 is sent as a boxed short 3,
			// and an empty field is sent as DBNull. The (object) cast is needed because both
			// branches of the conditional must share one type.
			scCommand.Parameters[30].Value = m_shtCompanyTypeID.HasValue ? (object) m_shtCompanyTypeID.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[31].Value = m_strProductAccountingCode;
			scCommand.Parameters[32].Value = m_blnProductTax.HasValue ? (object) m_blnProductTax.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[33].Value = m_intProductLocationID.HasValue ? (object) m_intProductLocationID.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[34].Value = m_decProductWeight.HasValue ? (object) m_decProductWeight.GetValueOrDefault() : DBNull.Value;
			// A null string becomes DBNull.Value. An empty string is not null, so it is passed
			// through and stored as an empty string, not as NULL.
			scCommand.Parameters[35].Value = m_strProductTypeOrder == null ? (object) DBNull.Value : m_strProductTypeOrder;
			scCommand.Parameters[36].Value = m_shtSpecieCode.HasValue ? (object) m_shtSpecieCode.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[37].Value = m_intProductAreaID.HasValue ? (object) m_intProductAreaID.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[38].Value = m_intProductGroupID.HasValue ? (object) m_intProductGroupID.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[39].Value = m_decProductCost.HasValue ? (object) m_decProductCost.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[40].Value = m_blnProductOrderWarn.HasValue ? (object) m_blnProductOrderWarn.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[41].Value = m_strProductCustomText1 == null ? (object) DBNull.Value : m_strProductCustomText1;
			scCommand.Parameters[42].Value = m_strProductCustomText2 == null ? (object) DBNull.Value : m_strProductCustomText2;
			scCommand.Parameters[43].Value = m_strProductCustomerCode == null ? (object) DBNull.Value : m_strProductCustomerCode;
			scCommand.Parameters[44].Value = m_blnProductIsSynch.HasValue ? (object) m_blnProductIsSynch.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[45].Value = m_intPackSizeID.HasValue ? (object) m_intPackSizeID.GetValueOrDefault() : DBNull.Value;
			// The three last-sync fields each map to DBNull independently, so any one of them can
			// be cleared without affecting the other two.
			scCommand.Parameters[46].Value = m_dProductLastSyncBL.HasValue ? (object) m_dProductLastSyncBL.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[47].Value = m_dProductLastSyncBN.HasValue ? (object) m_dProductLastSyncBN.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[48].Value = m_dProductLastSyncFS.HasValue ? (object) m_dProductLastSyncFS.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[49].Value = m_strProductBrandName == null ? (object) DBNull.Value : m_strProductBrandName;
			scCommand.Parameters[50].Value = m_intUnitOfMeasureID.HasValue ? (object) m_intUnitOfMeasureID.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[51].Value = m_decProductCurrentQTY.HasValue ? (object) m_decProductCurrentQTY.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[52].Value = m_decProductCurrentWeight.HasValue ? (object) m_decProductCurrentWeight.GetValueOrDefault() : DBNull.Value;
			// From this index on, the nullable price levels 21 to 30 follow the same HasValue
			// pattern, so clearing any one of them writes NULL to that column alone.
			scCommand.Parameters[53].Value = m_decPriceLvl21.HasValue ? (object) m_decPriceLvl21.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[54].Value = m_decPriceLvl22.HasValue ? (object) m_decPriceLvl22.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[55].Value = m_decPriceLvl23.HasValue ? (object) m_decPriceLvl23.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[56].Value = m_decPriceLvl24.HasValue ? (object) m_decPriceLvl24.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[57].Value = m_decPriceLvl25.HasValue ? (object) m_decPriceLvl25.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[58].Value = m_decPriceLvl26.HasValue ? (object) m_decPriceLvl26.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[59].Value = m_decPriceLvl27.HasValue ? (object) m_decPriceLvl27.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[60].Value = m_decPriceLvl28.HasValue ? (object) m_decPriceLvl28.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[61].Value = m_decPriceLvl29.HasValue ? (object) m_decPriceLvl29.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[62].Value = m_decPriceLvl30.HasValue ? (object) m_decPriceLvl30.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[63].Value = m_strProductCustomText3 == null ? (object) DBNull.Value : m_strProductCustomText3;
			scCommand.Parameters[64].Value = m_strProductCustomText4 == null ? (object) DBNull.Value : m_strProductCustomText4;
			scCommand.Parameters[65].Value = m_strProductCustomText5 == null ? (object) DBNull.Value : m_strProductCustomText5;
			scCommand.Parameters[66].Value = m_strProductReplacementCode1 == null ? (object) DBNull.Value : m_strProductReplacementCode1;
			scCommand.Parameters[67].Value = m_strProductReplacementCode2 == null ? (object) DBNull.Value : m_strProductReplacementCode2;
			scCommand.Parameters[68].Value = m_decProductMinPrice.HasValue ? (object) m_decProductMinPrice.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[69].Value = m_strProductGLCode == null ? (object) DBNull.Value : m_strProductGLCode;
			// This field uses the same HasValue pattern as the other nullable fields, although its
			// type prefix differs from the integer and decimal fields around it.
			scCommand.Parameters[70].Value = m_gProductCategoryID.HasValue ? (object) m_gProductCategoryID.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[71].Value = m_decProductFeightCost.HasValue ? (object) m_decProductFeightCost.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[72].Value = m_blnProductExcludeOrderSearch.HasValue ? (object) m_blnProductExcludeOrderSearch.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[73].Value = m_decProductAveWeight.HasValue ? (object) m_decProductAveWeight.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[74].Value = m_blnIsEnableCarton.HasValue ? (object) m_blnIsEnableCarton.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[75].Value = m_blnProductMarkProduction.HasValue ? (object) m_blnProductMarkProduction.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[76].Value = m_decProductOnCost.HasValue ? (object) m_decProductOnCost.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[77].Value = m_blnProductOnHold.HasValue ? (object) m_blnProductOnHold.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[78].Value = m_decProductMaxPrice.HasValue ? (object) m_decProductMaxPrice.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[79].Value = m_strIntegrationSystemProductID == null ? (object) DBNull.Value : m_strIntegrationSystemProductID;
			// Index 80 is the last position written, so a command with more than 81 parameters
			// keeps whatever values its extra parameters already held.
			scCommand.Parameters[80].Value = m_strProductWebDescription == null ? (object) DBNull.Value : m_strProductWebDescription;
		}

		/// <summary>
		/// Sets up 'DELETE' command parameters for this instance of 'DbSmsProduct'.
		/// </summary>
		/// <param name="scCommand">ADO.NET 'SqlCommand' object that is setup for 'DELETE'.</param>
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			// Only position 0 is set, so the delete command needs just one parameter, and the
			// product ID is the only value it is given to identify the row. Any other parameters
			// the command holds keep the values they already had.
			scCommand.Parameters[0].Value = m_intProductID;
		}
		#endregion
		#endregion // END ORM code
		#endregion
	}
}
