/*
 * Holds one company record as properties that each wrap a private field, and reports edits through
 * INotifyPropertyChanged. Every setter follows the same path. It compares the incoming value with
 * the stored one using object.Equals. Only when they differ does it store the value, set the
 * shared m_blnIsDirty flag and raise a notification carrying the property's name. Assigning an
 * equal value leaves the field, the flag and any listeners untouched. Nothing here clears
 * m_blnIsNew or m_blnIsDirty, so these properties only ever move the flags toward true.
 */
using System;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public partial class DbSmsCompany : INotifyPropertyChanged
	{
		/// <summary>
		/// The constructor body does one thing: it raises the new-record flag. Every backing field
		/// keeps whatever value it had before the body ran.
		/// </summary>
		public DbSmsCompany()
		{
			// Assigning properties afterwards never resets this flag, so an object built here
			// stays marked new however many values it receives.
			m_blnIsNew = true;
		}

		/// <summary>
		/// A plain long cannot hold null, unlike most members below, so there is no "unset" state
		/// to compare against.
		/// </summary>
		public long CompanyTerminalNo
		{
			get
			{
				return m_lngCompanyTerminalNo;
			}
			set
			{
				// object.Equals boxes both longs and compares their values. For example, with 5
				// stored and 5 assigned, the result is true and nothing further happens.
				if (!object.Equals(m_lngCompanyTerminalNo, value))
				{
					m_lngCompanyTerminalNo = value;
					// The dirty flag is set and the field is stored before the event fires. A
					// PropertyChanged handler therefore already sees the new value through the
					// getter and sees the flag as true.
					m_blnIsDirty = true;
					// This literal must match the property name exactly, because listeners use it
					// to decide what to re-read. If the property is renamed but the string is not,
					// they stay stale.
					RaisePropertyChanged("CompanyTerminalNo");
				}
			}
		}
		public short CompanyTypeID
		{
			get
			{
				return m_shtCompanyTypeID;
			}
			set
			{
				// Both sides are boxed shorts of the same type, so equality is a plain numeric
				// comparison.
				if (!object.Equals(m_shtCompanyTypeID, value))
				{
					m_shtCompanyTypeID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyTypeID");
				}
			}
		}
		public string CompanyCode
		{
			get
			{
				return m_strCompanyCode;
			}
			set
			{
				// String comparison here is ordinal and case-sensitive, so changing "abc" to "ABC"
				// counts as an edit. null and "" are also different, so assigning "" over null
				// marks the record dirty and notifies.
				if (!object.Equals(m_strCompanyCode, value))
				{
					m_strCompanyCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCode");
				}
			}
		}

		public string CompanyPostalAddress
		{
			get
			{
				return m_strCompanyPostalAddress;
			}
			set
			{
				// No trimming or normalising happens before the comparison. Text that differs only
				// by trailing spaces is stored and reported as a change.
				if (!object.Equals(m_strCompanyPostalAddress, value))
				{
					m_strCompanyPostalAddress = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyPostalAddress");
				}
			}
		}
		public short? CompanyStatus
		{
			get
			{
				return m_shtCompanyStatus;
			}
			set
			{
				// Boxing a null short? yields a null reference, and object.Equals(null, null) is
				// true. Clearing an already-null status therefore raises nothing, while going from
				// null to 0 is a real change.
				if (!object.Equals(m_shtCompanyStatus, value))
				{
					m_shtCompanyStatus = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyStatus");
				}
			}
		}
		public DateTime? CompanyEditDate
		{
			get
			{
				return m_dCompanyEditDate;
			}
			set
			{
				// DateTime equality compares ticks only and ignores Kind. Assigning the same ticks
				// with Utc kind over a stored Local value counts as unchanged, so the stored value
				// keeps its old Kind.
				if (!object.Equals(m_dCompanyEditDate, value))
				{
					m_dCompanyEditDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyEditDate");
				}
			}
		}
		public decimal? CompanyRebate
		{
			get
			{
				return m_decCompanyRebate;
			}
			set
			{
				// Decimal equality ignores scale. With 1.5m stored and 1.50m assigned, Equals is
				// true, so the field keeps 1.5m and later formatting still prints "1.5".
				if (!object.Equals(m_decCompanyRebate, value))
				{
					m_decCompanyRebate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyRebate");
				}
			}
		}
		public int? GroupID
		{
			get
			{
				return m_intGroupID;
			}
			set
			{
				// Reference-style IDs are stored without any lookup. Any int, or null, is accepted
				// as long as it differs from the current value.
				if (!object.Equals(m_intGroupID, value))
				{
					m_intGroupID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("GroupID");
				}
			}
		}
		public string CompanyCreditDays
		{
			get
			{
				return m_strCompanyCreditDays;
			}
			set
			{
				// The value is held as text and compared literally, so "30" and "030" are
				// different and switching between them marks the record dirty.
				if (!object.Equals(m_strCompanyCreditDays, value))
				{
					m_strCompanyCreditDays = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCreditDays");
				}
			}
		}
		public bool? CompanyRequiresOrderNo
		{
			get
			{
				return m_blnCompanyRequiresOrderNo;
			}
			set
			{
				// A bool? has three states. A change from null to false is an edit just as much as
				// one from false to true.
				if (!object.Equals(m_blnCompanyRequiresOrderNo, value))
				{
					m_blnCompanyRequiresOrderNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyRequiresOrderNo");
				}
			}
		}
		public string CompanyEmailAddress
		{
			get
			{
				return m_strCompanyEmailAddress;
			}
			set
			{
				if (!object.Equals(m_strCompanyEmailAddress, value))
				{
					m_strCompanyEmailAddress = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyEmailAddress");
				}
			}
		}
		public string CompanyFax
		{
			get
			{
				return m_strCompanyFax;
			}
			set
			{
				if (!object.Equals(m_strCompanyFax, value))
				{
					m_strCompanyFax = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyFax");
				}
			}
		}
		public string CompanyTel
		{
			get
			{
				return m_strCompanyTel;
			}
			set
			{
				if (!object.Equals(m_strCompanyTel, value))
				{
					m_strCompanyTel = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyTel");
				}
			}
		}
		public string CompanyCustomText3
		{
			get
			{
				return m_strCompanyCustomText3;
			}
			set
			{
				if (!object.Equals(m_strCompanyCustomText3, value))
				{
					// Each custom text slot has its own field and its own notification name.
					// Assigning one never notifies or dirties through another.
					m_strCompanyCustomText3 = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCustomText3");
				}
			}
		}
		public string CompanyCustomText2
		{
			get
			{
				return m_strCompanyCustomText2;
			}
			set
			{
				if (!object.Equals(m_strCompanyCustomText2, value))
				{
					m_strCompanyCustomText2 = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCustomText2");
				}
			}
		}
		public string CompanyCustomText1
		{
			get
			{
				return m_strCompanyCustomText1;
			}
			set
			{
				if (!object.Equals(m_strCompanyCustomText1, value))
				{
					m_strCompanyCustomText1 = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCustomText1");
				}
			}
		}
		public string CompanyCustomText5
		{
			get
			{
				return m_strCompanyCustomText5;
			}
			set
			{
				if (!object.Equals(m_strCompanyCustomText5, value))
				{
					m_strCompanyCustomText5 = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCustomText5");
				}
			}
		}
		public string CompanyCustomText4
		{
			get
			{
				return m_strCompanyCustomText4;
			}
			set
			{
				if (!object.Equals(m_strCompanyCustomText4, value))
				{
					m_strCompanyCustomText4 = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCustomText4");
				}
			}
		}
		public DateTime? CompanyStandingOrderNoDate
		{
			get
			{
				return m_dCompanyStandingOrderNoDate;
			}
			set
			{
				if (!object.Equals(m_dCompanyStandingOrderNoDate, value))
				{
					// This date and the standing order number are separate fields. Setting one
					// does not touch or validate the other.
					m_dCompanyStandingOrderNoDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyStandingOrderNoDate");
				}
			}
		}
		public string CompanyStandingOrderNo
		{
			get
			{
				return m_strCompanyStandingOrderNo;
			}
			set
			{
				if (!object.Equals(m_strCompanyStandingOrderNo, value))
				{
					m_strCompanyStandingOrderNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyStandingOrderNo");
				}
			}
		}
		public string CompanyNote
		{
			get
			{
				return m_strCompanyNote;
			}
			set
			{
				if (!object.Equals(m_strCompanyNote, value))
				{
					m_strCompanyNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyNote");
				}
			}
		}
		public bool? CompanyIsSynch
		{
			get
			{
				return m_blnCompanyIsSynch;
			}
			set
			{
				if (!object.Equals(m_blnCompanyIsSynch, value))
				{
					// Changing this flag also sets the general dirty flag, so flipping it alone is
					// enough to make the record count as edited.
					m_blnCompanyIsSynch = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyIsSynch");
				}
			}
		}
		public bool? CompanyIsEnableCarton
		{
			get
			{
				return m_blnCompanyIsEnableCarton;
			}
			set
			{
				if (!object.Equals(m_blnCompanyIsEnableCarton, value))
				{
					m_blnCompanyIsEnableCarton = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyIsEnableCarton");
				}
			}
		}
		public int? HQID
		{
			get
			{
				return m_intHQID;
			}
			set
			{
				if (!object.Equals(m_intHQID, value))
				{
					m_intHQID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("HQID");
				}
			}
		}
		public string CompanyReferenceCode
		{
			get
			{
				return m_strCompanyReferenceCode;
			}
			set
			{
				if (!object.Equals(m_strCompanyReferenceCode, value))
				{
					m_strCompanyReferenceCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyReferenceCode");
				}
			}
		}
		public int? HooksOnLoan
		{
			get
			{
				return m_intHooksOnLoan;
			}
			set
			{
				if (!object.Equals(m_intHooksOnLoan, value))
				{
					// No range check is applied, so negative counts are stored and reported like
					// any other value.
					m_intHooksOnLoan = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("HooksOnLoan");
				}
			}
		}
		public decimal? CompanyDiscount
		{
			get
			{
				return m_decCompanyDiscount;
			}
			set
			{
				if (!object.Equals(m_decCompanyDiscount, value))
				{
					// The same scale rule as for the rebate applies. For example, 10.0m over a
					// stored 10m leaves 10m in place with no notification.
					m_decCompanyDiscount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyDiscount");
				}
			}
		}
		public string CompanyOrderNote
		{
			get
			{
				return m_strCompanyOrderNote;
			}
			set
			{
				if (!object.Equals(m_strCompanyOrderNote, value))
				{
					m_strCompanyOrderNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyOrderNote");
				}
			}
		}
		public string CompanySalesNote
		{
			get
			{
				return m_strCompanySalesNote;
			}
			set
			{
				if (!object.Equals(m_strCompanySalesNote, value))
				{
					m_strCompanySalesNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanySalesNote");
				}
			}
		}
		public string CompanyEntity
		{
			get
			{
				return m_strCompanyEntity;
			}
			set
			{
				if (!object.Equals(m_strCompanyEntity, value))
				{
					m_strCompanyEntity = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyEntity");
				}
			}
		}
		public string CompanyPostcode
		{
			get
			{
				return m_strCompanyPostcode;
			}
			set
			{
				if (!object.Equals(m_strCompanyPostcode, value))
				{
					m_strCompanyPostcode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyPostcode");
				}
			}
		}
		public string CompanyContact
		{
			get
			{
				return m_strCompanyContact;
			}
			set
			{
				if (!object.Equals(m_strCompanyContact, value))
				{
					m_strCompanyContact = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyContact");
				}
			}
		}
		public Guid? CountryID
		{
			get
			{
				return m_gCountryID;
			}
			set
			{
				if (!object.Equals(m_gCountryID, value))
				{
					// Guid? values compare by their 128-bit content. Guid.Empty is a value
					// distinct from null, so replacing null with Guid.Empty is a change.
					m_gCountryID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CountryID");
				}
			}
		}
		public bool? ExcludeExport
		{
			get
			{
				return m_blnExcludeExport;
			}
			set
			{
				if (!object.Equals(m_blnExcludeExport, value))
				{
					m_blnExcludeExport = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ExcludeExport");
				}
			}
		}
		public bool? CompanyNotifyBackOrder
		{
			get
			{
				return m_blnCompanyNotifyBackOrder;
			}
			set
			{
				if (!object.Equals(m_blnCompanyNotifyBackOrder, value))
				{
					m_blnCompanyNotifyBackOrder = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyNotifyBackOrder");
				}
			}
		}
		public bool? CompanyReqCtnPacking
		{
			get
			{
				return m_blnCompanyReqCtnPacking;
			}
			set
			{
				if (!object.Equals(m_blnCompanyReqCtnPacking, value))
				{
					m_blnCompanyReqCtnPacking = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyReqCtnPacking");
				}
			}
		}
		public int? SiteID
		{
			get
			{
				return m_intSiteID;
			}
			set
			{
				if (!object.Equals(m_intSiteID, value))
				{
					m_intSiteID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SiteID");
				}
			}
		}
		public DateTime? CompanyModified
		{
			get
			{
				return m_dCompanyModified;
			}
			set
			{
				if (!object.Equals(m_dCompanyModified, value))
				{
					// No setter updates this timestamp or CompanyEditDate. Both change only when
					// assigned directly, and assigning them also marks the record dirty.
					m_dCompanyModified = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyModified");
				}
			}
		}
		public bool? CompanyEmailOnExport
		{
			get
			{
				return m_blnCompanyEmailOnExport;
			}
			set
			{
				if (!object.Equals(m_blnCompanyEmailOnExport, value))
				{
					m_blnCompanyEmailOnExport = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyEmailOnExport");
				}
			}
		}
		public decimal? CompanyMargin
		{
			get
			{
				return m_decCompanyMargin;
			}
			set
			{
				if (!object.Equals(m_decCompanyMargin, value))
				{
					// The same scale rule applies to the margin: 0.20m over a stored 0.2m is
					// treated as equal and leaves 0.2m stored.
					m_decCompanyMargin = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyMargin");
				}
			}
		}
		public string CompanyExoAccNo
		{
			get
			{
				return m_strCompanyExoAccNo;
			}
			set
			{
				if (!object.Equals(m_strCompanyExoAccNo, value))
				{
					m_strCompanyExoAccNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyExoAccNo");
				}
			}
		}
		public string CompanyConsumerKey
		{
			get
			{
				return m_strCompanyConsumerKey;
			}
			set
			{
				if (!object.Equals(m_strCompanyConsumerKey, value))
				{
					m_strCompanyConsumerKey = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyConsumerKey");
				}
			}
		}
		public string CompanyConsumerSecret
		{
			get
			{
				return m_strCompanyConsumerSecret;
			}
			set
			{
				if (!object.Equals(m_strCompanyConsumerSecret, value))
				{
					// Like every string member, the value is stored exactly as given and compared
					// ordinally, with no other processing.
					m_strCompanyConsumerSecret = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyConsumerSecret");
				}
			}
		}
		public string CompanyABN
		{
			get
			{
				return m_strCompanyABN;
			}
			set
			{
				if (!object.Equals(m_strCompanyABN, value))
				{
					m_strCompanyABN = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyABN");
				}
			}
		}
		public bool? CompanyEnableBatchLot
		{
			get
			{
				return m_blnCompanyEnableBatchLot;
			}
			set
			{
				if (!object.Equals(m_blnCompanyEnableBatchLot, value))
				{
					m_blnCompanyEnableBatchLot = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyEnableBatchLot");
				}
			}
		}
		public int? FreightCompanyID
		{
			get
			{
				return m_intFreightCompanyID;
			}
			set
			{
				if (!object.Equals(m_intFreightCompanyID, value))
				{
					// Only the ID is kept. No related object is loaded or checked when it changes.
					m_intFreightCompanyID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("FreightCompanyID");
				}
			}
		}
		public string VendorNo
		{
			get
			{
				return m_strVendorNo;
			}
			set
			{
				if (!object.Equals(m_strVendorNo, value))
				{
					m_strVendorNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("VendorNo");
				}
			}
		}
		public string VendorName
		{
			get
			{
				return m_strVendorName;
			}
			set
			{
				if (!object.Equals(m_strVendorName, value))
				{
					m_strVendorName = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("VendorName");
				}
			}
		}
		public string SalesForceAccountSFID
		{
			get
			{
				return m_strSalesForceAccountSFID;
			}
			set
			{
				if (!object.Equals(m_strSalesForceAccountSFID, value))
				{
					m_strSalesForceAccountSFID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SalesForceAccountSFID");
				}
			}
		}
		public string SaleManager
		{
			get
			{
				return m_strSaleManager;
			}
			set
			{
				if (!object.Equals(m_strSaleManager, value))
				{
					m_strSaleManager = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SaleManager");
				}
			}
		}
		public bool? ExcludeEmailInvoice
		{
			get
			{
				return m_blnExcludeEmailInvoice;
			}
			set
			{
				if (!object.Equals(m_blnExcludeEmailInvoice, value))
				{
					m_blnExcludeEmailInvoice = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ExcludeEmailInvoice");
				}
			}
		}
		public string CompanyCurrencyCode
		{
			get
			{
				return m_strCompanyCurrencyCode;
			}
			set
			{
				if (!object.Equals(m_strCompanyCurrencyCode, value))
				{
					// The code is compared case-sensitively, so "usd" over "USD" is an edit and
					// the lower-case text is stored.
					m_strCompanyCurrencyCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyCurrencyCode");
				}
			}
		}
		public bool? IsDistributionCentre
		{
			get
			{
				return m_blnIsDistributionCentre;
			}
			set
			{
				if (!object.Equals(m_blnIsDistributionCentre, value))
				{
					m_blnIsDistributionCentre = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("IsDistributionCentre");
				}
			}
		}
		public int? PaymentTermID
		{
			get
			{
				return m_intPaymentTermID;
			}
			set
			{
				if (!object.Equals(m_intPaymentTermID, value))
				{
					m_intPaymentTermID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("PaymentTermID");
				}
			}
		}
		public int? IncotermID
		{
			get
			{
				return m_intIncotermID;
			}
			set
			{
				if (!object.Equals(m_intIncotermID, value))
				{
					m_intIncotermID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("IncotermID");
				}
			}
		}
		public int? MinDeliveryDays
		{
			get
			{
				return m_intMinDeliveryDays;
			}
			set
			{
				if (!object.Equals(m_intMinDeliveryDays, value))
				{
					// No range check is applied, so -1 is accepted, stored, and marks the record
					// dirty.
					m_intMinDeliveryDays = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("MinDeliveryDays");
				}
			}
		}
		public string IntegrationSystemCompanyID
		{
			get
			{
				return m_strIntegrationSystemCompanyID;
			}
			set
			{
				if (!object.Equals(m_strIntegrationSystemCompanyID, value))
				{
					// Null and "" are distinct here as with the other strings, so clearing the ID
					// to an empty string notifies listeners.
					m_strIntegrationSystemCompanyID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("IntegrationSystemCompanyID");
				}
			}
		}
		/// <summary>
		/// A plain bool, unlike the other flags, which are bool?. It cannot represent an unknown
		/// state, only true or false.
		/// </summary>
		public bool CompanyExcludeReport
		{
			get
			{
				return m_blnCompanyExcludeReport;
			}
			set
			{
				// Both sides box to bool. Assigning false over false raises nothing, while any
				// flip stores the value, dirties the record and notifies.
				if (!object.Equals(m_blnCompanyExcludeReport, value))
				{
					m_blnCompanyExcludeReport = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyExcludeReport");
				}
			}
		}
		public string CompanyDeliveryNote
		{
			get
			{
				return m_strCompanyDeliveryNote;
			}
			set
			{
				if (!object.Equals(m_strCompanyDeliveryNote, value))
				{
					m_strCompanyDeliveryNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyDeliveryNote");
				}
			}
		}
		public string CompanyShopKey
		{
			get
			{
				return m_strCompanyShopKey;
			}
			set
			{
				if (!object.Equals(m_strCompanyShopKey, value))
				{
					m_strCompanyShopKey = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyShopKey");
				}
			}
		}
		public string CompanyOpeningTime
		{
			get
			{
				return m_strCompanyOpeningTime;
			}
			set
			{
				// The opening time is free text compared literally, so "9:00" and "09:00" are
				// different values and switching between them raises a change.
				if (!object.Equals(m_strCompanyOpeningTime, value))
				{
					m_strCompanyOpeningTime = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyOpeningTime");
				}
			}
		}
	}
}
