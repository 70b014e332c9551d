/*
 * Maps rows of the [CompanyOrderGroups] SQL Server table to objects and back, with single-record
 * loads, inserts, updates and deletes as well as set-based saves, syncs and deletes. Each instance
 * tracks two flags, new and dirty. The parameterless constructor marks a record new, most property
 * setters mark it dirty, and Save picks INSERT or UPDATE from these flags before clearing both.
 * The list operations stage records in a session temp table named #Source through SqlBulkCopy, run
 * one MERGE or join DELETE against it, then drop it. Every command runs on the caller's connection
 * and optional transaction, so the connection must already be open, and #Source must not already
 * exist on it when a bulk call starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders;

internal class DbSmsCompanyOrderGroup : INotifyPropertyChanged
{
    /// <summary>
    /// Used as SqlCommand.CommandTimeout, which counts seconds, so each command may run for up to
    /// 30000 seconds before it times out.
    /// </summary>
    public const int SQLTIMEOUT = 30000;
    /// <summary>
    /// Name of the extra bit column that carries each record's dirty flag into #Source; the MERGE
    /// updates a matched row only when this column is 1.
    /// </summary>
    protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
    /// <summary>
    /// Bracketed column names in the same order as the SELECT list and the positional reader
    /// constructor. FieldLengths and FieldPrecisions are indexed in parallel with it, so index 2,
    /// the name column, has length 200.
    /// </summary>
    public static readonly string[] EscapedSelectFields = new string[5] { "[CompanyOrderGroupID]", "[SourceCompanyID]", "[CompanyOrderGroupName]", "[CompanyOrderGroupNotes]", "[CompanyOrderGroupActive]" };
    public static readonly int?[] FieldLengths = new int?[5] { null, null, 200, null, null };
    public static readonly int?[] FieldPrecisions = new int?[5] { null, null, null, null, null };
    public static readonly int FieldLength_CompanyOrderGroupName = 200;
    /// <summary>
    /// Primary key bound in the WHERE clause of UPDATE and DELETE, and the match key in the bulk
    /// MERGE and bulk DELETE.
    /// </summary>
    private Guid m_gCompanyOrderGroupID;
    private int m_intSourceCompanyID;
    private string m_strCompanyOrderGroupName;
    private string m_strCompanyOrderGroupNotes;
    private bool m_blnCompanyOrderGroupActive;
    /// <summary>
    /// True from the parameterless constructor until a successful Save or bulk merge; while it is
    /// true, Save inserts and Delete sends nothing.
    /// </summary>
    private bool m_blnIsNew;
    /// <summary>
    /// Set by every setter except the ID one when the value actually changes. It decides whether
    /// Save issues an UPDATE, and it is written to the __MODIFIED__ column for the bulk merge.
    /// </summary>
    private bool m_blnIsDirty;

    public Guid CompanyOrderGroupID
    {
        get
        {
            return m_gCompanyOrderGroupID;
        }
        set
        {
            // Unlike the other setters, this one does not set the dirty flag, so changing only the
            // ID of a loaded record makes Save do nothing. After such a change, UPDATE and DELETE
            // target the new ID.
            if (!object.Equals(m_gCompanyOrderGroupID, value))
            {
                m_gCompanyOrderGroupID = value;
                RaisePropertyChanged("CompanyOrderGroupID");
            }
        }
    }
    public int SourceCompanyID
    {
        get
        {
            return m_intSourceCompanyID;
        }
        set
        {
            // object.Equals boxes both ints and compares their values, so assigning the current
            // value neither marks the record dirty nor raises PropertyChanged.
            if (!object.Equals(m_intSourceCompanyID, value))
            {
                m_intSourceCompanyID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("SourceCompanyID");
            }
        }
    }
    public string CompanyOrderGroupName
    {
        get
        {
            return m_strCompanyOrderGroupName;
        }
        set
        {
            // object.Equals treats two nulls as equal and compares strings by content with
            // ordinal, case-sensitive rules, so assigning "abc" over "ABC" counts as a change.
            if (!object.Equals(m_strCompanyOrderGroupName, value))
            {
                m_strCompanyOrderGroupName = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("CompanyOrderGroupName");
            }
        }
    }
    public string CompanyOrderGroupNotes
    {
        get
        {
            return m_strCompanyOrderGroupNotes;
        }
        set
        {
            if (!object.Equals(m_strCompanyOrderGroupNotes, value))
            {
                m_strCompanyOrderGroupNotes = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("CompanyOrderGroupNotes");
            }
        }
    }
    public bool CompanyOrderGroupActive
    {
        get
        {
            return m_blnCompanyOrderGroupActive;
        }
        set
        {
            if (!object.Equals(m_blnCompanyOrderGroupActive, value))
            {
                m_blnCompanyOrderGroupActive = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("CompanyOrderGroupActive");
            }
        }
    }

    /// <summary>
    /// Raised after a value changes, carrying the property name; assigning the current value raises
    /// nothing.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Gives the new record a fresh random GUID as its key and marks it new, so the first Save
    /// inserts it.
    /// </summary>
    public DbSmsCompanyOrderGroup()
    {
        m_gCompanyOrderGroupID = Guid.NewGuid();
        m_blnIsNew = true;
    }
    /// <summary>
    /// Reads columns by position 0 to 4, so the reader must return them in the order CreateSelect
    /// writes them. A NULL ID becomes an empty Guid. The record is not marked new, so a later Save
    /// updates rather than inserts.
    /// </summary>
    protected DbSmsCompanyOrderGroup(SqlDataReader drReader)
    {
        object objID = drReader[0];
        m_gCompanyOrderGroupID = (objID == null || objID == DBNull.Value) ? default(Guid) : (Guid)objID;
        m_intSourceCompanyID = Conversions.ToInteger(drReader[1]);
        // DBNull maps to null rather than an empty string, so a NULL name goes back to the
        // database as NULL on the next save.
        m_strCompanyOrderGroupName = (drReader[2] == DBNull.Value) ? null : Conversions.ToString(drReader[2]);
        m_strCompanyOrderGroupNotes = (drReader[3] == DBNull.Value) ? null : Conversions.ToString(drReader[3]);
        m_blnCompanyOrderGroupActive = Conversions.ToBoolean(drReader[4]);
    }
    /// <summary>
    /// Reads only the columns that the Ordinals instance located. Any ordinal of -1 leaves that
    /// field at its default; for example, SourceCompanyID stays 0 when the query omitted that
    /// column. As with the positional constructor, the record is not marked new.
    /// </summary>
    public DbSmsCompanyOrderGroup(SqlDataReader drReader, Ordinals oOrdinals)
    {
        if (oOrdinals.FieldCompanyOrderGroupID > -1)
        {
            object objID = drReader[oOrdinals.FieldCompanyOrderGroupID];
            m_gCompanyOrderGroupID = (objID == null) ? default(Guid) : (Guid)objID;
        }
        if (oOrdinals.FieldSourceCompanyID > -1)
        {
            m_intSourceCompanyID = Conversions.ToInteger(drReader[oOrdinals.FieldSourceCompanyID]);
        }
        if (oOrdinals.FieldCompanyOrderGroupName > -1)
        {
            m_strCompanyOrderGroupName = (drReader[oOrdinals.FieldCompanyOrderGroupName] == DBNull.Value) ? null : Conversions.ToString(drReader[oOrdinals.FieldCompanyOrderGroupName]);
        }
        if (oOrdinals.FieldCompanyOrderGroupNotes > -1)
        {
            m_strCompanyOrderGroupNotes = (drReader[oOrdinals.FieldCompanyOrderGroupNotes] == DBNull.Value) ? null : Conversions.ToString(drReader[oOrdinals.FieldCompanyOrderGroupNotes]);
        }
        if (oOrdinals.FieldCompanyOrderGroupActive > -1)
        {
            m_blnCompanyOrderGroupActive = Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyOrderGroupActive]);
        }
    }
    protected void RaisePropertyChanged(string strPropertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
    }
    /// <summary>
    /// Fills parameters by position, so their order must match the five parameters CreateInsert
    /// adds. Null strings are sent as DBNull, so the column receives SQL NULL.
    /// </summary>
    protected void SetParamsInsert(SqlCommand scCommand)
    {
        scCommand.Parameters[0].Value = m_gCompanyOrderGroupID;
        scCommand.Parameters[1].Value = m_intSourceCompanyID;
        scCommand.Parameters[2].Value = (object)m_strCompanyOrderGroupName ?? DBNull.Value;
        scCommand.Parameters[3].Value = (object)m_strCompanyOrderGroupNotes ?? DBNull.Value;
        scCommand.Parameters[4].Value = m_blnCompanyOrderGroupActive;
    }
    /// <summary>
    /// Position 0 is the key bound to the WHERE clause of CreateUpdate; positions 1 to 4 feed its
    /// SET list.
    /// </summary>
    protected void SetParamsUpdate(SqlCommand scCommand)
    {
        scCommand.Parameters[0].Value = m_gCompanyOrderGroupID;
        scCommand.Parameters[1].Value = m_intSourceCompanyID;
        scCommand.Parameters[2].Value = (object)m_strCompanyOrderGroupName ?? DBNull.Value;
        scCommand.Parameters[3].Value = (object)m_strCompanyOrderGroupNotes ?? DBNull.Value;
        scCommand.Parameters[4].Value = m_blnCompanyOrderGroupActive;
    }
    protected void SetParamsDelete(SqlCommand scCommand)
    {
        scCommand.Parameters[0].Value = m_gCompanyOrderGroupID;
    }
    /// <summary>
    /// Writes the five fields in CreateBulkMergeTable column order, with the dirty flag last in the
    /// __MODIFIED__ column. __RecordIndex__ has no DataTable column and is generated by the temp
    /// table's identity.
    /// </summary>
    protected void SetRowMerge(DataRow drRow)
    {
        drRow[0] = m_gCompanyOrderGroupID;
        drRow[1] = m_intSourceCompanyID;
        drRow[2] = m_strCompanyOrderGroupName;
        drRow[3] = m_strCompanyOrderGroupNotes;
        drRow[4] = m_blnCompanyOrderGroupActive;
        drRow[5] = m_blnIsDirty;
    }
    protected void SetRowDelete(DataRow drRow)
    {
        drRow[0] = m_gCompanyOrderGroupID;
    }
    /// <summary>
    /// Builds an unfiltered COUNT(*) command and converts the single scalar it returns to int.
    /// </summary>
    public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction);
        return Conversions.ToInteger(LoadFromScalar(scCommand));
    }
    public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction);
        return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
    }
    /// <summary>
    /// Returns every row as a record, in whatever order the server produces because no sort is
    /// given. An empty table yields an empty list, not null.
    /// </summary>
    public static List<DbSmsCompanyOrderGroup> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction);
        return LoadFromCommandList(scCommand);
    }
    public static async Task<List<DbSmsCompanyOrderGroup>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction);
        return await LoadFromCommandListAsync(scCommand);
    }
    /// <summary>
    /// Filters on a typed uniqueidentifier parameter and returns the first row read, or null when
    /// no row has that ID.
    /// </summary>
    public static DbSmsCompanyOrderGroup LoadByID(Guid gCompanyOrderGroupID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateSelect(new string[1] { "[CompanyOrderGroupID] = @CompanyOrderGroupID" }, new SqlParameter[1] { CreateParam("@CompanyOrderGroupID", SqlDbType.UniqueIdentifier, gCompanyOrderGroupID) }, null, scConnection, stTransaction);
        return LoadFromCommand(scCommand);
    }
    public static async Task<DbSmsCompanyOrderGroup> LoadByIDAsync(Guid gCompanyOrderGroupID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateSelect(new string[1] { "[CompanyOrderGroupID] = @CompanyOrderGroupID" }, new SqlParameter[1] { CreateParam("@CompanyOrderGroupID", SqlDbType.UniqueIdentifier, gCompanyOrderGroupID) }, null, scConnection, stTransaction);
        return await LoadFromCommandAsync(scCommand);
    }
    /// <summary>
    /// Inserts when the record is new, updates when it is dirty, and otherwise sends nothing. Both
    /// flags are cleared only after ExecuteNonQuery returns, so a failing command leaves the record
    /// ready for another attempt. The affected row count is not checked, so an UPDATE that matches
    /// no row still clears the flags.
    /// </summary>
    public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (m_blnIsNew)
        {
            using SqlCommand scCommand = CreateInsert(scConnection, stTransaction);
            SetParamsInsert(scCommand);
            scCommand.ExecuteNonQuery();
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
        else if (m_blnIsDirty)
        {
            using SqlCommand scCommand2 = CreateUpdate(scConnection, stTransaction);
            SetParamsUpdate(scCommand2);
            scCommand2.ExecuteNonQuery();
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }
    /// <summary>
    /// Makes the same decision as Save but runs the command asynchronously; the flags are cleared
    /// after the await completes.
    /// </summary>
    public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (m_blnIsNew)
        {
            using SqlCommand scCommand = CreateInsert(scConnection, stTransaction);
            SetParamsInsert(scCommand);
            _ = await scCommand.ExecuteNonQueryAsync();
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
        else if (m_blnIsDirty)
        {
            using SqlCommand scCommand2 = CreateUpdate(scConnection, stTransaction);
            SetParamsUpdate(scCommand2);
            _ = await scCommand2.ExecuteNonQueryAsync();
            m_blnIsNew = false;
            m_blnIsDirty = false;
        }
    }
    /// <summary>
    /// A record that was never saved has no row to remove, so nothing is sent. The flags are left
    /// unchanged after the delete.
    /// </summary>
    public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (!m_blnIsNew)
        {
            using SqlCommand scCommand = CreateDelete(scConnection, stTransaction);
            SetParamsDelete(scCommand);
            scCommand.ExecuteNonQuery();
        }
    }
    public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (!m_blnIsNew)
        {
            using SqlCommand scCommand = CreateDelete(scConnection, stTransaction);
            SetParamsDelete(scCommand);
            _ = await scCommand.ExecuteNonQueryAsync();
        }
    }
    /// <summary>
    /// Passes only new or dirty records to a merge that may insert and update but never deletes.
    /// For example, from three records of which one is new and one is dirty, two rows are staged. A
    /// matched row is updated only when its dirty flag is set, so a new, unedited record whose ID
    /// already exists yields no action.
    /// </summary>
    public static Changes Save(List<DbSmsCompanyOrderGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        LinkedList<DbSmsCompanyOrderGroup> linkedList = new LinkedList<DbSmsCompanyOrderGroup>();
        foreach (DbSmsCompanyOrderGroup lstRecord in lstRecords)
        {
            if (lstRecord.m_blnIsNew || lstRecord.m_blnIsDirty)
            {
                linkedList.AddLast(lstRecord);
            }
        }
        return BulkMerge(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
    }
    public static async Task<Changes> SaveAsync(List<DbSmsCompanyOrderGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        LinkedList<DbSmsCompanyOrderGroup> linkedList = new LinkedList<DbSmsCompanyOrderGroup>();
        foreach (DbSmsCompanyOrderGroup lstRecord in lstRecords)
        {
            if (lstRecord.m_blnIsNew || lstRecord.m_blnIsDirty)
            {
                linkedList.AddLast(lstRecord);
            }
        }
        return await BulkMergeAsync(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
    }
    /// <summary>
    /// Stages every record and also enables the delete clause, so after the merge the table holds
    /// only the IDs in the list; an empty list deletes every row in the table. Unchanged records
    /// are staged with __MODIFIED__ = 0, so their matching rows are kept without an update.
    /// </summary>
    public static Changes Sync(List<DbSmsCompanyOrderGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
    }
    public static async Task<Changes> SyncAsync(List<DbSmsCompanyOrderGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
    }
    /// <summary>
    /// Removes the rows whose IDs appear in the list and returns the server's affected row count;
    /// IDs that are not in the table add nothing to it. The records' flags are not changed.
    /// </summary>
    public static int Delete(List<DbSmsCompanyOrderGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
    }
    public static async Task<int> DeleteAsync(List<DbSmsCompanyOrderGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
    }
    /// <summary>
    /// Create, upload, merge and drop must all run on the same connection because #Source is a
    /// session temp table. The table is created outside the try, so if creation fails nothing is
    /// dropped. The flags of the passed records are cleared only after the merge succeeds.
    /// </summary>
    protected static Changes BulkMerge(DbSmsCompanyOrderGroup[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        Changes result = default;
        Exception ex = null;
        CreateMergeSourceTempTable(scConnection, stTransaction);
        try
        {
            UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
            using SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
            result = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
        }
        catch (Exception ex2)
        {
            // Records the exception in the Visual Basic Err state and clears it again, keeping it
            // in ex so it can be rethrown after the finally block.
            ProjectData.SetProjectError(ex2);
            Exception ex3 = ex2;
            ex = ex3;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // The temp table is dropped on success, or on failure when no transaction was given.
            // On a failure inside a transaction the drop is not attempted, and #Source stays on
            // the connection.
            if (ex == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (ex != null)
        {
            throw ex;
        }
        // Every staged record is marked saved, including records the merge left untouched.
        DbSmsCompanyOrderGroup[] array = atRecords;
        foreach (DbSmsCompanyOrderGroup dbSmsCompanyOrderGroup in array)
        {
            dbSmsCompanyOrderGroup.m_blnIsNew = false;
            dbSmsCompanyOrderGroup.m_blnIsDirty = false;
        }
        return result;
    }
    /// <summary>
    /// Asynchronous form of BulkMerge, with the same order of steps and the same drop rule; the
    /// drop itself runs synchronously.
    /// </summary>
    protected static async Task<Changes> BulkMergeAsync(DbSmsCompanyOrderGroup[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        Changes result = default;
        Exception ex = null;
        await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
        try
        {
            await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
            using SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
            result = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            Exception ex3 = ex2;
            ex = ex3;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (ex == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (ex != null)
        {
            throw ex;
        }
        DbSmsCompanyOrderGroup[] array = atRecords;
        foreach (DbSmsCompanyOrderGroup dbSmsCompanyOrderGroup in array)
        {
            dbSmsCompanyOrderGroup.m_blnIsNew = false;
            dbSmsCompanyOrderGroup.m_blnIsDirty = false;
        }
        return result;
    }
    /// <summary>
    /// Stages only the ID column in #Source, bulk-copies the IDs, runs a join delete and returns
    /// its affected count. An empty array still creates and drops the temp table and returns 0.
    /// </summary>
    protected static int BulkDelete(DbSmsCompanyOrderGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int num = 0;
        Exception ex = null;
        CreateDeleteSourceTempTable(scConnection, stTransaction);
        try
        {
            using (DataTable dataTable = CreateBulkDeleteTable())
            {
                DbSmsCompanyOrderGroup[] array = atRecords;
                foreach (DbSmsCompanyOrderGroup dbSmsCompanyOrderGroup in array)
                {
                    DataRow dataRow = dataTable.NewRow();
                    dbSmsCompanyOrderGroup.SetRowDelete(dataRow);
                    dataTable.Rows.Add(dataRow);
                }
                using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
                sqlBulkCopy.DestinationTableName = "#Source";
                // Maps each DataTable column to the #Source column of the same name, so columns
                // are matched by name rather than by position.
                IEnumerator enumerator2 = default;
                try
                {
                    enumerator2 = dataTable.Columns.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        DataColumn dataColumn = (DataColumn)enumerator2.Current;
                        sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
                sqlBulkCopy.WriteToServer(dataTable);
            }
            using SqlCommand sqlCommand = CreateBulkDelete(scConnection, stTransaction);
            // The affected count comes from the join delete, so an ID listed twice still counts
            // its table row once.
            num = sqlCommand.ExecuteNonQuery();
        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            Exception ex3 = ex2;
            ex = ex3;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (ex == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (ex != null)
        {
            throw ex;
        }
        return num;
    }
    /// <summary>
    /// Asynchronous form of BulkDelete; the temp table is created, filled and joined in the same
    /// order.
    /// </summary>
    protected static async Task<int> BulkDeleteAsync(DbSmsCompanyOrderGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int rowsAffected = 0;
        Exception ex = null;
        await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
        try
        {
            using (DataTable dt = CreateBulkDeleteTable())
            {
                DbSmsCompanyOrderGroup[] array = atRecords;
                foreach (DbSmsCompanyOrderGroup dbSmsCompanyOrderGroup in array)
                {
                    DataRow drRow = dt.NewRow();
                    dbSmsCompanyOrderGroup.SetRowDelete(drRow);
                    dt.Rows.Add(drRow);
                }
                using SqlBulkCopy sbcSource = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
                sbcSource.DestinationTableName = "#Source";
                IEnumerator enumerator2 = default;
                try
                {
                    enumerator2 = dt.Columns.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        DataColumn dataColumn = (DataColumn)enumerator2.Current;
                        sbcSource.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
                await sbcSource.WriteToServerAsync(dt);
            }
            using SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction);
            rowsAffected = await scDelete.ExecuteNonQueryAsync();
        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            Exception ex3 = ex2;
            ex = ex3;
            ProjectData.ClearProjectError();
        }
        finally
        {
            if (ex == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        if (ex != null)
        {
            throw ex;
        }
        return rowsAffected;
    }
    /// <summary>
    /// Reads one output row per merge action and counts the rows by their lowercased action text.
    /// For example, the rows INSERT, UPDATE, INSERT give 2 inserted, 1 updated, 0 deleted and a
    /// total of 3. Matched rows that are not updated produce no output and are not counted.
    /// </summary>
    protected static Changes ProcessMerge(DbSmsCompanyOrderGroup[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intInserted = 0;
        int intUpdated = 0;
        int intDeleted = 0;
        using (SqlDataReader sqlDataReader = scMerge.ExecuteReader())
        {
            try
            {
                while (sqlDataReader.Read())
                {
                    // $action yields uppercase INSERT, UPDATE or DELETE, hence the lowercasing
                    // before the case-sensitive comparisons; any other text is ignored.
                    string text = Conversions.ToString(sqlDataReader[0]).ToLower();
                    if (Operators.CompareString(text, "insert", TextCompare: false) == 0)
                    {
                        // checked throws OverflowException instead of wrapping if a counter passes
                        // int.MaxValue.
                        intInserted = checked(intInserted + 1);
                    }
                    else if (Operators.CompareString(text, "update", TextCompare: false) == 0)
                    {
                        intUpdated = checked(intUpdated + 1);
                    }
                    else if (Operators.CompareString(text, "delete", TextCompare: false) == 0)
                    {
                        intDeleted = checked(intDeleted + 1);
                    }
                }
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return new Changes(intInserted, intUpdated, intDeleted);
    }
    /// <summary>
    /// Asynchronous form of ProcessMerge, counting the same way.
    /// </summary>
    protected static async Task<Changes> ProcessMergeAsync(DbSmsCompanyOrderGroup[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        int intInserted = 0;
        int intUpdated = 0;
        int intDeleted = 0;
        using SqlDataReader reader = await scMerge.ExecuteReaderAsync();
        try
        {
            while (await reader.ReadAsync())
            {
                string text = Conversions.ToString(reader[0]).ToLower();
                if (Operators.CompareString(text, "insert", TextCompare: false) == 0)
                {
                    intInserted = checked(intInserted + 1);
                }
                else if (Operators.CompareString(text, "update", TextCompare: false) == 0)
                {
                    intUpdated = checked(intUpdated + 1);
                }
                else if (Operators.CompareString(text, "delete", TextCompare: false) == 0)
                {
                    intDeleted = checked(intDeleted + 1);
                }
            }
        }
        finally
        {
            reader.Close();
        }
        return new Changes(intInserted, intUpdated, intDeleted);
    }
    /// <summary>
    /// Copies each record into a DataTable row shaped by CreateBulkMergeTable and bulk-copies the
    /// table into #Source, so CreateMergeSourceTempTable must have run first on the same
    /// connection.
    /// </summary>
    protected static void UploadMergeRecordsToTemp(DbSmsCompanyOrderGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        using DataTable dataTable = CreateBulkMergeTable();
        DbSmsCompanyOrderGroup[] array = atRecords;
        foreach (DbSmsCompanyOrderGroup dbSmsCompanyOrderGroup in array)
        {
            DataRow dataRow = dataTable.NewRow();
            dbSmsCompanyOrderGroup.SetRowMerge(dataRow);
            dataTable.Rows.Add(dataRow);
        }
        using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
        sqlBulkCopy.DestinationTableName = "#Source";
        IEnumerator enumerator2 = default;
        try
        {
            enumerator2 = dataTable.Columns.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                DataColumn dataColumn = (DataColumn)enumerator2.Current;
                sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
            }
        }
        finally
        {
            if (enumerator2 is IDisposable)
            {
                (enumerator2 as IDisposable).Dispose();
            }
        }
        sqlBulkCopy.WriteToServer(dataTable);
    }
    /// <summary>
    /// Asynchronous form of UploadMergeRecordsToTemp; only the final write to the server is
    /// awaited.
    /// </summary>
    protected static async Task UploadMergeRecordsToTempAsync(DbSmsCompanyOrderGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        using DataTable dt = CreateBulkMergeTable();
        DbSmsCompanyOrderGroup[] array = atRecords;
        foreach (DbSmsCompanyOrderGroup dbSmsCompanyOrderGroup in array)
        {
            DataRow drRow = dt.NewRow();
            dbSmsCompanyOrderGroup.SetRowMerge(drRow);
            dt.Rows.Add(drRow);
        }
        using SqlBulkCopy sbcSource = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
        sbcSource.DestinationTableName = "#Source";
        IEnumerator enumerator2 = default;
        try
        {
            enumerator2 = dt.Columns.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                DataColumn dataColumn = (DataColumn)enumerator2.Current;
                sbcSource.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
            }
        }
        finally
        {
            if (enumerator2 is IDisposable)
            {
                (enumerator2 as IDisposable).Dispose();
            }
        }
        await sbcSource.WriteToServerAsync(dt);
    }
    /// <summary>
    /// Creates the session temp table that receives the merge rows. Its text columns are
    /// NVARCHAR(MAX), so no length is enforced here. Its bracketed names must match the DataTable
    /// column names for the name-based bulk copy mappings.
    /// </summary>
    protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // __RecordIndex__ is an identity starting at 0 with step 1 and has no source column, so
        // the server fills it. __MODIFIED__ is NOT NULL, so every staged row must carry a dirty
        // flag.
        string cmdText = "CREATE TABLE [#Source] ([CompanyOrderGroupID] UNIQUEIDENTIFIER, [SourceCompanyID] INT, [CompanyOrderGroupName] NVARCHAR(MAX), [CompanyOrderGroupNotes] NVARCHAR(MAX), [CompanyOrderGroupActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
        using SqlCommand sqlCommand = new(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        sqlCommand.ExecuteNonQuery();
    }
    protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "CREATE TABLE [#Source] ([CompanyOrderGroupID] UNIQUEIDENTIFIER, [SourceCompanyID] INT, [CompanyOrderGroupName] NVARCHAR(MAX), [CompanyOrderGroupNotes] NVARCHAR(MAX), [CompanyOrderGroupActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
        using SqlCommand sqlCommand = new(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        _ = await sqlCommand.ExecuteNonQueryAsync();
    }
    /// <summary>
    /// The delete staging table holds only the key column, matching CreateBulkDeleteTable.
    /// </summary>
    protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "CREATE TABLE [#Source] ([CompanyOrderGroupID] UNIQUEIDENTIFIER)";
        using SqlCommand sqlCommand = new(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        sqlCommand.ExecuteNonQuery();
    }
    protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "CREATE TABLE [#Source] ([CompanyOrderGroupID] UNIQUEIDENTIFIER)";
        using SqlCommand sqlCommand = new(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        _ = await sqlCommand.ExecuteNonQueryAsync();
    }
    /// <summary>
    /// Removes #Source so a later bulk call on the same connection can create it again; the DROP
    /// fails if the table does not exist.
    /// </summary>
    protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "DROP TABLE [#Source]";
        using SqlCommand sqlCommand = new(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        sqlCommand.ExecuteNonQuery();
    }
    protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "DROP TABLE [#Source]";
        using SqlCommand sqlCommand = new(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        _ = await sqlCommand.ExecuteNonQueryAsync();
    }
    /// <summary>
    /// Column names and order here must match SetRowMerge's indexes 0 to 5 and the #Source column
    /// names; the table name is only a label for the DataTable.
    /// </summary>
    protected static DataTable CreateBulkMergeTable()
    {
        return new DataTable("CompanyOrderGroups")
        {
            Columns = { { "CompanyOrderGroupID", typeof(Guid) }, { "SourceCompanyID", typeof(int) }, { "CompanyOrderGroupName", typeof(string) }, { "CompanyOrderGroupNotes", typeof(string) }, { "CompanyOrderGroupActive", typeof(bool) }, { "__MODIFIED__", typeof(bool) } }
        };
    }
    protected static DataTable CreateBulkDeleteTable()
    {
        return new DataTable("CompanyOrderGroups")
        {
            Columns = { { "CompanyOrderGroupID", typeof(Guid) } }
        };
    }
    /// <summary>
    /// ExecuteScalar returns the first column of the first row, or null when the query yields no
    /// rows.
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
    /// Reads at most one row through the positional constructor. Any further rows are ignored, and
    /// null is returned when there are none.
    /// </summary>
    protected static DbSmsCompanyOrderGroup LoadFromCommand(SqlCommand scCommand)
    {
        DbSmsCompanyOrderGroup result = null;
        using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
        {
            try
            {
                if (sqlDataReader.Read())
                {
                    result = new DbSmsCompanyOrderGroup(sqlDataReader);
                }
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return result;
    }
    protected static async Task<DbSmsCompanyOrderGroup> LoadFromCommandAsync(SqlCommand scCommand)
    {
        DbSmsCompanyOrderGroup result = null;
        using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                if (await sqlDataReader.ReadAsync())
                {
                    result = new DbSmsCompanyOrderGroup(sqlDataReader);
                }
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Builds one record per row, in reader order, through the positional constructor.
    /// </summary>
    protected static List<DbSmsCompanyOrderGroup> LoadFromCommandList(SqlCommand scCommand)
    {
        List<DbSmsCompanyOrderGroup> list = new List<DbSmsCompanyOrderGroup>();
        using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
        {
            try
            {
                while (sqlDataReader.Read())
                {
                    list.Add(new DbSmsCompanyOrderGroup(sqlDataReader));
                }
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return list;
    }
    protected static async Task<List<DbSmsCompanyOrderGroup>> LoadFromCommandListAsync(SqlCommand scCommand)
    {
        List<DbSmsCompanyOrderGroup> result = new List<DbSmsCompanyOrderGroup>();
        using (SqlDataReader reader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                while (await reader.ReadAsync())
                {
                    result.Add(new DbSmsCompanyOrderGroup(reader));
                }
            }
            finally
            {
                reader.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Builds a typed parameter, so the value is sent as the given SQL type rather than one
    /// inferred from the object.
    /// </summary>
    protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
    {
        return new SqlParameter(strName, sdtType)
        {
            Value = RuntimeHelpers.GetObjectValue(objValue)
        };
    }
    /// <summary>
    /// Wraps each filter string in parentheses and joins them with AND. The strings are inserted as
    /// raw SQL text, so values belong in aspParams.
    /// </summary>
    protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string text = "SELECT COUNT(*)\r\nFROM [CompanyOrderGroups]";
        if (astrWhere != null && astrWhere.Length > 0)
        {
            text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
        }
        SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        if (aspParams != null && aspParams.Length > 0)
        {
            sqlCommand.Parameters.AddRange(aspParams);
        }
        return sqlCommand;
    }
    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Selects without a row limit by passing -1.
        return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
    }
    /// <summary>
    /// A negative limit means no TOP clause; a limit of 10 gives "SELECT TOP (10) ". Filters {"A =
    /// 1", "B = 2"} add "WHERE (A = 1)" and "AND (B = 2)" on separate lines, and sort terms are
    /// joined with commas after ORDER BY.
    /// </summary>
    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = ((intLimit < 0) ? "SELECT " : ("SELECT TOP (" + Conversions.ToString(intLimit) + ") "));
        cmdText = cmdText + "[CompanyOrderGroupID], [SourceCompanyID], [CompanyOrderGroupName], [CompanyOrderGroupNotes], [CompanyOrderGroupActive]\r\nFROM [CompanyOrderGroups]";
        if (astrWhere != null && astrWhere.Length > 0)
        {
            cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
        }
        if (astrSort != null && astrSort.Length > 0)
        {
            cmdText = cmdText + "\r\nORDER BY " + string.Join(", ", astrSort);
        }
        SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
        sqlCommand.CommandTimeout = SQLTIMEOUT;
        if (aspParams != null && aspParams.Length > 0)
        {
            sqlCommand.Parameters.AddRange(aspParams);
        }
        return sqlCommand;
    }
    /// <summary>
    /// Parameters are added in the order SetParamsInsert fills them by index.
    /// </summary>
    protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "INSERT INTO [CompanyOrderGroups] ([CompanyOrderGroupID], [SourceCompanyID], [CompanyOrderGroupName], [CompanyOrderGroupNotes], [CompanyOrderGroupActive])\r\nVALUES (@CompanyOrderGroupID, @SourceCompanyID, @CompanyOrderGroupName, @CompanyOrderGroupNotes, @CompanyOrderGroupActive)";
        return new SqlCommand(cmdText, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT,
            Parameters = {
                { "@CompanyOrderGroupID", SqlDbType.UniqueIdentifier },
                { "@SourceCompanyID", SqlDbType.Int },
                { "@CompanyOrderGroupName", SqlDbType.NVarChar },
                { "@CompanyOrderGroupNotes", SqlDbType.NVarChar },
                { "@CompanyOrderGroupActive", SqlDbType.Bit }
            }
        };
    }
    /// <summary>
    /// The key is parameter 0 even though it appears last in the text. SqlClient binds parameters
    /// by name, so only the index order used by SetParamsUpdate matters.
    /// </summary>
    protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "UPDATE [CompanyOrderGroups]\r\nSET [SourceCompanyID] = @SourceCompanyID, [CompanyOrderGroupName] = @CompanyOrderGroupName, [CompanyOrderGroupNotes] = @CompanyOrderGroupNotes, [CompanyOrderGroupActive] = @CompanyOrderGroupActive\r\nWHERE ([CompanyOrderGroupID] = @CompanyOrderGroupID)";
        return new SqlCommand(cmdText, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT,
            Parameters = {
                { "@CompanyOrderGroupID", SqlDbType.UniqueIdentifier },
                { "@SourceCompanyID", SqlDbType.Int },
                { "@CompanyOrderGroupName", SqlDbType.NVarChar },
                { "@CompanyOrderGroupNotes", SqlDbType.NVarChar },
                { "@CompanyOrderGroupActive", SqlDbType.Bit }
            }
        };
    }
    protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string cmdText = "DELETE FROM [CompanyOrderGroups]\r\nWHERE [CompanyOrderGroupID] = @CompanyOrderGroupID";
        return new SqlCommand(cmdText, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT,
            Parameters = {
                { "@CompanyOrderGroupID", SqlDbType.UniqueIdentifier }
            }
        };
    }
    /// <summary>
    /// Builds a MERGE from #Source into the table, matching on ID; two NULL IDs also count as a
    /// match. Optional partition fields extend the ON condition, and the insert, delete and update
    /// clauses are added only when their flags are set. Each action writes $action and the source
    /// record index into a table variable, which the final SELECT returns to ProcessMerge.
    /// </summary>
    protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string text = "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [CompanyOrderGroups] AS d\r\nUSING [#Source] AS s\r\nON (((d.[CompanyOrderGroupID] IS NOT NULL AND s.[CompanyOrderGroupID] IS NOT NULL AND d.[CompanyOrderGroupID] = s.[CompanyOrderGroupID]) OR (d.[CompanyOrderGroupID] IS NULL AND s.[CompanyOrderGroupID] IS NULL)))\r\n";
        if (astrPartitionFields != null && astrPartitionFields.Length > 0)
        {
            // The ON text ends with a line break, so this AND continues the ON condition; field X
            // gives "AND (d.[X] = s.[X])".
            text = text + "AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
        }
        if (blnInsert)
        {
            text += "WHEN NOT MATCHED BY TARGET\r\n";
            text += "    THEN INSERT ([CompanyOrderGroupID], [SourceCompanyID], [CompanyOrderGroupName], [CompanyOrderGroupNotes], [CompanyOrderGroupActive])\r\n";
            text += "    VALUES (s.[CompanyOrderGroupID], s.[SourceCompanyID], s.[CompanyOrderGroupName], s.[CompanyOrderGroupNotes], s.[CompanyOrderGroupActive])\r\n";
        }
        if (blnDelete)
        {
            // With partition fields, only target rows in the partition are deleted. They are
            // compared against parameters named @ plus the raw field name, which this method does
            // not add to the command. Without partition fields, any table row missing from #Source
            // is deleted.
            text = ((astrPartitionFields == null || astrPartitionFields.Length <= 0) ? (text + "WHEN NOT MATCHED BY SOURCE\r\n") : (text + "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n"));
            text += "    THEN DELETE\r\n";
        }
        if (blnUpdate)
        {
            // __MODIFIED__ has no table prefix and exists only in #Source, so it reads the source
            // row's dirty flag. Matched rows with 0 are left alone and produce no output.
            text = text + "WHEN MATCHED AND " + EscapeSqlName("__MODIFIED__") + " = 1\r\n";
            text += "    THEN UPDATE SET d.[SourceCompanyID] = s.[SourceCompanyID], d.[CompanyOrderGroupName] = s.[CompanyOrderGroupName], d.[CompanyOrderGroupNotes] = s.[CompanyOrderGroupNotes], d.[CompanyOrderGroupActive] = s.[CompanyOrderGroupActive]\r\n";
        }
        // A deleted row has no source row, so its record index in the output is NULL.
        text += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
        text += "SELECT * FROM @Output";
        return new SqlCommand(text, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT
        };
    }
    /// <summary>
    /// Deletes each table row whose ID appears in #Source; as in the merge, two NULL IDs count as a
    /// match.
    /// </summary>
    protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string text = "DELETE d\r\nFROM [CompanyOrderGroups] d\r\n";
        text += "INNER JOIN [#Source] s ON (((d.[CompanyOrderGroupID] IS NOT NULL AND s.[CompanyOrderGroupID] IS NOT NULL AND d.[CompanyOrderGroupID] = s.[CompanyOrderGroupID]) OR (d.[CompanyOrderGroupID] IS NULL AND s.[CompanyOrderGroupID] IS NULL)))";
        return new SqlCommand(text, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT
        };
    }
    /// <summary>
    /// Wraps a name in brackets and doubles any closing bracket; for example, a]b becomes [a]]b].
    /// </summary>
    protected static string EscapeSqlName(string strName)
    {
        return "[" + strName.Replace("]", "]]") + "]";
    }
    /// <summary>
    /// Filters on the bit column equal to 1, so rows where it is 0 or NULL are left out.
    /// </summary>
    public static List<DbSmsCompanyOrderGroup> LoadAllActive(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateSelect(new string[1] { "[CompanyOrderGroupActive] = 1" }, null, null, scConnection, stTransaction);
        return LoadFromCommandList(scCommand);
    }
    public static async Task<List<DbSmsCompanyOrderGroup>> LoadAllActiveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using SqlCommand scCommand = CreateSelect(new string[1] { "[CompanyOrderGroupActive] = 1" }, null, null, scConnection, stTransaction);
        return await LoadFromCommandListAsync(scCommand);
    }
    /// <summary>
    /// Locates this class's columns by name in any result set, so the ordinal constructor can read
    /// queries with a different column order or extra columns.
    /// </summary>
    public sealed class Ordinals
    {
        public int FieldCompanyOrderGroupID;
        public int FieldSourceCompanyID;
        public int FieldCompanyOrderGroupName;
        public int FieldCompanyOrderGroupNotes;
        public int FieldCompanyOrderGroupActive;

        /// <summary>
        /// Collects the lowercased names of all columns, then looks up each field as the prefix
        /// followed by the lowercase column name; IndexOf gives -1 when a name is absent. The
        /// prefix itself is not lowercased, so prefix "g_" finds a column named G_SourceCompanyID,
        /// but prefix "G_" finds nothing. A reader with no columns gives an upper bound of -1, so
        /// the loop ends at once and every ordinal is -1.
        /// </summary>
        public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
        {
            List<string> list = new List<string>();
            int num = checked(drReader.FieldCount - 1);
            int num2 = 0;
            while (true)
            {
                int num3 = num2;
                int num4 = num;
                if (num3 > num4)
                {
                    break;
                }
                list.Add(drReader.GetName(num2).ToLower());
                num2 = checked(num2 + 1);
            }
            // When a name appears twice, IndexOf returns its first occurrence.
            FieldCompanyOrderGroupID = list.IndexOf((strFieldPrefix ?? string.Empty) + "companyordergroupid");
            FieldSourceCompanyID = list.IndexOf((strFieldPrefix ?? string.Empty) + "sourcecompanyid");
            FieldCompanyOrderGroupName = list.IndexOf((strFieldPrefix ?? string.Empty) + "companyordergroupname");
            FieldCompanyOrderGroupNotes = list.IndexOf((strFieldPrefix ?? string.Empty) + "companyordergroupnotes");
            FieldCompanyOrderGroupActive = list.IndexOf((strFieldPrefix ?? string.Empty) + "companyordergroupactive");
        }
    }

    /// <summary>
    /// Counts returned by the bulk merge, with Total holding the sum of the other three.
    /// </summary>
    public struct Changes
    {
        public int Total;
        public int Inserted;
        public int Updated;
        public int Deleted;

        public Changes(int intInserted, int intUpdated, int intDeleted)
        {
            this = default(Changes);
            // checked makes the sum throw OverflowException instead of wrapping when it exceeds
            // int.MaxValue.
            Total = checked(intInserted + intUpdated + intDeleted);
            Inserted = intInserted;
            Updated = intUpdated;
            Deleted = intDeleted;
        }
    }
}
