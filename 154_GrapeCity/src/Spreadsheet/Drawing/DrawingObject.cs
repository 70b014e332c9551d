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
    public abstract partial class DrawingObject
    {
        /// <summary>The cell point of the top-left corner.</summary>
        internal AnchorPoint _startAnchorPoint;
        /// <summary>The cell point of the bottom-right corner.</summary>
        internal AnchorPoint _endAnchorPoint;
        internal Placement _placement;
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

        /// <summary>
        /// Gets the worksheet drawing that holds the object, or null while it is in none.
        /// </summary>
        internal WorksheetDrawing WorksheetDrawing
        {
            get { return _worksheetDrawing; }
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
