/*
 * Supplies the data and drawing logic for a calendar view showing one year as twelve month items
 * laid out three per row. Items run either January to December or, for fiscal counting, from
 * FirstFiscalMonth into the following year. An IsInYearZero state covers the fiscal year that ends
 * in year 1, whose leading months do not exist. GetItemType, GetItemValue and GetItemIndex map
 * between item indexes and month dates with the same start-month arithmetic. DrawItem uses these
 * mappings together with the selector state to pick a style for each item and then paints it
 * through DrawInternalStyle. The selection helpers list the selectable days within a month,
 * limited by MinDate, MaxDate and AllowSelection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.ComponentModel;
using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;


namespace GrapeCity.Win.Views
{
    /// <summary>
    /// 表示カレンダーの年単位のデータクラスです。
    /// </summary>
    internal class YearData : CalendarUnitData
    {
        /// <summary>
        /// <see cref="ShowZoomButton"/>プロパティを介して公開されるフィールド
        /// </summary>
        private bool _showZoomButton;

        /// <summary>
        /// ズーム機能のボタンを表示するかどうかを取得、または設定します。
        /// </summary>
        /// <value><b>true</b> の場合カレンダーにズーム機能のボタンを表示します。既定値は <b>false</b> です。 </value>
        /// <remarks>
        /// このプロパティを設定すると再描画が行われます。
        /// </remarks>
        public virtual bool ShowZoomButton
        {
            get
            {
                return _showZoomButton;
            }
            set
            {
                // The layout is refreshed only when the value really changes.
                if (_showZoomButton != value)
                {
                    _showZoomButton = value;
                    this.RefreshLayout();
                }
            }
        }

        /// <summary>
        /// 年数を数える方法（西暦／年度）を取得、または設定します。
        /// </summary>
        /// <value>年数を数える方法を表す <see cref="CalendarYear"/> 列挙体の値。初期値は <b>Gregorian</b> です。</value>
        /// <remarks>
        /// 年数を数える方法が年度の場合、<see cref="FirstFiscalMonth"/> で指定した月から翌年の前月末までを年度とします。
        /// </remarks>
        public override CalendarYear CalendarYear
        {
            get
            {
                return base.CalendarYear;
            }
            set
            {
                // Gregorian counting has no year-zero case, so the flag is cleared even when
                // CalendarYear already was Gregorian.
                if (value == CalendarYear.Gregorian)
                {
                    this.IsInYearZero = false;
                }

                // The switching below runs only on an actual change, so assigning the same
                // counting twice does not scroll twice.
                if (base.CalendarYear != value)
                {
                    base.CalendarYear = value;
                    // The focused item is looked up after the new counting is stored, so
                    // GetItemIndex uses the new start month and returns -1 when that month is no
                    // longer shown.
                    int index = this.GetItemIndex(this.FocusedItem);
                    if (index < 0 || index > 12)
                    {
                        // Switching to fiscal years scrolls back one year, and switching to
                        // Gregorian scrolls forward one year; without a view, Value moves instead.
                        if (base.CalendarYear == CalendarYear.Fiscal)
                        {
                            //bug441653:[InputMan]西暦とカレンダー年が異なる場合にCalendarの年数を数える方法で"年度"を選択すると正しく表示できない
                            if (IsAttached)
                            {
                                ((YearView)View).Scroll(-1, CalendarUnitView.ScrollLevel.Year, false);
                            }
                            else
                            {
                                // With no attached view, Value itself is shifted one year instead
                                // of scrolling.
                                DateTime value2 = this.Value;
                                try
                                {
                                    // AddYears throws when the result falls before the earliest
                                    // DateTime; in that case the catch clamps the value to
                                    // MinDate.
                                    value2 = value2.AddYears(-1);
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    value2 = this.MinDate;
                                }
                                this.Value = value2;
                            }
                        }
                        else
                        {
                            //bug441653:[InputMan]西暦とカレンダー年が異なる場合にCalendarの年数を数える方法で"年度"を選択すると正しく表示できない
                            if (IsAttached)
                            {
                                ((YearView)View).Scroll(1, CalendarUnitView.ScrollLevel.Year, false);
                            }
                            else
                            {
                                DateTime value2 = this.Value;
                                try
                                {
                                    // The mirror case: stepping past the last DateTime year
                                    // throws, and the value is clamped to MaxDate.
                                    value2 = value2.AddYears(1);
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    value2 = this.MaxDate;
                                }
                                this.Value = value2;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="IsInYearZero"/>プロパティを介して公開されるフィールド
        /// </summary>
        private bool _isInYearZero;

        /// <summary>
        /// <see cref="IsInYearZeroPropertyChanged"/>プロパティを介して公開されるフィールド
        /// </summary>
        private bool _isInYearZeroChanged;

        /// <summary>
        /// 年が0年にあるかどうかを取得、または設定します。
        /// </summary>
        /// <value><b>true</b> の場合、年が0年にあることを表します。既定値は <b>false</b> です。</value>
        /// <remarks>
        /// このプロパティは <see cref="CalendarYear"/> プロパティの値が<see cref="CalendarYear.Fiscal"/>の場合にのみ有効です。
        /// </remarks>
        internal bool IsInYearZero
        {
            get
            {
                return _isInYearZero;
            }

            set
            {
                // The changed flag is raised only on a real change and is never cleared here; it
                // stays true until something sets IsInYearZeroPropertyChanged back to false.
                if (_isInYearZero != value)
                {
                    _isInYearZero = value;
                    IsInYearZeroPropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// <see cref="IsInYearZero"/>プロパティが設定されたかどうかを取得、または設定します。
        /// </summary>
        internal bool IsInYearZeroPropertyChanged
        {
            get
            {
                return _isInYearZeroChanged;
            }

            set
            {
                // The setter lets other code clear or force the flag independently of
                // IsInYearZero.
                _isInYearZeroChanged = value;
            }
        }

        /// <summary>
        /// スクロールする日付を取得、または設定します。
        /// </summary>
        /// <value>
        /// スクロールする年の1月1日を表す <see cref="DateTime"/> オブジェクト。
        /// </value>
        public override DateTime Value
        {
            get
            {
                // Only the year is kept: a stored 2024-08-15 reads back as 2024-01-01, so all item
                // arithmetic here works from Value.Year.
                return new DateTime(base.Value.Year, 1, 1);
            }

            set
            {
                // The full date is passed to the base unchanged; the truncation happens only when
                // it is read.
                base.Value = value;
            }
        }

        /// <summary>
        /// <see cref="YearMonthFormat"/> プロパティを介して公開されるフィールド
        /// </summary>
        private YearMonthFormat _yearMonthFormat;

        /// <summary>
        /// 表示する日付形式のプロパティを取得、または設定します。
        /// </summary>
        /// <value>
        /// 日付の表示形式に使用する <see cref="YearMonthFormat"/> クラスのオブジェクト。
        /// </value>
        public virtual YearMonthFormat YearMonthFormat
        {
            get
            {
                // The format object is created on first read and subscribed at once, so changes to
                // its properties trigger a relayout.
                if (this._yearMonthFormat == null)
                {
                    this._yearMonthFormat = new YearMonthFormat();
                    this._yearMonthFormat.PropertyChanged += new PropertyChangedEventHandler(YearMonthFormat_PropertyChanged);
                }
                return this._yearMonthFormat;
            }
            set
            {
                // The handler is detached from the old instance so that it no longer refreshes
                // this calendar.
                if (this._yearMonthFormat != null)
                {
                    this._yearMonthFormat.PropertyChanged -= new PropertyChangedEventHandler(YearMonthFormat_PropertyChanged);
                }
                // Null is replaced by a fresh default format, so the getter never returns null;
                // the setter itself does not refresh the layout.
                this._yearMonthFormat = value == null ? new YearMonthFormat() : value;
                this._yearMonthFormat.PropertyChanged += new PropertyChangedEventHandler(YearMonthFormat_PropertyChanged);
            }
        }

        /// <summary>
        /// YearMonthFormatプロパティが変更されたときのイベント処理。
        /// </summary>
        /// <param name="e">イベント パラメータ。</param>
        /// <param name="sender">イベント発生オブジェクト。</param>
        void YearMonthFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any format property change can alter the month text widths and header, so the layout
            // is recomputed.
            this.RefreshLayout();
        }


        /// <summary>
        /// 日付内の1項目の推奨サイズを取得します。
        /// </summary>
        /// <value>月の表示文字列のサイズにカレンダーのスタイルの枠線・BevelやUNIT_MARGINを加算したもの。</value>
        public override Size PreferredItemUnitSize
        {
            get
            {
                // スタイルからフォントを取り出し32bit対応
                Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font32;
                // The font returned through font32 is owned here and is disposed before returning.
                Style itemStyle = GetItemStyle(true, out font32);
                // A fixed sample month is measured in the month format to size every item, rather
                // than measuring each month's text.
                DateTime temp = new DateTime(2005, 12, 1);
                string text = HeaderStr.GetText(
                               temp,
                               YearMonthFormat.MonthFormat,
                               CalendarType.YearMonth, true);
                Size size = CalendarHelper.MeasureStringSingleLine(text, font32);

                // A margin is added on each side, plus 2 pixels, in both directions.
                size.Height += CalendarUnitData.UNIT_MARGIN * 2 + 2;
                size.Width += CalendarUnitData.UNIT_MARGIN * 2 + 2;

                //枠のBevelを追加
                size.Height += (itemStyle.Bevel.Width < 0 ? -1 : 1) * itemStyle.Bevel.Width * 2;
                // The bevel counts twice, once per side, using its absolute width: a width of -3
                // adds 6, as does 3.
                size.Width += (itemStyle.Bevel.Width < 0 ? -1 : 1) * itemStyle.Bevel.Width * 2;

                //枠線の為に、開けておく
                size.Height += itemStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (itemStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0);
                // Room is kept for the border: 2 pixels for FixedSingle, 4 for Fixed3D and none
                // otherwise.
                size.Width += itemStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (itemStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0);
                font32.Dispose();
                return size;

            }
        }


        /// <summary>
        /// 年月を1月からの12か月間として描画します。
        /// </summary>
        /// <param name="g32">更新領域エリアを表した32bit版のGDI。</param>
        /// <param name="itemStyle">表示項目のスタイル。</param>
        /// <param name="itemFont32">32bit版項目フォント。</param>
        public override void DrawItem(Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, Style itemStyle, Framework.Spread.InputMan.CellType.Drawing.Gdi.Font itemFont32)
        {
            // startMonth is the number of items that stay in Value.Year, and monthCount is the
            // month number of item 0.
            int startMonth, monthCount;
            // カレンダーを年単位で表している場合
            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                // With no fiscal month set, the default behaves as April: 9 items in the current
                // year starting at month 4.
                if (this.FirstFiscalMonth == Months.Undefined)
                {
                    startMonth = 9;
                    monthCount = 4;
                }
                else
                {
                    // For FirstFiscalMonth 4, startMonth is 9 and monthCount 4, so items 0 to 8
                    // are April to December and items 9 to 11 fall in the next year.
                    startMonth = 13 - (int)this.FirstFiscalMonth;
                    monthCount = (int)this.FirstFiscalMonth;
                }
            }
            else
            {
                // Gregorian counting keeps all 12 items in Value.Year, with item i showing month
                // i+1.
                startMonth = 12;
                monthCount = 1;
            }


            // Two extra fonts are created for selected and trailing items; both are disposed after
            // the loop, while itemFont32 belongs to the caller and is not disposed.
            SubStyle overSubStyle = GetSelectionStyle();
            SubStyle trailingSubStyle = this.GetTrailingStyle();
            Color backColor, foreColor;
            Framework.Spread.InputMan.CellType.Drawing.Gdi.FontBuilder fontBuilder;
            fontBuilder = new Framework.Spread.InputMan.CellType.Drawing.Gdi.FontBuilder(TransformFont(itemStyle.Font, overSubStyle.Bold, overSubStyle.UnderLine));
            Framework.Spread.InputMan.CellType.Drawing.Gdi.Font focusedFont32 = fontBuilder.Create();
            fontBuilder = new Framework.Spread.InputMan.CellType.Drawing.Gdi.FontBuilder(TransformFont(itemStyle.Font, trailingSubStyle.Bold, trailingSubStyle.UnderLine));
            Framework.Spread.InputMan.CellType.Drawing.Gdi.Font trailingFont32 = fontBuilder.Create();
            Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font32;
            bool isFocused, isSelected;
            string text;

            // Without an attached, enabled view, every item's text is drawn in GrayText.
            bool backGrid = IsAttached && View.Enabled;
            bool drawFocus = DrawFocus;
            Bevel bevel;
            Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat format = new Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat()
            {                
                Effect = CalendarHelper.TransferTextEffectFromInputToFramework(itemStyle.TextEffect)
            };

            // The loop resets colours, flags and font on each pass, so no state carries from one
            // item to the next.
            for (int i = 0; i < 12; i++)
            {
                backColor = itemStyle.BackColor;
                foreColor = itemStyle.ForeColor;
                isSelected = false;
                isFocused = false;
                font32 = itemFont32;

                text = string.Empty;

                DateTime date;

                // Items before startMonth are in the displayed year, with month monthCount + i.
                if (i < startMonth)
                {
                    date = new DateTime(this.Value.Year, monthCount + i, 1);
                }
                else
                {
                    // Later items normally belong to the next year; in year zero the displayed
                    // year is used directly.
                    int val = this.Value.Year;
                    if (IsInYearZero == false)
                    {
                        val += 1;
                    }
                    // The year is pulled back so it never passes MaxDate.Year, which keeps the
                    // DateTime constructible for the last allowed year.
                    if (val > MaxDate.Year)
                    {
                        val -= 1;
                    }
                    // The month wraps: with monthCount 4, item 9 gives 13 % 12, which is January.
                    date = new DateTime(val, ((monthCount + i) % 12), 1);
                }
                text = HeaderStr.GetText(date, YearMonthFormat.MonthFormat, CalendarType.YearMonth, true);

                // Items outside the range, in year zero or in year 10000 use the trailing style
                // and are never shown as selected.
                DateItemType dateItemType = GetItemType(i);
                if (dateItemType == DateItemType.OutSide || dateItemType == DateItemType.YearTenThousand
                   || dateItemType == DateItemType.YearZero)
                {

                    backColor = trailingSubStyle.BackColor;
                    foreColor = trailingSubStyle.ForeColor;
                    font32 = trailingFont32;
                }
                else
                {
                    // 選択されているかどうか
                    if (Selector.SelectedDate != null && this.Selector.IsSelected(date, TimeUnit.Month))
                    {
                        isSelected = true;
                        backColor = overSubStyle.BackColor;
                        foreColor = overSubStyle.ForeColor;
                        font32 = focusedFont32;
                    }
                }


                // 場所の指定
                Rectangle rectangle = InternalLines.GetContentRectangle(i % 3, i / 3 + 1);
                // フォーカスされているかどうか
                if (date.Year == this.Selector.FocusedItem.Year)
                {
                    // An item is focused only when its year and month match the selector's focused
                    // item and it is a valid, non-empty item.
                    if (date.Month == this.Selector.FocusedItem.Month && text != string.Empty && dateItemType != DateItemType.YearZero
                        && dateItemType != DateItemType.OutSide && dateItemType != DateItemType.YearTenThousand)
                    {
                        isFocused = true;
                    }
                }

                //フォーカス表示方法1：外枠線に塗りつぶしパターン
                if (this.FocusRectangle == FocusRectangle.Default || this.FocusRectangle == FocusRectangle.Box)
                {
                    // In Default and Box modes the focus mark is drawn by DrawInternalStyle over
                    // the normal item appearance.
                    DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                        itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                        rectangle, text, false, drawFocus & isFocused, false);

                }
                else if (itemStyle.Bevel.Width != 0)
                {
                    //フォーカス表示方法2：Bevel枠線に塗りつぶしパターン
                    bevel = (drawFocus & isFocused) == true ?
                        new Bevel(itemStyle.Bevel.Color, -itemStyle.Bevel.Width, itemStyle.Bevel.Lightness, itemStyle.Bevel.Darkness) :
                        itemStyle.Bevel;
                    // With a bevel, focus is shown by negating the bevel width, which draws it
                    // reversed, so no separate focus mark is passed.
                    DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                        bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                        rectangle, text, false, false, false);

                }
                else if (this.FocusRectangle == FocusRectangle.ThreeD)
                {
                    //フォーカス表示方法3：3Dの枠線に塗りつぶしパターン
                    if (isFocused & drawFocus & !isSelected)
                    {
                        // A focused item that is not selected is filled with the Control colour in
                        // ThreeD mode.
                        backColor = SystemColors.Control;
                    }

                    DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                       itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                       rectangle, text, false, isFocused & drawFocus, isFocused & drawFocus);

                }
                else if (this.Selector.Dragging)
                {
                    if (isFocused & drawFocus)
                    {
                        // While dragging, origin is the item under the mouse pointer; it stays
                        // null when no view is attached.
                        DateTime? origin = null;
                        if (this.IsAttached)
                        {
                            Point mousePosition = CalendarCoordinateConvert.PointScreenToView(
                                this.View,
                                Control.MousePosition);
                            // The screen mouse position is converted to view coordinates before
                            // hit-testing the item.
                            int tempIndex = ((YearView)this.View).GetDateItemIndex(mousePosition);
                            origin = this.GetItemValue(tempIndex);
                        }

                        // The focused item is drawn raised unless it is the very item under the
                        // mouse, or always raised when origin is unknown.
                        backColor = SystemColors.Control;
                        foreColor = SystemColors.ControlText;
                        //選択項目へドラグ中は、フォーカスや選択状態を取り除いて、塗りつぶしパターン
                        DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                            itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                            rectangle, text, false, true, origin == null ? true : (date.Year != origin.Value.Year || date.Month != origin.Value.Month));

                    }
                    else
                    {
                        // Selected items that are not focused are drawn pressed during a drag.
                        if (isSelected)
                        {
                            backColor = SystemColors.Control;
                            foreColor = SystemColors.ControlText;
                        }


                        // isSelected is passed both as the back-grid flag and as the focus flag,
                        // so selected items get a focus frame here.
                        DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                            itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                            rectangle, text, isSelected, isSelected, false);

                    }
                }
                else if (isFocused & drawFocus)
                {
                    // Focused items are raised when unselected and drawn flat when also selected.
                    backColor = SystemColors.Control;
                    foreColor = SystemColors.ControlText;
                    //標準モードで描画するときは、塗りつぶしパターン
                    DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                        itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                        rectangle, text, false, true, isSelected == false ? true : false);


                }
                else if (isSelected)
                {
                    // Selected items use Control colours with the back-grid and focus flags on.
                    backColor = SystemColors.Control;
                    foreColor = SystemColors.ControlText;
                    //標準モードで描画するときは、塗りつぶしパターン
                    DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                        itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                        rectangle, text, true, true, false);
                }
                else
                {
                    //標準モードで描画するときは、塗りつぶしパターン
                    DrawInternalStyle(g32, backColor, backGrid ? foreColor : SystemColors.GrayText, itemStyle.BorderColor, itemStyle.BorderStyle,
                        itemStyle.Bevel, font32, format, itemStyle.TextHAlign, itemStyle.TextVAlign,
                        rectangle, text, false, false, false);

                }
            }
            // Only the two fonts created in this method are disposed.
            focusedFont32.Dispose();
            trailingFont32.Dispose();
        }

        /// <summary>
        /// InternalStyleを塗りつぶす．
        /// </summary>
        /// <param name="g32">出力先</param>
        /// <param name="backColor">背景色</param>
        /// <param name="foreColor">文字色</param>
        /// <param name="borderColor">ボーダー色</param>
        /// <param name="borderStyle">ボーダースタイル</param>
        /// <param name="bevel">Bevel分類</param>
        /// <param name="font32">フォント</param>
        /// <param name="textFormat">書式</param>
        /// <param name="alignHorizontal">横位置</param>
        /// <param name="alignVertical">縦位置</param>
        /// <param name="rectangle">位置・サイズ</param>
        /// <param name="text">表示文字</param>
        /// <param name="isBackGrid">BackGridの場合→<b>true</b>，それ以外→<b>false</b></param>
        /// <param name="drawFocus">フォーカスを描画するかどうか</param>
        /// <param name="isRaised">3Dを描画するかどうか</param>
        private void DrawInternalStyle(Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, Color backColor, Color foreColor, Color borderColor, BorderStyle borderStyle, Bevel bevel, Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font32, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat textFormat, AlignHorizontal alignHorizontal, AlignVertical alignVertical, Rectangle rectangle, string text, bool isBackGrid, bool drawFocus, bool isRaised)
        {
            // DrawStyle paints background, border, bevel and text, and returns the inner content
            // rectangle used for the focus mark.
            Rectangle contentRectangle = DrawStyle(g32, backColor, foreColor, borderColor, borderStyle, bevel, font32,
                    textFormat, alignHorizontal, alignVertical, rectangle, text, isBackGrid);

            // An empty content rectangle means there is no room for a focus mark, so drawing stops
            // here.
            if (contentRectangle == Rectangle.Empty)
            {
                return;
            }


            if (contentRectangle.IsEmpty == false && drawFocus)
            {
                // The kind of focus mark follows FocusRectangle, not the branch DrawItem took.
                switch (this.FocusRectangle)
                {
                    case FocusRectangle.Default:
                        // The dotted focus rectangle is inset by one pixel inside the content
                        // area.
                        CalendarHelper.DrawFocusRectangle(g32.DeviceContext.Handle, Rectangle.Inflate(contentRectangle, -1, -1));
                        break;

                    case FocusRectangle.Box:
                        // The box is drawn in the inverse of the item's background so that it
                        // contrasts with the fill.
                        CalendarHelper.DrawEdges(g32.DeviceContext.Handle, contentRectangle, BorderStyle.FixedSingle, CalendarHelper.Invert(backColor));
                        break;

                    default:
                        // A 3D focus edge is drawn only without a bevel, since with a bevel focus
                        // is already shown by reversing it.
                        if (bevel.Width == 0)
                        {
                            if (this.FocusRectangle == FocusRectangle.ThreeD || this.FocusRectangle == FocusRectangle.FlatButton)
                            {
                                CalendarHelper.DrawEdges(g32.DeviceContext.Handle, isRaised, contentRectangle, BorderStyle.Fixed3D, SystemColors.Control);
                            }
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// 指定した日付からヘッダの文字列を取得します。
        /// </summary>
        /// <returns>指定した日付のヘッダの文字列。</returns>
        /// <param name="date">ヘッダの文字列を取得したい日付。</param>
        /// <param name="validDate">対象の日付が有効な日付かどうか。</param>
        public override string GetHeaderString(DateTime date, bool validDate)
        {
            // An empty year format or an invalid date gives no header text.
            if (this.YearMonthFormat.YearFormat == string.Empty || validDate == false)
            {
                return string.Empty;
            }
            // The header is formatted from December 31 of the given year.
            return HeaderStr.GetText(new DateTime(date.Year, 12, 31),
                this.YearMonthFormat.YearFormat, CalendarType.YearMonth, false);

        }

        /// <summary>
        /// カレンダー自信のヘッダを表示できるかを確認します。
        /// </summary>
        /// <returns>表示できる場合→ <b>true</b>、それ以外→<b>false</b></returns>
        /// <remarks>
        /// 年が0年にある場合には、ヘッダーを表示できないようにする。
        /// </remarks>
        internal override bool CanDisplayHeaderString()
        {
            // In year zero no header is shown.
            return this.IsInYearZero == false;
        }

        /// <summary>
        /// カレンダーの単位に合致する<see cref="DateSelector"/>を作成します。
        /// </summary>
        /// <returns>カレンダーの単位に合致する <see cref="DateSelector"/>。</returns>
        internal override DateSelector CreateSelector()
        {
            // The selector works in months and is bounded by this calendar's MaxDate and MinDate.
            return new DateSelector(this.MaxDate, this.MinDate, TimeUnit.Month, this);
        }

        /// <summary>
        /// 指定した日付に対応するIndexを取得します。
        /// </summary>
        /// <param name="date">Indexを取得したい <see cref="DateTime"/> オブジェクト。</param>
        /// <returns>
        /// 指定した<paramref name="date"/>に対応するIndex。存在しない場合は、-1。</returns>
        public override int GetItemIndex(DateTime date)
        {
            // Gregorian: a date maps to month - 1 only in the displayed year; any other year gives
            // -1.
            if (this.CalendarYear == CalendarYear.Gregorian)
            {
                if (date.Year != this.Value.Year)
                {
                    return -1;
                }
                else
                {
                    return date.Month - 1;
                }
            }
            else
            {
                // In year zero the displayed year is 0, which no DateTime has, so only year-1
                // months before the start month can match.
                int yearValue = IsInYearZero ? 0 : this.Value.Year;
                int startMonth = (int)(this.FirstFiscalMonth == Months.Undefined ? Months.April : this.FirstFiscalMonth);

                // A date matches when it falls in the fiscal year: from the start month in
                // yearValue to the month before it in yearValue + 1.
                if (date.Year == yearValue && date.Month >= startMonth || date.Year == yearValue + 1 && date.Month < startMonth)
                {
                    // With a start month of 4, June of the displayed year gives (6+12-4)%12 = 2,
                    // and February of the next year gives 10.
                    return (date.Month + 12 - startMonth) % 12;
                }
                return -1;
            }
        }

        /// <summary>
        /// 項目の推奨サイズを取得します。
        /// </summary>
        /// <param name="date">サイズを知りたい項目の日付。</param>
        /// <returns>指定した日付に対応する項目のサイズ。</returns>
        public override Rectangle GetItemRectangle(DateTime date)
        {
            // Dates not shown in this year view get Rectangle.Empty.
            int index = GetItemIndex(date);
            if (index == -1)
            {
                return Rectangle.Empty;
            }
            // Items fill three columns, with rows numbered from 1: index 7 is column 1, row 3.
            return InternalLines.GetContentRectangle(index % 3, index / 3 + 1);
        }

        /// <summary>
        /// 日付の要素の表示の区分を取得する
        /// </summary>
        /// <param name="index">表示の区分を知りたい要素のインデックス 0始まり</param>
        /// <returns>表示の区分を表す <see cref="DateItemType" /> 列挙体の値</returns>
        internal override DateItemType GetItemType(int index)
        {
            // Indexes outside 0 to 11 are outside the view.
            if (index < 0 || index >= 12)
            {
                return DateItemType.OutSide;
            }

            // ここから下の計算の内容をSpreadと同じにするために,
            // 年単位の位置のときに西暦か年度かの処理を分けている。

            int year = this.IsInYearZero ? 0 : this.Value.Year;
            // Gregorian counting starts at January; fiscal counting starts at FirstFiscalMonth, or
            // April when that is undefined.
            int startMonth = 1;
            // カレンダーを年単位で表している場合
            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                // The enum value is used directly as a month number.
                startMonth = (int)(this.FirstFiscalMonth == Months.Undefined ? Months.April : this.FirstFiscalMonth);
            }

            // val is the month number of the item, wrapping past December.
            int val = (startMonth + index) % 12;
            // Without this, the item whose start plus index is exactly 12 would give month 0; with
            // startMonth 1 and index 11 it gives 12.
            if (startMonth + index == 12)
            {
                val = 12;
            }

            // 次の年があるかどうか
            if (val < startMonth)
            {
                // Months that wrapped past December belong to the next calendar year.
                year += 1;
            }
            // In year zero, months from the start month onwards would lie in year 0, which does
            // not exist.
            if (year == 0 && val >= startMonth)
            {
                return DateItemType.YearZero;
            }
            // Next-year months after displayed year 9999 would be in year 10000, beyond DateTime.
            if (year == 10000)
            {
                return DateItemType.YearTenThousand;
            }

            // 0年の場合
            if (year == 0 && val < startMonth)
            {
                year = 1;
            }
            // The range check works at month granularity, so a month partly inside MinDate or
            // MaxDate still counts as valid.
            if (year < this.MinDate.Year ||
                (year == this.MinDate.Year && val < this.MinDate.Month) ||
                (year > this.MaxDate.Year) ||
                (year == this.MaxDate.Year && val > this.MaxDate.Month))
            {
                return DateItemType.OutSide;
            }

            return DateItemType.ValidDateItem;
        }

        /// <summary>
        /// 指定したindex番目の要素から、位置に依存した日付を取得する。 
        /// </summary>
        /// <param name="index">日付を知りたい要素の index。 </param>
        /// <returns>
        /// 指定した index 番目の要素に対応する <see cref="Nullable{T}"/> <see cref="DateTime"/> オブジェクト 
        /// 存在しない場合には <b>null</b>
        /// </returns>
        public override DateTime? GetItemValue(int index)
        {
            // Uses the same month arithmetic as GetItemType but returns the actual date, or null
            // where the month cannot exist.
            if (index < 0 || index >= 12)
            {
                return null;
            }

            int startMonth = 1;

            // カレンダーを年単位で表している場合
            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                // As in GetItemType, an undefined fiscal month means April.
                startMonth = (int)(this.FirstFiscalMonth == Months.Undefined ? Months.April : this.FirstFiscalMonth);
            }

            DateTime aMonth;

            //カレンダーの月を求める
            int val = (startMonth + index) % 12;
            // Keeps December as 12 instead of 0.
            if (startMonth + index == 12)
            {
                val = 12;
            }
            //カレンダーの年を求める。
            int year = this.Value.Year;
            {
                // Year zero is stored as Value.Year 1, so it is mapped back to 0 here before the
                // checks below.
                if (year == 1 && IsInYearZero)
                {
                    year = 0; // year1.1.1 isInYearZero true
                }
            }

            // In year zero, months from the start month onwards have no date.
            if (year == 0 && val >= startMonth)
            {
                return null;  // year0.4.1, year0.5.1, year0.6.1, year0.7.1, year0.8.1, year0.9.1, year0.10.1, year0.11.1, year0.12.1
            }
            // Next-year months after 9999 cannot be built as a DateTime.
            if (this.Value.Year == 9999 && val < startMonth)
            {
                return null;
            }

            // Wrapped months move to the next year: in year zero, year 0 becomes 1, so January of
            // year 1 is returned.
            if (val < startMonth)
            {
                ++year;
                aMonth = new DateTime(year, val, 1);
            }
            else
            {
                aMonth = new DateTime(year, val, 1);

            }

            return aMonth;

        }

        /// <summary>
        /// Valueプロパティを変更したときに、この年度ビューの描画開始位置をどれ分だけずらすのかを計算する。
        /// </summary>
        /// <param name="start">計算を開始する日付。</param>
        /// <param name="end">計算を終了する日付。</param>
        /// <returns>指定した日付間が何単位分離れているか。</returns>
        protected override int GetScrollDistance(DateTime start, DateTime end)
        {
            // The distance is counted in fiscal (or calendar) years, so dates in the same fiscal
            // year give 0.
            int startMonth = 1;

            // カレンダーを年単位で表している場合
            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                startMonth = (int)(this.FirstFiscalMonth == Months.Undefined ? Months.April : this.FirstFiscalMonth);
            }

            // Each date is first mapped to the year its fiscal year began in.
            int startYear = start.Year;
            int startMonthTemp = start.Month;
            int endYear = end.Year;
            int endMonthTemp = end.Month;

            //年度の開始月より前の月は前の年度に所属する。
            if (startMonthTemp < startMonth)
            {
                // With a start month of 4, March 2024 belongs to the fiscal year starting 2023.
                --startYear;
            }
            if (endMonthTemp < startMonth)
            {
                --endYear;
            }


            // Example with a start month of 4: 2024-03 to 2025-05 is fiscal 2023 to 2025, which is
            // 2; in Gregorian mode this is the plain year difference.
            return endYear - startYear;
        }

        /// <summary>
        /// 項目が選択できるかどうかを確認
        /// </summary>
        /// <param name="item">確認する項目。</param>
        /// <param name="minTimeUnit">選択できる項目の最小の時間単位。</param>
        /// <returns>選択できる場合は <b>true</b>、選択できない場合は <b>false</b>。</returns>
        protected override bool InternalCalSelectItem(DateTime item, TimeUnit minTimeUnit)
        {
            // Selecting follows the same rule as focusing.
            return CanFocus(item, minTimeUnit);
        }

        /// <summary>
        /// 指定した範囲の日付を列挙します。
        /// </summary>
        /// <param name="item">選択可能な日付を列挙する起点（アイテム）。</param>
        /// <param name="minTimeUnit">列挙される日付の単位。</param>
        /// <returns>選択可能な日付の配列。<see cref="DateTime"/> オブジェクト。</returns>
        protected override DateTime[] InternalGetSelectableDates(DateTime item, TimeUnit minTimeUnit)
        {
            // Only day and month units are handled; any other unit gives an empty array.
            switch (minTimeUnit)
            {
                case TimeUnit.Day:
                    {
                        HolidayStyle holidayStyle = null;
                        object tag;
                        // The day type is looked up before the range check, then filtered by
                        // AllowSelection.
                        DayType dayType = GetTypeOfDay(item, ref holidayStyle, out tag);

                        if (item >= MinDate && item <= MaxDate)
                        {
                            // Any allows every day; Holiday allows the four holiday day types;
                            // Workday allows Normal and ForcedWorkday days.
                            if (AllowSelection == AllowSelection.Any ||
                                (AllowSelection == AllowSelection.Holiday && (dayType == DayType.DayOfWeekHoliday || dayType == DayType.ForcedHoliday ||
                                dayType == DayType.Holiday || dayType == DayType.OverriddenHoliday)) ||
                                (AllowSelection == GrapeCity.Win.Spread.InputMan.CellType.AllowSelection.Workday && (dayType == GrapeCity.Win.Spread.InputMan.CellType.DayType.Normal ||
                                dayType == GrapeCity.Win.Spread.InputMan.CellType.DayType.ForcedWorkday)))
                            {
                                return new DateTime[] { item };
                            }
                        }
                        return new DateTime[] { };
                    }
                case TimeUnit.Month:
                    {
                        // A month is expanded into its selectable days.
                        int itemYear = item.Year;
                        int itemMonth = item.Month;
                        int daysOfMonth = System.DateTime.DaysInMonth(itemYear, itemMonth);
                        List<DateTime> list = new List<DateTime>();
                        // Months that lie fully outside MinDate and MaxDate return nothing before
                        // any day is examined.
                        if (itemYear < this.MinDate.Year ||
                            (itemYear == this.MinDate.Year && itemMonth < this.MinDate.Month) ||
                            (itemYear > this.MaxDate.Year) ||
                            (itemYear == this.MaxDate.Year && itemMonth > this.MaxDate.Month))
                        {
                            return new DateTime[] { };
                        }

                        // Each day is checked again against the exact MinDate and MaxDate, so a
                        // boundary month yields only its in-range days.
                        for (int i = 1; i <= daysOfMonth; i++)
                        {
                            DateTime date = new DateTime(itemYear, itemMonth, i);
                            HolidayStyle holidayStyle = null;
                            object obj;
                            DayType dayType = GetTypeOfDay(date, ref holidayStyle, out obj);

                            if (date >= MinDate && date <= MaxDate)
                            {
                                if (AllowSelection == AllowSelection.Any ||
                                    (AllowSelection == AllowSelection.Holiday && (dayType == DayType.DayOfWeekHoliday || dayType == DayType.ForcedHoliday ||
                                    dayType == DayType.Holiday || dayType == DayType.OverriddenHoliday)) ||
                                    (AllowSelection == GrapeCity.Win.Spread.InputMan.CellType.AllowSelection.Workday && (dayType == GrapeCity.Win.Spread.InputMan.CellType.DayType.Normal ||
                                    dayType == GrapeCity.Win.Spread.InputMan.CellType.DayType.ForcedWorkday)))
                                {
                                    list.Add(date);
                                }
                            }
                        }
                        // The list is copied into an array sized to the days that passed, and may
                        // be empty.
                        DateTime[] dates = new DateTime[list.Count];
                        list.CopyTo(dates);
                        return dates;
                    }
                // Units other than Day and Month have no selectable dates in this view.
                default:
                    return new DateTime[] { };

            }
        }
    }
}
