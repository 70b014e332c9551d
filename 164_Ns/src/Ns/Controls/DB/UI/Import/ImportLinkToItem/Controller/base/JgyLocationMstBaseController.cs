/*
 * Reads and writes rows of the 事業場マスタ table, each keyed by CustomerId, 事業所SEQ and 事業場SEQ and
 * mapped to a JgyLocationMstModel. search and searchForModel query one key and skip rows whose
 * 削除フラグ is '1'. getModelList turns the result into a model array whose slot 0 stays null, and
 * getPrimarySearchModel relies on that layout. search, insert, update and delete take an optional
 * DBCommon: given one, they neither open, commit nor close it, so several calls can share one
 * transaction; given null, they create, finish and close their own.
 */
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using Ns.Utility.Provider.Common;
using System.Data;
using System.Text;
using static Ns.Common.NsConvert;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
	/// <summary>
	/// Holds no state; each call builds its own SQL text and parameter set.
	/// </summary>
	public class JgyLocationMstBaseController
	{
		public async Task<DataTable> search(JgyLocationMstModel model, DBCommon? dbCon = null)
		{
			StringBuilder sb = new();
			// Rows whose 削除フラグ is NULL or any value other than '1' count as live. Ordering by the
			// integer cast of 事業場コード sorts codes numerically, so '10' comes after '9'.
			sb.AppendLine("SELECT * FROM 事業場マスタ")
			.AppendLine("WHERE CustomerId = @CustomerId")
			.AppendLine("AND   事業所SEQ= @事業所SEQ")
			.AppendLine("AND   事業場SEQ = @事業場SEQ")
			.AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != '1')")
			.AppendLine("ORDER BY")
			.AppendLine("CustomerId")
			.AppendLine(",事業所SEQ")
			.AppendLine(",CAST(事業場コード AS INT)")
			;
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{"@CustomerId", ToDBString(model.CustomerId)},
				{"@事業所SEQ", ToDBInteger(model.事業所SEQ)},
				{"@事業場SEQ", ToDBInteger(model.事業場SEQ)},
			};
			// flgNull marks that this method owns the connection; only then is it closed in
			// finally, so a caller-supplied connection stays open for later calls.
			bool flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.Open();
			}

			try
			{
				DataTable dt = await dbCon.GetDataAsync(sb.ToString(), parameters);
				// A null result from GetDataAsync becomes an empty table, so callers such as
				// getModelList get zero rows rather than null.
				return dt ?? new DataTable();
			}
			finally
			{
				if (flgNull)
				{
					dbCon.Close(true);
				}
			}
		}

		public async Task update(JgyLocationMstModel model, DBCommon? dbCon = null)
		{
			StringBuilder sb = new();
			// Every column, including 作成日時 and 作成者ID, is overwritten from the model, so the model
			// must carry the stored creation values to keep them. The WHERE clause matches the
			// full key, and the method does not check how many rows were affected.
			sb.AppendLine("UPDATE 事業場マスタ SET")
			.AppendLine("事業場コード = @事業場コード,")
			.AppendLine("事業場名称 = @事業場名称,")
			.AppendLine("事業場カナ名 = @事業場カナ名,")
			.AppendLine("郵便番号 = @郵便番号,")
			.AppendLine("都道府県コード = @都道府県コード,")
			.AppendLine("住所1 = @住所1,")
			.AppendLine("住所2 = @住所2,")
			.AppendLine("住所3 = @住所3,")
			.AppendLine("住所カナ1 = @住所カナ1,")
			.AppendLine("住所カナ2 = @住所カナ2,")
			.AppendLine("住所カナ3 = @住所カナ3,")
			.AppendLine("電話番号 = @電話番号,")
			.AppendLine("FAX番号 = @FAX番号,")
			.AppendLine("代表者氏名 = @代表者氏名,")
			.AppendLine("代表者カナ氏名 = @代表者カナ氏名,")
			.AppendLine("代表者職名 = @代表者職名,")
			.AppendLine("削除フラグ = @削除フラグ,")
			.AppendLine("削除日時 = @削除日時,")
			.AppendLine("削除者ID = @削除者ID,")
			.AppendLine("作成日時 = @作成日時,")
			.AppendLine("作成者ID = @作成者ID,")
			.AppendLine("更新日時 = @更新日時,")
			.AppendLine("更新者ID = @更新者ID")
			.AppendLine("WHERE CustomerId = @CustomerId")
			.AppendLine("AND 事業所SEQ = @事業所SEQ")
			.AppendLine("AND 事業場SEQ = @事業場SEQ")
			;

			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{"@CustomerId", ToDBString(model.CustomerId)},
				{"@事業所SEQ", ToDBInteger(model.事業所SEQ)},
				{"@事業場SEQ", ToDBInteger(model.事業場SEQ)},
				{"@事業場コード", ToDBString(model.事業場コード)},
				{"@事業場名称", ToDBString(model.事業場名称)},
				{"@事業場カナ名", ToDBString(model.事業場カナ名)},
				{"@郵便番号", ToDBString(model.郵便番号)},
				{"@都道府県コード", ToDBString(model.都道府県コード)},
				{"@住所1", ToDBString(model.住所1)},
				{"@住所2", ToDBString(model.住所2)},
				{"@住所3", ToDBString(model.住所3)},
				{"@住所カナ1", ToDBString(model.住所カナ1)},
				{"@住所カナ2", ToDBString(model.住所カナ2)},
				{"@住所カナ3", ToDBString(model.住所カナ3)},
				{"@電話番号", ToDBString(model.電話番号)},
				{"@FAX番号", ToDBString(model.FAX番号)},
				{"@代表者氏名", ToDBString(model.代表者氏名)},
				{"@代表者カナ氏名", ToDBString(model.代表者カナ氏名)},
				{"@代表者職名", ToDBString(model.代表者職名)},
				{"@削除フラグ", ToDBString(model.削除フラグ)},
				{"@削除日時", ToDBDate(model.削除日時)},
				{"@削除者ID", ToDBString(model.削除者ID)},
				{"@作成日時", ToDBDate(model.作成日時)},
				{"@作成者ID", ToDBString(model.作成者ID)},
				{"@更新日時", ToDBDate(model.更新日時)},
				{"@更新者ID", ToDBString(model.更新者ID)},
			};
			// Without a caller's connection, a new one starts its own transaction and the
			// statement is committed alone. With a caller's connection, commit and rollback are
			// left to the caller.
			bool flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.BeginTransaction();
			}

			try
			{
				await dbCon.ExecuteAsync(sb.ToString(), parameters);
				if (flgNull)
				{
					dbCon.TransCommit();
				}
			}
			catch
			{
				// Rollback happens only on a transaction this method owns; the exception is
				// rethrown in both cases so the caller sees the failure.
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
					dbCon.Close(true);
				}
			}
		}
		public async Task insert(JgyLocationMstModel model, DBCommon? dbCon = null)
		{
			StringBuilder sb = new();
			// The key values, including 事業場SEQ, come from the model rather than being generated
			// here. Column and value lists must stay in the same order as each other.
			sb.AppendLine("INSERT INTO 事業場マスタ (")
			.AppendLine("CustomerId,")
			.AppendLine("事業所SEQ,")
			.AppendLine("事業場SEQ,")
			.AppendLine("事業場コード,")
			.AppendLine("事業場名称,")
			.AppendLine("事業場カナ名,")
			.AppendLine("郵便番号,")
			.AppendLine("都道府県コード,")
			.AppendLine("住所1,")
			.AppendLine("住所2,")
			.AppendLine("住所3,")
			.AppendLine("住所カナ1,")
			.AppendLine("住所カナ2,")
			.AppendLine("住所カナ3,")
			.AppendLine("電話番号,")
			.AppendLine("FAX番号,")
			.AppendLine("代表者氏名,")
			.AppendLine("代表者カナ氏名,")
			.AppendLine("代表者職名,")
			.AppendLine("削除フラグ,")
			.AppendLine("削除日時,")
			.AppendLine("削除者ID,")
			.AppendLine("作成日時,")
			.AppendLine("作成者ID,")
			.AppendLine("更新日時,")
			.AppendLine("更新者ID")
			.AppendLine(") VALUES (")
			.AppendLine("@CustomerId,")
			.AppendLine("@事業所SEQ,")
			.AppendLine("@事業場SEQ,")
			.AppendLine("@事業場コード,")
			.AppendLine("@事業場名称,")
			.AppendLine("@事業場カナ名,")
			.AppendLine("@郵便番号,")
			.AppendLine("@都道府県コード,")
			.AppendLine("@住所1,")
			.AppendLine("@住所2,")
			.AppendLine("@住所3,")
			.AppendLine("@住所カナ1,")
			.AppendLine("@住所カナ2,")
			.AppendLine("@住所カナ3,")
			.AppendLine("@電話番号,")
			.AppendLine("@FAX番号,")
			.AppendLine("@代表者氏名,")
			.AppendLine("@代表者カナ氏名,")
			.AppendLine("@代表者職名,")
			.AppendLine("@削除フラグ,")
			.AppendLine("@削除日時,")
			.AppendLine("@削除者ID,")
			.AppendLine("@作成日時,")
			.AppendLine("@作成者ID,")
			.AppendLine("@更新日時,")
			.AppendLine("@更新者ID")
			.AppendLine(")")
			;
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{"@CustomerId", ToDBString(model.CustomerId)},
				{"@事業所SEQ", ToDBInteger(model.事業所SEQ)},
				{"@事業場SEQ", ToDBInteger(model.事業場SEQ)},
				{"@事業場コード", ToDBString(model.事業場コード)},
				{"@事業場名称", ToDBString(model.事業場名称)},
				{"@事業場カナ名", ToDBString(model.事業場カナ名)},
				{"@郵便番号", ToDBString(model.郵便番号)},
				{"@都道府県コード", ToDBString(model.都道府県コード)},
				{"@住所1", ToDBString(model.住所1)},
				{"@住所2", ToDBString(model.住所2)},
				{"@住所3", ToDBString(model.住所3)},
				{"@住所カナ1", ToDBString(model.住所カナ1)},
				{"@住所カナ2", ToDBString(model.住所カナ2)},
				{"@住所カナ3", ToDBString(model.住所カナ3)},
				{"@電話番号", ToDBString(model.電話番号)},
				{"@FAX番号", ToDBString(model.FAX番号)},
				{"@代表者氏名", ToDBString(model.代表者氏名)},
				{"@代表者カナ氏名", ToDBString(model.代表者カナ氏名)},
				{"@代表者職名", ToDBString(model.代表者職名)},
				{"@削除フラグ", ToDBString(model.削除フラグ)},
				{"@削除日時", ToDBDate(model.削除日時)},
				{"@削除者ID", ToDBString(model.削除者ID)},
				{"@作成日時", ToDBDate(model.作成日時)},
				{"@作成者ID", ToDBString(model.作成者ID)},
				{"@更新日時", ToDBDate(model.更新日時)},
				{"@更新者ID", ToDBString(model.更新者ID)},
			};
			bool flgNull = false;
			// Same ownership rule as update: only a connection created here is committed, rolled
			// back or closed by this method.
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.BeginTransaction();
			}

			try
			{
				await dbCon.ExecuteAsync(sb.ToString(), parameters);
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
					dbCon.Close(true);
				}
			}
		}

		public async Task delete(JgyLocationMstModel model, DBCommon? dbCon = null)
		{
			StringBuilder sb = new();
			// Removes the row outright, whatever its 削除フラグ, so it also removes rows that search
			// already hides.
			sb.AppendLine("DELETE FROM 事業場マスタ")
			.AppendLine("WHERE CustomerId = @CustomerId")
			.AppendLine("AND 事業所SEQ = @事業所SEQ")
			.AppendLine("AND 事業場SEQ = @事業場SEQ")
			;
			Dictionary<string, object> parameters = new Dictionary<string, object>
			{
				{"@CustomerId", ToDBString(model.CustomerId)},
				{"@事業所SEQ", ToDBInteger(model.事業所SEQ)},
				{"@事業場SEQ", ToDBInteger(model.事業場SEQ)},
			};
			bool flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
				await dbCon.BeginTransaction();
			}

			try
			{
				await dbCon.ExecuteAsync(sb.ToString(), parameters);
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
					dbCon.Close(true);
				}
			}
		}

        /// <summary>
        /// Picks the record a single-key search is expected to yield. models[1] is the first real
        /// record because getModelList keeps index 0 empty; any further elements are ignored.
        /// </summary>
        public object? getPrimarySearchModel(object[] models, bool none = true)
        {
			if (models.Length > 1)
            {
				return models[1];
            }

			// With zero or one element and none set, no record is returned. With none cleared,
			// index 0 is returned when the array has one, which is the null slot when the array
			// came from getModelList.
			if(none)
            {
				return null;
            }

			return models.Length > 0 ? models[0] : null;
		}

		/// <summary>
		/// Runs search on its own connection and maps the rows. The result is empty when nothing
		/// matches; otherwise it has a null slot 0 followed by one model per row.
		/// </summary>
		public async Task<JgyLocationMstModel[]> searchForModel(JgyLocationMstModel model)
        {
			DataTable dt = await search(model);
			return this.getModelList(dt);
		}

		public JgyLocationMstModel[] getModelList(DataTable dt)
		{
			int idx = 0;
			// result starts with length 0, so a null or row-less table yields a zero-length array,
			// not one holding a null slot.
			JgyLocationMstModel[] result = new JgyLocationMstModel[idx];
			if (dt != null && dt.Rows.Count > 0)
			{
				// Indices run from 1, so table row r lands at result[r+1] and result[0] stays
				// null. For two rows the array grows to length 2 and then 3, ending as [null,
				// row0, row1].
				for (idx = 1; idx <= dt.Rows.Count; idx++)
				{
					Array.Resize(ref result, idx + 1);
					result[idx] = new JgyLocationMstModel();
					// Each column is read by name, so a table lacking one of these columns throws
					// here. The toString, toInt and toDateTime converters turn each cell into the
					// model's type.
					result[idx].CustomerId = toString(dt.Rows[idx - 1]["CustomerId"]);
					result[idx].事業所SEQ = toInt(dt.Rows[idx - 1]["事業所SEQ"]);
					result[idx].事業場SEQ = toInt(dt.Rows[idx - 1]["事業場SEQ"]);
					result[idx].事業場コード = toString(dt.Rows[idx - 1]["事業場コード"]);
					result[idx].事業場名称 = toString(dt.Rows[idx - 1]["事業場名称"]);
					result[idx].事業場カナ名 = toString(dt.Rows[idx - 1]["事業場カナ名"]);
					result[idx].郵便番号 = toString(dt.Rows[idx - 1]["郵便番号"]);
					result[idx].都道府県コード = toString(dt.Rows[idx - 1]["都道府県コード"]);
					result[idx].住所1 = toString(dt.Rows[idx - 1]["住所1"]);
					result[idx].住所2 = toString(dt.Rows[idx - 1]["住所2"]);
					result[idx].住所3 = toString(dt.Rows[idx - 1]["住所3"]);
					result[idx].住所カナ1 = toString(dt.Rows[idx - 1]["住所カナ1"]);
					result[idx].住所カナ2 = toString(dt.Rows[idx - 1]["住所カナ2"]);
					result[idx].住所カナ3 = toString(dt.Rows[idx - 1]["住所カナ3"]);
					result[idx].電話番号 = toString(dt.Rows[idx - 1]["電話番号"]);
					result[idx].FAX番号 = toString(dt.Rows[idx - 1]["FAX番号"]);
					result[idx].代表者氏名 = toString(dt.Rows[idx - 1]["代表者氏名"]);
					result[idx].代表者カナ氏名 = toString(dt.Rows[idx - 1]["代表者カナ氏名"]);
					result[idx].代表者職名 = toString(dt.Rows[idx - 1]["代表者職名"]);
					result[idx].削除フラグ = toString(dt.Rows[idx - 1]["削除フラグ"]);
					result[idx].削除日時 = toDateTime(dt.Rows[idx - 1]["削除日時"]);
					result[idx].削除者ID = toString(dt.Rows[idx - 1]["削除者ID"]);
					result[idx].作成日時 = toDateTime(dt.Rows[idx - 1]["作成日時"]);
					result[idx].作成者ID = toString(dt.Rows[idx - 1]["作成者ID"]);
					result[idx].更新日時 = toDateTime(dt.Rows[idx - 1]["更新日時"]);
					result[idx].更新者ID = toString(dt.Rows[idx - 1]["更新者ID"]);
				}
			}
			return result;
		}
	}
}
