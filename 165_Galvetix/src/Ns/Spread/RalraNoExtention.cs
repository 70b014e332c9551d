/*
 * Extension methods that give RalraNo controls and FarPoint SheetView sheets a common look and
 * behavior, plus export and column-lookup helpers. SetSpreadStyle applies colors, fonts, scroll
 * bar settings and the focus frame, then runs the header and body layout methods and finally
 * NsSpread.SetSpreadColumnSetting; the RalraNo overload also subscribes the private mouse and
 * click handlers. Spread_MouseMove and Spread_MouseLeave cooperate through _previousRowIndex and
 * _previousRowColor: a row's own colors are saved before it is painted with the highlight color,
 * and they are written back when the pointer moves to another row, to an empty part of the grid,
 * or off the control. Spread_CellClick turns a header click into a single-column sort request for
 * NsSpread.setSpreadColumnSort. Three of the export methods copy the rows whose first cell is true
 * and the visible non-checkbox columns into a new SheetView, then save it through a save dialog or
 * a given path.
 */
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Ns.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Galvetix.Spread;

namespace Ns.Spread
{
    /// <summary>
    /// Static helpers for RalraNo and SheetView. Hover highlight state is held in static fields,
    /// so it is shared by every spread that subscribes to these handlers.
    /// </summary>
    public static class RalraNoExtention
    {
        /// <summary>
        /// このスプレッド用にスタイルを設定する
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="setBody"></param>
        /// <param name="setHeader"></param>
        public static void SetSpreadStyle(this RalraNo spread, bool setBody = true, bool setHeader = true, bool setRowSelect = false, bool AllowOrder = true, bool dispFocusFrame = false, bool allowHighlight = true, bool allowSelect = true, bool showTabStrip = false)
        {
            // sheet is rebound to the control's active sheet, so every sheet-level setting below
            // affects only that sheet; any other sheets of the control keep their own selection
            // colors, fonts and layout.
            SheetView sheet = new FarPoint.Win.Spread.SheetView();
            sheet = spread.ActiveSheet;

            spread.TabStripPolicy = showTabStrip == false ? TabStripPolicy.Always : TabStripPolicy.Never;

            //マウスが移動。
            if (allowHighlight)
            {
                // Each handler is removed before it is added, so calling SetSpreadStyle again on
                // one spread keeps a single subscription.
                spread.MouseMove -= Spread_MouseMove;
                spread.MouseMove += Spread_MouseMove;
            }

            //マウスが範囲外に届いたら
            if (allowHighlight)
            {
                spread.MouseLeave -= Spread_MouseLeave;
                spread.MouseLeave += Spread_MouseLeave;
            }

            //並び替え
            if (AllowOrder)
            {
                spread.CellClick -= Spread_CellClick;
                spread.CellClick += Spread_CellClick;
            }

            // The area past the last row and column is painted white instead of the default gray.
            sheet.GrayAreaBackColor = Color.White;
            //カーソルを矢印
            spread.SetCursor(CursorType.Normal, Cursors.Default);

            //選択中の行の色。
            if (allowSelect)
            {
                // Both selection settings depend on allowSelect; with false the sheet keeps
                // whatever selection color and selection style it already had.
                sheet.SelectionBackColor = SpreadSelectColor;
            }

            //行選択
            if (allowSelect)
            {
                sheet.SelectionStyle = FarPoint.Win.Spread.SelectionStyles.SelectionColors;
            }

            //ヘッダーのフォント。
            for (int index = 0; index < sheet.ColumnHeader.Rows.Count; index++)
            {
                // The font loops cover only the header rows and columns that exist at this moment;
                // columns or header rows added after the call get SpreadHeaderFont or
                // SpreadBodyFont only if the method is called again.
                sheet.ColumnHeader.Rows[index].Font = SpreadHeaderFont;
            }
            for (int index = 0; index < sheet.Columns.Count; index++)
            {
                //ボディーのフォント。
                sheet.Columns[index].Font = SpreadBodyFont;
            }

            //フォーカス枠を消す。
            if (dispFocusFrame == false)
            {
                // With dispFocusFrame true the control's current focus renderer is left untouched;
                // false installs a transparent 1-pixel indicator so the active cell shows no
                // visible frame.
                spread.FocusRenderer = new SolidFocusIndicatorRenderer(Color.Transparent, 1);
            }

            //横スクロールバー
            spread.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            //縦スクロールバー
            spread.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            //スクロールバーのドラッグ時の追従
            spread.ScrollBarTrackPolicy = ScrollBarTrackPolicy.Both;
            //下部に移動ボタンを表示
            spread.HorizontalScrollBarMode = FarPoint.Win.HorizontalScrollMode.ThreeButton;
            spread.VerticalScrollBarMode = FarPoint.Win.VerticalScrollMode.ThreeButton;
            //右へのスクロールスピード
            spread.HorizontalScrollBarSmallChange = SpreadHorizontalWheelSpeed;
            //下へのスクロールスピード
            spread.VerticalScrollBarSmallChange = SpreadVerticalWheelSpeed;

            // Header and body layout run after the font loops, and both layout methods read
            // ActiveSheet again, so they work on the same sheet styled above.
            if (setHeader)
            {
                //ヘッダーレイアウト設定
                SetSpreadHeaderSetting(spread);
            }

            if (setBody)
            {
                //ボディーレイアウト設定
                SetSpreadBodySetting(spread);
            }


            // Row selection is only ever switched on here; passing false leaves any earlier
            // SelectionUnit in place.
            if (setRowSelect)
            {
                sheet.SelectionUnit = SelectionUnit.Row;
            }


            // NsSpread.SetSpreadColumnSetting runs after every other setting, so anything it
            // changes for columns replaces what was set above.
            NsSpread.SetSpreadColumnSetting(ref spread);
        }



