/*
 * Maps rows of the Payments table into read-only DbPcsPayment objects. Static helpers build COUNT
 * or SELECT commands with optional WHERE clauses, parameters, sort order and row limit, then run
 * them on a connection and optional transaction supplied by the caller, either synchronously or
 * asynchronously. The connection must already be open, because every command executes immediately.
 * A protected constructor reads columns by fixed position, in the column order that CreateSelect
 * emits. A public constructor reads by column name through an Ordinals lookup, so other queries
 * whose results include these columns can also build objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport {
    public class DbPcsPayment {
		/// <summary>
		/// CommandTimeout is measured in seconds, and both command builders assign this value to
		/// every command they create.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        private long m_lngfldPaymentID;
        private string m_strfldPaymentDescription;
        private bool m_blnfldPaymentActive;
        private string m_strfldPaymentProcess;
        private bool m_blnfldPaymentIncludeInTakings;

        /// <summary>
        /// Lists the same five columns in the same order as the SELECT text in CreateSelect, with
        /// each name in brackets.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[fldPaymentID]", "[fldPaymentDescription]", "[fldPaymentActive]", "[fldPaymentProcess]", "[fldPaymentIncludeInTakings]" };

        public long fldPaymentID
        {
            get
            {
				return this.m_lngfldPaymentID;
            }
        }

        public string fldPaymentDescription
        {
            get
            {
				return this.m_strfldPaymentDescription;
            }
        }

        public bool fldPaymentActive
        {
            get
            {
				return this.m_blnfldPaymentActive;
            }
        }

        public string fldPaymentProcess
        {
            get
            {
				return this.m_strfldPaymentProcess;
            }
        }

        public bool fldPaymentIncludeInTakings
        {
            get
            {
				return this.m_blnfldPaymentIncludeInTakings;
            }
        }

        public DbPcsPayment() { }

        /// <summary>
        /// Reads by fixed ordinals 0 to 4, so it only fits readers produced by CreateSelect, whose
        /// column list has this exact order. Only the process column is checked for DBNull. It
        /// becomes null before conversion, so a NULL process is stored as null.
        /// </summary>
        protected DbPcsPayment(SqlDataReader drReader)
        {
			this.m_lngfldPaymentID = Conversions.ToLong(drReader[0]);
			this.m_strfldPaymentDescription = Conversions.ToString(drReader[1]);
			this.m_blnfldPaymentActive = Conversions.ToBoolean(drReader[2]);
			this.m_strfldPaymentProcess = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
			this.m_blnfldPaymentIncludeInTakings = Conversions.ToBoolean(drReader[4]);
        }

        /// <summary>
        /// Each field is read only when its ordinal is zero or more. A column that is missing from
        /// the result leaves its field at the default value, which is 0, null or false.
        /// </summary>
        public DbPcsPayment(SqlDataReader drReader, Ordinals oOrdinals)
        {
			if ((oOrdinals.FieldfldPaymentID > -1))
			{
				this.m_lngfldPaymentID = Conversions.ToLong(drReader[oOrdinals.FieldfldPaymentID]);
			}

			if ((oOrdinals.FieldfldPaymentDescription > -1))
			{
				this.m_strfldPaymentDescription = Conversions.ToString(drReader[oOrdinals.FieldfldPaymentDescription]);
			}

			if ((oOrdinals.FieldfldPaymentActive > -1))
			{
				this.m_blnfldPaymentActive = Conversions.ToBoolean(drReader[oOrdinals.FieldfldPaymentActive]);
			}

			if ((oOrdinals.FieldfldPaymentProcess > -1))
			{
				this.m_strfldPaymentProcess = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldPaymentProcess) ? null : drReader[oOrdinals.FieldfldPaymentProcess]);
			}

			if ((oOrdinals.FieldfldPaymentIncludeInTakings > -1))
			{
				this.m_blnfldPaymentIncludeInTakings = Conversions.ToBoolean(drReader[oOrdinals.FieldfldPaymentIncludeInTakings]);
			}
        }

        /// <summary>
        /// Resolves each payment column's position in an arbitrary reader once, so that many rows
        /// can then be read through the public constructor without repeated name lookups.
        /// </summary>
        public sealed class Ordinals
        {
		public int FieldfldPaymentID;
		public int FieldfldPaymentDescription;
		public int FieldfldPaymentActive;
		public int FieldfldPaymentProcess;
		public int FieldfldPaymentIncludeInTakings;
        
        /// <summary>
        /// The reader's column names are lowercased, but strFieldPrefix is not, so the prefix must
        /// be given in lower case. For example, with prefix "p_", a column named "P_fldPaymentID"
        /// lowercases to "p_fldpaymentid" and is found. With prefix "P_" it is not found and the
        /// ordinal stays -1.
        /// </summary>
        public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
        {
            List<string> fieldNames = new List<string>();
            
            // An empty result has FieldCount 0, so intIndex is -1, the loop never runs, and every
            // ordinal becomes -1.
            int intIndex = checked(drReader.FieldCount - 1);
            int intOffset = 0;
            
            while (intOffset <= intIndex)
            {
                fieldNames.Add(drReader.GetName(intOffset).ToLower());
                
                checked { intOffset += 1; }
            }
            
            // IndexOf returns -1 when the name is absent, which the constructor treats as "skip".
            // If a name appears twice, the first matching column wins.
            FieldfldPaymentID = fieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldpaymentid");
			FieldfldPaymentDescription = fieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldpaymentdescription");
			FieldfldPaymentActive = fieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldpaymentactive");
			FieldfldPaymentProcess = fieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldpaymentprocess");
			FieldfldPaymentIncludeInTakings = fieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldpaymentincludeintakings");
        }
        
        }

        /// <summary>
        /// Passes no WHERE clauses, so this counts every row in Payments. The scalar from COUNT(*)
        /// is converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand cmdCount = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(cmdCount));
            }
        }
        
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand cmdCount = CreateCount(null, null, scConnection, stTransaction))
            {
                object objResult = await LoadFromScalarAsync(cmdCount);
                return Conversions.ToInteger(objResult);
            }
        }
        
        /// <summary>
        /// Returns all rows with no filter or ORDER BY, so row order is whatever the server
        /// returns. An empty table yields an empty list.
        /// </summary>
        public static List<DbPcsPayment> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand cmdSelect = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(cmdSelect);
            }
        }
        
        public static async Task<List<DbPcsPayment>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand cmdSelect = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(cmdSelect);
            }
        }
        
        /// <summary>
        /// The ID is passed as a BigInt parameter rather than placed in the SQL text. Returns null
        /// when no row matches.
        /// </summary>
        public static DbPcsPayment LoadByID(long lngfldPaymentID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand cmdSelect = CreateSelect(new string[] { "[fldPaymentID] = @fldPaymentID" }, new [] {
					CreateParam("@fldPaymentID", SqlDbType.BigInt, lngfldPaymentID)
			}, null, scConnection, stTransaction))
            {
                return LoadFromCommand(cmdSelect);
            }
        }
        
        public static async Task<DbPcsPayment> LoadByIDAsync(long lngfldPaymentID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand cmdSelect = CreateSelect(new string[] { "[fldPaymentID] = @fldPaymentID" }, new [] {
					CreateParam("@fldPaymentID", SqlDbType.BigInt, lngfldPaymentID)
			}, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(cmdSelect);
            }
        }
        
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }
        
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }
        
        /// <summary>
        /// Reads at most one row; any further rows are ignored. Returns null if the command
        /// produces no rows.
        /// </summary>
        protected static DbPcsPayment LoadFromCommand(SqlCommand scCommand)
        {
            DbPcsPayment dbPcsPayment = null;
            
            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                    {
                        dbPcsPayment = new DbPcsPayment(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            
            return dbPcsPayment;
        }
        
        /// <summary>
        /// Behaves like LoadFromCommand, but awaits both opening the reader and reading the row.
        /// </summary>
        protected static async Task<DbPcsPayment> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbPcsPayment dbPcsPayment = null;
            
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                    {
                        dbPcsPayment = new DbPcsPayment(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            
            return dbPcsPayment;
        }
        
        /// <summary>
        /// Builds one object per row through the fixed-ordinal constructor. A result with no rows
        /// returns an empty list, never null.
        /// </summary>
        protected static List<DbPcsPayment> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbPcsPayment> objList = new List<DbPcsPayment>();
            
            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        objList.Add(new DbPcsPayment(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            
            return objList;
        }
        
        protected static async Task<List<DbPcsPayment>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbPcsPayment> objList = new List<DbPcsPayment>();
            
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        objList.Add(new DbPcsPayment(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            
            return objList;
        }
        
        /// <summary>
        /// Declaring the SqlDbType explicitly means the parameter type is not inferred from
        /// objValue.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType)
            {
                Value = objValue
            };
        }
        
        /// <summary>
        /// Each WHERE string is wrapped in parentheses and the results are joined with AND. For
        /// example, ["a = 1", "b = 2"] gives "WHERE (a = 1)\r\nAND (b = 2)". The strings go into
        /// the SQL verbatim, so values enter the query through aspParams, as LoadByID does.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strQuery = "SELECT COUNT(*)\r\nFROM [Payments]";
            
            if ((astrWhere != null) && (astrWhere.Length > 0))
            {
                strQuery += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            
            SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			
            // Parameters are attached only when the array has entries, so null and empty arrays
            // are handled the same way.
            if ((aspParams != null) && (aspParams.Length > 0))
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            
            return scCommand;
        }
        
        /// <summary>
        /// Passes a limit of -1, which means no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }
        
        /// <summary>
        /// WHERE clauses are combined exactly as in CreateCount. Sort strings are joined with
        /// commas and inserted verbatim after ORDER BY, and the parameter array is attached on the
        /// same terms.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strQuery;
            
            // Any negative limit leaves out TOP. Zero is not negative, so it gives "SELECT TOP
            // (0)" and returns no rows. A limit of 10 gives "SELECT TOP (10) [fldPaymentID], ...".
            if ((intLimit < 0))
            {
                strQuery = "SELECT ";
            }
            else
            {
                strQuery = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }
            
            // The column order here must stay in step with the protected reader constructor, which
            // reads positions 0 to 4.
            strQuery += "[fldPaymentID], [fldPaymentDescription], [fldPaymentActive], [fldPaymentProcess], [fldPaymentIncludeInTakings]\r\nFROM [Payments]";
            
            if ((astrWhere != null) && (astrWhere.Length > 0))
            {
                strQuery += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            
            if ((astrSort != null) && (astrSort.Length > 0))
            {
                strQuery += "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            
            SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			
            if ((aspParams != null) && (aspParams.Length > 0))
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            
            return scCommand;
        }
        
        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside it. For example, "a]b"
        /// becomes "[a]]b]", so the name cannot end the bracketed identifier early.
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
    }
}
