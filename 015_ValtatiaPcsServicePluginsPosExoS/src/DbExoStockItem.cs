/*
 * Maps rows of the STOCK_ITEMS table to read-only objects and builds the SQL that fetches them.
 * Static loaders such as GetCount, LoadAll and LoadByID, and their async twins, build a command
 * with CreateCount or CreateSelect. They run it through LoadFromScalar, LoadFromCommand or
 * LoadFromCommandList, which build one instance per reader row with the positional constructor.
 * That constructor depends on the exact column order CreateSelect writes. The Ordinals class looks
 * columns up by name instead, so it can read readers from other queries. Instances expose getters
 * only, so their values come solely from a constructor.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
	public class DbExoStockItem
	{
		/// <summary>
		/// Resolves each column's position once per reader so that every row can then be read by
		/// index. A position of -1 means the column is absent, and the matching field of the item
		/// stays null.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldSTOCKCODE;

			public int FieldDESCRIPTION;

			public int FieldSTOCKGROUP;

			public int FieldSTATUS;

			public int FieldSALES_GL_CODE;

			public int FieldPURCH_GL_CODE;

			public int FieldISACTIVE;

			public int FieldXX_imported;

			public int FieldQTY;

			public int FieldTYPE;

			public int FieldCOST;

			public int FieldSELL;

			/// <summary>
			/// Reader names are lowercased before matching, so column case does not matter, but
			/// strFieldPrefix is prepended unchanged and must itself be lowercase to match. For
			/// example, prefix "s_" looks for a column named "s_stockcode".
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				List<string> columnNames = new List<string>();
				// With FieldCount 0 this is -1, the loop never runs, and every ordinal ends as -1.
				int intLastIndex = checked(drReader.FieldCount - 1);
				for (int i = 0; i <= intLastIndex; i = checked(i + 1))
				{
					columnNames.Add(drReader.GetName(i).ToLower());
				}
				// IndexOf returns the first match, so if a joined query yields two columns with
				// the same name, the leftmost one is used.
				FieldSTOCKCODE = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "stockcode") : "stockcode");
				FieldDESCRIPTION = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "description") : "description");
				FieldSTOCKGROUP = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "stockgroup") : "stockgroup");
				FieldSTATUS = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "status") : "status");
				FieldSALES_GL_CODE = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "sales_gl_code") : "sales_gl_code");
				FieldPURCH_GL_CODE = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "purch_gl_code") : "purch_gl_code");
				FieldISACTIVE = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "isactive") : "isactive");
				FieldXX_imported = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "xx_imported") : "xx_imported");
				FieldQTY = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "qty") : "qty");
				FieldTYPE = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "type") : "type");
				FieldCOST = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "cost") : "cost");
				FieldSELL = columnNames.IndexOf((strFieldPrefix != null) ? (strFieldPrefix + "sell") : "sell");
			}
		}

		/// <summary>
		/// CommandTimeout is measured in seconds, so 30000 is about 8.3 hours. CreateCount and
		/// CreateSelect assign the literal 30000 rather than this constant, so editing only the
		/// constant does not change them.
		/// </summary>
		public const int SQLTIMEOUT = 30000;

		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		private string m_strSTOCKCODE;

		private string m_strDESCRIPTION;

		private int? m_intSTOCKGROUP;

		private string m_strSTATUS;

		private int? m_intSALES_GL_CODE;

		private int? m_intPURCH_GL_CODE;

		private string m_strISACTIVE;

		private DateTime? m_dXX_imported;

		private decimal? m_decQTY;

		private string m_strTYPE;

		private decimal? m_decCOST;

		private decimal? m_decSELL;

		/// <summary>
		/// Bracket-quoted column names in the same order that CreateSelect selects them and the
		/// positional constructor reads them.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[12]
		{
			"[STOCKCODE]",
			"[DESCRIPTION]",
			"[STOCKGROUP]",
			"[STATUS]",
			"[SALES_GL_CODE]",
			"[PURCH_GL_CODE]",
			"[ISACTIVE]",
			"[XX_imported]",
			"[QTY]",
			"[TYPE]",
			"[COST]",
			"[SELL]"
		};

		public string STOCKCODE
		{
			get
			{
				return m_strSTOCKCODE;
			}
		}

		public string DESCRIPTION
		{
			get
			{
				return m_strDESCRIPTION;
			}
		}

		public int? STOCKGROUP
		{
			get
			{
				return m_intSTOCKGROUP;
			}
		}

		public string STATUS
		{
			get
			{
				return m_strSTATUS;
			}
		}

		public int? SALES_GL_CODE
		{
			get
			{
				return m_intSALES_GL_CODE;
			}
		}

		public int? PURCH_GL_CODE
		{
			get
			{
				return m_intPURCH_GL_CODE;
			}
		}

		public string ISACTIVE
		{
			get
			{
				return m_strISACTIVE;
			}
		}

		public DateTime? XX_imported
		{
			get
			{
				return m_dXX_imported;
			}
		}

		public decimal? QTY
		{
			get
			{
				return m_decQTY;
			}
		}

		public string TYPE
		{
			get
			{
				return m_strTYPE;
			}
		}

		public decimal? COST
		{
			get
			{
				return m_decCOST;
			}
		}

		public decimal? SELL
		{
			get
			{
				return m_decSELL;
			}
		}

		public DbExoStockItem()
		{
		}

		/// <summary>
		/// Reads by position 0 to 11, so the reader must come from CreateSelect's column list in
		/// that exact order. STOCKCODE is read without a DBNull check. Every other DBNull cell
		/// becomes null before conversion.
		/// </summary>
		protected DbExoStockItem(SqlDataReader drReader)
		{
			m_strSTOCKCODE = Conversions.ToString(drReader[0]);
			m_strDESCRIPTION = Conversions.ToString(drReader.IsDBNull(1) ? null : drReader[1]);
			m_intSTOCKGROUP = (drReader.IsDBNull(2) ? null : new int?(Conversions.ToInteger(drReader[2])));
			m_strSTATUS = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
			m_intSALES_GL_CODE = (drReader.IsDBNull(4) ? null : new int?(Conversions.ToInteger(drReader[4])));
			m_intPURCH_GL_CODE = (drReader.IsDBNull(5) ? null : new int?(Conversions.ToInteger(drReader[5])));
			m_strISACTIVE = Conversions.ToString(drReader.IsDBNull(6) ? null : drReader[6]);
			m_dXX_imported = (drReader.IsDBNull(7) ? null : new DateTime?(Conversions.ToDate(drReader[7])));
			m_decQTY = (drReader.IsDBNull(8) ? null : new decimal?(Conversions.ToDecimal(drReader[8])));
			m_strTYPE = Conversions.ToString(drReader.IsDBNull(9) ? null : drReader[9]);
			m_decCOST = (drReader.IsDBNull(10) ? null : new decimal?(Conversions.ToDecimal(drReader[10])));
			m_decSELL = (drReader.IsDBNull(11) ? null : new decimal?(Conversions.ToDecimal(drReader[11])));
		}

		/// <summary>
		/// Reads only the columns the ordinals found, in any order or subset; the others keep their
		/// default null. For example, a reader holding only qty at 0 and stockcode at 1 sets just
		/// QTY and STOCKCODE.
		/// </summary>
		public DbExoStockItem(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldSTOCKCODE > -1)
			{
				m_strSTOCKCODE = Conversions.ToString(drReader[oOrdinals.FieldSTOCKCODE]);
			}
			if (oOrdinals.FieldDESCRIPTION > -1)
			{
				m_strDESCRIPTION = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDESCRIPTION) ? null : drReader[oOrdinals.FieldDESCRIPTION]);
			}
			if (oOrdinals.FieldSTOCKGROUP > -1)
			{
				m_intSTOCKGROUP = (drReader.IsDBNull(oOrdinals.FieldSTOCKGROUP) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldSTOCKGROUP])));
			}
			if (oOrdinals.FieldSTATUS > -1)
			{
				m_strSTATUS = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSTATUS) ? null : drReader[oOrdinals.FieldSTATUS]);
			}
			if (oOrdinals.FieldSALES_GL_CODE > -1)
			{
				m_intSALES_GL_CODE = (drReader.IsDBNull(oOrdinals.FieldSALES_GL_CODE) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldSALES_GL_CODE])));
			}
			if (oOrdinals.FieldPURCH_GL_CODE > -1)
			{
				m_intPURCH_GL_CODE = (drReader.IsDBNull(oOrdinals.FieldPURCH_GL_CODE) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldPURCH_GL_CODE])));
			}
			if (oOrdinals.FieldISACTIVE > -1)
			{
				m_strISACTIVE = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldISACTIVE) ? null : drReader[oOrdinals.FieldISACTIVE]);
			}
			if (oOrdinals.FieldXX_imported > -1)
			{
				m_dXX_imported = (drReader.IsDBNull(oOrdinals.FieldXX_imported) ? null : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldXX_imported])));
			}
			if (oOrdinals.FieldQTY > -1)
			{
				m_decQTY = (drReader.IsDBNull(oOrdinals.FieldQTY) ? null : new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldQTY])));
			}
			if (oOrdinals.FieldTYPE > -1)
			{
				m_strTYPE = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldTYPE) ? null : drReader[oOrdinals.FieldTYPE]);
			}
			if (oOrdinals.FieldCOST > -1)
			{
				m_decCOST = (drReader.IsDBNull(oOrdinals.FieldCOST) ? null : new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldCOST])));
			}
			if (oOrdinals.FieldSELL > -1)
			{
				m_decSELL = (drReader.IsDBNull(oOrdinals.FieldSELL) ? null : new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldSELL])));
			}
		}

		/// <summary>
		/// Counts the whole table, because no WHERE clauses or parameters are passed. The scalar
		/// that COUNT(*) returns is converted to int.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int result;
			using (SqlCommand sqlCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				result = Conversions.ToInteger(LoadFromScalar(sqlCommand));
			}
			return result;
		}

		/// <summary>
		/// Same count as GetCount, but the scalar query is awaited.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int result;
			using (SqlCommand objCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				result = Conversions.ToInteger(await LoadFromScalarAsync(objCommand));
			}
			return result;
		}

		/// <summary>
		/// No filter, sort or limit, so rows come back in whatever order the server returns them.
		/// An empty table gives an empty list.
		/// </summary>
		public static List<DbExoStockItem> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbExoStockItem> result;
			using (SqlCommand sqlCommand = CreateSelect((string[])null, (SqlParameter[])null, (string[])null, scConnection, stTransaction))
			{
				result = LoadFromCommandList(sqlCommand);
			}
			return result;
		}

		public static async Task<List<DbExoStockItem>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbExoStockItem> result;
			using (SqlCommand objCommand = CreateSelect((string[])null, (SqlParameter[])null, (string[])null, scConnection, stTransaction))
			{
				result = await LoadFromCommandListAsync(objCommand);
			}
			return result;
		}

		/// <summary>
		/// The code is passed as an NVarChar parameter, not spliced into the SQL. If no row
		/// matches, the result is null. If several match, only the first read is returned.
		/// </summary>
		public static DbExoStockItem LoadByID(string strSTOCKCODE, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbExoStockItem result;
			using (SqlCommand sqlCommand = CreateSelect(new string[1]
			{
				"[STOCKCODE] = @STOCKCODE"
			}, new SqlParameter[1]
			{
				CreateParam("@STOCKCODE", SqlDbType.NVarChar, strSTOCKCODE)
			}, (string[])null, scConnection, stTransaction))
			{
				result = LoadFromCommand(sqlCommand);
			}
			return result;
		}

		/// <summary>
		/// Async form of LoadByID with the same null-on-no-match result.
		/// </summary>
		public static async Task<DbExoStockItem> LoadByIDAsync(string strSTOCKCODE, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbExoStockItem result;
			using (SqlCommand objCommand = CreateSelect(new string[1]
			{
				"[STOCKCODE] = @STOCKCODE"
			}, new SqlParameter[1]
			{
				CreateParam("@STOCKCODE", SqlDbType.NVarChar, strSTOCKCODE)
			}, (string[])null, scConnection, stTransaction))
			{
				result = await LoadFromCommandAsync(objCommand);
			}
			return result;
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
		/// Reads at most one row. The reader is closed in finally and again disposed by using, so
		/// it is released even if conversion throws.
		/// </summary>
		protected static DbExoStockItem LoadFromCommand(SqlCommand scCommand)
		{
			DbExoStockItem result = null;
			using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
			{
				try
				{
					if (sqlDataReader.Read())
					{
						result = new DbExoStockItem(sqlDataReader);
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
		/// Async counterpart of LoadFromCommand; only the first row is awaited and read.
		/// </summary>
		protected static async Task<DbExoStockItem> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbExoStockItem result = null;
			using (SqlDataReader objEnumerator = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await objEnumerator.ReadAsync())
					{
						result = new DbExoStockItem(objEnumerator);
					}
				}
				finally
				{
					objEnumerator.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Starts from a new list, so a query with no rows yields an empty list rather than null.
		/// </summary>
		protected static List<DbExoStockItem> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbExoStockItem> result = new List<DbExoStockItem>();
			using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
			{
				try
				{
					while (sqlDataReader.Read())
					{
						result.Add(new DbExoStockItem(sqlDataReader));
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
		/// Async counterpart of LoadFromCommandList, awaiting each ReadAsync in turn.
		/// </summary>
		protected static async Task<List<DbExoStockItem>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbExoStockItem> result = new List<DbExoStockItem>();
			using (SqlDataReader objEnumerator = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await objEnumerator.ReadAsync())
					{
						result.Add(new DbExoStockItem(objEnumerator));
					}
				}
				finally
				{
					objEnumerator.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// GetObjectValue gives the parameter a boxed copy when objValue is a boxed value type, so
		/// later changes to the caller's box do not reach the parameter.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType)
			{
				Value = RuntimeHelpers.GetObjectValue(objValue)
			};
		}

		/// <summary>
		/// Each WHERE entry is raw SQL wrapped in parentheses and joined with AND, so {"A = 1", "B
		/// = 2"} becomes WHERE (A = 1) AND (B = 2). Values should go in aspParams and not be
		/// written into the clause text. A null or empty array adds no WHERE.
		/// </summary>
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "SELECT COUNT(*)\r\nFROM [STOCK_ITEMS]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
			sqlCommand.CommandTimeout = 30000;
			if (aspParams != null && aspParams.Length > 0)
			{
				sqlCommand.Parameters.AddRange(aspParams);
			}
			return sqlCommand;
		}

		/// <summary>
		/// Passes a limit of -1, which CreateSelect treats as no TOP.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}

		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string text;
			// Any negative limit omits TOP. A limit of 5 gives "SELECT TOP (5) ", and 0 gives TOP
			// (0), which returns no rows.
			if (intLimit < 0)
			{
				text = "SELECT ";
			}
			else
			{
				text = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
			}
			// This column order must match the indexes 0 to 11 used by the positional constructor.
			// Adding or reordering a column here without changing that constructor would read the
			// wrong cells.
			text += "[STOCKCODE], [DESCRIPTION], [STOCKGROUP], [STATUS], [SALES_GL_CODE], [PURCH_GL_CODE], [ISACTIVE], [XX_imported], [QTY], [TYPE], [COST], [SELL]\r\nFROM [STOCK_ITEMS]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			if (astrSort != null && astrSort.Length > 0)
			{
				// Sort entries are joined verbatim with commas, so each must already be valid SQL,
				// such as "[STOCKCODE] DESC".
				text = text + "\r\nORDER BY " + string.Join(", ", astrSort);
			}
			SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
			sqlCommand.CommandTimeout = 30000;
			if (aspParams != null && aspParams.Length > 0)
			{
				// Parameters are added only when present. Their names must match the placeholders
				// used in the WHERE text.
				sqlCommand.Parameters.AddRange(aspParams);
			}
			return sqlCommand;
		}

		private static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}
	}
}
