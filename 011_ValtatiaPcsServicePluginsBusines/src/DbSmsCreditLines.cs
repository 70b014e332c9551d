/*
 * Maps rows of the CreditLines table to objects and back. It offers single-row load, insert,
 * update and delete, plus set-based save, sync and delete that stage records in a #Source temp
 * table with SqlBulkCopy and then run one MERGE or DELETE statement. Each instance tracks whether
 * it is new and whether a setter has changed it: Save picks insert or update from these flags, and
 * the bulk paths upload the dirty flag so the MERGE rewrites only changed rows. Column order is
 * shared by position between the SELECT list, the reader constructor, the parameter setters and
 * the DataTable builders, so these must be changed together. Commands run on the caller's
 * connection and optional transaction.
 */
#pragma warning disable CS8669 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
/// <summary>
/// Encapsulates the 'CreditLines' table.
/// </summary>
public class DbSmsCreditLines : INotifyPropertyChanged
{

    /// <summary>
    /// Backing delegate for the PropertyChanged event; the explicit add and remove accessors below
    /// combine handlers into it, and RaisePropertyChanged reads it.
    /// </summary>
    private PropertyChangedEventHandler PropertyChangedEvent;
    /// <summary>
    /// Assigned to CommandTimeout on every command built here, and SqlCommand counts that property
    /// in seconds, so 30000 means 30000 seconds rather than milliseconds.
    /// </summary>
    public const int SQLTIMEOUT = 30000;
    /// <summary>
    /// Name of the bit column that carries each record's dirty flag into the #Source table; the
    /// MERGE update branch fires only where this column is 1.
    /// </summary>
    protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

    // Escaped select field list, all fields.
    public static readonly string[] EscapedSelectFields;

    // Field lengths and precisions, in select order, for all fields.
    public static readonly int?[] FieldLengths;
    /// <summary>
    /// Both arrays are aligned by index with EscapedSelectFields, so entry 3 describes
    /// RequestedQuantity; null marks a column whose type has no declared length or precision.
    /// </summary>
    public static readonly int?[] FieldPrecisions;

    // Field lengths and precisions, for fields with variable lengths/precisions.
    public static readonly int FieldLength_RequestedQuantity = 15;
    public static readonly int FieldPrecision_RequestedQuantity = 4;
    public static readonly int FieldLength_RequestedItemPrice = 15;
    public static readonly int FieldPrecision_RequestedItemPrice = 4;
    public static readonly int FieldLength_AcceptedQuantity = 15;
    public static readonly int FieldPrecision_AcceptedQuantity = 4;
    public static readonly int FieldLength_AcceptedItemPrice = 15;
    public static readonly int FieldPrecision_AcceptedItemPrice = 4;
    /// <summary>
    /// CreditLineQty is declared with length 18 while the other four decimal columns use 15; all
    /// five share precision 4, matching the per-position arrays filled in the static constructor.
    /// </summary>
    public static readonly int FieldLength_CreditLineQty = 18;
    public static readonly int FieldPrecision_CreditLineQty = 4;

    /// <summary>
    /// Fills the per-column arrays once per type, before first use; the 13 entries follow the same
    /// order as the SELECT list in CreateSelect.
    /// </summary>
    static DbSmsCreditLines()
    {

        // Escaped select field list, all fields.
        EscapedSelectFields = new string[] { "[CreditLineID]", "[CreditID]", "[ProductID]", "[RequestedQuantity]", "[RequestedItemPrice]", "[AcceptedQuantity]", "[AcceptedItemPrice]", "[Notes]", "[CreditLineQty]", "[RequestedCarton]", "[AcceptedCarton]", "[Modified]", "[ExternalLineNumber]" };

        // Field lengths and precisions, in select order, for all fields.
        FieldLengths = new int?[] { null, null, null, 15, 15, 15, 15, null, 18, null, null, null, null };
        // Positions 3 to 6 and 8 are the decimal columns; for example, index 8 yields length 18
        // and precision 4 for CreditLineQty.
        FieldPrecisions = new int?[] { null, null, null, 4, 4, 4, 4, null, 4, null, null, null, null };

    }
    /// <summary>
    /// Backing fields for the 13 columns. Value-type columns that the table allows to be NULL use
    /// nullable types, so a database NULL round-trips as null instead of becoming 0.
    /// </summary>
    private int m_intCreditLineID;
    private int m_intCreditID;
    private int m_intProductID;
    private decimal m_decRequestedQuantity;
    private decimal m_decRequestedItemPrice;
    private decimal m_decAcceptedQuantity;
    private decimal m_decAcceptedItemPrice;
    private string m_strNotes;
    private decimal? m_decCreditLineQty;
    private int? m_intRequestedCarton;
    private int? m_intAcceptedCarton;
    private DateTime? m_dModified;
    private string m_strExternalLineNumber;

    // State management variables.
    private bool m_blnIsNew;
    /// <summary>
    /// m_blnIsNew is true only for objects built with the parameterless constructor, until a save
    /// succeeds; m_blnIsDirty is set by every setter except CreditLineID's and cleared after a
    /// save.
    /// </summary>
    private bool m_blnIsDirty;

