/*
 * Builds one product record from the current row of an open SqlDataReader, then lets callers
 * announce property changes through INotifyPropertyChanged. The constructor takes an Ordinals
 * object that maps each field to a column index, so that a single query shape can fill only the
 * fields it actually selected. An ordinal of -1 marks a column as absent, and the matching backing
 * field keeps its default value. Some columns are unboxed directly, so they must hold a non-null
 * value of the exact SQL type. Others are checked with IsDBNull first and stored as nullable
 * values. RaisePropertyChanged is the helper that fires the PropertyChanged event for a named
 * property.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

public partial class DbSmsProduct : INotifyPropertyChanged
{
	/// <summary>
	/// Reads the row the reader is currently positioned on, so the caller must already have called
	/// Read() and seen it return true. Each field is handled independently by the same check: a
	/// column is read only when its ordinal is above -1. For example, if ords.FieldProductPrice is
	/// 5, reader[5] is unboxed as a decimal into _paramProductPrice. If the ordinal is -1, that
	/// field stays at 0.
	/// </summary>
	public DbSmsProduct(SqlDataReader reader, Ordinals ords)
	{
		// An ordinal of 0 is a valid first column, which is why the test is > -1 rather than > 0.
		// The value is unboxed with (int), so the column must be a non-null SQL int. A bigint or
		// smallint column would throw InvalidCastException, because unboxing needs the exact boxed
		// type.
		if (ords.FieldProductID > -1)
		{
			_paramProductID = (int)reader[ords.FieldProductID];
		}
		if (ords.FieldProductPLUCode > -1)
		{
			// There is no IsDBNull check here, so a NULL in this column reaches the cast as
			// DBNull.Value, and casting that to string throws InvalidCastException.
			_paramProductPLUCode = (string)reader[ords.FieldProductPLUCode];
		}
		if (ords.FieldProductTypeID > -1)
		{
			_paramProductTypeID = (int)reader[ords.FieldProductTypeID];
		}
		if (ords.FieldProductDescription > -1)
		{
			_paramProductDescription = (string)reader[ords.FieldProductDescription];
		}
		if (ords.FieldProductPackagingID > -1)
		{
			_paramProductPackagingID = (int)reader[ords.FieldProductPackagingID];
		}
		if (ords.FieldProductPrice > -1)
		{
			// Unboxing to decimal requires a SQL decimal, numeric or money column. A float or real
			// column boxes as double and would fail this cast.
			_paramProductPrice = (decimal)reader[ords.FieldProductPrice];
		}
		// Price levels 1 through 20 are all read without a null check, so each of those columns
		// must hold a value. Levels 21 through 30, read further down, accept NULL instead.
		if (ords.FieldPriceLvl1 > -1)
		{
			_paramPriceLvl1 = (decimal)reader[ords.FieldPriceLvl1];
		}
		if (ords.FieldPriceLvl2 > -1)
		{
			_paramPriceLvl2 = (decimal)reader[ords.FieldPriceLvl2];
		}
		if (ords.FieldPriceLvl3 > -1)
		{
			_paramPriceLvl3 = (decimal)reader[ords.FieldPriceLvl3];
		}
		if (ords.FieldPriceLvl4 > -1)
		{
			_paramPriceLvl4 = (decimal)reader[ords.FieldPriceLvl4];
		}
		if (ords.FieldPriceLvl5 > -1)
		{
			_paramPriceLvl5 = (decimal)reader[ords.FieldPriceLvl5];
		}
		if (ords.FieldPriceLvl6 > -1)
		{
			_paramPriceLvl6 = (decimal)reader[ords.FieldPriceLvl6];
		}
		if (ords.FieldPriceLvl7 > -1)
		{
			_paramPriceLvl7 = (decimal)reader[ords.FieldPriceLvl7];
		}
		if (ords.FieldPriceLvl8 > -1)
		{
			_paramPriceLvl8 = (decimal)reader[ords.FieldPriceLvl8];
		}
		if (ords.FieldPriceLvl9 > -1)
		{
			_paramPriceLvl9 = (decimal)reader[ords.FieldPriceLvl9];
		}
		if (ords.FieldPriceLvl10 > -1)
		{
			_paramPriceLvl10 = (decimal)reader[ords.FieldPriceLvl10];
		}
		if (ords.FieldPriceLvl11 > -1)
		{
			_paramPriceLvl11 = (decimal)reader[ords.FieldPriceLvl11];
		}
		if (ords.FieldPriceLvl12 > -1)
		{
			_paramPriceLvl12 = (decimal)reader[ords.FieldPriceLvl12];
		}
		if (ords.FieldPriceLvl13 > -1)
		{
			_paramPriceLvl13 = (decimal)reader[ords.FieldPriceLvl13];
		}
		if (ords.FieldPriceLvl14 > -1)
		{
			_paramPriceLvl14 = (decimal)reader[ords.FieldPriceLvl14];
		}
		if (ords.FieldPriceLvl15 > -1)
		{
			_paramPriceLvl15 = (decimal)reader[ords.FieldPriceLvl15];
		}
		if (ords.FieldPriceLvl16 > -1)
		{
			_paramPriceLvl16 = (decimal)reader[ords.FieldPriceLvl16];
		}
		if (ords.FieldPriceLvl17 > -1)
		{
			_paramPriceLvl17 = (decimal)reader[ords.FieldPriceLvl17];
		}
		if (ords.FieldPriceLvl18 > -1)
		{
			_paramPriceLvl18 = (decimal)reader[ords.FieldPriceLvl18];
		}
		if (ords.FieldPriceLvl19 > -1)
		{
			_paramPriceLvl19 = (decimal)reader[ords.FieldPriceLvl19];
		}
		if (ords.FieldPriceLvl20 > -1)
		{
			_paramPriceLvl20 = (decimal)reader[ords.FieldPriceLvl20];
		}
		if (ords.FieldProductInactive > -1)
		{
			// A SQL bit column boxes as bool, and it must be non-null here.
			_paramProductInactive = (bool)reader[ords.FieldProductInactive];
		}
		if (ords.FieldProductWeightBased > -1)
		{
			_paramProductWeightBased = (bool)reader[ords.FieldProductWeightBased];
		}
		if (ords.FieldProductEANBarcode > -1)
		{
			// The (long) unbox requires a bigint column. An int column boxes as int and would
			// throw here, even though the value would fit in a long.
			_paramProductEANBarcode = (long)reader[ords.FieldProductEANBarcode];
		}
		if (ords.FieldCyhperType > -1)
		{
			// The nullable annotation does not make DBNull acceptable. DBNull.Value is not a
			// string, so this cast throws when the column is NULL, and the column must therefore
			// hold text.
			_paramCyhperType = (string?)reader[ords.FieldCyhperType];
		}
		if (ords.FieldCompanyTypeID > -1)
		{
			// From this field on, most columns follow a guarded pattern: IsDBNull decides first, a
			// NULL becomes a C# null, and otherwise the value is unboxed and wrapped. The (short)
			// unbox means the column must be a SQL smallint.
			_paramCompanyTypeID = ((!reader.IsDBNull(ords.FieldCompanyTypeID)) ? new short?((short)reader[ords.FieldCompanyTypeID]) : null);
		}
		if (ords.FieldProductAccountingCode > -1)
		{
			_paramProductAccountingCode = (string?)reader[ords.FieldProductAccountingCode];
		}
		if (ords.FieldProductTax > -1)
		{
			// A nullable bit: a NULL becomes null, and a value becomes true or false. This keeps
			// "unset" distinct from false.
			_paramProductTax = ((!reader.IsDBNull(ords.FieldProductTax)) ? new bool?((bool)reader[ords.FieldProductTax]) : null);
		}
		if (ords.FieldProductLocationID > -1)
		{
			_paramProductLocationID = ((!reader.IsDBNull(ords.FieldProductLocationID)) ? new int?((int)reader[ords.FieldProductLocationID]) : null);
		}
		if (ords.FieldProductWeight > -1)
		{
			_paramProductWeight = ((!reader.IsDBNull(ords.FieldProductWeight)) ? new decimal?((decimal)reader[ords.FieldProductWeight]) : null);
		}
		if (ords.FieldProductTypeOrder > -1)
		{
			// Strings need no Nullable wrapper, so the guarded form simply yields null in place of
			// DBNull.
			_paramProductTypeOrder = ((!reader.IsDBNull(ords.FieldProductTypeOrder)) ? ((string)reader[ords.FieldProductTypeOrder]) : null);
		}
		if (ords.FieldSpecieCode > -1)
		{
			_paramSpecieCode = ((!reader.IsDBNull(ords.FieldSpecieCode)) ? new short?((short)reader[ords.FieldSpecieCode]) : null);
		}
		if (ords.FieldProductAreaID > -1)
		{
			_paramProductAreaID = ((!reader.IsDBNull(ords.FieldProductAreaID)) ? new int?((int)reader[ords.FieldProductAreaID]) : null);
		}
		if (ords.FieldProductGroupID > -1)
		{
			_paramProductGroupID = ((!reader.IsDBNull(ords.FieldProductGroupID)) ? new int?((int)reader[ords.FieldProductGroupID]) : null);
		}
		if (ords.FieldProductCost > -1)
		{
			_paramProductCost = ((!reader.IsDBNull(ords.FieldProductCost)) ? new decimal?((decimal)reader[ords.FieldProductCost]) : null);
		}
		if (ords.FieldProductOrderWarn > -1)
		{
			_paramProductOrderWarn = ((!reader.IsDBNull(ords.FieldProductOrderWarn)) ? new bool?((bool)reader[ords.FieldProductOrderWarn]) : null);
		}
		if (ords.FieldProductCustomText1 > -1)
		{
			_paramProductCustomText1 = ((!reader.IsDBNull(ords.FieldProductCustomText1)) ? ((string)reader[ords.FieldProductCustomText1]) : null);
		}
		if (ords.FieldProductCustomText2 > -1)
		{
			_paramProductCustomText2 = ((!reader.IsDBNull(ords.FieldProductCustomText2)) ? ((string)reader[ords.FieldProductCustomText2]) : null);
		}
		if (ords.FieldProductCustomerCode > -1)
		{
			_paramProductCustomerCode = ((!reader.IsDBNull(ords.FieldProductCustomerCode)) ? ((string)reader[ords.FieldProductCustomerCode]) : null);
		}
		if (ords.FieldProductIsSynch > -1)
		{
			_paramProductIsSynch = ((!reader.IsDBNull(ords.FieldProductIsSynch)) ? new bool?((bool)reader[ords.FieldProductIsSynch]) : null);
		}
		if (ords.FieldPackSizeID > -1)
		{
			_paramPackSizeID = ((!reader.IsDBNull(ords.FieldPackSizeID)) ? new int?((int)reader[ords.FieldPackSizeID]) : null);
		}
		if (ords.FieldProductLastSyncBL > -1)
		{
			// A datetime column boxes as DateTime. All three of these sync timestamps come through
			// as null when the column is NULL.
			_paramProductLastSyncBL = ((!reader.IsDBNull(ords.FieldProductLastSyncBL)) ? new DateTime?((DateTime)reader[ords.FieldProductLastSyncBL]) : null);
		}
		if (ords.FieldProductLastSyncBN > -1)
		{
			_paramProductLastSyncBN = ((!reader.IsDBNull(ords.FieldProductLastSyncBN)) ? new DateTime?((DateTime)reader[ords.FieldProductLastSyncBN]) : null);
		}
		if (ords.FieldProductLastSyncFS > -1)
		{
			_paramProductLastSyncFS = ((!reader.IsDBNull(ords.FieldProductLastSyncFS)) ? new DateTime?((DateTime)reader[ords.FieldProductLastSyncFS]) : null);
		}
		if (ords.FieldProductBrandName > -1)
		{
			_paramProductBrandName = ((!reader.IsDBNull(ords.FieldProductBrandName)) ? ((string)reader[ords.FieldProductBrandName]) : null);
		}
		if (ords.FieldUnitOfMeasureID > -1)
		{
			_paramUnitOfMeasureID = ((!reader.IsDBNull(ords.FieldUnitOfMeasureID)) ? new int?((int)reader[ords.FieldUnitOfMeasureID]) : null);
		}
		if (ords.FieldProductCurrentQTY > -1)
		{
			_paramProductCurrentQTY = ((!reader.IsDBNull(ords.FieldProductCurrentQTY)) ? new decimal?((decimal)reader[ords.FieldProductCurrentQTY]) : null);
		}
		if (ords.FieldProductCurrentWeight > -1)
		{
			_paramProductCurrentWeight = ((!reader.IsDBNull(ords.FieldProductCurrentWeight)) ? new decimal?((decimal)reader[ords.FieldProductCurrentWeight]) : null);
		}
		// Price levels 21 through 30 are guarded, so a NULL here gives null rather than 0. Code
		// that reads these levels has to cope with a missing value where levels 1 to 20 would be
		// numbers.
		if (ords.FieldPriceLvl21 > -1)
		{
			_paramPriceLvl21 = ((!reader.IsDBNull(ords.FieldPriceLvl21)) ? new decimal?((decimal)reader[ords.FieldPriceLvl21]) : null);
		}
		if (ords.FieldPriceLvl22 > -1)
		{
			_paramPriceLvl22 = ((!reader.IsDBNull(ords.FieldPriceLvl22)) ? new decimal?((decimal)reader[ords.FieldPriceLvl22]) : null);
		}
		if (ords.FieldPriceLvl23 > -1)
		{
			_paramPriceLvl23 = ((!reader.IsDBNull(ords.FieldPriceLvl23)) ? new decimal?((decimal)reader[ords.FieldPriceLvl23]) : null);
		}
		if (ords.FieldPriceLvl24 > -1)
		{
			_paramPriceLvl24 = ((!reader.IsDBNull(ords.FieldPriceLvl24)) ? new decimal?((decimal)reader[ords.FieldPriceLvl24]) : null);
		}
		if (ords.FieldPriceLvl25 > -1)
		{
			_paramPriceLvl25 = ((!reader.IsDBNull(ords.FieldPriceLvl25)) ? new decimal?((decimal)reader[ords.FieldPriceLvl25]) : null);
		}
		if (ords.FieldPriceLvl26 > -1)
		{
			_paramPriceLvl26 = ((!reader.IsDBNull(ords.FieldPriceLvl26)) ? new decimal?((decimal)reader[ords.FieldPriceLvl26]) : null);
		}
		if (ords.FieldPriceLvl27 > -1)
		{
			_paramPriceLvl27 = ((!reader.IsDBNull(ords.FieldPriceLvl27)) ? new decimal?((decimal)reader[ords.FieldPriceLvl27]) : null);
		}
		if (ords.FieldPriceLvl28 > -1)
		{
			_paramPriceLvl28 = ((!reader.IsDBNull(ords.FieldPriceLvl28)) ? new decimal?((decimal)reader[ords.FieldPriceLvl28]) : null);
		}
		if (ords.FieldPriceLvl29 > -1)
		{
			_paramPriceLvl29 = ((!reader.IsDBNull(ords.FieldPriceLvl29)) ? new decimal?((decimal)reader[ords.FieldPriceLvl29]) : null);
		}
		if (ords.FieldPriceLvl30 > -1)
		{
			_paramPriceLvl30 = ((!reader.IsDBNull(ords.FieldPriceLvl30)) ? new decimal?((decimal)reader[ords.FieldPriceLvl30]) : null);
		}
		if (ords.FieldProductCustomText3 > -1)
		{
			_paramProductCustomText3 = ((!reader.IsDBNull(ords.FieldProductCustomText3)) ? ((string)reader[ords.FieldProductCustomText3]) : null);
		}
		if (ords.FieldProductCustomText4 > -1)
		{
			_paramProductCustomText4 = ((!reader.IsDBNull(ords.FieldProductCustomText4)) ? ((string)reader[ords.FieldProductCustomText4]) : null);
		}
		if (ords.FieldProductCustomText5 > -1)
		{
			_paramProductCustomText5 = ((!reader.IsDBNull(ords.FieldProductCustomText5)) ? ((string)reader[ords.FieldProductCustomText5]) : null);
		}
		if (ords.FieldProductReplacementCode1 > -1)
		{
			_paramProductReplacementCode1 = ((!reader.IsDBNull(ords.FieldProductReplacementCode1)) ? ((string)reader[ords.FieldProductReplacementCode1]) : null);
		}
		if (ords.FieldProductReplacementCode2 > -1)
		{
			_paramProductReplacementCode2 = ((!reader.IsDBNull(ords.FieldProductReplacementCode2)) ? ((string)reader[ords.FieldProductReplacementCode2]) : null);
		}
		if (ords.FieldProductMinPrice > -1)
		{
			_paramProductMinPrice = ((!reader.IsDBNull(ords.FieldProductMinPrice)) ? new decimal?((decimal)reader[ords.FieldProductMinPrice]) : null);
		}
		// The conditional is written in the opposite order here (null first), but the result
		// matches the earlier guarded reads: null for DBNull, otherwise the string.
		if (ords.FieldProductGLCode > -1)
		{
			_paramProductGLCode = (reader.IsDBNull(ords.FieldProductGLCode) ? null : ((string)reader[ords.FieldProductGLCode]));
		}
		if (ords.FieldProductCategoryID > -1)
		{
			// A uniqueidentifier column boxes as Guid. The explicit (Guid?)null lets the
			// conditional choose Guid? as the type of both branches.
			_paramProductCategoryID = (reader.IsDBNull(ords.FieldProductCategoryID) ? ((Guid?)null) : new Guid?((Guid)reader[ords.FieldProductCategoryID]));
		}
		if (ords.FieldProductFeightCost > -1)
		{
			_paramProductFeightCost = (reader.IsDBNull(ords.FieldProductFeightCost) ? null : new decimal?((decimal)reader[ords.FieldProductFeightCost]));
		}
		if (ords.FieldProductExcludeOrderSearch > -1)
		{
			_paramProductExcludeOrderSearch = (reader.IsDBNull(ords.FieldProductExcludeOrderSearch) ? null : new bool?((bool)reader[ords.FieldProductExcludeOrderSearch]));
		}
		if (ords.FieldProductAveWeight > -1)
		{
			_paramProductAveWeight = (reader.IsDBNull(ords.FieldProductAveWeight) ? null : new decimal?((decimal)reader[ords.FieldProductAveWeight]));
		}
		if (ords.FieldIsEnableCarton > -1)
		{
			_paramIsEnableCarton = (reader.IsDBNull(ords.FieldIsEnableCarton) ? null : new bool?((bool)reader[ords.FieldIsEnableCarton]));
		}
		if (ords.FieldProductMarkProduction > -1)
		{
			_paramProductMarkProduction = (reader.IsDBNull(ords.FieldProductMarkProduction) ? null : new bool?((bool)reader[ords.FieldProductMarkProduction]));
		}
		if (ords.FieldProductOnCost > -1)
		{
			_paramProductOnCost = (reader.IsDBNull(ords.FieldProductOnCost) ? null : new decimal?((decimal)reader[ords.FieldProductOnCost]));
		}
		if (ords.FieldProductOnHold > -1)
		{
			_paramProductOnHold = (reader.IsDBNull(ords.FieldProductOnHold) ? null : new bool?((bool)reader[ords.FieldProductOnHold]));
		}
		if (ords.FieldProductMaxPrice > -1)
		{
			_paramProductMaxPrice = (reader.IsDBNull(ords.FieldProductMaxPrice) ? null : new decimal?((decimal)reader[ords.FieldProductMaxPrice]));
		}
		if (ords.FieldIntegrationSystemProductID > -1)
		{
			_paramIntegrationSystemProductID = (reader.IsDBNull(ords.FieldIntegrationSystemProductID) ? null : ((string)reader[ords.FieldIntegrationSystemProductID]));
		}
		if (ords.FieldProductWebDescription > -1)
		{
			_paramProductWebDescription = (reader.IsDBNull(ords.FieldProductWebDescription) ? null : ((string)reader[ords.FieldProductWebDescription]));
		}
		if (ords.FieldCUACategory > -1)
		{
			_paramCUACategory = (reader.IsDBNull(ords.FieldCUACategory) ? null : ((string)reader[ords.FieldCUACategory]));
		}
		if (ords.FieldCUASubCategory > -1)
		{
			_paramCUASubCategory = (reader.IsDBNull(ords.FieldCUASubCategory) ? null : ((string)reader[ords.FieldCUASubCategory]));
		}
		if (ords.FieldProductExcludePriceReset > -1)
		{
			// This field breaks from the guarded reads around it: it is unboxed straight from a
			// bit column, so the column must be non-null.
			_paramProductExcludePriceReset = (bool)reader[ords.FieldProductExcludePriceReset];
		}
		if (ords.FieldIntegrationSystemProductSource > -1)
		{
			_paramIntegrationSystemProductSource = (reader.IsDBNull(ords.FieldIntegrationSystemProductSource) ? null : ((string)reader[ords.FieldIntegrationSystemProductSource]));
		}
		if (ords.FieldProductDefaultQuantity > -1)
		{
			// Read without a null check as a plain decimal, so a NULL quantity makes the unbox
			// throw rather than yielding 0.
			_paramProductDefaultQuantity = (decimal)reader[ords.FieldProductDefaultQuantity];
		}
	}

	/// <summary>
	/// The ?. operator makes the call a no-op when nothing is subscribed. The name is passed
	/// through unchecked, so callers supply the exact property name that listeners compare against.
	/// </summary>
	protected void RaisePropertyChanged(string propertyName)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
