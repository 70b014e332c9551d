/*
 * Maps rows of the [Customer] table onto read-only objects and offers static count, load-all and
 * load-by-ID queries, each in a blocking and an async form. Each public loader builds a SqlCommand
 * through CreateCount or CreateSelect on the caller's connection and optional transaction, and
 * disposes it after one LoadFrom helper runs it. The LoadFrom helpers turn the reader into
 * objects. Rows from CreateSelect are read by column position, so its column list and the
 * protected constructor must keep the same order. Readers whose columns come in another order, or
 * with a name prefix, go through Ordinals and the public two-argument constructor instead. No
 * method here opens or closes the connection itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// Fields are set only by the constructors and exposed through getters, so an instance does not
    /// change after it is built. The default constructor leaves every field at its type default: 0
    /// for the ID and null for the rest.
    /// </summary>
    public class DbPcsCustomer
    {
        /// <summary>
        /// Assigned to SqlCommand.CommandTimeout, which ADO.NET counts in seconds, so every command
        /// built by CreateCount and CreateSelect may run for up to 30000 seconds before it times
        /// out.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        // make field and tables escape when used in sql
        public static readonly string[] EscapedSelectFields =
        {
            "[fldCustomerID]",
            "[fldCustomerCode]",
            "[fldCustomerName]",
            "[fldCustomerAddress]",
            "[fldCustomerCity]",
            "[fldCustomerState]",
            "[fldCustomerPostcode]",
            "[fldCustomerTel]",
            "[fldCustomerFax]",
            "[fldCustomerEmail]",
            "[fldCustomerWeb]",
            "[fldCustomerABN]",
            "[fldCustomerContact1]",
            "[fldCustomerContact2]",
            "[fldCustomerActive]",
            "[fldCustomerPoints]",
            "[IsPosCustomer]",
            "[PosDiscountTypeID]",
            "[PosDiscountReasonID]",
            "[CustomerAccountingCode]"
        };

        // MODEL CLASS FOR TABLE "dbo.Customer"

        // Start of member variables
        private long m_lngfldCustomerID;
        private string m_strfldCustomerCode;
        private string m_strfldCustomerName;
        private string m_strfldCustomerAddress;
        private string m_strfldCustomerCity;
        private string m_strfldCustomerState;
        private string m_strfldCustomerPostcode;
        private string m_strfldCustomerTel;
        private string m_strfldCustomerFax;
        private string m_strfldCustomerEmail;
        private string m_strfldCustomerWeb;
        private string m_strfldCustomerABN;
        private string m_strfldCustomerContact1;
        private string m_strfldCustomerContact2;
        /// <summary>
        /// The flag and number columns are nullable so a database NULL stays distinct from false or
        /// 0.
        /// </summary>
        private bool? m_blnfldCustomerActive;
        private long? m_lngfldCustomerPoints;
        private bool? m_blnIsPosCustomer;
        private long? m_lngPosDiscountTypeID;
        private long? m_lngPosDiscountReasonID;
        private string m_strCustomerAccountingCode;

        // Start of the ordinal class
        // This class will hold the ordinal positions of each parameter in the reader
        // During the constructor, the reader will be parsed and a strongly typed ordinal
        // class created.
        // This will enable looking up of the ordinal number via strongly typed memory
        // variables, rather than looking up hashtable/dictionary objects via string look-up
        // This will enable speedy, case insensitive column name look-up.
        public sealed class Ordinals
        {
            /// <summary>
            /// Each ordinal starts at -1, meaning the column is absent. The constructor overwrites
            /// every one, and the two-argument DbPcsCustomer constructor skips any that are still
            /// -1.
            /// </summary>
            public int FieldfldCustomerID = -1;
            public int FieldfldCustomerCode = -1;
            public int FieldfldCustomerName = -1;
            public int FieldfldCustomerAddress = -1;
            public int FieldfldCustomerCity = -1;
            public int FieldfldCustomerState = -1;
            public int FieldfldCustomerPostcode = -1;
            public int FieldfldCustomerTel = -1;
            public int FieldfldCustomerFax = -1;
            public int FieldfldCustomerEmail = -1;
            public int FieldfldCustomerWeb = -1;
            public int FieldfldCustomerABN = -1;
            public int FieldfldCustomerContact1 = -1;
            public int FieldfldCustomerContact2 = -1;
            public int FieldfldCustomerActive = -1;
            public int FieldfldCustomerPoints = -1;
            public int FieldIsPosCustomer = -1;
            public int FieldPosDiscountTypeID = -1;
            public int FieldPosDiscountReasonID = -1;
            public int FieldCustomerAccountingCode = -1;
            /// <summary>
            /// Scans the reader's schema once so later rows can be read by integer index; the
            /// reader must already be executed. Column names are compared in lower case, so a
            /// column returned as FLDCUSTOMERCODE still matches.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Names are stored lower-cased in reader order, so a list index equals the reader
                // ordinal.
                List<string> fieldList = new List<string>();
                for (int i = 0; i <= drReader.FieldCount - 1; i++)
                    fieldList.Add(drReader.GetName(i).ToLower());

                // IndexOf returns the first match or -1, and a null prefix counts as empty. The
                // prefix is prepended without lower-casing, so prefix "c." matches a column named
                // "C.fldCustomerID" (lowered to "c.fldcustomerid"), while a prefix given as "C."
                // matches nothing. If two columns share a name, the first one wins.
                FieldfldCustomerID = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerid");
                FieldfldCustomerCode = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomercode");
                FieldfldCustomerName = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomername");
                FieldfldCustomerAddress = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomeraddress");
                FieldfldCustomerCity = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomercity");
                FieldfldCustomerState = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerstate");
                FieldfldCustomerPostcode = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerpostcode");
                FieldfldCustomerTel = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomertel");
                FieldfldCustomerFax = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerfax");
                FieldfldCustomerEmail = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomeremail");
                FieldfldCustomerWeb = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerweb");
                FieldfldCustomerABN = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerabn");
                FieldfldCustomerContact1 = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomercontact1");
                FieldfldCustomerContact2 = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomercontact2");
                FieldfldCustomerActive = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomeractive");
                FieldfldCustomerPoints = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "fldcustomerpoints");
                FieldIsPosCustomer = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "isposcustomer");
                FieldPosDiscountTypeID = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "posdiscounttypeid");
                FieldPosDiscountReasonID = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "posdiscountreasonid");
                FieldCustomerAccountingCode = fieldList.IndexOf((strFieldPrefix ?? string.Empty) + "customeraccountingcode");
            }
        }

        // Constructors 

        // Default Constructor
        public DbPcsCustomer()
        {
        }

        // Simple Constructor
        protected DbPcsCustomer(SqlDataReader drReader)
        {
            // Reads by fixed positions 0 to 19, which is exactly the column order written in
            // CreateSelect; reordering either one shifts values into the wrong fields. Positions 0
            // to 2 are converted without an IsDBNull check, unlike the rest.
            m_lngfldCustomerID = Conversions.ToLong(drReader[0]);
            m_strfldCustomerCode = Conversions.ToString(drReader[1]);
            m_strfldCustomerName = Conversions.ToString(drReader[2]);
            // A DBNull value is swapped for null before Conversions.ToString sees it.
            m_strfldCustomerAddress = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
            m_strfldCustomerCity = Conversions.ToString(drReader.IsDBNull(4) ? null : drReader[4]);
            m_strfldCustomerState = Conversions.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
            m_strfldCustomerPostcode = Conversions.ToString(drReader.IsDBNull(6) ? null : drReader[6]);
            m_strfldCustomerTel = Conversions.ToString(drReader.IsDBNull(7) ? null : drReader[7]);
            m_strfldCustomerFax = Conversions.ToString(drReader.IsDBNull(8) ? null : drReader[8]);
            m_strfldCustomerEmail = Conversions.ToString(drReader.IsDBNull(9) ? null : drReader[9]);
            m_strfldCustomerWeb = Conversions.ToString(drReader.IsDBNull(10) ? null : drReader[10]);
            m_strfldCustomerABN = Conversions.ToString(drReader.IsDBNull(11) ? null : drReader[11]);
            m_strfldCustomerContact1 = Conversions.ToString(drReader.IsDBNull(12) ? null : drReader[12]);
            m_strfldCustomerContact2 = Conversions.ToString(drReader.IsDBNull(13) ? null : drReader[13]);
            // Nullable columns are checked first, so NULL becomes a null bool? or long? instead of
            // being converted.
            m_blnfldCustomerActive = drReader.IsDBNull(14) ? (bool?)null : Conversions.ToBoolean(drReader[14]);
            m_lngfldCustomerPoints = drReader.IsDBNull(15) ? (long?)null : Conversions.ToLong(drReader[15]);
            m_blnIsPosCustomer = drReader.IsDBNull(16) ? (bool?)null : Conversions.ToBoolean(drReader[16]);
            m_lngPosDiscountTypeID = drReader.IsDBNull(17) ? (long?)null : Conversions.ToLong(drReader[17]);
            m_lngPosDiscountReasonID = drReader.IsDBNull(18) ? (long?)null : Conversions.ToLong(drReader[18]);
            m_strCustomerAccountingCode = Conversions.ToString(drReader.IsDBNull(19) ? null : drReader[19]);
        }

        // Using Ordinals Constructor
        public DbPcsCustomer(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // Each field is filled only when its column was found. Missing columns leave the field
            // at its default, so fldCustomerID stays 0 and the strings stay null. As in the
            // positional constructor, the ID, code and name are converted without an IsDBNull
            // check.
            if (oOrdinals.FieldfldCustomerID > -1)
                m_lngfldCustomerID = Conversions.ToLong(drReader[oOrdinals.FieldfldCustomerID]);
            if (oOrdinals.FieldfldCustomerCode > -1)
                m_strfldCustomerCode = Conversions.ToString(drReader[oOrdinals.FieldfldCustomerCode]);
            if (oOrdinals.FieldfldCustomerName > -1)
                m_strfldCustomerName = Conversions.ToString(drReader[oOrdinals.FieldfldCustomerName]);
            if (oOrdinals.FieldfldCustomerAddress > -1)
                m_strfldCustomerAddress = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerAddress) ? null : drReader[oOrdinals.FieldfldCustomerAddress]);
            if (oOrdinals.FieldfldCustomerCity > -1)
                m_strfldCustomerCity = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerCity) ? null : drReader[oOrdinals.FieldfldCustomerCity]);
            if (oOrdinals.FieldfldCustomerState > -1)
                m_strfldCustomerState = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerState) ? null : drReader[oOrdinals.FieldfldCustomerState]);
            if (oOrdinals.FieldfldCustomerPostcode > -1)
                m_strfldCustomerPostcode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerPostcode) ? null : drReader[oOrdinals.FieldfldCustomerPostcode]);
            if (oOrdinals.FieldfldCustomerTel > -1)
                m_strfldCustomerTel = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerTel) ? null : drReader[oOrdinals.FieldfldCustomerTel]);
            if (oOrdinals.FieldfldCustomerFax > -1)
                m_strfldCustomerFax = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerFax) ? null : drReader[oOrdinals.FieldfldCustomerFax]);
            if (oOrdinals.FieldfldCustomerEmail > -1)
                m_strfldCustomerEmail = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerEmail) ? null : drReader[oOrdinals.FieldfldCustomerEmail]);
            if (oOrdinals.FieldfldCustomerWeb > -1)
                m_strfldCustomerWeb = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerWeb) ? null : drReader[oOrdinals.FieldfldCustomerWeb]);
            if (oOrdinals.FieldfldCustomerABN > -1)
                m_strfldCustomerABN = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerABN) ? null : drReader[oOrdinals.FieldfldCustomerABN]);
            if (oOrdinals.FieldfldCustomerContact1 > -1)
                m_strfldCustomerContact1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerContact1) ? null : drReader[oOrdinals.FieldfldCustomerContact1]);
            if (oOrdinals.FieldfldCustomerContact2 > -1)
                m_strfldCustomerContact2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldCustomerContact2) ? null : drReader[oOrdinals.FieldfldCustomerContact2]);
            if (oOrdinals.FieldfldCustomerActive > -1)
                m_blnfldCustomerActive = drReader.IsDBNull(oOrdinals.FieldfldCustomerActive) ? (bool?)null : Conversions.ToBoolean(drReader[oOrdinals.FieldfldCustomerActive]);
            if (oOrdinals.FieldfldCustomerPoints > -1)
                m_lngfldCustomerPoints = drReader.IsDBNull(oOrdinals.FieldfldCustomerPoints) ? (long?)null : Conversions.ToLong(drReader[oOrdinals.FieldfldCustomerPoints]);
            if (oOrdinals.FieldIsPosCustomer > -1)
                m_blnIsPosCustomer = drReader.IsDBNull(oOrdinals.FieldIsPosCustomer) ? (bool?)null : Conversions.ToBoolean(drReader[oOrdinals.FieldIsPosCustomer]);
            if (oOrdinals.FieldPosDiscountTypeID > -1)
                m_lngPosDiscountTypeID = drReader.IsDBNull(oOrdinals.FieldPosDiscountTypeID) ? (long?)null : Conversions.ToLong(drReader[oOrdinals.FieldPosDiscountTypeID]);
            if (oOrdinals.FieldPosDiscountReasonID > -1)
                m_lngPosDiscountReasonID = drReader.IsDBNull(oOrdinals.FieldPosDiscountReasonID) ? (long?)null : Conversions.ToLong(drReader[oOrdinals.FieldPosDiscountReasonID]);
            if (oOrdinals.FieldCustomerAccountingCode > -1)
                m_strCustomerAccountingCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCustomerAccountingCode) ? null : drReader[oOrdinals.FieldCustomerAccountingCode]);
        }

        // Properties - Getters only, since this class is immutable

        public long fldCustomerID
        {
            get
            {
                // Returns 0 when the instance came from the default constructor, or from Ordinals
                // that found no ID column.
                return m_lngfldCustomerID;
            }
        }

        public string fldCustomerCode
        {
            get
            {
                return m_strfldCustomerCode;
            }
        }

        public string fldCustomerName
        {
            get
            {
                return m_strfldCustomerName;
            }
        }

        public string fldCustomerAddress
        {
            get
            {
                return m_strfldCustomerAddress;
            }
        }

        public string fldCustomerCity
        {
            get
            {
                return m_strfldCustomerCity;
            }
        }

        public string fldCustomerState
        {
            get
            {
                return m_strfldCustomerState;
            }
        }

        public string fldCustomerPostcode
        {
            get
            {
                return m_strfldCustomerPostcode;
            }
        }

        public string fldCustomerTel
        {
            get
            {
                return m_strfldCustomerTel;
            }
        }

        public string fldCustomerFax
        {
            get
            {
                return m_strfldCustomerFax;
            }
        }

        public string fldCustomerEmail
        {
            get
            {
                return m_strfldCustomerEmail;
            }
        }

        public string fldCustomerWeb
        {
            get
            {
                return m_strfldCustomerWeb;
            }
        }

        public string fldCustomerABN
        {
            get
            {
                return m_strfldCustomerABN;
            }
        }

        public string fldCustomerContact1
        {
            get
            {
                return m_strfldCustomerContact1;
            }
        }

        public string fldCustomerContact2
        {
            get
            {
                return m_strfldCustomerContact2;
            }
        }

        public bool? fldCustomerActive
        {
            get
            {
                // Null means the column was NULL or was not read, not false.
                return m_blnfldCustomerActive;
            }
        }

        public long? fldCustomerPoints
        {
            get
            {
                return m_lngfldCustomerPoints;
            }
        }

        public bool? IsPosCustomer
        {
            get
            {
                return m_blnIsPosCustomer;
            }
        }

        public long? PosDiscountTypeID
        {
            get
            {
                return m_lngPosDiscountTypeID;
            }
        }

        public long? PosDiscountReasonID
        {
            get
            {
                return m_lngPosDiscountReasonID;
            }
        }

        public string CustomerAccountingCode
        {
            get
            {
                return m_strCustomerAccountingCode;
            }
        }

        // Static Methods : Read-Only retrieval methods

        // returns count of all records in the table
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Passing no WHERE clauses and no parameters counts every row of [Customer]. The using
            // block disposes the command once the scalar has been read.
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                // COUNT(*) comes back as a boxed object and is converted to int here.
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }

        // returns count of all records in the table
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Same query as GetCount, but awaited. Because the await sits inside the using block,
            // the command is disposed only after the await completes.
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
            }
        }

        // returns all records (strongly typed list)
        public static List<DbPcsCustomer> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // No filter, no sort and the overload with no TOP limit. Rows come back in whatever
            // order the server gives, and an empty table yields an empty list rather than null.
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        // returns all records (strongly typed list)
        public static async Task<List<DbPcsCustomer>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        // get by PK(s)
        public static DbPcsCustomer LoadByID(long lngfldCustomerID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The ID is sent as a BigInt parameter rather than pasted into the SQL text. Only the
            // first row read is used, and null is returned when no row has that ID.
            using (var scCommand = CreateSelect(new string[] { "[fldCustomerID] = @fldCustomerID" }, new SqlParameter[] { CreateParam("@fldCustomerID", SqlDbType.BigInt, lngfldCustomerID) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }

        // get by PK(s)
        public static async Task<DbPcsCustomer> LoadByIDAsync(long lngfldCustomerID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Async form of LoadByID, with the same null result when the ID is not found.
            using (var scCommand = CreateSelect(new string[] { "[fldCustomerID] = @fldCustomerID" }, new SqlParameter[] { CreateParam("@fldCustomerID", SqlDbType.BigInt, lngfldCustomerID) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        // Loader Helper Functions
        // These functions will define the necessary steps (beginning, middle and end) necessary
        // to manage the life-cycle of a SqlCommand and the data that it will retrieve.
        // The task is also set-up to handle scalar (ex Count() methods) and non-reader
        // based commands (ex Update(), Insert())

        // load a single object value
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            // Returns the first column of the first row; the callers in this class use it for
            // COUNT(*).
            return scCommand.ExecuteScalar();
        }

        // load a single object value
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        // load an object from an sql command
        protected static DbPcsCustomer LoadFromCommand(SqlCommand scCommand)
        {
            // Stays null unless a row is read, which is how LoadByID reports a missing ID.
            DbPcsCustomer clsReturn = null;
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Reads at most one row and ignores any further rows. It uses the positional
                    // constructor, so the command must come from CreateSelect or keep its column
                    // order.
                    if (drReader.Read())
                        clsReturn = new DbPcsCustomer(drReader);
                }
                finally
                {
                    // Closes the reader even if building the object throws; the using block then
                    // disposes it.
                    drReader.Close();
                }
            }
            return clsReturn;
        }

        // load an object from an sql command
        protected static async Task<DbPcsCustomer> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbPcsCustomer clsReturn = null;
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    // Same single-row rule as LoadFromCommand, with the read awaited.
                    if (await drReader.ReadAsync())
                        clsReturn = new DbPcsCustomer(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }
            return clsReturn;
        }

        // load an object from an sql command
        protected static List<DbPcsCustomer> LoadFromCommandList(SqlCommand scCommand)
        {
            // Starts empty, so a query with no rows yields an empty list.
            var colReturn = new List<DbPcsCustomer>();
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Each row becomes one object through the positional constructor, added in
                    // reader order.
                    while (drReader.Read())
                    {
                        colReturn.Add(new DbPcsCustomer(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return colReturn;
        }

        // load an object from an sql command
        protected static async Task<List<DbPcsCustomer>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var colReturn = new List<DbPcsCustomer>();
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    // Async counterpart of the loop in LoadFromCommandList; rows are added in the
                    // order they are read.
                    while (await drReader.ReadAsync())
                    {
                        colReturn.Add(new DbPcsCustomer(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return colReturn;
        }

        // Create the common common parameter:values required
        // Example: @primary_key : BigInt, 922337203685477
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            // The value is set as given and its SQL type is fixed by sdtType, e.g.
            // CreateParam("@fldCustomerID", SqlDbType.BigInt, 42L) as LoadByID builds it.
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }

        // returns a SqlCommand object, with the command string appropriately
        // formatted and command parameters assigned
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The query starts unfiltered; the CRLF separators only lay the text out on separate
            // lines.
            string strCmd = "SELECT COUNT(*)" + "\r\n" + "FROM [Customer]";
            // Null or empty clause arrays add no WHERE. Each clause is wrapped in parentheses and
            // joined with AND, so {"a = 1", "b = 2 OR c = 3"} becomes WHERE (a = 1) AND (b = 2 OR
            // c = 3), which keeps the OR inside its own clause. Clauses are pasted in as text, so
            // values belong in parameters.
            if (astrWhere is object && astrWhere.Length > 0)
                strCmd += "\r\n" + "WHERE (" + string.Join(")" + "\r\n" + "AND (", astrWhere) + ")";
            var cmdCommand = new SqlCommand(strCmd, scConnection, stTransaction);
            cmdCommand.CommandTimeout = SQLTIMEOUT;
            // Parameters are attached only when given, and the names used in the clauses must
            // match them. ADO.NET will not add a SqlParameter that already sits in another
            // command's collection, so parameter objects cannot be shared between live commands.
            if (aspParams is object && aspParams.Length > 0)
                cmdCommand.Parameters.AddRange(aspParams);
            return cmdCommand;
        }

        // returns a SqlCommand object, with the command string appropriately
        // formatted and command parameters assigned
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Passing -1 selects the no-TOP branch of the full overload.
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction); // no limit
        }

        // returns a SqlCommand object, with the command string appropriately
        // formatted and command parameters assigned
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strCmd;
            // Any negative limit means no TOP clause. A limit of 0 or more is emitted as TOP (n),
            // so 10 gives SELECT TOP (10) and 0 returns no rows.
            if (intLimit < 0)
                strCmd = "SELECT ";
            else
                strCmd = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            // This column order is the contract that the positional constructor reads by index 0
            // to 19. Adding, dropping or moving a column here needs the same change there.
            strCmd += "[fldCustomerID], [fldCustomerCode], [fldCustomerName], [fldCustomerAddress], [fldCustomerCity], [fldCustomerState], [fldCustomerPostcode], [fldCustomerTel], [fldCustomerFax], [fldCustomerEmail], [fldCustomerWeb], [fldCustomerABN], [fldCustomerContact1], [fldCustomerContact2], [fldCustomerActive], [fldCustomerPoints], [IsPosCustomer], [PosDiscountTypeID], [PosDiscountReasonID], [CustomerAccountingCode]" + "\r\n" + "FROM [Customer]";
            // Same parenthesised AND joining as in CreateCount.
            if (astrWhere is object && astrWhere.Length > 0)
                strCmd += "\r\n" + "WHERE (" + string.Join(")" + "\r\n" + "AND (", astrWhere) + ")";
            // Sort terms are joined with commas and inserted as written, e.g.
            // {"[fldCustomerName]", "[fldCustomerID] DESC"}. Without any sort terms, row order is
            // not defined.
            if (astrSort is object && astrSort.Length > 0)
                strCmd += "\r\n" + "ORDER BY " + string.Join(", ", astrSort);
            // The command joins the caller's transaction when one is given. The caller owns the
            // returned command and must dispose it, as the loaders do with using.
            var cmdCommand = new SqlCommand(strCmd, scConnection, stTransaction);
            cmdCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is object && aspParams.Length > 0)
                cmdCommand.Parameters.AddRange(aspParams);
            return cmdCommand;
        }

        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
    }
}
