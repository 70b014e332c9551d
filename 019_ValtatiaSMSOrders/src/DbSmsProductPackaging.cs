/*
 * Maps rows of the ProductPackaging table to objects holding an integer ID and a text value. It
 * reads and writes them with SqlCommand and SqlBulkCopy on a connection the caller supplies, with
 * an optional transaction. A single record loads through CreateSelect and a reader constructor,
 * and it saves by an insert that takes back the generated ID when new, or by an update when dirty.
 * Lists are saved, synced or deleted in bulk: the records are copied into the session temp table
 * #Source, then a MERGE or a joined DELETE runs against it, and the MERGE output writes new IDs
 * back into the array by row position. The bulk steps run in a fixed order on one connection
 * (create #Source, upload, run, drop), because #Source exists only in that session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Each instance tracks two flags. m_blnIsNew chooses insert over update on save, and
    /// m_blnIsDirty marks a changed text value so that an existing row is written only when needed.
    /// PropertyChanged reports setter changes to bound listeners.
    /// </summary>
    internal class DbSmsProductPackaging : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Used as the CommandTimeout of every command built here; SqlCommand reads that value in
        /// seconds.
        /// </summary>
        public const int SQLTIMEOUT = 30000;

        /// <summary>
        /// Name of the bit column that carries each record's dirty flag into #Source. The bulk
        /// MERGE updates a matched row only when this column is 1.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        #region Constructors

        /// <summary>
        /// A record built this way is new, so its first Save inserts it. Its ID stays 0 until the
        /// insert returns the generated value.
        /// </summary>
        public DbSmsProductPackaging()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads by fixed position, so the reader's columns must come in CreateSelect's order: ID
        /// at 0 and text at 1. A record loaded this way is neither new nor dirty, so Save does
        /// nothing until its text changes.
        /// </summary>
        protected DbSmsProductPackaging(SqlDataReader drReader)
        {
            m_intProductPackagingID = Conversions.ToInteger(drReader[0]);

            m_strProductPackaging = Conversions.ToString(drReader[1]);
        }

        /// <summary>
        /// Reads at the positions found by Ordinals, so it works on result sets with extra columns
        /// or another column order. A field whose ordinal is -1 is absent from the result and keeps
        /// its default of 0 or null. The record counts as existing and clean.
        /// </summary>
        public DbSmsProductPackaging(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldProductPackagingID > -1)
            {
                m_intProductPackagingID = Conversions.ToInteger(drReader[oOrdinals.FieldProductPackagingID]);
            }

            if (oOrdinals.FieldProductPackaging > -1)
            {
                m_strProductPackaging = Conversions.ToString(drReader[oOrdinals.FieldProductPackaging]);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting the ID raises PropertyChanged but leaves the dirty flag alone, so changing only
        /// the ID makes Save send no UPDATE. Save and ProcessMerge also write through this setter
        /// when the database hands back a generated ID.
        /// </summary>
        public int ProductPackagingID
        {
            get
            {
                return m_intProductPackagingID;
            }
            set
            {
                // object.Equals boxes both ints and compares them by value, so assigning the
                // current ID raises no event.
                if (!object.Equals(m_intProductPackagingID, value))
                {
                    m_intProductPackagingID = value;

                    RaisePropertyChanged("ProductPackagingID");
                }
            }
        }

        public string ProductPackaging
        {
            get
            {
                return m_strProductPackaging;
            }
            set
            {
                // object.Equals compares strings by value and treats two nulls as equal.
                // Reassigning the same text therefore neither marks the record dirty nor raises
                // the event.
                if (!object.Equals(m_strProductPackaging, value))
                {
                    m_strProductPackaging = value;
                    // This flag is what makes instance Save send an UPDATE, and it is the value
                    // the bulk merge uploads as __MODIFIED__.
                    m_blnIsDirty = true;

                    RaisePropertyChanged("ProductPackaging");
                }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Column width published through FieldLengths and FieldLength_ProductPackaging for
        /// callers; the save paths pass the text on unchanged.
        /// </summary>
        private const int MAINBOMBD_TABLE_FIELD_LENGTH_PRODUCTPACKAGING = 50;

        private int m_intProductPackagingID;
        private string m_strProductPackaging;
        /// <summary>
        /// True from the parameterless constructor until a save succeeds; both reader constructors
        /// leave it false.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by the ProductPackaging setter and cleared after a successful save; ID changes do
        /// not set it.
        /// </summary>
        private bool m_blnIsDirty;

        #endregion

        #region Field Info

        /// <summary>
        /// Bracketed column names in the order the positional reader constructor expects.
        /// FieldLengths and FieldPrecisions use the same indexes, and null there means no length or
        /// precision is given.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[]
        {
            /* 0 */ "[ProductPackagingID]",
            /* 1 */ "[ProductPackaging]",
        };

        public static readonly int? [] FieldLengths = new int? []
        {
            /* 0 */ null,
            /* 1 */ MAINBOMBD_TABLE_FIELD_LENGTH_PRODUCTPACKAGING,
        };

        public static readonly int? [] FieldPrecisions = new int? []
        {
            /* 0 */ null,
            /* 1 */ null,
        };

        /// <summary>
        /// The text column's length on its own, for callers that need only this value.
        /// </summary>
        public static readonly int FieldLength_ProductPackaging = MAINBOMBD_TABLE_FIELD_LENGTH_PRODUCTPACKAGING;

        /// <summary>
        /// Finds where each known column sits in a reader's result set, so that the Ordinals-based
        /// constructor can read by position without assuming the column order.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldProductPackagingID;
            public int FieldProductPackaging;

            /// <summary>
            /// Column names are lower-cased before the lookup but the prefix is not, so a prefix
            /// must be given in lower case to match. With prefix "pp_", a column named
            /// PP_ProductPackagingID is found as "pp_productpackagingid". A missing column gives -1
            /// from IndexOf.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                var lstSchemaOrdinals = new List<string>();

                for (var i = 0; i <= (drReader.FieldCount - 1); i++)
                {
                    lstSchemaOrdinals.Add(drReader.GetName(i).ToLower());
                }

                // IndexOf matches whole names, so "productpackaging" does not pick up the
                // productpackagingid column. If two columns share a name, the first position wins.
                FieldProductPackagingID = lstSchemaOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "productpackagingid");
                FieldProductPackaging = lstSchemaOrdinals.IndexOf((strFieldPrefix ?? string.Empty) + "productpackaging");
            }
        }

        #endregion

        #region Change Notifications

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the handler to a local first, so a listener removed on another thread between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            var evPropertyChanged = PropertyChanged;
            if ((evPropertyChanged != null))
            {
                evPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(strPropertyName));
            }
        }

        #endregion

        #region Instance Loading

        /// <summary>
        /// Only the text is bound because the database generates the ID. The parameter must already
        /// exist on the command, and CreateInsert adds it.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters["@ProductPackaging"].Value = m_strProductPackaging;
        }

        /// <summary>
        /// Both parameters are created by CreateUpdate: the ID selects the row and the text is the
        /// new value.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters["@ProductPackagingID"].Value = m_intProductPackagingID;
            scCommand.Parameters["@ProductPackaging"].Value = m_strProductPackaging;
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters["@ProductPackagingID"].Value = m_intProductPackagingID;
        }

        /// <summary>
        /// Fills a row of CreateBulkMergeTable in its column order, with the __MODIFIED__ flag at
        /// position 2. A new record whose text was never set goes up with 0; that does not stop its
        /// insert, because only the update branch tests the flag.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_intProductPackagingID;
            drRow[1] = m_strProductPackaging;
            drRow[2] = m_blnIsDirty;
        }

        /// <summary>
        /// The delete upload needs only the ID, because the joined delete matches on that column
        /// alone.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intProductPackagingID;
        }

        #endregion

        #region Static Loading

        /// <summary>
        /// Runs SELECT COUNT(*) with no filter and converts the scalar result to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int functionReturnValue = default;

            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                functionReturnValue = Conversions.ToInteger(LoadFromScalar(scCommand));
            }

            return functionReturnValue;

        }

        /// <summary>
        /// Same count as GetCount, awaiting the scalar before converting it.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {

            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                var oResult = await LoadFromScalarAsync(scCommand);

                return Conversions.ToInteger(oResult);
            }
        }

        /// <summary>
        /// Returns every row in no set order, since CreateSelect gets no sort. An empty table gives
        /// an empty list, not null.
        /// </summary>
        public static List<DbSmsProductPackaging> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbSmsProductPackaging> functionReturnValue = default;

            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                functionReturnValue = LoadFromCommandList(scCommand);
            }

            return functionReturnValue;

        }

        /// <summary>
        /// Async form of LoadAll; the command stays alive until the awaited read has finished.
        /// </summary>
        public static async Task<List<DbSmsProductPackaging>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {

            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        /// <summary>
        /// Filters through a typed parameter and uses only the first row read. Returns null when no
        /// row has that ID.
        /// </summary>
        public static DbSmsProductPackaging LoadByID(int intProductPackagingID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsProductPackaging functionReturnValue = default;

            using (SqlCommand scCommand = CreateSelect(new[] { "[ProductPackagingID] = @ProductPackagingID" }, new[] { CreateParam("@ProductPackagingID", SqlDbType.Int, intProductPackagingID) }, null, scConnection, stTransaction))
            {
                functionReturnValue = LoadFromCommand(scCommand);
            }

            return functionReturnValue;

        }

        /// <summary>
        /// Async form of LoadByID, with the same null result when nothing matches.
        /// </summary>
        public static async Task<DbSmsProductPackaging> LoadByIDAsync(int intProductPackagingID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {

            using (SqlCommand scCommand = CreateSelect(new[] { "[ProductPackagingID] = @ProductPackagingID" }, new[] { CreateParam("@ProductPackagingID", SqlDbType.Int, intProductPackagingID) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        /// <summary>
        /// A new record is inserted and takes back its generated ID, an existing dirty record is
        /// updated, and an existing clean record causes no database call. The flags are reset only
        /// after the command succeeds, so a call that throws leaves the record new or dirty for a
        /// retry.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);

                    using (SqlDataReader drReader = scCommand.ExecuteReader())
                    {
                        try
                        {
                            // The insert ends by selecting its OUTPUT table, so the single row
                            // carries the new ID. Assigning it through the property also raises
                            // PropertyChanged.
                            if (drReader.Read())
                            {
                                ProductPackagingID = Conversions.ToInteger(drReader[0]);
                            }
                        }
                        finally
                        {
                            drReader.Close();
                        }
                    }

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

                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Same decisions as Save, awaiting the reader, the row read and the update.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);

                    using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                    {
                        try
                        {
                            if (await drReader.ReadAsync())
                            {
                                ProductPackagingID = Conversions.ToInteger(drReader[0]);
                            }
                        }
                        finally
                        {
                            drReader.Close();
                        }
                    }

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
        /// A new record has no row yet, so nothing is sent. The record's flags are left as they
        /// were after the delete.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);

                    scCommand.ExecuteNonQuery();
                }
            }
        }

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
        /// Sends only new or dirty records to BulkMerge, with insert and update on and delete off,
        /// so table rows missing from the list are kept. The linked list keeps input order, which
        /// matters because the merge maps its results back by array position. With nothing changed,
        /// the temp table is still created and an empty merge runs, giving all-zero Changes.
        /// </summary>
        public static Changes Save(List<DbSmsProductPackaging> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstChangedRecords = new LinkedList<DbSmsProductPackaging>();

            foreach (var oRecord in lstRecords)
            {
                if ((oRecord.m_blnIsNew || oRecord.m_blnIsDirty))
                {
                    lstChangedRecords.AddLast(oRecord);
                }
            }

            var oChanges = BulkMerge(lstChangedRecords.ToArray(), true, true, false, scConnection, stTransaction);

            return oChanges;
        }

        /// <summary>
        /// Async form of the list Save, with the same filter and flags.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbSmsProductPackaging> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {

            var lstChangedRecords = new LinkedList<DbSmsProductPackaging>();

            foreach (var oRecord in lstRecords)
            {
                if ((oRecord.m_blnIsNew || oRecord.m_blnIsDirty))
                {
                    lstChangedRecords.AddLast(oRecord);
                }
            }

            var oChanges = await BulkMergeAsync(lstChangedRecords.ToArray(), true, true, false, scConnection, stTransaction);

            return oChanges;
        }

        /// <summary>
        /// Merges every record with delete on. Target rows whose IDs are not in the list are
        /// deleted, records with no matching row are inserted, and matched records are updated only
        /// when dirty. An empty list deletes every row in the table.
        /// </summary>
        public static Changes Sync(List<DbSmsProductPackaging> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var oChanges = BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);

            return oChanges;
        }

        public static async Task<Changes> SyncAsync(List<DbSmsProductPackaging> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {

            var oChanges = await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);

            return oChanges;
        }

        /// <summary>
        /// Deletes the table rows whose IDs match the records and returns the number of rows
        /// affected. Records with no row add nothing to the count, and the objects' flags are not
        /// changed.
        /// </summary>
        public static int Delete(List<DbSmsProductPackaging> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var intChanges = BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);

            return intChanges;
        }

        public static async Task<int> DeleteAsync(List<DbSmsProductPackaging> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {

            var intChanges = await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);

            return intChanges;
        }

        #endregion

        #region Static Helpers

        /// <summary>
        /// Counts of the actions a merge took. Total is computed once in the constructor, so
        /// changing a field later does not update it, and a default Changes is all zeros.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // checked throws OverflowException instead of wrapping if the sum passes
                // int.MaxValue.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }

        /// <summary>
        /// Runs in a fixed order on one connection: create #Source, bulk-copy the records, run the
        /// MERGE and read its output. Any exception is caught so the temp table can be dropped
        /// first, then it is rethrown. Flags are reset only after success, so after a failure the
        /// records still count as new or dirty and a retry sends them again.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProductPackaging[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var oResult = default(Changes);
            Exception oException = null;

            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oResult = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception oException2)
            {
                oException = oException2;
            }
            finally
            {
                // On success, or when there is no caller transaction, #Source is dropped so the
                // name is free for the next bulk call on this connection. When a step fails inside
                // a caller's transaction, the drop is skipped and the exception passed on. The
                // table then stays until that transaction is rolled back, which undoes its
                // creation, or until the session ends.
                if ((oException == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if ((oException != null))
            {
                throw oException;
            }

            // Every record passed in is marked saved, including matched clean records the merge
            // took no action on.
            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oResult;
        }

        /// <summary>
        /// Async form of BulkMerge with the same order and failure handling; the drop in finally
        /// still runs synchronously.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsProductPackaging[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var oResult = default(Changes);
            Exception oException = null;

            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oResult = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception oException2)
            {
                oException = oException2;
            }
            finally
            {
                if ((oException == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if ((oException != null))
            {
                throw oException;
            }

            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oResult;
        }

        /// <summary>
        /// Works like BulkMerge but uses a one-column #Source of IDs and a joined DELETE. The
        /// result is the row count that ExecuteNonQuery reports, and record flags are left as they
        /// were.
        /// </summary>
        protected static int BulkDelete(DbSmsProductPackaging[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int functionReturnValue = default;
            Exception oException = null;

            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                using (DataTable tbChanges = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = tbChanges.NewRow();

                        oRecord.SetRowDelete(drRow);

                        tbChanges.Rows.Add(drRow);
                    }

                    // Columns are mapped by name because the DataTable and #Source share their
                    // column names.
                    using (SqlBulkCopy bcUploader = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        bcUploader.DestinationTableName = "#Source";
                        foreach (DataColumn oColumn in tbChanges.Columns)
                            bcUploader.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

                        bcUploader.WriteToServer(tbChanges);
                    }
                }

                using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    // The count covers target rows actually removed, so IDs with no matching row
                    // add nothing.
                    functionReturnValue = scDelete.ExecuteNonQuery();
                }
            }
            catch (Exception oException2)
            {
                oException = oException2;
            }
            finally
            {
                if ((oException == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if ((oException != null))
            {
                throw oException;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Async form of BulkDelete with the same temp-table lifetime and rethrow.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsProductPackaging[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intResult = default(int);
            Exception oException = null;

            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                using (DataTable tbChanges = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = tbChanges.NewRow();

                        oRecord.SetRowDelete(drRow);

                        tbChanges.Rows.Add(drRow);
                    }

                    using (SqlBulkCopy bcUploader = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        bcUploader.DestinationTableName = "#Source";
                        foreach (DataColumn oColumn in tbChanges.Columns)
                            bcUploader.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

                        await bcUploader.WriteToServerAsync(tbChanges);
                    }
                }

                using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = await scDelete.ExecuteNonQueryAsync();
                }
            }
            catch (Exception oException2)
            {
                oException = oException2;
            }
            finally
            {
                if ((oException == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if ((oException != null))
            {
                throw oException;
            }

            return intResult;
        }

        /// <summary>
        /// Reads one output row for each action the MERGE took: column 0 is the ID from INSERTED, 1
        /// the action word, and 2 the source row index. The index is the record's position in
        /// atRecords, so the third record uploaded has index 2 and, when it is inserted, receives
        /// the new ID through its property. A deleted target row has no source row, so its index is
        /// NULL and no record is touched.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsProductPackaging[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = default;
            int intUpdated = default;
            int intDeleted = default;

            using (SqlDataReader drReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        // For an update, the ID written equals the one the record already holds,
                        // so the setter raises no event.
                        if (!drReader.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drReader[2])].ProductPackagingID = Conversions.ToInteger(drReader[0]);
                        }

                        // MERGE reports $action as INSERT, UPDATE or DELETE. Lower-casing makes
                        // the cases match, and any other text is left uncounted.
                        switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                        {
                            case "insert":
                                {
                                    intInserted = checked(intInserted + 1);
                                    break;
                                }

                            case "update":
                                {
                                    intUpdated = checked(intUpdated + 1);
                                    break;
                                }

                            case "delete":
                                {
                                    intDeleted = checked(intDeleted + 1);
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);

        }

        /// <summary>
        /// Async form of ProcessMerge; it reads the same three columns and counts the same actions.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsProductPackaging[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = default;
            int intUpdated = default;
            int intDeleted = default;

            using (SqlDataReader drReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        if (!drReader.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drReader[2])].ProductPackagingID = Conversions.ToInteger(drReader[0]);
                        }

                        switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                        {
                            case "insert":
                                {
                                    intInserted = checked(intInserted + 1);
                                    break;
                                }

                            case "update":
                                {
                                    intUpdated = checked(intUpdated + 1);
                                    break;
                                }

                            case "delete":
                                {
                                    intDeleted = checked(intDeleted + 1);
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);

        }

        /// <summary>
        /// Rows are added in array order, and the code relies on #Source numbering them from 0 as
        /// they arrive. That numbering is what lets ProcessMerge map output rows back to atRecords,
        /// so changing the order here would send IDs to the wrong records.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsProductPackaging[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (DataTable tbChanges = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    var drRow = tbChanges.NewRow();

                    oRecord.SetRowMerge(drRow);

                    tbChanges.Rows.Add(drRow);
                }

                // Mapping by name is needed because #Source has an extra __RecordIndex__ column
                // between the text and the flag. That column is left unmapped so the server fills
                // it.
                using (SqlBulkCopy bcUploader = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    bcUploader.DestinationTableName = "#Source";
                    foreach (DataColumn oColumn in tbChanges.Columns)
                        bcUploader.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

                    bcUploader.WriteToServer(tbChanges);
                }
            }
        }

        /// <summary>
        /// Async form of the upload with the same row order and name mapping.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsProductPackaging[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {

            using (DataTable tbChanges = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    var drRow = tbChanges.NewRow();

                    oRecord.SetRowMerge(drRow);

                    tbChanges.Rows.Add(drRow);
                }

                using (SqlBulkCopy bcUploader = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    bcUploader.DestinationTableName = "#Source";
                    foreach (DataColumn oColumn in tbChanges.Columns)
                        bcUploader.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

                    await bcUploader.WriteToServerAsync(tbChanges);
                }
            }
        }

        /// <summary>
        /// #Source is scoped to the session: it exists only on this connection, and creating it
        /// again before a drop fails because the name is taken. The text column is VARCHAR(MAX) so
        /// no value is cut by length, and __RecordIndex__ is IDENTITY(0, 1) so the first uploaded
        /// row gets 0.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"CREATE TABLE [#Source] ([ProductPackagingID] INT, [ProductPackaging] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (SqlCommand scExecute = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scExecute.CommandTimeout = SQLTIMEOUT;

                scExecute.ExecuteNonQuery();
            }
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"CREATE TABLE [#Source] ([ProductPackagingID] INT, [ProductPackaging] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (SqlCommand scExecute = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scExecute.CommandTimeout = SQLTIMEOUT;

                await scExecute.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Holds only IDs for the joined delete. It has no record index because nothing is mapped
        /// back from a delete.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"CREATE TABLE [#Source] ([ProductPackagingID] INT)";

            using (SqlCommand scExecute = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scExecute.CommandTimeout = SQLTIMEOUT;

                scExecute.ExecuteNonQuery();
            }
        }

        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"CREATE TABLE [#Source] ([ProductPackagingID] INT)";

            using (SqlCommand scExecute = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scExecute.CommandTimeout = SQLTIMEOUT;

                await scExecute.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Dropping the table lets the next bulk call create #Source again on the same connection.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DROP TABLE [#Source]";

            using (SqlCommand scExecute = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scExecute.CommandTimeout = SQLTIMEOUT;

                scExecute.ExecuteNonQuery();
            }
        }

        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DROP TABLE [#Source]";

            using (SqlCommand scExecute = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scExecute.CommandTimeout = SQLTIMEOUT;

                await scExecute.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Column names must match #Source for the name-based bulk-copy mapping, and the column
        /// order matches SetRowMerge's positions 0 to 2.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            var tbChanges = new DataTable("ProductPackaging")
            {
                Columns =
                {
                    {"ProductPackagingID", typeof(int)},
                    {"ProductPackaging", typeof(string)},
                    {BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool)},
                }
            };

            return tbChanges;
        }

        /// <summary>
        /// One ID column, matching the delete #Source and SetRowDelete's position 0.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            var tbChanges = new DataTable("ProductPackaging")
            {
                Columns =
                {
                    {"ProductPackagingID", typeof(int)},
                }
            };

            return tbChanges;
        }

        #endregion

        #region Command Helpers

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows;
        /// GetCount converts it.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Builds a record from the first row only, using the positional constructor, so the
        /// command must select the ID and then the text. No row gives null.
        /// </summary>
        protected static DbSmsProductPackaging LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsProductPackaging oInstance = null;

            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                    {
                        oInstance = new DbSmsProductPackaging(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oInstance;

        }

        protected static async Task<DbSmsProductPackaging> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsProductPackaging oInstance = null;

            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                    {
                        oInstance = new DbSmsProductPackaging(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oInstance;
        }

        /// <summary>
        /// Builds one record per row, in the order the reader returns them.
        /// </summary>
        protected static List<DbSmsProductPackaging> LoadFromCommandList(SqlCommand scCommand)
        {
            var lstInstances = new List<DbSmsProductPackaging>();

            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        lstInstances.Add(new DbSmsProductPackaging(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstInstances;

        }

        protected static async Task<List<DbSmsProductPackaging>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var lstInstances = new List<DbSmsProductPackaging>();

            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        lstInstances.Add(new DbSmsProductPackaging(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstInstances;
        }

        /// <summary>
        /// Creates a typed parameter so the value reaches the server as data rather than as part of
        /// the SQL text.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            var parameter = new SqlParameter(strName, sdtType);
            parameter.Value = objValue;

            return parameter;
        }

        #endregion

        #region SQL Builders

        /// <summary>
        /// Each where entry is wrapped in parentheses and joined with AND, so an entry containing
        /// OR keeps its meaning. The entries are SQL text, and their values come in through
        /// aspParams under the names the entries use.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"SELECT COUNT(*)" + "\r\n"
                + @"FROM [ProductPackaging]";

            if ((astrWhere != null) && (astrWhere.Length > 0))
            {
                strSQL += "\r\n" + @"WHERE (" + string.Join(")" + "\r\n" + @"AND (", astrWhere) + @")";
            }

            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;

            if ((aspParams != null) && (aspParams.Length > 0))
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            if ((intLimit < 0))
            {
                strSQL = @"SELECT ";
            }
            else
            {
                strSQL = @"SELECT TOP (" + Conversions.ToString(intLimit) + @") ";
            }

            // The ID-then-text column order here is what the positional reader constructor and
            // LoadFromCommand depend on.
            strSQL += @"[ProductPackagingID], [ProductPackaging]" + "\r\n"
                + @"FROM [ProductPackaging]";

            if ((astrWhere != null) && (astrWhere.Length > 0))
            {
                strSQL += "\r\n" + @"WHERE (" + string.Join(")" + "\r\n" + @"AND (", astrWhere) + @")";
            }

            if ((astrSort != null) && (astrSort.Length > 0))
            {
                strSQL += "\r\n" + @"ORDER BY " + string.Join(", ", astrSort);
            }

            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;

            if ((aspParams != null) && (aspParams.Length > 0))
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        /// <summary>
        /// Writes the generated ID into a table variable through OUTPUT INTO and then selects it,
        /// so the reader in Save gets one row holding the ID. Only the text is inserted; the ID
        /// comes from the database.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DECLARE @Output TABLE([ProductPackagingID] INT);" + "\r\n"
                + @"INSERT INTO [ProductPackaging] ([ProductPackaging])" + "\r\n"
                + @"OUTPUT INSERTED.[ProductPackagingID] INTO @Output" + "\r\n"
                + @"VALUES (@ProductPackaging);" + "\r\n"
                + @"SELECT * FROM @Output";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    {
                        "@ProductPackaging", SqlDbType.NVarChar}
                }
            };
        }

        /// <summary>
        /// Updates the one row with the given ID. If no row matches, nothing changes and no error
        /// is raised, since Save ignores the affected count.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"UPDATE [ProductPackaging]" + "\r\n"
                + @"SET [ProductPackaging] = @ProductPackaging" + "\r\n"
                + @"WHERE ([ProductPackagingID] = @ProductPackagingID)";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    {
                        "@ProductPackagingID", SqlDbType.Int},
                    {
                        "@ProductPackaging", SqlDbType.NVarChar}
                }
            };
        }

        /// <summary>
        /// Deletes by ID only; if no row has that ID, the command affects nothing and raises no
        /// error.
        /// </summary>
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DELETE FROM [ProductPackaging]" + "\r\n"
                + @"WHERE [ProductPackagingID] = @ProductPackagingID";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    {
                        "@ProductPackagingID", SqlDbType.Int}
                }
            };
        }

        /// <summary>
        /// The ON clause matches equal non-null IDs, or two null IDs. Records always upload an int,
        /// so a record whose ID was never set carries 0 and is inserted unless a target row has ID
        /// 0. NOT MATCHED BY TARGET inserts the text, NOT MATCHED BY SOURCE deletes rows absent
        /// from #Source, and MATCHED updates only flagged rows. OUTPUT passes each action, with its
        /// ID and source index, through a table variable to the final SELECT.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"DECLARE @Output TABLE([ProductPackagingID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);" + "\r\n"
                + @"MERGE INTO [ProductPackaging] AS d" + "\r\n"
                + @"USING [#Source] AS s" + "\r\n"
                + @"ON (((d.[ProductPackagingID] IS NOT NULL AND s.[ProductPackagingID] IS NOT NULL AND d.[ProductPackagingID] = s.[ProductPackagingID]) OR (d.[ProductPackagingID] IS NULL AND s.[ProductPackagingID] IS NULL)))" + "\r\n";

            // Partition fields add one equality between target and source for each named column,
            // with names bracketed by EscapeSqlName.
            if (((astrPartitionFields != null) && (astrPartitionFields.Length > 0)))
            {
                strSQL += @"AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => @"d." + EscapeSqlName(strField) + @" = s." + EscapeSqlName(strField)).ToArray()) + @")" + "\r\n";
            }

            if (blnInsert)
            {
                strSQL += @"WHEN NOT MATCHED BY TARGET" + "\r\n"
                    + @"    THEN INSERT ([ProductPackaging])" + "\r\n"
                    + @"    VALUES (s.[ProductPackaging])" + "\r\n";
            }

            if (blnDelete)
            {
                // With partition fields, only unmatched target rows whose fields equal parameters
                // named @ plus the raw field name are deleted. Those parameters must be added to
                // the command before it runs.
                if (((astrPartitionFields != null) && (astrPartitionFields.Length > 0)))
                {
                    strSQL += @"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => @"d." + EscapeSqlName(strField) + @" = @" + strField).ToArray()) + @")" + "\r\n";
                }
                else
                {
                    strSQL += @"WHEN NOT MATCHED BY SOURCE" + "\r\n";
                }

                strSQL += @"    THEN DELETE" + "\r\n";
            }

            // A matched row whose __MODIFIED__ is 0 takes no action and gives no output row, so it
            // is not counted in Changes.
            if (blnUpdate)
            {
                strSQL += @"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + @" = 1" + "\r\n"
                    + @"    THEN UPDATE SET d.[ProductPackaging] = s.[ProductPackaging]" + "\r\n";
            }

            // For a DELETE, the INSERTED ID and the source index are NULL, which ProcessMerge uses
            // to skip the write-back.
            strSQL += @"OUTPUT INSERTED.[ProductPackagingID], $action, s.[__RecordIndex__] INTO @Output;" + "\r\n";

            strSQL += @"SELECT * FROM @Output";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes target rows joined to #Source on ID. A row whose ID appears twice in #Source is
        /// still deleted and counted once.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DELETE d" + "\r\n"
                + @"FROM [ProductPackaging] d" + "\r\n"
                + @"INNER JOIN [#Source] s ON (((d.[ProductPackagingID] IS NOT NULL AND s.[ProductPackagingID] IS NOT NULL AND d.[ProductPackagingID] = s.[ProductPackagingID]) OR (d.[ProductPackagingID] IS NULL AND s.[ProductPackagingID] IS NULL)))";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Brackets a name and doubles any ] inside it, so "a]b" becomes "[a]]b]".
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return @"[" + strName.Replace(@"]", @"]]") + @"]";
        }

        #endregion
    }
}
