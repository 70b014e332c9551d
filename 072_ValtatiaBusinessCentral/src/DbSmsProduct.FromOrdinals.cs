/*
 * Builds a DbSmsProduct from the current row of a SqlDataReader, using an Ordinals object that
 * holds the column position of each product field in that result set. Every field is guarded by
 * its position, so one constructor serves queries that select only some product columns: a
 * position below zero means the column is absent and the matching backing field is not assigned
 * here. The first group of columns, and ProductAccountingCode, are passed straight to a
 * Conversions call; the rest check for database NULL first and store null in a nullable field. The
 * reader must already be on a row, and the ordinals must describe that same result set, or values
 * land in the wrong fields.
 */
using System;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Fills the backing fields directly, one column per field, rather than going through
        /// properties. Nothing outside can subscribe to property changes before construction ends,
        /// so no notification is missed. Every read uses a position from oOrdinals, which is only
        /// read here and never changed.
        /// </summary>
        public DbSmsProduct(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // The test is greater than -1, so any negative position is skipped, not only -1. Any
            // position of 0 or above is used as it stands, so it must be a valid column index for
            // this reader, or the indexer throws IndexOutOfRangeException.
            if (oOrdinals.FieldProductID > -1)
            {
                // Read without an IsDBNull check, unlike the nullable fields further down, so the
                // converter receives whatever the column holds. Conversions.ToInteger also turns
                // values such as a long or a numeric string into an int, and throws if the result
                // does not fit.
                this.m_intProductID = Conversions.ToInteger(drReader[oOrdinals.FieldProductID]);
            }
            if (oOrdinals.FieldProductPLUCode > -1)
            {
                // Converted with Conversions.ToString, so a numeric column value arrives as its
                // text; for example 1001 becomes "1001".
                this.m_strProductPLUCode = Conversions.ToString(drReader[oOrdinals.FieldProductPLUCode]);
            }
            if (oOrdinals.FieldProductTypeID > -1)
            {
                this.m_intProductTypeID = Conversions.ToInteger(drReader[oOrdinals.FieldProductTypeID]);
            }
            if (oOrdinals.FieldProductDescription > -1)
            {
                this.m_strProductDescription = Conversions.ToString(drReader[oOrdinals.FieldProductDescription]);
            }
            if (oOrdinals.FieldProductPackagingID > -1)
            {
                this.m_intProductPackagingID = Conversions.ToInteger(drReader[oOrdinals.FieldProductPackagingID]);
            }
            if (oOrdinals.FieldProductPrice > -1)
            {
                // Goes straight through Conversions.ToDecimal. For example, if FieldProductPrice
                // is 7 and that column holds 12.5, m_decProductPrice becomes 12.5m. If
                // FieldProductPrice is -1, the field is left unassigned.
                this.m_decProductPrice = Conversions.ToDecimal(drReader[oOrdinals.FieldProductPrice]);
            }
            // Levels 1 to 20 are read with no NULL check, while levels 21 to 30 further down use
            // decimal? fields and store null for a database NULL, so the two groups differ on
            // empty columns.
            if (oOrdinals.FieldPriceLvl1 > -1)
            {
                this.m_decPriceLvl1 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl1]);
            }
            if (oOrdinals.FieldPriceLvl2 > -1)
            {
                this.m_decPriceLvl2 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl2]);
            }
            if (oOrdinals.FieldPriceLvl3 > -1)
            {
                this.m_decPriceLvl3 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl3]);
            }
            if (oOrdinals.FieldPriceLvl4 > -1)
            {
                this.m_decPriceLvl4 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl4]);
            }
            if (oOrdinals.FieldPriceLvl5 > -1)
            {
                this.m_decPriceLvl5 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl5]);
            }
            if (oOrdinals.FieldPriceLvl6 > -1)
            {
                this.m_decPriceLvl6 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl6]);
            }
            if (oOrdinals.FieldPriceLvl7 > -1)
            {
                this.m_decPriceLvl7 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl7]);
            }
            if (oOrdinals.FieldPriceLvl8 > -1)
            {
                this.m_decPriceLvl8 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl8]);
            }
            if (oOrdinals.FieldPriceLvl9 > -1)
            {
                this.m_decPriceLvl9 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl9]);
            }
            if (oOrdinals.FieldPriceLvl10 > -1)
            {
                this.m_decPriceLvl10 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl10]);
            }
            if (oOrdinals.FieldPriceLvl11 > -1)
            {
                this.m_decPriceLvl11 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl11]);
            }
            if (oOrdinals.FieldPriceLvl12 > -1)
            {
                this.m_decPriceLvl12 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl12]);
            }
            if (oOrdinals.FieldPriceLvl13 > -1)
            {
                this.m_decPriceLvl13 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl13]);
            }
            if (oOrdinals.FieldPriceLvl14 > -1)
            {
                this.m_decPriceLvl14 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl14]);
            }
            if (oOrdinals.FieldPriceLvl15 > -1)
            {
                this.m_decPriceLvl15 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl15]);
            }
            if (oOrdinals.FieldPriceLvl16 > -1)
            {
                this.m_decPriceLvl16 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl16]);
            }
            if (oOrdinals.FieldPriceLvl17 > -1)
            {
                this.m_decPriceLvl17 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl17]);
            }
            if (oOrdinals.FieldPriceLvl18 > -1)
            {
                this.m_decPriceLvl18 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl18]);
            }
            if (oOrdinals.FieldPriceLvl19 > -1)
            {
                this.m_decPriceLvl19 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl19]);
            }
            if (oOrdinals.FieldPriceLvl20 > -1)
            {
                this.m_decPriceLvl20 = Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl20]);
            }
            // Flags go through Conversions.ToBoolean, which maps a SQL bit to true or false and
            // any nonzero number to true; 1 or 2 both give true and 0 gives false.
            if (oOrdinals.FieldProductInactive > -1)
            {
                this.m_blnProductInactive = Conversions.ToBoolean(drReader[oOrdinals.FieldProductInactive]);
            }
            if (oOrdinals.FieldProductWeightBased > -1)
            {
                this.m_blnProductWeightBased = Conversions.ToBoolean(drReader[oOrdinals.FieldProductWeightBased]);
            }
            // The barcode is read as a long because a 13-digit value such as 1234567890123 is
            // larger than int.MaxValue (2147483647). Conversions.ToLong throws OverflowException
            // only beyond the range of a long.
            if (oOrdinals.FieldProductEANBarcode > -1)
            {
                this.m_lngProductEANBarcode = Conversions.ToLong(drReader[oOrdinals.FieldProductEANBarcode]);
            }
            // Read as a plain string with no NULL check, like the other columns above it.
            if (oOrdinals.FieldCyhperType > -1)
            {
                this.m_strCyhperType = Conversions.ToString(drReader[oOrdinals.FieldCyhperType]);
            }
            // From here on, most columns use the same guard: IsDBNull is checked first, and a
            // database NULL becomes null in a nullable field instead of reaching a converter.
            if (oOrdinals.FieldCompanyTypeID > -1)
            {
                // Conversions.ToShort narrows the value to a short. A stored 3 gives 3, while a
                // value outside -32768 to 32767, such as 40000, throws OverflowException.
                this.m_shtCompanyTypeID = drReader.IsDBNull(oOrdinals.FieldCompanyTypeID) ? default(short?) : Conversions.ToShort(drReader[oOrdinals.FieldCompanyTypeID]);
            }
            if (oOrdinals.FieldProductAccountingCode > -1)
            {
                // The one column after CompanyTypeID that is read without an IsDBNull check; it is
                // converted with Conversions.ToString like the first group.
                this.m_strProductAccountingCode = Conversions.ToString(drReader[oOrdinals.FieldProductAccountingCode]);
            }
            if (oOrdinals.FieldProductTax > -1)
            {
                this.m_blnProductTax = drReader.IsDBNull(oOrdinals.FieldProductTax) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductTax]);
            }
            if (oOrdinals.FieldProductLocationID > -1)
            {
                // Location, area, group, pack size and unit of measure IDs are nullable ints, so a
                // NULL column gives null rather than 0.
                this.m_intProductLocationID = drReader.IsDBNull(oOrdinals.FieldProductLocationID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldProductLocationID]);
            }
            if (oOrdinals.FieldProductWeight > -1)
            {
                this.m_decProductWeight = drReader.IsDBNull(oOrdinals.FieldProductWeight) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductWeight]);
            }
            if (oOrdinals.FieldProductTypeOrder > -1)
            {
                // For string fields, the check picks null before the conversion, and
                // Conversions.ToString(null) returns null. A database NULL therefore ends up as a
                // null string rather than a converted DBNull.
                this.m_strProductTypeOrder = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductTypeOrder) ? null : drReader[oOrdinals.FieldProductTypeOrder]);
            }
            if (oOrdinals.FieldSpecieCode > -1)
            {
                this.m_shtSpecieCode = drReader.IsDBNull(oOrdinals.FieldSpecieCode) ? default(short?) : Conversions.ToShort(drReader[oOrdinals.FieldSpecieCode]);
            }
            if (oOrdinals.FieldProductAreaID > -1)
            {
                this.m_intProductAreaID = drReader.IsDBNull(oOrdinals.FieldProductAreaID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldProductAreaID]);
            }
            if (oOrdinals.FieldProductGroupID > -1)
            {
                this.m_intProductGroupID = drReader.IsDBNull(oOrdinals.FieldProductGroupID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldProductGroupID]);
            }
            if (oOrdinals.FieldProductCost > -1)
            {
                this.m_decProductCost = drReader.IsDBNull(oOrdinals.FieldProductCost) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductCost]);
            }
            if (oOrdinals.FieldProductOrderWarn > -1)
            {
                this.m_blnProductOrderWarn = drReader.IsDBNull(oOrdinals.FieldProductOrderWarn) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductOrderWarn]);
            }
            if (oOrdinals.FieldProductCustomText1 > -1)
            {
                this.m_strProductCustomText1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText1) ? null : drReader[oOrdinals.FieldProductCustomText1]);
            }
            if (oOrdinals.FieldProductCustomText2 > -1)
            {
                this.m_strProductCustomText2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText2) ? null : drReader[oOrdinals.FieldProductCustomText2]);
            }
            if (oOrdinals.FieldProductCustomerCode > -1)
            {
                this.m_strProductCustomerCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomerCode) ? null : drReader[oOrdinals.FieldProductCustomerCode]);
            }
            if (oOrdinals.FieldProductIsSynch > -1)
            {
                // Uses bool?, so the field carries three states: true, false, or null when the
                // column is NULL.
                this.m_blnProductIsSynch = drReader.IsDBNull(oOrdinals.FieldProductIsSynch) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductIsSynch]);
            }
            if (oOrdinals.FieldPackSizeID > -1)
            {
                this.m_intPackSizeID = drReader.IsDBNull(oOrdinals.FieldPackSizeID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldPackSizeID]);
            }
            if (oOrdinals.FieldProductLastSyncBL > -1)
            {
                // The three sync dates use Conversions.ToDate, which yields a DateTime for a SQL
                // datetime value; a NULL leaves the nullable field without a value.
                this.m_dProductLastSyncBL = drReader.IsDBNull(oOrdinals.FieldProductLastSyncBL) ? default(DateTime?) : Conversions.ToDate(drReader[oOrdinals.FieldProductLastSyncBL]);
            }
            if (oOrdinals.FieldProductLastSyncBN > -1)
            {
                this.m_dProductLastSyncBN = drReader.IsDBNull(oOrdinals.FieldProductLastSyncBN) ? default(DateTime?) : Conversions.ToDate(drReader[oOrdinals.FieldProductLastSyncBN]);
            }
            if (oOrdinals.FieldProductLastSyncFS > -1)
            {
                this.m_dProductLastSyncFS = drReader.IsDBNull(oOrdinals.FieldProductLastSyncFS) ? default(DateTime?) : Conversions.ToDate(drReader[oOrdinals.FieldProductLastSyncFS]);
            }
            if (oOrdinals.FieldProductBrandName > -1)
            {
                this.m_strProductBrandName = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductBrandName) ? null : drReader[oOrdinals.FieldProductBrandName]);
            }
            if (oOrdinals.FieldUnitOfMeasureID > -1)
            {
                this.m_intUnitOfMeasureID = drReader.IsDBNull(oOrdinals.FieldUnitOfMeasureID) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldUnitOfMeasureID]);
            }
            if (oOrdinals.FieldProductCurrentQTY > -1)
            {
                this.m_decProductCurrentQTY = drReader.IsDBNull(oOrdinals.FieldProductCurrentQTY) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductCurrentQTY]);
            }
            if (oOrdinals.FieldProductCurrentWeight > -1)
            {
                this.m_decProductCurrentWeight = drReader.IsDBNull(oOrdinals.FieldProductCurrentWeight) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductCurrentWeight]);
            }
            // Unlike levels 1 to 20, levels 21 to 30 are nullable, so a row with no price at a
            // level keeps null here instead of a number.
            if (oOrdinals.FieldPriceLvl21 > -1)
            {
                this.m_decPriceLvl21 = drReader.IsDBNull(oOrdinals.FieldPriceLvl21) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl21]);
            }
            if (oOrdinals.FieldPriceLvl22 > -1)
            {
                this.m_decPriceLvl22 = drReader.IsDBNull(oOrdinals.FieldPriceLvl22) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl22]);
            }
            if (oOrdinals.FieldPriceLvl23 > -1)
            {
                this.m_decPriceLvl23 = drReader.IsDBNull(oOrdinals.FieldPriceLvl23) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl23]);
            }
            if (oOrdinals.FieldPriceLvl24 > -1)
            {
                this.m_decPriceLvl24 = drReader.IsDBNull(oOrdinals.FieldPriceLvl24) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl24]);
            }
            if (oOrdinals.FieldPriceLvl25 > -1)
            {
                this.m_decPriceLvl25 = drReader.IsDBNull(oOrdinals.FieldPriceLvl25) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl25]);
            }
            if (oOrdinals.FieldPriceLvl26 > -1)
            {
                this.m_decPriceLvl26 = drReader.IsDBNull(oOrdinals.FieldPriceLvl26) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl26]);
            }
            if (oOrdinals.FieldPriceLvl27 > -1)
            {
                this.m_decPriceLvl27 = drReader.IsDBNull(oOrdinals.FieldPriceLvl27) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl27]);
            }
            if (oOrdinals.FieldPriceLvl28 > -1)
            {
                this.m_decPriceLvl28 = drReader.IsDBNull(oOrdinals.FieldPriceLvl28) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl28]);
            }
            if (oOrdinals.FieldPriceLvl29 > -1)
            {
                this.m_decPriceLvl29 = drReader.IsDBNull(oOrdinals.FieldPriceLvl29) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl29]);
            }
            if (oOrdinals.FieldPriceLvl30 > -1)
            {
                this.m_decPriceLvl30 = drReader.IsDBNull(oOrdinals.FieldPriceLvl30) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldPriceLvl30]);
            }
            if (oOrdinals.FieldProductCustomText3 > -1)
            {
                this.m_strProductCustomText3 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText3) ? null : drReader[oOrdinals.FieldProductCustomText3]);
            }
            if (oOrdinals.FieldProductCustomText4 > -1)
            {
                this.m_strProductCustomText4 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText4) ? null : drReader[oOrdinals.FieldProductCustomText4]);
            }
            if (oOrdinals.FieldProductCustomText5 > -1)
            {
                this.m_strProductCustomText5 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCustomText5) ? null : drReader[oOrdinals.FieldProductCustomText5]);
            }
            if (oOrdinals.FieldProductReplacementCode1 > -1)
            {
                this.m_strProductReplacementCode1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductReplacementCode1) ? null : drReader[oOrdinals.FieldProductReplacementCode1]);
            }
            if (oOrdinals.FieldProductReplacementCode2 > -1)
            {
                this.m_strProductReplacementCode2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductReplacementCode2) ? null : drReader[oOrdinals.FieldProductReplacementCode2]);
            }
            if (oOrdinals.FieldProductMinPrice > -1)
            {
                // Min price and max price are both nullable and read on their own, so either bound
                // can be absent; nothing here compares the two.
                this.m_decProductMinPrice = drReader.IsDBNull(oOrdinals.FieldProductMinPrice) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductMinPrice]);
            }
            if (oOrdinals.FieldProductGLCode > -1)
            {
                this.m_strProductGLCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductGLCode) ? null : drReader[oOrdinals.FieldProductGLCode]);
            }
            // The category ID is the only field read through a cast rather than a Conversions
            // call, and its NULL branch is written out as a full if/else.
            if (oOrdinals.FieldProductCategoryID > -1)
            {
                if (!drReader.IsDBNull(oOrdinals.FieldProductCategoryID))
                {
                    // The indexer returns the value boxed as object; for a uniqueidentifier column
                    // that is a boxed Guid.
                    object categoryValue = drReader[oOrdinals.FieldProductCategoryID];
                    // The cast unboxes the value, which works only when the column holds a Guid;
                    // any other stored type throws InvalidCastException.
                    this.m_gProductCategoryID = categoryValue == null ? default(Guid) : (Guid)categoryValue;
                }
                else
                {
                    // Assigning null here, unlike skipping the assignment when the column is
                    // absent, records that the row was read and has no category.
                    this.m_gProductCategoryID = null;
                }
            }
            if (oOrdinals.FieldProductFeightCost > -1)
            {
                this.m_decProductFeightCost = drReader.IsDBNull(oOrdinals.FieldProductFeightCost) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductFeightCost]);
            }
            if (oOrdinals.FieldProductExcludeOrderSearch > -1)
            {
                this.m_blnProductExcludeOrderSearch = drReader.IsDBNull(oOrdinals.FieldProductExcludeOrderSearch) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductExcludeOrderSearch]);
            }
            // Average weight, on-cost and max price follow the nullable decimal pattern: a stored
            // 2.75 gives 2.75m and NULL gives null.
            if (oOrdinals.FieldProductAveWeight > -1)
            {
                this.m_decProductAveWeight = drReader.IsDBNull(oOrdinals.FieldProductAveWeight) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductAveWeight]);
            }
            if (oOrdinals.FieldIsEnableCarton > -1)
            {
                this.m_blnIsEnableCarton = drReader.IsDBNull(oOrdinals.FieldIsEnableCarton) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldIsEnableCarton]);
            }
            if (oOrdinals.FieldProductMarkProduction > -1)
            {
                this.m_blnProductMarkProduction = drReader.IsDBNull(oOrdinals.FieldProductMarkProduction) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductMarkProduction]);
            }
            if (oOrdinals.FieldProductOnCost > -1)
            {
                this.m_decProductOnCost = drReader.IsDBNull(oOrdinals.FieldProductOnCost) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductOnCost]);
            }
            if (oOrdinals.FieldProductOnHold > -1)
            {
                this.m_blnProductOnHold = drReader.IsDBNull(oOrdinals.FieldProductOnHold) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductOnHold]);
            }
            if (oOrdinals.FieldProductMaxPrice > -1)
            {
                this.m_decProductMaxPrice = drReader.IsDBNull(oOrdinals.FieldProductMaxPrice) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductMaxPrice]);
            }
            // Kept as text even if the column holds a number, since Conversions.ToString turns a
            // value such as 42 into "42".
            if (oOrdinals.FieldIntegrationSystemProductID > -1)
            {
                this.m_strIntegrationSystemProductID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldIntegrationSystemProductID) ? null : drReader[oOrdinals.FieldIntegrationSystemProductID]);
            }
            // The last field read. The constructor never calls Read, so moving to the next row is
            // left to the caller, who builds a new instance for that row.
            if (oOrdinals.FieldProductWebDescription > -1)
            {
                this.m_strProductWebDescription = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductWebDescription) ? null : drReader[oOrdinals.FieldProductWebDescription]);
            }
        }
        #endregion
    }
}
