/*
 * Builds a DbSmsCompany from the current row of a SqlDataReader and gives the class a helper that
 * raises PropertyChanged. An Ordinals object supplies the position of each column in the result
 * set, or a value of -1 or less when the query did not return that column, so one constructor
 * serves queries that select any subset of company columns. Each present column is converted with
 * the Visual Basic Conversions helpers into its m_ field. Nullable fields turn DBNull into null,
 * while the first block of fields and two later ones are read with no DBNull check. The reader
 * must already be positioned on a row, for example after Read() returned true, before this
 * constructor runs.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{

	internal partial class DbSmsCompany : INotifyPropertyChanged
	{

		/// <summary>
		/// Reads one row into the backing fields by ordinal rather than by column name, so the
		/// caller resolves names to positions once per result set and reuses the same Ordinals for
		/// every row. Columns the query did not return leave their field unassigned here. Only the
		/// reader's current row is read, and the reader is not advanced or closed, so the caller
		/// keeps ownership of it.
		/// </summary>
		public DbSmsCompany(SqlDataReader drReader, Ordinals oOrdinals)
		{
			// A missing column is marked by an ordinal below zero; any index of 0 or more is
			// treated as present and read. For example, an ordinal of -1 skips the column, while 0
			// reads the first column of the row.
			if (oOrdinals.FieldCompanyID > -1) {
				// The fields from here through the company code are converted with no IsDBNull
				// test, so these columns are expected to hold a value in every row read.
				m_intCompanyID = Conversions.ToInteger(drReader[oOrdinals.FieldCompanyID]);
			}

			if (oOrdinals.FieldSuburbID > -1) {
				m_intSuburbID = Conversions.ToInteger(drReader[oOrdinals.FieldSuburbID]);
			}

			if (oOrdinals.FieldCompanyName > -1) {
				m_strCompanyName = Conversions.ToString(drReader[oOrdinals.FieldCompanyName]);
			}

			if (oOrdinals.FieldCompanyAddress > -1) {
				m_strCompanyAddress = Conversions.ToString(drReader[oOrdinals.FieldCompanyAddress]);
			}

			if (oOrdinals.FieldStateID > -1) {
				m_intStateID = Conversions.ToInteger(drReader[oOrdinals.FieldStateID]);
			}

			if (oOrdinals.FieldCompanyPricingLevel > -1) {
				// ToShort narrows the column value into a short field, so the stored pricing level
				// must fit the range -32768 to 32767.
				m_shtCompanyPricingLevel = Conversions.ToShort(drReader[oOrdinals.FieldCompanyPricingLevel]);
			}

			if (oOrdinals.FieldCompanyInactive > -1) {
				m_blnCompanyInactive = Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyInactive]);
			}

			if (oOrdinals.FieldCompanyWebsite > -1) {
				m_strCompanyWebsite = Conversions.ToString(drReader[oOrdinals.FieldCompanyWebsite]);
			}

			if (oOrdinals.FieldCompanyTruckRunNo > -1) {
				m_intCompanyTruckRunNo = Conversions.ToInteger(drReader[oOrdinals.FieldCompanyTruckRunNo]);
			}

			if (oOrdinals.FieldCompanyDeliveryPriority > -1) {
				m_intCompanyDeliveryPriority = Conversions.ToInteger(drReader[oOrdinals.FieldCompanyDeliveryPriority]);
			}

			if (oOrdinals.FieldCompanyTerminalNo > -1) {
				// The terminal number is held as a long, so values above the int range of
				// 2147483647 are kept whole.
				m_lngCompanyTerminalNo = Conversions.ToLong(drReader[oOrdinals.FieldCompanyTerminalNo]);
			}

			if (oOrdinals.FieldCompanyTypeID > -1) {
				m_shtCompanyTypeID = Conversions.ToShort(drReader[oOrdinals.FieldCompanyTypeID]);
			}

			if (oOrdinals.FieldCompanyCode > -1) {
				m_strCompanyCode = Conversions.ToString(drReader[oOrdinals.FieldCompanyCode]);
			}

			// From here on most fields are nullable, and the IsDBNull test decides between a
			// converted value and null.
			if (oOrdinals.FieldCompanyPostalAddress > -1) {
				// When the column is DBNull the conditional passes null, and Conversions.ToString
				// returns null for null, so the field ends up null rather than an empty string. A
				// non-null value such as a varchar is converted to its string form.
				m_strCompanyPostalAddress = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyPostalAddress) ? null : drReader[oOrdinals.FieldCompanyPostalAddress]);
			}

			if (oOrdinals.FieldCompanyStatus > -1) {
				// new short?() is a null Nullable<short>; the other branch's short converts to
				// short? so the conditional is typed short?. A DBNull status gives a field with
				// HasValue false, and a stored 3 gives 3.
				m_shtCompanyStatus = drReader.IsDBNull(oOrdinals.FieldCompanyStatus) ? new short?() : Conversions.ToShort(drReader[oOrdinals.FieldCompanyStatus]);
			}

			if (oOrdinals.FieldCompanyEditDate > -1) {
				// ToDate turns the database value into a DateTime; DBNull yields a null DateTime?
				// instead of DateTime.MinValue.
				m_dCompanyEditDate = drReader.IsDBNull(oOrdinals.FieldCompanyEditDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldCompanyEditDate]);
			}

			if (oOrdinals.FieldCompanyRebate > -1) {
				// Rebate, discount, margin and fuel levy cost all use ToDecimal, which keeps the
				// exact decimal scale of the value the reader returns.
				m_decCompanyRebate = drReader.IsDBNull(oOrdinals.FieldCompanyRebate) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldCompanyRebate]);
			}

			if (oOrdinals.FieldGroupID > -1) {
				m_intGroupID = drReader.IsDBNull(oOrdinals.FieldGroupID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldGroupID]);
			}

			if (oOrdinals.FieldCompanyCreditDays > -1) {
				m_strCompanyCreditDays = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCreditDays) ? null : drReader[oOrdinals.FieldCompanyCreditDays]);
			}

			if (oOrdinals.FieldCompanyRequiresOrderNo > -1) {
				// Bool? fields distinguish three states: true, false, and null when the column is
				// DBNull.
				m_blnCompanyRequiresOrderNo = drReader.IsDBNull(oOrdinals.FieldCompanyRequiresOrderNo) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyRequiresOrderNo]);
			}

			if (oOrdinals.FieldCompanyEmailAddress > -1) {
				m_strCompanyEmailAddress = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyEmailAddress) ? null : drReader[oOrdinals.FieldCompanyEmailAddress]);
			}

			if (oOrdinals.FieldCompanyFax > -1) {
				m_strCompanyFax = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyFax) ? null : drReader[oOrdinals.FieldCompanyFax]);
			}

			if (oOrdinals.FieldCompanyTel > -1) {
				m_strCompanyTel = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyTel) ? null : drReader[oOrdinals.FieldCompanyTel]);
			}

			if (oOrdinals.FieldCompanyCustomText3 > -1) {
				m_strCompanyCustomText3 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCustomText3) ? null : drReader[oOrdinals.FieldCompanyCustomText3]);
			}

			if (oOrdinals.FieldCompanyCustomText2 > -1) {
				m_strCompanyCustomText2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCustomText2) ? null : drReader[oOrdinals.FieldCompanyCustomText2]);
			}

			if (oOrdinals.FieldCompanyCustomText1 > -1) {
				m_strCompanyCustomText1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCustomText1) ? null : drReader[oOrdinals.FieldCompanyCustomText1]);
			}

			if (oOrdinals.FieldCompanyCustomText5 > -1) {
				m_strCompanyCustomText5 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCustomText5) ? null : drReader[oOrdinals.FieldCompanyCustomText5]);
			}

			if (oOrdinals.FieldCompanyCustomText4 > -1) {
				m_strCompanyCustomText4 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCustomText4) ? null : drReader[oOrdinals.FieldCompanyCustomText4]);
			}

			if (oOrdinals.FieldCompanyStandingOrderNoDate > -1) {
				m_dCompanyStandingOrderNoDate = drReader.IsDBNull(oOrdinals.FieldCompanyStandingOrderNoDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldCompanyStandingOrderNoDate]);
			}

			if (oOrdinals.FieldCompanyStandingOrderNo > -1) {
				m_strCompanyStandingOrderNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyStandingOrderNo) ? null : drReader[oOrdinals.FieldCompanyStandingOrderNo]);
			}

			if (oOrdinals.FieldCompanyNote > -1) {
				m_strCompanyNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyNote) ? null : drReader[oOrdinals.FieldCompanyNote]);
			}

			if (oOrdinals.FieldCompanyIsSynch > -1) {
				m_blnCompanyIsSynch = drReader.IsDBNull(oOrdinals.FieldCompanyIsSynch) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyIsSynch]);
			}

			if (oOrdinals.FieldCompanyIsEnableCarton > -1) {
				m_blnCompanyIsEnableCarton = drReader.IsDBNull(oOrdinals.FieldCompanyIsEnableCarton) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyIsEnableCarton]);
			}

			if (oOrdinals.FieldHQID > -1) {
				m_intHQID = drReader.IsDBNull(oOrdinals.FieldHQID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldHQID]);
			}

			if (oOrdinals.FieldCompanyReferenceCode > -1) {
				m_strCompanyReferenceCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyReferenceCode) ? null : drReader[oOrdinals.FieldCompanyReferenceCode]);
			}

			if (oOrdinals.FieldHooksOnLoan > -1) {
				m_intHooksOnLoan = drReader.IsDBNull(oOrdinals.FieldHooksOnLoan) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldHooksOnLoan]);
			}

			if (oOrdinals.FieldCompanyDiscount > -1) {
				m_decCompanyDiscount = drReader.IsDBNull(oOrdinals.FieldCompanyDiscount) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldCompanyDiscount]);
			}

			if (oOrdinals.FieldCompanyOrderNote > -1) {
				m_strCompanyOrderNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyOrderNote) ? null : drReader[oOrdinals.FieldCompanyOrderNote]);
			}

			if (oOrdinals.FieldCompanySalesNote > -1) {
				m_strCompanySalesNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanySalesNote) ? null : drReader[oOrdinals.FieldCompanySalesNote]);
			}

			if (oOrdinals.FieldCompanyEntity > -1) {
				m_strCompanyEntity = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyEntity) ? null : drReader[oOrdinals.FieldCompanyEntity]);
			}

			if (oOrdinals.FieldCompanyPostcode > -1) {
				m_strCompanyPostcode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyPostcode) ? null : drReader[oOrdinals.FieldCompanyPostcode]);
			}

			if (oOrdinals.FieldCompanyContact > -1) {
				m_strCompanyContact = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyContact) ? null : drReader[oOrdinals.FieldCompanyContact]);
			}

			if (oOrdinals.FieldCountryID > -1) {
				// The country key is unboxed with a direct (Guid) cast instead of a Conversions
				// call, so the column must hold a Guid, such as a SQL uniqueidentifier; a value of
				// any other type makes the cast throw InvalidCastException.
				m_gCountryID = drReader.IsDBNull(oOrdinals.FieldCountryID) ? new Guid?() : (Guid)drReader[oOrdinals.FieldCountryID];
			}

			if (oOrdinals.FieldExcludeExport > -1) {
				m_blnExcludeExport = drReader.IsDBNull(oOrdinals.FieldExcludeExport) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldExcludeExport]);
			}

			if (oOrdinals.FieldCompanyNotifyBackOrder > -1) {
				m_blnCompanyNotifyBackOrder = drReader.IsDBNull(oOrdinals.FieldCompanyNotifyBackOrder) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyNotifyBackOrder]);
			}

			if (oOrdinals.FieldCompanyReqCtnPacking > -1) {
				m_blnCompanyReqCtnPacking = drReader.IsDBNull(oOrdinals.FieldCompanyReqCtnPacking) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyReqCtnPacking]);
			}

			if (oOrdinals.FieldSiteID > -1) {
				m_intSiteID = drReader.IsDBNull(oOrdinals.FieldSiteID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldSiteID]);
			}

			if (oOrdinals.FieldCompanyModified > -1) {
				m_dCompanyModified = drReader.IsDBNull(oOrdinals.FieldCompanyModified) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldCompanyModified]);
			}

			if (oOrdinals.FieldCompanyEmailOnExport > -1) {
				m_blnCompanyEmailOnExport = drReader.IsDBNull(oOrdinals.FieldCompanyEmailOnExport) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyEmailOnExport]);
			}

			if (oOrdinals.FieldCompanyMargin > -1) {
				m_decCompanyMargin = drReader.IsDBNull(oOrdinals.FieldCompanyMargin) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldCompanyMargin]);
			}

			if (oOrdinals.FieldCompanyExoAccNo > -1) {
				m_strCompanyExoAccNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyExoAccNo) ? null : drReader[oOrdinals.FieldCompanyExoAccNo]);
			}

			if (oOrdinals.FieldCompanyConsumerKey > -1) {
				// The consumer key and secret are read like any other nullable string column and
				// kept in fields on this object.
				m_strCompanyConsumerKey = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyConsumerKey) ? null : drReader[oOrdinals.FieldCompanyConsumerKey]);
			}

			if (oOrdinals.FieldCompanyConsumerSecret > -1) {
				m_strCompanyConsumerSecret = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyConsumerSecret) ? null : drReader[oOrdinals.FieldCompanyConsumerSecret]);
			}

			if (oOrdinals.FieldCompanyABN > -1) {
				m_strCompanyABN = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyABN) ? null : drReader[oOrdinals.FieldCompanyABN]);
			}

			if (oOrdinals.FieldCompanyEnableBatchLot > -1) {
				m_blnCompanyEnableBatchLot = drReader.IsDBNull(oOrdinals.FieldCompanyEnableBatchLot) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyEnableBatchLot]);
			}

			if (oOrdinals.FieldFreightCompanyID > -1) {
				m_intFreightCompanyID = drReader.IsDBNull(oOrdinals.FieldFreightCompanyID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldFreightCompanyID]);
			}

			if (oOrdinals.FieldVendorNo > -1) {
				m_strVendorNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldVendorNo) ? null : drReader[oOrdinals.FieldVendorNo]);
			}

			if (oOrdinals.FieldVendorName > -1) {
				m_strVendorName = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldVendorName) ? null : drReader[oOrdinals.FieldVendorName]);
			}

			if (oOrdinals.FieldSalesForceAccountSFID > -1) {
				m_strSalesForceAccountSFID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSalesForceAccountSFID) ? null : drReader[oOrdinals.FieldSalesForceAccountSFID]);
			}

			if (oOrdinals.FieldSaleManager > -1) {
				m_strSaleManager = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSaleManager) ? null : drReader[oOrdinals.FieldSaleManager]);
			}

			if (oOrdinals.FieldExcludeEmailInvoice > -1) {
				m_blnExcludeEmailInvoice = drReader.IsDBNull(oOrdinals.FieldExcludeEmailInvoice) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldExcludeEmailInvoice]);
			}

			if (oOrdinals.FieldCompanyCurrencyCode > -1) {
				m_strCompanyCurrencyCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyCurrencyCode) ? null : drReader[oOrdinals.FieldCompanyCurrencyCode]);
			}

			if (oOrdinals.FieldIsDistributionCentre > -1) {
				m_blnIsDistributionCentre = drReader.IsDBNull(oOrdinals.FieldIsDistributionCentre) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldIsDistributionCentre]);
			}

			if (oOrdinals.FieldPaymentTermID > -1) {
				m_intPaymentTermID = drReader.IsDBNull(oOrdinals.FieldPaymentTermID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldPaymentTermID]);
			}

			if (oOrdinals.FieldIncotermID > -1) {
				m_intIncotermID = drReader.IsDBNull(oOrdinals.FieldIncotermID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldIncotermID]);
			}

			if (oOrdinals.FieldMinDeliveryDays > -1) {
				m_intMinDeliveryDays = drReader.IsDBNull(oOrdinals.FieldMinDeliveryDays) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldMinDeliveryDays]);
			}

			if (oOrdinals.FieldIntegrationSystemCompanyID > -1) {
				m_strIntegrationSystemCompanyID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldIntegrationSystemCompanyID) ? null : drReader[oOrdinals.FieldIntegrationSystemCompanyID]);
			}

			if (oOrdinals.FieldCompanyExcludeReport > -1) {
				// Unlike the nullable bool? flags around it, this flag is converted with no DBNull
				// test into a plain bool field, so the column is expected to hold a value.
				m_blnCompanyExcludeReport = Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyExcludeReport]);
			}

			if (oOrdinals.FieldCompanyDeliveryNote > -1) {
				m_strCompanyDeliveryNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyDeliveryNote) ? null : drReader[oOrdinals.FieldCompanyDeliveryNote]);
			}

			if (oOrdinals.FieldCompanyShopKey > -1) {
				m_strCompanyShopKey = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyShopKey) ? null : drReader[oOrdinals.FieldCompanyShopKey]);
			}

			if (oOrdinals.FieldCompanyOpeningTime > -1) {
				m_strCompanyOpeningTime = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCompanyOpeningTime) ? null : drReader[oOrdinals.FieldCompanyOpeningTime]);
			}

			if (oOrdinals.FieldFuelLevyMode > -1) {
				// The fuel levy mode is read straight into an int with no DBNull test, while the
				// fuel levy cost after it is nullable.
				m_intFuelLevyMode = Conversions.ToInteger(drReader[oOrdinals.FieldFuelLevyMode]);
			}

			if (oOrdinals.FieldFuelLevyCost > -1) {
				m_decFuelLevyCost = drReader.IsDBNull(oOrdinals.FieldFuelLevyCost) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldFuelLevyCost]);
			}

			if (oOrdinals.FieldIntegrationSystemCompanySource > -1) {
				// The last mapped column follows the same pattern; adding a column means adding a
				// matching ordinal to Ordinals and another guarded block here.
				m_strIntegrationSystemCompanySource = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldIntegrationSystemCompanySource) ? null : drReader[oOrdinals.FieldIntegrationSystemCompanySource]);
			}
		}

		/// <summary>
		/// Raises PropertyChanged for the named property so bound listeners refresh; the name
		/// passed should match a public property for binding to pick it up, and a null or empty
		/// name is passed through unchanged.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			// The delegate is copied into a local first so that a handler removed on another
			// thread between the null test and the call cannot leave a null delegate to invoke.
			PropertyChangedEventHandler handler = this.PropertyChangedEvent;
			// With no subscribers the delegate is null and nothing is raised.
			if (handler != null) {
				// The event args carry only the property name; the sender is this instance, so
				// listeners read the new value back from it.
				handler(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}
	}
}
