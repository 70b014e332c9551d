/*
 * Reads and writes rows of 事業所所定労働マスタ, keyed by CustomerId, 事業所SEQ and 所定労働SEQ, binding values
 * from a JgySyoteiMstModel through NsConvert parameters. Each data method takes an optional
 * DBCommon. When one is passed, the caller owns opening, the transaction and closing. When it is
 * omitted, the method creates its own connection, opens it (search) or begins a transaction
 * (writes), commits or rolls back, and closes it in finally. searchForModel chains search into
 * getModelList, which returns an array with the first row at index 1 and slot 0 left null.
 * getPrimarySearchModel reads slot 1 of such an array as the first row.
 */
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using Ns.Utility.Provider.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    /// <summary>
    /// 事業所所定労働マスタ
    /// </summary>
    public class JgySyoteiMstBaseController
    {
        #region 共通メソッド

        /// <summary>
        /// 事業所所定労働マスタを取得する
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="dbCon">DB接続プロパティ</param>
        /// <returns></returns>
        public async Task<DataTable> search(JgySyoteiMstModel model, DBCommon? dbCon = null)
        {
            // SQL生成
            var sb = new StringBuilder();
            // Filters on all three key columns, but the result is sorted by 所定労働コード rather than by
            // 所定労働SEQ.
            sb.AppendLine("SELECT * FROM 事業所所定労働マスタ");
            sb.AppendLine("WHERE CustomerId = @CustomerId");
            sb.AppendLine("AND   事業所SEQ= @事業所SEQ");
            sb.AppendLine("AND   所定労働SEQ = @所定労働SEQ");
            // Rows whose 削除フラグ is NULL or anything but 1 count as live. The IS NULL test is needed
            // because NULL != 1 is not true in SQL, so without it rows with no flag would be
            // dropped.
            sb.AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)");
            sb.AppendLine("ORDER BY");
            sb.AppendLine("CustomerId");
            sb.AppendLine(",事業所SEQ");
            sb.AppendLine(",所定労働コード");

            // パラメータ生成
            var parameters = new Dictionary<string, object>
            {
                { "@CustomerId",  NsConvert.ToDBString(model.CustomerId)  },
            { "@事業所SEQ",  NsConvert.ToDBInteger(model.事業所SEQ)  },
            { "@所定労働SEQ",  NsConvert.ToDBInteger(model.所定労働SEQ)  }
        };
            // flgNull records whether this call created the connection. Only then is it closed
            // here, so a caller-supplied connection stays open for further calls.
            bool flgNull = false;
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open(false);
            }
            try
            {
                var dt = await dbCon.GetDataAsync(sb.ToString(), parameters);
                // A null result is replaced with an empty table, so callers such as getModelList
                // always receive a DataTable.
                return dt ?? new DataTable();
            }
            finally
            {
                if (flgNull)
                {
                    // Runs after the return value is computed and also when an exception escapes,
                    // so a connection created here is closed on every path.
                    dbCon.Close(true);
                }
            }
        }

        /// <summary>
        /// 事業所所定労働マスタを更新する
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="dbCon">DB接続プロパティ</param>
        /// <returns></returns>
        public async Task update(JgySyoteiMstModel model, DBCommon? dbCon = null)
        {
            // SQL生成
            var sb = new StringBuilder();
            // Every non-key column is overwritten from the model, including 作成日時 and 作成者ID. Fields
            // left unset on the model are written as whatever NsConvert produces for them, so pass
            // a fully loaded model (for example one from searchForModel). The three key columns
            // only select the row and are never changed.
            sb.AppendLine("UPDATE 事業所所定労働マスタ SET");
            sb.AppendLine("所定労働コード = @所定労働コード,");
            sb.AppendLine("所定労働名称 = @所定労働名称,");
            sb.AppendLine("所定労働起算月度 = @所定労働起算月度,");
            sb.AppendLine("所定労働起算日付 = @所定労働起算日付,");
            sb.AppendLine("法定休日曜日 = @法定休日曜日,");
            sb.AppendLine("所定休日曜日 = @所定休日曜日,");
            sb.AppendLine("年間休日数 = @年間休日数,");
            sb.AppendLine("一日所定時間 = @一日所定時間,");
            sb.AppendLine("削除フラグ = @削除フラグ,");
            sb.AppendLine("削除日時 = @削除日時,");
            sb.AppendLine("削除者ID = @削除者ID,");
            sb.AppendLine("作成日時 = @作成日時,");
            sb.AppendLine("作成者ID = @作成者ID,");
            sb.AppendLine("更新日時 = @更新日時,");
            sb.AppendLine("更新者ID = @更新者ID");
            // If no row matches the key, nothing changes and nothing reports it, since the
            // ExecuteAsync result is discarded.
            sb.AppendLine("WHERE CustomerId = @CustomerId");
            sb.AppendLine("AND 事業所SEQ = @事業所SEQ");
            sb.AppendLine("AND 所定労働SEQ = @所定労働SEQ");

            // パラメータ生成
            var parameters = new Dictionary<string, object>
            {
                { "@CustomerId",  NsConvert.ToDBString(model.CustomerId)  },
                { "@事業所SEQ",  NsConvert.ToDBInteger(model.事業所SEQ)  },
                { "@所定労働SEQ",  NsConvert.ToDBInteger(model.所定労働SEQ)  },
                { "@所定労働コード",  NsConvert.ToDBString(model.所定労働コード)  },
                { "@所定労働名称",  NsConvert.ToDBString(model.所定労働名称)  },
                { "@所定労働起算月度",  NsConvert.ToDBString(model.所定労働起算月度)  },
                { "@所定労働起算日付",  NsConvert.ToDBString(model.所定労働起算日付)  },
                { "@法定休日曜日",  NsConvert.ToDBString(model.法定休日曜日)  },
                { "@所定休日曜日",  NsConvert.ToDBString(model.所定休日曜日)  },
                { "@年間休日数",  NsConvert.ToDBInteger(model.年間休日数)  },
                { "@一日所定時間",  NsConvert.ToDBInteger(model.一日所定時間)  },
                { "@削除フラグ",  NsConvert.ToDBString(model.削除フラグ)  },
                { "@削除日時",  NsConvert.ToDBDate(model.削除日時)  },
                { "@削除者ID",  NsConvert.ToDBString(model.削除者ID)  },
                { "@作成日時",  NsConvert.ToDBDate(model.作成日時)  },
                { "@作成者ID",  NsConvert.ToDBString(model.作成者ID)  },
                { "@更新日時",  NsConvert.ToDBDate(model.更新日時)  },
                { "@更新者ID",  NsConvert.ToDBString(model.更新者ID)  }
            };
            bool flgNull = false;
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                // Only a connection created here gets a transaction from this method, so the
                // single statement is committed or rolled back here. With a caller's DBCommon,
                // transaction control stays with the caller.
                await dbCon.BeginTransaction(false);
            }
            try
            {
                await dbCon.ExecuteAsync(sb.ToString(), parameters);
                if (flgNull)
                {
                    // Commits only a transaction begun in this call; with a supplied connection
                    // the caller decides when to commit.
                    dbCon.TransCommit();
                }
            }
            catch
            {
                if (flgNull)
                {
                    // The catch block runs before finally, so the rollback happens while the
                    // connection is still open. throw; then rethrows the original exception with
                    // its stack intact.
                    dbCon.TransRollback();
                }
                throw;
            }
            finally
            {
                if (flgNull)
                {
                    // Closing happens after commit or rollback, whichever path was taken.
                    dbCon.Close(true);
                }
            }
        }

        /// <summary>
        /// 事業所所定労働マスタを挿入する
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="dbCon">DB接続プロパティ</param>
        /// <returns></returns>
        public async Task insert(JgySyoteiMstModel model, DBCommon? dbCon = null)
        {
            // SQL生成
            var sb = new StringBuilder();
            // The column list and the VALUES list pair up by position, and each @ name needs a
            // matching key in parameters. Adding a column therefore means adding it at the same
            // place in both lists and adding its parameter.
            sb.AppendLine("INSERT INTO 事業所所定労働マスタ (");
            sb.AppendLine("CustomerId,");
            sb.AppendLine("事業所SEQ,");
            sb.AppendLine("所定労働SEQ,");
            sb.AppendLine("所定労働コード,");
            sb.AppendLine("所定労働名称,");
            sb.AppendLine("所定労働起算月度,");
            sb.AppendLine("所定労働起算日付,");
            sb.AppendLine("法定休日曜日,");
            sb.AppendLine("所定休日曜日,");
            sb.AppendLine("年間休日数,");
            sb.AppendLine("一日所定時間,");
            sb.AppendLine("削除フラグ,");
            sb.AppendLine("削除日時,");
            sb.AppendLine("削除者ID,");
            sb.AppendLine("作成日時,");
            sb.AppendLine("作成者ID,");
            sb.AppendLine("更新日時,");
            sb.AppendLine("更新者ID");
            sb.AppendLine(") VALUES (");
            sb.AppendLine("@CustomerId,");
            sb.AppendLine("@事業所SEQ,");
            sb.AppendLine("@所定労働SEQ,");
            sb.AppendLine("@所定労働コード,");
            sb.AppendLine("@所定労働名称,");
            sb.AppendLine("@所定労働起算月度,");
            sb.AppendLine("@所定労働起算日付,");
            sb.AppendLine("@法定休日曜日,");
            sb.AppendLine("@所定休日曜日,");
            sb.AppendLine("@年間休日数,");
            sb.AppendLine("@一日所定時間,");
            sb.AppendLine("@削除フラグ,");
            sb.AppendLine("@削除日時,");
            sb.AppendLine("@削除者ID,");
            sb.AppendLine("@作成日時,");
            sb.AppendLine("@作成者ID,");
            sb.AppendLine("@更新日時,");
            sb.AppendLine("@更新者ID");
            sb.AppendLine(")");

            // パラメータ生成
            var parameters = new Dictionary<string, object>
            {
                { "@CustomerId",  NsConvert.ToDBString(model.CustomerId)  },
                { "@事業所SEQ",  NsConvert.ToDBInteger(model.事業所SEQ)  },
                { "@所定労働SEQ",  NsConvert.ToDBInteger(model.所定労働SEQ)  },
                { "@所定労働コード",  NsConvert.ToDBString(model.所定労働コード)  },
                { "@所定労働名称",  NsConvert.ToDBString(model.所定労働名称)  },
                { "@所定労働起算月度",  NsConvert.ToDBString(model.所定労働起算月度)  },
                { "@所定労働起算日付",  NsConvert.ToDBString(model.所定労働起算日付)  },
                { "@法定休日曜日",  NsConvert.ToDBString(model.法定休日曜日)  },
                { "@所定休日曜日",  NsConvert.ToDBString(model.所定休日曜日)  },
                { "@年間休日数",  NsConvert.ToDBInteger(model.年間休日数)  },
                { "@一日所定時間",  NsConvert.ToDBInteger(model.一日所定時間)  },
                { "@削除フラグ",  NsConvert.ToDBString(model.削除フラグ)  },
                { "@削除日時",  NsConvert.ToDBDate(model.削除日時)  },
                { "@削除者ID",  NsConvert.ToDBString(model.削除者ID)  },
                { "@作成日時",  NsConvert.ToDBDate(model.作成日時)  },
                { "@作成者ID",  NsConvert.ToDBString(model.作成者ID)  },
                { "@更新日時",  NsConvert.ToDBDate(model.更新日時)  },
                { "@更新者ID",  NsConvert.ToDBString(model.更新者ID)  }
            };
            bool flgNull = false;
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                // Same ownership pattern as update: only a connection created here is given a
                // transaction, committed, rolled back and closed by this method.
                await dbCon.BeginTransaction(false);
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
        /// 事業所所定労働マスタを削除する
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="dbCon">DB接続プロパティ</param>
        /// <returns></returns>
        public async Task delete(JgySyoteiMstModel model, DBCommon? dbCon = null)
        {
            // SQL生成
            var sb = new StringBuilder();
            // Removes the row outright instead of setting 削除フラグ. Afterwards the row cannot be read
            // at all, whereas a row flagged with 1 is only hidden by search's filter.
            sb.AppendLine("DELETE FROM 事業所所定労働マスタ");
            sb.AppendLine("WHERE CustomerId = @CustomerId");
            sb.AppendLine("AND 事業所SEQ = @事業所SEQ");
            sb.AppendLine("AND 所定労働SEQ = @所定労働SEQ");

            // パラメータ生成
            var parameters = new Dictionary<string, object>
            {
                { "@CustomerId",  NsConvert.ToDBString(model.CustomerId)  },
            { "@事業所SEQ",  NsConvert.ToDBInteger(model.事業所SEQ)  },
            { "@所定労働SEQ",  NsConvert.ToDBInteger(model.所定労働SEQ)  }
        };
            bool flgNull = false;
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                // Same ownership pattern as update and insert; with a caller's DBCommon, the
                // delete joins whatever transaction the caller has open.
                await dbCon.BeginTransaction(false);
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
        /// プライマリ検索条件を取得する
        /// </summary>
        /// <param name="models">モデル</param>
        /// <param name="none">Noneの有無</param>
        /// <returns></returns>
        public object? getPrimarySearchModel(object[] models, bool none = true)
        {
            // Arrays from getModelList hold the first row at index 1, so a length above 1 means at
            // least one row was found. For example, with three rows the length is 4 and models[1]
            // is returned.
            if (models.Length > 1)
            {
                return models[1];
            }
            else
            {
                // With none set, an empty result yields null. Otherwise models[0] is returned
                // when the array has one, which from getModelList is the null placeholder.
                if (none)
                {
                    return null;
                }
                else
                {
                    return models.Length > 0 ? models[0] : null;
                }
            }
        }

        /// <summary>
        /// 事業所所定労働マスタを取得する
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns></returns>
        public async Task<JgySyoteiMstModel[]> searchForModel(JgySyoteiMstModel model)
        {
            // Calls search without a connection, so this query always runs on a connection that
            // search opens and closes itself.
            var dt = await search(model);
            return getModelList(dt);
        }

        /// <summary>
        /// 事業所所定労働マスタモデル型配列を取得する
        /// </summary>
        /// <param name="dt">データテーブル</param>
        /// <returns></returns>
        public JgySyoteiMstModel[] getModelList(DataTable dt)
        {
            int i = 0;
            // Starts as a zero-length array, which is what comes back when dt is null or has no
            // rows.
            var retModel = new JgySyoteiMstModel[i];
            if (dt != null && dt.Rows.Count > 0)
            {
                // i runs from 1 to the row count and reads row i - 1, so each model lands one slot
                // above its row and slot 0 is never assigned. With two rows the array grows to
                // length 2, then 3, ending as {null, row0, row1}.
                for (i = 1; i <= dt.Rows.Count; i++)
                {
                    // Array.Resize allocates a new array and copies into it on every row, growing
                    // the array by one each time.
                    Array.Resize(ref retModel, i + 1);
                    retModel[i] = new JgySyoteiMstModel();
                    // Columns are read by name, so a DataTable lacking any of them makes the
                    // indexer throw. search uses SELECT *, which supplies every one.
                    retModel[i].CustomerId = NsConvert.toString(dt.Rows[i - 1]["CustomerId"]);
                    retModel[i].事業所SEQ = NsConvert.toInt(dt.Rows[i - 1]["事業所SEQ"]);
                    retModel[i].所定労働SEQ = NsConvert.toInt(dt.Rows[i - 1]["所定労働SEQ"]);
                    retModel[i].所定労働コード = NsConvert.toString(dt.Rows[i - 1]["所定労働コード"]);
                    retModel[i].所定労働名称 = NsConvert.toString(dt.Rows[i - 1]["所定労働名称"]);
                    retModel[i].所定労働起算月度 = NsConvert.toString(dt.Rows[i - 1]["所定労働起算月度"]);
                    retModel[i].所定労働起算日付 = NsConvert.toString(dt.Rows[i - 1]["所定労働起算日付"]);
                    retModel[i].法定休日曜日 = NsConvert.toString(dt.Rows[i - 1]["法定休日曜日"]);
                    retModel[i].所定休日曜日 = NsConvert.toString(dt.Rows[i - 1]["所定休日曜日"]);
                    retModel[i].年間休日数 = NsConvert.toInt(dt.Rows[i - 1]["年間休日数"]);
                    retModel[i].一日所定時間 = NsConvert.toInt(dt.Rows[i - 1]["一日所定時間"]);
                    retModel[i].削除フラグ = NsConvert.toString(dt.Rows[i - 1]["削除フラグ"]);
                    retModel[i].削除日時 = NsConvert.toDateTime(dt.Rows[i - 1]["削除日時"], "D");
                    retModel[i].削除者ID = NsConvert.toString(dt.Rows[i - 1]["削除者ID"]);
                    retModel[i].作成日時 = NsConvert.toDateTime(dt.Rows[i - 1]["作成日時"], "D");
                    retModel[i].作成者ID = NsConvert.toString(dt.Rows[i - 1]["作成者ID"]);
                    retModel[i].更新日時 = NsConvert.toDateTime(dt.Rows[i - 1]["更新日時"], "D");
                    retModel[i].更新者ID = NsConvert.toString(dt.Rows[i - 1]["更新者ID"]);
                }
            }
            // Length is the row count plus one when rows exist, or zero when none do. Callers
            // iterating the result must skip the null at index 0.
            return retModel;
        }

        #endregion 共通メソッド
    }
}
