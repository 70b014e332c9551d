/*
 * Holds a company record's values as properties and tracks edits to them for change notification.
 * Each setter compares the incoming value with its backing field through Object.Equals. Only when
 * the two differ does it store the value, set the shared m_blnIsDirty flag and call
 * RaisePropertyChanged with the property's name. Assigning an equal value leaves the flag alone
 * and notifies no listener, so a caller can reapply a whole record without marking it edited. The
 * setters only ever set m_blnIsDirty to true; none resets it, and none touches m_blnIsNew, which
 * only the constructor sets.
 */
using System;

using System.ComponentModel;
namespace Valtatia.SMSOrders
{
	/// <summary>
	/// DbSmsCompany
	/// </summary>
	internal partial class DbSmsCompany: INotifyPropertyChanged
	{
		#region Properties
		#region Properties
		/// <summary>
		/// Gets or sets CompanyTruckRunNo
		/// </summary>
		public int CompanyTruckRunNo
		{
			get { return m_intCompanyTruckRunNo; }
			// Object.Equals boxes both ints and compares their values, so assigning 5 when the
			// field already holds 5 returns early with no flag change and no event. The field is
			// written before the flag and the notification, so a PropertyChanged handler that
			// reads CompanyTruckRunNo already sees the new value.
			set { if (!Object.Equals(m_intCompanyTruckRunNo, value)) { m_intCompanyTruckRunNo = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyTruckRunNo"); } }
		}
		public Int32 CompanyDeliveryPriority
		{
			get { return m_intCompanyDeliveryPriority; }
			set { if (!Object.Equals(m_intCompanyDeliveryPriority, value)) { m_intCompanyDeliveryPriority = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyDeliveryPriority"); } }
		}

		/// <summary>
		/// Gets or sets CompanyTerminalNo
		/// </summary>
		public long CompanyTerminalNo
		{
			get { return m_lngCompanyTerminalNo; }
			// Both sides box as Int64, so a number beyond the Int32 range, such as 5000000000, is
			// stored and compared without truncation.
			set { if (!Object.Equals(m_lngCompanyTerminalNo, value)) { m_lngCompanyTerminalNo = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyTerminalNo"); } }
		}
		public Int16 CompanyTypeID
		{
			get { return m_shtCompanyTypeID; }
			// Int16 holds only -32768 through 32767. A caller converting a larger number must cast
			// it, and an unchecked cast wraps: 40000 becomes -25536 before it ever reaches this
			// comparison.
			set { if (!Object.Equals(m_shtCompanyTypeID, value)) { m_shtCompanyTypeID = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyTypeID"); } }
		}
		public string CompanyCode
		{
			get { return m_strCompanyCode; }
			// For strings, Object.Equals compares the contents ordinally and case-sensitively.
			// Changing "abc" to "ABC" therefore counts as an edit, and null and an empty string
			// are different values, so swapping one for the other marks the record dirty.
			set { if (!Object.Equals(m_strCompanyCode, value)) { m_strCompanyCode = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCode"); } }
		}

		/// <summary>
		/// Gets or sets CompanyPostalAddress
		/// </summary>
		public string CompanyPostalAddress
		{
			get { return m_strCompanyPostalAddress; }
			set { if (!Object.Equals(m_strCompanyPostalAddress, value)) { m_strCompanyPostalAddress = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyPostalAddress"); } }
		}
		public Nullable<Int16> CompanyStatus
		{
			get { return m_shtCompanyStatus; }
			// With a nullable value, null equals only null. Going from null to 0, or from 0 to
			// null, is a change that sets the flag and raises the event, while assigning null over
			// null does neither.
			set { if (!Object.Equals(m_shtCompanyStatus, value)) { m_shtCompanyStatus = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyStatus"); } }
		}
		public Nullable<DateTime> CompanyEditDate
		{
			get { return m_dCompanyEditDate; }
			// DateTime equality compares ticks and ignores Kind. Assigning the same ticks tagged
			// Utc instead of Local is treated as unchanged, so the earlier Kind stays in the
			// field.
			set { if (!Object.Equals(m_dCompanyEditDate, value)) { m_dCompanyEditDate = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyEditDate"); } }
		}
		public Nullable<decimal> CompanyRebate
		{
			get { return m_decCompanyRebate; }
			// Decimal equality compares the numeric value, not the scale. If the field holds 1.0
			// and 1.00 is assigned, Object.Equals returns true and the setter returns early, so
			// the stored value keeps its one-decimal scale.
			set { if (!Object.Equals(m_decCompanyRebate, value)) { m_decCompanyRebate = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyRebate"); } }
		}
		public Nullable<int> GroupID
		{
			get { return m_intGroupID; }
			set { if (!Object.Equals(m_intGroupID, value)) { m_intGroupID = value; m_blnIsDirty = true; RaisePropertyChanged("GroupID"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCreditDays
		/// </summary>
		public string CompanyCreditDays
		{
			get { return m_strCompanyCreditDays; }
			// The value is held as a string, so "30" and "030" are different values and switching
			// between them marks the record dirty. Nothing here parses or range-checks the text.
			set { if (!Object.Equals(m_strCompanyCreditDays, value)) { m_strCompanyCreditDays = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCreditDays"); } }
		}

		/// <summary>
		/// Gets or sets CompanyRequiresOrderNo
		/// </summary>
		public Nullable<bool> CompanyRequiresOrderNo
		{
			get { return m_blnCompanyRequiresOrderNo; }
			// Three states are possible: true, false and null. Moving from false to null is a
			// change, so a form that maps an unchecked box to null rather than false will mark the
			// record dirty and notify listeners.
			set { if (!Object.Equals(m_blnCompanyRequiresOrderNo, value)) { m_blnCompanyRequiresOrderNo = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyRequiresOrderNo"); } }
		}

		/// <summary>
		/// Gets or sets CompanyEmailAddress
		/// </summary>
		public string CompanyEmailAddress
		{
			get { return m_strCompanyEmailAddress; }
			// Any text is stored as given. No format check runs before the field is written and
			// the dirty flag is set.
			set { if (!Object.Equals(m_strCompanyEmailAddress, value)) { m_strCompanyEmailAddress = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyEmailAddress"); } }
		}

		/// <summary>
		/// Gets or sets CompanyFax
		/// </summary>
		public string CompanyFax
		{
			get { return m_strCompanyFax; }
			set { if (!Object.Equals(m_strCompanyFax, value)) { m_strCompanyFax = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyFax"); } }
		}

		/// <summary>
		/// Gets or sets CompanyTel
		/// </summary>
		public string CompanyTel
		{
			get { return m_strCompanyTel; }
			set { if (!Object.Equals(m_strCompanyTel, value)) { m_strCompanyTel = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyTel"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCustomText3
		/// </summary>
		public string CompanyCustomText3
		{
			get { return m_strCompanyCustomText3; }
			// Each custom text slot has its own backing field and its own notification name.
			// Editing one slot raises PropertyChanged only for that slot, and the order in which
			// the slots are declared has no effect.
			set { if (!Object.Equals(m_strCompanyCustomText3, value)) { m_strCompanyCustomText3 = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCustomText3"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCustomText2
		/// </summary>
		public string CompanyCustomText2
		{
			get { return m_strCompanyCustomText2; }
			set { if (!Object.Equals(m_strCompanyCustomText2, value)) { m_strCompanyCustomText2 = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCustomText2"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCustomText1
		/// </summary>
		public string CompanyCustomText1
		{
			get { return m_strCompanyCustomText1; }
			set { if (!Object.Equals(m_strCompanyCustomText1, value)) { m_strCompanyCustomText1 = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCustomText1"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCustomText5
		/// </summary>
		public string CompanyCustomText5
		{
			get { return m_strCompanyCustomText5; }
			set { if (!Object.Equals(m_strCompanyCustomText5, value)) { m_strCompanyCustomText5 = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCustomText5"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCustomText4
		/// </summary>
		public string CompanyCustomText4
		{
			get { return m_strCompanyCustomText4; }
			set { if (!Object.Equals(m_strCompanyCustomText4, value)) { m_strCompanyCustomText4 = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCustomText4"); } }
		}
		public Nullable<DateTime> CompanyStandingOrderNoDate
		{
			get { return m_dCompanyStandingOrderNoDate; }
			// The standing order number and its date are set in two separate assignments, each
			// raising its own notification. A listener can therefore see one of them changed while
			// the other still holds its earlier value.
			set { if (!Object.Equals(m_dCompanyStandingOrderNoDate, value)) { m_dCompanyStandingOrderNoDate = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyStandingOrderNoDate"); } }
		}
		public string CompanyStandingOrderNo
		{
			get { return m_strCompanyStandingOrderNo; }
			set { if (!Object.Equals(m_strCompanyStandingOrderNo, value)) { m_strCompanyStandingOrderNo = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyStandingOrderNo"); } }
		}

		/// <summary>
		/// Gets or sets CompanyNote
		/// </summary>
		public string CompanyNote
		{
			get { return m_strCompanyNote; }
			set { if (!Object.Equals(m_strCompanyNote, value)) { m_strCompanyNote = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyNote"); } }
		}
		public Nullable<bool> CompanyIsSynch
		{
			get { return m_blnCompanyIsSynch; }
			// Changing this flag sets m_blnIsDirty exactly like any data field does. The setter
			// gives it no special treatment, so updating it alone is enough to make the record
			// count as edited.
			set { if (!Object.Equals(m_blnCompanyIsSynch, value)) { m_blnCompanyIsSynch = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyIsSynch"); } }
		}
		public Nullable<bool> CompanyIsEnableCarton
		{
			get { return m_blnCompanyIsEnableCarton; }
			set { if (!Object.Equals(m_blnCompanyIsEnableCarton, value)) { m_blnCompanyIsEnableCarton = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyIsEnableCarton"); } }
		}
		public Nullable<int> HQID
		{
			get { return m_intHQID; }
			set { if (!Object.Equals(m_intHQID, value)) { m_intHQID = value; m_blnIsDirty = true; RaisePropertyChanged("HQID"); } }
		}

		/// <summary>
		/// Gets or sets CompanyReferenceCode
		/// </summary>
		public string CompanyReferenceCode
		{
			get { return m_strCompanyReferenceCode; }
			set { if (!Object.Equals(m_strCompanyReferenceCode, value)) { m_strCompanyReferenceCode = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyReferenceCode"); } }
		}
		public Nullable<int> HooksOnLoan
		{
			get { return m_intHooksOnLoan; }
			// Nothing limits the count to zero or above, so a negative number is stored as given
			// and counts as a change like any other.
			set { if (!Object.Equals(m_intHooksOnLoan, value)) { m_intHooksOnLoan = value; m_blnIsDirty = true; RaisePropertyChanged("HooksOnLoan"); } }
		}
		public Nullable<decimal> CompanyDiscount
		{
			get { return m_decCompanyDiscount; }
			set { if (!Object.Equals(m_decCompanyDiscount, value)) { m_decCompanyDiscount = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyDiscount"); } }
		}

		/// <summary>
		/// Gets or sets CompanyOrderNote
		/// </summary>
		public string CompanyOrderNote
		{
			get { return m_strCompanyOrderNote; }
			set { if (!Object.Equals(m_strCompanyOrderNote, value)) { m_strCompanyOrderNote = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyOrderNote"); } }
		}

		/// <summary>
		/// Gets or sets CompanySalesNote
		/// </summary>
		public string CompanySalesNote
		{
			get { return m_strCompanySalesNote; }
			set { if (!Object.Equals(m_strCompanySalesNote, value)) { m_strCompanySalesNote = value; m_blnIsDirty = true; RaisePropertyChanged("CompanySalesNote"); } }
		}

		/// <summary>
		/// Gets or sets CompanyEntity
		/// </summary>
		public string CompanyEntity
		{
			get { return m_strCompanyEntity; }
			set { if (!Object.Equals(m_strCompanyEntity, value)) { m_strCompanyEntity = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyEntity"); } }
		}

		/// <summary>
		/// Gets or sets CompanyPostcode
		/// </summary>
		public string CompanyPostcode
		{
			get { return m_strCompanyPostcode; }
			set { if (!Object.Equals(m_strCompanyPostcode, value)) { m_strCompanyPostcode = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyPostcode"); } }
		}

		/// <summary>
		/// Gets or sets CompanyContact
		/// </summary>
		public string CompanyContact
		{
			get { return m_strCompanyContact; }
			set { if (!Object.Equals(m_strCompanyContact, value)) { m_strCompanyContact = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyContact"); } }
		}
		public Nullable<Guid> CountryID
		{
			get { return m_gCountryID; }
			// Two Guids are equal only when every byte matches. A null field differs from any Guid
			// value, so assigning a value to a null field always raises the notification.
			set { if (!Object.Equals(m_gCountryID, value)) { m_gCountryID = value; m_blnIsDirty = true; RaisePropertyChanged("CountryID"); } }
		}
		public Nullable<bool> ExcludeExport
		{
			get { return m_blnExcludeExport; }
			set { if (!Object.Equals(m_blnExcludeExport, value)) { m_blnExcludeExport = value; m_blnIsDirty = true; RaisePropertyChanged("ExcludeExport"); } }
		}
		public Nullable<bool> CompanyNotifyBackOrder
		{
			get { return m_blnCompanyNotifyBackOrder; }
			set { if (!Object.Equals(m_blnCompanyNotifyBackOrder, value)) { m_blnCompanyNotifyBackOrder = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyNotifyBackOrder"); } }
		}
		public Nullable<bool> CompanyReqCtnPacking
		{
			get { return m_blnCompanyReqCtnPacking; }
			set { if (!Object.Equals(m_blnCompanyReqCtnPacking, value)) { m_blnCompanyReqCtnPacking = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyReqCtnPacking"); } }
		}
		public Nullable<int> SiteID
		{
			get { return m_intSiteID; }
			set { if (!Object.Equals(m_intSiteID, value)) { m_intSiteID = value; m_blnIsDirty = true; RaisePropertyChanged("SiteID"); } }
		}
		public Nullable<DateTime> CompanyModified
		{
			get { return m_dCompanyModified; }
			// Writing a timestamp here is itself an edit: it sets m_blnIsDirty and raises
			// PropertyChanged. Assigning the same DateTime ticks again does neither.
			set { if (!Object.Equals(m_dCompanyModified, value)) { m_dCompanyModified = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyModified"); } }
		}
		public Nullable<bool> CompanyEmailOnExport
		{
			get { return m_blnCompanyEmailOnExport; }
			set { if (!Object.Equals(m_blnCompanyEmailOnExport, value)) { m_blnCompanyEmailOnExport = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyEmailOnExport"); } }
		}
		public Nullable<decimal> CompanyMargin
		{
			get { return m_decCompanyMargin; }
			set { if (!Object.Equals(m_decCompanyMargin, value)) { m_decCompanyMargin = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyMargin"); } }
		}
		public string CompanyExoAccNo
		{
			get { return m_strCompanyExoAccNo; }
			set { if (!Object.Equals(m_strCompanyExoAccNo, value)) { m_strCompanyExoAccNo = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyExoAccNo"); } }
		}
		public string CompanyConsumerKey
		{
			get { return m_strCompanyConsumerKey; }
			set { if (!Object.Equals(m_strCompanyConsumerKey, value)) { m_strCompanyConsumerKey = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyConsumerKey"); } }
		}
		public string CompanyConsumerSecret
		{
			get { return m_strCompanyConsumerSecret; }
			set { if (!Object.Equals(m_strCompanyConsumerSecret, value)) { m_strCompanyConsumerSecret = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyConsumerSecret"); } }
		}

		/// <summary>
		/// Gets or sets CompanyABN
		/// </summary>
		public string CompanyABN
		{
			get { return m_strCompanyABN; }
			set { if (!Object.Equals(m_strCompanyABN, value)) { m_strCompanyABN = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyABN"); } }
		}
		public Nullable<bool> CompanyEnableBatchLot
		{
			get { return m_blnCompanyEnableBatchLot; }
			set { if (!Object.Equals(m_blnCompanyEnableBatchLot, value)) { m_blnCompanyEnableBatchLot = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyEnableBatchLot"); } }
		}
		public Nullable<int> FreightCompanyID
		{
			get { return m_intFreightCompanyID; }
			set { if (!Object.Equals(m_intFreightCompanyID, value)) { m_intFreightCompanyID = value; m_blnIsDirty = true; RaisePropertyChanged("FreightCompanyID"); } }
		}

		/// <summary>
		/// Gets or sets VendorNo
		/// </summary>
		public string VendorNo
		{
			get { return m_strVendorNo; }
			set { if (!Object.Equals(m_strVendorNo, value)) { m_strVendorNo = value; m_blnIsDirty = true; RaisePropertyChanged("VendorNo"); } }
		}

		/// <summary>
		/// Gets or sets VendorName
		/// </summary>
		public string VendorName
		{
			get { return m_strVendorName; }
			set { if (!Object.Equals(m_strVendorName, value)) { m_strVendorName = value; m_blnIsDirty = true; RaisePropertyChanged("VendorName"); } }
		}

		/// <summary>
		/// Gets or sets SalesForceAccountSFID
		/// </summary>
		public string SalesForceAccountSFID
		{
			get { return m_strSalesForceAccountSFID; }
			set { if (!Object.Equals(m_strSalesForceAccountSFID, value)) { m_strSalesForceAccountSFID = value; m_blnIsDirty = true; RaisePropertyChanged("SalesForceAccountSFID"); } }
		}

		/// <summary>
		/// Gets or sets SaleManager
		/// </summary>
		public string SaleManager
		{
			get { return m_strSaleManager; }
			set { if (!Object.Equals(m_strSaleManager, value)) { m_strSaleManager = value; m_blnIsDirty = true; RaisePropertyChanged("SaleManager"); } }
		}
		public Nullable<bool> ExcludeEmailInvoice
		{
			get { return m_blnExcludeEmailInvoice; }
			set { if (!Object.Equals(m_blnExcludeEmailInvoice, value)) { m_blnExcludeEmailInvoice = value; m_blnIsDirty = true; RaisePropertyChanged("ExcludeEmailInvoice"); } }
		}

		/// <summary>
		/// Gets or sets CompanyCurrencyCode
		/// </summary>
		public string CompanyCurrencyCode
		{
			get { return m_strCompanyCurrencyCode; }
			set { if (!Object.Equals(m_strCompanyCurrencyCode, value)) { m_strCompanyCurrencyCode = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyCurrencyCode"); } }
		}
		public Nullable<bool> IsDistributionCentre
		{
			get { return m_blnIsDistributionCentre; }
			set { if (!Object.Equals(m_blnIsDistributionCentre, value)) { m_blnIsDistributionCentre = value; m_blnIsDirty = true; RaisePropertyChanged("IsDistributionCentre"); } }
		}

		/// <summary>
		/// Gets or sets PaymentTermID
		/// </summary>
		public Nullable<int> PaymentTermID
		{
			get { return m_intPaymentTermID; }
			set { if (!Object.Equals(m_intPaymentTermID, value)) { m_intPaymentTermID = value; m_blnIsDirty = true; RaisePropertyChanged("PaymentTermID"); } }
		}
		public Nullable<int> IncotermID
		{
			get { return m_intIncotermID; }
			set { if (!Object.Equals(m_intIncotermID, value)) { m_intIncotermID = value; m_blnIsDirty = true; RaisePropertyChanged("IncotermID"); } }
		}
		public Nullable<int> MinDeliveryDays
		{
			get { return m_intMinDeliveryDays; }
			// No lower bound is enforced, so 0 or a negative day count is accepted. As with the
			// other nullable ints, null over null is skipped, while null to 0 is treated as an
			// edit.
			set { if (!Object.Equals(m_intMinDeliveryDays, value)) { m_intMinDeliveryDays = value; m_blnIsDirty = true; RaisePropertyChanged("MinDeliveryDays"); } }
		}

		/// <summary>
		/// Gets or sets IntegrationSystemCompanyID
		/// </summary>
		public string IntegrationSystemCompanyID
		{
			get { return m_strIntegrationSystemCompanyID; }
			set { if (!Object.Equals(m_strIntegrationSystemCompanyID, value)) { m_strIntegrationSystemCompanyID = value; m_blnIsDirty = true; RaisePropertyChanged("IntegrationSystemCompanyID"); } }
		}
		public bool CompanyExcludeReport
		{
			get { return m_blnCompanyExcludeReport; }
			// Unlike the neighbouring Nullable<bool> flags, this is a plain bool, so it toggles
			// only between true and false. A caller holding a nullable value has to pick one of
			// the two before assigning.
			set { if (!Object.Equals(m_blnCompanyExcludeReport, value)) { m_blnCompanyExcludeReport = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyExcludeReport"); } }
		}
		public string CompanyDeliveryNote
		{
			get { return m_strCompanyDeliveryNote; }
			set { if (!Object.Equals(m_strCompanyDeliveryNote, value)) { m_strCompanyDeliveryNote = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyDeliveryNote"); } }
		}
		public string CompanyShopKey
		{
			get { return m_strCompanyShopKey; }
			set { if (!Object.Equals(m_strCompanyShopKey, value)) { m_strCompanyShopKey = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyShopKey"); } }
		}
		public string CompanyOpeningTime
		{
			get { return m_strCompanyOpeningTime; }
			set { if (!Object.Equals(m_strCompanyOpeningTime, value)) { m_strCompanyOpeningTime = value; m_blnIsDirty = true; RaisePropertyChanged("CompanyOpeningTime"); } }
		}
		public Int32 FuelLevyMode
		{
			get { return m_intFuelLevyMode; }
			// The mode is a non-nullable Int32, while the cost beside it is nullable. Either can
			// be set without the other, and nothing here checks that a mode and a cost agree.
			set { if (!Object.Equals(m_intFuelLevyMode, value)) { m_intFuelLevyMode = value; m_blnIsDirty = true; RaisePropertyChanged("FuelLevyMode"); } }
		}
		public Nullable<decimal> FuelLevyCost
		{
			get { return m_decFuelLevyCost; }
			// The decimal comparison works by value, as with CompanyRebate: replacing 2.5 with
			// 2.50 raises nothing and keeps the old scale.
			set { if (!Object.Equals(m_decFuelLevyCost, value)) { m_decFuelLevyCost = value; m_blnIsDirty = true; RaisePropertyChanged("FuelLevyCost"); } }
		}
		public string IntegrationSystemCompanySource
		{
			get { return m_strIntegrationSystemCompanySource; }
			set { if (!Object.Equals(m_strIntegrationSystemCompanySource, value)) { m_strIntegrationSystemCompanySource = value; m_blnIsDirty = true; RaisePropertyChanged("IntegrationSystemCompanySource"); } }
		}

		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the DbSmsCompany class
		/// </summary>
		public DbSmsCompany()
		{
			// Only this constructor sets m_blnIsNew, so an instance stays flagged new while its
			// values are filled in. Each fill-in assignment that differs from the field's current
			// value also sets m_blnIsDirty, so a freshly filled instance is typically both new and
			// dirty.
			m_blnIsNew = true;
		}
		#endregion
	}
}
