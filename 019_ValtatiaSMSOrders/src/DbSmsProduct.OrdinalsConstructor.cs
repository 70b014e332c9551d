/*
 * Builds a product object from the current row of a SqlDataReader, using a separate Ordinals
 * object that gives each field's column position. Every field uses the same guard: a negative
 * ordinal means the result set has no such column, so the field keeps its initial value. A zero or
 * positive ordinal reads that column and converts it with the Visual Basic runtime's Conversions
 * helpers. Many columns are first checked with IsDBNull, so SQL NULL becomes a C# null; the rest
 * are converted with no such check. The constructor never advances the reader, so the caller must
 * position it on a row before each call.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// The reader must already be on a row, because SqlDataReader throws
        /// InvalidOperationException when values are read before Read has returned true. Values go
        /// straight into the m_ fields instead of through properties, so no property setter code
        /// runs while the object is being built. Any PropertyChanged notification a setter might
        /// raise is therefore skipped. Since the reader is never advanced here, a caller looping
        /// over the reader can build one object per row with the same Ordinals.
        /// </summary>
        public DbSmsProduct(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // The test is "greater than -1", so ordinal 0, the first column, counts as present.
            // Example: if FieldProductID is 0 and the first column holds 42, the field becomes 42.
            // If FieldProductID is -1, that column is never touched and the field keeps its
            // initial value.
            if (oOrdinals.FieldProductID > -1)
                m_intProductID = Conversions.ToInteger(drReader[oOrdinals.FieldProductID]);

            // This read, and the other unchecked reads through the twentieth price level, has no
            // IsDBNull test. So the query is expected to supply a value in each of these columns
            // whenever its ordinal is set. A SQL NULL would reach the conversion as DBNull.Value
            // instead of being mapped to null.
            if (oOrdinals.FieldProductPLUCode > -1)
                m_strProductPLUCode = Conversions.ToString(drReader[oOrdinals.FieldProductPLUCode]);

            // Each guarded block is independent of the others, and the blocks read columns in the
            // order written here. A SqlDataReader allows reading columns in any order unless it
            // was opened with CommandBehavior.SequentialAccess. In that case, these reads would
            // have to follow ascending column positions.
            if (oOrdinals.FieldProductTypeID > -1)
                m_intProductTypeID = Conversions.ToInteger(drReader[oOrdinals.FieldProductTypeID]);

            if (oOrdinals.FieldProductDescription > -1)
                m_strProductDescription = Conversions.ToString(drReader[oOrdinals.FieldProductDescription]);

            if (oOrdinals.FieldProductPackagingID > -1)
                m_intProductPackagingID = Conversions.ToInteger(drReader[oOrdinals.FieldProductPackagingID]);

            // ToDecimal takes the boxed value the reader returns for the column's SQL type. A
            // money or decimal column already arrives as a decimal, while an integer column is
            // widened by the conversion. Example: a column holding 12.50 sets the field to 12.50,
            // and an int column holding 12 sets it to 12.
            if (oOrdinals.FieldProductPrice > -1)
                m_decProductPrice = Conversions.ToDecimal(drReader[oOrdinals.FieldProductPrice]);

            // Price levels 1 to 20 each have their own ordinal and identical handling. So a query
            // may return any subset of these levels, and the levels it omits stay at their initial
            // values. Levels 21 to 30 further down use the null-aware pattern instead.
            if (oOrdinals.FieldPriceLvl1 > -1)
                m_decPriceLvl1 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl1]);

            if (oOrdinals.FieldPriceLvl2 > -1)
                m_decPriceLvl2 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl2]);

            if (oOrdinals.FieldPriceLvl3 > -1)
                m_decPriceLvl3 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl3]);

            if (oOrdinals.FieldPriceLvl4 > -1)
                m_decPriceLvl4 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl4]);

            if (oOrdinals.FieldPriceLvl5 > -1)
                m_decPriceLvl5 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl5]);

            if (oOrdinals.FieldPriceLvl6 > -1)
                m_decPriceLvl6 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl6]);

            if (oOrdinals.FieldPriceLvl7 > -1)
                m_decPriceLvl7 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl7]);

            if (oOrdinals.FieldPriceLvl8 > -1)
                m_decPriceLvl8 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl8]);

            if (oOrdinals.FieldPriceLvl9 > -1)
                m_decPriceLvl9 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl9]);

            if (oOrdinals.FieldPriceLvl10 > -1)
                m_decPriceLvl10 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl10]);

            if (oOrdinals.FieldPriceLvl11 > -1)
                m_decPriceLvl11 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl11]);

            if (oOrdinals.FieldPriceLvl12 > -1)
                m_decPriceLvl12 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl12]);

            if (oOrdinals.FieldPriceLvl13 > -1)
                m_decPriceLvl13 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl13]);

            if (oOrdinals.FieldPriceLvl14 > -1)
                m_decPriceLvl14 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl14]);

            if (oOrdinals.FieldPriceLvl15 > -1)
                m_decPriceLvl15 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl15]);

            if (oOrdinals.FieldPriceLvl16 > -1)
                m_decPriceLvl16 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl16]);

            if (oOrdinals.FieldPriceLvl17 > -1)
                m_decPriceLvl17 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl17]);

            if (oOrdinals.FieldPriceLvl18 > -1)
                m_decPriceLvl18 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl18]);

            if (oOrdinals.FieldPriceLvl19 > -1)
                m_decPriceLvl19 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl19]);

            if (oOrdinals.FieldPriceLvl20 > -1)
                m_decPriceLvl20 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl20]);

            // Conversions.ToBoolean accepts a SQL bit, which arrives as a bool. It also accepts a
            // numeric value, where zero gives false and any other number gives true.
            if (oOrdinals.FieldProductInactive > -1)
                m_blnProductInactive = Conversions.ToBoolean(drReader[oOrdinals.FieldProductInactive]);

            if (oOrdinals.FieldProductWeightBased > -1)
                m_blnProductWeightBased = Conversions.ToBoolean(drReader[oOrdinals.FieldProductWeightBased]);

            // Converted to a long because a 13-digit number does not fit in an int. For example,
            // 9300000000000 exceeds int.MaxValue (2147483647) but is well inside the range of a
            // long.
            if (oOrdinals.FieldProductEANBarcode > -1)
                m_lngProductEANBarcode = Conversions.ToLong(drReader[oOrdinals.FieldProductEANBarcode]);

            if (oOrdinals.FieldCyhperType > -1)
                m_strCyhperType = Conversions.ToString(drReader[oOrdinals.FieldCyhperType]);

            // The IsDBNull check on the same ordinal chooses between null and a converted value.
            // The (short?) cast on the null branch gives both arms of the conditional the common
            // type short?. Without the cast, null and short share no type, and before target-typed
            // conditionals the line does not compile.
            if (oOrdinals.FieldCompanyTypeID > -1)
                m_shtCompanyTypeID = drReader.IsDBNull(oOrdinals.FieldCompanyTypeID)
                    ? (short?)null
                    : Conversions.ToShort(drReader[oOrdinals.FieldCompanyTypeID]);

            if (oOrdinals.FieldProductAccountingCode > -1)
                m_strProductAccountingCode = Conversions.ToString(drReader[oOrdinals.FieldProductAccountingCode]);

            // The result can be null, true or false, so a NULL column stays distinct from an
            // explicit false.
            if (oOrdinals.FieldProductTax > -1)
                m_blnProductTax = drReader.IsDBNull(oOrdinals.FieldProductTax)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldProductTax]);

            if (oOrdinals.FieldProductLocationID > -1)
                m_intProductLocationID = drReader.IsDBNull(oOrdinals.FieldProductLocationID)
                    ? (int?)null
                    : Conversions.ToInteger(drReader[oOrdinals.FieldProductLocationID]);

            if (oOrdinals.FieldProductWeight > -1)
                m_decProductWeight = drReader.IsDBNull(oOrdinals.FieldProductWeight)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductWeight]);

            // For strings, the DBNull check sits inside the argument: a NULL column passes null to
            // Conversions.ToString instead of DBNull.Value. No cast is needed on the null branch,
            // because null and the reader's object value already share the type object.
            if (oOrdinals.FieldProductTypeOrder > -1)
                m_strProductTypeOrder = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductTypeOrder)
                    ? null
                    : drReader[oOrdinals.FieldProductTypeOrder]);

            // Conversions.ToShort narrows the column's value. A value outside short's range of
            // -32768 to 32767 cannot be stored, and the checked conversion throws instead of
            // wrapping.
            if (oOrdinals.FieldSpecieCode > -1)
                m_shtSpecieCode = drReader.IsDBNull(oOrdinals.FieldSpecieCode)
                    ? (short?)null
                    : Conversions.ToShort(drReader[oOrdinals.FieldSpecieCode]);

            if (oOrdinals.FieldProductAreaID > -1)
                m_intProductAreaID = drReader.IsDBNull(oOrdinals.FieldProductAreaID)
                    ? (int?)null
                    : Conversions.ToInteger(drReader[oOrdinals.FieldProductAreaID]);

            if (oOrdinals.FieldProductGroupID > -1)
                m_intProductGroupID = drReader.IsDBNull(oOrdinals.FieldProductGroupID)
                    ? (int?)null
                    : Conversions.ToInteger(drReader[oOrdinals.FieldProductGroupID]);

            if (oOrdinals.FieldProductCost > -1)
                m_decProductCost = drReader.IsDBNull(oOrdinals.FieldProductCost)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductCost]);

            if (oOrdinals.FieldProductOrderWarn > -1)
                m_blnProductOrderWarn = drReader.IsDBNull(oOrdinals.FieldProductOrderWarn)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldProductOrderWarn]);

            if (oOrdinals.FieldProductCustomText1 > -1)
                m_strProductCustomText1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText1)
                    ? null
                    : drReader[oOrdinals.FieldProductCustomText1]);

            if (oOrdinals.FieldProductCustomText2 > -1)
                m_strProductCustomText2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText2)
                    ? null
                    : drReader[oOrdinals.FieldProductCustomText2]);

            if (oOrdinals.FieldProductCustomerCode > -1)
                m_strProductCustomerCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomerCode)
                    ? null
                    : drReader[oOrdinals.FieldProductCustomerCode]);

            if (oOrdinals.FieldProductIsSynch > -1)
                m_blnProductIsSynch = drReader.IsDBNull(oOrdinals.FieldProductIsSynch)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldProductIsSynch]);

            if (oOrdinals.FieldPackSizeID > -1)
                m_intPackSizeID = drReader.IsDBNull(oOrdinals.FieldPackSizeID)
                    ? (int?)null
                    : Conversions.ToInteger(drReader[oOrdinals.FieldPackSizeID]);

            // The three timestamp fields use DateTime?, so a NULL column leaves null instead of
            // DateTime.MinValue. That way an absent timestamp can be told apart from any real
            // date.
            if (oOrdinals.FieldProductLastSyncBL > -1)
                m_dProductLastSyncBL = drReader.IsDBNull(oOrdinals.FieldProductLastSyncBL)
                    ? (DateTime?)null
                    : Conversions.ToDate(drReader[oOrdinals.FieldProductLastSyncBL]);

            if (oOrdinals.FieldProductLastSyncBN > -1)
                m_dProductLastSyncBN = drReader.IsDBNull(oOrdinals.FieldProductLastSyncBN)
                    ? (DateTime?)null
                    : Conversions.ToDate(drReader[oOrdinals.FieldProductLastSyncBN]);

            if (oOrdinals.FieldProductLastSyncFS > -1)
                m_dProductLastSyncFS = drReader.IsDBNull(oOrdinals.FieldProductLastSyncFS)
                    ? (DateTime?)null
                    : Conversions.ToDate(drReader[oOrdinals.FieldProductLastSyncFS]);

            if (oOrdinals.FieldProductBrandName > -1)
                m_strProductBrandName = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductBrandName)
                    ? null
                    : drReader[oOrdinals.FieldProductBrandName]);

            if (oOrdinals.FieldUnitOfMeasureID > -1)
                m_intUnitOfMeasureID = drReader.IsDBNull(oOrdinals.FieldUnitOfMeasureID)
                    ? (int?)null
                    : Conversions.ToInteger(drReader[oOrdinals.FieldUnitOfMeasureID]);

            if (oOrdinals.FieldProductCurrentQTY > -1)
                m_decProductCurrentQTY = drReader.IsDBNull(oOrdinals.FieldProductCurrentQTY)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductCurrentQTY]);

            if (oOrdinals.FieldProductCurrentWeight > -1)
                m_decProductCurrentWeight = drReader.IsDBNull(oOrdinals.FieldProductCurrentWeight)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductCurrentWeight]);

            // Unlike levels 1 to 20, levels 21 to 30 are checked for NULL and end up as decimal?
            // values. So a row with no value for one of these levels yields null, not a converted
            // number.
            if (oOrdinals.FieldPriceLvl21 > -1)
                m_decPriceLvl21 = drReader.IsDBNull(oOrdinals.FieldPriceLvl21)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl21]);

            if (oOrdinals.FieldPriceLvl22 > -1)
                m_decPriceLvl22 = drReader.IsDBNull(oOrdinals.FieldPriceLvl22)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl22]);

            if (oOrdinals.FieldPriceLvl23 > -1)
                m_decPriceLvl23 = drReader.IsDBNull(oOrdinals.FieldPriceLvl23)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl23]);

            if (oOrdinals.FieldPriceLvl24 > -1)
                m_decPriceLvl24 = drReader.IsDBNull(oOrdinals.FieldPriceLvl24)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl24]);

            if (oOrdinals.FieldPriceLvl25 > -1)
                m_decPriceLvl25 = drReader.IsDBNull(oOrdinals.FieldPriceLvl25)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl25]);

            if (oOrdinals.FieldPriceLvl26 > -1)
                m_decPriceLvl26 = drReader.IsDBNull(oOrdinals.FieldPriceLvl26)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl26]);

            if (oOrdinals.FieldPriceLvl27 > -1)
                m_decPriceLvl27 = drReader.IsDBNull(oOrdinals.FieldPriceLvl27)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl27]);

            if (oOrdinals.FieldPriceLvl28 > -1)
                m_decPriceLvl28 = drReader.IsDBNull(oOrdinals.FieldPriceLvl28)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl28]);

            if (oOrdinals.FieldPriceLvl29 > -1)
                m_decPriceLvl29 = drReader.IsDBNull(oOrdinals.FieldPriceLvl29)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl29]);

            if (oOrdinals.FieldPriceLvl30 > -1)
                m_decPriceLvl30 = drReader.IsDBNull(oOrdinals.FieldPriceLvl30)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl30]);

            if (oOrdinals.FieldProductCustomText3 > -1)
                m_strProductCustomText3 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText3)
                    ? null
                    : drReader[oOrdinals.FieldProductCustomText3]);

            if (oOrdinals.FieldProductCustomText4 > -1)
                m_strProductCustomText4 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText4)
                    ? null
                    : drReader[oOrdinals.FieldProductCustomText4]);

            if (oOrdinals.FieldProductCustomText5 > -1)
                m_strProductCustomText5 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText5)
                    ? null
                    : drReader[oOrdinals.FieldProductCustomText5]);

            if (oOrdinals.FieldProductReplacementCode1 > -1)
                m_strProductReplacementCode1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductReplacementCode1)
                    ? null
                    : drReader[oOrdinals.FieldProductReplacementCode1]);

            if (oOrdinals.FieldProductReplacementCode2 > -1)
                m_strProductReplacementCode2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductReplacementCode2)
                    ? null
                    : drReader[oOrdinals.FieldProductReplacementCode2]);

            // A NULL column leaves this field null rather than 0, so a stored zero stays a
            // distinct value. The same holds for the maximum price and the cost fields nearby.
            if (oOrdinals.FieldProductMinPrice > -1)
                m_decProductMinPrice = drReader.IsDBNull(oOrdinals.FieldProductMinPrice)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductMinPrice]);

            if (oOrdinals.FieldProductGLCode > -1)
                m_strProductGLCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductGLCode)
                    ? null
                    : drReader[oOrdinals.FieldProductGLCode]);

            // This uses a plain unboxing cast instead of a Conversions call. So the column must
            // come back as a Guid, which is how the reader returns a SQL uniqueidentifier. Any
            // other runtime type makes the cast throw InvalidCastException.
            if (oOrdinals.FieldProductCategoryID > -1)
                m_gProductCategoryID = drReader.IsDBNull(oOrdinals.FieldProductCategoryID)
                    ? (Guid?)null
                    : (Guid)drReader[oOrdinals.FieldProductCategoryID];

            if (oOrdinals.FieldProductFeightCost > -1)
                m_decProductFeightCost = drReader.IsDBNull(oOrdinals.FieldProductFeightCost)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductFeightCost]);

            if (oOrdinals.FieldProductExcludeOrderSearch > -1)
                m_blnProductExcludeOrderSearch = drReader.IsDBNull(oOrdinals.FieldProductExcludeOrderSearch)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldProductExcludeOrderSearch]);

            if (oOrdinals.FieldProductAveWeight > -1)
                m_decProductAveWeight = drReader.IsDBNull(oOrdinals.FieldProductAveWeight)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductAveWeight]);

            if (oOrdinals.FieldIsEnableCarton > -1)
                m_blnIsEnableCarton = drReader.IsDBNull(oOrdinals.FieldIsEnableCarton)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldIsEnableCarton]);

            if (oOrdinals.FieldProductMarkProduction > -1)
                m_blnProductMarkProduction = drReader.IsDBNull(oOrdinals.FieldProductMarkProduction)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldProductMarkProduction]);

            if (oOrdinals.FieldProductOnCost > -1)
                m_decProductOnCost = drReader.IsDBNull(oOrdinals.FieldProductOnCost)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductOnCost]);

            if (oOrdinals.FieldProductOnHold > -1)
                m_blnProductOnHold = drReader.IsDBNull(oOrdinals.FieldProductOnHold)
                    ? (bool?)null
                    : Conversions.ToBoolean(drReader[oOrdinals.FieldProductOnHold]);

            if (oOrdinals.FieldProductMaxPrice > -1)
                m_decProductMaxPrice = drReader.IsDBNull(oOrdinals.FieldProductMaxPrice)
                    ? (decimal?)null
                    : Conversions.ToDecimal(drReader[oOrdinals.FieldProductMaxPrice]);

            // The value is stored as text whatever the column type. Conversions.ToString renders a
            // numeric column, such as 1234, as its digits "1234".
            if (oOrdinals.FieldIntegrationSystemProductID > -1)
                m_strIntegrationSystemProductID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldIntegrationSystemProductID)
                    ? null
                    : drReader[oOrdinals.FieldIntegrationSystemProductID]);

            if (oOrdinals.FieldProductWebDescription > -1)
                m_strProductWebDescription = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductWebDescription)
                    ? null
                    : drReader[oOrdinals.FieldProductWebDescription]);

            if (oOrdinals.FieldCUACategory > -1)
                m_strCUACategory = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCUACategory)
                    ? null
                    : drReader[oOrdinals.FieldCUACategory]);

            if (oOrdinals.FieldCUASubCategory > -1)
                m_strCUASubCategory = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCUASubCategory)
                    ? null
                    : drReader[oOrdinals.FieldCUASubCategory]);

            // Like the early fields, this value is converted straight to bool with no IsDBNull
            // check, and so is the default quantity below. A value must therefore be present in
            // these columns whenever their ordinals are set.
            if (oOrdinals.FieldProductExcludePriceReset > -1)
                m_blnProductExcludePriceReset = Conversions.ToBoolean(drReader[oOrdinals.FieldProductExcludePriceReset]);

            if (oOrdinals.FieldIntegrationSystemProductSource > -1)
                m_strIntegrationSystemProductSource = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldIntegrationSystemProductSource)
                    ? null
                    : drReader[oOrdinals.FieldIntegrationSystemProductSource]);

            // This is the last block. A column added to Ordinals is loaded only if it also gets
            // its own guarded block in this constructor.
            if (oOrdinals.FieldProductDefaultQuantity > -1)
                m_decProductDefaultQuantity = Conversions.ToDecimal(drReader[oOrdinals.FieldProductDefaultQuantity]);
        }
    }
}
