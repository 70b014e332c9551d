/*
 * Reads and writes rows of the 表示項目設定 table, keyed by CustomerId, プログラムID, リストID and 表示項目設定SEQ,
 * and maps result rows to DispItemSetModel objects. Each database method takes an optional
 * DBCommon. When none is passed, the method opens its own connection (and, for writes, a
 * transaction), then commits or rolls back and closes it itself; a caller that passes a connection
 * keeps control of it. Search keeps only rows whose 削除フラグ is '0', while SearchForAll ignores that
 * flag, and the Exists and SearchFor…Model methods build on these two. Rows are mapped either by
 * fixed column names or, in the Ex variants, by matching property names to columns through
 * reflection, and GetModel then picks the first mapped model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Common.Interface.Model;
using Ns.Common.Interface.Model.Base;
using Ns.Utility.Provider.Common;
namespace Ns.Utility.Provider.Controller.Base {
    public class DispItemSetBaseController {
        public DispItemSetBaseController() {}
        /// <summary>
        /// Looks up rows where all four key values match exactly and 削除フラグ is '0'. Key strings go
        /// through ToDBString and the sequence through ToDBInteger before being bound as named
        /// parameters.
        /// </summary>
        public async Task<DataTable> Search(DispItemSetModel model,DBCommon? con = null) {
            string sql = "";
            Dictionary<string,object> parameters = new Dictionary<string, object>();
            // Set to true only when this method creates the connection. It decides whether the
            // finally block closes it, so a connection passed in by the caller stays open after
            // the call.
            bool flgNull = false;
            sql = "SELECT * FROM 表示項目設定 WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ AND 削除フラグ = '0' ORDER BY CustomerId,プログラムID,リストID,表示項目設定SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = Ns.Common.NsConvert.ToDBString( model.CustomerId );
            parameters["@プログラムID"] = Ns.Common.NsConvert.ToDBString( model.プログラムID );
            parameters["@リストID"] = Ns.Common.NsConvert.ToDBString( model.リストID );
            parameters["@表示項目設定SEQ"] = Ns.Common.NsConvert.ToDBInteger( model.表示項目設定SEQ );
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open(false);
            }
            // The finally block closes a self-opened connection even when GetDataAsync throws, and
            // the exception still reaches the caller.
            try
            {
                return await con.GetDataAsync(sql,  parameters );
            }
            finally
            {
                if (flgNull)
                {
                    con.Close(true);
                }
            }
        }
        /// <summary>
        /// Uses the same key match as Search but has no 削除フラグ condition, so rows that are flagged
        /// as deleted are returned too.
        /// </summary>
        public async Task<DataTable> SearchForAll(DispItemSetModel model,DBCommon? con = null) {
            string sql = "";
            Dictionary<string,object> parameters = new Dictionary<string, object>();
            bool flgNull = false;
            sql = "SELECT * FROM 表示項目設定 WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ ORDER BY CustomerId,プログラムID,リストID,表示項目設定SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = Ns.Common.NsConvert.ToDBString( model.CustomerId );
            parameters["@プログラムID"] = Ns.Common.NsConvert.ToDBString( model.プログラムID );
            parameters["@リストID"] = Ns.Common.NsConvert.ToDBString( model.リストID );
            parameters["@表示項目設定SEQ"] = Ns.Common.NsConvert.ToDBInteger( model.表示項目設定SEQ );
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.Open(false);
            }
            try
            {
                return await con.GetDataAsync(sql,  parameters );
            }
            finally
            {
                if (flgNull)
                {
                    con.Close(true);
                }
            }
        }
        /// <summary>
        /// Returns true when Search yields at least one row, and treats a null table as not found.
        /// Passing con through lets the check run on the caller's connection or transaction.
        /// </summary>
        public async Task<bool> Exists(DispItemSetModel model,DBCommon? con = null) {
            DataTable dt = await Search( model , con);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Counts matching rows whatever their 削除フラグ, so a flagged-deleted row still makes this
        /// return true while Exists returns false.
        /// </summary>
        public async Task<bool> ExistsForAll(DispItemSetModel model,DBCommon? con = null) {
            DataTable dt = await SearchForAll( model , con);
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes all 14 columns straight from the model. Nothing here fills in timestamps, user
        /// IDs or 削除フラグ, so the caller must set them before calling.
        /// </summary>
        public async Task Insert(DispItemSetModel model,DBCommon? con = null) {
            string sql = "";
            Dictionary<string,object> parameters = new Dictionary<string, object>();
            bool flgNull = false;
            sql = "INSERT INTO 表示項目設定 ( CustomerId,プログラムID,リストID,表示項目設定SEQ,表示項目設定名称,適用フラグ,デフォルト有無,削除フラグ,削除日時,削除者ID,作成日時,作成者ID,更新日時,更新者ID) VALUES( @CustomerId,@プログラムID,@リストID,@表示項目設定SEQ,@表示項目設定名称,@適用フラグ,@デフォルト有無,@削除フラグ,@削除日時,@削除者ID,@作成日時,@作成者ID,@更新日時,@更新者ID)";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = Ns.Common.NsConvert.ToDBString( model.CustomerId );
            parameters["@プログラムID"] = Ns.Common.NsConvert.ToDBString( model.プログラムID );
            parameters["@リストID"] = Ns.Common.NsConvert.ToDBString( model.リストID );
            parameters["@表示項目設定SEQ"] = Ns.Common.NsConvert.ToDBInteger( model.表示項目設定SEQ );
            parameters["@表示項目設定名称"] = Ns.Common.NsConvert.ToDBString( model.表示項目設定名称 );
            parameters["@適用フラグ"] = Ns.Common.NsConvert.ToDBString( model.適用フラグ );
            parameters["@デフォルト有無"] = Ns.Common.NsConvert.ToDBString( model.デフォルト有無 );
            parameters["@削除フラグ"] = Ns.Common.NsConvert.ToDBString( model.削除フラグ );
            // Date columns go through ToDBDate, while the flag and ID columns stay strings.
            parameters["@削除日時"] = Ns.Common.NsConvert.ToDBDate( model.削除日時 );
            parameters["@削除者ID"] = Ns.Common.NsConvert.ToDBString( model.削除者ID );
            parameters["@作成日時"] = Ns.Common.NsConvert.ToDBDate( model.作成日時 );
            parameters["@作成者ID"] = Ns.Common.NsConvert.ToDBString( model.作成者ID );
            parameters["@更新日時"] = Ns.Common.NsConvert.ToDBDate( model.更新日時 );
            parameters["@更新者ID"] = Ns.Common.NsConvert.ToDBString( model.更新者ID );
            // With no connection supplied, BeginTransaction opens one, and only in that case does
            // this method commit or roll back. On a caller's connection it leaves the transaction
            // outcome to the caller.
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction(false);
            }
            try
            {
                await con.ExecuteAsync( sql.ToString() , parameters );
                if (flgNull)
                {
                    con.TransCommit();
                }
            }
            catch (Exception)
            {
                // Rolls back only the transaction this method started, then rethrows so the caller
                // sees the original exception.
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
                    con.Close(true);
                }
            }
        }
        /// <summary>
        /// Overwrites every non-key column, including 作成日時 and 作成者ID, with the model's values. The
        /// model must therefore carry the existing creation values, or they are replaced. This
        /// method does not check how many rows were changed.
        /// </summary>
        public async Task Update(DispItemSetModel model,DBCommon? con = null) {
            string sql = "";
            Dictionary<string,object> parameters = new Dictionary<string, object>();
            bool flgNull = false;
            sql = "UPDATE 表示項目設定 SET 表示項目設定名称 = @表示項目設定名称,適用フラグ = @適用フラグ,デフォルト有無 = @デフォルト有無,削除フラグ = @削除フラグ,削除日時 = @削除日時,削除者ID = @削除者ID,作成日時 = @作成日時,作成者ID = @作成者ID,更新日時 = @更新日時,更新者ID = @更新者ID WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = Ns.Common.NsConvert.ToDBString( model.CustomerId );
            parameters["@プログラムID"] = Ns.Common.NsConvert.ToDBString( model.プログラムID );
            parameters["@リストID"] = Ns.Common.NsConvert.ToDBString( model.リストID );
            parameters["@表示項目設定SEQ"] = Ns.Common.NsConvert.ToDBInteger( model.表示項目設定SEQ );
            parameters["@表示項目設定名称"] = Ns.Common.NsConvert.ToDBString( model.表示項目設定名称 );
            parameters["@適用フラグ"] = Ns.Common.NsConvert.ToDBString( model.適用フラグ );
            parameters["@デフォルト有無"] = Ns.Common.NsConvert.ToDBString( model.デフォルト有無 );
            parameters["@削除フラグ"] = Ns.Common.NsConvert.ToDBString( model.削除フラグ );
            parameters["@削除日時"] = Ns.Common.NsConvert.ToDBDate( model.削除日時 );
            parameters["@削除者ID"] = Ns.Common.NsConvert.ToDBString( model.削除者ID );
            parameters["@作成日時"] = Ns.Common.NsConvert.ToDBDate( model.作成日時 );
            parameters["@作成者ID"] = Ns.Common.NsConvert.ToDBString( model.作成者ID );
            parameters["@更新日時"] = Ns.Common.NsConvert.ToDBDate( model.更新日時 );
            parameters["@更新者ID"] = Ns.Common.NsConvert.ToDBString( model.更新者ID );
            // Uses the same ownership rule as Insert: it commits, rolls back and closes only a
            // connection it opened itself.
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction(false);
            }
            try
            {
                await con.ExecuteAsync( sql.ToString() , parameters );
                if (flgNull)
                {
                    con.TransCommit();
                }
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
                    con.Close(true);
                }
            }
        }
        /// <summary>
        /// Removes the matching row from the table outright, whatever its 削除フラグ value. Only the
        /// four key values are bound.
        /// </summary>
        public async Task Delete(DispItemSetModel model,DBCommon? con = null) {
            string sql = "";
            Dictionary<string,object> parameters = new Dictionary<string, object>();
            bool flgNull = false;
            sql = "DELETE FROM 表示項目設定 WHERE CustomerId = @CustomerId AND プログラムID = @プログラムID AND リストID = @リストID AND 表示項目設定SEQ = @表示項目設定SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = Ns.Common.NsConvert.ToDBString( model.CustomerId );
            parameters["@プログラムID"] = Ns.Common.NsConvert.ToDBString( model.プログラムID );
            parameters["@リストID"] = Ns.Common.NsConvert.ToDBString( model.リストID );
            parameters["@表示項目設定SEQ"] = Ns.Common.NsConvert.ToDBInteger( model.表示項目設定SEQ );
            if (con == null)
            {
                flgNull = true;
                con = new DBCommon();
                await con.BeginTransaction(false);
            }
            try
            {
                await con.ExecuteAsync( sql.ToString() , parameters );
                if (flgNull)
                {
                    con.TransCommit();
                }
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
                    con.Close(true);
                }
            }
        }
        /// <summary>
        /// Returns the first row from Search as a model, or null when nothing matches, because
        /// GetModel is called with none = true.
        /// </summary>
        public async Task<DispItemSetModel?> SearchForModel(DispItemSetModel model,DBCommon? con = null) {
            DataTable dt = await Search( model , con);
            return GetModel(GetModelList(dt), true);
        }
        /// <summary>
        /// Behaves like SearchForModel, but rows flagged as deleted can be returned.
        /// </summary>
        public async Task<DispItemSetModel?> SearchForAllModel(DispItemSetModel model,DBCommon? con = null) {
            DataTable dt = await SearchForAll( model , con);
            return GetModel(GetModelList(dt), true);
        }
        /// <summary>
        /// Never returns null. A null or empty table gives an empty list, and row order follows the
        /// query's ORDER BY.
        /// </summary>
        public List<DispItemSetModel> GetModelList(DataTable? dt) {
            List<DispItemSetModel> models = new List<DispItemSetModel>();
            if (dt == null)
            {
                return models;
            }
            if (dt.Rows.Count <= 0)
            {
                return models;
            }
            for(int rno = 0; rno < dt.Rows.Count;rno++)
            {
                models.Add( GetModelForDataRow(dt.Rows[rno]) );
            }
            return models;
        }
        /// <summary>
        /// Reads the 14 columns by fixed name. A table lacking any of them makes the DataRow
        /// indexer throw, so this suits only SELECT * results from this table. The three date
        /// columns are converted with toDateTime and the "D" argument.
        /// </summary>
        public DispItemSetModel GetModelForDataRow(DataRow row) {
            DispItemSetModel model = new DispItemSetModel();
            model.CustomerId = Ns.Common.NsConvert.toString(row["CustomerId"]);
            model.プログラムID = Ns.Common.NsConvert.toString(row["プログラムID"]);
            model.リストID = Ns.Common.NsConvert.toString(row["リストID"]);
            model.表示項目設定SEQ = Ns.Common.NsConvert.toInt(row["表示項目設定SEQ"]);
            model.表示項目設定名称 = Ns.Common.NsConvert.toString(row["表示項目設定名称"]);
            model.適用フラグ = Ns.Common.NsConvert.toString(row["適用フラグ"]);
            model.デフォルト有無 = Ns.Common.NsConvert.toString(row["デフォルト有無"]);
            model.削除フラグ = Ns.Common.NsConvert.toString(row["削除フラグ"]);
            model.削除日時 = Ns.Common.NsConvert.toDateTime(row["削除日時"], "D");
            model.削除者ID = Ns.Common.NsConvert.toString(row["削除者ID"]);
            model.作成日時 = Ns.Common.NsConvert.toDateTime(row["作成日時"], "D");
            model.作成者ID = Ns.Common.NsConvert.toString(row["作成者ID"]);
            model.更新日時 = Ns.Common.NsConvert.toDateTime(row["更新日時"], "D");
            model.更新者ID = Ns.Common.NsConvert.toString(row["更新者ID"]);
            return model;
        }
        /// <summary>
        /// Uses the reflection mapper, so the table may have fewer or extra columns than the model,
        /// for example a partial SELECT.
        /// </summary>
        public List<DispItemSetModel> GetModelListForEx(DataTable? dt) {
            List<DispItemSetModel> models = new List<DispItemSetModel>();
            if (dt == null)
            {
                return models;
            }
            if (dt.Rows.Count <= 0)
            {
                return models;
            }
            for(int rno = 0; rno < dt.Rows.Count;rno++)
            {
                models.Add( GetModelForDataRowEx(dt.Rows[rno],dt.Columns) );
            }
            return models;
        }
        /// <summary>
        /// Goes through each public property of the model and looks for a column with exactly the
        /// same name. A property without a matching column keeps the value the constructor gave it,
        /// and a column without a matching property is ignored. For example, a table with only
        /// CustomerId and 表示項目設定名称 columns fills just those two properties through toString. Each
        /// row repeats a properties-times-columns name scan.
        /// </summary>
        public DispItemSetModel GetModelForDataRowEx(DataRow row,DataColumnCollection cols) {
            DispItemSetModel model = new DispItemSetModel();
            Type type = model.GetType();
            bool flgfound = false;
            foreach (PropertyInfo pi in type.GetProperties())
            {
                flgfound = false;
                foreach (DataColumn cln in cols)
                {
                    if (Ns.Common.NsConvert.toString(pi.Name) == Ns.Common.NsConvert.toString(cln.ColumnName))
                    {
                        flgfound = true;
                        break;
                    }
                }
                if (!flgfound)
                {
                    continue;
                }
                // Switches on the text NsConvert.toString gives for the property type, compared
                // against full type names. A property whose type is not in this list, such as bool
                // or a nullable type, is skipped even when a column matches.
                switch(Ns.Common.NsConvert.toString(pi.PropertyType))
                {
                    case "System.Int32":
                        pi.SetValue(model,Ns.Common.NsConvert.toInt(row[pi.Name]));
                        break;
                    case "System.Int64":
                        pi.SetValue(model,Ns.Common.NsConvert.toLong(row[pi.Name]));
                        break;
                    case "System.Single":
                        pi.SetValue(model,Ns.Common.NsConvert.toFloat(row[pi.Name]));
                        break;
                    case "System.Double":
                        pi.SetValue(model,Ns.Common.NsConvert.toDouble(row[pi.Name]));
                        break;
                    case "System.Decimal":
                        pi.SetValue(model,Ns.Common.NsConvert.toDecimal(row[pi.Name]));
                        break;
                    case "System.DateTime":
                        pi.SetValue(model,Ns.Common.NsConvert.toDateTime(row[pi.Name], "D"));
                        break;
                    case "System.String":
                        pi.SetValue(model,Ns.Common.NsConvert.toString(row[pi.Name]));
                        break;
                }
            }
            return model;
        }
        /// <summary>
        /// Maps rows with the fixed-name mapper, then takes the first one. With none = true, an
        /// empty result gives null.
        /// </summary>
        public DispItemSetModel? GetModel(DataTable dt, bool none = true) {
            return GetModel(GetModelList(dt), none);
        }
        /// <summary>
        /// Maps rows with the reflection mapper, then applies the same first-row rule.
        /// </summary>
        public DispItemSetModel? GetModelForEx(DataTable dt, bool none = true) {
            return GetModel(GetModelListForEx(dt), none);
        }
        /// <summary>
        /// Returns only the first model, so any further rows are dropped. With no models, or a null
        /// list, none = true gives null, and none = false gives a new DispItemSetModel holding its
        /// constructor defaults.
        /// </summary>
        public DispItemSetModel? GetModel(List<DispItemSetModel> models, bool none = true) {
            if (models != null && models.Count >= 1)
            {
                return models[0];
            }
            if (none)
            {
                return null;
            }
            return new DispItemSetModel();
        }
    }
}
