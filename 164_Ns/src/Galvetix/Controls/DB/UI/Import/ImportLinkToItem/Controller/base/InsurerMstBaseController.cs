/*
 * Reads and writes rows of 保険者マスタ keyed by CustomerId and 保険者SEQ, and turns query results into
 * InsurerMstModel arrays. search, update, insert and delete each take an optional DBCommon. When
 * one is given, they run on it and leave opening, committing and closing to the caller, so several
 * calls can share one transaction. When it is omitted, search opens a fresh connection, while the
 * writes begin their own transaction, commit or roll it back, and close it. searchForModel feeds
 * search into getModelList, whose array leaves slot 0 empty so that getPrimarySearchModel takes
 * the first row from index 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using Ns.Utility.Provider.Common;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    /// <summary>
    /// 　保険者マスタ コントローラ
    /// </summary>
    public class InsurerMstBaseController
    {
		/// <summary>
		/// 　一覧をコードのキーの昇順で検索する
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="dbCon">データベース接続</param>
		/// <returns>検索した結果</returns>
		public async Task<DataTable> search(InsurerMstModel model, DBCommon dbCon = null)
		{
			// SELECT * is used because getModelList reads each column by name, so every column it
			// maps must exist in the table. Rows whose 削除フラグ is 1 are excluded, while NULL or any
			// other value counts as not deleted.
			var sbSQL = new StringBuilder();
			sbSQL.AppendLine("SELECT * FROM 保険者マスタ")
				 .AppendLine("WHERE CustomerId = @CustomerId")
				 .AppendLine("AND   保険者SEQ = @保険者SEQ")
				 .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")

				 .AppendLine("ORDER BY")
				 .AppendLine("CustomerId")
				 .AppendLine(",保険者SEQ");

			var parameters = new Dictionary<string, object>
			{
				{ "@CustomerId", NsConvert.ToDBString(model.CustomerId) },
				{ "@保険者SEQ", NsConvert.ToDBInteger(model.保険者SEQ) }
			};

			// A supplied connection is treated as already open and is never closed here; only a
			// connection created for this call is opened and later closed.
			var flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.Open();
			}
			try
			{
				// A null result from GetDataAsync becomes an empty DataTable, so getModelList sees
				// zero rows instead of null.
				return await dbCon.GetDataAsync(sbSQL.ToString(), parameters) ?? new DataTable();
			}
			finally
			{
				if (flgNull)
				{
					dbCon.Close();
				}
			}
		}

		/// <summary>
		/// 　更新を行う
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="dbCon">データベース接続</param>
		public async Task update(InsurerMstModel model, DBCommon dbCon = null)
		{
			// Every column except the two keys is overwritten from the model, including 作成日時 and
			// 作成者ID. The model must therefore carry the stored values of any fields that should
			// stay unchanged.
			var sbSQL = new StringBuilder();
			sbSQL.AppendLine("UPDATE 保険者マスタ SET")
				 .AppendLine("保険者コード = @保険者コード,")
				 .AppendLine("保険者名称 = @保険者名称,")
				 .AppendLine("保険者区分 = @保険者区分,")
				 .AppendLine("保険者番号 = @保険者番号,")
				 .AppendLine("都道府県コード = @都道府県コード,")
				 .AppendLine("郵便番号 = @郵便番号,")
				 .AppendLine("住所1 = @住所1,")
				 .AppendLine("住所2 = @住所2,")
				 .AppendLine("住所3 = @住所3,")
				 .AppendLine("電話番号 = @電話番号,")
				 .AppendLine("FAX番号 = @FAX番号,")
				 .AppendLine("社保料率パターンSEQ = @社保料率パターンSEQ,")
				 .AppendLine("メモ = @メモ,")
				 .AppendLine("削除フラグ = @削除フラグ,")
				 .AppendLine("削除日時 = @削除日時,")
				 .AppendLine("削除者ID = @削除者ID,")
				 .AppendLine("作成日時 = @作成日時,")
				 .AppendLine("作成者ID = @作成者ID,")
				 .AppendLine("更新日時 = @更新日時,")
				 .AppendLine("更新者ID = @更新者ID")
				 .AppendLine("WHERE CustomerId = @CustomerId")
				 .AppendLine("AND 保険者SEQ = @保険者SEQ");

			// Each dictionary key must match an @ name in the SQL exactly. Date fields go through
			// ToDBDate, the two SEQ fields through ToDBInteger, and the rest through ToDBString.
			var parameters = new Dictionary<string, object>
			{
				{ "@CustomerId", NsConvert.ToDBString(model.CustomerId) },
				{ "@保険者SEQ", NsConvert.ToDBInteger(model.保険者SEQ) },
				{ "@保険者コード", NsConvert.ToDBString(model.保険者コード) },
				{ "@保険者名称", NsConvert.ToDBString(model.保険者名称) },
				{ "@保険者区分", NsConvert.ToDBString(model.保険者区分) },
				{ "@保険者番号", NsConvert.ToDBString(model.保険者番号) },
				{ "@都道府県コード", NsConvert.ToDBString(model.都道府県コード) },
				{ "@郵便番号", NsConvert.ToDBString(model.郵便番号) },
				{ "@住所1", NsConvert.ToDBString(model.住所1) },
				{ "@住所2", NsConvert.ToDBString(model.住所2) },
				{ "@住所3", NsConvert.ToDBString(model.住所3) },
				{ "@電話番号", NsConvert.ToDBString(model.電話番号) },
				{ "@FAX番号", NsConvert.ToDBString(model.FAX番号) },
				{ "@社保料率パターンSEQ", NsConvert.ToDBInteger(model.社保料率パターンSEQ) },
				{ "@メモ", NsConvert.ToDBString(model.メモ) },
				{ "@削除フラグ", NsConvert.ToDBString(model.削除フラグ) },
				{ "@削除日時", NsConvert.ToDBDate(model.削除日時) },
				{ "@削除者ID", NsConvert.ToDBString(model.削除者ID) },
				{ "@作成日時", NsConvert.ToDBDate(model.作成日時) },
				{ "@作成者ID", NsConvert.ToDBString(model.作成者ID) },
				{ "@更新日時", NsConvert.ToDBDate(model.更新日時) },
				{ "@更新者ID", NsConvert.ToDBString(model.更新者ID) }
			};

			// With no caller connection, a new DBCommon has BeginTransaction called on it instead
			// of Open, so the write and its commit belong to a transaction this method owns.
			var flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.BeginTransaction();
			}
			try
			{
				// Nothing is checked after ExecuteAsync, so keys that match no row finish without
				// error.
				await dbCon.ExecuteAsync(sbSQL.ToString(), parameters);

				// The commit happens only for a transaction begun here; with a supplied
				// connection, the caller decides when to commit.
				if (flgNull)
				{
					dbCon.TransCommit();
				}
			}
			catch
			{
				// On any exception, a transaction begun here is rolled back and the exception is
				// rethrown unchanged. A caller's transaction is left for the caller to roll back.
				if (flgNull)
				{
					dbCon.TransRollback();
				}
				throw;
			}
			finally
			{
				if (flgNull)
				{
					dbCon.Close();
				}
			}
		}

		/// <summary>
		/// 　登録を行う
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="dbCon">データベース接続</param>
		public async Task insert(InsurerMstModel model, DBCommon dbCon = null)
		{
			// The column list and the value list follow the same order. Every value, keys
			// included, comes from the model, so 保険者SEQ is stored as given and is not generated
			// here.
			var sbSQL = new StringBuilder();
			sbSQL.AppendLine("INSERT INTO 保険者マスタ (")
				 .AppendLine("CustomerId,")
				 .AppendLine("保険者SEQ,")
				 .AppendLine("保険者コード,")
				 .AppendLine("保険者名称,")
				 .AppendLine("保険者区分,")
				 .AppendLine("保険者番号,")
				 .AppendLine("都道府県コード,")
				 .AppendLine("郵便番号,")
				 .AppendLine("住所1,")
				 .AppendLine("住所2,")
				 .AppendLine("住所3,")
				 .AppendLine("電話番号,")
				 .AppendLine("FAX番号,")
				 .AppendLine("社保料率パターンSEQ,")
				 .AppendLine("メモ,")
				 .AppendLine("削除フラグ,")
				 .AppendLine("削除日時,")
				 .AppendLine("削除者ID,")
				 .AppendLine("作成日時,")
				 .AppendLine("作成者ID,")
				 .AppendLine("更新日時,")
				 .AppendLine("更新者ID")
				 .AppendLine(") VALUES (")
				 .AppendLine("@CustomerId,")
				 .AppendLine("@保険者SEQ,")
				 .AppendLine("@保険者コード,")
				 .AppendLine("@保険者名称,")
				 .AppendLine("@保険者区分,")
				 .AppendLine("@保険者番号,")
				 .AppendLine("@都道府県コード,")
				 .AppendLine("@郵便番号,")
				 .AppendLine("@住所1,")
				 .AppendLine("@住所2,")
				 .AppendLine("@住所3,")
				 .AppendLine("@電話番号,")
				 .AppendLine("@FAX番号,")
				 .AppendLine("@社保料率パターンSEQ,")
				 .AppendLine("@メモ,")
				 .AppendLine("@削除フラグ,")
				 .AppendLine("@削除日時,")
				 .AppendLine("@削除者ID,")
				 .AppendLine("@作成日時,")
				 .AppendLine("@作成者ID,")
				 .AppendLine("@更新日時,")
				 .AppendLine("@更新者ID")
				 .AppendLine(")");

			var parameters = new Dictionary<string, object>
			{
				{ "@CustomerId", NsConvert.ToDBString(model.CustomerId) },
				{ "@保険者SEQ", NsConvert.ToDBInteger(model.保険者SEQ) },
				{ "@保険者コード", NsConvert.ToDBString(model.保険者コード) },
				{ "@保険者名称", NsConvert.ToDBString(model.保険者名称) },
				{ "@保険者区分", NsConvert.ToDBString(model.保険者区分) },
				{ "@保険者番号", NsConvert.ToDBString(model.保険者番号) },
				{ "@都道府県コード", NsConvert.ToDBString(model.都道府県コード) },
				{ "@郵便番号", NsConvert.ToDBString(model.郵便番号) },
				{ "@住所1", NsConvert.ToDBString(model.住所1) },
				{ "@住所2", NsConvert.ToDBString(model.住所2) },
				{ "@住所3", NsConvert.ToDBString(model.住所3) },
				{ "@電話番号", NsConvert.ToDBString(model.電話番号) },
				{ "@FAX番号", NsConvert.ToDBString(model.FAX番号) },
				{ "@社保料率パターンSEQ", NsConvert.ToDBInteger(model.社保料率パターンSEQ) },
				{ "@メモ", NsConvert.ToDBString(model.メモ) },
				{ "@削除フラグ", NsConvert.ToDBString(model.削除フラグ) },
				{ "@削除日時", NsConvert.ToDBDate(model.削除日時) },
				{ "@削除者ID", NsConvert.ToDBString(model.削除者ID) },
				{ "@作成日時", NsConvert.ToDBDate(model.作成日時) },
				{ "@作成者ID", NsConvert.ToDBString(model.作成者ID) },
				{ "@更新日時", NsConvert.ToDBDate(model.更新日時) },
				{ "@更新者ID", NsConvert.ToDBString(model.更新者ID) }
			};

			// Transaction handling matches update: this method owns the transaction when dbCon is
			// null, and otherwise the write runs in the caller's transaction.
			var flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.BeginTransaction();
			}
			try
			{
				await dbCon.ExecuteAsync(sbSQL.ToString(), parameters);

				if (flgNull)
				{
					dbCon.TransCommit();
				}
			}
			catch
			{
				if (flgNull)
				{
					dbCon.TransRollback();
				}
				throw;
			}
			finally
			{
				if (flgNull)
				{
					dbCon.Close();
				}
			}
		}

		/// <summary>
		/// 　削除を行う
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="dbCon">データベース接続</param>
		public async Task delete(InsurerMstModel model, DBCommon dbCon = null)
		{
			var sbSQL = new StringBuilder();
			// The searches only hide rows with 削除フラグ = 1, but this removes the row physically,
			// matched on both key columns.
			sbSQL.AppendLine("DELETE FROM 保険者マスタ")
				 .AppendLine("WHERE CustomerId = @CustomerId")
				 .AppendLine("AND 保険者SEQ = @保険者SEQ");

			var parameters = new Dictionary<string, object>
			{
				{ "@CustomerId", NsConvert.ToDBString(model.CustomerId) },
				{ "@保険者SEQ", NsConvert.ToDBInteger(model.保険者SEQ) }
			};

			var flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.BeginTransaction();
			}
			try
			{
				await dbCon.ExecuteAsync(sbSQL.ToString(), parameters);

				if (flgNull)
				{
					dbCon.TransCommit();
				}
			}
			catch
			{
				if (flgNull)
				{
					dbCon.TransRollback();
				}
				throw;
			}
			finally
			{
				if (flgNull)
				{
					dbCon.Close();
				}
			}
		}

		/// <summary>
		/// 　配列の 2 番目（インデックス 1）の値を取得する
		/// </summary>
		/// <param name="models">モデルの配列</param>
		/// <param name="none">2 番目がない場合に null を返す（false の場合は先頭の値を返す）</param>
		public object getPrimarySearchModel(object[] models, bool none = true)
		{
			// In arrays built by getModelList, index 1 holds the first row, because slot 0 is left
			// null there.
			if (models.Length > 1)
			{
				return models[1];
			}

			// With none true, an array of length 0 or 1 gives null. With none false, index 0 is
			// returned, which requires the array to hold at least one element.
			if (none)
			{
				return null;
			}

			return models[0];
		}

		/// <summary>
		/// 　検索用 : 該当テーブルの id から情報を取得する
		/// </summary>
		/// <param name="model">モデル</param>
		public async Task<InsurerMstModel[]> searchForModel(InsurerMstModel model)
        {
			// search is called without a connection, so this lookup opens and closes its own and
			// cannot join a caller's transaction.
			var dt = await this.search(model);
			return this.getModelList(dt);
        }

		/// <summary>
		/// 　テーブルからモデルの配列を作る
		/// </summary>
		/// <param name="dt">テーブル</param>
		public InsurerMstModel[] getModelList(DataTable dt)
		{
		    // For a null table or a table with no rows, the method returns a zero-length array.
		    var size = 0;
		    var models = new InsurerMstModel[size];

		    if (dt != null && dt.Rows.Count > 0)
		    {
		        size = 1;
		        // size runs from 1 through Rows.Count. Each pass grows the array to size + 1 and
		        // fills slot size from row size - 1. For two rows the result has length 3: null,
		        // then row 0, then row 1.
		        for (; size <= dt.Rows.Count; size++)
		        {
		            Array.Resize(ref models, size + 1);
		            models[size] = new InsurerMstModel();
		            models[size].CustomerId = NsConvert.toString(dt.Rows[size - 1]["CustomerId"]);
		            models[size].保険者SEQ = NsConvert.toInt(dt.Rows[size - 1]["保険者SEQ"]);
		            models[size].保険者コード = NsConvert.toString(dt.Rows[size - 1]["保険者コード"]);
		            models[size].保険者名称 = NsConvert.toString(dt.Rows[size - 1]["保険者名称"]);
		            models[size].保険者区分 = NsConvert.toString(dt.Rows[size - 1]["保険者区分"]);
		            models[size].保険者番号 = NsConvert.toString(dt.Rows[size - 1]["保険者番号"]);
		            models[size].都道府県コード = NsConvert.toString(dt.Rows[size - 1]["都道府県コード"]);
		            models[size].郵便番号 = NsConvert.toString(dt.Rows[size - 1]["郵便番号"]);
		            models[size].住所1 = NsConvert.toString(dt.Rows[size - 1]["住所1"]);
		            models[size].住所2 = NsConvert.toString(dt.Rows[size - 1]["住所2"]);
		            models[size].住所3 = NsConvert.toString(dt.Rows[size - 1]["住所3"]);
		            models[size].電話番号 = NsConvert.toString(dt.Rows[size - 1]["電話番号"]);
		            models[size].FAX番号 = NsConvert.toString(dt.Rows[size - 1]["FAX番号"]);
		            models[size].社保料率パターンSEQ = NsConvert.toInt(dt.Rows[size - 1]["社保料率パターンSEQ"]);
		            models[size].メモ = NsConvert.toString(dt.Rows[size - 1]["メモ"]);
		            models[size].削除フラグ = NsConvert.toString(dt.Rows[size - 1]["削除フラグ"]);
		            // Date columns are read through toDateTime with the "D" argument, the SEQ
		            // columns through toInt, and all other columns through toString.
		            models[size].削除日時 = NsConvert.toDateTime(dt.Rows[size - 1]["削除日時"], "D");
		            models[size].削除者ID = NsConvert.toString(dt.Rows[size - 1]["削除者ID"]);
		            models[size].作成日時 = NsConvert.toDateTime(dt.Rows[size - 1]["作成日時"], "D");
		            models[size].作成者ID = NsConvert.toString(dt.Rows[size - 1]["作成者ID"]);
		            models[size].更新日時 = NsConvert.toDateTime(dt.Rows[size - 1]["更新日時"], "D");
		            models[size].更新者ID = NsConvert.toString(dt.Rows[size - 1]["更新者ID"]);
		        }
		    }

		    return models;
		}
    }
}
