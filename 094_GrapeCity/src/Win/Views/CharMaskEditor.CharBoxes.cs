/*
 * Maps between three coordinate systems of a mask editor: character indices into the entered
 * string `_characters`, indices into `CharBoxes` (inputable boxes interleaved with literal boxes),
 * and selection positions, which are the boundaries between boxes running from 0 to
 * CharBoxes.Count. Layout runs the boxes through a flow layout engine and keeps the viewport
 * offset inside the measured content, and ScrollToCaret shifts that offset and relays out. Text
 * edits rewrite `_characters` through SetChars, and SetCharBoxesText checks pasted literals
 * against the literal boxes. Each Preview method snapshots `_characters`, runs the edit, reads
 * Text and restores the snapshot. Selection state lives in `_selectionStart`/`_selectionEnd`, and
 * undo, clipboard and navigation work through separate command objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;
using GrapeCity.Win.Text.Filters;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Views
{
    internal partial class CharMaskEditor : Control, ITextEditor, ITouchEditor
    {
        #region methods

        /// <summary>
        /// 文字の位置からCharBoxの位置に変換
        /// </summary>
        /// <param name="charIndex">文字の位置</param>
        /// <returns>変換されたCharBoxの位置</returns>
        public int CharIndexToCharBoxIndex(int charIndex)
        {
            // Character indices that fit in the boxes are [0, InputCapacity-1] for left-to-right
            // input and [CharacterCount-InputCapacity, CharacterCount-1] for right-to-left input.
            // Right-to-left input therefore fills the boxes from the end. Example: capacity 3 and
            // one character gives the range -2..0, so index 0 lands in the third inputable box.
            int num1 = InputDirection == CharMaskInputDirection.LeftToRight ? 0 : CharacterCount - InputCapacity;
            int num2 = InputDirection == CharMaskInputDirection.LeftToRight ? InputCapacity - 1 : CharacterCount - 1;
            // Indices below the range return int.MinValue and indices above it return
            // int.MaxValue, so callers can tell which side was missed.
            if (charIndex < num1)
                return int.MinValue;
            if (charIndex > num2)
                return int.MaxValue;
            // The counter starts at the lowest valid index and advances only on inputable boxes,
            // which skips literals. Example (left-to-right, boxes [literal, in, in, literal, in]):
            // indices 0, 1 and 2 map to boxes 1, 2 and 4.
            int num3 = num1;
            for (int charBoxIndex = 0; charBoxIndex < CharBoxes.Count; ++charBoxIndex)
            {
                if (CharBoxes[charBoxIndex].Inputable)
                {
                    if (num3 == charIndex)
                        return charBoxIndex;
                    ++num3;
                }
            }
            return int.MaxValue;
        }

        /// <summary>
        /// CharBoxの位置から選択位置に変換
        /// </summary>
        /// <param name="charBoxIndex">CharBoxの位置</param>
        /// <param name="option">変換位置の指定子</param>
        /// <returns>変換された選択位置</returns>
        public int CharBoxIndexToSelectionPosition(int charBoxIndex, MappingOption option)
        {
            // Box i lies between selection positions i and i+1, so Left returns the boundary
            // before the box and Right the boundary after it. Example: box 2 with Right gives 3,
            // and the last box with Right gives CharBoxes.Count.
            if (charBoxIndex < 0)
                return int.MinValue;
            if (charBoxIndex >= CharBoxes.Count)
                return int.MaxValue;
            if (option == MappingOption.Right)
                ++charBoxIndex;
            if (charBoxIndex < 0)
                charBoxIndex = int.MinValue;
            if (charBoxIndex > CharBoxes.Count)
                charBoxIndex = int.MaxValue;
            return charBoxIndex;
        }

        /// <summary>
        /// 指定したCharBoxの現在の位置を返す
        /// </summary>
        /// <param name="index">CharBoxの位置</param>
        /// <returns>指定されたCharBoxの位置を含む矩形</returns>
        public Rectangle GetCharBoxBounds(int index)
        {
            // Returns Rectangle.Empty for an out-of-range index. ScrollToCaret treats a zero-size
            // result as nothing to scroll to.
            return (index < 0 || index >= CharBoxes.Count) ? Rectangle.Empty : new Rectangle(CharBoxes[index].InnerView.Location, CharBoxes[index].Size);
        }

        /// <summary>
        /// A box is Selected only when the selection is non-empty and the box falls in the
        /// half-open range [min, max) of its ends, whichever end is larger. Example: SelectionStart
        /// 4 and SelectionEnd 2 select boxes 2 and 3.
        /// </summary>
        private CharBoxState GetCharBoxPaintState(int charBoxIndex)
        {
            int num1 = Math.Min(SelectionStart, SelectionEnd);
            int num2 = Math.Max(SelectionStart, SelectionEnd);
            return num1 != num2 && charBoxIndex >= num1 && charBoxIndex < num2 ? CharBoxState.Selected : CharBoxState.Normal;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <Summary>
        /// ユーザー操作もしくはプログラムにて表示領域のサイズが変更されたときに行う処理
        /// </Summary>
        /// <param name="e">ユーザーによって引き起こされたサイズ変更操作に関する情報が格納されているEventArgs</param>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        protected override void OnSizeChanged(EventArgs e)
        {
            // ViewPortSize is updated before the base handler runs, so any work the base call
            // triggers sees the new size.
            ViewPortSize = Size;
            base.OnSizeChanged(e);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <Summary>
        /// 文字ボックスを配置し,表示領域のオフセットを調整する
        /// </Summary>
        /// <param name="e">イベントデータが格納されているEventArgs</param>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            // A zero or negative size skips layout entirely, which leaves the box positions and
            // the viewport offset as they were.
            if (Width <= 0 || Height <= 0)
                return;
            List<FlowElement> elements = new List<FlowElement>();
            Rectangle layoutArea = GetLayoutBounds();
            // No filter is passed, so every box whose view yields an arranged element joins the
            // flow, in collection order.
            LayoutCharBoxes(CharBoxes, null, delegate (IElement element, IArrangedElement arrangedElement)
           {
               elements.Add(new FlowElement(element, arrangedElement));
           });
            // Each ContentAlignment value sets the engine's horizontal alignment, vertical
            // alignment and baseline. The baseline follows the vertical part: Top→Near,
            // Middle→Middle, Bottom→Far.
            switch (CharBoxAlign)
            {
                case ContentAlignment.TopLeft:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Near);
                    break;
                case ContentAlignment.MiddleLeft:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Middle);
                    break;
                case ContentAlignment.BottomLeft:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Far);
                    break;
                case ContentAlignment.TopCenter:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Near);
                    break;
                case ContentAlignment.MiddleCenter:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Middle);
                    break;
                case ContentAlignment.BottomCenter:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Far);
                    break;
                case ContentAlignment.TopRight:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Near);
                    break;
                case ContentAlignment.MiddleRight:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Middle);
                    break;
                case ContentAlignment.BottomRight:
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right);
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom);
                    FlowLayoutEngine.SetFlowBaseLine(this, FlowBaseLine.Far);
                    break;
            }
            LayoutStrategy layoutStrategy = LayoutStrategy.CreateLayoutStrategy(this);
            // Measuring against an unbounded size gives the full natural size of the content,
            // which is needed to know how far it can scroll.
            _logicalSize = layoutStrategy.Measure(new Size(int.MaxValue, int.MaxValue), elements);
            Point viewPortOffset = ViewPortOffset;
            // When the content is wider than the area and the offset would show empty space past
            // its right edge, the offset is pulled back so the content's right edge meets the
            // area's right edge. Example: width 300, area 100, offset 250 gives 250+100>300, so
            // the offset moves by 300-250-100=-50 to 200.
            if (_logicalSize.Width > layoutArea.Width && ViewPortOffset.X + layoutArea.Width > _logicalSize.Width)
                viewPortOffset.Offset(_logicalSize.Width - viewPortOffset.X - layoutArea.Width, 0);
            if (_logicalSize.Height > layoutArea.Height && ViewPortOffset.Y + layoutArea.Height > _logicalSize.Height)
                viewPortOffset.Offset(0, _logicalSize.Height - viewPortOffset.Y - layoutArea.Height);
            // Content that fits needs no scrolling, so any positive offset is reset to 0 on that
            // axis.
            if (_logicalSize.Width <= layoutArea.Width && viewPortOffset.X > 0)
                viewPortOffset.X = 0;
            if (_logicalSize.Height <= layoutArea.Height && viewPortOffset.Y > 0)
                viewPortOffset.Y = 0;
            ViewPortOffset = viewPortOffset;
            // The layout area is moved by the negated offset so the elements are placed already
            // scrolled.
            layoutArea.Offset(-ViewPortOffset.X, -ViewPortOffset.Y);
            // On an axis where the content overflows, alignment is forced to Left/Top so the
            // overflow extends right/down from the origin, which is the direction the offset
            // scrolls. The strategy is created again after the alignment changes, so the new
            // alignment is picked up.
            if (_logicalSize.Width > layoutArea.Width || _logicalSize.Height > layoutArea.Height)
            {
                if (_logicalSize.Width > layoutArea.Width)
                {
                    FlowLayoutEngine.SetHorizontalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left);
                }
                if (_logicalSize.Height > layoutArea.Height)
                {
                    FlowLayoutEngine.SetVerticalAlignment(this, global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top);
                }
                layoutStrategy = LayoutStrategy.CreateLayoutStrategy(this);
            }
            layoutStrategy.Layout(layoutArea, elements);
            // The caret is refreshed last because the box positions it depends on have just
            // changed.
            RefreshCaret();
        }

        protected override void OnElementAdded(ElementEventArgs e)
        {
            base.OnElementAdded(e);
            // Only char box views trigger a relayout when added, while every removal relays out.
            if (!(e.Element is CharBox.CharBoxView))
                return;
            PerformLayout();
        }

        protected override void OnElementRemoved(ElementEventArgs e)
        {
            base.OnElementRemoved(e);
            PerformLayout();
        }

        /// <summary>
        /// Visits each box's inner view in order, skipping views for which the filter returns true.
        /// If a view has no IArrangedElement, any IVisual it exposes is wrapped in an
        /// ArrangedElementProxy. Views with neither are skipped, so the action can receive fewer
        /// elements than there are boxes.
        /// </summary>
        internal static void LayoutCharBoxes(CharBoxCollection charBoxes, IElementFilter childFilter, LayoutAction action)
        {
            for (int index = 0; index < charBoxes.Count; ++index)
            {
                if (childFilter == null || !childFilter.Filter(charBoxes[index].InnerView))
                {
                    IArrangedElement element1 = charBoxes[index].InnerView.Query<IArrangedElement>();
                    if (element1 == null)
                    {
                        global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual element2 = charBoxes[index].InnerView.Query<global::GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual>();
                        if (element2 != null)
                            element1 = (IArrangedElement)new ArrangedElementProxy(element2);
                    }
                    if (element1 != null)
                        action(charBoxes[index].InnerView, element1);
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 指定された範囲に入力されている文字列を返す
        /// </summary>
        /// <param name="inputStart">取得開始位置</param>
        /// <param name="inputEnd">取得終了位置</param>
        /// <returns>指定された範囲に入力されている文字列</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public virtual string GetChars(
          int inputStart,
          int inputEnd)
        {
            // The order of the bounds does not matter: the lower one is the start and their
            // difference is the length. Example: "ABCDE" with (4,1) gives "BCD", and (3,10) is
            // clamped to "DE". A start outside the string, or an empty string, gives string.Empty.
            int num = inputStart > inputEnd ? inputEnd : inputStart;
            int length = inputStart > inputEnd ? inputStart - inputEnd : inputEnd - inputStart;
            return this._characters == null || this._characters.Length == 0 || (num < 0 || num >= this._characters.Length) ? string.Empty : this._characters.Substring(num, num + length >= this._characters.Length ? this._characters.Length - num : length);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 指定された文字列を入力した仮定のテキストを事前表示する
        /// </summary>
        /// <param name="inputStart">入力開始位置</param>
        /// <param name="inputEnd">入力終了位置</param>
        /// <param name="characters">入力文字列</param>
        /// <param name="result">入力後のテキスト</param>
        /// <returns>入力の可否</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public virtual bool PreviewSetCharsResult(
          int inputStart,
          int inputEnd,
          string characters,
          out string result)
        {
            // `_characters` is the only state saved. SetChars changes nothing else, so restoring
            // it undoes the edit after Text has been read with the edit in place.
            string characters1 = this._characters;
            bool chars = SetChars(inputStart, inputEnd, characters);
            result = Text;
            this._characters = characters1;
            return chars;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 指定された範囲に文字列を入力します
        /// </summary>
        /// <param name="inputStart">入力開始位置</param>
        /// <param name="inputEnd">入力終了位置</param>
        /// <param name="characters">入力文字列</param>
        /// <returns>入力の可否</returns>
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public virtual bool SetChars(int inputStart, int inputEnd, string characters)
        {
            if (characters == null)
                characters = string.Empty;
            if (this._characters == null)
                this._characters = string.Empty;
            // Reversed bounds are swapped and both are clamped to [0, Length], so out-of-range
            // requests act on the nearest valid span instead of throwing.
            if (inputStart > inputEnd)
            {
                int num = inputEnd;
                inputEnd = inputStart;
                inputStart = num;
            }
            if (inputStart < 0)
                inputStart = 0;
            if (inputStart > this._characters.Length)
                inputStart = this._characters.Length;
            if (inputEnd < 0)
                inputEnd = 0;
            if (inputEnd > this._characters.Length)
                inputEnd = this._characters.Length;
            bool flag = false;
            // A non-empty range is removed first and counts as a change. With an empty range and
            // nothing to insert, the call does nothing and returns false.
            if (inputStart != inputEnd)
            {
                flag = true;
                this._characters = this._characters.Remove(inputStart, inputEnd - inputStart);
            }
            else if (characters == string.Empty)
                return false;
            if (characters != string.Empty)
            {
                // The result is true only if the whole input fits, but whatever fits is still
                // inserted. Example: capacity 5, "ABC" plus "XYZ" gives "ABCXY" and returns false.
                flag = this.InputCapacity - this._characters.Length >= characters.Length;
                this._characters = this._characters.Insert(inputStart, this.InputCapacity - this._characters.Length > characters.Length ? characters : characters.Substring(0, this.InputCapacity - this._characters.Length));
            }
            return flag;
        }

        public virtual string GetCharBoxesText(int selectionStart, int selectionEnd)
        {
            // The positions are clamped to [0, CharBoxes.Count] and reordered. An empty span
            // returns "" before any mapping is done.
            if (selectionStart < 0)
                selectionStart = 0;
            if (selectionEnd > CharBoxes.Count)
                selectionEnd = CharBoxes.Count;
            if (selectionStart == selectionEnd)
                return string.Empty;
            if (selectionStart > selectionEnd)
            {
                int num = selectionStart;
                selectionStart = selectionEnd;
                selectionEnd = num;
            }
            // The mapping options are mirrored for the two input directions when the selection
            // bounds are turned into box indices that limit the loops below.
            int charBoxIndex1 = SelectionPositionToCharBoxIndex(selectionStart, InputDirection == CharMaskInputDirection.LeftToRight ? MappingOption.Right : MappingOption.Left);
            int charBoxIndex2 = SelectionPositionToCharBoxIndex(selectionEnd, InputDirection == CharMaskInputDirection.LeftToRight ? MappingOption.Left : MappingOption.Right);
            string str = string.Empty;
            if (InputDirection == CharMaskInputDirection.LeftToRight)
            {
                // Boxes are walked from the left while entered characters remain. Inputable boxes
                // are counted even when they lie before the range, so the walk stops after the box
                // holding the last entered character. Inputable boxes give InnerText, or
                // DisplayText when a password mask is active. Selectable literal boxes inside the
                // range give DisplayText.
                int y1 = 0;
                int num = 0;
                while (num < CharacterCount && y1 <= charBoxIndex2)
                {
                    CharBox charBox = CharBoxes[y1];
                    if (charBox.Inputable)
                    {
                        if (y1 >= charBoxIndex1)
                            str += PasswordChar == '\0' && !UseSystemPassword ? charBox.InnerText : charBox.DisplayText;
                        ++num;
                    }
                    else if (charBox.Selectable && y1 >= charBoxIndex1)
                        str += charBox.DisplayText;
                    ++y1;
                }
                // Literals right after the last entered character are still included, up to the
                // next inputable box. Example: boxes [in, in, "-", in, in] holding "AB" with the
                // whole range selected give "AB-".
                while (num <= InputCapacity && y1 < CharBoxes.Count && (y1 <= charBoxIndex2 && !CharBoxes[y1].Inputable))
                {
                    CharBox charBox = CharBoxes[y1];
                    if (charBox.Selectable && y1 >= charBoxIndex1)
                        str += charBox.DisplayText;
                    ++y1;
                }
            }
            else
            {
                // This mirrors the left-to-right walk: boxes are walked from the right and text is
                // prepended, and num counts down across the CharacterCount filled slots at the end
                // of the capacity. The second loop then adds the literals just before the first
                // entered character.
                int index1 = CharBoxes.Count - 1;
                int num = InputCapacity - 1;
                while (num >= InputCapacity - CharacterCount && index1 > charBoxIndex1)
                {
                    CharBox charBox = CharBoxes[index1];
                    if (charBox.Inputable)
                    {
                        if (index1 < charBoxIndex2)
                            str = PasswordChar == '\0' && !UseSystemPassword ? charBox.InnerText + str : charBox.DisplayText + str;
                        --num;
                    }
                    else if (charBox.Selectable && index1 < charBoxIndex2)
                        str = charBox.DisplayText + str;
                    --index1;
                }
                while (num >= -1 && index1 >= 0 && (index1 > charBoxIndex1 && !CharBoxes[index1].Inputable))
                {
                    CharBox charBox = CharBoxes[index1];
                    if (charBox.Selectable && index1 < charBoxIndex2)
                        str = charBox.DisplayText + str;
                    --index1;
                }
            }
            return str;
        }

        public virtual bool PreviewSetCharBoxesText(
          int selectionStart,
          int selectionEnd,
          string text,
          out string previewResult)
        {
            // Snapshot and restore of `_characters`, as in PreviewSetCharsResult.
            string characters = this._characters;
            bool charBoxesText = SetCharBoxesText(selectionStart, selectionEnd, text);
            previewResult = Text;
            this._characters = characters;
            return charBoxesText;
        }

        public virtual bool SetCharBoxesText(int selectionStart, int selectionEnd, string text)
        {
            // With no input capacity nothing can be entered. The call succeeds only if the text
            // already matches the start (left-to-right) or end (right-to-left) of the current
            // Text.
            if (InputCapacity <= 0)
            {
                string s = Text;
                return (InputDirection == CharMaskInputDirection.LeftToRight ? s.Substring(0, text.Length) : s.Substring(s.Length - text.Length, text.Length)) == text;
            }
            int num1 = selectionStart < selectionEnd ? selectionStart : selectionEnd;
            int num2 = selectionStart < selectionEnd ? selectionEnd : selectionStart;
            if (num1 < 0 || num2 > CharBoxes.Count)
                return false;
            // Every failure path below restores this snapshot, so a rejected paste leaves the
            // characters unchanged.
            string characters = _characters;
            // The selection bounds become input positions. len is the insertion point, and the
            // input characters between the two bounds are removed before the new ones go in.
            int num3 = NavigateCommand.SelectionPositionToInputPosition(this, num1, MappingOption.Right);
            int num4 = NavigateCommand.SelectionPositionToInputPosition(this, num2, MappingOption.Left);
            int len = num3 > 0 ? num3 : 0;
            if (num3 < num4 && num4 > 0)
                _characters = _characters.Remove(len, num4 - num3 > _characters.Length ? _characters.Length - len : num4 - len);
            MappingOption option;
            if(InputDirection== CharMaskInputDirection.LeftToRight)
            {
                option = MappingOption.Right;
            }
            else
            {
                option = MappingOption.Left;
            }
            // num5 is the selection position of the insertion point after removal, and
            // charBoxIndex2 is the box there where insertion starts.
            int num5 = NavigateCommand.InputPositionToSelectionPosition(this, len, option);
            int charBoxIndex1 = SelectionPositionToCharBoxIndex(InputDirection == CharMaskInputDirection.LeftToRight ? num1 : num2, option);
            int charBoxIndex2 = SelectionPositionToCharBoxIndex(num5, option);
            if (InputDirection == CharMaskInputDirection.LeftToRight)
            {
                int x = 0;
                // When the selection began before the insertion point, the literal boxes in
                // between must appear verbatim at the front of the text. They are consumed, and
                // the call fails if they do not match.
                if (num5 != num1)
                {
                    for (int y = charBoxIndex1; y < charBoxIndex2; ++y)
                    {
                        if (!CharBoxes[y].Inputable && CharBoxes[y].Selectable)
                        {
                            string displayText = CharBoxes[y].DisplayText;
                            if (x + displayText.Length > text.Length || text.Substring(x, displayText.Length) != displayText)
                            {
                                _characters = characters;
                                return false;
                            }
                            x += displayText.Length;
                        }
                    }
                }
                // num6 starts from CharacterCount and grows with each inserted element, and the
                // walk stops once it exceeds InputCapacity. Text still left when the walk ends is
                // ignored, and the call still returns true.
                int num6 = CharacterCount;
                for (int charBoxIndex3 = charBoxIndex2; x < text.Length && num6 <= InputCapacity && charBoxIndex3 < CharBoxes.Count; ++charBoxIndex3)
                {
                    if (CharBoxes[charBoxIndex3].Inputable)
                    {
                        // StringInfo.GetNextTextElement takes a whole text element, so a surrogate
                        // pair or combining sequence fills one box.
                        string s1 = StringInfo.GetNextTextElement(text, x);
                        int num7 = s1.Length;
                        string s2 = FilterTextByFormat(FilterTextByAllowSpace(s1));
                        if (s2.Length > 0)
                        {
                            // len is the insert position. It advances only by the characters
                            // actually inserted.
                            if (!SetChars(len, len, s2))
                            {
                                _characters = characters;
                                return false;
                            }
                            len += s2.Length;
                            ++num6;
                        }
                        else
                            --charBoxIndex3;
                        x += num7;
                    }
                    else if (CharBoxes[charBoxIndex3].Selectable)
                    {
                        string displayText = CharBoxes[charBoxIndex3].DisplayText;
                        // Literal text in the paste must match the box. If the text ends partway
                        // into a literal, the remaining text only has to be a prefix of it.
                        // Example: literal "-/" with "-" left is accepted.
                        if (x + displayText.Length <= text.Length)
                        {
                            if (text.Substring(x, displayText.Length) == displayText)
                            {
                                x += displayText.Length;
                                continue;
                            }
                            _characters = characters;
                            return false;
                        }
                        if (displayText.StartsWith(text.Substring(x, text.Length - x)))
                        {
                            x += displayText.Length;
                            continue;
                        }
                        _characters = characters;
                        return false;
                    }
                }
            }
            else
            {
                // num8 counts characters consumed from the end of the text. The text is cut to the
                // total LiteralBox display length plus InputCapacity, keeping its start.
                int num8 = 0;
                int num9 = 0;
                foreach (CharBox charBox in CharBoxes)
                {
                    if (charBox is LiteralBox)
                        num9 += charBox.DisplayText.Length;
                }
                int num10 = num9 + InputCapacity;
                if (text.Length > num10)
                    text = text.Substring(0, num10);
                // This mirrors the left-to-right literal check, but the literals between the
                // selection's right edge and the insertion box must match at the end of the text.
                if (num5 != num2)
                {
                    for (int y = charBoxIndex1; y > charBoxIndex2; --y)
                    {
                        if (!CharBoxes[y].Inputable && CharBoxes[y].Selectable)
                        {
                            string displayText = CharBoxes[y].DisplayText;
                            if (num8 + displayText.Length > text.Length || text.Substring(text.Length - num8 - displayText.Length, displayText.Length) != displayText)
                            {
                                _characters = characters;
                                return false;
                            }
                            num8 += displayText.Length;
                        }
                    }
                }
                // Boxes are walked right to left, taking one UTF-16 character at a time from the
                // end of the text. len never advances, so each new character is inserted before
                // the ones already placed and the original order is kept.
                for (int charBoxIndex3 = charBoxIndex2; num8 < text.Length && charBoxIndex3 >= 0; --charBoxIndex3)
                {
                    if (CharBoxes[charBoxIndex3].Inputable)
                    {
                        string s = text.Substring(text.Length - num8 - 1, 1);
                        string s2 = FilterTextByFormat(FilterTextByAllowSpace(s));
                        if (s2.Length > 0)
                        {
                            if (!SetChars(len, len, s2))
                            {
                                _characters = characters;
                                return false;
                            }
                        }
                        else
                            ++charBoxIndex3;
                        ++num8;
                    }
                    else if (CharBoxes[charBoxIndex3].Selectable)
                    {
                        string displayText = CharBoxes[charBoxIndex3].DisplayText;
                        if (num8 + displayText.Length <= text.Length)
                        {
                            if (text.Substring(text.Length - num8 - displayText.Length, displayText.Length) == displayText)
                            {
                                num8 += displayText.Length;
                                continue;
                            }
                            _characters = characters;
                            return false;
                        }
                        // If too little text remains for the literal, the remainder has to match
                        // the literal's tail. Example: literal "-/" with "/" left is accepted.
                        string str = text.Substring(0, text.Length - num8);
                        if (str == displayText.Substring(displayText.Length - str.Length, str.Length))
                        {
                            num8 += displayText.Length;
                            continue;
                        }
                        _characters = characters;
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Select
        public void Select(int start,int length)
        {
            // A negative length reverses the range. Example: Select(5,-3) becomes (2,5). The ends
            // are then clamped to [0, Text.Length].
            int end = start + length;
            if(end<start)
            {
                int tmp = end;
                end = start;
                start = tmp;
            }
            if (start < 0)
                start = 0;
            if (end > Text.Length)
                end = Text.Length;
            SelectWithStartEnd(start, end);
        }

        public void SelectWithStartEnd(int start,int end)
        {
            int num1 = Math.Min(start, end);
            int num2 = Math.Max(start, end);
            // Ranges outside [0, CharBoxes.Count] are ignored without any change.
            if (num1 < 0 || num2 > CharBoxes.Count)
                return;
            if (num1 > num2)
                return;
            int num3 = _selectionStart;
            int num4 = _selectionEnd;
            // The stored order follows the arguments, so SelectionEnd stays where the caller put
            // the moving end.
            if (start <= end)
            {
                _selectionStart = num1;
                _selectionEnd = num2;
            }
            else
            {
                _selectionStart = num2;
                _selectionEnd = num1;
            }
            RefreshCaret();
            // The caret is always refreshed. Box states and the repaint are skipped only when both
            // the old and the new selection are empty.
            if (num3 == num4 && _selectionStart == _selectionEnd)
                return;
            SyncStateOfCharBoxes(num1, num2);
            Refresh();
        }

        /// <summary>
        /// The three loops together reach every box exactly once: Normal before the range, Selected
        /// inside it and Normal after it.
        /// </summary>
        private void SyncStateOfCharBoxes(int selectionStart, int selectionEnd)
        {
            for (int index = 0; index < selectionStart; ++index)
                CharBoxes[index].SetState(CharBoxState.Normal);
            for (int index = selectionStart; index < selectionEnd; ++index)
                CharBoxes[index].SetState(CharBoxState.Selected);
            for (int index = selectionEnd; index < CharBoxes.Count; ++index)
                CharBoxes[index].SetState(CharBoxState.Normal);
        }

        public virtual void SelectDefault()
        {
            // With input boxes, the caret collapses at input position 0 (left-to-right) or after
            // the last character (right-to-left) and is scrolled into view.
            if (InputCapacity > 0)
            {
                int caret;
                if(InputDirection== CharMaskInputDirection.LeftToRight)
                {
                    caret = NavigateCommand.InputPositionToSelectionPosition(this, 0, MappingOption.Right);
                }
                else
                {
                    caret = NavigateCommand.InputPositionToSelectionPosition(this, CharacterCount, MappingOption.Left);
                }
                SelectWithStartEnd(caret, caret);
                ScrollToCaret();
            }
            else
            {
                // Without input boxes, the same below-range or above-range sentinel the mapping
                // methods return is used for both ends of a MouseNavigateCommand.
                int r;
                if(InputDirection== CharMaskInputDirection.LeftToRight)
                {
                    r = int.MinValue;
                }
                else
                {
                    r = int.MaxValue;
                }
                MouseNavigateCommand navigateCommand = new MouseNavigateCommand(r, r);
                navigateCommand.Execute(this);
            }
        }

        public virtual void SelectionAdjust()
        {
            // Runs the current selection through MouseNavigateCommand again so it is resolved by
            // that command's rules.
            MouseNavigateCommand navigateCommand = new MouseNavigateCommand(SelectionStart, SelectionEnd);
            navigateCommand.Execute(this);
        }

        public virtual void SelectAll()
        {
            // The extreme sentinels as both ends ask the command for the widest selection.
            MouseNavigateCommand navigateCommand = new MouseNavigateCommand(int.MinValue, int.MaxValue);
            navigateCommand.Execute(this);
        }
        #endregion

        public virtual void Clear()
        {
            OnClear();
        }

        public virtual bool CanUndo()
        {
            // A read-only editor reports no undo, whatever the undo info holds.
            if (this.ReadOnly)
                return false;
            return this._undoInfo != null && this._undoInfo.CanUndo;
        }

        public virtual void ClearUndo()
        {
            if (this._undoInfo == null)
                return;
            this._undoInfo.ClearUndoInfo();
        }

        public virtual void PerformUndo()
        {
            // Undo, copy, cut and paste each build a new command object and execute it against
            // this editor.
            UndoCommand undoCommand = new UndoCommand();
            undoCommand.Execute(this);
        }

        public virtual void Copy()
        {
            CopyKeyCommand copyKeyCommand = new CopyKeyCommand();
            copyKeyCommand.Execute(this);
        }

        public virtual void Cut()
        {
            CutKeyCommand cutKeyCommand = new CutKeyCommand();
            cutKeyCommand.Execute(this);
        }

        public virtual void Paste()
        {
            PasteKeyCommand pasteKeyCommand = new PasteKeyCommand();
            pasteKeyCommand.Execute(this);
        }

        public virtual void ScrollToCaret()
        {
            // If no box is selectable there is nothing to bring into view.
            bool flag = false;
            for (int index = 0; index < CharBoxes.Count; ++index)
            {
                if (CharBoxes[index].Selectable)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
                return;
            MappingOption option;
            if(InputDirection== CharMaskInputDirection.LeftToRight)
            {
                option = MappingOption.Right;
            }
            else
            {
                option = MappingOption.Left;
            }
            // In right-to-left overwrite mode the side depends on where the caret is: Left when
            // SelectionEnd is at or past the position after the last character, otherwise Right.
            if (InputDirection == CharMaskInputDirection.RightToLeft && !InsertMode)
            {
                if (SelectionEnd >= NavigateCommand.InputPositionToSelectionPosition(this, CharacterCount, MappingOption.Right))
                    option = MappingOption.Left;
                else
                    option = MappingOption.Right;
            }
            int charBoxIndex = SelectionPositionToCharBoxIndex(SelectionEnd, option);
            // Sentinels and out-of-range indices are clamped to the first or last box so a
            // rectangle can always be taken.
            if (charBoxIndex == int.MaxValue || charBoxIndex >= CharBoxes.Count)
                charBoxIndex = CharBoxes.Count - 1;
            else if (charBoxIndex == int.MinValue || charBoxIndex < 0)
                charBoxIndex = 0;
            Rectangle rectangle = RectangleViewToViewPort(GetCharBoxBounds(charBoxIndex));
            // A zero-size box, for example one not yet laid out, stops the scroll.
            if (rectangle.Width == 0 || rectangle.Height == 0)
                return;
            Rectangle layoutBounds = GetLayoutBounds();
            layoutBounds = RectangleViewToViewPort(layoutBounds);
            Rectangle caretRectangle = GetCaretRectangle();
            // Nothing moves when both the caret's box and the caret rectangle are already inside
            // the layout bounds.
            if (layoutBounds.Size == Size.Empty || layoutBounds.Contains(rectangle) && layoutBounds.Contains(caretRectangle))
                return;
            int x2 = -ViewPortOffset.X;
            // This branch scrolls when the caret starts past the right edge. It also scrolls when
            // the caret, or a box narrower than the area, sticks out on the right while the caret
            // is not at its first position. Example: bounds Right 100 and box Right 130 make x2
            // fall by 30, so the offset grows by 30.
            if (caretRectangle.Left > layoutBounds.Right || (caretRectangle.Right > layoutBounds.Right || rectangle.Right > layoutBounds.Right && rectangle.Width < layoutBounds.Width) && SelectionEnd != NavigateCommand.GetFirstCaretPosition(this))
            {
                if (InputDirection == CharMaskInputDirection.RightToLeft)
                    x2 -= rectangle.Right - layoutBounds.Right;
                else if (SelectionEnd != NavigateCommand.GetLastCaretPosition(this))
                {
                    // In left-to-right input, a box wider than the area is aligned by its left
                    // edge so its start stays visible.
                    if (rectangle.Width >= layoutBounds.Width)
                        x2 -= rectangle.Left - layoutBounds.Left;
                    else
                        x2 -= rectangle.Right - layoutBounds.Right;
                }
                else
                    x2 -= rectangle.Right - layoutBounds.Right;
            }
            else if (caretRectangle.Right < layoutBounds.Left || caretRectangle.Left < layoutBounds.Left || rectangle.Left < layoutBounds.Left && rectangle.Width < layoutBounds.Width && SelectionEnd != NavigateCommand.GetFirstCaretPosition(this))
            {
                if(InputDirection== CharMaskInputDirection.LeftToRight)
                {
                    x2 += layoutBounds.Left - rectangle.Left;
                }
                else if (SelectionEnd != NavigateCommand.GetFirstCaretPosition(this))
                {
                    if (rectangle.Width >= layoutBounds.Width)
                        x2 += layoutBounds.Right - rectangle.Right;
                    else
                        x2 += layoutBounds.Left - rectangle.Left;
                }
                else
                    x2 += layoutBounds.Left - rectangle.Left;
            }
            int y2 = -ViewPortOffset.Y;
            // The horizontal offset is kept at 0 or above and the vertical offset is left
            // unchanged. The relayout that follows clamps the offset against the content size
            // again.
            _viewPort.Location = new Point(Math.Max(-x2, 0), -y2);
            PerformLayout();
            Refresh();
        }
    }
}
