using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{

    internal partial class DbSmsCompany : System.ComponentModel.INotifyPropertyChanged
    {
        #region Generated Code

        #region Ordinals

        /// <summary>Stores the field indices of a DbDataReader.</summary>
        public sealed class Ordinals
        {
            /// <summary>Initialises a new instance from the specified reader.</summary>
            /// <param name="drReader">Data reader to create the ordinals from.</param>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Column names are lower-cased when they are collected so that each lookup below
                // ignores case. The literals below are lower case and the prefix is prepended to
                // them as it is, so a prefix with capital letters will never match any column. If
                // two columns share a name, IndexOf returns the first one.
                List<string> lstOrdinals = new List<string>();
                // The loop bound is FieldCount - 1 and the test uses <=, so every column is
                // visited once. A reader with no columns leaves the list empty, and every ordinal
                // then comes out as -1.
                for (int i = 0, loopTo = drReader.FieldCount - 1; i <= loopTo; i++)
                    lstOrdinals.Add(drReader.GetName(i).ToLower());
                // A column that is missing from the reader gives -1 here, because IndexOf returns
                // -1 when nothing matches. Any code that reads through these ordinals has to test
                // for -1 before using the index. With a prefix of "c_", this line looks for the
                // column "c_companyid".
                FieldCompanyID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyid");
                FieldSuburbID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "suburbid");
                FieldCompanyName = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyname");
                FieldCompanyAddress = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyaddress");
                FieldStateID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "stateid");
                FieldCompanyPricingLevel = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companypricinglevel");
                FieldCompanyInactive = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyinactive");
                FieldCompanyWebsite = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companywebsite");
                FieldCompanyTruckRunNo = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companytruckrunno");
                FieldCompanyDeliveryPriority = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companydeliverypriority");
                FieldCompanyTerminalNo = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyterminalno");
                FieldCompanyTypeID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companytypeid");
                FieldCompanyCode = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycode");
                FieldCompanyPostalAddress = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companypostaladdress");
                FieldCompanyStatus = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companystatus");
                FieldCompanyEditDate = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyeditdate");
                FieldCompanyRebate = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyrebate");
                FieldGroupID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "groupid");
                FieldCompanyCreditDays = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycreditdays");
                FieldCompanyRequiresOrderNo = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyrequiresorderno");
                FieldCompanyEmailAddress = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyemailaddress");
                FieldCompanyFax = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyfax");
                FieldCompanyTel = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companytel");
                FieldCompanyCustomText3 = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycustomtext3");
                FieldCompanyCustomText2 = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycustomtext2");
                FieldCompanyCustomText1 = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycustomtext1");
                FieldCompanyCustomText5 = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycustomtext5");
                FieldCompanyCustomText4 = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycustomtext4");
                FieldCompanyStandingOrderNoDate = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companystandingordernodate");
                FieldCompanyStandingOrderNo = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companystandingorderno");
                FieldCompanyNote = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companynote");
                FieldCompanyIsSynch = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyissynch");
                FieldCompanyIsEnableCarton = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyisenablecarton");
                FieldHQID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "hqid");
                FieldCompanyReferenceCode = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyreferencecode");
                FieldHooksOnLoan = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "hooksonloan");
                FieldCompanyDiscount = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companydiscount");
                FieldCompanyOrderNote = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyordernote");
                FieldCompanySalesNote = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companysalesnote");
                FieldCompanyEntity = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyentity");
                FieldCompanyPostcode = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companypostcode");
                FieldCompanyContact = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycontact");
                FieldCountryID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "countryid");
                FieldExcludeExport = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "excludeexport");
                FieldCompanyNotifyBackOrder = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companynotifybackorder");
                FieldCompanyReqCtnPacking = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyreqctnpacking");
                FieldSiteID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "siteid");
                FieldCompanyModified = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companymodified");
                FieldCompanyEmailOnExport = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyemailonexport");
                FieldCompanyMargin = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companymargin");
                FieldCompanyExoAccNo = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyexoaccno");
                FieldCompanyConsumerKey = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyconsumerkey");
                FieldCompanyConsumerSecret = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyconsumersecret");
                FieldCompanyABN = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyabn");
                FieldCompanyEnableBatchLot = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyenablebatchlot");
                FieldFreightCompanyID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "freightcompanyid");
                FieldVendorNo = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "vendorno");
                FieldVendorName = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "vendorname");
                FieldSalesForceAccountSFID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "salesforceaccountsfid");
                FieldSaleManager = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "salemanager");
                FieldExcludeEmailInvoice = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "excludeemailinvoice");
                FieldCompanyCurrencyCode = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companycurrencycode");
                FieldIsDistributionCentre = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "isdistributioncentre");
                FieldPaymentTermID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "paymenttermid");
                FieldIncotermID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "incotermid");
                FieldMinDeliveryDays = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "mindeliverydays");
                FieldIntegrationSystemCompanyID = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "integrationsystemcompanyid");
                FieldCompanyExcludeReport = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyexcludereport");
                FieldCompanyDeliveryNote = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companydeliverynote");
                FieldCompanyShopKey = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyshopkey");
                FieldCompanyOpeningTime = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "companyopeningtime");
                FieldFuelLevyMode = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "fuellevymode");
                FieldFuelLevyCost = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "fuellevycost");
                FieldIntegrationSystemCompanySource = lstOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "integrationsystemcompanysource");
            }

            /// <summary>Index of the <see cref="CompanyID" /> field.</summary>
            public int FieldCompanyID;

            /// <summary>Index of the <see cref="SuburbID" /> field.</summary>
            public int FieldSuburbID;

            /// <summary>Index of the <see cref="CompanyName" /> field.</summary>
            public int FieldCompanyName;

            /// <summary>Index of the <see cref="CompanyAddress" /> field.</summary>
            public int FieldCompanyAddress;

            /// <summary>Index of the <see cref="StateID" /> field.</summary>
            public int FieldStateID;

            /// <summary>Index of the <see cref="CompanyPricingLevel" /> field.</summary>
            public int FieldCompanyPricingLevel;

            /// <summary>Index of the <see cref="CompanyInactive" /> field.</summary>
            public int FieldCompanyInactive;

            /// <summary>Index of the <see cref="CompanyWebsite" /> field.</summary>
            public int FieldCompanyWebsite;

            /// <summary>Index of the <see cref="CompanyTruckRunNo" /> field.</summary>
            public int FieldCompanyTruckRunNo;

            /// <summary>Index of the <see cref="CompanyDeliveryPriority" /> field.</summary>
            public int FieldCompanyDeliveryPriority;

            /// <summary>Index of the <see cref="CompanyTerminalNo" /> field.</summary>
            public int FieldCompanyTerminalNo;

            /// <summary>Index of the <see cref="CompanyTypeID" /> field.</summary>
            public int FieldCompanyTypeID;

            /// <summary>Index of the <see cref="CompanyCode" /> field.</summary>
            public int FieldCompanyCode;

            /// <summary>Index of the <see cref="CompanyPostalAddress" /> field.</summary>
            public int FieldCompanyPostalAddress;

            /// <summary>Index of the <see cref="CompanyStatus" /> field.</summary>
            public int FieldCompanyStatus;

            /// <summary>Index of the <see cref="CompanyEditDate" /> field.</summary>
            public int FieldCompanyEditDate;

            /// <summary>Index of the <see cref="CompanyRebate" /> field.</summary>
            public int FieldCompanyRebate;

            /// <summary>Index of the <see cref="GroupID" /> field.</summary>
            public int FieldGroupID;

            /// <summary>Index of the <see cref="CompanyCreditDays" /> field.</summary>
            public int FieldCompanyCreditDays;

            /// <summary>Index of the <see cref="CompanyRequiresOrderNo" /> field.</summary>
            public int FieldCompanyRequiresOrderNo;

            /// <summary>Index of the <see cref="CompanyEmailAddress" /> field.</summary>
            public int FieldCompanyEmailAddress;

            /// <summary>Index of the <see cref="CompanyFax" /> field.</summary>
            public int FieldCompanyFax;

            /// <summary>Index of the <see cref="CompanyTel" /> field.</summary>
            public int FieldCompanyTel;

            /// <summary>Index of the <see cref="CompanyCustomText3" /> field.</summary>
            public int FieldCompanyCustomText3;

            /// <summary>Index of the <see cref="CompanyCustomText2" /> field.</summary>
            public int FieldCompanyCustomText2;

            /// <summary>Index of the <see cref="CompanyCustomText1" /> field.</summary>
            public int FieldCompanyCustomText1;

            /// <summary>Index of the <see cref="CompanyCustomText5" /> field.</summary>
            public int FieldCompanyCustomText5;

            /// <summary>Index of the <see cref="CompanyCustomText4" /> field.</summary>
            public int FieldCompanyCustomText4;

            /// <summary>Index of the <see cref="CompanyStandingOrderNoDate" /> field.</summary>
            public int FieldCompanyStandingOrderNoDate;

            /// <summary>Index of the <see cref="CompanyStandingOrderNo" /> field.</summary>
            public int FieldCompanyStandingOrderNo;

            /// <summary>Index of the <see cref="CompanyNote" /> field.</summary>
            public int FieldCompanyNote;

            /// <summary>Index of the <see cref="CompanyIsSynch" /> field.</summary>
            public int FieldCompanyIsSynch;

            /// <summary>Index of the <see cref="CompanyIsEnableCarton" /> field.</summary>
            public int FieldCompanyIsEnableCarton;

            /// <summary>Index of the <see cref="HQID" /> field.</summary>
            public int FieldHQID;

            /// <summary>Index of the <see cref="CompanyReferenceCode" /> field.</summary>
            public int FieldCompanyReferenceCode;

            /// <summary>Index of the <see cref="HooksOnLoan" /> field.</summary>
            public int FieldHooksOnLoan;

            /// <summary>Index of the <see cref="CompanyDiscount" /> field.</summary>
            public int FieldCompanyDiscount;

            /// <summary>Index of the <see cref="CompanyOrderNote" /> field.</summary>
            public int FieldCompanyOrderNote;

            /// <summary>Index of the <see cref="CompanySalesNote" /> field.</summary>
            public int FieldCompanySalesNote;

            /// <summary>Index of the <see cref="CompanyEntity" /> field.</summary>
            public int FieldCompanyEntity;

            /// <summary>Index of the <see cref="CompanyPostcode" /> field.</summary>
            public int FieldCompanyPostcode;

            /// <summary>Index of the <see cref="CompanyContact" /> field.</summary>
            public int FieldCompanyContact;

            /// <summary>Index of the <see cref="CountryID" /> field.</summary>
            public int FieldCountryID;

            /// <summary>Index of the <see cref="ExcludeExport" /> field.</summary>
            public int FieldExcludeExport;

            /// <summary>Index of the <see cref="CompanyNotifyBackOrder" /> field.</summary>
            public int FieldCompanyNotifyBackOrder;

            /// <summary>Index of the <see cref="CompanyReqCtnPacking" /> field.</summary>
            public int FieldCompanyReqCtnPacking;

            /// <summary>Index of the <see cref="SiteID" /> field.</summary>
            public int FieldSiteID;

            /// <summary>Index of the <see cref="CompanyModified" /> field.</summary>
            public int FieldCompanyModified;

            /// <summary>Index of the <see cref="CompanyEmailOnExport" /> field.</summary>
            public int FieldCompanyEmailOnExport;

            /// <summary>Index of the <see cref="CompanyMargin" /> field.</summary>
            public int FieldCompanyMargin;

            /// <summary>Index of the <see cref="CompanyExoAccNo" /> field.</summary>
            public int FieldCompanyExoAccNo;

            /// <summary>Index of the <see cref="CompanyConsumerKey" /> field.</summary>
            public int FieldCompanyConsumerKey;

            /// <summary>Index of the <see cref="CompanyConsumerSecret" /> field.</summary>
            public int FieldCompanyConsumerSecret;

            /// <summary>Index of the <see cref="CompanyABN" /> field.</summary>
            public int FieldCompanyABN;

            /// <summary>Index of the <see cref="CompanyEnableBatchLot" /> field.</summary>
            public int FieldCompanyEnableBatchLot;

            /// <summary>Index of the <see cref="FreightCompanyID" /> field.</summary>
            public int FieldFreightCompanyID;

            /// <summary>Index of the <see cref="VendorNo" /> field.</summary>
            public int FieldVendorNo;

            /// <summary>Index of the <see cref="VendorName" /> field.</summary>
            public int FieldVendorName;

            /// <summary>Index of the <see cref="SalesForceAccountSFID" /> field.</summary>
            public int FieldSalesForceAccountSFID;

            /// <summary>Index of the <see cref="SaleManager" /> field.</summary>
            public int FieldSaleManager;

            /// <summary>Index of the <see cref="ExcludeEmailInvoice" /> field.</summary>
            public int FieldExcludeEmailInvoice;

            /// <summary>Index of the <see cref="CompanyCurrencyCode" /> field.</summary>
            public int FieldCompanyCurrencyCode;

            /// <summary>Index of the <see cref="IsDistributionCentre" /> field.</summary>
            public int FieldIsDistributionCentre;

            /// <summary>Index of the <see cref="PaymentTermID" /> field.</summary>
            public int FieldPaymentTermID;

            /// <summary>Index of the <see cref="IncotermID" /> field.</summary>
            public int FieldIncotermID;

            /// <summary>Index of the <see cref="MinDeliveryDays" /> field.</summary>
            public int FieldMinDeliveryDays;

            /// <summary>Index of the <see cref="IntegrationSystemCompanyID" /> field.</summary>
            public int FieldIntegrationSystemCompanyID;

            /// <summary>Index of the <see cref="CompanyExcludeReport" /> field.</summary>
            public int FieldCompanyExcludeReport;

            /// <summary>Index of the <see cref="CompanyDeliveryNote" /> field.</summary>
            public int FieldCompanyDeliveryNote;

            /// <summary>Index of the <see cref="CompanyShopKey" /> field.</summary>
            public int FieldCompanyShopKey;

            /// <summary>Index of the <see cref="CompanyOpeningTime" /> field.</summary>
            public int FieldCompanyOpeningTime;

            /// <summary>Index of the <see cref="FuelLevyMode" /> field.</summary>
            public int FieldFuelLevyMode;

            /// <summary>Index of the <see cref="FuelLevyCost" /> field.</summary>
            public int FieldFuelLevyCost;

            /// <summary>Index of the <see cref="IntegrationSystemCompanySource" /> field.</summary>
            public int FieldIntegrationSystemCompanySource;
        }

        #endregion

        #region Changes

        /// <summary>Contains the changes that occurred during a bulk database action such as a load or delete.</summary>
        public struct Changes
        {
            /// <summary>Initialises a new instance of the <see cref="Changes" /> structure.</summary>
            /// <param name="intInserted">Number of records inserted.</param>
            /// <param name="intUpdated">Number of records updated.</param>
            /// <param name="intDeleted">Number of records deleted.</param>
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // Total is simply the sum of the three counts and is worked out once, here.
                // Setting Inserted, Updated or Deleted directly afterwards does not change it, so
                // those public fields can drift away from Total. For example, 2 inserted, 3
                // updated and 1 deleted gives a Total of 6. Very large counts can overflow int,
                // and with the default unchecked arithmetic the sum wraps around instead of
                // throwing.
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }

            /// <summary>Total number of records changed.</summary>
            public int Total;

            /// <summary>Total number of records inserted.</summary>
            public int Inserted;

            /// <summary>Total number of records updated.</summary>
            public int Updated;

            /// <summary>Total number of records deleted.</summary>
            public int Deleted;
        }

        #endregion

        #region Public Methods

        /// <summary>Returns the number of matching records from the database.</summary>
        /// <param name="scConnection">Optional database connection for the database to load from.</param>
        /// <param name="stTransaction">Optional database transaction for the database to load from.</param>
        public static async Task<int> CountAsync(SqlConnection scConnection = null, SqlTransaction stTransaction = null)
        {
            // The scalar result is converted with the Visual Basic runtime's Conversions.ToInteger
            // rather than a plain cast, so a numeric or string value that the database returns is
            // converted instead of failing a cast to int.
            using (var scmCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(await LoadFromScalarAsync(scmCommand));
        }

        /// <summary>Returns a list of records from the specified database.</summary>
        /// <param name="scConnection">Optional database connection for the database to load from.</param>
        /// <param name="stTransaction">Optional database transaction for the database to load from.</param>
        public static async Task<List<DbSmsCompany>> SelectAllAsync(SqlConnection scConnection = null, SqlTransaction stTransaction = null)
        {
            // The command is disposed when the using block ends, so the list has to be fully
            // loaded before this method returns.
            using (var scmCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scmCommand);
        }

        /// <summary>Returns an instance of the <see cref="DbSmsCompany" /> class.</summary>
        /// <param name="p_intCompanyID">CompanyID value of required record.</param>
        /// <param name="scConnection">Optional database connection for the database to load from.</param>
        /// <param name="stTransaction">Optional database transaction for the database to load from.</param>
        public static async Task<DbSmsCompany> SelectRecordAsync(int p_intCompanyID, SqlConnection scConnection = null, SqlTransaction stTransaction = null)
        {
            // The key is passed as a typed Int parameter rather than being built into the SQL
            // text. If no row matches, the result depends on what LoadFromCommandAsync returns
            // when the reader is empty.
            using (var scmCommand = CreateSelect(new string[] { "[CompanyID] = @CompanyID" }, new SqlParameter[] { CreateParam("@CompanyID", SqlDbType.Int, (object)p_intCompanyID) }, null, scConnection, stTransaction))
                return await LoadFromCommandAsync(scmCommand);
        }

        #endregion

        #region Private Methods

        /// <summary>Returns a SqlCommand that deletes the records matching those in the #Source temporary table.</summary>
        /// <param name="scConnection">Connection for the command to be executed in.</param>
        /// <param name="stTransaction">Transaction for the command to be executed in.</param>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Build the command
            var strCommand = @"
                        DELETE    d
                        FROM      [Company] d
                        INNER JOIN [#Source] s ON (((d.[CompanyID] IS NOT NULL AND s.[CompanyID] IS NOT NULL AND d.[CompanyID] = s.[CompanyID]) OR (d.[CompanyID] IS NULL AND s.[CompanyID] IS NULL)))
            ";

            // The command is given the caller's connection and transaction unchanged, so the
            // #Source temporary table has to exist on that same connection. A temporary table
            // belongs to the session that created it and cannot be seen from another one.
            return new SqlCommand(strCommand, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }
        #endregion

        #region Utility Methods

        /// <summary>Escapes the name of a field or table.</summary>
        protected static string EscapeSqlName(string strName)
        {
            // Wraps the name in square brackets and doubles any closing bracket inside it, so a
            // name such as "a]b" becomes "[a]]b]" and cannot end the quoted identifier early. A
            // null name throws, because Replace is called on it.
            return "[" + strName.Replace("]", "]]") + "]";
        }
        #endregion

        #endregion

    }
}
