/*
 * Maps rows of the ProductBarcodes table to read-only objects, loading them over a connection and
 * optional transaction that the caller supplies. Each public loader builds a SqlCommand with
 * CreateCount or CreateSelect, runs it through LoadFromScalar or a LoadFromCommand helper, and
 * disposes the command afterwards; every loader has a synchronous and an async twin. The
 * positional constructor relies on the column order that CreateSelect emits. The Ordinals-based
 * constructor instead finds columns by name, so rows from other queries can also be mapped.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{

public class DbPcsProductBarcode
{
	/// <summary>
	/// Equals the literal 30000 that CreateCount and CreateSelect assign to CommandTimeout, which
	/// SqlCommand counts in seconds.
	/// </summary>
	public const int SQLTIMEOUT = 30000;

	protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

	private string m_strfldProductCode;

	private long m_lngfldProductAltBarcodes;

	private string m_strfldProductAltSupplier;

	private string m_strfldProductAltSupplierCode;

	private decimal? m_decfldProductSupplierPrice;

	/// <summary>
	/// Bracket-quoted column names, in the same order as the SELECT list in CreateSelect and the
	/// positions 0 to 4 that the protected constructor reads.
	/// </summary>
	public static readonly string[] EscapedSelectFields = new string[5] { "[fldProductCode]", "[fldProductAltBarcodes]", "[fldProductAltSupplier]", "[fldProductAltSupplierCode]", "[fldProductSupplierPrice]" };

	public string fldProductCode => m_strfldProductCode;

	public long fldProductAltBarcodes => m_lngfldProductAltBarcodes;

	public string fldProductAltSupplier => m_strfldProductAltSupplier;

	public string fldProductAltSupplierCode => m_strfldProductAltSupplierCode;

	public decimal? fldProductSupplierPrice => m_decfldProductSupplierPrice;

	public DbPcsProductBarcode()
	{
	}

	/// <summary>
	/// Reads columns by fixed position, so it is only correct for readers produced by CreateSelect;
	/// reordering that SELECT list would put values into the wrong fields. Only the supplier code
	/// and price are checked for DBNull, and they become null when the column holds NULL.
	/// </summary>
	protected DbPcsProductBarcode(SqlDataReader drReader)
	{
		m_strfldProductCode = Conversions.ToString(drReader[0]);
		m_lngfldProductAltBarcodes = Conversions.ToLong(drReader[1]);
		m_strfldProductAltSupplier = Conversions.ToString(drReader[2]);
		m_strfldProductAltSupplierCode = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
		m_decfldProductSupplierPrice = (drReader.IsDBNull(4) ? (decimal?)null : new decimal?(Conversions.ToDecimal(drReader[4])));
	}

	/// <summary>
	/// A column whose ordinal is -1 is skipped and its field keeps its default. For example, a
	/// reader holding only fldProductCode and fldProductSupplierPrice gives an object whose
	/// fldProductAltBarcodes is 0 and whose supplier fields are null.
	/// </summary>
	public DbPcsProductBarcode(SqlDataReader drReader, Ordinals oOrdinals)
	{
		if (oOrdinals.FieldfldProductCode > -1)
		{
			m_strfldProductCode = Conversions.ToString(drReader[oOrdinals.FieldfldProductCode]);
		}
		if (oOrdinals.FieldfldProductAltBarcodes > -1)
		{
			m_lngfldProductAltBarcodes = Conversions.ToLong(drReader[oOrdinals.FieldfldProductAltBarcodes]);
		}
		if (oOrdinals.FieldfldProductAltSupplier > -1)
		{
			m_strfldProductAltSupplier = Conversions.ToString(drReader[oOrdinals.FieldfldProductAltSupplier]);
		}
		if (oOrdinals.FieldfldProductAltSupplierCode > -1)
		{
			m_strfldProductAltSupplierCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldProductAltSupplierCode) ? null : drReader[oOrdinals.FieldfldProductAltSupplierCode]);
		}
		if (oOrdinals.FieldfldProductSupplierPrice > -1)
		{
			m_decfldProductSupplierPrice = (drReader.IsDBNull(oOrdinals.FieldfldProductSupplierPrice) ? (decimal?)null : new decimal?(Conversions.ToDecimal(drReader[oOrdinals.FieldfldProductSupplierPrice])));
		}
	}

	/// <summary>
	/// With no WHERE clauses or parameters, this counts every row in ProductBarcodes, and the
	/// scalar result is converted to int.
	/// </summary>
	public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		int result;
		using (SqlCommand command = CreateCount(null, null, scConnection, stTransaction))
		{
			result = Conversions.ToInteger(LoadFromScalar(command));
		}
		return result;
	}

	public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		int result;
		using (SqlCommand command = CreateCount(null, null, scConnection, stTransaction))
		{
			result = Conversions.ToInteger(await LoadFromScalarAsync(command));
		}
		return result;
	}

	/// <summary>
	/// No filter, sort or limit is applied, so row order is whatever the server returns; an empty
	/// table yields an empty list, not null.
	/// </summary>
	public static List<DbPcsProductBarcode> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		List<DbPcsProductBarcode> result;
		using (SqlCommand command = CreateSelect(null, null, null, scConnection, stTransaction))
		{
			result = LoadFromCommandList(command);
		}
		return result;
	}

	public static async Task<List<DbPcsProductBarcode>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		List<DbPcsProductBarcode> result;
		using (SqlCommand command = CreateSelect(null, null, null, scConnection, stTransaction))
		{
			result = await LoadFromCommandListAsync(command);
		}
		return result;
	}

	/// <summary>
	/// Matches on the pair of product code and barcode. It returns null when no row matches, and
	/// only the first row when several do.
	/// </summary>
	public static DbPcsProductBarcode LoadByID(string strfldProductCode, long lngfldProductAltBarcodes, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		DbPcsProductBarcode result;
		using (SqlCommand command = CreateSelect(new string[2] { "[fldProductCode] = @fldProductCode", "[fldProductAltBarcodes] = @fldProductAltBarcodes" }, new SqlParameter[2]
		{
			CreateParam("@fldProductCode", SqlDbType.NVarChar, strfldProductCode),
			CreateParam("@fldProductAltBarcodes", SqlDbType.BigInt, lngfldProductAltBarcodes)
		}, null, scConnection, stTransaction))
		{
			result = LoadFromCommand(command);
		}
		return result;
	}

	public static async Task<DbPcsProductBarcode> LoadByIDAsync(string strfldProductCode, long lngfldProductAltBarcodes, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		DbPcsProductBarcode result;
		using (SqlCommand command = CreateSelect(new string[2] { "[fldProductCode] = @fldProductCode", "[fldProductAltBarcodes] = @fldProductAltBarcodes" }, new SqlParameter[2]
		{
			CreateParam("@fldProductCode", SqlDbType.NVarChar, strfldProductCode),
			CreateParam("@fldProductAltBarcodes", SqlDbType.BigInt, lngfldProductAltBarcodes)
		}, null, scConnection, stTransaction))
		{
			result = await LoadFromCommandAsync(command);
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
	/// Reads at most one row and returns null when the command yields none; later rows are ignored.
	/// </summary>
	protected static DbPcsProductBarcode LoadFromCommand(SqlCommand scCommand)
	{
		DbPcsProductBarcode result = null;
		using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
		{
			try
			{
				if (sqlDataReader.Read())
				{
					result = new DbPcsProductBarcode(sqlDataReader);
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return result;
	}

	protected static async Task<DbPcsProductBarcode> LoadFromCommandAsync(SqlCommand scCommand)
	{
		DbPcsProductBarcode dbPcsProductBarcode = null;
		using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
		{
			try
			{
				if (await drReader.ReadAsync())
				{
					dbPcsProductBarcode = new DbPcsProductBarcode(drReader);
				}
			}
			finally
			{
				drReader.Close();
			}
		}
		return dbPcsProductBarcode;
	}

	/// <summary>
	/// Materialises every row in reader order; the list is empty rather than null when nothing
	/// matches.
	/// </summary>
	protected static List<DbPcsProductBarcode> LoadFromCommandList(SqlCommand scCommand)
	{
		List<DbPcsProductBarcode> list = new List<DbPcsProductBarcode>();
		using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
		{
			try
			{
				while (sqlDataReader.Read())
				{
					list.Add(new DbPcsProductBarcode(sqlDataReader));
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return list;
	}

	protected static async Task<List<DbPcsProductBarcode>> LoadFromCommandListAsync(SqlCommand scCommand)
	{
		List<DbPcsProductBarcode> dbPcsProductBarcodes = new List<DbPcsProductBarcode>();
		using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
		{
			try
			{
				while (await drReader.ReadAsync())
				{
					dbPcsProductBarcodes.Add(new DbPcsProductBarcode(drReader));
				}
			}
			finally
			{
				drReader.Close();
			}
		}
		return dbPcsProductBarcodes;
	}

	/// <summary>
	/// The SQL type is fixed by sdtType rather than inferred from the value, so callers choose
	/// NVarChar or BigInt to match the column.
	/// </summary>
	protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
	{
		return new SqlParameter(strName, sdtType)
		{
			Value = RuntimeHelpers.GetObjectValue(objValue)
		};
	}

	protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "SELECT COUNT(*)\r\nFROM [ProductBarcodes]";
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
	/// Passes -1 as the limit, which leaves out TOP and returns all matching rows.
	/// </summary>
	protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
	}

	protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		// Any non-negative limit adds TOP: 10 gives "SELECT TOP (10) ", and 0 gives TOP (0), which
		// returns no rows. A negative limit omits TOP.
		string cmdText = ((intLimit >= 0) ? ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ") : "SELECT ");
		cmdText = cmdText + "[fldProductCode], [fldProductAltBarcodes], [fldProductAltSupplier], [fldProductAltSupplierCode], [fldProductSupplierPrice]\r\nFROM [ProductBarcodes]";
		if (astrWhere != null && astrWhere.Length > 0)
		{
			cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
		}
		if (astrSort != null && astrSort.Length > 0)
		{
			// Sort entries are inserted as raw SQL and joined with commas, so an entry may carry
			// its own direction, such as "[fldProductCode] DESC".
			cmdText = cmdText + "\r\nORDER BY " + string.Join(", ", astrSort);
		}
		SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		if (aspParams != null && aspParams.Length > 0)
		{
			sqlCommand.Parameters.AddRange(aspParams);
		}
		return sqlCommand;
	}

	private static string EscapeSqlName(string strName)
	{
		return "[" + strName.Replace("]", "]]") + "]";
	}

	/// <summary>
	/// Resolves each column's position by name at run time, so the named constructor can map
	/// readers whose column order or extra columns differ from CreateSelect. IndexOf yields -1 for
	/// a missing column, which the constructor reads as absent; if a name appears twice, the first
	/// position wins.
	/// </summary>
	public sealed class Ordinals
	{
		public int FieldfldProductCode;

		public int FieldfldProductAltBarcodes;

		public int FieldfldProductAltSupplier;

		public int FieldfldProductAltSupplierCode;

		public int FieldfldProductSupplierPrice;

		public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
		{
			// Reader names are lower-cased so that the lookups below ignore case.
			List<string> list = new List<string>();
			for (int index = 0; index < drReader.FieldCount; index++)
			{
				list.Add(drReader.GetName(index).ToLower());
			}
			// The prefix is lower-cased too, so with prefix "PB_" a column named
			// "pb_FldProductCode" still matches "pb_fldproductcode".
			strFieldPrefix = (strFieldPrefix ?? string.Empty).ToLower();
			FieldfldProductCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductcode");
			FieldfldProductAltBarcodes = list.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductaltbarcodes");
			FieldfldProductAltSupplier = list.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductaltsupplier");
			FieldfldProductAltSupplierCode = list.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductaltsuppliercode");
			FieldfldProductSupplierPrice = list.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductsupplierprice");
		}
	}
}

}
