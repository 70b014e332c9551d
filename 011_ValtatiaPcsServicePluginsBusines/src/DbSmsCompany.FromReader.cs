/*
 * Fills a DbSmsCompany from the current row of an open SqlDataReader by copying 71 columns, at
 * ordinals 0 to 70, into its backing fields. Columns are read by position, not by name, so the
 * query feeding the reader must return them in exactly this order. Most fields are nullable and
 * map a database NULL to null. A few required columns are converted directly into non-nullable
 * fields.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsCompany : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads only the row the reader is already on, so the caller must have called Read() and
        /// got true before constructing. The constructor neither advances nor closes the reader,
        /// which stays owned by the caller.
        /// </summary>
        protected DbSmsCompany(SqlDataReader drReader) : base()
        {
            // Ordinals 0 through 12 have no IsDBNull guard and land in non-nullable fields. The
            // query must therefore never return NULL for these key and required columns.
            // Conversions.ToInteger also accepts convertible values such as numeric strings, not
            // only int columns.
            m_intCompanyID = Conversions.ToInteger(drReader[0]);
            m_intSuburbID = Conversions.ToInteger(drReader[1]);
            m_strCompanyName = Conversions.ToString(drReader[2]);
            m_strCompanyAddress = Conversions.ToString(drReader[3]);
            m_intStateID = Conversions.ToInteger(drReader[4]);
            // The pricing level is narrowed to a 16-bit short, so the stored value must fit in the
            // range -32768 to 32767.
            m_shtCompanyPricingLevel = Conversions.ToShort(drReader[5]);
            m_blnCompanyInactive = Conversions.ToBoolean(drReader[6]);
            m_strCompanyWebsite = Conversions.ToString(drReader[7]);
            m_intCompanyTruckRunNo = Conversions.ToInteger(drReader[8]);
            m_intCompanyDeliveryPriority = Conversions.ToInteger(drReader[9]);
            // The terminal number goes through ToLong into a 64-bit field, so values above the int
            // range are kept intact.
            m_lngCompanyTerminalNo = Conversions.ToLong(drReader[10]);
            m_shtCompanyTypeID = Conversions.ToShort(drReader[11]);
            m_strCompanyCode = Conversions.ToString(drReader[12]);
            // From here the optional columns use an IsDBNull guard. A NULL column hands null to
            // Conversions.ToString instead of a DBNull object, so the string field ends up null
            // rather than holding a DBNull conversion.
            m_strCompanyPostalAddress = Conversions.ToString(drReader.IsDBNull(13) ? null : drReader[13]);
            // For value types, the cast to short? gives the conditional a nullable type that both
            // the null branch and the converted value fit. The same pattern repeats for the
            // nullable int, bool, decimal and DateTime fields below.
            m_shtCompanyStatus = drReader.IsDBNull(14) ? null : (short?)Conversions.ToShort(drReader[14]);
            m_dCompanyEditDate = drReader.IsDBNull(15) ? null : (DateTime?)Conversions.ToDate(drReader[15]);
            m_decCompanyRebate = drReader.IsDBNull(16) ? null : (decimal?)Conversions.ToDecimal(drReader[16]);
            m_intGroupID = drReader.IsDBNull(17) ? null : (int?)Conversions.ToInteger(drReader[17]);
            m_strCompanyCreditDays = Conversions.ToString(drReader.IsDBNull(18) ? null : drReader[18]);
            m_blnCompanyRequiresOrderNo = drReader.IsDBNull(19) ? null : (bool?)Conversions.ToBoolean(drReader[19]);
            m_strCompanyEmailAddress = Conversions.ToString(drReader.IsDBNull(20) ? null : drReader[20]);
            m_strCompanyFax = Conversions.ToString(drReader.IsDBNull(21) ? null : drReader[21]);
            m_strCompanyTel = Conversions.ToString(drReader.IsDBNull(22) ? null : drReader[22]);
            // The custom text columns arrive out of numeric order (3, 2, 1, 5, 4), so each ordinal
            // must stay paired with the field it feeds here.
            m_strCompanyCustomText3 = Conversions.ToString(drReader.IsDBNull(23) ? null : drReader[23]);
            m_strCompanyCustomText2 = Conversions.ToString(drReader.IsDBNull(24) ? null : drReader[24]);
            m_strCompanyCustomText1 = Conversions.ToString(drReader.IsDBNull(25) ? null : drReader[25]);
            m_strCompanyCustomText5 = Conversions.ToString(drReader.IsDBNull(26) ? null : drReader[26]);
            m_strCompanyCustomText4 = Conversions.ToString(drReader.IsDBNull(27) ? null : drReader[27]);
            m_dCompanyStandingOrderNoDate = drReader.IsDBNull(28) ? null : (DateTime?)Conversions.ToDate(drReader[28]);
            m_strCompanyStandingOrderNo = Conversions.ToString(drReader.IsDBNull(29) ? null : drReader[29]);
            m_strCompanyNote = Conversions.ToString(drReader.IsDBNull(30) ? null : drReader[30]);
            m_blnCompanyIsSynch = drReader.IsDBNull(31) ? null : (bool?)Conversions.ToBoolean(drReader[31]);
            m_blnCompanyIsEnableCarton = drReader.IsDBNull(32) ? null : (bool?)Conversions.ToBoolean(drReader[32]);
            m_intHQID = drReader.IsDBNull(33) ? null : (int?)Conversions.ToInteger(drReader[33]);
            m_strCompanyReferenceCode = Conversions.ToString(drReader.IsDBNull(34) ? null : drReader[34]);
            m_intHooksOnLoan = drReader.IsDBNull(35) ? null : (int?)Conversions.ToInteger(drReader[35]);
            m_decCompanyDiscount = drReader.IsDBNull(36) ? null : (decimal?)Conversions.ToDecimal(drReader[36]);
            m_strCompanyOrderNote = Conversions.ToString(drReader.IsDBNull(37) ? null : drReader[37]);
            m_strCompanySalesNote = Conversions.ToString(drReader.IsDBNull(38) ? null : drReader[38]);
            m_strCompanyEntity = Conversions.ToString(drReader.IsDBNull(39) ? null : drReader[39]);
            m_strCompanyPostcode = Conversions.ToString(drReader.IsDBNull(40) ? null : drReader[40]);
            m_strCompanyContact = Conversions.ToString(drReader.IsDBNull(41) ? null : drReader[41]);
            // The country GUID is unboxed with a direct cast instead of a Conversions call. A
            // non-NULL value in column 42 must therefore already be a Guid, such as a
            // uniqueidentifier column, or the cast throws.
            m_gCountryID = drReader.IsDBNull(42) ? null : (Guid?)(drReader[42] == null ? default(Guid) : (Guid)drReader[42]);
            m_blnExcludeExport = drReader.IsDBNull(43) ? null : (bool?)Conversions.ToBoolean(drReader[43]);
            m_blnCompanyNotifyBackOrder = drReader.IsDBNull(44) ? null : (bool?)Conversions.ToBoolean(drReader[44]);
            m_blnCompanyReqCtnPacking = drReader.IsDBNull(45) ? null : (bool?)Conversions.ToBoolean(drReader[45]);
            m_intSiteID = drReader.IsDBNull(46) ? null : (int?)Conversions.ToInteger(drReader[46]);
            m_dCompanyModified = drReader.IsDBNull(47) ? null : (DateTime?)Conversions.ToDate(drReader[47]);
            m_blnCompanyEmailOnExport = drReader.IsDBNull(48) ? null : (bool?)Conversions.ToBoolean(drReader[48]);
            m_decCompanyMargin = drReader.IsDBNull(49) ? null : (decimal?)Conversions.ToDecimal(drReader[49]);
            m_strCompanyExoAccNo = Conversions.ToString(drReader.IsDBNull(50) ? null : drReader[50]);
            m_strCompanyConsumerKey = Conversions.ToString(drReader.IsDBNull(51) ? null : drReader[51]);
            m_strCompanyConsumerSecret = Conversions.ToString(drReader.IsDBNull(52) ? null : drReader[52]);
            m_strCompanyABN = Conversions.ToString(drReader.IsDBNull(53) ? null : drReader[53]);
            m_blnCompanyEnableBatchLot = drReader.IsDBNull(54) ? null : (bool?)Conversions.ToBoolean(drReader[54]);
            m_intFreightCompanyID = drReader.IsDBNull(55) ? null : (int?)Conversions.ToInteger(drReader[55]);
            m_strVendorNo = Conversions.ToString(drReader.IsDBNull(56) ? null : drReader[56]);
            m_strVendorName = Conversions.ToString(drReader.IsDBNull(57) ? null : drReader[57]);
            m_strSalesForceAccountSFID = Conversions.ToString(drReader.IsDBNull(58) ? null : drReader[58]);
            m_strSaleManager = Conversions.ToString(drReader.IsDBNull(59) ? null : drReader[59]);
            m_blnExcludeEmailInvoice = drReader.IsDBNull(60) ? null : (bool?)Conversions.ToBoolean(drReader[60]);
            m_strCompanyCurrencyCode = Conversions.ToString(drReader.IsDBNull(61) ? null : drReader[61]);
            m_blnIsDistributionCentre = drReader.IsDBNull(62) ? null : (bool?)Conversions.ToBoolean(drReader[62]);
            m_intPaymentTermID = drReader.IsDBNull(63) ? null : (int?)Conversions.ToInteger(drReader[63]);
            m_intIncotermID = drReader.IsDBNull(64) ? null : (int?)Conversions.ToInteger(drReader[64]);
            m_intMinDeliveryDays = drReader.IsDBNull(65) ? null : (int?)Conversions.ToInteger(drReader[65]);
            m_strIntegrationSystemCompanyID = Conversions.ToString(drReader.IsDBNull(66) ? null : drReader[66]);
            // Column 67 is the only optional-looking column after ordinal 12 read without an
            // IsDBNull guard. It feeds a non-nullable bool, so the query must supply a value for
            // every row.
            m_blnCompanyExcludeReport = Conversions.ToBoolean(drReader[67]);
            m_strCompanyDeliveryNote = Conversions.ToString(drReader.IsDBNull(68) ? null : drReader[68]);
            m_strCompanyShopKey = Conversions.ToString(drReader.IsDBNull(69) ? null : drReader[69]);
            // Column 70 is the last ordinal read. A reader with fewer than 71 columns fails at the
            // first missing index, and any extra columns beyond this point are ignored.
            m_strCompanyOpeningTime = Conversions.ToString(drReader.IsDBNull(70) ? null : drReader[70]);
        }
    }
}