        /// <summary>
        /// Sheet-only counterpart of the RalraNo overload: it applies the white gray area,
        /// selection color and style, fonts, header and body layout, row selection and the final
        /// NsSpread.SetSpreadColumnSetting call. It subscribes no handlers and touches no
        /// control-level setting such as scroll bars, cursor, tab strip or focus frame, so hover
        /// highlighting and header sorting are not enabled through it.
        /// </summary>
        public static void SetSpreadStyle(this SheetView sheet, bool setBody = true, bool setHeader = true, bool setRowSelect = false, bool allowSelect = true)
        {
            sheet.GrayAreaBackColor = Color.White;
            //選択中の行の色。
            if (allowSelect)
            {
                sheet.SelectionBackColor = SpreadSelectColor;
            }

            //行選択
            if (allowSelect)
            {
                sheet.SelectionStyle = SelectionStyles.SelectionColors;
            }

            //ヘッダーのフォント。
            for (int index = 0; index < sheet.ColumnHeader.Rows.Count; index++)
            {
                sheet.ColumnHeader.Rows[index].Font = SpreadHeaderFont;
            }
            for (int index = 0; index < sheet.Columns.Count; index++)
            {
                //ボディーのフォント。
                sheet.Columns[index].Font = SpreadBodyFont;
            }


            if (setHeader)
            {
                //ヘッダーレイアウト設定
                SetSpreadHeaderSetting(sheet);
            }

            if (setBody)
            {
                //ボディーレイアウト設定
                SetSpreadBodySetting(sheet);
            }



            if (setRowSelect)
            {
                sheet.SelectionUnit = SelectionUnit.Row;
            }


            NsSpread.SetSpreadColumnSetting(sheet);
        }



