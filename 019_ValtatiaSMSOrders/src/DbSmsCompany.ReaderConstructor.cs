/*
 * Builds a DbSmsCompany from the current row of a SqlDataReader by reading columns 0 through 73 by
 * position and storing each value straight into its backing field. Columns that must hold a value
 * are converted directly with the Visual Basic Conversions helpers. Columns that may be NULL are
 * first tested with IsDBNull: text columns become null, and value-type columns become empty
 * nullable fields. The constructor only reads; it does not call Read, close or dispose the reader,
 * so the caller positions it on a row first and manages it afterwards.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsCompany : INotifyPropertyChanged
    {
        /// <summary>
        /// Protected, so instances come from this class or a derived type. Every value is written
        /// to an m_ field rather than through a property, so no PropertyChanged notification comes
        /// from the field writes in this constructor. Access is purely by ordinal, so the column
        /// order of the query feeding drReader is part of the contract; inserting or reordering a
        /// column shifts every later field.
        /// </summary>
        protected DbSmsCompany(SqlDataReader drReader)
        {
            // Columns 0 through 12 have no IsDBNull check, unlike most columns after them, so the
            // query must return a non-NULL value in each of these positions.
            this.m_intCompanyID = Conversions.ToInteger(drReader[0]);
            this.m_intSuburbID = Conversions.ToInteger(drReader[1]);
            this.m_strCompanyName = Conversions.ToString(drReader[2]);
            this.m_strCompanyAddress = Conversions.ToString(drReader[3]);
            this.m_intStateID = Conversions.ToInteger(drReader[4]);
            // Pricing level is kept as a short, so the stored value has to fit the Int16 range of
            // -32768 to 32767.
            this.m_shtCompanyPricingLevel = Conversions.ToShort(drReader[5]);
            this.m_blnCompanyInactive = Conversions.ToBoolean(drReader[6]);
            this.m_strCompanyWebsite = Conversions.ToString(drReader[7]);
            this.m_intCompanyTruckRunNo = Conversions.ToInteger(drReader[8]);
            this.m_intCompanyDeliveryPriority = Conversions.ToInteger(drReader[9]);
            // The terminal number is widened to a long, so it may exceed the Int32 range used for
            // the other identifiers above.
            this.m_lngCompanyTerminalNo = Conversions.ToLong(drReader[10]);
            this.m_shtCompanyTypeID = Conversions.ToShort(drReader[11]);
            this.m_strCompanyCode = Conversions.ToString(drReader[12]);
            // Optional text pattern: when column 13 is NULL the ternary hands a plain null to
            // Conversions.ToString instead of DBNull.Value, so the field ends up null. Every
            // optional string column below uses this same form.
            this.m_strCompanyPostalAddress = Conversions.ToString(!drReader.IsDBNull(13) ? drReader[13] : null);
            // Optional value pattern, repeated for every nullable column below: a NULL leaves the
            // field as an empty nullable, otherwise the value is converted and wrapped. For
            // example, 3 in column 14 gives m_shtCompanyStatus = 3, while NULL gives HasValue ==
            // false, which stays distinguishable from a stored 0.
            DbSmsCompany obj = this;
            short? companyStatus;
            if (!drReader.IsDBNull(14))
            {
                short? nullable = new short?(Conversions.ToShort(drReader[14]));
                companyStatus = nullable;
            }
            else
            {
                short? tmpStatus = default(short?);
                companyStatus = tmpStatus;
            }
            obj.m_shtCompanyStatus = companyStatus;
            DbSmsCompany dbSmsCompany = this;
            DateTime? cEditDate;
            // A NULL edit date becomes an empty DateTime? rather than DateTime.MinValue, so a
            // missing date cannot be mistaken for a real one.
            if (!drReader.IsDBNull(15))
            {
                DateTime? nullable2 = new DateTime?(Conversions.ToDate(drReader[15]));
                cEditDate = nullable2;
            }
            else
            {
                cEditDate = new DateTime?();
            }
            dbSmsCompany.m_dCompanyEditDate = cEditDate;
            DbSmsCompany obj2 = this;
            decimal? companyRebate;
            // Rebate is read as a decimal, so the stored value keeps its exact fractional digits.
            if (!drReader.IsDBNull(16))
            {
                decimal? nullable3 = new decimal?(Conversions.ToDecimal(drReader[16]));
                companyRebate = nullable3;
            }
            else
            {
                decimal? tmpCompRebate = default(decimal?);
                companyRebate = tmpCompRebate;
            }
            obj2.m_decCompanyRebate = companyRebate;
            DbSmsCompany obj3 = this;
            int? companyGroupID;
            // A NULL group is kept as an empty int? and is not turned into 0.
            if (!drReader.IsDBNull(17))
            {
                int? nullable4 = new int?(Conversions.ToInteger(drReader[17]));
                companyGroupID = nullable4;
            }
            else
            {
                Int32? tmpGroupID = default(int?);
                companyGroupID = tmpGroupID;
            }
            obj3.m_intGroupID = companyGroupID;
            // Credit days are read as text, not as a number.
            this.m_strCompanyCreditDays = Conversions.ToString(!drReader.IsDBNull(18) ? drReader[18] : null);
            DbSmsCompany obj4 = this;
            bool? requiresOrderNo;
            if (!drReader.IsDBNull(19))
            {
                bool? nullable5 = new bool?(Conversions.ToBoolean(drReader[19]));
                requiresOrderNo = nullable5;
            }
            else
            {
                Boolean? reqOrderNo = default(bool?);
                requiresOrderNo = reqOrderNo;
            }
            obj4.m_blnCompanyRequiresOrderNo = requiresOrderNo;
            // Email, fax and telephone come from columns 20, 21 and 22 in that order.
            this.m_strCompanyEmailAddress = Conversions.ToString(!drReader.IsDBNull(20) ? drReader[20] : null);
            this.m_strCompanyFax = Conversions.ToString(!drReader.IsDBNull(21) ? drReader[21] : null);
            this.m_strCompanyTel = Conversions.ToString(!drReader.IsDBNull(22) ? drReader[22] : null);
            // The custom text fields are filled in the order 3, 2, 1, 5, 4 from columns 23 to 27,
            // following the query's column order rather than their numbering; pairing the ordinals
            // differently would put text into the wrong field.
            this.m_strCompanyCustomText3 = Conversions.ToString(!drReader.IsDBNull(23) ? drReader[23] : null);
            this.m_strCompanyCustomText2 = Conversions.ToString(!drReader.IsDBNull(24) ? drReader[24] : null);
            this.m_strCompanyCustomText1 = Conversions.ToString(!drReader.IsDBNull(25) ? drReader[25] : null);
            this.m_strCompanyCustomText5 = Conversions.ToString(!drReader.IsDBNull(26) ? drReader[26] : null);
            this.m_strCompanyCustomText4 = Conversions.ToString(!drReader.IsDBNull(27) ? drReader[27] : null);
            DbSmsCompany txtCustomText = this;
            DateTime? customText;
            // Column 28 is a date that pairs with the standing order number read from column 29
            // just below.
            if (!drReader.IsDBNull(28))
            {
                DateTime? nullable6 = new DateTime?(Conversions.ToDate(drReader[28]));
                customText = nullable6;
            }
            else
            {
                DateTime? cDate3 = default(DateTime?);
                customText = cDate3;
            }
            txtCustomText.m_dCompanyStandingOrderNoDate = customText;
            this.m_strCompanyStandingOrderNo = Conversions.ToString(!drReader.IsDBNull(29) ? drReader[29] : null);
            this.m_strCompanyNote = Conversions.ToString(!drReader.IsDBNull(30) ? drReader[30] : null);
            DbSmsCompany blnSync = this;
            bool? sync;
            // Sync and the flags after it are bool? fields with three states: true, false, or
            // empty when the column is NULL.
            if (!drReader.IsDBNull(31))
            {
                bool? nullable7 = new bool?(Conversions.ToBoolean(drReader[31]));
                sync = nullable7;
            }
            else
            {
                Boolean? m_CompanyIsSynch = default(bool?);
                sync = m_CompanyIsSynch;
            }
            blnSync.m_blnCompanyIsSynch = sync;
            DbSmsCompany cartonSync = this;
            bool? cartonEnabled;
            if (!drReader.IsDBNull(32))
            {
                bool? nullable8 = new bool?(Conversions.ToBoolean(drReader[32]));
                cartonEnabled = nullable8;
            }
            else
            {
                bool? EnableCarton = default(bool?);
                cartonEnabled = EnableCarton;
            }
            cartonSync.m_blnCompanyIsEnableCarton = cartonEnabled;
            DbSmsCompany obj5 = this;
            int? intHQID;
            // The HQ identifier is optional; NULL stays empty instead of pointing at an ID of 0.
            if (!drReader.IsDBNull(33))
            {
                int? nullable9 = new int?(Conversions.ToInteger(drReader[33]));
                intHQID = nullable9;
            }
            else
            {
                Int32? Id = default(int?);
                intHQID = Id;
            }
            obj5.m_intHQID = intHQID;
            this.m_strCompanyReferenceCode = Conversions.ToString(!drReader.IsDBNull(34) ? drReader[34] : null);
            DbSmsCompany obj6 = this;
            int? hooks;
            // Hooks on loan is a count, so an empty value (NULL) and 0 remain separate cases.
            if (!drReader.IsDBNull(35))
            {
                int? nullable10 = new int?(Conversions.ToInteger(drReader[35]));
                hooks = nullable10;
            }
            else
            {
                Int32? compHooks = default(int?);
                hooks = compHooks;
            }
            obj6.m_intHooksOnLoan = hooks;
            DbSmsCompany comDiscount = this;
            decimal? discount;
            // Discount follows the same decimal handling as the rebate in column 16.
            if (!drReader.IsDBNull(36))
            {
                decimal? nullable11 = new decimal?(Conversions.ToDecimal(drReader[36]));
                discount = nullable11;
            }
            else
            {
                decimal? disc = default(decimal?);
                discount = disc;
            }
            comDiscount.m_decCompanyDiscount = discount;
            this.m_strCompanyOrderNote = Conversions.ToString(!drReader.IsDBNull(37) ? drReader[37] : null);
            this.m_strCompanySalesNote = Conversions.ToString(!drReader.IsDBNull(38) ? drReader[38] : null);
            this.m_strCompanyEntity = Conversions.ToString(!drReader.IsDBNull(39) ? drReader[39] : null);
            this.m_strCompanyPostcode = Conversions.ToString(!drReader.IsDBNull(40) ? drReader[40] : null);
            this.m_strCompanyContact = Conversions.ToString(!drReader.IsDBNull(41) ? drReader[41] : null);
            DbSmsCompany obj7 = this;
            Guid? countryID;
            if (!drReader.IsDBNull(42))
            {
                // Column 42 is unboxed with a direct (Guid) cast instead of a Conversions call, so
                // the column must hold a uniqueidentifier; a value of any other type throws
                // InvalidCastException. The inner null test maps a null object to Guid.Empty, with
                // DBNull already handled by the IsDBNull check.
                object countryValue = drReader[42];
                Guid? nullable12 = new Guid?(countryValue == null ? default(Guid) : (Guid)countryValue);
                countryID = nullable12;
            }
            else
            {
                Guid? coID = default(Guid?);
                countryID = coID;
            }
            obj7.m_gCountryID = countryID;
            DbSmsCompany exportExcl = this;
            bool? export;
            // Columns 43, 44 and 45 are three separate optional flags, each read with the nullable
            // bool pattern.
            if (!drReader.IsDBNull(43))
            {
                bool? nullable13 = new bool?(Conversions.ToBoolean(drReader[43]));
                export = nullable13;
            }
            else
            {
                Boolean? excludeExport = default(bool?);
                export = excludeExport;
            }
            exportExcl.m_blnExcludeExport = export;
            DbSmsCompany notifyBackOrder = this;
            bool? backOrder;
            if (!drReader.IsDBNull(44))
            {
                bool? nullable14 = new bool?(Conversions.ToBoolean(drReader[44]));
                backOrder = nullable14;
            }
            else
            {
                Boolean? notify = default(bool?);
                backOrder = notify;
            }
            notifyBackOrder.m_blnCompanyNotifyBackOrder = backOrder;
            DbSmsCompany reqCarton = this;
            bool? cartonPacking;
            if (!drReader.IsDBNull(45))
            {
                bool? nullable15 = new bool?(Conversions.ToBoolean(drReader[45]));
                cartonPacking = nullable15;
            }
            else
            {
                Boolean? reqCartonPacking = default(bool?);
                cartonPacking = reqCartonPacking;
            }
            reqCarton.m_blnCompanyReqCtnPacking = cartonPacking;
            DbSmsCompany obj8 = this;
            int? intSiteID;
            // Site ID is optional and stays empty for NULL.
            if (!drReader.IsDBNull(46))
            {
                int? nullable16 = new int?(Conversions.ToInteger(drReader[46]));
                intSiteID = nullable16;
            }
            else
            {
                Int32? siteID = default(int?);
                intSiteID = siteID;
            }
            obj8.m_intSiteID = intSiteID;
            DbSmsCompany obj9 = this;
            DateTime? cModified;
            // Column 47 is a second optional date, kept separate from the edit date read from
            // column 15.
            if (!drReader.IsDBNull(47))
            {
                DateTime? nullable17 = new DateTime?(Conversions.ToDate(drReader[47]));
                cModified = nullable17;
            }
            else
            {
                DateTime? modified = default(DateTime?);
                cModified = modified;
            }
            obj9.m_dCompanyModified = cModified;
            DbSmsCompany ceo = this;
            bool? onExport;
            if (!drReader.IsDBNull(48))
            {
                bool? nullable18 = new bool?(Conversions.ToBoolean(drReader[48]));
                onExport = nullable18;
            }
            else
            {
                Boolean? exportNotify = default(bool?);
                onExport = exportNotify;
            }
            ceo.m_blnCompanyEmailOnExport = onExport;
            DbSmsCompany obj10 = this;
            decimal? compMargin;
            // Margin is read the same way as the rebate and discount, as an optional decimal.
            if (!drReader.IsDBNull(49))
            {
                decimal? nullable19 = new decimal?(Conversions.ToDecimal(drReader[49]));
                compMargin = nullable19;
            }
            else
            {
                decimal? nullable20 = null;
                compMargin = nullable20;
            }
            obj10.m_decCompanyMargin = compMargin;
            // Columns 50 to 53 are all optional text; an empty string in the database stays an
            // empty string, and only NULL becomes null.
            this.m_strCompanyExoAccNo = Conversions.ToString(!drReader.IsDBNull(50) ? drReader[50] : null);
            this.m_strCompanyConsumerKey = Conversions.ToString(!drReader.IsDBNull(51) ? drReader[51] : null);
            this.m_strCompanyConsumerSecret = Conversions.ToString(!drReader.IsDBNull(52) ? drReader[52] : null);
            this.m_strCompanyABN = Conversions.ToString(!drReader.IsDBNull(53) ? drReader[53] : null);
            DbSmsCompany fbatchLot = this;
            bool? batchlotEnable;
            // Batch/lot enablement is an optional flag read from column 54.
            if (!drReader.IsDBNull(54))
            {
                bool? nullable21 = new bool?(Conversions.ToBoolean(drReader[54]));
                batchlotEnable = nullable21;
            }
            else
            {
                Boolean? enableBatLot = default(bool?);
                batchlotEnable = enableBatLot;
            }
            fbatchLot.m_blnCompanyEnableBatchLot = batchlotEnable;
            DbSmsCompany frCompID = this;
            int? freightCompID;
            // Freight company ID is optional and kept as int?.
            if (!drReader.IsDBNull(55))
            {
                int? nullable22 = new int?(Conversions.ToInteger(drReader[55]));
                freightCompID = nullable22;
            }
            else
            {
                Int32? frCompanyID = default(int?);
                freightCompID = frCompanyID;
            }
            frCompID.m_intFreightCompanyID = freightCompID;
            // Columns 56 to 59 are optional text, covering vendor number, vendor name, the
            // SalesForce account ID and the sale manager.
            this.m_strVendorNo = Conversions.ToString(!drReader.IsDBNull(56) ? drReader[56] : null);
            this.m_strVendorName = Conversions.ToString(!drReader.IsDBNull(57) ? drReader[57] : null);
            this.m_strSalesForceAccountSFID = Conversions.ToString(!drReader.IsDBNull(58) ? drReader[58] : null);
            this.m_strSaleManager = Conversions.ToString(!drReader.IsDBNull(59) ? drReader[59] : null);
            DbSmsCompany emailInvoice = this;
            bool? emailInvoiceExcl;
            // The email invoice exclusion flag stays empty rather than false when column 60 is
            // NULL.
            if (!drReader.IsDBNull(60))
            {
                bool? nullable23 = new bool?(Conversions.ToBoolean(drReader[60]));
                emailInvoiceExcl = nullable23;
            }
            else
            {
                Boolean? excludeInvoice = default(bool?);
                emailInvoiceExcl = excludeInvoice;
            }
            emailInvoice.m_blnExcludeEmailInvoice = emailInvoiceExcl;
            this.m_strCompanyCurrencyCode = Conversions.ToString(!drReader.IsDBNull(61) ? drReader[61] : null);
            DbSmsCompany fCenter = this;
            bool? center;
            // Distribution centre flag from column 62, nullable like the other flags.
            if (!drReader.IsDBNull(62))
            {
                bool? nullable24 = new bool?(Conversions.ToBoolean(drReader[62]));
                center = nullable24;
            }
            else
            {
                Boolean? blnDefCenter = default(bool?);
                center = blnDefCenter;
            }
            fCenter.m_blnIsDistributionCentre = center;
            DbSmsCompany fPayment = this;
            int? paymentID;
            // Payment term and incoterm IDs in columns 63 and 64 are both optional int? values.
            if (!drReader.IsDBNull(63))
            {
                int? nullable25 = new int?(Conversions.ToInteger(drReader[63]));
                paymentID = nullable25;
            }
            else
            {
                Int32? intPaymentTermID = default(int?);
                paymentID = intPaymentTermID;
            }
            fPayment.m_intPaymentTermID = paymentID;
            DbSmsCompany fIncoterm = this;
            int? incotermID;
            if (!drReader.IsDBNull(64))
            {
                int? nullable26 = new int?(Conversions.ToInteger(drReader[64]));
                incotermID = nullable26;
            }
            else
            {
                Int32? intIncotermID = default(int?);
                incotermID = intIncotermID;
            }
            fIncoterm.m_intIncotermID = incotermID;
            DbSmsCompany fSensor = this;
            int? intDeliveryDays;
            // Minimum delivery days come from column 65; NULL gives an empty value rather than 0
            // days.
            if (!drReader.IsDBNull(65))
            {
                int? nullable27 = new int?(Conversions.ToInteger(drReader[65]));
                intDeliveryDays = nullable27;
            }
            else
            {
                Int32? intMinDeliveryDays = default(int?);
                intDeliveryDays = intMinDeliveryDays;
            }
            fSensor.m_intMinDeliveryDays = intDeliveryDays;
            this.m_strIntegrationSystemCompanyID = Conversions.ToString(!drReader.IsDBNull(66) ? drReader[66] : null);
            // Columns 67 and 71 are read with no NULL check, unlike their neighbours, so the query
            // must supply a value for both.
            this.m_blnCompanyExcludeReport = Conversions.ToBoolean(drReader[67]);
            this.m_strCompanyDeliveryNote = Conversions.ToString(!drReader.IsDBNull(68) ? drReader[68] : null);
            this.m_strCompanyShopKey = Conversions.ToString(!drReader.IsDBNull(69) ? drReader[69] : null);
            this.m_strCompanyOpeningTime = Conversions.ToString(!drReader.IsDBNull(70) ? drReader[70] : null);
            // The fuel levy mode in column 71 is always converted to an int, while the matching
            // cost in column 72 below is optional.
            this.m_intFuelLevyMode = Conversions.ToInteger(drReader[71]);
            DbSmsCompany fcost = this;
            decimal? cost;
            // An empty fuel levy cost (NULL) is distinct from a cost of 0.
            if (!drReader.IsDBNull(72))
            {
                decimal? nullable28 = new decimal?(Conversions.ToDecimal(drReader[72]));
                cost = nullable28;
            }
            else
            {
                decimal? report = default(decimal?);
                cost = report;
            }
            fcost.m_decFuelLevyCost = cost;
            // Column 73 is the highest ordinal read; a result set with fewer than 74 columns makes
            // the SqlDataReader indexer throw IndexOutOfRangeException at the first missing
            // position.
            this.m_strIntegrationSystemCompanySource = Conversions.ToString(!drReader.IsDBNull(73) ? drReader[73] : null);
        }
    }
}
