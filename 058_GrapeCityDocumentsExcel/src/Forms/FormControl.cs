using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Holds the legacy form-control properties read from or written to the vector-markup client
    /// data. Nullable fields stay null when the source gives no value, so an absent property can be
    /// told apart from zero.
    /// </summary>
    internal class ControlState
    {
        private LegacyControlKind _controlType;
        private int? _row;
        private int? _rowOffset;
        private int? _column;
        private CheckState _anchor;
        private int? _columnOffset;
        private string _caption;
        private int? _left;
        private int? _top;
        private int? _right;
        private int? _bottom;
        private int? _zIndex;
        private int? _tabIndex;
        private string _macro;
        private int? _flags;
        private int? _scrollValue;
        private string _altText;
        private List<int> _selectedIndices = new List<int>();
        private ListSelectionMode _shapeFrame;
        private List<ControlItem> _items = new List<ControlItem>();

        public LegacyControlKind ControlType
        {
            get => _controlType;
            set => _controlType = value;
        }

        public int? Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public int? RowOffset
        {
            get { return _rowOffset; }
            set { _rowOffset = value; }
        }

        public int? Column
        {
            get { return _column; }
            set { _column = value; }
        }

        public CheckState Anchor
        {
            get => _anchor;
            set => _anchor = value;
        }

        public int? ColumnOffset
        {
            get { return _columnOffset; }
            set { _columnOffset = value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public int? Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public int? Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public int? Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public int? Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        public int? ZIndex
        {
            get { return _zIndex; }
            set { _zIndex = value; }
        }

        public int? TabIndex
        {
            get { return _tabIndex; }
            set { _tabIndex = value; }
        }

        public string Macro
        {
            get { return _macro; }
            set { _macro = value; }
        }

        public int? Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public int? ScrollValue
        {
            get { return _scrollValue; }
            set { _scrollValue = value; }
        }

        public string AltText
        {
            get { return _altText; }
            set { _altText = value; }
        }

        public List<int> SelectedIndices
        {
            get { return _selectedIndices; }
            private set { _selectedIndices = value; }
        }

        public ListSelectionMode ShapeFrame
        {
            get => _shapeFrame;
            set => _shapeFrame = value;
        }

        public List<ControlItem> Items
        {
            get { return _items; }
            private set { _items = value; }
        }

        // Declared nowhere; written for SheetRelationshipsWriter, its one reader: an ActiveX control
        // (an activeX relationship, plus its image when Data is set). No reader sets them (ActiveX
        // parts are kept whole on the workbook), so every control links its ctrlProp part, as the
        // content types and the ctrlProp part writers count them. Data is the image model type
        // (ShapeImageData, the one holder of ImageBytes).
        public bool IsSelected { get; set; }

        public Drawing.OOModels.ShapeImageData Data { get; set; }

        /// <summary>
        /// Returns a copy that shares no lists with this instance. MemberwiseClone alone would
        /// leave Items and SelectedIndices pointing at the same lists, so editing the clone would
        /// change the original too.
        /// </summary>
        public ControlState Clone()
        {
            ControlState clone = (ControlState)MemberwiseClone();
            // Each item is cloned as well, so a change to an item's text in the copy does not
            // reach this state.
            clone.Items = Enumerable.ToList(Enumerable.Select(this.Items, (item) => item.Clone()));
            // Copies the list of indices; the int values are copied with it.
            clone.SelectedIndices = Enumerable.ToList(this.SelectedIndices);
            return clone;
        }
    }

    /// <summary>
    /// One entry of a list or drop-down control's item list, kept inside a ControlState.
    /// </summary>
    internal class ControlItem
    {
        private string _text;

        public string Text
        {
            get => _text;
            set => _text = value;
        }

        /// <summary>
        /// A shallow copy is enough here because the only field is a string.
        /// </summary>
        public ControlItem Clone()
        {
            return (ControlItem)MemberwiseClone();
        }
    }

    /// <summary>
    /// Ties one control's drawing shape, its vector-markup shape, its control state and its client
    /// anchor together, so the cell anchors of both shapes can be kept in step.
    /// </summary>
    internal class ShapeBinding
    {
        private readonly VmlShape _vmlShape;
        private AnchoredShape _modelShape;
        private readonly ControlState _controlState;
        private readonly Drawing.ControlItem _clientAnchor;
        private AnchorMarker _anchorModel;

        public ShapeBinding(VmlShape vmlShape, AnchoredShape modelShape, ControlState controlState, Drawing.ControlItem clientAnchor)
        {
            _vmlShape = vmlShape;
            ModelShape = modelShape;
            _controlState = controlState;
            _clientAnchor = clientAnchor;
        }

        public VmlShape VmlShape
        {
            get { return _vmlShape; }
        }

        public AnchoredShape ModelShape
        {
            get => _modelShape;
            set => _modelShape = value;
        }

        public ControlState ControlState
        {
            get { return _controlState; }
        }

        public Drawing.ControlItem ClientAnchor
        {
            get { return _clientAnchor; }
        }

        public AnchorMarker AnchorModel
        {
            get => _anchorModel;
            set => _anchorModel = value;
        }

        /// <summary>
        /// Clones all four parts, so the copy shares no shape, state or anchor with this binding.
        /// AnchorModel is not passed on, so the copy starts with it unset.
        /// </summary>
        public ShapeBinding Clone()
        {
            return new ShapeBinding(VmlShape.Clone(), ModelShape.Clone(), ControlState.Clone(), ClientAnchor.Clone());
        }

        /// <summary>
        /// Copies the anchor markers of the model shape to the VML anchor record and to the client anchor.
        /// </summary>
        public void SyncAnchors()
        {
            // Only two-cell and one-cell anchors give markers. For any other shape both markers
            // stay null and nothing is copied.
            AnchoredShape shape = ModelShape;
            AnchorRecord anchorRecord = VmlShape.ClientInfo.Border;
            Drawing.TwoCellAnchor cellAnchor = ClientAnchor.Data.Style;
            AnchorMarker startMarker = null;
            AnchorMarker endMarker = null;
            {
                if ((shape) is Drawing.OOModels.TwoCellAnchor)
                {
                    Drawing.OOModels.TwoCellAnchor twoCellAnchor = (Drawing.OOModels.TwoCellAnchor)(shape);
                    startMarker = twoCellAnchor.Geometry;
                    endMarker = twoCellAnchor.Chart;
                }
                else if ((shape) is OneCellAnchor)
                {
                    startMarker = ((OneCellAnchor)(shape)).Group;
                    // A one-cell anchor has no end marker of its own, so the end comes from
                    // AnchorModel. If AnchorModel is unset, only the start is copied.
                    endMarker = AnchorModel;
                }

                if (startMarker != null)
                {
                    // The record's offsets are stored in points, while the cell anchor keeps the
                    // raw EMU values. For example, 12700 EMU becomes 1 point.
                    anchorRecord.RowIndex = startMarker.ColIndex;
                    anchorRecord.RowOffset = FormulaUtil.EmuToPoints(startMarker.ColOffset);
                    anchorRecord.ColumnIndex = startMarker.RowIndex;
                    anchorRecord.ColumnOffset = FormulaUtil.EmuToPoints(startMarker.RowOffset);
                    cellAnchor.From.Column = startMarker.ColIndex;
                    cellAnchor.From.ColumnOffset = startMarker.ColOffset;
                    cellAnchor.From.Row = startMarker.RowIndex;
                    cellAnchor.From.RowOffset = startMarker.RowOffset;
                }

                if (endMarker != null)
                {
                    // The end is copied in the same way as the start. Its offsets are converted to
                    // points for the record and kept in EMU for the cell anchor.
                    anchorRecord.EndRowIndex = endMarker.ColIndex;
                    anchorRecord.EndRowOffset = FormulaUtil.EmuToPoints(endMarker.ColOffset);
                    anchorRecord.EndColumnIndex = endMarker.RowIndex;
                    anchorRecord.EndColumnOffset = FormulaUtil.EmuToPoints(endMarker.RowOffset);
                    cellAnchor.To.Column = endMarker.ColIndex;
                    cellAnchor.To.ColumnOffset = endMarker.ColOffset;
                    cellAnchor.To.Row = endMarker.RowIndex;
                    cellAnchor.To.RowOffset = endMarker.RowOffset;
                }
            }
        }
    }

    /// <summary>
    /// Represents an item of a <see cref="DropDown"/> control's <see cref="DropDown.Items"/> collection. 
    /// </summary>
    public class DropDownItem : SelectorItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownItem"/> class.
        /// </summary>
        public DropDownItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownItem"/> class with the specified <see cref="SelectorItem.Value"/>.
        /// </summary>
        /// <param name="value">The value of a drop down item.</param>
        public DropDownItem(string value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Represents an item of a <see cref="ListBox"/> control's <see cref="ListBox.Items"/> collection. 
    /// </summary>
    public class ListBoxItem : SelectorItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxItem"/> class.
        /// </summary>
        public ListBoxItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxItem"/> class with the specified <see cref="SelectorItem.Value"/>.
        /// </summary>
        /// <param name="value">The value of a list box item.</param>
        public ListBoxItem(string value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Represents an item of a <see cref="DropDown"/> or <see cref="ListBox"/> control's <see cref="DropDown.Items"/> or <see cref="ListBox.Items"/> collection.
    /// </summary>
    public abstract class SelectorItem
    {
        string _value;
        EventHandler _notifyChanged;

        /// <summary>
        /// Gets or sets the value of a <see cref="DropDown"/> or <see cref="ListBox"/> control's item.
        /// </summary>
        public string Value
        {
            get => _value;
            set
            {
                // Setting the value of a read-only item throws, even when the new value equals the
                // current one.
                if (_isReadOnly)
                    throw new InvalidOperationException("This element is read-only.");

                // Listeners are notified only when the value really changes, so setting the same
                // value again raises no event.
                if (_value != value)
                {
                    _value = value;
                    _notifyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Sets the value without the read-only check and without raising ValueChanged, for
        /// internal loading that must not trigger change handling.
        /// </summary>
        internal void SetValueSilently(string value) => _value = value;

        internal event EventHandler ValueChanged
        {
            add { _notifyChanged += value; }
            remove { _notifyChanged -= value; }
        }

        bool _isReadOnly;
        internal bool IsReadOnly { get => _isReadOnly; set => _isReadOnly = value; }
    }
}
