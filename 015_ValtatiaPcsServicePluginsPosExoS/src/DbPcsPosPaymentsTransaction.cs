/*
 * Maps rows of the [PosPaymentsTransaction] table to read-only objects and builds the SQL that
 * fetches them. The static load and count methods each ask CreateSelect or CreateCount for a
 * command on the caller's connection and transaction, then run it through a LoadFrom helper. That
 * helper turns each row into an object with the positional constructor. The positional constructor
 * depends on CreateSelect emitting its fifteen columns in one fixed order. The Ordinals class and
 * its matching constructor read rows whose columns are found by name instead, so a reader with
 * other or fewer columns can still fill an object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport;

public partial class DbPcsPosPaymentsTransaction
{
    /// <summary>
    /// SqlCommand.CommandTimeout is measured in seconds, so every command built here waits up to
    /// 30000 seconds before timing out.
    /// </summary>
    public const int SQLTIMEOUT = 30000;

    protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
    /// <summary>
    /// Row key, matched by LoadByID. The public constructor sets a new Guid here; the reader
    /// constructors copy it from the row.
    /// </summary>
    private Guid m_gTransactionGuid;

    /// <summary>
    /// The non-nullable fields here and below (sale ID, payment ID, amount) keep their default of
    /// zero when an Ordinals lookup finds no matching column.
    /// </summary>
    private long m_lngTransactionSaleID;

    private long m_lngTransactionPaymentID;

    private decimal m_decTransactionAmount;

    /// <summary>
    /// Nullable fields such as this one stay null both when the column holds DBNull and when the
    /// column is absent from an Ordinals-driven read.
    /// </summary>
    private decimal? m_decTransactionAmount2;

    /// <summary>
    /// The spelling matches the [TransactonReceipt] column name used in the SELECT list and the
    /// Ordinals lookup, so a rename must change all three together.
    /// </summary>
    private string m_strTransactonReceipt;

    private string m_strTransactionRef;

    private string m_strTransactionAuthNo;

    private DateTime? m_dTransactionTimestamp;

    private bool? m_blnTransactionReversed;

    private bool? m_blnTransactionReversal;

    /// <summary>
    /// Holds the TransactionGuid of another row when the column is not DBNull; nothing here checks
    /// that such a row exists.
    /// </summary>
    private Guid? m_gTransactionReversalOf;

    private decimal? m_decTransactionAmountRounded;

    private decimal? m_decTransactionSurcharge;

    private string m_strTransactionGiftCardCode;

    /// <summary>
    /// Bracketed column names in the same order as the SELECT list in CreateSelect and the indexes
    /// 0 to 14 read by the positional constructor, so reordering one requires reordering the
    /// others.
    /// </summary>
    public static readonly string[] EscapedSelectFields = new string[15]
    {
        "[TransactionGuid]", "[TransactionSaleID]", "[TransactionPaymentID]", "[TransactionAmount]", "[TransactionAmount2]", "[TransactonReceipt]", "[TransactionRef]", "[TransactionAuthNo]", "[TransactionTimestamp]", "[TransactionReversed]",
        "[TransactionReversal]", "[TransactionReversalOf]", "[TransactionAmountRounded]", "[TransactionSurcharge]", "[TransactionGiftCardCode]"
    };

    /// <summary>
    /// Read-only accessors: once constructed, an instance is not changed by any code here.
    /// </summary>
    public Guid TransactionGuid => m_gTransactionGuid;

    public long TransactionSaleID => m_lngTransactionSaleID;

    public long TransactionPaymentID => m_lngTransactionPaymentID;

    public decimal TransactionAmount => m_decTransactionAmount;

    public decimal? TransactionAmount2 => m_decTransactionAmount2;

    public string TransactonReceipt => m_strTransactonReceipt;

    public string TransactionRef => m_strTransactionRef;

    public string TransactionAuthNo => m_strTransactionAuthNo;

    public DateTime? TransactionTimestamp => m_dTransactionTimestamp;

    public bool? TransactionReversed => m_blnTransactionReversed;

    public bool? TransactionReversal => m_blnTransactionReversal;

    public Guid? TransactionReversalOf => m_gTransactionReversalOf;

    public decimal? TransactionAmountRounded => m_decTransactionAmountRounded;

    public decimal? TransactionSurcharge => m_decTransactionSurcharge;

    public string TransactionGiftCardCode => m_strTransactionGiftCardCode;

    /// <summary>
    /// Builds an empty record whose only set value is a fresh TransactionGuid; numbers are zero and
    /// nullable or string values are null.
    /// </summary>
    public DbPcsPosPaymentsTransaction()
    {
        m_gTransactionGuid = System.Guid.NewGuid();
    }
    /// <summary>
    /// Reads columns by position 0 to 14, so it is valid only for readers whose column order
    /// matches CreateSelect, as in every LoadFrom helper here.
    /// </summary>
    protected DbPcsPosPaymentsTransaction(SqlDataReader drReader)
    {
        // Columns 0 to 3 are read without an IsDBNull check, unlike every later column.
        m_gTransactionGuid = (Guid)drReader[0];
        m_lngTransactionSaleID = Conversions.ToLong(drReader[1]);
        m_lngTransactionPaymentID = Conversions.ToLong(drReader[2]);
        m_decTransactionAmount = Conversions.ToDecimal(drReader[3]);
        m_decTransactionAmount2 = ((!drReader.IsDBNull(4)) ? new decimal?(Conversions.ToDecimal(drReader[4])) : null);
        // A DBNull value is turned into a null reference before Conversions.ToString, so the
        // string field is left null rather than holding DBNull.
        m_strTransactonReceipt = Conversions.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
        m_strTransactionRef = Conversions.ToString(drReader.IsDBNull(6) ? null : drReader[6]);
        m_strTransactionAuthNo = Conversions.ToString(drReader.IsDBNull(7) ? null : drReader[7]);
        m_dTransactionTimestamp = ((!drReader.IsDBNull(8)) ? new DateTime?(Conversions.ToDate(drReader[8])) : null);
        m_blnTransactionReversed = ((!drReader.IsDBNull(9)) ? new bool?(Conversions.ToBoolean(drReader[9])) : null);
        m_blnTransactionReversal = ((!drReader.IsDBNull(10)) ? new bool?(Conversions.ToBoolean(drReader[10])) : null);
        // The Guid is unboxed with a direct cast, so the column must hold a uniqueidentifier
        // value, not a string.
        m_gTransactionReversalOf = ((!drReader.IsDBNull(11)) ? new Guid?((Guid)drReader[11]) : null);
        m_decTransactionAmountRounded = ((!drReader.IsDBNull(12)) ? new decimal?(Conversions.ToDecimal(drReader[12])) : null);
        m_decTransactionSurcharge = ((!drReader.IsDBNull(13)) ? new decimal?(Conversions.ToDecimal(drReader[13])) : null);
        m_strTransactionGiftCardCode = Conversions.ToString(drReader.IsDBNull(14) ? null : drReader[14]);
    }

    /// <summary>
    /// Reads only the columns that oOrdinals located. An ordinal of -1 skips the field, leaving its
    /// default; for the Guid that default is Guid.Empty, because this constructor does not generate
    /// a new one.
    /// </summary>
    public DbPcsPosPaymentsTransaction(SqlDataReader drReader, DbPcsPosPaymentsTransaction.Ordinals oOrdinals)
    {
        // Each block below repeats the same pattern: check that the ordinal was found, then read
        // that column by its index with the same DBNull handling as the positional constructor.
        if (oOrdinals.FieldTransactionGuid > -1)
        {
            m_gTransactionGuid = (Guid)drReader[oOrdinals.FieldTransactionGuid];
        }
        if (oOrdinals.FieldTransactionSaleID > -1)
        {
            m_lngTransactionSaleID = Conversions.ToLong(drReader[oOrdinals.FieldTransactionSaleID]);
        }
        if (oOrdinals.FieldTransactionPaymentID > -1)
        {
            m_lngTransactionPaymentID = Conversions.ToLong(drReader[oOrdinals.FieldTransactionPaymentID]);
        }
        if (oOrdinals.FieldTransactionAmount > -1)
        {
            m_decTransactionAmount = Conversions.ToDecimal(drReader[oOrdinals.FieldTransactionAmount]);
        }
        if (oOrdinals.FieldTransactionAmount2 > -1)
        {
            m_decTransactionAmount2 = ((!drReader.IsDBNull(oOrdinals.FieldTransactionAmount2)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldTransactionAmount2])) : null);
        }
        if (oOrdinals.FieldTransactonReceipt > -1)
        {
            m_strTransactonReceipt = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldTransactonReceipt) ? null : drReader[oOrdinals.FieldTransactonReceipt]);
        }
        if (oOrdinals.FieldTransactionRef > -1)
        {
            m_strTransactionRef = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldTransactionRef) ? null : drReader[oOrdinals.FieldTransactionRef]);
        }
        if (oOrdinals.FieldTransactionAuthNo > -1)
        {
            m_strTransactionAuthNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldTransactionAuthNo) ? null : drReader[oOrdinals.FieldTransactionAuthNo]);
        }
        if (oOrdinals.FieldTransactionTimestamp > -1)
        {
            m_dTransactionTimestamp = ((!drReader.IsDBNull(oOrdinals.FieldTransactionTimestamp)) ? new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldTransactionTimestamp])) : null);
        }
        if (oOrdinals.FieldTransactionReversed > -1)
        {
            m_blnTransactionReversed = ((!drReader.IsDBNull(oOrdinals.FieldTransactionReversed)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldTransactionReversed])) : null);
        }
        if (oOrdinals.FieldTransactionReversal > -1)
        {
            m_blnTransactionReversal = ((!drReader.IsDBNull(oOrdinals.FieldTransactionReversal)) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldTransactionReversal])) : null);
        }
        if (oOrdinals.FieldTransactionReversalOf > -1)
        {
            m_gTransactionReversalOf = ((!drReader.IsDBNull(oOrdinals.FieldTransactionReversalOf)) ? new Guid?((Guid)drReader[oOrdinals.FieldTransactionReversalOf]) : null);
        }
        if (oOrdinals.FieldTransactionAmountRounded > -1)
        {
            m_decTransactionAmountRounded = ((!drReader.IsDBNull(oOrdinals.FieldTransactionAmountRounded)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldTransactionAmountRounded])) : null);
        }
        if (oOrdinals.FieldTransactionSurcharge > -1)
        {
            m_decTransactionSurcharge = ((!drReader.IsDBNull(oOrdinals.FieldTransactionSurcharge)) ? new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldTransactionSurcharge])) : null);
        }
        if (oOrdinals.FieldTransactionGiftCardCode > -1)
        {
            m_strTransactionGiftCardCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldTransactionGiftCardCode) ? null : drReader[oOrdinals.FieldTransactionGiftCardCode]);
        }
    }

    /// <summary>
    /// Returns the number of records in the database.
    /// </summary>
    public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // The count command has no WHERE clause, so this counts every row in the table. The scalar
        // result is converted to int.
        using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
        {
            return Conversions.ToInteger(LoadFromScalar(scCommand));
        }
    }

    /// <summary>
    /// Returns the number of records in the database.
    /// </summary>
    public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Same count as GetCount, but the scalar is awaited. The command is disposed after the
        // await finishes.
        using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
        {
            return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
        }
    }

    /// <summary>
    /// Returns all records in the database.
    /// </summary>
    public static List<DbPcsPosPaymentsTransaction> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Passes null for where, parameters and sort, so the SELECT has no WHERE or ORDER BY and
        // row order is left to the server.
        using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
        {
            return LoadFromCommandList(scCommand);
        }
    }

    /// <summary>
    /// Returns all records in the database.
    /// </summary>
    public static async Task<List<DbPcsPosPaymentsTransaction>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // The await stays inside the using block, so the command is not disposed until every row
        // has been read into the list.
        using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
        {
            return await LoadFromCommandListAsync(scCommand);
        }
    }

    /// <summary>
    /// Returns the record in the DB that matches the passed-in id field
    /// </summary>
    public static DbPcsPosPaymentsTransaction LoadByID(Guid gTransactionGuid, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // The key value reaches the server as a UniqueIdentifier parameter, not as SQL text. If no
        // row matches, LoadFromCommand returns null.
        using (SqlCommand scCommand = CreateSelect(new string[1] { "[TransactionGuid] = @TransactionGuid" }, new SqlParameter[1] { CreateParam("@TransactionGuid", SqlDbType.UniqueIdentifier, gTransactionGuid)},
            null, scConnection, stTransaction))
        {
            return LoadFromCommand(scCommand);
        }
    }

    /// <summary>
    /// Returns the record in the DB that matches the passed-in id field
    /// </summary>
    public static async Task<DbPcsPosPaymentsTransaction> LoadByIDAsync(Guid gTransactionGuid, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        // Same query as LoadByID. The task result is null when no row has the given Guid.
        using (SqlCommand scCommand = CreateSelect(new string[1] { "[TransactionGuid] = @TransactionGuid" }, new SqlParameter[1] { CreateParam("@TransactionGuid", SqlDbType.UniqueIdentifier, gTransactionGuid)},
            null, scConnection, stTransaction))
        {
            return await LoadFromCommandAsync(scCommand);
        }
    }

    /// <summary>
    /// Executes an SqlCommand object's SQL statement and returns the scalar result
    /// </summary>
    protected static object LoadFromScalar(SqlCommand scCommand)
    {
        // Returns whatever ExecuteScalar gives for the first column of the first row; the callers
        // here convert it to int.
        return scCommand.ExecuteScalar();
    }

    /// <summary>
    /// Executes an SqlCommand object's SQL statement and returns the scalar result
    /// </summary>
    protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
    {
        return await scCommand.ExecuteScalarAsync();
    }

    /// <summary>
    /// Loads a DB record from an SqlCommand object's SQL statement
    /// </summary>
    protected static DbPcsPosPaymentsTransaction LoadFromCommand(SqlCommand scCommand)
    {
        // Stays null unless a row is read, so an empty result set yields null rather than an
        // exception.
        DbPcsPosPaymentsTransaction dbPcsPosPaymentsTransaction = null;
        using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
        {
            try
            {
                // Only the first row is read; any further rows returned by the command are
                // ignored.
                if (sqlDataReader.Read())
                {
                    dbPcsPosPaymentsTransaction = new DbPcsPosPaymentsTransaction(sqlDataReader);
                }
            }
            finally
            {
                // Closes the reader even if row conversion throws; the using block then disposes
                // it.
                sqlDataReader.Close();
            }
        }
        return dbPcsPosPaymentsTransaction;
    }

    /// <summary>
    /// Loads a DB record from an SqlCommand object's SQL statement
    /// </summary>
    protected static async Task<DbPcsPosPaymentsTransaction> LoadFromCommandAsync(SqlCommand scCommand)
    {
        DbPcsPosPaymentsTransaction dbPcsPosPaymentsTransaction;
        using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                // A second local holds the row inside the try, so the outer variable is assigned
                // only after ReadAsync and the conversion both succeed.
                DbPcsPosPaymentsTransaction dbPcsPosPaymentsTransaction2 = null;
                if (await sqlDataReader.ReadAsync())
                {
                    dbPcsPosPaymentsTransaction2 = new DbPcsPosPaymentsTransaction(sqlDataReader);
                }
                dbPcsPosPaymentsTransaction = dbPcsPosPaymentsTransaction2;
            }
            finally
            {
                sqlDataReader?.Close();
            }
        }
        return dbPcsPosPaymentsTransaction;
    }

    /// <summary>
    /// Loads DB records from an SqlCommand object's SQL statement
    /// </summary>
    protected static List<DbPcsPosPaymentsTransaction> LoadFromCommandList(SqlCommand scCommand)
    {
        // Starts empty, so a command that returns no rows gives an empty list, never null.
        List<DbPcsPosPaymentsTransaction> list = new List<DbPcsPosPaymentsTransaction>();
        using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
        {
            try
            {
                // Each row becomes one object through the positional constructor, so the command
                // must select columns in CreateSelect's order.
                while (sqlDataReader.Read())
                {
                    list.Add(new DbPcsPosPaymentsTransaction(sqlDataReader));
                }
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return list;
    }

    /// <summary>
    /// Loads DB records from an SqlCommand object's SQL statement
    /// </summary>
    protected static async Task<List<DbPcsPosPaymentsTransaction>> LoadFromCommandListAsync(SqlCommand scCommand)
    {
        List<DbPcsPosPaymentsTransaction> list = new List<DbPcsPosPaymentsTransaction>();
        using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
        {
            try
            {
                // Reads rows one at a time with ReadAsync. Objects are added in the order the
                // server returns them.
                while (await sqlDataReader.ReadAsync())
                {
                    list.Add(new DbPcsPosPaymentsTransaction(sqlDataReader));
                }
            }
            finally
            {
                sqlDataReader?.Close();
            }
        }
        return list;
    }

    /// <summary>
    /// Creates an SqlParameter object with the passed-in name, type,  and value
    /// </summary>
    protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
    {
        // Sets the type explicitly and passes the value through RuntimeHelpers.GetObjectValue
        // before assigning it to the parameter.
        SqlParameter obj = new SqlParameter(strName, sdtType)
        {
            Value = RuntimeHelpers.GetObjectValue(objValue)
        };
        return obj;
    }

    /// <summary>
    /// Creates a SQL SELECT statement from the specified criteria that can be executed on the database
    /// </summary>
    protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Counts rows with the same WHERE building as CreateSelect but without a sort or limit.
        string strSql = "SELECT COUNT(*)\r\nFROM [PosPaymentsTransaction]";
        if (astrWhere?.Length > 0)
        {
            // Each clause is wrapped in parentheses and joined with AND. For example, ["A = @a",
            // "B > 2"] becomes WHERE (A = @a) AND (B > 2) on two lines. Clause strings go into the
            // SQL text as given, so values belong in aspParams.
            strSql = strSql + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
        }
        SqlCommand obj = new SqlCommand(strSql, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT
        };
        // Null and empty parameter arrays are both skipped. A parameter can belong to only one
        // command, so each call needs fresh SqlParameter objects.
        if (aspParams?.Length > 0)
        {
            obj.Parameters.AddRange(aspParams);
        }
        return obj;
    }

    /// <summary>
    /// Creates a SQL SELECT statement from the specified criteria that can be executed on the database
    /// </summary>
    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        => CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);

    /// <summary>
    /// Creates a SQL SELECT statement from the specified criteria that can be executed on the database
    /// </summary>
    protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Any limit of zero or more adds TOP. For example, 5 gives SELECT TOP (5), and 0 gives TOP
        // (0), which returns no rows.
        string strSql = ((intLimit >= 0) ? ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ") : "SELECT ");
        // The column order here fixes the indexes 0 to 14 that the positional constructor reads.
        strSql += "[TransactionGuid], [TransactionSaleID], [TransactionPaymentID], [TransactionAmount], [TransactionAmount2], [TransactonReceipt], [TransactionRef], [TransactionAuthNo], [TransactionTimestamp], [TransactionReversed], [TransactionReversal], [TransactionReversalOf], [TransactionAmountRounded], [TransactionSurcharge], [TransactionGiftCardCode]\r\nFROM [PosPaymentsTransaction]";
        if (astrWhere?.Length > 0)
        {
            strSql = strSql + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
        }
        if (astrSort?.Length > 0)
        {
            // Sort strings are joined as given, so each may carry its own direction. For example,
            // ["[TransactionTimestamp] DESC", "[TransactionSaleID]"] becomes ORDER BY
            // [TransactionTimestamp] DESC, [TransactionSaleID].
            strSql = strSql + "\r\nORDER BY " + string.Join(", ", astrSort);
        }
        SqlCommand obj = new SqlCommand(strSql, scConnection, stTransaction)
        {
            CommandTimeout = SQLTIMEOUT
        };
        if (aspParams?.Length > 0)
        {
            obj.Parameters.AddRange(aspParams);
        }
        return obj;
    }

    /// <summary>
    /// Wraps a name in brackets and doubles any closing bracket inside it. For example, a]b becomes
    /// [a]]b].
    /// </summary>
    private static string EscapeSqlName(string strName) => "[" + strName.Replace("]", "]]") + "]";

    /// <summary>
    /// Holds each column's index in a reader, or -1 when that column is absent. It is built once
    /// per reader and passed to the Ordinals constructor of DbPcsPosPaymentsTransaction for every
    /// row.
    /// </summary>
    public sealed class Ordinals
    {
        public int FieldTransactionGuid;

        public int FieldTransactionSaleID;

        public int FieldTransactionPaymentID;

        public int FieldTransactionAmount;

        public int FieldTransactionAmount2;

        public int FieldTransactonReceipt;

        public int FieldTransactionRef;

        public int FieldTransactionAuthNo;

        public int FieldTransactionTimestamp;

        public int FieldTransactionReversed;

        public int FieldTransactionReversal;

        public int FieldTransactionReversalOf;

        public int FieldTransactionAmountRounded;

        public int FieldTransactionSurcharge;

        public int FieldTransactionGiftCardCode;

        /// <summary>
        /// The reader's column names are lowercased, but strFieldPrefix is not. For example, with
        /// prefix "p_" and columns P_TransactionGuid and P_TransactionAmount, the guid gets 0, the
        /// amount gets 1, and the other thirteen fields get -1.
        /// </summary>
        public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
        {
            List<string> list = new List<string>();
            // Only the columns present in the reader are recorded, in their original order, so
            // each list index equals that column's ordinal in the reader.
            for (int i = 0; i <= drReader.FieldCount - 1; i = checked(i + 1))
            {
                list.Add(drReader.GetName(i).ToLower());
            }
            // IndexOf compares whole strings and returns the first match, so transactionamount
            // never matches transactionamount2, and with duplicate column names the earliest one
            // wins.
            FieldTransactionGuid = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionguid");
            FieldTransactionSaleID = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionsaleid");
            FieldTransactionPaymentID = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionpaymentid");
            FieldTransactionAmount = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionamount");
            FieldTransactionAmount2 = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionamount2");
            FieldTransactonReceipt = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactonreceipt");
            FieldTransactionRef = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionref");
            FieldTransactionAuthNo = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionauthno");
            FieldTransactionTimestamp = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactiontimestamp");
            FieldTransactionReversed = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionreversed");
            FieldTransactionReversal = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionreversal");
            FieldTransactionReversalOf = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionreversalof");
            FieldTransactionAmountRounded = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionamountrounded");
            FieldTransactionSurcharge = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactionsurcharge");
            FieldTransactionGiftCardCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "transactiongiftcardcode");
        }
    }
}
