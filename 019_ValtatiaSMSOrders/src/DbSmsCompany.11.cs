/*
 * Maps rows of a company table between SQL Server and in-memory DbSmsCompany objects, with one
 * public nullable field per column. Reads go through stored procedures, and the reader constructor
 * turns each row into an object. Writes go through CommitAsync, which sends every field to one
 * commit procedure, refuses records whose __RecordState__ is None or Deleted, and then resets the
 * state to None. RefreshAsync re-reads a row by CompanyID through an SQL template and reflection.
 * GetBulkInsertScript emits a literal INSERT whose column order matches the temporary [#Source]
 * table built by CreateSourceTableAsync. The record state is the shared state: constructors set
 * it, CommitAsync clears it, and assignments to it can raise RecordStateChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsCompany : INotifyPropertyChanged
    {
        #region " Public Static Methods"

        /// <summary>
        /// Returns a list of DbSmsCompany entries from the table
        /// </summary>
        /// <param name="command">The command whose reader supplies the data.</param>
        /// <returns>The List of retrieved DbSmsCompany items</returns>
        public static async Task<List<DbSmsCompany>> GetRecordsAsync(SqlCommand command)
        {
            // The result is never null: a query that yields no rows gives an empty list.
            List<DbSmsCompany> entries = new List<DbSmsCompany>();

            // The command's connection must already be open, since ExecuteReaderAsync throws
            // otherwise. Closing the reader does not close the connection, so the caller keeps
            // ownership of it.
            using (SqlDataReader dataReader = await command.ExecuteReaderAsync())
            {
                try
                {
                    // Each row is built by the reader constructor, so the result set must carry
                    // every column that constructor reads by name. Rows keep the order in which
                    // the procedure returns them.
                    while (await dataReader.ReadAsync())
                    {
                        entries.Add(new DbSmsCompany(dataReader));
                    }
                }
                finally
                {
                    // Closing in finally releases the reader even when a row fails to convert in
                    // the constructor. The connection can then run its next command.
                    dataReader.Close();
                }
            }

            return entries;
        }

        /// <summary>
        /// Returns the first DbSmsCompany entry read by the given command, or null if no row is found.
        /// </summary>
        /// <param name="command">The command whose reader supplies the data.</param>
        /// <returns>The retrieved DbSmsCompany item</returns>
        private static async Task<DbSmsCompany> GetRecordAsync(SqlCommand command)
        {
            // Stays null when the result set is empty, and the caller receives that null.
            DbSmsCompany entry = null;

            using (SqlDataReader dataReader = await command.ExecuteReaderAsync())
            {
                try
                {
                    // Only the first row is read; any further rows are discarded when the reader
                    // closes.
                    if (await dataReader.ReadAsync())
                    {
                        entry = new DbSmsCompany(dataReader);
                    }
                }
                finally
                {
                    dataReader.Close();
                }
            }

            return entry;
        }

        /// <summary>
        /// Executes the given command and returns the first column of the first row.
        /// </summary>
        private static async Task<object> ExecuteScalarAsync(SqlCommand command)
        {
            // Returns null when the command produces no rows and DBNull.Value when the first cell
            // is an SQL NULL. No conversion is applied, so callers cast the object themselves.
            return await command.ExecuteScalarAsync();
        }

        /// <summary>
        /// Returns a list of DbSmsCompany entries from the table, where __RecordIndex__ is between
        /// two given values.
        /// </summary>
        /// <param name="connection">The SQL database connection to use.</param>
        /// <param name="transaction">The Transaction used by the connection.</param>
        /// <param name="fromIndex">The first record __RecordIndex__ to retrieve</param>
        /// <param name="toIndex">The last record __RecordIndex__ to retrieve</param>
        /// <returns>A List of DbSmsCompany items</returns>
        public static async Task<List<DbSmsCompany>> GetRecordsByIndexRangeAsync(SqlConnection connection, SqlTransaction transaction, long fromIndex, long toIndex)
        {
            // Both bounds go to the stored procedure as BigInt parameters. The procedure decides
            // which rows they select and whether the bounds are inclusive. A loop can page through
            // records by calling this repeatedly with successive ranges, such as 0 to 999 and then
            // 1000 to 1999.
            using (SqlCommand command = new SqlCommand("spSMS_SelectCompanyListByIndexRange", connection, transaction))
            {
                // CommandTimeout is in seconds, and the same SQLTIMEOUT value is applied to every
                // command in this class.
                command.CommandTimeout = SQLTIMEOUT;
                command.CommandType = CommandType.StoredProcedure;
                // The parameter names must match the procedure's declared parameters exactly,
                // including the double underscores.
                command.Parameters.Add("@__RecordIndex_FirstRecord__", SqlDbType.BigInt).Value = fromIndex;
                command.Parameters.Add("@__RecordIndex_LastRecord__", SqlDbType.BigInt).Value = toIndex;
                // Awaiting inside the using keeps the command alive until every row has been read
                // into the list.
                return await GetRecordsAsync(command);
            }
        }


        private static async Task<DbSmsCompany> GetRecordByField(string fieldName, object fieldValue, SqlConnection connection, SqlTransaction transaction)
        {
            using (SqlCommand command = new SqlCommand(("spSMS_SelectCompanyListBy" + fieldName), connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                command.CommandType = CommandType.StoredProcedure;
                // The SQL type follows the runtime type of fieldValue; for example, a boxed int
                // gives SqlDbType.Int.
                command.Parameters.Add(("@" + fieldName), GetSqlType(fieldValue)).Value = fieldValue;
                // The reader is not in a using block here, so the finally below is the only place
                // it is closed. A return from inside the try still runs that finally.
                SqlDataReader dataReader = await command.ExecuteReaderAsync();
                try
                {
                    if (await dataReader.ReadAsync())
                    {
                        return new DbSmsCompany(dataReader);
                    }
                    else
                    {
                        return null;
                    }
                }
                finally
                {
                    dataReader.Close();
                }
            }
        }
        #endregion

        #region " Public Methods"
        /// <summary>
        /// "Commits" parameter values to the database; i.e. inserts or updates a database record
        /// depending on whether this record has been added to the database already. Also, the record ID
        /// is updated for newly inserted records.
        /// 
        /// Throws if __RecordState__ is ThisTableRecordState.None or ThisTableRecordState.Deleted.
        /// After a successful commit, __RecordState__ is changed to ThisTableRecordState.None.
        /// 
        /// NOTE: Inserting into SQL Table that has a column 'ID' with auto. increment
        ///         Will Update the member variable with the ID of the new Table row.
        /// </summary>
        /// <param name="connection">The SQL database connection to use. Should be open before calling
        /// this method.</param>
        /// <param name="transaction">The transaction to commit the record inside. Defaults to null.</param>
        /// <param name="RecordIndex">The index to assign this record if it's an insert operation.
        /// Defaults to null for a single-record commit. This value is saved to a special field,
        /// __RecordIndex__, which is used for record retrieval by index range (for higher performance loop).</param>
        public async Task CommitAsync(SqlConnection connection, SqlTransaction transaction = null, long? RecordIndex = null)
        {
            // One procedure handles both inserting and updating. The code sends every field and
            // reads back only @CompanyID.
            using (SqlCommand command = new SqlCommand("spSMS_CommitCompanyList", connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                command.CommandType = CommandType.StoredProcedure;

                // Add parameters to command, which will be passed to the stored procedure

                SqlParameter parameterCompanyID = command.Parameters.Add("@CompanyID", SqlDbType.Int);
                // With InputOutput, Value holds whatever the procedure left in @CompanyID once the
                // command has run, and the code reads it back below.
                parameterCompanyID.Direction = ParameterDirection.InputOutput; // The @ID changes with a new insert
                parameterCompanyID.Value = CompanyID;                // Passing the current ID for update

                command.Parameters.Add("@SuburbID", SqlDbType.Int).Value = SuburbID;

                // Sizes and SQL types here must agree with the procedure's declared parameters. A
                // string longer than the given size, such as 60 characters against NVarChar 50, is
                // cut to the size by SqlClient before it is sent.
                command.Parameters.Add("@CompanyName", SqlDbType.NVarChar, 50).Value = CompanyName;

                // VarChar parameters carry non-Unicode text, so characters outside the database
                // code page can be lost. NVarChar parameters such as CompanyName keep them.
                command.Parameters.Add("@CompanyAddress", SqlDbType.VarChar, 50).Value = CompanyAddress;

                command.Parameters.Add("@StateID", SqlDbType.Int).Value = StateID;

                command.Parameters.Add("@CompanyPricingLevel", SqlDbType.SmallInt).Value = CompanyPricingLevel;

                command.Parameters.Add("@CompanyInactive", SqlDbType.Bit).Value = CompanyInactive;

                command.Parameters.Add("@CompanyWebsite", SqlDbType.VarChar, 100).Value = CompanyWebsite;

                command.Parameters.Add("@CompanyTruckRunNo", SqlDbType.Int).Value = CompanyTruckRunNo;

                command.Parameters.Add("@CompanyDeliveryPriority", SqlDbType.Int).Value = CompanyDeliveryPriority;

                command.Parameters.Add("@CompanyTerminalNo", SqlDbType.BigInt).Value = CompanyTerminalNo;

                command.Parameters.Add("@CompanyTypeID", SqlDbType.SmallInt).Value = CompanyTypeID;

                command.Parameters.Add("@CompanyCode", SqlDbType.VarChar, 50).Value = CompanyCode;

                command.Parameters.Add("@CompanyPostalAddress", SqlDbType.VarChar, 100).Value = CompanyPostalAddress;

                command.Parameters.Add("@CompanyStatus", SqlDbType.SmallInt).Value = CompanyStatus;

                // SqlDbType.DateTime cannot hold DateTime.MinValue, so a field set to that value
                // makes execution fail.
                command.Parameters.Add("@CompanyEditDate", SqlDbType.DateTime).Value = CompanyEditDate;

                // SmallMoney stores four decimal places within roughly plus or minus 214,748. A
                // larger rebate fails when the command runs.
                command.Parameters.Add("@CompanyRebate", SqlDbType.SmallMoney).Value = CompanyRebate;

                command.Parameters.Add("@GroupID", SqlDbType.Int).Value = GroupID;

                command.Parameters.Add("@CompanyCreditDays", SqlDbType.VarChar, 3).Value = CompanyCreditDays;

                command.Parameters.Add("@CompanyRequiresOrderNo", SqlDbType.Bit).Value = CompanyRequiresOrderNo;

                command.Parameters.Add("@CompanyEmailAddress", SqlDbType.VarChar, 60).Value = CompanyEmailAddress;

                command.Parameters.Add("@CompanyFax", SqlDbType.VarChar, 30).Value = CompanyFax;

                command.Parameters.Add("@CompanyTel", SqlDbType.VarChar, 30).Value = CompanyTel;

                command.Parameters.Add("@CompanyCustomText3", SqlDbType.VarChar, 50).Value = CompanyCustomText3;

                command.Parameters.Add("@CompanyCustomText2", SqlDbType.VarChar, 50).Value = CompanyCustomText2;

                command.Parameters.Add("@CompanyCustomText1", SqlDbType.VarChar, 50).Value = CompanyCustomText1;

                command.Parameters.Add("@CompanyCustomText5", SqlDbType.VarChar, 50).Value = CompanyCustomText5;

                command.Parameters.Add("@CompanyCustomText4", SqlDbType.VarChar, 50).Value = CompanyCustomText4;

                command.Parameters.Add("@CompanyStandingOrderNoDate", SqlDbType.DateTime).Value = CompanyStandingOrderNoDate;

                command.Parameters.Add("@CompanyStandingOrderNo", SqlDbType.VarChar, 50).Value = CompanyStandingOrderNo;

                // A size of -1 declares NVARCHAR(MAX), so note fields have no client-side length
                // limit.
                command.Parameters.Add("@CompanyNote", SqlDbType.NVarChar, -1).Value = CompanyNote;

                command.Parameters.Add("@CompanyIsSynch", SqlDbType.Bit).Value = CompanyIsSynch;

                command.Parameters.Add("@CompanyIsEnableCarton", SqlDbType.Bit).Value = CompanyIsEnableCarton;

                command.Parameters.Add("@HQID", SqlDbType.Int).Value = HQID;

                command.Parameters.Add("@CompanyReferenceCode", SqlDbType.VarChar, 100).Value = CompanyReferenceCode;

                command.Parameters.Add("@HooksOnLoan", SqlDbType.Int).Value = HooksOnLoan;

                command.Parameters.Add("@CompanyDiscount", SqlDbType.SmallMoney).Value = CompanyDiscount;

                command.Parameters.Add("@CompanyOrderNote", SqlDbType.NVarChar, -1).Value = CompanyOrderNote;

                command.Parameters.Add("@CompanySalesNote", SqlDbType.NVarChar, -1).Value = CompanySalesNote;

                command.Parameters.Add("@CompanyEntity", SqlDbType.VarChar, 10).Value = CompanyEntity;

                command.Parameters.Add("@CompanyPostcode", SqlDbType.VarChar, 10).Value = CompanyPostcode;

                command.Parameters.Add("@CompanyContact", SqlDbType.VarChar, 50).Value = CompanyContact;

                // CountryID is the record's only Guid field and is sent as UniqueIdentifier.
                command.Parameters.Add("@CountryID", SqlDbType.UniqueIdentifier).Value = CountryID;

                command.Parameters.Add("@ExcludeExport", SqlDbType.Bit).Value = ExcludeExport;

                command.Parameters.Add("@CompanyNotifyBackOrder", SqlDbType.Bit).Value = CompanyNotifyBackOrder;

                command.Parameters.Add("@CompanyReqCtnPacking", SqlDbType.Bit).Value = CompanyReqCtnPacking;

                command.Parameters.Add("@SiteID", SqlDbType.Int).Value = SiteID;

                command.Parameters.Add("@CompanyModified", SqlDbType.DateTime).Value = CompanyModified;

                command.Parameters.Add("@CompanyEmailOnExport", SqlDbType.Bit).Value = CompanyEmailOnExport;

                // Decimal is added without Precision or Scale, so SqlClient infers both from the
                // value.
                command.Parameters.Add("@CompanyMargin", SqlDbType.Decimal).Value = CompanyMargin;

                command.Parameters.Add("@CompanyExoAccNo", SqlDbType.NVarChar, 50).Value = CompanyExoAccNo;

                command.Parameters.Add("@CompanyConsumerKey", SqlDbType.NVarChar, 50).Value = CompanyConsumerKey;

                command.Parameters.Add("@CompanyConsumerSecret", SqlDbType.NVarChar, 50).Value = CompanyConsumerSecret;

                command.Parameters.Add("@CompanyABN", SqlDbType.NVarChar, 50).Value = CompanyABN;

                command.Parameters.Add("@CompanyEnableBatchLot", SqlDbType.Bit).Value = CompanyEnableBatchLot;

                command.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = FreightCompanyID;

                command.Parameters.Add("@VendorNo", SqlDbType.NVarChar, 50).Value = VendorNo;

                command.Parameters.Add("@VendorName", SqlDbType.NVarChar, 50).Value = VendorName;

                command.Parameters.Add("@SalesForceAccountSFID", SqlDbType.NVarChar, 50).Value = SalesForceAccountSFID;

                command.Parameters.Add("@SaleManager", SqlDbType.VarChar, 10).Value = SaleManager;

                command.Parameters.Add("@ExcludeEmailInvoice", SqlDbType.Bit).Value = ExcludeEmailInvoice;

                command.Parameters.Add("@CompanyCurrencyCode", SqlDbType.VarChar, 5).Value = CompanyCurrencyCode;

                command.Parameters.Add("@IsDistributionCentre", SqlDbType.Bit).Value = IsDistributionCentre;

                command.Parameters.Add("@PaymentTermID", SqlDbType.Int).Value = PaymentTermID;

                command.Parameters.Add("@IncotermID", SqlDbType.Int).Value = IncotermID;

                command.Parameters.Add("@MinDeliveryDays", SqlDbType.Int).Value = MinDeliveryDays;

                command.Parameters.Add("@IntegrationSystemCompanyID", SqlDbType.NVarChar, 100).Value = IntegrationSystemCompanyID;

                command.Parameters.Add("@CompanyExcludeReport", SqlDbType.Bit).Value = CompanyExcludeReport;

                command.Parameters.Add("@CompanyDeliveryNote", SqlDbType.NVarChar, -1).Value = CompanyDeliveryNote;

                command.Parameters.Add("@CompanyShopKey", SqlDbType.VarChar, 100).Value = CompanyShopKey;

                command.Parameters.Add("@CompanyOpeningTime", SqlDbType.VarChar, -1).Value = CompanyOpeningTime;

                command.Parameters.Add("@FuelLevyMode", SqlDbType.Int).Value = FuelLevyMode;

                command.Parameters.Add("@FuelLevyCost", SqlDbType.Decimal).Value = FuelLevyCost;

                command.Parameters.Add("@IntegrationSystemCompanySource", SqlDbType.VarChar, 10).Value = IntegrationSystemCompanySource;

                command.Parameters.Add("@__RecordIndex__", SqlDbType.BigInt).Value = Nz(RecordIndex, DBNull.Value);

                // The state is checked only after all parameters are built. The two refusing
                // branches throw before the database is touched.
                switch (__RecordState__)
                {
                    // Throws without executing the command, and the state stays Deleted.
                    case ThisTableRecordState.Deleted:

                        throw new Exception("Cannot commit deleting record of " + this.GetType().Name + " table to the database. " +
                                                  "Only PERMANENT deletion is supported for this table.");

                    // Throws without executing anything. Committing an unchanged record twice
                    // therefore fails the second time, because the first successful commit sets
                    // the state to None.
                    case ThisTableRecordState.None:

                        throw new Exception(this.GetType().Name + " table record has not been modified, commit operation cannot be performed.");

                    // Reached for New, Modified, and any other value cast into the enum.
                    default:

                        // If the procedure throws, the exception propagates before the state reset
                        // below. The state then stays New or Modified, and the commit can be
                        // retried.
                        await command.ExecuteNonQueryAsync(); // Commit data changes to the database

                        // The reset happens before the ID is read back, so the record counts as
                        // saved even if the conversion below fails. The assignment always raises
                        // RecordStateChanged, because the setter fires on every assignment of
                        // None.
                        __RecordState__ = ThisTableRecordState.None; // Record has just been saved.

                        try
                        {
                            // The boxed output is unboxed directly. An int gives the new or
                            // unchanged ID, and a null reference gives null. DBNull.Value makes
                            // the unboxing throw InvalidCastException, which is swallowed, so
                            // CompanyID keeps its previous value.
                            CompanyID = (int?)parameterCompanyID.Value; // Update Member variable with new ID for insertions
                        }
                        catch (Exception)
                        {
                            // Do nothing if ID returned is invalid (Read only table, table without '@ID' field' etc.
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Set this value to True if the data of this record has been already created
        /// in the database. This is important for deciding whether to use Insert or UPDATE
        /// operations in SQL when committing data changes to the database. Default value: False.
        /// </summary>
        public bool IsExistingRecord { get; set; } = false;

        /// <summary>
        /// Maps the runtime type of a boxed value to an SqlDbType for GetRecordByField. Types are
        /// compared exactly, so a boxed int? arrives as int and maps to Int. An enum or a byte[]
        /// matches no branch. The value must not be null, since GetType is called on it.
        /// </summary>
        private static SqlDbType GetSqlType(object value)
        {
            Type type = value.GetType();
            if (type == typeof(bool))
            {
                return SqlDbType.Bit;
            }
            else if (type == typeof(byte))
            {
                return SqlDbType.TinyInt;
            }
            else if (type == typeof(short))
            {
                return SqlDbType.SmallInt;
            }
            else if (type == typeof(int))
            {
                return SqlDbType.Int;
            }
            else if (type == typeof(long))
            {
                return SqlDbType.BigInt;
            }
            else if (type == typeof(decimal))
            {
                return SqlDbType.Decimal;
            }
            else if (type == typeof(float))
            {
                return SqlDbType.Real;
            }
            else if (type == typeof(double))
            {
                return SqlDbType.Float;
            }
            else if (type == typeof(DateTime))
            {
                return SqlDbType.DateTime;
            }
            else if (type == typeof(Guid))
            {
                return SqlDbType.UniqueIdentifier;
            }
            else if (type == typeof(string))
            {
                // No size is set on the parameter, so for strings SqlClient sizes it from the
                // value itself.
                return SqlDbType.NVarChar;
            }
            else
            {
                // default(SqlDbType) is the enum's zero value, SqlDbType.BigInt, so any unlisted
                // type is declared as BigInt.
                return default(SqlDbType);
            }
        }

        /// <summary>
        /// Check for changes in given columns and update the local copy with corresponding new data.
        /// </summary>
        /// <param name="database">The database connection to use in order to retrieve the data.</param>
        /// <param name="transaction">The (optional) transaction to use for the request.</param>
        /// <param name="columnNames">The column names to fetch from the remote database if changes are
        /// detected.</param>
        /// <returns>Returns True to indicate that new data has been retreived into this object from the
        /// remote database.</returns>
        /// <remarks>The current table should contain a '__MODIFIED__' column which can also be defined
        /// dynamically using 'ALTER TABLE SMSCompany ADD [__MODIFIED__] BIT NOT NULL DEFAULT 1'</remarks>
        public async Task<bool> RefreshAsync(SqlConnection database, SqlTransaction transaction, string[] columnNames)
        {
            string sql;
            // The template is loaded by name, and its @SetClause and @@WHERE_CLAUSE@@ markers are
            // replaced below. The result runs as plain SQL text, not as a stored procedure.
            string resource = GetResourceTextFile("__RefreshTableFields_SqlTemplate.sql");

            StringBuilder SetClause = new StringBuilder();
            // Only public instance fields are scanned, so record columns must stay public fields.
            // A column turned into a property would no longer match any name here.
            foreach (FieldInfo property in typeof(DbSmsCompany).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Contains on a string array compares names with case-sensitive equality. An entry
                // that matches no field name is dropped without error, so "companyname" matches
                // nothing.
                if (columnNames.Contains(property.Name))
                {
                    // The column names in the SQL text come from the type's own field names;
                    // the caller's strings only filter them. Matching CompanyName and StateID
                    // gives ",[CompanyName] = @CompanyName" and ",[StateID] = @StateID", each on
                    // its own line. The Remove below drops only the comma before the first one.
                    SetClause.Append(string.Format(",[{0}] = @{0}" + Environment.NewLine, property.Name));
                }
            }
            // An empty clause means no given name matched, which includes an empty columnNames
            // array, and the method throws before any SQL runs. A null columnNames throws earlier,
            // inside Contains, with ArgumentNullException.
            if (SetClause.Length == 0) throw new Exception("None of the given column names was found in this Table");
            SetClause.Remove(0, 1); // to remove ',' character at the beginning

            // The WHERE clause is fixed to the key column, so the template applies to the row
            // whose CompanyID equals this record's CompanyID.
            sql = resource.Replace("@SetClause", SetClause.ToString()).Replace("@@WHERE_CLAUSE@@", "WHERE [CompanyID] = @cmd_ID");

            try
            {
                using (SqlCommand command = new SqlCommand(sql, database, transaction))
                {
                    command.CommandTimeout = SQLTIMEOUT;
                    // The key is bound as a parameter rather than written into the SQL text, so
                    // CompanyID must be set before refreshing.
                    command.Parameters.Add("@cmd_ID", SqlDbType.Int).Value = CompanyID;
                    // SingleRow tells the provider that only the first row is wanted. When no row
                    // matches, ReadAsync returns false and the method ends with false.
                    SqlDataReader dataReader = await command.ExecuteReaderAsync(CommandBehavior.SingleRow);

                    try
                    {
                        if (await dataReader.ReadAsync())
                        {
                            // Every listed field is assigned, not only those named in columnNames,
                            // so every one of these columns must appear in the template's result.
                            // Each field is found by its literal name. If a field is renamed
                            // without changing its string here, GetField returns null and the
                            // SetValue call throws.
                            typeof(DbSmsCompany).GetField("SuburbID").SetValue(this, dataReader["SuburbID"]);
                            typeof(DbSmsCompany).GetField("CompanyName").SetValue(this, dataReader["CompanyName"]);
                            typeof(DbSmsCompany).GetField("CompanyAddress").SetValue(this, dataReader["CompanyAddress"]);
                            typeof(DbSmsCompany).GetField("StateID").SetValue(this, dataReader["StateID"]);
                            typeof(DbSmsCompany).GetField("CompanyPricingLevel").SetValue(this, dataReader["CompanyPricingLevel"]);
                            typeof(DbSmsCompany).GetField("CompanyInactive").SetValue(this, dataReader["CompanyInactive"]);
                            typeof(DbSmsCompany).GetField("CompanyWebsite").SetValue(this, dataReader["CompanyWebsite"]);
                            typeof(DbSmsCompany).GetField("CompanyTruckRunNo").SetValue(this, dataReader["CompanyTruckRunNo"]);
                            typeof(DbSmsCompany).GetField("CompanyDeliveryPriority").SetValue(this, dataReader["CompanyDeliveryPriority"]);
                            typeof(DbSmsCompany).GetField("CompanyTerminalNo").SetValue(this, dataReader["CompanyTerminalNo"]);
                            typeof(DbSmsCompany).GetField("CompanyTypeID").SetValue(this, dataReader["CompanyTypeID"]);
                            typeof(DbSmsCompany).GetField("CompanyCode").SetValue(this, dataReader["CompanyCode"]);
                            typeof(DbSmsCompany).GetField("CompanyPostalAddress").SetValue(this, dataReader["CompanyPostalAddress"]);
                            typeof(DbSmsCompany).GetField("CompanyStatus").SetValue(this, dataReader["CompanyStatus"]);
                            typeof(DbSmsCompany).GetField("CompanyEditDate").SetValue(this, dataReader["CompanyEditDate"]);
                            typeof(DbSmsCompany).GetField("CompanyRebate").SetValue(this, dataReader["CompanyRebate"]);
                            typeof(DbSmsCompany).GetField("GroupID").SetValue(this, dataReader["GroupID"]);
                            typeof(DbSmsCompany).GetField("CompanyCreditDays").SetValue(this, dataReader["CompanyCreditDays"]);
                            typeof(DbSmsCompany).GetField("CompanyRequiresOrderNo").SetValue(this, dataReader["CompanyRequiresOrderNo"]);
                            typeof(DbSmsCompany).GetField("CompanyEmailAddress").SetValue(this, dataReader["CompanyEmailAddress"]);
                            typeof(DbSmsCompany).GetField("CompanyFax").SetValue(this, dataReader["CompanyFax"]);
                            typeof(DbSmsCompany).GetField("CompanyTel").SetValue(this, dataReader["CompanyTel"]);
                            typeof(DbSmsCompany).GetField("CompanyCustomText3").SetValue(this, dataReader["CompanyCustomText3"]);
                            typeof(DbSmsCompany).GetField("CompanyCustomText2").SetValue(this, dataReader["CompanyCustomText2"]);
                            typeof(DbSmsCompany).GetField("CompanyCustomText1").SetValue(this, dataReader["CompanyCustomText1"]);
                            typeof(DbSmsCompany).GetField("CompanyCustomText5").SetValue(this, dataReader["CompanyCustomText5"]);
                            typeof(DbSmsCompany).GetField("CompanyCustomText4").SetValue(this, dataReader["CompanyCustomText4"]);
                            typeof(DbSmsCompany).GetField("CompanyStandingOrderNoDate").SetValue(this, dataReader["CompanyStandingOrderNoDate"]);
                            typeof(DbSmsCompany).GetField("CompanyStandingOrderNo").SetValue(this, dataReader["CompanyStandingOrderNo"]);
                            typeof(DbSmsCompany).GetField("CompanyNote").SetValue(this, dataReader["CompanyNote"]);
                            typeof(DbSmsCompany).GetField("CompanyIsSynch").SetValue(this, dataReader["CompanyIsSynch"]);
                            typeof(DbSmsCompany).GetField("CompanyIsEnableCarton").SetValue(this, dataReader["CompanyIsEnableCarton"]);
                            typeof(DbSmsCompany).GetField("HQID").SetValue(this, dataReader["HQID"]);
                            typeof(DbSmsCompany).GetField("CompanyReferenceCode").SetValue(this, dataReader["CompanyReferenceCode"]);
                            typeof(DbSmsCompany).GetField("HooksOnLoan").SetValue(this, dataReader["HooksOnLoan"]);
                            typeof(DbSmsCompany).GetField("CompanyDiscount").SetValue(this, dataReader["CompanyDiscount"]);
                            typeof(DbSmsCompany).GetField("CompanyOrderNote").SetValue(this, dataReader["CompanyOrderNote"]);
                            typeof(DbSmsCompany).GetField("CompanySalesNote").SetValue(this, dataReader["CompanySalesNote"]);
                            typeof(DbSmsCompany).GetField("CompanyEntity").SetValue(this, dataReader["CompanyEntity"]);
                            typeof(DbSmsCompany).GetField("CompanyPostcode").SetValue(this, dataReader["CompanyPostcode"]);
                            typeof(DbSmsCompany).GetField("CompanyContact").SetValue(this, dataReader["CompanyContact"]);
                            typeof(DbSmsCompany).GetField("CountryID").SetValue(this, dataReader["CountryID"]);
                            typeof(DbSmsCompany).GetField("ExcludeExport").SetValue(this, dataReader["ExcludeExport"]);
                            typeof(DbSmsCompany).GetField("CompanyNotifyBackOrder").SetValue(this, dataReader["CompanyNotifyBackOrder"]);
                            typeof(DbSmsCompany).GetField("CompanyReqCtnPacking").SetValue(this, dataReader["CompanyReqCtnPacking"]);
                            typeof(DbSmsCompany).GetField("SiteID").SetValue(this, dataReader["SiteID"]);
                            typeof(DbSmsCompany).GetField("CompanyModified").SetValue(this, dataReader["CompanyModified"]);
                            typeof(DbSmsCompany).GetField("CompanyEmailOnExport").SetValue(this, dataReader["CompanyEmailOnExport"]);
                            typeof(DbSmsCompany).GetField("CompanyMargin").SetValue(this, dataReader["CompanyMargin"]);
                            typeof(DbSmsCompany).GetField("CompanyExoAccNo").SetValue(this, dataReader["CompanyExoAccNo"]);
                            typeof(DbSmsCompany).GetField("CompanyConsumerKey").SetValue(this, dataReader["CompanyConsumerKey"]);
                            typeof(DbSmsCompany).GetField("CompanyConsumerSecret").SetValue(this, dataReader["CompanyConsumerSecret"]);
                            typeof(DbSmsCompany).GetField("CompanyABN").SetValue(this, dataReader["CompanyABN"]);
                            typeof(DbSmsCompany).GetField("CompanyEnableBatchLot").SetValue(this, dataReader["CompanyEnableBatchLot"]);
                            typeof(DbSmsCompany).GetField("FreightCompanyID").SetValue(this, dataReader["FreightCompanyID"]);
                            typeof(DbSmsCompany).GetField("VendorNo").SetValue(this, dataReader["VendorNo"]);
                            typeof(DbSmsCompany).GetField("VendorName").SetValue(this, dataReader["VendorName"]);
                            typeof(DbSmsCompany).GetField("SalesForceAccountSFID").SetValue(this, dataReader["SalesForceAccountSFID"]);
                            typeof(DbSmsCompany).GetField("SaleManager").SetValue(this, dataReader["SaleManager"]);
                            typeof(DbSmsCompany).GetField("ExcludeEmailInvoice").SetValue(this, dataReader["ExcludeEmailInvoice"]);
                            typeof(DbSmsCompany).GetField("CompanyCurrencyCode").SetValue(this, dataReader["CompanyCurrencyCode"]);
                            typeof(DbSmsCompany).GetField("IsDistributionCentre").SetValue(this, dataReader["IsDistributionCentre"]);
                            typeof(DbSmsCompany).GetField("PaymentTermID").SetValue(this, dataReader["PaymentTermID"]);
                            typeof(DbSmsCompany).GetField("IncotermID").SetValue(this, dataReader["IncotermID"]);
                            typeof(DbSmsCompany).GetField("MinDeliveryDays").SetValue(this, dataReader["MinDeliveryDays"]);
                            typeof(DbSmsCompany).GetField("IntegrationSystemCompanyID").SetValue(this, dataReader["IntegrationSystemCompanyID"]);
                            typeof(DbSmsCompany).GetField("CompanyExcludeReport").SetValue(this, dataReader["CompanyExcludeReport"]);
                            typeof(DbSmsCompany).GetField("CompanyDeliveryNote").SetValue(this, dataReader["CompanyDeliveryNote"]);
                            typeof(DbSmsCompany).GetField("CompanyShopKey").SetValue(this, dataReader["CompanyShopKey"]);
                            typeof(DbSmsCompany).GetField("CompanyOpeningTime").SetValue(this, dataReader["CompanyOpeningTime"]);
                            typeof(DbSmsCompany).GetField("FuelLevyMode").SetValue(this, dataReader["FuelLevyMode"]);
                            typeof(DbSmsCompany).GetField("FuelLevyCost").SetValue(this, dataReader["FuelLevyCost"]);
                            typeof(DbSmsCompany).GetField("IntegrationSystemCompanySource").SetValue(this, dataReader["IntegrationSystemCompanySource"]);

                            // True means a row was found and copied into this object. The record
                            // state is not touched, so a refreshed record keeps whatever state it
                            // had.
                            return true;
                        }
                    }
                    finally
                    {
                        dataReader.Close();
                    }
                }
            }
            catch (Exception e) when (e.Message.Contains("Invalid column name"))
            {
                // Only errors whose message contains "Invalid column name" are caught. They are
                // rethrown wrapped, with the same message and the original as inner exception.
                // Every other exception propagates unchanged.
                throw new Exception(e.Message, e);
            }
            // Reached when no row has this CompanyID; the fields keep their previous values.
            return false;
        }


        /// <summary>
        /// Used to generate a bulk insert script where multiple records are inserted
        /// into the database using a single SQL command execution.
        /// </summary>
        /// <param name="tableName">The table name to insert records into</param>
        /// <returns>The script created for values from this record</returns>
        public string GetBulkInsertScript(string tableName)
        {
            // Values are added in exactly the order of the column list in the statement below.
            // Adding, removing or reordering a field means changing both together. The list ends
            // with 75 entries: 74 fields and the trailing __MODIFIED__ value.
            List<string> columnValueSet = new List<string>();
            // Numeric fields use their plain ToString, and null is written as the SQL keyword
            // NULL.
            columnValueSet.Add(this.CompanyID == null ? "NULL" : this.CompanyID.ToString());
            columnValueSet.Add(this.SuburbID == null ? "NULL" : this.SuburbID.ToString());
            // Strings become literals with every single quote doubled, so it's becomes N'it''s'.
            // The N prefix marks the literal as Unicode, and fields written without it get a plain
            // quoted literal.
            columnValueSet.Add(this.CompanyName == null ? "NULL" : "N'" + this.CompanyName.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyAddress == null ? "NULL" : "'" + this.CompanyAddress.Replace("'", "''") + "'");
            columnValueSet.Add(this.StateID == null ? "NULL" : this.StateID.ToString());
            columnValueSet.Add(this.CompanyPricingLevel == null ? "NULL" : this.CompanyPricingLevel.ToString());
            // Booleans are never written as NULL: true gives 1, while both false and null give 0.
            columnValueSet.Add(this.CompanyInactive == true ? "1" : "0");
            columnValueSet.Add(this.CompanyWebsite == null ? "NULL" : "'" + this.CompanyWebsite.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyTruckRunNo == null ? "NULL" : this.CompanyTruckRunNo.ToString());
            columnValueSet.Add(this.CompanyDeliveryPriority == null ? "NULL" : this.CompanyDeliveryPriority.ToString());
            columnValueSet.Add(this.CompanyTerminalNo == null ? "NULL" : this.CompanyTerminalNo.ToString());
            columnValueSet.Add(this.CompanyTypeID == null ? "NULL" : this.CompanyTypeID.ToString());
            columnValueSet.Add(this.CompanyCode == null ? "NULL" : "'" + this.CompanyCode.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyPostalAddress == null ? "NULL" : "'" + this.CompanyPostalAddress.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyStatus == null ? "NULL" : this.CompanyStatus.ToString());
            // Dates use an invariant pattern with milliseconds, so the literal does not depend on
            // the machine's culture. For example, 9:05:03.250 in the morning prints as
            // 09:05:03.250 after the T.
            columnValueSet.Add(this.CompanyEditDate == null ? "NULL" : "'" + this.CompanyEditDate.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'");
            // Decimals use the invariant culture, so the separator is always a dot: 12.5 prints as
            // 12.5 even where the current culture would write 12,5.
            columnValueSet.Add(this.CompanyRebate == null ? "NULL" : this.CompanyRebate.Value.ToString(CultureInfo.InvariantCulture));
            columnValueSet.Add(this.GroupID == null ? "NULL" : this.GroupID.ToString());
            columnValueSet.Add(this.CompanyCreditDays == null ? "NULL" : "'" + this.CompanyCreditDays.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyRequiresOrderNo == true ? "1" : "0");
            columnValueSet.Add(this.CompanyEmailAddress == null ? "NULL" : "'" + this.CompanyEmailAddress.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyFax == null ? "NULL" : "'" + this.CompanyFax.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyTel == null ? "NULL" : "'" + this.CompanyTel.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyCustomText3 == null ? "NULL" : "'" + this.CompanyCustomText3.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyCustomText2 == null ? "NULL" : "'" + this.CompanyCustomText2.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyCustomText1 == null ? "NULL" : "'" + this.CompanyCustomText1.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyCustomText5 == null ? "NULL" : "'" + this.CompanyCustomText5.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyCustomText4 == null ? "NULL" : "'" + this.CompanyCustomText4.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyStandingOrderNoDate == null ? "NULL" : "'" + this.CompanyStandingOrderNoDate.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'");
            columnValueSet.Add(this.CompanyStandingOrderNo == null ? "NULL" : "N'" + this.CompanyStandingOrderNo.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyNote == null ? "NULL" : "N'" + this.CompanyNote.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyIsSynch == true ? "1" : "0");
            columnValueSet.Add(this.CompanyIsEnableCarton == true ? "1" : "0");
            columnValueSet.Add(this.HQID == null ? "NULL" : this.HQID.ToString());
            columnValueSet.Add(this.CompanyReferenceCode == null ? "NULL" : "'" + this.CompanyReferenceCode.Replace("'", "''") + "'");
            columnValueSet.Add(this.HooksOnLoan == null ? "NULL" : this.HooksOnLoan.ToString());
            columnValueSet.Add(this.CompanyDiscount == null ? "NULL" : this.CompanyDiscount.Value.ToString(CultureInfo.InvariantCulture));
            columnValueSet.Add(this.CompanyOrderNote == null ? "NULL" : "N'" + this.CompanyOrderNote.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanySalesNote == null ? "NULL" : "N'" + this.CompanySalesNote.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyEntity == null ? "NULL" : "'" + this.CompanyEntity.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyPostcode == null ? "NULL" : "'" + this.CompanyPostcode.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyContact == null ? "NULL" : "'" + this.CompanyContact.Replace("'", "''") + "'");
            // The Guid is quoted in its default hyphenated string form, which SQL Server converts
            // to UNIQUEIDENTIFIER.
            columnValueSet.Add(this.CountryID == null ? "NULL" : "'" + this.CountryID.ToString() + "'");
            columnValueSet.Add(this.ExcludeExport == true ? "1" : "0");
            columnValueSet.Add(this.CompanyNotifyBackOrder == true ? "1" : "0");
            columnValueSet.Add(this.CompanyReqCtnPacking == true ? "1" : "0");
            columnValueSet.Add(this.SiteID == null ? "NULL" : this.SiteID.ToString());
            columnValueSet.Add(this.CompanyModified == null ? "NULL" : "'" + this.CompanyModified.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'");
            columnValueSet.Add(this.CompanyEmailOnExport == true ? "1" : "0");
            columnValueSet.Add(this.CompanyMargin == null ? "NULL" : this.CompanyMargin.Value.ToString(CultureInfo.InvariantCulture));
            columnValueSet.Add(this.CompanyExoAccNo == null ? "NULL" : "N'" + this.CompanyExoAccNo.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyConsumerKey == null ? "NULL" : "N'" + this.CompanyConsumerKey.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyConsumerSecret == null ? "NULL" : "N'" + this.CompanyConsumerSecret.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyABN == null ? "NULL" : "N'" + this.CompanyABN.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyEnableBatchLot == true ? "1" : "0");
            columnValueSet.Add(this.FreightCompanyID == null ? "NULL" : this.FreightCompanyID.ToString());
            columnValueSet.Add(this.VendorNo == null ? "NULL" : "N'" + this.VendorNo.Replace("'", "''") + "'");
            columnValueSet.Add(this.VendorName == null ? "NULL" : "N'" + this.VendorName.Replace("'", "''") + "'");
            columnValueSet.Add(this.SalesForceAccountSFID == null ? "NULL" : "N'" + this.SalesForceAccountSFID.Replace("'", "''") + "'");
            columnValueSet.Add(this.SaleManager == null ? "NULL" : "'" + this.SaleManager.Replace("'", "''") + "'");
            columnValueSet.Add(this.ExcludeEmailInvoice == true ? "1" : "0");
            columnValueSet.Add(this.CompanyCurrencyCode == null ? "NULL" : "'" + this.CompanyCurrencyCode.Replace("'", "''") + "'");
            columnValueSet.Add(this.IsDistributionCentre == true ? "1" : "0");
            columnValueSet.Add(this.PaymentTermID == null ? "NULL" : this.PaymentTermID.ToString());
            columnValueSet.Add(this.IncotermID == null ? "NULL" : this.IncotermID.ToString());
            columnValueSet.Add(this.MinDeliveryDays == null ? "NULL" : this.MinDeliveryDays.ToString());
            columnValueSet.Add(this.IntegrationSystemCompanyID == null ? "NULL" : "N'" + this.IntegrationSystemCompanyID.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyExcludeReport == true ? "1" : "0");
            columnValueSet.Add(this.CompanyDeliveryNote == null ? "NULL" : "N'" + this.CompanyDeliveryNote.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyShopKey == null ? "NULL" : "'" + this.CompanyShopKey.Replace("'", "''") + "'");
            columnValueSet.Add(this.CompanyOpeningTime == null ? "NULL" : "'" + this.CompanyOpeningTime.Replace("'", "''") + "'");
            columnValueSet.Add(this.FuelLevyMode == null ? "NULL" : this.FuelLevyMode.ToString());
            columnValueSet.Add(this.FuelLevyCost == null ? "NULL" : this.FuelLevyCost.Value.ToString(CultureInfo.InvariantCulture));
            columnValueSet.Add(this.IntegrationSystemCompanySource == null ? "NULL" : "'" + this.IntegrationSystemCompanySource.Replace("'", "''") + "'");
            // The last value is the __MODIFIED__ flag, which is always 0 for rows inserted by this
            // script.
            columnValueSet.Add("0");

            // Closing brackets in tableName are doubled, so a name a]b becomes [a]]b], and a null
            // tableName yields empty brackets. __RecordIndex__ is not listed, so a target such as
            // #Source, where it is an identity column, numbers the rows itself.
            return "INSERT INTO [" + tableName?.Replace("]", "]]") + "] ([CompanyID], [SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEnableCarton], [HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [CompanyOrderNote], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [SiteID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID], [VendorNo], [VendorName], [SalesForceAccountSFID], [SaleManager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [IsDistributionCentre], [PaymentTermID], [IncotermID], [MinDeliveryDays], [IntegrationSystemCompanyID], [CompanyExcludeReport], [CompanyDeliveryNote], [CompanyShopKey], [CompanyOpeningTime], [FuelLevyMode], [FuelLevyCost], [IntegrationSystemCompanySource], [__MODIFIED__]) VALUES (" + string.Join(", ", columnValueSet.ToArray()) + ")";
        }

        #endregion

        #region " Private Methods"

        /// <summary>
        /// Creates an unsaved record with every field null and the state set to New, which
        /// CommitAsync accepts.
        /// </summary>
        public DbSmsCompany()
        {
            __RecordState__ = ThisTableRecordState.New; // Initial value before assigning data fields
        }

        /// <summary>
        /// Builds a record from the reader's current row without advancing it. Columns are looked
        /// up by name, so a result set missing any of them throws IndexOutOfRangeException. A
        /// column holding SQL NULL leaves its field null.
        /// </summary>
        public DbSmsCompany(SqlDataReader dataReader)
        {
            // The state starts as None because the data comes straight from the database.
            // __HasChanges__ is therefore false, and CommitAsync refuses the record until its
            // state is changed.
            __RecordState__ = ThisTableRecordState.None; // Initial value before assigning data fields

            // Each cast unboxes to the exact CLR type, so the column's SQL type must match: int
            // for int fields, bigint for long, bit for bool, and a money or decimal type for
            // decimal.
            if (dataReader["CompanyID"] != DBNull.Value) this.CompanyID = (int)dataReader["CompanyID"];
            if (dataReader["SuburbID"] != DBNull.Value) this.SuburbID = (int)dataReader["SuburbID"];
            if (dataReader["CompanyName"] != DBNull.Value) this.CompanyName = (string)dataReader["CompanyName"];
            if (dataReader["CompanyAddress"] != DBNull.Value) this.CompanyAddress = (string)dataReader["CompanyAddress"];
            if (dataReader["StateID"] != DBNull.Value) this.StateID = (int)dataReader["StateID"];
            // CompanyPricingLevel, CompanyTypeID and CompanyStatus are unboxed as short, matching
            // the SmallInt parameters in CommitAsync. An int column for any of them would make the
            // unboxing throw.
            if (dataReader["CompanyPricingLevel"] != DBNull.Value) this.CompanyPricingLevel = (short)dataReader["CompanyPricingLevel"];
            if (dataReader["CompanyInactive"] != DBNull.Value) this.CompanyInactive = (bool)dataReader["CompanyInactive"];
            if (dataReader["CompanyWebsite"] != DBNull.Value) this.CompanyWebsite = (string)dataReader["CompanyWebsite"];
            if (dataReader["CompanyTruckRunNo"] != DBNull.Value) this.CompanyTruckRunNo = (int)dataReader["CompanyTruckRunNo"];
            if (dataReader["CompanyDeliveryPriority"] != DBNull.Value) this.CompanyDeliveryPriority = (int)dataReader["CompanyDeliveryPriority"];
            if (dataReader["CompanyTerminalNo"] != DBNull.Value) this.CompanyTerminalNo = (long)dataReader["CompanyTerminalNo"];
            if (dataReader["CompanyTypeID"] != DBNull.Value) this.CompanyTypeID = (short)dataReader["CompanyTypeID"];
            if (dataReader["CompanyCode"] != DBNull.Value) this.CompanyCode = (string)dataReader["CompanyCode"];
            if (dataReader["CompanyPostalAddress"] != DBNull.Value) this.CompanyPostalAddress = (string)dataReader["CompanyPostalAddress"];
            if (dataReader["CompanyStatus"] != DBNull.Value) this.CompanyStatus = (short)dataReader["CompanyStatus"];
            if (dataReader["CompanyEditDate"] != DBNull.Value) this.CompanyEditDate = (DateTime)dataReader["CompanyEditDate"];
            if (dataReader["CompanyRebate"] != DBNull.Value) this.CompanyRebate = (decimal)dataReader["CompanyRebate"];
            if (dataReader["GroupID"] != DBNull.Value) this.GroupID = (int)dataReader["GroupID"];
            if (dataReader["CompanyCreditDays"] != DBNull.Value) this.CompanyCreditDays = (string)dataReader["CompanyCreditDays"];
            if (dataReader["CompanyRequiresOrderNo"] != DBNull.Value) this.CompanyRequiresOrderNo = (bool)dataReader["CompanyRequiresOrderNo"];
            if (dataReader["CompanyEmailAddress"] != DBNull.Value) this.CompanyEmailAddress = (string)dataReader["CompanyEmailAddress"];
            if (dataReader["CompanyFax"] != DBNull.Value) this.CompanyFax = (string)dataReader["CompanyFax"];
            if (dataReader["CompanyTel"] != DBNull.Value) this.CompanyTel = (string)dataReader["CompanyTel"];
            if (dataReader["CompanyCustomText3"] != DBNull.Value) this.CompanyCustomText3 = (string)dataReader["CompanyCustomText3"];
            if (dataReader["CompanyCustomText2"] != DBNull.Value) this.CompanyCustomText2 = (string)dataReader["CompanyCustomText2"];
            if (dataReader["CompanyCustomText1"] != DBNull.Value) this.CompanyCustomText1 = (string)dataReader["CompanyCustomText1"];
            if (dataReader["CompanyCustomText5"] != DBNull.Value) this.CompanyCustomText5 = (string)dataReader["CompanyCustomText5"];
            if (dataReader["CompanyCustomText4"] != DBNull.Value) this.CompanyCustomText4 = (string)dataReader["CompanyCustomText4"];
            if (dataReader["CompanyStandingOrderNoDate"] != DBNull.Value) this.CompanyStandingOrderNoDate = (DateTime)dataReader["CompanyStandingOrderNoDate"];
            if (dataReader["CompanyStandingOrderNo"] != DBNull.Value) this.CompanyStandingOrderNo = (string)dataReader["CompanyStandingOrderNo"];
            if (dataReader["CompanyNote"] != DBNull.Value) this.CompanyNote = (string)dataReader["CompanyNote"];
            if (dataReader["CompanyIsSynch"] != DBNull.Value) this.CompanyIsSynch = (bool)dataReader["CompanyIsSynch"];
            if (dataReader["CompanyIsEnableCarton"] != DBNull.Value) this.CompanyIsEnableCarton = (bool)dataReader["CompanyIsEnableCarton"];
            if (dataReader["HQID"] != DBNull.Value) this.HQID = (int)dataReader["HQID"];
            if (dataReader["CompanyReferenceCode"] != DBNull.Value) this.CompanyReferenceCode = (string)dataReader["CompanyReferenceCode"];
            if (dataReader["HooksOnLoan"] != DBNull.Value) this.HooksOnLoan = (int)dataReader["HooksOnLoan"];
            if (dataReader["CompanyDiscount"] != DBNull.Value) this.CompanyDiscount = (decimal)dataReader["CompanyDiscount"];
            if (dataReader["CompanyOrderNote"] != DBNull.Value) this.CompanyOrderNote = (string)dataReader["CompanyOrderNote"];
            if (dataReader["CompanySalesNote"] != DBNull.Value) this.CompanySalesNote = (string)dataReader["CompanySalesNote"];
            if (dataReader["CompanyEntity"] != DBNull.Value) this.CompanyEntity = (string)dataReader["CompanyEntity"];
            if (dataReader["CompanyPostcode"] != DBNull.Value) this.CompanyPostcode = (string)dataReader["CompanyPostcode"];
            if (dataReader["CompanyContact"] != DBNull.Value) this.CompanyContact = (string)dataReader["CompanyContact"];
            // Unboxing to Guid requires a UNIQUEIDENTIFIER column.
            if (dataReader["CountryID"] != DBNull.Value) this.CountryID = (Guid)dataReader["CountryID"];
            if (dataReader["ExcludeExport"] != DBNull.Value) this.ExcludeExport = (bool)dataReader["ExcludeExport"];
            if (dataReader["CompanyNotifyBackOrder"] != DBNull.Value) this.CompanyNotifyBackOrder = (bool)dataReader["CompanyNotifyBackOrder"];
            if (dataReader["CompanyReqCtnPacking"] != DBNull.Value) this.CompanyReqCtnPacking = (bool)dataReader["CompanyReqCtnPacking"];
            if (dataReader["SiteID"] != DBNull.Value) this.SiteID = (int)dataReader["SiteID"];
            if (dataReader["CompanyModified"] != DBNull.Value) this.CompanyModified = (DateTime)dataReader["CompanyModified"];
            if (dataReader["CompanyEmailOnExport"] != DBNull.Value) this.CompanyEmailOnExport = (bool)dataReader["CompanyEmailOnExport"];
            if (dataReader["CompanyMargin"] != DBNull.Value) this.CompanyMargin = (decimal)dataReader["CompanyMargin"];
            if (dataReader["CompanyExoAccNo"] != DBNull.Value) this.CompanyExoAccNo = (string)dataReader["CompanyExoAccNo"];
            if (dataReader["CompanyConsumerKey"] != DBNull.Value) this.CompanyConsumerKey = (string)dataReader["CompanyConsumerKey"];
            if (dataReader["CompanyConsumerSecret"] != DBNull.Value) this.CompanyConsumerSecret = (string)dataReader["CompanyConsumerSecret"];
            if (dataReader["CompanyABN"] != DBNull.Value) this.CompanyABN = (string)dataReader["CompanyABN"];
            if (dataReader["CompanyEnableBatchLot"] != DBNull.Value) this.CompanyEnableBatchLot = (bool)dataReader["CompanyEnableBatchLot"];
            if (dataReader["FreightCompanyID"] != DBNull.Value) this.FreightCompanyID = (int)dataReader["FreightCompanyID"];
            if (dataReader["VendorNo"] != DBNull.Value) this.VendorNo = (string)dataReader["VendorNo"];
            if (dataReader["VendorName"] != DBNull.Value) this.VendorName = (string)dataReader["VendorName"];
            if (dataReader["SalesForceAccountSFID"] != DBNull.Value) this.SalesForceAccountSFID = (string)dataReader["SalesForceAccountSFID"];
            if (dataReader["SaleManager"] != DBNull.Value) this.SaleManager = (string)dataReader["SaleManager"];
            if (dataReader["ExcludeEmailInvoice"] != DBNull.Value) this.ExcludeEmailInvoice = (bool)dataReader["ExcludeEmailInvoice"];
            if (dataReader["CompanyCurrencyCode"] != DBNull.Value) this.CompanyCurrencyCode = (string)dataReader["CompanyCurrencyCode"];
            if (dataReader["IsDistributionCentre"] != DBNull.Value) this.IsDistributionCentre = (bool)dataReader["IsDistributionCentre"];
            if (dataReader["PaymentTermID"] != DBNull.Value) this.PaymentTermID = (int)dataReader["PaymentTermID"];
            if (dataReader["IncotermID"] != DBNull.Value) this.IncotermID = (int)dataReader["IncotermID"];
            if (dataReader["MinDeliveryDays"] != DBNull.Value) this.MinDeliveryDays = (int)dataReader["MinDeliveryDays"];
            if (dataReader["IntegrationSystemCompanyID"] != DBNull.Value) this.IntegrationSystemCompanyID = (string)dataReader["IntegrationSystemCompanyID"];
            if (dataReader["CompanyExcludeReport"] != DBNull.Value) this.CompanyExcludeReport = (bool)dataReader["CompanyExcludeReport"];
            if (dataReader["CompanyDeliveryNote"] != DBNull.Value) this.CompanyDeliveryNote = (string)dataReader["CompanyDeliveryNote"];
            if (dataReader["CompanyShopKey"] != DBNull.Value) this.CompanyShopKey = (string)dataReader["CompanyShopKey"];
            if (dataReader["CompanyOpeningTime"] != DBNull.Value) this.CompanyOpeningTime = (string)dataReader["CompanyOpeningTime"];
            if (dataReader["FuelLevyMode"] != DBNull.Value) this.FuelLevyMode = (int)dataReader["FuelLevyMode"];
            if (dataReader["FuelLevyCost"] != DBNull.Value) this.FuelLevyCost = (decimal)dataReader["FuelLevyCost"];
            if (dataReader["IntegrationSystemCompanySource"] != DBNull.Value) this.IntegrationSystemCompanySource = (string)dataReader["IntegrationSystemCompanySource"];
        }

        #endregion

        /// <summary>
        /// There is one nullable field per column, so an SQL NULL maps to null rather than to a
        /// default such as 0 or false. These are plain fields, so assigning one changes neither
        /// __RecordState__ nor anything else. RefreshAsync finds them by name through reflection.
        /// </summary>
        public int? CompanyID;
        public int? SuburbID;
        public string CompanyName;
        public string CompanyAddress;
        public int? StateID;
        public short? CompanyPricingLevel;
        public bool? CompanyInactive;
        public string CompanyWebsite;
        public int? CompanyTruckRunNo;
        public int? CompanyDeliveryPriority;
        public long? CompanyTerminalNo;
        public short? CompanyTypeID;
        public string CompanyCode;
        public string CompanyPostalAddress;
        public short? CompanyStatus;
        public DateTime? CompanyEditDate;
        public decimal? CompanyRebate;
        public int? GroupID;
        public string CompanyCreditDays;
        public bool? CompanyRequiresOrderNo;
        public string CompanyEmailAddress;
        public string CompanyFax;
        public string CompanyTel;
        public string CompanyCustomText3;
        public string CompanyCustomText2;
        public string CompanyCustomText1;
        public string CompanyCustomText5;
        public string CompanyCustomText4;
        public DateTime? CompanyStandingOrderNoDate;
        public string CompanyStandingOrderNo;
        public string CompanyNote;
        public bool? CompanyIsSynch;
        public bool? CompanyIsEnableCarton;
        public int? HQID;
        public string CompanyReferenceCode;
        public int? HooksOnLoan;
        public decimal? CompanyDiscount;
        public string CompanyOrderNote;
        public string CompanySalesNote;
        public string CompanyEntity;
        public string CompanyPostcode;
        public string CompanyContact;
        public Guid? CountryID;
        public bool? ExcludeExport;
        public bool? CompanyNotifyBackOrder;
        public bool? CompanyReqCtnPacking;
        public int? SiteID;
        public DateTime? CompanyModified;
        public bool? CompanyEmailOnExport;
        public decimal? CompanyMargin;
        public string CompanyExoAccNo;
        public string CompanyConsumerKey;
        public string CompanyConsumerSecret;
        public string CompanyABN;
        public bool? CompanyEnableBatchLot;
        public int? FreightCompanyID;
        public string VendorNo;
        public string VendorName;
        public string SalesForceAccountSFID;
        public string SaleManager;
        public bool? ExcludeEmailInvoice;
        public string CompanyCurrencyCode;
        public bool? IsDistributionCentre;
        public int? PaymentTermID;
        public int? IncotermID;
        public int? MinDeliveryDays;
        public string IntegrationSystemCompanyID;
        public bool? CompanyExcludeReport;
        public string CompanyDeliveryNote;
        public string CompanyShopKey;
        public string CompanyOpeningTime;
        public int? FuelLevyMode;
        public decimal? FuelLevyCost;
        public string IntegrationSystemCompanySource;

        /// <summary>
        /// True for New, Modified and Deleted; only None counts as unchanged. It reads the backing
        /// field directly.
        /// </summary>
        internal bool __HasChanges__
        {
            get
            {
                switch (_RecordState_)
                {
                    case ThisTableRecordState.None: return false;
                    default: return true;
                }
            }
        }

        /// <summary>
        /// Its default value is None, the enum's zero, until a constructor assigns it through the
        /// property.
        /// </summary>
        private ThisTableRecordState _RecordState_; // backing field
        internal ThisTableRecordState __RecordState__
        {
            get
            {
                return _RecordState_;
            }
            // The setter is private, so only this class can move the state. Repeating a non-None
            // value, such as New to New, stores it without an event. Any real change, and every
            // assignment of None including None to None, raises RecordStateChanged with the new
            // value.
            private set
            {
                // Raise this.RecordStateChanged event only when _RecordState_ changes, or when it is
                // reset to ThisTableRecordState.None
                if (value == ThisTableRecordState.None || _RecordState_ != value)
                {
                    // The field is written before the event fires, so handlers that read
                    // __RecordState__ already see the new value.
                    _RecordState_ = value;
                    // Nothing is called when no handler is subscribed, which is the case inside
                    // the constructors.
                    RecordStateChanged?.Invoke(value);
                }
                else
                {
                    _RecordState_ = value;
                }
            }
        }


        /// <summary>
        /// Returns a DbSmsCompany entry from the table for the given CompanyID
        /// </summary>
        /// <param name="CompanyID">The value to search for</param>
        /// <returns>The retrieved DbSmsCompany item</returns>
        public static Task<DbSmsCompany> GetRecordByCompanyID(int CompanyID, SqlConnection connection, SqlTransaction transaction = null)
        {
            // Passes the boxed int to GetRecordByField, so the parameter type becomes
            // SqlDbType.Int and spSMS_SelectCompanyListByCompanyID is called. Returns null when no
            // company has that ID.
            return GetRecordByField("CompanyID", CompanyID, connection, transaction);
        }

        #region " Source Table"

        /// <summary>
        /// Creates the temporary [#Source] table with all columns of this table.
        /// </summary>
        public static async Task CreateSourceTableAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // Creates a session-scoped temporary table whose columns follow the record fields in
            // the order GetBulkInsertScript uses. Strings are widened to MAX so that no value is
            // cut off. __RecordIndex__ is an identity starting at 0 and stepping by 1, so rows get
            // 0, 1, 2 and so on in insert order. __MODIFIED__ must be supplied by every insert.
            // Fails if [#Source] already exists on this connection.
            using (SqlCommand command = new SqlCommand("CREATE TABLE [#Source] ([CompanyID] INT, [SuburbID] INT, [CompanyName] NVARCHAR(MAX), [CompanyAddress] VARCHAR(MAX), [StateID] INT, [CompanyPricingLevel] SMALLINT, [CompanyInactive] BIT, [CompanyWebsite] VARCHAR(MAX), [CompanyTruckRunNo] INT, [CompanyDeliveryPriority] INT, [CompanyTerminalNo] BIGINT, [CompanyTypeID] SMALLINT, [CompanyCode] VARCHAR(MAX), [CompanyPostalAddress] VARCHAR(MAX), [CompanyStatus] SMALLINT, [CompanyEditDate] DATETIME, [CompanyRebate] SMALLMONEY, [GroupID] INT, [CompanyCreditDays] VARCHAR(MAX), [CompanyRequiresOrderNo] BIT, [CompanyEmailAddress] VARCHAR(MAX), [CompanyFax] VARCHAR(MAX), [CompanyTel] VARCHAR(MAX), [CompanyCustomText3] VARCHAR(MAX), [CompanyCustomText2] VARCHAR(MAX), [CompanyCustomText1] VARCHAR(MAX), [CompanyCustomText5] VARCHAR(MAX), [CompanyCustomText4] VARCHAR(MAX), [CompanyStandingOrderNoDate] DATETIME, [CompanyStandingOrderNo] VARCHAR(MAX), [CompanyNote] NVARCHAR(MAX), [CompanyIsSynch] BIT, [CompanyIsEnableCarton] BIT, [HQID] INT, [CompanyReferenceCode] VARCHAR(MAX), [HooksOnLoan] INT, [CompanyDiscount] SMALLMONEY, [CompanyOrderNote] NVARCHAR(MAX), [CompanySalesNote] NVARCHAR(MAX), [CompanyEntity] VARCHAR(MAX), [CompanyPostcode] VARCHAR(MAX), [CompanyContact] VARCHAR(MAX), [CountryID] UNIQUEIDENTIFIER, [ExcludeExport] BIT, [CompanyNotifyBackOrder] BIT, [CompanyReqCtnPacking] BIT, [SiteID] INT, [CompanyModified] DATETIME, [CompanyEmailOnExport] BIT, [CompanyMargin] DECIMAL(29,9), [CompanyExoAccNo] NVARCHAR(MAX), [CompanyConsumerKey] NVARCHAR(MAX), [CompanyConsumerSecret] NVARCHAR(MAX), [CompanyABN] NVARCHAR(MAX), [CompanyEnableBatchLot] BIT, [FreightCompanyID] INT, [VendorNo] NVARCHAR(MAX), [VendorName] NVARCHAR(MAX), [SalesForceAccountSFID] NVARCHAR(MAX), [SaleManager] VARCHAR(MAX), [ExcludeEmailInvoice] BIT, [CompanyCurrencyCode] VARCHAR(MAX), [IsDistributionCentre] BIT, [PaymentTermID] INT, [IncotermID] INT, [MinDeliveryDays] INT, [IntegrationSystemCompanyID] NVARCHAR(MAX), [CompanyExcludeReport] BIT, [CompanyDeliveryNote] NVARCHAR(MAX), [CompanyShopKey] VARCHAR(MAX), [CompanyOpeningTime] VARCHAR(MAX), [FuelLevyMode] INT, [FuelLevyCost] DECIMAL(29,9), [IntegrationSystemCompanySource] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)", connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                await command.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Creates the temporary [#Source] table holding only the key column of this table.
        /// </summary>
        public static async Task CreateSourceKeyTableAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // Uses the same name, [#Source], as the full table, so only one of the two can exist
            // on a connection at a time. Drop one before creating the other.
            using (SqlCommand command = new SqlCommand("CREATE TABLE [#Source] ([CompanyID] INT)", connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                await command.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Drops the temporary [#Source] table.
        /// </summary>
        public static async Task DropSourceTableAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // Throws if [#Source] does not exist on this connection. Temporary tables also
            // disappear when the session ends.
            using (SqlCommand command = new SqlCommand("DROP TABLE [#Source]", connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                await command.ExecuteNonQueryAsync();
            }
        }

        #endregion

        /// <summary>
        /// Tracks how a record relates to its database row. None means saved or freshly read, New
        /// means no row yet, Modified means changed, and CommitAsync refuses Deleted.
        /// </summary>
        public enum ThisTableRecordState
        {
            /// <summary>
            /// Zero, so it is also the value of an unassigned state field.
            /// </summary>
            None = 0,
            New = 1,
            Modified = 2,
            Deleted = 3
        }

        /// <summary>
        /// Receives the state that was just stored, passed by the __RecordState__ setter.
        /// </summary>
        public delegate void RecordStateChangedEventHandler(ThisTableRecordState NewRecordState);

        public event RecordStateChangedEventHandler RecordStateChanged;

        /// <summary>
        /// Declared to satisfy INotifyPropertyChanged. Assigning a public field cannot raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
