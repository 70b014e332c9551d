/*
 * Walks the user through a series of screens, one per linked item, where each distinct value found
 * in the target sheet is matched to a code from a lookup table through a combo box.
 * SetImportLinkItemClassSetting must be called first: it picks the link rows that have both a
 * class and an entry in the row map, then shows the first screen. SetScreen fills the grid for the
 * row at index, and the Next and Back handlers call SaveProcess before SetScreen so the current
 * choices are stored before the index moves. Results build up in two public dictionaries, one
 * keyed by link row and one keyed by link item name. Past the last item, a dialog decides whether
 * to finish, stay on the last item, or discard everything.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Buttons;
using Ns.Common;
using Ns.Common.Enums;
using Ns.Controls;
using Ns.Spread;
using Ns.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Galvetix.Controls.DB.UI;

namespace Ns.Controls.DB.UI
{
    /// <summary>
    /// ImportLinkItemClassSetting
    /// </summary>
    public partial class ucImportLinkItemClassSetting : UserControl
    {

        #region メンバ

        /// <summary>
        /// Column positions in the link sheet passed to SetImportLinkItemClassSetting.
        /// </summary>
        private const int idxColLinkItemName = 0;
        private const int idxColLinkSetting = 1;
        private const int idxColLinkParentChild = 2;
        private const int idxColLinkClass = 3;
        private const int idxColLinkState = 4;

        /// <summary>
        /// Column positions in the grid's active sheet: the source value, then the combo holding
        /// the chosen code.
        /// </summary>
        private const int idxColClassItemName = 0;
        private const int idxColClassCombo = 1;

        /// <summary>出力対象項目のリスト</summary>
        private Dictionary<int, string> dicTargetList = new Dictionary<int, string>();
        /// <summary>
        /// Row numbers of the link sheet that get a screen, in ascending order; index points into
        /// this list.
        /// </summary>
        private List<int> keys = new List<int>();
        private int index = 0;
        /// <summary>
        /// Makes the first SetScreen call show keys[0] without moving index.
        /// </summary>
        private bool flgFirst = true;
        private List<SheetView> sheetList = new List<SheetView>();
        /// <summary>
        /// Maps a link-sheet row to the target-sheet rows whose values are listed on that row's
        /// screen.
        /// </summary>
        private Dictionary<int, List<int>> dicLink = new Dictionary<int, List<int>>();
        private SheetView sheetLink;
        private SheetView sheetTarget;
        /// <summary>
        /// Per link row, maps each source value to the chosen code as a string.
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> linkClassResultIndex = new Dictionary<int, Dictionary<string, string>>();
        /// <summary>
        /// Per link item name, maps each source value to the name of the chosen code.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> linkClassResultName = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Set to true only when the user confirms the finish dialog with Yes.
        /// </summary>
        public bool closeType = false;

        #endregion

        #region プロパティ

        /// <summary>
        /// 外部紐づけ項目一覧の取得処理
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> LinkClassResultIndex { get => linkClassResultIndex; set => linkClassResultIndex = value; }
        /// <summary>
        /// 外部紐づけ項目一覧の取得処理
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> LinkClassResultName { get => linkClassResultName; set => linkClassResultName = value; }
        /// <summary>
        /// ユーザーコントロールを閉じたかどうか
        /// </summary>
        public bool CloseType { get => closeType; set => closeType = value; }

        #endregion

        #region イベント

        /// <summary>
        /// ユーザーコントロールを閉じたイベント
        /// </summary>
        public event EventHandler ucClose;
        #endregion

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ucImportLinkItemClassSetting()
        {
            // デザイナで作成されたコードの初期化処理を行います
            this.InitializeComponent();
        }

        /// <summary>
        /// 初期表示情報の設定
        /// </summary>
        public async Task SetImportLinkItemClassSetting(SheetView sheetLinkData, SheetView sheetTargetData, Dictionary<int, List<int>> dicList)
        {
            // コードライザ定義の初期化
            CodeCommon.codeCon = new Galvetix.Utility.CodeCommon();
            // Must complete before SetScreen, because every screen looks up its combo items
            // through CodeCommon.
            await CodeCommon.codeCon.Initialize("ja");

            pnTitle.BackColor = ColorCommon.secondaryColor300;

            //開始時は線なし
            this.spLinkItemCalssList.SetSpreadStyle(false);

            // The sheets and the map are kept by reference and read again on every screen.
            sheetLink = sheetLinkData;
            sheetTarget = sheetTargetData;
            dicLink = dicList;

            // A row gets a screen only if its class cell is non-empty and the row map has an entry
            // for it. For example, if only rows 1 and 4 qualify, keys becomes [1, 4].
            for (int r = 0; r <= sheetLink.Rows.Count - 1; r++)
            {
                if (NsConvert.toString(sheetLink.Cells[r, idxColLinkClass].Value) != "" && dicLink.ContainsKey(r))
                {
                    keys.Add(r);
                    dicTargetList[r] = NsConvert.toString(sheetLink.Cells[r, idxColLinkClass].Value);
                }
            }

            // With no qualifying rows, the control is never shown and both result dictionaries
            // stay empty.
            if(keys.Count == 0)
            {
                return;
            }

            // SetScreen is not awaited, so Show can run while the lookup table is still loading.
            _ = SetScreen();
            this.Show();
        }
        #endregion

        #region 画面固有メソッド

        /// <summary>
        /// 画面の表示設定
        /// </summary>
        private async Task SetScreen(bool next = true)
        {
            ComboBoxCellType combo = new ComboBoxCellType();
            string[] items;
            string[] data;
            List<string> value = new List<string>();
            SheetView sheetClass = new SheetView();
            string resultTargetName = "";

            sheetClass = spLinkItemCalssList.ActiveSheet;

            // Back moves index down and Next moves it up, but only after the first screen has been
            // shown.
            if (!flgFirst)
            {
                if (!next)
                {
                    index--;
                }
                else
                {
                    index++;
                }
            }

            //選択終了
            if (keys.Count <= index)
            {
                // Reached only after Next on the last item. Yes finishes, and Cancel clears the
                // stored results so the caller gets nothing.
                switch (NsMessageBox.ShowCustomDialog((Form)TopLevelControl, "SYSCOMMON_Q000001"))
                {
                    //終了
                    case NsDialogResult.Yes:
                        CloseType = true;
                        ThisClose();
                        return;
                    case NsDialogResult.No:
                        // No steps back to the last item, and that screen is then rebuilt from its
                        // saved choices.
                        index--;
                        break;
                    //閉じる
                    case NsDialogResult.Cancel:
                        this.LinkClassResultIndex.Clear();
                        this.LinkClassResultName.Clear();
                        ThisClose();
                        return;
                    default:
                        break;
                }
            }

            // Back is hidden on the first item.
            btnBack.Visible = index != 0;

            flgFirst = false;

            //連携外部項目名
            resultTargetName = NsConvert.toString(sheetLink.Cells[keys[index], idxColLinkItemName].Value);
            lblTitle.Text = resultTargetName;
            this.lblAnotation.Text = "「" + resultTargetName + "」に結び付けされた「入力データ」を設定してください";

            // Collects the distinct values of columns 1 and above from each mapped target row. For
            // example, map {2, 5} on a 3-column sheet reads cells (2,1), (2,2), (5,1) and (5,2),
            // keeping the first copy of each value. Negative row numbers are skipped.
            foreach (int i in dicLink[keys[index]])
            {
                for (int j = 1; j <= sheetTarget.Columns.Count - 1; j++)
                {
                    if (Math.Sign(i) != -1 && !value.Contains(NsConvert.toString(sheetTarget.Cells[i, j].Value)))
                    {
                        value.Add(NsConvert.toString(sheetTarget.Cells[i, j].Value));
                    }
                }
            }

            // Resizing the grid drops rows left over from an earlier, longer screen.
            sheetClass.Rows.Count = value.Count;

            for (int k = 0; k <= value.Count - 1; k++)
            {
                sheetClass.Cells[k, idxColClassItemName].Value = value[k];
            }

            // The class text of the current link row chooses which lookup table fills the combo.
            DataTable table = await CodeCommon.GetTargetItem(dicTargetList[keys[index]]);

            data = CodeCommon.GetValueConvertToArray(table, true);
            items = CodeCommon.GetNameConvertToArray(table, true);

            combo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            combo.ItemData = data;
            combo.Items = items.ToArray();

            // Each display entry becomes "code：name". For example, code "10" with name "A" shows
            // "10：A". The entry whose code is "-1" shows as empty text.
            for (int j = 0; j <= combo.ItemData.Length - 1; j++)
            {
                combo.Items[j] = combo.ItemData[j] != "-1" ? combo.ItemData[j] + "：" + items[j] : combo.Items[j] = "";
            }

            // The cell stores the code from ItemData rather than the display text, and SaveProcess
            // reads that code.
            combo.EditorValue = EditorValue.ItemData;

            for (int i = 0; i <= sheetClass.Rows.Count - 1; i++)
            {
                // A single combo instance is shared by every row of the screen.
                sheetClass.Cells[i, idxColClassCombo].CellType = combo;
            }

            // A screen that was saved before gets its earlier choices back, matched by source
            // value.
            if(this.linkClassResultIndex.ContainsKey(keys[index]))
            {
                foreach (string key in this.linkClassResultIndex[keys[index]].Keys)
                {
                    for (int i = 0; i <= sheetClass.Rows.Count - 1; i++)
                    {
                        if(NsConvert.toString(sheetClass.Cells[i, 0].Value) == key)
                        {
                            sheetClass.Cells[i, 1].Value = this.linkClassResultIndex[keys[index]][key];
                        }
                    }
                }
            }
            else
            {
                // On a first visit, each row starts at -1, the empty entry.
                for (int i = 0; i <= sheetClass.RowCount - 1; i++)
                {
                    //未登録を初期値に
                    sheetClass.Cells[i, 1].Value = -1;

                    for (int j = 0; j <= items.Length - 1; j++)
                    {
                        // A row is preselected when its source value equals a table name or a
                        // table code. The first match wins.
                        if (items[j] == NsConvert.toString(sheetClass.Cells[i, 0].Value) || combo.ItemData[j] == NsConvert.toString(sheetClass.Cells[i, 0].Value))
                        {
                            sheetClass.Cells[i, 1].Value = combo.ItemData[j];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 選択内容の保存
        /// </summary>
        private async Task SaveProcess()
        {
            // Reads the screen for keys[index], so it has to run before SetScreen changes index.
            SheetView sheetClass = new SheetView();
            Dictionary<string, string> value = new Dictionary<string, string>();
            Dictionary<string, string> listLinkClassName = new Dictionary<string, string>();

            sheetClass = this.spLinkItemCalssList.ActiveSheet;

            for (int row = 0; row <= sheetClass.Rows.Count - 1; row++)
            {
                // Keyed by source value; a repeated value overwrites the earlier entry.
                value[NsConvert.toString(sheetClass.Cells[row, idxColClassItemName].Value)] = NsConvert.toString(sheetClass.Cells[row, idxColClassCombo].Value);
            }

            // Replaces any earlier save for this link row, and SetScreen reads this when the row
            // is shown again.
            this.LinkClassResultIndex[keys[index]] = value;

            //NAME変換
            for (int row = 0; row <= sheetClass.Rows.Count - 1; row++)
            {
                // The same lookup table is fetched again for each row, then the stored code is
                // turned into its name.
                DataTable table = await CodeCommon.GetTargetItem(dicTargetList[keys[index]]);

                listLinkClassName[NsConvert.toString(sheetClass.Cells[row, idxColClassItemName].Value)] = CodeCommon.GetTargetName(table, NsConvert.toInt(sheetClass.Cells[row, idxColClassCombo].Value));
            }

            this.LinkClassResultName[NsConvert.toString(sheetLink.Cells[keys[index], idxColLinkItemName].Value)] = listLinkClassName;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void ThisClose()
        {
            // Closes the hosting form, if there is one. Closing this way does not set CloseType.
            this.FindForm()?.Close();
        }
        #endregion

        #region イベント
        /// <summary>
        /// Both buttons are disabled while saving and loading, so a second click cannot move index
        /// again before the screen is rebuilt.
        /// </summary>
        private async void btnNext_Click(object sender, EventArgs e)
        {
            btnNext.Enabled = false;
            btnBack.Enabled = false;

            await SaveProcess();
            await SetScreen();

            // Setting Enabled does not undo the Visible state that SetScreen set on Back.
            btnNext.Enabled = true;
            btnBack.Enabled = true;
        }

        private async void btnPrev_Click(object sender, EventArgs e)
        {
            btnNext.Enabled = false;
            btnBack.Enabled = false;

            await SaveProcess();
            await SetScreen(false);

            btnNext.Enabled = true;
            btnBack.Enabled = true;
        }

        /// <summary>
        /// Closes without clearing any saved results and leaves CloseType false.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.ThisClose();
        }

        /// <summary>
        /// Panel_Paint
        /// </summary>
        private void panel_Paint(object sender, PaintEventArgs e)
        {
            // Only panels are drawn; the handler does nothing for any other sender.
            Panel panel = sender as Panel;

            if (panel == null)
            {
                return;
            }

            // With radius 3 the corner arcs use a 6×6 box.
            int radius = 3;

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle rect = panel.ClientRectangle;
            // Shrinking by one pixel keeps the right and bottom border lines inside the client
            // area. For example, 640×60 becomes 639×59.
            rect.Width -= 1;
            rect.Height -= 1;

            using (GraphicsPath path = GetRoundedRectanglePath(rect, radius, panel))
            {
                // Clearing with the parent's color fills the corners outside the curve, so the
                // panel looks rounded.
                g.Clear(panel.Parent.BackColor);

                using (Brush brush = new SolidBrush(panel.BackColor))
                {
                    g.FillPath(brush, path);
                }

                using (Pen pen = new Pen(Color.LightGray, 1f))
                {
                    g.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// GetRoundedRectanglePath
        /// </summary>
        private GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius,Panel target)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;

            // The outline is chosen by control name. pnTitle gets round top corners and pnWork
            // round bottom corners, so the two stacked panels read as one box.
            switch (target.Name)
            {
                case "pnTitle":
                    path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90); // Top-left
                    path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270, 90); // Top-right
                    path.AddLine(rect.Right, rect.Y + radius, rect.Right, rect.Bottom);
                    path.AddLine(rect.Right, rect.Bottom, rect.X, rect.Bottom); // Bottom
                    path.AddLine(rect.X, rect.Bottom, rect.X, rect.Y + radius);
                    break;
                case "pnWork":
                    path.AddLine(rect.X, rect.Y, rect.Right, rect.Y); // Top
                    path.AddLine(rect.Right, rect.Y, rect.Right, rect.Bottom - radius);
                    path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90); // Bottom-right
                    path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90, 90); // Bottom-left
                    path.AddLine(rect.X, rect.Bottom - radius, rect.X, rect.Y);
                    break;
                // Any other panel, such as pnScreen, gets an empty path, so it is only cleared to
                // its parent's color.
                default:
                    break;
            }


            return path;
        }
        #endregion
    }
}
