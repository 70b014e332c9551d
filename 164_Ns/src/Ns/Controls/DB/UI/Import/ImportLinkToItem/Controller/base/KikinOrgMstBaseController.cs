/*
 * Reads and writes rows of the 基金団体マスタ table, identified by CustomerId and 基金団体SEQ, and turns
 * query results into model arrays. search, update, insert and delete each build a parameterized
 * SQL statement from a KikinOrgMstModel and run it on a DBCommon connection. When the caller
 * passes no connection, the method creates its own, commits or rolls back its own transaction for
 * writes, and closes the connection before returning. searchForModel passes search's result to
 * getModelList, which builds a 1-based array with slot 0 left empty. getPrimarySearchModel relies
 * on that layout and takes index 1 as the first hit.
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
using static Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.KikinOrgMstModel;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    /// <summary>
    ///基金団体マスタベースコントローラ
    /// </summary>
    public class KikinOrgMstBaseController
    {
        #region 基本データ操作
        /// <summary>
        /// 指定されたキーで基金団体マスタテーブルを検索する
        /// </summary>
        /// <param name="model">検索キーが設定されたモデル</param>
        /// <param name="dbCon">呼出し元で既にオープンしているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        /// <returns>
        /// 検索結果
        /// ※このメソッドでは何も取得できない場合は空のDataTableを返す。
        /// </returns>
        public async Task<DataTable> search(KikinOrgMstModel model, DBCommon dbCon = null)
        {
        // The query matches the full two-part key, so it returns at most one row when that key is
        // unique in the table; the ORDER BY only fixes the order when more than one row matches.
        var sb = new StringBuilder();
            // Rows whose 削除フラグ is 1 are treated as deleted and hidden. A NULL flag is tested
            // separately because NULL != 1 is not true in SQL, so without the IS NULL branch rows
            // with no flag would be dropped as well.
            sb.AppendLine("SELECT * FROM 基金団体マスタ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND   基金団体SEQ = @基金団体SEQ")
              .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
              .AppendLine("ORDER BY")
              .AppendLine("CustomerId")
              .AppendLine(",基金団体SEQ");
           // Values are passed as named parameters rather than being pasted into the SQL text.
           // Each name here must match a placeholder in sb, and NsConvert turns the model values
           // into the form handed to the database.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@基金団体SEQ"    , NsConvert.ToDBInteger(model.基金団体SEQ)}
                           };

            // クエリ実行
            var flgNull = false;
            // flgNull records whether this call owns the connection. Every cleanup step below
            // checks it, so a connection passed in by the caller is never closed here.
            if (dbCon == null)
            {
                // コネクションNullの場合は新規で作成
                flgNull = true;
                // A read needs only an open connection, so this path calls Open and starts no
                // transaction, unlike the write methods.
                dbCon = new DBCommon();
                // NsDba.csでDBオープンすると影響が大きいので、DBオープンはコントローラでのみ行う
                await dbCon.Open(false);
            }
        // There is no catch here, so an exception from the query passes straight up, and finally
        // still closes a connection this call opened.
        try
        {
            DataTable rtnDt = await dbCon.GetDataAsync(sb.ToString(), parameters);
            // Callers always get a non-null result: when GetDataAsync yields null, an empty table
            // with no rows is returned instead, which getModelList then maps to a zero-length
            // array.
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
                // This runs after the return value has been computed, so the DataTable handed back
                // is already filled before the owned connection is closed.
                dbCon.Close();
            }
        }
        }

        /// <summary>
        /// 基金団体マスタを更新する
        /// </summary>
        /// <param name="model">登録する値が設定されたモデル</param>
        /// <param name="dbCon">呼出し元で既にトランザクション開始しているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        public async Task update(KikinOrgMstModel model, DBCommon dbCon = null)
        {
        // Every non-key column is written, including 作成日時 and 作成者ID. The model must therefore
        // carry the row's current values for any column that should stay unchanged, for example by
        // loading it with searchForModel first and editing only the fields to change.
        var sb = new StringBuilder();
            // The WHERE clause uses only CustomerId and 基金団体SEQ with no 削除フラグ filter, so a row
            // that search hides as deleted is still updated here. A key that matches no row
            // updates nothing, and ExecuteAsync's result is not inspected.
            sb.AppendLine("UPDATE 基金団体マスタ SET")
               .AppendLine("基金団体コード = @基金団体コード,")
               .AppendLine("基金団体名称 = @基金団体名称,")
               .AppendLine("基金番号 = @基金番号,")
               .AppendLine("都道府県コード = @都道府県コード,")
               .AppendLine("郵便番号 = @郵便番号,")
               .AppendLine("住所1 = @住所1,")
               .AppendLine("住所2 = @住所2,")
               .AppendLine("住所3 = @住所3,")
               .AppendLine("電話番号 = @電話番号,")
               .AppendLine("FAX番号 = @FAX番号,")
               .AppendLine("厚年料率設定区分 = @厚年料率設定区分,")
               .AppendLine("六五歳以上設定区分 = @六五歳以上設定区分,")
               .AppendLine("賞与設定区分 = @賞与設定区分,")
               .AppendLine("基金料率パターンSEQ = @基金料率パターンSEQ,")
               .AppendLine("削除フラグ = @削除フラグ,")
               .AppendLine("削除日時 = @削除日時,")
               .AppendLine("削除者ID = @削除者ID,")
               .AppendLine("作成日時 = @作成日時,")
               .AppendLine("作成者ID = @作成者ID,")
               .AppendLine("更新日時 = @更新日時,")
               .AppendLine("更新者ID = @更新者ID")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND 基金団体SEQ = @基金団体SEQ");


           // Key parameters feed the WHERE clause and the rest feed SET. The SEQ values go through
           // ToDBInteger, the three dates through ToDBDate, and every other field as a string.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@基金団体SEQ"    , NsConvert.ToDBInteger(model.基金団体SEQ)}
                            ,{"@基金団体コード"    , NsConvert.ToDBString(model.基金団体コード)}
                            ,{"@基金団体名称"    , NsConvert.ToDBString(model.基金団体名称)}
                            ,{"@基金番号"    , NsConvert.ToDBString(model.基金番号)}
                            ,{"@都道府県コード"    , NsConvert.ToDBString(model.都道府県コード)}
                            ,{"@郵便番号"    , NsConvert.ToDBString(model.郵便番号)}
                            ,{"@住所1"    , NsConvert.ToDBString(model.住所1)}
                            ,{"@住所2"    , NsConvert.ToDBString(model.住所2)}
                            ,{"@住所3"    , NsConvert.ToDBString(model.住所3)}
                            ,{"@電話番号"    , NsConvert.ToDBString(model.電話番号)}
                            ,{"@FAX番号"    , NsConvert.ToDBString(model.FAX番号)}
                            ,{"@厚年料率設定区分"    , NsConvert.ToDBString(model.厚年料率設定区分)}
                            ,{"@六五歳以上設定区分"    , NsConvert.ToDBString(model.六五歳以上設定区分)}
                            ,{"@賞与設定区分"    , NsConvert.ToDBString(model.賞与設定区分)}
                            ,{"@基金料率パターンSEQ"    , NsConvert.ToDBInteger(model.基金料率パターンSEQ)}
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
            // A dbCon supplied by the caller is expected to already be inside a transaction. This
            // method then neither commits nor rolls back, and the caller decides the outcome of
            // the whole unit of work.
            if (dbCon == null)
            {
                // コネクションNullの場合は新規で作成
                flgNull = true;
                // The owned connection goes straight to BeginTransaction with no separate Open
                // call, unlike search.
                dbCon = new DBCommon();
                // NsDba.csでDBオープンすると影響が大きいので、DBオープンはコントローラでのみ行う
                await dbCon.BeginTransaction(false);
            }
        try
        {
            // The owned transaction is committed only after ExecuteAsync finishes without
            // throwing. If the commit itself throws, the catch below rolls back the owned
            // transaction and rethrows.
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
                // Only the transaction this method started is rolled back; a caller's transaction
                // is left for the caller to roll back.
                dbCon.TransRollback();
            }
            // A bare throw rethrows the original exception with its stack trace intact.
            throw;
        }
        finally
        {
            // 新規作成の場合はここで閉じる
            if (flgNull == true)
            {
                // The close runs on both the success path and the failure path, after commit or
                // rollback has already run.
                dbCon.Close();
            }
        }

        }

        /// <summary>
        /// 基金団体マスタを新規に登録する。
        /// </summary>
        /// <param name="model">登録する値が設定されたモデル</param>
        /// <param name="dbCon">呼出し元で既にトランザクション開始しているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        public async Task insert(KikinOrgMstModel model, DBCommon dbCon = null)
        {
        // The column list, the VALUES list and the parameters dictionary must stay in the same
        // order and count, so a new column needs an entry in all three.
        var sb = new StringBuilder();
            // The key columns come from the model as set by the caller. Nothing here generates a
            // new 基金団体SEQ or checks first for an existing row with the same key.
            sb.AppendLine("INSERT INTO 基金団体マスタ (")
               .AppendLine("CustomerId,")
               .AppendLine("基金団体SEQ,")
               .AppendLine("基金団体コード,")
               .AppendLine("基金団体名称,")
               .AppendLine("基金番号,")
               .AppendLine("都道府県コード,")
               .AppendLine("郵便番号,")
               .AppendLine("住所1,")
               .AppendLine("住所2,")
               .AppendLine("住所3,")
               .AppendLine("電話番号,")
               .AppendLine("FAX番号,")
               .AppendLine("厚年料率設定区分,")
               .AppendLine("六五歳以上設定区分,")
               .AppendLine("賞与設定区分,")
               .AppendLine("基金料率パターンSEQ,")
               .AppendLine("削除フラグ,")
               .AppendLine("削除日時,")
               .AppendLine("削除者ID,")
               .AppendLine("作成日時,")
               .AppendLine("作成者ID,")
               .AppendLine("更新日時,")
               .AppendLine("更新者ID")
              .AppendLine(") VALUES (")
               .AppendLine("@CustomerId,")
               .AppendLine("@基金団体SEQ,")
               .AppendLine("@基金団体コード,")
               .AppendLine("@基金団体名称,")
               .AppendLine("@基金番号,")
               .AppendLine("@都道府県コード,")
               .AppendLine("@郵便番号,")
               .AppendLine("@住所1,")
               .AppendLine("@住所2,")
               .AppendLine("@住所3,")
               .AppendLine("@電話番号,")
               .AppendLine("@FAX番号,")
               .AppendLine("@厚年料率設定区分,")
               .AppendLine("@六五歳以上設定区分,")
               .AppendLine("@賞与設定区分,")
               .AppendLine("@基金料率パターンSEQ,")
               .AppendLine("@削除フラグ,")
               .AppendLine("@削除日時,")
               .AppendLine("@削除者ID,")
               .AppendLine("@作成日時,")
               .AppendLine("@作成者ID,")
               .AppendLine("@更新日時,")
               .AppendLine("@更新者ID")
              .AppendLine(")");


           // This dictionary is identical to the one in update, so the two have to be changed
           // together when a column is added or renamed.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@基金団体SEQ"    , NsConvert.ToDBInteger(model.基金団体SEQ)}
                            ,{"@基金団体コード"    , NsConvert.ToDBString(model.基金団体コード)}
                            ,{"@基金団体名称"    , NsConvert.ToDBString(model.基金団体名称)}
                            ,{"@基金番号"    , NsConvert.ToDBString(model.基金番号)}
                            ,{"@都道府県コード"    , NsConvert.ToDBString(model.都道府県コード)}
                            ,{"@郵便番号"    , NsConvert.ToDBString(model.郵便番号)}
                            ,{"@住所1"    , NsConvert.ToDBString(model.住所1)}
                            ,{"@住所2"    , NsConvert.ToDBString(model.住所2)}
                            ,{"@住所3"    , NsConvert.ToDBString(model.住所3)}
                            ,{"@電話番号"    , NsConvert.ToDBString(model.電話番号)}
                            ,{"@FAX番号"    , NsConvert.ToDBString(model.FAX番号)}
                            ,{"@厚年料率設定区分"    , NsConvert.ToDBString(model.厚年料率設定区分)}
                            ,{"@六五歳以上設定区分"    , NsConvert.ToDBString(model.六五歳以上設定区分)}
                            ,{"@賞与設定区分"    , NsConvert.ToDBString(model.賞与設定区分)}
                            ,{"@基金料率パターンSEQ"    , NsConvert.ToDBInteger(model.基金料率パターンSEQ)}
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
            // The same ownership rule as update applies: when the caller passes a connection,
            // committing and rolling back are the caller's job.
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
            // With an owned connection this insert runs in its own transaction and is committed at
            // once, so it cannot later be undone together with other writes. Pass dbCon to group
            // it with them.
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
        /// 基金団体マスタから指定の基金団体マスタを削除する。
        /// </summary>
        /// <param name="model">対象テーブルのキーが設定されているモデル</param>
        /// <param name="dbCon">呼出し元で既にトランザクション開始しているDBコネクション。Nullの場合は新規でコネクションが作成される。</param>
        public async Task delete(KikinOrgMstModel model, DBCommon dbCon = null)
        {
        // This is a physical delete: the row is removed outright rather than having 削除フラグ set, and
        // it matches whatever that flag holds.
        var sb = new StringBuilder();
            sb.AppendLine("DELETE FROM 基金団体マスタ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND 基金団体SEQ = @基金団体SEQ");
           // Only the two key values are needed; all other model fields are ignored here.
           var parameters = new Dictionary<string, object>{
                            {"@CustomerId"       , NsConvert.ToDBString(model.CustomerId)}
                            ,{"@基金団体SEQ"    , NsConvert.ToDBInteger(model.基金団体SEQ)}
                           };

            // クエリ実行
            var flgNull = false;
            // With an owned connection the delete is committed at once; pass dbCon to make it part
            // of a larger transaction.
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
            // This line is reached only when the array has one slot or none. For a getModelList
            // result that means no rows matched, so with none = true the caller gets null.
            if (none) return null; // 返却するキーがない場合は、Nullを返却
            // With none = false the caller gets slot 0 when the array has one. For an array from
            // getModelList, that slot is never filled.
            return models.Length > 0 ? models[0] : null;      // nullを許容しない場合は先頭の要素を返却

        }

        /// <summary>
        /// 指定されたキーで基金団体マスタテーブルを検索する
        /// </summary>
        /// <param name="model">検索キーが設定されたモデル</param>
        /// <returns>
        /// 検索結果のモデル配列
        /// </returns>
        public async Task<KikinOrgMstModel[]> searchForModel(KikinOrgMstModel model)
        {
            // search is called without a connection, so each call opens and closes its own
            // connection and runs outside any transaction the caller holds.
            DataTable rtnDt = await search(model);
            // The result uses getModelList's 1-based layout: the first model is at index 1, and
            // Length is one more than the row count, or 0 when nothing matched.
            return getModelList(rtnDt);
        }

        /// <summary>
        /// テーブルのデータをモデル配列に返却
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public KikinOrgMstModel[] getModelList(DataTable dt)
        {
            // idx does double duty: it starts at 0 to size an empty array, then counts rows from 1
            // so that row idx - 1 of the table lands in array slot idx.
            int idx = 0;
            KikinOrgMstModel[] rtn = new KikinOrgMstModel[idx];
            // A null or empty table returns the zero-length array. getPrimarySearchModel treats
            // both a zero-length array and a one-slot array as no hit.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Example with 3 rows: the loop runs for idx 1, 2 and 3, growing the array to
                // lengths 2, 3 and 4. Rows 0, 1 and 2 land in slots 1, 2 and 3, and slot 0 stays
                // null.
                for (idx = 1; idx <= dt.Rows.Count; idx++)
                {
                    // Array.Resize allocates a new array one slot larger and copies the existing
                    // elements into it, once for every row.
                    Array.Resize(ref rtn, idx + 1);
                    rtn[idx] = new KikinOrgMstModel();
                    // Each column is read by name from the SELECT * result, so a renamed or
                    // missing column makes the DataRow indexer throw. Values pass through
                    // NsConvert into string, int or DateTime model properties.
                    rtn[idx].CustomerId = NsConvert.toString(dt.Rows[idx - 1]["CustomerId"]);
                        rtn[idx].基金団体SEQ = NsConvert.toInt(dt.Rows[idx - 1]["基金団体SEQ"]);
                    rtn[idx].基金団体コード = NsConvert.toString(dt.Rows[idx - 1]["基金団体コード"]);
                    rtn[idx].基金団体名称 = NsConvert.toString(dt.Rows[idx - 1]["基金団体名称"]);
                    rtn[idx].基金番号 = NsConvert.toString(dt.Rows[idx - 1]["基金番号"]);
                    rtn[idx].都道府県コード = NsConvert.toString(dt.Rows[idx - 1]["都道府県コード"]);
                    rtn[idx].郵便番号 = NsConvert.toString(dt.Rows[idx - 1]["郵便番号"]);
                    rtn[idx].住所1 = NsConvert.toString(dt.Rows[idx - 1]["住所1"]);
                    rtn[idx].住所2 = NsConvert.toString(dt.Rows[idx - 1]["住所2"]);
                    rtn[idx].住所3 = NsConvert.toString(dt.Rows[idx - 1]["住所3"]);
                    rtn[idx].電話番号 = NsConvert.toString(dt.Rows[idx - 1]["電話番号"]);
                    rtn[idx].FAX番号 = NsConvert.toString(dt.Rows[idx - 1]["FAX番号"]);
                    rtn[idx].厚年料率設定区分 = NsConvert.toString(dt.Rows[idx - 1]["厚年料率設定区分"]);
                    rtn[idx].六五歳以上設定区分 = NsConvert.toString(dt.Rows[idx - 1]["六五歳以上設定区分"]);
                    rtn[idx].賞与設定区分 = NsConvert.toString(dt.Rows[idx - 1]["賞与設定区分"]);
                        rtn[idx].基金料率パターンSEQ = NsConvert.toInt(dt.Rows[idx - 1]["基金料率パターンSEQ"]);
                    rtn[idx].削除フラグ = NsConvert.toString(dt.Rows[idx - 1]["削除フラグ"]);
                    rtn[idx].削除日時 = NsConvert.toDateTime(dt.Rows[idx - 1]["削除日時"]);
                    rtn[idx].削除者ID = NsConvert.toString(dt.Rows[idx - 1]["削除者ID"]);
                    rtn[idx].作成日時 = NsConvert.toDateTime(dt.Rows[idx - 1]["作成日時"]);
                    rtn[idx].作成者ID = NsConvert.toString(dt.Rows[idx - 1]["作成者ID"]);
                    rtn[idx].更新日時 = NsConvert.toDateTime(dt.Rows[idx - 1]["更新日時"]);
                    rtn[idx].更新者ID = NsConvert.toString(dt.Rows[idx - 1]["更新者ID"]);
                }
            }
            // Slot 0 is always null when any row was read, so code that loops over the result must
            // start at index 1.
            return rtn;
        }

        #endregion

    }
}
