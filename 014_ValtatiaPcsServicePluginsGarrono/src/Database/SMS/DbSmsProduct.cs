/*
 * Builds one product record from the current row of a SQL Server data reader, copying each column
 * into its backing field. The columns come from an Ordinals object, which gives each column's
 * position in the result set. A position of -1 means the query did not return that column, and the
 * field is left untouched. The reader must already be on a row, for example after Read() has
 * returned true. The class implements INotifyPropertyChanged, and RaisePropertyChanged is the
 * helper that fires its change event.
 */
using System;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
	public partial class DbSmsProduct : global::System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Reads only the current row and does not advance the reader, so a caller loops Read() and
		/// constructs one instance per row. The same Ordinals can be reused for every row, since
		/// positions do not change within one result set. For example, if ords.FieldProductID is 0,
		/// column 0 is unboxed into _paramProductID. If it is -1, that assignment is skipped. The
		/// constructor writes fields directly, so no PropertyChanged event is raised while it runs.
		/// </summary>
		public DbSmsProduct(SqlDataReader reader, Ordinals ords)
		{
			// This column and those down to FieldProductCategoryID's predecessors without an
			// IsDBNull check are cast straight from the indexer. A database NULL comes back as
			// DBNull.Value, and casting that to int, decimal, bool, long or string throws
			// InvalidCastException. These columns must therefore never be NULL whenever they are
			// selected.
			if (ords.FieldProductID > -1)
				_paramProductID = (int)reader[ords.FieldProductID];
			// A direct (string) cast still throws on NULL, because DBNull is not a string. This
			// differs from the nullable string columns further down, which check IsDBNull first
			// and store null.
			if (ords.FieldProductPLUCode > -1)
				_paramProductPLUCode = (string)reader[ords.FieldProductPLUCode];
			if (ords.FieldProductTypeID > -1)
				_paramProductTypeID = (int)reader[ords.FieldProductTypeID];
			if (ords.FieldProductDescription > -1)
				_paramProductDescription = (string)reader[ords.FieldProductDescription];
			if (ords.FieldProductPackagingID > -1)
				_paramProductPackagingID = (int)reader[ords.FieldProductPackagingID];
			// The product price and price levels 1 through 20 use a plain decimal cast, so NULL in
			// any of them fails the whole row. Levels 21 to 30 below tolerate NULL instead.
			if (ords.FieldProductPrice > -1)
				_paramProductPrice = (decimal)reader[ords.FieldProductPrice];
			if (ords.FieldPriceLvl1 > -1)
				_paramPriceLvl1 = (decimal)reader[ords.FieldPriceLvl1];
			if (ords.FieldPriceLvl2 > -1)
				_paramPriceLvl2 = (decimal)reader[ords.FieldPriceLvl2];
			if (ords.FieldPriceLvl3 > -1)
				_paramPriceLvl3 = (decimal)reader[ords.FieldPriceLvl3];
			if (ords.FieldPriceLvl4 > -1)
				_paramPriceLvl4 = (decimal)reader[ords.FieldPriceLvl4];
			if (ords.FieldPriceLvl5 > -1)
				_paramPriceLvl5 = (decimal)reader[ords.FieldPriceLvl5];
			if (ords.FieldPriceLvl6 > -1)
				_paramPriceLvl6 = (decimal)reader[ords.FieldPriceLvl6];
			if (ords.FieldPriceLvl7 > -1)
				_paramPriceLvl7 = (decimal)reader[ords.FieldPriceLvl7];
			if (ords.FieldPriceLvl8 > -1)
				_paramPriceLvl8 = (decimal)reader[ords.FieldPriceLvl8];
			if (ords.FieldPriceLvl9 > -1)
				_paramPriceLvl9 = (decimal)reader[ords.FieldPriceLvl9];
			if (ords.FieldPriceLvl10 > -1)
				_paramPriceLvl10 = (decimal)reader[ords.FieldPriceLvl10];
			if (ords.FieldPriceLvl11 > -1)
				_paramPriceLvl11 = (decimal)reader[ords.FieldPriceLvl11];
			if (ords.FieldPriceLvl12 > -1)
				_paramPriceLvl12 = (decimal)reader[ords.FieldPriceLvl12];
			if (ords.FieldPriceLvl13 > -1)
				_paramPriceLvl13 = (decimal)reader[ords.FieldPriceLvl13];
			if (ords.FieldPriceLvl14 > -1)
				_paramPriceLvl14 = (decimal)reader[ords.FieldPriceLvl14];
			if (ords.FieldPriceLvl15 > -1)
				_paramPriceLvl15 = (decimal)reader[ords.FieldPriceLvl15];
			if (ords.FieldPriceLvl16 > -1)
				_paramPriceLvl16 = (decimal)reader[ords.FieldPriceLvl16];
			if (ords.FieldPriceLvl17 > -1)
				_paramPriceLvl17 = (decimal)reader[ords.FieldPriceLvl17];
			if (ords.FieldPriceLvl18 > -1)
				_paramPriceLvl18 = (decimal)reader[ords.FieldPriceLvl18];
			if (ords.FieldPriceLvl19 > -1)
				_paramPriceLvl19 = (decimal)reader[ords.FieldPriceLvl19];
			if (ords.FieldPriceLvl20 > -1)
				_paramPriceLvl20 = (decimal)reader[ords.FieldPriceLvl20];
			// These two flags are non-nullable bools, unlike the bool? flags later in the row,
			// which map NULL to null.
			if (ords.FieldProductInactive > -1)
				_paramProductInactive = (bool)reader[ords.FieldProductInactive];
			if (ords.FieldProductWeightBased > -1)
				_paramProductWeightBased = (bool)reader[ords.FieldProductWeightBased];
			// Unboxing needs the boxed value to be exactly a long. For example, a boxed int from a
			// narrower column would fail this cast even though the number would fit.
			if (ords.FieldProductEANBarcode > -1)
				_paramProductEANBarcode = (long)reader[ords.FieldProductEANBarcode];
			if (ords.FieldCyhperType > -1)
				_paramCyhperType = (string)reader[ords.FieldCyhperType];
			// From here on, most columns use the IsDBNull pattern. NULL becomes a null nullable
			// value, and anything else is unboxed, which again needs an exact type match. For this
			// column that means a boxed short.
			if (ords.FieldCompanyTypeID > -1)
				_paramCompanyTypeID = reader.IsDBNull(ords.FieldCompanyTypeID) ? (short?)null : (short)reader[ords.FieldCompanyTypeID];
			// This column is the exception in the nullable block: it is still cast directly, so
			// NULL here throws just like the earlier columns.
			if (ords.FieldProductAccountingCode > -1)
				_paramProductAccountingCode = (string)reader[ords.FieldProductAccountingCode];
			if (ords.FieldProductTax > -1)
				_paramProductTax = reader.IsDBNull(ords.FieldProductTax) ? (bool?)null : (bool)reader[ords.FieldProductTax];
			if (ords.FieldProductLocationID > -1)
				_paramProductLocationID = reader.IsDBNull(ords.FieldProductLocationID) ? (int?)null : (int)reader[ords.FieldProductLocationID];
			if (ords.FieldProductWeight > -1)
				_paramProductWeight = reader.IsDBNull(ords.FieldProductWeight) ? (decimal?)null : (decimal)reader[ords.FieldProductWeight];
			// String columns need no (string) cast on the null branch, because null already
			// converts to string. Value-type columns need a cast such as (short?)null so the
			// conditional expression has a single type.
			if (ords.FieldProductTypeOrder > -1)
				_paramProductTypeOrder = reader.IsDBNull(ords.FieldProductTypeOrder) ? null : (string)reader[ords.FieldProductTypeOrder];
			if (ords.FieldSpecieCode > -1)
				_paramSpecieCode = reader.IsDBNull(ords.FieldSpecieCode) ? (short?)null : (short)reader[ords.FieldSpecieCode];
			if (ords.FieldProductAreaID > -1)
				_paramProductAreaID = reader.IsDBNull(ords.FieldProductAreaID) ? (int?)null : (int)reader[ords.FieldProductAreaID];
			if (ords.FieldProductGroupID > -1)
				_paramProductGroupID = reader.IsDBNull(ords.FieldProductGroupID) ? (int?)null : (int)reader[ords.FieldProductGroupID];
			if (ords.FieldProductCost > -1)
				_paramProductCost = reader.IsDBNull(ords.FieldProductCost) ? (decimal?)null : (decimal)reader[ords.FieldProductCost];
			if (ords.FieldProductOrderWarn > -1)
				_paramProductOrderWarn = reader.IsDBNull(ords.FieldProductOrderWarn) ? (bool?)null : (bool)reader[ords.FieldProductOrderWarn];
			if (ords.FieldProductCustomText1 > -1)
				_paramProductCustomText1 = reader.IsDBNull(ords.FieldProductCustomText1) ? null : (string)reader[ords.FieldProductCustomText1];
			if (ords.FieldProductCustomText2 > -1)
				_paramProductCustomText2 = reader.IsDBNull(ords.FieldProductCustomText2) ? null : (string)reader[ords.FieldProductCustomText2];
			if (ords.FieldProductCustomerCode > -1)
				_paramProductCustomerCode = reader.IsDBNull(ords.FieldProductCustomerCode) ? null : (string)reader[ords.FieldProductCustomerCode];
			if (ords.FieldProductIsSynch > -1)
				_paramProductIsSynch = reader.IsDBNull(ords.FieldProductIsSynch) ? (bool?)null : (bool)reader[ords.FieldProductIsSynch];
			if (ords.FieldPackSizeID > -1)
				_paramPackSizeID = reader.IsDBNull(ords.FieldPackSizeID) ? (int?)null : (int)reader[ords.FieldPackSizeID];
			// The three last-sync timestamps are each stored independently. A NULL in one does not
			// affect the others, and each becomes a null DateTime?.
			if (ords.FieldProductLastSyncBL > -1)
				_paramProductLastSyncBL = reader.IsDBNull(ords.FieldProductLastSyncBL) ? (DateTime?)null : (DateTime)reader[ords.FieldProductLastSyncBL];
			if (ords.FieldProductLastSyncBN > -1)
				_paramProductLastSyncBN = reader.IsDBNull(ords.FieldProductLastSyncBN) ? (DateTime?)null : (DateTime)reader[ords.FieldProductLastSyncBN];
			if (ords.FieldProductLastSyncFS > -1)
				_paramProductLastSyncFS = reader.IsDBNull(ords.FieldProductLastSyncFS) ? (DateTime?)null : (DateTime)reader[ords.FieldProductLastSyncFS];
			if (ords.FieldProductBrandName > -1)
				_paramProductBrandName = reader.IsDBNull(ords.FieldProductBrandName) ? null : (string)reader[ords.FieldProductBrandName];
			if (ords.FieldUnitOfMeasureID > -1)
				_paramUnitOfMeasureID = reader.IsDBNull(ords.FieldUnitOfMeasureID) ? (int?)null : (int)reader[ords.FieldUnitOfMeasureID];
			if (ords.FieldProductCurrentQTY > -1)
				_paramProductCurrentQTY = reader.IsDBNull(ords.FieldProductCurrentQTY) ? (decimal?)null : (decimal)reader[ords.FieldProductCurrentQTY];
			if (ords.FieldProductCurrentWeight > -1)
				_paramProductCurrentWeight = reader.IsDBNull(ords.FieldProductCurrentWeight) ? (decimal?)null : (decimal)reader[ords.FieldProductCurrentWeight];
			// Price levels 21 through 30 are decimal?, so a missing price is kept as null rather
			// than throwing, in contrast to levels 1 through 20.
			if (ords.FieldPriceLvl21 > -1)
				_paramPriceLvl21 = reader.IsDBNull(ords.FieldPriceLvl21) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl21];
			if (ords.FieldPriceLvl22 > -1)
				_paramPriceLvl22 = reader.IsDBNull(ords.FieldPriceLvl22) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl22];
			if (ords.FieldPriceLvl23 > -1)
				_paramPriceLvl23 = reader.IsDBNull(ords.FieldPriceLvl23) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl23];
			if (ords.FieldPriceLvl24 > -1)
				_paramPriceLvl24 = reader.IsDBNull(ords.FieldPriceLvl24) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl24];
			if (ords.FieldPriceLvl25 > -1)
				_paramPriceLvl25 = reader.IsDBNull(ords.FieldPriceLvl25) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl25];
			if (ords.FieldPriceLvl26 > -1)
				_paramPriceLvl26 = reader.IsDBNull(ords.FieldPriceLvl26) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl26];
			if (ords.FieldPriceLvl27 > -1)
				_paramPriceLvl27 = reader.IsDBNull(ords.FieldPriceLvl27) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl27];
			if (ords.FieldPriceLvl28 > -1)
				_paramPriceLvl28 = reader.IsDBNull(ords.FieldPriceLvl28) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl28];
			if (ords.FieldPriceLvl29 > -1)
				_paramPriceLvl29 = reader.IsDBNull(ords.FieldPriceLvl29) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl29];
			if (ords.FieldPriceLvl30 > -1)
				_paramPriceLvl30 = reader.IsDBNull(ords.FieldPriceLvl30) ? (decimal?)null : (decimal)reader[ords.FieldPriceLvl30];
			if (ords.FieldProductCustomText3 > -1)
				_paramProductCustomText3 = reader.IsDBNull(ords.FieldProductCustomText3) ? null : (string)reader[ords.FieldProductCustomText3];
			if (ords.FieldProductCustomText4 > -1)
				_paramProductCustomText4 = reader.IsDBNull(ords.FieldProductCustomText4) ? null : (string)reader[ords.FieldProductCustomText4];
			if (ords.FieldProductCustomText5 > -1)
				_paramProductCustomText5 = reader.IsDBNull(ords.FieldProductCustomText5) ? null : (string)reader[ords.FieldProductCustomText5];
			// Both replacement codes are optional strings. NULL is kept as null, not turned into
			// an empty string.
			if (ords.FieldProductReplacementCode1 > -1)
				_paramProductReplacementCode1 = reader.IsDBNull(ords.FieldProductReplacementCode1) ? null : (string)reader[ords.FieldProductReplacementCode1];
			if (ords.FieldProductReplacementCode2 > -1)
				_paramProductReplacementCode2 = reader.IsDBNull(ords.FieldProductReplacementCode2) ? null : (string)reader[ords.FieldProductReplacementCode2];
			if (ords.FieldProductMinPrice > -1)
				_paramProductMinPrice = reader.IsDBNull(ords.FieldProductMinPrice) ? (decimal?)null : (decimal)reader[ords.FieldProductMinPrice];
			if (ords.FieldProductGLCode > -1)
				_paramProductGLCode = reader.IsDBNull(ords.FieldProductGLCode) ? null : (string)reader[ords.FieldProductGLCode];
			// The category is unboxed as a Guid, so this column has to hold uniqueidentifier
			// values. NULL maps to a null Guid?.
			if (ords.FieldProductCategoryID > -1)
				_paramProductCategoryID = reader.IsDBNull(ords.FieldProductCategoryID) ? (Guid?)null : (Guid)reader[ords.FieldProductCategoryID];
			if (ords.FieldProductFeightCost > -1)
				_paramProductFeightCost = reader.IsDBNull(ords.FieldProductFeightCost) ? (decimal?)null : (decimal)reader[ords.FieldProductFeightCost];
			if (ords.FieldProductExcludeOrderSearch > -1)
				_paramProductExcludeOrderSearch = reader.IsDBNull(ords.FieldProductExcludeOrderSearch) ? (bool?)null : (bool)reader[ords.FieldProductExcludeOrderSearch];
			// The average weight is read as stored, separately from the product weight column read
			// earlier. No value here is derived from another column.
			if (ords.FieldProductAveWeight > -1)
				_paramProductAveWeight = reader.IsDBNull(ords.FieldProductAveWeight) ? (decimal?)null : (decimal)reader[ords.FieldProductAveWeight];
			if (ords.FieldIsEnableCarton > -1)
				_paramIsEnableCarton = reader.IsDBNull(ords.FieldIsEnableCarton) ? (bool?)null : (bool)reader[ords.FieldIsEnableCarton];
			if (ords.FieldProductMarkProduction > -1)
				_paramProductMarkProduction = reader.IsDBNull(ords.FieldProductMarkProduction) ? (bool?)null : (bool)reader[ords.FieldProductMarkProduction];
			if (ords.FieldProductOnCost > -1)
				_paramProductOnCost = reader.IsDBNull(ords.FieldProductOnCost) ? (decimal?)null : (decimal)reader[ords.FieldProductOnCost];
			if (ords.FieldProductOnHold > -1)
				_paramProductOnHold = reader.IsDBNull(ords.FieldProductOnHold) ? (bool?)null : (bool)reader[ords.FieldProductOnHold];
			if (ords.FieldProductMaxPrice > -1)
				_paramProductMaxPrice = reader.IsDBNull(ords.FieldProductMaxPrice) ? (decimal?)null : (decimal)reader[ords.FieldProductMaxPrice];
			// The remaining text columns follow the same nullable string pattern. Any of them may
			// be absent from the query (ordinal -1) or NULL in the row, and in either case the
			// field ends up without a database value.
			if (ords.FieldIntegrationSystemProductID > -1)
				_paramIntegrationSystemProductID = reader.IsDBNull(ords.FieldIntegrationSystemProductID) ? null : (string)reader[ords.FieldIntegrationSystemProductID];
			if (ords.FieldProductWebDescription > -1)
				_paramProductWebDescription = reader.IsDBNull(ords.FieldProductWebDescription) ? null : (string)reader[ords.FieldProductWebDescription];
			if (ords.FieldCUACategory > -1)
				_paramCUACategory = reader.IsDBNull(ords.FieldCUACategory) ? null : (string)reader[ords.FieldCUACategory];
			if (ords.FieldCUASubCategory > -1)
				_paramCUASubCategory = reader.IsDBNull(ords.FieldCUASubCategory) ? null : (string)reader[ords.FieldCUASubCategory];
		}

		/// <summary>
		/// Protected, so only this class and derived classes can raise the event. Callers pass the
		/// property's name, and listeners use that name to tell which property changed.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			// The null-conditional invoke reads the event delegate once and calls it only when at
			// least one handler is subscribed. With no subscribers, the call does nothing, and a
			// handler removed between the check and the call cannot cause a
			// NullReferenceException.
			this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
