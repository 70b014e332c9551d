/*
 * Provides an abstract text field that sits inside a FieldsEditor owner and wraps one text segment
 * from the owner's SegmentsActionExecutor. Assigning Owner detaches the field from the old owner's
 * child and segment lists and inserts it at its Fields index in the new owner, which keeps the
 * visual order and the segment order aligned. Colors, font and edit mode fall back to the owner
 * when they are not set locally. Text and prompt-char changes go through the executor when one
 * exists. Layout starts from the measured display text and adds Padding and Margin, and painting,
 * caret placement and hit testing all use the same alignment offsets inside InnerRectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Win.Spread.InputMan.CellType;
using Gdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using Padding = System.Windows.Forms.Padding;

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;
    /// <summary>
    /// Subclasses supply Segment and IsInputable. Text, PromptChar, InputStatus, the selection
    /// members and the length bounds all read through Segment, so it has to be non-null before any
    /// of them is used.
    /// </summary>
    internal abstract class Field : View, Win.Text.ITextLayout, IVisual, IArrangedElement, ICloneable, IField
    {
        /// <summary>
        /// 属性 (FlagSet)。
        /// </summary>
        internal FlagSet Attributes;

        /// <summary>
        /// Defaults to Transparent, and the setter stores Empty as Transparent, so OnPaint skips
        /// the background fill until a real color is set.
        /// </summary>
        private Color _backColor = Color.Transparent;
        /// <summary>
        /// Empty means the color is inherited: ForeColor then reads the owner's color or the
        /// WinForms default, and ShouldSerializeForeColor reports false.
        /// </summary>
        private Color _foreColor = Color.Empty;
        /// <summary>
        /// Margin lies outside the field. IArrangedElement.Bounds removes it from the slot it is
        /// given, and IArrangedElement.GetPreferredSize adds it back.
        /// </summary>
        private Padding _margin = Padding.Empty;
        /// <summary>
        /// Padding lies inside the field. InnerRectangle removes it to get the area where text is
        /// drawn.
        /// </summary>
        private Padding _padding = Padding.Empty;
        /// <summary>
        /// Only the Owner setter changes this field, so the detach and attach hooks always run as a
        /// pair around the change.
        /// </summary>
        private FieldsEditor _owner;
        /// <summary>
        /// Null means the font is inherited from the owner, or from the WinForms default font when
        /// there is no owner.
        /// </summary>
        private Font _font;

        public Field()
        {
        }

        /// <summary>
        /// Detaching happens only on explicit disposal, not on the finalizer path. It removes this
        /// field's segment and child entry from the owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Owner != null)
                    OnOwnerDetach();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 取得或設定正在編輯欄位的所屬元件。
        /// </summary>
        internal virtual FieldsEditor Owner
        {
            get { return _owner; }
            set
            {
                // Assigning the same reference again does nothing, so the segment is not removed
                // and reinserted. Detach runs while _owner still holds the old owner, and attach
                // runs after _owner holds the new one.
                if (ReferenceEquals(_owner, value) == false)
                {
                    OnOwnerDetach();
                    _owner = value;
                    OnOwnerAttach();
                }
            }
        }

        internal Win.Text.SegmentsActionExecutor SegmentsActionExecutor
        {
            // Null whenever there is no owner. PromptChar, Text, ResetPromptChar and InternalFocus
            // test it to choose between an executor action and a direct segment edit.
            get { return (Owner == null) ? null : Owner.SegmentsActionExecutor; }
        }

        internal virtual int SegmentIndex
        {
            get
            {
                // Returns -1 when the field is unattached or has no segment. Otherwise it returns
                // the position of this field's segment in the executor's segment list.
                if (Owner == null || Segment == null)
                    return -1;
                return Owner.SegmentsActionExecutor.Segments.Children.IndexOf(Segment);
            }
        }

        /// <summary>
        /// The text, prompt char, status, length bounds and selection of this field all come from
        /// this segment.
        /// </summary>
        internal abstract Win.Text.ISegment Segment { get; }

        [Browsable(false)]
        public EditMode EditMode
        {
            // A field without an owner reports Insert mode.
            get { return (Owner == null) ? EditMode.Insert : Owner.EditMode; }
        }

        [DefaultValue(typeof(Color), "Transparent")]
        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor != value)
                {
                    // Because Empty is stored as Transparent, reading BackColor right after
                    // setting Empty returns Transparent.
                    _backColor = (value == Color.Empty) ? Color.Transparent : value;
                    this.Refresh();
                }
            }
        }

        public Color ForeColor
        {
            get
            {
                // Resolution order is the field's own color, then the owner's ForeColor, then the
                // WinForms default color.
                if (_foreColor == Color.Empty)
                {
                    if (Owner != null)
                        return Owner.ForeColor;
                    else
                        return System.Windows.Forms.Control.DefaultForeColor;
                }
                else
                    return _foreColor;
            }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    // When the field is attached, the whole owner repaints; otherwise only this
                    // view repaints.
                    if (Owner != null)
                        Owner.Refresh();
                    else
                        this.Refresh();
                }
            }
        }

        public Font Font
        {
            get
            {
                // Resolution order is the field's own font, then the owner's Font, then the
                // WinForms default font.
                if (_font == null)
                {
                    if (Owner != null)
                        return Owner.Font;
                    else
                        return System.Windows.Forms.Control.DefaultFont;
                }
                else
                    return _font;
            }
            set
            {
                if (_font != value)
                {
                    // After storing the font, OnFontChanged triggers the owner's relayout, and
                    // UpdateCaret moves the caret only if this field is the active one.
                    _font = value;
                    OnFontChanged(EventArgs.Empty);
                    this.UpdateCaret();
                }
            }
        }

        protected bool IsHideSelection
        {
            // Selection is hidden only when the field is attached, the owner has HideSelection
            // set, and keyboard focus is not in the container. DrawText and OnPaint use this to
            // drop the highlight.
            get { return (Owner != null && Owner.HideSelection && Container.Keyboard.Focused == false); }
        }

        internal bool Enabled
        {
            // An unattached field always counts as enabled.
            get { return (Owner == null) || Owner.Enabled; }
        }

        internal abstract bool IsInputable { get; }

        internal virtual Color DisabledForeColor
        {
            // Without an owner, the disabled, read-only and active colors all collapse to
            // ForeColor, so GetRenderedForeColor shows no state change.
            get { return (Owner == null) ? ForeColor : Owner.DisabledForeColor; }
        }

        internal virtual Color ReadOnlyForeColor
        {
            get { return (Owner == null) ? ForeColor : Owner.ReadOnlyForeColor; }
        }

        internal virtual Color ActiveForeColor
        {
            get { return (Owner == null) ? ForeColor : Owner.ActiveForeColor; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(30, 20); }
        }

        internal virtual Size MeasuredTextSize
        {
            get { return MeasuredTextSizeCache.Size; }
        }

        internal Win.Views.Drawing.MeasuredTextSizeCache MeasuredTextSizeCache
        {
            // A new cache object is built from MeasuredText and the current Font on every read.
            // The alignment code reads MeasuredTextSize several times in a single call.
            get { return new Win.Views.Drawing.MeasuredTextSizeCache(MeasuredText, this.Font); }
        }

        internal virtual string MeasuredText
        {
            // Subclasses can measure different text than they display. By default both are the
            // segment text.
            get { return DisplayText; }
        }

        /// <summary>
        /// アイテムの表示を、アイテムの外周に沿って囲む空白領域を取得または設定します。
        /// </summary>
        public Padding Margin
        {
            get { return _margin; }
            set
            {
                // The value passes through CharMaskEditor.ClampNegativePaddingToZero before the
                // comparison, so the stored margin is the normalised one, and a value equal after
                // normalising triggers no layout.
                value = CharMaskEditor.ClampNegativePaddingToZero(value);
                if (_margin != value)
                {
                    _margin = value;
                    if (Owner != null)
                    {
                        // The owner's preferred size is marked as changed before layout runs, and
                        // the repaint comes last.
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        Owner.Refresh();
                    }
                }
            }
        }

        public Padding Padding
        {
            get { return _padding; }
            set
            {
                value = CharMaskEditor.ClampNegativePaddingToZero(value);
                if (_padding != value)
                {
                    _padding = value;
                    if (Owner != null)
                    {
                        Owner.NotifyPreferredSizeChanged();
                        Owner.PerformLayout();
                        // Padding moves the text inside the field, so the caret is repositioned
                        // after layout and before the repaint. Without an owner nothing is relaid
                        // out or repainted.
                        this.UpdateCaret();
                        Owner.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Left and top are the defaults. DrawText, the caret offsets and hit testing all read
        /// these overridable values, so subclasses change alignment in one place.
        /// </summary>
        protected virtual HorizontalAlignment TextHAlign
        {
            get { return HorizontalAlignment.Left; }
        }

        protected virtual VerticalAlignment TextVAlign
        {
            get { return VerticalAlignment.Top; }
        }

        protected virtual Rectangle InnerRectangle
        {
            get
            {
                // The rectangle is the client area minus Padding. If the padding is larger than
                // the client area, width and height are clamped to 0 instead of going negative.
                Rectangle rect = Alignmentor.DeflateRectangle(ClientRectangle, Padding);
                rect.Width = Math.Max(0, rect.Width);
                rect.Height = Math.Max(0, rect.Height);
                return rect;
            }
        }

        public virtual Rectangle ClientRectangle
        {
            // The origin is the field's own top-left corner, so every text coordinate here is
            // local to the field.
            get { return new Rectangle(Point.Empty, this.Size); }
        }

        public override bool Visible
        {
            get
            {
                // In most cases base.Visible decides. When ShowLiterals is not PostNone and this
                // segment is empty, hides its prompt char and is not the first segment, it stays
                // visible only if the previous segment shows its prompt char and DefaultSelector
                // accepts this segment.
                if (Owner == null || Owner.ShowLiterals == ShowLiterals.PostNone)
                    return base.Visible;

                var segment = this.Segment;
                if (segment == null || segment.ShowPromptChar || !String.IsNullOrEmpty(segment.Text))
                    return base.Visible;

                var index = this.SegmentIndex;
                if (index <= 0)
                    return base.Visible;

                // Reads the preceding entry of Owner.Segments, using the index that was found in
                // the executor's segment list.
                var previousField = Owner.Segments.Children[index - 1];
                return previousField.ShowPromptChar && Win.Text.Segments.DefaultSelector.Select(segment) && base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        [
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        Rectangle IArrangedElement.Bounds
        {
            // Width and height come from the margin-inclusive preferred size rather than the
            // current Size, while Location is the current top-left.
            get { return new Rectangle(Location, (this as IArrangedElement).GetPreferredSize(Size.Empty)); }
            set
            {
                // The layout engine hands over a slot that includes the margin, and the margin is
                // removed before storing Location and Size. A margin larger than the slot leaves
                // width or height at 0 rather than negative.
                value = Alignmentor.DeflateRectangle(value, Margin);
                value.Width = Math.Max(0, value.Width);
                value.Height = Math.Max(0, value.Height);
                Location = value.Location;
                Size = value.Size;
            }
        }

        Size IArrangedElement.GetPreferredSize(Size proposedSize)
        {
            Size ret = Alignmentor.InflateRectangle(new Rectangle(Location, GetPreferredSize()), Margin).Size;
            // An invisible field still reports its height but zero width, so it collapses
            // horizontally without changing the height it asks for.
            return Visible ? ret : new Size(0, ret.Height);
        }

        protected Size GetPreferredSize()
        {
            // The preferred size is the inner content size plus Padding. Margin is added only by
            // IArrangedElement.GetPreferredSize.
            Rectangle rect = new Rectangle(Point.Empty, GetPreferredInnerRectangleSize());
            return Alignmentor.InflateRectangle(rect, Padding).Size;
        }

        protected virtual Size GetPreferredInnerRectangleSize()
        {
            return MeasuredTextSize;
        }

        public override Point Location
        {
            get { return base.Location; }
            set
            {
                // Moving the field moves its text, so the caret follows when this field is active.
                // Assigning the same location does nothing.
                if (value != Location)
                {
                    base.Location = value;
                    this.UpdateCaret();
                }
            }
        }

        public char PromptChar
        {
            get { return Segment.PromptChar; }
            set
            {
                // A null character is stored as a space.
                if (value == '\0')
                    value = ' ';

                if (SegmentsActionExecutor != null)
                {
                    // The inherit flag is raised while the assignment runs and cleared afterwards.
                    // The segment therefore ends up marked as having its own prompt char, and
                    // ShouldSerializePromptChar reports true.
                    SegmentsActionExecutor.ExecuteAction((s, oc) => 
                    {
                        ((Win.Text.AbstractSegment)Segment).InheritPromptChar = true;
                        Segment.PromptChar = value;
                        ((Win.Text.AbstractSegment)Segment).InheritPromptChar = false;
                    },
                    false,
                    true,
                    false);
                }
                else
                {
                    ((Win.Text.AbstractSegment)Segment).InheritPromptChar = true;
                    Segment.PromptChar = value;
                    ((Win.Text.AbstractSegment)Segment).InheritPromptChar = false;
                }
            }
        }

        public virtual string Text
        {
            get { return Segment.Text; }
            set
            {
                // Runs only when the value differs and an executor exists. An unattached field
                // ignores text assignments.
                if (value != this.Text && SegmentsActionExecutor != null)
                {
                    SegmentsActionExecutor.ExecuteAction((s, oc) =>
                    {
                        var position = oc.OriginalSelectionEnd;
                        var valueString = value;
                        var result = oc.OperationResult;
                        // An empty string clears the segment. Otherwise SetText takes valueString
                        // by ref and merges its result flags into the operation result.
                        if (valueString.Length == 0)
                        {
                            Segment.Clear();
                        }
                        else
                        {
                            result |= this.Segment.SetText(ref valueString);
                        }
                        // Anything still left in valueString after SetText counts as failure, even
                        // if SetText itself reported success.
                        if (valueString.Length > 0)
                            result |= Win.Text.OperationResult.Fail;
                        var newPosition = position;
                        // On success the caret collapses to this field's initial input offset if
                        // it was inside this field, and otherwise back to where the selection
                        // ended before. On failure the selection is left unchanged.
                        if (result == Win.Text.OperationResult.Success)
                        {
                            if (position.SegmentIndex == this.SegmentIndex)
                            {
                                newPosition = new Win.Text.CharPosition(this.SegmentIndex, GetFieldInitializeInputOffset());
                            }
                            s.Select(newPosition, newPosition, false);
                        }
                        oc.OperationResult = result;
                        // The operation result is recorded first, and then any failure surfaces as
                        // an ArgumentException thrown from inside the action.
                        if (oc.OperationResult != Win.Text.OperationResult.Success)
                            ThrowArgumentException();
                    },
                    true,
                    true);
                }
            }
        }

        public virtual string DisplayText
        {
            // By default the displayed text is the segment text, and subclasses can override it to
            // show something else.
            get { return this.Text; }
        }

        static void ThrowArgumentException()
        {
            throw new ArgumentException("Text is invalid.");
        }

        /// <summary>
        /// 現在の入力状態 (Full, Part, Empty) を取得します。
        /// </summary>
        [Browsable(false)]
        public InputStatus InputStatus
        {
            get
            {
                // Maps the segment status one to one. Any other value throws
                // InvalidEnumArgumentException.
                switch (Segment.Status)
                {
                    case Win.Text.SegmentStatus.Full:
                        return InputStatus.Full;
                    case Win.Text.SegmentStatus.Part:
                        return InputStatus.Part;
                    case Win.Text.SegmentStatus.Empty:
                        return InputStatus.Empty;
                    default:
                        throw new InvalidEnumArgumentException("Segment.Status", (int) Segment.Status, typeof (Win.Text.SegmentStatus));
                }
            }
        }

        public int SelectionStart
        {
            // The segment selection may run backwards, so Min and Abs normalise it. For example,
            // start 5 and end 2 give SelectionStart 2 and SelectionLength 3.
            get { return Math.Min(Segment.SelectionStart, Segment.SelectionEnd); }
        }

        public int SelectionLength
        {
            get { return Math.Abs(Segment.SelectionEnd - Segment.SelectionStart); }
        }

        protected virtual bool OverWrite
        {
            // Overwrite mode applies only when the field is attached and the owner has OverWrite
            // set.
            get { return (Owner != null && Owner.OverWrite); }
        }

        protected virtual void OnOwnerAttach()
        {
            if (_owner != null)
            {
                // The field's index in Fields decides where it goes in the owner's Children and
                // where its segment is inserted, so those lists follow the same order.
                var i = _owner.Fields.IndexOf(this);
                _owner.Children.Add(this);
                _owner.Children[(IElement)this] = i;
                var children = _owner.SegmentsActionExecutor.Segments.Children;
                // A locked segment list is unlocked only for the insert and locked again
                // afterwards, so it keeps the lock state it was found in.
                var isLocked = children.IsLocked;
                if (isLocked)
                    children.Unlock();
                children.Insert(i, Segment);
                if (isLocked)
                    children.Lock();
            }
            if (ShouldSerializeFont() == false)
                this.Font = null;
        }

        protected virtual void OnOwnerDetach()
        {
            if (_owner != null)
            {
                var children = _owner.SegmentsActionExecutor.Segments.Children;
                var isLocked = children.IsLocked;
                if (isLocked)
                    children.Unlock();
                // The segment is looked up by reference rather than through SegmentIndex, and
                // nothing is removed if it is not found.
                var index = _owner.SegmentsActionExecutor.Segments.Children.IndexOf(this.Segment);
                if (index >= 0)
                    _owner.SegmentsActionExecutor.Segments.Children.RemoveAt(index);
                if (isLocked)
                    children.Lock();
                // The child entry is removed after the segment, which reverses the attach order.
                _owner.Children.Remove(this);
            }
            if (ShouldSerializeFont() == false)
                this.Font = null;
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (Owner != null)
                Owner.NotifyFieldPropertyChanged(new FieldPropertyChangedEventArgs(this, args.PropertyName));
        }

        internal void OnParentFontChanged(EventArgs e)
        {
            // Only a field that inherits its font reacts to a parent font change. An explicit font
            // stays as it is.
            if (_font == null)
                OnFontChanged(e);
        }

        protected virtual void OnFontChanged(EventArgs e)
        {
            // A font change alters the measured text size, so the owner recomputes its preferred
            // size, relays out and repaints.
            if (Owner != null)
            {
                Owner.NotifyPreferredSizeChanged();
                Owner.PerformLayout();
                Owner.Refresh();
            }
            else
            {
                Refresh();
            }
        }

        internal void UpdateCaret()
        {
            // Only the active field drives the caret, so changes in other fields leave the caret
            // alone.
            if (Owner != null && Owner.ActiveField == this)
                Owner.UpdateCaret();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle clientRect = this.ClientRectangle;
            Color bgColor = GetRenderedBackColor();
            // GDI fills ignore alpha, so a partly transparent color is first filled into an
            // offscreen bitmap and then alpha-blended onto the target using the color's alpha. For
            // example, alpha 128 blends the fill at about half strength.
            if (bgColor != Color.Transparent && bgColor != Color.Empty && bgColor.A < 255)
            {
                // A zero-size area is skipped because a Bitmap cannot be created with zero width
                // or height.
                if (clientRect.Width > 0 && clientRect.Height > 0)
                {
                    using (Gdi.SolidBrush brush = new Gdi.SolidBrush(bgColor))
                    {
                        Bitmap image = new Bitmap(clientRect.Width, clientRect.Height);
                        {
                            using (Gdi.DeviceContexts.ImageDeviceContext context = new Gdi.DeviceContexts.ImageDeviceContext(image))
                            {
                                context.FillRectangle(brush.Handle, clientRect);
                                e.Context.GdiGraphics.DeviceContext.AlphaBlend(context, clientRect, new Rectangle(Point.Empty, clientRect.Size), brush.Color.A);
                            }
                            image.Dispose();
                        }
                    }
                }
            }
            else if (bgColor != Color.Transparent)
            {
                // Opaque colors are filled directly with a GDI brush.
                using (var backBrush = new Gdi.SolidBrush(bgColor))
                {
                    e.Context.GdiGraphics.FillRectangle(backBrush, clientRect);
                }
            }

            // 現在位置にテキストを描画。
            DrawText(e.Context, this.InnerRectangle, TextHAlign, TextVAlign, GetRenderedForeColor());

            // 斜体テキストのすり抜け対応
            if (this.Owner != null)
            {
                // Walks back to the nearest earlier field with positive width. The walk stops at
                // the first field, which is used even if its width is zero.
                int prevFieldIndex = this.Owner.Fields.IndexOf(this);
                if (prevFieldIndex > 0 && this.Width > 0)
                {
                    var prevField = this.Owner.Fields[--prevFieldIndex];
                    while (prevFieldIndex > 0 && prevField.Width <= 0)
                        prevField = this.Owner.Fields[--prevFieldIndex];

                    // When that field's font is italic, its text is drawn again inside this field,
                    // clipped to this field's client area. This repaints the part of the leaning
                    // glyphs that this field's background covered.
                    if (prevField.Font.Italic)
                    {
                        var fg = prevField.GetRenderedForeColor();
                        // The redraw switches to the highlight text color when this field shows a
                        // selection that starts at offset 0.
                        if (!IsHideSelection && SelectionLength != 0 && SelectionStart == 0)
                            fg = SystemColors.HighlightText;

                        var rect = prevField.InnerRectangle;
                        // The previous field's origin is converted to container coordinates and
                        // then into this field's local space, so its text rectangle lines up here.
                        var pos = prevField.PointVisualToContainer(Point.Empty);
                        pos = this.PointContainerToVisual(pos);
                        rect.Offset(pos);

                        // The current clip region is saved, narrowed to this client area for the
                        // redraw, then restored, and the saved region handle is deleted.
                        var ext = e.Context.GdiGraphics.DeviceContext.ClippingRegion;
                        e.Context.GdiGraphics.DeviceContext.Clip(clientRect, System.Drawing.Drawing2D.CombineMode.Intersect);
                        prevField.DrawText(e.Context, rect, prevField.TextHAlign, prevField.TextVAlign, fg);
                        e.Context.GdiGraphics.DeviceContext.ClippingRegion = ext;
                        Gdi.DeviceContexts.DeviceContext.DeleteObject(ext);
                    }
                }
            }

            // Base painting runs after the background, the text and the italic overlap have been
            // drawn.
            base.OnPaint(e);
        }

        protected virtual void DrawText(PaintContext paintContext, Rectangle bounds, HorizontalAlignment textHAlign, VerticalAlignment textVAlign, Color foreColor)
        {
            // Empty text draws nothing at all, including no selection highlight.
            string str = DisplayText;
            if (String.IsNullOrEmpty(str))
                return;

            int selectionStart = SelectionStart;
            int selectionLength = SelectionLength;
            if (selectionStart < 0)
                selectionStart = 0;

            Size textSize = MeasuredTextSize;
            int offsetX = 0, offsetY = 0;
            // Alignment offsets apply only when the bounds are larger than the text; otherwise the
            // text starts at the top-left. For example, bounds width 100 and text width 40 give
            // offsetX 30 for Center and 60 for Right.
            if (bounds.Width > textSize.Width)
            {
                switch (textHAlign)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Center:
                        offsetX = (bounds.Width - textSize.Width) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        offsetX = bounds.Width - textSize.Width;
                        break;
                }
            }
            if (bounds.Height > textSize.Height)
            {
                switch (textVAlign)
                {
                    case VerticalAlignment.Top:
                        break;
                    case VerticalAlignment.Middle:
                        offsetY = (bounds.Height - textSize.Height) / 2;
                        break;
                    case VerticalAlignment.Bottom:
                        offsetY = bounds.Height - textSize.Height;
                        break;
                }
            }

            Gdi.DeviceContexts.DeviceContext dc = paintContext.GdiGraphics.DeviceContext;

            // A font handle is selected into the device context for the draw. The previous
            // background mode, color and font are then restored in reverse order, and the handle
            // is disposed.
            var safeHandle = new Win.Views.Drawing.SafeFontHandle(this.Font);
            var oldFont = dc.SelectObject(safeHandle.Handle);
            var oldForeColor = dc.SetForegroundColor(foreColor);
            var oldBgMode = dc.SetBackgroundMode(Gdi.DeviceContexts.BackgroundMode.Transparent);
            // Draws a single line with the selection range highlighted unless selection is hidden,
            // uses disabled rendering when the field is not enabled, and takes the tab width from
            // the current font.
            Drawing.TextRenderHelper.DrawStringSingleLine(str, dc, new Point(bounds.Left + offsetX, bounds.Top + offsetY), selectionStart, selectionLength, !IsHideSelection, !Enabled, new Drawing.TabSizeInPixelCache(this.Font).TabSizeInPixel, textSize.Height);
            dc.SetBackgroundMode(oldBgMode);
            dc.SetForegroundColor(oldForeColor);
            dc.SelectObject(oldFont);
            safeHandle.Dispose();
        }

        protected virtual Color GetRenderedBackColor()
        {
            return this.BackColor;
        }

        protected virtual Color GetRenderedForeColor()
        {
            Color foreColor = this.ForeColor;
            // Priority is the disabled color when disabled. Otherwise, when there is no explicit
            // ForeColor and the field is attached, the active color while the owner has focus,
            // else the read-only color when the owner is read-only. Empty state colors are
            // ignored.
            if (Enabled == false)
                foreColor = DisabledForeColor;
            else if (ShouldSerializeForeColor() == false && Owner != null)
            {
                if (Owner.ContainsFocus && ActiveForeColor != Color.Empty)
                    foreColor = ActiveForeColor;
                else if (Owner.ReadOnly && ReadOnlyForeColor != Color.Empty)
                    foreColor = ReadOnlyForeColor;
            }
            // The Win32 round trip drops alpha, so Transparent becomes an opaque color with the
            // same RGB, which GDI text output can use.
            if (foreColor == Color.Transparent)
                return ColorTranslator.FromWin32(ColorTranslator.ToWin32(foreColor));
            else
                return foreColor;
        }

        public virtual int CharPositionToX(int charPosition)
        {
            // The text offset plus the alignment offset inside InnerRectangle gives a field-local
            // x. XToCharPosition subtracts the same offset before hit testing, so the two methods
            // mirror each other.
            int x = CharPositionToXOffset(charPosition);
            return x + GetShowTextPositionXOffset();
        }

        public virtual int XToCharPosition(int xPosition)
        {
            xPosition -= GetShowTextPositionXOffset();
            return XOffsetToCharPosition(xPosition);
        }

        internal int GetShowTextPostionYOffset()
        {
            Rectangle br = InnerRectangle;
            int trueTop = 0;
            // Uses the same alignment rules as DrawText, where a shift by one equals halving for
            // this non-negative difference. For example, inner top 2, inner height 20, text height
            // 14 and Middle give 2 + 3 = 5.
            if (br.Height > MeasuredTextSize.Height)
            {
                switch (TextVAlign)
                {
                    case VerticalAlignment.Top:
                        break;
                    case VerticalAlignment.Middle:
                        trueTop = (br.Height - MeasuredTextSize.Height) >> 1;
                        break;
                    case VerticalAlignment.Bottom:
                        trueTop = br.Height - MeasuredTextSize.Height;
                        break;
                }
            }
            return br.Top + trueTop;
        }

        internal int GetShowTextPositionXOffset()
        {
            // Horizontal counterpart of the method above. For example, inner left 2, width 50,
            // text width 30 and Right give 20 + 2 = 22.
            Rectangle br = InnerRectangle;
            int trueLeft = 0;
            if (br.Width > MeasuredTextSize.Width)
            {
                switch (TextHAlign)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Center:
                        trueLeft = (br.Width - MeasuredTextSize.Width) >> 1;
                        break;
                    case HorizontalAlignment.Right:
                        trueLeft = br.Width - MeasuredTextSize.Width;
                        break;
                }
            }
            return trueLeft + br.Left;
        }

        /// <summary>
        /// 指定したコントロール内の共通の座標空間から
        /// InputMan コントロール空間へ座標を変換します。
        /// </summary>
        public System.Drawing.Point PointContainerToField(Point point)
        {
            // Public wrappers over the View coordinate conversions, exposed under field-oriented
            // names.
            return PointContainerToVisual(point);
        }

        /// <summary>
        /// 指定した Visual から共通の座標空間内の座標へ座標を変換します。
        /// </summary>
        public System.Drawing.Point PointFieldToContainer(Point point)
        {
            return PointVisualToContainer(point);
        }

        internal virtual Rectangle GetCaretRectangle()
        {
            // pos starts at the segment selection end and may be moved by PickUpCharStop to a
            // character stop. posLeft keeps the unmoved value, with negatives clamped to 0, so the
            // two can be compared later.
            int pos = Segment.SelectionEnd;
            int posLeft = pos < 0 ? 0 : pos;
            Win.Views.Documents.TextHelper.PickUpCharStop(DisplayText, ref pos, false);
            // The caret point comes from ITextLayout.CharPositionToPoint, so Padding and alignment
            // are already included.
            Point caretPoint = this.Query<Win.Text.ITextLayout>().CharPositionToPoint(new Win.Text.CharPosition(SegmentIndex, pos));
            int posX = caretPoint.X;
            int width = 1;
            // The caret is as tall as the measured text and 1 pixel wide, unless overwrite mode
            // widens it below.
            int height = MeasuredTextSize.Height;

            // In overwrite mode with no selection in the field or the owner, and the caret before
            // the end of the text, the caret widens to cover the next character.
            if (OverWrite && SelectionLength == 0 && Segment.SelectionEnd < DisplayText.Length)
            {
                if (Owner != null)
                {
                    if (Owner.SelectionLength == 0)
                    {
                        // If the caret already sat on a character stop, the width runs to the
                        // following stop. Otherwise the caret is inside a text element, and the
                        // whole element span from PickupTextElement is covered, starting at the
                        // element's left edge.
                        if (posLeft == pos)
                        {
                            int rightPos = pos + 1;
                            Win.Views.Documents.TextHelper.PickUpCharStop(DisplayText, ref rightPos, false);
                            int rightPosX = this.Query<Win.Text.ITextLayout>().CharPositionToPoint(new Win.Text.CharPosition(SegmentIndex, rightPos)).X;
                            width = rightPosX - posX;
                        }
                        else
                        {
                            int lower, length;
                            string str;
                            Win.Views.Documents.TextHelper.PickupTextElement(DisplayText, posLeft, out lower, out length, out str);
                            posX = this.Query<Win.Text.ITextLayout>().CharPositionToPoint(new Win.Text.CharPosition(SegmentIndex, lower)).X;
                            int rightPosX = this.Query<Win.Text.ITextLayout>().CharPositionToPoint(new Win.Text.CharPosition(SegmentIndex, lower + length)).X;
                            width = rightPosX - posX;
                        }
                    }
                }
            }

            return new Rectangle(posX, caretPoint.Y, width, height);
        }

        /// <summary>
        /// Designer serialization hooks. Font and fore color are persisted only when set locally,
        /// and the Reset methods return them to inheritance.
        /// </summary>
        internal bool ShouldSerializeFont()
        {
            return _font != null;
        }

        internal void ResetFont()
        {
            // Clearing an explicit font raises OnFontChanged so the inherited font takes effect in
            // layout.
            this.Font = null;
        }

        internal bool ShouldSerializeForeColor()
        {
            return _foreColor != Color.Empty;
        }

        internal void ResetForeColor()
        {
            ForeColor = Color.Empty;
        }

        internal bool ShouldSerializePromptChar()
        {
            // The prompt char is persisted only when the segment does not inherit it.
            return !((Win.Text.AbstractSegment)Segment).InheritPromptChar;
        }

        internal void ResetPromptChar()
        {
            if (SegmentsActionExecutor != null)
            {
                // Marks the segment as inheriting and copies the prompt char from the executor's
                // segments. Without an executor only the flag is set, and the current character
                // stays.
                SegmentsActionExecutor.ExecuteAction((s, oc) =>
                {
                    ((Win.Text.AbstractSegment)Segment).InheritPromptChar = true;
                    Segment.PromptChar = s.PromptChar;
                },
                false,
                true,
                false);
            }
            else
            {
                ((Win.Text.AbstractSegment)Segment).InheritPromptChar = true;
            }
        }

        Point Win.Text.ITextLayout.CharPositionToPoint(Win.Text.CharPosition charPosition)
        {
            int x = 0;
            // An empty CharPosition maps to x offset 0, the start of the text. The y value is
            // always the aligned text top.
            if (!charPosition.IsEmpty)
                x = CharPositionToXOffset(charPosition.Offset);

            var rect = InnerRectangle;
            int left = 0, top = 0;
            if (rect.Width > MeasuredTextSize.Width)
            {
                switch (TextHAlign)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Center:
                        left = (rect.Width - MeasuredTextSize.Width) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        left = rect.Width - MeasuredTextSize.Width;
                        break;
                }
            }
            if (rect.Height > MeasuredTextSize.Height)
            {
                switch (TextVAlign)
                {
                    case VerticalAlignment.Top:
                        break;
                    case VerticalAlignment.Middle:
                        top = (rect.Height - MeasuredTextSize.Height) / 2;
                        break;
                    case VerticalAlignment.Bottom:
                        top = rect.Height - MeasuredTextSize.Height;
                        break;
                }
            }
            // For example, inner left 2, Right alignment with 10 spare pixels and a character
            // offset of 15 give x = 15 + 2 + 10 = 27.
            return new Point(x + rect.Left + left, rect.Top + top);
        }

        Win.Text.CharPosition Win.Text.ITextLayout.PointToCharPosition(Point point)
        {
            var rect = InnerRectangle;
            int left = 0, top = 0;
            if (rect.Width > MeasuredTextSize.Width)
            {
                switch (TextHAlign)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Center:
                        left = (rect.Width - MeasuredTextSize.Width) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        left = rect.Width - MeasuredTextSize.Width;
                        break;
                }
            }
            if (rect.Height > MeasuredTextSize.Height)
            {
                switch (TextVAlign)
                {
                    case VerticalAlignment.Top:
                        break;
                    case VerticalAlignment.Middle:
                        top = (rect.Height - MeasuredTextSize.Height) / 2;
                        break;
                    case VerticalAlignment.Bottom:
                        top = rect.Height - MeasuredTextSize.Height;
                        break;
                }
            }
            // Removes the same alignment and inner offsets that CharPositionToPoint adds. Only x
            // decides the offset, and the result always carries this field's segment index.
            point.Offset(-left, -top);
            point.Offset(-rect.Left, -rect.Top);
            return new Win.Text.CharPosition(this.SegmentIndex, XOffsetToCharPosition(point.X));
        }

        protected virtual int XOffsetToCharPosition(int xPos)
        {
            // Font and tab width are taken from this.Font on each call, so a font change applies
            // immediately to hit testing.
            return Drawing.TextRenderHelper.XToCharPosition(new Win.Views.Drawing.SafeFontHandle(this.Font), DisplayText, xPos, new Drawing.TabSizeInPixelCache(this.Font).TabSizeInPixel);
        }

        protected virtual int CharPositionToXOffset(int charIndex)
        {
            return Drawing.TextRenderHelper.CharPositionToX(new Win.Views.Drawing.SafeFontHandle(this.Font), DisplayText, charIndex, new Drawing.TabSizeInPixelCache(this.Font).TabSizeInPixel);
        }

        /// <summary>
        /// 現在のオブジェクトに対応するシャロー コピーされた複製を作成します。
        /// </summary>
        /// <returns>現在のインスタンスに類似した新しいオブジェクト。</returns>
        public virtual object Clone()
        {
            // Shallow copy: the clone shares reference fields such as the owner and font, and gets
            // them without running the attach hooks.
            return MemberwiseClone();
        }

        bool IField.IsInputableField
        {
            get { return IsInputable; }
        }

        string IField.Text
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The length bounds come straight from the segment.
        /// </summary>
        int IField.MinimumLength
        {
            get { return Segment.MinimumLength; }
        }

        int IField.MaximumLength
        {
            get { return Segment.MaximumLength; }
        }

        char IField.PromptChar
        {
            get { return PromptChar; }
            set { PromptChar = value; }
        }

        internal bool InternalFocus()
        {
            // Fields hosted in a CosmicalElementContainer never take focus.
            if (Container is CosmicalElementContainer)
                return false;

            // An already active field counts as focused, and its caret is not moved.
            if (Owner.ActiveField == this)
                return true;
                
            if (SegmentsActionExecutor != null)
            {
                // Focus is refused when this segment hides its prompt char and so does the
                // previous one. The first segment is always allowed.
                if (Segment.ShowPromptChar || SegmentIndex <= 0 || SegmentsActionExecutor.Segments.Children[SegmentIndex - 1].ShowPromptChar)
                {
                    // Inside the action, any alternate text is hidden first, and then the caret
                    // collapses to the field's initial input offset.
                    SegmentsActionExecutor.ExecuteAction((s, oc) =>
                    {
                        var segments = s as Win.Text.Segments;
                        if (segments != null && segments.IsShowAlternateText)
                            segments.HideAlternateText();
                        var newPosition = new Win.Text.CharPosition(this.SegmentIndex, GetFieldInitializeInputOffset());
                        s.Select(newPosition, newPosition, false);
                    },
                    false,
                    false);
                }
                else
                    return false;
            }

            // Success means the container's keyboard focus ends up on this field. Without an
            // executor this is the only check made.
            if (Container is CosmicalElementContainer)
                return false;
            else
                return Container.Keyboard.FocusedElement == this;
        }

        protected virtual int GetFieldInitializeInputOffset()
        {
            // The default initial offset is the segment start. The Text setter and InternalFocus
            // use it to place the caret, and subclasses can move it.
            return 0;
        }
    }
}
