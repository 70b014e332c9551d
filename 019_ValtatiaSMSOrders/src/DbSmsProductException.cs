/*
 * Maps rows of the [ProductException] table, keyed by ProductID plus CompanyID, to objects and
 * back using hand-built SQL Server commands. Single rows load through a SELECT whose column order
 * the positional reader constructor relies on. Save chooses INSERT or UPDATE from the m_blnIsNew
 * and m_blnIsDirty flags, which property setters, constructors and successful writes maintain.
 * Bulk operations create a session temp table [#Source], fill it with SqlBulkCopy, run one MERGE
 * or joined DELETE against it, and then drop it, so each bulk call needs an open connection on
 * which #Source does not already exist. Most database-touching methods come in synchronous and
 * asynchronous pairs that follow the same steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

/// =======================================================================
/// <summary>
///     Database entity for the ProductException table.
/// </summary>
/// =======================================================================

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Holds one ProductException row together with the static SQL helpers for it. An instance
    /// carries its seven column values and two state flags that drive Save, and it raises
    /// PropertyChanged for bindings whenever a setter actually changes a value.
    /// </summary>
    internal class DbSmsProductException : INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Raised through RaisePropertyChanged with the property name whenever a setter stores a
        /// different value; the constructors write the fields directly, so loading from a reader
        /// raises nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Default SQL operation timeout, in seconds
        public const int SQLTIMEOUT = 30000;

        /// <summary>
        /// Name of the bit column that tells the bulk MERGE which source rows to update.
        /// CreateMergeSourceTempTable, CreateBulkMergeTable and CreateBulkMerge all read this
        /// constant, so the temp table, the upload table and the statement only stay in step while
        /// it is changed here alone.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// The seven column names in the same order as the SELECT list in CreateSelect and the
        /// reader positions 0 to 6 that the protected reader constructor uses.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[]
        {
            "[ProductID]",
            "[CompanyID]",
            "[ExceptionPrice]",
            "[ExceptionStartDate]",
            "[ExceptionEndDate]",
            "[ExceptionDateRequired]",
            "[ExceptionActive]"
        };

        /// <summary>
        /// One entry per column, in the order of EscapedSelectFields; every entry here is null.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[]
        {
            null, // ProductID
            null, // CompanyID
            null, // ExceptionPrice
            null, // ExceptionStartDate
            null, // ExceptionEndDate
            null, // ExceptionDateRequired
            null  // ExceptionActive
        };

        /// <summary>
        /// Parallel to FieldLengths, with one null entry per column in the same order.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[]
        {
            null, // ProductID
            null, // CompanyID
            null, // ExceptionPrice
            null, // ExceptionStartDate
            null, // ExceptionEndDate
            null, // ExceptionDateRequired
            null  // ExceptionActive
        };

        /// <summary>
        /// Backing fields for the row's columns; ProductID and CompanyID together form the key that
        /// UPDATE, DELETE and both bulk statements match on.
        /// </summary>
        int m_intProductID;
        int m_intCompanyID;
        decimal m_decExceptionPrice;
        /// <summary>
        /// Left at DateTime.MinValue when a new object's date is never set, and that value lies
        /// below the lowest value a SQL Server DATETIME accepts, so the INSERT parameter or bulk
        /// copy rejects it; both dates must be set before saving a new object.
        /// </summary>
        DateTime m_dExceptionStartDate;
        DateTime m_dExceptionEndDate;
        bool m_blnExceptionDateRequired;
        bool m_blnExceptionActive;

        /// <summary>
        /// True only for objects built by the parameterless constructor, until a successful Save or
        /// bulk merge. While it is set, Save issues an INSERT and Delete sends nothing.
        /// </summary>
        bool m_blnIsNew = false;
        /// <summary>
        /// Set by every non-key property setter on a real change and cleared after a successful
        /// save or merge; SetRowMerge also copies it into the modified-flag column, so the bulk
        /// MERGE updates only rows whose flag is 1.
        /// </summary>
        bool m_blnIsDirty = false;

        #endregion

        #region Properties

        /// <summary>
        /// Part of the key. Unlike the non-key properties, this setter leaves m_blnIsDirty
        /// unchanged, so changing only the key of a loaded object does not make Save send an
        /// UPDATE.
        /// </summary>
        public int ProductID
        {
            get { return m_intProductID; }
            set
            {
                // Object.Equals compares the boxed values, so assigning the current value changes
                // nothing and raises no event.
                if (!Object.Equals(m_intProductID, value))
                {
                    m_intProductID = value;
                    RaisePropertyChanged("ProductID");
                }
            }
        }

        /// <summary>
        /// Second half of the key; like ProductID, its setter raises the notification but leaves
        /// m_blnIsDirty unchanged.
        /// </summary>
        public int CompanyID
        {
            get { return m_intCompanyID; }
            set
            {
                if (!Object.Equals(m_intCompanyID, value))
                {
                    m_intCompanyID = value;
                    RaisePropertyChanged("CompanyID");
                }
            }
        }

        /// <summary>
        /// Written to SMALLMONEY columns and parameters, so a value outside the SMALLMONEY range of
        /// -214,748.3648 to 214,748.3647 is accepted here but fails later, when the object is saved
        /// or bulk copied.
        /// </summary>
        public decimal ExceptionPrice
        {
            get { return m_decExceptionPrice; }
            set
            {
                if (!Object.Equals(m_decExceptionPrice, value))
                {
                    m_decExceptionPrice = value;
                                        // Marks the object for UPDATE on the next Save and sets
                                        // the modified flag that the bulk MERGE checks.
                                        m_blnIsDirty = true;
                    RaisePropertyChanged("ExceptionPrice");
                }
            }
        }

        /// <summary>
        /// Stored as DATETIME, which rounds the time part to steps of roughly three milliseconds,
        /// so a value read back may not compare equal to the one set here.
        /// </summary>
        public DateTime ExceptionStartDate
        {
            get { return m_dExceptionStartDate; }
            set
            {
                if (!Object.Equals(m_dExceptionStartDate, value))
                {
                    m_dExceptionStartDate = value;
                                        m_blnIsDirty = true;
                    RaisePropertyChanged("ExceptionStartDate");
                }
            }
        }

        public DateTime ExceptionEndDate
        {
            get { return m_dExceptionEndDate; }
            set
            {
                if (!Object.Equals(m_dExceptionEndDate, value))
                {
                    m_dExceptionEndDate = value;
                                        m_blnIsDirty = true;
                    RaisePropertyChanged("ExceptionEndDate");
                }
            }
        }

        /// <summary>
        /// Like the other non-key setters, a real change here marks the object dirty.
        /// </summary>
        public bool ExceptionDateRequired
        {
            get { return m_blnExceptionDateRequired; }
            set
            {
                if (!Object.Equals(m_blnExceptionDateRequired, value))
                {
                    m_blnExceptionDateRequired = value;
                                        m_blnIsDirty = true;
                    RaisePropertyChanged("ExceptionDateRequired");
                }
            }
        }

        /// <summary>
        /// LoadAllActive filters on this column being 1, so clearing it and saving hides the row
        /// from that query while it stays in the table.
        /// </summary>
        public bool ExceptionActive
        {
            get { return m_blnExceptionActive; }
            set
            {
                if (!Object.Equals(m_blnExceptionActive, value))
                {
                    m_blnExceptionActive = value;
                                        m_blnIsDirty = true;
                    RaisePropertyChanged("ExceptionActive");
                }
            }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a record that Save will INSERT. All fields keep their type defaults (zero,
        /// false, DateTime.MinValue) until they are set, and m_blnIsDirty stays false until a
        /// non-key property changes.
        /// </summary>
        public DbSmsProductException()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        ///     Initializes from an open database reader, using the standard field select order.
        /// </summary>
        protected DbSmsProductException(SqlDataReader drReader)
        {
            // Reads by position 0 to 6, which matches only the column order that CreateSelect
            // emits; a command with another select list needs the Ordinals constructor instead.
            // Both flags keep their false initializers, so the object counts as saved and
            // unchanged.
            m_intProductID = Conversions.ToInteger(drReader[0]);
            m_intCompanyID = Conversions.ToInteger(drReader[1]);
            m_decExceptionPrice = Conversions.ToDecimal(drReader[2]);
            m_dExceptionStartDate = Conversions.ToDate(drReader[3]);
            m_dExceptionEndDate = Conversions.ToDate(drReader[4]);
            m_blnExceptionDateRequired = Conversions.ToBoolean(drReader[5]);
            m_blnExceptionActive = Conversions.ToBoolean(drReader[6]);
        }

        /// <summary>
        /// Reads only the columns that Ordinals found, at their located positions, and any field
        /// whose ordinal is -1 keeps its type default. Example: a reader with columns CompanyID,
        /// ProductID gives FieldCompanyID 0, FieldProductID 1 and -1 for the rest, so the price
        /// stays 0 and both dates stay DateTime.MinValue. The object is treated as existing, not
        /// new.
        /// </summary>
        public DbSmsProductException(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldProductID > -1)
                m_intProductID = Conversions.ToInteger(drReader[oOrdinals.FieldProductID]);
            if (oOrdinals.FieldCompanyID > -1)
                m_intCompanyID = Conversions.ToInteger(drReader[oOrdinals.FieldCompanyID]);
            if (oOrdinals.FieldExceptionPrice > -1)
                m_decExceptionPrice = Conversions.ToDecimal(drReader[oOrdinals.FieldExceptionPrice]);
            if (oOrdinals.FieldExceptionStartDate > -1)
                m_dExceptionStartDate = Conversions.ToDate(drReader[oOrdinals.FieldExceptionStartDate]);
            if (oOrdinals.FieldExceptionEndDate > -1)
                m_dExceptionEndDate = Conversions.ToDate(drReader[oOrdinals.FieldExceptionEndDate]);
            if (oOrdinals.FieldExceptionDateRequired > -1)
                m_blnExceptionDateRequired = Conversions.ToBoolean(drReader[oOrdinals.FieldExceptionDateRequired]);
            if (oOrdinals.FieldExceptionActive > -1)
                m_blnExceptionActive = Conversions.ToBoolean(drReader[oOrdinals.FieldExceptionActive]);
        }

        #endregion

        #region Private Helper Methods

        protected void RaisePropertyChanged(string strPropertyName)
        {
            // Copies the delegate into a local first, so a handler removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler eventPropertyChanged = PropertyChanged;
            if (eventPropertyChanged != null)
            {
                eventPropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        /// <summary>
        ///     Sets the INSERT parameters, based on the current field values.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // Writes by index into the collection built by CreateInsert, whose parameters are
            // added in this same order; reordering either side alone binds values to the wrong
            // parameters.
            scCommand.Parameters[0].Value = m_intProductID;
            scCommand.Parameters[1].Value = m_intCompanyID;
            scCommand.Parameters[2].Value = m_decExceptionPrice;
            scCommand.Parameters[3].Value = m_dExceptionStartDate;
            scCommand.Parameters[4].Value = m_dExceptionEndDate;
            scCommand.Parameters[5].Value = m_blnExceptionDateRequired;
            scCommand.Parameters[6].Value = m_blnExceptionActive;
        }

        /// <summary>
        ///     Sets the UPDATE parameters, based on the current field values.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            // CreateUpdate adds its parameters in the same order as CreateInsert, so the same
            // index mapping applies: indexes 0 and 1 feed the WHERE clause and the rest feed SET.
            scCommand.Parameters[0].Value = m_intProductID;
            scCommand.Parameters[1].Value = m_intCompanyID;
            scCommand.Parameters[2].Value = m_decExceptionPrice;
            scCommand.Parameters[3].Value = m_dExceptionStartDate;
            scCommand.Parameters[4].Value = m_dExceptionEndDate;
            scCommand.Parameters[5].Value = m_blnExceptionDateRequired;
            scCommand.Parameters[6].Value = m_blnExceptionActive;
        }

        /// <summary>
        ///     Sets the DELETE parameters, based on the current field values.
        /// </summary>
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            // Fills only the two key parameters that CreateDelete defines.
            scCommand.Parameters[0].Value = m_intProductID;
            scCommand.Parameters[1].Value = m_intCompanyID;
        }

        /// <summary>
        ///     Sets the row values of a single-source merge table, using the field's current values.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            // Positions 0 to 6 follow the column order of CreateBulkMergeTable, and position 7 is
            // its modified-flag column. The temp table's __RecordIndex__ column has no DataTable
            // counterpart and is numbered by the server.
            drRow[0] = m_intProductID;
            drRow[1] = m_intCompanyID;
            drRow[2] = m_decExceptionPrice;
            drRow[3] = m_dExceptionStartDate;
            drRow[4] = m_dExceptionEndDate;
            drRow[5] = m_blnExceptionDateRequired;
            drRow[6] = m_blnExceptionActive;
            // The dirty flag decides whether a matched row is updated. A new object whose key
            // already exists in the table, but whose non-key properties were never set, carries
            // false here, so the MERGE neither inserts nor updates it.
            drRow[7] = m_blnIsDirty;
        }

        /// <summary>
        ///     Sets the row values of a single-source, delete-only merge table.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            // Positions 0 and 1 match the two columns of CreateBulkDeleteTable.
            drRow[0] = m_intProductID;
            drRow[1] = m_intCompanyID;
        }

        #endregion

        #region Partial Implementation Methods

        /// <summary>
        ///     Loads a count of the object's records from a database.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // CreateCount with no conditions counts the whole table, and COUNT(*) always yields
            // exactly one row for the scalar to read.
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(LoadFromScalar(scCommand));
        }

        /// <summary>
        ///     Loads a count of the object's records asynchronously from a database.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
        }
        
        /// <summary>
        ///     Loads an object collection that contains all objects of this type from a database.
        /// </summary>
        public static List<DbSmsProductException> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Passes no WHERE, no ORDER BY and no TOP, so every row comes back in whatever order
            // the server chooses, each wrapped as an existing, unmodified object.
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        /// <summary>
        ///     Loads an object collection that contains all objects of this type asynchronously from a database.
        /// </summary>
        public static async Task<List<DbSmsProductException>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }
        
        /// <summary>
        ///     Loads an object from the database based on its primary key.
        /// </summary>
        public static DbSmsProductException LoadByID(int intProductID, int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The key values travel as typed Int parameters instead of being written into the SQL
            // text. LoadFromCommand returns null when no row matches, and the first row if several
            // do.
            using (SqlCommand scCommand = CreateSelect(
                new[] { "[ProductID] = @ProductID", "[CompanyID] = @CompanyID" },
                new[] { CreateParam("@ProductID", SqlDbType.Int, intProductID), CreateParam("@CompanyID", SqlDbType.Int, intCompanyID) },
                null,
                scConnection,
                stTransaction))
                return LoadFromCommand(scCommand);
        }

        /// <summary>
        ///     Loads an object from the database asynchronously based on its primary key.
        /// </summary>
        public static async Task<DbSmsProductException> LoadByIDAsync(int intProductID, int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Builds the same keyed SELECT as LoadByID and awaits the single-row read.
            using (SqlCommand scCommand = CreateSelect(
                new[] { "[ProductID] = @ProductID", "[CompanyID] = @CompanyID" },
                new[] { CreateParam("@ProductID", SqlDbType.Int, intProductID), CreateParam("@CompanyID", SqlDbType.Int, intCompanyID) },
                null,
                scConnection,
                stTransaction))
                return await LoadFromCommandAsync(scCommand);
        }

        /// <summary>
        ///     Saves the current record to the database.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // A new object is always inserted, even if unmodified. An existing one is updated only
            // when dirty, so saving an unchanged loaded object sends nothing.
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    scCommand.ExecuteNonQuery();
                    // Reached only when ExecuteNonQuery returned; if it throws, both flags stay as
                    // they were, and a later Save repeats the same INSERT.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand);
                    scCommand.ExecuteNonQuery();
                    // Clears both flags only after the UPDATE completes, so a failed update leaves
                    // the object dirty.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        ///     Saves the current record to the database asynchronously.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Makes the same decision as Save; the flags stay untouched until the awaited command
            // completes.
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }
        
        /// <summary>
        ///     Deletes the current record from the database.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // A never-saved object has no row to remove, so nothing is sent. Neither flag changes
            // after the DELETE, so the object still counts as existing afterwards.
            if (!m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    scCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        ///     Deletes the current record from the database asynchronously.
        /// </summary>
        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        ///     Saves the new and modified records of a collection in bulk, using a single merge.
        /// </summary>
        public static Changes Save(List<DbSmsProductException> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Collects only the objects that Save would also write, in list order; that order
            // becomes the upload order of #Source and thus of __RecordIndex__.
            LinkedList<DbSmsProductException> lstModified = new LinkedList<DbSmsProductException>();

            foreach (DbSmsProductException dbItem in lstRecords)
                if ((dbItem.m_blnIsNew) || (dbItem.m_blnIsDirty))
                    lstModified.AddLast(dbItem);

            // Insert and update are on but delete is off, so table rows missing from the list are
            // kept. An empty selection still creates, merges and drops the temp table, and returns
            // all-zero Changes.
            return BulkMerge(lstModified.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        ///     Saves the new and modified records of a collection in bulk, using a single merge, asynchronously.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbSmsProductException> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Applies the same new-or-dirty filter as the synchronous bulk Save.
            LinkedList<DbSmsProductException> lstModified = new LinkedList<DbSmsProductException>();

            foreach (DbSmsProductException dbItem in lstRecords)
                if ((dbItem.m_blnIsNew) || (dbItem.m_blnIsDirty))
                    lstModified.AddLast(dbItem);

            return await BulkMergeAsync(lstModified.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        ///     Syncs a table's content with a collection of records in bulk, using a single merge.
        /// </summary>
        public static Changes Sync(List<DbSmsProductException> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Passes every object, modified or not, with delete on. Example: the table holds keys
            // (1,1) and (1,2), and the list holds a dirty (1,1) and a new (3,1); the MERGE updates
            // (1,1), inserts (3,1) and deletes (1,2), returning Inserted 1, Updated 1, Deleted 1
            // and Total 3. An empty list deletes every row of the table.
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        ///     Syncs a table's content with a collection of records in bulk, using a single merge, asynchronously.
        /// </summary>
        public static async Task<Changes> SyncAsync(List<DbSmsProductException> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        ///     Deletes a collection of records from the database in bulk.
        /// </summary>
        public static int Delete(List<DbSmsProductException> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Deletes every object in the list by key, whether or not it was loaded or saved. Keys
            // with no matching row are skipped, and the result is the number of rows actually
            // removed.
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        ///     Deletes a collection of records from the database in bulk, asynchronously.
        /// </summary>
        public static async Task<int> DeleteAsync(List<DbSmsProductException> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        protected static Changes BulkMerge(DbSmsProductException[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes chgChanges = default;
            Exception exBreaker = null;

            // Runs before the try, so a failure here propagates at once and no DROP is attempted.
            // It also fails if #Source still exists on this connection from an earlier call that
            // kept it.
            CreateMergeSourceTempTable(scConnection, stTransaction);

            try
            {
                // #Source must be filled before the MERGE, which reads from it by name.
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    chgChanges = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
            }
            catch (Exception ex)
            {
                // Held rather than rethrown at once, so the finally block can decide whether to
                // drop the temp table before the exception leaves the method. With an outside
                // transaction, rolling that transaction back also removes #Source, because
                // creating a table inside a SQL Server transaction is undone by the rollback.
                exBreaker = ex;
            }
            finally
            {
                // Keep the source table if there was an error and the operation took place in an outside transaction.
                // In all other cases, the table is dropped.
                if ((exBreaker == null) || (stTransaction == null))
                    DropSourceTempTable(scConnection, stTransaction);
            }

            // Rethrow the potential exception to ensure desired rollback if transaction used
            if (exBreaker != null)
                throw exBreaker;

            // Reached only after success. Every object passed in, including ones the MERGE left
            // untouched, is marked saved and unmodified.
            foreach (DbSmsProductException dbItem in atRecords)
            {
                dbItem.m_blnIsNew = false;
                dbItem.m_blnIsDirty = false;
            }

            return chgChanges;
        }

        protected static async Task<Changes> BulkMergeAsync(DbSmsProductException[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes chgChanges = default;
            Exception exBreaker = null;

            // Follows the same steps as BulkMerge. The cleanup in the finally block calls the
            // synchronous DropSourceTempTable, so that step blocks the calling thread.
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    chgChanges = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
            }
            catch (Exception ex)
            {
                exBreaker = ex;
            }
            finally
            {
                // Keep the source table if there was an error and the operation took place in an outside transaction.
                // In all other cases, the table is dropped.
                if ((exBreaker == null) || (stTransaction == null))
                    DropSourceTempTable(scConnection, stTransaction);
            }

            // Rethrow the potential exception to ensure desired rollback if transaction used
            if (exBreaker != null)
                throw exBreaker;

            foreach (DbSmsProductException dbItem in atRecords)
            {
                dbItem.m_blnIsNew = false;
                dbItem.m_blnIsDirty = false;
            }

            return chgChanges;
        }

        protected static int BulkDelete(DbSmsProductException[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intRet = default;
            Exception exBreaker = null;

            // Creates the two-column, key-only shape of #Source; it shares the name #Source with
            // the merge table, so the same conditions about an existing table apply.
            CreateDeleteSourceTempTable(scConnection, stTransaction);

            try
            {
                // Builds one key row in memory per object, in array order. Duplicate keys give
                // duplicate source rows, but the joined DELETE still removes each table row only
                // once.
                using (DataTable dtSource = CreateBulkDeleteTable())
                {
                    DataRow drRow;

                    foreach (DbSmsProductException dbItem in atRecords)
                    {
                        drRow = dtSource.NewRow();
                        dbItem.SetRowDelete(drRow);
                        dtSource.Rows.Add(drRow);
                    }

                    // Passes the same transaction as the other commands; on a connection with an
                    // open transaction, SqlClient refuses commands that omit it.
                    using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";

                        // Maps each DataTable column to the #Source column of the same name, so
                        // mapping is by name rather than by position.
                        foreach (DataColumn dcColumn in dtSource.Columns)
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                        scBulkCopy.WriteToServer(dtSource);
                    }
                }

                // ExecuteNonQuery returns the number of table rows deleted, which becomes the
                // method's result.
                using (SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction))
                    intRet = scBulkDelete.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Kept for the finally block, which drops #Source unless an outside transaction is
                // in use.
                exBreaker = ex;
            }
            finally
            {
                // Keep the source table if there was an error and the operation took place in an outside transaction.
                // In all other cases, the table is dropped.
                if ((exBreaker == null) || (stTransaction == null))
                    DropSourceTempTable(scConnection, stTransaction);
            }

            // Rethrow the potential exception to ensure desired rollback if transaction used
            if (exBreaker != null)
                throw exBreaker;

            return intRet;
        }

        protected static async Task<int> BulkDeleteAsync(DbSmsProductException[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intRet = default;
            Exception exBreaker = null;

            // Follows the same steps as BulkDelete, awaiting the table creation, the bulk copy and
            // the DELETE.
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                using (DataTable dtSource = CreateBulkDeleteTable())
                {
                    DataRow drRow;

                    foreach (DbSmsProductException dbItem in atRecords)
                    {
                        drRow = dtSource.NewRow();
                        dbItem.SetRowDelete(drRow);
                        dtSource.Rows.Add(drRow);
                    }

                    using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn dcColumn in dtSource.Columns)
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                        await scBulkCopy.WriteToServerAsync(dtSource);
                    }
                }

                using (SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction))
                    intRet = await scBulkDelete.ExecuteNonQueryAsync();
            }
            catch (Exception ex)
            {
                exBreaker = ex;
            }
            finally
            {
                // Keep the source table if there was an error and the operation took place in an outside transaction.
                // In all other cases, the table is dropped.
                if ((exBreaker == null) || (stTransaction == null))
                    DropSourceTempTable(scConnection, stTransaction);
            }

            // Rethrow the potential exception to ensure desired rollback if transaction used
            if (exBreaker != null)
                throw exBreaker;

            return intRet;
        }

        protected static Changes ProcessMerge(DbSmsProductException[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;

            // Each reader row is one output row of the MERGE: column 0 holds $action and column 1
            // holds the source __RecordIndex__, which is NULL for deleted rows. Only column 0 is
            // read here.
            using (SqlDataReader oReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (oReader.Read())
                    {
                        // $action yields upper-case INSERT, UPDATE or DELETE, and lowering it
                        // makes the match case-insensitive; any other value is skipped. Example:
                        // output rows INSERT, INSERT, UPDATE give Changes(2, 1, 0) with Total 3.
                        switch (Conversions.ToString(oReader[0]).ToLower())
                        {
                            case "insert":
                                intInserted += 1;
                                break;

                            case "update":
                                intUpdated += 1;
                                break;

                            case "delete":
                                intDeleted += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    oReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);
        }

        protected static async Task<Changes> ProcessMergeAsync(DbSmsProductException[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;

            using (SqlDataReader oReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await oReader.ReadAsync())
                    {
                        // Counts actions exactly as ProcessMerge does.
                        switch (Conversions.ToString(oReader[0]).ToLower())
                        {
                            case "insert":
                                intInserted += 1;
                                break;

                            case "update":
                                intUpdated += 1;
                                break;

                            case "delete":
                                intDeleted += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    oReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);
        }

        protected static void UploadMergeRecordsToTemp(DbSmsProductException[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Builds one DataRow per object in array order via SetRowMerge, then bulk copies them
            // into #Source. The server fills __RecordIndex__ from 0 upward because that column is
            // absent from the DataTable, and the default options leave identity values to the
            // server.
            using (DataTable dtSource = CreateBulkMergeTable())
            {
                foreach (DbSmsProductException dbItem in atRecords)
                {
                    DataRow drRow = dtSource.NewRow();
                    dbItem.SetRowMerge(drRow);
                    dtSource.Rows.Add(drRow);
                }

                using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";

                    foreach (DataColumn dcColumn in dtSource.Columns)
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                    // Type or range mismatches, such as a price outside SMALLMONEY or a date below
                    // the DATETIME range, surface here as an exception, which BulkMerge catches
                    // and rethrows after cleanup.
                    scBulkCopy.WriteToServer(dtSource);
                }
            }
        }

        protected static async Task UploadMergeRecordsToTempAsync(DbSmsProductException[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (DataTable dtSource = CreateBulkMergeTable())
            {
                foreach (DbSmsProductException dbItem in atRecords)
                {
                    DataRow drRow = dtSource.NewRow();
                    dbItem.SetRowMerge(drRow);
                    dtSource.Rows.Add(drRow);
                }

                using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";

                    foreach (DataColumn dcColumn in dtSource.Columns)
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                    await scBulkCopy.WriteToServerAsync(dtSource);
                }
            }
        }

        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Key columns are nullable INT, and the ON clause in CreateBulkMerge treats two NULLs
            // as a match. __RecordIndex__ is IDENTITY(0, 1), so the first uploaded row gets 0, the
            // second 1, and so on. The modified flag is NOT NULL, which SetRowMerge satisfies by
            // always writing it. The single # makes the table local to this connection's session.
            string strSql =
                $"CREATE TABLE [#Source] ([ProductID] INT, [CompanyID] INT, [ExceptionPrice] SMALLMONEY, [ExceptionStartDate] DATETIME, [ExceptionEndDate] DATETIME, [ExceptionDateRequired] BIT, [ExceptionActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [{BULK_MERGE_MODIFIED_FLAG_FIELD}] BIT NOT NULL)";

            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                // SQLTIMEOUT is 30000 seconds, about eight hours and twenty minutes, and every
                // command this class builds uses it.
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql =
                $"CREATE TABLE [#Source] ([ProductID] INT, [CompanyID] INT, [ExceptionPrice] SMALLMONEY, [ExceptionStartDate] DATETIME, [ExceptionEndDate] DATETIME, [ExceptionDateRequired] BIT, [ExceptionActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [{BULK_MERGE_MODIFIED_FLAG_FIELD}] BIT NOT NULL)";

            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Holds only the key columns that the joined DELETE in CreateBulkDelete compares.
            const string strSql =
                "CREATE TABLE [#Source] ([ProductID] INT, [CompanyID] INT)";

            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSql =
                "CREATE TABLE [#Source] ([ProductID] INT, [CompanyID] INT)";

            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Fails if #Source does not exist, so it may run only after a successful create on the
            // same connection.
            const string strSql =
                "DROP TABLE [#Source]";

            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSql =
                "DROP TABLE [#Source]";

            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        protected static DataTable CreateBulkMergeTable()
        {
            // Column names must equal the #Source column names because the uploads map by name;
            // the DataTable's own name plays no part in the copy, which targets
            // DestinationTableName.
            return new DataTable("ProductException")
            {
                Columns =
                {
                    {"ProductID", typeof(Int32)},
                    {"CompanyID", typeof(Int32)},
                    {"ExceptionPrice", typeof(Decimal)},
                    {"ExceptionStartDate", typeof(DateTime)},
                    {"ExceptionEndDate", typeof(DateTime)},
                    {"ExceptionDateRequired", typeof(bool)},
                    {"ExceptionActive", typeof(bool)},
                    {BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool)}
                }
            };
        }

        protected static DataTable CreateBulkDeleteTable()
        {
            // Holds the same two key columns, by name, as the delete-shaped #Source.
            return new DataTable("ProductException")
            {
                Columns =
                {
                    {"ProductID", typeof(Int32)},
                    {"CompanyID", typeof(Int32)}
                }
            };
        }

        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            // ExecuteScalar returns the first column of the first row, which for the COUNT(*)
            // query is the count.
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        protected static DbSmsProductException LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsProductException obj = null;

            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Reads at most the first row and returns null when the command yields none,
                    // so callers of LoadByID must check for null.
                    if (drReader.Read())
                        obj = new DbSmsProductException(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return obj;
        }

        protected static async Task<DbSmsProductException> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsProductException obj = null;

            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                        obj = new DbSmsProductException(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return obj;
        }

        protected static List<DbSmsProductException> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbSmsProductException> lstRecords = new List<DbSmsProductException>();

            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Adds one object per row in reader order; an empty result gives an empty
                    // list, never null.
                    while (drReader.Read())
                        lstRecords.Add(new DbSmsProductException(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstRecords;
        }

        protected static async Task<List<DbSmsProductException>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsProductException> lstRecords = new List<DbSmsProductException>();

            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                        lstRecords.Add(new DbSmsProductException(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstRecords;
        }

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            // Setting the SqlDbType explicitly keeps SqlClient from inferring the type from the
            // value.
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "SELECT COUNT(*)\r\nFROM [ProductException]";
            // Conditions are raw SQL fragments, each wrapped in parentheses and joined by AND;
            // only values passed in aspParams are parameterized. Example: {"[ExceptionActive] =
            // 1", "[CompanyID] = @C"} gives WHERE ([ExceptionActive] = 1) then AND ([CompanyID] =
            // @C) on the next line.
            if ((astrWhere != null) && (astrWhere.Length > 0))
                strSql = $"{strSql}\r\nWHERE ({string.Join(")\r\nAND (", astrWhere)})";

            SqlCommand scRet = new SqlCommand(strSql, scConnection, stTransaction);
            scRet.CommandTimeout = SQLTIMEOUT;

            // A SqlParameter already held by another command's collection cannot be added again,
            // so each call needs fresh parameter objects.
            if ((aspParams != null) && (aspParams.Length > 0))
                scRet.Parameters.AddRange(aspParams);

            return scRet;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // A limit of -1 means no TOP clause.
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Any negative limit omits TOP, while zero or more adds TOP (n), so 0 returns no rows.
            // The column order here is the one the positional reader constructor depends on.
            // Example: limit 10 with sort {"[CompanyID] DESC"} yields SELECT TOP (10) with the
            // seven columns, FROM [ProductException], then ORDER BY [CompanyID] DESC.
            string strSql = (intLimit < 0 ? "SELECT " : "SELECT TOP (" + Conversions.ToString(intLimit) + ") ") + "[ProductID], [CompanyID], [ExceptionPrice], [ExceptionStartDate], [ExceptionEndDate], [ExceptionDateRequired], [ExceptionActive]" + "\r\n" +
                            "FROM [ProductException]";

            if ((astrWhere != null) && (astrWhere.Length > 0))
                strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";

            // Sort entries are raw SQL joined by commas; without any, the row order is left to the
            // server.
            if ((astrSort != null) && (astrSort.Length > 0))
                strSql += "\r\nORDER BY " + string.Join(", ", astrSort);

            SqlCommand scRet = new SqlCommand(strSql, scConnection, stTransaction);
            scRet.CommandTimeout = SQLTIMEOUT;

            if ((aspParams != null) && (aspParams.Length > 0))
                scRet.Parameters.AddRange(aspParams);

            return scRet;
        }

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql =
                "INSERT INTO [ProductException] ([ProductID], [CompanyID], [ExceptionPrice], [ExceptionStartDate], [ExceptionEndDate], [ExceptionDateRequired], [ExceptionActive])\r\nVALUES (@ProductID, @CompanyID, @ExceptionPrice, @ExceptionStartDate, @ExceptionEndDate, @ExceptionDateRequired, @ExceptionActive)";
            // The order in which these parameters are added sets the indexes that SetParamsInsert
            // writes to.
            return new SqlCommand(strSql, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    {"@ProductID", SqlDbType.Int},
                    {"@CompanyID", SqlDbType.Int},
                    {"@ExceptionPrice", SqlDbType.SmallMoney},
                    {"@ExceptionStartDate", SqlDbType.DateTime},
                    {"@ExceptionEndDate", SqlDbType.DateTime},
                    {"@ExceptionDateRequired", SqlDbType.Bit},
                    {"@ExceptionActive", SqlDbType.Bit}
                }
            };
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Key columns appear only in WHERE, so an UPDATE never rewrites a key; after ProductID
            // or CompanyID is changed on a loaded object, the UPDATE targets the row with the new
            // key.
            string strSql =
                "UPDATE [ProductException]" + "\r\n" +
                "SET [ExceptionPrice] = @ExceptionPrice, [ExceptionStartDate] = @ExceptionStartDate, [ExceptionEndDate] = @ExceptionEndDate, [ExceptionDateRequired] = @ExceptionDateRequired, [ExceptionActive] = @ExceptionActive" + "\r\n" +
                "WHERE ([ProductID] = @ProductID) And ([CompanyID] = @CompanyID)";

            // The parameters are added in the same order as in CreateInsert, which SetParamsUpdate
            // relies on.
            return new SqlCommand(strSql, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    {"@ProductID", SqlDbType.Int},
                    {"@CompanyID", SqlDbType.Int},
                    {"@ExceptionPrice", SqlDbType.SmallMoney},
                    {"@ExceptionStartDate", SqlDbType.DateTime},
                    {"@ExceptionEndDate", SqlDbType.DateTime},
                    {"@ExceptionDateRequired", SqlDbType.Bit},
                    {"@ExceptionActive", SqlDbType.Bit}
                }
            };
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql =
                "DELETE FROM [ProductException]" + "\r\n" +
                "WHERE [ProductID] = @ProductID AND [CompanyID] = @CompanyID";

            return new SqlCommand(strSql, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    {"@ProductID", SqlDbType.Int},
                    {"@CompanyID", SqlDbType.Int}
                }
            };
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The ON clause matches when both keys are equal or both are NULL, since a plain =
            // never matches NULL to NULL. The MERGE output goes into the @Output table variable,
            // and the final SELECT returns it, one row per action taken.
            string strSql =
                "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);" + "\r\n" +
                "MERGE INTO [ProductException] AS d" + "\r\n" +
                "USING [#Source] AS s" + "\r\n" +
                "ON " +
                "(((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL))) AND (((d.[CompanyID] IS NOT NULL AND s.[CompanyID] IS NOT NULL AND d.[CompanyID] = s.[CompanyID]) OR (d.[CompanyID] IS NULL AND s.[CompanyID] IS NULL)))" + "\r\n";

            // Partition fields add equality conditions to ON; their names are escaped, but each
            // field must exist in both tables. Every call shown passes null, so this branch and
            // the partitioned delete below stay off.
            if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
                strSql = string.Concat(strSql, "AND (", string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()), ")" + "\r\n");

            if (blnInsert)
            {
                // Source rows with no matching table row are inserted, whatever their modified
                // flag.
                strSql += "WHEN NOT MATCHED BY TARGET\r\n";
                strSql += "    THEN INSERT ([ProductID], [CompanyID], [ExceptionPrice], [ExceptionStartDate], [ExceptionEndDate], [ExceptionDateRequired], [ExceptionActive])\r\n";
                strSql += "    VALUES (s.[ProductID], s.[CompanyID], s.[ExceptionPrice], s.[ExceptionStartDate], s.[ExceptionEndDate], s.[ExceptionDateRequired], s.[ExceptionActive])" + "\r\n";
            }

            if (blnDelete)
            {
                // With partition fields, only table rows whose field equals a parameter named @
                // plus the field name are deleted. No such parameter is added to the command here,
                // so a caller using this branch has to add it.
                if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
                    strSql = string.Concat(strSql, "WHEN NOT MATCHED BY SOURCE AND (", string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()), ")" + "\r\n");
                else
                    strSql += "WHEN NOT MATCHED BY SOURCE" + "\r\n";

                strSql += "    THEN DELETE" + "\r\n";
            }

            if (blnUpdate)
            {
                // The modified-flag column is unqualified and resolves against #Source as long as
                // the target table has no column of that name. Matched rows with flag 0 produce no
                // action and no output row.
                strSql +=
                    "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1" + "\r\n" +
                    "    THEN UPDATE SET d.[ExceptionPrice] = s.[ExceptionPrice], d.[ExceptionStartDate] = s.[ExceptionStartDate], d.[ExceptionEndDate] = s.[ExceptionEndDate], d.[ExceptionDateRequired] = s.[ExceptionDateRequired], d.[ExceptionActive] = s.[ExceptionActive]" + "\r\n";
            }

            // $action is INSERT, UPDATE or DELETE, which ProcessMerge counts; s.[__RecordIndex__]
            // identifies the source row and is NULL for deletions.
            strSql +=
                "OUTPUT $action, s.[__RecordIndex__] INTO @Output;" + "\r\n" +
                "SELECT * FROM @Output";

            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Uses the same null-safe key comparison as the MERGE; each table row that matches at
            // least one source row is deleted once.
            string strSql =
                "DELETE d" + "\r\n" +
                "FROM [ProductException] d" + "\r\n" +
                "INNER JOIN [#Source] s ON (((d.[ProductID] IS NOT NULL AND s.[ProductID] IS NOT NULL AND d.[ProductID] = s.[ProductID]) OR (d.[ProductID] IS NULL AND s.[ProductID] IS NULL))) And (((d.[CompanyID] IS NOT NULL AND s.[CompanyID] IS NOT NULL AND d.[CompanyID] = s.[CompanyID]) OR (d.[CompanyID] IS NULL AND s.[CompanyID] IS NULL)))";

            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        protected static string EscapeSqlName(string strName)
        {
            // Wraps the name in brackets and doubles any closing bracket inside it. Example: a]b
            // becomes [a]]b].
            return "[" + strName.Replace("]", "]]") + "]";
        }

        #endregion

        public static List<DbSmsProductException> LoadAllActive(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The filter is a literal condition with no parameters; the rows come back as
            // existing, unmodified objects.
            using (SqlCommand scCommand = CreateSelect(new[] { "[ExceptionActive] = 1" }, null, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        public static async Task<List<DbSmsProductException>> LoadAllActiveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Uses the same literal filter as LoadAllActive, read asynchronously.
            using (SqlCommand scCommand = CreateSelect(new[] { "[ExceptionActive] = 1" }, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// Locates each column in a reader by name, so the ordinal-based constructor can read any
        /// select list; a field holds -1 when its column is absent.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldProductID;
            public int FieldCompanyID;
            public int FieldExceptionPrice;
            public int FieldExceptionStartDate;
            public int FieldExceptionEndDate;
            public int FieldExceptionDateRequired;
            public int FieldExceptionActive;

            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstFields = new List<string>();
                // Lowercases every reader column name so the lookups below ignore case.
                for (int i = 0, loopTo = drReader.FieldCount - 1; i <= loopTo; i++)
                    lstFields.Add(drReader.GetName(i).ToLower());

                // The prefix itself is not lowercased, so it must be passed in lower case.
                // Example: prefix "pe_" finds a column PE_ProductID as "pe_productid", while
                // prefix "PE_" looks for "PE_productid" and yields -1. With duplicate names,
                // IndexOf returns the first one.
                FieldProductID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "productid");
                FieldCompanyID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "companyid");
                FieldExceptionPrice = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exceptionprice");
                FieldExceptionStartDate = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exceptionstartdate");
                FieldExceptionEndDate = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exceptionenddate");
                FieldExceptionDateRequired = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exceptiondaterequired");
                FieldExceptionActive = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "exceptionactive");
            }
        }

        /// <summary>
        /// Counts returned by the bulk merges; default(Changes) has all four fields at zero.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted) : this()
            {
                // Total is the sum of the three counts; for example, (2, 1, 0) gives a Total of 3.
                this.Total = intInserted + intUpdated + intDeleted;
                this.Inserted = intInserted;
                this.Updated = intUpdated;
                this.Deleted = intDeleted;
            }
        }
    }
}
