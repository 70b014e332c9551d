/*
 * Writes and reads rows of 表示項目設定詳細, which share CustomerId, プログラムID, リストID and 表示項目設定SEQ with a
 * 表示項目設定 row. Detail rows are inserted either one at a time from models built by
 * CreateInsertModel, or in bulk by copying 表示項目基礎 rows; the bulk copy needs the matching 表示項目設定
 * row to exist first. Each database method follows the same rule as DispItemSetController: with a
 * null con it opens or begins a transaction on its own DBCommon and closes it, otherwise the
 * caller owns the connection and any transaction.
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
    /// 表示項目設定詳細に関する処理を行うController
    /// </summary>
    public class DispItemSetDtlController : DispItemSetDtlBaseController
    {
        /// <summary>
        /// 表示項目設定詳細情報を追加する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task InsertDispItemSetDtl(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //INSERT文作成
            sql = "INSERT INTO 表示項目設定詳細 ( ";
            sql = sql + "CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目ID,表示順,表示フラグ,";
            sql = sql + "作成日時,作成者ID,更新日時,更新者ID";
            sql = sql + ") VALUES( ";
            sql = sql + "@CustomerId,@プログラムID,@リストID,@表示項目設定SEQ,@表示項目ID,@表示順,@表示フラグ,";
            // 作成日時 and 更新日時 are set by the database's GETDATE(); the model supplies only the
            // creator and updater IDs.
            sql = sql + "GETDATE(),@作成者ID,GETDATE(),@更新者ID";
            sql = sql + ")";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);
            parameters["@表示順"] = NsConvert.ToDBInteger(model.表示順);
            parameters["@表示フラグ"] = NsConvert.ToDBString(model.表示フラグ);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            //データベース接続
            if (con == null)
            {
                // Only a transaction begun here is committed, rolled back and closed here; a
                // caller's con is left to the caller.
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
        /// 表示項目基礎から表示項目設定詳細情報を追加する
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task InsertDispItemSetDtlFromBasic(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //INSERT文作成
            sql = "INSERT INTO 表示項目設定詳細 ( ";
            sql = sql + "CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目ID,表示順,表示フラグ,";
            sql = sql + "作成日時,作成者ID,更新日時,更新者ID";
            // The INSERT ... SELECT copies 表示項目ID, 表示順 and 表示フラグ from every 表示項目基礎 row with the
            // same プログラムID and リストID, joined through the 表示項目設定 row for this customer and SEQ. If
            // that 表示項目設定 row is absent, the join yields nothing and zero rows are inserted
            // without error, so InsertDispItemSet must run first. For example, three 表示項目基礎 rows
            // for the list produce three detail rows under the given SEQ.
            sql = sql + ") SELECT ";
            sql = sql + " @CustomerId,@プログラムID,@リストID,@表示項目設定SEQ,B.表示項目ID,B.表示順,B.表示フラグ,";
            sql = sql + "GETDATE(),@作成者ID,GETDATE(),@更新者ID ";
            sql = sql + "FROM 表示項目設定 AS A ";
            sql = sql + "INNER JOIN 表示項目基礎 AS B ON A.プログラムID = B.プログラムID AND A.リストID = B.リストID ";
            sql = sql + "WHERE A.CustomerId = @CustomerId AND A.プログラムID = @プログラムID AND A.リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            // Only key and user values are bound, because the item columns come from 表示項目基礎;
            // model.表示項目ID, 表示順 and 表示フラグ are not used.
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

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
        /// SQLパラメータの設定後表示項目設定詳細情報を取得する
        /// DBからデータ取得のみ行い、事前編集や判定は行わない。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task<DataTable> GetSaveDispItemSetDtlList(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            bool flgNull = false;

            //取得SQLを作成
            sql = "SELECT B.* FROM 表示項目設定 AS A ";
            // Only the detail columns (B.*) are returned, and the join uses all four key columns
            // so each detail row pairs with its own header.
            sql = sql + "INNER JOIN 表示項目設定詳細 AS B ON A.CustomerId = B.CustomerId AND A.プログラムID = B.プログラムID AND A.リストID = B.リストID AND A.表示項目設定SEQ = B.表示項目設定SEQ ";
            // Headers whose 削除フラグ is NULL or any value other than 1 are kept, so details of
            // logically deleted settings are excluded. The ORDER BY sorts only down to the SEQ, so
            // rows within one SEQ have no ordering key here.
            sql = sql + "WHERE A.CustomerId = @CustomerId AND A.プログラムID = @プログラムID AND A.リストID = @リストID AND (A.削除フラグ IS NULL OR A.削除フラグ != 1) ";
            sql = sql + "ORDER BY A.CustomerId,A.プログラムID,A.リストID,A.表示項目設定SEQ";

            //パラメータ設定
            parameters = new Dictionary<string, object>();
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
        /// パラメータを設定され、表示項目設定詳細登録用モデルのリストを作成して返す
        /// </summary>
        /// <param name="prms"></param>
        /// <returns></returns>
        public List<DispItemSetDtlModel> CreateInsertModel(List<DispItemSetDtlModel> prms, int dispItemSetSeq, bool isNew)
        {
            List<DispItemSetDtlModel> models = new List<DispItemSetDtlModel>();
            // One model is produced per input, in the same order; an empty prms gives an empty
            // list.
            foreach (DispItemSetDtlModel prm in prms)
            {
                DispItemSetDtlModel model = new DispItemSetDtlModel();
                model.CustomerId = UserInfo.CustomerId;
                model.プログラムID = prm.プログラムID;
                model.リストID = prm.リストID;
                // Every output model gets dispItemSetSeq and the UserInfo customer regardless of
                // prm's values, tying all details to a single header.
                model.表示項目設定SEQ = dispItemSetSeq;
                model.表示項目ID = prm.表示項目ID;
                model.表示順 = prm.表示順;
                model.表示フラグ = prm.表示フラグ;
                // 作成者ID is set only when isNew is true, while 更新者ID is always set from
                // UserInfo.UserId.
                if (isNew)
                {
                    model.作成者ID = UserInfo.UserId;
                }
                model.更新者ID = UserInfo.UserId;

                models.Add(model);
            }

            return models;
        }
    }
}
