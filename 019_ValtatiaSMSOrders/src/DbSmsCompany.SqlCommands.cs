/*
 * Builds the SQL Server commands that write rows of the Company table: a single-row insert that
 * returns the new CompanyID, an update and a delete keyed by CompanyID, and a bulk MERGE driven by
 * a #Source temporary table. The three single-row builders return commands whose parameters are
 * declared by name and type only, so the caller fills each Value before executing. The merge
 * builder assembles its statement from flags and optional partition fields, and returns one output
 * row per affected record. Every command is bound to the supplied connection and transaction, and
 * all use the class's SQLTIMEOUT as their timeout.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Valtatia.SMSOrders
{
	internal partial class DbSmsCompany : INotifyPropertyChanged
	{
		/// <summary>
		/// Returns an unexecuted insert command for one Company row. The caller must set every
		/// parameter's Value, using DBNull.Value for SQL NULL, because SqlClient treats a parameter
		/// whose Value is a C# null as not supplied and the batch then fails. The transaction must
		/// belong to the given connection.
		/// </summary>
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// CompanyID is absent from the column list, so the database supplies it. The OUTPUT
			// clause captures that value into a table variable, and the final SELECT returns it as
			// a one-row, one-column result. A direct OUTPUT without INTO is rejected by SQL Server
			// when the table has enabled triggers, which this two-step form avoids.
			var strSql = @"DECLARE @Output TABLE([CompanyID] INT);
INSERT INTO [Company] ([SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEnableCarton], [HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [CompanyOrderNote], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [SiteID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID], [VendorNo], [VendorName], [SalesForceAccountSFID], [SaleManager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [IsDistributionCentre], [PaymentTermID], [IncotermID], [MinDeliveryDays], [IntegrationSystemCompanyID], [CompanyExcludeReport], [CompanyDeliveryNote], [CompanyShopKey], [CompanyOpeningTime], [FuelLevyMode], [FuelLevyCost], [IntegrationSystemCompanySource])
OUTPUT INSERTED.[CompanyID] INTO @Output
VALUES (@SuburbID, @CompanyName, @CompanyAddress, @StateID, @CompanyPricingLevel, @CompanyInactive, @CompanyWebsite, @CompanyTruckRunNo, @CompanyDeliveryPriority, @CompanyTerminalNo, @CompanyTypeID, @CompanyCode, @CompanyPostalAddress, @CompanyStatus, @CompanyEditDate, @CompanyRebate, @GroupID, @CompanyCreditDays, @CompanyRequiresOrderNo, @CompanyEmailAddress, @CompanyFax, @CompanyTel, @CompanyCustomText3, @CompanyCustomText2, @CompanyCustomText1, @CompanyCustomText5, @CompanyCustomText4, @CompanyStandingOrderNoDate, @CompanyStandingOrderNo, @CompanyNote, @CompanyIsSynch, @CompanyIsEnableCarton, @HQID, @CompanyReferenceCode, @HooksOnLoan, @CompanyDiscount, @CompanyOrderNote, @CompanySalesNote, @CompanyEntity, @CompanyPostcode, @CompanyContact, @CountryID, @ExcludeExport, @CompanyNotifyBackOrder, @CompanyReqCtnPacking, @SiteID, @CompanyModified, @CompanyEmailOnExport, @CompanyMargin, @CompanyExoAccNo, @CompanyConsumerKey, @CompanyConsumerSecret, @CompanyABN, @CompanyEnableBatchLot, @FreightCompanyID, @VendorNo, @VendorName, @SalesForceAccountSFID, @SaleManager, @ExcludeEmailInvoice, @CompanyCurrencyCode, @IsDistributionCentre, @PaymentTermID, @IncotermID, @MinDeliveryDays, @IntegrationSystemCompanyID, @CompanyExcludeReport, @CompanyDeliveryNote, @CompanyShopKey, @CompanyOpeningTime, @FuelLevyMode, @FuelLevyCost, @IntegrationSystemCompanySource);
SELECT * FROM @Output";
			// Parameters are matched to the SQL by name, not by position, so each name here must
			// match a placeholder in strSql exactly. Sizes, precision and scale are not set, so
			// SqlClient infers them from each assigned value. CountryID is a UniqueIdentifier, so
			// it takes a Guid rather than an integer.
			return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@SuburbID", SqlDbType.Int }, { "@CompanyName", SqlDbType.NVarChar }, { "@CompanyAddress", SqlDbType.NVarChar }, { "@StateID", SqlDbType.Int }, { "@CompanyPricingLevel", SqlDbType.SmallInt }, { "@CompanyInactive", SqlDbType.Bit }, { "@CompanyWebsite", SqlDbType.NVarChar }, { "@CompanyTruckRunNo", SqlDbType.Int }, { "@CompanyDeliveryPriority", SqlDbType.Int }, { "@CompanyTerminalNo", SqlDbType.BigInt }, { "@CompanyTypeID", SqlDbType.SmallInt }, { "@CompanyCode", SqlDbType.NVarChar }, { "@CompanyPostalAddress", SqlDbType.NVarChar }, { "@CompanyStatus", SqlDbType.SmallInt }, { "@CompanyEditDate", SqlDbType.DateTime }, { "@CompanyRebate", SqlDbType.SmallMoney }, { "@GroupID", SqlDbType.Int }, { "@CompanyCreditDays", SqlDbType.NVarChar }, { "@CompanyRequiresOrderNo", SqlDbType.Bit }, { "@CompanyEmailAddress", SqlDbType.NVarChar }, { "@CompanyFax", SqlDbType.NVarChar }, { "@CompanyTel", SqlDbType.NVarChar }, { "@CompanyCustomText3", SqlDbType.NVarChar }, { "@CompanyCustomText2", SqlDbType.NVarChar }, { "@CompanyCustomText1", SqlDbType.NVarChar }, { "@CompanyCustomText5", SqlDbType.NVarChar }, { "@CompanyCustomText4", SqlDbType.NVarChar }, { "@CompanyStandingOrderNoDate", SqlDbType.DateTime }, { "@CompanyStandingOrderNo", SqlDbType.NVarChar }, { "@CompanyNote", SqlDbType.NVarChar }, { "@CompanyIsSynch", SqlDbType.Bit }, { "@CompanyIsEnableCarton", SqlDbType.Bit }, { "@HQID", SqlDbType.Int }, { "@CompanyReferenceCode", SqlDbType.NVarChar }, { "@HooksOnLoan", SqlDbType.Int }, { "@CompanyDiscount", SqlDbType.SmallMoney }, { "@CompanyOrderNote", SqlDbType.NVarChar }, { "@CompanySalesNote", SqlDbType.NVarChar }, { "@CompanyEntity", SqlDbType.NVarChar }, { "@CompanyPostcode", SqlDbType.NVarChar }, { "@CompanyContact", SqlDbType.NVarChar }, { "@CountryID", SqlDbType.UniqueIdentifier }, { "@ExcludeExport", SqlDbType.Bit }, { "@CompanyNotifyBackOrder", SqlDbType.Bit }, { "@CompanyReqCtnPacking", SqlDbType.Bit }, { "@SiteID", SqlDbType.Int }, { "@CompanyModified", SqlDbType.DateTime }, { "@CompanyEmailOnExport", SqlDbType.Bit }, { "@CompanyMargin", SqlDbType.Decimal }, { "@CompanyExoAccNo", SqlDbType.NVarChar }, { "@CompanyConsumerKey", SqlDbType.NVarChar }, { "@CompanyConsumerSecret", SqlDbType.NVarChar }, { "@CompanyABN", SqlDbType.NVarChar }, { "@CompanyEnableBatchLot", SqlDbType.Bit }, { "@FreightCompanyID", SqlDbType.Int }, { "@VendorNo", SqlDbType.NVarChar }, { "@VendorName", SqlDbType.NVarChar }, { "@SalesForceAccountSFID", SqlDbType.NVarChar }, { "@SaleManager", SqlDbType.NVarChar }, { "@ExcludeEmailInvoice", SqlDbType.Bit }, { "@CompanyCurrencyCode", SqlDbType.NVarChar }, { "@IsDistributionCentre", SqlDbType.Bit }, { "@PaymentTermID", SqlDbType.Int }, { "@IncotermID", SqlDbType.Int }, { "@MinDeliveryDays", SqlDbType.Int }, { "@IntegrationSystemCompanyID", SqlDbType.NVarChar }, { "@CompanyExcludeReport", SqlDbType.Bit }, { "@CompanyDeliveryNote", SqlDbType.NVarChar }, { "@CompanyShopKey", SqlDbType.NVarChar }, { "@CompanyOpeningTime", SqlDbType.NVarChar }, { "@FuelLevyMode", SqlDbType.Int }, { "@FuelLevyCost", SqlDbType.Decimal }, { "@IntegrationSystemCompanySource", SqlDbType.NVarChar } } };
		}

		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The SET list writes every column, so a column the caller wants to leave unchanged
			// must still receive its current value. If no row has the given CompanyID, the
			// statement succeeds and changes zero rows.
			var strSql = @"UPDATE [Company]
SET [SuburbID] = @SuburbID, [CompanyName] = @CompanyName, [CompanyAddress] = @CompanyAddress, [StateID] = @StateID, [CompanyPricingLevel] = @CompanyPricingLevel, [CompanyInactive] = @CompanyInactive, [CompanyWebsite] = @CompanyWebsite, [CompanyTruckRunNo] = @CompanyTruckRunNo, [CompanyDeliveryPriority] = @CompanyDeliveryPriority, [CompanyTerminalNo] = @CompanyTerminalNo, [CompanyTypeID] = @CompanyTypeID, [CompanyCode] = @CompanyCode, [CompanyPostalAddress] = @CompanyPostalAddress, [CompanyStatus] = @CompanyStatus, [CompanyEditDate] = @CompanyEditDate, [CompanyRebate] = @CompanyRebate, [GroupID] = @GroupID, [CompanyCreditDays] = @CompanyCreditDays, [CompanyRequiresOrderNo] = @CompanyRequiresOrderNo, [CompanyEmailAddress] = @CompanyEmailAddress, [CompanyFax] = @CompanyFax, [CompanyTel] = @CompanyTel, [CompanyCustomText3] = @CompanyCustomText3, [CompanyCustomText2] = @CompanyCustomText2, [CompanyCustomText1] = @CompanyCustomText1, [CompanyCustomText5] = @CompanyCustomText5, [CompanyCustomText4] = @CompanyCustomText4, [CompanyStandingOrderNoDate] = @CompanyStandingOrderNoDate, [CompanyStandingOrderNo] = @CompanyStandingOrderNo, [CompanyNote] = @CompanyNote, [CompanyIsSynch] = @CompanyIsSynch, [CompanyIsEnableCarton] = @CompanyIsEnableCarton, [HQID] = @HQID, [CompanyReferenceCode] = @CompanyReferenceCode, [HooksOnLoan] = @HooksOnLoan, [CompanyDiscount] = @CompanyDiscount, [CompanyOrderNote] = @CompanyOrderNote, [CompanySalesNote] = @CompanySalesNote, [CompanyEntity] = @CompanyEntity, [CompanyPostcode] = @CompanyPostcode, [CompanyContact] = @CompanyContact, [CountryID] = @CountryID, [ExcludeExport] = @ExcludeExport, [CompanyNotifyBackOrder] = @CompanyNotifyBackOrder, [CompanyReqCtnPacking] = @CompanyReqCtnPacking, [SiteID] = @SiteID, [CompanyModified] = @CompanyModified, [CompanyEmailOnExport] = @CompanyEmailOnExport, [CompanyMargin] = @CompanyMargin, [CompanyExoAccNo] = @CompanyExoAccNo, [CompanyConsumerKey] = @CompanyConsumerKey, [CompanyConsumerSecret] = @CompanyConsumerSecret, [CompanyABN] = @CompanyABN, [CompanyEnableBatchLot] = @CompanyEnableBatchLot, [FreightCompanyID] = @FreightCompanyID, [VendorNo] = @VendorNo, [VendorName] = @VendorName, [SalesForceAccountSFID] = @SalesForceAccountSFID, [SaleManager] = @SaleManager, [ExcludeEmailInvoice] = @ExcludeEmailInvoice, [CompanyCurrencyCode] = @CompanyCurrencyCode, [IsDistributionCentre] = @IsDistributionCentre, [PaymentTermID] = @PaymentTermID, [IncotermID] = @IncotermID, [MinDeliveryDays] = @MinDeliveryDays, [IntegrationSystemCompanyID] = @IntegrationSystemCompanyID, [CompanyExcludeReport] = @CompanyExcludeReport, [CompanyDeliveryNote] = @CompanyDeliveryNote, [CompanyShopKey] = @CompanyShopKey, [CompanyOpeningTime] = @CompanyOpeningTime, [FuelLevyMode] = @FuelLevyMode, [FuelLevyCost] = @FuelLevyCost, [IntegrationSystemCompanySource] = @IntegrationSystemCompanySource
WHERE ([CompanyID] = @CompanyID)";
			// The parameter list is the insert's list plus @CompanyID at the front. Because
			// binding is by name, that position has no effect on which value reaches which
			// placeholder.
			return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@CompanyID", SqlDbType.Int }, { "@SuburbID", SqlDbType.Int }, { "@CompanyName", SqlDbType.NVarChar }, { "@CompanyAddress", SqlDbType.NVarChar }, { "@StateID", SqlDbType.Int }, { "@CompanyPricingLevel", SqlDbType.SmallInt }, { "@CompanyInactive", SqlDbType.Bit }, { "@CompanyWebsite", SqlDbType.NVarChar }, { "@CompanyTruckRunNo", SqlDbType.Int }, { "@CompanyDeliveryPriority", SqlDbType.Int }, { "@CompanyTerminalNo", SqlDbType.BigInt }, { "@CompanyTypeID", SqlDbType.SmallInt }, { "@CompanyCode", SqlDbType.NVarChar }, { "@CompanyPostalAddress", SqlDbType.NVarChar }, { "@CompanyStatus", SqlDbType.SmallInt }, { "@CompanyEditDate", SqlDbType.DateTime }, { "@CompanyRebate", SqlDbType.SmallMoney }, { "@GroupID", SqlDbType.Int }, { "@CompanyCreditDays", SqlDbType.NVarChar }, { "@CompanyRequiresOrderNo", SqlDbType.Bit }, { "@CompanyEmailAddress", SqlDbType.NVarChar }, { "@CompanyFax", SqlDbType.NVarChar }, { "@CompanyTel", SqlDbType.NVarChar }, { "@CompanyCustomText3", SqlDbType.NVarChar }, { "@CompanyCustomText2", SqlDbType.NVarChar }, { "@CompanyCustomText1", SqlDbType.NVarChar }, { "@CompanyCustomText5", SqlDbType.NVarChar }, { "@CompanyCustomText4", SqlDbType.NVarChar }, { "@CompanyStandingOrderNoDate", SqlDbType.DateTime }, { "@CompanyStandingOrderNo", SqlDbType.NVarChar }, { "@CompanyNote", SqlDbType.NVarChar }, { "@CompanyIsSynch", SqlDbType.Bit }, { "@CompanyIsEnableCarton", SqlDbType.Bit }, { "@HQID", SqlDbType.Int }, { "@CompanyReferenceCode", SqlDbType.NVarChar }, { "@HooksOnLoan", SqlDbType.Int }, { "@CompanyDiscount", SqlDbType.SmallMoney }, { "@CompanyOrderNote", SqlDbType.NVarChar }, { "@CompanySalesNote", SqlDbType.NVarChar }, { "@CompanyEntity", SqlDbType.NVarChar }, { "@CompanyPostcode", SqlDbType.NVarChar }, { "@CompanyContact", SqlDbType.NVarChar }, { "@CountryID", SqlDbType.UniqueIdentifier }, { "@ExcludeExport", SqlDbType.Bit }, { "@CompanyNotifyBackOrder", SqlDbType.Bit }, { "@CompanyReqCtnPacking", SqlDbType.Bit }, { "@SiteID", SqlDbType.Int }, { "@CompanyModified", SqlDbType.DateTime }, { "@CompanyEmailOnExport", SqlDbType.Bit }, { "@CompanyMargin", SqlDbType.Decimal }, { "@CompanyExoAccNo", SqlDbType.NVarChar }, { "@CompanyConsumerKey", SqlDbType.NVarChar }, { "@CompanyConsumerSecret", SqlDbType.NVarChar }, { "@CompanyABN", SqlDbType.NVarChar }, { "@CompanyEnableBatchLot", SqlDbType.Bit }, { "@FreightCompanyID", SqlDbType.Int }, { "@VendorNo", SqlDbType.NVarChar }, { "@VendorName", SqlDbType.NVarChar }, { "@SalesForceAccountSFID", SqlDbType.NVarChar }, { "@SaleManager", SqlDbType.NVarChar }, { "@ExcludeEmailInvoice", SqlDbType.Bit }, { "@CompanyCurrencyCode", SqlDbType.NVarChar }, { "@IsDistributionCentre", SqlDbType.Bit }, { "@PaymentTermID", SqlDbType.Int }, { "@IncotermID", SqlDbType.Int }, { "@MinDeliveryDays", SqlDbType.Int }, { "@IntegrationSystemCompanyID", SqlDbType.NVarChar }, { "@CompanyExcludeReport", SqlDbType.Bit }, { "@CompanyDeliveryNote", SqlDbType.NVarChar }, { "@CompanyShopKey", SqlDbType.NVarChar }, { "@CompanyOpeningTime", SqlDbType.NVarChar }, { "@FuelLevyMode", SqlDbType.Int }, { "@FuelLevyCost", SqlDbType.Decimal }, { "@IntegrationSystemCompanySource", SqlDbType.NVarChar } } };
		}

		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// If no row matches, the statement succeeds with zero rows affected. A CompanyID
			// passed as DBNull.Value also deletes nothing, because `= NULL` is never true.
			var strSql = @"DELETE FROM [Company]
WHERE [CompanyID] = @CompanyID";
			// @CompanyID is the only parameter, and it must be assigned before execution.
			return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@CompanyID", SqlDbType.Int } } };
		}

		/// <summary>
		/// Builds a MERGE from #Source into Company whose clauses depend on the flags. At least one
		/// of blnInsert, blnUpdate or blnDelete must be true, because a MERGE with no WHEN clause
		/// is invalid SQL. A #Source table must exist on the same connection when the command runs.
		/// It must carry CompanyID, every data column, __RecordIndex__ and the modified-flag
		/// column. No parameters are added here, so any the statement references must be added by
		/// the caller.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The ON test pairs rows with equal non-null CompanyIDs, and also pairs a NULL source
			// ID with a NULL destination ID. A source row with a NULL CompanyID normally finds no
			// destination row, so it falls into NOT MATCHED BY TARGET and becomes an insert.
			// @Output records the resulting ID, the MERGE action and the source row's index for
			// each affected row.
			var strSql = @"DECLARE @Output TABLE([CompanyID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);
MERGE INTO [Company] AS d
USING [#Source] AS s
ON (((d.[CompanyID] IS NOT NULL AND s.[CompanyID] IS NOT NULL AND d.[CompanyID] = s.[CompanyID]) OR (d.[CompanyID] IS NULL AND s.[CompanyID] IS NULL)))
";
			// Partition fields narrow the match, and each name is passed through EscapeSqlName.
			// For example, {"SiteID", "GroupID"} appends AND (d.X = s.X) AND (d.Y = s.Y), where X
			// and Y are the escaped names. A null or empty array appends nothing, so matching
			// rests on CompanyID alone.
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
				strSql += @"AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + @")
";
			// With inserts enabled, each source row that has no partner in Company is inserted.
			// Its CompanyID is left for the database to supply, as in CreateInsert.
			if (blnInsert)
			{
				// The line break at the end of each appended fragment keeps the clauses separate
				// when they are concatenated.
				strSql += @"WHEN NOT MATCHED BY TARGET
";
				// The inserted column list has to stay in the same order as the VALUES list below,
				// because the two are matched by position.
				strSql += @"    THEN INSERT ([SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEnableCarton], [HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [CompanyOrderNote], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [SiteID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID], [VendorNo], [VendorName], [SalesForceAccountSFID], [SaleManager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [IsDistributionCentre], [PaymentTermID], [IncotermID], [MinDeliveryDays], [IntegrationSystemCompanyID], [CompanyExcludeReport], [CompanyDeliveryNote], [CompanyShopKey], [CompanyOpeningTime], [FuelLevyMode], [FuelLevyCost], [IntegrationSystemCompanySource])
";
				// Each s.[Column] feeds the column at the same position in the INSERT list above.
				strSql += @"    VALUES (s.[SuburbID], s.[CompanyName], s.[CompanyAddress], s.[StateID], s.[CompanyPricingLevel], s.[CompanyInactive], s.[CompanyWebsite], s.[CompanyTruckRunNo], s.[CompanyDeliveryPriority], s.[CompanyTerminalNo], s.[CompanyTypeID], s.[CompanyCode], s.[CompanyPostalAddress], s.[CompanyStatus], s.[CompanyEditDate], s.[CompanyRebate], s.[GroupID], s.[CompanyCreditDays], s.[CompanyRequiresOrderNo], s.[CompanyEmailAddress], s.[CompanyFax], s.[CompanyTel], s.[CompanyCustomText3], s.[CompanyCustomText2], s.[CompanyCustomText1], s.[CompanyCustomText5], s.[CompanyCustomText4], s.[CompanyStandingOrderNoDate], s.[CompanyStandingOrderNo], s.[CompanyNote], s.[CompanyIsSynch], s.[CompanyIsEnableCarton], s.[HQID], s.[CompanyReferenceCode], s.[HooksOnLoan], s.[CompanyDiscount], s.[CompanyOrderNote], s.[CompanySalesNote], s.[CompanyEntity], s.[CompanyPostcode], s.[CompanyContact], s.[CountryID], s.[ExcludeExport], s.[CompanyNotifyBackOrder], s.[CompanyReqCtnPacking], s.[SiteID], s.[CompanyModified], s.[CompanyEmailOnExport], s.[CompanyMargin], s.[CompanyExoAccNo], s.[CompanyConsumerKey], s.[CompanyConsumerSecret], s.[CompanyABN], s.[CompanyEnableBatchLot], s.[FreightCompanyID], s.[VendorNo], s.[VendorName], s.[SalesForceAccountSFID], s.[SaleManager], s.[ExcludeEmailInvoice], s.[CompanyCurrencyCode], s.[IsDistributionCentre], s.[PaymentTermID], s.[IncotermID], s.[MinDeliveryDays], s.[IntegrationSystemCompanyID], s.[CompanyExcludeReport], s.[CompanyDeliveryNote], s.[CompanyShopKey], s.[CompanyOpeningTime], s.[FuelLevyMode], s.[FuelLevyCost], s.[IntegrationSystemCompanySource])
";
			}
			// With deletes enabled, Company rows that have no partner in #Source are deleted.
			if (blnDelete)
			{
				// With partition fields, deletion is limited to destination rows whose field
				// equals a parameter named "@" plus the raw field name. For SiteID the condition
				// is d.X = @SiteID. The caller must add a parameter with that name to the returned
				// command. Without this condition, every Company row absent from #Source would be
				// deleted.
				if (astrPartitionFields != null && astrPartitionFields.Length > 0)
					strSql += @"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + @")
";
				else
					strSql += @"WHEN NOT MATCHED BY SOURCE
";
				// This DELETE closes whichever NOT MATCHED BY SOURCE header was chosen above.
				strSql += @"    THEN DELETE
";
			}
			// With updates enabled, matched rows are overwritten only when the modified-flag
			// column equals 1. Matched rows with any other flag value, including NULL, are left as
			// they are and produce no output row.
			if (blnUpdate)
			{
				// The flag column name is not prefixed with s. or d., so it must be unambiguous
				// between #Source and Company for the statement to compile.
				strSql += @"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + @" = 1
";
				// Every data column is copied from the source row, so a flagged row replaces the
				// whole destination row except CompanyID.
				strSql += @"    THEN UPDATE SET d.[SuburbID] = s.[SuburbID], d.[CompanyName] = s.[CompanyName], d.[CompanyAddress] = s.[CompanyAddress], d.[StateID] = s.[StateID], d.[CompanyPricingLevel] = s.[CompanyPricingLevel], d.[CompanyInactive] = s.[CompanyInactive], d.[CompanyWebsite] = s.[CompanyWebsite], d.[CompanyTruckRunNo] = s.[CompanyTruckRunNo], d.[CompanyDeliveryPriority] = s.[CompanyDeliveryPriority], d.[CompanyTerminalNo] = s.[CompanyTerminalNo], d.[CompanyTypeID] = s.[CompanyTypeID], d.[CompanyCode] = s.[CompanyCode], d.[CompanyPostalAddress] = s.[CompanyPostalAddress], d.[CompanyStatus] = s.[CompanyStatus], d.[CompanyEditDate] = s.[CompanyEditDate], d.[CompanyRebate] = s.[CompanyRebate], d.[GroupID] = s.[GroupID], d.[CompanyCreditDays] = s.[CompanyCreditDays], d.[CompanyRequiresOrderNo] = s.[CompanyRequiresOrderNo], d.[CompanyEmailAddress] = s.[CompanyEmailAddress], d.[CompanyFax] = s.[CompanyFax], d.[CompanyTel] = s.[CompanyTel], d.[CompanyCustomText3] = s.[CompanyCustomText3], d.[CompanyCustomText2] = s.[CompanyCustomText2], d.[CompanyCustomText1] = s.[CompanyCustomText1], d.[CompanyCustomText5] = s.[CompanyCustomText5], d.[CompanyCustomText4] = s.[CompanyCustomText4], d.[CompanyStandingOrderNoDate] = s.[CompanyStandingOrderNoDate], d.[CompanyStandingOrderNo] = s.[CompanyStandingOrderNo], d.[CompanyNote] = s.[CompanyNote], d.[CompanyIsSynch] = s.[CompanyIsSynch], d.[CompanyIsEnableCarton] = s.[CompanyIsEnableCarton], d.[HQID] = s.[HQID], d.[CompanyReferenceCode] = s.[CompanyReferenceCode], d.[HooksOnLoan] = s.[HooksOnLoan], d.[CompanyDiscount] = s.[CompanyDiscount], d.[CompanyOrderNote] = s.[CompanyOrderNote], d.[CompanySalesNote] = s.[CompanySalesNote], d.[CompanyEntity] = s.[CompanyEntity], d.[CompanyPostcode] = s.[CompanyPostcode], d.[CompanyContact] = s.[CompanyContact], d.[CountryID] = s.[CountryID], d.[ExcludeExport] = s.[ExcludeExport], d.[CompanyNotifyBackOrder] = s.[CompanyNotifyBackOrder], d.[CompanyReqCtnPacking] = s.[CompanyReqCtnPacking], d.[SiteID] = s.[SiteID], d.[CompanyModified] = s.[CompanyModified], d.[CompanyEmailOnExport] = s.[CompanyEmailOnExport], d.[CompanyMargin] = s.[CompanyMargin], d.[CompanyExoAccNo] = s.[CompanyExoAccNo], d.[CompanyConsumerKey] = s.[CompanyConsumerKey], d.[CompanyConsumerSecret] = s.[CompanyConsumerSecret], d.[CompanyABN] = s.[CompanyABN], d.[CompanyEnableBatchLot] = s.[CompanyEnableBatchLot], d.[FreightCompanyID] = s.[FreightCompanyID], d.[VendorNo] = s.[VendorNo], d.[VendorName] = s.[VendorName], d.[SalesForceAccountSFID] = s.[SalesForceAccountSFID], d.[SaleManager] = s.[SaleManager], d.[ExcludeEmailInvoice] = s.[ExcludeEmailInvoice], d.[CompanyCurrencyCode] = s.[CompanyCurrencyCode], d.[IsDistributionCentre] = s.[IsDistributionCentre], d.[PaymentTermID] = s.[PaymentTermID], d.[IncotermID] = s.[IncotermID], d.[MinDeliveryDays] = s.[MinDeliveryDays], d.[IntegrationSystemCompanyID] = s.[IntegrationSystemCompanyID], d.[CompanyExcludeReport] = s.[CompanyExcludeReport], d.[CompanyDeliveryNote] = s.[CompanyDeliveryNote], d.[CompanyShopKey] = s.[CompanyShopKey], d.[CompanyOpeningTime] = s.[CompanyOpeningTime], d.[FuelLevyMode] = s.[FuelLevyMode], d.[FuelLevyCost] = s.[FuelLevyCost], d.[IntegrationSystemCompanySource] = s.[IntegrationSystemCompanySource]
";
			}
			// $action yields INSERT, UPDATE or DELETE for each affected row. For deletions, both
			// INSERTED.[CompanyID] and s.[__RecordIndex__] are NULL, because no new row and no
			// source row exist. For inserts and updates, __RecordIndex__ lets the caller map each
			// result back to the source record that produced it.
			strSql += @"OUTPUT INSERTED.[CompanyID], $action, s.[__RecordIndex__] INTO @Output;
";
			// One row is returned per affected Company row, with three columns: CompanyID, the
			// action and the record index. Rows the MERGE skips do not appear.
			strSql += @"SELECT * FROM @Output";
			// No parameters are attached here. Apart from the partition parameters the delete
			// clause may reference, all values come from #Source.
			return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
		}

	}
}
