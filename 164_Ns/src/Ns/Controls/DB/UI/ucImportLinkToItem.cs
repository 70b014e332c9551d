/*
 * Lets the user map rows of an item list, filled from a DataTable with 項目, 設定, 親子 and 区分 columns,
 * onto the columns of a CSV or Excel file, and then builds DataTables of the mapped values. A
 * ShowImportLinkToItem overload fills the item list and asks for the file and its import settings.
 * It loads the file into the hidden spImportData sheet, converts it to DtImportData, shows it
 * transposed in spTargetItemList and auto-links rows whose names match. Every link lives in
 * dicLink, keyed by item-list row with a list of target-list rows, and the state column and cell
 * colours mirror it. Links are made by button or by dragging from the target list, and released by
 * button, by double click or by dragging back; import start checks mandatory rows, may ask for
 * value mappings, fills the result properties and raises ucClose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;
using Ns.Common;
using Ns.Common.Enums;
using Ns.Spread;
using Galvetix.Controls.DB.UI;
using Galvetix.Spread;

namespace Ns.Controls.DB.UI
{

    public partial class ucImportLinkToItem : UserControl
    {
        /// <summary>
        /// Only lays out the designer controls; the lists stay empty until one of the
        /// ShowImportLinkToItem overloads fills them.
        /// </summary>
        public ucImportLinkToItem()
        {
            InitializeComponent();
        }

        #region プロパティ
        /// <summary>
        /// Set by btnImportStart_Click to the dicLink object itself, so it holds item-list rows as
        /// keys and, as values, target-list rows plus negative markers such as -3.
        /// </summary>
        public Dictionary<int, List<int>> LinkResultIndex { get; set; }
        /// <summary>
        /// Keyed by the item name in column 0 of each linked item row; values are the names of its
        /// linked target rows with negative markers left out. Two item rows with the same name
        /// share one entry, and the later one wins.
        /// </summary>
        public Dictionary<string, List<string>> LinkResultName { get; set; }
        /// <summary>
        /// Copied from the class-setting dialog at import start; CreateLinkAfterDataTable
        /// translates values only for item rows that appear as keys here.
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> LinkClassResultIndex { get; set; }
        /// <summary>
        /// Keyed by item name and then by source value; CreateLinkAfterDataTable writes the
        /// looked-up value into DtLinkImportData.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> LinkClassResultName { get; set; }
        /// <summary>
        /// Filled by GetLinkTargetItem from the loaded sheet. CreateLinkAfterDataTable indexes its
        /// columns with target-list row numbers, since row j of the target list came from file
        /// column j.
        /// </summary>
        public DataTable DtImportData { get; set; }
        /// <summary>
        /// One string column per linked item row, named after that item, holding translated names
        /// where a class mapping applies.
        /// </summary>
        public DataTable DtLinkImportData { get; set; }
        /// <summary>
        /// Same shape as DtLinkImportData, but holds the mapped index instead of the name; an index
        /// of "-1" is written as an empty string.
        /// </summary>
        public DataTable DtLinkImportIndexData { get; set; }
        /// <summary>
        /// Reset to false on every show and set to true only after CreateLinkAfterDataTable
        /// succeeds, just before ucClose is raised; cancel leaves it false.
        /// </summary>
        public bool LinkResult { get; set; }
        #endregion

        #region 変数
        private DataTable dtLink = new DataTable();
        /// <summary>
        /// Holds the raw file as loaded. GetLinkTargetItem clears its sheets and adds a fresh one
        /// on each load, and SetLinkTargetItem copies from it transposed.
        /// </summary>
        private RalraNo spImportData = new RalraNo();
        /// <summary>
        /// Core link state: the key is an item-list row and the value lists the target-list rows
        /// linked to it in order, with -3 placed before each row joined by the connection dialog. A
        /// key exists only while its row is linked; the state column and the cell colours are kept
        /// in step with it.
        /// </summary>
        private Dictionary<int, List<int>> dicLink = new Dictionary<int, List<int>>();
        /// <summary>
        /// First file row to use, taken from the import settings; SetLinkTargetItem adds one to it
        /// when idxStartRowHandling is 2.
        /// </summary>
        private int idxStartPosition;
        /// <summary>
        /// Header mode from the import settings: 0 takes names from the row at idxStartPosition, 1
        /// and 2 generate names, and 2 also skips one row. It is also passed to
        /// NsSpread.ConvertSpreadToDataTable.
        /// </summary>
        private int idxStartRowHandling;
        #endregion

        #region ドラッグの処理で利用する変数
        /// <summary>
        /// Cell where the last drag began; the drop handlers read its Row as the source row and set
        /// it back to null after a handled drop.
        /// </summary>
        private CellRange draggedCell;
        /// <summary>
        /// True once a drag has started in the item list; spTargetItemList_DragDrop acts only on
        /// drags with this set.
        /// </summary>
        private bool flgLinkDrag = false;
        /// <summary>
        /// True once a drag has started in the target list; spLinkItemList_DragDrop acts only on
        /// drags with this set.
        /// </summary>
        private bool flgImportDrag = false;
        #endregion

        #region 結付項目一覧カラム
        private const int idxColLinkItemName = 0;
        /// <summary>
        /// Comma-separated codes that steer linking: 2 marks a mandatory row, 3 and 4 check the
        /// parent/child rows, 5 to 8 allow a second link, and 1 requests the class-setting dialog
        /// at import start.
        /// </summary>
        private const int idxColLinkSetting = 1;
        /// <summary>
        /// Comma-separated parent/child item-row indexes, read by codes 3 and 4 in LinkProcess and
        /// ReleaseProcess_OLD; ReleaseProcess_OLD also writes to this column as the literal 2.
        /// </summary>
        private const int idxColLinkParentChild = 2;
        private const int idxColLinkClass = 3;
        /// <summary>
        /// Names of the linked target rows, joined with &amp; for connected rows; a non-empty value
        /// marks the row as linked. btnLinkRelease_Click clears it through the literal 4, so both
        /// must change together.
        /// </summary>
        private const int idxColLinkState = 4;
        #endregion

        #region 取込項目一覧カラム
        /// <summary>
        /// Column 0 of the target list holds the name of a file column; columns 1 onward hold its
        /// data values.
        /// </summary>
        private const int idxColItemName = 0;
        #endregion

        #region 外部から呼び出すメソッド

        /// <summary>
        /// データ取込(項目結付)画面表示
        /// </summary>
        /// <returns>画面表示成功の是非</returns>
        public bool ShowImportLinkToItem(ImportItemType type, DataTable itemData)
        {
            // Stays empty when type matches none of the four cases, so the title then reads just
            // 取込データ設定.
            string titileType = "";
            spLinkItemList.SetSpreadStyle(false, false, true,false, false, true, false, false);
            spTargetItemList.SetSpreadStyle(false, false, true, false, false, true, false, false);
            // Cleared first so that a result from an earlier show is not reported if this one
            // fails or is cancelled.
            LinkResult = false;
            // panel_Paint fills its rounded rectangle with these panel colours.
            pnlImportItemList.BackColor = Color.LightGray;
            pnTargetItemList.BackColor = Color.LightGray;
            btnLink.BackgroundImage = IconManager.Instance.GetIcon(IconKey.ARROW_BLUE_LEFT);
            btnRelease.BackgroundImage = IconManager.Instance.GetIcon(IconKey.Close);

            switch (type)
            {
                case ImportItemType.KjnMaster:
                    titileType = "個人基本情報";
                    break;
                case ImportItemType.JgyMaster:
                    titileType = "事業所基本情報";
                    break;
                case ImportItemType.PaymentData:
                    titileType = "賃金管理データ";
                    break;
                case ImportItemType.JgyRouhoMaster:
                    titileType = "事業所労働保険";
                    break;
            }

            // Example: KjnMaster gives the title 個人基本情報取込データ設定.
            lblTitle.Text = titileType + "取込データ設定";
            lblAnnotation.Text = "「→」、「←」" + "ボタンを使用して、取込みデータの結び付けを行って下さい。";
            lblImportItemTitle.Text = "①項目名称";
            lblTargetItemListTitle.Text = "②取り込みファイル 内容";
            // The item list has to be filled before SetLinkTargetItem, whose auto-link pass
            // compares its names with the file's names.
            SetLinkItem(itemData);
            // False when the user cancels the file or settings dialog, or when the file cannot be
            // read or converted; the control is then not shown.
            if (!GetLinkTargetItem())
            {
                return false;
            }
            // Needs idxStartPosition and idxStartRowHandling, which GetLinkTargetItem has just
            // set.
            SetLinkTargetItem();
            base.Show();
            return true;
        }
        /// <summary>
        /// Does the same as the ImportItemType overload, except that the caller supplies the title
        /// text instead of the switch choosing it.
        /// </summary>
        public bool ShowImportLinkToItem(string title, DataTable itemData)
        {
            spLinkItemList.SetSpreadStyle(false, false, true, false, false, true, false, false);
            spTargetItemList.SetSpreadStyle(false, false, true, false, false, true, false, false);
            LinkResult = false;
            pnlImportItemList.BackColor = Color.LightGray;
            pnTargetItemList.BackColor = Color.LightGray;
            btnLink.BackgroundImage = IconManager.Instance.GetIcon(IconKey.ARROW_BLUE_LEFT);
            btnRelease.BackgroundImage = IconManager.Instance.GetIcon(IconKey.Close);
            
            lblTitle.Text = title + "取込データ設定";
            lblAnnotation.Text = "「→」、「←」" + "ボタンを使用して、取込みデータの結び付けを行って下さい。";
            lblImportItemTitle.Text = "①項目名称";
            lblTargetItemListTitle.Text = "②取り込みファイル 内容";
            SetLinkItem(itemData);
            if (!GetLinkTargetItem())
            {
                return false;
            }
            SetLinkTargetItem();
            base.Show();
            return true;
        }
        #endregion

        #region 内部メソッド

        /// <summary>
        /// 個人マスター一覧の作成
        /// </summary>
        private void SetLinkItem(DataTable dt)
        {
            // Writes one item-list row per DataTable row and gives each cell the unlinked look of
            // secondaryColor250 with black text; the state column is not written here.
            SheetView sheetLink = new SheetView();
            sheetLink = spLinkItemList.ActiveSheet;
            sheetLink.Rows.Count = dt.Rows.Count;
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                for (int j = 0; j <= sheetLink.Columns.Count - 1; j++)
                {
                    sheetLink.Cells[i, j].BackColor = ColorCommon.secondaryColor250;
                    sheetLink.Cells[i, j].ForeColor = Color.Black;
                }

                // The DataTable must have the columns 項目, 設定, 親子 and 区分; the DataRow indexer
                // throws when a named column is absent.
                sheetLink.Cells[i, idxColLinkItemName].Value = dt.Rows[i]["項目"];
                sheetLink.Cells[i, idxColLinkSetting].Value = dt.Rows[i]["設定"];
                sheetLink.Cells[i, idxColLinkParentChild].Value = dt.Rows[i]["親子"];
                sheetLink.Cells[i, idxColLinkClass].Value = dt.Rows[i]["区分"];
            }
        }
        /// <summary>
        /// 取込データ一覧の作成
        /// </summary>
        private void SetLinkTargetItem()
        {
            // Shows the file transposed: each file column becomes a target-list row, with its name
            // in column 0 and its values in the following columns.
            SheetView sheetLinkTarget = new SheetView();
            SheetView sheetLink = new SheetView();
            SheetView sheetImportData = new SheetView();
            int idxHandling = 0;
            sheetLinkTarget = spTargetItemList.ActiveSheet;
            sheetLink = spLinkItemList.ActiveSheet;
            sheetImportData = spImportData.ActiveSheet;

            sheetLinkTarget.Rows.Count = sheetImportData.Columns.Count;

            // Worked example for a file of 5 rows with start row 0: mode 0 gives 5 columns, the
            // header row as column 0 and rows 1-4 as data; mode 1 gives 6 columns, generated names
            // and rows 0-4; mode 2 moves the start to 1 and gives 5 columns with rows 1-4.
            switch (idxStartRowHandling)
            {
                //1行目を使う時
                case 0:

                    // The row at idxStartPosition supplies the names; the data loop below writes
                    // that same row into column 0 again, because idxHandling stays 0.
                    for (int i = 0; i <= sheetImportData.Columns.Count - 1; i++)
                    {
                        sheetLinkTarget.Cells[i, idxColItemName].Value = sheetImportData.Cells[idxStartPosition, i].Value;
                    }
                    break;
                //何も使わない時
                case 1:
                    // Generated names are zero-padded to two digits: index 0 gives 項目01 and index
                    // 9 gives 項目10.
                    for (int i = 0; i <= sheetImportData.Columns.Count - 1; i++)
                    {
                        sheetLinkTarget.Cells[i, idxColItemName].Value = "項目" + (i + 1).ToString().PadLeft(2, '0');
                    }
                    // idxHandling shifts the data one column to the right, so column 0 keeps the
                    // generated name.
                    idxHandling++;
                    break;
                // 1行読み
                case 2:
                    for (int i = 0; i <= sheetImportData.Columns.Count - 1; i++)
                    {
                        sheetLinkTarget.Cells[i, idxColItemName].Value = "項目" + (i + 1).ToString().PadLeft(2, '0');
                    }
                    idxHandling++;
                    // Skips one file row. The field itself changes and stays changed until the
                    // next GetLinkTargetItem sets it again.
                    idxStartPosition++;
                    break;
            }

            // Column count = file rows − idxStartPosition + idxHandling, which is exactly the
            // range the data loop writes into.
            sheetLinkTarget.Columns.Count = sheetImportData.Rows.Count - idxStartPosition + idxHandling;
            sheetLinkTarget.ColumnHeader.Columns[0].Label = "項目名";
            sheetLinkTarget.ColumnHeader.Columns[0].BackColor = SystemColors.Control;
            for (int i = 1; i <= sheetLinkTarget.ColumnCount - 1; i++)
            {
                // Data columns are headed 1件目, 2件目 and so on, counting from column 1.
                sheetLinkTarget.ColumnHeader.Columns[i].Label = $"{i}件目";
                sheetLinkTarget.ColumnHeader.Columns[i].BackColor = SystemColors.Control;
            }
            //データ
            for (int i = 0; i <= sheetImportData.Columns.Count - 1; i++)
            {
                for (int j = idxStartPosition; j <= sheetImportData.Rows.Count - 1; j++)
                {
                    // Text cells show the values as text; the target column is j −
                    // idxStartPosition + idxHandling, matching the count set above.
                    sheetLinkTarget.Cells[i, j - idxStartPosition + idxHandling].CellType = new TextCellType();
                    sheetLinkTarget.Cells[i, j - idxStartPosition + idxHandling].Value = sheetImportData.Cells[j, i].Value;
                }
            }
            //予備　項目一致させてみる
            for (int i = 0; i <= sheetLink.Rows.Count - 1; i++)
            {
                // Auto-link pass: each item row is linked to the first target row with the same
                // name, and the search for that item stops there. The LinkProcess results are
                // ignored, so no message is shown for rows that fail here.
                for (int j = 0; j <= sheetLinkTarget.Rows.Count - 1; j++)
                {
                    string linkName = GetLinkName(i);
                    string importName = GetImportDataName(j);
                    if (linkName == importName)
                    {
                        LinkProcess(i, j);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 取込データを読み込む
        /// </summary>
        /// <returns>読み込み成功の是非</returns>
        private bool GetLinkTargetItem()
        {
            // Asks for a file and then for import settings, loads the file into spImportData,
            // trims it and converts it to DtImportData; returns false on cancel or error.
            ucImportSettings ImportSettings = new ucImportSettings();
            SheetView sheetImportData = new SheetView();
            string message = "";
            // Drops the sheet of any earlier load before the new one is added.
            spImportData.Sheets.Clear();
            
            // The chosen path comes back through message; when message stays empty, the load stops
            // with false.
            NsDialog.ShowImportPathDialog("CSVファイル (*.csv)|*.csv|Excel 97-2003 ブック(*.xls)|*.xls|Excelブック(*.xlsx)|*.xlsx|すべてのファイル (*.*)|*.*", "取込データを指定", "csv", ref message);

            if (message == "")
            {
                return false;
            }
            
            ImportSettings.ShowControl();
            NsModalManager.Instance.PopupDialogWindow(ImportSettings, "取込設定", false, null);
            
            // The close type is read after PopupDialogWindow returns; cancel stops the load before
            // idxStartPosition or any sheet is changed.
            if (ImportSettings.FormCloseType == NsFormCloseType.Cancel)
            {
                return false;
            }
            idxStartPosition = ImportSettings.ImportStartRow;
            idxStartRowHandling = ImportSettings.StartRowHandling;
            
            spImportData.Sheets.Add(sheetImportData);
            // Lower-casing lets .CSV or .XLSX match the cases below.
            var extension = Path.GetExtension(message).ToLower();
            switch (extension)
            {
                // Loaded with a comma as column separator, Environment.NewLine as row separator,
                // no header rows and the UseDataType flag.
                case ".csv":
                    //CSVファイルを開く
                    spImportData.ActiveSheet.LoadTextFile(message, FarPoint.Win.Spread.TextFileFlags.UseDataType, FarPoint.Win.Spread.Model.IncludeHeaders.None, Environment.NewLine, ",", "");
                    break;
                case ".xls":
                case ".xlsx":
                    //Excelファイルを開く
                    if (!spImportData.ActiveSheet.OpenExcel(message, 0))
                    {
                        // OpenExcel reads worksheet index 0; a false result ends the load with an
                        // error box.
                        NsMessageBox.ShowDialog("データの取り込みに失敗しました。", "エラー", NsMessageBoxIcon.ERROR, NsMessageButtons.OK, null);
                        return false;
                    }
                    break;
                default:
                    // Any other extension, including a file picked under the all-files filter, is
                    // refused.
                    NsMessageBox.ShowDialog("取込データの形式が対応していません。", "エラー", NsMessageBoxIcon.ERROR, NsMessageButtons.OK, null);
                    return false;
            }

            // Trims the sheet to the last cell holding data; the +1 turns an index into a count,
            // so data ending at row index 9 gives 10 rows. This keeps trailing blank rows and
            // columns out of the target list.
            spImportData.ActiveSheet.RowCount = spImportData.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1;
            spImportData.ActiveSheet.ColumnCount = spImportData.ActiveSheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data) + 1;
            try
            {
                // Column names that repeat raise DuplicateNameException; the catch lists the names
                // found between single quotes in the exception message.
                DtImportData = NsSpread.ConvertSpreadToDataTable(spImportData.ActiveSheet, idxStartRowHandling);
            }
            catch (DuplicateNameException e)
            {
                NsMessageBox.ShowDialog("取込データの項目名(" + string.Join(",", GetTargetItenName(e.Message)) + ")が重複しています。", "エラー", NsMessageBoxIcon.ERROR, NsMessageButtons.OK, null);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 個人マスターと取込みデータの紐づけを行う
        /// </summary>
        /// <param name="idxLinkItemRow">個人マスター一覧行</param>
        /// <param name="idxImportDataRow">取込みデータ一覧行</param>
        private ItemLinkResult LinkProcess(int idxLinkItemRow, int idxImportDataRow)
        {
            // Links target row idxImportDataRow to item row idxLinkItemRow. A row with an empty
            // state takes the first-link path, and a row that is already linked can take a second
            // source only through the connection dialog. When a rule fails, returns an error value
            // without linking.
            ucImportItemConnectionSettings ImportItemConnectionSettings = new ucImportItemConnectionSettings();
            SheetView sheetLink = new SheetView();
            SheetView sheetImportData = new SheetView();
            string[] div;
            string[] divs;
            sheetLink = spLinkItemList.ActiveSheet;
            sheetImportData = spTargetItemList.ActiveSheet;

            // The state column, not dicLink, decides which path runs here.
            string targetSetting = GetLinkState(idxLinkItemRow);
            if (targetSetting == null || targetSetting == "")
            {
                // Code 3 refuses the link with ErrorParent if any row listed in the parent/child
                // column is already linked, and code 4 does the same with ErrorChild; otherwise
                // the listed rows are greyed.
                div = GetLinkSetting(idxLinkItemRow).Split(',');
                foreach (string s in div)
                {
                    switch (s)
                    {
                        case "3":
                            divs = GetLinkParentChild(idxLinkItemRow).Split(',');
                            foreach (string c in divs)
                            {
                                if (dicLink.ContainsKey(NsConvert.toInt(c)))
                                {
                                    return ItemLinkResult.ErrorParent;
                                }
                            }
                            foreach (string c in divs)
                            {
                                for (int k = 0; k <= sheetLink.Columns.Count - 1; k++)
                                {
                                    //結付できない項目をグレーにする
                                    sheetLink.Cells[NsConvert.toInt(c), k].BackColor = Color.White;
                                    sheetLink.Cells[NsConvert.toInt(c), k].ForeColor = Color.Silver;
                                }
                            }
                            break;
                        case "4":
                            divs = GetLinkParentChild(idxLinkItemRow).Split(',');
                            foreach (string c in divs)
                            {
                                if (dicLink.ContainsKey(NsConvert.toInt(c)))
                                {
                                    return ItemLinkResult.ErrorChild;
                                }
                            }
                            foreach (string c in divs)
                            {
                                for (int k = 0; k <= sheetLink.Columns.Count - 1; k++)
                                {
                                    //結付できない項目をグレーにする
                                    sheetLink.Cells[NsConvert.toInt(c), k].BackColor = Color.White;
                                    sheetLink.Cells[NsConvert.toInt(c), k].ForeColor = Color.Silver;
                                }
                            }
                            break;
                    }
                }
                //結付できない項目をグレーにする
                for (int k = 0; k <= sheetLink.Columns.Count - 1; k++)
                {
                    // The linked item row gets white cells with silver text, the linked look that
                    // ReleaseProcess_OLD restores.
                    sheetLink.Cells[idxLinkItemRow, k].BackColor = Color.White;
                    sheetLink.Cells[idxLinkItemRow, k].ForeColor = Color.Silver;
                }
                // Writing the target name here makes the next call for this row take the else
                // branch.
                sheetLink.Cells[idxLinkItemRow, idxColLinkState].Value = GetImportDataName(idxImportDataRow);
                SetLink(idxLinkItemRow, idxImportDataRow);
                //結付できない項目をグレーにする
                for (int k = 0; k <= sheetImportData.Columns.Count - 1; k++)
                {
                    // The linked target row gets secondaryColor250 with silver text.
                    sheetImportData.Cells[idxImportDataRow, k].BackColor = ColorCommon.secondaryColor250;
                    sheetImportData.Cells[idxImportDataRow, k].ForeColor = Color.Silver;
                }

            }
            else
            {
                div = GetLinkSetting(idxLinkItemRow).Split(',');
                // Only codes 5, 6, 7 or 8 allow a second source; any other setting returns
                // ErrorMulti and leaves the row as it was.
                if (div.Contains("5") || div.Contains("6") || div.Contains("8") || div.Contains("7"))
                {
                    ImportItemConnectionSettings.SetImportItemConnectionSettings(idxLinkItemRow, div);
                    NsModalManager.Instance.PopupDialogWindow(ImportItemConnectionSettings, "複数項目の連結条件", false, null);
                    // Only Process "7" changes anything. Example: item row 2 linked to target row
                    // 0 holds [0]; joining target row 5 gives [0, -3, 5] and a state like A&B, and
                    // CreateLinkAfterDataTable then appends the second value to the first.
                    switch (ImportItemConnectionSettings.Process)
                    {
                        case "3":
                        case "5":
                        case "6":
                        case "8":
                            break;
                        case "7":
                            dicLink[idxLinkItemRow].Add(-3);
                            dicLink[idxLinkItemRow].Add(idxImportDataRow);
                            sheetLink.Cells[idxLinkItemRow, idxColLinkState].Value = GetLinkState(idxLinkItemRow) + "&" + GetImportDataName(idxImportDataRow);
                            for (int j = 0; j <= sheetImportData.Columns.Count - 1; j++)
                            {
                                sheetImportData.Cells[idxImportDataRow, j].BackColor = ColorCommon.secondaryColor250;
                                sheetImportData.Cells[idxImportDataRow, j].ForeColor = Color.Silver;
                            }
                            break;
                        default:
                            break;
                    }



                }
                else
                {
                    return ItemLinkResult.ErrorMulti;
                }
            }

            //再紐づけを行った際の空転を避けるため処理を加える
            SetScreenDisable();
            // Reached after a link, or after a dialog handled without error. The call above
            // enables the save and import buttons once dicLink holds any key; error returns skip
            // it.
            return ItemLinkResult.ErrorNone;
        }
        /// <summary>
        /// 個人マスターと取込みデータの紐づけを解除する
        /// </summary>
        /// <param name="idxImportDataRow">取込データ一覧行</param>
        private ActiveRowChangeType ReleaseProcess(int idxLinkItemRow, bool stay)
        {
            // Releases a linked item row: every import row linked to it is released as
            // ReleaseProcess_OLD does. A release by button moves on to the next item row.
            foreach (int idxImportDataRow in new List<int>(dicLink[idxLinkItemRow]))
            {
                // Iterating a copy keeps the loop apart from dicLink while ReleaseProcess_OLD
                // removes this row's key. Callers must make sure the row is a key, since the
                // indexer throws otherwise.
                ReleaseProcess_OLD(idxImportDataRow);
            }
            // The double-click release passes stay=true and keeps the cursor; the button and drag
            // releases pass false and get LinkChange.
            return stay ? ActiveRowChangeType.None : ActiveRowChangeType.LinkChange;
        }

        /// <summary>
        /// Releases every item row linked to the given target row: restores the colours of its
        /// parent/child rows, its own cells and its state, and removes its key from dicLink.
        /// </summary>
        private void ReleaseProcess_OLD(int idxImportDataRow)
        {
            SheetView sheetLink = new SheetView();
            SheetView sheetImportData = new SheetView();
            string[] div;
            bool isParentChildRelease = false;

            sheetLink = spLinkItemList.ActiveSheet;
            sheetImportData = spTargetItemList.ActiveSheet;

            // ToList fixes the matching keys before the loop removes them; removing keys while
            // enumerating dicLink directly would break the enumeration.
            var relationsList = dicLink.Where(pair => pair.Value.Contains(idxImportDataRow)).Select(pair => pair.Key).ToList();
            foreach (int idxLinkItemRow in relationsList)
            {
                div = GetLinkSetting(idxLinkItemRow).Split(',');
                foreach (string s in div)
                {
                    switch (s)
                    {
                        case "3":
                            // Reassigning div does not change the array the outer foreach walks,
                            // because foreach evaluated it once at the start.
                            div = GetLinkParentChild(idxLinkItemRow).Split(',');
                            foreach (string c in div)
                            {
                                for (int k = 0; k <= sheetLink.Columns.Count - 1; k++)
                                {
                                    //結付できる項目を黒に戻す
                                    sheetLink.Cells[NsConvert.toInt(c), k].BackColor = ColorCommon.secondaryColor250;
                                    sheetLink.Cells[NsConvert.toInt(c), k].ForeColor = Color.Black;
                                }
                            }
                            break;
                        case "4":
                            div = GetLinkParentChild(idxLinkItemRow).Split(',');
                            foreach (string c in div)
                            {
                                // For code 4, a listed row c keeps its greyed look when any row in
                                // c's own parent/child list, other than the one being released, is
                                // still linked; otherwise column 2 of c is restored.
                                div = GetLinkParentChild(NsConvert.toInt(c)).Split(',');
                                if (div != null && div.Length >= 1)
                                {
                                    foreach (string i in div)
                                    {
                                        if (NsConvert.toInt(i) != idxLinkItemRow && dicLink.ContainsKey(NsConvert.toInt(i)))
                                        {
                                            isParentChildRelease = true;
                                            break;
                                        }
                                    }
                                    if (!isParentChildRelease)
                                    {
                                        sheetLink.Cells[NsConvert.toInt(c), 2].BackColor = ColorCommon.secondaryColor250;
                                        sheetLink.Cells[NsConvert.toInt(c), 2].ForeColor = Color.Black;
                                    }
                                }
                            }
                            break;
                    }
                }
                //結付できる項目を黒に戻す
                for (int k = 0; k <= sheetLink.Columns.Count - 1; k++)
                {
                    sheetLink.Cells[idxLinkItemRow, k].BackColor = ColorCommon.secondaryColor250;
                    sheetLink.Cells[idxLinkItemRow, k].ForeColor = Color.Black;
                }
                // Clearing the state sends the next LinkProcess call for this row down the
                // first-link path.
                sheetLink.Cells[idxLinkItemRow, idxColLinkState].Value = "";
                if (dicLink.ContainsKey(idxLinkItemRow))
                {
                    dicLink.Remove(idxLinkItemRow);
                }



            }


            if (dicLink.Values.Any(list => list.Contains(idxImportDataRow)))
            {
                for (int k = 0; k <= sheetImportData.Columns.Count - 1; k++)
                {
                    sheetImportData.Cells[idxImportDataRow, k].BackColor = Color.White;
                    sheetImportData.Cells[idxImportDataRow, k].ForeColor = Color.Black;
                }
            }
        }
        #region データ保持処理
        /// <summary>
        /// データの保存先
        /// </summary>
        /// <param name="key">個人マスター一覧行</param>
        /// <param name="value">取込みデータ一覧行</param>
        private void SetLink(int key, int value)
        {
            // Appends value to the key's list and creates the list on first use; duplicate values
            // are not filtered.
            List<int> list = new List<int>();
            if (dicLink.ContainsKey(key))
            {
                dicLink[key].Add(value);
            }
            else
            {
                list.Add(value);
                dicLink[key] = list;
            }
        }
        #endregion

        /// <summary>
        /// ポップアップ
        /// </summary>
        /// <param name="result">行結付チェックの結果</param>
        private void SetMessage(ItemLinkResult result , bool move = true)
        {
            // Shows the warning for each error result. With move true, an error moves the
            // item-list cursor down one row and success moves both lists down; drag-drop passes
            // false, so the cursor stays.
            switch (result)
            {
                case ItemLinkResult.ErrorChild:
                case ItemLinkResult.ErrorParent:
                    NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "SYSCOMMON_W000004", null);
                    if (move) { MoveActiveCell(ActiveRowChangeType.LinkChange); }
                    break;
                case ItemLinkResult.ErrorMulti:
                    NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "SYSCOMMON_W000007", null);
                    if (move) { MoveActiveCell(ActiveRowChangeType.LinkChange); }
                    break;
                case ItemLinkResult.ErrorNone:
                    if (move) { MoveActiveCell(ActiveRowChangeType.BothChange); }
                    break;
            }
        }
        /// <summary>
        ///  必須チェック
        /// </summary>
        /// <param name="target"></param>
        /// <returns>必須が結付されてるかの是非</returns>
        private bool MandatoryCheck(ref List<int> target)
        {
            // Returns true when every row whose settings contain the token 2 is a key of dicLink,
            // and target receives the rows still missing. Example: with rows 1 and 4 mandatory and
            // only row 1 linked, target becomes [4] and the result is false.
            SheetView sheetLink = new SheetView();
            bool result = false;
            List<int> list = new List<int>();
            sheetLink = spLinkItemList.ActiveSheet;

            for (int i = 0; i <= sheetLink.Rows.Count - 1; i++)
            {
                // Split and Contains compare whole tokens, so "1,2" counts as mandatory and "12"
                // does not.
                if (GetLinkSetting(i).Split(',').Contains("2"))
                {
                    list.Add(i);
                }
            }
            target = list.ToList();
            foreach (int key in list)
            {
                if (dicLink.Keys.Contains(key))
                {
                    target.Remove(key);
                }
            }

            if (target.Count <= 0)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// ボタンの有効、無効
        /// </summary>
        private void SetScreenDisable()
        {
            // The save and import buttons follow dicLink: enabled with at least one link, disabled
            // with none.
            if (dicLink.Count <= 0)
            {
                btnSaveLinkItemSetting.Enabled = false;
                btnImportStart.Enabled = false;
            }
            else
            {
                btnSaveLinkItemSetting.Enabled = true;
                btnImportStart.Enabled = true;
            }
        }

        #region Get
        /// <summary>
        /// 個人マスタードロップ時の設定を取得
        /// </summary>
        /// <param name="target">個人マスター一覧行</param>
        /// <returns>個人マスタードロップ時の設定</returns>
        private string GetLinkSetting(int target)
        {
            // Raw comma-separated codes from the settings column.
            var value = spLinkItemList.ActiveSheet.Cells[target, idxColLinkSetting].Value;
            return NsConvert.toString(value);
        }
        /// <summary>
        /// 個人マスターの項目名を取得
        /// </summary>
        /// <param name="target">個人マスター一覧行</param>
        /// <returns>個人マスターの項目名</returns>
        private string GetLinkName(int target)
        {
            var value = spLinkItemList.ActiveSheet.Cells[target, idxColLinkItemName].Value;
            return NsConvert.toString(value);
        }
        /// <summary>
        /// 取込データドラッグ時の設定を取得
        /// </summary>
        /// <param name="target">個人マスター一覧行</param>
        /// <returns>取込データドラッグ時の設定</returns>
        private List<string> GetTargetSetting(int target)
        {
            // The settings column split into tokens; btnImportStart_Click looks for 1 in it.
            var value = spLinkItemList.ActiveSheet.Cells[target, idxColLinkSetting].Value;
            return NsConvert.toString(value).Split(',').ToList();
        }
        /// <summary>
        /// 個人マスタードロップ時の設定を取得
        /// </summary>
        /// <param name="target">個人マスター一覧行</param>
        /// <returns>個人マスタードロップ時の設定</returns>
        private List<string> GetLinkClass(int target)
        {
            // Reads the settings column, idxColLinkSetting, not column 3, and splits it the same
            // way as GetTargetSetting.
            var value = spLinkItemList.ActiveSheet.Cells[target, idxColLinkSetting].Value;
            return NsConvert.toString(value).Split(',').ToList();
        }
        /// <summary>
        /// 個人マスターの紐づけられている項目名を取得
        /// </summary>
        /// <param name="target">個人マスター一覧行</param>
        /// <returns>個人マスターの紐づけられている項目名</returns>
        private string GetLinkState(int target)
        {
            // A non-empty result marks a linked item row for LinkProcess and
            // spTargetItemList_DragDrop.
            var value = spLinkItemList.ActiveSheet.Cells[target, idxColLinkState].Value;
            return NsConvert.toString(value);
        }
        /// <summary>
        /// 親子のチェックを取得
        /// </summary>
        /// <param name="target">個人マスター一覧行</param>
        /// <returns>親子のチェック</returns>
        private string GetLinkParentChild(int target)
        {
            // Comma-separated item-row indexes read by codes 3 and 4.
            var value = spLinkItemList.ActiveSheet.Cells[target, idxColLinkParentChild].Value;
            return NsConvert.toString(value);
        }
        /// <summary>
        /// 取込データの項目名を取得
        /// </summary>
        /// <param name="target">取込データ一覧行</param>
        /// <returns>取込データの項目名</returns>
        private string GetImportDataName(int target)
        {
            // The name in column 0 of a target-list row, which is the name of file column target.
            var value = spTargetItemList.ActiveSheet.Cells[target, idxColItemName].Value;
            return NsConvert.toString(value);
        }

        #endregion

        #region データ設定
        /// <summary>
        /// Builds DtLinkImportData and DtLinkImportIndexData from DtImportData and dicLink; returns
        /// false when DtImportData has no rows or when any step throws.
        /// </summary>
        private bool CreateLinkAfterDataTable()
        {
            SheetView sheetLink = new SheetView();
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataTable dtImport = new DataTable();
            List<int> list = new List<int>();
            string columnName = "";
            string targetString = "";
            bool isProcessing = false;

            try
            {
                sheetLink = spLinkItemList.ActiveSheet;
                dtImport = this.DtImportData;
                // One column per linked item row, in the order dicLink enumerates its keys. Two
                // linked rows with the same name make Columns.Add throw, and the catch then
                // returns false.
                foreach (int v in dicLink.Keys)
                {
                    dt.Columns.Add(GetLinkName(v), typeof(string));
                    dt2.Columns.Add(GetLinkName(v), typeof(string));
                }

                // One output row per DtImportData row.
                for (int i = 0; i <= dtImport.Rows.Count - 1; i++)
                {
                    DataRow dr = dt.NewRow();
                    DataRow dr2 = dt2.NewRow();
                    foreach (int v in dicLink.Keys)
                    {
                        columnName = GetLinkName(v);
                        list = dicLink[v];
                        // Walks the row's stored values: -4, -2 and -1 are skipped, -3 means the
                        // next value is a joined source, and any other value is a column index of
                        // DtImportData.
                        for (int j = 0; j <= list.Count - 1; j++)
                        {
                            switch (list[j])
                            {
                                case -4:
                                case -2:
                                case -1:
                                    continue;
                                case -3:
                                    // Steps past the -3 marker to the joined column. += appends
                                    // its text to what the cell already holds, so ab followed by
                                    // cd gives abcd.
                                    j++;
                                    targetString = NsConvert.toString(dtImport.Rows[i][list[j]]);
                                    dr[columnName] += (LinkClassResultIndex.ContainsKey(v) ? NsConvert.toString(LinkClassResultName[GetLinkName(v)][targetString]) : targetString);
                                    dr2[columnName] += (LinkClassResultIndex.ContainsKey(v) ? NsConvert.toString(LinkClassResultName[GetLinkName(v)][targetString]) : targetString);
                                    break;
                                default:
                                    targetString = NsConvert.toString(dtImport.Rows[i][list[j]]);
                                    // Name table: when the item row has a class mapping that
                                    // contains this value, the mapped name is written; other
                                    // values are copied as read.
                                    dr[columnName] = LinkClassResultIndex.ContainsKey(v) && LinkClassResultName[GetLinkName(v)].ContainsKey(targetString) ? NsConvert.toString(LinkClassResultName[GetLinkName(v)][targetString]) : targetString;
                                    // Index table: the mapped index is written, with "-1" becoming
                                    // an empty string; unmapped values are copied as read.
                                    dr2[columnName] = LinkClassResultIndex.ContainsKey(v) && LinkClassResultName[GetLinkName(v)].ContainsKey(targetString) ? NsConvert.toString(LinkClassResultIndex[v][targetString]) != "-1" ? NsConvert.toString(LinkClassResultIndex[v][targetString]) : "" : targetString;
                                    break;
                            }
                        }
                    }
                    dt.Rows.Add(dr);
                    dt2.Rows.Add(dr2);
                    // Set only once a row has been added, so an empty DtImportData yields false
                    // even though the outputs are assigned.
                    isProcessing = true;
                }
                this.DtLinkImportData = dt;
                this.DtLinkImportIndexData = dt2;
            }
            catch (System.Exception ex)
            {
                // Any exception, such as a missing key or a duplicate column name, turns into
                // false, and the caller shows an error box.
                isProcessing = false;
            }
            return isProcessing;
        }
        #endregion

        #region DataTableからデータを抽出するメソッド





        /// <summary>
        /// 取込みデータを任意の行と列にて抽出します。
        /// </summary>
        public string GetImportDataCellValue(int row, int col)
        {
            // Returns the text of one DtImportData cell, or an empty string when the table is
            // null, an index is negative or too large, or reading throws.
            DataTable table = new DataTable();
            try
            {
                table = this.DtImportData;
                if (table == null)
                {
                    return "";
                }
                if (row < 0 || row > table.Rows.Count || col < 0 || col > table.Columns.Count)
                {
                    return "";
                }
                return NsConvert.toString(table.Rows[row][col]);
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }
        #endregion

        private List<string> GetTargetItenName(string msg)
        {
            List<string> list = new List<string>();


            // Collects each piece of text between single quotes; a message like x 'A' y 'B' gives
            // A and B.
            foreach (Match value in Regex.Matches(msg, @"'([^']*)'"))
            {
                list.Add(NsConvert.toString(value.Groups[1].Value));
            }
            return list;
        }
        #endregion

        #region description
        /// <summary>
        /// 解放処理
        /// </summary>
        public event EventHandler ucClose;
        private void ThisClose()
        {
            // Handlers run before disposal, so they can still read LinkResult and the result
            // properties.
            if (this.ucClose != null)
            {
                this.ucClose(this, EventArgs.Empty);
            }
            // Disposes the top-level form that hosts this control, which also disposes this
            // control.
            TopLevelControl.Dispose();
        }

        /// <summary>
        /// pannelにborderをつけます
        /// </summary>
        private void panel_Paint(object sender, PaintEventArgs e)
        {
            // Paints a rounded panel with a light grey 1-pixel border; senders that are not panels
            // are ignored.
            Panel col = sender as Panel;
            if (col == null)
            {
                return;
            }

            // 角丸の半径（任意で変更してください）
            int cornerRadius = 3;


            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // 描画領域のサイズから枠線の幅&高さ分のサイズを削る
            Rectangle rect = col.ClientRectangle;
            // Shrinks by one pixel so that the right and bottom border lines land inside the
            // client area; a 272x470 panel gives a 271x469 path rectangle.
            rect.Width -= 1;
            rect.Height -= 1;

            // 角丸のパスを作成する
            using (System.Drawing.Drawing2D.GraphicsPath path = GetRoundedRectanglePath(rect, cornerRadius))
            {

                // Clearing with the parent's colour makes the area outside the rounded corners
                // match the background.
                g.Clear(col.Parent.BackColor);

                // 背景を描画する
                using (Brush backBrush = new SolidBrush(col.BackColor))
                {
                    g.FillPath(backBrush, path);
                }

                // 枠線を描画する
                using (Pen borderPen = new Pen(Color.LightGray, 1f))
                {
                    g.DrawPath(borderPen, path);
                }
            }

        }
        /// <summary>
        /// Builds a closed path of four 90-degree arcs, clockwise from top-left; radius 3 puts each
        /// arc in a 6x6 square at a corner, lines join consecutive arcs, and CloseFigure closes the
        /// last edge.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            int diameter = radius * 2;
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90); // 左上
            path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270, 90); // 右上
            path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90); // 右下
            path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90, 90); // 左下
            path.CloseFigure();
            return path;
        }


        #endregion

        #region ドラッグ処理

        /// <summary>
        /// 選択セルを記録
        /// </summary>
        /// <param name="sender">スプレッド</param>
        /// <param name="e"></param>
        private void spLinkItemList_CellMouseDown(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Bound to CellClick. Records the cell, makes it active and starts a move drag with
            // its value; DoDragDrop returns only after the drag ends, so the drop handler runs
            // within this call.
            SheetView sheetLink = spLinkItemList.ActiveSheet;
            CellRange cell = spLinkItemList.GetCellFromPixel(0, 0, e.X, e.Y);
            if (cell == null)
            {
                return;
            }
            // draggedCell is stored before the header check, so a header click still replaces it.
            draggedCell = cell;

            if (cell.Row == -1 || cell.Column == -1)
            {
                return;
            }
            sheetLink.ActiveRowIndex = e.Row;
            sheetLink.ActiveColumnIndex = e.Column;
            flgLinkDrag = true;
            // Empty cells start no drag, but flgLinkDrag stays set.
            if (sheetLink.Cells[cell.Row, cell.Column].Value != null)
            {
                //ドラッグ アンド ドロップ処理を開始する
                spLinkItemList.DoDragDrop(sheetLink.Cells[cell.Row, cell.Column].Value, DragDropEffects.Move);
            }

        }
        /// <summary>
        /// 選択セルを記録
        /// </summary>
        /// <param name="sender">スプレッド</param>
        /// <param name="e"></param>
        private void spTargetItemList_CellMouseDown(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            //アクティブスプレッドを取得
            SheetView sheetImportData = spTargetItemList.ActiveSheet;

            //クリックされたセルのCellRangeオブジェクトを取得
            CellRange cell = spTargetItemList.GetCellFromPixel(0, 0, e.X, e.Y);
            // Works like spLinkItemList_CellMouseDown for the target list, except that headers are
            // rejected before draggedCell is stored.
            if (cell == null || cell.Row == -1 || cell.Column == -1)
            {
                return;
            }
            draggedCell = cell;
            sheetImportData.ActiveRowIndex = e.Row;
            sheetImportData.ActiveColumnIndex = e.Column;
            flgImportDrag = true;
            if (sheetImportData.Cells[cell.Row, cell.Column].Value != null)
            {
                //ドラッグ アンド ドロップ処理を開始する
                spTargetItemList.DoDragDrop(sheetImportData.Cells[cell.Row, cell.Column].Value, DragDropEffects.Move);
            }

        }

        /// <summary>
        /// DragEnterイベントハンドラ
        /// </summary>
        /// <param name="sender">取込データ移動先</param>
        /// <param name="e"></param>
        private void Spread_DragEnter(object sender, DragEventArgs e)
        {
            // Allows a move when the data is offered as string, int or object; otherwise the drop
            // is refused.
            if (e.Data.GetDataPresent(typeof(string)) || e.Data.GetDataPresent(typeof(int)) || e.Data.GetDataPresent(typeof(Object)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }

        }

        /// <summary>
        /// Link用DragDropイベントハンドラ
        /// </summary>
        /// <param name="sender">取込データ項目移動先</param>
        /// <param name="e"></param>
        private void spLinkItemList_DragDrop(object sender, DragEventArgs e)
        {
            // Drop on the item list: links the item row that was dropped on to the dragged target
            // row.
            SheetView sheetLink = new SheetView();
            sheetLink = spLinkItemList.ActiveSheet;
            if (draggedCell == null)
            {
                return;
            }
            else
            {
                // Only drags that began in the target list go on; any other drag clears both flags
                // and ends here.
                if (!flgImportDrag)
                {
                    flgImportDrag = false;
                    flgLinkDrag = false;
                    return;
                }
            }

            //DragDropEventArgsからドロップ先のSpreadオブジェクトを取得
            System.Drawing.Point p = spLinkItemList.PointToClient(new System.Drawing.Point(e.X, e.Y));
            // Drop coordinates are screen-based, so they are converted to client coordinates
            // before the cell lookup.
            CellRange dropCell = spLinkItemList.GetCellFromPixel(0, 0, p.X, p.Y);

            //セルが存在しない場合は処理から抜ける
            if (dropCell == null)
            {
                return;
            }

            if (checkDropCell(sheetLink, dropCell.Row, dropCell.Column))
            {

                // The drop row is the item row and draggedCell.Row is the target row; move is
                // false, so the cursor stays. The flags are cleared only when the drop cell is
                // valid.
                SetMessage(LinkProcess(dropCell.Row, draggedCell.Row), false);
                draggedCell = null;
                flgImportDrag = false;
                flgLinkDrag = false;
            }

        }
        /// <summary>
        /// Import用DragDropイベントハンドラ
        /// </summary>
        /// <param name="sender">取込データ移動先</param>
        /// <param name="e"></param>
        private void spTargetItemList_DragDrop(object sender, DragEventArgs e)
        {
            // Drop on the target list: releases the item row where the drag began, whichever
            // target cell receives it.
            SheetView sheetLink = spLinkItemList.ActiveSheet;
            SheetView sheetImport = spTargetItemList.ActiveSheet;
            List<int> relationsList = new List<int>();
            if (draggedCell == null)
            {
                return;
            }
            else
            {
                // Only drags that began in the item list go on.
                if (!flgLinkDrag)
                {
                    flgImportDrag = false;
                    flgLinkDrag = false;
                    return;
                }
            }

            //DragDropEventArgsからドロップ先のSpreadオブジェクトを取得
            System.Drawing.Point p = spTargetItemList.PointToClient(new System.Drawing.Point(e.X, e.Y));
            CellRange dropCell = spTargetItemList.GetCellFromPixel(0, 0, p.X, p.Y);

            //Spreadからドロップしたセルの値を取得
            if (dropCell != null && checkDropCell(sheetImport, dropCell.Row, dropCell.Column))
            {
                // Only an item row with a non-empty state is released, because ReleaseProcess
                // needs the row as a key of dicLink.
                var v = GetLinkState(draggedCell.Row);
                if (v != null && v != "")
                {
                    relationsList = new List<int>(dicLink[draggedCell.Row]);
                    ReleaseProcess(draggedCell.Row, false);
                }
            }
            // Drag state is cleared on every path past the flag check, whether or not the drop
            // cell was valid.
            draggedCell = null;
            flgImportDrag = false;
            flgLinkDrag = false;
        }
        /// <summary>
        /// 指定したセルが有効かどうかをチェックする
        /// </summary>
        /// <param name="sheet">取込データ移動先</param>
        /// <param name="row">指定行</param>
        /// <param name="col">指定列</param>
        /// <returns>チェック結果</returns>
        private bool checkDropCell(SheetView sheet, int row, int col)
        {
            // Accepts a cell only inside the sheet: with 10 rows, both row 10 and row -1 are
            // refused.
            if (row <= -1 || col <= -1)
            {
                return false;
            }
            if (sheet.Rows.Count <= row || sheet.Columns.Count <= col)
            {
                return false;
            }

            return true;
        }
        private void btnLink_Click(object sender, EventArgs e)
        {
            // Links the active rows of both lists; success moves both cursors down, and an error
            // moves only the item-list cursor.
            SetMessage(LinkProcess(spLinkItemList.ActiveSheet.ActiveRowIndex, spTargetItemList.ActiveSheet.ActiveRowIndex),true);
        }

        private void btnRelease_Click(object sender, EventArgs e)
        {
            ActiveRowChangeType move = ActiveRowChangeType.LinkChange;
            // Unlinked rows do nothing.
            if (!dicLink.ContainsKey(spLinkItemList.ActiveSheet.ActiveRowIndex)) return;

            // Copied before ReleaseProcess removes the key, so relationsList[0] still holds the
            // first target row stored for the row.
            var relationsList = new List<int>(dicLink[spLinkItemList.ActiveSheet.ActiveRowIndex]);
            // With stay false, ReleaseProcess returns LinkChange, which moves the item-list cursor
            // down.
            move=ReleaseProcess(spLinkItemList.ActiveSheet.ActiveRowIndex, false);
            MoveActiveCell(move);
            spImportData.ActiveSheet.ActiveRowIndex = relationsList[0];
        }

        private void MoveActiveCell(ActiveRowChangeType move)
        {
            switch (move)
            {
                case ActiveRowChangeType.LinkChange:
                    // Moves the cursor down one row: LinkChange affects the item list, DataChange
                    // the target list, BothChange both, and None neither.
                    spLinkItemList.ActiveSheet.ActiveRowIndex++;
                    break;
                case ActiveRowChangeType.DataChange:
                    spTargetItemList.ActiveSheet.ActiveRowIndex++;
                    break;
                case ActiveRowChangeType.BothChange:
                    spLinkItemList.ActiveSheet.ActiveRowIndex++;
                    spTargetItemList.ActiveSheet.ActiveRowIndex++;
                    break;
            }
        }


        private void spLinkItemList_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            ucImportLinkItemConnectList ImportLinkItemConnectList = new ucImportLinkItemConnectList();
            SheetView sheetLink = new SheetView();
            SheetView sheetImportData = new SheetView();
            List<int> linkValue = new List<int>();
            sheetLink = spLinkItemList.ActiveSheet;
            // A double click on a linked row releases it and keeps the cursor. Only an unlinked
            // row reaches the popup, so linkValue is the empty list there.
            if (dicLink.ContainsKey(sheetLink.ActiveRowIndex))
            {
                linkValue = dicLink[sheetLink.ActiveRowIndex];
                ReleaseProcess(sheetLink.ActiveRowIndex,true);
                return;
            }
            ImportLinkItemConnectList.SetImportLinkItemConnectList(sheetLink, sheetImportData, sheetLink.ActiveRowIndex, linkValue);

            NsModalManager.Instance.PopupDialogWindow(ImportLinkItemConnectList, "結び付け項目表示", false, null);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without touching LinkResult, which stays false.
            ThisClose();
        }

        private void btnSelectLinkItemSetting_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears every link at once: item rows get the unlinked colours and an empty state, target
        /// rows turn white with black text, and dicLink becomes a new empty dictionary.
        /// </summary>
        private void btnLinkRelease_Click(object sender, EventArgs e)
        {
            SheetView sheetLink = new SheetView();
            SheetView sheetImportData = new SheetView();


            sheetLink = spLinkItemList.ActiveSheet;
            sheetImportData = spTargetItemList.ActiveSheet;

            for (int i = 0; i <= sheetLink.Rows.Count - 1; i++)
            {
                for (int j = 0; j <= sheetLink.Columns.Count - 1; j++)
                {
                    sheetLink.Cells[i, j].BackColor = ColorCommon.secondaryColor250;
                    sheetLink.Cells[i, j].ForeColor = Color.Black;
                }
            }


            for (int i = 0; i <= sheetLink.Rows.Count - 1; i++)
            {
                sheetLink.Cells[i, 4].Value = "";
            }


            for (int i = 0; i <= sheetImportData.Rows.Count - 1; i++)
            {
                for (int j = 0; j <= sheetImportData.Columns.Count - 1; j++)
                {
                    sheetImportData.Cells[i, j].BackColor = Color.White;
                    sheetImportData.Cells[i, j].ForeColor = Color.Black;
                }
            }
            // A new dictionary replaces the old one, so a LinkResultIndex set earlier still refers
            // to the previous object.
            this.dicLink = new Dictionary<int, List<int>>();
            SetScreenDisable();
        }

        private void btnSaveLinkItemSetting_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Import start runs the mandatory check, the optional class mapping, the result
        /// properties, CreateLinkAfterDataTable, LinkResult and then the close; when any step
        /// fails, it returns with the control still open.
        /// </summary>
        private async void btnImportStart_Click(object sender, EventArgs e)
        {
            ucImportLinkItemClassSetting ImportLinkItemClassSetting = new ucImportLinkItemClassSetting();
            Dictionary<string, List<string>> dicLinkString = new Dictionary<string, List<string>>();
            List<string> listConnect = new List<string>();
            

            List<int> mandatoryMismatch = new List<int>();


            SheetView sheetLink = new SheetView();
            SheetView sheetImportData = new SheetView();
            bool flg = false;
            sheetLink = spLinkItemList.ActiveSheet;
            sheetImportData = spTargetItemList.ActiveSheet;


            // Unlinked mandatory rows are listed by name with (必須) in the warning, and nothing
            // else happens.
            if (!MandatoryCheck(ref mandatoryMismatch))
            {
                List<string> listMandatory = new List<string>();
                foreach (int i in mandatoryMismatch)
                {
                    listMandatory.Add(GetLinkName(i) + "(必須)");

                }
                NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "SYSCOMMON_W000016", null,string.Join(",", listMandatory) + "が結び付けされていません。");
                return;
            }



            // The class-setting dialog is needed only when the settings of a linked row contain
            // the token 1.
            foreach (int vKey in dicLink.Keys)
            {
                if (GetTargetSetting(vKey).Contains("1"))
                {
                    flg = true;
                    break;
                }
            }
            if (flg)
            {
                // The dialog gets both sheets and dicLink, and the await finishes its setup before
                // PopupDialogWindow shows it.
                await ImportLinkItemClassSetting.SetImportLinkItemClassSetting(sheetLink, sheetImportData, dicLink);
                NsModalManager.Instance.PopupDialogWindow(ImportLinkItemClassSetting, "設定", false, null);
                // A false CloseType stops the import.
                if (!ImportLinkItemClassSetting.CloseType) return;
            }


            foreach (int key in dicLink.Keys)
            {
                listConnect = new List<string>();
                foreach (int value in dicLink[key])
                {
                    // Negative markers such as the -3 of a joined column are not import rows.
                    if (value < 0) continue;
                    listConnect.Add(GetImportDataName(value));
                }
                // Keyed by the item name in column 0; the values are target names, with markers
                // skipped by the check above.
                dicLinkString[NsConvert.toString(sheetLink.Cells[key, 0].Value)] = listConnect;
            }
            LinkResultIndex = dicLink;
            // Both class results are read from the dialog object whether or not it was shown.
            LinkClassResultIndex = ImportLinkItemClassSetting.linkClassResultIndex;
            LinkResultName = dicLinkString;
            LinkClassResultName = ImportLinkItemClassSetting.linkClassResultName;

            // Must follow the assignments above, because CreateLinkAfterDataTable reads
            // LinkClassResultIndex and LinkClassResultName.
            if (!CreateLinkAfterDataTable())
            {
                NsMessageBox.ShowDialog("結び付け処理にて予期せぬエラーが発生しました。", "エラー", NsMessageBoxIcon.ERROR, NsMessageButtons.OK, null);
                return;
            }
            // Set before ThisClose so that ucClose handlers see the success.
            LinkResult = true;
            ThisClose();
        }

        private void btnImportStart_Load(object sender, EventArgs e)
        {

        }
    }
    #endregion
}
