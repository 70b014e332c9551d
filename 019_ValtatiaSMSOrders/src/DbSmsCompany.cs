/*
 * Holds one company record as private fields behind change-notifying properties, along with static
 * column metadata for the table those properties mirror. Each setter compares the incoming value
 * with the stored one. Only on a real change does it store the value, mark the record dirty
 * (except in CompanyID) and call RaisePropertyChanged with the property's name. The
 * PropertyChanged event is backed by an explicit delegate field, so handlers are combined and
 * removed by hand. EscapedSelectFields and FieldLengths are parallel arrays read by index, and the
 * FieldLength_ and FieldPrecision_ members repeat single entries under readable names.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace Valtatia.SMSOrders
{
	internal partial class DbSmsCompany: INotifyPropertyChanged
	{
		#region Implement interface INotifyPropertyChanged
		/// <summary>
		/// Backing delegate for PropertyChanged. It is null while no handler is attached, including
		/// after the last one is removed, so any code that invokes it has to test for null first.
		/// </summary>
		private PropertyChangedEventHandler PropertyChangedEvent;
		public event PropertyChangedEventHandler PropertyChanged
		{
			// Delegate.Combine appends the handler to the invocation list, so adding the same
			// handler twice makes it run twice per notification.
			add
			{
				PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Combine(PropertyChangedEvent, value);
			}
			// Delegate.Remove drops the last matching occurrence of the handler and leaves the
			// list unchanged if that handler was never added.
			remove
			{
				PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Remove(PropertyChangedEvent, value);
			}
		}
		#endregion 

		#region Constants
		public const int SQLTIMEOUT = 30000;
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
		/// <summary>
		/// Bracket-quoted column names, in the same order as the fields declared below, ready to be
		/// joined into a select list. The brackets keep names valid even where they clash with SQL
		/// keywords.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[] { @"[CompanyID]", @"[SuburbID]", @"[CompanyName]", @"[CompanyAddress]", @"[StateID]", @"[CompanyPricingLevel]", @"[CompanyInactive]", @"[CompanyWebsite]", @"[CompanyTruckRunNo]", @"[CompanyDeliveryPriority]", @"[CompanyTerminalNo]", @"[CompanyTypeID]", @"[CompanyCode]", @"[CompanyPostalAddress]", @"[CompanyStatus]", @"[CompanyEditDate]", @"[CompanyRebate]", @"[GroupID]", @"[CompanyCreditDays]", @"[CompanyRequiresOrderNo]", @"[CompanyEmailAddress]", @"[CompanyFax]", @"[CompanyTel]", @"[CompanyCustomText3]", @"[CompanyCustomText2]", @"[CompanyCustomText1]", @"[CompanyCustomText5]", @"[CompanyCustomText4]", @"[CompanyStandingOrderNoDate]", @"[CompanyStandingOrderNo]", @"[CompanyNote]", @"[CompanyIsSynch]", @"[CompanyIsEnableCarton]", @"[HQID]", @"[CompanyReferenceCode]", @"[HooksOnLoan]", @"[CompanyDiscount]", @"[CompanyOrderNote]", @"[CompanySalesNote]", @"[CompanyEntity]", @"[CompanyPostcode]", @"[CompanyContact]", @"[CountryID]", @"[ExcludeExport]", @"[CompanyNotifyBackOrder]", @"[CompanyReqCtnPacking]", @"[SiteID]", @"[CompanyModified]", @"[CompanyEmailOnExport]", @"[CompanyMargin]", @"[CompanyExoAccNo]", @"[CompanyConsumerKey]", @"[CompanyConsumerSecret]", @"[CompanyABN]", @"[CompanyEnableBatchLot]", @"[FreightCompanyID]", @"[VendorNo]", @"[VendorName]", @"[SalesForceAccountSFID]", @"[SaleManager]", @"[ExcludeEmailInvoice]", @"[CompanyCurrencyCode]", @"[IsDistributionCentre]", @"[PaymentTermID]", @"[IncotermID]", @"[MinDeliveryDays]", @"[IntegrationSystemCompanyID]", @"[CompanyExcludeReport]", @"[CompanyDeliveryNote]", @"[CompanyShopKey]", @"[CompanyOpeningTime]", @"[FuelLevyMode]", @"[FuelLevyCost]", @"[IntegrationSystemCompanySource]" };
		/// <summary>
		/// Maximum length per column, at the same index as in EscapedSelectFields, with null where
		/// no length applies. For example, index 2 is [CompanyName] with 100, matching
		/// FieldLength_CompanyName, and index 12 is [CompanyCode] with 20.
		/// </summary>
		public static readonly int?[] FieldLengths = new int?[] { null, null, 100, 250, null, null, null, 250, null, null, null, null, 20, 250, null, null, null, null, 50, null, 1000, 200, 500, 200, 200, 200, 1000, 200, null, 20, null, null, null, null, 20, null, null, null, 500, 100, 10, 200, null, null, null, null, null, null, null, 18, 50, 50, 50, 50, null, null, 20, 250, 50, 50, null, 20, null, null, null, null, 500, null, null, 20, 200, null, 18, 50 };
		/// <summary>
		/// Precision per column in the same index order, null for most columns. Its only non-null
		/// entries are two 4s, the value that FieldPrecision_CompanyMargin and
		/// FieldPrecision_FuelLevyCost also give.
		/// </summary>
		public static readonly int?[] FieldPrecisions = new int?[] { null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, null };
		/// <summary>
		/// Named copies of non-null FieldLengths entries. They are separate readonly values, so
		/// changing a column size means editing both this list and the array.
		/// </summary>
		public static readonly int FieldLength_CompanyName = 100;
		public static readonly int FieldLength_CompanyAddress = 250;
		public static readonly int FieldLength_CompanyWebsite = 250;
		public static readonly int FieldLength_CompanyCode = 20;
		public static readonly int FieldLength_CompanyPostalAddress = 250;
		public static readonly int FieldLength_CompanyCreditDays = 50;
		public static readonly int FieldLength_CompanyEmailAddress = 1000;
		public static readonly int FieldLength_CompanyFax = 200;
		public static readonly int FieldLength_CompanyTel = 500;
		public static readonly int FieldLength_CompanyCustomText3 = 200;
		public static readonly int FieldLength_CompanyCustomText2 = 200;
		public static readonly int FieldLength_CompanyCustomText1 = 200;
		public static readonly int FieldLength_CompanyCustomText5 = 1000;
		public static readonly int FieldLength_CompanyCustomText4 = 200;
		public static readonly int FieldLength_CompanyStandingOrderNo = 20;
		public static readonly int FieldLength_CompanyReferenceCode = 20;
		public static readonly int FieldLength_CompanySalesNote = 500;
		public static readonly int FieldLength_CompanyEntity = 100;
		public static readonly int FieldLength_CompanyPostcode = 10;
		public static readonly int FieldLength_CompanyContact = 200;
		public static readonly int FieldLength_CompanyMargin = 18;
		public static readonly int FieldPrecision_CompanyMargin = 4;
		public static readonly int FieldLength_CompanyExoAccNo = 50;
		public static readonly int FieldLength_CompanyConsumerKey = 50;
		public static readonly int FieldLength_CompanyConsumerSecret = 50;
		public static readonly int FieldLength_CompanyABN = 50;
		public static readonly int FieldLength_VendorNo = 20;
		public static readonly int FieldLength_VendorName = 250;
		public static readonly int FieldLength_SalesForceAccountSFID = 50;
		public static readonly int FieldLength_SaleManager = 50;
		public static readonly int FieldLength_CompanyCurrencyCode = 20;
		public static readonly int FieldLength_IntegrationSystemCompanyID = 500;
		public static readonly int FieldLength_CompanyShopKey = 20;
		public static readonly int FieldLength_CompanyOpeningTime = 200;
		public static readonly int FieldLength_FuelLevyCost = 18;
		public static readonly int FieldPrecision_FuelLevyCost = 4;
		public static readonly int FieldLength_IntegrationSystemCompanySource = 50;
		#endregion

		#region DbEntity Members

		#region Fields
		/// <summary>
		/// The fields follow the order of EscapedSelectFields one for one, from CompanyID to
		/// IntegrationSystemCompanySource, and are followed by the two state flags.
		/// </summary>
		private int m_intCompanyID;
		private int m_intSuburbID;
		private string m_strCompanyName;
		private string m_strCompanyAddress;
		private int m_intStateID;
		private short m_shtCompanyPricingLevel;
		private bool m_blnCompanyInactive;
		private string m_strCompanyWebsite;
		private int m_intCompanyTruckRunNo;
		private int m_intCompanyDeliveryPriority;
		private long m_lngCompanyTerminalNo;
		private short m_shtCompanyTypeID;
		private string m_strCompanyCode;
		private string m_strCompanyPostalAddress;
		private short? m_shtCompanyStatus;
		private DateTime? m_dCompanyEditDate;
		private decimal? m_decCompanyRebate;
		private int? m_intGroupID;
		private string m_strCompanyCreditDays;
		private bool? m_blnCompanyRequiresOrderNo;
		private string m_strCompanyEmailAddress;
		private string m_strCompanyFax;
		private string m_strCompanyTel;
		private string m_strCompanyCustomText3;
		private string m_strCompanyCustomText2;
		private string m_strCompanyCustomText1;
		private string m_strCompanyCustomText5;
		private string m_strCompanyCustomText4;
		private DateTime? m_dCompanyStandingOrderNoDate;
		private string m_strCompanyStandingOrderNo;
		private string m_strCompanyNote;
		private bool? m_blnCompanyIsSynch;
		private bool? m_blnCompanyIsEnableCarton;
		private int? m_intHQID;
		private string m_strCompanyReferenceCode;
		private int? m_intHooksOnLoan;
		private decimal? m_decCompanyDiscount;
		private string m_strCompanyOrderNote;
		private string m_strCompanySalesNote;
		private string m_strCompanyEntity;
		private string m_strCompanyPostcode;
		private string m_strCompanyContact;
		private Guid? m_gCountryID;
		private bool? m_blnExcludeExport;
		private bool? m_blnCompanyNotifyBackOrder;
		private bool? m_blnCompanyReqCtnPacking;
		private int? m_intSiteID;
		private DateTime? m_dCompanyModified;
		private bool? m_blnCompanyEmailOnExport;
		private decimal? m_decCompanyMargin;
		private string m_strCompanyExoAccNo;
		private string m_strCompanyConsumerKey;
		private string m_strCompanyConsumerSecret;
		private string m_strCompanyABN;
		private bool? m_blnCompanyEnableBatchLot;
		private int? m_intFreightCompanyID;
		private string m_strVendorNo;
		private string m_strVendorName;
		private string m_strSalesForceAccountSFID;
		private string m_strSaleManager;
		private bool? m_blnExcludeEmailInvoice;
		private string m_strCompanyCurrencyCode;
		private bool? m_blnIsDistributionCentre;
		private int? m_intPaymentTermID;
		private int? m_intIncotermID;
		private int? m_intMinDeliveryDays;
		private string m_strIntegrationSystemCompanyID;
		private bool m_blnCompanyExcludeReport;
		private string m_strCompanyDeliveryNote;
		private string m_strCompanyShopKey;
		private string m_strCompanyOpeningTime;
		private int m_intFuelLevyMode;
		private decimal? m_decFuelLevyCost;
		private string m_strIntegrationSystemCompanySource;
		/// <summary>
		/// Both flags are plain fields that raise no notification. The setters shown here only ever
		/// set m_blnIsDirty to true and do not touch m_blnIsNew.
		/// </summary>
		private bool m_blnIsNew;
		/// <summary>
		/// Set to true by every setter shown except CompanyID's.
		/// </summary>
		private bool m_blnIsDirty;
		#endregion

		#region Properties

		public int CompanyID
		{
			get
			{
				return m_intCompanyID;
			}
			set
			{
				// object.Equals boxes both ints and compares their values, so assigning the
				// current ID does nothing. Unlike the other setters, a changed key raises the
				// notification without setting m_blnIsDirty.
				if (!object.Equals(m_intCompanyID, value))
				{
					m_intCompanyID = value;
					RaisePropertyChanged("CompanyID");
				}
			}
		}

		public int SuburbID
		{
			get
			{
				return m_intSuburbID;
			}
			set
			{
				// The dirty flag is set before RaisePropertyChanged, so handlers already see the
				// record as modified when they run.
				if (!object.Equals(m_intSuburbID, value))
				{
					m_intSuburbID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SuburbID");
				}
			}
		}

		public string CompanyName
		{
			get
			{
				return m_strCompanyName;
			}
			set
			{
				// For strings, object.Equals compares contents, so setting "Acme" over "Acme"
				// raises nothing. Null versus "" counts as a change and marks the record dirty.
				if (!object.Equals(m_strCompanyName, value))
				{
					m_strCompanyName = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyName");
				}
			}
		}

		public string CompanyAddress
		{
			get
			{
				return m_strCompanyAddress;
			}
			set
			{
				if (!object.Equals(m_strCompanyAddress, value))
				{
					m_strCompanyAddress = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyAddress");
				}
			}
		}

		public int StateID
		{
			get
			{
				return m_intStateID;
			}
			set
			{
				if (!object.Equals(m_intStateID, value))
				{
					m_intStateID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("StateID");
				}
			}
		}

		public short CompanyPricingLevel
		{
			get
			{
				return m_shtCompanyPricingLevel;
			}
			set
			{
				// Both shorts are boxed and compared by value; for example, assigning 3 over a
				// stored 3 skips the store, the dirty flag and the notification.
				if (!object.Equals(m_shtCompanyPricingLevel, value))
				{
					m_shtCompanyPricingLevel = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyPricingLevel");
				}
			}
		}

		public bool CompanyInactive
		{
			get
			{
				return m_blnCompanyInactive;
			}
			set
			{
				// Toggling false to true and back to false raises two notifications and leaves
				// m_blnIsDirty true, because nothing here resets it when the old value returns.
				if (!object.Equals(m_blnCompanyInactive, value))
				{
					m_blnCompanyInactive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyInactive");
				}
			}
		}

		public string CompanyWebsite
		{
			get
			{
				return m_strCompanyWebsite;
			}
			set
			{
				// The setter does not check the 250 given by FieldLength_CompanyWebsite, so a
				// longer string is stored and marked dirty as it is.
				if (!object.Equals(m_strCompanyWebsite, value))
				{
					m_strCompanyWebsite = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyWebsite");
				}
			}
		}
		#endregion
		#endregion
	}
}
