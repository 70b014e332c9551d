/*
 * Builds the ADO.NET SqlCommand objects that persist Company rows in SQL Server: single-row
 * insert, update and delete commands, plus set-based merge and delete commands that work against a
 * #Source temporary table. Every factory takes a connection and an optional transaction, applies
 * the shared SQLTIMEOUT and returns the command without running it. The single-row commands
 * declare typed parameters whose values the caller assigns before each run, so one command can be
 * reused across many rows. The bulk commands declare no parameters. They expect the caller to have
 * created and filled #Source on the same connection first, including the __RecordIndex__ column
 * and the modified-flag column that the merge reads. EscapeSqlName bracket-quotes the
 * caller-supplied column names that go into the merge text, and two plain string properties sit
 * alongside the factories.
 */
#pragma warning disable 1591

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General {
    
    
    /// <summary>
    ///Wrapper for Company
    ///</summary>
    public partial class DbSmsCompany : System.ComponentModel.INotifyPropertyChanged {
      /// <summary>
      /// Builds an INSERT for one Company row but does not run it. CompanyID is left out of the
      /// column list, so the database supplies it. The batch captures that value and returns it as
      /// the only column of a one-row result, so callers read it with ExecuteScalar or a reader
      /// rather than ExecuteNonQuery. Every parameter starts with no value and must be given one
      /// before execution, using DBNull.Value for nulls, since SqlClient treats a null Value as a
      /// parameter that was never supplied.
      /// </summary>
      protected static System.Data.SqlClient.SqlCommand CreateInsert(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction) {
            // The batch has three statements: declare a one-column table variable, insert with
            // OUTPUT INSERTED.[CompanyID] INTO that variable, then select from it. Sending OUTPUT
            // through INTO keeps the insert valid on a table with enabled triggers, where SQL
            // Server rejects a bare OUTPUT clause. The column list and the VALUES list must keep
            // the same order and length. Adding a column means editing both lists, adding its
            // parameter below, and matching the UPDATE and MERGE texts.
            string strSql = "DECLARE @Output TABLE([CompanyID] INT);\r\nINSERT INTO [Company] ([SuburbID], [CompanyName], [CompanyAddress], [StateID], " +
                "[CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], " +
                "[CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode]," +
                " [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [" +
                "GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], " +
                "[CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [Company" +
                "CustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderN" +
                "oDate], [CompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEna" +
                "bleCarton], [HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [C" +
                "ompanyOrderNote], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [Compa" +
                "nyContact], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqC" +
                "tnPacking], [SiteID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin]" +
                ", [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN]" +
                ", [CompanyEnableBatchLot], [FreightCompanyID], [VendorNo], [VendorName], [SalesF" +
                "orceAccountSFID], [SaleManager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [I" +
                "sDistributionCentre], [PaymentTermID], [IncotermID], [MinDeliveryDays], [Integrat" +
                "ionSystemCompanyID], [CompanyExcludeReport], [CompanyDeliveryNote], [CompanyShopK" +
                "ey], [CompanyOpeningTime])\r\nOUTPUT INSERTED.[CompanyID] INTO @Output\r\nVALUES (@Suburb" +
                "ID, @CompanyName, @CompanyAddress, @StateID, @CompanyPricingLevel, @CompanyInact" +
                "ive, @CompanyWebsite, @CompanyTruckRunNo, @CompanyDeliveryPriority, @CompanyTerm" +
                "inalNo, @CompanyTypeID, @CompanyCode, @CompanyPostalAddress, @CompanyStatus, @Com" +
                "panyEditDate, @CompanyRebate, @GroupID, @CompanyCreditDays, @CompanyRequiresOrder" +
                "No, @CompanyEmailAddress, @CompanyFax, @CompanyTel, @CompanyCustomText3, @Company" +
                "CustomText2, @CompanyCustomText1, @CompanyCustomText5, @CompanyCustomText4, @Comp" +
                "anyStandingOrderNoDate, @CompanyStandingOrderNo, @CompanyNote, @CompanyIsSynch, @" +
                "CompanyIsEnableCarton, @HQID, @CompanyReferenceCode, @HooksOnLoan, @CompanyDiscou" +
                "nt, @CompanyOrderNote, @CompanySalesNote, @CompanyEntity, @CompanyPostcode, @Comp" +
                "anyContact, @CountryID, @ExcludeExport, @CompanyNotifyBackOrder, @CompanyReqCtnPa" +
                "cking, @SiteID, @CompanyModified, @CompanyEmailOnExport, @CompanyMargin, @Company" +
                "ExoAccNo, @CompanyConsumerKey, @CompanyConsumerSecret, @CompanyABN, @CompanyEnabl" +
                "eBatchLot, @FreightCompanyID, @VendorNo, @VendorName, @SalesForceAccountSFID, @Sa" +
                "leManager, @ExcludeEmailInvoice, @CompanyCurrencyCode, @IsDistributionCentre, @Pa" +
                "ymentTermID, @IncotermID, @MinDeliveryDays, @IntegrationSystemCompanyID, @CompanyE" +
                "xcludeReport, @CompanyDeliveryNote, @CompanyShopKey, @CompanyOpeningTime);\r\nSELECT " +
                "* FROM @Output";
            // Passing stTransaction enlists the command in it. SqlClient refuses to run a command
            // on a connection with a pending local transaction unless the command carries that
            // transaction, so null is only acceptable when none is open.
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            // SQLTIMEOUT is one class member shared by every factory here, so changing it changes
            // the timeout, in seconds, of all Company commands at once.
            scCommand.CommandTimeout = SQLTIMEOUT;
            // SqlClient binds these parameters by name, so the order of the Add calls need not
            // follow the SQL text, but every @name in the text needs exactly one entry here. No
            // Size is set, so for the NVarChar parameters the provider takes the size from each
            // assigned value.
            scCommand.Parameters.Add("@SuburbID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyName", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyAddress", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@StateID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyPricingLevel", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@CompanyInactive", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyWebsite", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyTruckRunNo", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyDeliveryPriority", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyTerminalNo", System.Data.SqlDbType.BigInt);
            scCommand.Parameters.Add("@CompanyTypeID", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@CompanyCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyPostalAddress", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyStatus", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@CompanyEditDate", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@CompanyRebate", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@GroupID", System.Data.SqlDbType.Int);
            // CompanyCreditDays is sent as NVarChar rather than as a number, so the caller assigns
            // a string here, while counts such as MinDeliveryDays are Int.
            scCommand.Parameters.Add("@CompanyCreditDays", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyRequiresOrderNo", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyEmailAddress", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyFax", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyTel", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText3", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText2", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText1", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText5", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText4", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyStandingOrderNoDate", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@CompanyStandingOrderNo", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyIsSynch", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyIsEnableCarton", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@HQID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyReferenceCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@HooksOnLoan", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyDiscount", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@CompanyOrderNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanySalesNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyEntity", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyPostcode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyContact", System.Data.SqlDbType.NVarChar);
            // CountryID is a UniqueIdentifier, so its value is a Guid, unlike the Int identifiers
            // around it.
            scCommand.Parameters.Add("@CountryID", System.Data.SqlDbType.UniqueIdentifier);
            scCommand.Parameters.Add("@ExcludeExport", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyNotifyBackOrder", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyReqCtnPacking", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@SiteID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyModified", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@CompanyEmailOnExport", System.Data.SqlDbType.Bit);
            // CompanyMargin is Decimal, while CompanyRebate and CompanyDiscount above are
            // SmallMoney. SmallMoney keeps four decimal places within roughly plus or minus
            // 214,748, so a larger rebate or discount fails when the command runs.
            scCommand.Parameters.Add("@CompanyMargin", System.Data.SqlDbType.Decimal);
            scCommand.Parameters.Add("@CompanyExoAccNo", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyConsumerKey", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyConsumerSecret", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyABN", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyEnableBatchLot", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@FreightCompanyID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@VendorNo", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@VendorName", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@SalesForceAccountSFID", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@SaleManager", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@ExcludeEmailInvoice", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyCurrencyCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@IsDistributionCentre", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@PaymentTermID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@IncotermID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@MinDeliveryDays", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@IntegrationSystemCompanyID", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyExcludeReport", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyDeliveryNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyShopKey", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyOpeningTime", System.Data.SqlDbType.NVarChar);
            // The command is returned unexecuted, and disposing of it is left to the caller.
            return scCommand;
        }
        
        protected static System.Data.SqlClient.SqlCommand CreateUpdate(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction) {
            // The SET list covers the same columns as the INSERT above, and CompanyID appears only
            // in the WHERE clause, so this command never changes a row's key.
            string strSql = "UPDATE [Company]\r\nSET [SuburbID] = @SuburbID, [CompanyName] = @CompanyName, [Comp" +
                "anyAddress] = @CompanyAddress, [StateID] = @StateID, [CompanyPricingLevel] = @Com" +
                "panyPricingLevel, [CompanyInactive] = @CompanyInactive, [CompanyWebsite] = @Compa" +
                "nyWebsite, [CompanyTruckRunNo] = @CompanyTruckRunNo, [CompanyDeliveryPriority] = " +
                "@CompanyDeliveryPriority, [CompanyTerminalNo] = @CompanyTerminalNo, [CompanyTypeI" +
                "D] = @CompanyTypeID, [CompanyCode] = @CompanyCode, [CompanyPostalAddress] = @Compa" +
                "nyPostalAddress, [CompanyStatus] = @CompanyStatus, [CompanyEditDate] = @CompanyEdi" +
                "tDate, [CompanyRebate] = @CompanyRebate, [GroupID] = @GroupID, [CompanyCreditDays]" +
                " = @CompanyCreditDays, [CompanyRequiresOrderNo] = @CompanyRequiresOrderNo, [Compan" +
                "yEmailAddress] = @CompanyEmailAddress, [CompanyFax] = @CompanyFax, [CompanyTel] = " +
                "@CompanyTel, [CompanyCustomText3] = @CompanyCustomText3, [CompanyCustomText2] = @C" +
                "ompanyCustomText2, [CompanyCustomText1] = @CompanyCustomText1, [CompanyCustomText5" +
                "] = @CompanyCustomText5, [CompanyCustomText4] = @CompanyCustomText4, [CompanyStandi" +
                "ngOrderNoDate] = @CompanyStandingOrderNoDate, [CompanyStandingOrderNo] = @CompanyS" +
                "tandingOrderNo, [CompanyNote] = @CompanyNote, [CompanyIsSynch] = @CompanyIsSynch, " +
                "[CompanyIsEnableCarton] = @CompanyIsEnableCarton, [HQID] = @HQID, [CompanyReferenc" +
                "eCode] = @CompanyReferenceCode, [HooksOnLoan] = @HooksOnLoan, [CompanyDiscount] = " +
                "@CompanyDiscount, [CompanyOrderNote] = @CompanyOrderNote, [CompanySalesNote] = @Co" +
                "mpanySalesNote, [CompanyEntity] = @CompanyEntity, [CompanyPostcode] = @CompanyPost" +
                "code, [CompanyContact] = @CompanyContact, [CountryID] = @CountryID, [ExcludeExport" +
                "] = @ExcludeExport, [CompanyNotifyBackOrder] = @CompanyNotifyBackOrder, [CompanyRe" +
                "qCtnPacking] = @CompanyReqCtnPacking, [SiteID] = @SiteID, [CompanyModified] = @Com" +
                "panyModified, [CompanyEmailOnExport] = @CompanyEmailOnExport, [CompanyMargin] = @Co" +
                "mpanyMargin, [CompanyExoAccNo] = @CompanyExoAccNo, [CompanyConsumerKey] = @CompanyConsume" +
                "rKey, [CompanyConsumerSecret] = @CompanyConsumerSecret, [CompanyABN] = @CompanyAB" +
                "N, [CompanyEnableBatchLot] = @CompanyEnableBatchLot, [FreightCompanyID] = @Freight" +
                "CompanyID, [VendorNo] = @VendorNo, [VendorName] = @VendorName, [SalesForceAccountS" +
                "FID] = @SalesForceAccountSFID, [SaleManager] = @SaleManager, [ExcludeEmailInvoice]" +
                " = @ExcludeEmailInvoice, [CompanyCurrencyCode] = @CompanyCurrencyCode, [IsDistribu" +
                "tionCentre] = @IsDistributionCentre, [PaymentTermID] = @PaymentTermID, [IncotermID" +
                "] = @IncotermID, [MinDeliveryDays] = @MinDeliveryDays, [IntegrationSystemCompanyID]" +
                " = @IntegrationSystemCompanyID, [CompanyExcludeReport] = @CompanyExcludeReport, [C" +
                "ompanyDeliveryNote] = @CompanyDeliveryNote, [CompanyShopKey] = @CompanyShopKey, [C" +
                "ompanyOpeningTime] = @CompanyOpeningTime\r\nWHERE ([CompanyID] = @CompanyID)";
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            // @CompanyID is the one parameter this command has beyond those of the insert. It
            // selects the row to overwrite and must hold the id of an existing record for anything
            // to change.
            scCommand.Parameters.Add("@CompanyID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@SuburbID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyName", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyAddress", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@StateID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyPricingLevel", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@CompanyInactive", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyWebsite", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyTruckRunNo", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyDeliveryPriority", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyTerminalNo", System.Data.SqlDbType.BigInt);
            scCommand.Parameters.Add("@CompanyTypeID", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@CompanyCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyPostalAddress", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyStatus", System.Data.SqlDbType.SmallInt);
            scCommand.Parameters.Add("@CompanyEditDate", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@CompanyRebate", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@GroupID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyCreditDays", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyRequiresOrderNo", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyEmailAddress", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyFax", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyTel", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText3", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText2", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText1", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText5", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyCustomText4", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyStandingOrderNoDate", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@CompanyStandingOrderNo", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyIsSynch", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyIsEnableCarton", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@HQID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyReferenceCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@HooksOnLoan", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyDiscount", System.Data.SqlDbType.SmallMoney);
            scCommand.Parameters.Add("@CompanyOrderNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanySalesNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyEntity", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyPostcode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyContact", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CountryID", System.Data.SqlDbType.UniqueIdentifier);
            scCommand.Parameters.Add("@ExcludeExport", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyNotifyBackOrder", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyReqCtnPacking", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@SiteID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@CompanyModified", System.Data.SqlDbType.DateTime);
            scCommand.Parameters.Add("@CompanyEmailOnExport", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyMargin", System.Data.SqlDbType.Decimal);
            scCommand.Parameters.Add("@CompanyExoAccNo", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyConsumerKey", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyConsumerSecret", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyABN", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyEnableBatchLot", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@FreightCompanyID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@VendorNo", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@VendorName", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@SalesForceAccountSFID", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@SaleManager", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@ExcludeEmailInvoice", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyCurrencyCode", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@IsDistributionCentre", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@PaymentTermID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@IncotermID", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@MinDeliveryDays", System.Data.SqlDbType.Int);
            scCommand.Parameters.Add("@IntegrationSystemCompanyID", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyExcludeReport", System.Data.SqlDbType.Bit);
            scCommand.Parameters.Add("@CompanyDeliveryNote", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyShopKey", System.Data.SqlDbType.NVarChar);
            scCommand.Parameters.Add("@CompanyOpeningTime", System.Data.SqlDbType.NVarChar);
            return scCommand;
        }
        
        protected static System.Data.SqlClient.SqlCommand CreateDelete(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction) {
            string strSql = "DELETE FROM [Company]\r\nWHERE [CompanyID] = @CompanyID";
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.Parameters.Add("@CompanyID", System.Data.SqlDbType.Int);
            return scCommand;
        }

        /// <summary>
        /// Builds one MERGE that reconciles the Company table with the rows already loaded into
        /// #Source. blnInsert adds rows that exist only in #Source, blnUpdate overwrites matched
        /// rows carrying the modified flag, and blnDelete removes table rows absent from #Source,
        /// optionally limited to a partition. At least one flag must be true, because a MERGE with
        /// no WHEN clause is not valid SQL. The result lists each affected row's CompanyID, the
        /// action taken and the source row's __RecordIndex__, so the caller can map outcomes back
        /// to its own records.
        /// </summary>
        protected static System.Data.SqlClient.SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction) {
            // A pair matches when both CompanyIDs are equal or when both are NULL. The second
            // branch is needed because NULL = NULL is not true in SQL. For example, source
            // CompanyID 7 matches target 7, and a source NULL matches any target row whose
            // CompanyID is NULL. A non-null target never matches a NULL source. The @Output
            // table's NVARCHAR(10) column is wide enough for every $action value.
            string strSql = "DECLARE @Output TABLE([CompanyID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [Company] AS d\r\nUSING [#Source] AS s\r\nON (((d.[CompanyID] IS NOT" +
                " NULL AND s.[CompanyID] IS NOT NULL AND d.[CompanyID] = s.[CompanyID]) OR (d.[Co" +
                "mpanyID] IS NULL AND s.[CompanyID] IS NULL)))\r\n";
            // Partition fields narrow the match: a pair only matches when it also agrees on each
            // listed column. A null or empty array adds nothing, so CompanyID alone decides the
            // match.
            if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0)) {
                // Each name is bracket-quoted by EscapeSqlName, and the pieces are joined into one
                // AND chain. For example, { "SiteID", "GroupID" } appends AND (d.[SiteID] =
                // s.[SiteID]) AND (d.[GroupID] = s.[GroupID]). This continues the ON condition
                // because the text before it ended with the closing parenthesis and a newline.
                strSql = (strSql + ("AND (" + (string.Join(
                            ") AND (", 
                            System.Linq.Enumerable.ToArray(
                                System.Linq.Enumerable.Select(
                                    astrPartitionFields, 
                                    ((strField) =>
                                        ("d." + (EscapeSqlName(strField) + (" = s." + EscapeSqlName(strField))))
                                        ))))
                            + ")\r\n")));
            }
            // The insert branch copies every column except CompanyID from the source row, so the
            // table supplies the new ids, which reach the output through INSERTED.[CompanyID]. Any
            // unmatched source row takes this branch. That includes a row with CompanyID 99 when
            // the table has no 99: it is inserted under a new id rather than 99.
            if (blnInsert) {
                strSql = (strSql + ("WHEN NOT MATCHED BY TARGET\r\n" + ("    THEN INSERT ([SuburbID], [CompanyName], [CompanyAddress], [StateID], [Compa" +
                    "nyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [Comp" +
                    "anyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [Comp" +
                    "anyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID" +
                    "], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [Company" +
                    "Fax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomTex" +
                    "t1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [C" +
                    "ompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEnableCarton], " +
                    "[HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [CompanyOrderNo" +
                    "te], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [CompanyContact], [Co" +
                    "untryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [Site" +
                    "ID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo]" +
                    ", [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN], [CompanyEnableBatch" +
                    "Lot], [FreightCompanyID], [VendorNo], [VendorName], [SalesForceAccountSFID], [Sale" +
                    "Manager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [IsDistributionCentre], [P" +
                    "aymentTermID], [IncotermID], [MinDeliveryDays], [IntegrationSystemCompanyID], [Comp" +
                    "anyExcludeReport], [CompanyDeliveryNote], [CompanyShopKey], [CompanyOpeningTime])\r" +
                    "\n") + ("    VALUES (s.[SuburbID], s.[CompanyName], s.[CompanyAddress], s.[StateID], s.[Co" +
                    "mpanyPricingLevel], s.[CompanyInactive], s.[CompanyWebsite], s.[CompanyTruckRunN" +
                    "o], s.[CompanyDeliveryPriority], s.[CompanyTerminalNo], s.[CompanyTypeID], s.[Com" +
                    "panyCode], s.[CompanyPostalAddress], s.[CompanyStatus], s.[CompanyEditDate], s.[C" +
                    "ompanyRebate], s.[GroupID], s.[CompanyCreditDays], s.[CompanyRequiresOrderNo], s.[" +
                    "CompanyEmailAddress], s.[CompanyFax], s.[CompanyTel], s.[CompanyCustomText3], s.[Co" +
                    "mpanyCustomText2], s.[CompanyCustomText1], s.[CompanyCustomText5], s.[CompanyCustomTex" +
                    "t4], s.[CompanyStandingOrderNoDate], s.[CompanyStandingOrderNo], s.[CompanyNote]," +
                    " s.[CompanyIsSynch], s.[CompanyIsEnableCarton], s.[HQID], s.[CompanyReferenceCode]," +
                    " s.[HooksOnLoan], s.[CompanyDiscount], s.[CompanyOrderNote], s.[CompanySalesNote], s.[" +
                    "CompanyEntity], s.[CompanyPostcode], s.[CompanyContact], s.[CountryID], s.[ExcludeExpo" +
                    "rt], s.[CompanyNotifyBackOrder], s.[CompanyReqCtnPacking], s.[SiteID], s.[CompanyMod" +
                    "ified], s.[CompanyEmailOnExport], s.[CompanyMargin], s.[CompanyExoAccNo], s.[CompanyConsu" +
                    "merKey], s.[CompanyConsumerSecret], s.[CompanyABN], s.[CompanyEnableBatchLot], s.[Freigh" +
                    "tCompanyID], s.[VendorNo], s.[VendorName], s.[SalesForceAccountSFID], s.[SaleManager], s" +
                    ".[ExcludeEmailInvoice], s.[CompanyCurrencyCode], s.[IsDistributionCentre], s.[PaymentTer" +
                    "mID], s.[IncotermID], s.[MinDeliveryDays], s.[IntegrationSystemCompanyID], s.[CompanyEx" +
                    "cludeReport], s.[CompanyDeliveryNote], s.[CompanyShopKey], s.[CompanyOpeningTime])\r\n")));
            }
            // The delete branch targets table rows that no source row matched. So with deletion
            // on, #Source must hold every row that should survive, not only the changed ones.
            if (blnDelete) {
                // With partition fields, only target rows whose partition columns equal SQL
                // parameters named after those fields can be deleted. This command declares no
                // parameters, so the caller must add one per field, such as @SiteID for "SiteID",
                // before running it. The parameter name uses the field name exactly as given,
                // while the column side is escaped.
                if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0)) {
                    strSql = (strSql + ("WHEN NOT MATCHED BY SOURCE AND (" + (string.Join(
                                    ") AND (", 
                                    System.Linq.Enumerable.ToArray(
                                        System.Linq.Enumerable.Select(
                                            astrPartitionFields, 
                                            ((strField) => ("d." + (EscapeSqlName(strField) + (" = @" + strField))))))) + ")\r\n")));
                }
                else {
                    // Without partition fields, any table row missing from #Source is deleted, so
                    // an empty #Source deletes every row in Company.
                    strSql = (strSql + "WHEN NOT MATCHED BY SOURCE\r\n");
                }
                // The THEN DELETE line serves both forms of the condition above.
                strSql = (strSql + "    THEN DELETE\r\n");
            }
            // The update branch applies only to matched pairs whose modified-flag column equals 1.
            // Matched rows with any other value, NULL included, are left untouched and add no
            // output row.
            if (blnUpdate) {
                // The flag column's name comes from BULK_MERGE_MODIFIED_FLAG_FIELD and is written
                // without a d. or s. prefix. It must therefore resolve to exactly one of the two
                // tables, or SQL Server reports an ambiguous column name.
                strSql = (strSql + ("WHEN MATCHED AND " + (EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + "" +
                    " = 1\r\n")));
                // The SET list mirrors the insert's column list and again leaves CompanyID out, so
                // an update never rewrites the matching key.
                strSql = (strSql + ("    THEN UPDATE SET d.[SuburbID] = s.[SuburbID], d.[CompanyName] = s.[Compan" +
                    "yName], d.[CompanyAddress] = s.[CompanyAddress], d.[StateID] = s.[Sta" +
                    "teID], d.[CompanyPricingLevel] = s.[CompanyPricingLevel], d.[Company" +
                    "Inactive] = s.[CompanyInactive], d.[CompanyWebsite] = s.[CompanyWebs" +
                    "ite], d.[CompanyTruckRunNo] = s.[CompanyTruckRunNo], d.[CompanyDeliv" +
                    "eryPriority] = s.[CompanyDeliveryPriority], d.[CompanyTerminalNo] = " +
                    "s.[CompanyTerminalNo], d.[CompanyTypeID] = s.[CompanyTypeID], d.[Compa" +
                    "nyCode] = s.[CompanyCode], d.[CompanyPostalAddress] = s.[CompanyPostalAddress], d.[" +
                    "CompanyStatus] = s.[CompanyStatus], d.[CompanyEditDate] = s.[CompanyEditDate], d.[Comp" +
                    "anyRebate] = s.[CompanyRebate], d.[GroupID] = s.[GroupID], d.[CompanyCreditDays] = s.[" +
                    "CompanyCreditDays], d.[CompanyRequiresOrderNo] = s.[CompanyRequiresOrderNo], d.[Compan" +
                    "yEmailAddress] = s.[CompanyEmailAddress], d.[CompanyFax] = s.[CompanyFax], d.[CompanyTe" +
                    "l] = s.[CompanyTel], d.[CompanyCustomText3] = s.[CompanyCustomText3], d.[CompanyCustomT" +
                    "ext2] = s.[CompanyCustomText2], d.[CompanyCustomText1] = s.[CompanyCustomText1], d.[Com" +
                    "panyCustomText5] = s.[CompanyCustomText5], d.[CompanyCustomText4] = s.[CompanyCustomText" +
                    "4], d.[CompanyStandingOrderNoDate] = s.[CompanyStandingOrderNoDate], d.[CompanyStandingO" +
                    "rderNo] = s.[CompanyStandingOrderNo], d.[CompanyNote] = s.[CompanyNote], d.[CompanyIsSyn" +
                    "ch] = s.[CompanyIsSynch], d.[CompanyIsEnableCarton] = s.[CompanyIsEnableCarton], d.[HQID] " +
                    "= s.[HQID], d.[CompanyReferenceCode] = s.[CompanyReferenceCode], d.[HooksOnLoan] = s.[Hook" +
                    "sOnLoan], d.[CompanyDiscount] = s.[CompanyDiscount], d.[CompanyOrderNote] = s.[CompanyOrder" +
                    "Note], d.[CompanySalesNote] = s.[CompanySalesNote], d.[CompanyEntity] = s.[CompanyEntity], " +
                    "d.[CompanyPostcode] = s.[CompanyPostcode], d.[CompanyContact] = s.[CompanyContact], d.[Country" +
                    "ID] = s.[CountryID], d.[ExcludeExport] = s.[ExcludeExport], d.[CompanyNotifyBackOrder] = s.[C" +
                    "ompanyNotifyBackOrder], d.[CompanyReqCtnPacking] = s.[CompanyReqCtnPacking], d.[SiteID] = s.[Si" +
                    "teID], d.[CompanyModified] = s.[CompanyModified], d.[CompanyEmailOnExport] = s.[CompanyEmailOnE" +
                    "xport], d.[CompanyMargin] = s.[CompanyMargin], d.[CompanyExoAccNo] = s.[CompanyExoAccNo], d.[Co" +
                    "mpanyConsumerKey] = s.[CompanyConsumerKey], d.[CompanyConsumerSecret] = s.[CompanyConsumerSecr" +
                    "et], d.[CompanyABN] = s.[CompanyABN], d.[CompanyEnableBatchLot] = s.[CompanyEnableBatchLot], d.[F" +
                    "reightCompanyID] = s.[FreightCompanyID], d.[VendorNo] = s.[VendorNo], d.[VendorName] = s.[Vendor" +
                    "Name], d.[SalesForceAccountSFID] = s.[SalesForceAccountSFID], d.[SaleManager] = s.[SaleManager], d" +
                    ".[ExcludeEmailInvoice] = s.[ExcludeEmailInvoice], d.[CompanyCurrencyCode] = s.[CompanyCurrencyCode]" +
                    ", d.[IsDistributionCentre] = s.[IsDistributionCentre], d.[PaymentTermID] = s.[PaymentTermID], d.[" +
                    "IncotermID] = s.[IncotermID], d.[MinDeliveryDays] = s.[MinDeliveryDays], d.[IntegrationSystemCom" +
                    "panyID] = s.[IntegrationSystemCompanyID], d.[CompanyExcludeReport] = s.[CompanyExcludeReport], d." +
                    "[CompanyDeliveryNote] = s.[CompanyDeliveryNote], d.[CompanyShopKey] = s.[CompanyShopKey], d.[Comp" +
                    "anyOpeningTime] = s.[CompanyOpeningTime]\r\n"));
            }
            // OUTPUT emits one row for each inserted, updated or deleted record, and $action gives
            // INSERT, UPDATE or DELETE. For deletions both INSERTED.[CompanyID] and
            // s.[__RecordIndex__] are NULL, because a row not matched by source has no inserted
            // image and no source side. The trailing semicolon is required, since SQL Server
            // demands that a MERGE statement be terminated.
            strSql = (strSql + "OUTPUT INSERTED.[CompanyID], $action, s.[__RecordIndex__] INTO @Output;\r" +
                "\n");
            // Selecting from @Output returns the collected rows as the command's result set. When
            // nothing was affected the set is empty rather than missing, so a reader still finds
            // one result with zero rows.
            strSql = (strSql + "SELECT * FROM @Output");
            // The command carries no parameters of its own, apart from any partition parameters
            // the caller adds before execution.
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            return scCommand;
        }

        /// <summary>
        /// Builds a set-based delete that removes every Company row matched by a row in #Source,
        /// using the merge's CompanyID rule, NULL matching NULL included. It takes no flags or
        /// partition fields and returns only an affected-row count, so ExecuteNonQuery suits it.
        /// </summary>
        protected static System.Data.SqlClient.SqlCommand CreateBulkDelete(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction) {
            // Example: if #Source holds CompanyIDs 3 and 5, table rows 3 and 5 are deleted and the
            // rest stay. A #Source row with a NULL CompanyID deletes every table row whose
            // CompanyID is NULL. Duplicate ids in #Source still delete each target row only once.
            string strSql = "DELETE d\r\nFROM [Company] d\r\nINNER JOIN [#Source] s ON (((d.[CompanyID] IS" +
                " NOT NULL AND s.[CompanyID] IS NOT NULL AND d.[CompanyID] = s.[CompanyID]) OR (d" +
                ".[CompanyID] IS NULL AND s.[CompanyID] IS NULL)))";
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            return scCommand;
        }
        
        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so SQL Server
        /// reads the whole string as one identifier. For example, SiteID becomes [SiteID] and
        /// Site]ID becomes [Site]]ID]. A null name throws NullReferenceException from Replace.
        /// </summary>
        protected static string EscapeSqlName(string strName) {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Plain pass-through property. The setter stores the value without raising
        /// PropertyChanged, even though the class implements INotifyPropertyChanged, so bound
        /// listeners are not told of a change. No SQL text here references it, so none of these
        /// commands read or write it.
        /// </summary>
        public string MobilePhoneNo
        {
            get
            {
                return _MobilePhoneNo;
            }
            set
            {
                _MobilePhoneNo = value;
            }
        }

        /// <summary>
        /// Follows the same pattern as MobilePhoneNo: nothing is raised on set, and it is not a
        /// column in any command here. The commands store SuburbID instead, so this string is never
        /// saved by them.
        /// </summary>
        public string Suburb
        {
            get
            {
                return _Suburb;
            }
            set
            {
                _Suburb = value;
            }
        }
    }
}
#pragma warning restore 1591
