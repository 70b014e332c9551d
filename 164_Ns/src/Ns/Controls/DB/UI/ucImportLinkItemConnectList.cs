/*
 * Shows a chain of items joined by operators in a two-column grid, lets the user delete entries,
 * and hands the edited chain back to the caller. SetImportLinkItemConnectList must run first: it
 * copies the caller's index list into workList and fills the grid from it. Every handler works on
 * workList and reads it as alternating entries, with item row indexes at even positions and
 * negative operator codes at odd positions, so grid row r shows operator 2r-1 and item 2r.
 * Deleting a row edits the grid and workList together to keep that alignment. Apply builds a
 * string and an index list from workList and closes the host form, while Cancel closes without
 * setting them.
 */
using FarPoint.Win.Spread.CellType;
using Ns.Common;
using Ns.Controls;
using Ns.Spread;
using Ns.Utility;


namespace Ns.Controls.DB.UI
{
    public partial class ucImportLinkItemConnectList : UserControl
    {
        /// <summary>結果出力確定時発生</summary>
        public event EventHandler ucClose;

        /// <summary>確定したコンポーネント名を戻すプロパティ</summary>
        public string ResultItemValue { get => resultItemValue; set => resultItemValue = value; }

        /// <summary>確定したコンポーネント名を戻すプロパティ</summary>
        public List<int> ResultItemIndex { get => resultItemIndex; set => resultItemIndex = value; }

        /// <summary>作業用リスト</summary>
        private List<int> workList = new List<int>();

        /// <summary>出力用コンテナ リンク/インポート連結項目名</summary>
        private List<int> resultItemIndex;
        /// <summary>出力用コンテナ リンク/インポート連結項目名</summary>
        private string resultItemValue = "@NONE";


        public ucImportLinkItemConnectList()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 初回設定時処理
        /// </summary>
        /// <param name="sheetLink"></param>
        /// <param name="sheetImport"></param>
        /// <param name="targetRow"></param>
        /// <param name="itemList"></param>
        public void SetImportLinkItemConnectList(FarPoint.Win.Spread.SheetView sheetLink, FarPoint.Win.Spread.SheetView sheetImport, int targetRow, List<int> itemList)
        {
            FarPoint.Win.Spread.SheetView sp = new FarPoint.Win.Spread.SheetView();
            int i = 0;

            // スプレッド初期化
            spLinkItemList.SetSpreadStyle(false, false, true, false, false, true, false, false);

            //ラベル：ターゲット項目 表示
            lblTargetItem.Text = NsConvert.toString(sheetLink.Cells[targetRow, 0].Value);

            //作業用リスト初期化
            workList = new List<int>(itemList);

            //リストアイテム追加
            sp = spLinkItemList.ActiveSheet;
            // Two list entries fit on each grid row, rounded up: five entries [item, op, item, op,
            // item] give 3 rows, and an empty list gives 0 rows, so the loop does not run.
            sp.RowCount = (int)Math.Ceiling((double)workList.Count / 2);
            for (int r = 0; r <= sp.RowCount - 1; r++)
            {
                for (int c = 0; c <= 1; c++)
                {
                    // Cell [0,0] has no operator before it, so it stays blank and i is not
                    // advanced; from then on i walks workList in row order, so row 1 column 0
                    // reads entry 1.
                    if (r == 0 && c == 0)
                    {
                        sp.Cells[r, c].Value = "";
                    }
                    else
                    {
                        // Codes -1 to -4 display as the operators +, -, & and *; any other value
                        // is used as a row index into sheetImport, whose column 0 supplies the
                        // displayed name.
                        switch (workList[i])
                        {
                            case -1:
                                sp.Cells[r, c].Value = "+";
                                break;
                            case -2:
                                sp.Cells[r, c].Value = "-";
                                break;
                            case -3:
                                sp.Cells[r, c].Value = "&";
                                break;
                            case -4:
                                sp.Cells[r, c].Value = "*";
                                break;
                            default:
                                sp.Cells[r, c].Value = sheetImport.Cells[workList[i], 0].Value;
                                break;
                        }
                        i++;
                    }
                }
            }
        }


        /// <summary>
        /// フォームを終了する
        /// </summary>
        private void ThisClose()
        {
            //FIND FORMは必ず使用する
            FindForm()?.Close();
        }


        /// <summary>
        /// スプレッド：リストセルクリック時処理
        /// 列が削除ボタンならアイテムリストから削除
        /// </summary>
        private void spLinkItemList_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            FarPoint.Win.Spread.SheetView sp = new FarPoint.Win.Spread.SheetView();

            //対象スプレッド
            sp = spLinkItemList.ActiveSheet;

