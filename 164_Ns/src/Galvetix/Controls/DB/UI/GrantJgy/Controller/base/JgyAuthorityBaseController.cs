/*
 * Provides the data layer for 事業所権限 rows, each addressed by CustomerId, UserId and 事業所SEQ: a keyed
 * search, insert, update and delete, plus helpers that turn search results into JgyAuthorityModel
 * arrays. Every data method takes an optional DBCommon. With none, the read uses Open and the
 * writes use BeginTransaction on a new instance. A method commits, rolls back and closes only an
 * instance it created, so several writes can share one caller transaction. searchForModel chains
 * search into getModelList, whose arrays start at index 1, and getPrimarySearchModel reads element
 * 1 back.
 */
using Galvetix.Controls.DB.UI.GrantJgy.Model;
using Ns.Utility.Provider.Common;
using System.Data;
using Ns.Common;
using System.Text;

namespace Galvetix.Controls.DB.UI.GrantJgy.Controller.@base
{
    public class JgyAuthorityBaseController
    {
        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        /// <returns></returns>
        #region public Task<DataTable> search(JgyAuthorityModel model, DBCommon dbCon = null)
        public async Task<DataTable> search(JgyAuthorityModel model, DBCommon dbCon = null)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            DataTable dt = new DataTable();
            Boolean flgNull = false;

            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open(false);
            }

