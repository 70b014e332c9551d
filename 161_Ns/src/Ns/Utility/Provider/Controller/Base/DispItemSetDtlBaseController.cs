/*
 * Reads and writes rows of the 表示項目設定詳細 table, keyed by CustomerId, プログラムID, リストID, 表示項目設定SEQ and
 * 表示項目ID, and maps result rows onto DispItemSetDtlModel. Each database method takes an optional
 * DBCommon. When it is null, the method creates its own connection and closes it afterwards; for
 * writes it also commits on success, or rolls back and rethrows on failure. When a connection is
 * supplied, it stays open and the caller decides on commit or rollback. Model values go through
 * NsConvert.ToDB* to become parameters, and row values come back through NsConvert.to*.
 */
using Ns.Common;
using Ns.Common.Interface.Model;
using Ns.Common.Interface.Model.Base;
using Ns.Utility.Provider.Common;
using System.Data;
using System.Reflection;

namespace Ns.Utility.Provider.Controller.Base
{
    /// <summary>
    /// 表示項目設定詳細マスタ-Controllerクラスの基底クラスです。
    /// </summary>
    public class DispItemSetDtlBaseController
    {

        #region 変数定義

        /// <summary>
        /// Each query and write method builds a local dictionary with the same name, which hides
        /// this property inside those methods.
        /// </summary>
        public Dictionary<string, object> parameters { get; set; }

        #endregion

        #region [Search] public Task<DataTable> Search(DispItemSetDtlModel) 

        /// <summary>
        /// 表示項目設定詳細マスタを主キーより検索します。
        /// </summary>
        /// <param name="model">主キーの値を格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <returns>検索結果(DataTable)</returns>
        /// <remarks>
        /// 下記の主キーにて検索
        /// CustomerId
        /// プログラムID
        /// リストID
        /// 表示項目設定SEQ
        /// 表示項目ID
        /// </remarks>
        /// <example>
        /// DispItemSetDtlModel model = new DispItemSetDtlModel();
        ///            model.CustomerId = "1";
        ///            DispItemSetDtlController controller = new DispItemSetDtlController();
        ///            controller.Search(model);
        ///            </example>
        public async Task<DataTable> Search(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            //SQLを作る
            sql = "SELECT * FROM 表示項目設定詳細 WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ AND 表示項目ID = @表示項目ID ORDER BY CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目ID";
            // Keys carry the @ prefix to match the SQL placeholders. 表示項目設定SEQ is bound as an
            // integer and the other keys as strings.
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);

            // flgNull records that this call owns the connection; only then is it closed in
            // finally.
            if (con == null)
            {
                flgNull = true;
                //データベースに繋げる 
                con = new DBCommon();

                await con.Open();

            }

            try
            {

                // finally runs whether the await completes or throws, so an owned connection is
                // closed in both cases.
                return await con.GetDataAsync(sql, parameters);

            }
            finally
            {

                // Closing only when flgNull leaves a caller-supplied connection, and any
                // transaction on it, open for further use.
                if (flgNull)
                {
                    //データベース接続クローズ
                    con.Close();

                }

            }
        }

        /// <summary>
        /// 表示項目設定詳細マスタを主キーより検索します。
        /// </summary>
        /// <param name="model">主キーの値を格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <returns>検索結果(DataTable)</returns>
        /// <remarks>
        /// 下記の主キーにて検索
        /// CustomerId
        /// プログラムID
        /// リストID
        /// 表示項目設定SEQ
        /// 表示項目ID
        /// </remarks>
        /// <example>
        ///DispItemSetDtlModel model = new DispItemSetDtlModel();
        ///            model.CustomerId = "1";
        ///            DispItemSetDtlController controller = new DispItemSetDtlController();
        ///            controller.SearchForAll(model);
        ///            </example>
        public async Task<DataTable> SearchForAll(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            //SQLを作る
            sql = "SELECT * FROM 表示項目設定詳細 WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ AND 表示項目ID = @表示項目ID ORDER BY CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目ID";
            // Builds the same five-key query, and handles the connection the same way, as Search.
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);