            if (e.Column == 2)
            {
                // Clicks with a row outside the sheet's rows change nothing.
                if (e.Row >= 0 && e.Row < sp.RowCount)
                {
                    sp.Rows.Remove(e.Row, 1);

                    //リストから削除
                    workList.RemoveAt(e.Row * 2);
                    // After the item at 2*Row is removed, a second removal drops the operator tied
                    // to it. For example, with [5,-1,7,-2,9] and row 1 clicked, removing index 2
                    // gives [5,-1,-2,9], and removing index 1 then gives [5,-2,9].
                    if (e.Row == 0)
                    {
                        // Row 0's item has no operator before it, so the operator after it, now
                        // shifted to index 0, is removed and the next item becomes first; if no
                        // rows remain, only the item is removed.
                        if (sp.Rows.Count >= 1)
                        {
                            workList.RemoveAt(e.Row * 2);
                        }
                    }
                    else
                    {
                        if (sp.Rows.Count >= 1)
                        {
                            workList.RemoveAt(e.Row * 2 - 1);
                        }
                    }

                    //1件目は常に符号なし
                    if (sp.Rows.Count >= 1)
                    {
                        // The new first row may still show the operator that linked it to the
                        // deleted row, so its column 0 is blanked to match workList.
                        sp.Cells[0, 0].Value = "";
                    }
                }
            }
        }

        /// <summary>
        /// ボタン閉じる：キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves ResultItemValue at its "@NONE" default and ResultItemIndex null, unless they
            // were assigned through their setters.
            ThisClose();
        }

        /// <summary>
        /// ボタン完了
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // Strings are collected in workList order and joined with no separator, so items shown
            // as A and B with code -1 between them give "A+B".
            List<string> strLinkImportItem = new List<string>();

            //処理対象スプレッド
            FarPoint.Win.Spread.SheetView sp_item = new FarPoint.Win.Spread.SheetView();
            sp_item = spLinkItemList.ActiveSheet;

            for (int i = 0; i < workList.Count; i++)
            {
                switch (workList[i])
                {
                    case -1:
                        strLinkImportItem.Add("+");
                        break;
                    case -2:
                        strLinkImportItem.Add("-");
                        break;
                    case -3:
                        strLinkImportItem.Add("&");
                        break;
                    case -4:
                        strLinkImportItem.Add("*");
                        break;
                    default:
                        // An item at position i sits on grid row i/2, so i=4 reads row 2 column 1,
                        // the name written there by SetImportLinkItemConnectList.
                        strLinkImportItem.Add(NsConvert.toString(spLinkItemList.ActiveSheet.Cells[i/2, 1].Value));
                        break;
                }
            }

            //出力
            ResultItemValue = String.Join("", strLinkImportItem);

            // The caller gets the workList object itself, not a copy, so any later removal through
            // the grid would also change the returned list.
            ResultItemIndex = workList;

            //フォームを閉じる
            ThisClose();
        }

        /// <summary>
        /// pnScreen, pnList and pnTitle share this handler, so each panel is drawn as a rounded
        /// rectangle in its own back color with a light gray border.
        /// </summary>
        private void panel_Paint(object sender, PaintEventArgs e)
        {
            // イベント発生元であるPanelオブジェクトの参照を取得
            Panel panel = sender as Panel;

            // 取得できなかった場合は処理終了
            if (panel == null) return;

            // (1)角の丸みを決定するサイズ
            int radius = 3;

            // グラフィックスを描くための参照を取得
            Graphics g = e.Graphics;

            // アンチエイリアスモードに変更
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // PanelオブジェクトのClientRectangleプロパティを取得
            Rectangle panelRect = panel.ClientRectangle;

            // Shrinking by one pixel keeps the 1-pixel border's right and bottom edges inside the
            // client area; without it, those edges would fall just outside and not show.
            panelRect.Width -= 1;
            panelRect.Height -= 1;


            // (2)角が丸い矩形の作成 ClientRectangleをGetRoundedRectanglePathメソッドに渡す
            using (System.Drawing.Drawing2D.GraphicsPath path = GetRoundedRectanglePath(panelRect, radius))
            {
                // 親コントロールの背景色でパネル全体を塗りつぶす
                g.Clear(panel.Parent.BackColor);

                // 角丸を描く (3)FillPathメソッドでパネルの型に背景色で塗りつぶす
                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(panel.BackColor))
                {
                    // The earlier Clear paints the whole panel in the parent's color so the
                    // corners outside the arcs blend with the parent, and this fill then covers
                    // the rounded shape in the panel's color.
                    g.FillPath(brush, path);
                }

                // 違和感が少なくなる枠の色を描画する (4)DrawPathメソッドでパネルに線を描画する
                using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.LightGray, 1))
                {
                    g.DrawPath(pen, path);
                }
            }
        }
        /// <summary>
        /// Builds a closed path from four corner arcs, added clockwise from the top-left;
        /// GraphicsPath joins each arc to the next with a straight line, and those lines form the
        /// edges.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            // With radius 3, each corner arc sits in a 6x6 box; for pnTitle's 429x39 rectangle,
            // the top-right box starts at x = 429 - 6 = 423.
            int diameter = radius * 2;  // 直径を取得

            // 矩形の左上の角を描く
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);

            // 矩形の右上の角を描く
            path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270, 90);

            // 矩形の右下の角を描く
            path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);

            // 矩形の左下の角を描く
            path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90, 90);

            // パスを終了する
            path.CloseFigure();

            // The caller owns the returned path and must dispose it, as panel_Paint does with
            // using.
            return path;
        }
    }
}