    /// <summary>
    /// Raised on a successful change of any property value.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        // The explicit accessors simply combine handlers into and remove them from the private
        // delegate field, which is what lets RaisePropertyChanged copy and invoke it.
        add
        {
            PropertyChangedEvent += value;
        }
        remove
        {
            PropertyChangedEvent -= value;
        }
    }

    public int CreditLineID
    {
        get
        {
            return m_intCreditLineID;
        }

        // This setter raises PropertyChanged but leaves the dirty flag alone, so changing only the
        // key does not make Save issue an update. Save and ProcessMerge also route generated keys
        // through this setter, so listeners hear about new IDs.
        set
        {
            if (!object.Equals(m_intCreditLineID, value))
            {
                m_intCreditLineID = value;
                RaisePropertyChanged("CreditLineID");
            }
        }
    }

    public int CreditID
    {
        get
        {
            return m_intCreditID;
        }

        // Every data setter follows this pattern: compare with object.Equals, and only on a real
        // change store the value, mark the record dirty and raise PropertyChanged. Assigning the
        // current value again changes nothing and raises no event.
        set
        {
            if (!object.Equals(m_intCreditID, value))
            {
                m_intCreditID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("CreditID");
            }
        }
    }

    public int ProductID
    {
        get
        {
            return m_intProductID;
        }

        set
        {
            if (!object.Equals(m_intProductID, value))
            {
                m_intProductID = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("ProductID");
            }
        }
    }

    public decimal RequestedQuantity
    {
        get
        {
            return m_decRequestedQuantity;
        }

        set
        {
            // object.Equals on decimals compares numeric value, not scale. Assigning 1.50 when the
            // field holds 1.5 counts as equal, so the record stays clean and the stored scale is
            // not changed.
            if (!object.Equals(m_decRequestedQuantity, value))
            {
                m_decRequestedQuantity = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("RequestedQuantity");
            }
        }
    }

    public decimal RequestedItemPrice
    {
        get
        {
            return m_decRequestedItemPrice;
        }

        set
        {
            if (!object.Equals(m_decRequestedItemPrice, value))
            {
                m_decRequestedItemPrice = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("RequestedItemPrice");
            }
        }
    }

    public decimal AcceptedQuantity
    {
        get
        {
            return m_decAcceptedQuantity;
        }

        set
        {
            if (!object.Equals(m_decAcceptedQuantity, value))
            {
                m_decAcceptedQuantity = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("AcceptedQuantity");
            }
        }
    }

    public decimal AcceptedItemPrice
    {
        get
        {
            return m_decAcceptedItemPrice;
        }

        set
        {
            if (!object.Equals(m_decAcceptedItemPrice, value))
            {
                m_decAcceptedItemPrice = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("AcceptedItemPrice");
            }
        }
    }

    public string Notes
    {
        get
        {
            return m_strNotes;
        }

        set
        {
            // For strings the comparison is by content, but null and an empty string differ;
            // changing Notes from null to "" marks the record dirty and later writes "" instead of
            // NULL.
            if (!object.Equals(m_strNotes, value))
            {
                m_strNotes = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("Notes");
            }
        }
    }

    public decimal? CreditLineQty
    {
        get
        {
            return m_decCreditLineQty;
        }

        set
        {
            // For nullable values, object.Equals treats two nulls as equal, and null versus any
            // value as a change. Clearing a set value therefore marks the record dirty.
            if (!object.Equals(m_decCreditLineQty, value))
            {
                m_decCreditLineQty = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("CreditLineQty");
            }
        }
    }

    public int? RequestedCarton
    {
        get
        {
            return m_intRequestedCarton;
        }

        set
        {
            if (!object.Equals(m_intRequestedCarton, value))
            {
                m_intRequestedCarton = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("RequestedCarton");
            }
        }
    }

    public int? AcceptedCarton
    {
        get
        {
            return m_intAcceptedCarton;
        }

        set
        {
            if (!object.Equals(m_intAcceptedCarton, value))
            {
                m_intAcceptedCarton = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("AcceptedCarton");
            }
        }
    }

    public DateTime? Modified
    {
        get
        {
            return m_dModified;
        }

        set
        {
            if (!object.Equals(m_dModified, value))
            {
                m_dModified = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("Modified");
            }
        }
    }

    public string ExternalLineNumber
    {
        get
        {
            return m_strExternalLineNumber;
        }

        set
        {
            if (!object.Equals(m_strExternalLineNumber, value))
            {
                m_strExternalLineNumber = value;
                m_blnIsDirty = true;
                RaisePropertyChanged("ExternalLineNumber");
            }
        }
    }

    /// <summary>
    /// Initializes a new record.
    /// </summary>
    public DbSmsCreditLines()
    {

        // Only this constructor marks the record as new, so Save on such an object inserts;
        // objects read from a reader start as existing and clean.
        m_blnIsNew = true;

    }

    /// <summary>
    /// Initializes a new instance of the class and populates its data members using the passed-in record.
    /// </summary>
    protected DbSmsCreditLines(SqlDataReader drReader)
    {

        // Reads columns by fixed position and so relies on the reader having the exact column
        // order of CreateSelect's field list; a different or shorter select would put values in
        // the wrong fields or fail.
        m_intCreditLineID = Conversions.ToInteger(drReader[0]);
        m_intCreditID = Conversions.ToInteger(drReader[1]);
        m_intProductID = Conversions.ToInteger(drReader[2]);
        m_decRequestedQuantity = Conversions.ToDecimal(drReader[3]);
        m_decRequestedItemPrice = Conversions.ToDecimal(drReader[4]);
        m_decAcceptedQuantity = Conversions.ToDecimal(drReader[5]);
        m_decAcceptedItemPrice = Conversions.ToDecimal(drReader[6]);
        // Nullable columns are checked with IsDBNull first. For the string columns the null is
        // passed on to Conversions.ToString, and for value types default(T?) gives null.
        m_strNotes = Conversions.ToString(drReader.IsDBNull(7) ? null : drReader[7]);
        m_decCreditLineQty = drReader.IsDBNull(8) ? default(decimal?) : Conversions.ToDecimal(drReader[8]);
        m_intRequestedCarton = drReader.IsDBNull(9) ? default(int?) : Conversions.ToInteger(drReader[9]);
        m_intAcceptedCarton = drReader.IsDBNull(10) ? default(int?) : Conversions.ToInteger(drReader[10]);
        m_dModified = drReader.IsDBNull(11) ? default(DateTime?) : Conversions.ToDate(drReader[11]);
        m_strExternalLineNumber = Conversions.ToString(drReader.IsDBNull(12) ? null : drReader[12]);

    }

    /// <summary>
    /// Initializes a new instance of the class and populates its data members using the passed-in record.
    /// </summary>
    public DbSmsCreditLines(SqlDataReader drReader, Ordinals oOrdinals)
    {

        {
            // Looks up each column by the position recorded in Ordinals, which allows readers with
            // extra, fewer or reordered columns, such as joined queries.
            var withBlock = oOrdinals;
            // A position of -1 means the column was not found by name, so that field is skipped
            // and keeps its default, e.g. 0 for CreditID or null for Notes.
            if (withBlock.FieldCreditLineID > -1)
                m_intCreditLineID = Conversions.ToInteger(drReader[withBlock.FieldCreditLineID]);
            if (withBlock.FieldCreditID > -1)
                m_intCreditID = Conversions.ToInteger(drReader[withBlock.FieldCreditID]);
            if (withBlock.FieldProductID > -1)
                m_intProductID = Conversions.ToInteger(drReader[withBlock.FieldProductID]);
            if (withBlock.FieldRequestedQuantity > -1)
                m_decRequestedQuantity = Conversions.ToDecimal(drReader[withBlock.FieldRequestedQuantity]);
            if (withBlock.FieldRequestedItemPrice > -1)
                m_decRequestedItemPrice = Conversions.ToDecimal(drReader[withBlock.FieldRequestedItemPrice]);
            if (withBlock.FieldAcceptedQuantity > -1)
                m_decAcceptedQuantity = Conversions.ToDecimal(drReader[withBlock.FieldAcceptedQuantity]);
            if (withBlock.FieldAcceptedItemPrice > -1)
                m_decAcceptedItemPrice = Conversions.ToDecimal(drReader[withBlock.FieldAcceptedItemPrice]);
            if (withBlock.FieldNotes > -1)
                m_strNotes = Conversions.ToString(drReader.IsDBNull(withBlock.FieldNotes) ? null : drReader[withBlock.FieldNotes]);
            if (withBlock.FieldCreditLineQty > -1)
                m_decCreditLineQty = drReader.IsDBNull(withBlock.FieldCreditLineQty) ? default(decimal?) : Conversions.ToDecimal(drReader[withBlock.FieldCreditLineQty]);
            if (withBlock.FieldRequestedCarton > -1)
                m_intRequestedCarton = drReader.IsDBNull(withBlock.FieldRequestedCarton) ? default(int?) : Conversions.ToInteger(drReader[withBlock.FieldRequestedCarton]);
            if (withBlock.FieldAcceptedCarton > -1)
                m_intAcceptedCarton = drReader.IsDBNull(withBlock.FieldAcceptedCarton) ? default(int?) : Conversions.ToInteger(drReader[withBlock.FieldAcceptedCarton]);
            if (withBlock.FieldModified > -1)
                m_dModified = drReader.IsDBNull(withBlock.FieldModified) ? default(DateTime?) : Conversions.ToDate(drReader[withBlock.FieldModified]);
            if (withBlock.FieldExternalLineNumber > -1)
                m_strExternalLineNumber = Conversions.ToString(drReader.IsDBNull(withBlock.FieldExternalLineNumber) ? null : drReader[withBlock.FieldExternalLineNumber]);
        }

    }

    /// <summary>
    /// Raises a PropertyChanged event for a given property name.
    /// </summary>
    protected void RaisePropertyChanged(string strPropertyName)
    {
        // Copying the delegate into a local first means a handler removed on another thread
        // between the null check and the call cannot turn the invocation into a null dereference.
        var objHandler = PropertyChangedEvent;
        if (objHandler != null)
            objHandler(this, new PropertyChangedEventArgs(strPropertyName));
    }

    /// <summary>
    /// Sets the parameters for the command, by parameter index.
    /// </summary>
    protected void SetParamsInsert(SqlCommand scCommand)
    {

        // Parameters are set by index, so this order must match the order in which CreateInsert
        // adds them: @CreditID at 0 through @ExternalLineNumber at 11. CreditLineID is not sent,
        // because the table generates it.
        scCommand.Parameters[0].Value = m_intCreditID;
        scCommand.Parameters[1].Value = m_intProductID;
        scCommand.Parameters[2].Value = m_decRequestedQuantity;
        scCommand.Parameters[3].Value = m_decRequestedItemPrice;
        scCommand.Parameters[4].Value = m_decAcceptedQuantity;
        scCommand.Parameters[5].Value = m_decAcceptedItemPrice;
        // Reference and nullable values that are null become DBNull.Value, which is how ADO.NET
        // sends SQL NULL; a plain null parameter value would not be sent as NULL.
        scCommand.Parameters[6].Value = m_strNotes ?? (object)DBNull.Value;
        scCommand.Parameters[7].Value = m_decCreditLineQty ?? (object)DBNull.Value;
        scCommand.Parameters[8].Value = m_intRequestedCarton ?? (object)DBNull.Value;
        scCommand.Parameters[9].Value = m_intAcceptedCarton ?? (object)DBNull.Value;
        scCommand.Parameters[10].Value = m_dModified ?? (object)DBNull.Value;
        scCommand.Parameters[11].Value = m_strExternalLineNumber ?? (object)DBNull.Value;

    }

    /// <summary>
    /// Sets the parameters for the command, by parameter index.
    /// </summary>
    protected void SetParamsUpdate(SqlCommand scCommand)
    {

        // Same order as CreateUpdate, which adds @CreditLineID first for the WHERE clause, so each
        // data column sits one index higher than in SetParamsInsert.
        scCommand.Parameters[0].Value = m_intCreditLineID;
        scCommand.Parameters[1].Value = m_intCreditID;
        scCommand.Parameters[2].Value = m_intProductID;
        scCommand.Parameters[3].Value = m_decRequestedQuantity;
        scCommand.Parameters[4].Value = m_decRequestedItemPrice;
        scCommand.Parameters[5].Value = m_decAcceptedQuantity;
        scCommand.Parameters[6].Value = m_decAcceptedItemPrice;
        scCommand.Parameters[7].Value = m_strNotes ?? (object)DBNull.Value;
        scCommand.Parameters[8].Value = m_decCreditLineQty ?? (object)DBNull.Value;
        scCommand.Parameters[9].Value = m_intRequestedCarton ?? (object)DBNull.Value;
        scCommand.Parameters[10].Value = m_intAcceptedCarton ?? (object)DBNull.Value;
        scCommand.Parameters[11].Value = m_dModified ?? (object)DBNull.Value;
        scCommand.Parameters[12].Value = m_strExternalLineNumber ?? (object)DBNull.Value;

    }

    protected void SetParamsDelete(SqlCommand scCommand)
    {
        scCommand.Parameters[0].Value = m_intCreditLineID;
    }

    /// <summary>
    /// Fills one row of the CreateBulkMergeTable schema by column position: the 13 data columns in
    /// select order, then the dirty flag at 14th position (index 13).
    /// </summary>
    protected void SetRowMerge(DataRow drRow)
    {

        drRow[0] = m_intCreditLineID;
        drRow[1] = m_intCreditID;
        drRow[2] = m_intProductID;
        drRow[3] = m_decRequestedQuantity;
        drRow[4] = m_decRequestedItemPrice;
        drRow[5] = m_decAcceptedQuantity;
        drRow[6] = m_decAcceptedItemPrice;
        drRow[7] = m_strNotes ?? (object)DBNull.Value;
        drRow[8] = m_decCreditLineQty ?? (object)DBNull.Value;
        drRow[9] = m_intRequestedCarton ?? (object)DBNull.Value;
        drRow[10] = m_intAcceptedCarton ?? (object)DBNull.Value;
        drRow[11] = m_dModified ?? (object)DBNull.Value;
        drRow[12] = m_strExternalLineNumber ?? (object)DBNull.Value;
        // The dirty flag fills the NOT NULL __MODIFIED__ column, and the MERGE update branch tests
        // it. A matched row whose flag is false is left untouched even when it is uploaded.
        drRow[13] = m_blnIsDirty;

    }

    /// <summary>
    /// Only the key is needed for bulk deletes; it fills the single column of
    /// CreateBulkDeleteTable.
    /// </summary>
    protected void SetRowDelete(DataRow drRow)
    {
        drRow[0] = m_intCreditLineID;
    }

    /// <summary>
    /// Gets a count of all records.
    /// </summary>
    public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Passing null filters and parameters gives an unfiltered COUNT(*) over the whole table;
        // the command is disposed once the scalar is read.
        using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            return Conversions.ToInteger(LoadFromScalar(scCommand));
    }

    /// <summary>
    /// Gets a count of all records.
    /// </summary>
    public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
    }

    /// <summary>
    /// Gets all records.
    /// </summary>
    public static List<DbSmsCreditLines> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // With no filter, sort or limit, the select returns every row in whatever order the server
        // chooses.
        using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            return LoadFromCommandList(scCommand);
    }

    /// <summary>
    /// Gets all records.
    /// </summary>
    public static async Task<List<DbSmsCreditLines>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            return await LoadFromCommandListAsync(scCommand);
    }

    /// <summary>
    /// Gets a single record using its primary key.
    /// </summary>
    public static DbSmsCreditLines LoadByID(int intCreditLineID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // The key is passed as an Int parameter rather than spliced into the SQL text; the result
        // is null when no row has that key.
        using (var scCommand = CreateSelect(new string[] { "[CreditLineID] = @CreditLineID" }, new SqlParameter[] { CreateParam("@CreditLineID", SqlDbType.Int, intCreditLineID) }, null, scConnection, stTransaction))
            return LoadFromCommand(scCommand);
    }

    /// <summary>
    /// Gets a single record using its primary key.
    /// </summary>
    public static async Task<DbSmsCreditLines> LoadByIDAsync(int intCreditLineID, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        using (var scCommand = CreateSelect(new string[] { "[CreditLineID] = @CreditLineID" }, new SqlParameter[] { CreateParam("@CreditLineID", SqlDbType.Int, intCreditLineID) }, null, scConnection, stTransaction))
            return await LoadFromCommandAsync(scCommand);
    }

    /// <summary>
    /// Saves a single record.
    /// </summary>
    public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Insert is chosen purely from the new flag, never by checking whether the key already
        // exists, and an update runs only when a setter has marked the record dirty. A clean,
        // existing record makes no database call.
        if (m_blnIsNew)
        {
            using (var scCommand = CreateInsert(scConnection, stTransaction))
            {
                SetParamsInsert(scCommand);
                using (var drReader = scCommand.ExecuteReader())
                {
                    try
                    {
                        // The insert SQL selects the generated identity from its OUTPUT table.
                        // Reading it into CreditLineID lets later Update and Delete calls address
                        // the new row. If no row comes back, the ID keeps its previous value.
                        if (drReader.Read())
                            CreditLineID = Conversions.ToInteger(drReader[0]);
                    }
                    finally
                    {
                        drReader.Close();
                    }
                }
                // Flags are reset only after the command completes; if it throws, the record stays
                // new and dirty, so a later Save will try the insert again.
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
        else if (m_blnIsDirty)
        {
            // The update writes every data column, not only the changed ones, and matches on
            // CreditLineID. If no row has that key, zero rows change and no error is raised.
            using (var scCommand = CreateUpdate(scConnection, stTransaction))
            {
                SetParamsUpdate(scCommand);
                scCommand.ExecuteNonQuery();
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
    }

    /// <summary>
    /// Saves a single record.
    /// </summary>
    public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Async twin of Save with the same branching and flag handling; only the command and
        // reader calls are awaited.
        if (m_blnIsNew)
        {
            using (var scCommand = CreateInsert(scConnection, stTransaction))
            {
                SetParamsInsert(scCommand);
                using (var drReader = await scCommand.ExecuteReaderAsync())
                {
                    try
                    {
                        if (await drReader.ReadAsync())
                            CreditLineID = Conversions.ToInteger(drReader[0]);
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
            using (var scCommand = CreateUpdate(scConnection, stTransaction))
            {
                SetParamsUpdate(scCommand);
                await scCommand.ExecuteNonQueryAsync();
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
    }

    /// <summary>
    /// Deletes a single record.
    /// </summary>
    public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // A record that has never been saved is skipped, as it has no row to delete. The flags are
        // not changed afterwards, so the object still counts as existing and a later Save would
        // try an update.
        if (!m_blnIsNew)
        {
            using (var scCommand = CreateDelete(scConnection, stTransaction))
            {
                SetParamsDelete(scCommand);
                scCommand.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Deletes a single record.
    /// </summary>
    public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        if (!m_blnIsNew)
        {
            using (var scCommand = CreateDelete(scConnection, stTransaction))
            {
                SetParamsDelete(scCommand);
                await scCommand.ExecuteNonQueryAsync();
            }
        }
    }

    /// <summary>
    /// Saves a set of records, discovering whether each one is new or existing and inserting/updating accordingly. Operates on all fields.
    /// </summary>
    public static Changes Save(List<DbSmsCreditLines> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {

        // Collects only records that need writing, so clean records are not uploaded; unlike Sync,
        // this keeps them from taking part in the merge at all.
        var atRecordsToSave = new LinkedList<DbSmsCreditLines>();
        foreach (var objRecord in lstRecords)
        {
            // The non-short-circuit | evaluates both flags, with the same result as ||: either
            // flag puts the record in the set.
            if (objRecord.m_blnIsNew | objRecord.m_blnIsDirty)
                atRecordsToSave.AddLast(objRecord);
        }

        // Insert and update branches are on and delete is off, so database rows absent from the
        // list are kept. An empty list still creates and drops the temp table and returns all-zero
        // counts.
        return BulkMerge(atRecordsToSave.ToArray(), true, true, false, scConnection, stTransaction);
    }

    /// <summary>
    /// Saves a set of records, discovering whether each one is new or existing and inserting/updating accordingly. Operates on all fields.
    /// </summary>
    public static async Task<Changes> SaveAsync(List<DbSmsCreditLines> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {

        var atRecordsToSave = new LinkedList<DbSmsCreditLines>();
        foreach (var objRecord in lstRecords)
        {
            if (objRecord.m_blnIsNew | objRecord.m_blnIsDirty)
                atRecordsToSave.AddLast(objRecord);
        }

        return await BulkMergeAsync(atRecordsToSave.ToArray(), true, true, false, scConnection, stTransaction);
    }

    /// <summary>
    /// Updates a set of records within the database and removes any from the database which aren't in the set, matching on the primary key field. Operates on all fields.
    /// </summary>
    public static Changes Sync(List<DbSmsCreditLines> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Uploads every record, clean or not, with delete enabled and no partition fields, so any
        // CreditLines row whose key is not in the list is deleted. The merge is not limited to one
        // credit, so a list holding one credit's lines removes all other lines in the table.
        return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
    }

    /// <summary>
    /// Updates a set of records within the database and removes any from the database which aren't in the set, matching on the primary key field. Operates on all fields.
    /// </summary>
    public static async Task<Changes> SyncAsync(List<DbSmsCreditLines> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
    }

    /// <summary>
    /// Deletes a set of records. Matches on all primary key fields.
    /// </summary>
    public static int Delete(List<DbSmsCreditLines> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Sends all given records' keys, whatever their flags, and returns the number of rows the
        // database actually deleted.
        return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
    }

    /// <summary>
    /// Deletes a set of records. Matches on all primary key fields.
    /// </summary>
    public static async Task<int> DeleteAsync(List<DbSmsCreditLines> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
    }

    /// <summary>
    /// Merges an array of new and/or updated records with matching records in the database.
    /// </summary>
    protected static Changes BulkMerge(DbSmsCreditLines[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Loading the input in a temporary table in the database. Using a bulk copy.
        CreateMergeSourceTempTable(scConnection, stTransaction);
        // The first failure is held here so the temp table can be dropped before it is rethrown;
        // the result stays default until the merge succeeds.
        Exception exFirstError = null;
        Changes buResult = default;
        try
        {
            // The temp table must already exist, which is why its creation comes first, outside
            // the try. If creation fails, nothing needs dropping.
            UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

            // Merging the contents of the temporary table to the target table.
            using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                buResult = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
        }
        catch (Exception ex)
        {
            // The error is held rather than rethrown at once so the finally block can decide on
            // the drop first. With a transaction, a failed run skips the drop and leaves #Source
            // on the connection; without one, the table is dropped even after a failure.
            exFirstError = ex;
        }
        finally
        {
            // Need to drop the temp table, but need to preserve the original exception if any.
            if (exFirstError is null | stTransaction is null)
                DropSourceTempTable(scConnection, stTransaction);
        }

        if (!(exFirstError is null))
            throw exFirstError;

        // Done.
        foreach (var objRecord in atRecords)
        {
            // Only reached on success: every record passed in, including those the merge did not
            // change, is now marked existing and clean, so a repeated Save sends nothing.
            objRecord.m_blnIsNew = false;
            objRecord.m_blnIsDirty = false;
        }

        return buResult;
    }

    /// <summary>
    /// Merges an array of new and/or updated records with matching records in the database.
    /// </summary>
    protected static async Task<Changes> BulkMergeAsync(DbSmsCreditLines[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Loading the input in a temporary table in the database. Using a bulk copy.
        await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
        // Mirrors BulkMerge step for step, but uploads and merges asynchronously; the drop in
        // finally uses the synchronous DropSourceTempTable.
        Exception exFirstError = null;
        Changes buResult = default;
        try
        {
            await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

            // Merging the contents of the temporary table to the target table.
            using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                buResult = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
        }
        catch (Exception ex)
        {
            exFirstError = ex;
        }
        finally
        {
            // Need to drop the temp table, but need to preserve the original exception if any.
            if (exFirstError is null | stTransaction is null)
                DropSourceTempTable(scConnection, stTransaction);
        }

        if (!(exFirstError is null))
            throw exFirstError;

        // Done.
        foreach (var objRecord in atRecords)
        {
            objRecord.m_blnIsNew = false;
            objRecord.m_blnIsDirty = false;
        }

        return buResult;
    }

    /// <summary>
    /// Deletes an array of records. Matches on the set primary key fields.
    /// </summary>
    protected static int BulkDelete(DbSmsCreditLines[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Loading the input in a temporary table in the database. Using a bulk copy.
        CreateDeleteSourceTempTable(scConnection, stTransaction);
        Exception exFirstError = null;
        int intResult = default;
        try
        {
            // The DataTable lives only until the keys have been copied to the server; the inner
            // finally disposes it even if the bulk copy throws.
            var dtTable = CreateBulkDeleteTable();
            try
            {
                foreach (var objRecord in atRecords)
                {
                    var drRow = dtTable.NewRow();
                    objRecord.SetRowDelete(drRow);
                    dtTable.Rows.Add(drRow);
                }
                // The bulk copy joins the caller's transaction, so the staged keys and the DELETE
                // that uses them commit or roll back together.
                using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    // #Source is a session-scoped temp table, visible only on this connection;
                    // that is why the creation, copy, delete and drop all share one connection.
                    scBulk.DestinationTableName = "#Source";
                    foreach (DataColumn objColumn in dtTable.Columns)
                        scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                    scBulk.WriteToServer(dtTable);
                }
            }
            finally
            {
                // dtTable is never null here, so the null-conditional operator just calls Dispose.
                dtTable?.Dispose();
            }

            // Deleting the matched rows.
            using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                intResult = scDelete.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            // Held for the same drop-then-rethrow handling as in BulkMerge; intResult keeps 0
            // until the DELETE has run.
            exFirstError = ex;
        }
        finally
        {
            // Need to drop the temp table, but need to preserve the original exception if any.
            if (exFirstError is null | stTransaction is null)
                DropSourceTempTable(scConnection, stTransaction);
        }

        if (!(exFirstError is null))
            throw exFirstError;

        // Done.
        return intResult;
    }

    /// <summary>
    /// Deletes an array of records. Matches on the set primary key fields.
    /// </summary>
    protected static async Task<int> BulkDeleteAsync(DbSmsCreditLines[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Loading the input in a temporary table in the database. Using a bulk copy.
        await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
        Exception exFirstError = null;
        int intResult = default;
        try
        {
            var dtTable = CreateBulkDeleteTable();
            try
            {
                foreach (var objRecord in atRecords)
                {
                    var drRow = dtTable.NewRow();
                    objRecord.SetRowDelete(drRow);
                    dtTable.Rows.Add(drRow);
                }
                using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulk.DestinationTableName = "#Source";
                    foreach (DataColumn objColumn in dtTable.Columns)
                        scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                    await scBulk.WriteToServerAsync(dtTable);
                }
            }
            finally
            {
                dtTable?.Dispose();
            }

            // Deleting the matched rows.
            using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                intResult = await scDelete.ExecuteNonQueryAsync();
        }
        catch (Exception ex)
        {
            exFirstError = ex;
        }
        finally
        {
            // Need to drop the temp table, but need to preserve the original exception if any.
            if (exFirstError is null | stTransaction is null)
                DropSourceTempTable(scConnection, stTransaction);
        }

        if (!(exFirstError is null))
            throw exFirstError;

        // Done.
        return intResult;
    }

    /// <summary>
    /// Processes the output of a merge command and returns a count of changes.
    /// </summary>
    protected static Changes ProcessMerge(DbSmsCreditLines[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Counters for the three MERGE actions, tallied from the rows the statement returns.
        int intInserted = default;
        int intUpdated = default;
        int intDeleted = default;

        // The merge command ends by selecting its @Output table, so each row read here describes
        // one affected row: the key, the action name and the source record index.
        using (var drReader = scMerge.ExecuteReader())
        {
            try
            {
                while (drReader.Read())
                {
                    // A NULL record index means no source row was involved, as for deleted target
                    // rows. Otherwise the index picks the matching array element. Example: the
                    // third uploaded record has identity value 2 in #Source, so atRecords[2]
                    // receives the generated key.
                    if (!drReader.IsDBNull(2))
                        atRecords[Conversions.ToInteger(drReader[2])].CreditLineID = Conversions.ToInteger(drReader[0]);
                    // MERGE's $action yields the upper-case words INSERT, UPDATE or DELETE;
                    // lowering them matches the case labels, and any other text falls through
                    // without counting.
                    switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                    {
                        case "insert":
                            {
                                intInserted += 1;
                                break;
                            }

                        case "update":
                            {
                                intUpdated += 1;
                                break;
                            }

                        case "delete":
                            {
                                intDeleted += 1;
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

        // The struct also totals the three counts, under checked arithmetic.
        return new Changes(intInserted, intUpdated, intDeleted);
    }

    /// <summary>
    /// Processes the output of a merge command and returns a count of changes.
    /// </summary>
    protected static async Task<Changes> ProcessMergeAsync(DbSmsCreditLines[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        int intInserted = default;
        int intUpdated = default;
        int intDeleted = default;

        // Async version of ProcessMerge with the same per-row key assignment and counting.
        using (var drReader = await scMerge.ExecuteReaderAsync())
        {
            try
            {
                while (await drReader.ReadAsync())
                {
                    if (!drReader.IsDBNull(2))
                        atRecords[Conversions.ToInteger(drReader[2])].CreditLineID = Conversions.ToInteger(drReader[0]);
                    switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                    {
                        case "insert":
                            {
                                intInserted += 1;
                                break;
                            }

                        case "update":
                            {
                                intUpdated += 1;
                                break;
                            }

                        case "delete":
                            {
                                intDeleted += 1;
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
    /// Loads the passed-in records into a temporary table in the database.
    /// </summary>
    protected static void UploadMergeRecordsToTemp(DbSmsCreditLines[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Initialize and fill a DataTable.
        using (var dtTable = CreateBulkMergeTable())
        {
            // Rows are added in array order. The bulk copy sends them in that order, so the
            // IDENTITY(0, 1) column in #Source numbers them 0, 1, 2 and these numbers line up with
            // array indexes in ProcessMerge.
            foreach (var objRecord in atRecords)
            {
                var drRow = dtTable.NewRow();
                objRecord.SetRowMerge(drRow);
                dtTable.Rows.Add(drRow);
            }

            // Passing the DataTable to a temp table. Making sure to map the columns.
            using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
            {
                // Columns are mapped by name; __RecordIndex__ has no DataTable column, so the
                // server fills it from its identity.
                scBulk.DestinationTableName = "#Source";
                foreach (DataColumn objColumn in dtTable.Columns)
                    scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                scBulk.WriteToServer(dtTable);
            }
        }
    }

    /// <summary>
    /// Asynchronously loads the passed-in records into a temporary table in the database.
    /// </summary>
    protected static async Task UploadMergeRecordsToTempAsync(DbSmsCreditLines[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Initialize and fill a DataTable.
        using (var dtTable = CreateBulkMergeTable())
        {
            foreach (var objRecord in atRecords)
            {
                var drRow = dtTable.NewRow();
                objRecord.SetRowMerge(drRow);
                dtTable.Rows.Add(drRow);
            }

            // Passing the DataTable to a temp table. Making sure to map the columns.
            using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
            {
                scBulk.DestinationTableName = "#Source";
                foreach (DataColumn objColumn in dtTable.Columns)
                    scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                await scBulk.WriteToServerAsync(dtTable);
            }
        }
    }

    /// <summary>
    /// Create an empty temporary table to use for bulk merges.
    /// </summary>
    protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // The column set must stay in step with CreateBulkMergeTable's names. __RecordIndex__
        // starts at 0 and steps by 1 so that it equals the record's array index, and __MODIFIED__
        // is NOT NULL, so every uploaded row must carry a flag.
        string strSQL = $"CREATE TABLE [#Source] ([CreditLineID] INT, [CreditID] INT, [ProductID] INT, [RequestedQuantity] DECIMAL(29,9), [RequestedItemPrice] DECIMAL(29,9), [AcceptedQuantity] DECIMAL(29,9), [AcceptedItemPrice] DECIMAL(29,9), [Notes] TEXT, [CreditLineQty] DECIMAL(29,9), [RequestedCarton] INT, [AcceptedCarton] INT, [Modified] DATETIME, [ExternalLineNumber] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [{BULK_MERGE_MODIFIED_FLAG_FIELD}] BIT NOT NULL)";
        using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Create an empty temporary table to use for bulk merges.
    /// </summary>
    protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string strSQL = $"CREATE TABLE [#Source] ([CreditLineID] INT, [CreditID] INT, [ProductID] INT, [RequestedQuantity] DECIMAL(29,9), [RequestedItemPrice] DECIMAL(29,9), [AcceptedQuantity] DECIMAL(29,9), [AcceptedItemPrice] DECIMAL(29,9), [Notes] TEXT, [CreditLineQty] DECIMAL(29,9), [RequestedCarton] INT, [AcceptedCarton] INT, [Modified] DATETIME, [ExternalLineNumber] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [{BULK_MERGE_MODIFIED_FLAG_FIELD}] BIT NOT NULL)";
        using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            await scCommand.ExecuteNonQueryAsync();
        }
    }


    /// <summary>
    /// Create an empty temporary table to use for bulk deletes.
    /// </summary>
    protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Holds only the key column, which CreateBulkDelete joins on; like the merge table it is
        // named #Source, so both cannot exist on one connection at the same time.
        string strSQL = $"CREATE TABLE [#Source] ([CreditLineID] INT)";
        using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.ExecuteNonQuery();
        }
    }


    /// <summary>
    /// Create an empty temporary table to use for bulk deletes.
    /// </summary>
    protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string strSQL = $"CREATE TABLE [#Source] ([CreditLineID] INT)";
        using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            await scCommand.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Drops the temporary table containing the source records.
    /// </summary>
    protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Shared by the merge and delete paths because both name their staging table #Source;
        // running it when no such table exists makes the server raise an error.
        string strSQL = $"DROP TABLE [#Source]";
        using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            scCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Asynchronously drops the temporary table containing the source records.
    /// </summary>
    protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        string strSQL = $"DROP TABLE [#Source]";
        using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
        {
            scCommand.CommandTimeout = SQLTIMEOUT;
            await scCommand.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Creates an empty table schema for bulk operations. Used when passing multiple records to the database.
    /// </summary>
    protected static DataTable CreateBulkMergeTable()
    {
        // Column order here sets the positions SetRowMerge writes to, and the names must match the
        // #Source columns for the name-based bulk copy mappings.
        var table = new DataTable("CreditLines");
        table.Columns.Add("CreditLineID", typeof(int));
        table.Columns.Add("CreditID", typeof(int));
        table.Columns.Add("ProductID", typeof(int));
        table.Columns.Add("RequestedQuantity", typeof(decimal));
        table.Columns.Add("RequestedItemPrice", typeof(decimal));
        table.Columns.Add("AcceptedQuantity", typeof(decimal));
        table.Columns.Add("AcceptedItemPrice", typeof(decimal));
        table.Columns.Add("Notes", typeof(string));
        table.Columns.Add("CreditLineQty", typeof(decimal));
        table.Columns.Add("RequestedCarton", typeof(int));
        table.Columns.Add("AcceptedCarton", typeof(int));
        table.Columns.Add("Modified", typeof(DateTime));
        table.Columns.Add("ExternalLineNumber", typeof(string));
        // The dirty-flag column comes last, at index 13, after the 13 data columns.
        table.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
        return table;
    }

    /// <summary>
    /// Creates an empty table schema for bulk operations. Used when passing multiple records to the database.
    /// </summary>
    protected static DataTable CreateBulkDeleteTable()
    {
        // A one-column schema holding just the key that BulkDelete sends.
        var table = new DataTable("CreditLines");
        table.Columns.Add("CreditLineID", typeof(int));
        return table;
    }

    /// <summary>
    /// Returns the first column of the first row, as produced by ExecuteScalar, which GetCount then
    /// converts to an integer.
    /// </summary>
    protected static object LoadFromScalar(SqlCommand scCommand)
    {
        return scCommand.ExecuteScalar();
    }

    protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
    {
        return await scCommand.ExecuteScalarAsync();
    }

    protected static DbSmsCreditLines LoadFromCommand(SqlCommand scCommand)
    {

        DbSmsCreditLines objResult = null;
        // Reads at most one row; if the query matches several, only the first is turned into an
        // object and the rest are ignored.
        using (var drReader = scCommand.ExecuteReader())
        {
            try
            {
                // Uses the positional constructor, so the command must select columns in
                // CreateSelect's order.
                if (drReader.Read())
                    objResult = new DbSmsCreditLines(drReader);
            }

            finally
            {
                drReader.Close();
            }
        }

        return objResult;
    }

    protected static async Task<DbSmsCreditLines> LoadFromCommandAsync(SqlCommand scCommand)
    {

        DbSmsCreditLines objResult = null;
        using (var drReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                if (await drReader.ReadAsync())
                    objResult = new DbSmsCreditLines(drReader);
            }

            finally
            {
                drReader.Close();
            }
        }

        return objResult;
    }

    /// <summary>
    /// Builds one object per row in reader order. No rows gives an empty list, not null.
    /// </summary>
    protected static List<DbSmsCreditLines> LoadFromCommandList(SqlCommand scCommand)
    {

        var lstResult = new List<DbSmsCreditLines>();
        using (var drReader = scCommand.ExecuteReader())
        {
            try
            {
                while (drReader.Read())
                    lstResult.Add(new DbSmsCreditLines(drReader));
            }

            finally
            {
                drReader.Close();
            }
        }

        return lstResult;
    }

    protected static async Task<List<DbSmsCreditLines>> LoadFromCommandListAsync(SqlCommand scCommand)
    {

        var lstResult = new List<DbSmsCreditLines>();
        using (var drReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                while (await drReader.ReadAsync())
                    lstResult.Add(new DbSmsCreditLines(drReader));
            }

            finally
            {
                drReader.Close();
            }
        }

        return lstResult;
    }

    /// <summary>
    /// Creates a new command parameter with a value.
    /// </summary>
    protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
    {
        // The value is set after the type, so a null value leaves the parameter null rather than
        // DBNull.Value.
        return new SqlParameter(strName, sdtType) { Value = objValue };
    }

    protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Builds a count over the whole table; the optional WHERE uses the same clause joining as
        // CreateSelect.
        string strSQL = @"SELECT COUNT(*)" + "\r\n" + @"FROM [CreditLines]";
        // Each filter string is inserted into the SQL as it stands, and its values must come in
        // via aspParams.
        if (!(astrWhere is null) && astrWhere.Length > 0)
            strSQL += "\r\n" + @"WHERE (" + string.Join(")" + "\r\n" + "AND (", astrWhere) + ")";
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        if ((aspParams is object) && aspParams.Length > 0)
            scCommand.Parameters.AddRange(aspParams);
        return scCommand;
    }

    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
    }

    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // A negative limit means no TOP clause; zero or more gives SELECT TOP (n). For example,
        // intLimit 5 yields SELECT TOP (5), and 0 returns no rows.
        string strPrefix = intLimit < 0 ? @"SELECT " : @"SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
        string strSQL = strPrefix + @"[CreditLineID], [CreditID], [ProductID], [RequestedQuantity], [RequestedItemPrice], [AcceptedQuantity], [AcceptedItemPrice], [Notes], [CreditLineQty], [RequestedCarton], [AcceptedCarton], [Modified], [ExternalLineNumber]" + "\r\n" + @"FROM [CreditLines]";
        // Each condition is wrapped in parentheses and the conditions are joined with AND, so { "a
        // = 1", "b = 2" } becomes WHERE (a = 1) AND (b = 2) across two lines. A null or empty
        // array adds no WHERE.
        if ((astrWhere is object) && astrWhere.Length > 0)
            strSQL += "\r\n" + @"WHERE (" + string.Join(")" + "\r\n" + @"AND (", astrWhere) + ")";
        if ((astrSort is object) && astrSort.Length > 0)
            strSQL += "\r\n" + @"ORDER BY " + string.Join(", ", astrSort);

        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        if ((aspParams is object) && aspParams.Length > 0)
            scCommand.Parameters.AddRange(aspParams);
        return scCommand;
    }

    protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // The OUTPUT goes into a table variable and is then selected rather than returned
        // directly. This way the generated CreditLineID comes back as an ordinary result row that
        // Save reads with a data reader.
        string strSQL = @"DECLARE @Output TABLE([CreditLineID] INT);" + "\r\n" + @"INSERT INTO [CreditLines] ([CreditID], [ProductID], [RequestedQuantity], [RequestedItemPrice], [AcceptedQuantity], [AcceptedItemPrice], [Notes], [CreditLineQty], [RequestedCarton], [AcceptedCarton], [Modified], [ExternalLineNumber])" + "\r\n" + @"OUTPUT INSERTED.[CreditLineID] INTO @Output" + "\r\n" + @"VALUES (@CreditID, @ProductID, @RequestedQuantity, @RequestedItemPrice, @AcceptedQuantity, @AcceptedItemPrice, @Notes, @CreditLineQty, @RequestedCarton, @AcceptedCarton, @Modified, @ExternalLineNumber);" + "\r\n" + @"SELECT * FROM @Output";
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        // Parameters are added in the exact order SetParamsInsert fills them by index; adding,
        // removing or reordering one here requires the same change there.
        scCommand.Parameters.Add("@CreditID", SqlDbType.Int);
        scCommand.Parameters.Add("@ProductID", SqlDbType.Int);
        scCommand.Parameters.Add("@RequestedQuantity", SqlDbType.Decimal);
        scCommand.Parameters.Add("@RequestedItemPrice", SqlDbType.Decimal);
        scCommand.Parameters.Add("@AcceptedQuantity", SqlDbType.Decimal);
        scCommand.Parameters.Add("@AcceptedItemPrice", SqlDbType.Decimal);
        scCommand.Parameters.Add("@Notes", SqlDbType.NVarChar);
        scCommand.Parameters.Add("@CreditLineQty", SqlDbType.Decimal);
        scCommand.Parameters.Add("@RequestedCarton", SqlDbType.Int);
        scCommand.Parameters.Add("@AcceptedCarton", SqlDbType.Int);
        scCommand.Parameters.Add("@Modified", SqlDbType.DateTime);
        scCommand.Parameters.Add("@ExternalLineNumber", SqlDbType.NVarChar);
        return scCommand;
    }

    protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Sets every non-key column from parameters and filters on the key, so a single call
        // updates at most the one row with that CreditLineID.
        string strSQL = @"UPDATE [CreditLines]" + "\r\n" + @"SET [CreditID] = @CreditID, [ProductID] = @ProductID, [RequestedQuantity] = @RequestedQuantity, [RequestedItemPrice] = @RequestedItemPrice, [AcceptedQuantity] = @AcceptedQuantity, [AcceptedItemPrice] = @AcceptedItemPrice, [Notes] = @Notes, [CreditLineQty] = @CreditLineQty, [RequestedCarton] = @RequestedCarton, [AcceptedCarton] = @AcceptedCarton, [Modified] = @Modified, [ExternalLineNumber] = @ExternalLineNumber" + "\r\n" + @"WHERE ([CreditLineID] = @CreditLineID)";
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        // @CreditLineID is added first so that it sits at index 0, which SetParamsUpdate depends
        // on; the data parameters follow in insert order.
        scCommand.Parameters.Add("@CreditLineID", SqlDbType.Int);
        scCommand.Parameters.Add("@CreditID", SqlDbType.Int);
        scCommand.Parameters.Add("@ProductID", SqlDbType.Int);
        scCommand.Parameters.Add("@RequestedQuantity", SqlDbType.Decimal);
        scCommand.Parameters.Add("@RequestedItemPrice", SqlDbType.Decimal);
        scCommand.Parameters.Add("@AcceptedQuantity", SqlDbType.Decimal);
        scCommand.Parameters.Add("@AcceptedItemPrice", SqlDbType.Decimal);
        scCommand.Parameters.Add("@Notes", SqlDbType.NVarChar);
        scCommand.Parameters.Add("@CreditLineQty", SqlDbType.Decimal);
        scCommand.Parameters.Add("@RequestedCarton", SqlDbType.Int);
        scCommand.Parameters.Add("@AcceptedCarton", SqlDbType.Int);
        scCommand.Parameters.Add("@Modified", SqlDbType.DateTime);
        scCommand.Parameters.Add("@ExternalLineNumber", SqlDbType.NVarChar);
        return scCommand;
    }

    protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Deletes by key only; the row count is not checked by Delete, so a missing row goes
        // unnoticed.
        string strSQL = @"DELETE FROM [CreditLines]" + "\r\n" + @"WHERE [CreditLineID] = @CreditLineID";
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        scCommand.Parameters.Add("@CreditLineID", SqlDbType.Int);
        return scCommand;
    }

    protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
    {

        // Rows match when the keys are equal or both are NULL. Every uploaded row carries a key,
        // and a new record's key is 0 because the int field defaults to 0, so new rows fall into
        // the NOT MATCHED BY TARGET branch whenever no target row has key 0.
        string strSQL = @"DECLARE @Output TABLE([CreditLineID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);" + "\r\n" + @"MERGE INTO [CreditLines] AS d" + "\r\n" + @"USING [#Source] AS s" + "\r\n" + @"ON (((d.[CreditLineID] IS NOT NULL AND s.[CreditLineID] IS NOT NULL AND d.[CreditLineID] = s.[CreditLineID]) OR (d.[CreditLineID] IS NULL AND s.[CreditLineID] IS NULL)))" + "\r\n";

        // Optional extra equality conditions on named columns narrow the match; every caller in
        // this file passes null, so only the key is compared.
        if (!(astrPartitionFields is null) && astrPartitionFields.Length > 0)
            strSQL += @"AND (" + string.Join(") AND (", astrPartitionFields.Select((strField) => @"d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField))) + @")" + "\r\n";

        // The insert omits CreditLineID, leaving the table to generate it; the new key comes back
        // through the OUTPUT clause.
        if (blnInsert)
        {
            strSQL += @"WHEN NOT MATCHED BY TARGET" + "\r\n";
            strSQL += @"    THEN INSERT ([CreditID], [ProductID], [RequestedQuantity], [RequestedItemPrice], [AcceptedQuantity], [AcceptedItemPrice], [Notes], [CreditLineQty], [RequestedCarton], [AcceptedCarton], [Modified], [ExternalLineNumber])" + "\r\n";
            strSQL += @"    VALUES (s.[CreditID], s.[ProductID], s.[RequestedQuantity], s.[RequestedItemPrice], s.[AcceptedQuantity], s.[AcceptedItemPrice], s.[Notes], s.[CreditLineQty], s.[RequestedCarton], s.[AcceptedCarton], s.[Modified], s.[ExternalLineNumber])" + "\r\n";
        }

        // With no partition fields, NOT MATCHED BY SOURCE covers every target row whose key is
        // absent from #Source, which is how Sync removes rows missing from its list.
        if (blnDelete)
        {
            if (!(astrPartitionFields is null) && astrPartitionFields.Length > 0)
                strSQL += @"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((strField) => @"d." + EscapeSqlName(strField) + " = @" + strField)) + @")" + "\r\n";
            else
                strSQL += @"WHEN NOT MATCHED BY SOURCE" + "\r\n";

            strSQL += @"    THEN DELETE" + "\r\n";
        }

        // Matched rows are rewritten only when their uploaded dirty flag is 1; clean rows sent by
        // Sync match and so escape deletion, but are not updated.
        if (blnUpdate)
        {
            // EscapeSqlName brackets the flag name, giving [__MODIFIED__]; since only #Source has
            // this column, the unqualified name resolves to the source row.
            strSQL += @"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + @" = 1" + "\r\n";
            strSQL += @"    THEN UPDATE SET d.[CreditID] = s.[CreditID], d.[ProductID] = s.[ProductID], d.[RequestedQuantity] = s.[RequestedQuantity], d.[RequestedItemPrice] = s.[RequestedItemPrice], d.[AcceptedQuantity] = s.[AcceptedQuantity], d.[AcceptedItemPrice] = s.[AcceptedItemPrice], d.[Notes] = s.[Notes], d.[CreditLineQty] = s.[CreditLineQty], d.[RequestedCarton] = s.[RequestedCarton], d.[AcceptedCarton] = s.[AcceptedCarton], d.[Modified] = s.[Modified], d.[ExternalLineNumber] = s.[ExternalLineNumber]" + "\r\n";
        }

        // For deleted rows INSERTED is NULL and no source row exists, so both the key and the
        // record index come back NULL; ProcessMerge skips key assignment for them.
        strSQL += @"OUTPUT INSERTED.[CreditLineID], $action, s.[__RecordIndex__] INTO @Output;" + "\r\n";
        strSQL += @"SELECT * FROM @Output";
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        return scCommand;
    }

    protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Uses the same key matching as the merge. Each target row is deleted once even if its key
        // appears in several staged rows, so ExecuteNonQuery counts deleted table rows.
        string strSQL = @"DELETE d" + "\r\n" + @"FROM [CreditLines] d" + "\r\n" + @"INNER JOIN [#Source] s ON (((d.[CreditLineID] IS NOT NULL AND s.[CreditLineID] IS NOT NULL AND d.[CreditLineID] = s.[CreditLineID]) OR (d.[CreditLineID] IS NULL AND s.[CreditLineID] IS NULL)))";
        var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
        scCommand.CommandTimeout = SQLTIMEOUT;
        return scCommand;
    }

    protected static string EscapeSqlName(string strName)
    {
        // Brackets a name and doubles any closing bracket inside it, so a]b becomes [a]]b] and
        // stays a single identifier.
        return @"[" + strName.Replace(@"]", @"]]") + "]";
    }

    /// <summary>
    /// Container to track record modifications.
    /// </summary>
    public struct Changes
    {
        /// <summary>
        /// Total is the sum of the three action counts, set in the constructor; a default instance
        /// has all four fields at 0.
        /// </summary>
        public int Total;
        public int Inserted;
        public int Updated;
        public int Deleted;

        public Changes(int intInserted, int intUpdated, int intDeleted)
        {
            // The checked context throws OverflowException if the three counts together exceed
            // int.MaxValue, rather than wrapping to a negative total.
            Total = checked(intInserted + intUpdated + intDeleted);
            Inserted = intInserted;
            Updated = intUpdated;
            Deleted = intDeleted;
        }
    }

    /// <summary>
    /// Container way to identify the order of selected fields.
    /// </summary>
    public sealed class Ordinals
    {
        /// <summary>
        /// Each field holds the zero-based column position in the reader for one property, or -1
        /// when that column is absent, which the Ordinals-based constructor treats as "skip".
        /// </summary>
        public int FieldCreditLineID;
        public int FieldCreditID;
        public int FieldProductID;
        public int FieldRequestedQuantity;
        public int FieldRequestedItemPrice;
        public int FieldAcceptedQuantity;
        public int FieldAcceptedItemPrice;
        public int FieldNotes;
        public int FieldCreditLineQty;
        public int FieldRequestedCarton;
        public int FieldAcceptedCarton;
        public int FieldModified;
        public int FieldExternalLineNumber;
        /// <summary>
        /// Column names are compared in lower case, but the prefix is appended as given, so it must
        /// itself be lower case. For example, prefix "cl_" finds a column aliased CL_CreditID,
        /// while "CL_" finds nothing.
        /// </summary>
        public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
        {

            var lstFieldNames = new List<string>();
            // intCount is the last valid column index, FieldCount - 1, so the inclusive loop
            // covers every column once.
            int intCount = drReader.FieldCount - 1;
            for (int i = 0, loopTo = intCount; i <= loopTo; i++)
                lstFieldNames.Add(drReader.GetName(i).ToLower());

            // IndexOf returns the first match, so if two columns share a name, the earlier one is
            // used; a missing name gives -1.
            FieldCreditLineID = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "creditlineid");
            FieldCreditID = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "creditid");
            FieldProductID = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "productid");
            FieldRequestedQuantity = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "requestedquantity");
            FieldRequestedItemPrice = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "requesteditemprice");
            FieldAcceptedQuantity = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "acceptedquantity");
            FieldAcceptedItemPrice = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "accepteditemprice");
            FieldNotes = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "notes");
            FieldCreditLineQty = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "creditlineqty");
            FieldRequestedCarton = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "requestedcarton");
            FieldAcceptedCarton = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "acceptedcarton");
            FieldModified = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "modified");
            FieldExternalLineNumber = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "externallinenumber");
        }
    }

    /// <summary>
    /// Holds a related product object that is filled only by GetSalesCreditsLinesByCreditID;
    /// setting it neither raises PropertyChanged nor marks the record dirty, and no save writes it.
    /// </summary>
    private DbSmsProduct _Product;
    public DbSmsProduct Product
    {
        get
        {
            return _Product;
        }
        set
        {
            _Product = value;
        }
    }
    /// <summary>
    /// Loads every line of one credit, then fills each line's Product by a separate lookup on
    /// ProductID, so a credit with n lines runs n + 1 queries, one after another, on the same
    /// connection and transaction.
    /// </summary>
    public static async Task<List<DbSmsCreditLines>> GetSalesCreditsLinesByCreditID(SqlConnection scConnection, int intCreditID, SqlTransaction stTransaction = null)
    {
        var lstRecords = new List<DbSmsCreditLines>();
        // The filter refers to @CreditID, and the parameter is added to the command on the next
        // line rather than passed to CreateSelect; either way it is bound before execution.
        using (var scCommand = CreateSelect(new[] { "CreditID = @CreditID" }, null, null, scConnection, stTransaction))
        {
            scCommand.Parameters.Add("@CreditID", SqlDbType.Int).Value = intCreditID;
            lstRecords = await LoadFromCommandListAsync(scCommand);

            // Add product object inside row
            foreach (var line in lstRecords)
            {
                // Runs one product lookup per line, even when several lines share a ProductID, and
                // each line gets its own product object.
                line.Product = await DbSmsProduct.LoadByIDAsync(line.ProductID, scConnection, stTransaction);
            }
        }
        return lstRecords;
    }
}
}
