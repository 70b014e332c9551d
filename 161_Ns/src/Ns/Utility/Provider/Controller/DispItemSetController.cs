/*
 * Reads and writes rows of the 表示項目設定 table through DBCommon using parameterized SQL; the rows are
 * keyed by CustomerId, プログラムID, リストID and 表示項目設定SEQ. Every database method takes an optional con.
 * When con is null, the method creates its own DBCommon, opens it (reads) or begins a transaction
 * (writes), commits or rolls back, and closes it. When a con is passed, the caller keeps ownership
 * of the connection and of any transaction. CreateInsertModel builds the model that the write
 * methods consume, filling user IDs from UserInfo, and GetDispItemSetExists tests a read result
 * for rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Common.Interface.Model;
using Ns.Utility.Provider.Controller.Base;
using Ns.Utility.Provider.Common;

namespace Ns.Utility.Provider.Controller
{
    /// <summary>
    /// 表示項目設定に関する処理を行うController
    /// </summary>
    public class DispItemSetController : DispItemSetBaseController
    {
        /// <summary>
        /// SQLパラメータの設定後表示項目設定情報を取得する
        /// DBからデータ取得のみ行い、事前編集や判定は行わない。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task<DataTable> GetSaveDispItemSetList(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // flgNull records whether this call created con itself, so the finally block closes
            // only a connection opened here.
            bool flgNull = false;

            //取得SQLを作成
            sql = "SELECT * FROM 表示項目設定 ";
            // Only rows with 削除フラグ '0' are returned, so settings logically deleted by
            // UpdateDeleteFlg are excluded. Within one list, ordering by 適用フラグ and then 表示項目設定SEQ
            // puts the '0' rows before the '1' rows.
            sql = sql + "WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 削除フラグ = '0' ";
            sql = sql + "ORDER BY CustomerId,プログラムID,リストID,適用フラグ,表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            // CustomerId, プログラムID and リストID select a single list's settings, and each value passes
            // through NsConvert.ToDBString before binding.
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);

            //データベース接続
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open();
            }
            // The finally block closes an owned connection whether GetDataAsync returns or throws;
            // a con supplied by the caller is left open.
            try
            {
                return await con.GetDataAsync(sql, parameters);
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// SQLパラメータの設定後表示項目設定情報を取得する
        /// DBからデータ取得のみ行い、事前編集や判定は行わない。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task<DataTable> GetDefaultDispItemSet(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //取得SQLを作成
            sql = "SELECT * FROM 表示項目設定 ";
            // This is the same query as GetSaveDispItemSetList, narrowed by an extra デフォルト有無
            // condition.
            sql = sql + "WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND デフォルト有無 = @デフォルト有無 AND 削除フラグ = '0' ";
            sql = sql + "ORDER BY CustomerId,プログラムID,リストID,適用フラグ,表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            // デフォルト有無 is bound to the literal string "1" rather than taken from the model, so
            // model.デフォルト有無 has no effect on this query and only default-flagged rows come back.
            parameters["@デフォルト有無"] = "1";

            //データベース接続
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open();
            }
            try
            {
                return await con.GetDataAsync(sql, parameters);
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }


        /// <summary>
        /// 表示項目設定情報を追加する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task InsertDispItemSet(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //INSERT文作成
            sql = "INSERT INTO 表示項目設定 ( ";
            sql = sql + "CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目設定名称,適用フラグ,デフォルト有無,";
            sql = sql + "削除フラグ,削除日時,削除者ID,作成日時,作成者ID,更新日時,更新者ID";
            sql = sql + ") VALUES( ";
            sql = sql + "@CustomerId,@プログラムID,@リストID,@表示項目設定SEQ,@表示項目設定名称,@適用フラグ,@デフォルト有無,";
            // 作成日時 and 更新日時 take the database server's GETDATE() at insert time, so the model's
            // values for those columns are not used; 削除日時 is the only date taken from the model.
            sql = sql + "@削除フラグ,@削除日時,@削除者ID,GETDATE(),@作成者ID,GETDATE(),@更新者ID";
            sql = sql + ")";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            // 表示項目設定SEQ is used exactly as given on the model; this method does not compute it,
            // and CreateInsertModel copies it from its dispItemSetSeq argument.
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目設定名称"] = NsConvert.ToDBString(model.表示項目設定名称);
            parameters["@適用フラグ"] = NsConvert.ToDBString(model.適用フラグ);
            parameters["@デフォルト有無"] = NsConvert.ToDBString(model.デフォルト有無);
            parameters["@削除フラグ"] = NsConvert.ToDBString(model.削除フラグ);
            parameters["@削除日時"] = NsConvert.ToDBDate(model.削除日時);
            parameters["@削除者ID"] = NsConvert.ToDBString(model.削除者ID);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            //データベース接続
            if (con == null)
            {
                // With no caller connection, a transaction is begun on a new DBCommon, so the
                // single INSERT is committed or rolled back here. With a caller's con, commit and
                // rollback are left to the caller.
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction();
            }
            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                // TransCommit sits inside the try, so an exception thrown by it also reaches the
                // catch and the rollback.
                if (flgNull) { con.TransCommit(); }
            }
            catch (Exception)
            {
                if (flgNull) { con.TransRollback(); }
                // throw; rethrows the original exception, with its stack trace, after an owned
                // transaction has been rolled back.
                throw;
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// 表示項目設定情報を更新する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task UpdateDispItemSet(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //UPDATE文作成
            sql = "UPDATE 表示項目設定 SET ";
            sql = sql + "表示項目設定名称 = @表示項目設定名称,適用フラグ = @適用フラグ,デフォルト有無 = @デフォルト有無,削除フラグ = @削除フラグ";
            // 削除日時 and 削除者ID are added to the SET list only when the model's 削除フラグ converts to
            // "1"; otherwise those columns keep their stored values. For example, 削除フラグ "0" gives
            // SET 表示項目設定名称, 適用フラグ, デフォルト有無, 削除フラグ, followed by the 作成 and 更新 columns.
            if (NsConvert.toString(model.削除フラグ) == "1")
            {
                sql = sql + ",削除日時 = GETDATE(),削除者ID = @削除者ID";
            }
            sql = sql + ",作成日時 = GETDATE(),作成者ID = @作成者ID,更新日時 = GETDATE(),更新者ID = @更新者ID ";
            // The WHERE clause matches on all four key columns, so only rows with this 表示項目設定SEQ
            // within the customer, program and list are changed.
            sql = sql + "WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目設定名称"] = NsConvert.ToDBString(model.表示項目設定名称);
            parameters["@適用フラグ"] = NsConvert.ToDBString(model.適用フラグ);
            parameters["@デフォルト有無"] = NsConvert.ToDBString(model.デフォルト有無);
            parameters["@削除フラグ"] = NsConvert.ToDBString(model.削除フラグ);
            parameters["@削除日時"] = NsConvert.ToDBDate(model.削除日時);
            parameters["@削除者ID"] = NsConvert.ToDBString(model.削除者ID);
            parameters["@作成日時"] = NsConvert.ToDBDate(model.作成日時);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新日時"] = NsConvert.ToDBDate(model.更新日時);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            //データベース接続
            if (con == null)
            {
                // Same ownership rule as InsertDispItemSet: an owned transaction is committed or
                // rolled back here, while a caller's transaction is not.
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction();
            }
            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                if (flgNull) { con.TransCommit(); }
            }
            catch (Exception)
            {
                if (flgNull) { con.TransRollback(); }
                throw;
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// 表示項目設定情報の削除フラグ、適用フラグを更新する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task UpdateDeleteFlg(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //UPDATE文作成
            sql = "UPDATE 表示項目設定 SET ";
            // This is a logical delete. One statement sets 削除フラグ to "1" and 適用フラグ to "0", so a
            // deleted setting no longer counts as applied and is dropped by the 削除フラグ = '0' filter
            // in the read methods. Flag values on the model are ignored.
            sql = sql + "適用フラグ = @適用フラグ,削除フラグ = @削除フラグ,削除日時 = GETDATE(),削除者ID = @削除者ID,更新日時 = GETDATE(),更新者ID = @更新者ID ";
            sql = sql + "WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@適用フラグ"] = "0";
            parameters["@削除フラグ"] = "1";
            // The deleter and updater IDs both come from UserInfo.UserId rather than from the
            // model, so the model supplies only the key.
            parameters["@削除者ID"] = NsConvert.ToDBString(UserInfo.UserId);
            parameters["@更新者ID"] = NsConvert.ToDBString(UserInfo.UserId);

            //データベース接続
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction();
            }
            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                if (flgNull) { con.TransCommit(); }
            }
            catch (Exception)
            {
                if (flgNull) { con.TransRollback(); }
                throw;
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// 表示項目設定情報の適用フラグを更新する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task UpdateApplyFlg(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //UPDATE文作成
            sql = "UPDATE 表示項目設定 SET ";
            sql = sql + "適用フラグ = @適用フラグ,更新日時 = GETDATE(),更新者ID = @更新者ID ";
            // There is no 表示項目設定SEQ in the WHERE clause, so every row for the customer, program
            // and list whose 適用フラグ is '1' is reset to '0'. Example with UpdateSetApplyFlg on the
            // same con: SEQ 1 holds '1', SEQ 2 holds '0', and SEQ 2 is chosen. This call sets SEQ
            // 1 to '0', then UpdateSetApplyFlg sets SEQ 2 to '1'. Running them in the reverse
            // order would clear the flag that had just been set.
            sql = sql + "WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 適用フラグ = '1'";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@適用フラグ"] = "0";
            // The flag value "0" is fixed here, and the updater ID comes from UserInfo.UserId; the
            // model supplies only CustomerId, プログラムID and リストID.
            parameters["@更新者ID"] = NsConvert.ToDBString(UserInfo.UserId);

            //データベース接続
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction();
            }
            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                if (flgNull) { con.TransCommit(); }
            }
            catch (Exception)
            {
                if (flgNull) { con.TransRollback(); }
                throw;
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// 表示項目設定情報の適用フラグを更新する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task UpdateSetApplyFlg(DispItemSetModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //UPDATE文作成
            sql = "UPDATE 表示項目設定 SET ";
            sql = sql + "適用フラグ = @適用フラグ,更新日時 = GETDATE(),更新者ID = @更新者ID ";
            // Sets 適用フラグ to "1" only for the given 表示項目設定SEQ and leaves other rows alone; clearing
            // the previously applied row is UpdateApplyFlg's job.
            sql = sql + "WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@適用フラグ"] = "1";
            parameters["@更新者ID"] = NsConvert.ToDBString(UserInfo.UserId);

            //データベース接続
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction();
            }
            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                if (flgNull) { con.TransCommit(); }
            }
            catch (Exception)
            {
                if (flgNull) { con.TransRollback(); }
                throw;
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// 表示項目設定SQLを指定した値で実行し、検索結果を取得する。
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task<DataTable> GetDispItemSetDataFromSql(string sql, Dictionary<string, object> param = null, DBCommon con = null)
        {
            bool flgNull = false;

            // A null param is replaced by a new dictionary so the fixed parameters below can still
            // be added.
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            // These four keys are written into the caller's own dictionary, since it is the same
            // reference. Any values the caller placed under these names are overwritten, and the
            // SQL can use @CustomerId, @削除者ID, @作成者ID and @更新者ID without the caller setting them.
            param["@CustomerId"] = UserInfo.CustomerId;
            param["@削除者ID"] = UserInfo.UserId;
            param["@作成者ID"] = UserInfo.UserId;
            param["@更新者ID"] = UserInfo.UserId;

            //データベース接続
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open();
            }
            try
            {
                // The sql text runs exactly as passed in; only the values in param are bound.
                return await con.GetDataAsync(sql, param);
            }
            finally
            {
                if (flgNull)
                {
                    con.Close();
                }
            }
        }

        /// <summary>
        /// パラメータを設定され、表示項目設定登録用モデルを作成して返す
        /// </summary>
        /// <param name="prm"></param>
        /// <returns></returns>
        public DispItemSetModel CreateInsertModel(DispItemSetModel prm, int dispItemSetSeq, bool isNew)
        {
            // A new model is built instead of editing prm, so prm stays unchanged. CustomerId
            // comes from UserInfo, not from prm.
            DispItemSetModel model = new DispItemSetModel();
            model.CustomerId = UserInfo.CustomerId;
            model.プログラムID = prm.プログラムID;
            model.リストID = prm.リストID;
            model.表示項目設定SEQ = dispItemSetSeq;
            model.表示項目設定名称 = prm.表示項目設定名称;
            model.適用フラグ = prm.適用フラグ;
            model.デフォルト有無 = prm.デフォルト有無;
            model.削除フラグ = prm.削除フラグ;
            // 削除者ID is filled only when 削除フラグ is "1", and 作成者ID only when isNew is true; otherwise
            // both keep the new model's default values. For example, isNew false with 削除フラグ "0"
            // sets only 更新者ID among the user IDs.
            if(model.削除フラグ == "1")
            {
                model.削除者ID = UserInfo.UserId;
            }
            if(isNew)
            {
                model.作成者ID = UserInfo.UserId;
            }
            model.更新者ID = UserInfo.UserId;

            return model;
        }

        /// <summary>
        /// 表示項目設定情報が取得できたかどうか返す
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetDispItemSetExists(DataTable dt)
        {
            bool bColmnExists = true;

            // A null table and a table with zero rows both count as not found; one or more rows
            // gives true.
            if (dt == null || dt.Rows.Count <= 0)
            {
                bColmnExists = false;
            }

            return bColmnExists;
        }
    }
}