        /// <summary>
        /// スプレッドアクティブポジションを指定のポジションにセットする。
        /// </summary>
        public static void SetPreviousFocus(this RalraNo spread)
        {
            SheetView sheet = new SheetView();

            // Any exception raised in the steps below is swallowed, and the method returns
            // nothing, so the caller gets no signal either way.
            try
            {
                // Moves the active cell back to the row stored in _previousTargetRowIndex, at
                // column 0, and scrolls it to the middle of the view.
                sheet = spread.ActiveSheet;

                // A stored row beyond the end is clamped to the last row, and the clamped value is
                // written back to the static field: index 12 on a 5-row sheet becomes 4 and row 4
                // is activated. On an empty sheet the clamp yields -1.
                if (_previousTargetRowIndex > (sheet.Rows.Count - 1))
                {
                    _previousTargetRowIndex = sheet.Rows.Count - 1;
                }

                // -1 is the no-row value, so nothing is activated or scrolled when no row is
                // stored or the sheet is empty.
                if (_previousTargetRowIndex >= 0)
                {
                    sheet.SetActiveCell(_previousTargetRowIndex, 0);
                    spread.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Center, FarPoint.Win.Spread.HorizontalPosition.Center);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// スプレッドヘッダー設定
        /// </summary>
        /// <param name="spread"></param>
        public static void SetSpreadHeaderSetting(this RalraNo spread)
        {
            SheetView sheet = new SheetView();
            sheet = spread.ActiveSheet;

            //ヘッダーに隙間が出来るので行全体の高さ指定をカスタムで設定する。
            sheet.ColumnHeader.Rows.Default.Height = SpreadHeaderHeight;

            //行の高さ
            for (int row = 0; row <= sheet.ColumnHeader.Rows.Count - 1; row++)
            {
                // Each existing header row gets SpreadHeaderHeight (40); the default height set
                // just above covers header rows added later.
                sheet.ColumnHeader.Rows[row].Height = SpreadHeaderHeight;


                for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                {
                    // Only header cells with no color of their own (Color.Empty) or plain white
                    // are switched to SystemColors.Control; any other color set earlier is kept,
                    // so running this method a second time changes no colors.
                    if (sheet.ColumnHeader.Cells[row, col].BackColor == Color.Empty || sheet.ColumnHeader.Cells[row, col].BackColor == Color.White)
                    {
                        //ヘッダーの背景色。
                        sheet.ColumnHeader.Cells[row, col].BackColor = SystemColors.Control;
                    }
                }

                //各セルボーダー設定
                for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                {
                    // Every header cell's border is replaced: the first side argument is null and
                    // the other three sides get a 1-pixel CellInlineColor (white) line.
                    sheet.ColumnHeader.Cells[row, col].Border = new FarPoint.Win.ComplexBorder(null, new FarPoint.Win.ComplexBorderSide(CellInlineColor, CellInlineThin), new FarPoint.Win.ComplexBorderSide(CellInlineColor, CellInlineThin), new FarPoint.Win.ComplexBorderSide(CellInlineColor, CellInlineThin));
                }
            }
        }




        /// <summary>
        /// スプレッドヘッダー設定
        /// </summary>
        /// <param name="sheet"></param>
        public static void SetSpreadHeaderSetting(this SheetView sheet)
        {
            //ヘッダーに隙間が出来るので行全体の高さ指定をカスタムで設定する。
            sheet.ColumnHeader.Rows.Default.Height = SpreadHeaderHeight;

            //行の高さ
            for (int row = 0; row <= sheet.ColumnHeader.Rows.Count - 1; row++)
            {
                // Same steps as the RalraNo overload, applied directly to the given sheet instead
                // of the control's active sheet.
                sheet.ColumnHeader.Rows[row].Height = SpreadHeaderHeight;


                for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                {
                    if (sheet.ColumnHeader.Cells[row, col].BackColor == Color.Empty || sheet.ColumnHeader.Cells[row, col].BackColor == Color.White)
                    {
                        //ヘッダーの背景色。
                        sheet.ColumnHeader.Cells[row, col].BackColor = SystemColors.Control;
                    }
                }

                //各セルボーダー設定
                for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                {
                    sheet.ColumnHeader.Cells[row, col].Border = new FarPoint.Win.ComplexBorder(null, new FarPoint.Win.ComplexBorderSide(CellInlineColor, CellInlineThin), new FarPoint.Win.ComplexBorderSide(CellInlineColor, CellInlineThin), new FarPoint.Win.ComplexBorderSide(CellInlineColor, CellInlineThin));
                }
            }
        }

        /// <summary>
        /// スプレッドデータ部設定
        /// </summary>
        /// <param name="spread"></param>
        public static void SetSpreadBodySetting(this RalraNo spread)
        {
            SheetView sheet = new SheetView();
            sheet = spread.ActiveSheet;

            // The default row height covers rows added later; the loop below also resets every
            // existing row to 40, overwriting heights set before this call.
            sheet.Rows.Default.Height = SpreadBodyHeight;

            //行の高さ、下線
            for (int row = 0; row < sheet.Rows.Count; row++)
            {
                sheet.Rows[row].Height = SpreadBodyHeight;
                //各セルボーダー設定
                for (int col = 0; col < sheet.Columns.Count; col++)
                {
                    // Each body cell's border is replaced by one with only the first side drawn,
                    // in CellBodyLineColor at width 1; every cell gets its own border object, so
                    // the work grows with rows times columns.
                    sheet.Cells[row, col].Border = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(CellBodyLineColor, CellBodyLineThin), null, null, null);
                }
            }
        }

        /// <summary>
        /// スプレッドデータ部設定
        /// </summary>
        /// <param name="sheet"></param>
        public static void SetSpreadBodySetting(this SheetView sheet)
        {
            // Same steps as the RalraNo overload, applied directly to the given sheet.
            sheet.Rows.Default.Height = SpreadBodyHeight;

            //行の高さ、下線
            for (int row = 0; row < sheet.Rows.Count; row++)
            {
                sheet.Rows[row].Height = SpreadBodyHeight;
                //各セルボーダー設定
                for (int col = 0; col < sheet.Columns.Count; col++)
                {
                    sheet.Cells[row, col].Border = new FarPoint.Win.ComplexBorder(new FarPoint.Win.ComplexBorderSide(CellBodyLineColor, CellBodyLineThin), null, null, null);
                }
            }
        }

        /// <summary>
        /// Row currently painted with SpreadHighlightColor by Spread_MouseMove, or -1 when none.
        /// Spread_MouseLeave resets it to -1 after restoring, while the empty-area branch of
        /// Spread_MouseMove restores the colors but keeps the index.
        /// </summary>
        private static int _previousRowIndex = -1;//ハイライトを戻すときに使用する。
        /// <summary>
        /// Row that SetPreviousFocus moves back to; -1 means there is no row to return to.
        /// </summary>
        private static int _previousTargetRowIndex = -1;//確認に戻るときに使用する。
        /// <summary>
        /// Back colors of the highlighted row, one per column, saved before the highlight is
        /// painted. The restore loops read entry col for column col, so the original colors must
        /// sit from index 0 on.
        /// </summary>
        private static List<Color> _previousRowColor = new List<Color>();
        /// <summary>
        /// Hover and selection colors are parsed from HTML hex notation once, when the type is
        /// initialized.
        /// </summary>
        private static Color SpreadHighlightColor = ColorTranslator.FromHtml("#F0F3FA");//ハイライト背景色
        private static Color SpreadSelectColor = ColorTranslator.FromHtml("#E3E3E3");
        /// <summary>
        /// Row heights applied to every body row and header row by the layout methods.
        /// </summary>
        private static int SpreadBodyHeight = 40;
        private static int SpreadHeaderHeight = 40;
        private static Color CellInlineColor = Color.White;
        private static int CellInlineThin = 1;
        private static Color CellBodyLineColor = SystemColors.Control;
        private static int CellBodyLineThin = 1;
        /// <summary>
        /// Small-change values for both scroll bars, assigned in SetSpreadStyle.
        /// </summary>
        private static int SpreadHorizontalWheelSpeed = 30;
        private static int SpreadVerticalWheelSpeed = 30;
        /// <summary>
        /// Each Font is created once and the same instance is assigned to every sheet styled by
        /// this class.
        /// </summary>
        private static Font SpreadHeaderFont = new Font("Meiryo", 12F);
        private static Font SpreadBodyFont = new Font("Meiryo", 12F);


        private static void Spread_MouseMove(object sender, MouseEventArgs e)
        {
            // Only RalraNo senders are handled; any other sender is ignored.
            RalraNo spread = sender as RalraNo;

            if (spread != null)
            {
                SheetView sheet = spread.ActiveSheet;
                // HitTest maps the pointer position to the part of the control under it. The
                // guards below leave cursor and highlight untouched when there is no sheet, no
                // rows, no hit result, or a cell is being edited.
                HitTestInformation info = spread.HitTest(e.X, e.Y);

                if (sheet is null)
                {
                    return;
                }
                if (sheet?.Rows.Count == 0)
                {
                    return;
                }
                if (info is null)
                {
                    return;
                }
                // While a cell is in edit mode no cell colors are changed, so the edited row keeps
                // its current colors under the editor.
                if (spread.EditMode)
                {
                    return;
                }

                // Only column-header and viewport hits are handled; the pointer over row headers,
                // scroll bars or other areas changes neither the cursor nor the highlight.
                switch (info.Type)
                {
                    case HitTestType.ColumnHeader:
                        {
                            // Negative header row or column means the hit is not on a header cell,
                            // and nothing changes. A checkbox header cell gets an arrow cursor and
                            // other header cells get null for the column-header cursor. Header
                            // hits never touch the highlight, so the last highlighted row stays
                            // painted while the pointer is over the header.
                            if (info.HeaderInfo.Row >= 0 && info.HeaderInfo.Column >= 0)
                            {
                                if (((sheet.ColumnHeader.Cells[info.HeaderInfo.Row, info.HeaderInfo.Column]).CellType is CheckBoxCellType))
                                {
                                    spread.SetCursor(CursorType.ColumnHeader, Cursors.Arrow);
                                }
                                else
                                {
                                    spread.SetCursor(CursorType.ColumnHeader, null);
                                }
                            }
                            else
                            {

                                return;
                            }
                        }
                        break;
                    // Viewport hits take one of two paths: with no row under the pointer (for
                    // example the empty area below the last row) the highlighted row is restored;
                    // with a valid row the highlight moves to that row.
                    case HitTestType.Viewport:
                        {
                            //マウスの下にある行番号がnullなら
                            if (info.ViewportInfo == null || info.ViewportInfo.Row == -1)
                            {
                                //元々のカーソル位置が有効値じゃない時は何もしない
                                if (_previousRowIndex == -1)
                                {
                                    return;
                                }
                                //選択色を削除して前の行に戻す
                                for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                                {
                                    // The restore stops when no colors are saved, or when the
                                    // highlighted row no longer exists, for example
                                    // _previousRowIndex 7 after the sheet shrank to 5 rows (last
                                    // index 4).
                                    if (_previousRowColor.Count < col || _previousRowColor.Count == 0 ||
                                        sheet.Rows.Count - 1 < _previousRowIndex)
                                    {
                                        return;
                                    }
                                    sheet.Cells[_previousRowIndex, col].BackColor = _previousRowColor[col];
                                }
                                //使用済みの値は削除する。
                                _previousRowColor.Clear();

                                // _previousRowIndex is not reset here, so a later move onto a row
                                // runs the restore loop again, which stops at once because the
                                // color list was just cleared.
                                return;
                            }
                            //マウスの下の行番号が正しい値な時は。
                            else if (info.ViewportInfo.Row >= 0 && info.ViewportInfo.Row <= sheet.Rows.Count - 1)
                            {
                                //現在の行番号が正しい時は。
                                if (sheet.Rows.Count > _previousRowIndex)
                                {
                                    //行番号が-1の時は比較しない（初回用）。
                                    if (_previousRowIndex != -1 && _previousRowIndex != info.ViewportInfo.Row)
                                    {
                                        //前の行の色を反映させる
                                        for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                                        {
                                            // Moving from one row to another first writes the
                                            // saved colors back onto the old row, column by
                                            // column; an empty list ends this at once, as happens
                                            // right after the empty-area branch or
                                            // Spread_MouseLeave restored the row. When the stored
                                            // row lies at or past the current row count, the
                                            // enclosing check skips highlighting for this move.
                                            if (_previousRowColor.Count < col || _previousRowColor.Count == 0 ||
                                                sheet.Columns.Count - 1 < col)
                                            {
                                                break;
                                            }
                                            sheet.Cells[_previousRowIndex, col].BackColor = _previousRowColor[col];
                                        }
                                        //使用済みの値は削除する。
                                        _previousRowColor.Clear();
                                    }

                                    //今できてる行の色を保存。
                                    for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                                    {
                                        // The row's current colors are captured before painting,
                                        // so a cell colored by other code (say column 3 red) is
                                        // red again once the pointer moves away. Hovering the same
                                        // row again skips the restore and appends another set, and
                                        // restores read only entries 0 to column count minus 1.
                                        _previousRowColor.Add(sheet.Cells[info.ViewportInfo.Row, col].BackColor);
                                    }

                                    //現在の行の色を変更
                                    for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                                    {
                                        // The highlight is written into each cell's BackColor, so
                                        // until it is restored, code reading BackColor for this
                                        // row sees SpreadHighlightColor.
                                        sheet.Cells[info.ViewportInfo.Row, col].BackColor = SpreadHighlightColor;
                                    }

                                    //現在の行番号を保存
                                    _previousRowIndex = info.ViewportInfo.Row;
                                    return;
                                }
                            }


                        }
                        break;
                }
            }
        }
        /// <summary>
        /// スプレッドからマウスが範囲外に行ったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Spread_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the control restores the highlighted row and clears _previousRowIndex, so
            // the next entry starts fresh. Because the fields are static, the stored index is
            // applied to the active sheet of whichever control raised the event.
            RalraNo spread = sender as RalraNo;

            if (spread != null)
            {
                // In edit mode nothing is restored, and the highlight stays until a later leave or
                // move made outside edit mode.
                if (spread.EditMode)
                {
                    return;
                }

                SheetView sheet = spread.ActiveSheet;

                if (_previousRowIndex != -1)
                {
                    //選択色を削除して前の行に戻す
                    for (int col = 0; col <= sheet.Columns.Count - 1; col++)
                    {
                        // A failing guard returns before _previousRowIndex is reset to -1, so in
                        // that case the index remains set.
                        if (_previousRowColor.Count < col || _previousRowColor.Count == 0 ||
                            sheet.Rows.Count - 1 < _previousRowIndex)
                        {
                            return;
                        }
                        sheet.Cells[_previousRowIndex, col].BackColor = _previousRowColor[col];
                    }
                    //使用済みの値は削除する。
                    _previousRowColor.Clear();

                    _previousRowIndex = -1;
                }
            }
        }


