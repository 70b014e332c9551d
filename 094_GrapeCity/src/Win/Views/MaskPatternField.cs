/*
 * Edits text in one segment that a mask pattern constrains, and draws that text. The constructor
 * and the Pattern setter compile the pattern into a CharacterFilter and hand it to a
 * FilterSegment, which holds the length limits, password settings, conversion flag and typed text.
 * Most setters follow one sequence: validate, return early if nothing changed, then change the
 * segment. When a SegmentsActionExecutor exists the change runs as an action on the segments;
 * otherwise it is applied directly. DisplayText picks one of three forms: masked password text,
 * base text overlaid with the recommended value, or the base text unchanged. DrawText then draws
 * that text, with recommended runs in their own font and colour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Drawing;
using GrapeCity.Win.Text;
using GrapeCity.Win.Text.Filters;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Win.Views.Documents;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using TextHelper = GrapeCity.Win.Views.Documents.TextHelper;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// マスク編集型のフィールドを扱います。
    /// </summary>
    internal class MaskPatternField : MaskField
    {
        /// <summary>
        /// MaskPatternField クラスの新しいインスタンスを初期化します。
        /// </summary>
        public MaskPatternField() : this(string.Empty, 1, ushort.MaxValue) { }

        /// <summary>
        /// Suggested text, read position by position. While ShowRecommendedValue holds, a character
        /// here fills a position the user has not typed. A Placeholder character at a position
        /// means no suggestion there.
        /// </summary>
        private string _recommendedValue = string.Empty;

        /// <summary>
        /// Source string of the mask. It is kept beside the segment's compiled filter so the
        /// Pattern getter and Clone can return and rebuild it.
        /// </summary>
        private string _pattern = string.Empty;
        /// <summary>
        /// The field's only segment. Every length, password, conversion and text property delegates
        /// to it, and the Segment override exposes it to the base class.
        /// </summary>
        public FilterSegment _segment;

        /// <summary>
        /// Position of the one character that password display shows in clear. -1, or any value
        /// outside the typed buffer, shows none.
        /// </summary>
        private int _lastTypedPasswordCharOffset = -1;

        /// <summary>
        /// MaskPatternField クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="pattern">
        /// Pattern プロパティの値。
        /// </param>
        /// <param name="minLength">
        /// MinLength プロパティの値。
        /// </param>
        /// <param name="maxLength">
        /// MaxLength プロパティの値。
        /// </param>
        public MaskPatternField(string pattern, int minLength, int maxLength)
        {
            // Checks run in this order: null pattern, negative lengths, minimum above maximum,
            // maximum above ushort.MaxValue, and last a pattern that must compile. For example
            // (pattern, 5, 3) fails at the minimum/maximum check before the pattern is looked at.
            if (pattern == null)
            {
                throw new ArgumentNullException("pattern");
            }

            if (minLength < 0)
            {
                throw new ArgumentOutOfRangeException("minLength", SR.GetString(
                    "ArgumentOutOfRangeException.InvalidLowBoundArgument", "minLength", minLength.ToString(), 0));
            }

            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException("maxLength", SR.GetString(
                    "ArgumentOutOfRangeException.InvalidLowBoundArgument", "maxLength", maxLength.ToString(), 0));
            }

            if (minLength > maxLength)
            {
                throw new ArgumentException(SR.GetString("MaskPatternField.MaskPatternField"));
            }

            // 65535 is the upper bound here. The default constructor passes the same bound, and
            // the MaxLength setter enforces it too.
            if (maxLength > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("maxLength", SR.GetString(
                    "ArgumentOutOfRangeException.InvalidHighBoundArgument", "maxLength", maxLength.ToString(), ushort.MaxValue));
            }

            CharacterFilter filter = this.CreateCharacterFilter(pattern);
            // The builder signals an unusable pattern by returning null. That becomes an
            // ArgumentException before any field is assigned.
            if (filter == null)
            {
                throw new ArgumentException("filter");
            }

            this._pattern = pattern;
            // CreateSegment is virtual and is called from this constructor. An override therefore
            // runs before the body of a derived constructor, so it must not depend on state that
            // the derived class sets there.
            this._segment = CreateSegment(minLength, maxLength, filter);
            this._segment.AutoConvert = AutoConvert;
        }

        /// <summary>
        /// 現在のセグメントを取得します。
        /// </summary>
        internal override ISegment Segment
        {
            get
            {
                return this._segment;
            }
        }

        /// <summary>
        /// 文字列の最小長を取得または設定します。
        /// </summary>
        public int MinLength
        {
            get
            {
                return this._segment.MinLength;
            }

            set
            {
                // Valid range is 0 to MaxLength inclusive. With MaxLength 10, the value 11 throws
                // and the value 10 is accepted.
                if (value < 0 || value > this.MaxLength)
                {
                    throw new ArgumentOutOfRangeException("MinLength", SR.GetString(
                        "ArgumentOutOfRangeException.InvalidBoundArgument", "MinLength", value.ToString(), 0, this.MaxLength));
                }
                // Assigning the current value does nothing, so no PropertyChanged is raised.
                if (this.MinLength != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        // Inside the executor action, the default selection is reset after the
                        // length changes, so the selection reflects the new limits. The direct
                        // branch does not reset it.
                        this.SegmentsActionExecutor.ExecuteAction(new ActionHandler(delegate(ISegments segments, OperationContext operationContext)
                        {
                            this._segment.MinLength = value;
                            ((Segments)segments).ResetDefaultSelection();
                        }), false, true, false);
                    }
                    else
                    {
                        this._segment.MinLength = value;
                    }
                    // Raised after the change in both branches, so handlers already see the new
                    // length.
                    this.OnPropertyChanged(new PropertyChangedEventArgs("MinLength"));
                }
            }
        }

        /// <summary>
        /// 文字列の最大長を取得または設定します。
        /// </summary>
        public int MaxLength
        {
            get
            {
                return this._segment.MaxLength;
            }

            set
            {
                // Valid range is MinLength to 65535. A maximum below the current minimum throws
                // rather than lowering the minimum.
                if (value < this.MinLength || value > ushort.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("MaxLength", SR.GetString(
                        "ArgumentOutOfRangeException.InvalidBoundArgument", "MaxLength", value.ToString(), this.MinLength, ushort.MaxValue));
                }
                if (this.MaxLength != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        this.SegmentsActionExecutor.ExecuteAction(new ActionHandler(delegate(ISegments segments, OperationContext operationContext)
                        {
                            // As in MinLength, the length change and the selection reset share one
                            // action.
                            this._segment.MaxLength = value;
                            ((Segments)segments).ResetDefaultSelection();
                        }), false, true, false);
                    }
                    else
                    {
                        this._segment.MaxLength = value;
                    }
                    this.OnPropertyChanged(new PropertyChangedEventArgs("MaxLength"));
                }
            }
        }

        /// <summary>
        /// マスクパターンを取得または設定します。
        /// </summary>
        public string Pattern
        {
            get
            {
                return this._pattern;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Strings are compared by value, so assigning an equal pattern neither rebuilds
                // the filter nor raises the event.
                if (this._pattern != value)
                {
                    // The filter is built before any state changes. A pattern that fails to
                    // compile therefore throws and leaves the old pattern and filter in place.
                    CharacterFilter filter = this.CreateCharacterFilter(value);
                    if (filter == null)
                    {
                        throw new ArgumentException("filter");
                    }

                    if (this.SegmentsActionExecutor != null)
                    {
                        this.SegmentsActionExecutor.ExecuteAction(new ActionHandler(delegate(ISegments segments, OperationContext operationContext)
                        {
                            // The pattern string and the filter are replaced together, so Pattern
                            // always describes the filter the segment applies.
                            this._pattern = value;
                            this._segment.Filter = filter;
                            ((Segments)segments).ResetDefaultSelection();
                        }), false, true, false);
                    }
                    else
                    {
                        this._pattern = value;
                        this._segment.Filter = filter;
                    }
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Pattern"));
                }
            }
        }

        /// <summary>
        /// 値を自動的に変換するかどうかを示す値を取得または設定します。
        /// </summary>
        public bool AutoConvert
        {
            get
            {
                return this._segment.AutoConvert;
            }

            set
            {
                // Unlike the other setters, this one has no equality check and raises no
                // PropertyChanged. The inherit flag is set to true around the assignment and ends
                // as false. ShouldSerializeAutoConvert reads that false as an explicit setting.
                if (this.SegmentsActionExecutor != null)
                {
                    this.SegmentsActionExecutor.ExecuteAction(new ActionHandler(delegate(ISegments segments, OperationContext operationContext)
                    {
                        this._segment.InheritAutoConvert = true;
                        this._segment.AutoConvert = value;
                        this._segment.InheritAutoConvert = false;
                    }), false, true, false);
                }
                else
                {
                    this._segment.InheritAutoConvert = true;
                    this._segment.AutoConvert = value;
                    this._segment.InheritAutoConvert = false;
                }
            }
        }

        /// <summary>
        /// 編集できるかどうかを示す値を取得します。
        /// </summary>
        internal override bool IsInputable
        {
            get
            {
                // This field type always accepts input.
                return true;
            }
        }

        /// <summary>
        /// パスワードに対するシステムのパスワード文字を使用するかどうかを示す値を取得または設定します。
        /// </summary>
        public bool UseSystemPasswordChar
        {
            get
            {
                return this._segment.UseSystemPasswordChar;
            }

            set
            {
                // When an owner exists but does not support password mode, the assignment is
                // silently ignored. With no owner the value is stored.
                if (this.Owner != null && !this.Owner.IsSupportPasswordMode())
                {
                    return;
                }
                if (this._segment.UseSystemPasswordChar != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        this.SegmentsActionExecutor.ExecuteAction(new ActionHandler(delegate(ISegments segments, OperationContext operationContext)
                        {
                            this._segment.UseSystemPasswordChar = value;
                        }), false, true, false);

                        // These owner calls run only in the executor branch, after the action.
                        // They refresh the viewport and report the password-mode and IME-enable
                        // changes. The direct branch makes no calls on the owner.
                        this.Owner.UpdateViewport();
                        this.Owner.NotifyPasswordModeChanged();
                        this.Owner.NotifyImeEnableChanged();
                    }
                    else
                    {
                        this._segment.UseSystemPasswordChar = value;
                    }
                }
            }
        }

        /// <summary>
        /// パスワード文字を取得または設定します。
        /// </summary>
        public char PasswordChar
        {
            get
            {
                return this._segment.PasswordChar;
            }
            set
            {
                // The same owner gate as UseSystemPasswordChar applies. The new character is
                // ignored when the owner cannot show password mode.
                if (this.Owner != null && !this.Owner.IsSupportPasswordMode())
                {
                    return;
                }

                if (this._segment.PasswordChar != value)
                {
                    if (this.SegmentsActionExecutor != null)
                    {
                        this.SegmentsActionExecutor.ExecuteAction(new ActionHandler(delegate(ISegments segments, OperationContext operationContext)
                        {
                            this._segment.PasswordChar = value;
                        }), false, true, false);

                        // As with UseSystemPasswordChar, only the executor branch refreshes the
                        // owner's view and sends notifications.
                        this.Owner.UpdateViewport();
                        this.Owner.NotifyPasswordModeChanged();
                        this.Owner.NotifyImeEnableChanged();
                    }
                    else
                    {
                        this._segment.PasswordChar = value;
                    }
                }
            }
        }

        /// <summary>
        /// 入力した文字列の内、最後に入力された文字を指定する文字列のオフセットを取得または設定します。
        /// 値が負のときは、最後に入力された文字を明示しません。
        /// </summary>
        public int LastTypedPasswordCharOffset
        {
            get
            {
                return this._lastTypedPasswordCharOffset;
            }
            // Stored without a range check. DisplayText ignores values outside 0 to
            // InnerText.Length - 1.
            set
            {
                this._lastTypedPasswordCharOffset = value;
            }
        }

        /// <summary>
        /// 表示する文字列を取得します。
        /// </summary>
        public override string DisplayText
        {
            get
            {
                // Masking needs all four conditions: an owner exists, it supports password mode,
                // the segment uses a password, and the owner is not showing the real text. A field
                // with no owner never masks here.
                if (this.Owner != null && this.Owner.IsSupportPasswordMode() && this._segment.UsePassword() && !this.Owner.ShowRealPasswordText)
                {
                    StringBuilder text = new StringBuilder();
                    string wtext = base.DisplayText;
                    StringBuilder segtext = this._segment.InnerText;
                    // Output has the length of the base display text. A position that holds a
                    // typed character gets the password character, and an empty or out-of-buffer
                    // position gets PromptChar. For example, a base text of length 4, a buffer of
                    // a, b, Placeholder, and '*' as PasswordChar give "**" followed by two prompt
                    // characters.
                    for (int i = 0; i < wtext.Length; i++)
                    {
                        if ((i < segtext.Length) && !segtext[i].Equals(FilterSegment.Placeholder))
                        {
                            // The system password character takes precedence over PasswordChar
                            // whenever UseSystemPasswordChar is set.
                            text.Append(this._segment.UseSystemPasswordChar ?
                                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemPasswordChar
                                : this.PasswordChar);
                        }
                        else
                        {
                            text.Append(this.PromptChar);
                        }
                    }

                    int lastTypedCharOffset = this.LastTypedPasswordCharOffset;
                    // Only an offset that falls inside the typed buffer is revealed. For example,
                    // offset 2 gives charEndPos 3 for a one-character element, so one masked
                    // character at index 2 is swapped for the typed character at index 2.
                    if (0 <= lastTypedCharOffset && lastTypedCharOffset < segtext.Length)
                    {
                        // 文字パターン毎に検査が一括にならない場合など考慮して、1文字毎に挿入していく

                        // 次のテキスト要素の位置(右端)の等しい文字位置を取得
                        int charEndPos = lastTypedCharOffset + 1;
                        // charEndPos is moved to the end of the text element, so a character
                        // stored as several chars is revealed whole rather than split.
                        TextHelper.PickUpCharStop(segtext.ToString(), ref charEndPos, false);

                        // マスク文字列の指定要素をから削除
                        text = text.Remove(lastTypedCharOffset, charEndPos - lastTypedCharOffset);
                        // マスク文字列に最後にタイプした文字列を挿入
                        text = text.Insert(lastTypedCharOffset, segtext.ToString().Substring(lastTypedCharOffset, charEndPos - lastTypedCharOffset));
                    }

                    return text.ToString();
                }

                // The recommended overlay applies only when the password branch did not return.
                if (this.ShowRecommendedValue)
                {
                    return this.RecommendedText;
                }

                return base.DisplayText;
            }
        }

        /// <summary>
        /// 推奨値を取得または設定します。
        /// </summary>
        public string RecommendedValue
        {
            get
            {
                return this._recommendedValue;
            }

            // The value is stored without validation, and no change notification is raised.
            set
            {
                if (this._recommendedValue != value)
                {
                    this._recommendedValue = value;
                }
            }
        }

        /// <summary>
        /// 表示する文字列を取得します。
        /// </summary>
        internal string RecommendedText
        {
            get
            {
                string recommendedValue = this.RecommendedValue;
                StringBuilder result = new StringBuilder(base.DisplayText);
                // Overlay stops at the smallest of three lengths: the recommended value, the
                // segment's MinimumLength and the base text. For example, MinimumLength 3, a
                // 4-character recommendation and a 5-character text give 3 positions.
                int count = Math.Min(Math.Min(recommendedValue.Length, this._segment.MinimumLength), result.Length);
                for (int i = 0; i < count; i++)
                {
                    // Typed characters always win, and a Placeholder in the recommendation leaves
                    // the base character. With the 3 positions above and input only at position 1,
                    // positions 0 and 2 are replaced.
                    if (!HasInputChar(i) && recommendedValue[i] != FilterSegment.Placeholder)
                    {
                        result[i] = recommendedValue[i];
                    }
                }
                return result.ToString();
            }
        }

        /// <summary>
        /// 推奨値を表示するかどうかを取得します。
        /// </summary>
        public bool ShowRecommendedValue
        {
            get
            {
                // All four must hold: the owner allows it, the segment is not a password, and both
                // the owner's and this field's recommended values are non-empty. The owner's value
                // is checked on its own and is not copied here.
                if (this.Owner != null && this.Owner.CanShowRecommendedValue)
                {
                    if (this._segment.UsePassword())
                        return false;
                    if (string.IsNullOrEmpty(Owner.RecommendedValue))
                        return false;
                    if (string.IsNullOrEmpty(this.RecommendedValue))
                        return false;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// パスワード入力であることを示す値を返します。
        /// </summary>
        /// <returns>パスワード入力である場合は true、それ以外の場合は false。</returns>
        internal bool HasPassword()
        {
            // Without an owner, only the segment decides. Unlike DisplayText, this check ignores
            // ShowRealPasswordText.
            if (this.Owner == null)
            {
                return this._segment.UsePassword();
            }
            else
            {
                return (this._segment.UsePassword() && this.Owner.IsSupportPasswordMode());
            }
        }

        /// <summary>
        /// 現在のフィールドに入力された文字列を返します。
        /// </summary>
        /// <returns>入力された文字列。</returns>
        public override string GetUserInputString()
        {
            return _segment.GetUserInputString();
        }

        /// <summary>
        /// セグメントを作成します。
        /// </summary>
        /// <param name="minLength">最小長。</param>
        /// <param name="maxLength">最大長。</param>
        /// <param name="filter">文字フィルタ。</param>
        /// <returns>FilterSegment。</returns>
        protected virtual FilterSegment CreateSegment(int minLength, int maxLength, CharacterFilter filter)
        {
            // Virtual factory called from the constructor. Derived fields can return a
            // FilterSegment subtype.
            return new FilterSegment(minLength, maxLength, filter);
        }

        /// <summary>
        /// CharacterFilter クラスの新しいインスタンスを初期化し、指定するマスクパターンから文字フィルタを構築します。
        /// </summary>
        /// <param name="pattern">
        /// マスクパターン。
        /// </param>
        /// <returns>
        /// CharacterFilter クラスの新しいインスタンス。
        /// </returns>
        private CharacterFilter CreateCharacterFilter(string pattern)
        {
            // Whatever the builder returns is passed straight through. Both callers treat null as
            // an invalid pattern.
            return CharacterFilterBuilder.BuildCharacterFilter(pattern);
        }

        /// <summary>
        /// 値をコピーして、クローンを作成します。
        /// </summary>
        /// <returns>
        /// コピーされた新しい MaskPatternField クローン インスタンス。
        /// </returns>
        public override object Clone()
        {
            // Only the pattern and the two lengths are copied. AutoConvert, the password settings,
            // the recommended value and the typed text take the defaults of a new instance.
            return new MaskPatternField(this.Pattern, this.MinLength, this.MaxLength);
        }

        /// <summary>
        /// Colour for recommended runs in DrawText, derived from the field's rendered fore colour.
        /// Override it to restyle the suggestion.
        /// </summary>
        protected virtual Color GetRenderedRecommendedValueForeColor()
        {
            return GrapeCity.Win.Views.Drawing.DrawingHelper.GetRenderedRecommendedValueForeColor(this.GetRenderedForeColor());
        }

        /// <summary>
        /// テキストを描画します。
        /// </summary>
        /// <param name="paintContext">描画に使用する PaintContext。</param>
        /// <param name="bounds">テキストを描画する範囲を示す Rectangle。</param>
        /// <param name="textHAlign">テキストの横方向の配置。</param>
        /// <param name="textVAlign">テキストの縦方向の配置。</param>
        /// <param name="foreColor">テキストの描画に使用する Color 。</param>
        protected override void DrawText(PaintContext paintContext, Rectangle bounds, HorizontalAlignment textHAlign, VerticalAlignment textVAlign, Color foreColor)
        {
            string displayText = this.DisplayText;
            // Empty display text draws nothing, and the device context is left untouched.
            if (string.IsNullOrEmpty(displayText))
                return;

            int selectionStart = this.SelectionStart;
            int selectionLength = this.SelectionLength;
            // A negative selection start is treated as 0 for drawing only. The field's
            // SelectionStart itself is not changed.
            if (selectionStart < 0)
            {
                selectionStart = 0;
            }

            // 水平方向および垂直方向での描画位置を設定（オフセット）
            Size textMeasure = this.MeasuredTextSize;
            // Text is offset only when the bounds are wider than the measured text. Width 100 with
            // text 60 gives 20 for Center and 40 for Right. Wider text gets offset 0, starts at
            // the left edge and overflows to the right.
            int offsetX = 0;
            if (bounds.Width > textMeasure.Width)
            {
                switch (textHAlign)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Center:
                        offsetX = (bounds.Width - textMeasure.Width) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        offsetX = (bounds.Width - textMeasure.Width);
                        break;
                }
            }

            int offsetY = 0;
            // Same rule vertically. Height 30 with text 16 gives 7 for Middle and 14 for Bottom.
            if (bounds.Height > textMeasure.Height)
            {
                switch (textVAlign)
                {
                    case VerticalAlignment.Top:
                        break;
                    case VerticalAlignment.Bottom:
                        offsetY = (bounds.Height - textMeasure.Height);
                        break;

                    case VerticalAlignment.Middle:
                        offsetY = (bounds.Height - textMeasure.Height) / 2;
                        break;
                }
            }

            DeviceContext gdi = paintContext.GdiGraphics.DeviceContext;
            // Transparent mode draws only glyphs over the existing background. The previous mode
            // is restored as the method's last step.
            BackgroundMode oldBackgroundMode = gdi.SetBackgroundMode(BackgroundMode.Transparent);

            if (ShowRecommendedValue)
            {
                TextRange[] textRanges;
                bool[] recommendedTextRangeFlags;
                // The display text is split into consecutive runs that alternate between
                // recommended and typed or empty positions. Each run is drawn in turn, and
                // offsetLeft moves right by the run's measured width.
                GetTextRanges(displayText, out textRanges, out recommendedTextRangeFlags);
                int offsetLeft = 0;

                Font defaultFont = this.Font;
                using SafeFontHandle defaultGdiFont = new SafeFontHandle(defaultFont);
                Color defaultGdiColor = foreColor;

                using Font createdRecommendedFont = this.Font.Underline ? null : FontHelper.CreateFont(this.Font, this.Font.Style | FontStyle.Underline);
                Font recommendedFont = createdRecommendedFont ?? this.Font;
                using SafeFontHandle recommendedGdiFont = new SafeFontHandle(recommendedFont);
                Color recommendedGdiColor = this.GetRenderedRecommendedValueForeColor();
                for (int i = 0; i < textRanges.Length; i++)
                {
                    if (recommendedTextRangeFlags[i])
                    {
                        TextRange textRange = textRanges[i];
                        string text = displayText.Substring(textRange.Start, textRange.Length);

                        int textRangeSelectionStart, textRangeSelectionLength;
                        // The whole-text selection is converted into this run's local coordinates,
                        // so a highlight spanning several runs is drawn in pieces.
                        GetTextRangeSelection(textRange, selectionStart, selectionLength, out textRangeSelectionStart, out textRangeSelectionLength);
                        // Font and colour are chosen for the run and restored after it, so each
                        // run leaves the device context as it found it.
                        IntPtr prevFont = gdi.SelectObject(recommendedGdiFont.Handle);
                        Color prevFontColor = gdi.SetForegroundColor(recommendedGdiColor);

                        // Width is measured with the same font used for drawing, so the next run
                        // starts exactly where this one ends.
                        Size textSize = new MeasuredTextSizeCache(text, recommendedFont).Size;
                        // Recommended runs pass true where typed runs pass !Enabled. This draws
                        // them in the recommended colour and underlined font.
                        TextRenderHelper.DrawStringSingleLine(
                            text,
                            gdi,
                            new Point(bounds.Left + offsetX + offsetLeft, bounds.Top + offsetY),
                            textRangeSelectionStart,
                            textRangeSelectionLength,
                            !IsHideSelection,
                            true,
                            new TabSizeInPixelCache(recommendedFont).TabSizeInPixel,
                            textMeasure.Height);

                        offsetLeft += textSize.Width;
                        gdi.SetForegroundColor(prevFontColor);
                        gdi.SelectObject(prevFont);
                    }
                    else
                    {
                        TextRange textRange = textRanges[i];
                        string text = displayText.Substring(textRange.Start, textRange.Length);

                        int textRangeSelectionStart, textRangeSelectionLength;
                        GetTextRangeSelection(textRange, selectionStart, selectionLength, out textRangeSelectionStart, out textRangeSelectionLength);
                        IntPtr prevFont = gdi.SelectObject(defaultGdiFont.Handle);
                        Color prevFontColor = gdi.SetForegroundColor(defaultGdiColor);

                        // Typed runs use the field font and the caller's foreColor.
                        Size textSize = new MeasuredTextSizeCache(text, defaultFont).Size;
                        TextRenderHelper.DrawStringSingleLine(
                            text,
                            gdi,
                            new Point(bounds.Left + offsetX + offsetLeft, bounds.Top + offsetY),
                            textRangeSelectionStart,
                            textRangeSelectionLength,
                            !IsHideSelection,
                            !Enabled,
                            new TabSizeInPixelCache(defaultFont).TabSizeInPixel,
                            textMeasure.Height);

                        offsetLeft += textSize.Width;
                        gdi.SetForegroundColor(prevFontColor);
                        gdi.SelectObject(prevFont);
                    }
                }
            }
            else
            {
                // With no recommendation, the whole text is drawn once, and the unclamped-by-run
                // selection is passed directly.
                using (SafeFontHandle gdiFont = new SafeFontHandle(this.Font))
                {
                    IntPtr prevFont = gdi.SelectObject(gdiFont.Handle);
                    Color prevFontColor = gdi.SetForegroundColor(foreColor);

                    TextRenderHelper.DrawStringSingleLine(
                        displayText,
                        gdi,
                        new Point(bounds.Left + offsetX, bounds.Top + offsetY),
                        selectionStart,
                        selectionLength,
                        !IsHideSelection,
                        !Enabled,
                        new TabSizeInPixelCache(this.Font).TabSizeInPixel,
                        textMeasure.Height);

                    gdi.SetForegroundColor(prevFontColor);
                    gdi.SelectObject(prevFont);
                }
            }

            gdi.SetBackgroundMode(oldBackgroundMode);
        }

        /// <summary>
        /// This applies the same test as the overlay in RecommendedText: the position lies within
        /// the recommendation cut to MinimumLength, has no typed character, and is not Placeholder.
        /// The runs built from it therefore match the characters that were replaced.
        /// </summary>
        private bool HasRecommendedChar(int charIndex)
        {
            string recommendedValue = this.RecommendedValue;
            if (recommendedValue.Length > this._segment.MinimumLength)
            {
                recommendedValue = recommendedValue.Substring(0, this._segment.MinimumLength);
            }
            if (charIndex < 0 || charIndex >= recommendedValue.Length)
            {
                return false;
            }
            if (HasInputChar(charIndex))
            {
                return false;
            }
            return (recommendedValue[charIndex] != FilterSegment.Placeholder);
        }

        /// <summary>
        /// True only for an index inside the segment buffer whose character is not Placeholder.
        /// Indexes past the buffer end count as empty.
        /// </summary>
        private bool HasInputChar(int charIndex)
        {
            StringBuilder buffer = this._segment.InnerText;
            if (charIndex < 0 || charIndex >= buffer.Length)
            {
                return false;
            }
            return (buffer[charIndex] != FilterSegment.Placeholder);
        }

        /// <summary>
        /// Produces parallel arrays of contiguous runs that cover the text in order. When the kind
        /// changes, the closed run of the other kind is emitted with start i minus its length. For
        /// example, flags F F T T F over 5 characters give (0,2,false), (2,2,true) and (4,1,false).
        /// </summary>
        private void GetTextRanges(string displayText, out TextRange[] textRanges, out bool[] recommendedTextRangeFlags)
        {
            List<TextRange> rangeList = new List<TextRange>();
            List<bool> flagList = new List<bool>();
            StringBuilder rBuff = new StringBuilder();
            StringBuilder nBuff = new StringBuilder();
            for (int i = 0; i < displayText.Length; i++)
            {
                bool hasRecommendedChar = HasRecommendedChar(i);
                if (hasRecommendedChar)
                {
                    rBuff.Append(displayText[i]);
                    if (nBuff.Length > 0)
                    {
                        rangeList.Add(new TextRange(i - nBuff.Length, nBuff.Length));
                        flagList.Add(false);
                        nBuff.Length = 0;
                    }
                }
                else
                {
                    nBuff.Append(displayText[i]);
                    if (rBuff.Length > 0)
                    {
                        rangeList.Add(new TextRange(i - rBuff.Length, rBuff.Length));
                        flagList.Add(true);
                        rBuff.Length = 0;
                    }
                }
            }
            // Only the buffer for the last run's kind can be non-empty here, so at most one of
            // these two flushes adds a range.
            if (nBuff.Length > 0)
            {
                rangeList.Add(new TextRange(displayText.Length - nBuff.Length, nBuff.Length));
                flagList.Add(false);
                nBuff.Length = 0;
            }
            if (rBuff.Length > 0)
            {
                rangeList.Add(new TextRange(displayText.Length - rBuff.Length, rBuff.Length));
                flagList.Add(true);
                rBuff.Length = 0;
            }
            textRanges = rangeList.ToArray();
            recommendedTextRangeFlags = flagList.ToArray();
        }

        /// <summary>
        /// Clips the selection [start, start+length) to one run and returns run-relative values. No
        /// selection, or a selection outside the run, gives 0 and 0. For a run starting at 2 with
        /// End 4, selection 3 of length 5 gives start 1 and length 1. Selection 0 of length 3 gives
        /// start 0 and length 1.
        /// </summary>
        private void GetTextRangeSelection(TextRange textRange, int selectionStart, int selectionLength, out int textRangeSelectionStart, out int textRangeSelectionLength)
        {
            int selectionEndIncludingTerminator = selectionStart + selectionLength;
            if (selectionLength <= 0 || selectionEndIncludingTerminator <= textRange.Start || selectionStart >= textRange.End)
            {
                textRangeSelectionStart = 0;
                textRangeSelectionLength = 0;
            }
            else if (selectionStart <= textRange.Start)
            {
                textRangeSelectionStart = 0;
                textRangeSelectionLength = (selectionEndIncludingTerminator >= textRange.End) ? textRange.Length : (selectionEndIncludingTerminator - textRange.Start);
            }
            else
            {
                textRangeSelectionStart = selectionStart - textRange.Start;
                textRangeSelectionLength = (selectionEndIncludingTerminator >= textRange.End) ? textRange.End - selectionStart : selectionLength;
            }
        }

        public OperationResult ApplyRecommendedValue()
        {
            if (this.ShowRecommendedValue)
            {
                // PadRight extends to MinimumLength with Placeholder but does not shorten. A
                // recommendation longer than MinimumLength is therefore applied up to the display
                // length, unlike RecommendedText.
                string recommendedValue = this.RecommendedValue.PadRight(this._segment.MinimumLength, FilterSegment.Placeholder);
                StringBuilder result = new StringBuilder(base.DisplayText);
                int count = Math.Min(recommendedValue.Length, result.Length);
                for (int i = 0; i < count; i++)
                {
                    // Each position without typed input takes the recommendation character,
                    // including Placeholder. Typed characters are kept.
                    if (!HasInputChar(i))
                    {
                        result[i] = recommendedValue[i];
                    }
                }
                // The buffer is replaced directly, without the action executor and without raising
                // an event. Trailing Placeholders are trimmed so the buffer ends at its last real
                // character.
                this._segment.InnerText.Length = 0;
                this._segment.InnerText.Insert(0, result.ToString().TrimEnd(FilterSegment.Placeholder));
            }
            // Success is returned whether or not a recommendation was applied.
            return OperationResult.Success;
        }

        internal bool ShouldSerializeAutoConvert()
        {
            // The value counts as explicitly set only while the inherit flag is false, and the
            // AutoConvert setter leaves it false.
            return !this._segment.InheritAutoConvert;
        }
        internal void ResetAutoConvert()
        {
            // Only the inherit flag changes; the stored AutoConvert value stays as it was.
            this._segment.InheritAutoConvert = true;
        }
    }
}
