/*
 * Reads, writes and deletes rows of the 表示項目基礎 table, each row picked out by the three key columns
 * プログラムID, リストID and 表示項目ID, and turns result rows back into DispItemBasicModel objects. Every
 * database method either works on a DBCommon the caller passes in, leaving opening, committing and
 * closing to that caller, or creates its own connection, opens it (reads) or begins a transaction
 * (writes), and closes it in a finally block. The Exists and model-returning methods go through
 * Search or SearchForAll, after which GetModelList maps each DataRow and GetModel keeps only the
 * first model. Search hides rows whose 削除フラグ is not '0', while the ForAll variants return them as
 * well.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Common.Interface.Model;
using Ns.Utility.Provider.Common;
namespace Ns.Utility.Provider.Controller.Base
{
    /// <summary>
    /// Holds no fields, so each call's state is only its arguments and the DBCommon passed in or
    /// created inside that call.
    /// </summary>
    public class DispItemBasicBaseController
    {
        #region パブリックメソッド
        /// <summary>
        /// 検索SQLを実行して、結果を返す
        /// </summary>
        /// <param name="model">検索条件のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns>検索結果</returns>
        public async Task<DataTable> Search(DispItemBasicModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Records whether this method created the connection; only then does it close it, so a
            // connection the caller passes in stays open across several calls.
            bool flgNull = false;
            sql = "";
            sql += "SELECT * ";
            sql += "  FROM 表示項目基礎 ";
            sql += " WHERE プログラムID = @プログラムID";
            sql += "   AND リストID = @リストID";
            sql += "   AND 表示項目ID = @表示項目ID";
            // This filter is the only difference from SearchForAll: rows with any 削除フラグ other than
            // '0' are left out.
            sql += "   AND 削除フラグ = '0'";
            sql += " ORDER BY ";
            // The WHERE fixes all three ORDER BY columns, so the order only decides which row
            // comes first when more than one row matches, and that first row is the one GetModel
            // returns.
            sql += " プログラムID,リストID,表示項目ID ";

            // Replaces the dictionary made at declaration; its keys must match the @ names in the
            // SQL text exactly, Japanese characters included.
            parameters = new Dictionary<string, object>();
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);

            // A self-created connection for a read is opened with Open(true), with no transaction,
            // unlike Insert, Update and Delete, which call BeginTransaction.
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open(true);
            }

            try
            {
                return await con.GetDataAsync(sql, parameters);
            }
            finally
            {
                // Being in finally, this closes a self-created connection even when GetDataAsync
                // throws; a passed-in connection is left for the caller to close.
                if (flgNull) con.Close(true);
            }
        }
        /// <summary>
        /// 検索SQLを実行して、結果を返す  削除済みのデータも返す
        /// </summary>
        /// <param name="model">検索条件のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns>検索結果</returns>
        public async Task<DataTable> SearchForAll(DispItemBasicModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            sql = "";
            sql += "SELECT * ";
            sql += "  FROM 表示項目基礎 ";
            // There is no 削除フラグ condition here, so rows flagged as deleted are returned together
            // with live ones.
            sql += " WHERE プログラムID = @プログラムID";
            sql += "   AND リストID = @リストID";
            sql += "   AND 表示項目ID = @表示項目ID";
            sql += " ORDER BY ";
            sql += " プログラムID,リストID,表示項目ID ";

            parameters = new Dictionary<string, object>();
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);

            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open(true);
            }

            try
            {
                return await con.GetDataAsync(sql, parameters);
            }
            finally
            {
                if (flgNull) con.Close(true);
            }

        }

        /// <summary>
        /// IDで指定したデータが存在するか
        /// </summary>
        /// <param name="model">検索条件のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns>true/false</returns>
        public async Task<bool> Exists(DispItemBasicModel model, DBCommon con = null)
        {
            // The connection is passed straight through, so the lookup runs inside the caller's
            // connection or transaction when one is given.
            DataTable dt = await Search(model, con);
            // A null table and an empty table both mean not found; one or more rows gives true.
            if (dt == null || dt.Rows.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDで指定したデータが存在するか 削除済みのデータも返す
        /// </summary>
        /// <param name="model">検索条件のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns></returns>
        public async Task<bool> ExistsForAll(DispItemBasicModel model, DBCommon con = null)
        {
            // Same test as Exists but over SearchForAll, so a row flagged as deleted still counts
            // as existing.
            DataTable dt = await SearchForAll(model, con);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// INSERTのSQLを実行して、結果を返す
        /// </summary>
        /// <param name="model">登録内容のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns>処理結果</returns>
        public async Task<bool> Insert(DispItemBasicModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;
            // The column list and the VALUES list must stay in the same order one to one; a new
            // column needs an entry in both lists and in parameters.
            sql = "";
            sql += "INSERT INTO ";
            sql += "表示項目基礎 ";
            sql += "( ";
            sql += " プログラムID";
            sql += ",リストID";
            sql += ",表示項目ID";
            sql += ",項目名称";
            sql += ",カテゴリーID";
            sql += ",カテゴリー名称";
            sql += ",フィールド名称";
            sql += ",表示順";
            sql += ",表示フラグ";
            sql += ",削除フラグ";
            sql += ",削除日時";
            sql += ",削除者ID";
            sql += ",作成日時";
            sql += ",作成者ID";
            sql += ",更新日時";
            sql += ",更新者ID";
            sql += ") VALUES( ";
            sql += " @プログラムID";
            sql += ",@リストID";
            sql += ",@表示項目ID";
            sql += ",@項目名称";
            sql += ",@カテゴリーID";
            sql += ",@カテゴリー名称";
            sql += ",@フィールド名称";
            sql += ",@表示順";
            sql += ",@表示フラグ";
            sql += ",@削除フラグ";
            sql += ",@削除日時";
            sql += ",@削除者ID";
            sql += ",@作成日時";
            sql += ",@作成者ID";
            sql += ",@更新日時";
            sql += ",@更新者ID";
            sql += ")";

            parameters = new Dictionary<string, object>();
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);
            parameters["@項目名称"] = NsConvert.ToDBString(model.項目名称);
            parameters["@カテゴリーID"] = NsConvert.ToDBString(model.カテゴリーID);
            parameters["@カテゴリー名称"] = NsConvert.ToDBString(model.カテゴリー名称);
            parameters["@フィールド名称"] = NsConvert.ToDBString(model.フィールド名称);
            // 表示順 goes through ToDBInteger and the three 日時 columns through ToDBDate; every other
            // value is passed through ToDBString.
            parameters["@表示順"] = NsConvert.ToDBInteger(model.表示順);
            parameters["@表示フラグ"] = NsConvert.ToDBString(model.表示フラグ);
            // 削除フラグ is taken from the model as it is; Insert does not set it to '0', so a row
            // inserted with another value will not be found by Search or Exists.
            parameters["@削除フラグ"] = NsConvert.ToDBString(model.削除フラグ);
            parameters["@削除日時"] = NsConvert.ToDBDate(model.削除日時);
            parameters["@削除者ID"] = NsConvert.ToDBString(model.削除者ID);
            parameters["@作成日時"] = NsConvert.ToDBDate(model.作成日時);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新日時"] = NsConvert.ToDBDate(model.更新日時);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            // With a self-created connection the single INSERT runs in its own transaction:
            // committed on success, rolled back on any exception, then closed.
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction(true);
            }
            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                // Commit and rollback happen only on a self-created connection; with a passed-in
                // one the caller decides when to commit.
                if (flgNull) con.TransCommit();
            }
            catch (Exception)
            {
                if (flgNull) con.TransRollback();
                // Rethrows the original exception after rollback, so the true below is reached
                // only when ExecuteAsync did not throw; the method never returns false.
                throw;
            }
            finally
            {
                if (flgNull) con.Close(true);
            }
            return true;
        }

        /// <summary>
        /// UPDATEのSQLを実行して、結果を返す
        /// </summary>
        /// <param name="model">更新内容のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns>処理結果</returns>
        public async Task Update(DispItemBasicModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            sql = "";
            sql += "UPDATE ";
            sql += "表示項目基礎 ";
            sql += " SET ";
            // The three key columns are not in SET, so an update can never change a key. Every
            // other column, including 作成日時 and 作成者ID, is overwritten with whatever the model
            // holds.
            sql += "項目名称 = @項目名称";
            sql += ",カテゴリーID = @カテゴリーID";
            sql += ",カテゴリー名称 = @カテゴリー名称";
            sql += ",フィールド名称 = @フィールド名称";
            sql += ",表示順 = @表示順";
            sql += ",表示フラグ = @表示フラグ";
            sql += ",削除フラグ = @削除フラグ";
            sql += ",削除日時 = @削除日時";
            sql += ",削除者ID = @削除者ID";
            sql += ",作成日時 = @作成日時";
            sql += ",作成者ID = @作成者ID";
            sql += ",更新日時 = @更新日時";
            sql += ",更新者ID = @更新者ID";
            // When no row matches the three keys, nothing is changed, and because the result of
            // ExecuteAsync is discarded the caller is not told.
            sql += " WHERE プログラムID = @プログラムID";
            sql += "   AND リストID = @リストID";
            sql += "   AND 表示項目ID = @表示項目ID";

            parameters = new Dictionary<string, object>();
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);
            parameters["@項目名称"] = NsConvert.ToDBString(model.項目名称);
            parameters["@カテゴリーID"] = NsConvert.ToDBString(model.カテゴリーID);
            parameters["@カテゴリー名称"] = NsConvert.ToDBString(model.カテゴリー名称);
            parameters["@フィールド名称"] = NsConvert.ToDBString(model.フィールド名称);
            parameters["@表示順"] = NsConvert.ToDBInteger(model.表示順);
            parameters["@表示フラグ"] = NsConvert.ToDBString(model.表示フラグ);
            parameters["@削除フラグ"] = NsConvert.ToDBString(model.削除フラグ);
            parameters["@削除日時"] = NsConvert.ToDBDate(model.削除日時);
            parameters["@削除者ID"] = NsConvert.ToDBString(model.削除者ID);
            parameters["@作成日時"] = NsConvert.ToDBDate(model.作成日時);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新日時"] = NsConvert.ToDBDate(model.更新日時);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            // Same ownership rule as Insert: a self-created connection gets its own transaction,
            // committed or rolled back here.
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction(true);
            }

            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                if (flgNull) con.TransCommit();
            }
            catch (Exception)
            {
                if (flgNull) con.TransRollback();
                throw;
            }
            finally
            {
                if (flgNull) con.Close(true);
            }


        }

        /// <summary>
        /// DELETEのSQLを実行して、結果を返す
        /// </summary>
        /// <param name="model">削除内容のモデル情報</param>
        /// <param name="con">DBConクラス</param>
        /// <returns>処理結果</returns>
        public async Task Delete(DispItemBasicModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            sql = "";
            // Removes the row physically, whatever its 削除フラグ, unlike the 削除フラグ filter that Search
            // applies.
            sql += "DELETE ";
            sql += "  FROM 表示項目基礎 ";
            sql += " WHERE プログラムID = @プログラムID";
            sql += "   AND リストID = @リストID";
            sql += "   AND 表示項目ID = @表示項目ID";

            parameters = new Dictionary<string, object>();
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);

            // Same ownership rule as Insert and Update: commit, rollback and close happen here
            // only when no connection was passed in.
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction(true);
            }

            try
            {
                await con.ExecuteAsync(sql.ToString(), parameters);
                if (flgNull) con.TransCommit();
            }
            catch (Exception)
            {
                if (flgNull) con.TransRollback();
                throw;
            }
            finally
            {
                if (flgNull) con.Close(true);
            }
        }

        /// <summary>
        /// モデルを返す
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task<DispItemBasicModel> SearchForModel(DispItemBasicModel model, DBCommon con = null)
        {
            // Returns the first matching live row as a model, or null when nothing matches,
            // because GetModel is called with none left at its default of true.
            DataTable dt = await Search(model, con);
            return GetModel(GetModelList(dt));
        }

        /// <summary>
        /// モデルを返す  削除済みのデータも返す
        /// </summary>
        /// <param name="model"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public async Task<DispItemBasicModel> SearchForAllModel(DispItemBasicModel model, DBCommon con = null)
        {
            // Like SearchForModel but over SearchForAll, so a deleted row can be returned as a
            // model.
            DataTable dt = await SearchForAll(model, con);
            return GetModel(GetModelList(dt));
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// モデルを返す
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<DispItemBasicModel> GetModelList(DataTable dt)
        {
            List<DispItemBasicModel> lst = new List<DispItemBasicModel>();
            // Null and empty tables give an empty list, never null, so callers can iterate the
            // result without a null check.
            if (dt == null || dt.Rows.Count <= 0) return lst;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Each row is mapped by fixed column names, so every column read by
                // GetModelForDataRow must be in the table; the SELECT * queries above supply all
                // of them.
                DispItemBasicModel result = GetModelForDataRow(dt.Rows[i]);
                lst.Add(result);
            }
            return lst;
        }

        /// <summary>
        /// DataRowをモデルに設定して返す
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public DispItemBasicModel GetModelForDataRow(DataRow row)
        {
            DispItemBasicModel model = new DispItemBasicModel();
            // Reading a column name that is not in the table makes the DataRow indexer throw, so
            // this method suits only tables with the full column set.
            model.プログラムID = NsConvert.toString(row["プログラムID"]);
            model.リストID = NsConvert.toString(row["リストID"]);
            model.表示項目ID = NsConvert.toString(row["表示項目ID"]);
            model.項目名称 = NsConvert.toString(row["項目名称"]);
            model.カテゴリーID = NsConvert.toString(row["カテゴリーID"]);
            model.カテゴリー名称 = NsConvert.toString(row["カテゴリー名称"]);
            model.フィールド名称 = NsConvert.toString(row["フィールド名称"]);
            model.表示順 = NsConvert.toInt(row["表示順"]);
            model.表示フラグ = NsConvert.toString(row["表示フラグ"]);
            model.削除フラグ = NsConvert.toString(row["削除フラグ"]);
            // The three 日時 columns are read with the "D" argument, the same one
            // GetModelForDataRowEx uses for DateTime properties.
            model.削除日時 = NsConvert.toDateTime(row["削除日時"], "D");
            model.削除者ID = NsConvert.toString(row["削除者ID"]);
            model.作成日時 = NsConvert.toDateTime(row["作成日時"], "D");
            model.作成者ID = NsConvert.toString(row["作成者ID"]);
            model.更新日時 = NsConvert.toDateTime(row["更新日時"], "D");
            model.更新者ID = NsConvert.toString(row["更新者ID"]);

            return model;
        }

        /// <summary>
        /// モデルを返す
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<DispItemBasicModel> GetModelListForEx(DataTable dt)
        {
            List<DispItemBasicModel> lst = new List<DispItemBasicModel>();
            if (dt == null || dt.Rows.Count <= 0) return lst;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Passing the column collection lets the Ex mapper set only the properties that
                // have a matching column, for tables that hold some or other columns.
                DispItemBasicModel result = GetModelForDataRowEx(dt.Rows[i], dt.Columns);
                lst.Add(result);
            }
            return lst;
        }

        /// <summary>
        /// DataRowをモデルに設定して返す
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public DispItemBasicModel GetModelForDataRowEx(DataRow row, DataColumnCollection cols)
        {
            DispItemBasicModel model = new DispItemBasicModel();
            //指定されたモデルのTYPEを取得する
            Type srctype = model.GetType();
            //指定されたモデルのプロパティ名を取得する
            bool flgExists = false;
            // Uses reflection over the model's public properties instead of fixed names, so a
            // property with no column of the same name is skipped rather than causing an
            // exception.
            foreach (var pi in srctype.GetProperties())
            {
                // Reset for each property; otherwise a match found for an earlier property would
                // carry over.
                flgExists = false;
                //プロパティ名と列名が一致していれば取得、代入処理を行う
                foreach (DataColumn col in cols)
                {
                    // Names are compared as strings with ==, so the match is exact and
                    // case-sensitive; the search is linear, costing properties times columns for
                    // each row.
                    if (NsConvert.toString(pi.Name) == NsConvert.toString(col.ColumnName))
                    {
                        flgExists = true;
                        break;
                    }
                }
                if (flgExists)
                {
                    // Only the seven types listed below are set; any other property type falls to
                    // default and keeps the value from the constructor.
                    switch (NsConvert.toString(pi.PropertyType))
                    {
                        case "System.Int32":
                            pi.SetValue(model, NsConvert.toInt(row[pi.Name]));
                            break;
                        case "System.Int64":
                            pi.SetValue(model, NsConvert.toLong(row[pi.Name]));
                            break;
                        case "System.Single":
                            pi.SetValue(model, NsConvert.toFloat(row[pi.Name]));
                            break;
                        case "System.Double":
                            pi.SetValue(model, NsConvert.toDouble(row[pi.Name]));
                            break;
                        case "System.Decimal":
                            pi.SetValue(model, NsConvert.toDecimal(row[pi.Name]));
                            break;
                        // DateTime properties use the same "D" argument as the fixed mapper, so
                        // both mappers convert dates alike.
                        case "System.DateTime":
                            pi.SetValue(model, NsConvert.toDateTime(row[pi.Name], "D"));
                            break;
                        case "System.String":
                            pi.SetValue(model, NsConvert.toString(row[pi.Name]));
                            break;
                        default:
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// モデルを返す
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="none">trueの場合は、NULLで返す</param>
        /// <returns></returns>
        public DispItemBasicModel GetModel(DataTable dt, bool none = true)
        {
            // Maps every row and then keeps only the first, so this costs a full mapping of the
            // table.
            return GetModel(GetModelList(dt), none);
        }

        /// <summary>
        /// モデルを返す
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="none">trueの場合は、NULLで返す</param>
        /// <returns></returns>
        public DispItemBasicModel GetModelForEx(DataTable dt, bool none = true)
        {
            // Same as GetModel(DataTable) but maps rows with the reflection-based mapper, so a
            // partial column set is accepted.
            return GetModel(GetModelListForEx(dt), none);
        }

        /// <summary>
        /// モデルを返す
        /// </summary>
        /// <param name="models">モデル情報</param>
        /// <param name="none">trueの場合は、0件の時NULLで返す</param>
        /// <returns>モデル情報</returns>
        public DispItemBasicModel GetModel(List<DispItemBasicModel> models, bool none = true)
        {
            // Only the first model is returned and any further ones are dropped. For example, two
            // models give models[0]; zero models give null when none is true and a new empty model
            // when none is false.
            if (models != null && models.Count >= 1)
            {
                return models[0];
            }
            else
            {
                // A null list is handled the same as an empty one.
                if (none) return null;
                else return new DispItemBasicModel();
            }
        }

        #endregion

    }
}