        /// <summary>
        /// スプレッドセルクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Spread_CellClick(object sender, CellClickEventArgs e)
        {
            try
            {
                SheetView sheet;
                // Sorting is driven only by clicks on column header cells of a RalraNo; body
                // clicks and other senders return without changes, and checkbox header cells never
                // sort.
                RalraNo spread = sender as RalraNo;

                if (spread != null)
                {
                    sheet = spread.ActiveSheet;
                    //ヘッダー以外の行は並び替え実行をしない。
                    if (!e.ColumnHeader)
                    {
                        return;
                    }
                    //チェックボックス場合はソート対象外としする。
                    if ((sheet.ColumnHeader.Cells[e.Row, e.Column].CellType is CheckBoxCellType))
                    {
                        return;
                    }
                    //クリックして単一列でソートする場合
                    int colIndex = e.Column;
                    // The new direction flips only from Ascending: Ascending becomes Descending,
                    // while Descending or no indicator becomes Ascending, so repeated clicks on an
                    // unsorted column go Ascending, Descending, Ascending.
                    SortIndicator indicator = sheet.Columns[colIndex].SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;

                    // Only the clicked column goes into the dictionary, so each request covers a
                    // single column. The current indicator is read from sheet.Columns, and
                    // NsSpread.setSpreadColumnSort receives the spread by ref.
                    var colSortDic = new Dictionary<int, SortIndicator>()
                    {
                        { colIndex, indicator }
                    };

                    NsSpread.setSpreadColumnSort(ref spread, colSortDic);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// スプレッドの表示アイテムだけをってエクセルにエクスポートする。
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="excludeCol">除外する列名のリスト</param>
        /// <param name="fileName">ファイル名の初期値</param>
        /// <returns>成功時TRUE,失敗・キャンセル時FALSE</returns>
        public static Boolean ExportSpreadDisplayItems(this RalraNo spread, string fileName, List<string> excludeCol = null, string savePath = "")
        {
            SheetView workSheet;
            // workBook and bookSheet are a separate control and sheet that serve only as the
            // export target; the source sheet is only read.
            RalraNo workBook = new RalraNo();
            SheetView bookSheet = new SheetView();
            List<int> colNo = new List<int>();
            List<int> rowNo = new List<int>();
            Boolean bChecked = false;
            Boolean bState = false;
            string filePath = "";

            try
            {
                // A null exclusion list is treated as empty, so no column is excluded by name.
                if (excludeCol == null)
                {
                    excludeCol = new List<string>();
                }

                workSheet = spread.ActiveSheet;

                //行数分ループ
                for (var i = 0; i <= workSheet.RowCount - 1; i++)
                {
                    // A row is exported only when its first cell is a checkbox cell and its value
                    // converts to true; the cell type test comes first, so rows without a checkbox
                    // in column 0 never reach Convert.ToBoolean.
                    if (workSheet.Cells[i, 0].CellType is CheckBoxCellType && Convert.ToBoolean(workSheet.Cells[i, 0].Value))
                    {
                        rowNo.Add(i);
                        bChecked = true;
                    }
                }
                //列数分ループ
                for (var i = 0; i <= workSheet.ColumnCount - 1; i++)
                {
                    // A column is kept when its header cell type is not a checkbox, it is visible,
                    // and its Label is not in excludeCol (exact, case-sensitive List.Contains).
                    // With column 0 a checkbox, 1 "Name", 2 "Code" hidden and 3 "Memo" excluded,
                    // colNo becomes {1}.
                    if (!(workSheet.ColumnHeader.Columns[i].CellType is CheckBoxCellType) && workSheet.ColumnHeader.Columns[i].Visible && !excludeCol.Contains(workSheet.ColumnHeader.Columns[i].Label))
                    {
                        colNo.Add(i);
                    }
                }

                // Without any checked row the user gets a message and false even if columns were
                // found, and no dialog or file appears.
                if (bChecked == false)
                {
                    MessageBox.Show("出力対象が選択されていません。");
                    return false;
                }
                // The copy is sized exactly to the chosen rows and columns, so target row j and
                // column i map back to source row rowNo[j] and column colNo[i].
                bookSheet.Rows.Count = rowNo.Count;
                bookSheet.Columns.Count = colNo.Count;

                //列数分ループ
                for (var i = 0; i <= colNo.Count - 1; i++)
                {
                    //行数分ループ
                    for (var j = 0; j <= workSheet.ColumnHeaderRowCount - 1; j++)
                    {
                        // Header rows are merged into one label: row 0 text is taken as is, and
                        // each later non-empty row is appended after an underscore, or without one
                        // while the label is still empty. Headers "Price", "", "Tax" give
                        // "Price_Tax"; "", "Tax" give "Tax".
                        if (j == 0)
                        {
                            bookSheet.ColumnHeader.Columns[i].Label = workSheet.ColumnHeader.Cells[j, colNo[i]].Text;
                        }
                        else
                        {
                            if (NsConvert.toString(workSheet.ColumnHeader.Cells[j, colNo[i]].Text) != "")
                            {
                                bookSheet.ColumnHeader.Columns[i].Label = bookSheet.ColumnHeader.Columns[i].Label + (NsConvert.toString(bookSheet.ColumnHeader.Columns[i].Label) == "" ? NsConvert.toString(workSheet.ColumnHeader.Cells[j, colNo[i]].Text) : "_" + workSheet.ColumnHeader.Cells[j, colNo[i]].Text);
                            }
                        }

                    }

                    //行数分ループ
                    for (var j = 0; j <= rowNo.Count - 1; j++)
                    {
                        // The cell type is copied together with the value, so each exported cell
                        // keeps the type of its source cell.
                        bookSheet.Cells[j, i].CellType = workSheet.Cells[rowNo[j], colNo[i]].CellType;
                        bookSheet.Cells[j, i].Value = workSheet.Cells[rowNo[j], colNo[i]].Value;
                    }

                }

                // The sheet is added to the workbook before the path is chosen; the .xls and .xlsx
                // branches save through workBook, while .csv saves bookSheet alone.
                workBook.Sheets.Add(bookSheet);

                // An empty savePath opens the save dialog, offering CSV, xls, xlsx and all files
                // with fileName plus .csv as the suggested name, and a cancelled dialog returns
                // false. A non-empty savePath is used as given, with no dialog.
                if (savePath == "")
                {
                    if (NsDialog.ShowSavePathDialog("CSVファイル (*.csv)|*.csv|Excel 97-2003 ブック(*.xls)|*.xls|Excelブック(*.xlsx)|*.xlsx|すべてのファイル (*.*)|*.*"
                        , "保存先を指定", "csv", fileName + ".csv", ref filePath) != DialogResult.OK)
                    {
                        return false;
                    }
                }
                else
                {
                    filePath = savePath;
                }


                //拡張子を確認。
                switch (Path.GetExtension(filePath).ToLower())
                {
                    case ".csv":
                        // CSV output writes bookSheet with visible column headers and a comma
                        // between columns; the Excel branches write the whole workBook as a single
                        // file, xlsx adding the OOXML flag.
                        bState = bookSheet.SaveTextFile(filePath, TextFileFlags.None, IncludeHeaders.ColumnHeadersVisible, "", ",", "");
                        break;
                    case ".xls":
                        bState = workBook.SaveExcel(filePath, ExcelSaveFlags.SaveAsOneFile);
                        break;
                    case ".xlsx":
                        bState = workBook.SaveExcel(filePath, ExcelSaveFlags.SaveAsOneFile | ExcelSaveFlags.UseOOXMLFormat);
                        break;
                    default:
                        MessageBox.Show("形式が対応していません。");
                        return false;
                }

                //成功ならメッセージ
                if (bState)
                {
                    // The bool returned by the save call decides both the message shown and the
                    // method's result.
                    MessageBox.Show("出力しました。");
                    return true;
                }
                else
                {
                    MessageBox.Show("出力に失敗しました。");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from Convert.ToBoolean or a save call, is shown
                // with its message and stack trace and becomes false.
                MessageBox.Show("エクスポートに失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// スプレッドの内容をCSVにエクスポートする。
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="fileName">ファイル名の初期値</param>
        public static void ExportSpreadInCSV(this RalraNo spread, string fileName, string savePath = "")
        {
            string filePath = "";

            try
            {
                // An empty savePath shows a dialog offering text, CSV or all files with fileName
                // plus .csv suggested, and a cancel returns silently; otherwise savePath is used
                // as given.
                if (savePath == "")
                {
                    if (NsDialog.ShowSavePathDialog("テキストファイル (*.txt)|*.txt|CSVファイル (*.csv)|*.csv|すべてのファイル (*.*)|*.*"
                        , "保存先を指定", "csv", fileName + ".csv", ref filePath) != DialogResult.OK)
                    {
                        return;
                    }
                }
                else
                {
                    filePath = savePath;
                }

                // The whole active sheet is written as it stands, with no row or column filtering,
                // using comma column delimiters and the visible column headers.
                spread.ActiveSheet.SaveTextFile(filePath, TextFileFlags.None, IncludeHeaders.ColumnHeadersVisible, "", ",", "");

                MessageBox.Show("出力しました。");
            }
            catch (Exception ex)
            {
                // Failures are reported only through the message box, since the method has no
                // return value.
                MessageBox.Show("CSV出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

        }

        /// <summary>
        /// スプレッドの表示アイテムだけをってCSVにエクスポートする。
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="fileName">ファイル名の初期値</param>
        public static void ExportSpreadDisplayItemsInCSV(this RalraNo spread, string fileName, string savePath = "")
        {
            SheetView workSheet;
            SheetView bookSheet = new SheetView();
            List<int> colNo = new List<int>();
            List<int> rowNo = new List<int>();

            string filePath = "";

            try
            {
                workSheet = spread.ActiveSheet;

                //行数分ループ
                for (var i = 0; i <= workSheet.RowCount - 1; i++)
                {
                    // Rows are chosen by Convert.ToBoolean of the first cell alone, whatever its
                    // cell type: null gives false, but text that is not a boolean throws
                    // FormatException and ends the export with the failure message.
                    if (Convert.ToBoolean(workSheet.Cells[i, 0].Value))
                    {
                        rowNo.Add(i);
                    }
                }
                //列数分ループ
                for (var i = 0; i <= workSheet.ColumnCount - 1; i++)
                {
                    // Columns are filtered by header cell type and visibility only; there is no
                    // exclusion list here.
                    if (!(workSheet.ColumnHeader.Columns[i].CellType is CheckBoxCellType) && workSheet.ColumnHeader.Columns[i].Visible)
                    {
                        colNo.Add(i);
                    }
                }

                // Zero checked rows still go on to the save step with a copy that has no rows.
                bookSheet.Rows.Count = rowNo.Count;
                bookSheet.Columns.Count = colNo.Count;

                //列数分ループ
                for (var i = 0; i <= colNo.Count - 1; i++)
                {
                    // Each exported column takes the single Label of its source column, not the
                    // merged header rows used by ExportSpreadDisplayItems, and only values are
                    // copied, not cell types.
                    bookSheet.ColumnHeader.Columns[i].Label = workSheet.Columns[colNo[i]].Label;

                    //行数分ループ
                    for (var j = 0; j <= rowNo.Count - 1; j++)
                    {
                        bookSheet.Cells[j, i].Value = workSheet.Cells[rowNo[j], colNo[i]].Value;
                    }

                }

                if (savePath == "")
                {
                    if (NsDialog.ShowSavePathDialog("CSVファイル (*.csv)|*.csv|テキストファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*"
                        , "保存先を指定", "csv", fileName + ".csv", ref filePath) != DialogResult.OK)
                    {
                        return;
                    }
                }
                else
                {
                    filePath = savePath;
                }

                bookSheet.SaveTextFile(filePath, TextFileFlags.None, IncludeHeaders.ColumnHeadersVisible, "", "", "");

                MessageBox.Show("出力しました。");
            }
            catch (Exception ex)
            {
                MessageBox.Show("CSV出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

        }

        /// <summary>
        /// スプレッドの表示アイテムだけをってエクセルにエクスポートする。
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="fileName">ファイル名の初期値</param>
        public static void ExportSpreadDisplayItemsInExcel(this RalraNo spread, string fileName, string savePath = "")
        {
            RalraNo workBook = new RalraNo();
            SheetView bookSheet = new SheetView();

            SheetView workSheet;
            List<int> colNo = new List<int>();
            List<int> rowNo = new List<int>();

            string filePath = "";

            try
            {
                workSheet = spread.ActiveSheet;

                //行数分ループ
                for (var i = 0; i <= workSheet.RowCount - 1; i++)
                {
                    // Row and column selection follow ExportSpreadDisplayItemsInCSV: a first-cell
                    // value that converts to true selects a row, and visible non-checkbox header
                    // columns are kept.
                    if (Convert.ToBoolean(workSheet.Cells[i, 0].Value))
                    {
                        rowNo.Add(i);
                    }
                }
                //列数分ループ
                for (var i = 0; i <= workSheet.ColumnCount - 1; i++)
                {
                    if (!(workSheet.ColumnHeader.Columns[i].CellType is CheckBoxCellType) && workSheet.ColumnHeader.Columns[i].Visible)
                    {
                        colNo.Add(i);
                    }
                }

                bookSheet.Rows.Count = rowNo.Count;
                bookSheet.Columns.Count = colNo.Count;

                //列数分ループ
                for (var i = 0; i <= colNo.Count - 1; i++)
                {
                    bookSheet.ColumnHeader.Columns[i].Label = workSheet.Columns[colNo[i]].Label;

                    //行数分ループ
                    for (var j = 0; j <= rowNo.Count - 1; j++)
                    {
                        bookSheet.Cells[j, i].Value = workSheet.Cells[rowNo[j], colNo[i]].Value;
                    }

                }

                if (savePath == "")
                {
                    // The dialog offers only xlsx and all files and suggests fileName plus .xlsx;
                    // the file is written with the OOXML flag whatever extension the chosen path
                    // has.
                    if (NsDialog.ShowSavePathDialog("Excelブック (*.xlsx)|*.xlsx|すべてのファイル (*.*)|*.*"
                        , "保存先を指定", "xlsx", fileName + ".xlsx", ref filePath) != DialogResult.OK)
                    {
                        return;
                    }
                }
                else
                {
                    filePath = savePath;
                }

                // bookSheet is added to the temporary workBook, which SaveExcel then writes.
                workBook.Sheets.Add(bookSheet);
                workBook.SaveExcel(filePath, ExcelSaveFlags.UseOOXMLFormat);

                MessageBox.Show("出力しました。");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Excelファイル出力に失敗しました。" + ex.Message + Environment.NewLine + ex.StackTrace);
            }

        }

        /// <summary>
        /// シートと列名からindexを返す。
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static int GetColumnIndexFromColumnName(this SheetView sheet, string colName)
        {
            // Returns the index of the first column whose row-0 header text or Tag, each turned
            // into a string by NsConvert.toString, equals colName exactly, or -1 when none
            // matches. Columns are scanned left to right, so with header texts "Code" and "Name"
            // and column 0 tagged "Name", looking up "Name" returns 0.
            int ret = -1;

            for (int i = 0; i <= sheet.ColumnCount - 1; i++)
            {
                if (NsConvert.toString(sheet.ColumnHeader.Cells[0, i].Text) == colName ||
                    NsConvert.toString(sheet.Columns[i].Tag) == colName)
                {
                    ret = i;
                    break;
                }
            }

            return ret;
        }
    }
}
