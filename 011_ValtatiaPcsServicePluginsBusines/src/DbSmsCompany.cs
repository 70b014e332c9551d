/*
 * Models one company record as an in-memory entity that raises INotifyPropertyChanged
 * notifications and tracks whether it has been edited. Static arrays describe the record's columns
 * by position: bracket-escaped names for building SQL, maximum text lengths and decimal precision.
 * Named constants repeat the non-null entries for direct lookup. Each property setter compares the
 * incoming value with its backing field and acts only on a real change: it stores the value, sets
 * the dirty flag and passes the property's name to RaisePropertyChanged, except that the CompanyID
 * setter skips the dirty flag. Subscriptions to PropertyChanged are added and removed through an
 * atomic compare-and-swap loop on a private delegate field.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;

using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsCompany : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for the PropertyChanged event. It is null while nothing is subscribed,
        /// and the add and remove accessors below only ever replace it as a whole.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Protected, so only this class and types derived from it can refer to this column name.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Column names are wrapped in square brackets so they can go straight into SQL Server
        /// query text, even where a name matches a reserved word. The order defines an index shared
        /// with FieldLengths and FieldPrecisions: all three arrays hold 71 entries, so position i
        /// in each describes the same column.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[]{ 
"[CompanyID]", "[SuburbID]", "[CompanyName]", "[CompanyAddress]", "[StateID]", "[CompanyPricingLevel]", "[CompanyInactive]", "[CompanyWebsite]", "[CompanyTruckRunNo]", "[CompanyDeliveryPriority]", 
"[CompanyTerminalNo]", "[CompanyTypeID]", "[CompanyCode]", "[CompanyPostalAddress]", "[CompanyStatus]", "[CompanyEditDate]", "[CompanyRebate]", "[GroupID]", "[CompanyCreditDays]", "[CompanyRequiresOrderNo]", 
"[CompanyEmailAddress]", "[CompanyFax]", "[CompanyTel]", "[CompanyCustomText3]", "[CompanyCustomText2]", "[CompanyCustomText1]", "[CompanyCustomText5]", "[CompanyCustomText4]", "[CompanyStandingOrderNoDate]", "[CompanyStandingOrderNo]", 
"[CompanyNote]", "[CompanyIsSynch]", "[CompanyIsEnableCarton]", "[HQID]", "[CompanyReferenceCode]", "[HooksOnLoan]", "[CompanyDiscount]", "[CompanyOrderNote]", "[CompanySalesNote]", "[CompanyEntity]", 
"[CompanyPostcode]", "[CompanyContact]", "[CountryID]", "[ExcludeExport]", "[CompanyNotifyBackOrder]", "[CompanyReqCtnPacking]", "[SiteID]", "[CompanyModified]", "[CompanyEmailOnExport]", "[CompanyMargin]", 
"[CompanyExoAccNo]", "[CompanyConsumerKey]", "[CompanyConsumerSecret]", "[CompanyABN]", "[CompanyEnableBatchLot]", "[FreightCompanyID]", "[VendorNo]", "[VendorName]", "[SalesForceAccountSFID]", "[SaleManager]", 
"[ExcludeEmailInvoice]", "[CompanyCurrencyCode]", "[IsDistributionCentre]", "[PaymentTermID]", "[IncotermID]", "[MinDeliveryDays]", "[IntegrationSystemCompanyID]", "[CompanyExcludeReport]", "[CompanyDeliveryNote]", "[CompanyShopKey]", 
"[CompanyOpeningTime]"};
        /// <summary>
        /// Maximum length per column, by the same index as EscapedSelectFields. Null means no
        /// length is recorded, as for most columns backed by non-string fields. For example, index
        /// 2 is [CompanyName] with 100, matching FieldLength_CompanyName.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[]{ 
null, null, 100, 250, null, null, null, 250, null, null, 
null, null, 20, 250, null, null, null, null, 50, null, 
250, 50, 50, 200, 200, 200, 200, 200, null, 20, 
500, null, null, null, 20, null, null, 500, 500, 100, 
10, 50, null, null, null, null, null, null, null, 18, 
50, 50, 50, 50, null, null, 20, 250, 50, 50, 
null, 20, null, null, null, null, 500, null, 500, 20, 
200};
        /// <summary>
        /// Decimal precision per column, by the same index. The only non-null entry is 4 at index
        /// 49, which is [CompanyMargin]; its FieldLengths entry at that index is 18, matching
        /// FieldLength_CompanyMargin and FieldPrecision_CompanyMargin.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[]{ 
null, null, null, null, null, null, null, null, null, null, 
null, null, null, null, null, null, null, null, null, null, 
null, null, null, null, null, null, null, null, null, null, 
null, null, null, null, null, null, null, null, null, null, 
null, null, null, null, null, null, null, null, null, 4, 
null, null, null, null, null, null, null, null, null, null, 
null, null, null, null, null, null, null, null, null, null, 
null};
        /// <summary>
        /// Named copies of the non-null FieldLengths entries, for code that needs one column's
        /// limit without knowing its index. Nothing links them to the array, so a change to one
        /// must be repeated in the other.
        /// </summary>
        public static readonly int FieldLength_CompanyName = 100;
        public static readonly int FieldLength_CompanyAddress = 250;
        public static readonly int FieldLength_CompanyWebsite = 250;
        public static readonly int FieldLength_CompanyCode = 20;
        public static readonly int FieldLength_CompanyPostalAddress = 250;
        /// <summary>
        /// CompanyCreditDays is held as a string, so it carries a text length of 50 rather than a
        /// numeric type.
        /// </summary>
        public static readonly int FieldLength_CompanyCreditDays = 50;
        public static readonly int FieldLength_CompanyEmailAddress = 250;
        public static readonly int FieldLength_CompanyFax = 50;
        public static readonly int FieldLength_CompanyTel = 50;
        public static readonly int FieldLength_CompanyCustomText3 = 200;
        public static readonly int FieldLength_CompanyCustomText2 = 200;
        public static readonly int FieldLength_CompanyCustomText1 = 200;
        public static readonly int FieldLength_CompanyCustomText5 = 200;
        public static readonly int FieldLength_CompanyCustomText4 = 200;
        public static readonly int FieldLength_CompanyStandingOrderNo = 20;
        public static readonly int FieldLength_CompanyNote = 500;
        public static readonly int FieldLength_CompanyReferenceCode = 20;
        public static readonly int FieldLength_CompanyOrderNote = 500;
        public static readonly int FieldLength_CompanySalesNote = 500;
        public static readonly int FieldLength_CompanyEntity = 100;
        public static readonly int FieldLength_CompanyPostcode = 10;
        public static readonly int FieldLength_CompanyContact = 50;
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
        public static readonly int FieldLength_CompanyDeliveryNote = 500;
        public static readonly int FieldLength_CompanyShopKey = 20;
        public static readonly int FieldLength_CompanyOpeningTime = 200;

        /// <summary>
        /// Backing fields start at their C# defaults: 0 or false for plain value types, and null
        /// for strings and nullable types. A new instance therefore reads as empty until values are
        /// assigned.
        /// </summary>
        private int m_intCompanyID = default(int);
        private int m_intSuburbID = default(int);
        private string m_strCompanyName = default(string);
        private string m_strCompanyAddress = default(string);
        private int m_intStateID = default(int);
        private short m_shtCompanyPricingLevel = default(short);
        private bool m_blnCompanyInactive = default(bool);
        private string m_strCompanyWebsite = default(string);
        private int m_intCompanyTruckRunNo = default(int);
        private int m_intCompanyDeliveryPriority = default(int);
        private long m_lngCompanyTerminalNo = default(long);
        private short m_shtCompanyTypeID = default(short);
        private string m_strCompanyCode = default(string);
        private string m_strCompanyPostalAddress = default(string);
        /// <summary>
        /// Nullable backing fields keep an absent value distinct from 0, false or a real date.
        /// </summary>
        private short? m_shtCompanyStatus = default(short?);
        private DateTime? m_dCompanyEditDate = default(DateTime?);
        private decimal? m_decCompanyRebate = default(decimal?);
        private int? m_intGroupID = default(int?);
        private string m_strCompanyCreditDays = default(string);
        private bool? m_blnCompanyRequiresOrderNo = default(bool?);
        private string m_strCompanyEmailAddress = default(string);
        private string m_strCompanyFax = default(string);
        private string m_strCompanyTel = default(string);
        private string m_strCompanyCustomText3 = default(string);
        private string m_strCompanyCustomText2 = default(string);
        private string m_strCompanyCustomText1 = default(string);
        private string m_strCompanyCustomText5 = default(string);
        private string m_strCompanyCustomText4 = default(string);
        private DateTime? m_dCompanyStandingOrderNoDate = default(DateTime?);
        private string m_strCompanyStandingOrderNo = default(string);
        private string m_strCompanyNote = default(string);
        private bool? m_blnCompanyIsSynch = default(bool?);
        private bool? m_blnCompanyIsEnableCarton = default(bool?);
        private int? m_intHQID = default(int?);
        private string m_strCompanyReferenceCode = default(string);
        private int? m_intHooksOnLoan = default(int?);
        private decimal? m_decCompanyDiscount = default(decimal?);
        private string m_strCompanyOrderNote = default(string);
        private string m_strCompanySalesNote = default(string);
        private string m_strCompanyEntity = default(string);
        private string m_strCompanyPostcode = default(string);
        private string m_strCompanyContact = default(string);
        private Guid? m_gCountryID = default(Guid?);
        private bool? m_blnExcludeExport = default(bool?);
        private bool? m_blnCompanyNotifyBackOrder = default(bool?);
        private bool? m_blnCompanyReqCtnPacking = default(bool?);
        private int? m_intSiteID = default(int?);
        private DateTime? m_dCompanyModified = default(DateTime?);
        private bool? m_blnCompanyEmailOnExport = default(bool?);
        private decimal? m_decCompanyMargin = default(decimal?);
        private string m_strCompanyExoAccNo = default(string);
        private string m_strCompanyConsumerKey = default(string);
        private string m_strCompanyConsumerSecret = default(string);
        private string m_strCompanyABN = default(string);
        private bool? m_blnCompanyEnableBatchLot = default(bool?);
        private int? m_intFreightCompanyID = default(int?);
        private string m_strVendorNo = default(string);
        private string m_strVendorName = default(string);
        private string m_strSalesForceAccountSFID = default(string);
        private string m_strSaleManager = default(string);
        private bool? m_blnExcludeEmailInvoice = default(bool?);
        private string m_strCompanyCurrencyCode = default(string);
        private bool? m_blnIsDistributionCentre = default(bool?);
        private int? m_intPaymentTermID = default(int?);
        private int? m_intIncotermID = default(int?);
        private int? m_intMinDeliveryDays = default(int?);
        private string m_strIntegrationSystemCompanyID = default(string);
        private bool m_blnCompanyExcludeReport = default(bool);
        private string m_strCompanyDeliveryNote = default(string);
        private string m_strCompanyShopKey = default(string);
        private string m_strCompanyOpeningTime = default(string);

        /// <summary>
        /// Starts true for every freshly constructed instance.
        /// </summary>
        private bool m_blnIsNew = true;
        /// <summary>
        /// Starts false. Each setter shown except CompanyID sets it true whenever a value actually
        /// changes, and no setter resets it.
        /// </summary>
        private bool m_blnIsDirty = false;

        private string _MobilePhoneNo;
        private string _Suburb;
        private string _State;
        private string _Blocked;

        #region INotifyPropertyChanged Members 
		 
        /// <summary>
        /// Custom add and remove accessors keep subscription changes atomic without taking a lock.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged 
		{ 
            // Reads the current delegate, builds a combined one, and publishes it only if the
            // field still holds what was read. If another thread changed the field meanwhile, the
            // loop retries with that newer value.
            add 
			{ 
                PropertyChangedEventHandler handler = PropertyChangedEvent; 
                PropertyChangedEventHandler accessor; 
                do 
				{ 
                    accessor = handler; 
                    // Delegate.Combine returns a new delegate and leaves the existing one
                    // unchanged. When accessor is null, the result is just the new handler.
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Combine(accessor, value); 
                    // CompareExchange returns the field's prior value; if that equals accessor,
                    // the swap happened and the loop ends.
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, newValue, accessor); 
                } 
				while (handler != accessor); 
            } 
            // Same retry loop as add, but with Delegate.Remove. Removing the last handler leaves
            // the field null, and removing a handler that is not subscribed leaves it unchanged.
            remove 
			{ 
                PropertyChangedEventHandler handler = PropertyChangedEvent; 
                PropertyChangedEventHandler accessor; 
                do 
				{ 
                    accessor = handler; 
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Remove(accessor, value); 
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, newValue, accessor); 
                } 
				while (handler != accessor); 
            } 
        } 
		 
        #endregion 

        /// <summary>
        /// Setting CompanyID raises a notification but, unlike the other setters, does not set
        /// m_blnIsDirty. Assigning only the key therefore leaves the instance clean.
        /// </summary>
        public int CompanyID
        {
            get { return m_intCompanyID; }
            set
            {
                // object.Equals boxes both ints and compares their values, so assigning the same
                // number again does nothing and raises no event.
                if(!object.Equals(m_intCompanyID, value))
                {
                    m_intCompanyID = value;
                    RaisePropertyChanged("CompanyID");
                }
            }

        }
        /// <summary>
        /// Pattern shared by the remaining setters: compare, store, mark dirty, then notify.
        /// </summary>
        public int SuburbID
        {
            get { return m_intSuburbID; }
            set
            {
                if(!object.Equals(m_intSuburbID, value))
                {
                    m_intSuburbID = value;
                    // Set before notifying, so a handler that inspects the instance sees both the
                    // new value and the dirty state.
                    m_blnIsDirty = true;
                    RaisePropertyChanged("SuburbID");
                }
            }

        }
        public string CompanyName
        {
            get { return m_strCompanyName; }
            set
            {
                // object.Equals compares strings by content and treats two nulls as equal, so
                // assigning an equal string, or null over null, does nothing. Null against an
                // empty string counts as a change.
                if(!object.Equals(m_strCompanyName, value))
                {
                    m_strCompanyName = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyName");
                }
            }

        }
        public string CompanyAddress
        {
            get { return m_strCompanyAddress; }
            set
            {
                if(!object.Equals(m_strCompanyAddress, value))
                {
                    m_strCompanyAddress = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyAddress");
                }
            }

        }
        public int StateID
        {
            get { return m_intStateID; }
            set
            {
                if(!object.Equals(m_intStateID, value))
                {
                    m_intStateID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("StateID");
                }
            }

        }
        public short CompanyPricingLevel
        {
            get { return m_shtCompanyPricingLevel; }
            set
            {
                if(!object.Equals(m_shtCompanyPricingLevel, value))
                {
                    m_shtCompanyPricingLevel = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyPricingLevel");
                }
            }

        }
        /// <summary>
        /// Assigning false to a new instance matches the default and so leaves it clean; only true
        /// marks it dirty.
        /// </summary>
        public bool CompanyInactive
        {
            get { return m_blnCompanyInactive; }
            set
            {
                if(!object.Equals(m_blnCompanyInactive, value))
                {
                    m_blnCompanyInactive = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyInactive");
                }
            }

        }
        public string CompanyWebsite
        {
            get { return m_strCompanyWebsite; }
            set
            {
                if(!object.Equals(m_strCompanyWebsite, value))
                {
                    m_strCompanyWebsite = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyWebsite");
                }
            }

        }
        public int CompanyTruckRunNo
        {
            get { return m_intCompanyTruckRunNo; }
            set
            {
                if(!object.Equals(m_intCompanyTruckRunNo, value))
                {
                    m_intCompanyTruckRunNo = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyTruckRunNo");
                }
            }

        }
        /// <summary>
        /// Same rule as above. On a fresh instance, setting this to 0 changes nothing, while
        /// setting it to 5 stores the value, marks the instance dirty and notifies once.
        /// </summary>
        public int CompanyDeliveryPriority
        {
            get { return m_intCompanyDeliveryPriority; }
            set
            {
                if(!object.Equals(m_intCompanyDeliveryPriority, value))
                {
                    m_intCompanyDeliveryPriority = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyDeliveryPriority");
                }
            }

        }
    } 
}
