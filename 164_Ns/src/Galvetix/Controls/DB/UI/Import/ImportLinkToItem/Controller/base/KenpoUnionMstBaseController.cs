/*
 * Reads and writes rows of the 健保組合マスタ table, each identified by CustomerId plus 健保組合SEQ, and maps
 * result rows into KenpoUnionMstModel objects. Every query or command method calls DbOpen first
 * and DbClose last, and the con argument decides who owns the connection. A null con makes the
 * controller open a connection of its own and close it after the statement. A connection passed in
 * is borrowed and left open for the caller. The sql, parameters and dbCon properties are rebuilt
 * on each call and hold only the latest call's values. The existence checks and model lookups are
 * built on Search and SearchForAll, and GetModel reduces a result to its first row.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Ns.Utility.Provider.Common;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base
{
    public class KenpoUnionMstBaseController
    {

        /// <summary>
        /// Text of the statement built by the most recent call; each method overwrites it before
        /// executing.
        /// </summary>
        public string sql { get; set; }
        /// <summary>
        /// Connection used by the current call, set by DbOpen. DbClose nulls it only when this
        /// controller opened it; a borrowed connection stays referenced here.
        /// </summary>
        public DBCommon dbCon { get; set; }
        /// <summary>
        /// True only when DbOpen created the connection itself. DbClose checks this so that it
        /// never closes a connection the caller passed in.
        /// </summary>
        public bool bolDbOpen { get; set; }

        /// <summary>
        /// Named values bound into sql. The keys include the @ prefix and must match the
        /// placeholders in the statement text exactly.
        /// </summary>
        public Dictionary<string, object> parameters { get; set; }

        /// <summary>
        /// With a null con, a new DBCommon is opened and marked as owned. Otherwise the given
        /// connection is reused as it is, with no open call, so the caller must pass one that is
        /// already usable.
        /// </summary>
        public async Task DbOpen(DBCommon con)
        {
            if (con == null)
            {
                dbCon = new DBCommon();
                await dbCon.Open(false);
                bolDbOpen = true;
            }
            else
            {
                dbCon = con;
                bolDbOpen = false;
            }
        }

        /// <summary>
        /// Does nothing for a borrowed connection, so a caller sharing one connection across
        /// several calls keeps it open until the caller closes it.
        /// </summary>
        public void DbClose()
        {
            if (bolDbOpen && dbCon != null)
            {
                dbCon.Close(true);
                dbCon = null;
            }
        }

        /// <summary>
        /// Returns the rows matching both keys whose 削除フラグ is '0', so rows whose flag holds any
        /// other value are left out. The table comes straight from GetDataAsync.
        /// </summary>
        public async Task<DataTable> Search(KenpoUnionMstModel model, DBCommon con = null)
        {
            await DbOpen(con);

            sql = "SELECT * FROM 健保組合マスタ WHERE CustomerId = @CustomerId AND 健保組合SEQ = @健保組合SEQ AND 削除フラグ = '0' ORDER BY CustomerId,健保組合SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = model.CustomerId.ToDBString();
            parameters["@健保組合SEQ"] = model.健保組合SEQ.ToDBInteger();
            DataTable dt = await dbCon.GetDataAsync(sql, parameters);
            DbClose();
            return dt;
        }

        /// <summary>
        /// Same lookup as Search but without the 削除フラグ condition, so rows flagged as deleted are
        /// returned as well.
        /// </summary>
        public async Task<DataTable> SearchForAll(KenpoUnionMstModel model, DBCommon con = null)
        {
            await DbOpen(con);

            sql = "SELECT * FROM 健保組合マスタ WHERE CustomerId = @CustomerId AND 健保組合SEQ = @健保組合SEQ ORDER BY CustomerId,健保組合SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = model.CustomerId.ToDBString();
            parameters["@健保組合SEQ"] = model.健保組合SEQ.ToDBInteger();
            DataTable dt = await dbCon.GetDataAsync(sql, parameters);
            DbClose();
            return dt;
        }

        /// <summary>
        /// True when Search yields at least one row. A null table or zero rows gives false, and
        /// rows flagged as deleted do not count.
        /// </summary>
        public async Task<bool> Exists(KenpoUnionMstModel model, DBCommon con = null)
        {
            DataTable dt = await Search(model, con);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like Exists, but built on SearchForAll, so a row counts whatever its 削除フラグ holds.
        /// </summary>
        public async Task<bool> ExistsForAll(KenpoUnionMstModel model, DBCommon con = null)
        {
            DataTable dt = await SearchForAll(model, con);
            if (dt == null || dt.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes every column from the model, including the deletion and audit columns, exactly as
        /// the model holds them. 健保組合SEQ goes through ToDBInteger, the three date columns through
        /// ToDBDate and the rest through ToDBString. The result of ExecuteAsync is not examined, so
        /// true only means the call returned.
        /// </summary>
        public async Task<bool> Insert(KenpoUnionMstModel model, DBCommon con = null)
        {
            await DbOpen(con);

            // The column list and the VALUES list pair up by position, so adding or moving a
            // column means changing both lists and adding a matching parameters entry.
            sql = "INSERT INTO 健保組合マスタ ( CustomerId,健保組合SEQ,健保組合コード,健保組合名称,保険者区分,保険者番号,都道府県コード,郵便番号,住所1,住所2,住所3,電話番号,FAX番号,健組介護保険料調整方法,健組調整保険料調整方法,健組固有項目01,健組固有項目02,健組固有項目03,健組固有項目04,健組固有項目05,健組固有項目06,健組固有項目07,健組固有項目08,健組固有項目09,健組固有項目10,メモ,削除フラグ,削除者ID,削除日時,作成者ID,作成日時,更新者ID,更新日時) VALUES( @CustomerId,@健保組合SEQ,@健保組合コード,@健保組合名称,@保険者区分,@保険者番号,@都道府県コード,@郵便番号,@住所1,@住所2,@住所3,@電話番号,@FAX番号,@健組介護保険料調整方法,@健組調整保険料調整方法,@健組固有項目01,@健組固有項目02,@健組固有項目03,@健組固有項目04,@健組固有項目05,@健組固有項目06,@健組固有項目07,@健組固有項目08,@健組固有項目09,@健組固有項目10,@メモ,@削除フラグ,@削除者ID,@削除日時,@作成者ID,@作成日時,@更新者ID,@更新日時)";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = model.CustomerId.ToDBString();
            parameters["@健保組合SEQ"] = model.健保組合SEQ.ToDBInteger();
            parameters["@健保組合コード"] = model.健保組合コード.ToDBString();
            parameters["@健保組合名称"] = model.健保組合名称.ToDBString();
            parameters["@保険者区分"] = model.保険者区分.ToDBString();
            parameters["@保険者番号"] = model.保険者番号.ToDBString();
            parameters["@都道府県コード"] = model.都道府県コード.ToDBString();
            parameters["@郵便番号"] = model.郵便番号.ToDBString();
            parameters["@住所1"] = model.住所1.ToDBString();
            parameters["@住所2"] = model.住所2.ToDBString();
            parameters["@住所3"] = model.住所3.ToDBString();
            parameters["@電話番号"] = model.電話番号.ToDBString();
            parameters["@FAX番号"] = model.FAX番号.ToDBString();
            parameters["@健組介護保険料調整方法"] = model.健組介護保険料調整方法.ToDBString();
            parameters["@健組調整保険料調整方法"] = model.健組調整保険料調整方法.ToDBString();
            parameters["@健組固有項目01"] = model.健組固有項目01.ToDBString();
            parameters["@健組固有項目02"] = model.健組固有項目02.ToDBString();
            parameters["@健組固有項目03"] = model.健組固有項目03.ToDBString();
            parameters["@健組固有項目04"] = model.健組固有項目04.ToDBString();
            parameters["@健組固有項目05"] = model.健組固有項目05.ToDBString();
            parameters["@健組固有項目06"] = model.健組固有項目06.ToDBString();
            parameters["@健組固有項目07"] = model.健組固有項目07.ToDBString();
            parameters["@健組固有項目08"] = model.健組固有項目08.ToDBString();
            parameters["@健組固有項目09"] = model.健組固有項目09.ToDBString();
            parameters["@健組固有項目10"] = model.健組固有項目10.ToDBString();
            parameters["@メモ"] = model.メモ.ToDBString();
            parameters["@削除フラグ"] = model.削除フラグ.ToDBString();
            parameters["@削除者ID"] = model.削除者ID.ToDBString();
            parameters["@削除日時"] = model.削除日時.ToDBDate();
            parameters["@作成者ID"] = model.作成者ID.ToDBString();
            parameters["@作成日時"] = model.作成日時.ToDBDate();
            parameters["@更新者ID"] = model.更新者ID.ToDBString();
            parameters["@更新日時"] = model.更新日時.ToDBDate();
            await dbCon.ExecuteAsync(sql, parameters);
            DbClose();
            return true;
        }

        /// <summary>
        /// Overwrites every non-key column of the row matching CustomerId and 健保組合SEQ, including
        /// 作成者ID, 作成日時 and the deletion columns. A model missing those values would therefore
        /// replace them. If no row matches, nothing changes and the method still returns true.
        /// </summary>
        public async Task<bool> Update(KenpoUnionMstModel model, DBCommon con = null)
        {
            await DbOpen(con);

            // The key columns appear only in WHERE, so this statement cannot change a row's
            // CustomerId or 健保組合SEQ.
            sql = "UPDATE 健保組合マスタ SET 健保組合コード = @健保組合コード,健保組合名称 = @健保組合名称,保険者区分 = @保険者区分,保険者番号 = @保険者番号,都道府県コード = @都道府県コード,郵便番号 = @郵便番号,住所1 = @住所1,住所2 = @住所2,住所3 = @住所3,電話番号 = @電話番号,FAX番号 = @FAX番号,健組介護保険料調整方法 = @健組介護保険料調整方法,健組調整保険料調整方法 = @健組調整保険料調整方法,健組固有項目01 = @健組固有項目01,健組固有項目02 = @健組固有項目02,健組固有項目03 = @健組固有項目03,健組固有項目04 = @健組固有項目04,健組固有項目05 = @健組固有項目05,健組固有項目06 = @健組固有項目06,健組固有項目07 = @健組固有項目07,健組固有項目08 = @健組固有項目08,健組固有項目09 = @健組固有項目09,健組固有項目10 = @健組固有項目10,メモ = @メモ,削除フラグ = @削除フラグ,削除者ID = @削除者ID,削除日時 = @削除日時,作成者ID = @作成者ID,作成日時 = @作成日時,更新者ID = @更新者ID,更新日時 = @更新日時 WHERE CustomerId = @CustomerId AND 健保組合SEQ = @健保組合SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = model.CustomerId.ToDBString();
            parameters["@健保組合SEQ"] = model.健保組合SEQ.ToDBInteger();
            parameters["@健保組合コード"] = model.健保組合コード.ToDBString();
            parameters["@健保組合名称"] = model.健保組合名称.ToDBString();
            parameters["@保険者区分"] = model.保険者区分.ToDBString();
            parameters["@保険者番号"] = model.保険者番号.ToDBString();
            parameters["@都道府県コード"] = model.都道府県コード.ToDBString();
            parameters["@郵便番号"] = model.郵便番号.ToDBString();
            parameters["@住所1"] = model.住所1.ToDBString();
            parameters["@住所2"] = model.住所2.ToDBString();
            parameters["@住所3"] = model.住所3.ToDBString();
            parameters["@電話番号"] = model.電話番号.ToDBString();
            parameters["@FAX番号"] = model.FAX番号.ToDBString();
            parameters["@健組介護保険料調整方法"] = model.健組介護保険料調整方法.ToDBString();
            parameters["@健組調整保険料調整方法"] = model.健組調整保険料調整方法.ToDBString();
            parameters["@健組固有項目01"] = model.健組固有項目01.ToDBString();
            parameters["@健組固有項目02"] = model.健組固有項目02.ToDBString();
            parameters["@健組固有項目03"] = model.健組固有項目03.ToDBString();
            parameters["@健組固有項目04"] = model.健組固有項目04.ToDBString();
            parameters["@健組固有項目05"] = model.健組固有項目05.ToDBString();
            parameters["@健組固有項目06"] = model.健組固有項目06.ToDBString();
            parameters["@健組固有項目07"] = model.健組固有項目07.ToDBString();
            parameters["@健組固有項目08"] = model.健組固有項目08.ToDBString();
            parameters["@健組固有項目09"] = model.健組固有項目09.ToDBString();
            parameters["@健組固有項目10"] = model.健組固有項目10.ToDBString();
            parameters["@メモ"] = model.メモ.ToDBString();
            parameters["@削除フラグ"] = model.削除フラグ.ToDBString();
            parameters["@削除者ID"] = model.削除者ID.ToDBString();
            parameters["@削除日時"] = model.削除日時.ToDBDate();
            parameters["@作成者ID"] = model.作成者ID.ToDBString();
            parameters["@作成日時"] = model.作成日時.ToDBDate();
            parameters["@更新者ID"] = model.更新者ID.ToDBString();
            parameters["@更新日時"] = model.更新日時.ToDBDate();
            await dbCon.ExecuteAsync(sql, parameters);
            DbClose();
            return true;
        }

        /// <summary>
        /// Removes the matching row outright, whatever its 削除フラグ holds, rather than setting the
        /// flag. Returns true whether or not a row existed.
        /// </summary>
        public async Task<bool> Delete(KenpoUnionMstModel model, DBCommon con = null)
        {
            await DbOpen(con);

            sql = "DELETE FROM 健保組合マスタ WHERE CustomerId = @CustomerId AND 健保組合SEQ = @健保組合SEQ";
            parameters = new Dictionary<string, object>();
            parameters["@CustomerId"] = model.CustomerId.ToDBString();
            parameters["@健保組合SEQ"] = model.健保組合SEQ.ToDBInteger();
            await dbCon.ExecuteAsync(sql, parameters);
            DbClose();
            return true;
        }

        /// <summary>
        /// Returns the first active row as a model. GetModel runs with its default none = true, so
        /// the result is null when no active row matches.
        /// </summary>
        public async Task<KenpoUnionMstModel> SearchForModel(KenpoUnionMstModel model, DBCommon con = null)
        {
            DataTable dt = await Search(model, con);
            return GetModel(GetModelList(dt));
        }

        /// <summary>
        /// Like SearchForModel, but the row may be one flagged as deleted.
        /// </summary>
        public async Task<KenpoUnionMstModel> SearchForAllModel(KenpoUnionMstModel model, DBCommon con = null)
        {
            DataTable dt = await SearchForAll(model, con);
            return GetModel(GetModelList(dt));
        }

        /// <summary>
        /// Never returns null. A null or empty table gives an empty list, and otherwise each row is
        /// mapped in the table's row order.
        /// </summary>
        public List<KenpoUnionMstModel> GetModelList(DataTable dt)
        {
            List<KenpoUnionMstModel> list = new List<KenpoUnionMstModel>();

            if (dt == null || dt.Rows.Count <= 0)
            {
                return list;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                list.Add(GetModelForDataRow(dt.Rows[i]));
            }
            return list;
        }

        /// <summary>
        /// Reads each column by name, so a result set missing any of these columns makes the
        /// DataRow indexer throw. All of them are present here because the queries select *.
        /// 健保組合SEQ is converted with toInt, the three date columns with toDateTime and format "D",
        /// and every other column with toString.
        /// </summary>
        public KenpoUnionMstModel GetModelForDataRow(DataRow row)
        {
            return new KenpoUnionMstModel()
            {
                CustomerId = NsConvert.toString(row["CustomerId"]),
                健保組合SEQ = NsConvert.toInt(row["健保組合SEQ"]),
                健保組合コード = NsConvert.toString(row["健保組合コード"]),
                健保組合名称 = NsConvert.toString(row["健保組合名称"]),
                保険者区分 = NsConvert.toString(row["保険者区分"]),
                保険者番号 = NsConvert.toString(row["保険者番号"]),
                都道府県コード = NsConvert.toString(row["都道府県コード"]),
                郵便番号 = NsConvert.toString(row["郵便番号"]),
                住所1 = NsConvert.toString(row["住所1"]),
                住所2 = NsConvert.toString(row["住所2"]),
                住所3 = NsConvert.toString(row["住所3"]),
                電話番号 = NsConvert.toString(row["電話番号"]),
                FAX番号 = NsConvert.toString(row["FAX番号"]),
                健組介護保険料調整方法 = NsConvert.toString(row["健組介護保険料調整方法"]),
                健組調整保険料調整方法 = NsConvert.toString(row["健組調整保険料調整方法"]),
                健組固有項目01 = NsConvert.toString(row["健組固有項目01"]),
                健組固有項目02 = NsConvert.toString(row["健組固有項目02"]),
                健組固有項目03 = NsConvert.toString(row["健組固有項目03"]),
                健組固有項目04 = NsConvert.toString(row["健組固有項目04"]),
                健組固有項目05 = NsConvert.toString(row["健組固有項目05"]),
                健組固有項目06 = NsConvert.toString(row["健組固有項目06"]),
                健組固有項目07 = NsConvert.toString(row["健組固有項目07"]),
                健組固有項目08 = NsConvert.toString(row["健組固有項目08"]),
                健組固有項目09 = NsConvert.toString(row["健組固有項目09"]),
                健組固有項目10 = NsConvert.toString(row["健組固有項目10"]),
                メモ = NsConvert.toString(row["メモ"]),
                削除フラグ = NsConvert.toString(row["削除フラグ"]),
                削除者ID = NsConvert.toString(row["削除者ID"]),
                削除日時 = NsConvert.toDateTime(row["削除日時"], "D"),
                作成者ID = NsConvert.toString(row["作成者ID"]),
                作成日時 = NsConvert.toDateTime(row["作成日時"], "D"),
                更新者ID = NsConvert.toString(row["更新者ID"]),
                更新日時 = NsConvert.toDateTime(row["更新日時"], "D")
            };
        }

        /// <summary>
        /// Convenience overload that maps the whole table, then applies the same first-row rule as
        /// the list overload.
        /// </summary>
        public KenpoUnionMstModel GetModel(DataTable dt,bool none = true)
        {
            return GetModel(GetModelList(dt),none);
        }

        /// <summary>
        /// Picks the first model and ignores any others; for example, with two models the first is
        /// returned. For a null or empty list, none = true gives null and none = false gives a new
        /// empty KenpoUnionMstModel. Callers can use the empty model to avoid a null check.
        /// </summary>
        public KenpoUnionMstModel GetModel(List<KenpoUnionMstModel> models, bool none = true)
        {
            if (models != null && models.Count >= 1)
            {
                return models[0];
            }
            if (none)
            {
                return null;
            }
            return new KenpoUnionMstModel();
        }
    }
}
