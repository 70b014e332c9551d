/*
 * Builds SELECT text from fragments passed in by the caller, runs it through DBCommon with an
 * empty parameter dictionary and returns a DataTable. Of the three methods, one queries a table as
 * given, one keeps only rows in effect today and not flagged deleted, and one joins a table to
 * 都道府県マスタ with the same checks. Each method opens its own DBCommon and closes it in finally, so
 * exceptions still reach the caller after the close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Text.Json;
using System.Data;

using NLog;
using Newtonsoft.Json;

using Ns.Utility.Provider.Common;

using Galvetix.Controls.DB.UI.Search.TaxOfficeSearch.Model;
using Ns.Common;

namespace Galvetix.Controls.DB.UI.Search.TaxOfficeSearch.Controller
{
	/// <summary>
	/// マスタ関連のコントローラ
	/// </summary>
	public class MasterController
	{
		public async Task<DataTable> searchMasterList(string tableName, string select, string where, string orderby)
		{
			//SQL文を定義
			StringBuilder sb = new StringBuilder();
			sb.AppendLine($"SELECT {select}");
			sb.AppendLine($"FROM {tableName}");
			// The caller must include the WHERE keyword in this fragment. orderby must not be
			// empty, because ORDER BY is always written.
			sb.AppendLine($"{where}");
			sb.AppendLine("ORDER BY");
			sb.AppendLine($"{orderby}");

			DBCommon dbCon = new DBCommon();

			try
			{
				await dbCon.Open();

				DataTable? dt = await dbCon.GetDataAsync(sb.ToString(), new Dictionary<string, object>());

				// A null result becomes an empty table, so callers never get null from here.
				if (dt == null)
				{
					dt = new DataTable();
				}

				return dt;
			}
			finally
			{
				// Runs after the return value is computed and also when Open or GetDataAsync
				// throws.
				dbCon.Close(true);
			}
		}

		public async Task<DataTable> searchMasterListNowData(string tableName, string select, string where, string orderby)
		{
			// The date is written as an unquoted eight-digit number and compared inclusively
			// against 適用開始日 and 適用終了日.
			string nowYYYYMMDD = DateTime.Now.ToString("yyyyMMdd");

			//SQL文を定義
			StringBuilder sb = new StringBuilder();
			sb.AppendLine($"SELECT {select}");
			sb.AppendLine($"FROM {tableName}");
			sb.AppendLine($"WHERE 適用開始日 <= {nowYYYYMMDD}");
			sb.AppendLine($"AND   適用終了日 >= {nowYYYYMMDD}");
			sb.AppendLine($"AND  (削除フラグ IS NULL OR 削除フラグ != 1)");
			// This fragment follows the fixed conditions, so it must begin with AND, not WHERE.
			sb.AppendLine($"{where}");
			sb.AppendLine("ORDER BY");
			sb.AppendLine($"{orderby}");

			DBCommon dbCon = new DBCommon();

			try
			{
				await dbCon.Open();

				DataTable? dt = await dbCon.GetDataAsync(sb.ToString(), new Dictionary<string, object>());

				if (dt == null)
				{
					dt = new DataTable();
				}

				return dt;
			}
			finally
			{
				dbCon.Close(true);
			}
		}

		public async Task<DataTable> searchMasterListJoinPref(MasterModel model, string tableName, string select, string where, string orderby)
		{
			string nowYYYYMMDD = DateTime.Now.ToString("yyyyMMdd");
			string prefWhere = "";

			//税務署を探すので「都道府県コード」はAを見る
			if (model.都道府県コード.toString() != "")
			{
				// Single quotes are doubled, so O'X becomes 'O''X'. An empty code adds no
				// condition and returns offices in every prefecture.
				prefWhere = "AND A.都道府県コード = '" + model.都道府県コード.toString().Replace("'", "''") + "'";
			}

			//SQL文を定義
			StringBuilder sb = new StringBuilder();
			sb.AppendLine($"SELECT {select}");
			sb.AppendLine($"FROM {tableName} AS A");
			sb.AppendLine($"INNER JOIN 都道府県マスタ AS B");
			sb.AppendLine($"ON    A.都道府県コード = B.都道府県コード");
			// The date range is checked only on the prefecture table B, while the deletion flag is
			// checked on both tables.
			sb.AppendLine($"WHERE B.適用開始日 <= {nowYYYYMMDD}");
			sb.AppendLine($"AND   B.適用終了日 >= {nowYYYYMMDD}");
			sb.AppendLine($"AND  (A.削除フラグ IS NULL OR A.削除フラグ != 1)");
			sb.AppendLine($"AND  (B.削除フラグ IS NULL OR B.削除フラグ != 1)");
			sb.AppendLine($"{prefWhere}");//都道府県で絞り込み
			sb.AppendLine($"{where}");
			sb.AppendLine("ORDER BY");
			sb.AppendLine($"{orderby}");

			DBCommon dbCon = new DBCommon();

			try
			{
				await dbCon.Open();

				DataTable? dt = await dbCon.GetDataAsync(sb.ToString(), new Dictionary<string, object>());

				if (dt == null)
				{
					dt = new DataTable();
				}

				return dt;
			}
			finally
			{
				dbCon.Close(true);
			}
		}
	}
}
