/*
 * Wraps one Hyperlink record as an IHyperlink, anchored either to a drawing shape or to a
 * rectangular cell block. Address, sub-address, e-mail subject and screen tip pass straight
 * through to the shared Hyperlink object. Range, display text, type and deletion depend on which
 * anchor is held. Stored row and column values are zero-based. A non-zero _base only changes how
 * Range is exposed.
 */
using GrapeCity.Spreadsheet.API.Base1Index;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API
{
    internal sealed class HyperlinkImpl : IHyperlink
    {
        private Worksheet _worksheet;
        private int _row;
        private int _column;
        private int _row2;
        private int _column2;
        private Shape _shape;
        /// <summary>
        /// Shared with the worksheet or shape, so setters on this wrapper change the stored
        /// hyperlink directly.
        /// </summary>
        internal Hyperlink _hyperlink;
        private int _base;

        public HyperlinkImpl(Worksheet worksheet, Shape shape, int @base = 0)
        {
            _worksheet = worksheet;
            _shape = shape;
            // The hyperlink is read from the shape's non-visual properties at construction time.
            // Later changes on the shape are not picked up by this wrapper.
            _hyperlink = shape._cNvPr._hyperlink;
            _base = @base;
        }

        public HyperlinkImpl(Worksheet worksheet, int row, int column, int row2, int column2, Hyperlink hyperlink, int @base = 0)
        {
            _worksheet = worksheet;
            _row = row;
            _column = column;
            _row2 = row2;
            _column2 = column2;
            _hyperlink = hyperlink;
            _base = @base;
        }

        public string Address
        { 
            get => _hyperlink.Address;
            set => _hyperlink.Address = value;
        }

        public string EmailSubject
        { 
            get => _hyperlink.EmailSubject;
            set => _hyperlink.EmailSubject = value;
        }

        public IRange Range
        {
            get
            {
                // Shape hyperlinks have no cell range.
                if (_shape != null) return null;
                var range = _worksheet.Cells[_row, _column, _row2, _column2];
                if (_base != 0)
                {
                    // A non-zero base wraps the zero-based range in RangeBase1, so callers that
                    // use base-1 indexing get a matching view.
                    var range2 = new RangeBase1(range);
                    return range2;
                }
                return range;
            } 
        }

        public string ScreenTip
        {
            get => _hyperlink.ScreenTip;
            set => _hyperlink.ScreenTip = value;
        }

        public string SubAddress
        { 
            get => _hyperlink.SubAddress;
            set => _hyperlink.SubAddress = value;
        }

        public string TextToDisplay
        {
            // The display text is the text of the top-left cell of the range; shape hyperlinks have
            // no cell range.
            get => _shape != null ? null : _worksheet.GetText(_row, _column);
            set
            {
                if (_shape == null)
                {
                    // A null value is replaced by text built from the hyperlink itself. An empty
                    // string skips parsing and is written as-is.
                    if (value == null) value = _hyperlink.BuildTextToDisplay();
                    GrapeCity.CalcEngine.PrimitiveValue result = null;
                    if (!string.IsNullOrEmpty(value))
                    {
                        int numFmtId;
                        GrapeCity.CalcEngine.Expression expression;

                        // The text is parsed as if typed into the cell. If it parses, the typed
                        // value and the number format found by the parser are stored together, so
                        // "5%" would keep a percentage format.
                        if (GrapeCity.Spreadsheet.UI.UIHelper.ParseInput(_worksheet, value, null, _row, _column, ref result, out expression, out numFmtId, GrapeCity.Spreadsheet.UI.ParseInputMode.Calculate))
                        {
                            _worksheet.SetValue(_row, _column, result, true, true);
                            _worksheet._styleStorage.SetNumberFormat(_row, _column, numFmtId);
                            return;
                        }
                    }
                    // Text that does not parse, or empty text, is stored as a plain string value.
                    _worksheet.SetValue(_row, _column, value);
                }
            }
        }

        public HyperlinkType Type
        { 
            get
            {
                if (_shape != null) return HyperlinkType.Shape;
                return HyperlinkType.Range;
            } 
        }

        public void Delete()
        {
            if (_shape != null)
            {
                // For a shape, deletion only detaches the record from the shape's properties.
                _shape._cNvPr._hyperlink = null;
            }
            else
            {
                // Removes the hyperlink covering exactly the rectangle this wrapper was created
                // with.
                _worksheet.RemoveHyperlink(_row, _column, _row2, _column2);
            }
        }
    }
}
