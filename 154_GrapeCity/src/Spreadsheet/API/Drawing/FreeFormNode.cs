/*
 * Holds the node data behind freeform shape geometry and exposes it through shape-node objects.
 * FreeFormNode is a value type holding an anchor point, up to two optional control points, editing
 * and segment types, and per-path geometry flags. FreeFormPath keeps nodes in a DynamicArray and
 * hands out references so nodes can be edited in place. ShapeNodes builds one FreeFormBuilder from
 * a shape at construction; each edit notifies the shape, changes the builder, then writes the
 * builder back to the shape. ShapeNode holds only the builder and a flat index and re-reads its
 * node on every access.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace GrapeCity.Spreadsheet.API.Drawing
{
    [DebuggerDisplay("{Location}")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct FreeFormNode
    {
        private Point _location;
        private Point? _control1;
        private Point? _control2;
        private EditingType _editingType;
        private SegmentType _segmentType;
        internal bool _isClosed;
        internal bool _isbeginningOfPath;
        internal bool _isbeginningOfSegment;
        internal bool _isStrokeAvailable;
        internal bool _3dExtrusion;
        internal GeometryFillMode _fillMode;
        /// <summary>
        /// A new node has no control points, stroke and 3D extrusion turned on, normal fill, and is
        /// not marked as the start of a path or segment.
        /// </summary>
        internal FreeFormNode(EditingType editingType, SegmentType segmentType, Point point)
        {
            EditingType = editingType;
            SegmentType = segmentType;
            _location = point;
            _control2 = _control1 = null;
            _isClosed = false;
            _isStrokeAvailable = true;
            _3dExtrusion = true;
            _isbeginningOfPath = false;
            _isbeginningOfSegment = false;
            _fillMode = GeometryFillMode.Normal;
        }

        /// <summary>
        /// Copies the fill, extrusion and stroke settings and both beginning flags from another
        /// node. Location, control points and the two types stay unchanged. Passing by ref reads
        /// the source without copying the struct.
        /// </summary>
        internal void CopyGeometrySettingFrom(ref FreeFormNode firstNode)
        {
            _fillMode = firstNode._fillMode;
            _3dExtrusion = firstNode._3dExtrusion;
            _isStrokeAvailable = firstNode._isStrokeAvailable;
            _isbeginningOfPath = firstNode._isbeginningOfPath;
            _isbeginningOfSegment = firstNode._isbeginningOfSegment;
        }

        internal void ClearControlPoints() => _control2 = _control1 = null;

        public Point Location
        {
            get => _location;
            internal set => _location = value;
        }

        internal double X => _location.X;
        internal double Y => _location.Y;
        public Point? Control1
        {
            get => _control1;
            internal set => _control1 = value;
        }
        public Point? Control2
        {
            get => _control2;
            internal set => _control2 = value;
        }

        /// <summary>
        /// For Line segments this returns true when both control points share the anchor's Y within
        /// 1e-10 and so lie on one horizontal line. Failing that, it checks for a vertical line on
        /// X. Example: anchor (0,5), ctrl1 (3,5), ctrl2 (7,5) gives true, but ctrl2 (7,6) gives
        /// false. Other segment types return false. Line nodes must have both control points set,
        /// because .Value on an empty one throws.
        /// </summary>
        internal bool IsBeautifulCurve()
        {
            if (SegmentType == SegmentType.Line)
            {
                var ctrl1 = this._control1.Value;
                if (Math.Abs(ctrl1.Y - Y) <= 1e-10)
                    return Math.Abs(this._control2.Value.Y - ctrl1.Y) <= 1e-10;
                else if (Math.Abs(ctrl1.X - X) <= 1e-10)
                    return Math.Abs(this._control2.Value.X - ctrl1.X) <= 1e-10;
            }

            return false;
        }
        /// <summary>
        /// The anchor comes first, followed by whichever control points are set. Both set gives
        /// three entries, one set gives two, and none gives only the anchor. A node with only
        /// Control2 yields {location, control2}.
        /// </summary>
        internal Point?[] Points => _control1 != null && _control2 != null ? new Point?[3] { _location, _control1, _control2 }: _control1 != null ? new Point?[2] { _location, _control1 } : _control2 != null ? new Point?[2] { _location, _control2 } : new Point?[1] { _location };

        public EditingType EditingType
        {
            readonly get => _editingType;
            set => _editingType = value;
        }

        public SegmentType SegmentType
        {
            readonly get => _segmentType;
            internal set => _segmentType = value;
        }

        public bool IsClosedNode => _isClosed;



        /// <summary>
        /// Nullable&lt;T&gt;.Value returns a copy, so each control point is copied out, shifted and
        /// stored back. Shifting the copy alone would be lost. The location field is shifted in
        /// place.
        /// </summary>
        internal void Offset(double offsetX, double offsetY)
        {
            _location.Offset(offsetX, offsetY);
            if (_control1.HasValue)
            {
                var point = _control1.Value;
                point.Offset(offsetX, offsetY);
                _control1 = point;
            }
            if (_control2.HasValue)
            {
                var point = _control2.Value;
                point.Offset(offsetX, offsetY);
                _control2 = point;
            }
        }

        /// <summary>
        /// Marks the node as both the start of a path and the start of a segment.
        /// </summary>
        internal void SetAsBeginNode() => _isbeginningOfSegment = _isbeginningOfPath = true;
    }
    public struct FreeFormPath
    {
        private GeometryFillMode _fillMode;
        private bool _stroke;
        internal DynamicArray<FreeFormNode> FreeFormNodes;

        /// <summary>
        /// With no arguments a path has stroke on and normal fill.
        /// </summary>
        public FreeFormPath() : this(true, true)
        {
        }

        internal FreeFormPath(bool stroke, bool fill)
        {
            Stroke = stroke;
            // A fill value of false maps to GeometryFillMode.None rather than Normal.
            this.FillMode = fill ? GeometryFillMode.Normal : GeometryFillMode.None;
            FreeFormNodes = new DynamicArray<FreeFormNode> (0);
        }
        internal GeometryFillMode FillMode
        {
            readonly get => _fillMode;
            set => _fillMode = value;
        }

        public bool Stroke
        {
            readonly get => _stroke;
            set => _stroke = value;
        }

        /// <summary>
        /// Reads and writes the node array's size field directly, not through AddNode or
        /// RemoveRange.
        /// </summary>
        public int Length
        {
            get => FreeFormNodes._size;
            set => FreeFormNodes._size = value;
        }

        /// <summary>
        /// Returns a ref into the backing array, so edits change the stored node rather than a
        /// copy.
        /// </summary>
        internal ref FreeFormNode this[int index] => ref FreeFormNodes._innerArray[index];

        /// <summary>
        /// The node comes in by ref, while Insert below takes its node by value.
        /// </summary>
        public void AddNode(ref FreeFormNode node)
        {
            FreeFormNodes.Add(ref node);
        }
        public void Insert(int index, FreeFormNode node)
        {
            FreeFormNodes.Insert(index, node);
        }
        internal void RemoveRange(int idx, int length)
        {
            FreeFormNodes.RemoveRange(idx, length);
        }
    }


    /// <summary>
    /// A view of one node, addressed by a flat index across all paths. It stores no node data, so
    /// it reflects later edits. After an insert or delete at a lower index, it points at a
    /// different node.
    /// </summary>
    internal sealed class ShapeNode : IShapeNode, IReadonlyArray<Point>
    {
        private FreeFormBuilder _freeFormBuilder;
        private int _index;

        public ShapeNode(FreeFormBuilder freeFormBuilder, int index)
        {
            this._freeFormBuilder = freeFormBuilder;
            this._index = index;
        }


        public EditingType EditingType
        {
            get
            {
                return GetFreeFormNode().EditingType;
            }
        }

        /// <summary>
        /// Maps the flat index to a path index and a node index. If the builder cannot map it, the
        /// result is a default node with no control points, whose Points has length 1.
        /// </summary>
        private FreeFormNode GetFreeFormNode()
        {
            if (_freeFormBuilder.GetIndexes(_index, out var pathIdx, out var nodeIdx))
                return this._freeFormBuilder.GetNode(pathIdx, nodeIdx);
            else
                return default;
        }

        public IReadonlyArray<Point> Points => this;

        public SegmentType SegmentType
        {
            get
            {
                return GetFreeFormNode().SegmentType;
            }
        }

        public int Length => GetFreeFormNode().Points.Length;


        /// <summary>
        /// Index 0 is the anchor and later indexes are the set control points, in the order Points
        /// gives.
        /// </summary>
        public Point this[int index] => GetFreeFormNode().Points[index].Value;
    }
    internal sealed class ShapeNodes : IShapeNodes
    {
        FreeFormBuilder _freeFormBuilder;
        Shape _shape;
        public ShapeNodes(Shape shape)
        {
            this._shape = shape;
            // The builder is created once from the shape and its rectangle in the worksheet
            // drawing. All later edits change this builder and are copied back to the shape by
            // UpdateShape.
            this._freeFormBuilder = FreeFormBuilder.FromShape(this._shape, this._shape.WorksheetDrawing.GetRectangle(null, shape, false), true, false);
        }
        public IShapeNode this[int index] 
        {
            get
            {
                // Indexes 0 through Count inclusive return a node view, and any other value
                // returns null.
                if (index < 0 || index > Count)
                    return null;
                else
                    return new ShapeNode(_freeFormBuilder, index);                    
            }
        }

        public int Count => _freeFormBuilder.NodeCount;

        public void Delete(int index = -1)
        {
            _freeFormBuilder.RemoveNode(ref _shape, index);
        }

        public IShapeNode Insert(int index, SegmentType segmentType, EditingType editingType, double x1, double y1, double x2 = 0, double y2 = 0, double x3 = 0, double y3 = 0)
        {
              // The shape is notified before the builder changes. After AddNodes the builder is
              // always written back, and the returned view points at the given index.
              _shape.NotifyUI (false, true, true);
              _freeFormBuilder.AddNodes(index, segmentType, editingType, x1, y1, x2, y2, x3, y3) ;
            UpdateShape();
            return new ShapeNode(_freeFormBuilder, index);
        }

        public void SetEditingType(int index, EditingType editingType)
        {
              _shape.NotifyUI (false, true, true);
              // The shape is rewritten only when the builder reports a change. The segment-type
              // and position setters below follow the same pattern.
              if(_freeFormBuilder.SetEditingType(ref _shape, index, editingType, false))
                UpdateShape();
        }

        public void SetSegmentType(int index, SegmentType segmentType)
        {
              _shape.NotifyUI (false, true, true);
              if (_freeFormBuilder.SetSegmentType(ref _shape, index, segmentType))
                UpdateShape();
        }

        public void SetPosition(int index, double x1, double y1)
        {
              _shape.NotifyUI (false, true, true);
              if (_freeFormBuilder.SetPosition(ref _shape, index, x1, y1))
                UpdateShape();
        }

        private void UpdateShape()
        {
            // Writes the builder's geometry into the shape. The field is passed by ref, so
            // ModifyShape may replace the stored shape.
            _freeFormBuilder.ModifyShape(ref _shape, false, false, false);
        }
    }

}
