using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The base of every object of a worksheet drawing (shapes, graphic frames, pictures, controls):
    /// its cell anchor, placement, non-visual properties (id, name, hyperlink), its parent in a group
    /// and its place in the drawing's z-order.
    /// </summary>
    /// <remarks>
    /// Only the state and the members that follow from it are written here; the virtual members that
    /// Shape's subclasses override (painting, hit testing, import/export, delete, duplicate) are not
    /// yet (see _WIP_NOTES.md).
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract partial class DrawingObject : System.IEquatable<DrawingObject>
    {
        /// <summary>The cell point of the top-left corner.</summary>
        internal AnchorPoint _startAnchorPoint;
        /// <summary>The cell point of the bottom-right corner.</summary>
        internal AnchorPoint _endAnchorPoint;
        /// <summary>How the object moves and sizes with cells (editAs).</summary>
        internal Placement _placement;
        /// <summary>
        /// The anchor kind the object is stored with: MoveAndSize for twoCellAnchor, Move for
        /// oneCellAnchor, FreeFloating for absoluteAnchor, -1 for a chart's absSizeAnchor.
        /// </summary>
        internal Placement _anchor;
        internal NonVisualDrawingProperties _cNvPr;
        /// <summary>The group (or frame) that holds this object; null for a top-level object.</summary>
        internal DrawingObject _parent;
        /// <summary>The parent before the object was ungrouped or moved out, for undo.</summary>
        internal DrawingObject _oldParent;
        internal DrawingObjectState _state;
        /// <summary>The object's index in its worksheet drawing: its z-order.</summary>
        internal int _arrayIndex;
        // The layout found by the last layout pass (valid while CachedLayout is set), in pixels.
        internal double _cachedX;
        internal double _cachedY;
        internal double _cachedWidth;
        internal double _cachedHeight;
        // The painted bounds of the last paint (valid while CachedPaintingRect is set).
        internal double _paintX;
        internal double _paintY;
        internal double _paintX2;
        internal double _paintY2;
        internal WorksheetDrawing _worksheetDrawing;
        /// <summary>What the user may not do to the object (the a:*Locks element of its non-visual properties).</summary>
        internal DrawingObjectLocks _locks;
        internal ClientData _clientData = ClientData.Locked | ClientData.Print;
        // Painted visibility; the saved visibility is the cNvPr hidden flag (a hidden note shown
        // while navigating comments turns only this on).
        private bool _notVisibleCore;
        private bool _isLegacy;

        /// <summary>
        /// Gets the worksheet drawing that holds the object, or null while it is in none.
        /// </summary>
        internal WorksheetDrawing WorksheetDrawing
        {
            get { return _worksheetDrawing; }
            set { SetWorksheetDrawing(value); }
        }

        /// <param name="autoDetectGroupBox">Used by groups, which register their option buttons again.</param>
        internal virtual void SetWorksheetDrawing(WorksheetDrawing value, bool autoDetectGroupBox = true)
        {
            _worksheetDrawing = value;
        }

        internal DrawingObject Parent
        {
            get { return _parent; }
        }

        /// <summary>Gets or sets the cell point of the top-left corner.</summary>
        internal AnchorPoint StartAnchorPoint
        {
            get { return _startAnchorPoint; }
            set { _startAnchorPoint = value; }
        }

        /// <summary>
        /// Gets the cell points of the corners. A Move object keeps its size in place of the
        /// bottom-right point and a free-floating one its position and size (as
        /// WorksheetDrawing.UpdateDrawingObjectAnchorPoints stores them); both come back as cell
        /// points here.
        /// </summary>
        internal void GetAnchorPoints(out AnchorPoint topLeft, out AnchorPoint bottomRight)
        {
            topLeft = _startAnchorPoint;
            bottomRight = _endAnchorPoint;
            WorksheetDrawing drawing = WorksheetDrawing;
            if (drawing == null)
                return;
            switch (_placement)
            {
                case Placement.Move:
                    bottomRight = drawing.MoveBy(topLeft, _endAnchorPoint.ColumnOffset, _endAnchorPoint.RowOffset);
                    break;
                case Placement.FreeFloating:
                    topLeft = drawing.MoveBy(AnchorPoint.Origin, _startAnchorPoint.ColumnOffset, _startAnchorPoint.RowOffset);
                    bottomRight = drawing.MoveBy(topLeft, _endAnchorPoint.ColumnOffset, _endAnchorPoint.RowOffset);
                    break;
            }
        }

        /// <summary>
        /// The stored position of a free-floating object (the start point's offsets) and the stored
        /// size of a Move or free-floating one (the end point's offsets), as GetAnchorPoints reads
        /// them.
        /// </summary>
        internal double DefinedX
        {
            get { return _startAnchorPoint.ColumnOffset; }
            set { _startAnchorPoint.ColumnOffset = value; }
        }

        internal double DefinedY
        {
            get { return _startAnchorPoint.RowOffset; }
            set { _startAnchorPoint.RowOffset = value; }
        }

        internal double DefinedWidth
        {
            get { return _endAnchorPoint.ColumnOffset; }
            set { _endAnchorPoint.ColumnOffset = value; }
        }

        internal double DefinedHeight
        {
            get { return _endAnchorPoint.RowOffset; }
            set { _endAnchorPoint.RowOffset = value; }
        }

        /// <summary>Gets or sets the cell point of the bottom-right corner.</summary>
        internal AnchorPoint EndAnchorPoint
        {
            get { return _endAnchorPoint; }
            set { _endAnchorPoint = value; }
        }

        /// <summary>
        /// Gets the workbook of the drawing that holds the object (a grouped object or a chart
        /// part reaches it through its top-level object), or null while it is in none.
        /// </summary>
        internal virtual Workbook AssociatedWorkbook
        {
            get { return (WorksheetDrawing ?? Root.WorksheetDrawing)?.Worksheet?.Workbook; }
        }

        /// <summary>
        /// An object is equal only to itself (the drawing's spatial index finds objects by it).
        /// </summary>
        public bool Equals(DrawingObject other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Tells the object that its place changed (its anchors, or rows and columns under it when
        /// changeByRowColumn); connectors, groups, frames and controls lay themselves out again.
        /// </summary>
        internal virtual void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
        }

        /// <summary>
        /// Puts a child into this object at the index (at the end for -1); groups, chart parts and
        /// the objects a frame hosts hold children, other objects none.
        /// </summary>
        internal virtual void AddChild(DrawingObject child, int index = -1)
        {
        }

        /// <summary>
        /// Takes a child out of this object; objects that hold no children have none to take out.
        /// </summary>
        internal virtual void Remove(DrawingObject drawingObject)
        {
        }

        /// <summary>
        /// Gets the top-level object of the group tree this object is in (the object itself when it is
        /// not grouped).
        /// </summary>
        internal DrawingObject Root
        {
            get
            {
                DrawingObject drawingObject = this;
                while (drawingObject._parent != null)
                    drawingObject = drawingObject._parent;
                return drawingObject;
            }
        }

        internal int ZOrder
        {
            get { return _arrayIndex; }
        }

        /// <summary>
        /// Records the object's index in its drawing; the drawing keeps the indexes in step when it
        /// inserts or removes objects.
        /// </summary>
        internal void SetZOrderDirect(int zOrder)
        {
            _arrayIndex = zOrder;
        }

        /// <summary>
        /// Gets whether the object is painted through a bitmap compatible with the screen; notes,
        /// controls and frames whose content asks for it say yes.
        /// </summary>
        internal virtual bool RequireCompatibleBitmap
        {
            get { return false; }
        }

        // The a:*Locks attribute of each DrawingObjectLocks bit, lowest bit first.
        private static readonly string[] s_lockNames =
        {
            "noAdjustHandles", "noChangeArrowheads", "noChangeAspect", "noChangeShapeType", "noEditPoints", "noGrp",
            "noMove", "noResize", "noRot", "noSelect", "noTextEdit", "noCrop", "noUngrp", "noDrilldown",
        };

        /// <summary>
        /// Writes the locks element (a:graphicFrameLocks, a:grpSpLocks ...) with an attribute for
        /// each lock that is set.
        /// </summary>
        internal static void ExportLocks(System.Xml.XmlWriter writer, string localName, DrawingObjectLocks locks)
        {
            writer.WriteStartElement("a", localName, null);
            for (int i = 0; i < s_lockNames.Length; i++)
            {
                if (((int)locks & (1 << i)) != 0)
                    writer.WriteAttributeString(s_lockNames[i], "1");
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the locks element the reader is on (the inverse of ExportLocks): each lock
        /// attribute set to 1 or true sets its bit.
        /// </summary>
        internal static DrawingObjectLocks ImportLocks(System.Xml.XmlReader reader)
        {
            int locks = 0;
            for (int i = 0; i < s_lockNames.Length; i++)
            {
                var value = reader.GetAttribute(s_lockNames[i]);
                if (value == "1" || value == "true")
                    locks |= 1 << i;
            }
            return (DrawingObjectLocks)locks;
        }

        internal bool VisibleCore
        {
            get { return !_notVisibleCore; }
            set { _notVisibleCore = !value; }
        }

        /// <summary>
        /// Gets whether the object is saved as hidden (cNvPr hidden).
        /// </summary>
        internal bool HiddenNonVisualDrawing
        {
            get { return _cNvPr._hidden; }
        }

        public virtual bool Visible
        {
            get { return VisibleCore && !_cNvPr._hidden; }
            set
            {
                _cNvPr._hidden = !value;
                VisibleCore = value;
            }
        }

        /// <summary>
        /// Gets whether the object came from (and is saved to) the legacy VML drawing: comments and
        /// legacy controls, which stay out of the drawing's cell index.
        /// </summary>
        public virtual bool IsLegacy
        {
            get { return _isLegacy; }
            internal set { _isLegacy = value; }
        }

        /// <summary>
        /// Gets or sets whether the object is locked while the sheet is protected.
        /// </summary>
        public virtual bool Locked
        {
            get { return (_clientData & ClientData.Locked) != 0; }
            set { _clientData = value ? _clientData | ClientData.Locked : _clientData & ~ClientData.Locked; }
        }

        /// <summary>
        /// Gets or sets whether the object is printed with the sheet.
        /// </summary>
        public bool PrintObject
        {
            get { return (_clientData & ClientData.Print) != 0; }
            set { _clientData = value ? _clientData | ClientData.Print : _clientData & ~ClientData.Print; }
        }

        internal bool IsCachedLayout
        {
            get { return (_state & DrawingObjectState.CachedLayout) != 0; }
        }

        internal bool IsCachedPaintingRect
        {
            get { return (_state & DrawingObjectState.CachedPaintingRect) != 0; }
        }
    }
}
