/*
 * Maps rows of the [DiscountType] table to read-only objects and builds the SQL text used to read
 * them. Each public loader (count, load all, load by ID, each with a sync and an async form)
 * builds a command through CreateCount or CreateSelect. It then passes that command to a LoadFrom
 * helper, which runs it and builds objects with the positional constructor; that constructor
 * depends on the column order fixed in CreateSelect's SELECT list. The nested Ordinals class
 * instead finds columns by name in any reader, so rows from other queries can be read through the
 * public constructor. Commands run on the caller's connection and optional transaction, which the
 * caller opens and owns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
public class DbPcsDiscountType
{
    /// <summary>
    /// Assigned to SqlCommand.CommandTimeout, which is measured in seconds, so 30000 gives each
    /// command about 8 hours 20 minutes.
    /// </summary>
    public const int SQLTIMEOUT = 30000;
    /// <summary>
    /// Lists the same five columns in the same order as the SELECT list in CreateSelect, so entry i
    /// here matches the reader ordinal i that the protected constructor reads.
    /// </summary>
    public static readonly string[] EscapedSelectFields = new string[] { "[fldDiscountTypeID]", "[fldDiscountTypeDescription]", "[fldDiscountTypeActive]", "[fldDiscountTypePercentage]", "[DiscountTypeManagerOnly]" };

    protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// Only the constructors set these fields and the properties have no setters, so an
        /// instance does not change after it is built.
        /// </summary>
        private long m_lngfldDiscountTypeID;
        private string m_strfldDiscountTypeDescription;
        private bool m_blnfldDiscountTypeActive;
        private decimal? m_decfldDiscountTypePercentage;
        private bool? m_blnDiscountTypeManagerOnly;

        public long fldDiscountTypeID
        {
            get { return m_lngfldDiscountTypeID; }
        }

        public string fldDiscountTypeDescription
        {
            get { return m_strfldDiscountTypeDescription; }
        }

        public bool fldDiscountTypeActive
        {
            get { return m_blnfldDiscountTypeActive; }
        }

        public decimal? fldDiscountTypePercentage
        {
            get { return m_decfldDiscountTypePercentage; }
        }

        public bool? DiscountTypeManagerOnly
        {
            get { return m_blnDiscountTypeManagerOnly; }
        }

// Table [DiscountType]
    public DbPcsDiscountType() { }
    
    /// <summary>
    /// Reads columns by fixed position 0 to 4, which holds only for readers from CreateSelect's
    /// column list; reordering that list would assign values to the wrong fields. Only columns 3
    /// and 4 are checked for DBNull.
    /// </summary>
    protected DbPcsDiscountType(SqlDataReader drReader) {
        m_lngfldDiscountTypeID = Conversions.ToLong(drReader[0]);
        m_strfldDiscountTypeDescription = Conversions.ToString(drReader[1]);
        m_blnfldDiscountTypeActive = Conversions.ToBoolean(drReader[2]);
        // A database NULL becomes a null decimal? instead of being passed to the conversion.
        m_decfldDiscountTypePercentage = drReader.IsDBNull(3) ? default(decimal?) : Conversions.ToDecimal(drReader[3]);
        m_blnDiscountTypeManagerOnly = drReader.IsDBNull(4) ? default(bool?) : Conversions.ToBoolean(drReader[4]);
    }
    
    /// <summary>
    /// A column that Ordinals did not find has ordinal -1 and is skipped, so its field keeps its
    /// default: 0 for the ID, null for the description, percentage and manager flag, and false for
    /// the active flag.
    /// </summary>
    public DbPcsDiscountType(SqlDataReader drReader, Ordinals oOrdinals) {
        if (oOrdinals.FieldfldDiscountTypeID > -1) {
            m_lngfldDiscountTypeID = Conversions.ToLong(drReader[oOrdinals.FieldfldDiscountTypeID]);
        }
        if (oOrdinals.FieldfldDiscountTypeDescription > -1) {
            m_strfldDiscountTypeDescription = Conversions.ToString(drReader[oOrdinals.FieldfldDiscountTypeDescription]);
        }
        if (oOrdinals.FieldfldDiscountTypeActive > -1) {
            m_blnfldDiscountTypeActive = Conversions.ToBoolean(drReader[oOrdinals.FieldfldDiscountTypeActive]);
        }
        if (oOrdinals.FieldfldDiscountTypePercentage > -1) {
            m_decfldDiscountTypePercentage = drReader.IsDBNull(oOrdinals.FieldfldDiscountTypePercentage) ? default(decimal?) : Conversions.ToDecimal(drReader[oOrdinals.FieldfldDiscountTypePercentage]);
        }
        if (oOrdinals.FieldDiscountTypeManagerOnly > -1) {
            m_blnDiscountTypeManagerOnly = drReader.IsDBNull(oOrdinals.FieldDiscountTypeManagerOnly) ? default(bool?) : Conversions.ToBoolean(drReader[oOrdinals.FieldDiscountTypeManagerOnly]);
        }
    }
    
        // COUNT

    public static int GetCount(
        SqlConnection scConnection,
        SqlTransaction stTransaction = null) {
        
        // No WHERE fragments are passed, so COUNT(*) covers every row in the table.
        using (SqlCommand scCommand = CreateCount(
            null,
            null,
            scConnection,
            stTransaction)) {
            return Conversions.ToInteger(LoadFromScalar(scCommand));
        }
    }

    public static async Task<int> GetCountAsync(
        SqlConnection scConnection,
        SqlTransaction stTransaction = null) {
        
        using (SqlCommand scCommand = CreateCount(
            null,
            null,
            scConnection,
            stTransaction)) {
            return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
        }
    }

// LoadAll

    public static List<DbPcsDiscountType> LoadAll(
        SqlConnection scConnection,
        SqlTransaction stTransaction = null) {
        
        // No filter and no sort, so the list order is whatever SQL Server returns, and an empty
        // table gives an empty list.
        using (SqlCommand scmCommand = CreateSelect(
            (string[])null,
            null,
            (string[])null,
            scConnection,
            stTransaction)) {
            return LoadFromCommandList(scmCommand);
        }
    }

    public static async Task<List<DbPcsDiscountType>> LoadAllAsync(
        SqlConnection scConnection,
        SqlTransaction stTransaction = null) {
        
        using (SqlCommand scmCommand = CreateSelect(
            (string[])null,
            null,
            (string[])null,
            scConnection,
            stTransaction)) {
            return await LoadFromCommandListAsync(scmCommand);
        }
    }

// LoadByID

    public static DbPcsDiscountType LoadByID(
        long lngfldDiscountTypeID,
        SqlConnection scConnection,
        SqlTransaction stTransaction = null) {
        
        // The ID goes in as a BigInt parameter, not into the SQL text. The result is null when no
        // row matches, and only the first row is read if more than one matches.
        using (SqlCommand scCommand = CreateSelect(
            new string[1] { "[fldDiscountTypeID] = @fldDiscountTypeID" },
            new SqlParameter[1] { CreateParam("@fldDiscountTypeID", SqlDbType.BigInt,lngfldDiscountTypeID) },
            (string[])null,
            scConnection,
            stTransaction)) {
            return LoadFromCommand(scCommand);
        }
    }

    public static async Task<DbPcsDiscountType> LoadByIDAsync(
        long lngfldDiscountTypeID,
        SqlConnection scConnection,
        SqlTransaction stTransaction = null) {
        
        using (SqlCommand scCommand = CreateSelect(
            new string[1] { "[fldDiscountTypeID] = @fldDiscountTypeID" },
            new SqlParameter[1] { CreateParam("@fldDiscountTypeID", SqlDbType.BigInt,lngfldDiscountTypeID) },
            (string[])null,
            scConnection,
            stTransaction)) {
            return await LoadFromCommandAsync(scCommand);
        }
    }

    /// <summary>
    /// ExecuteScalar returns the first column of the first row, which here is the COUNT(*) value.
    /// </summary>
    protected static object LoadFromScalar(SqlCommand scCommand) {
        return scCommand.ExecuteScalar();
    }

    protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand) {
        return await scCommand.ExecuteScalarAsync();
    }

    /// <summary>
    /// Reads at most one row and returns null when the result set is empty. The reader is closed in
    /// the finally block and then disposed by the using.
    /// </summary>
    protected static DbPcsDiscountType LoadFromCommand(SqlCommand scCommand) {
        DbPcsDiscountType item = null;
        using (SqlDataReader drReader = scCommand.ExecuteReader()) {
            try {
                if (drReader.Read()) {
                    item = new DbPcsDiscountType(drReader);
                }
            }
            finally {
                drReader.Close();
            }
        }
        return item;
    }

    protected static async Task<DbPcsDiscountType> LoadFromCommandAsync(SqlCommand scCommand) {
        DbPcsDiscountType item = null;
        using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync()) {
            try {
                if (await drReader.ReadAsync()) {
                    item = new DbPcsDiscountType(drReader);
                }
            }
            finally {
                drReader.Close();
            }
        }
        return item;
    }

    /// <summary>
    /// Builds one object per row in reader order. The result is an empty list, not null, when no
    /// rows come back.
    /// </summary>
    protected static List<DbPcsDiscountType> LoadFromCommandList(SqlCommand scCommand) {
        List<DbPcsDiscountType> items = new List<DbPcsDiscountType>();
        using (SqlDataReader drReader = scCommand.ExecuteReader()) {
            try {
                while (drReader.Read()) {
                    items.Add(new DbPcsDiscountType(drReader));
                }
            }
            finally {
                drReader.Close();
            }
        }
        return items;
    }

    /// <summary>
    /// Each ReadAsync is awaited, but the constructor then reads the current row synchronously.
    /// </summary>
    protected static async Task<List<DbPcsDiscountType>> LoadFromCommandListAsync(SqlCommand scCommand) {
        List<DbPcsDiscountType> items = new List<DbPcsDiscountType>();
        using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync()) {
            try {
                while (await drReader.ReadAsync()) {
                    items.Add(new DbPcsDiscountType(drReader));
                }
            }
            finally {
                drReader.Close();
            }
        }
        return items;
    }

    /// <summary>
    /// The SQL type is given explicitly, so it is not inferred from the boxed value.
    /// </summary>
    protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue) {
        return new SqlParameter(strName, sdtType){Value = objValue};
    }

    protected static SqlCommand CreateCount(
        string[] astrWhere,
        SqlParameter[] aspParams,
        SqlConnection scConnection,
        SqlTransaction stTransaction) {

        string strQuery = "SELECT COUNT(*)\r\nFROM [DiscountType]";
        if ((astrWhere != null) && astrWhere.Length > 0) {
            strQuery += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
        }

        SqlCommand scmCommand = new SqlCommand(strQuery, scConnection, stTransaction);
            scmCommand.CommandTimeout = SQLTIMEOUT;

        // Parameters are added only when supplied. Every @name used in a fragment needs a matching
        // parameter here.
        if ((aspParams != null) && aspParams.Length > 0) {
            scmCommand.Parameters.AddRange( aspParams);
        }

        return scmCommand;
    }

    protected static SqlCommand CreateSelect(
        string[] astrWhere,
        SqlParameter[] aspParams,
        string[] astrSort,
        SqlConnection scConnection,
        SqlTransaction stTransaction) {

        // A limit of -1 tells the overload below to leave out TOP.
        return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
    }
   
    protected static SqlCommand CreateSelect(
        string[] astrWhere,
        SqlParameter[] aspParams,
        string[] astrSort,
        int intLimit,
        SqlConnection scConnection,
        SqlTransaction stTransaction) {

        string strQuery;
        // Any negative limit means no TOP clause. A limit of 5 gives "SELECT TOP (5) ", and a
        // limit of 0 gives TOP (0), which returns no rows.
        if (intLimit < 0) {
            strQuery = "SELECT ";
        } else {
            strQuery = "SELECT TOP (" + Conversions.ToString( intLimit) + ") ";
        }
        // This column order must stay in step with the positional constructor and with
        // EscapedSelectFields.
        strQuery += "[fldDiscountTypeID], [fldDiscountTypeDescription], [fldDiscountTypeActive], [fldDiscountTypePercentage], [DiscountTypeManagerOnly]\r\nFROM [DiscountType]";
        if ((astrWhere != null) && astrWhere.Length > 0) {
            strQuery += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
        }
        // Sort fragments are joined with commas verbatim, so {"[fldDiscountTypeDescription]",
        // "[fldDiscountTypeID] DESC"} sorts by description first and then by ID descending.
        if ((astrSort != null) && astrSort.Length > 0) {
            strQuery += "\r\nORDER BY " + string.Join(", ", astrSort);
        }

        SqlCommand scmCommand = new SqlCommand(strQuery, scConnection, stTransaction);
            scmCommand.CommandTimeout = SQLTIMEOUT;

        if ((aspParams != null) && aspParams.Length > 0) {
            scmCommand.Parameters.AddRange( aspParams);
        }

        return scmCommand;
    }


    /// Escape name with []
    private static string EscapeSqlName(string strName)
    {
        // Doubles any closing bracket so the name stays one identifier, for example a]b becomes
        // [a]]b].
        return "[" + strName.Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Holds the column positions of one reader so that name lookups happen once and not once per
    /// row.
    /// </summary>
    public sealed class Ordinals
    {
        public int FieldfldDiscountTypeID;
        public int FieldfldDiscountTypeDescription;
        public int FieldfldDiscountTypeActive;
        public int FieldfldDiscountTypePercentage;
        public int FieldDiscountTypeManagerOnly;

        public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
        {
            // Get all columns in reader
            List<string> columns = new List<string>();
            // Names are lowercased so the matching below ignores case.
            for (int i = 0; i <= (drReader.FieldCount) - 1; i += 1) {
                columns.Add(drReader.GetName(i).ToLower());
            }

            // IndexOf returns the first match, or -1 when the column is missing. Because the names
            // were lowercased, the prefix must be lowercase: prefix "dt_" matches a column named
            // DT_fldDiscountTypeID, but prefix "DT_" matches nothing.
            FieldfldDiscountTypeID = columns.IndexOf((strFieldPrefix ?? string.Empty) + "flddiscounttypeid");
            FieldfldDiscountTypeDescription = columns.IndexOf((strFieldPrefix ?? string.Empty) + "flddiscounttypedescription");
            FieldfldDiscountTypeActive = columns.IndexOf((strFieldPrefix ?? string.Empty) + "flddiscounttypeactive");
            FieldfldDiscountTypePercentage = columns.IndexOf((strFieldPrefix ?? string.Empty) + "flddiscounttypepercentage");
            FieldDiscountTypeManagerOnly = columns.IndexOf((strFieldPrefix ?? string.Empty) + "discounttypemanageronly");
        }
    }
}
}
