using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsCompany
    {
        /// <summary>
        /// The customer's state name as the ERP sends it; not stored (the sync turns it into
        /// StateID), like MobilePhoneNo and Suburb.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// The index of each field in a reader, -1 where the reader lacks it; names are matched
        /// without regard to case, after the optional prefix.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldCompanyID;
            public int FieldSuburbID;
            public int FieldCompanyName;
            public int FieldCompanyAddress;
            public int FieldStateID;
            public int FieldCompanyPricingLevel;
            public int FieldCompanyInactive;
            public int FieldCompanyWebsite;
            public int FieldCompanyTruckRunNo;
            public int FieldCompanyDeliveryPriority;
            public int FieldCompanyTerminalNo;
            public int FieldCompanyTypeID;
            public int FieldCompanyCode;
            public int FieldCompanyPostalAddress;
            public int FieldCompanyStatus;
            public int FieldCompanyEditDate;
            public int FieldCompanyRebate;
            public int FieldGroupID;
            public int FieldCompanyCreditDays;
            public int FieldCompanyRequiresOrderNo;
            public int FieldCompanyEmailAddress;
            public int FieldCompanyFax;
            public int FieldCompanyTel;
            public int FieldCompanyCustomText3;
            public int FieldCompanyCustomText2;
            public int FieldCompanyCustomText1;
            public int FieldCompanyCustomText5;
            public int FieldCompanyCustomText4;
            public int FieldCompanyStandingOrderNoDate;
            public int FieldCompanyStandingOrderNo;
            public int FieldCompanyNote;
            public int FieldCompanyIsSynch;
            public int FieldCompanyIsEnableCarton;
            public int FieldHQID;
            public int FieldCompanyReferenceCode;
            public int FieldHooksOnLoan;
            public int FieldCompanyDiscount;
            public int FieldCompanyOrderNote;
            public int FieldCompanySalesNote;
            public int FieldCompanyEntity;
            public int FieldCompanyPostcode;
            public int FieldCompanyContact;
            public int FieldCountryID;
            public int FieldExcludeExport;
            public int FieldCompanyNotifyBackOrder;
            public int FieldCompanyReqCtnPacking;
            public int FieldSiteID;
            public int FieldCompanyModified;
            public int FieldCompanyEmailOnExport;
            public int FieldCompanyMargin;
            public int FieldCompanyExoAccNo;
            public int FieldCompanyConsumerKey;
            public int FieldCompanyConsumerSecret;
            public int FieldCompanyABN;
            public int FieldCompanyEnableBatchLot;
            public int FieldFreightCompanyID;
            public int FieldVendorNo;
            public int FieldVendorName;
            public int FieldSalesForceAccountSFID;
            public int FieldSaleManager;
            public int FieldExcludeEmailInvoice;
            public int FieldCompanyCurrencyCode;
            public int FieldIsDistributionCentre;
            public int FieldPaymentTermID;
            public int FieldIncotermID;
            public int FieldMinDeliveryDays;
            public int FieldIntegrationSystemCompanyID;
            public int FieldCompanyExcludeReport;
            public int FieldCompanyDeliveryNote;
            public int FieldCompanyShopKey;
            public int FieldCompanyOpeningTime;

            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstNames = Enumerable.Range(0, drReader.FieldCount).Select(i => drReader.GetName(i).ToLower()).ToList();
                FieldCompanyID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyid");
                FieldSuburbID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "suburbid");
                FieldCompanyName = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyname");
                FieldCompanyAddress = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyaddress");
                FieldStateID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "stateid");
                FieldCompanyPricingLevel = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companypricinglevel");
                FieldCompanyInactive = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyinactive");
                FieldCompanyWebsite = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companywebsite");
                FieldCompanyTruckRunNo = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companytruckrunno");
                FieldCompanyDeliveryPriority = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companydeliverypriority");
                FieldCompanyTerminalNo = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyterminalno");
                FieldCompanyTypeID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companytypeid");
                FieldCompanyCode = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycode");
                FieldCompanyPostalAddress = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companypostaladdress");
                FieldCompanyStatus = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companystatus");
                FieldCompanyEditDate = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyeditdate");
                FieldCompanyRebate = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyrebate");
                FieldGroupID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "groupid");
                FieldCompanyCreditDays = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycreditdays");
                FieldCompanyRequiresOrderNo = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyrequiresorderno");
                FieldCompanyEmailAddress = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyemailaddress");
                FieldCompanyFax = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyfax");
                FieldCompanyTel = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companytel");
                FieldCompanyCustomText3 = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycustomtext3");
                FieldCompanyCustomText2 = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycustomtext2");
                FieldCompanyCustomText1 = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycustomtext1");
                FieldCompanyCustomText5 = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycustomtext5");
                FieldCompanyCustomText4 = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycustomtext4");
                FieldCompanyStandingOrderNoDate = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companystandingordernodate");
                FieldCompanyStandingOrderNo = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companystandingorderno");
                FieldCompanyNote = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companynote");
                FieldCompanyIsSynch = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyissynch");
                FieldCompanyIsEnableCarton = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyisenablecarton");
                FieldHQID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "hqid");
                FieldCompanyReferenceCode = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyreferencecode");
                FieldHooksOnLoan = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "hooksonloan");
                FieldCompanyDiscount = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companydiscount");
                FieldCompanyOrderNote = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyordernote");
                FieldCompanySalesNote = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companysalesnote");
                FieldCompanyEntity = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyentity");
                FieldCompanyPostcode = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companypostcode");
                FieldCompanyContact = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycontact");
                FieldCountryID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "countryid");
                FieldExcludeExport = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "excludeexport");
                FieldCompanyNotifyBackOrder = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companynotifybackorder");
                FieldCompanyReqCtnPacking = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyreqctnpacking");
                FieldSiteID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "siteid");
                FieldCompanyModified = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companymodified");
                FieldCompanyEmailOnExport = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyemailonexport");
                FieldCompanyMargin = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companymargin");
                FieldCompanyExoAccNo = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyexoaccno");
                FieldCompanyConsumerKey = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyconsumerkey");
                FieldCompanyConsumerSecret = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyconsumersecret");
                FieldCompanyABN = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyabn");
                FieldCompanyEnableBatchLot = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyenablebatchlot");
                FieldFreightCompanyID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "freightcompanyid");
                FieldVendorNo = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "vendorno");
                FieldVendorName = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "vendorname");
                FieldSalesForceAccountSFID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "salesforceaccountsfid");
                FieldSaleManager = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "salemanager");
                FieldExcludeEmailInvoice = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "excludeemailinvoice");
                FieldCompanyCurrencyCode = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companycurrencycode");
                FieldIsDistributionCentre = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "isdistributioncentre");
                FieldPaymentTermID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "paymenttermid");
                FieldIncotermID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "incotermid");
                FieldMinDeliveryDays = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "mindeliverydays");
                FieldIntegrationSystemCompanyID = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "integrationsystemcompanyid");
                FieldCompanyExcludeReport = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyexcludereport");
                FieldCompanyDeliveryNote = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companydeliverynote");
                FieldCompanyShopKey = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyshopkey");
                FieldCompanyOpeningTime = lstNames.IndexOf((strFieldPrefix ?? "").ToLower() + "companyopeningtime");
            }
        }

        /// <summary>
        /// The counts of a bulk merge or delete; Total is their sum when created.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
