/*
 * Exposes an edit field through the UIA Value and Text patterns, backed either by a WinForms
 * TextBox or by an IUiaEdit object. Each constructor sets exactly one of _textBox and _uiaEdit,
 * and every member tests _textBox for null to choose which one to read or write. Text ranges are
 * new TextRangeProvider instances built from the current text plus start and end offsets, so each
 * call returns a fresh range.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility.Items
{
    internal class UiaEdit : UiaItem,
      IValueProvider,
      ITextProvider
    {
        #region Attributes

        /// <summary>
        /// The UIA control type.
        /// </summary>
        protected override int UiaControlType => ControlType.Edit.Id;

        /// <summary>
        /// The UIA edit object.
        /// </summary>
        private IUiaEdit _uiaEdit;

        /// <summary>
        /// The textbox of an text item.
        /// </summary>
        private System.Windows.Forms.TextBox _textBox;

        #endregion

        #region Constructors

        public UiaEdit(UiaItemContainer uiaParent, ISupportUia sourceItem, IUiaEdit sourceEdit,
          string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, uiaName, itemControl)
        {
            // The IUiaEdit constructors leave _textBox null, which routes every member to the
            // _uiaEdit branch.
            _uiaEdit = sourceEdit;
        }

        public UiaEdit(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, IUiaEdit sourceEdit,
            string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl)
        {
            _uiaEdit = sourceEdit;
        }

        public UiaEdit(UiaItemContainer uiaParent, ISupportUia sourceItem, System.Windows.Forms.TextBox textBox,
          string uiaName = null, System.Windows.Forms.Control itemControl = null)
          : base(uiaParent, sourceItem, uiaName, itemControl)
        {
            // The TextBox constructors leave _uiaEdit null. Every member checks _textBox first, so
            // the null _uiaEdit is never dereferenced.
            _textBox = textBox;
        }

        public UiaEdit(UiaItemContainer uiaParent, System.Windows.Forms.Control rootControl, ISupportUia sourceItem, System.Windows.Forms.TextBox textBox,
            string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : base(uiaParent, sourceItem, rootControl, uiaName, itemControl)
        {
            _textBox = textBox;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Value and Text are always offered, whichever backing object is used.
        /// </summary>
        public override object GetPatternProvider(int patternId)
        {
            if (patternId == ValuePatternIdentifiers.Pattern.Id) { return this; }
            if (patternId == TextPatternIdentifiers.Pattern.Id) { return this; }

            return null;
        }

        public string Value
        {
            get
            {
                if (_textBox == null)
                    return _uiaEdit.Value;
                return _textBox.Text;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                if (_textBox == null)
                    return _uiaEdit.IsReadOnly;
                return _textBox.ReadOnly;
            }
        }

        public void SetValue(string value)
        {
            // The old text is captured before the write, so the property-changed event carries
            // both values. The new text is read back after the write, so any change the control
            // makes to the assigned string is what gets reported.
            string preVal = _textBox != null ? _textBox.Text : _uiaEdit.Value;
            if (_textBox != null)
            {
                _textBox.Text = value;
            }
            else
            {
                _uiaEdit.SetValue(value);
            }

            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ValuePatternIdentifiers.ValueProperty, preVal, _textBox != null ? _textBox.Text : _uiaEdit.Value));
        }

        public ITextRangeProvider DocumentRange 
        {
            get 
            {
                // The whole-text range runs from 0 to the text length; for example, "abc" gives
                // 0..3.
                if (_textBox == null)
                    return new TextRangeProvider(_uiaEdit.Value, 0, _uiaEdit.Value.Length, _uiaEdit, BoundingRectangle);
                return new TextRangeProvider(_textBox.Text, 0, _textBox.Text.Length, _textBox, BoundingRectangle);
            }
        }

        public SupportedTextSelection SupportedTextSelection => SupportedTextSelection.Single;

        public ITextRangeProvider[] GetSelection()
        {
            // Always one range, ending at start plus length. A caret at offset 4 with nothing
            // selected gives the empty range 4..4.
            return new ITextRangeProvider[1]
            {
                _textBox != null ?
                new TextRangeProvider(_textBox.Text, _textBox.SelectionStart, _textBox.SelectionStart + _textBox.SelectionLength, _textBox, BoundingRectangle) :
                new TextRangeProvider(_uiaEdit.Value, _uiaEdit.SelectionStart, _uiaEdit.SelectionStart + _uiaEdit.SelectionLength, _uiaEdit, BoundingRectangle)
            };
        }

        public ITextRangeProvider[] GetVisibleRanges()
        {
            int displayWidth = _textBox != null ? _textBox.DisplayRectangle.Width : _uiaEdit.DisplayRectangle.Width;
            // A zero-width display area yields a single empty range at offset 0 instead of probing
            // character positions.
            if (displayWidth == 0)
                return new ITextRangeProvider[]{
                 _textBox != null ?
                 new TextRangeProvider(_textBox.Text, 0, 0, _textBox, BoundingRectangle):
                 new TextRangeProvider(_uiaEdit.Value, 0, 0, _uiaEdit, BoundingRectangle)
                };
            // The visible span runs from the character at x = 0 to the character one dot-width
            // short of the right edge, both probed at y = 5; the +1 makes the end exclusive. For
            // example, width 100 with a dot measuring 4 probes x = 96, and index 20 there gives an
            // end of 21. Math.Max keeps the probe at x >= 0 when the dot is wider than the area.
            return new ITextRangeProvider[]{
             _textBox != null ?
             new TextRangeProvider(_textBox.Text, _textBox.GetCharIndexFromPosition(new System.Drawing.Point(0, 5)), _textBox.GetCharIndexFromPosition(new System.Drawing.Point(Math.Max(0, displayWidth - (int)TextMeasureWidth(".")), 5)) + 1, _textBox, BoundingRectangle):
             new TextRangeProvider(_uiaEdit.Value, _uiaEdit.GetCharIndexFromPosition(new System.Drawing.Point(0, 5)), _uiaEdit.GetCharIndexFromPosition(new System.Drawing.Point(Math.Max(0, displayWidth - (int)TextMeasureWidth(".")), 5)) + 1, _uiaEdit, BoundingRectangle)
            };
        }

        /// <summary>
        /// Gets the width of a measured strings.
        /// </summary>
        /// <param name="text">The string to measure</param>
        /// <returns>Width of the specified string</returns>
        private float TextMeasureWidth(string text)
        {
            // The Graphics comes from whichever control backs the edit and is measured with that
            // control's font. The using block disposes it.
            using (var g = _textBox != null ? _textBox.CreateGraphics() : _uiaEdit.CreateGraphics())
            {
                var size = g.MeasureString(text, _textBox != null ? _textBox.Font : _uiaEdit.Font);
                return size.Width;
            }
        }

        /// <summary>
        /// Returns null for any child element, so no child ranges are produced.
        /// </summary>
        public ITextRangeProvider RangeFromChild(IRawElementProviderSimple childElement)
        {
            return null;
        }

        public ITextRangeProvider RangeFromPoint(System.Windows.Point screenLocation)
        {
            // A TextBox converts screen coordinates to client coordinates itself. Otherwise the
            // bounding rectangle's origin is subtracted: screen (150, 40) with bounds at left 100
            // and top 30 gives (50, 10).
            var p = _textBox != null
                ? _textBox.PointToClient(new System.Drawing.Point((int)screenLocation.X, (int)screenLocation.Y))
                : new System.Drawing.Point((int)(screenLocation.X - BoundingRectangle.Left), (int)(screenLocation.Y - BoundingRectangle.Top));
            int charIndex = _textBox != null ? _textBox.GetCharIndexFromPosition(p) : _uiaEdit.GetCharIndexFromPosition(p);

            // Both branches return a one-character range that starts at the hit character.
            if (_textBox == null)
            {
                return new TextRangeProvider(_uiaEdit.Value, charIndex, charIndex + 1, _uiaEdit, BoundingRectangle);
            }

            return new TextRangeProvider(_textBox.Text, charIndex, charIndex + 1, _textBox, BoundingRectangle);
        }

        #endregion
    }
}
