/*
 * Shows a mask field whose input is picked from a fixed list of strings held in an EnumSegment,
 * which users step through with spin commands or choose from a drop-down that the owner's
 * FieldDropDownAssistant shares. Changes to items, auto-convert, spinning and drop-down selection
 * are wrapped in SegmentsActionExecutor.ExecuteAction when an executor is attached. Without an
 * executor, some changes go straight to the segment and others do nothing. When no item is
 * selected and the owner allows it, a recommended value is painted in place of the empty entry,
 * and ApplyRecommendedValue commits it. OnOwnerAttach and OnOwnerDetach subscribe and unsubscribe
 * the owner's TextChanged event, which keeps an open drop-down in step with the text.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Win.Text;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Drawing;

namespace GrapeCity.Win.Views
{
    internal class MaskEnumerationField : MaskField, ISpinable, IInternalDropDown, GrapeCity.Win.Spread.InputMan.CellType.Fields.IDropDown
    {
        /// <summary>
        /// The only segment behind this field; items, selection, auto-convert and spinning are all
        /// forwarded to it.
        /// </summary>
        private EnumSegment _segment;
        private bool _autoDropDown;
        /// <summary>
        /// Backs DropDownEnabled; like _autoDropDown, it only changes when there is no owner or the
        /// owner supports field drop-downs.
        /// </summary>
        private bool _dropDownEanbled;
        /// <summary>
        /// This field's own recommended text; ShowRecommendedValue also requires the owner's
        /// RecommendedValue to be non-empty before it is shown.
        /// </summary>
        private string _recommendedValue;
        /// <summary>
        /// Null means no explicit increment, so SpinIncrement falls back to the owner's
        /// Spin.Increment, or 1 without an owner, and ShouldSerializeSpinIncrement reports false.
        /// </summary>
        private int? _spinIncrement;

        /// <summary>
        /// The default list is a single space, which passes the non-empty rule in ValidateItems.
        /// </summary>
        public MaskEnumerationField()
            : this(new string[] { " " })
        {
        }

        public MaskEnumerationField(string[] items)
        {
            // Validation runs before the segment exists, so a null or empty array throws before
            // any segment is built.
            ValidateItems(items);
            _segment = CreateSegment(items);
            // Feeds the segment's initial AutoConvert value back through this field's setter, and
            // both branches of that setter end with InheritAutoConvert set to false.
            _segment.AutoConvert = AutoConvert;
        }

        internal override ISegment Segment
        {
            get { return _segment; }
        }

        public virtual string[] Items
        {
            get { return _segment.Items; }
            set
            {
                // Applies the constructor's rules, so an invalid array throws before the segment
                // or the selection is touched.
                ValidateItems(value);
                SetItemsCore(value);
            }
        }

        public bool AutoConvert
        {
            get { return _segment.AutoConvert; }
            set
            {
                // InheritAutoConvert is raised only around the assignment and then cleared, so a
                // value set here counts as explicit and ShouldSerializeAutoConvert returns true
                // afterwards.
                if (this.SegmentsActionExecutor != null)
                {
                    this.SegmentsActionExecutor.ExecuteAction((segments, context) =>
                    {
                        _segment.InheritAutoConvert = true;
                        _segment.AutoConvert = value;
                        _segment.InheritAutoConvert = false;
                    }, true, false, false, true, false, false);
                }
                else
                {
                    _segment.InheritAutoConvert = true;
                    _segment.AutoConvert = value;
                    _segment.InheritAutoConvert = false;
                }
            }
        }

        internal override bool IsInputable
        {
            get { return true; }
        }

        public override string DisplayText
        {
            get
            {
                // While the hint is active, the painted text is the recommended text rather than
                // the segment's own text, which may be empty.
                if (ShowRecommendedValue)
                    return RecommendedText;
                return base.DisplayText;
            }
        }

        public string RecommendedValue
        {
            get
            {
                return _recommendedValue;
            }
            set
            {
                if (_recommendedValue != value)
                {
                    _recommendedValue = value;
                }
            }
        }

        internal string RecommendedText
        {
            get 
            {
                // The hint is only available while the segment shows prompt characters; otherwise
                // an empty string comes back and DrawText draws nothing.
                if (_segment.ShowPromptChar)
                    return RecommendedValue;
                return string.Empty;
            }
        }

        public bool ShowRecommendedValue
        {
            get 
            {
                // Three conditions must all hold: no item is selected (SelectedIndex is -1), the
                // owner's RecommendedValue is non-empty, and this field's RecommendedValue is
                // non-empty. For example, once item 0 is picked, SelectedIndex is 0 and the hint
                // disappears.
                if (Owner != null && Owner.CanShowRecommendedValue)
                {
                    if (_segment.SelectedIndex != -1)
                        return false;
                    if (string.IsNullOrEmpty(Owner.RecommendedValue))
                        return false;
                    if (string.IsNullOrEmpty(RecommendedValue))
                        return false;
                    return true;
                }
                return false;
            }
        }

        public override string GetUserInputString()
        {
            return _segment.GetUserInputString();
        }

        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();
            if (Owner != null)
            {
                // The handler is removed in OnOwnerDetach before the base detach runs, so a
                // detached field stops receiving the old owner's events.
                Owner.TextChanged += Owner_TextChanged;
            }
        }

        protected override void OnOwnerDetach()
        {
            if (Owner != null)
            {
                Owner.TextChanged -= Owner_TextChanged;
            }
            base.OnOwnerDetach();
        }

        void Owner_TextChanged(object sender, EventArgs e)
        {
            // Only the field whose list is currently open raises SelectedIndexChanged, so the
            // shared drop-down follows text edited through the owner.
            if (Owner != null && Owner.FieldDropDownAssistant.CurrentDropDownField == this)
            {
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }

        public override object Clone()
        {
            // The clone receives only the items; AutoConvert, RecommendedValue, SpinIncrement and
            // the drop-down flags are not carried over.
            return new MaskEnumerationField(Items);
        }

        /// <summary>
        /// Replaces the item list and tries to keep the current entry. Inside the action, the
        /// selection at the start of the operation is captured, an open list owned by this field is
        /// closed, the items are swapped, and the old text is re-entered if the segment was full.
        /// The selection is then placed according to whether that succeeded.
        /// </summary>
        protected void SetItemsCore(string[] items)
        {
            if (this.SegmentsActionExecutor != null)
            {
                this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                {
                    CharPosition originalSelectionEnd = operationContext.OriginalSelectionEnd;
                    CharPosition originalSelectionStart = operationContext.OriginalSelectionStart;
                    // Only a full segment has its text re-entered after the swap; otherwise result
                    // keeps the context's current OperationResult.
                    bool isFull = _segment.Status == SegmentStatus.Full;
                    string selectedText = _segment.Text;
                    FieldDropDownAssistant assistant = Owner.FieldDropDownAssistant;
                    // The open list would still show the old items, so it is hidden before they
                    // are replaced.
                    if (assistant.DroppedDown && assistant.CurrentDropDownField == this)
                    {
                        assistant.Hide();
                    }
                    _segment.Items = items;
                    OperationResult result = operationContext.OperationResult;
                    if (isFull)
                    {
                        string separateText = selectedText;
                        // SetText takes separateText by reference; any characters left in it, or
                        // any result other than Success, marks the re-entry as failed.
                        result = this.Segment.SetText(ref separateText);
                        if (result != OperationResult.Success || separateText.Length > 0)
                        {
                            result |= OperationResult.Fail;
                        }
                    }
                    CharPosition selectionStart = originalSelectionStart;
                    CharPosition selectionEnd = originalSelectionEnd;
                    // On failure the segment is cleared. If the caret was in this field, it moves
                    // to the field's initial input offset; otherwise the selection collapses to
                    // its original end.
                    if (result != OperationResult.Success)
                    {
                        _segment.Clear();
                        if (originalSelectionEnd.SegmentIndex == this.SegmentIndex)
                        {
                            selectionStart = new CharPosition(originalSelectionEnd.SegmentIndex, GetFieldInitializeInputOffset());
                            selectionEnd = selectionStart;
                        }
                        else
                        {
                            selectionStart = selectionEnd;
                        }
                    }
                    else if (operationContext.OriginalText != segments.Text)
                    {
                        if (originalSelectionEnd.SegmentIndex == this.SegmentIndex)
                        {
                            selectionStart = new CharPosition(originalSelectionEnd.SegmentIndex, GetFieldInitializeInputOffset());
                            selectionEnd = selectionStart;
                        }
                        else
                        {
                            selectionStart = selectionEnd;
                        }
                    }
                    // Runs on every path, so the selection is always re-applied after the items
                    // change.
                    segments.Select(selectionStart, selectionEnd, false);
                }, true, false, false, true, false, false);
            }
            else
            {
                // Without an executor, the items are swapped with no selection handling.
                _segment.Items = items;
            }
            // Raised in both branches, after the items have been replaced.
            OnPropertyChanged(new PropertyChangedEventArgs("Items"));
        }

        protected virtual void ValidateItems(string[] items)
        {
            if (items == null)
            {
                // Null and empty arrays are rejected; duplicate or empty strings inside the array
                // are not checked here.
                throw new ArgumentNullException("items");
            }
            if (items.Length == 0)
            {
                throw new System.ArgumentOutOfRangeException("items", SR.GetString("Exception.MaskEnumerationField.Items"));
            }
        }

        /// <summary>
        /// This is a virtual method called from the constructor, so an override runs before any
        /// derived constructor body.
        /// </summary>
        protected virtual EnumSegment CreateSegment(string[] items)
        {
            return new EnumSegment(items);
        }

        protected virtual Color GetRenderedRecommendedValueForeColor()
        {
            // The hint color is computed on each call from the field's rendered fore color rather
            // than stored.
            return DrawingHelper.GetRenderedRecommendedValueForeColor(GetRenderedForeColor());
        }

        protected override void DrawText(PaintContext paintContext, Rectangle bounds, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment textHAlign, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment textVAlign, Color foreColor)
        {
            string text = DisplayText;
            // With empty display text, nothing is drawn and the device context is left untouched.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            int selStart = SelectionStart;
            int selLength = SelectionLength;
            // A negative selection start is clamped to 0 before it reaches the renderer.
            if (selStart < 0) selStart = 0;

            Size measureSize = MeasuredTextSize;

            int xOffsetText = 0;
            int yOffsetText = 0;
            // Alignment offsets apply only when the bounds are larger than the measured text;
            // otherwise the text starts at the left and top edges. Example: width 100 and text
            // width 60 give an offset of 20 for Center and 40 for Right.
            if (bounds.Width > measureSize.Width)
            {
                switch (textHAlign)
                {
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
                        xOffsetText = (bounds.Width - measureSize.Width) / 2;
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
                        xOffsetText = bounds.Width - measureSize.Width;
                        break;
                    default:
                        break;
                }
            }
            if (bounds.Height > measureSize.Height)
            {
                switch (textVAlign)
                {
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Bottom:
                        yOffsetText = bounds.Height - measureSize.Height;
                        break;
                    case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.VerticalAlignment.Middle:
                        yOffsetText = (bounds.Height - measureSize.Height) / 2;
                        break;
                    default:
                        break;
                }
            }

            var deviceContext = paintContext.GdiGraphics.DeviceContext;
            // A transparent background means only glyphs are drawn over what is already painted;
            // the old mode is restored at the end.
            var oldBackMode = deviceContext.SetBackgroundMode(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);

            if (ShowRecommendedValue)
            {
                // When the selection reaches the end of the typed text, it is stretched over the
                // extra hint characters. Example: typed length 1, hint text length 5, selStart 0
                // and selLength 1 gives 0+1 >= 1, so selLength becomes 1+4 = 5.
                if (selLength > 0)
                {
                    string inputted = this.Text;
                    if (inputted.Length < text.Length && selStart + selLength >= inputted.Length)
                    {
                        selLength += text.Length - inputted.Length;
                    }
                }
                using Font createdFont = Font.Underline ? null : FontHelper.CreateFont(Font, Font.Style | FontStyle.Underline);
                Font drawFont = createdFont ?? Font;
                var safeFont = new SafeFontHandle(drawFont);
                var oldObj = deviceContext.SelectObject(safeFont.Handle);
                var oldColor = deviceContext.SetForegroundColor(GetRenderedRecommendedValueForeColor());
                // The hint path passes true where the normal path passes !Enabled, and draws in
                // the derived hint color instead of foreColor.
                TextRenderHelper.DrawStringSingleLine(text, deviceContext,
                    new Point(bounds.Left + xOffsetText, bounds.Top + yOffsetText), selStart, selLength,
                    !IsHideSelection, true,
                    new TabSizeInPixelCache(drawFont).TabSizeInPixel, measureSize.Height);
                // The color and the font are restored in the reverse order they were selected, and
                // then the handle wrapper is released.
                deviceContext.SetForegroundColor(oldColor);
                deviceContext.SelectObject(oldObj);
                safeFont.Dispose();
            }
            else
            {
                // The normal path uses the field's own font and the foreColor passed in by the
                // caller.
                var safeFont = new SafeFontHandle(Font);
                var oldObj = deviceContext.SelectObject(safeFont.Handle);
                var oldColor = deviceContext.SetForegroundColor(foreColor);
                TextRenderHelper.DrawStringSingleLine(text, deviceContext,
                    new Point(bounds.Left + xOffsetText, bounds.Top + yOffsetText), selStart, selLength,
                    !IsHideSelection, !Enabled,
                    new TabSizeInPixelCache(Font).TabSizeInPixel, measureSize.Height);
                deviceContext.SetForegroundColor(oldColor);
                deviceContext.SelectObject(oldObj);
                safeFont.Dispose();
            }
            deviceContext.SetBackgroundMode(oldBackMode);
        }

        /// <summary>
        /// Does nothing and returns Success unless the hint is showing. An empty RecommendedText,
        /// which happens when prompt characters are hidden, clears the segment and still returns
        /// Success; otherwise the result of SetText is returned.
        /// </summary>
        public OperationResult ApplyRecommendedValue()
        {
            if (ShowRecommendedValue)
            {
                string recommendedText = RecommendedText;
                if (string.IsNullOrEmpty(recommendedText))
                {
                    _segment.Clear();
                }
                else
                {
                    return _segment.SetText(ref recommendedText);
                }
            }
            return OperationResult.Success;
        }

        internal bool ShouldSerializeSpinIncrement()
        {
            // Designer serialization pair: only an explicitly set increment is written, and
            // resetting returns to the owner's or the default value.
            return _spinIncrement != null;
        }

        internal void ResetSpinIncrement()
        {
            _spinIncrement = null;
        }

        internal bool ShouldSerializeAutoConvert()
        {
            // AutoConvert counts as set only while the segment is not inheriting it;
            // ResetAutoConvert only raises the flag and leaves the current value in the segment.
            return !_segment.InheritAutoConvert;
        }

        internal void ResetAutoConvert()
        {
            _segment.InheritAutoConvert = true;
        }

        /// <summary>
        /// Gets or sets the amount added to or subtracted from the value of the <see cref="GrapeCity.Win.Views.MaskField"/> when the up or down buttons are clicked.
        /// </summary>
        /// <value>
        /// The value to add or subtract from the value assigned to the <see cref="GrapeCity.Win.Views.MaskField"/>, 
        /// when the up or down buttons are clicked.
        /// <para/>The default is 1.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// The value was not between -32,768 and 32,767.
        /// </exception>
        public int SpinIncrement
        {
            get
            {
                // Lookup order: the explicit value, then the owner's Spin.Increment, then 1.
                if (_spinIncrement != null)
                    return _spinIncrement.Value;
                if (Owner != null)
                {
                    return Owner.Spin.Increment;
                }
                return 1;
            }
            set
            {
                // The allowed range is that of short, -32768 to 32767; for example, 40000 throws
                // and the previous value is kept.
                if (value < short.MinValue || value > short.MaxValue)
                {
                    throw new System.ArgumentOutOfRangeException("SpinIncrement", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement", value.ToString(), short.MinValue, short.MaxValue));
                }
                _spinIncrement = value;
            }
        }

        public void SpinDown()
        {
            SpinDown(SpinIncrement);
        }

        public void SpinDown(int increment)
        {
            // A missing owner, a read-only owner or a zero increment makes this a no-op, and so
            // does the absence of an executor.
            if (Owner == null || Owner.ReadOnly || increment == 0)
            {
                return;
            }
            if (this.SegmentsActionExecutor != null)
            {
                this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                {
                    // The owner performs the spin for this field; false marks the down direction,
                    // where SpinUp passes true.
                    this.Owner.PerformSpinByField(this, increment, false);
                }, true, true, false, true, true, false);
            }
        }

        public void SpinUp()
        {
            SpinUp(SpinIncrement);
        }

        public void SpinUp(int increment)
        {
            if (Owner == null || Owner.ReadOnly || increment == 0)
            {
                return;
            }
            if (this.SegmentsActionExecutor != null)
            {
                this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                {
                    this.Owner.PerformSpinByField(this, increment, true);
                }, true, true, false, true, true, false);
            }
        }

        void ISpinable.Spin(int increment, bool wrap)
        {
            // ISpinable entry point; it is ignored while the field is detached from an owner.
            if (Owner != null)
                ProcessSpin(increment, wrap);
        }

        protected virtual void ProcessSpin(int increment, bool wrap)
        {
            // A zero increment is dropped here as well; the wrap flag is passed to the segment
            // unchanged.
            if (increment == 0)
                return;
            _segment.PerformSpin(increment, wrap);
        }

        string[] IInternalDropDown.DropDownItems
        {
            get { return this.InternalDropDownItems; }
        }

        int IInternalDropDown.SelectedIndex
        {
            get { return this.InternalDropDownSelectedIndex; }
            set 
            {
                // Setting -1 is ignored, so the drop-down cannot clear the selection; other
                // indexes go through the executor, and nothing happens without one.
                if (value != -1 && this.SegmentsActionExecutor != null)
                {
                    this.SegmentsActionExecutor.ExecuteAction((segments, operationContext) =>
                    {
                        this.InternalDropDownSelectedIndex = value;                  
                    }, true, false, false, true, false, true);
                }
            }
        }

        /// <summary>
        /// The drop-down index is mapped to the segment's SelectedIndex by default; subclasses may
        /// override both the index and the item list.
        /// </summary>
        protected virtual int InternalDropDownSelectedIndex
        {
            get { return _segment.SelectedIndex; }
            set { _segment.SelectedIndex = value; }
        }

        protected virtual string[] InternalDropDownItems
        {
            get { return this.Items; }
        }

        Font IInternalDropDown.Font
        {
            get { return this.Font; }
        }

        event EventHandler IInternalDropDown.SelectedIndexChanged
        {
            // Handlers are stored in the component's Events list under SelectedIndexChangeddKey
            // and read back in OnSelectedIndexChanged.
            add { Events.AddHandler(SelectedIndexChangeddKey, value); }
            remove { Events.RemoveHandler(SelectedIndexChangeddKey, value); }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            EventHandler handler = Events[SelectedIndexChangeddKey] as EventHandler;
            if (handler != null) handler(this, e);
        }

        private static readonly object SelectedIndexChangeddKey = new object();

        public bool AutoDropDown
        {
            get { return _autoDropDown; }
            set 
            {
                // With an owner that does not support field drop-downs, the assignment is silently
                // ignored; with no owner, the value is stored.
                if (Owner != null)
                {
                    if (!Owner.IsSupportFieldDropDown())
                    {
                        return;
                    }
                }
                _autoDropDown = value; 
            }
        }

        public bool DroppedDown
        {
            get
            {
                // True only when this field is the assistant's current field and the list is open.
                return Owner != null && Owner.FieldDropDownAssistant.CurrentDropDownField == this && Owner.FieldDropDownAssistant.DroppedDown; 
            }
            set
            {
                if (Owner == null)
                {
                    return;
                }

                FieldDropDownAssistant assistant = Owner.FieldDropDownAssistant;
                // When this field already owns the assistant, true shows the list and false hides
                // it, each only if needed. When another field owns it, true takes over by showing
                // this field's list and false is ignored.
                if (assistant.CurrentDropDownField == this)
                {
                    if (value)
                    {
                        if (!assistant.DroppedDown)
                        {
                            assistant.Show((IInternalDropDown)this);
                        }
                    }
                    else if (assistant.DroppedDown)
                    {
                        assistant.Hide();
                    }
                }
                else if (value)
                {
                    assistant.Show((IInternalDropDown)this);
                }
            }
        }

        public bool DropDownEnabled
        {
            get { return _dropDownEanbled; }
            set 
            {
                if (Owner != null)
                {
                    if (!Owner.IsSupportFieldDropDown())
                    {
                        return;
                    }
                }
                _dropDownEanbled = value; 
            }
        }
    }
}
