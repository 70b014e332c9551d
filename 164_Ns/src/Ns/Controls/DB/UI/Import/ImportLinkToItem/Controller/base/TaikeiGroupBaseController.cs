/*
 * Reads and writes rows of the 体系グループ table, identified by CustomerId, 事業所SEQ and 体系グループSEQ, and
 * converts query results into TaikeiGroupModel arrays. search opens a connection of its own only
 * when none is passed. update, insert and delete likewise use their own connection when none is
 * passed: they start, commit or roll back, and close their own transaction, and otherwise leave
 * transaction control to the caller. searchForModel passes search's result to getModelList, which
 * fills a 1-based array with slot 0 left empty. getPrimarySearchModel expects that layout and
 * returns index 1 as the first hit.
 */
using Ns.Utility.Provider.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlTypes;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using static Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TaikeiGroupModel;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    /// <summary>
    ///体系グループベースコントローラ
    /// </summary>
    public class TaikeiGroupBaseController
    {
        #region 基本データ操作
        /// <summary>
        /// 指定されたキーで体系グループテーブルを検索する
        /// </summary>
        /// <param name="model">検索キーが設定されたモデル</param>
        /// <param name="dbCon">呼出し元で既にオープンしているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        /// <returns>
        /// 検索結果
        /// ※このメソッドでは何も取得できない場合は空のDataTableを返す。
        /// </returns>
        public async Task<DataTable> search(TaikeiGroupModel model, DBCommon dbCon = null)
        {
        // All three key parts must be set on the model, because the query matches each of them.
        // The ORDER BY casts 体系グループコード to INT so codes sort numerically, e.g. '2' before '10',
        // where plain text order would put '10' first.
        var sb = new StringBuilder();
            // The deleted-row filter compares 削除フラグ with the string '1' and lets NULL through
            // explicitly, since NULL != '1' is not true in SQL and those rows would otherwise be
            // dropped.
            sb.AppendLine("SELECT * FROM 体系グループ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND   事業所SEQ= @事業所SEQ")
              .AppendLine("AND   体系グループSEQ = @体系グループSEQ")
              .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != '1')")
              .AppendLine("ORDER BY")
              .AppendLine("CustomerId")
              .AppendLine(",事業所SEQ")
              .AppendLine(",CAST(体系グループコード AS INT)");
           // Each key is passed as a named parameter matching a placeholder above: the two SEQ
           // values go through ToDBInteger and CustomerId through ToDBString.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@事業所SEQ"    , NsConvert.ToDBInteger(model.事業所SEQ)}
                            ,{"@体系グループSEQ"    , NsConvert.ToDBInteger(model.体系グループSEQ)}
                           };

            // クエリ実行
            var flgNull = false;
            // flgNull marks a connection owned by this call. Only an owned connection is closed in
            // finally, so a caller's open connection stays open after the query.
            if (dbCon == null)
            {
                // コネクションNullの場合は新規で作成
                flgNull = true;
                // Reading needs no transaction, so the owned connection is only opened.
                dbCon = new DBCommon();
                // NsDba.csでDBオープンすると影響が大きいので、DBオープンはコントローラでのみ行う
                await dbCon.Open(false);
            }
        // There is no catch, so query errors pass up unchanged, and finally still closes an owned
        // connection.
        try
        {
            DataTable rtnDt = await dbCon.GetDataAsync(sb.ToString(), parameters);
            // A null from GetDataAsync becomes an empty table, so callers never need a null check,
            // and getModelList maps it to a zero-length array.
            if (rtnDt == null)
            {
                // 取得できない場合は空のDataTableを返却
                rtnDt = new DataTable();
            }
            return rtnDt;
        }
        finally
        {
            // 新規作成の場合はここで閉じる
            if (flgNull == true)
            {
                dbCon.Close();
            }
        }
        }

        /// <summary>
        /// 体系グループを更新する
        /// </summary>
        /// <param name="model">登録する値が設定されたモデル</param>
        /// <param name="dbCon">呼出し元で既にトランザクション開始しているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        public async Task update(TaikeiGroupModel model, DBCommon dbCon = null)
        {
        // All columns except the three key parts are overwritten, including the creation timestamp
        // and creator. The model should therefore start from the stored row, for example one
        // returned by searchForModel, with only the intended fields changed.
        var sb = new StringBuilder();
            // The WHERE clause ignores 削除フラグ, so a row hidden by search can still be updated. A
            // key that matches nothing changes no row and raises no error here, because
            // ExecuteAsync's result is not checked.
            sb.AppendLine("UPDATE 体系グループ SET")
               .AppendLine("体系グループコード = @体系グループコード,")
               .AppendLine("体系グループ名称 = @体系グループ名称,")
               .AppendLine("締日 = @締日,")
               .AppendLine("支払日 = @支払日,")
               .AppendLine("支払月区分 = @支払月区分,")
               .AppendLine("支払休日区分 = @支払休日区分,")
               .AppendLine("月度表示 = @月度表示,")
               .AppendLine("削除フラグ = @削除フラグ,")
               .AppendLine("削除日時 = @削除日時,")
               .AppendLine("削除者ID = @削除者ID,")
               .AppendLine("作成日時 = @作成日時,")
               .AppendLine("作成者ID = @作成者ID,")
               .AppendLine("更新日時 = @更新日時,")
               .AppendLine("更新者ID = @更新者ID")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND 事業所SEQ = @事業所SEQ")
              .AppendLine("AND 体系グループSEQ = @体系グループSEQ");


           // Parameter names must match the placeholders in sb one for one. Fields such as 締日 and
           // 支払日 are passed as strings, and the dates go through ToDBDate.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@事業所SEQ"    , NsConvert.ToDBInteger(model.事業所SEQ)}
                            ,{"@体系グループSEQ"    , NsConvert.ToDBInteger(model.体系グループSEQ)}
                            ,{"@体系グループコード"    , NsConvert.ToDBString(model.体系グループコード)}
                            ,{"@体系グループ名称"    , NsConvert.ToDBString(model.体系グループ名称)}
                            ,{"@締日"    , NsConvert.ToDBString(model.締日)}
                            ,{"@支払日"    , NsConvert.ToDBString(model.支払日)}
                            ,{"@支払月区分"    , NsConvert.ToDBString(model.支払月区分)}
                            ,{"@支払休日区分"    , NsConvert.ToDBString(model.支払休日区分)}
                            ,{"@月度表示"    , NsConvert.ToDBString(model.月度表示)}
                            ,{"@削除フラグ"    , NsConvert.ToDBString(model.削除フラグ)}
                            ,{"@削除日時"    , NsConvert.ToDBDate(model.削除日時)}
                            ,{"@削除者ID"    , NsConvert.ToDBString(model.削除者ID)}
                            ,{"@作成日時"    , NsConvert.ToDBDate(model.作成日時)}
                            ,{"@作成者ID"    , NsConvert.ToDBString(model.作成者ID)}
                            ,{"@更新日時"    , NsConvert.ToDBDate(model.更新日時)}
                            ,{"@更新者ID"    , NsConvert.ToDBString(model.更新者ID)}
                           };


            // クエリ実行
            var flgNull = false;
            // A dbCon supplied by the caller is assumed to be inside a transaction already; this
            // method then neither commits nor rolls back.
            if (dbCon == null)
            {
                // コネクションNullの場合は新規で作成
                flgNull = true;
                // An owned connection goes directly to BeginTransaction, with no separate Open
                // call as in search.
                dbCon = new DBCommon();
                // NsDba.csでDBオープンすると影響が大きいので、DBオープンはコントローラでのみ行う
                await dbCon.BeginTransaction(false);
            }
        try
        {
            // The owned transaction is committed only once the statement has run without throwing.
            // A throw from the commit itself also lands in the catch and triggers a rollback.
            await dbCon.ExecuteAsync(sb.ToString(), parameters);
            // 新規接続時はトランザクションをCommitしておく。
            if (flgNull)
            {
                // Commit
                dbCon.TransCommit();
            }
        }
        catch // 各処理の例外は上位に送る
        {
            // エラーの場合はRollback
            if (flgNull)
            {
                // A caller's transaction is never rolled back here; the rethrow leaves that
                // decision to the caller.
                dbCon.TransRollback();
            }
            throw;
        }
        finally
        {
            // 新規作成の場合はここで閉じる
            if (flgNull == true)
            {
                dbCon.Close();
            }
        }

        }

        /// <summary>
        /// 体系グループを新規に登録する。
        /// </summary>
        /// <param name="model">登録する値が設定されたモデル</param>
        /// <param name="dbCon">呼出し元で既にトランザクション開始しているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        public async Task insert(TaikeiGroupModel model, DBCommon dbCon = null)
        {
        // The column list, the VALUES list and the parameters must stay aligned in order and
        // count, so a new column needs an entry in all three.
        var sb = new StringBuilder();
            // The caller supplies all three key values. No SEQ is generated here, and no check is
            // made for an existing row with the same key.
            sb.AppendLine("INSERT INTO 体系グループ (")
               .AppendLine("CustomerId,")
               .AppendLine("事業所SEQ,")
               .AppendLine("体系グループSEQ,")
               .AppendLine("体系グループコード,")
               .AppendLine("体系グループ名称,")
               .AppendLine("締日,")
               .AppendLine("支払日,")
               .AppendLine("支払月区分,")
               .AppendLine("支払休日区分,")
               .AppendLine("月度表示,")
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
               .AppendLine("@体系グループSEQ,")
               .AppendLine("@体系グループコード,")
               .AppendLine("@体系グループ名称,")
               .AppendLine("@締日,")
               .AppendLine("@支払日,")
               .AppendLine("@支払月区分,")
               .AppendLine("@支払休日区分,")
               .AppendLine("@月度表示,")
               .AppendLine("@削除フラグ,")
               .AppendLine("@削除日時,")
               .AppendLine("@削除者ID,")
               .AppendLine("@作成日時,")
               .AppendLine("@作成者ID,")
               .AppendLine("@更新日時,")
               .AppendLine("@更新者ID")
              .AppendLine(")");


           // This is the same set of parameters as in update, so both dictionaries have to change
           // together when a column is added.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@事業所SEQ"    , NsConvert.ToDBInteger(model.事業所SEQ)}
                            ,{"@体系グループSEQ"    , NsConvert.ToDBInteger(model.体系グループSEQ)}
                            ,{"@体系グループコード"    , NsConvert.ToDBString(model.体系グループコード)}
                            ,{"@体系グループ名称"    , NsConvert.ToDBString(model.体系グループ名称)}
                            ,{"@締日"    , NsConvert.ToDBString(model.締日)}
                            ,{"@支払日"    , NsConvert.ToDBString(model.支払日)}
                            ,{"@支払月区分"    , NsConvert.ToDBString(model.支払月区分)}
                            ,{"@支払休日区分"    , NsConvert.ToDBString(model.支払休日区分)}
                            ,{"@月度表示"    , NsConvert.ToDBString(model.月度表示)}
                            ,{"@削除フラグ"    , NsConvert.ToDBString(model.削除フラグ)}
                            ,{"@削除日時"    , NsConvert.ToDBDate(model.削除日時)}
                            ,{"@削除者ID"    , NsConvert.ToDBString(model.削除者ID)}
                            ,{"@作成日時"    , NsConvert.ToDBDate(model.作成日時)}
                            ,{"@作成者ID"    , NsConvert.ToDBString(model.作成者ID)}
                            ,{"@更新日時"    , NsConvert.ToDBDate(model.更新日時)}
                            ,{"@更新者ID"    , NsConvert.ToDBString(model.更新者ID)}
                           };


            // クエリ実行
            var flgNull = false;
            if (dbCon == null)
            {
                // コネクションNullの場合は新規で作成
                flgNull = true;
                dbCon = new DBCommon();
                // NsDba.csでDBオープンすると影響が大きいので、DBオープンはコントローラでのみ行う
                await dbCon.BeginTransaction(false);
            }
        try
        {
            // Without dbCon the insert commits on its own at once, so it cannot be undone together
            // with other writes; pass a shared dbCon to group them.
            await dbCon.ExecuteAsync(sb.ToString(), parameters);
            // 新規接続時はトランザクションをCommitしておく。
            if (flgNull)
            {
                // Commit
                dbCon.TransCommit();
            }
        }
        catch // 各処理の例外は上位に送る
        {
            // エラーの場合はRollback
            if (flgNull)
            {
                dbCon.TransRollback();
            }
            throw;
        }
        finally
        {
            // 新規作成の場合はここで閉じる
            if (flgNull == true)
            {
                dbCon.Close();
            }
        }

        }

        /// <summary>
        /// 体系グループから指定の体系グループを削除する。
        /// </summary>
        /// <param name="model">対象テーブルのキーが設定されているモデル</param>
        /// <param name="dbCon">呼出し元で既にトランザクション開始しているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        public async Task delete(TaikeiGroupModel model, DBCommon dbCon = null)
        {
        // This is a physical delete: the row is removed whatever its 削除フラグ holds, unlike search,
        // which only hides flagged rows.
        var sb = new StringBuilder();
            sb.AppendLine("DELETE FROM 体系グループ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND 事業所SEQ = @事業所SEQ")
              .AppendLine("AND 体系グループSEQ = @体系グループSEQ");
           // Only the three key parts are used; every other model field is ignored.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@事業所SEQ"    , NsConvert.ToDBInteger(model.事業所SEQ)}
                            ,{"@体系グループSEQ"    , NsConvert.ToDBInteger(model.体系グループSEQ)}
                           };

            // クエリ実行
            var flgNull = false;
            if (dbCon == null)
            {
                // コネクションNullの場合は新規で作成
                flgNull = true;
                dbCon = new DBCommon();
                // NsDba.csでDBオープンすると影響が大きいので、DBオープンはコントローラでのみ行う
                await dbCon.BeginTransaction(false);
            }
        try
        {
            await dbCon.ExecuteAsync(sb.ToString(), parameters);
            // 新規接続時はトランザクションをCommitしておく。
            if (flgNull)
            {
                // Commit
                dbCon.TransCommit();
            }
        }
        catch // 各処理の例外は上位に送る
        {
            // エラーの場合はRollback
            if (flgNull)
            {
                dbCon.TransRollback();
            }
            throw;
        }
        finally
        {
            // 新規作成の場合はここで閉じる
            if (flgNull == true)
            {
                dbCon.Close();
            }
        }

        }

        #endregion
        #region 拡張メソッド

        /// <summary>
        /// 主に画面で使用するメソッド
        /// 複雑かつ共通で使用されるWhere条件で検索を行い、該当するキーを返却する
        /// </summary>
        /// <param name="models">検索結果のキー</param>
        /// <param name="none">キーのリストが空だった時の返却値のフラグ（場面別に使い分ける） true=nullを返却 false=先頭の要素を返却する</param>
        /// <returns></returns>
        public object getPrimarySearchModel(object[] models, bool none = true)
        {
            // 1件以上ヒットした場合は先頭のキーを返却（添字0は未使用）
            if (models.Length > 1) return models[1];
            // This line is reached when the array has at most one slot. For a getModelList result
            // that means no rows, so none = true gives null.
            if (none) return null; // 返却するキーがない場合は、Nullを返却
            // With none = false the caller gets slot 0, or null for an empty array.
            return models.Length > 0 ? models[0] : null;      // nullを許容しない場合は先頭の要素を返却

        }

        /// <summary>
        /// 指定されたキーで体系グループテーブルを検索する
        /// </summary>
        /// <param name="model">検索キーが設定されたモデル</param>
        /// <returns>
        /// 検索結果のモデル配列
        /// </returns>
        public async Task<TaikeiGroupModel[]> searchForModel(TaikeiGroupModel model)
        {
            // No connection is passed, so this always uses a fresh connection of its own and runs
            // outside any transaction the caller holds.
            DataTable rtnDt = await search(model);
            // The returned array is 1-based: its Length is the row count plus one, or 0 when
            // nothing matched.
            return getModelList(rtnDt);
        }

        /// <summary>
        /// テーブルのデータをモデル配列に返却
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public TaikeiGroupModel[] getModelList(DataTable dt)
        {
            // idx first sizes an empty array, then runs from 1 so that table row idx - 1 is stored
            // in slot idx.
            int idx = 0;
            TaikeiGroupModel[] rtn = new TaikeiGroupModel[idx];
            // A null or empty table leaves the zero-length array as the result.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Example with 2 rows: idx 1 grows the array to length 2 and fills slot 1 from row
                // 0. idx 2 grows it to length 3 and fills slot 2 from row 1. Slot 0 stays null.
                for (idx = 1; idx <= dt.Rows.Count; idx++)
                {
                    // Array.Resize makes a new array one slot larger and copies the earlier
                    // elements into it on each pass.
                    Array.Resize(ref rtn, idx + 1);
                    rtn[idx] = new TaikeiGroupModel();
                    // Columns are read by name from the SELECT * row, so a column missing from the
                    // table makes the DataRow indexer throw.
                    rtn[idx].CustomerId = NsConvert.toString(dt.Rows[idx - 1]["CustomerId"]);
                        // The SEQ fields go through NsConvert.toInt and the dates through
                        // toDateTime, while the remaining fields, such as 締日 and 支払日, are kept as
                        // strings.
                        rtn[idx].事業所SEQ = NsConvert.toInt(dt.Rows[idx - 1]["事業所SEQ"]);
                        rtn[idx].体系グループSEQ = NsConvert.toInt(dt.Rows[idx - 1]["体系グループSEQ"]);
                    rtn[idx].体系グループコード = NsConvert.toString(dt.Rows[idx - 1]["体系グループコード"]);
                    rtn[idx].体系グループ名称 = NsConvert.toString(dt.Rows[idx - 1]["体系グループ名称"]);
                    rtn[idx].締日 = NsConvert.toString(dt.Rows[idx - 1]["締日"]);
                    rtn[idx].支払日 = NsConvert.toString(dt.Rows[idx - 1]["支払日"]);
                    rtn[idx].支払月区分 = NsConvert.toString(dt.Rows[idx - 1]["支払月区分"]);
                    rtn[idx].支払休日区分 = NsConvert.toString(dt.Rows[idx - 1]["支払休日区分"]);
                    rtn[idx].月度表示 = NsConvert.toString(dt.Rows[idx - 1]["月度表示"]);
                    rtn[idx].削除フラグ = NsConvert.toString(dt.Rows[idx - 1]["削除フラグ"]);
                    rtn[idx].削除日時 = NsConvert.toDateTime(dt.Rows[idx - 1]["削除日時"]);
                    rtn[idx].削除者ID = NsConvert.toString(dt.Rows[idx - 1]["削除者ID"]);
                    rtn[idx].作成日時 = NsConvert.toDateTime(dt.Rows[idx - 1]["作成日時"]);
                    rtn[idx].作成者ID = NsConvert.toString(dt.Rows[idx - 1]["作成者ID"]);
                    rtn[idx].更新日時 = NsConvert.toDateTime(dt.Rows[idx - 1]["更新日時"]);
                    rtn[idx].更新者ID = NsConvert.toString(dt.Rows[idx - 1]["更新者ID"]);
                }
            }
            // Any loop over the result has to start at index 1, because slot 0 is always null when
            // rows were read.
            return rtn;
        }

        #endregion

    }
}