            if (con == null)
            {
                flgNull = true;
                //データベースに繋げる 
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
                    //データベース接続クローズ
                    con.Close();

                }

            }
        }
        /// <summary>
        /// Returns true when the key search returns at least one row; a null table counts as no
        /// rows. Passing con lets the check run on the caller's connection and inside its
        /// transaction.
        /// </summary>
        public async Task<bool> Exists(DispItemSetDtlModel model, DBCommon con = null)
        {
            DataTable dt = await Search(model, con);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same row-count test as Exists, using SearchForAll.
        /// </summary>
        public async Task<bool> ExistsForAll(DispItemSetDtlModel model, DBCommon con = null)
        {
            DataTable dt = await SearchForAll(model, con);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region [Insert]public Task Insert(DispItemSetDtlModel)

        /// <summary>
        /// 表示項目設定詳細マスタにデータを登録します。
        /// </summary>
        /// <param name="model">登録するデータを格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <example>
        /// DispItemSetDtlModel model = new DispItemSetDtlModel();
        ///            model.CustomerId = "1";
        ///            DispItemSetDtlController controller = new DispItemSetDtlController();
        ///            controller.InsertAsync(model);
        ///            </example>
        public async Task InsertAsync(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            //SQLを作る
            sql = "INSERT INTO 表示項目設定詳細 ( CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目ID,表示順,表示フラグ,作成日時,作成者ID,更新日時,更新者ID) VALUES( @CustomerId,@プログラムID,@リストID,@表示項目設定SEQ,@表示項目ID,@表示順,@表示フラグ,@作成日時,@作成者ID,@更新日時,@更新者ID)";
            // All eleven columns come from the model, including 作成日時 and 更新日時. The stored times
            // are whatever the model holds after ToDBDate.
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);
            parameters["@表示順"] = NsConvert.ToDBInteger(model.表示順);
            parameters["@表示フラグ"] = NsConvert.ToDBString(model.表示フラグ);
            parameters["@作成日時"] = NsConvert.ToDBDate(model.作成日時);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新日時"] = NsConvert.ToDBDate(model.更新日時);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            // With no caller connection, BeginTransaction opens a new DBCommon and starts the
            // transaction that is committed or rolled back below.
            if (con == null)
            {
                flgNull = true;
                //データベースに繋げる 
                con = new DBCommon();

                await con.BeginTransaction();

            }

            try
            {
                //SQLを実行する
                await con.ExecuteAsync(sql.ToString(), parameters);

                // Only an owned transaction is committed. With a caller's con,
                // DBCommon.ExecuteAsync still calls BeginTransaction on it before running, and the
                // final outcome is left to the caller.
                if (flgNull)
                {
                    con.TransCommit();

                }
                return;

            }
            catch (Exception)
            {
                // Rollback runs before the rethrow and before finally closes the connection, so
                // the owned transaction ends before the helper is disposed.
                if (flgNull)
                {
                    con.TransRollback();
                }

                // throw; rethrows the original exception with its stack trace so that the caller
                // sees the database error.
                throw;
            }
            finally
            {

                // Close disposes and clears the helper this call created, after the commit or
                // rollback above.
                if (flgNull)
                {
                    //データベース接続クローズ
                    con.Close();

                }

            }

        }

        #endregion

        #region [Update]public Task Update(DispItemSetDtlModel)

        /// <summary>
        /// 表示項目設定詳細マスタのデータを更新します。
        /// </summary>
        /// <param name="model">更新するデータを格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <remarks>
        /// 下記の主キーにて更新
        /// CustomerId
        /// プログラムID
        /// リストID
        /// 表示項目設定SEQ
        /// 表示項目ID
        /// </remarks>
        /// <example>
        /// DispItemSetDtlModel model = new DispItemSetDtlModel();
        ///            model.CustomerId = "1";
        ///            DispItemSetDtlController controller = new DispItemSetDtlController();
        ///            controller.Update(model);
        ///            </example>
        public async Task Update(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            //SQLを作る
            sql = "UPDATE 表示項目設定詳細 SET 表示順 = @表示順,表示フラグ = @表示フラグ,作成日時 = @作成日時,作成者ID = @作成者ID,更新日時 = @更新日時,更新者ID = @更新者ID WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ AND 表示項目ID = @表示項目ID";
            // The SET list rewrites 作成日時 and 作成者ID as well as the update columns, so the model
            // must carry the stored creation values to keep them. Rows are matched on all five
            // keys, and when none match nothing changes.
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);
            parameters["@表示順"] = NsConvert.ToDBInteger(model.表示順);
            parameters["@表示フラグ"] = NsConvert.ToDBString(model.表示フラグ);
            parameters["@作成日時"] = NsConvert.ToDBDate(model.作成日時);
            parameters["@作成者ID"] = NsConvert.ToDBString(model.作成者ID);
            parameters["@更新日時"] = NsConvert.ToDBDate(model.更新日時);
            parameters["@更新者ID"] = NsConvert.ToDBString(model.更新者ID);

            // Owns the transaction exactly as InsertAsync does: begin here, then commit or roll
            // back below, then close.
            if (con == null)
            {
                flgNull = true;
                //データベースに繋げる 
                con = new DBCommon();

                await con.BeginTransaction();

            }

            try
            {
                //SQLを実行する
                await con.ExecuteAsync(sql.ToString(), parameters);

                if (flgNull)
                {
                    con.TransCommit();

                }
                return;

            }
            catch (Exception)
            {
                if (flgNull)
                {
                    con.TransRollback();
                }

                throw;
            }
            finally
            {

                if (flgNull)
                {
                    //データベース接続クローズ
                    con.Close();

                }

            }
        }

        #endregion

        #region [Delete]public Task Delete(DispItemSetDtlModel)

        /// <summary>
        /// 表示項目設定詳細マスタのデータを削除します。
        /// </summary>
        /// <param name="model">削除するデータを格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <example>
        /// DispItemSetDtlModel model = new DispItemSetDtlModel();
        ///            model.CustomerId = "1";
        ///            DispItemSetDtlController controller = new DispItemSetDtlController();
        ///            controller.DeleteAsync(model);
        ///            </example>
        public async Task DeleteAsync(DispItemSetDtlModel model, DBCommon con = null)
        {
            string sql = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            bool flgNull = false;

            //SQLを作る
            sql = "DELETE FROM 表示項目設定詳細 WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ AND 表示項目ID = @表示項目ID";
            // Only the five key columns are bound; the model's other fields play no part in the
            // delete.
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = NsConvert.ToDBString(model.CustomerId);
            parameters["@プログラムID"] = NsConvert.ToDBString(model.プログラムID);
            parameters["@リストID"] = NsConvert.ToDBString(model.リストID);
            parameters["@表示項目設定SEQ"] = NsConvert.ToDBInteger(model.表示項目設定SEQ);
            parameters["@表示項目ID"] = NsConvert.ToDBString(model.表示項目ID);

            // When this call owns the connection, it begins the transaction here; the catch block
            // rolls it back before rethrowing.
            if (con == null)
            {
                flgNull = true;
                //データベースに繋げる 
                con = new DBCommon();

                await con.BeginTransaction();

            }
            try
            {
                //SQLを実行する
                await con.ExecuteAsync(sql.ToString(), parameters);

                if (flgNull)
                {
                    con.TransCommit();

                }
                return;
            }
            catch (Exception)
            {
                if (flgNull)
                {
                    con.TransRollback();
                }

                throw;
            }
            finally
            {

                if (flgNull)
                {
                    //データベース接続クローズ
                    con.Close();

                }

            }
        }

        #endregion

        #region [GetModel]public List<DispItemSetDtlModel> GetModelList(DataTable)

        /// <summary>
        /// 表示項目設定詳細マスタを主キーより検索し、結果をモデルに格納して返します。
        /// </summary>
        /// <param name="model">主キーの値を格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public async Task<DispItemSetDtlModel> SearchForModel(DispItemSetDtlModel model, DBCommon con = null)
        {
            // GetModel with its default none=true returns null when no row matches, or else the
            // first row as a model.
            DataTable dt = await Search(model, con);
            return GetModel(GetModelList(dt));
        }

        /// <summary>
        /// 表示項目設定詳細マスタを主キーより検索し、結果をモデルに格納して返します。
        /// </summary>
        /// <param name="model">主キーの値を格納したDispItemSetDtlModelクラスのオブジェクト</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public async Task<DispItemSetDtlModel> SearchForAllModel(DispItemSetDtlModel model, DBCommon con = null)
        {
            DataTable dt = await SearchForAll(model, con);
            return GetModel(GetModelList(dt));
        }

        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="dt">Modelに格納するデータの入ったDataTable</param>
        /// <returns>DispItemSetDtlModelクラスのリスト</returns>
        public List<DispItemSetDtlModel> GetModelList(DataTable dt)
        {
            // A null or empty table yields an empty list, never null, so callers can iterate
            // without checking.
            List<DispItemSetDtlModel> models = new List<DispItemSetDtlModel>();
            if (dt == null || dt.Rows.Count <= 0)
            {
                return models;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                models.Add(GetModelForDataRow(dt.Rows[i]));
            }

            return models;
        }

        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="row">Modelに格納するデータの入ったDataRow</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public DispItemSetDtlModel GetModelForDataRow(DataRow row)
        {
            // Each column is read by name, so a table missing any of these eleven columns makes
            // the row indexer throw. GetModelForDataRowEx accepts tables with missing columns.
            DispItemSetDtlModel retModel = new DispItemSetDtlModel();

            retModel.CustomerId = NsConvert.toString(row["CustomerId"]);
            retModel.プログラムID = NsConvert.toString(row["プログラムID"]);
            retModel.リストID = NsConvert.toString(row["リストID"]);
            retModel.表示項目設定SEQ = NsConvert.toInt(row["表示項目設定SEQ"]);
            retModel.表示項目ID = NsConvert.toString(row["表示項目ID"]);
            retModel.表示順 = NsConvert.toInt(row["表示順"]);
            retModel.表示フラグ = NsConvert.toString(row["表示フラグ"]);

            // Date columns are read with the "D" argument to toDateTime, the same argument the
            // reflection path uses for DateTime properties.
            retModel.作成日時 = NsConvert.toDateTime(row["作成日時"], "D");
            retModel.作成者ID = NsConvert.toString(row["作成者ID"]);
            retModel.更新日時 = NsConvert.toDateTime(row["更新日時"], "D");
            retModel.更新者ID = NsConvert.toString(row["更新者ID"]);

            return retModel;
        }

        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="dt">Modelに格納するデータの入ったDataTable</param>
        /// <returns>DispItemSetDtlModelクラスのリスト</returns>
        public List<DispItemSetDtlModel> GetModelListForEx(DataTable dt)
        {
            List<DispItemSetDtlModel> models = new List<DispItemSetDtlModel>();
            if (dt == null || dt.Rows.Count <= 0)
            {
                return models;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The table's columns are passed so that each row can skip properties that have no
                // matching column.
                models.Add(GetModelForDataRowEx(dt.Rows[i], dt.Columns));
            }

            return models;
        }

        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="row">Modelに格納するデータの入ったDataRow</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public DispItemSetDtlModel GetModelForDataRowEx(DataRow row, DataColumnCollection cols)
        {
            DispItemSetDtlModel retModel = new DispItemSetDtlModel();

            // Properties are matched to columns by exact, case-sensitive name. Properties with no
            // column keep the values of a new DispItemSetDtlModel.
            Type tsMName = retModel.GetType();

            bool colExists = false;

            foreach (PropertyInfo f in tsMName.GetProperties())
            {
                // Reset for each property so that a match found for the previous property does not
                // carry over.
                colExists = false;

                foreach (DataColumn col in cols)
                {
                    if (NsConvert.toString(f.Name) == NsConvert.toString(col.ColumnName))
                    {
                        colExists = true;
                        break;
                    }
                }

                if (colExists)
                {
                    // The switch uses the type's full name from ToString, so only these seven
                    // types are copied. A property of any other type, such as a nullable int whose
                    // name is System.Nullable`1[System.Int32], is left unset even when a column
                    // exists.
                    switch (NsConvert.toString(f.PropertyType))
                    {
                        case "System.Int32":
                            f.SetValue(retModel, NsConvert.toInt(row[f.Name]));
                            break;
                        case "System.Int64":
                            f.SetValue(retModel, NsConvert.toLong(row[f.Name]));
                            break;
                        case "System.Single":
                            f.SetValue(retModel, NsConvert.toFloat(row[f.Name]));
                            break;
                        case "System.Double":
                            f.SetValue(retModel, NsConvert.toDouble(row[f.Name]));
                            break;
                        case "System.Decimal":
                            f.SetValue(retModel, NsConvert.toDecimal(row[f.Name]));
                            break;
                        case "System.DateTime":
                            f.SetValue(retModel, NsConvert.toDateTime(row[f.Name], "D"));
                            break;
                        case "System.String":
                            f.SetValue(retModel, NsConvert.toString(row[f.Name]));
                            break;
                    }
                }
            }

            return retModel;
        }

        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="dt">Modelに格納するデータの入ったDataTable</param>
        /// <param name="none">Modelに格納するデータが存在しない場合にNullを返すのかを指定する - True:Nulled False:Newed</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public DispItemSetDtlModel GetModel(DataTable dt, bool none = true)
        {
            // Converts every row and then keeps only the first.
            return GetModel(GetModelList(dt), none);
        }
        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="dt">Modelに格納するデータの入ったDataTable</param>
        /// <param name="none">Modelに格納するデータが存在しない場合にNullを返すのかを指定する - True:Nulled False:Newed</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public DispItemSetDtlModel GetModelForEx(DataTable dt, bool none = true)
        {
            // Works like GetModel(DataTable) but maps through reflection, so tables with only some
            // of the columns are accepted.
            return GetModel(GetModelListForEx(dt), none);
        }

        /// <summary>
        /// 表示項目設定詳細マスタのデータ登録、削除、更新に使用する各プロパティのモデル格納を実行する。
        /// </summary>
        /// <param name="models">DispItemSetDtlModelのリスト</param>
        /// <param name="none">Modelに格納するデータが存在しない場合にNullを返すのかを指定する - True:Nulled False:Newed</param>
        /// <returns>DispItemSetDtlModelクラスのインスタンス</returns>
        public DispItemSetDtlModel GetModel(List<DispItemSetDtlModel> models, bool none = true)
        {
            // Example: a two-item list returns its first item. An empty or null list returns null
            // when none is true, and a new empty model when none is false.
            if (models != null && models.Count >= 1)
            {
                return models[0];
            }
            if (none)
            {
                return null;
            }
            return new DispItemSetDtlModel();
        }
        #endregion
    }
}
