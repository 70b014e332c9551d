/*
 * Holds the text of an input field either as one plain string or as an ordered list of child
 * segments, and routes selection, insertion, replacement, removal and whole-text setting to
 * whichever form is active. Adding children to the collection switches the object out of simple
 * mode, pushes the shared prompt character and auto-convert setting into each new child, and
 * resets the caret. Selection is kept as a pair of CharPosition values (segment index plus offset,
 * with index -1 in simple mode) and is mirrored into every child by SelectSegments, so child-level
 * edits then act on their own selection. Editing in segment mode walks the children from the
 * selection start, treating children rejected by DefaultSelector as fixed, and merges each child's
 * OperationResult flags. Snap and Revert capture and restore this state together with each child's
 * own snapshot, and an alternate text can temporarily replace the displayed text until an edit
 * hides it.
 */
#nullable enable

using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.ComponentModel;
using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 入力フィールドセグメントクラスです。
    /// </summary>
    internal class Segments : ISegments, ISnapable, IText, IAlternateTextHolder
    {
        #region Fields

        /// <summary>
        /// Created lazily by the Children getter, which also subscribes Children_CollectionChanged.
        /// Code in this class reads the list through Children so that the handler is attached
        /// before any child can be added.
        /// </summary>
        private CollectionBase<ISegment>? _children;
        /// <summary>
        /// The PromptChar setter maps '\0' to a space, so after any assignment through the property
        /// this is never '\0'.
        /// </summary>
        private char _promptChar = '_';
        private bool _autoConvert = true;
        /// <summary>
        /// True until a child is added; Children_CollectionChanged recomputes it from HasChildren
        /// on every change to the list.
        /// </summary>
        private bool _isSimpleMode = true;
        /// <summary>
        /// A segment index of -1 marks a simple-mode position, where Offset is a character index
        /// into the plain string.
        /// </summary>
        private CharPosition _selectionStart = new CharPosition(-1, 0);
        private CharPosition _selectionEnd = new CharPosition(-1, 0);

        /// <summary>
        /// Only takes effect while the selection is collapsed; the IsOverwrite getter reports false
        /// whenever a range is selected.
        /// </summary>
        private bool _isOverwrite;
        /// <summary>
        /// Used only while there are no children; it is emptied whenever the child collection
        /// changes, in either direction.
        /// </summary>
        private string _simpleText = string.Empty;
        #endregion

        #region Static Fields

        /// <summary>
        /// 既定のセグメントセレクタを表します。
        /// </summary>
        public static ISelector DefaultSelector = new CombineSelector(
            new TypeSelector(typeof(LiteralSegment),false),
            new EditableSelector(), true);

        /// <summary>
        /// 既定のカーソルアービタを表します。
        /// </summary>
        public static IArbiter DefaultArbiter = new SelectionArbiter(new TypeSelector(typeof(LiteralSegment), false), true, true);
        /// <summary>
        /// 既定のセグメントセレクタを表します。
        /// </summary>
        public static Predicate<ISegment> DefaultSelectorPredicate = segment => DefaultSelector.Select(segment);

        /// <summary>
        /// 可視セグメントを取得するセレクタを表します。
        /// </summary>
        public static ISelector DefaultVisibleSelector = new VisibleSelector();
        /// <summary>
        /// 可視セグメントを取得するセレクタを表します。
        /// </summary>
        public static Predicate<ISegment> DefaultVisibleSelectorPredicate = segment => DefaultVisibleSelector.Select(segment);

        /// <summary>
        /// 部分選択のセレクタを表します。
        /// </summary>
        public static ISelector ShiftSelector = new ShiftSelector();
        /// <summary>
        /// 部分選択のセレクタを表します。
        /// </summary>
        public static Predicate<ISegment> ShiftSelectorPredicate = segment => ShiftSelector.Select(segment);

        #endregion
        #region Snap

        /// <summary>
        /// Snapshot of the fields Revert restores, filled by the constructor from a live Segments
        /// instance and returned by Snap.
        /// </summary>
        internal protected class SegmentsSnapPackage
        {
            /// <summary>
            /// Keyed by the child instance so Revert can hand each child back its own package;
            /// stays null when there were no children at capture time.
            /// </summary>
            public Dictionary<ISegment, AbstractSegment.AbstractSegmentSnapPackage>? _children;
            public string? _simpleText;
            public CharPosition _selectionStart = CharPosition.Empty;
            public CharPosition _selectionEnd = CharPosition.Empty;
            public bool _autoConvert;
            public bool _isSimpleMode;
            public char _promptChar;
            public bool _isShowAlternateText;
            public AbstractAlternateText? _alternateText;

            /// <summary>
            /// Segmentsの復元用情報をキャプチャーします。
            /// </summary>
            /// <param name="segments"></param>
            public SegmentsSnapPackage(Segments segments)
            {
                if (segments == null) throw new ArgumentNullException(nameof(segments));
                _selectionStart = segments._selectionStart;
                _selectionEnd = segments._selectionEnd;
                _simpleText = segments._simpleText;
                _autoConvert = segments._autoConvert;
                _isSimpleMode = segments._isSimpleMode;
                _promptChar = segments._promptChar;
                _isShowAlternateText = segments._isShowAlternateText;
                _alternateText = segments._alternateText;
                // Reading Children here creates an empty collection if none existed yet.
                if (segments.Children != null && segments.Children.Count > 0)
                {
                    _children = new Dictionary<ISegment, AbstractSegment.AbstractSegmentSnapPackage>();
                    foreach (ISegment segment in segments.Children)
                    {
                        // The as cast yields null when a child's Snap returns some other package
                        // type; that null is then what Revert passes back to the child.
                        _children.Add(segment, segment.Snap() as AbstractSegment.AbstractSegmentSnapPackage);
                    }
                }
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// 子セグメントリストを取得します。
        /// </summary>
        public CollectionBase<ISegment>? Children
        {
            get
            {
                // The change handler is attached once, at the moment the collection is created.
                if (_children == null)
                {
                    _children = new CollectionBase<ISegment>();
                    _children.CollectionChanged +=
                        new CollectionChangeEventHandler(Children_CollectionChanged);
                }
                return _children;
            }
        }

        /// <summary>
        /// セグメントテキストの長さを取得します。
        /// </summary>
        public int Length
        {
            get
            {
                // Text goes through the alternate-text, simple and segment branches, so Length
                // measures the displayed text, literal segments and alternate text included.
                return Text?.Length ?? 0;
            }
        }

        /// <summary>
        /// セグメントの入力状態を取得します。
        /// </summary>
        public SegmentStatus Status
        {
            get
            {
                // In simple mode the status is only Empty or Full, never Part.
                if (!HasChildren)
                {
                    return (string.IsNullOrEmpty(_simpleText) ?
                        SegmentStatus.Empty : SegmentStatus.Full);
                }

                // Only children accepted by DefaultSelector vote. Example: editable children with
                // statuses Full and Empty clear both flags, giving Part. When no child passes the
                // selector both flags stay true and Full is returned, because Full is checked
                // first.
                bool isEmpty = true;
                bool isFull = true;
                for (int i = 0; i < Children!.Count; i++)
                {
                    ISegment item = Children[i];
                    if (DefaultSelector.Select(item))
                    {
                        if (item.Status != SegmentStatus.Empty)
                        {
                            isEmpty = false;
                        }
                        if (item.Status != SegmentStatus.Full)
                        {
                            isFull = false;
                        }
                    }
                }

                if (isFull) return SegmentStatus.Full;
                return (isEmpty ? SegmentStatus.Empty : SegmentStatus.Part);
            }
        }

        /// <summary>
        /// 入力済み文字が存在するかどうかを取得します。
        /// </summary>
        public bool HasInputText
        {
            get
            {
                if (!HasChildren)
                {
                    return !string.IsNullOrEmpty(_simpleText);
                }

                // Returns true at the first editable child that is Part, or Full with a nonzero
                // length or minimum length; a Full child whose Length and MinimumLength are both 0
                // counts as holding no input.
                foreach (ISegment child in Children!)
                {
                    if (DefaultSelector.Select(child))
                    {
                        if (child.Status == SegmentStatus.Part)
                        {
                            return true;
                        }
                        if (child.Status == SegmentStatus.Full)
                        {
                            if (child.MinimumLength > 0 || child.Length > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// プロンプト文字を取得又は設定します。
        /// </summary>
        public virtual char PromptChar
        {
            get
            {
                return _promptChar;
            }
            set
            {
                // '\0' is replaced before it is stored, so the children never receive it either.
                if (value == '\0') value = ' ';
                _promptChar = value;
                // Existing children get the new value here; children added later get it through
                // SynchronizeSegmentProperties.
                foreach (ISegment child in Children!)
                {
                    child.PromptChar = value;
                }
            }
        }

        /// <summary>
        /// 自動変換入力を行うかどうかを取得又は設定します。
        /// </summary>
        public bool AutoConvert
        {
            get
            {
                return _autoConvert;
            }
            set
            {
                _autoConvert = value;
                // Existing children get the new value here; children added later get it through
                // SynchronizeSegmentProperties.
                foreach (ISegment child in Children!)
                {
                    child.AutoConvert = value;
                }
            }
        }

        /// <summary>
        /// 単純テキストに基づくセグメントかどうかを示す値を取得します。
        /// </summary>
        public virtual bool IsSimpleMode
        {
            get
            {
                // While an alternate text is showing, the object reports simple mode even when it
                // has children, so Text, Select and GetSelectedText take their plain-string paths.
                if (IsShowAlternateText) return true;

                return _isSimpleMode;
            }
            protected set
            {
                // Only the flag changes; children and selection are left as they are.
                if (value != _isSimpleMode)
                {
                    _isSimpleMode = value;
                }
            }
        }

        /// <summary>
        /// 子セグメントリストが存在するかどかを示す値を取得します。
        /// </summary>
        protected virtual bool HasChildren
        {
            get
            {
                return Children!.Count > 0;
            }
        }

        /// <summary>
        /// 上書き入力を行えるかどうかを取得又は設定します。
        /// </summary>
        public bool IsOverwrite
        {
            get
            {
                // With a range selected, typing replaces the range, so overwrite is reported only
                // for a collapsed caret.
                return ((SelectionStart == SelectionEnd) && _isOverwrite);
            }
            set
            {
                _isOverwrite = value;
            }
        }

        /// <summary>
        /// 既定のカーソル位置を取得します。
        /// </summary>
        public virtual CharPosition DefaultSelection
        {
            get
            {
                if (HasChildren)
                {
                    // Picks the first child accepted by DefaultSelector and places the caret at
                    // its start; when there are no children, the simple-mode start (-1, 0) is
                    // returned.
                    int defaultFocus = Children!.FindIndex(0, DefaultSelectorPredicate);
                    if (defaultFocus != -1)
                    {
                        return new CharPosition(defaultFocus, 0);
                    }

                    // 存在しなくともとりあえず最初のセグメントを返しておく
                    // セグメントが存在すれば、それは空セグメントでありカーソルを置ける位置
                    return new CharPosition(0, 0);
                }

                return new CharPosition(-1, 0);
            }
        }

        /// <summary>
        /// 選択中のテキストを取得します。
        /// </summary>
        /// <param name="excludeLiterals">リテラル文字を除外するかどうかを示す値を取得します。</param>
        /// <returns></returns>
        public virtual string GetSelectedText(bool excludeLiterals)
        {
            return GetSelectedText(excludeLiterals, false);
        }

        /// <summary>
        /// 選択中のテキストを取得します。
        /// </summary>
        /// <param name="excludeLiterals">リテラル文字を除外するかどうかを示す値を取得します。</param>
        /// <returns></returns>
        public virtual string GetSelectedText(bool excludeLiterals, bool excludePasswordChar)
        {
            // A collapsed selection yields an empty string in both modes.
            if (SelectionStart == SelectionEnd)
            {
                return string.Empty;
            }

            if (IsSimpleMode)
            {
                // The stored positions may be reversed, so the smaller offset is used. Example:
                // start offset 5, end offset 2 gives Substring(2, 3). Text is used, so while an
                // alternate text is showing the slice comes from its display text.
                int startOffset = SelectionStart.Offset > SelectionEnd.Offset ? SelectionEnd.Offset : SelectionStart.Offset;
                int len = Math.Abs(SelectionStart.Offset - SelectionEnd.Offset);
                return Text!.Substring(startOffset, len);
            }

            // Segment mode relies on each child's own selection, which SelectSegments keeps in
            // step with this object's selection.
            StringBuilder result = new StringBuilder();
            foreach (ISegment segment in Children!)
            {
                // With excludeLiterals, literal segments are dropped and each remaining child
                // contributes its selection without prompt characters; otherwise every child's
                // SelectedText is joined as is.
                if (excludeLiterals)
                {
                    if (DefaultSelector.Select(segment))
                    {
                        result.Append(segment.GetSelectedTextExcludePromptChar());
                    }
                }
                else
                {
                    result.Append(segment.SelectedText);
                }
            }
            return result.ToString();
        }

        internal void ResetDefaultSelection()
        {
            // The caret is collapsed either at the start of the plain string or at
            // DefaultSelection, and Select then pushes it to the children.
            var defaultPosition = IsSimpleMode ? new CharPosition(-1, 0) : DefaultSelection;
            Select(defaultPosition, defaultPosition);
        }

        /// <summary>
        /// 入力フィールドコレクションの内容が変わったときに発生します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Children_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Removing the last child returns the object to simple mode, and the plain text is
            // discarded whenever the list changes.
            _isSimpleMode = !HasChildren;
            _simpleText = string.Empty;

            if (e.Action == CollectionChangeAction.Add)
            {
                // An Add may carry one element or an array of them; each new child gets the
                // container's settings.
                if (e.Element is Array elements)
                {
                    for (int i = 0; i < elements.Length; i++)
                    {
                        SynchronizeSegmentProperties(elements.GetValue(i) as ISegment);
                    }
                }
                else
                {
                    SynchronizeSegmentProperties(e.Element as ISegment);
                }
            }
            else if (e.Action == CollectionChangeAction.Refresh && e.Element != null)
            {
                SynchronizeSegmentProperties(e.Element as ISegment);
            }

            // Old positions may point at children that moved or no longer exist, so the caret is
            // always reset after a change.
            ResetDefaultSelection();
        }

        /// <summary>
        /// セグメントのプロパティを同期化します。
        /// </summary>
        /// <param name="segment"></param>
        protected virtual void SynchronizeSegmentProperties(ISegment? segment)
        {
            // Copies the container's settings onto a new child, matching what the PromptChar and
            // AutoConvert setters push to existing children.
            segment!.AutoConvert = this.AutoConvert;
            segment.PromptChar = this.PromptChar;
        }
        #endregion

        #region IText実装

        /// <summary>
        /// Converts the (segment, offset) pair into a flat character index over the displayed text.
        /// </summary>
        int IText.SelectionStart => CharPosition.ToCharSpaceIndex(SelectionStart, this);

        int IText.SelectionEnd => CharPosition.ToCharSpaceIndex(SelectionEnd, this);

        /// <summary>
        /// 編集領域の開始位置を取得します。
        /// </summary>
        public CharPosition SelectionStart
        {
            get
            {
                return _selectionStart;
            }
        }

        /// <summary>
        /// 編集領域の終了位置を取得します。
        /// </summary>
        public CharPosition SelectionEnd
        {
            get
            {
                return _selectionEnd;
            }
        }

        /// <summary>
        /// 編集領域が示す値を取得します。
        /// </summary>
        public string SelectedText
        {
            get
            {
                return GetSelectedText(false);
            }
        }
        /// <summary>
        /// 単純テキストに基づくセグメント時のテキスト本体を取得します。
        /// </summary>
        public string SimpleText
        {
            get
            {
                return _simpleText;
            }
        }

        /// <summary>
        /// セグメントに表示されているテキストを取得します。
        /// </summary>
        public virtual string Text
        {
            get
            {
                if (IsSimpleMode)
                {
                    // Alternate text takes priority over the plain string whenever it is showing.
                    if (IsShowAlternateText) return AlternateText!.DisplayText;
                    return _simpleText;
                }

                // Segment mode joins the Text of every child in order, literal segments included.
                StringBuilder text = new StringBuilder();
                for (int i = 0; i < Children!.Count; i++)
                {
                    text.Append(Children[i].Text);
                }
                return text.ToString();
            }
        }

        /// <summary>
        /// Flat indexes are mapped back to (segment, offset) pairs, with DefaultArbiter resolving
        /// the position during conversion.
        /// </summary>
        void IText.Select(int selectionStart, int selectionEnd)
        {
            Select(
                CharPosition.FromCharSpaceIndex(selectionStart, this, DefaultArbiter),
                CharPosition.FromCharSpaceIndex(selectionEnd, this, DefaultArbiter));
        }

        /// <summary>
        /// 部分選択位置を変更します。
        /// </summary>
        /// <param name="selectionStart"></param>
        /// <param name="selectionEnd"></param>
        public void Select(CharPosition selectionStart, CharPosition selectionEnd)
        {
            // Callers of this overload always get the automatic position adjustment.
            Select(selectionStart, selectionEnd, true);
        }

        /// <summary>
        /// 部分選択位置を変更します。
        /// </summary>
        /// <param name="selectionStart"></param>
        /// <param name="selectionEnd"></param>
        /// <param name="autoAdjustSelectiontPosition">カーソル位置を自動的に調整するかどうか</param>
        public void Select(CharPosition selectionStart, CharPosition selectionEnd, bool autoAdjustSelectiontPosition)
        {
            // Simple mode stores the positions as given, with no clamping and no calls to
            // children; NormalizeSelection clamps them later.
            if (IsSimpleMode)
            {
                if (SelectionStart != selectionStart || SelectionEnd != selectionEnd)
                {
                    _selectionStart = selectionStart;
                    _selectionEnd = selectionEnd;
                }
                return;
            }

            // SelectSegments clamps the positions and pushes them to the children;
            // AdjustSelectPosition may then move them, and only when it does is one more pass
            // made.
            SelectSegments(selectionStart, selectionEnd);
            if (autoAdjustSelectiontPosition)
            {
                selectionStart = NavigateUtility.AdjustSelectPosition(this, _selectionStart);
                selectionEnd = NavigateUtility.AdjustSelectPosition(this, _selectionEnd);
                if (selectionStart != _selectionStart || selectionEnd != _selectionEnd)
                {
                    SelectSegments(selectionStart, selectionEnd);
                }
            }
        }

        private void SelectSegments(CharPosition selectionStart, CharPosition selectionEnd)
        {
            // With no children the stored selection is left unchanged.
            if (Children!.Count <= 0) return;

            // An empty position is treated as the start of the first child.
            if (selectionStart.IsEmpty)
            {
                selectionStart = new CharPosition(0, 0);
            }
            if (selectionEnd.IsEmpty)
            {
                selectionEnd = new CharPosition(0, 0);
            }

            // Each offset is clamped to its child's length. Example: (2, 9) with child 2 of length
            // 4 becomes (2, 4). The segment index itself is not range-checked here, so callers
            // must pass an index within Children.
            selectionStart.Offset = Math.Min(selectionStart.Offset,
                    Children[selectionStart.SegmentIndex].Length);
            selectionEnd.Offset = Math.Min(selectionEnd.Offset,
                    Children[selectionEnd.SegmentIndex].Length);

            _selectionStart = selectionStart;
            _selectionEnd = selectionEnd;

            // Every child receives its slice of the overall selection; children outside the range
            // are collapsed at 0.
            for (int i = 0; i < Children.Count; i++)
            {
                ISegment segment = Children[i];

                // Forward case. Example: start (1, 2), end (3, 1) gives child 0 (0, 0), child 1
                // (2, its length), child 2 (0, its length), child 3 (0, 1) and child 4 (0, 0).
                if (selectionStart <= selectionEnd)
                {
                    if (i < selectionStart.SegmentIndex)
                    {
                        segment.Select(0, 0);
                    }
                    else if (i == selectionStart.SegmentIndex && i == selectionEnd.SegmentIndex)
                    {
                        segment.Select(selectionStart.Offset, selectionEnd.Offset);
                    }
                    else if (i == selectionStart.SegmentIndex)
                    {
                        segment.Select(selectionStart.Offset, Children[i].Length);
                    }
                    else if (i == selectionEnd.SegmentIndex)
                    {
                        segment.Select(0, selectionEnd.Offset);
                    }
                    else if (i > selectionEnd.SegmentIndex)
                    {
                        segment.Select(0, 0);
                    }
                    else
                    {
                        segment.Select(0, Children[i].Length);
                    }
                }
                else
                {
                    // Reversed case, mirrored so each child keeps the backward direction. Example:
                    // start (3, 1), end (1, 2) gives child 1 (its length, 2), child 2 (its length,
                    // 0) and child 3 (1, 0).
                    if (i < selectionEnd.SegmentIndex)
                    {
                        segment.Select(0, 0);
                    }
                    else if (i == selectionStart.SegmentIndex && i == selectionEnd.SegmentIndex)
                    {
                        segment.Select(selectionStart.Offset, selectionEnd.Offset);
                    }
                    else if (i == selectionEnd.SegmentIndex)
                    {
                        segment.Select(Children[i].Length, selectionEnd.Offset);
                    }
                    else if (i == selectionStart.SegmentIndex)
                    {
                        segment.Select(selectionStart.Offset, 0);
                    }
                    else if (i > selectionStart.SegmentIndex)
                    {
                        segment.Select(0, 0);
                    }
                    else
                    {
                        segment.Select(Children[i].Length, 0);
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="SelectionStart"/>、<see cref="SelectionEnd"/>の値を
        /// 各セグメントのオフセット値に基づいて調整します。
        /// </summary>
        public void NormalizeSelection()
        {
            // Works on copies; the clamped values take effect only through the Select call at the
            // end.
            CharPosition start = SelectionStart;
            CharPosition end = SelectionEnd;

            if (IsSimpleMode)
            {
                // In simple mode any segment index other than -1 is invalid and sends the caret
                // back to its default.
                if ((start.SegmentIndex != -1) || (end.SegmentIndex != -1))
                {
                    ResetDefaultSelection();
                    return;
                }
                else
                {
                    int length = Length;
                    // These clamp local copies that are applied by the Select call below. When
                    // ResetDefaultSelection has run, the method returns before reaching Select.
                    start.Offset = Math.Min(start.Offset, length);
                    end.Offset = Math.Min(end.Offset, length);
                }
            }
            else
            {
                // In segment mode both indexes must fall within Children, or the caret is reset to
                // its default.
                if (start.SegmentIndex < 0 || start.SegmentIndex >= Children!.Count ||
                    end.SegmentIndex < 0 || end.SegmentIndex >= Children.Count)
                {
                    ResetDefaultSelection();
                    return;
                }
                else
                {
                    // Example: (0, 7) with child 0 of length 3 becomes (0, 3).
                    start.Offset = Math.Min(start.Offset, Children[start.SegmentIndex].Length);
                    end.Offset = Math.Min(end.Offset, Children[end.SegmentIndex].Length);
                }
            }

            // Select, and with it a pass over every child, runs only when clamping changed a
            // position.
            if ((start != SelectionStart) || (end != SelectionEnd))
            {
                Select(start, end);
            }
        }

        /// <summary>
        /// CodeSetText で使うセレクタを返します。
        /// </summary>
        protected virtual ISelector GetSelectorByCodeSetText()
        {
            // Being virtual, this lets a derived class change which children SetTextCore treats as
            // fillable. SetTextCore reads this selector through GetNextSegmentBySetTextCore and
            // reads the matching predicate through FindIndex.
            return DefaultSelector;
        }

        /// <summary>
        /// CodeSetText で使うセレクタ用のデリゲートを返します。
        /// </summary>
        protected virtual Predicate<ISegment> GetPredicateSelectorByCodeSetText()
        {
            return DefaultSelectorPredicate;
        }

        /// <summary>
        /// 指定した値を入力フィールドに入力します。
        /// </summary>
        /// <param name="text"></param>
        public virtual OperationResult SetText(ref string? text)
        {
            // In simple mode the whole string is taken, null becomes empty, and the ref argument
            // is consumed to empty.
            if (!HasChildren)
            {
                // 文字列の設定ではエラーは発生し得ない
                _simpleText = text ?? string.Empty;
                text = string.Empty;
                ResetDefaultSelection();
                return OperationResult.Success;
            }

            // A null or empty value clears every child.
            if (text == null || (text.Length == 0))
            {
                Clear();
                return OperationResult.Success;
            }

            // Filling starts at child 0 with includePrompt true; any text still left afterwards
            // adds Fail to the flags SetTextCore returned.
            var result = SetTextCore(0, ref text, true);
            if (text != null && text.Length > 0)
            {
                result |= OperationResult.Fail;
            }
            ResetDefaultSelection();
            return result;
        }

        /// <remarks>
        /// 子セグメントリストを持つ場合にのみ呼ばれる。
        /// <paramref name="includePrompt"/>が<see langword="true"/>ならば必ず固定文も処理の対象となる。<br/>
        /// </remarks>
        /// <param name="includePrompt">固定文の中まで文字列の設定を試みるかどうか</param>
        protected virtual OperationResult SetTextCore(int segmentIndex, ref string? text, bool includePrompt)
        {
            // originalText is kept for backtracking; textCountWhileInNoQuestion becomes the number
            // of characters this child consumed, and length becomes its CurrentLength after
            // filling.
            var originalText = text;
            var textCountWhileInNoQuestion = 0;
            int length = 0;

            // With includePrompt true this returns the child at segmentIndex itself; otherwise it
            // skips rejected children and fails when none is left.
            var result01 = GetNextSegmentBySetTextCore(ref segmentIndex, out var segment, includePrompt);
            if (result01 == OperationResult.Fail) return OperationResult.Fail;

            // The child consumes characters from the front and leaves the remainder in text.
            var result02 = segment.SetText(ref text);
            if (result02 != OperationResult.Success) return (OperationResult.Fail | result02);

            // Example: original "12345", and the child keeps "123" leaving "45", so the count is
            // 3.
            textCountWhileInNoQuestion = originalText!.Length - text!.Length;
            length = segment.CurrentLength;

            // 次のセグメントが無くなるまで処理する
            int nextSegmentIndex = Children!.FindIndex(segmentIndex + 1, GetPredicateSelectorByCodeSetText());
            // Success is returned when this is the last child, or when no later fillable child
            // exists and includePrompt is false; leftover text is judged by the caller.
            if (((nextSegmentIndex == -1) && (includePrompt == false)) ||
                (segmentIndex == Children.Count - 1))
            {
                return OperationResult.Success;
            }
            else
            {
                // Once the text is used up, later children are cleared so they do not keep earlier
                // contents.
                if (text == string.Empty)
                {
                    for (int i = segmentIndex + 1; i < Children.Count; i++)
                    {
                        Children[i].Clear();
                    }
                    return OperationResult.Success;
                }
                else
                {
                    // If the rest cannot be placed, this child is refilled with one character
                    // fewer at a time and the freed characters are handed on. Example: the child
                    // took "123" of "12345" and the next step failed on "45"; at i = 1 the child
                    // gets "12" and "345" is retried.
                    var result03 = SetTextCore(segmentIndex + 1, ref text, includePrompt);
                    if (result03 == OperationResult.Success) return OperationResult.Success;

                    for (int i = 1; i <= textCountWhileInNoQuestion; i++)
                    {
                        text = originalText!.Substring(0, textCountWhileInNoQuestion - i);
                        var lastResult = result03;
                        result03 = segment.SetText(ref text);

                        // Once the shortened child falls below its MinimumLength, backtracking
                        // stops and fails with the previous attempt's flags.
                        if (segment.CurrentLength < segment.MinimumLength)
                        {
                            return OperationResult.Fail | lastResult;
                        }
                        else if ((result03 == OperationResult.Success) && (length != segment.CurrentLength))
                        {
                            length = segment.CurrentLength;
                            text = text + originalText!.Substring(textCountWhileInNoQuestion - i);
                            result03 = SetTextCore(segmentIndex + 1, ref text, includePrompt);

                            if (result03 == OperationResult.Success)
                            {
                                return OperationResult.Success;
                            }
                        }
                    }

                    // Every shorter split has been tried, so the last flags are returned with
                    // Fail.
                    return (OperationResult.Fail | result03);
                }
            }
        }

        protected virtual OperationResult GetNextSegmentBySetTextCore(
            ref int segmentIndex,
            out ISegment segment,
            bool includePrompt)
        {
            // The starting index is not range-checked here; both callers pass an index within
            // Children.
            segment = Children![segmentIndex];

            // With includePrompt true the loop never runs, so the child at the given index is used
            // even if it is a literal.
            while (!GetSelectorByCodeSetText().Select(segment) && !includePrompt)
            {
                segmentIndex = segmentIndex + 1;
                if (segmentIndex >= Children.Count)
                    return OperationResult.Fail;
                else
                    segment = Children[segmentIndex];
            }

            return OperationResult.Success;
        }

        /// <summary>
        /// 入力フィールドに入力した値を挿入もしくは上書きします。
        /// </summary>
        /// <param name="text">入力された値を指定します。</param>
        /// <param name="isReplace">上書き入力するかどうかを示す値を指定します。</param>
        /// <param name="includePrompt">固定文の中まで文字列の設定を試みるかどうか</param>
        protected virtual OperationResult InsertOrReplaceTextCore(ref string text, bool isReplace, bool includePrompt)
        {
            // 開始位置-終了位置の調整
            CharPosition selectionStart;
            CharPosition selectionEnd;
            // The range is ordered so that the walk runs left to right whatever direction the
            // selection has.
            if (SelectionStart <= SelectionEnd)
            {
                selectionStart = SelectionStart;
                selectionEnd = SelectionEnd;
            }
            else
            {
                selectionStart = SelectionEnd;
                selectionEnd = SelectionStart;
            }

            // 一文字ずつセグメントに対して挿入処理を行う
            CharPosition cursor = selectionStart;
            var result = OperationResult.Success;

            // firstText is compared by value later to detect that nothing at all was consumed.
            var firstText = text;

            // Overwrite applies only to Insert, because Replace already replaces the selected
            // range.
            bool isOverwrite = IsOverwrite && !isReplace;

            // 最後の入力文字かどうか
            var lastSegment = NavigateUtility.GetLastPosition(this, true, true);
            bool isLastInputChar = false;
            if (cursor == lastSegment)
            {
                if (cursor.Offset == Children![lastSegment.SegmentIndex].MaximumLength)
                {
                    isLastInputChar = true;
                }

            }
            else if (cursor > lastSegment)
            {
                isLastInputChar = true;
            }

            // The walk starts at the caret's child; each later child is entered at offset 0.
            for (int i = cursor.SegmentIndex; i < Children!.Count; i++)
            {
                ISegment segment = Children[i];
                if (i > selectionStart.SegmentIndex)
                {
                    cursor = new CharPosition(i, 0);
                }

                // A child rejected by DefaultSelector is only filled when includePrompt is true;
                // either way, the caret moves past its current content.
                if (!DefaultSelector.Select(segment))
                {
                    if (includePrompt)
                    {
                        result |= segment.SetText(ref text);
                    }
                    cursor.Offset = segment.CurrentLength;
                }
                else
                {
                    OperationResult r = OperationResult.Success;
                    // Overwrite acts only while nothing has been consumed yet: the next character
                    // stop after the caret is selected backwards and replaced. When the converted
                    // input begins with a half-width katakana followed by U+FF9E or U+FF9F, one
                    // more text element is selected so that both characters are overwritten.
                    if (isOverwrite && (text == firstText))
                    {
                        int end = cursor.Offset + 1;
                        TextHelper.PickUpCharStop(segment.Text, ref end, false);
                        if (segment is IPreviewInputResultSegment preview)
                        {
                            string previewResult = preview.GetInputConversionResultPreview(text);
                            if (previewResult.Length >= 2 && IsHalfWidthVoicedKatakana(previewResult.Substring(0, 2)))
                                end += StringInfo.GetNextTextElement(segment.Text, end).Length;
                        }
                        segment.Select(end, cursor.Offset);
                        r = segment.Replace(ref text);

                    }
                    else if (isReplace)
                    {
                        r = segment.Replace(ref text);
                    }
                    else
                    {
                        r = segment.Insert(ref text);
                    }

                    // On failure a Replace also removes this child's selected content, HasInvalid
                    // is added, the caret stays at the child's selection end, and the walk stops.
                    if ((r & OperationResult.Fail) == OperationResult.Fail)
                    {
                        if (isReplace)
                        {
                            r |= segment.Remove();
                        }
                        result |= OperationResult.HasInvalid;
                        cursor.Offset = segment.SelectionEnd;
                        break;
                    }
                    else
                    {
                        result |= r;
                        cursor.Offset = segment.SelectionEnd;
                    }
                }

                // The walk moves to the next child only when text remains and the caret has
                // reached the end of this child, at or beyond its minimum length.
                if (string.IsNullOrEmpty(text) ||
                    cursor.Offset < segment.MinimumLength ||
                    cursor.Offset < segment.Length)
                {
                    break;
                }
            }

            // まだ文字列が残っており、最終位置以降であれなら最終位置にて入力する
            if (!string.IsNullOrEmpty(text) && selectionStart <= lastSegment && cursor.SegmentIndex >= lastSegment.SegmentIndex)
            {
                ISegment lastseg = Children[lastSegment.SegmentIndex];
                cursor.SegmentIndex = lastSegment.SegmentIndex;
                cursor.Offset = lastseg.SelectionEnd;

                // This is attempted only when the caret in that child lies between its minimum and
                // maximum lengths.
                if (cursor.Offset >= lastseg.MinimumLength && cursor.Offset < lastseg.MaximumLength)
                {
                    string t = text;
                    string s = string.Empty;
                    bool isInserted = false;
                    // Each pass offers all of the remaining t; whatever is left has its first text
                    // element moved into s, and the rest is offered again. Example: if the child
                    // refuses "ab9" but takes "b9", then s ends as "a".
                    while (!string.IsNullOrEmpty(t))
                    {
                        OperationResult r = OperationResult.Success;

                        if (isReplace)
                        {
                            r = lastseg.Replace(ref t);
                        }
                        else
                        {
                            r = lastseg.Insert(ref t);
                        }

                        if (!isInserted && (r & OperationResult.Fail) != OperationResult.Fail)
                            isInserted = true;
                        if (!string.IsNullOrEmpty(t))
                        {
                            StringInfo ss = new StringInfo(t);
                            s += ss.SubstringByTextElements(0, 1);
                            if (ss.LengthInTextElements > 1)
                                t = ss.SubstringByTextElements(1);
                            else
                                t = string.Empty;
                        }
                    }

                    // After any successful pass, the dropped elements in s become the leftover
                    // text.
                    if (isInserted)
                    {
                        text = s;
                    }
                    cursor.Offset = lastseg.SelectionEnd;
                }
            }

            // Nothing was consumed, so Fail is returned with HasUnprocessedInput at the last
            // position or HasInvalid elsewhere, and the selection is left untouched.
            if (((firstText != string.Empty) && (text == firstText)))
            {
                result |= OperationResult.Fail;
                if (isLastInputChar)
                {
                    result |= OperationResult.HasUnprocessedInput;
                }
                else
                {
                    result |= OperationResult.HasInvalid;
                }

                return result;
            }

            // 結局最後まで挿入されずに残った場合削除する
            if (cursor.SegmentIndex < selectionEnd.SegmentIndex)
            {
                for (int i = cursor.SegmentIndex + 1; i <= selectionEnd.SegmentIndex; i++)
                {
                    result |= Children[i].Remove();
                }
            }

            // 入力位置が最終位置で一杯だったら次の入力位置に移動する
            lastSegment = NavigateUtility.GetLastPosition(this, true, true);
            var lastSegmentInstance = Children[cursor.SegmentIndex];
            // When the caret ends at the end of an editable child that reports IsOver, and that
            // child lies before the last input position, the caret jumps to the start of the next
            // editable child.
            if (cursor.SegmentIndex < lastSegment.SegmentIndex &&
                DefaultSelector.Select(lastSegmentInstance) &&
                cursor.Offset >= lastSegmentInstance.Text.Length &&
                lastSegmentInstance.IsOver)
            {
                int defaultFocus = Children.FindIndex(cursor.SegmentIndex + 1, DefaultSelectorPredicate);
                if (defaultFocus != -1)
                {
                    cursor = new CharPosition(defaultFocus, 0);
                }
            }

            if (!string.IsNullOrEmpty(text))
            {
                // Leftover text at a full last position is HasUnprocessedInput; anywhere else it
                // is HasInvalid.
                if (cursor >= lastSegment &&
                    Children[cursor.SegmentIndex].MaximumLength <= cursor.Offset)
                {
                    result |= OperationResult.HasUnprocessedInput;
                }
                else
                {
                    result |= OperationResult.HasInvalid;
                }
            }

            // Collapsing the selection at the caret also re-syncs every child through
            // SelectSegments.
            Select(cursor, cursor);
            return result;
        }

        /// <summary>
        /// 挿入操作を行います。
        /// </summary>
        /// <param name="text"></param>
        public virtual OperationResult Insert(ref string text)
        {
            // Any insert first hides the alternate text, even when the text to insert is empty.
            if (IsShowAlternateText) HideAlternateText();

            if (string.IsNullOrEmpty(text))
            {
                return OperationResult.Success;
            }

            if (!HasChildren)
            {
                // Insertion happens at the flat index of SelectionEnd.
                int selectionEnd = ((IText)this).SelectionEnd;
                if (IsOverwrite)
                {
                    // Overwrite removes from the caret up to the next character stop; input that
                    // starts with a half-width voiced katakana pair extends this by one more stop.
                    // Example: "abc", caret 1, input "x", and end 2 already a stop gives "ac" and
                    // then "axc".
                    int end = selectionEnd + 1;
                    TextHelper.PickUpCharStop(_simpleText!, ref end, false);
                    if (IsHalfWidthVoicedKatakana(text))
                    {
                        end += 1;
                        TextHelper.PickUpCharStop(_simpleText!, ref end, false);
                    }
                    // Clamping keeps Remove within the string at its end, and Math.Max keeps the
                    // count from going negative.
                    end = Math.Min(_simpleText!.Length, end);
                    _simpleText = _simpleText!.Remove(selectionEnd, Math.Max(0, end - selectionEnd));
                }
                _simpleText = _simpleText!.Insert(selectionEnd, text);
                // The caret collapses just after the inserted text, and the ref argument is
                // consumed to empty.
                Select(new CharPosition(-1, selectionEnd + text.Length), new CharPosition(-1, selectionEnd + text.Length));
                text = string.Empty;
                return OperationResult.Success;
            }

            // Segment mode inserts without writing into fixed text.
            return InsertOrReplaceTextCore(ref text, false, false);
        }

        /// <summary>
        /// 文字列を置換します。
        /// </summary>
        /// <remarks>
        /// 固定文まで置換文字列の設定を行おうとするが、実際には置換できない場所があります。
        /// </remarks>
        /// <param name="text">置換後の文字列を指定します。</param>
        public virtual OperationResult Replace(ref string? text)
        {
            // 入力文の指定なしはエラーにならないようにしていたので
            // 従来どおり（固定文など無視して）処理する
            return Replace(ref text, false);
        }

        /// <summary>
        /// 文字列を置換します。
        /// </summary>
        /// <remarks>
        /// <paramref name="includePrompt"/>が<see langword="true"/>ならば必ず固定文までの設定を試みます。<br/>
        /// </remarks>
        /// <param name="text">置換後の文字列を指定します。</param>
        /// <param name="includePrompt">固定文の中まで文字列の設定を試みるかどうか</param>
        public virtual OperationResult Replace(ref string? text, bool includePrompt)
        {
            if (IsShowAlternateText) HideAlternateText();

            // Null leaves the content as is, but the alternate text has already been hidden; an
            // empty string still deletes the selection.
            if (text == null)
            {
                return OperationResult.Success;
            }

            if (!HasChildren)
            {
                int selectionStart = ((IText)this).SelectionStart;
                int selectionEnd = ((IText)this).SelectionEnd;
                // Removal always starts at the lower index. Example: "abcdefg", start 5, end 2,
                // text "X" gives "abfg", then "abXfg", with the caret at 3.
                if (selectionStart > selectionEnd)
                {
                    _simpleText = _simpleText!.Remove(selectionEnd, selectionStart - selectionEnd);
                    _simpleText = _simpleText!.Insert(selectionEnd, text);
                    Select(new CharPosition(-1, selectionEnd + text.Length), new CharPosition(-1, selectionEnd + text.Length));
                }
                else
                {
                    _simpleText = _simpleText!.Remove(selectionStart, selectionEnd - selectionStart);
                    _simpleText = _simpleText!.Insert(selectionStart, text);
                    Select(new CharPosition(-1, selectionStart + text.Length), new CharPosition(-1, selectionStart + text.Length));
                }
                text = string.Empty;
                return OperationResult.Success;
            }

            // Segment mode shares the walk with Insert, with isReplace true.
            return InsertOrReplaceTextCore(ref text, true, includePrompt);
        }

        internal static bool IsHalfWidthVoicedKatakana(string? result)
        {
            // Fewer than two characters can never form the pair, so the answer is false.
            if (string.IsNullOrEmpty(result))
                return false;
            if (result!.Length < 2)
                return false;
            char charRemove = result[0];
            // True only when the first character is half-width katakana and the second is U+FF9E
            // or U+FF9F, the half-width voiced and semi-voiced sound marks.
            if (IsHalfWidthKatakana(charRemove))
            {
                char charType = result[1];
                return IsVoiceMarker(charType);
            }
            return false;
        }

        private static bool IsHalfWidthKatakana(char character)
        {
            // Full-width katakana is excluded so that only half-width forms count.
            if (CharHelper.IsFullWidth(character))
                return false;
            return CharHelper.IsKatakana(character);
        }

        private static bool IsVoiceMarker(char character)
            => (character == '\uff9e') || (character == '\uff9f');

        /// <summary>
        /// 文字を削除します。
        /// </summary>
        public virtual OperationResult Remove()
        {
            // 空状態の場合は何もしない
            if (SelectionStart == SelectionEnd)
            {
                // A collapsed selection does nothing, even while an alternate text is showing.
                return OperationResult.Success;
            }

            // With an alternate text showing, removal only hides it and leaves the content as it
            // was.
            if (IsShowAlternateText)
            {
                HideAlternateText();
                return OperationResult.Success;
            }

            if (!HasChildren)
            {
                int selectionStart = ((IText)this).SelectionStart;
                int selectionEnd = ((IText)this).SelectionEnd;

                // The span between the two flat indexes is removed, and the caret collapses at the
                // lower one.
                if (selectionStart > selectionEnd)
                {
                    _simpleText = _simpleText!.Remove(selectionEnd, selectionStart - selectionEnd);
                    Select(new CharPosition(-1, selectionEnd), new CharPosition(-1, selectionEnd));
                }
                else
                {
                    _simpleText = _simpleText!.Remove(selectionStart, selectionEnd - selectionStart);
                    Select(new CharPosition(-1, selectionStart), new CharPosition(-1, selectionStart));
                }
                return OperationResult.Success;
            }

            OperationResult result = OperationResult.Success;

            // The range is ordered so the loop runs from the lower child index to the higher one.
            CharPosition selectionStartPosition = SelectionStart < SelectionEnd ? SelectionStart : SelectionEnd;
            CharPosition selectionEndPosition = SelectionStart < SelectionEnd ? SelectionEnd : SelectionStart;
            int startSegmentIndex = -1;

            // acceptSplit is set when an editable child in the range had a real selection, or is
            // empty while its minimum length is nonzero; startSegmentIndex is the first editable
            // child in the range.
            bool acceptSplit = false;

            for (int i = selectionStartPosition.SegmentIndex; i <= selectionEndPosition.SegmentIndex; i++)
            {
                ISegment segment = Children![i];

                if (DefaultSelector.Select(segment))
                {
                    if (startSegmentIndex == -1)
                    {
                        startSegmentIndex = i;
                    }
                    if (segment.SelectionStart != segment.SelectionEnd ||
                        (segment.Length == 0 && segment.MinimumLength != 0))
                    {
                        acceptSplit = true;
                    }
                }
                // Remove is called on every child in the range, literal ones included, and their
                // flags are merged.
                result |= segment.Remove();
            }

            // 削除に失敗した or 最大入力数でカーソルが移動できない場合は何もしない
            if (!acceptSplit || startSegmentIndex == -1)
            {
                // In this case the selection is not moved, and Fail is returned.
                return OperationResult.Fail;
            }

            // The caret collapses at the lower end of the first editable child's selection as it
            // stands after the removal.
            var newStart = Math.Min(Children![startSegmentIndex].SelectionStart,
                                 Children![startSegmentIndex].SelectionEnd);
            Select(new CharPosition(startSegmentIndex, newStart),
                   new CharPosition(startSegmentIndex, newStart));

            return result;
        }

        /// <summary>
        /// 全ての入力フィールドをクリアします。
        /// </summary>
        public virtual void Clear()
        {
            // 単純文字列で構成されている場合
            if (!HasChildren)
            {
                // Simple mode empties the plain string and sets the caret back to its default.
                _simpleText = string.Empty;
                ResetDefaultSelection();
                return;
            }

            // Every child is cleared, and then the caret is set back to its default.
            for (int i = 0; i < Children!.Count; i++)
            {
                ISegment segment = Children[i];
                segment.Clear();
            }
            ResetDefaultSelection();
        }

        #endregion

        #region ISnapable 実装
        /// <summary>
        /// The package captures this object's fields and the snapshot each child returns from its
        /// own Snap.
        /// </summary>
        public virtual object Snap()
        {
            return new SegmentsSnapPackage(this);
        }

        public virtual void Revert(object snapPackage)
        {
            // Null, or a package of another type, is ignored.
            if (snapPackage == null) return;

            SegmentsSnapPackage? segmentPackage = snapPackage as SegmentsSnapPackage;
            if (segmentPackage != null)
            {
                _simpleText = segmentPackage._simpleText!;
                _selectionStart = segmentPackage._selectionStart;
                _selectionEnd = segmentPackage._selectionEnd;
                _autoConvert = segmentPackage._autoConvert;
                _isSimpleMode = segmentPackage._isSimpleMode;
                _promptChar = segmentPackage._promptChar;
                _isShowAlternateText = segmentPackage._isShowAlternateText;
                _alternateText = segmentPackage._alternateText;
                // Only children recorded in the package are reverted; the membership of Children
                // itself is not changed.
                if (segmentPackage._children != null)
                {
                    foreach (var kvp in segmentPackage._children)
                    {
                        kvp.Key.Revert(kvp.Value);
                    }
                }
            }
        }
        #endregion

        #region 代替文

        public bool IsShowAlternateText
        {
            get
            {
                // Showing requires both the flag and a non-empty Text in the alternate text.
                return _isShowAlternateText && !string.IsNullOrEmpty(AlternateText!.Text);
            }
        }

        public AbstractAlternateText? AlternateText => _alternateText;

        public virtual void ShowAlternateText(AbstractAlternateText alternateText)
        {
            if (alternateText == null) throw new ArgumentNullException(nameof(alternateText));
            // Showing the same object again does nothing; otherwise the caret is reset, which uses
            // the simple-mode start while the alternate text is showing.
            if (!_isShowAlternateText || _alternateText != alternateText)
            {
                _isShowAlternateText = true;
                _alternateText = alternateText;
                ResetDefaultSelection();
            }
        }

        public virtual void HideAlternateText()
        {
            // The caret is reset only if the alternate text was showing, but the reference is
            // dropped in every case.
            if (_isShowAlternateText)
            {
                _isShowAlternateText = false;
                ResetDefaultSelection();
            }
            _alternateText = null;
        }

        /// <summary>
        /// Both fields are captured by SegmentsSnapPackage and restored by Revert together with the
        /// selection.
        /// </summary>
        private bool _isShowAlternateText = false;
        private AbstractAlternateText? _alternateText;

        #endregion

    }
}
