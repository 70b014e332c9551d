/*
 * Turns a help-master DataTable into a list of HelpDataModel objects and picks the first entry of
 * such a list. GetHelpMasterModelList finds each column's position once by name, then walks the
 * rows in table order and fills one model per row through NsConvert. GetPrimaryHelpMasterModel
 * then reads index 0 of that list. HelpDataController inherits these helpers and supplies the
 * query that produces the table.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Ns.Common;
using Ns.Common.User;
using Galvetix.Utility;
using Ns.Common.Data;

namespace Galvetix.Controls.DB.HelpData
{
    class HelpDataBaseController
    {
        /// <summary>
        /// モデルリストからヘルプマスタモデルを取得する
        /// </summary>
        /// <remarks>
        /// 戻り値のモデルがnullの場合はモデルがが存在しない
        /// </remarks>
        /// <param name="models">取得元となるモデルリスト</param>
        /// <returns>先頭のヘルプマスタモデル</returns>
        public HelpDataModel GetPrimaryHelpMasterModel(List<HelpDataModel> models, bool none = false)
        {
            // With two or more models only index 0 is returned, so a caller that expects one row
            // gets whichever row the query's ORDER BY put first.
            if (models.Count >= 1)
            {
                return models[0];
            }
            else
            {
                // none only matters for an empty list: true gives null, false gives a new default
                // model, so callers that do not check for null should pass false.
                if (none)
                {
                    return null;
                }
                else
                {
                    return new HelpDataModel();
                }
            }
        }

        /// <summary>
        /// テーブルからモデルリストを取得する
        /// </summary>
        /// <param name="dt">テーブル情報</param>
        /// <returns>モデルリスト</returns>
        public List<HelpDataModel> GetHelpMasterModelList(DataTable dt)
        {
            List<HelpDataModel> models = new List<HelpDataModel>();
            // A null table and a table with no rows both give an empty list, never null, so
            // callers can loop over the result directly.
            if (dt == null)
            {
                return models;
            }

            if (dt.Rows.Count <= 0)
            {
                return models;
            }
            #region "列を格納"

            // Each position is looked up once here, not once per row. IndexOf returns -1 for a
            // name that is not there, so the table must contain every one of these columns for the
            // row reads below to work.
            int iヘルプID = dt.Columns.IndexOf("ヘルプID");
            int i連番 = dt.Columns.IndexOf("連番");
            int iヘルプ表示区分 =dt.Columns.IndexOf("ヘルプ表示区分");
            int i件名 = dt.Columns.IndexOf("件名");
            int i内容 = dt.Columns.IndexOf("内容");
            int i公開日時 = dt.Columns.IndexOf("公開日時");
            int i終了日時 = dt.Columns.IndexOf("終了日時");
            int i備考 = dt.Columns.IndexOf("備考");
            int i並び順 = dt.Columns.IndexOf("並び順");
            int i有効フラグ = dt.Columns.IndexOf("有効フラグ");
            int i削除フラグ = dt.Columns.IndexOf("削除フラグ");
            int i削除日時 = dt.Columns.IndexOf("削除日時");
            int i削除者ID = dt.Columns.IndexOf("削除者ID");
            int i作成日時 = dt.Columns.IndexOf("作成日時");
            int i作成者ID = dt.Columns.IndexOf("作成者ID");
            int i更新日時 = dt.Columns.IndexOf("更新日時");
            int i更新者ID = dt.Columns.IndexOf("更新者ID");
            #endregion
            #region "モデルリストに格納"
            for (int k = 0; k <= dt.Rows.Count - 1; k++)
            {
                // The model is added first and then filled through models[k]. This only works
                // because the list starts empty and gains exactly one entry per row, which keeps
                // list index and row index k equal.
                models.Add(new HelpDataModel());
                
                models[k].ヘルプID = NsConvert.toString(dt.Rows[k][iヘルプID]);
                models[k].連番 = NsConvert.toInt(dt.Rows[k][i連番]);
                models[k].ヘルプ表示区分 = NsConvert.toString(dt.Rows[k][iヘルプ表示区分]);
                models[k].件名 = NsConvert.toString(dt.Rows[k][i件名]);
                models[k].内容 = NsConvert.toString(dt.Rows[k][i内容]);
                models[k].公開日時 = NsConvert.toDateTime(dt.Rows[k][i公開日時], "D");
                models[k].終了日時 = NsConvert.toDateTime(dt.Rows[k][i終了日時], "D");
                models[k].備考 = NsConvert.toString(dt.Rows[k][i備考]);
                models[k].並び順 = NsConvert.toInt(dt.Rows[k][i並び順]);
                models[k].有効フラグ = NsConvert.toString(dt.Rows[k][i有効フラグ]);
                models[k].削除フラグ = NsConvert.toString(dt.Rows[k][i削除フラグ]);
                models[k].削除日時 = NsConvert.toDateTime(dt.Rows[k][i削除日時], "D");
                models[k].削除者ID = NsConvert.toString(dt.Rows[k][i削除者ID]);
                models[k].作成日時 = NsConvert.toDateTime(dt.Rows[k][i作成日時], "D");
                models[k].作成者ID = NsConvert.toString(dt.Rows[k][i作成者ID]);
                models[k].更新日時 = NsConvert.toDateTime(dt.Rows[k][i更新日時], "D");
                models[k].更新者ID = NsConvert.toString(dt.Rows[k][i更新者ID]);

            }
            #endregion

            return models;
        }
    }
}
