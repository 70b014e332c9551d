/*
 * Reads rows of the [CREDITORS] table into read-only DbExoCreditor objects, using parameterised
 * SQL built in CreateSelect and CreateCount. Each public loader (GetCount, LoadAll, LoadByID,
 * LoadByCode and their async twins) builds a command, passes it to a LoadFrom* helper that
 * executes it, and disposes it afterwards. Those helpers map columns by position, so the column
 * list in CreateSelect, EscapedSelectFields and the protected constructor must stay in the same
 * order. The public constructor that takes an Ordinals instance maps by column name instead, for
 * readers whose shape this class did not build. No method here opens or closes the connection it
 * is given, so callers must pass one that is already open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// Each instance holds one CREDITORS row. Fields are set only in the constructors and exposed
    /// through getters, so a loaded object keeps its values afterwards.
    /// </summary>
    public class DbExoCreditor
    {
        /// <summary>
        /// Assigned to SqlCommand.CommandTimeout in CreateCount and CreateSelect, where the value
        /// is counted in seconds.
        /// </summary>
        public const int SQLTIMEOUT = 30000;

        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        #region column SQL names

        /// <summary>
        /// Holds the 24 bracket-quoted column names in the same order as the SELECT list in
        /// CreateSelect. That is also the order of indexes 0 to 23 read by the protected
        /// constructor, so adding or moving a column means changing all three together.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] {
            "[ACCNO]",
            "[ALPHACODE]",
            "[NAME]",
            "[ACCGROUP]",
            "[ADDRESS1]",
            "[ADDRESS2]",
            "[ADDRESS3]",
            "[ADDRESS4]",
            "[ADDRESS5]",
            "[POST_CODE]",
            "[DELADDR1]",
            "[DELADDR2]",
            "[DELADDR3]",
            "[DELADDR4]",
            "[DELADDR5]",
            "[DELADDR6]",
            "[CREDITSTATUS]",
            "[CURRENCYNO]",
            "[EMAIL]",
            "[ISACTIVE]",
            "[NOTES]",
            "[PHONE]",
            "[TAXREG]",
            "[STOPCREDIT]",
        };

        #endregion

        #region Fields

        /// <summary>
        /// ACCNO and CURRENCYNO are plain ints, while ACCGROUP and CREDITSTATUS are nullable so
        /// that a database NULL is kept as null. Every text column is a string that holds null for
        /// a NULL value.
        /// </summary>
        private int m_intACCNO;
        private string m_strALPHACODE;
        private string m_strNAME;
        private int? m_intACCGROUP;
        private string m_strADDRESS1;
        private string m_strADDRESS2;
        private string m_strADDRESS3;
        private string m_strADDRESS4;
        private string m_strADDRESS5;
        private string m_strPOST_CODE;
        private string m_strDELADDR1;
        private string m_strDELADDR2;
        private string m_strDELADDR3;
        private string m_strDELADDR4;
        private string m_strDELADDR5;
        private string m_strDELADDR6;
        private int? m_intCREDITSTATUS;
        private int m_intCURRENCYNO;
        private string m_strEMAIL;
        private string m_strISACTIVE;
        private string m_strNOTES;
        private string m_strPHONE;
        private string m_strTAXREG;
        private string m_strSTOPCREDIT;


        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its default: 0 for ACCNO and CURRENCYNO, and null for the rest.
        /// Nothing in this class sets them later, since the properties have only getters.
        /// </summary>
        public DbExoCreditor()
        {
        }

        /// <summary>
        /// Maps the current reader row by position, so it only fits readers built from
        /// CreateSelect's column list, where index 0 is ACCNO and index 23 is STOPCREDIT. Each
        /// nullable column is checked for DBNull and stored as null. ACCNO at 0 and CURRENCYNO at
        /// 17 are converted without that check, so those columns are expected to hold a value.
        /// </summary>
        protected DbExoCreditor(SqlDataReader drReader)
        {

            m_intACCNO = Conversions.ToInteger(drReader[0]);
            m_strALPHACODE = Conversions.ToString(drReader[1] == DBNull.Value ? null : drReader[1]);
            m_strNAME = Conversions.ToString(drReader[2] == DBNull.Value ? null : drReader[2]);
            // Nullable ints need the explicit (int?)null cast so that both branches of the
            // conditional have the same type.
            m_intACCGROUP = (drReader[3] == DBNull.Value ? (int?)null : Conversions.ToInteger(drReader[3]));
            m_strADDRESS1 = Conversions.ToString(drReader[4] == DBNull.Value ? null : drReader[4]);
            m_strADDRESS2 = Conversions.ToString(drReader[5] == DBNull.Value ? null : drReader[5]);
            m_strADDRESS3 = Conversions.ToString(drReader[6] == DBNull.Value ? null : drReader[6]);
            m_strADDRESS4 = Conversions.ToString(drReader[7] == DBNull.Value ? null : drReader[7]);
            m_strADDRESS5 = Conversions.ToString(drReader[8] == DBNull.Value ? null : drReader[8]);
            m_strPOST_CODE = Conversions.ToString(drReader[9] == DBNull.Value ? null : drReader[9]);
            m_strDELADDR1 = Conversions.ToString(drReader[10] == DBNull.Value ? null : drReader[10]);
            m_strDELADDR2 = Conversions.ToString(drReader[11] == DBNull.Value ? null : drReader[11]);
            m_strDELADDR3 = Conversions.ToString(drReader[12] == DBNull.Value ? null : drReader[12]);
            m_strDELADDR4 = Conversions.ToString(drReader[13] == DBNull.Value ? null : drReader[13]);
            m_strDELADDR5 = Conversions.ToString(drReader[14] == DBNull.Value ? null : drReader[14]);
            m_strDELADDR6 = Conversions.ToString(drReader[15] == DBNull.Value ? null : drReader[15]);
            m_intCREDITSTATUS = (drReader[16] == DBNull.Value ? (int?)null : Conversions.ToInteger(drReader[16]));
            m_intCURRENCYNO = Conversions.ToInteger(drReader[17]);
            m_strEMAIL = Conversions.ToString(drReader[18] == DBNull.Value ? null : drReader[18]);
            m_strISACTIVE = Conversions.ToString(drReader[19] == DBNull.Value ? null : drReader[19]);
            m_strNOTES = Conversions.ToString(drReader[20] == DBNull.Value ? null : drReader[20]);
            m_strPHONE = Conversions.ToString(drReader[21] == DBNull.Value ? null : drReader[21]);
            m_strTAXREG = Conversions.ToString(drReader[22] == DBNull.Value ? null : drReader[22]);
            m_strSTOPCREDIT = Conversions.ToString(drReader[23] == DBNull.Value ? null : drReader[23]);
        }

        /// <summary>
        /// Maps the current row by name, using ordinals that Ordinals looked up once. This lets
        /// callers read creditor columns out of a wider or reordered result set. The Ordinals must
        /// come from a reader with the same column layout, because the indexes are reused without
        /// checking names again.
        /// </summary>
        public DbExoCreditor(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // An ordinal of -1 means the column was not found, and the field keeps its default.
            // For ACCNO that default is 0, so a result without an ACCNO column gives an object
            // whose ACCNO reads as 0.
            if (oOrdinals.FieldACCNO > -1)
            {
                m_intACCNO = Conversions.ToInteger(drReader[oOrdinals.FieldACCNO]);
            }
            if (oOrdinals.FieldALPHACODE > -1)
            {
                m_strALPHACODE = Conversions.ToString(drReader[oOrdinals.FieldALPHACODE] == DBNull.Value ? null : drReader[oOrdinals.FieldALPHACODE]);
            }
            if (oOrdinals.FieldNAME > -1)
            {
                m_strNAME = Conversions.ToString(drReader[oOrdinals.FieldNAME] == DBNull.Value ? null : drReader[oOrdinals.FieldNAME]);
            }
            if (oOrdinals.FieldACCGROUP > -1)
            {
                m_intACCGROUP = (drReader[oOrdinals.FieldACCGROUP] == DBNull.Value ? (int?)null : Conversions.ToInteger(drReader[oOrdinals.FieldACCGROUP]));
            }
            if (oOrdinals.FieldADDRESS1 > -1)
            {
                m_strADDRESS1 = Conversions.ToString(drReader[oOrdinals.FieldADDRESS1] == DBNull.Value ? null : drReader[oOrdinals.FieldADDRESS1]);
            }
            if (oOrdinals.FieldADDRESS2 > -1)
            {
                m_strADDRESS2 = Conversions.ToString(drReader[oOrdinals.FieldADDRESS2] == DBNull.Value ? null : drReader[oOrdinals.FieldADDRESS2]);
            }
            if (oOrdinals.FieldADDRESS3 > -1)
            {
                m_strADDRESS3 = Conversions.ToString(drReader[oOrdinals.FieldADDRESS3] == DBNull.Value ? null : drReader[oOrdinals.FieldADDRESS3]);
            }
            if (oOrdinals.FieldADDRESS4 > -1)
            {
                m_strADDRESS4 = Conversions.ToString(drReader[oOrdinals.FieldADDRESS4] == DBNull.Value ? null : drReader[oOrdinals.FieldADDRESS4]);
            }
            if (oOrdinals.FieldADDRESS5 > -1)
            {
                m_strADDRESS5 = Conversions.ToString(drReader[oOrdinals.FieldADDRESS5] == DBNull.Value ? null : drReader[oOrdinals.FieldADDRESS5]);
            }
            if (oOrdinals.FieldPOST_CODE > -1)
            {
                m_strPOST_CODE = Conversions.ToString(drReader[oOrdinals.FieldPOST_CODE] == DBNull.Value ? null : drReader[oOrdinals.FieldPOST_CODE]);
            }
            if (oOrdinals.FieldDELADDR1 > -1)
            {
                m_strDELADDR1 = Conversions.ToString(drReader[oOrdinals.FieldDELADDR1] == DBNull.Value ? null : drReader[oOrdinals.FieldDELADDR1]);
            }
            if (oOrdinals.FieldDELADDR2 > -1)
            {
                m_strDELADDR2 = Conversions.ToString(drReader[oOrdinals.FieldDELADDR2] == DBNull.Value ? null : drReader[oOrdinals.FieldDELADDR2]);
            }
            if (oOrdinals.FieldDELADDR3 > -1)
            {
                m_strDELADDR3 = Conversions.ToString(drReader[oOrdinals.FieldDELADDR3] == DBNull.Value ? null : drReader[oOrdinals.FieldDELADDR3]);
            }
            if (oOrdinals.FieldDELADDR4 > -1)
            {
                m_strDELADDR4 = Conversions.ToString(drReader[oOrdinals.FieldDELADDR4] == DBNull.Value ? null : drReader[oOrdinals.FieldDELADDR4]);
            }
            if (oOrdinals.FieldDELADDR5 > -1)
            {
                m_strDELADDR5 = Conversions.ToString(drReader[oOrdinals.FieldDELADDR5] == DBNull.Value ? null : drReader[oOrdinals.FieldDELADDR5]);
            }
            if (oOrdinals.FieldDELADDR6 > -1)
            {
                m_strDELADDR6 = Conversions.ToString(drReader[oOrdinals.FieldDELADDR6] == DBNull.Value ? null : drReader[oOrdinals.FieldDELADDR6]);
            }
            if (oOrdinals.FieldCREDITSTATUS > -1)
            {
                m_intCREDITSTATUS = (drReader[oOrdinals.FieldCREDITSTATUS] == DBNull.Value ? (int?)null : Conversions.ToInteger(drReader[oOrdinals.FieldCREDITSTATUS]));
            }
            // As with ACCNO, a missing CURRENCYNO column leaves 0, and a present one is converted
            // without a DBNull check.
            if (oOrdinals.FieldCURRENCYNO > -1)
            {
                m_intCURRENCYNO = Conversions.ToInteger(drReader[oOrdinals.FieldCURRENCYNO]);
            }
            if (oOrdinals.FieldEMAIL > -1)
            {
                m_strEMAIL = Conversions.ToString(drReader[oOrdinals.FieldEMAIL] == DBNull.Value ? null : drReader[oOrdinals.FieldEMAIL]);
            }
            if (oOrdinals.FieldISACTIVE > -1)
            {
                m_strISACTIVE = Conversions.ToString(drReader[oOrdinals.FieldISACTIVE] == DBNull.Value ? null : drReader[oOrdinals.FieldISACTIVE]);
            }
            if (oOrdinals.FieldNOTES > -1)
            {
                m_strNOTES = Conversions.ToString(drReader[oOrdinals.FieldNOTES] == DBNull.Value ? null : drReader[oOrdinals.FieldNOTES]);
            }
            if (oOrdinals.FieldPHONE > -1)
            {
                m_strPHONE = Conversions.ToString(drReader[oOrdinals.FieldPHONE] == DBNull.Value ? null : drReader[oOrdinals.FieldPHONE]);
            }
            if (oOrdinals.FieldTAXREG > -1)
            {
                m_strTAXREG = Conversions.ToString(drReader[oOrdinals.FieldTAXREG] == DBNull.Value ? null : drReader[oOrdinals.FieldTAXREG]);
            }
            if (oOrdinals.FieldSTOPCREDIT > -1)
            {
                m_strSTOPCREDIT = Conversions.ToString(drReader[oOrdinals.FieldSTOPCREDIT] == DBNull.Value ? null : drReader[oOrdinals.FieldSTOPCREDIT]);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every property only returns its backing field, so the values seen are exactly those set
        /// by whichever constructor built the object.
        /// </summary>
        public int ACCNO
        {
            get { return m_intACCNO; }
        }

        public string ALPHACODE
        {
            get { return m_strALPHACODE; }
        }

        public string NAME
        {
            get { return m_strNAME; }
        }

        public int? ACCGROUP
        {
            get { return m_intACCGROUP; }
        }

        public string ADDRESS1
        {
            get { return m_strADDRESS1; }
        }

        public string ADDRESS2
        {
            get { return m_strADDRESS2; }
        }

        public string ADDRESS3
        {
            get { return m_strADDRESS3; }
        }

        public string ADDRESS4
        {
            get { return m_strADDRESS4; }
        }

        public string ADDRESS5
        {
            get { return m_strADDRESS5; }
        }

        public string POST_CODE
        {
            get { return m_strPOST_CODE; }
        }

        public string DELADDR1
        {
            get { return m_strDELADDR1; }
        }

        public string DELADDR2
        {
            get { return m_strDELADDR2; }
        }

        public string DELADDR3
        {
            get { return m_strDELADDR3; }
        }

        public string DELADDR4
        {
            get { return m_strDELADDR4; }
        }

        public string DELADDR5
        {
            get { return m_strDELADDR5; }
        }

        public string DELADDR6
        {
            get { return m_strDELADDR6; }
        }

        public int? CREDITSTATUS
        {
            get { return m_intCREDITSTATUS; }
        }

        public int CURRENCYNO
        {
            get { return m_intCURRENCYNO; }
        }

        public string EMAIL
        {
            get { return m_strEMAIL; }
        }

        /// <summary>
        /// ISACTIVE and STOPCREDIT are kept as the raw column text rather than parsed into a bool,
        /// so callers compare the strings themselves.
        /// </summary>
        public string ISACTIVE
        {
            get { return m_strISACTIVE; }
        }

        public string NOTES
        {
            get { return m_strNOTES; }
        }

        public string PHONE
        {
            get { return m_strPHONE; }
        }

        public string TAXREG
        {
            get { return m_strTAXREG; }
        }

        public string STOPCREDIT
        {
            get { return m_strSTOPCREDIT; }
        }

        #endregion

        #region Methods

        

        /// <summary>
        /// Counts every row in CREDITORS. CreateCount is given no filter, ExecuteScalar returns the
        /// single COUNT(*) value, and Conversions.ToInteger unboxes it. The using block disposes
        /// the command once the value has been read.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null,
                scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }

        /// <summary>
        /// Runs the same query as GetCount through ExecuteScalarAsync. The return sits inside the
        /// using block, so the command is not disposed until the await has finished.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null,
                scConnection, stTransaction))
            {
                return Conversions.ToInteger(
                    await LoadFromScalarAsync(scCommand));
            }
        }

        /// <summary>
        /// Returns every row with no WHERE and no ORDER BY, so the list order is whatever SQL
        /// Server returns. An empty table gives an empty list, not null.
        /// </summary>
        public static List<DbExoCreditor> LoadAll(SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null,
                null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        /// <summary>
        /// Asynchronous form of LoadAll. Awaiting inside the using block keeps the command alive
        /// until the reader has been read to the end.
        /// </summary>
        public static async Task<List<DbExoCreditor>> LoadAllAsync(SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null,
                null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        /// <summary>
        /// Filters on [ACCNO] and passes the number as an Int parameter, so the value never becomes
        /// part of the SQL text. LoadFromCommand keeps only the first row and returns null when no
        /// creditor has that number.
        /// </summary>
        public static DbExoCreditor LoadByID(int intACCNO, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] {
                "[ACCNO] = @ACCNO"
            }, new SqlParameter[] {
                CreateParam("@ACCNO", SqlDbType.Int, intACCNO),
            }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }


        /// <summary>
        /// Async twin of LoadByID, with the same single-row, null-when-absent result.
        /// </summary>
        public static async Task<DbExoCreditor> LoadByIDAsync(int intACCNO, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] {
                "[ACCNO] = @ACCNO"
            }, new SqlParameter[] {
                CreateParam("@ACCNO", SqlDbType.Int, intACCNO),
            }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        /// <summary>
        /// Returns the raw first column of the first row; callers convert it, as GetCount does.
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
        /// Reads at most one row: the first row becomes the result, any further rows are ignored,
        /// and null is returned when the query gives nothing. The reader is closed before returning
        /// so the connection is free for the next command.
        /// </summary>
        protected static DbExoCreditor LoadFromCommand(SqlCommand scCommand)
        {
            DbExoCreditor dbExoCreditor = null;
            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                    {
                        dbExoCreditor = new DbExoCreditor(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return dbExoCreditor;
        }

        /// <summary>
        /// Async twin of LoadFromCommand with the same one-row, null-when-empty result. It calls
        /// the positional constructor, so the command must use CreateSelect's column order.
        /// </summary>
        protected static async Task<DbExoCreditor> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbExoCreditor dbExoCreditor = null;
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                    {
                        dbExoCreditor = new DbExoCreditor(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return dbExoCreditor;
        }

        /// <summary>
        /// Builds one object per row, in the order the reader returns them. It always returns a
        /// list, which is empty when no rows match.
        /// </summary>
        protected static List<DbExoCreditor> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbExoCreditor> lstDbExoCreditor = new List<DbExoCreditor>();
            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        // Every row goes through the positional constructor, so this helper only
                        // fits commands built by CreateSelect.
                        lstDbExoCreditor.Add(new DbExoCreditor(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstDbExoCreditor;
        }

        /// <summary>
        /// Async twin of LoadFromCommandList; each ReadAsync is awaited before the row is mapped.
        /// </summary>
        protected static async Task<List<DbExoCreditor>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbExoCreditor> lstDbExoCreditor = new List<DbExoCreditor>();
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        lstDbExoCreditor.Add(new DbExoCreditor(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstDbExoCreditor;
        }

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType,
                        object objValue)
        {
            return new SqlParameter(strName, sdtType)
            {
                Value = objValue
            };
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The "\r" and "\n" split across the two literals join into one CRLF before FROM.
            string strSQL = "SELECT COUNT(*)\r" +
                    "\nFROM [CREDITORS]";
            // A null or empty array adds no WHERE, so every row is counted.
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            // The transaction may be null. A non-null one ties the command to that transaction,
            // which must belong to the same connection.
            SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            // Parameters are added only when given. A WHERE clause that names a parameter missing
            // from aspParams fails when the command runs, not here.
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Shorthand that passes -1 as the limit, which CreateSelect reads as "no TOP clause".
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams,
            string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds the SELECT used by every loader, listing the columns in the fixed order the
        /// positional constructor relies on. As in CreateCount, the WHERE and sort arrays are
        /// inserted as raw SQL text.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams,
            string[] astrSort, Int32 intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            // Any negative limit means no TOP clause. A limit of 0 or more adds one: 5 gives
            // SELECT TOP (5) [ACCNO], ..., and 0 returns no rows.
            if (intLimit < 0)
            {
                strSQL = "SELECT ";
            }
            else
            {
                strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }
            // This list must match EscapedSelectFields and the indexes read by the protected
            // constructor.
            strSQL += "[ACCNO], [ALPHACODE], [NAME], [ACCGROUP], [ADDRESS1], [ADDRESS2], [ADDRESS3], [ADDRESS4], [ADDRESS5], [POST_CODE], [DELADDR1], [DELADDR2], [DELADDR3], [DELADDR4], [DELADDR5], [DELADDR6], [CREDITSTATUS], [CURRENCYNO], [EMAIL], [ISACTIVE], [NOTES], [PHONE], [TAXREG], [STOPCREDIT]" +
                    "\r\nFROM [CREDITORS]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            // Sort entries are joined with commas exactly as written, so {"[NAME]", "[ACCNO]
            // DESC"} gives ORDER BY [NAME], [ACCNO] DESC.
            if (astrSort != null && astrSort.Length > 0)
            {
                strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so "a]b"
        /// becomes "[a]]b]" and stays a single identifier.
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Holds the index of each creditor column in one reader's result set, or -1 when that
        /// column is absent. Build it once per reader and pass it to the public constructor for
        /// each row.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldACCNO;
            public int FieldALPHACODE;
            public int FieldNAME;
            public int FieldACCGROUP;
            public int FieldADDRESS1;
            public int FieldADDRESS2;
            public int FieldADDRESS3;
            public int FieldADDRESS4;
            public int FieldADDRESS5;
            public int FieldPOST_CODE;
            public int FieldDELADDR1;
            public int FieldDELADDR2;
            public int FieldDELADDR3;
            public int FieldDELADDR4;
            public int FieldDELADDR5;
            public int FieldDELADDR6;
            public int FieldCREDITSTATUS;
            public int FieldCURRENCYNO;
            public int FieldEMAIL;
            public int FieldISACTIVE;
            public int FieldNOTES;
            public int FieldPHONE;
            public int FieldTAXREG;
            public int FieldSTOPCREDIT;

            /// <summary>
            /// Lowercases every column name from the reader, then looks up the prefix followed by
            /// the lowercase column name. The prefix itself is not lowercased, so it must be given
            /// in lowercase: for a column "C_ACCNO", prefix "c_" finds it while "C_" gives -1. A
            /// null prefix means no prefix, and when two columns share a name, IndexOf keeps the
            /// first.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstFieldName = new List<string>();
                // Walks indexes 0 to FieldCount - 1, so each position in lstFieldName matches the
                // reader ordinal of the same column.
                for (int i = 0; i <= drReader.FieldCount - 1; i++)
                {
                    lstFieldName.Add(drReader.GetName(i).ToLower());
                }
                FieldACCNO = lstFieldName.IndexOf((strFieldPrefix ?? "") + "accno");
                FieldALPHACODE = lstFieldName.IndexOf((strFieldPrefix ?? "") + "alphacode");
                FieldNAME = lstFieldName.IndexOf((strFieldPrefix ?? "") + "name");
                FieldACCGROUP = lstFieldName.IndexOf((strFieldPrefix ?? "") + "accgroup");
                FieldADDRESS1 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "address1");
                FieldADDRESS2 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "address2");
                FieldADDRESS3 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "address3");
                FieldADDRESS4 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "address4");
                FieldADDRESS5 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "address5");
                FieldPOST_CODE = lstFieldName.IndexOf((strFieldPrefix ?? "") + "post_code");
                FieldDELADDR1 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "deladdr1");
                FieldDELADDR2 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "deladdr2");
                FieldDELADDR3 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "deladdr3");
                FieldDELADDR4 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "deladdr4");
                FieldDELADDR5 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "deladdr5");
                FieldDELADDR6 = lstFieldName.IndexOf((strFieldPrefix ?? "") + "deladdr6");
                FieldCREDITSTATUS = lstFieldName.IndexOf((strFieldPrefix ?? "") + "creditstatus");
                FieldCURRENCYNO = lstFieldName.IndexOf((strFieldPrefix ?? "") + "currencyno");
                FieldEMAIL = lstFieldName.IndexOf((strFieldPrefix ?? "") + "email");
                FieldISACTIVE = lstFieldName.IndexOf((strFieldPrefix ?? "") + "isactive");
                FieldNOTES = lstFieldName.IndexOf((strFieldPrefix ?? "") + "notes");
                FieldPHONE = lstFieldName.IndexOf((strFieldPrefix ?? "") + "phone");
                FieldTAXREG = lstFieldName.IndexOf((strFieldPrefix ?? "") + "taxreg");
                FieldSTOPCREDIT = lstFieldName.IndexOf((strFieldPrefix ?? "") + "stopcredit");
            }
        }



        #endregion

        #region Helper methods

        /// <summary>
        /// Filters on [ALPHACODE] through an NVarChar parameter and returns the first matching row,
        /// or null. No sort is passed, so if several creditors share the code, which one comes
        /// first is not fixed.
        /// </summary>
        public static DbExoCreditor LoadByCode(string strALPHACODE, SqlConnection scConnection,
                    SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] {
                "[ALPHACODE] = @ALPHACODE"
            }, new SqlParameter[] {
                CreateParam("@ALPHACODE", SqlDbType.NVarChar, strALPHACODE),
            }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }



        /// <summary>
        /// Async twin of LoadByCode, awaiting LoadFromCommandAsync inside the using block so the
        /// command is not disposed before the read completes.
        /// </summary>
        public static async Task<DbExoCreditor> LoadByCodeAsync(string strALPHACODE, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] {
                "[ALPHACODE] = @ALPHACODE"
            }, new SqlParameter[] {
                CreateParam("@ALPHACODE", SqlDbType.NVarChar, strALPHACODE),
            }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        #endregion
    }
}
