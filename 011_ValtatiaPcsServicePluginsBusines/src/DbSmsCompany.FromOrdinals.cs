/*
 * Builds a DbSmsCompany from the current row of a SqlDataReader and raises property-change
 * notifications for it. The constructor takes an Ordinals object holding one column index per
 * field; an index of -1 means the query did not return that column, so the field is skipped. Each
 * present column is converted with the Visual Basic runtime Conversions helpers into the matching
 * private field. Columns that can be DBNull are tested first and become null or an empty Nullable,
 * while a few columns are read directly. RaisePropertyChanged lets members of this partial class,
 * or derived classes, notify bound listeners after a value changes.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsCompany : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The reader must already be positioned on a row, meaning Read() has returned true,
        /// because every indexer and IsDBNull call reads the current row. The Ordinals are resolved
        /// once per result set and reused for each row. That avoids a lookup by column name on
        /// every row. The constructor raises no PropertyChanged events. Fields are read in a fixed
        /// order that does not follow the ordinal values, so a reader opened with
        /// CommandBehavior.SequentialAccess could fail whenever a later column is read before an
        /// earlier one.
        /// </summary>
        public DbSmsCompany(global::System.Data.SqlClient.SqlDataReader drReader, Ordinals oOrdinals)
        {
            // Only -1 is used to mean the column is absent, and the test is greater than -1, so
            // ordinal 0 counts as present. A field whose column is absent keeps the value it had
            // before the constructor body ran.
            if ((oOrdinals.FieldCompanyID > -1))
            {
                // This column and the next several up to CompanyCode are read without an IsDBNull
                // check, so they expect a value in every row. Conversions.ToInteger accepts
                // several boxed types: an int 42 stays 42, and a string "42" is parsed to 42.
                this.m_intCompanyID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldCompanyID]);
            }
            if ((oOrdinals.FieldSuburbID > -1))
            {
                this.m_intSuburbID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldSuburbID]);
            }
            if ((oOrdinals.FieldCompanyName > -1))
            {
                // Non-nullable strings such as the name and address are converted straight from
                // the column value, with no DBNull test in front of them.
                this.m_strCompanyName = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[oOrdinals.FieldCompanyName]);
            }
            if ((oOrdinals.FieldCompanyAddress > -1))
            {
                this.m_strCompanyAddress = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[oOrdinals.FieldCompanyAddress]);
            }
            if ((oOrdinals.FieldStateID > -1))
            {
                // StateID is read the same way as SuburbID, as a required integer column with no
                // null handling.
                this.m_intStateID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldStateID]);
            }
            if ((oOrdinals.FieldCompanyPricingLevel > -1))
            {
                // Conversions.ToShort narrows to 16 bits. A value outside -32768 to 32767, such as
                // 40000, raises an OverflowException instead of wrapping.
                this.m_shtCompanyPricingLevel = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(drReader[oOrdinals.FieldCompanyPricingLevel]);
            }
            if ((oOrdinals.FieldCompanyInactive > -1))
            {
                // Conversions.ToBoolean maps a SQL bit to true or false. A numeric value gives
                // false for 0 and true for any other number.
                this.m_blnCompanyInactive = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyInactive]);
            }
            if ((oOrdinals.FieldCompanyWebsite > -1))
            {
                this.m_strCompanyWebsite = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[oOrdinals.FieldCompanyWebsite]);
            }
            if ((oOrdinals.FieldCompanyTruckRunNo > -1))
            {
                this.m_intCompanyTruckRunNo = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldCompanyTruckRunNo]);
            }
            if ((oOrdinals.FieldCompanyDeliveryPriority > -1))
            {
                this.m_intCompanyDeliveryPriority = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldCompanyDeliveryPriority]);
            }
            if ((oOrdinals.FieldCompanyTerminalNo > -1))
            {
                // TerminalNo is the only field converted with ToLong, so it holds a 64-bit value.
                // An int column widens into it without loss.
                this.m_lngCompanyTerminalNo = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToLong(drReader[oOrdinals.FieldCompanyTerminalNo]);
            }
            if ((oOrdinals.FieldCompanyTypeID > -1))
            {
                // TypeID uses the same 16-bit narrowing as the pricing level, so the same range
                // limit applies.
                this.m_shtCompanyTypeID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(drReader[oOrdinals.FieldCompanyTypeID]);
            }
            if ((oOrdinals.FieldCompanyCode > -1))
            {
                this.m_strCompanyCode = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString(drReader[oOrdinals.FieldCompanyCode]);
            }
            if ((oOrdinals.FieldCompanyPostalAddress > -1))
            {
                // From here on, nullable text columns use one pattern: IsDBNull is checked first,
                // and null is passed to Conversions.ToString instead of DBNull.Value. A NULL
                // postal address therefore reaches the conversion as a plain null.
                this.m_strCompanyPostalAddress = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyPostalAddress) ? null : drReader[oOrdinals.FieldCompanyPostalAddress]));
            }
            if ((oOrdinals.FieldCompanyStatus > -1))
            {
                // Value-type columns that can be NULL use new Nullable<short>(), which has
                // HasValue false. A NULL status therefore stays distinct from a real status of 0,
                // rather than collapsing to 0.
                this.m_shtCompanyStatus = (drReader.IsDBNull(oOrdinals.FieldCompanyStatus) ? new global::System.Nullable<short>() : new global::System.Nullable<short>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToShort(drReader[oOrdinals.FieldCompanyStatus])));
            }
            if ((oOrdinals.FieldCompanyEditDate > -1))
            {
                // Conversions.ToDate produces a DateTime from the column value. A NULL edit date
                // leaves the field empty rather than set to DateTime.MinValue.
                this.m_dCompanyEditDate = (drReader.IsDBNull(oOrdinals.FieldCompanyEditDate) ? new global::System.Nullable<global::System.DateTime>() : new global::System.Nullable<global::System.DateTime>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[oOrdinals.FieldCompanyEditDate])));
            }
            if ((oOrdinals.FieldCompanyRebate > -1))
            {
                // Decimal columns such as rebate keep full decimal precision through ToDecimal. A
                // stored 2.50 stays 2.50, and NULL becomes an empty Nullable<decimal>.
                this.m_decCompanyRebate = (drReader.IsDBNull(oOrdinals.FieldCompanyRebate) ? new global::System.Nullable<decimal>() : new global::System.Nullable<decimal>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[oOrdinals.FieldCompanyRebate])));
            }
            if ((oOrdinals.FieldGroupID > -1))
            {
                // GroupID is a nullable foreign-key style integer. Callers must check HasValue
                // before reading Value, or they get an InvalidOperationException.
                this.m_intGroupID = (drReader.IsDBNull(oOrdinals.FieldGroupID) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldGroupID])));
            }
            if ((oOrdinals.FieldCompanyCreditDays > -1))
            {
                // CreditDays is stored as text whatever the column type is. A numeric 30, for
                // example, would be held as the string "30".
                this.m_strCompanyCreditDays = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCreditDays) ? null : drReader[oOrdinals.FieldCompanyCreditDays]));
            }
            if ((oOrdinals.FieldCompanyRequiresOrderNo > -1))
            {
                // Nullable booleans carry three states: true, false, and empty for NULL. Code
                // reading them must decide what an empty value means.
                this.m_blnCompanyRequiresOrderNo = (drReader.IsDBNull(oOrdinals.FieldCompanyRequiresOrderNo) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyRequiresOrderNo])));
            }
            if ((oOrdinals.FieldCompanyEmailAddress > -1))
            {
                this.m_strCompanyEmailAddress = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyEmailAddress) ? null : drReader[oOrdinals.FieldCompanyEmailAddress]));
            }
            if ((oOrdinals.FieldCompanyFax > -1))
            {
                this.m_strCompanyFax = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyFax) ? null : drReader[oOrdinals.FieldCompanyFax]));
            }
            if ((oOrdinals.FieldCompanyTel > -1))
            {
                this.m_strCompanyTel = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyTel) ? null : drReader[oOrdinals.FieldCompanyTel]));
            }
            // The five custom text columns are read in the order 3, 2, 1, 5, 4. Because each uses
            // its own ordinal, this order does not matter for a reader without SequentialAccess.
            if ((oOrdinals.FieldCompanyCustomText3 > -1))
            {
                this.m_strCompanyCustomText3 = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCustomText3) ? null : drReader[oOrdinals.FieldCompanyCustomText3]));
            }
            if ((oOrdinals.FieldCompanyCustomText2 > -1))
            {
                this.m_strCompanyCustomText2 = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCustomText2) ? null : drReader[oOrdinals.FieldCompanyCustomText2]));
            }
            if ((oOrdinals.FieldCompanyCustomText1 > -1))
            {
                this.m_strCompanyCustomText1 = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCustomText1) ? null : drReader[oOrdinals.FieldCompanyCustomText1]));
            }
            if ((oOrdinals.FieldCompanyCustomText5 > -1))
            {
                this.m_strCompanyCustomText5 = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCustomText5) ? null : drReader[oOrdinals.FieldCompanyCustomText5]));
            }
            if ((oOrdinals.FieldCompanyCustomText4 > -1))
            {
                this.m_strCompanyCustomText4 = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCustomText4) ? null : drReader[oOrdinals.FieldCompanyCustomText4]));
            }
            if ((oOrdinals.FieldCompanyStandingOrderNoDate > -1))
            {
                // StandingOrderNoDate is read before StandingOrderNo even though the two are
                // paired, using the same nullable DateTime pattern as the edit date.
                this.m_dCompanyStandingOrderNoDate = (drReader.IsDBNull(oOrdinals.FieldCompanyStandingOrderNoDate) ? new global::System.Nullable<global::System.DateTime>() : new global::System.Nullable<global::System.DateTime>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[oOrdinals.FieldCompanyStandingOrderNoDate])));
            }
            if ((oOrdinals.FieldCompanyStandingOrderNo > -1))
            {
                this.m_strCompanyStandingOrderNo = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyStandingOrderNo) ? null : drReader[oOrdinals.FieldCompanyStandingOrderNo]));
            }
            if ((oOrdinals.FieldCompanyNote > -1))
            {
                this.m_strCompanyNote = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyNote) ? null : drReader[oOrdinals.FieldCompanyNote]));
            }
            if ((oOrdinals.FieldCompanyIsSynch > -1))
            {
                // IsSynch and IsEnableCarton follow the three-state nullable boolean pattern, so
                // NULL stays distinct from false.
                this.m_blnCompanyIsSynch = (drReader.IsDBNull(oOrdinals.FieldCompanyIsSynch) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyIsSynch])));
            }
            if ((oOrdinals.FieldCompanyIsEnableCarton > -1))
            {
                this.m_blnCompanyIsEnableCarton = (drReader.IsDBNull(oOrdinals.FieldCompanyIsEnableCarton) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyIsEnableCarton])));
            }
            if ((oOrdinals.FieldHQID > -1))
            {
                // HQID is a nullable integer like GroupID. A NULL value leaves the field empty
                // rather than 0.
                this.m_intHQID = (drReader.IsDBNull(oOrdinals.FieldHQID) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldHQID])));
            }
            if ((oOrdinals.FieldCompanyReferenceCode > -1))
            {
                this.m_strCompanyReferenceCode = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyReferenceCode) ? null : drReader[oOrdinals.FieldCompanyReferenceCode]));
            }
            if ((oOrdinals.FieldHooksOnLoan > -1))
            {
                // HooksOnLoan is a nullable count, so NULL stays distinct from a real count of
                // zero.
                this.m_intHooksOnLoan = (drReader.IsDBNull(oOrdinals.FieldHooksOnLoan) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldHooksOnLoan])));
            }
            if ((oOrdinals.FieldCompanyDiscount > -1))
            {
                // Discount and Margin further down use the same nullable decimal handling as
                // Rebate.
                this.m_decCompanyDiscount = (drReader.IsDBNull(oOrdinals.FieldCompanyDiscount) ? new global::System.Nullable<decimal>() : new global::System.Nullable<decimal>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[oOrdinals.FieldCompanyDiscount])));
            }
            if ((oOrdinals.FieldCompanyOrderNote > -1))
            {
                this.m_strCompanyOrderNote = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyOrderNote) ? null : drReader[oOrdinals.FieldCompanyOrderNote]));
            }
            if ((oOrdinals.FieldCompanySalesNote > -1))
            {
                this.m_strCompanySalesNote = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanySalesNote) ? null : drReader[oOrdinals.FieldCompanySalesNote]));
            }
            if ((oOrdinals.FieldCompanyEntity > -1))
            {
                this.m_strCompanyEntity = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyEntity) ? null : drReader[oOrdinals.FieldCompanyEntity]));
            }
            if ((oOrdinals.FieldCompanyPostcode > -1))
            {
                this.m_strCompanyPostcode = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyPostcode) ? null : drReader[oOrdinals.FieldCompanyPostcode]));
            }
            if ((oOrdinals.FieldCompanyContact > -1))
            {
                this.m_strCompanyContact = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyContact) ? null : drReader[oOrdinals.FieldCompanyContact]));
            }
            if ((oOrdinals.FieldCountryID > -1))
            {
                // Unlike the other fields, CountryID is not passed through a Conversions helper.
                // It is unboxed with a direct Guid cast, so the column must hold a
                // uniqueidentifier. Any other stored type raises an InvalidCastException.
                this.m_gCountryID = (drReader.IsDBNull(oOrdinals.FieldCountryID) ? new global::System.Nullable<global::System.Guid>() : new global::System.Nullable<global::System.Guid>(((global::System.Guid)(drReader[oOrdinals.FieldCountryID]))));
            }
            if ((oOrdinals.FieldExcludeExport > -1))
            {
                this.m_blnExcludeExport = (drReader.IsDBNull(oOrdinals.FieldExcludeExport) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldExcludeExport])));
            }
            if ((oOrdinals.FieldCompanyNotifyBackOrder > -1))
            {
                this.m_blnCompanyNotifyBackOrder = (drReader.IsDBNull(oOrdinals.FieldCompanyNotifyBackOrder) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyNotifyBackOrder])));
            }
            if ((oOrdinals.FieldCompanyReqCtnPacking > -1))
            {
                this.m_blnCompanyReqCtnPacking = (drReader.IsDBNull(oOrdinals.FieldCompanyReqCtnPacking) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyReqCtnPacking])));
            }
            if ((oOrdinals.FieldSiteID > -1))
            {
                this.m_intSiteID = (drReader.IsDBNull(oOrdinals.FieldSiteID) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldSiteID])));
            }
            if ((oOrdinals.FieldCompanyModified > -1))
            {
                // Modified is a second nullable timestamp, separate from the edit date, and both
                // are filled independently when present.
                this.m_dCompanyModified = (drReader.IsDBNull(oOrdinals.FieldCompanyModified) ? new global::System.Nullable<global::System.DateTime>() : new global::System.Nullable<global::System.DateTime>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(drReader[oOrdinals.FieldCompanyModified])));
            }
            if ((oOrdinals.FieldCompanyEmailOnExport > -1))
            {
                this.m_blnCompanyEmailOnExport = (drReader.IsDBNull(oOrdinals.FieldCompanyEmailOnExport) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyEmailOnExport])));
            }
            if ((oOrdinals.FieldCompanyMargin > -1))
            {
                this.m_decCompanyMargin = (drReader.IsDBNull(oOrdinals.FieldCompanyMargin) ? new global::System.Nullable<decimal>() : new global::System.Nullable<decimal>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToDecimal(drReader[oOrdinals.FieldCompanyMargin])));
            }
            if ((oOrdinals.FieldCompanyExoAccNo > -1))
            {
                this.m_strCompanyExoAccNo = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyExoAccNo) ? null : drReader[oOrdinals.FieldCompanyExoAccNo]));
            }
            if ((oOrdinals.FieldCompanyConsumerKey > -1))
            {
                // The consumer key and consumer secret are read into ordinary string fields in the
                // same way as any other nullable text, with no transformation.
                this.m_strCompanyConsumerKey = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyConsumerKey) ? null : drReader[oOrdinals.FieldCompanyConsumerKey]));
            }
            if ((oOrdinals.FieldCompanyConsumerSecret > -1))
            {
                this.m_strCompanyConsumerSecret = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyConsumerSecret) ? null : drReader[oOrdinals.FieldCompanyConsumerSecret]));
            }
            if ((oOrdinals.FieldCompanyABN > -1))
            {
                this.m_strCompanyABN = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyABN) ? null : drReader[oOrdinals.FieldCompanyABN]));
            }
            if ((oOrdinals.FieldCompanyEnableBatchLot > -1))
            {
                this.m_blnCompanyEnableBatchLot = (drReader.IsDBNull(oOrdinals.FieldCompanyEnableBatchLot) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyEnableBatchLot])));
            }
            if ((oOrdinals.FieldFreightCompanyID > -1))
            {
                // FreightCompanyID is a nullable integer. An absent ordinal leaves it at its prior
                // default, while a NULL value makes it explicitly empty.
                this.m_intFreightCompanyID = (drReader.IsDBNull(oOrdinals.FieldFreightCompanyID) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldFreightCompanyID])));
            }
            if ((oOrdinals.FieldVendorNo > -1))
            {
                this.m_strVendorNo = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldVendorNo) ? null : drReader[oOrdinals.FieldVendorNo]));
            }
            if ((oOrdinals.FieldVendorName > -1))
            {
                this.m_strVendorName = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldVendorName) ? null : drReader[oOrdinals.FieldVendorName]));
            }
            if ((oOrdinals.FieldSalesForceAccountSFID > -1))
            {
                // Text identifiers from other systems, such as this one and
                // IntegrationSystemCompanyID, are held as strings and never parsed.
                this.m_strSalesForceAccountSFID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldSalesForceAccountSFID) ? null : drReader[oOrdinals.FieldSalesForceAccountSFID]));
            }
            if ((oOrdinals.FieldSaleManager > -1))
            {
                this.m_strSaleManager = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldSaleManager) ? null : drReader[oOrdinals.FieldSaleManager]));
            }
            if ((oOrdinals.FieldExcludeEmailInvoice > -1))
            {
                this.m_blnExcludeEmailInvoice = (drReader.IsDBNull(oOrdinals.FieldExcludeEmailInvoice) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldExcludeEmailInvoice])));
            }
            if ((oOrdinals.FieldCompanyCurrencyCode > -1))
            {
                this.m_strCompanyCurrencyCode = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyCurrencyCode) ? null : drReader[oOrdinals.FieldCompanyCurrencyCode]));
            }
            if ((oOrdinals.FieldIsDistributionCentre > -1))
            {
                this.m_blnIsDistributionCentre = (drReader.IsDBNull(oOrdinals.FieldIsDistributionCentre) ? new global::System.Nullable<bool>() : new global::System.Nullable<bool>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldIsDistributionCentre])));
            }
            if ((oOrdinals.FieldPaymentTermID > -1))
            {
                // PaymentTermID, IncotermID and MinDeliveryDays are nullable integers. NULL leaves
                // each empty rather than treating it as term 0 or zero days.
                this.m_intPaymentTermID = (drReader.IsDBNull(oOrdinals.FieldPaymentTermID) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldPaymentTermID])));
            }
            if ((oOrdinals.FieldIncotermID > -1))
            {
                this.m_intIncotermID = (drReader.IsDBNull(oOrdinals.FieldIncotermID) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldIncotermID])));
            }
            if ((oOrdinals.FieldMinDeliveryDays > -1))
            {
                this.m_intMinDeliveryDays = (drReader.IsDBNull(oOrdinals.FieldMinDeliveryDays) ? new global::System.Nullable<int>() : new global::System.Nullable<int>(global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(drReader[oOrdinals.FieldMinDeliveryDays])));
            }
            if ((oOrdinals.FieldIntegrationSystemCompanyID > -1))
            {
                this.m_strIntegrationSystemCompanyID = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldIntegrationSystemCompanyID) ? null : drReader[oOrdinals.FieldIntegrationSystemCompanyID]));
            }
            if ((oOrdinals.FieldCompanyExcludeReport > -1))
            {
                // ExcludeReport is read without an IsDBNull check, unlike the nullable booleans
                // around it, so it expects a value in every row that includes the column.
                this.m_blnCompanyExcludeReport = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyExcludeReport]);
            }
            if ((oOrdinals.FieldCompanyDeliveryNote > -1))
            {
                this.m_strCompanyDeliveryNote = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyDeliveryNote) ? null : drReader[oOrdinals.FieldCompanyDeliveryNote]));
            }
            if ((oOrdinals.FieldCompanyShopKey > -1))
            {
                this.m_strCompanyShopKey = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyShopKey) ? null : drReader[oOrdinals.FieldCompanyShopKey]));
            }
            if ((oOrdinals.FieldCompanyOpeningTime > -1))
            {
                // OpeningTime is the last mapped column and is kept as text rather than a time
                // type. Adding a column means adding an ordinal to Ordinals and a guarded block
                // here.
                this.m_strCompanyOpeningTime = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldCompanyOpeningTime) ? null : drReader[oOrdinals.FieldCompanyOpeningTime]));
            }
        }

        /// <summary>
        /// Setters and other members in this class, and derived classes, call this with the
        /// property name. Listeners such as data bindings then re-read that property.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // PropertyChangedEvent is the backing delegate of the PropertyChanged event and is
            // null when nothing has subscribed. In that case no notification is raised.
            if ((PropertyChangedEvent != null))
            {
                // The sender passed is this instance, and the event arguments carry only the
                // property name. An empty or wrong name will not refresh the intended binding.
                PropertyChangedEvent(this, new global::System.ComponentModel.PropertyChangedEventArgs(strPropertyName));
            }
        }
    }
}
