/*
 * Reads rows of the [DEBTORS] table into read-only objects, one object per row, through SqlClient.
 * The public static loaders build a parameterised SELECT or COUNT with CreateSelect or CreateCount
 * and run it through LoadFromCommand, LoadFromCommandList or LoadFromScalar, each with a sync and
 * an async form. Each row then passes to the protected positional constructor, which relies on the
 * column order that CreateSelect writes. A second public constructor takes an Ordinals instance
 * that finds columns by name, so rows from another query with reordered or prefixed columns can be
 * mapped. Callers pass the connection and an optional transaction; commands are created and
 * disposed here, but the connection is never opened or closed here, so it must already be open.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// Holds one debtor row; the fields are set only by the constructors, and every property is
    /// get-only, so an instance does not change after it is built.
    /// </summary>
    public class DbExoDebtor
    {
        /// <summary>
        /// Assigned to SqlCommand.CommandTimeout, which counts seconds, so each command may run up
        /// to 30000 s (about 8 h 20 min) before it times out.
        /// </summary>
        public const Int32 SQLTIMEOUT = 30000;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = ("__MODIFIED__");
        /// <summary>
        /// ACCNO and CURRENCYNO are plain Int32 and are read without a DBNull check, while ACCGROUP
        /// and CREDITSTATUS are Int32? and become null when the column is NULL.
        /// </summary>
        private Int32 m_intACCNO;
        private String m_strALPHACODE;
        private String m_strNAME;
        private Int32? m_intACCGROUP;
        private String m_strADDRESS1;
        private String m_strADDRESS2;
        private String m_strADDRESS3;
        private String m_strADDRESS4;
        private String m_strADDRESS5;
        private String m_strPOST_CODE;
        private String m_strDELADDR1;
        private String m_strDELADDR2;
        private String m_strDELADDR3;
        private String m_strDELADDR4;
        private String m_strDELADDR5;
        private String m_strDELADDR6;
        private Int32? m_intCREDITSTATUS;
        private Int32 m_intCURRENCYNO;
        private String m_strEMAIL;
        private String m_strISACTIVE;
        private String m_strNOTES;
        private String m_strPHONE;
        private String m_strTAXREG;
        private String m_strSTOPCREDIT;
        private String m_strSALES_PERSON;

        /// <summary>
        /// Lists the 25 selected columns in the same order as the SELECT text in CreateSelect and
        /// the indices 0 to 24 used by the positional constructor; if a column is added or moved,
        /// all three must change together.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[ACCNO]", "[ALPHACODE]", "[NAME]", "[ACCGROUP]", "[ADDRESS1]",
            "[ADDRESS2]", "[ADDRESS3]", "[ADDRESS4]", "[ADDRESS5]", "[POST_CODE]", "[DELADDR1]", "[DELADDR2]", "[DELADDR3]", "[DELADDR4]",
            "[DELADDR5]", "[DELADDR6]", "[CREDITSTATUS]", "[CURRENCYNO]", "[EMAIL]", "[ISACTIVE]", "[NOTES]", "[PHONE]", "[TAXREG]",
            "[STOPCREDIT]", "[SALES_PERSON]" };

        #region Properties
        /// <summary>
        /// Key value from column index 0 (or from Ordinals.FieldACCNO); LoadByID filters on it.
        /// </summary>
        public Int32 ACCNO
        {
            get
            {
                return m_intACCNO;
            }
        }

        /// <summary>
        /// LoadByCode filters on this column with an NVarChar parameter.
        /// </summary>
        public String ALPHACODE
        {
            get
            {
                return m_strALPHACODE;
            }
        }

        public String NAME
        {
            get
            {
                return m_strNAME;
            }
        }

        /// <summary>
        /// Null when the column holds NULL or when an Ordinals-based load found no accgroup column.
        /// </summary>
        public Int32? ACCGROUP
        {
            get
            {
                return m_intACCGROUP;
            }
        }

        public String ADDRESS1
        {
            get
            {
                return m_strADDRESS1;
            }
        }

        public String ADDRESS2
        {
            get
            {
                return m_strADDRESS2;
            }
        }

        public String ADDRESS3
        {
            get
            {
                return m_strADDRESS3;
            }
        }

        public String ADDRESS4
        {
            get
            {
                return m_strADDRESS4;
            }
        }

        public String ADDRESS5
        {
            get
            {
                return m_strADDRESS5;
            }
        }

        public String POST_CODE
        {
            get
            {
                return m_strPOST_CODE;
            }
        }

        public String DELADDR1
        {
            get
            {
                return m_strDELADDR1;
            }
        }

        public String DELADDR2
        {
            get
            {
                return m_strDELADDR2;
            }
        }

        public String DELADDR3
        {
            get
            {
                return m_strDELADDR3;
            }
        }

        public String DELADDR4
        {
            get
            {
                return m_strDELADDR4;
            }
        }

        public String DELADDR5
        {
            get
            {
                return m_strDELADDR5;
            }
        }

        public String DELADDR6
        {
            get
            {
                return m_strDELADDR6;
            }
        }

        /// <summary>
        /// Nullable like ACCGROUP: a NULL column gives null here, not 0.
        /// </summary>
        public Int32? CREDITSTATUS
        {
            get
            {
                return m_intCREDITSTATUS;
            }
        }

        /// <summary>
        /// Not nullable: a row loaded without a currencyno column (Ordinals value -1) leaves this
        /// at 0.
        /// </summary>
        public Int32 CURRENCYNO
        {
            get
            {
                return m_intCURRENCYNO;
            }
        }

        public String EMAIL
        {
            get
            {
                return m_strEMAIL;
            }
        }

        /// <summary>
        /// Kept as the raw string the reader returned; no conversion to bool is done.
        /// </summary>
        public String ISACTIVE
        {
            get
            {
                return m_strISACTIVE;
            }
        }

        public String NOTES
        {
            get
            {
                return m_strNOTES;
            }
        }

        public String PHONE
        {
            get
            {
                return m_strPHONE;
            }
        }

        public String TAXREG
        {
            get
            {
                return m_strTAXREG;
            }
        }

        /// <summary>
        /// Kept as the raw string from the reader, like ISACTIVE.
        /// </summary>
        public String STOPCREDIT
        {
            get
            {
                return m_strSTOPCREDIT;
            }
        }

        public String SALES_PERSON
        {
            get
            {
                return m_strSALES_PERSON;
            }
        }

        #endregion

        /// <summary>
        /// Leaves every field at its default: ACCNO and CURRENCYNO are 0, and all strings and
        /// nullable ints are null.
        /// </summary>
        public DbExoDebtor()
        {
        }

        /// <summary>
        /// Reads the current row by fixed position, so it is only correct for a reader whose
        /// columns are in CreateSelect's order; every loader here builds its command through
        /// CreateSelect for that reason.
        /// </summary>
        protected DbExoDebtor(SqlDataReader drReader)
        {
            // iCurrent is only another reference to this; all assignments below fill this
            // instance.
            DbExoDebtor iCurrent = this;

            // No IsDBNull check here, so the ACCNO column must hold a value for the row to load.
            iCurrent.m_intACCNO = Conversions.ToInteger(drReader[0]);
            // Each nullable column follows one pattern: DBNull gives null, and any other value
            // goes through Conversions.ToString.
            iCurrent.m_strALPHACODE = ((drReader.IsDBNull( 1))) ? null : Conversions.ToString(drReader[1]);
            iCurrent.m_strNAME = ((drReader.IsDBNull( 2))) ? null : Conversions.ToString(drReader[2]);
            // The (Int32?) cast lets both branches of the conditional share the type Int32?, so a
            // NULL column stores null instead of 0.
            iCurrent.m_intACCGROUP = ((drReader.IsDBNull( 3))) ? (Int32?)null : Conversions.ToInteger(drReader[3]);
            iCurrent.m_strADDRESS1 = ((drReader.IsDBNull( 4))) ? null : Conversions.ToString(drReader[4]);
            iCurrent.m_strADDRESS2 = ((drReader.IsDBNull( 5))) ? null : Conversions.ToString(drReader[5]);
            iCurrent.m_strADDRESS3 = ((drReader.IsDBNull( 6))) ? null : Conversions.ToString(drReader[6]);
            iCurrent.m_strADDRESS4 = ((drReader.IsDBNull( 7))) ? null : Conversions.ToString(drReader[7]);
            iCurrent.m_strADDRESS5 = ((drReader.IsDBNull( 8))) ? null : Conversions.ToString(drReader[8]);
            iCurrent.m_strPOST_CODE = ((drReader.IsDBNull( 9))) ? null : Conversions.ToString(drReader[9]);
            iCurrent.m_strDELADDR1 = ((drReader.IsDBNull( 10))) ? null : Conversions.ToString(drReader[10]);
            iCurrent.m_strDELADDR2 = ((drReader.IsDBNull( 11))) ? null : Conversions.ToString(drReader[11]);
            iCurrent.m_strDELADDR3 = ((drReader.IsDBNull( 12))) ? null : Conversions.ToString(drReader[12]);
            iCurrent.m_strDELADDR4 = ((drReader.IsDBNull( 13))) ? null : Conversions.ToString(drReader[13]);
            iCurrent.m_strDELADDR5 = ((drReader.IsDBNull( 14))) ? null : Conversions.ToString(drReader[14]);
            iCurrent.m_strDELADDR6 = ((drReader.IsDBNull( 15))) ? null : Conversions.ToString(drReader[15]);
            iCurrent.m_intCREDITSTATUS = ((drReader.IsDBNull( 16))) ? (Int32?)null : Conversions.ToInteger(drReader[16]);
            // Like ACCNO, CURRENCYNO is converted without a DBNull check.
            iCurrent.m_intCURRENCYNO = Conversions.ToInteger(drReader[17]);
            iCurrent.m_strEMAIL = ((drReader.IsDBNull( 18))) ? null : Conversions.ToString(drReader[18]);
            iCurrent.m_strISACTIVE = ((drReader.IsDBNull( 19))) ? null : Conversions.ToString(drReader[19]);
            iCurrent.m_strNOTES = ((drReader.IsDBNull( 20))) ? null : Conversions.ToString(drReader[20]);
            iCurrent.m_strPHONE = ((drReader.IsDBNull( 21))) ? null : Conversions.ToString(drReader[21]);
            iCurrent.m_strTAXREG = ((drReader.IsDBNull( 22))) ? null : Conversions.ToString(drReader[22]);
            iCurrent.m_strSTOPCREDIT = ((drReader.IsDBNull( 23))) ? null : Conversions.ToString(drReader[23]);
            iCurrent.m_strSALES_PERSON = ((drReader.IsDBNull( 24))) ? null : Conversions.ToString(drReader[24]);
        }

        /// <summary>
        /// Maps a reader row by column name through precomputed ordinals, so column order does not
        /// matter. A field is assigned only when its ordinal is above -1; a column missing from the
        /// reader leaves that field at its default. Example: a reader with columns d_accno and
        /// d_name and an Ordinals built with prefix "d_" gives FieldACCNO 0 and FieldNAME 1, and
        /// all other fields stay null or 0.
        /// </summary>
        public DbExoDebtor(SqlDataReader drReader, Ordinals oOrdinals)
        {
            DbExoDebtor iCurrent = this;

            // -1 is the "not found" result of List.IndexOf in the Ordinals constructor.
            if (oOrdinals.FieldACCNO > -1)
            {
                // As in the positional constructor, ACCNO has no DBNull check once the column is
                // present.
                iCurrent.m_intACCNO = Conversions.ToInteger(drReader[oOrdinals.FieldACCNO]);
            }

            if (oOrdinals.FieldALPHACODE > -1)
            {
                iCurrent.m_strALPHACODE = ((drReader.IsDBNull( oOrdinals.FieldALPHACODE))) ? null : Conversions.ToString(drReader[oOrdinals.FieldALPHACODE]);
            }

            if (oOrdinals.FieldNAME > -1)
            {
                iCurrent.m_strNAME = ((drReader.IsDBNull( oOrdinals.FieldNAME))) ? null : Conversions.ToString(drReader[oOrdinals.FieldNAME]);
            }

            if (oOrdinals.FieldACCGROUP > -1)
            {
                iCurrent.m_intACCGROUP = ((drReader.IsDBNull( oOrdinals.FieldACCGROUP))) ? (Int32?)null : Conversions.ToInteger(drReader[oOrdinals.FieldACCGROUP]);
            }

            if (oOrdinals.FieldADDRESS1 > -1)
            {
                iCurrent.m_strADDRESS1 = ((drReader.IsDBNull( oOrdinals.FieldADDRESS1))) ? null : Conversions.ToString(drReader[oOrdinals.FieldADDRESS1]);
            }

            if (oOrdinals.FieldADDRESS2 > -1)
            {
                iCurrent.m_strADDRESS2 = ((drReader.IsDBNull( oOrdinals.FieldADDRESS2))) ? null : Conversions.ToString(drReader[oOrdinals.FieldADDRESS2]);
            }

            if (oOrdinals.FieldADDRESS3 > -1)
            {
                iCurrent.m_strADDRESS3 = ((drReader.IsDBNull( oOrdinals.FieldADDRESS3))) ? null : Conversions.ToString(drReader[oOrdinals.FieldADDRESS3]);
            }

            if (oOrdinals.FieldADDRESS4 > -1)
            {
                iCurrent.m_strADDRESS4 = ((drReader.IsDBNull( oOrdinals.FieldADDRESS4))) ? null : Conversions.ToString(drReader[oOrdinals.FieldADDRESS4]);
            }

            if (oOrdinals.FieldADDRESS5 > -1)
            {
                iCurrent.m_strADDRESS5 = ((drReader.IsDBNull( oOrdinals.FieldADDRESS5))) ? null : Conversions.ToString(drReader[oOrdinals.FieldADDRESS5]);
            }

            if (oOrdinals.FieldPOST_CODE > -1)
            {
                iCurrent.m_strPOST_CODE = ((drReader.IsDBNull( oOrdinals.FieldPOST_CODE))) ? null : Conversions.ToString(drReader[oOrdinals.FieldPOST_CODE]);
            }

            if (oOrdinals.FieldDELADDR1 > -1)
            {
                iCurrent.m_strDELADDR1 = ((drReader.IsDBNull( oOrdinals.FieldDELADDR1))) ? null : Conversions.ToString(drReader[oOrdinals.FieldDELADDR1]);
            }

            if (oOrdinals.FieldDELADDR2 > -1)
            {
                iCurrent.m_strDELADDR2 = ((drReader.IsDBNull( oOrdinals.FieldDELADDR2))) ? null : Conversions.ToString(drReader[oOrdinals.FieldDELADDR2]);
            }

            if (oOrdinals.FieldDELADDR3 > -1)
            {
                iCurrent.m_strDELADDR3 = ((drReader.IsDBNull( oOrdinals.FieldDELADDR3))) ? null : Conversions.ToString(drReader[oOrdinals.FieldDELADDR3]);
            }

            if (oOrdinals.FieldDELADDR4 > -1)
            {
                iCurrent.m_strDELADDR4 = ((drReader.IsDBNull( oOrdinals.FieldDELADDR4))) ? null : Conversions.ToString(drReader[oOrdinals.FieldDELADDR4]);
            }

            if (oOrdinals.FieldDELADDR5 > -1)
            {
                iCurrent.m_strDELADDR5 = ((drReader.IsDBNull( oOrdinals.FieldDELADDR5))) ? null : Conversions.ToString(drReader[oOrdinals.FieldDELADDR5]);
            }

            if (oOrdinals.FieldDELADDR6 > -1)
            {
                iCurrent.m_strDELADDR6 = ((drReader.IsDBNull( oOrdinals.FieldDELADDR6))) ? null : Conversions.ToString(drReader[oOrdinals.FieldDELADDR6]);
            }

            if (oOrdinals.FieldCREDITSTATUS > -1)
            {
                iCurrent.m_intCREDITSTATUS = ((drReader.IsDBNull( oOrdinals.FieldCREDITSTATUS))) ? (Int32?)null : Conversions.ToInteger(drReader[oOrdinals.FieldCREDITSTATUS]);
            }

            if (oOrdinals.FieldCURRENCYNO > -1)
            {
                // CURRENCYNO likewise has no DBNull check once the column is present.
                iCurrent.m_intCURRENCYNO = Conversions.ToInteger(drReader[oOrdinals.FieldCURRENCYNO]);
            }

            if (oOrdinals.FieldEMAIL > -1)
            {
                iCurrent.m_strEMAIL = ((drReader.IsDBNull( oOrdinals.FieldEMAIL))) ? null : Conversions.ToString(drReader[oOrdinals.FieldEMAIL]);
            }

            if (oOrdinals.FieldISACTIVE > -1)
            {
                iCurrent.m_strISACTIVE = ((drReader.IsDBNull( oOrdinals.FieldISACTIVE))) ? null : Conversions.ToString(drReader[oOrdinals.FieldISACTIVE]);
            }

            if (oOrdinals.FieldNOTES > -1)
            {
                iCurrent.m_strNOTES = ((drReader.IsDBNull( oOrdinals.FieldNOTES))) ? null : Conversions.ToString(drReader[oOrdinals.FieldNOTES]);
            }

            if (oOrdinals.FieldPHONE > -1)
            {
                iCurrent.m_strPHONE = ((drReader.IsDBNull( oOrdinals.FieldPHONE))) ? null : Conversions.ToString(drReader[oOrdinals.FieldPHONE]);
            }

            if (oOrdinals.FieldTAXREG > -1)
            {
                iCurrent.m_strTAXREG = ((drReader.IsDBNull( oOrdinals.FieldTAXREG))) ? null : Conversions.ToString(drReader[oOrdinals.FieldTAXREG]);
            }

            if (oOrdinals.FieldSTOPCREDIT > -1)
            {
                iCurrent.m_strSTOPCREDIT = ((drReader.IsDBNull( oOrdinals.FieldSTOPCREDIT))) ? null : Conversions.ToString(drReader[oOrdinals.FieldSTOPCREDIT]);
            }

            if (oOrdinals.FieldSALES_PERSON > -1)
            {
                iCurrent.m_strSALES_PERSON = ((drReader.IsDBNull( oOrdinals.FieldSALES_PERSON))) ? null : Conversions.ToString(drReader[oOrdinals.FieldSALES_PERSON]);
            }
        }

        /// <summary>
        /// Counts every row in [DEBTORS]: CreateCount gets no WHERE clauses or parameters, so the
        /// SQL is just SELECT COUNT(*) FROM [DEBTORS]; the scalar is then converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            Int32 functionReturnValue = default(Int32);

            // The using block disposes the command once the scalar has been read; the connection
            // and transaction stay open for the caller.
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {

                functionReturnValue = Conversions.ToInteger(LoadFromScalar(scCommand));

            }
            return functionReturnValue;
        }

        /// <summary>
        /// Same query and conversion as GetCount, but awaits ExecuteScalarAsync instead of
        /// blocking.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int functionReturnValue = default(int);

            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {

                functionReturnValue = Conversions.ToInteger(await LoadFromScalarAsync(scCommand));

            }
            return functionReturnValue;

        }

        /// <summary>
        /// Loads the whole table with no filter, sort or limit, so the list order is whatever the
        /// server returns; an empty table gives an empty list, not null.
        /// </summary>
        public static System.Collections.Generic.List<DbExoDebtor> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            System.Collections.Generic.List<DbExoDebtor> functionReturnValue = default(System.Collections.Generic.List<DbExoDebtor>);

            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {

                functionReturnValue = LoadFromCommandList(scCommand);

            }
            return functionReturnValue;
        }

        /// <summary>
        /// Async form of LoadAll; it builds the same command and awaits the list loader.
        /// </summary>
        public static async Task<System.Collections.Generic.List<DbExoDebtor>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            System.Collections.Generic.List<DbExoDebtor> functionReturnValue = default(System.Collections.Generic.List<DbExoDebtor>);

            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {

                functionReturnValue = await LoadFromCommandListAsync(scCommand);

            }
            return functionReturnValue;
        }

        /// <summary>
        /// Returns the debtor whose ACCNO equals intACCNO, or null when no row matches; only the
        /// first row read is used.
        /// </summary>
        public static DbExoDebtor LoadByID(Int32 intACCNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbExoDebtor functionReturnValue = default(DbExoDebtor);

            // The value travels as an Int parameter bound to @ACCNO, so it never becomes part of
            // the SQL text; the clause is wrapped as WHERE ([ACCNO] = @ACCNO).
            using (SqlCommand scCommand = CreateSelect(new string[] { "[ACCNO] = @ACCNO" },
                new SqlParameter[] { CreateParam("@ACCNO", SqlDbType.Int, intACCNO) }, null, scConnection, stTransaction))
            {

                functionReturnValue = LoadFromCommand(scCommand);

            }

            return functionReturnValue;
        }

        /// <summary>
        /// Async form of LoadByID with the same filter and the same null result when nothing
        /// matches.
        /// </summary>
        public static async Task<DbExoDebtor> LoadByIDAsync(Int32 intACCNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbExoDebtor functionReturnValue = default(DbExoDebtor);

            using (SqlCommand scCommand = CreateSelect(new string[] { "[ACCNO] = @ACCNO" },
                new SqlParameter[] { CreateParam("@ACCNO", SqlDbType.Int, intACCNO) }, null, scConnection, stTransaction))
            {

                functionReturnValue = await LoadFromCommandAsync(scCommand);

            }

            return functionReturnValue;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when there are no rows;
        /// COUNT(*) always yields one row, so GetCount gets a number.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            object objValue = scCommand.ExecuteScalar();

            return objValue;

        }

        /// <summary>
        /// Async counterpart of LoadFromScalar; the raw object is returned unconverted.
        /// </summary>
        protected static async Task<Object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            object objValue = await scCommand.ExecuteScalarAsync();

            return objValue;

        }

        /// <summary>
        /// Reads at most one row: the first Read builds the object, and any further rows are
        /// ignored. It returns null when the result set is empty.
        /// </summary>
        protected static DbExoDebtor LoadFromCommand(SqlCommand scCommand)
        {
            DbExoDebtor objReturn = null;

            using (SqlDataReader drValues = scCommand.ExecuteReader())
            {
                try
                {

                    if (drValues.Read())
                    {
                        objReturn = new DbExoDebtor(drValues);
                    }
                }
                finally
                {
                    // Closing in finally ends the reader even when the constructor throws on a bad
                    // value; the using block then disposes it as well.
                    drValues.Close();
                }
            }
            return objReturn;
        }

        /// <summary>
        /// Async form of LoadFromCommand: it awaits both the query and the first ReadAsync and
        /// gives null when there is no row.
        /// </summary>
        protected static async Task<DbExoDebtor> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbExoDebtor objReturn = null;

            using (SqlDataReader drValues = await scCommand.ExecuteReaderAsync())
            {
                try
                {

                    if (await drValues.ReadAsync())
                    {
                        objReturn = new DbExoDebtor(drValues);
                    }
                }
                finally
                {
                    drValues.Close();
                }
            }
            return objReturn;
        }

        /// <summary>
        /// Builds one object per row until Read returns false; no rows gives an empty list.
        /// </summary>
        protected static System.Collections.Generic.List<DbExoDebtor> LoadFromCommandList(SqlCommand scCommand)
        {
            System.Collections.Generic.List<DbExoDebtor> lstReturn = new System.Collections.Generic.List<DbExoDebtor>();

            using (SqlDataReader drValues = scCommand.ExecuteReader())
            {
                try
                {

                    while (drValues.Read())
                    {
                        lstReturn.Add(new DbExoDebtor(drValues));
                    }
                }
                finally
                {
                    drValues.Close();
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// Async form of LoadFromCommandList; every ReadAsync is awaited, so rows are still added
        /// in reader order.
        /// </summary>
        protected static async Task<System.Collections.Generic.List<DbExoDebtor>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            System.Collections.Generic.List<DbExoDebtor> lstReturn = new System.Collections.Generic.List<DbExoDebtor>();

            using (SqlDataReader drValues = await scCommand.ExecuteReaderAsync())
            {
                try
                {

                    while (await drValues.ReadAsync())
                    {
                        lstReturn.Add(new DbExoDebtor(drValues));
                    }
                }
                finally
                {
                    drValues.Close();
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// Sets the SQL type explicitly rather than letting SqlClient infer it from the value.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {

            SqlParameter spnReturn = new SqlParameter(strName, sdtType);
            spnReturn.Value = objValue;

            return spnReturn;

        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction
            stTransaction)
        {

            string strColumns = (@"SELECT COUNT(*)
FROM [DEBTORS]");

            // A null or empty array leaves out WHERE entirely, so the count covers the whole
            // table.
            if (astrWhere != null && astrWhere.Length > 0)
            {
                // The parentheses keep an OR inside one entry from binding across the AND that
                // joins the entries.
                strColumns += @"
WHERE (" + Strings.Join(astrWhere, @")
AND (") + @")";
            }

            SqlCommand scReturn = new SqlCommand(strColumns, scConnection, stTransaction);
            scReturn.CommandTimeout = SQLTIMEOUT;

            // Parameters are attached only when given; their names must match the @ placeholders
            // used in astrWhere.
            if (aspParams != null && aspParams.Length > 0)
            {
                scReturn.Parameters.AddRange(aspParams);
            }

            return scReturn;

        }

        /// <summary>
        /// Passes -1 as the limit, which means no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection
            scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds the SELECT used by every loader here: optional TOP, the fixed column list,
        /// optional WHERE and optional ORDER BY, in that order.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {

            string strColumns;

            // Any negative limit means no row limit; 0 and above add TOP, e.g. 5 gives SELECT TOP
            // (5), and 0 returns no rows.
            if (intLimit < 0)
            {
                strColumns = (@"SELECT ");
            }
            else
            {
                strColumns = (@"SELECT TOP (" + Conversions.ToString(intLimit) + ") ");
            }

            // This column order is the contract with the positional constructor: index 0 is ACCNO
            // through index 24, which is SALES_PERSON.
            strColumns += (@"[ACCNO], [ALPHACODE], [NAME], [ACCGROUP], [ADDRESS1], [ADDRESS2], [ADDRESS3], [ADDRESS4], [ADDRESS5], [POST_CODE], [DELADDR1], [DELADDR2], [DELADDR3], [DELADDR4], [DELADDR5], [DELADDR6], [CREDITSTATUS], [CURRENCYNO], [EMAIL], [ISACTIVE], [NOTES], [PHONE], [TAXREG], [STOPCREDIT], [SALES_PERSON]
FROM [DEBTORS]");

            // Built the same way as in CreateCount: each entry in parentheses, joined by AND.
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strColumns += @"
WHERE (" + Strings.Join(astrWhere, @")
AND (") + @")";
            }

            // Sort entries are raw SQL joined with a comma and a space, e.g. {"[NAME]", "[ACCNO]
            // DESC"} gives ORDER BY [NAME], [ACCNO] DESC; without them, row order is up to the
            // server.
            if (astrSort != null && astrSort.Length > 0)
            {
                strColumns += @"
ORDER BY " + Strings.Join(astrSort, ", ");
            }

            SqlCommand scReturn = new SqlCommand(strColumns, scConnection, stTransaction);
            scReturn.CommandTimeout = SQLTIMEOUT;

            if (aspParams != null && aspParams.Length > 0)
            {
                scReturn.Parameters.AddRange(aspParams);
            }

            return scReturn;

        }

        private static string EscapeSqlName(string strName)
        {
            return ("[" + strName.Replace("]", "]]") + "]");
        }

        /// <summary>
        /// Returns the first debtor whose ALPHACODE equals strALPHACODE, or null when none matches;
        /// if several rows share the code, which one comes back is not fixed, since there is no
        /// ORDER BY.
        /// </summary>
        public static DbExoDebtor LoadByCode(string strALPHACODE, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbExoDebtor functionReturnValue = default(DbExoDebtor);

            using (SqlCommand scCommand = CreateSelect(new string[] { "[ALPHACODE] = @ALPHACODE" },
                new SqlParameter[] { CreateParam("@ALPHACODE", SqlDbType.NVarChar, strALPHACODE) }, null, scConnection, stTransaction))
            {

                functionReturnValue = LoadFromCommand(scCommand);

            }

            return functionReturnValue;
        }

        /// <summary>
        /// Async form of LoadByCode with the same filter, parameter and first-row rule.
        /// </summary>
        public static async Task<DbExoDebtor> LoadByCodeAsync(string strALPHACODE, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbExoDebtor functionReturnValue = default(DbExoDebtor);

            using (SqlCommand scCommand = CreateSelect(new string[] { "[ALPHACODE] = @ALPHACODE" },
                new SqlParameter[] { CreateParam("@ALPHACODE", SqlDbType.NVarChar, strALPHACODE) }, null, scConnection, stTransaction))
            {

                functionReturnValue = await LoadFromCommandAsync(scCommand);

            }

            return functionReturnValue;
        }

        /// <summary>
        /// Holds, for each debtor column, its position in a given reader, or -1 when the reader has
        /// no such column; build it once per reader and reuse it for every row.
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
            public int FieldSALES_PERSON;

            /// <summary>
            /// Lowercases every reader column name and then searches for the prefix plus the
            /// lowercase column name. The prefix itself is not lowercased, so it must be given in
            /// lowercase: with columns d_accno and prefix "D_", the search is for "D_accno" and
            /// finds nothing (-1). IndexOf returns the first match, so if two columns share a name,
            /// the earlier one wins.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {

                System.Collections.Generic.List<string> lstFields = new System.Collections.Generic.List<string>();

                // Goes through every column from 0 to FieldCount - 1, so list positions match
                // reader ordinals one to one.
                for (int iOrdinal = 0; iOrdinal <= drReader.FieldCount - 1; iOrdinal++)
                {
                    lstFields.Add(drReader.GetName(iOrdinal).ToLower());
                }

                // A null prefix counts as empty, so plain names such as accno are matched.
                FieldACCNO = lstFields.IndexOf((strFieldPrefix ?? "") + "accno");
                FieldALPHACODE = lstFields.IndexOf((strFieldPrefix ?? "") + "alphacode");
                FieldNAME = lstFields.IndexOf((strFieldPrefix ?? "") + "name");
                FieldACCGROUP = lstFields.IndexOf((strFieldPrefix ?? "") + "accgroup");
                FieldADDRESS1 = lstFields.IndexOf((strFieldPrefix ?? "") + "address1");
                FieldADDRESS2 = lstFields.IndexOf((strFieldPrefix ?? "") + "address2");
                FieldADDRESS3 = lstFields.IndexOf((strFieldPrefix ?? "") + "address3");
                FieldADDRESS4 = lstFields.IndexOf((strFieldPrefix ?? "") + "address4");
                FieldADDRESS5 = lstFields.IndexOf((strFieldPrefix ?? "") + "address5");
                FieldPOST_CODE = lstFields.IndexOf((strFieldPrefix ?? "") + "post_code");
                FieldDELADDR1 = lstFields.IndexOf((strFieldPrefix ?? "") + "deladdr1");
                FieldDELADDR2 = lstFields.IndexOf((strFieldPrefix ?? "") + "deladdr2");
                FieldDELADDR3 = lstFields.IndexOf((strFieldPrefix ?? "") + "deladdr3");
                FieldDELADDR4 = lstFields.IndexOf((strFieldPrefix ?? "") + "deladdr4");
                FieldDELADDR5 = lstFields.IndexOf((strFieldPrefix ?? "") + "deladdr5");
                FieldDELADDR6 = lstFields.IndexOf((strFieldPrefix ?? "") + "deladdr6");
                FieldCREDITSTATUS = lstFields.IndexOf((strFieldPrefix ?? "") + "creditstatus");
                FieldCURRENCYNO = lstFields.IndexOf((strFieldPrefix ?? "") + "currencyno");
                FieldEMAIL = lstFields.IndexOf((strFieldPrefix ?? "") + "email");
                FieldISACTIVE = lstFields.IndexOf((strFieldPrefix ?? "") + "isactive");
                FieldNOTES = lstFields.IndexOf((strFieldPrefix ?? "") + "notes");
                FieldPHONE = lstFields.IndexOf((strFieldPrefix ?? "") + "phone");
                FieldTAXREG = lstFields.IndexOf((strFieldPrefix ?? "") + "taxreg");
                FieldSTOPCREDIT = lstFields.IndexOf((strFieldPrefix ?? "") + "stopcredit");
                FieldSALES_PERSON = lstFields.IndexOf((strFieldPrefix ?? "") + "sales_person");
            }
        }
    }
}
