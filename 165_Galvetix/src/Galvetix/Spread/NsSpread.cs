/*
 * Arranges, fills, filters, sorts and exports FarPoint Spread sheets held by a RalraNo control,
 * through the static methods of NsSpread. Columns whose label starts with the "@" prefix are
 * hidden and moved to the front, just after an optional leading check box column. The static
 * startIndex records the first column past that block. SetSpreadColumnSetting or SetSpreadData
 * must run first, because the item, visibility and sort helpers start their loops at startIndex
 * and fit only the sheet that last set it. The export helpers copy the rows checked in column 0
 * and the visible non check box columns into a new sheet and save that sheet, and
 * SpreadSortComparer orders rows by date, then by number, then by text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ns.Common;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Excel;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Linq;
using Ns.Spread;

namespace Galvetix.Spread
{
    /// <summary>
    /// Static helpers only; startIndex is shared by every caller, so arranging one sheet changes
    /// the start column that later calls use for any other sheet.
    /// </summary>
    public class NsSpread
    {
        #region プロパティ
        // 非表示プレフィックス
        public const string hideFlg = "@";

        // プレフィックス非表示を考慮した先頭位置
        public static int startIndex = 0;
        #endregion

        #region 初期処理
        /// <summary>
        /// スプレッド基本設定(废除了Columns设置)
        /// </summary>
        /// <param name="spread">スプレッド</param>
        public static void setSpreadRowsSetting(ref RalraNo spread,int rowHeight = 40)
        {
            // The height is set on the sheet's default row rather than on each row; SetSpreadData
            // calls this after it has set the row count for new data.
            SheetView sheet = spread.ActiveSheet;
            // 行設定
            ((Row)sheet.Rows.Default).Height = rowHeight;
        }

        #endregion
        

        #region 広域処理
        /// <summary>
        /// あいまい検索
        /// </summary>
        /// <param name="dtBase">検索対象テーブル</param>
        /// <param name="target">検索対象列名</param>
        /// <param name="value">検索値</param>
        public static System.Data.DataTable SearchFuzzy(DataTable dtBase, List<string> target, string value)
        {

            // A blank or whitespace search value returns the input table itself, unfiltered, and
            // this check runs before the null check, so a null table with a blank value comes back
            // as null.
            if (string.IsNullOrWhiteSpace(value)) { return dtBase; };

            // With a non-blank value, a null or row-less table yields a new table with no columns
            // at all, not a copy of the schema.
            if (dtBase == null || dtBase.Rows.Count <= 0) { return new DataTable(); };

            var listColTarget = new List<string>();

            var listColNotTarget = new List<string>();

            // 检查每个列名是否存在于源DataTable中
            foreach (var item in target)
            {
                // Requested names that the table lacks are sorted out here, so the later read of
                // each row by column index only touches columns that exist.
                if (dtBase.Columns.Contains(item))
                {
                    listColTarget.Add(item);
                }
                else
                {
                    listColNotTarget.Add(item);
                }
            }

            // When none of the requested columns exists, the whole table is returned unfiltered
            // rather than an empty result.
            if(listColTarget.Count == 0) { return dtBase; }

            // 创建过滤后的表结构
            var filterdt = dtBase.Clone();

            // 缓存列索引加速访问
            var columnIndexes = listColTarget.ToDictionary(
                name => name,
                name => dtBase.Columns.IndexOf(name)
            );


            // The search value and each cell text pass through the same NormalizeFuzzy extension,
            // so matching is a substring test on normalized text; for example a normalized value
            // "ab" matches a normalized cell "xabz".
            string normalizedValue = value.NormalizeFuzzy();


            // 逐行逐列检查
            foreach (DataRow row in dtBase.Rows)
            {
                foreach (var column in columnIndexes)
                {
                    // Column positions were looked up once before the loop, so each cell is read
                    // by index rather than by name.
                    string cellValue = NsConvert.toString(row[column.Value]).NormalizeFuzzy();
                    if (cellValue.Contains(normalizedValue))
                    {
                        // ImportRow copies the row into the clone and leaves dtBase unchanged; the
                        // break stops the column loop, so a row matching in two columns is added
                        // once, not twice.
                        filterdt.ImportRow(row); // 匹配则添加整行
                        break; // 找到匹配后跳出内层循环
                    }
                }
            }

            // The result has dtBase's column layout but holds copies of only the matching rows, in
            // source order.
            return filterdt;
        }
        #endregion


        #region 列項目の配置処理
        /// <summary>
        /// 列項目の配置
        /// </summary>
        public static void SetSpreadColumnSetting(ref RalraNo spread)
        {
            // Same arrangement as the SheetView overload below, taking the sheet from the control;
            // both overloads reset startIndex.
            SheetView sheet = spread.ActiveSheet;


            // The first pass hides every "@" column and stops it from being resized; column
            // positions are not changed here.
            foreach(Column col in sheet.Columns)
            {
                if (col.Label.Substring(0, 1) == hideFlg)
                {
                    col.Visible = false;
                    col.Resizable = false;
                }
            }

            //チェックボックス除外
            startIndex = sheet.Columns[0].CellType is CheckBoxCellType ? 1 : 0;

            //表示用のfor文
            for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
            {
                // The second pass walks from startIndex, moves each "@" column to startIndex and
                // then advances startIndex, so hidden columns gather at the front in their
                // original order. Example with labels [check box, A, @id, B, @key]: startIndex
                // starts at 1, @id moves from 2 to 1 and startIndex becomes 2, @key moves from 4
                // to 2 and startIndex becomes 3, leaving [check box, @id, @key, A, B].
                if (sheet.Columns[i].Label.Substring(0, 1) == NsSpread.hideFlg)
                {

                    // Moving the column at i down to startIndex shifts the columns between them
                    // right by one, so the column that was at i+1 is still at i+1 and the loop
                    // skips nothing.
                    sheet.MoveColumn(i, startIndex, true);
                    // After the loop startIndex equals the check box column count plus the number
                    // of "@" columns, and every later helper starts from it.
                    startIndex = startIndex + 1;
                }
            }

        }

        /// <summary>
        /// 列項目の配置
        /// </summary>
        public static void SetSpreadColumnSetting(SheetView sheet)
        {
            // Same steps as the RalraNo overload, for callers that already hold a SheetView.
            foreach (Column col in sheet.Columns)
            {
                if (col.Label.Substring(0, 1) == hideFlg)
                {
                    col.Visible = false;
                    col.Resizable = false;
                }
            }

            //チェックボックス除外
            startIndex = sheet.Columns[0].CellType is CheckBoxCellType ? 1 : 0;

            //表示用のfor文
            for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
            {
                // On a sheet that is already arranged, each "@" column is moved onto its own
                // position, so repeated calls keep the order and give the same startIndex.
                if (sheet.Columns[i].Label.Substring(0, 1) == NsSpread.hideFlg)
                {

                    sheet.MoveColumn(i, startIndex, true);
                    startIndex = startIndex + 1;
                }
            }

        }
        #endregion


        #region 基本設定(データ)
        /// <summary>
        /// スプレッドデータ設定
        /// </summary>
        /// <param name="spread">スプレッド</param>
        /// <param name="dt">データソース</param>
        public static void SetSpreadData(ref RalraNo spread, DataTable dt,int rowHeight = 40)
        {
            // When the control has no active sheet, nothing is written and startIndex keeps its
            // earlier value.
            SheetView sheet = spread.ActiveSheet;
            // nullの場合は何もしない
            if (sheet == null) { return; }
            //書き込み行数
            int kakikomigyo = -1;
            // Column labels and tags are captured once, before any column is moved later in this
            // method, so their list positions equal the current sheet column indexes.
            if (dt != null)
            {
                // 表列名
                List<string> sheatColumnLabel = sheet.Columns.Cast<Column>().Select(col => col.Label).ToList();
                
                // 表列項目
                List<object> sheatColumnTag = sheet.Columns.Cast<Column>().Select(col => col.Tag).ToList();
                
                
                // The row count is set to the table's row count before copying, so the sheet has
                // exactly one row per DataRow.
                sheet.RowCount = dt.Rows.Count;
                // Each DataTable column is matched to a sheet column first by exact label, then by
                // the label with the "@" prefix, then by Tag; a hidden "@ID" column therefore
                // still receives data from a table column named "ID".
                foreach (DataColumn item in dt.Columns)
                {
                    // スプレッドの列名にテーブルの項目名が存在するか
                    kakikomigyo = sheatColumnLabel.IndexOf(item.ColumnName);

                    //見つからなかったら@を先逆つけて再検索
                    if (kakikomigyo == -1)
                    {
                        kakikomigyo = sheatColumnLabel.IndexOf("@" + item.ColumnName);
                    }

                    // スプレッドの列項目にテーブルの項目名が存在するか（formTagを設定したスプレッドは、この方式で列の項目を指定する）
                    if (kakikomigyo == -1)
                    {
                        kakikomigyo = sheatColumnTag.IndexOf(item.ColumnName);
                    }

                    // A table column with no match is skipped, and a sheet column with no matching
                    // table column is not written.
                    if (kakikomigyo >= 0)
                    {
                        for (int r = 0; r < dt.Rows.Count; r++)
                        {
                            // Values are copied cell by cell, so the sheet keeps the DataTable's
                            // row order.
                            sheet.Cells[r, kakikomigyo].Value = dt.Rows[r][item.ColumnName];
                        }
                    }
                }

            }
            else
            {
                // A null table empties the sheet, but the column arrangement below still runs.
                sheet.RowCount = 0;
            }

            // チェックボックス除外
            foreach (Column col in sheet.Columns)
            {
                // The hide-and-move steps of SetSpreadColumnSetting run only after the data is
                // written, so the label matching above used the column order from before this
                // rearrangement, and startIndex ends up describing this sheet.
                if (col.Label.Substring(0, 1) == hideFlg)
                {
                    col.Visible = false;
                    col.Resizable = false;
                }
            }
            startIndex = sheet.Columns[0].CellType is CheckBoxCellType ? 1 : 0;

            for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
            {
                if (sheet.Columns[i].Label.Substring(0, 1) == hideFlg)
                {

                    sheet.MoveColumn(i, startIndex, true);
                    startIndex = startIndex + 1;
                }
            }



            // Row height is applied last, after RowCount has been set for the new data.
            setSpreadRowsSetting(ref spread,rowHeight);

            spread.SetPreviousFocus();
        }
        #endregion

        #region 詳細設定(データ)

        /// <summary>
        /// 表示列選択チェックボックス項目ソート
        /// </summary>
        /// <param name="spread">spread.ActiveSheet.ColumnHeaderColumn[0,0]</param>
        /// dicSortBefore<スプレッドの列項番、スーパーの並び順>
        /// dicSortAfter<表示順、列名>
        public static void setSpreadItemSetting(ref RalraNo spread, Dictionary<int,string> dicSortAfter) {
  
            // チェックボックス
            Dictionary<int, string> dicSortBefore = new Dictionary<int, string>();

            // 移動対象列項番<仮順番、スーパーの並び順>
            Dictionary<int, int> dicTmp = new Dictionary<int, int>();


            // dicSortAfter maps a display order to a column label. Labels are matched against the
            // columns from startIndex on, and the columns found are brought forward and shown in
            // the order their matches were added. Every column after them is hidden.
            SheetView sheetView = spread.ActiveSheet;


            // 表示順<表示順、列名>作成
            for (int i = startIndex; i <= sheetView.Columns.Count - 1; i++)
            {
                // Keys run startIndex, startIndex+1 and so on, so each key equals the column index
                // it was read from.
                dicSortBefore[dicSortBefore.Count + startIndex] = sheetView.Columns[i].Label;
            }

            


            // 移動対象列項番<仮順番、スーパーの並び順>作成
            foreach (var dic in dicSortAfter.Keys)
            {
                // Each wanted label is matched to the first column with that label, and a label
                // with no column is dropped. Two entries that name the same column leave a single
                // dicTmp entry keyed by that column index, so that column moves once.
                foreach (var dic2 in dicSortBefore.Keys)
                {
                    if (dicSortAfter[dic] == dicSortBefore[dic2])
                    {
                        dicTmp[dic2] = dic;
                        break;
                    }
                }
            }

            // 移動対象列項番取得
            List<int> listTmp = dicTmp.Keys.ToList();

            // 列項目並び替え
            for (int i = 0; i <= listTmp.Count - 1; i++)
            {
                // Columns move in the order of listTmp, each to the next slot after startIndex,
                // and each is made visible and resizable.
                sheetView.MoveColumn(listTmp[i], startIndex + i, true);

                sheetView.Columns[startIndex + i].Visible = true;
                sheetView.Columns[startIndex + i].Resizable = true;

                // 参照している順番の変動対応
                for (int j = 0; j <= listTmp.Count - 1; j++)
                {
                    // Moving column listTmp[i] down to startIndex+i pushes the columns from
                    // startIndex+i up to listTmp[i]-1 right by one, so pending indexes in that
                    // range are raised by one. Example with startIndex 1 and listTmp [4, 2]:
                    // column 4 moves to 1, the pending 2 lies in [1, 4) and becomes 3, and the
                    // next step moves column 3 to 2.
                    if (startIndex + i <= listTmp[j] && listTmp[j] < listTmp[i])
                    {
                        listTmp[j] = listTmp[j] + 1;
                    }
                }
            }

            // After the moves the selected columns occupy startIndex through
            // startIndex+dicTmp.Count-1; every column beyond them is hidden and locked, including
            // columns that were visible before.
            for (int i = startIndex + dicTmp.Count; i <= sheetView.Columns.Count - 1; i++)
            {
                sheetView.Columns[i].Visible = false;
                sheetView.Columns[i].Resizable = false;
            }


        }

        #endregion


        #region 共通処理

        /// <summary>
        /// 表示項目行取得
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> getShowItems(RalraNo spread) {
            SheetView sheet;
            Dictionary<int, string> dicShow = new Dictionary<int, string>();
            sheet = spread.ActiveSheet;

            try
            {
                // Keys are startIndex plus the number of visible columns found so far, so they are
                // display positions, not sheet column indexes; with startIndex 1 and only columns
                // 1 and 3 visible, the keys are 1 and 2. The result has the same shape as the
                // dicSortAfter argument of setSpreadItemSetting.
                for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
                {
                    if (sheet.Columns[i].Visible)
                    {
                        dicShow[dicShow.Count + startIndex] = NsConvert.toString(sheet.Columns[i].Label);
                    }
                }

                return dicShow;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 非表示項目行取得
        /// </summary>
        /// <returns></returns>
        public static DataTable getHideItems(RalraNo spread)
        {
            SheetView sheet;
            DataTable dt = new DataTable(); ;
            

            try
            {

                // The table gets one row with the label of each invisible column at or after
                // startIndex; the "@" columns before startIndex are not included.
                dt.Columns.Add("項目");

                // スプレッドシートを取得
                sheet = spread.ActiveSheet;

                

                // 非表示列を取得
                for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
                {
                    if (sheet.Columns[i].Visible == false)
                    {
                        DataRow dr = dt.NewRow();
                        dr["項目"] = sheet.Columns[i].Label;
                        dt.Rows.Add(dr);
                    }
                }

                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 非表示項目行取得
        /// </summary>
        /// <returns></returns>
        public static DataTable getHideItems(RalraNo spread, Dictionary<int,string> dicShowItem)
        {
            SheetView sheet;
            DataTable dt = new DataTable();
            // flg marks whether the current column's label appears among dicShowItem's values, and
            // it is reset after each column.
            bool flg = false;


            try
            {

                dt.Columns.Add("値");
                dt.Columns.Add("項目");

                // スプレッドシートを取得
                sheet = spread.ActiveSheet;


                // プレフィックス除外を考慮して配置処理
                for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
                {

                    // Matching is by label only, so a listed label keeps its column out of the
                    // result whether or not that column is actually visible.
                    foreach(string hidItem in dicShowItem.Values)
                    {
                        if (sheet.Columns[i].Label == hidItem)
                        {
                            flg = true;
                            break;
                        }
                    }

                    if (!flg)
                    {
                        DataRow dr = dt.NewRow();
                        // 値 holds the sheet column index, which matches the sheet only until
                        // columns are moved again.
                        dr["値"] = i;
                        dr["項目"] = sheet.Columns[i].Label;
                        dt.Rows.Add(dr);
                    }

                    flg = false;
                }

                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// スプレッド項目表示
        /// </summary>
        public static Dictionary<int, string> setAllItemDisplay(ref RalraNo spread) {

            SheetView sheet;
            Dictionary<int, string> dic = new Dictionary<int, string>();


            // スプレッドシートを取得
            sheet = spread.ActiveSheet;

            // 全列を取得
            for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
            {
                    // Keys here are real column indexes from startIndex on, every column is
                    // included whether visible or not, and the sheet itself is not changed.
                    dic[i] = sheet.Columns[i].Label;
            }

            return dic;
        }

        /// <summary>
        /// スプレッド項目ソート設定
        /// </summary>
        /// <param name="spread"></param>
        public static void setAllSpreadColumnSort(ref RalraNo spread)
        {
            List<int> listTmp = new List<int>();


            SheetView sheet = spread.ActiveSheet;


            // プレフィックス除外を考慮して配置処理
            for (int i = startIndex; i <= sheet.Columns.Count - 1; i++)
            {

                // Enables automatic sorting on every column from startIndex on; the "@" columns
                // before it are not changed.
                sheet.Columns[i].AllowAutoSort = true;

            }
        }

        /// <summary>
        /// スプレッド列項目ソート設定
        /// </summary>
        /// <param name="spread">スプレッド</param>
        /// <param name="target">ソート対象項目</param>
        public static void setSpreadColumnSort(ref RalraNo spread, Dictionary<int,SortIndicator> target)
        {

            SheetView sheet;
            // A control without an active sheet makes the method return without sorting.
            if (spread.ActiveSheet != null)
            {
                sheet = spread.ActiveSheet;
            }
            else
            {
                // 列見出し行がない場合エラー（画面作成時のbug潰し）
                return;
            }

            // Keys are sheet column indexes, and entries with SortIndicator.None are skipped. Each
            // other entry sorts all rows in turn with SpreadSortComparer, so with several keys a
            // later entry re-sorts rows already sorted by an earlier one.
            foreach (int i in target.Keys)
            {
                // ソート設定
                if (target[i] != SortIndicator.None)
                {
                    bool ascending = target[i] == SortIndicator.Ascending;

                    // この列をソート
                    sheet.SortRows(i, ascending, true,new SpreadSortComparer());

                    // The header indicator is set after SortRows, so the column shows the
                    // direction that was just applied.
                    sheet.Columns[i].SortIndicator = ascending ? SortIndicator.Ascending : SortIndicator.Descending;
                }
            }
        }

        /// <summary>
        /// Copies cell values into a DataTable of string columns, one per sheet column.
        /// headerOption 0 takes names from the first row and skips that row. 2 uses names 項目1, 項目2
        /// and so on and also skips the first row. Any other value uses those names and keeps the
        /// first row as data. Example with 3 rows: options 0 and 2 give 2 data rows, option 1 gives
        /// 3. An empty sheet returns a table with no columns.
        /// </summary>
        public static System.Data.DataTable ConvertSpreadToDataTable(SheetView sheet, int headerOption)
        {

            var dt = new System.Data.DataTable();

            if (sheet.RowCount == 0) { return dt; }


            //書き込み開始行
            int HeaderStartRowIndex = 0;


            // 0：スプレッドの先頭行を列名として作成
            if (headerOption == 0 && sheet.RowCount > 0)
            {
                // With option 0 the first-row values become column names, so they must be
                // distinct, since DataTable throws on a duplicate column name; a cell with a null
                // Value gets 項目{n}, where n is the 1-based column number.
                for (int col = 0; col < sheet.ColumnCount; col++)
                {
                    // 先頭行のセルに値がない場合は「項目{n}」をデフォルト名とする
                    string colName = sheet.Cells[0, col].Value?.ToString() ?? ($"項目{col + 1}");

                    // 列項目の場所に列名を補充
                    dt.Columns.Add(colName, typeof(string));

                }
                //先頭行はカラム名として消化されたので、書き込み開始行を１行分移動させる
                HeaderStartRowIndex = 1;
            }
            else
            {
                 // 列名に連番を振る
                 for (int col = 0; col < sheet.ColumnCount; col++)
                 {
                     dt.Columns.Add($"項目{col + 1}", typeof(string));
                 }
                // 2：先頭行を読み飛ばしてデータの書き込み開始
                HeaderStartRowIndex = headerOption == 2 ? 1 : 0;
            }




            for (int rowIdx = HeaderStartRowIndex; rowIdx < sheet.RowCount; rowIdx++)
            {
                DataRow newRow = dt.NewRow(); // 每行新建数据行
                for (int col = 0; col < sheet.ColumnCount; col++)
                {
                    // Each cell is stored as text, and a null value becomes an empty string rather
                    // than DBNull.
                    newRow[col] = sheet.Cells[rowIdx, col].Value?.ToString() ?? string.Empty;
                }
                dt.Rows.Add(newRow);
            }

            return dt;
        }

        /// <summary>
        /// スプレッド表示項目のCSV出力
        /// </summary>
        /// <param name="spread">対象spread</param>
        /// <param name="savePath">保存パス</param>
        public static void ExportSpreadDisplayItems(ref RalraNo spread, string savePath ="")
        {
            // Copies the checked rows and the visible non check box columns into a new sheet, then
            // saves it as CSV, .xls or .xlsx according to the extension of the path. Every
            // exception, including one rethrown from the file dialog, ends in a message box, so
            // callers never see an exception.
            SheetView sheet;

            //一時Spread
            RalraNo tmpSpread = new RalraNo();
            SheetView tmpSheet = new SheetView();


            List<int> listColIndex = new List<int>();
            List<int> listRowIndex = new List<int>();

            // chkFlg records whether any row was checked, and it decides the early return below.
            bool chkFlg = false;
            string outputPath = "";


            try
            {

                // スプレッドシートを取得
                sheet = spread.ActiveSheet;


                // 選択された行を取得
                for (int r = 0; r <= sheet.RowCount - 1; r++)
                {
                    //チェックボックスがオンなら記録
                    if (Convert.ToBoolean(sheet.Cells[r, 0].Value))
                    {
                        // Convert.ToBoolean returns false for a null cell value, so rows with an
                        // empty column 0 are left out; a value that cannot be read as a boolean
                        // throws and ends in the error message.
                        listRowIndex.Add(r);
                        chkFlg = true;
                    }
                }

                // 表示項目列を取得
                for (int c = 0; c <= sheet.ColumnCount - 1; c++)
                {
                    // 列項目のチェックボックスは対象外
                    if (!(sheet.ColumnHeader.Columns[c].CellType is CheckBoxCellType) && sheet.ColumnHeader.Columns[c].Visible)
                    {
                        // The test reads the column header's cell type and visibility, so hidden
                        // "@" columns and a check box column are left out.
                        listColIndex.Add(c);
                    }
                }

                //未チェック行があれば出力対象なしと出力せず戻る
                if (!chkFlg)
                {
                    // With no checked row the method stops here, before any file dialog is shown.
                    MessageBox.Show("出力対象が選択されていません。");
                    return;
                }



                // 出力用Spreadに列数行数を反映させる


                tmpSheet.Rows.Count = listRowIndex.Count;
                tmpSheet.Columns.Count = listColIndex.Count;


                // 値を出力用Spreadに貼り付ける

                for (int i = 0; i <= listColIndex.Count - 1; i++)
                {

                    // スプレッドシートの列ヘッダ分ループ（複数行：複数行の場合に２行目以降の列項目を片方の項目の後ろに付ける）
                    for (int j = 0; j <= sheet.ColumnHeaderRowCount - 1; j++)
                    {
                        // サブ列項目の１行目
                        if (j == 0)
                        {

                            // With a multi-row column header, the label starts from the first
                            // header row and each non-empty lower row is appended, joined with "_"
                            // unless the label is still empty. Header rows "売上" and "金額" give
                            // "売上_金額", and an empty first row over "金額" gives "金額".
                            tmpSheet.ColumnHeader.Columns[i].Label = sheet.ColumnHeader.Cells[j, listColIndex[i]].Text;

                        }
                        // 列の相対位置に列項目名があるとき続きを記述する
                        else if (NsConvert.toString(sheet.ColumnHeader.Cells[j, listColIndex[i]].Text) != "")
                        {
                            tmpSheet.ColumnHeader.Columns[i].Label +=
                                NsConvert.toString(tmpSheet.ColumnHeader.Columns[i].Label) == ""
                                ? NsConvert.toString(sheet.ColumnHeader.Cells[j, listColIndex[i]].Text)
                                : "_" + sheet.ColumnHeader.Cells[j, listColIndex[i]].Text;

                        }
                    }

                    //行項目を出力用Spreadに貼り付ける
                    for (int j = 0; j <= listRowIndex.Count - 1; j++)
                    {
                        // The cell type is copied along with the value, so the output sheet keeps
                        // each source cell's type.
                        tmpSheet.Cells[j, i].CellType = sheet.Cells[listRowIndex[j], listColIndex[i]].CellType;
                        tmpSheet.Cells[j, i].Value = sheet.Cells[listRowIndex[j], listColIndex[i]].Value;
                    }
                }


                // スプレッドを出力用スプレッドに配置

                tmpSpread.Sheets.Add(tmpSheet);

                // 配置方法が選択されていない場合はファイルを選んできてもらう
                if (savePath == "")
                {
                    try
                    {
                        if (NsDialog.ShowSavePathDialog(
                                "CSVファイル (*.csv)|*.csv|すべてのファイル (*.*)|*.*",
                                "保存先を指定",
                                "csv",
                                "個人一覧.csv",
                                ref outputPath
                                ) != DialogResult.OK)
                        { return; }
                    }
                    catch
                    {
                        throw;
                    }

                }
                else
                {
                    outputPath = savePath;
                }

                // The extension is lower-cased, so ".CSV" and ".csv" both save as text; .xls and
                // .xlsx are saved through SaveExcel on the temporary control that holds tmpSheet.
                switch (Path.GetExtension(outputPath).ToLower())
                {
                    case ".csv":
                        // The text file uses a comma between columns and includes column headers,
                        // whose labels were built above.
                        tmpSheet.SaveTextFile(outputPath, TextFileFlags.None, IncludeHeaders.ColumnHeadersCustomOnly, "", ",", "");
                        MessageBox.Show("出力しました。");

                        break;
                    case ".xls":
                        tmpSpread.SaveExcel(outputPath, ExcelSaveFlags.SaveAsFiltered);
                        MessageBox.Show("出力しました。");
                        break;
                    case ".xlsx":
                        // OOXML format is added only for .xlsx, and both Excel saves pass
                        // SaveAsFiltered.
                        tmpSpread.SaveExcel(outputPath, ExcelSaveFlags.SaveAsFiltered | ExcelSaveFlags.UseOOXMLFormat);
                        MessageBox.Show("出力しました。");
                        break;
                    default:
                        MessageBox.Show("形式が対応していません。");
                        break;
                }



            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("CSV出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// csv出力
        /// </summary>
        public static void ExportSpreadInCSV(ref RalraNo spread, string savePath = "")
        {
            // Saves the active sheet directly, without picking out checked rows or visible
            // columns, and unlike the other exports shows no message on success.
            string outputPath = "";

            try
            {
                // 配置方法が選択されていない場合はファイルを選んできてもらう
                if (savePath == "")
                {
                    // Text files are listed first in the filter, while the default extension and
                    // file name are CSV.
                    if (NsDialog.ShowSavePathDialog(
                            "テキストファイル (*.txt)|*.txt|CSVファイル (*.csv)|*.csv|すべてのファイル (*.*)|*.*",
                            "保存先を指定",
                            "csv",
                            "個人一覧.csv",
                            ref outputPath
                            ) != DialogResult.OK)
                    { return; }
                }
                else
                {
                    outputPath = savePath;
                }


                spread.ActiveSheet.SaveTextFile(outputPath, TextFileFlags.None, IncludeHeaders.ColumnHeadersCustomOnly, "", ",", "");

            }
            catch (Exception ex)
            {
                MessageBox.Show("CSV出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// スプレッド表示項目のCSV出力
        /// </summary>
        /// <param name="spread">対象spread</param>
        /// <param name="savePath">保存パス</param>
        public static void ExportSpreadDisplayItemsInCSV(ref RalraNo spread, string savePath = "")
        {
            // Gathers the same rows and columns as ExportSpreadDisplayItems, but does not check
            // for an empty selection, takes each header from the sheet column label, copies values
            // without cell types, and always writes a text file whatever the chosen extension.
            SheetView sheet;
            
  
            //一時Spread
            SheetView tmpSheet = new SheetView();


            List<int> listColIndex = new List<int>();
            List<int> listRowIndex = new List<int>();

            string outputPath = "";


            try
            {
                // スプレッドシートを取得
                sheet = spread.ActiveSheet;


                // 選択された行を取得
                for (int r = 0; r <= sheet.RowCount - 1; r++)
                {
                    //チェックボックスがオンなら記録
                    if (Convert.ToBoolean(sheet.Cells[r, 0].Value))
                    {
                        // When no row is checked, listRowIndex stays empty and the output sheet
                        // gets zero rows.
                        listRowIndex.Add(r);
                    }
                }

                // 表示項目列を取得
                for (int c = 0; c <= sheet.ColumnCount - 1; c++)
                {
                    // 列項目のチェックボックスは対象外
                    if (!(sheet.ColumnHeader.Columns[c].CellType is CheckBoxCellType) && sheet.ColumnHeader.Columns[c].Visible)
                    {
                        listColIndex.Add(c);
                    }
                }


                // 出力用Spreadに列数行数を反映させる
                tmpSheet.Rows.Count = listRowIndex.Count;
                tmpSheet.Columns.Count = listColIndex.Count;


                // 値を出力用Spreadに貼り付ける

                for (int i = 0; i <= listColIndex.Count - 1; i++)
                {
                    // The label comes from the sheet column itself, so a multi-row header is not
                    // combined here as it is in ExportSpreadDisplayItems.
                    tmpSheet.ColumnHeader.Columns[i].Label = sheet.Columns[listColIndex[i]].Label;

                    //行項目を出力用Spreadに貼り付ける
                    for (int j = 0; j <= listRowIndex.Count - 1; j++)
                    {
                        tmpSheet.Cells[j, i].Value = sheet.Cells[listRowIndex[j], listColIndex[i]].Value;
                    }
                }


                // 配置方法が選択されていない場合はファイルを選んできてもらう
                if (savePath == "")
                {
                    if (NsDialog.ShowSavePathDialog(
                            "CSVファイル (*.csv)|*.csv|テキストファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*",
                            "保存先を指定",
                            "csv",
                            "個人一覧.csv",
                            ref outputPath
                            ) != DialogResult.OK)
                    { return; }
                }
                else
                {
                    outputPath = savePath;
                }


                tmpSheet.SaveTextFile(outputPath, TextFileFlags.None, IncludeHeaders.ColumnHeadersCustomOnly, "", "", "");
                MessageBox.Show("出力しました。");

            }
            catch (Exception ex)
            {
                MessageBox.Show("CSV出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }


        /// <summary>
        /// スプレッド表示項目のExcel出力
        /// </summary>
        /// <param name="spread">対象spread</param>
        /// <param name="savePath">保存パス</param>
        public static void ExportSpreadDisplayItemsInExcel(ref RalraNo spread, string savePath = "")
        {
            // Builds the same selection as ExportSpreadDisplayItemsInCSV and saves it through a
            // new RalraNo control that holds the copied sheet.
            RalraNo ExcelSpread = new RalraNo();

            SheetView tmpSheet = new SheetView();
            //一時Spread
            SheetView sheet ;

            List<int> listColIndex = new List<int>();
            List<int> listRowIndex = new List<int>();


            string outputPath = "";


            try
            {


                // スプレッドシートを取得
                sheet = spread.ActiveSheet;


                // 選択された行を取得
                for (int r = 0; r <= sheet.RowCount - 1; r++)
                {
                    //チェックボックスがオンなら記録
                    if (Convert.ToBoolean(sheet.Cells[r, 0].Value))
                    {
                        listRowIndex.Add(r);
                    }
                }

                // 表示項目列を取得
                for (int c = 0; c <= sheet.ColumnCount - 1; c++)
                {
                    // 列項目のチェックボックスは対象外
                    if (!(sheet.ColumnHeader.Columns[c].CellType is CheckBoxCellType) && sheet.ColumnHeader.Columns[c].Visible)
                    {
                        listColIndex.Add(c);
                    }
                }


                // 出力用Spreadに列数行数を反映させる
                tmpSheet.Rows.Count = listRowIndex.Count;
                tmpSheet.Columns.Count = listColIndex.Count;


                // 値を出力用Spreadに貼り付ける

                for (int i = 0; i <= listColIndex.Count - 1; i++)
                {
                    tmpSheet.ColumnHeader.Columns[i].Label = sheet.Columns[listColIndex[i]].Label;

                    //行項目を出力用Spreadに貼り付ける
                    for (int j = 0; j <= listRowIndex.Count - 1; j++)
                    {
                        tmpSheet.Cells[j, i].Value = sheet.Cells[listRowIndex[j], listColIndex[i]].Value;
                    }
                }


                // 配置方法が選択されていない場合はファイルを選んできてもらう
                if (savePath == "")
                {
                    // The dialog offers only an all-files filter with xlsx as default extension,
                    // and the chosen path is used as given because the save below always uses
                    // OOXML format.
                    if (NsDialog.ShowSavePathDialog(
                            "すべてのファイル (*.*)|*.*",
                            "保存先を指定",
                            "xlsx",
                            "個人一覧.xlsx",
                            ref outputPath
                            ) != DialogResult.OK)
                    { return; }
                }
                else
                {
                    outputPath = savePath;
                }


                ExcelSpread.Sheets.Add(tmpSheet);
                ExcelSpread.SaveExcel(outputPath, ExcelSaveFlags.UseOOXMLFormat);
                MessageBox.Show("出力しました。");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Excelファイル出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        #endregion

    }

    #region スプレッドのソート並べ替え際に使用するcompare
    /// <summary>
    /// Compares cell values for SortRows: nulls come first, two dates compare as dates, two numbers
    /// compare by value, and anything else compares as text.
    /// </summary>
    public class SpreadSortComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // A null sorts before any non-null value, and two nulls are equal.
            if (x == null && y == null) { return 0; }
            if (x == null) { return -1; }
            if (y == null) { return 1; }

            // 文字列に変換
            string a = NsConvert.toString(x);
            string b = NsConvert.toString(y);


            // 日付として比較できるか確認し比較
            if (NsCheck.IsDate(a, true) && NsCheck.IsDate(b, true))
            {
                // Both values must pass NsCheck.IsDate before either is converted; one date and
                // one non-date fall through to the numeric and text tests.
                DateTime dtA = NsConvert.toDateTime(a, "D");
                DateTime dtB = NsConvert.toDateTime(b, "D");
                return dtA.CompareTo(dtB);
            }

            // 数値として比較できるか確認し比較
            if (double.TryParse(a, out double numA) && double.TryParse(b, out double numB))
            {
                // double.TryParse uses the current culture and both values must parse, so, if
                // neither counts as a date, "9" and "10" compare as 9 < 10 rather than as text,
                // where "10" sorts before "9".
                return numA.CompareTo(numB);
            }

            // 文字列比較
            return string.Compare(x?.ToString(), y?.ToString());
        }
    }


    #endregion
}
