/*
 * Provides the shared base for typeable date fields. Each subclass supplies a segment and creates
 * a DateTimeEntity, which the base builds when attaching to an owner, links to the segment as its
 * value holder, and disposes on detach. Value reads and writes that entity, maps its empty and
 * invalid sentinel values to null, and performs writes inside SegmentsActionExecutor before
 * repositioning the selection. When the owner allows a recommended value, the display shows the
 * entity's default, and DrawText draws the typed part in the normal color and the rest underlined
 * in the recommended color. Spinning routes through the owner's PerformSpinByField, and the owner
 * calls back via ISpinable.Spin into ProcessSpin, which lets the entity move its value.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using GrapeCity.Win.Value.Date;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.Drawing;
using FieldsEditMode = GrapeCity.Win.Spread.InputMan.CellType.FieldsEditMode;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Subclasses provide Segment and CreateDateTimeEntity; everything else about value, drawing
    /// and spinning lives here.
    /// </summary>
    abstract class DateInputField : DateField, ISpinable
    {
        public DateInputField()
            : base()
        {
        }

        /// <summary>
        /// Owned by this field, and exists only between OnOwnerAttach and OnOwnerDetach.
        /// </summary>
        private DateTimeEntity _dateTimeEntity;
        /// <summary>
        /// Null means the increment is inherited from the owner's Spin.Increment.
        /// </summary>
        private int? _spinIncrement;

        /// <summary>
        /// Called by OnOwnerAttach only when Owner is set. The result's ValueHolder is assigned
        /// immediately afterwards, so it must not be null.
        /// </summary>
        abstract internal DateTimeEntity CreateDateTimeEntity();

        /// <summary>
        /// Disposes the entity only if it is still attached. OnOwnerDetach nulls the field after
        /// disposing, so the entity is not disposed twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this._dateTimeEntity != null)
            {
                this._dateTimeEntity.Dispose();
            }
            base.Dispose(disposing);
        }

        internal DateEditor Owner
        {
            // Null when there is no owner or when the owner is not a DateEditor.
            get { return base.Owner as DateEditor; }
            set { base.Owner = value; }
        }

        internal virtual DateTimeEntity DateTimeEntity
        {
            get { return this._dateTimeEntity; }
        }

        protected IValueHolder ValueHolder
        {
            // Null when the subclass's segment does not implement IValueHolder.
            get { return this.Segment as IValueHolder; }
        }

        internal override bool IsInputable
        {
            get { return true; }
        }

        public int? Value
        {
            get
            {
                if (this.DateTimeEntity != null)
                {
                    int value = this.DateTimeEntity.Value;
                    // Both sentinel values read as null, so callers cannot tell an empty field
                    // from an invalid one through this property.
                    if (value == DateTimeEntity.EmptyValue || value == DateTimeEntity.InvalidValue)
                    {
                        return null;
                    }
                    return value;
                }
                return null;
            }
            // Does nothing when there is no executor or entity yet, for example before an owner is
            // attached.
            set
            {
                if (this.SegmentsActionExecutor != null && this.DateTimeEntity != null)
                {
                    // The range check runs before any change. For example, with MinValue 1 and
                    // MaxValue 12, setting 13 throws and leaves the field untouched.
                    if (value != null && (value < this.DateTimeEntity.MinValue || value > this.DateTimeEntity.MaxValue))
                    {
                        throw new ArgumentOutOfRangeException("Value", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "Value", value, this.DateTimeEntity.MinValue, this.DateTimeEntity.MaxValue));
                    }

                    this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                    {
                        // Clearing a field that currently holds an invalid value sets it empty
                        // without flagging a failure.
                        if (value == null && this.DateTimeEntity.Value == DateTimeEntity.InvalidValue)
                        {
                            this.DateTimeEntity.UpdateValue(DateTimeEntity.EmptyValue);
                        }
                        else
                        {
                            // Otherwise, null is stored as EmptyValue, and an update that leaves
                            // the entity invalid is flagged as a failure.
                            this.DateTimeEntity.UpdateValue(value ?? DateTimeEntity.EmptyValue);
                            if (this.DateTimeEntity.Value == DateTimeEntity.InvalidValue)
                            {
                                operationContext.OperationResult |= OperationResult.Fail;
                            }
                        }
                        // Any nonzero result in the context, whether from this action or set
                        // earlier, turns the assignment into an exception.
                        if (operationContext.OperationResult != 0)
                        {
                            throw new ArgumentException("Value is invalid.");
                        }
                        CharPosition selectionStart = operationContext.OriginalSelectionStart;
                        CharPosition selectionEnd = operationContext.OriginalSelectionEnd;
                        // If the text changed, the selection collapses. It moves to this field's
                        // initial input offset when the end was in this field, and to the original
                        // end otherwise. If the text is unchanged, the original selection is
                        // restored.
                        if (operationContext.OriginalText != segments.Text)
                        {
                            if (selectionEnd.SegmentIndex == this.SegmentIndex)
                            {
                                selectionEnd = new CharPosition(selectionEnd.SegmentIndex, this.GetFieldInitializeInputOffset());
                                selectionStart = selectionEnd;
                            }
                            else
                            {
                                selectionStart = selectionEnd;
                            }
                        }
                        segments.Select(selectionStart, selectionEnd, false);
                    }, true, true);
                }
            }
        }

        public override string DisplayText
        {
            get
            {
                if (this.ShowRecommendedValue)
                {
                    return this.RecommendedText;
                }
                return base.DisplayText;
            }
        }

        internal string RecommendedText
        {
            get
            {
                if (this.DateTimeEntity != null)
                {
                    // The segment formats the entity's default value. Without an entity, the
                    // field's own text is shown.
                    return this.ValueHolder.GetRecommendedText(this.DateTimeEntity.DefaultValue);
                }
                return this.Text;
            }
        }

        protected bool ShowRecommendedValue
        {
            get
            {
                // The owner decides; this field only follows it.
                if (this.Owner != null && this.Owner.CanShowRecommendedValue)
                {
                    return true;
                }
                return false;
            }
        }

        protected override HorizontalAlignment TextHAlign
        {
            get
            {
                // Unfixed edit mode right-aligns the text; other modes use the base alignment.
                if (this.Owner != null && this.Owner.FieldsEditMode == FieldsEditMode.Unfixed)
                {
                    return HorizontalAlignment.Right;
                }
                return base.TextHAlign;
            }
        }

        protected override void OnOwnerAttach()
        {
            // The base attach runs first, then the entity is created and linked to the segment's
            // value holder.
            base.OnOwnerAttach();
            if (this.Owner != null)
            {
                this._dateTimeEntity = this.CreateDateTimeEntity();
                this._dateTimeEntity.ValueHolder = this.ValueHolder;
            }
        }

        protected override void OnOwnerDetach()
        {
            // The entity is disposed and nulled before the base detach, so a later Dispose has
            // nothing left to free.
            if (this._dateTimeEntity != null)
            {
                this._dateTimeEntity.Dispose();
                this._dateTimeEntity = null;
            }
            base.OnOwnerDetach();
        }

        protected override int GetFieldInitializeInputOffset()
        {
            if (this.Owner != null)
            {
                // In Unfixed and RightSide modes, input starts at the end of the segment; for
                // example, a segment of length 4 gives an offset of 4.
                if (this.Owner.FieldsEditMode == FieldsEditMode.Unfixed || this.Owner.FieldsEditMode == FieldsEditMode.RightSide)
                {
                    return this.Segment.Length;
                }
            }
            return base.GetFieldInitializeInputOffset();
        }

        protected override Size GetPreferredInnerRectangleSize()
        {
            // Only Unfixed, visible fields measure themselves here. The display text is padded
            // with the prompt character so the width fits a full-length value.
            if (this.Owner != null && this.Owner.FieldsEditMode == FieldsEditMode.Unfixed && this.Visible)
            {
                string text = this.DisplayText.PadRight(this.Segment.MinimumLength, this.Segment.PromptChar);
                // Integer segments pad to their maximum length instead. For example, with a
                // maximum of 2 digits, "5" is measured as "5" followed by one prompt character.
                if (this.Segment is IntegerSegmentEx)
                {
                    text = this.DisplayText.PadRight(this.Segment.MaximumLength, this.Segment.PromptChar);
                }
                else  if (this.Segment is KeyEnumSegment && !((KeyEnumSegment)this.Segment).FixLength)
                {
                    KeyEnumSegment k = this.Segment as KeyEnumSegment;
                    // FixLength is switched on only to read MinimumLength as a fixed-length
                    // segment and is switched back at once.
                    k.FixLength = true;
                    text = DisplayText.PadRight(k.MinimumLength, Segment.PromptChar);
                    k.FixLength = false;
                }
                MeasuredTextSizeCache textMeasure = new MeasuredTextSizeCache(text, this.Font);
                return textMeasure.Size;
            }

            return base.GetPreferredInnerRectangleSize();
        }

        protected virtual Color GetRenderedRecommendedValueForeColor()
        {
            // The recommended color is derived from the rendered foreground color.
            return DrawingHelper.GetRenderedRecommendedValueForeColor(this.GetRenderedForeColor());
        }

        protected override void DrawText(PaintContext paintContext, Rectangle bounds, HorizontalAlignment textHAlign, VerticalAlignment textVAlign, Color foreColor)
        {
            string displayText = this.DisplayText;
            // Empty display text draws nothing.
            if (string.IsNullOrEmpty(displayText))
            {
                return;
            }
            int num = this.SelectionStart;
            int selectionLength = this.SelectionLength;
            if (num < 0)
            {
                num = 0;
            }
            Size measuredTextSize = this.MeasuredTextSize;
            int left = 0;
            int top = 0;
            // Alignment offsets apply only when the bounds exceed the measured text; otherwise the
            // text starts at the top-left of the bounds. For example, with width 100 and text 60,
            // Center gives left 20 and Right gives 40.
            if (bounds.Width > measuredTextSize.Width)
            {
                switch (textHAlign)
                {
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
                        left = (bounds.Width - measuredTextSize.Width) / 2;
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
                        left = bounds.Width - measuredTextSize.Width;
                        break;
                }
            }
            if (bounds.Height > measuredTextSize.Height)
            {
                switch (textVAlign)
                {
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Top:
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
                        top = bounds.Height - measuredTextSize.Height;
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
                        top = (bounds.Height - measuredTextSize.Height) / 2;
                        break;
                }
            }
            DeviceContext graphics = paintContext.GdiGraphics.DeviceContext;
            // Text is drawn with a transparent background, and the previous mode is restored at
            // the end.
            BackgroundMode previousMode = graphics.SetBackgroundMode(BackgroundMode.Transparent);

            if (this.ShowRecommendedValue)
            {
                // A selection that reaches the end of the real text is stretched over the
                // recommended tail. For example, with Text length 1, display length 2, start 0 and
                // length 1, the length becomes 2.
                if (selectionLength > 0)
                {
                    string text = this.Text;
                    if (text.Length < displayText.Length && num + selectionLength >= text.Length)
                    {
                        selectionLength = selectionLength + displayText.Length - text.Length;
                    }
                }
                // In Unfixed mode, typed characters lead. The first CurrentLength characters are
                // drawn normally and the remainder is drawn as the recommended part.
                if (this.Owner.FieldsEditMode == FieldsEditMode.Unfixed)
                {
                    int num2 = Math.Max(0, this.Segment.CurrentLength);
                    string str = displayText.Substring(0, num2);
                    string text2 = displayText.Substring(num2);
                    if (!string.IsNullOrEmpty(str))
                    {
                        // The selection is clipped to the typed head.
                        int num3 = Math.Min(num, str.Length);
                        int num4 = Math.Min(num + selectionLength, str.Length);
                        int num5 = 0;
                        SafeFontHandle safeFont = new SafeFontHandle(this.Font);
                        IntPtr prevObject = graphics.SelectObject(safeFont.Handle);
                        Color oldColor = graphics.SetForegroundColor(foreColor);
                        TextRenderHelper.DrawStringSingleLine(str, graphics, new Point(bounds.Left + left + num5, bounds.Top + top), num3, num4 - num3, !base.IsHideSelection, !this.Enabled, new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
                        graphics.SetForegroundColor(oldColor);
                        graphics.SelectObject(prevObject);
                        safeFont.Dispose();
                    }

                    if (!string.IsNullOrEmpty(text2))
                    {
                        // The selection is shifted into tail coordinates, and the tail is drawn
                        // starting at the measured width of the head.
                        int num6 = Math.Max(0, num - str.Length);
                        int num7 = Math.Max(0, (num + selectionLength) - str.Length);
                        int x = string.IsNullOrEmpty(str) ? 0 : new MeasuredTextSizeCache(str, this.Font).Size.Width;
                        using Font createdFont = this.Font.Underline ? null : FontHelper.CreateFont(this.Font, this.Font.Style | FontStyle.Underline);
                        Font font = createdFont ?? this.Font;
                        SafeFontHandle safeFont = new SafeFontHandle(font);
                        IntPtr prevObject = graphics.SelectObject(safeFont.Handle);
                        Color oldColor = graphics.SetForegroundColor(GetRenderedRecommendedValueForeColor());
                        TextRenderHelper.DrawStringSingleLine(text2, graphics, new Point(bounds.Left + left + x, bounds.Top + top), num6, num7 - num6, !base.IsHideSelection, true, new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
                        graphics.SetForegroundColor(oldColor);
                        graphics.SelectObject(prevObject);
                        safeFont.Dispose();
                    }
                }
                else
                {
                    // In the other modes, typed characters trail. For example, with display length
                    // 4 and CurrentLength 1, the first 3 characters are drawn as the recommended
                    // part and the last 1 normally.
                    int num2 = Math.Max(0, displayText.Length - this.Segment.CurrentLength);
                    string text2 = displayText.Substring(num2);
                    string str = displayText.Substring(0, num2);
                    if (!string.IsNullOrEmpty(str))
                    {
                        int num3 = Math.Min(num, str.Length);
                        int num4 = Math.Min(num + selectionLength, str.Length);
                        int num5 = 0;
                        using Font createdFont = this.Font.Underline ? null : FontHelper.CreateFont(this.Font, this.Font.Style | FontStyle.Underline);
                        Font font = createdFont ?? this.Font;
                        SafeFontHandle safeFont = new SafeFontHandle(font);
                        IntPtr prevObject = graphics.SelectObject(safeFont.Handle);
                        Color oldColor = graphics.SetForegroundColor(GetRenderedRecommendedValueForeColor());
                        TextRenderHelper.DrawStringSingleLine(str, graphics, new Point(bounds.Left + left + num5, bounds.Top + top), num3, num4 - num3, !base.IsHideSelection, true, new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
                        graphics.SetForegroundColor(oldColor);
                        graphics.SelectObject(prevObject);
                        safeFont.Dispose();
                    }

                    if (!string.IsNullOrEmpty(text2))
                    {
                        int num6 = Math.Max(0, num - str.Length);
                        int num7 = Math.Max(0, (num + selectionLength) - str.Length);
                        int x = string.IsNullOrEmpty(str) ? 0 : new MeasuredTextSizeCache(str, this.Font).Size.Width;
                        SafeFontHandle safeFont = new SafeFontHandle(this.Font);
                        IntPtr prevObject = graphics.SelectObject(safeFont.Handle);
                        Color oldColor = graphics.SetForegroundColor(foreColor);
                        TextRenderHelper.DrawStringSingleLine(text2, graphics, new Point(bounds.Left + left + x, bounds.Top + top), num6, num7 - num6, !base.IsHideSelection, !this.Enabled, new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
                        graphics.SetForegroundColor(oldColor);
                        graphics.SelectObject(prevObject);
                        safeFont.Dispose();
                    }
                }
            }
            else
            {
                // Without a recommended value, the whole display text is drawn in one pass with
                // the selection as given.
                SafeFontHandle safeFont = new SafeFontHandle(this.Font);
                IntPtr prevObject = graphics.SelectObject(safeFont.Handle);
                Color oldColor = graphics.SetForegroundColor(foreColor);
                TextRenderHelper.DrawStringSingleLine(displayText, graphics, new Point(bounds.Left + left, bounds.Top + top), num, selectionLength, !base.IsHideSelection, !this.Enabled, new TabSizeInPixelCache(this.Font).TabSizeInPixel, measuredTextSize.Height);
                graphics.SetForegroundColor(oldColor);
                graphics.SelectObject(prevObject);
                safeFont.Dispose();
            }
            graphics.SetBackgroundMode(previousMode);
        }

        #region ISpinable

        public int SpinIncrement
        {
            get 
            {
                // An explicit increment wins, then the owner's Spin.Increment, then 1 when there
                // is no owner.
                if (this._spinIncrement.HasValue)
                {
                    return this._spinIncrement.Value;
                }
                if (this.Owner != null)
                {
                    return this.Owner.Spin.Increment;
                }
                return 1;
            }
            set
            {
                // Limited to the range of a short, inclusive at both ends.
                if (value < short.MinValue || value > short.MaxValue)
                {
                    throw new ArgumentOutOfRangeException("SpinIncrement", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement", value.ToString(System.Globalization.CultureInfo.CurrentCulture), short.MinValue, short.MaxValue));
                }
                this._spinIncrement = value;
            }
        }

        #region public

        public void SpinDown()
        {
            this.SpinDown(this.SpinIncrement);
        }

        public void SpinDown(int increment)
        {
            // Does nothing without an owner, on a read-only owner, or for an increment of 0. The
            // owner performs the spin inside an executor action, with false meaning downward.
            if (this.Owner == null || this.Owner.ReadOnly || increment == 0)
            {
                return;
            }
            if (this.SegmentsActionExecutor != null)
            {
                this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                {
                    this.Owner.PerformSpinByField(this, increment, false);
                }, false, true, true);
            }
        }

        public void SpinUp()
        {
            this.SpinUp(this.SpinIncrement);
        }

        public void SpinUp(int increment)
        {
            // Same guards as SpinDown; true asks the owner to spin upward.
            if (this.Owner == null || this.Owner.ReadOnly || increment == 0)
            {
                return;
            }
            if (this.SegmentsActionExecutor != null)
            {
                this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                {
                    this.Owner.PerformSpinByField(this, increment, true);
                }, false, true, true);
            }
        }

        #endregion

        /// <summary>
        /// The owner calls back through this after PerformSpinByField; without an owner it is
        /// ignored.
        /// </summary>
        void ISpinable.Spin(int increment, bool wrap)
        {
            if (this.Owner != null)
            {
                this.ProcessSpin(increment, wrap);
            }
        }

        /// <summary>
        /// A zero increment is ignored. The entity applies the increment itself and decides how
        /// wrap affects it.
        /// </summary>
        protected virtual void ProcessSpin(int increment, bool wrap)
        {
            if (increment == 0)
            {
                return;
            }

            if (this.DateTimeEntity != null)
            {
                this.DateTimeEntity.PerformValueSpin(increment, wrap);
            }
        }
        
        /// <summary>
        /// The increment is serialized only when explicitly set; ResetSpinIncrement returns it to
        /// inheriting the owner's value.
        /// </summary>
        internal bool ShouldSerializeSpinIncrement()
        {
            return this._spinIncrement != null;
        }

        internal void ResetSpinIncrement()
        {
            this._spinIncrement = null;
        }
        #endregion
    }
}