            try
            {
                #region SQL
                StringBuilder sb = new StringBuilder();
                // Filters on all three key columns, so the result covers a single customer, user
                // and office.
                sb.AppendLine("SELECT * FROM 事業所権限")
                    .AppendLine("WHERE CustomerId = @CustomerId")
                    .AppendLine("AND   UserId = @UserId")
                    .AppendLine("AND   事業所SEQ = @事業所SEQ")
                    .AppendLine("ORDER BY")
                    .AppendLine(" CustomerId")
                    .AppendLine(", UserId")
                    .AppendLine(", 事業所SEQ");
                parameters = new Dictionary<string, object>()
                {
                    {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                    {"@UserId",NsConvert.ToDBString(model.UserId)},
                    {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)},
                };
                #endregion

                // The query runs inside try so that an owned connection is still closed when it
                // throws.
                dt = await dbCon.GetDataAsync(sb.ToString(), parameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (flgNull == true)
                {
                    dbCon.Close(true);
                }
            }
            // A null from GetDataAsync becomes an empty table, so search never returns null.
            return dt ?? new DataTable();
        }
        #endregion

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        #region public Task Update(JgyAuthorityModel model, DBCommon dbCon = null)
        public async Task update(JgyAuthorityModel model, DBCommon dbCon = null)
        {
            #region SQL
            StringBuilder sb = new StringBuilder();
            // The WHERE clause matches the same three key values that are set, so only 更新日時 and
            // 更新者ID actually change; a row cannot be re-keyed through this method.
            sb.AppendLine("UPDATE 事業所権限 SET")
               .AppendLine("CustomerId = @CustomerId, ")
               .AppendLine("UserId = @UserId, ")
               .AppendLine("事業所SEQ = @事業所SEQ, ")
               .AppendLine("更新日時 = @更新日時, ")
               .AppendLine("更新者ID = @更新者ID ")
               .AppendLine("WHERE CustomerId = @CustomerId")
               .AppendLine("AND   UserId = @UserId")
               .AppendLine("AND   事業所SEQ = @事業所SEQ");
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@UserId",NsConvert.ToDBString(model.UserId)},
                {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)},
                {"@更新日時",NsConvert.ToDBDate(model.更新日時)},
                {"@更新者ID",NsConvert.ToDBString(model.更新者ID)},
            };
            #endregion

            Boolean flgNull = false;

            // With no caller connection this method starts its own transaction; a passed-in
            // DBCommon is used as is, and committing it is left to the caller.
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.BeginTransaction(false);
            }

            try
            {
                await dbCon.ExecuteAsync(sb.ToString(), parameters);

                // Commit happens only for a self-created transaction, right after the statement
                // succeeds.
                if (flgNull == true)
                {
                    dbCon.TransCommit();
                }
            }
            catch
            {
                // On failure a self-owned transaction is rolled back before the exception is
                // rethrown; a caller's transaction is left for the caller to roll back.
                if (flgNull == true)
                {
                    dbCon.TransRollback();
                }
                throw;
            }
            finally
            {
                // Runs after either commit or rollback, so the owned connection is closed on both
                // paths.
                if (flgNull == true)
                {
                    dbCon.Close(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 新規登録
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        #region public Task Insert(JgyAuthorityModel model, DBCommon dbCon = null)
        public async Task insert(JgyAuthorityModel model, DBCommon dbCon = null)
        {
            #region SQL
            StringBuilder sb = new StringBuilder();
            // Inserts one row from all five model fields; 更新日時 and 更新者ID are taken from the model
            // rather than set by the SQL.
            sb.AppendLine("INSERT INTO 事業所権限(")
               .AppendLine("CustomerId, ")
               .AppendLine("UserId, ")
               .AppendLine("事業所SEQ, ")
               .AppendLine("更新日時, ")
               .AppendLine("更新者ID  ")
               .AppendLine(") VALUES (")
               .AppendLine("@CustomerId, ")
               .AppendLine("@UserId, ")
               .AppendLine("@事業所SEQ, ")
               .AppendLine("@更新日時, ")
               .AppendLine("@更新者ID  ")
               .AppendLine(")");
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@UserId",NsConvert.ToDBString(model.UserId)},
                {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)},
                {"@更新日時",NsConvert.ToDBDate(model.更新日時)},
                {"@更新者ID",NsConvert.ToDBString(model.更新者ID)},
            };
            #endregion

            Boolean flgNull = false;

            // Same ownership rule as update: only a self-created DBCommon gets its own
            // transaction, commit, rollback and close.
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.BeginTransaction(false);
            }

            try
            {
                await dbCon.ExecuteAsync(sb.ToString(), parameters);

                if (flgNull == true)
                {
                    dbCon.TransCommit();
                }
            }
            catch
            {
                if (flgNull == true)
                {
                    dbCon.TransRollback();
                }
                throw;
            }
            finally
            {
                if (flgNull == true)
                {
                    dbCon.Close(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        #region public Task Delete(JgyAuthorityModel model, DBCommon dbCon = null)
        public async Task delete(JgyAuthorityModel model, DBCommon dbCon = null)
        {
            #region SQL
            StringBuilder sb = new StringBuilder();
            // Deletes by the full three-part key, removing the authority rows for that one
            // customer, user and office.
            sb.AppendLine("DELETE FROM 事業所権限")
               .AppendLine("WHERE CustomerId = @CustomerId")
               .AppendLine("AND   UserId = @UserId")
               .AppendLine("AND   事業所SEQ = @事業所SEQ");
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@UserId",NsConvert.ToDBString(model.UserId)},
                {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)},
            };
            #endregion

            Boolean flgNull = false;

            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.BeginTransaction(false);
            }

            try
            {
                await dbCon.ExecuteAsync(sb.ToString(), parameters);

                if (flgNull == true)
                {
                    dbCon.TransCommit();
                }
            }
            catch
            {
                if (flgNull == true)
                {
                    dbCon.TransRollback();
                }
                throw;
            }
            finally
            {
                if (flgNull == true)
                {
                    dbCon.Close(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// PrimarySearchModel
        /// </summary>
        /// <param name="models"></param>
        /// <param name="none"></param>
        /// <returns></returns>
        #region public object getPrimarySearchModel(object[] models, bool none = true)
        public object getPrimarySearchModel(object[] models, bool none = true)
        {
            // ルートモデルが設定されているか

            if (models.Length > 1)
            {
                // Any length above 1 returns element 1, which in arrays from getModelList is the
                // first data row.
                return models[1];
            }

            // ルートモデルが設定されていない場合

            if (none)
            {
                // With at most one element and none left true, the result is null.
                return null;
            }

            // Reached only when none is false; an empty array throws IndexOutOfRangeException
            // here, and for a getModelList result this slot is null.
            return models[0];

        }
        #endregion

        /// <summary>
        /// スーパーベースからモデルを返す
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        #region public Task<JgyAuthorityModel[]> searchForModel(JgyAuthorityModel model)
        public async Task<JgyAuthorityModel[]> searchForModel(JgyAuthorityModel model)
        {
            // search is called without a connection, so it opens and closes its own.
            DataTable dt = await search(model);
            return getModelList(dt);
        }
        #endregion

        /// <summary>
        /// DataTableからモデルを返す
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        #region public JgyAuthorityModel[] getModelList(DataTable dt)
        public JgyAuthorityModel[] getModelList(DataTable dt)
        {
            //ドメインの生成
            int index = 0;
            // Starts as a zero-length array, so a null or empty table yields an empty array rather
            // than null.
            JgyAuthorityModel[] models = new JgyAuthorityModel[index];
            if (dt != null && dt.Rows.Count > 0)
            {
                // index runs from 1 to Rows.Count and reads row index - 1, so each row lands one
                // slot higher and slot 0 stays null; e.g. 2 rows give {null, row0, row1}.
                for (index = 1; index <= dt.Rows.Count; index++)
                {
                    // Each pass resizes the array by copying it into a new one of index + 1
                    // elements.
                    Array.Resize(ref models, index + 1);
                    models[index] = new JgyAuthorityModel();
                    models[index].CustomerId = NsConvert.toString(dt.Rows[index - 1]["CustomerId"]);
                    models[index].UserId = NsConvert.toString(dt.Rows[index - 1]["UserId"]);
                    models[index].事業所SEQ = NsConvert.toInt(dt.Rows[index - 1]["事業所SEQ"]);
                    // These column names must exist in the table passed in; a missing column makes
                    // the DataRow indexer throw.
                    models[index].更新日時 = NsConvert.toDateTime(dt.Rows[index - 1]["更新日時"], "D");
                    models[index].更新者ID = NsConvert.toString(dt.Rows[index - 1]["更新者ID"]);
                }
            }
            return models;
        }
        #endregion


    }
}
