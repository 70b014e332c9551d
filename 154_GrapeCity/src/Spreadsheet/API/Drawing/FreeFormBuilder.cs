/*
 * Builds and edits freeform shape geometry as paths of nodes. Each node holds a location, an
 * optional incoming handle (Control1), an optional outgoing handle (Control2), a segment type and
 * an editing type. Nodes come in two ways: through AddPath and AddNodes, or from an existing shape
 * through FromShape and BuildPath, which turn move, line, arc, quadratic and cubic segments into
 * cubic-style nodes. The editing methods change the node arrays in place and then usually call
 * ModifyShape. ModifyShape recomputes bounds, places the shape on its sheet, group or chart, and
 * writes the geometry back through BuildCustomShapeProperties. A closed path keeps an extra
 * trailing node flagged as closed that mirrors the first node, and the SetControl and SetType
 * helpers keep the two in step.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.API.Drawing
{
	/// <summary>
	/// Provides the methods for building the freeform.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.ComponentModel.Browsable(false)]
	public class FreeFormBuilder : IFreeFormBuilder, ICloneable<FreeFormBuilder>
    {

        #region constants

        /// <summary>
        /// These two negative values are sentinels for the index argument of the internal AddNodes:
        /// NEW_NODE appends to the current path and REPLACING_NODE overwrites its last node. A
        /// non-negative index is instead a flat node position that GetIndexes resolves.
        /// </summary>
        private const int NEW_NODE = -1;
        private const int REPLACING_NODE = -2;

        /// <summary>
        /// OpenPathInfo multiplies this by 24, so the helper node it inserts sits 12 units right of
        /// and 12 units below the node where the path is opened.
        /// </summary>
        private const float POINT_DEVIATION = 0.5f;


        #endregion

        #region fields

        /// <summary>
        /// The last entry is the current path, which AddNode, AddControlPointToLastNode,
        /// ConvertToShape and the parameterless OpenPath work on through _CurrentPath.
        /// </summary>
        private DynamicArray<FreeFormPath> _paths;
        /// <summary>
        /// ModifyShape adds a newly built shape to this container, as a worksheet drawing or a
        /// chart object. Builders made by Create have none.
        /// </summary>
        private IShapes _shapes;
        private Worksheet _worksheet;
        /// <summary>
        /// The shape bounds in sheet coordinates. Node coordinates are kept relative to this
        /// rectangle's top-left corner, and ModifyShape offsets them by it before placing the
        /// shape.
        /// </summary>
        private Rectangle _rect;
        /// <summary>
        /// When this size is empty, GetScaleDimension asks the UI manager for the scale instead.
        /// </summary>
        protected Size _scaleDimensions;

        #endregion

        #region properties
        /// <summary>
        /// Gets a values whether path closed, the content of path will be filled or not.
        /// </summary>
        internal bool FillClosedPath { get; set; }

        #endregion

        #region constructors
        /// <summary>
        /// Create instance of the <see cref="FreeFormBuilder"/> class.
        /// </summary>
        /// <param name="shapeContainer">The instance of container, contains <see cref="Shape"/> objects.</param>
        public FreeFormBuilder(IShapes shapeContainer)
        {
            // The worksheet comes from the drawing itself, or from the drawing of a chart object.
            // Any other container leaves it null until Create or Clone assigns it, and ModifyShape
            // and Clone both dereference it.
            _shapes = shapeContainer;
            _worksheet = _shapes is WorksheetDrawing wd ? wd.Worksheet : (_shapes as Spreadsheet.Charts.ChartObject)?.WorksheetDrawing.Worksheet;

            // The builder starts with no paths. A path has to be added before anything that goes
            // through _CurrentPath, which indexes the last path.
            _paths = new DynamicArray<FreeFormPath>(0);
        }

        /// <summary>
        /// Create and initialize instance of the <see cref="FreeFormBuilder"/> class.
        /// </summary>
        /// <param name="shapeContainer">The instance of container, contains <see cref="Shape"/> objects.</param>
        /// <param name="editingType">The editing type for first node.</param>
        /// <param name="x">The x-coordinate of first node.</param>
        /// <param name="y">The y-coordinate of first node.</param>
        public FreeFormBuilder(IShapes shapeContainer, EditingType editingType, double x, double y)
            : this(shapeContainer)
        {
            // The internal AddNodes returns without adding anything for Symmetric, so a Symmetric
            // first node is downgraded to Corner and the path still gets its start point.
            if(editingType == EditingType.Symmetric)
            {
                editingType = EditingType.Corner;
            }
            // Opens a stroked and filled path; the line node added next becomes its begin node
            // through AddNode.
            AddPath(true, true);
            AddNodes(SegmentType.Line, editingType, x, y);
        }
        #endregion

        #region methods
        /// <summary>
        /// Create clone of the current <see cref="FreeFormBuilder"/> instance.
        /// </summary>
        /// <returns>New instance of <see cref="FreeFormBuilder"/> class.</returns>
        public FreeFormBuilder Clone()
        {
            Worksheet worksheet = this._worksheet;
            var factory = worksheet._workbookSet._factory;

            // The clone is created through the workbook set's factory, so it is whatever builder
            // type that factory produces for the same container. That is why _worksheet must
            // already be set.
            FreeFormBuilder result = factory.CreateFreeFormBuilder(_shapes);

            // With no paths, the clone keeps the empty path array its constructor made.
            int count = this._paths.Length;
            if(count > 0)
            {
                result._paths = this._paths.Clone();
            }
            // The worksheet, bounds, scale dimensions and fill flag are copied, so a clone of a
            // builder without a container keeps its sheet and scale.
            result._worksheet = this._worksheet;
            result._scaleDimensions = this._scaleDimensions;
            result._rect = this._rect;
            result.FillClosedPath = FillClosedPath;
            return result;
        }


		/// <summary>
		/// Adds a new node or a control point to last node.
		/// </summary>
		/// <param name="segmentType">The value specifying a line or a curve segment.</param>
		/// <param name="editingType">The value specifying a corner or a smooth point.</param>
		/// <param name="x1">The x-coordinate of point.</param>
		/// <param name="y1">The y-coordinate of point.</param>
		/// <param name="x2">The x-coordinate of second point.</param>
		/// <param name="y2">The y-coordinate of second point.</param>
		/// <param name="x3">The x-coordinate of third point.</param>
		/// <param name="y3">The y-coordinate of third point.</param>
		/// <returns>The instance of <see cref="IFreeFormBuilder"/> interface.</returns>
		public IFreeFormBuilder AddNodes(SegmentType segmentType, EditingType editingType, double x1, double y1, double x2 = double.NaN, double y2 = double.NaN, double x3 = double.NaN, double y3 = double.NaN)
        {

			// The NaN defaults mark the optional points as absent. AddNodes picks the curve end
			// point and the handles by testing them for NaN.
			return this.AddNodes(NEW_NODE, segmentType, editingType, x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// Replaces the last node by new node.
        /// </summary>
        /// <param name="segmentType">The value specifying a line or a curve segment.</param>
        /// <param name="editingType">The value specifying a corner or a smooth point.</param>
        /// <param name="x1">The x-coordinate of point.</param>
        /// <param name="y1">The y-coordinate of point.</param>
        /// <param name="x2">The x-coordinate of second point.</param>
        /// <param name="y2">The y-coordinate of second point.</param>
        /// <param name="x3">The x-coordinate of third point.</param>
        /// <param name="y3">The y-coordinate of third point.</param>
        public void ReplaceLastNode(SegmentType segmentType, EditingType editingType, double x1, double y1, double x2 = 0, double y2 = 0, double x3 = 0, double y3 = 0)
        {
            // REPLACING_NODE makes AddNodes overwrite the current path's last node instead of
            // appending, so the path must already hold a node.
            AddNodes(REPLACING_NODE, segmentType, editingType, x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// Remove the tail nodes.
        /// </summary>
        /// <param name="index">The index of node that stars to remove (includes).</param>
        /// <param name="count">The number of nodes should be removed.</param>
        public void RemoveLastNodesFrom(int index, int count = -1)
        {
            // A positive index trims the current path. Zero or a negative index removes the whole
            // last path instead.
            if(index > 0)
            {
                ref FreeFormPath path = ref _CurrentPath;
                // A negative count keeps only the first index nodes. For example, with five nodes
                // and index 2, nodes 0 and 1 remain.
                if(count < 0)
                {
                    if(path.Length > 0)
                    {
                        path.Length = index;
                    }
                }
                else
                {
                    // With a count, exactly that many nodes starting at index are removed, and
                    // later nodes shift down.
                    path.RemoveRange(index, count);
                }
            }
            else
            {
                _paths.RemoveAt(_paths.Length - 1);
            }
        }

        /// <summary>
        /// Convert this object to a new shape instance.
        /// </summary>
        /// <returns>The instance of shape.</returns>
		public IShape ConvertToShape() => ConvertToShape(null);

        /// <summary>
        /// Convert this object to DrawingObject instance.
        /// </summary>
        /// <param name="shape">The instance of Shape that should contains new info. If null new instance will be created.</param>
        /// <returns>The instance of Shape.</returns>
        public Shape ConvertToShape(Shape shape, bool applyDisplayFormulas = false, bool approximatelyPosition = true, bool initShape = true)
        {
            // Paths with fewer than two nodes cannot draw a segment, so they are filtered out.
            // Assigning the survivors to _paths below drops them from the builder for good.
            DynamicArray<FreeFormPath> paths = new DynamicArray<FreeFormPath>(0);
            {
                int size = _paths.Length;
                for(int i = 0; i < size; i++)
                {
                    if(_paths._innerArray[i].Length > 1)
                    {
                        paths.Add(_paths._innerArray[i]);
                    }
                }
            }
            // With no drawable path, no shape is created or changed.
            if(paths.Length == 0)
            {
                return null;
            }
            _paths = paths;
            // From here on only the last surviving path is inspected and has its first and last
            // nodes flagged.
            var path = _CurrentPath;
            if(path.Length <= 1)
            {
                return null;
            }
            // Two nodes at exactly the same location form a zero-length line, so no shape is
            // produced.
            if(path.Length == 2)
            {
                Point point1 = path[0].Location;
                Point point2 = path[1].Location;
                if(point1.X == point2.X && point1.Y == point2.Y)
                {
                    return null;
                }
            }
            var worksheet = this._worksheet;

            // A given shape is reused and reset to custom geometry. Otherwise a fresh shape is
            // created, and ModifyShape later adds it to the container.
            bool couldModifyShape = shape != null;
            if(couldModifyShape)
            {
                shape.ResetToCustomShape();
            }
            else
            {
                shape = new Shape(default(AutoShapeType));
            }
            if (initShape)
            {
                // The default style and the theme's shape-tree extension data are applied only
                // when initShape is set. Text settings below are generated either way.
                WorksheetDrawing.GenerateDefaultStyle(ref shape.ShapeProperties._shapeStyle, true, true, true, true);
                var workbook = worksheet._workbook;
                workbook.Theme.extensionData?.ApplyToShapeTree(shape, workbook);
            }
            WorksheetDrawing.GenerateDefaultTextSetting(shape);

            // These are refs into the stored path, so the flags set here persist and are read
            // later by BuildCustomShapeProperties and mp_ConcatNodeArray.
            ref var firstNode = ref _CurrentPath[0];
            ref var lastNode = ref _CurrentPath[_CurrentPath.Length - 1];
            firstNode._isbeginningOfPath = true;
            firstNode._isbeginningOfSegment = true;
            // The first node carries the path's stroke and fill mode because
            // BuildCustomShapeProperties copies them from a beginning-of-path node onto the output
            // geometry.
            firstNode._isStrokeAvailable = _CurrentPath.Stroke;
            firstNode._fillMode = _CurrentPath.FillMode;

            // ArePointsVeryDeviated is true when both axis gaps are within 0.1, or exactly zero
            // when approximatelyPosition is false. For example, first (10,10) and last
            // (10.05,9.95) count as closed only in approximate mode.
            bool isClosed = ArePointsVeryDeviated(firstNode.Location, lastNode.Location, approximatelyPosition);
            if(isClosed)
            {
                // The last node becomes the closing node. The first node takes its segment and
                // editing type, so the segment that returns to the start is drawn as the last
                // stroke was.
                lastNode._isClosed = true;
                firstNode.SegmentType = lastNode.SegmentType;
                firstNode.EditingType = lastNode.EditingType;

                // FillClosedPath makes the fill follow closure: Normal when the path closes, None
                // when it stays open.
                if(FillClosedPath)
                {
                    _CurrentPath.FillMode = GeometryFillMode.Normal;
                }
            }
            else
            {
                if(FillClosedPath)
                {
                    _CurrentPath.FillMode = GeometryFillMode.None;
                }
            }
            // A shape that was created here is added to the container (isAddingShape is true). A
            // reused shape is only updated, and no change event is raised.
            ModifyShape(ref shape, !couldModifyShape, applyDisplayFormulas, false);
            return shape;
        }

        #endregion

        /// <summary>
        /// Returns a ref, so writes through it change the stored path. It needs at least one path,
        /// because an empty array would be indexed at -1.
        /// </summary>
        private ref FreeFormPath _CurrentPath => ref _paths._innerArray[_paths.Length - 1];

        internal void AddNode(ref FreeFormNode node)
        {
            // The check runs before the add, because only the node that lands in an empty path
            // must become the begin node.
            bool initFirstNode = _CurrentPath.Length == 0;
            _CurrentPath.AddNode(ref node);
            if(initFirstNode)
            {
                _CurrentPath.FreeFormNodes._innerArray[0].SetAsBeginNode();
            }
        }

        /// <summary>
        /// Inserting at the head makes the new node the begin node and clears the begin flags of
        /// the old head, now at index 1, so only one node opens the path.
        /// </summary>
        internal void InsertNode(int index, ref FreeFormNode node)
        {
            _CurrentPath.FreeFormNodes.Insert(index, node);
            if(index == 0)
            {
                _CurrentPath.FreeFormNodes._innerArray[0].SetAsBeginNode();
                if(_CurrentPath.Length > 1)
                {
                    _CurrentPath.FreeFormNodes._innerArray[1]._isbeginningOfPath = false;
                    _CurrentPath.FreeFormNodes._innerArray[1]._isbeginningOfSegment = false;
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether the current path contains any node.
        /// </summary>
        internal bool IsCurrentPathContainedNode => this._CurrentPath.Length != 0;

        /// <summary>
        /// Add additional control point to end Node
        /// </summary>
        /// <param name="point">The second control point.</param>
        internal void AddControlPointToLastNode(Point point)
        {
            // Does nothing on an empty path. Callers set the last node's outgoing handle just
            // before appending the next node, so the segment between them has both handles.
            if(_CurrentPath.Length < 1)
            {
                return;
            }

            ref var node = ref _CurrentPath[_CurrentPath.Length - 1];
            node.Control2 = point;
        }

        /// <summary>
        /// Gets the instance of array of <see cref="FreeFormNode"/> structures.
        /// </summary>
        /// <param name="pathIndex">The index of path.</param>
        /// <param name="length">The length of nodes.</param>
        /// <param name="includesClosedNode">Specifies the closed node should be included or not.</param>
        /// <returns>The instance of array reference.</returns>
        public FreeFormNode[] GetNodes(int pathIndex, out int length, bool includesClosedNode = true)
        {
            // An index outside the paths yields null with length 0.
            if(pathIndex < 0 || pathIndex >= _paths.Length)
            {
                length = 0;
                return null;
            }
            // The returned array is the backing store and can be longer than the path, so callers
            // must stop at length. Leaving out the closed node drops the trailing mirror from the
            // count.
            length = _paths._innerArray[pathIndex].Length;
            if(!includesClosedNode && IsClosedPath(pathIndex))
            {
                length -= 1;
            }
            return _paths._innerArray[pathIndex].FreeFormNodes._innerArray;
        }

        /// <summary>
        /// Gets the instance of <see cref="FreeFormNode"/> structure.
        /// </summary>
        /// <param name="pathIndex">The index of path.</param>
        /// <param name="nodeIndex">The index of node.</param>
        /// <returns>The instance of <see cref="FreeFormNode"/> structure.</returns>
        public FreeFormNode GetNode(int pathIndex, int nodeIndex)
        {
            // There is no range check. FreeFormNode is a struct, so the result is a copy, and
            // changing it does not touch the builder.
            return _paths._innerArray[pathIndex][nodeIndex];
        }

        /// <summary>
        /// Gets the number of paths.
        /// </summary>
        public int PathCount => _paths.Length;

        internal void ReplacePaths(FreeFormPath[] paths)
        {
            // Replaces every path, including the current one, with the given array in order.
            _paths.Clear();
            _paths.AddRange(paths);
        }

        /// <summary>
        /// Gets the instance of <see cref="Rectangle"/> structure that specifies the start position and end position of shape.
        /// </summary>
        public Rectangle ShapeBounds => _rect;

        /// <summary>
        /// Fills in missing handles for every path. isInitialize is false, so Symmetric nodes are
        /// also turned into Corner.
        /// </summary>
        internal void EvaluateControlPoints()
        {
            for(int pathIndex = 0; pathIndex < _paths.Length; pathIndex++)
            {
                EvaluateControlPoints(ref _paths._innerArray[pathIndex].FreeFormNodes, false);
            }
        }

        /// <summary>
        /// Handles are evaluated per path first, then paths are merged into geometry groups, and
        /// only then written into the shape.
        /// </summary>
        internal void BuildCustomShapeProperties(Shape shape, Rectangle shapeRect, bool isInitialize)
        {

            // Evaluate Control Points
            for(int pathIndex = 0; pathIndex < _paths.Length; pathIndex++)
            {
                // isInitialize is passed through, so the first write in ModifyShape keeps
                // Symmetric editing types and the second one converts them.
                EvaluateControlPoints(ref this._paths._innerArray[pathIndex].FreeFormNodes, isInitialize);
            }

            DynamicArray<FreeFormPath> flattenArrayNode = mp_ConcatNodeArray(_paths);
            BuildCustomShapeProperties(ref flattenArrayNode, shape, shapeRect, isInitialize);
        }

        /// <summary>
        /// Resets the shape to custom geometry and writes one Geometry per merged path. Each node
        /// becomes a MoveTo, LineTo, CubicBezierTo or closing segment, and also a connection site
        /// whose guides depend on the node offset and the shape size.
        /// </summary>
        internal static void BuildCustomShapeProperties(ref DynamicArray<FreeFormPath> flattenArrayNode, Shape shape, Rectangle shapeRect, bool isInitialize)
        {
            shape.ResetToCustomShape();

            // The counter runs across all paths, so guide names stay unique within the shape. A
            // first path with three nodes uses connsiteX0 to connsiteX2, and the next path starts
            // at 3.
            int connectionIndex = 0;
            ShapeProperties shapeProperties = shape.ShapeProperties;
            int pathCount = flattenArrayNode.Length;
            var unitConverter = UnitConverter.DefaultInternal;
            for(int pathIndex = 0; pathIndex < pathCount; pathIndex++)
            {
                ref var nodes = ref flattenArrayNode._innerArray[pathIndex].FreeFormNodes;

                var currentPath = Geometry.DefaultPreset;
                currentPath._fillMode = GeometryFillMode.None;
                shapeProperties._textRect = new AdjRect(65532, 65531, 65530, 65529);

                ref ShapeGuideStorage shapeAdjList = ref shapeProperties._shapeGuideStorage;
                ref DynamicArray<ushort> shapeGuides = ref shapeProperties._shapeGuides;
                ref DynamicArray<ConnectionSite> connectionSites = ref shapeProperties._connectionSites;

                // A zero width or height would be the divisor of the multiply-divide guides below
                // and would also give the geometry no size, so it becomes 0.01.
                if(shapeRect.Height == 0d)
                {
                    shapeRect.Height = 0.01d;
                }
                if(shapeRect.Width == 0d)
                {
                    shapeRect.Width = 0.01d;
                }
                currentPath._width = shapeRect.Width;
                currentPath._height = shapeRect.Height;

                double prePointX = 0;
                double prePointY = 0;
                for(int i = 0, iLength = nodes.Length; i < iLength; i++)
                {
                    ref FreeFormNode node = ref nodes._innerArray[i];
                    Point nodePoint = node.Location;

                    // Node locations are sheet-relative or builder-relative, so they are shifted
                    // to the rectangle's top-left before being written as geometry coordinates.
                    nodePoint.Offset(-shapeRect.X, -shapeRect.Y);

                    var stringConnectionIndex = connectionIndex.ToString(SpreadsheetHelper.InvariantCultureInfo);
                    connectionIndex++;
                    // The connection guide ties the node's X offset, in EMUs, to the shape width,
                    // in EMUs, through a multiply-divide formula. The Y guide below does the same
                    // with the height.
                    ushort connectionSiteX1 = shapeAdjList.Add(new ShapeGuide("connsiteX" + stringConnectionIndex, ShapeGuide.Formula.MultiplyDivide, unitConverter.PixelsToEmus(nodePoint.X), 65534, unitConverter.PixelsToEmus(shapeRect.Width)));
                    shapeGuides.Add(connectionSiteX1);

                    ushort connectionSiteY1 = shapeAdjList.Add(new ShapeGuide("connsiteY" + stringConnectionIndex, ShapeGuide.Formula.MultiplyDivide, unitConverter.PixelsToEmus(nodePoint.Y), 65533, unitConverter.PixelsToEmus(shapeRect.Height)));
                    shapeGuides.Add(connectionSiteY1);

                    ConnectionSite connectionSite = new ConnectionSite(0, connectionSiteX1, connectionSiteY1);
                    connectionSites.Add(connectionSite);

                    // A node that begins a segment only moves the pen. A node that also begins a
                    // path transfers its stroke, extrusion and fill onto the geometry.
                    if(node._isbeginningOfSegment)
                    {
                        if(node.Control2.HasValue)
                        {
                            Point control2 = node.Control2.Value;
                            control2.Offset(-shapeRect.X, -shapeRect.Y);
                        }
                        if(node.Control1.HasValue)
                        {
                            node.Control1.Value.Offset(-shapeRect.X, -shapeRect.Y);
                        }
                        currentPath.MoveTo(nodePoint.X, nodePoint.Y);
                        if(node._isbeginningOfPath)
                        {
                            currentPath._stroke = node._isStrokeAvailable;
                            currentPath._3dExtrusion = node._3dExtrusion;
                            currentPath._fillMode = node._fillMode;
                        }
                    }
                    else
                    {
                        // The closing node draws the edge back to the start unless it lies within
                        // 0.1 of the previous point. The path is then closed either way.
                        if(node._isClosed)
                        {
                            bool isSamePoint = ArePointsVeryDeviated(nodePoint, new Point(prePointX, prePointY));
                            if(!isSamePoint)
                            {
                                if(node.SegmentType == SegmentType.Curve)
                                {
                                    // GetBeforeNode returns the preceding node, whose outgoing
                                    // handle starts the curve. That node's Control2 must be set,
                                    // which EvaluateControlPoints ensures for nodes with a
                                    // successor.
                                    FreeFormNode? beforeNode = GetBeforeNode(nodes, i);
                                    Point prePoint = beforeNode.Value.Control2.Value;
                                    prePoint.Offset(-shapeRect.X, -shapeRect.Y);

                                    Point curPoint = node.Control1.Value;
                                    curPoint.Offset(-shapeRect.X, -shapeRect.Y);

                                    currentPath.CubicBezierTo(prePoint.X, prePoint.Y, curPoint.X, curPoint.Y, nodePoint.X, nodePoint.Y);
                                }
                                else
                                {
                                    currentPath.LineTo(nodePoint.X, nodePoint.Y);
                                }
                            }

                            currentPath.Close();
                        }
                        else
                        {
                            // Open segments are drawn by the node that ends them. A curve runs
                            // from the previous node's outgoing handle through this node's
                            // incoming handle.
                            switch(node.SegmentType)
                            {
                                case SegmentType.Curve:
                                    Point p0 = nodePoint;
                                    // When a handle is missing, it falls back to the node's own
                                    // location.
                                    Point p1 = nodePoint;
                                    if(node.Control2.HasValue)
                                    {
                                        p1 = node.Control2.Value;
                                        p1.Offset(-shapeRect.X, -shapeRect.Y);
                                    }
                                    if(node.Control1.HasValue)
                                    {
                                        p0 = node.Control1.Value;
                                        p0.Offset(-shapeRect.X, -shapeRect.Y);
                                    }
                                    FreeFormNode? prevNode = GetBeforeNode(nodes, i);
                                    Point c = prevNode.Value.Control2.Value;
                                    c.Offset(-shapeRect.X, -shapeRect.Y);

                                    currentPath.CubicBezierTo(c.X, c.Y, p0.X, p0.Y, nodePoint.X, nodePoint.Y);
                                    break;
                                case SegmentType.Line:
                                    FreeFormNode? prevNode2 = GetBeforeNode(nodes, i);
                                    Point c2 = prevNode2.Value.Control2.Value;
                                    c2.Offset(-shapeRect.X, -shapeRect.Y);

                                    Point c1 = node.Control1.Value;
                                    c1.Offset(-shapeRect.X, -shapeRect.Y);

                                    // A line segment ignores handles in the output and only draws
                                    // straight to the node.
                                    currentPath.LineTo(nodePoint.X, nodePoint.Y);
                                    break;
                            }
                        }
                    }

                    // The previous point feeds the closing check, which decides whether a closing
                    // edge is needed before Close.
                    prePointX = nodePoint.X;
                    prePointY = nodePoint.Y;
                }

                // One Geometry is added per merged path, so sub-paths merged by mp_ConcatNodeArray
                // share a single geometry.
                shapeProperties._paths.Add(ref currentPath);
            }
        }

        /// <summary>
        /// Merges paths into geometry groups. A path whose first node begins a path opens a new
        /// group, and any other path is appended to the group before it. The first path is expected
        /// to begin a path, or there is no group to append to.
        /// </summary>
        private DynamicArray<FreeFormPath> mp_ConcatNodeArray(DynamicArray<FreeFormPath> flattenNodes)
        {
            DynamicArray<FreeFormPath> flattenArrayNode = new DynamicArray<FreeFormPath>(0);

            for(int pathIndex = 0; pathIndex < flattenNodes.Length; pathIndex++)
            {
                DynamicArray<FreeFormNode> nodes = flattenNodes._innerArray[pathIndex].FreeFormNodes;
                ref FreeFormNode node = ref nodes._innerArray[0];
                if(node._isbeginningOfPath)
                {
                    flattenArrayNode.Length += 1;
                    // The path's fill mode is copied onto its first node, because
                    // BuildCustomShapeProperties reads the fill only from that node.
                    node._fillMode = flattenNodes._innerArray[pathIndex].FillMode;
                }
                ref DynamicArray<FreeFormNode> mergedNode = ref flattenArrayNode._innerArray[flattenArrayNode.Length - 1].FreeFormNodes;
                // A new group starts with an empty node array, which is allocated on first use.
                if(mergedNode._innerArray == null)
                {
                    mergedNode = new DynamicArray<FreeFormNode>(0);
                }
                // Copies only the used nodes (_size), not the spare capacity of the backing array.
                mergedNode.Add(nodes._innerArray, 0, nodes._size);
            }

            return flattenArrayNode;
        }

        /// <summary>
        /// Tests whether pt1 lies on the segment from pt0 to pt2: the direct length must equal the
        /// two-leg length within 0.1. For (0,0), (1,0), (2,0) this gives 2-1-1 = 0, so true. For
        /// (0,0), (1,1), (2,0) it gives about -0.83, so false. A point beyond either end also
        /// fails.
        /// </summary>
        private bool IsClosePathWithDeviation(Point pt0, Point pt1, Point pt2)
        {
            double pt0Pt2Length = Math.Sqrt(Math.Pow((pt2.X - pt0.X), 2) + Math.Pow((pt2.Y - pt0.Y), 2));
            double pt0Pt1Length = Math.Sqrt(Math.Pow((pt1.X - pt0.X), 2) + Math.Pow((pt1.Y - pt0.Y), 2));
            double pt1Pt2Length = Math.Sqrt(Math.Pow((pt2.X - pt1.X), 2) + Math.Pow((pt2.Y - pt1.Y), 2));

            if(Math.Abs(pt0Pt2Length - pt0Pt1Length - pt1Pt2Length) <= 0.1f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the points are close, meaning both axis differences are at most 0.1,
        /// or exactly equal when the default threshold is off. For example, (0,0) and (0.1,0.05)
        /// give true, while (0,0) and (0.2,0) give false.
        /// </summary>
        private static bool ArePointsVeryDeviated(Point pt0, Point pt1, bool applyDefaultThreshold = true)
        {
            float threshold = applyDefaultThreshold ? 0.1f : 0f;
            return Math.Abs(pt0.X - pt1.X) <= threshold && Math.Abs(pt0.Y - pt1.Y) <= threshold;
        }

        /// <summary>
        /// Fills only handles that are missing. Interior nodes, counting the wrap-around of closed
        /// paths, get a straight one-third handle or a smooth handle depending on the editing and
        /// segment types. End nodes of open paths get only the handle that faces their single
        /// neighbour.
        /// </summary>
        internal static void EvaluateControlPoints(ref DynamicArray<FreeFormNode> freeFromNodes, bool isInitialize, bool smoothCtrlPoint = false)
        {
            for(int i = 0; i < freeFromNodes.Length; i++)
            {
                ref FreeFormNode freeFormNode = ref freeFromNodes._innerArray[i];

                FreeFormNode? prevNode = GetBeforeNode(freeFromNodes, i);
                FreeFormNode? nextNode = GetAfterNode(freeFromNodes, i);
                if(prevNode.HasValue && nextNode.HasValue)
                {
                    if(!freeFormNode.Control1.HasValue)
                    {
                        // Both nodes at or below Corner in the enum order, or both segments Line,
                        // give a straight incoming handle and turn the segment into a Line.
                        // Otherwise a smooth handle is used and the segment becomes a Curve.
                        if(prevNode.Value.EditingType <= EditingType.Corner && freeFormNode.EditingType <= EditingType.Corner || (prevNode.Value.SegmentType == SegmentType.Line && freeFormNode.SegmentType == SegmentType.Line))
                        {
                            FreeFormNode values = prevNode.Value;
                            // The handle is one third of the way back toward the previous node.
                            // For example, previous (0,0) and node (9,3) give (6,2).
                            var control1 = new Point((freeFormNode.X - ((freeFormNode.X - values.X) / 3)),
                                                     (freeFormNode.Y - ((freeFormNode.Y - values.Y) / 3)));
                            freeFormNode.Control1 = control1;
                            freeFormNode.SegmentType = SegmentType.Line;
                        }
                        else
                        {
                            // FindSmoothCurveControlPoint returns [incoming handle, point,
                            // outgoing handle], so index 0 is the incoming side and index 2, used
                            // below, is the outgoing side.
                            var control = FindSmoothCurveControlPoint(prevNode.Value.Location, freeFormNode.Location, nextNode.Value.Location, smoothCtrlPoint);
                            freeFormNode.Control1 = control[0];
                            freeFormNode.SegmentType = SegmentType.Curve;
                        }
                    }

                    if(!freeFormNode.Control2.HasValue)
                    {
                        if(nextNode.Value.EditingType <= EditingType.Corner && freeFormNode.EditingType <= EditingType.Corner
                            || (freeFormNode.SegmentType == SegmentType.Line && nextNode.Value.EditingType <= EditingType.Corner) || (nextNode.Value.SegmentType == SegmentType.Line && freeFormNode.SegmentType <= SegmentType.Line))
                        {
                            FreeFormNode values = nextNode.Value;
                            // The handle is one third of the way toward the next node. For
                            // example, node (0,0) and next (9,3) give (3,1).
                            var control1 = new Point((freeFormNode.X + ((values.X - freeFormNode.X) / 3)),
                                                     (freeFormNode.Y + ((values.Y - freeFormNode.Y) / 3)));
                            freeFormNode.Control2 = control1;
                        }
                        else
                        {
                            var control = FindSmoothCurveControlPoint(prevNode.Value.Location, freeFormNode.Location, nextNode.Value.Location, smoothCtrlPoint);
                            freeFormNode.Control2 = control[2];
                        }
                    }
                }
                else // the ending node
                {
                    // The last node of an open path has only a predecessor and gets only an
                    // incoming handle. The first node has only a successor and gets only an
                    // outgoing handle.
                    if(prevNode.HasValue)
                    {
                        if(!freeFormNode.Control1.HasValue)
                        {
                            FreeFormNode values = prevNode.Value;
                            Point? control1;
                            if(values.EditingType == EditingType.Corner && freeFormNode.EditingType <= EditingType.Corner)
                            {
                                control1 = new Point((freeFormNode.X - ((freeFormNode.X - values.X) / 3)),
                                                       (freeFormNode.Y - ((freeFormNode.Y - values.Y) / 3)));
                                freeFormNode.SegmentType = SegmentType.Line;
                            }
                            else
                            {
                                // Passing the node itself as the after point measures the chord
                                // from the previous node to this node and places the handle 0.175
                                // of that chord back from the node.
                                var control = FindSmoothCurveControlPoint(prevNode.Value.Location, freeFormNode.Location, freeFormNode.Location);
                                control1 = control[0];
                                freeFormNode.SegmentType = SegmentType.Curve;
                            }
                            freeFormNode.Control1 = control1;
                        }
                    }
                    else if(nextNode.HasValue)
                    {
                        if(!freeFormNode.Control2.HasValue)
                        {
                            FreeFormNode values = nextNode.Value;
                            var control1 = new Point((freeFormNode.X + ((values.X - freeFormNode.X) / 3)),
                                                     (freeFormNode.Y + ((values.Y - freeFormNode.Y) / 3)));
                            freeFormNode.Control2 = control1;
                        }
                    }
                }
            }

            // Outside initialization, Symmetric nodes are turned into Corner. ModifyShape's final
            // geometry write uses this mode.
            if(!isInitialize)
            {
                for(int i = 0; i < freeFromNodes.Length; i++)
                {
                    ref FreeFormNode node = ref freeFromNodes._innerArray[i];
                    if(node.EditingType == EditingType.Symmetric)
                    {
                        node.EditingType = EditingType.Corner;
                    }
                }
            }
        }

        private static FreeFormNode? GetBeforeNode(DynamicArray<FreeFormNode> a, int index)
        {
            // The lookup wraps around closed paths, so the first node of a closed path gets a
            // predecessor.
            int prevIndex = GetBeforeIndex(a, index);
            if(prevIndex >= 0)
            {
                return a._innerArray[prevIndex];
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for paths with fewer than two nodes and for the head of an open path. For the
        /// head of a closed path it wraps: if the trailing closed node sits on the head, it is a
        /// mirror and the real predecessor is count-2, otherwise it is count-1. For A, B, C, A',
        /// the predecessor of 0 is 2.
        /// </summary>
        private static int GetBeforeIndex(DynamicArray<FreeFormNode> a, int index)
        {
            int count = a.Length;
            if(count < 2)
            {
                return -1;
            }

            if(index == 0 && a._innerArray[count - 1]._isClosed)
            {
                bool isClosedWell = ArePointsVeryDeviated(a._innerArray[0].Location, a._innerArray[count - 1].Location);
                if(isClosedWell)
                {
                    return count - 2;
                }
                else
                {
                    return count - 1;
                }
            }
            else if(index > 0)
            {
                return index - 1;
            }
            return -1;
        }

        private static FreeFormNode? GetAfterNode(DynamicArray<FreeFormNode> a, int index)
        {
            int nextIndex = GetAfterIndex(a, index);
            if(nextIndex >= 0)
            {
                return a._innerArray[nextIndex];
            }
            return null;
        }

        /// <summary>
        /// Mirrors GetBeforeIndex. The node just before a closed last node wraps to 0 rather than
        /// to the mirror. The closed last node itself leads to 1 when it sits on the head, standing
        /// in for node 0, otherwise to 0. For A, B, C, A', node 2 leads to 0 and node 3 leads to 1.
        /// </summary>
        private static int GetAfterIndex(DynamicArray<FreeFormNode> a, int index)
        {
            int count = a.Length;
            if(count < 2)
            {
                return -1;
            }
            int lastIndex = count - 1;
            if(index == lastIndex && a._innerArray[lastIndex]._isClosed)
            {
                bool isClosedWell = ArePointsVeryDeviated(a._innerArray[0].Location, a._innerArray[lastIndex].Location);
                if(isClosedWell)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else if(index < count - 1)
            {
                if(index + 1 == lastIndex && a._innerArray[lastIndex]._isClosed)
                {
                    return 0;
                }
                return index + 1;
            }
            return -1;
        }

        /// <summary>
        /// Public form without handle shortening. Both handles are 0.175 of the before-to-after
        /// chord.
        /// </summary>
        public static Point?[] FindSmoothCurveControlPoint(Point? pt_before, Point pt, Point? pt_after)
        {
            return FindSmoothCurveControlPoint(pt_before, pt, pt_after, false);
        }

        /// <summary>
        /// Handles lie on a line parallel to the chord from the before point to the after point, on
        /// either side of pt. A missing neighbour counts as pt, and its handle slot is null. For
        /// example, before (0,0), pt (10,5) and after (20,0) give handles (6.5,5) and (13.5,5).
        /// </summary>
        internal static Point?[] FindSmoothCurveControlPoint(Point? pt_before, Point pt, Point? pt_after, bool smoothCtrlPoint)
        {
            double ratio = 0.175;
            const int SMOOTH_COEFFICIENT = 2;
            DynamicArray<Point?> result = new DynamicArray<Point?>(0);
            Point pt_1 = pt_before.HasValue ? pt_before.Value : pt;
            Point pt_2 = pt_after.HasValue ? pt_after.Value : pt;

            double dx = pt_2.X - pt_1.X;
            double dy = pt_2.Y - pt_1.Y;
            double m1, m2;

            if(smoothCtrlPoint)
            {
                double pt_pt_1 = Math.Sqrt(Math.Pow(pt.X - pt_1.X, 2) + Math.Pow(pt.Y - pt_1.Y, 2));
                double pt_pt_2 = Math.Sqrt(Math.Pow(pt.X - pt_2.X, 2) + Math.Pow(pt.Y - pt_2.Y, 2));
                double pt_1_pt_2 = Math.Sqrt(dx * dx + dy * dy);

                // Smoothing shortens each handle when pt is close to that neighbour: the factor is
                // twice the neighbour distance over the chord, capped at 1. A distance of 2 on a
                // chord of 20 gives 0.2, so that handle spans 0.035 of the chord.
                m1 = Math.Min(1, (SMOOTH_COEFFICIENT * pt_pt_1) / pt_1_pt_2);
                m2 = Math.Min(1, (SMOOTH_COEFFICIENT * pt_pt_2) / pt_1_pt_2);
            }
            else
            {
                m1 = m2 = 1;
            }

            Point pt_a = new Point(pt.X - ratio * m1 * dx, pt.Y - ratio * m1 * dy);
            Point pt_b = new Point(pt.X + ratio * m2 * dx, pt.Y + ratio * m2 * dy);
            if(pt_before.HasValue)
            {
                result.Add(pt_a);
            }
            else
            {
                result.Add(null);
            }
            result.Add(pt);
            if(pt_after.HasValue)
            {
                result.Add(pt_b);
            }
            else
            {
                result.Add(null);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Bounds of every node location in every path. Handles are not included, so curves bulging
        /// past their nodes extend beyond this rectangle.
        /// </summary>
        internal Rectangle CalculateShapeRect()
        {
            return CalculateShapeRect(ref _paths);

        }
        internal static Rectangle CalculateShapeRect(ref DynamicArray<FreeFormPath> paths)
        {
            DynamicArray<Point> points = new DynamicArray<Point>(0);
            for(int pathi = 0; pathi < paths.Length; pathi++)
            {
                for(int nodei = 0; nodei < paths._innerArray[pathi].Length; nodei++)
                {
                    points.Add(paths._innerArray[pathi][nodei].Location);
                }
            }
            // MinMax yields left, right, top and bottom, and the Rectangle here is built from
            // left, top, right and bottom.
            GeometryHelper.MinMax(points.ToArray(), out var l, out var r, out var t, out var b);
            return new Rectangle(l, t, r, b);
        }


        /// <summary>
        /// Makes a builder without a container, so ModifyShape adds no shape to any collection. The
        /// sheet, bounds and scale are set directly instead of being derived from a container.
        /// </summary>
        internal static FreeFormBuilder Create(Worksheet worksheet, Rectangle shapeRect, Size scaleDimensions)
        {
            var factory = worksheet._workbookSet._factory;
            FreeFormBuilder freeFormBuilder = factory.CreateFreeFormBuilder((IShapes)null);
            freeFormBuilder._worksheet = worksheet;
            freeFormBuilder._rect = shapeRect;
            freeFormBuilder._scaleDimensions = scaleDimensions;
            return freeFormBuilder;
        }

        public static FreeFormBuilder FromShape(Shape shape, Rectangle shapeRect, bool correctEditingType, bool fillClosedPath = false)
        {
            var graphic = shape.FindChartShape(false);
            // A shape inside a chart gets the chart object as its container. Otherwise the shape's
            // worksheet drawing is used.
            IShapes shapes = graphic != null ? (Spreadsheet.Charts.ChartObject)((GraphicFrame)graphic).GraphicObject : shape.WorksheetDrawing;

            Worksheet worksheet = shape.WorksheetDrawing.Worksheet;
            var factory = worksheet._workbookSet._factory;
            FreeFormBuilder freeFormBuilder = factory.CreateFreeFormBuilder(shapes);

            // A zero side becomes 0.001 so the geometry evaluation gets a rectangle with non-zero
            // size.
            shapeRect.Width = (shapeRect.Width == 0) ? 0.001 : shapeRect.Width;
            shapeRect.Height = (shapeRect.Height == 0) ? 0.001 : shapeRect.Height;
            freeFormBuilder._rect = shapeRect;
            // The sheet position is kept in _rect, but evaluation uses a rectangle at (0,0), so
            // nodes come out relative to the shape's top-left corner.
            shapeRect.Location = new Point();

            freeFormBuilder.BuildPath(shape, shapeRect);
            freeFormBuilder.FillClosedPath = fillClosedPath;

            if(correctEditingType)
            {
                // Editing types are inferred from the handle geometry, because BuildPath assigns
                // fixed types per segment kind.
                freeFormBuilder.CorrectEditingType();
            }
            return freeFormBuilder;
        }

        /// <summary>
        /// Turns the shape's geometry into nodes. For each drawing segment, the outgoing handle is
        /// set on the previous node through AddControlPointToLastNode, and then the new node is
        /// appended carrying its incoming handle.
        /// </summary>
        internal void BuildPath(Shape shape, Rectangle shapeRect, bool approximatelyPosition = true)
        {
            shape.EnsureData();

            var paths = shape.ShapeProperties._paths._innerArray;
            int count = shape.ShapeProperties._paths._size;
            _paths = new DynamicArray<FreeFormPath>(0);
            for(int pathi = 0; pathi != count; pathi++)
            {
                ref var path = ref paths[pathi];
                var segments = path._segments._innerArray;
                var ct = path._segments._size;
                Point firstPoint = new Point(), prePoint = new Point();

                for(int segmenti = 0; segmenti != ct; segmenti++)
                {
                    ref var segment = ref segments[segmenti];
                    switch(segment._type)
                    {
                        case GeometrySegmentType.MoveTo:
                            int ct1 = this._paths.Length;
                            // Consecutive MoveTos would leave a one-node path, so that path's node
                            // is dropped and the path reused. The very first MoveTo always adds a
                            // path, because _paths starts empty.
                            if(ct1 > 0 && this._CurrentPath.Length == 1)//edit end point
                            {
                                _CurrentPath.FreeFormNodes.Clear();
                            }
                            else
                            {
                                _paths.EnsureMoreCapacity(1);
                                _paths.Add(new FreeFormPath());
                            }

                            this._CurrentPath.FillMode = path._fillMode;
                            this._CurrentPath.Stroke = path._stroke;
                            firstPoint = segment.EvaluatePoint(shape, ref shapeRect, ref path, 0);
                            FreeFormNode node = new FreeFormNode(EditingType.Corner, SegmentType.Line, firstPoint);
                            // Only a MoveTo at segment 0 marks the beginning of a path. A later
                            // MoveTo inside the same geometry starts a new FreeFormPath that
                            // mp_ConcatNodeArray merges back into this geometry's group.
                            if(segmenti == 0)
                            {
                                node._isStrokeAvailable = path._stroke;
                                node._3dExtrusion = path._3dExtrusion;
                                node._fillMode = path._fillMode;
                                node._isbeginningOfPath = true;
                            }
                            node._isbeginningOfSegment = true;
                            node.Control1 = null;
                            this._CurrentPath.AddNode(ref node);
                            prePoint = firstPoint;
                            break;
                        case GeometrySegmentType.LineTo:
                            Point pt = segment.EvaluatePoint(shape, ref shapeRect, ref path, 0);
                            node = new FreeFormNode(EditingType.Corner, SegmentType.Line, pt);
                            // A line gets handles at its thirds. For previous (0,0) and point
                            // (6,3), the previous node gets outgoing (2,1) and the new node
                            // incoming (4,2).
                            Point c1 = new Point(prePoint.X + (pt.X - prePoint.X) / 3, prePoint.Y + (pt.Y - prePoint.Y) / 3);
                            Point c2 = new Point(pt.X - (pt.X - prePoint.X) / 3, pt.Y - (pt.Y - prePoint.Y) / 3);
                            node.Control1 = c2;
                            AddControlPointToLastNode(c1);
                            this._CurrentPath.AddNode(ref node);
                            prePoint = pt;
                            break;
                        case GeometrySegmentType.ArcTo:
                            segment.EvaluateArcRadius(shape, ref shapeRect, ref path, out var hr, out var vr);

                            // Dividing by 60000 turns the stored angles into degrees, which is the
                            // unit of the 90-degree split below.
                            double arcStartAngle = segment._arcStartAngle.Evaluate(shape, ref shapeRect, true) / 60000.0;
                            double arcSwingAngle = segment._arcSwingAngle.Evaluate(shape, ref shapeRect, true) / 60000.0;
                            // The arc is split into pieces of at most 90 degrees each. A swing of
                            // 200 gives ceil(2.22) = 3 pieces of about 66.67 degrees.
                            int arcCount = (int)Math.Ceiling(Math.Abs(arcSwingAngle / 90));
                            // A zero swing gives no pieces and would make the step divide by zero,
                            // so a degenerate curve node is placed at the current point instead.
                            if(arcSwingAngle == 0)
                            {
                                AddControlPointToLastNode(prePoint);
                                node = new FreeFormNode(EditingType.Symmetric, SegmentType.Curve, prePoint);
                                node.Control1 = prePoint;
                                this._CurrentPath.AddNode(ref node);
                                break;
                            }
                            double arcSwingAngleStep = arcSwingAngle / arcCount;
                            double beginX = prePoint.X, beginY = prePoint.Y;
                            Point endPoint = prePoint;
                            for(int j = 0; j < arcCount; j++)
                            {
                                double swingAngle = (j + 1) * arcSwingAngleStep;
                                // Each piece end is measured from the arc's start point with the
                                // accumulated swing, so the pieces all lie on the same ellipse.
                                endPoint = this.GetEndPoint(prePoint, arcStartAngle, swingAngle, hr, vr, out var centerPoint);

                                double startAngle = arcStartAngle + j * arcSwingAngleStep;
                                double fArcSize = Math.Abs(arcSwingAngleStep) > 180.0 ? 1 : 0;
                                // These are SVG-style flags for ArcToBezier: large arc above 180
                                // degrees, and a negative swing reverses the sweep direction.
                                double fSweepDirection = arcSwingAngleStep < 0 ? 0 : 1;

                                // Each returned entry is a cubic piece [first handle, second
                                // handle, end point] running from the begin point to the end
                                // point.
                                DynamicArray<Point[]> bezierPoints = ArcToBezierHelper.ArcToBezier(beginX, beginY, endPoint.X, endPoint.Y, hr, vr, 0, fArcSize, fSweepDirection);
                                // When no Bezier piece comes back, the piece is drawn as a
                                // straight line with third-point handles.
                                if(bezierPoints._size == 0)
                                {
                                    node = new FreeFormNode(EditingType.Corner, SegmentType.Line, endPoint);
                                    c1 = new Point(prePoint.X + (endPoint.X - prePoint.X) / 3, prePoint.Y + (endPoint.Y - prePoint.Y) / 3);
                                    c2 = new Point(endPoint.X - (endPoint.X - prePoint.X) / 3, endPoint.Y - (endPoint.Y - prePoint.Y) / 3);
                                    AddControlPointToLastNode(c1);
                                    node.Control1 = c2;
                                    this._CurrentPath.AddNode(ref node);
                                }
                                else
                                {
                                    for(int k = 0; k < bezierPoints._size; k++)
                                    {
                                        var controlPoint = bezierPoints._innerArray[k][0];
                                        // The piece's first handle goes onto the previous node as
                                        // its outgoing handle, and the second handle becomes the
                                        // new node's incoming handle.
                                        AddControlPointToLastNode(controlPoint);
                                        node = new FreeFormNode(EditingType.Symmetric, SegmentType.Curve, bezierPoints._innerArray[k][2]);
                                        node.Control1 = bezierPoints._innerArray[k][1];
                                        this._CurrentPath.AddNode(ref node);
                                    }
                                }
                                // The next piece starts where this one ended.
                                beginX = endPoint.X;
                                beginY = endPoint.Y;
                            }
                            prePoint = endPoint;
                            break;
                        case GeometrySegmentType.QuadraticBezierTo:
                            Point p0 = segment.EvaluatePoint(shape, ref shapeRect, ref path, 0);
                            var p1 = segment.EvaluatePoint(shape, ref shapeRect, ref path, 1);
                            // Degree elevation of a quadratic to a cubic: c1 = start + 2/3
                            // (control - start) and c2 = end + 2/3 (control - end). For start
                            // (0,0), control (3,6) and end (6,0), this gives c1 (2,4) and c2
                            // (4,4).
                            double cp1x = p0.X * (2f / 3f);
                            double cp1y = p0.Y * (2f / 3f);
                            var cp2x = p1.X;
                            var cp2y = p1.Y;
                            c1 = new Point((float)(cp1x + prePoint.X / 3), (float)(cp1y + prePoint.Y / 3));
                            AddControlPointToLastNode(c1);
                            node = new FreeFormNode(EditingType.Smooth, SegmentType.Curve, p1);
                            c2 = new Point((float)(cp1x + cp2x / 3), (float)(cp1y + cp2y / 3));
                            node.Control1 = c2;
                            this._CurrentPath.AddNode(ref node);
                            prePoint = p1;
                            break;
                        case GeometrySegmentType.CubicBezierTo:
                            // Point 2 of a cubic is its end point. Point 0 is the outgoing handle
                            // of the previous node, and point 1 is the new node's incoming handle.
                            p1 = segment.EvaluatePoint(shape, ref shapeRect, ref path, 2);
                            node = new FreeFormNode(EditingType.Smooth, SegmentType.Curve, p1);

                            c2 = segment.EvaluatePoint(shape, ref shapeRect, ref path, 0);
                            c1 = segment.EvaluatePoint(shape, ref shapeRect, ref path, 1);
                            node.Control1 = c1;
                            AddControlPointToLastNode(c2);
                            this._CurrentPath.AddNode(ref node);
                            prePoint = p1;
                            break;
                        case GeometrySegmentType.Close:
                            // When the last point is away from the start, or the geometry has only
                            // two segments, a copy of the first node is appended as the closing
                            // node with straight third-point handles. The existing comment
                            // describes the other branch.
                            if(!ArePointsVeryDeviated(firstPoint, prePoint, approximatelyPosition) || ct == 2)//delete last and replace first last
                            {
                                c1 = new Point(prePoint.X + (firstPoint.X - prePoint.X) / 3, prePoint.Y + (firstPoint.Y - prePoint.Y) / 3);
                                c2 = new Point(firstPoint.X - (firstPoint.X - prePoint.X) / 3, firstPoint.Y - (firstPoint.Y - prePoint.Y) / 3);
                                AddControlPointToLastNode(c1);
                                ref FreeFormNode firstNode = ref _CurrentPath[0];
                                firstNode.Control1 = c2;
                                firstNode.SegmentType = SegmentType.Line;
                                // The copy loses the begin flags so that only the head opens the
                                // path.
                                node = firstNode;
                                node._isClosed = true;
                                node._isbeginningOfPath = false;
                                node._isbeginningOfSegment = false;
                                this._CurrentPath.AddNode(ref node);
                            }
                            else
                            {
                                // The last node already sits on the start. The head takes the last
                                // node's location, incoming handle and types but keeps its own
                                // outgoing handle and path flags. The last node becomes the closed
                                // mirror sharing the head's outgoing handle.
                                ref FreeFormNode ending = ref _CurrentPath[_CurrentPath.Length - 1];
                                ref FreeFormNode head = ref _CurrentPath[0];

                                FreeFormNode tmp = head;
                                head = ending;
                                head.Control2 = tmp.Control2;
                                head._fillMode = tmp._fillMode;
                                head._3dExtrusion = tmp._3dExtrusion;
                                head._isStrokeAvailable = tmp._isStrokeAvailable;
                                head._isbeginningOfPath = tmp._isbeginningOfPath;
                                head._isbeginningOfSegment = tmp._isbeginningOfSegment;
                                head._isClosed = false;
                                ending._isClosed = true;
                                ending._isbeginningOfPath = false;
                                ending._isbeginningOfSegment = false;
                                ending.Control2 = tmp.Control2;
                            }
                            break;
                    }
                }
            }
            /* 실제 도형에 Cache가 있을 수 있으므로 리셋시킴. */
            shape.ResetEvaluationCache(true);
        }

        /// <summary>
        /// For each node with both handles, when the handles are collinear through it, equal handle
        /// vectors make it Smooth and unequal ones make it Symmetric. Non-collinear handles, or a
        /// missing handle, make it Corner. For node (5,5), c1 (3,5) and c2 (7,5) give Smooth, while
        /// c2 (9,5) gives Symmetric.
        /// </summary>
        private void CorrectEditingType()
        {
            for(int pathIndex = 0; pathIndex < _paths.Length; pathIndex++)
            {
                ref DynamicArray<FreeFormNode> nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
                for(int nodeIndex = 0; nodeIndex < nodes.Length; nodeIndex++)
                {
                    ref FreeFormNode node = ref nodes._innerArray[nodeIndex];
                    FreeFormNode? beforeNode = GetBeforeNode(nodes, nodeIndex);
                    FreeFormNode? afterNode = GetAfterNode(nodes, nodeIndex);
                    if(node.Control1.HasValue && node.Control2.HasValue)
                    {
                        Point c1 = node.Control1.Value;
                        Point c2 = node.Control2.Value;

                        // The collinearity test needs the node to lie between the two handles, so
                        // handles on the same side of the node count as not collinear.
                        bool isCollinear = IsClosePathWithDeviation(c1, node.Location, c2);
                        if(isCollinear)
                        {
                            double d1 = c1.X - node.X;
                            double d2 = c1.Y - node.Y;
                            double d3 = node.X - c2.X;
                            double d4 = node.Y - c2.Y;

                            double rc1 = FindAngleOfTriangle(c1, beforeNode.Value.Location, afterNode.Value.Location);
                            double rc2 = FindAngleOfTriangle(c2, beforeNode.Value.Location, afterNode.Value.Location);
                            // The differences compare c1 - node with node - c2, so they match only
                            // when the handles mirror each other through the node within 0.1.
                            if(Math.Abs(d1 - d3) <= 0.1 && Math.Abs(d2 - d4) <= 0.1)
                            {
                                node.EditingType = EditingType.Smooth;
                                continue;
                            }
                            else
                            {
                                node.EditingType = EditingType.Symmetric;
                                continue;
                            }
                        }
                        else
                        {
                            node.EditingType = EditingType.Corner;
                            continue;
                        }
                    }
                    node.EditingType = EditingType.Corner;
                }
            }
        }

        /// <summary>
        /// Splits side bc into parts p and q from the three side lengths and returns the value h
        /// derived from them.
        /// </summary>
        private double FindAngleOfTriangle(Point a, Point b, Point c)
        {
            double ab = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
            double ac = Math.Sqrt((c.X - a.X) * (c.X - a.X) + (c.Y - a.Y) * (c.Y - a.Y));
            double bc = Math.Sqrt((b.X - c.X) * (b.X - c.X) + (b.Y - c.Y) * (b.Y - c.Y));
            double p = Math.Abs(bc * bc - (ab * ab - ac * ac)) / (2 * bc);
            double q = bc - p;
            double h = Math.Sqrt((ab * ab + ac * ac - q * q - p * p) / 2);
            return h;
        }

        /// <summary>
        /// Treats center as the arc's current point. It steps back by the ellipse offset at the
        /// start angle to reach the ellipse's centre, returned through the out parameter, and then
        /// returns the point at start plus offset on that ellipse.
        /// </summary>
        private Point GetEndPoint(Point center, double start, double offset, double halfWidth, double halfHeight, out Point endPoint)
        {
            // Normalises the angle into [0, 360): -30 becomes 330 and 450 becomes 90.
            if(start < 0)
            {
                start = start % 360.0 + 360.0;
            }
            else if(start >= 360)
            {
                start = start % 360.0;
            }

            var startAngle = start * Math.PI / 180.0;

            // The point on the ellipse in direction θ satisfies x = 1 / sqrt(1/a² + tan²θ/b²) with
            // y = x·tanθ. For a = b = 10 and θ = 0, x is 10.
            var tanStart = Math.Tan(startAngle);
            var denominatorStart = 1 / (halfWidth * halfWidth) + tanStart * tanStart / (halfHeight * halfHeight);
            double offStartX = Math.Sqrt(1 / denominatorStart);

            // Cosine is negative between 90 and 270 degrees, so the X offset is flipped there.
            if(startAngle > Math.PI / 2 && startAngle < Math.PI * 3 / 2)
            {
                offStartX = -offStartX;
            }
            double offStartY = offStartX * tanStart;
            // Exact axis angles, where the tangent is zero or unbounded, are set directly, and the
            // sign of Y is fixed by half-turn.
            GetQuadAngleRelation(halfWidth, halfHeight, start, ref offStartX, ref offStartY);

            // Angles grow toward +Y in sheet coordinates. For example, current point (10,20) with
            // radius 5 at 90 degrees gives offsets (0,-5) and centre (10,15). A swing to 180 then
            // returns (5,15).
            var startPointX = center.X - offStartX;
            var startPointY = center.Y + offStartY;

            start += offset;
            if(start < 0)
            {
                start = start % 360.0 + 360.0;
            }
            else if(start >= 360)
            {
                start = start % 360.0;
            }

            var endAngle = start * Math.PI / 180.0;

            var tanEnd = Math.Tan(endAngle);
            var denominatorEnd = 1 / (halfWidth * halfWidth) + tanEnd * tanEnd / (halfHeight * halfHeight);
            double offEndX = Math.Sqrt(1 / denominatorEnd);

            if(endAngle > Math.PI / 2 && endAngle < Math.PI * 3 / 2)
            {
                offEndX = -offEndX;
            }

            double offEndY = offEndX * tanEnd;
            GetQuadAngleRelation(halfWidth, halfHeight, start, ref offEndX, ref offEndY);

            // The out parameter receives the centre that was found, and the return value is the
            // end point.
            endPoint = new Point(startPointX, startPointY);
            return new Point(offEndX + startPointX, startPointY - offEndY);
        }

        /// <summary>
        /// At 0, 90, 180 and 270 degrees the offsets are the half axes. Any other angle keeps X and
        /// forces Y negative below 180 and positive above, matching the Y-down conversion in
        /// GetEndPoint.
        /// </summary>
        private static void GetQuadAngleRelation(double halfWidth, double halfHeight, double start, ref double offStartX, ref double offStartY)
        {
            if(start == 90)
            {
                offStartX = 0;
                offStartY = -halfHeight;
                return;
            }
            if(start == 270)
            {
                offStartX = 0;
                offStartY = halfHeight;
                return;
            }
            if(start == 0)
            {
                offStartX = halfWidth;
                offStartY = 0;
                return;
            }
            if(start == 180)
            {
                offStartX = -halfWidth;
                offStartY = 0;
                return;
            }
            if(start > 180)
            {
                offStartY = Math.Abs(offStartY);
            }
            else
            {
                offStartY = -Math.Abs(offStartY);
            }
        }

        /// <summary>
        /// Creates a new node to be added between the given nodes.
        /// </summary>
        /// <param name="x">The x-coordinate of the new node.</param>
        /// <param name="y">The y-coordinate of the new node.</param>
        /// <param name="beforeNode">Node before added node</param>
        /// <param name="afterNode">Node after added node</param>
        /// <param name="smoothly">Specifies whether the new node is smooth.</param>
        public FreeFormNode CreateAddingNode(double x, double y, FreeFormNode? beforeNode, FreeFormNode? afterNode, bool smoothly)
        {
            // The new node defaults to a Curve, Smooth or Corner as requested.
            var node = new FreeFormNode(smoothly ? EditingType.Smooth : EditingType.Corner, SegmentType.Curve, new Point(x, y));
            if(afterNode.HasValue)
            {
                // When the following segment is a straight line, the node becomes Corner, and
                // unless smoothness was requested its own segment becomes a Line as well.
                if(afterNode.Value.SegmentType == SegmentType.Line)
                {
                    node.EditingType = EditingType.Corner;
                    if(!smoothly)
                    {
                        node.SegmentType = SegmentType.Line;
                    }
                }
            }

            if(beforeNode.HasValue && afterNode.HasValue)
            {
                // With both neighbours known, the handles come from the smooth control points
                // along the neighbour chord.
                var control = FindSmoothCurveControlPoint(beforeNode.Value.Location, node.Location, afterNode.Value.Location);
                node.Control1 = control[0];
                node.Control2 = control[2];
            }

            return node;
        }

        public void AddNode(ref Shape shape, FreeFormNode node, FreeFormNode? beforeNode, FreeFormNode? afterNode, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            int pathIndex, nodeIndex;
            // With both neighbours, the path is the one where a node at afterNode's position
            // follows one at beforeNode's. With one neighbour, the path is found from that node's
            // position. At least one neighbour is required.
            if(beforeNode.HasValue && afterNode.HasValue)
            {
                pathIndex = GetPathIndex(beforeNode.Value, afterNode.Value);
            }
            else
            {
                FreeFormNode nodeValue = (beforeNode.HasValue) ? beforeNode.Value : afterNode.Value;
                GetIndexes(nodeValue, out pathIndex, out _);
            }
            AddNodeInfo(node, beforeNode, afterNode, pathIndex, out nodeIndex);

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }
        }
        /// <summary>
        /// Appends to the current path; the first node in an empty path becomes its begin node.
        /// </summary>
        internal void AddNode(FreeFormNode node)
        {
            AddNode(ref node);
        }

        internal void AddPath(bool stroke, bool fill)
        {
            // The new path becomes the current path, so later AddNodes calls fill it.
            _paths.EnsureMoreCapacity(1);
            _paths.Add(new FreeFormPath(stroke, fill));
        }

        /// <summary>
        /// Finds where to insert: between the first consecutive pair matching the two neighbours
        /// within 0.1, at the end when only a predecessor is given, or at the start when only a
        /// successor is given. Without a matching pair it appends. It then repairs the handles
        /// facing the new node.
        /// </summary>
        private void AddNodeInfo(FreeFormNode node, FreeFormNode? beforeNode, FreeFormNode? afterNode, int pathIndex, out int nodeIndex, bool modifySegmentType = true)
        {
            nodeIndex = -1;
            ref DynamicArray<FreeFormNode> nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            int index = nodes._size;
            if(beforeNode != null && afterNode != null)
            {
                for(int i = 0; i < nodes._size - 1; i++)
                {
                    FreeFormNode newBeforeNode = nodes._innerArray[i];
                    FreeFormNode newAfterNode = nodes._innerArray[i + 1];

                    if(ArePointsVeryDeviated(newBeforeNode.Location, beforeNode.Value.Location))
                    {
                        if(ArePointsVeryDeviated(newAfterNode.Location, afterNode.Value.Location))
                        {
                            index = i + 1;
                            break;
                        }
                    }
                }
            }
            else if(beforeNode != null)
            {
                index = nodes._size;  //at the end
            }
            else
            {
                index = 0;    // at the beginning
            }

            if(index >= 0)
            {
                nodes.Insert(index, node);

                // A new head takes the old head's path-level settings through
                // CopyGeometrySettingFrom. The old head, now second, gets the settings of a
                // default node, so only one node starts the path.
                if(index == 0)
                {
                    FreeFormNode tmp;
                    tmp = new FreeFormNode();
                    nodes._innerArray[0].CopyGeometrySettingFrom(ref nodes._innerArray[1]);
                    nodes._innerArray[1].CopyGeometrySettingFrom(ref tmp);
                }

                // The neighbours are re-read after insertion so closed-path wrapping applies to
                // the new layout.
                afterNode = GetAfterNode(nodes, index);
                beforeNode = GetBeforeNode(nodes, index);
                if(modifySegmentType)
                {
                    if(afterNode.HasValue)
                    {
                        FreeFormNode value = afterNode.Value;
                        if(value.SegmentType == SegmentType.Line)
                        {
                            // When the next segment is straight, its third-point handles are
                            // recomputed from the new node. ChangeSegmentInfo with false moves on
                            // to the next node.
                            ChangeSegmentInfo(pathIndex, index, false);
                        }
                        else if(value.SegmentType == SegmentType.Curve && node.SegmentType == SegmentType.Curve)
                        {
                            // Here afterAfterIndex is the index of the next node. Its incoming
                            // handle is recomputed smoothly from the new node, itself and the node
                            // after it. Without a third node, the handle goes one third back
                            // toward the new node, so new (0,0) and next (9,0) give (6,0).
                            int afterAfterIndex = GetAfterIndex(nodes, index);
                            FreeFormNode? afterAfterNode = GetAfterNode(nodes, afterAfterIndex);
                            if(afterAfterNode.HasValue)
                            {
                                Point?[] control = FindSmoothCurveControlPoint(node.Location, value.Location, afterAfterNode.Value.Location);
                                SetControl1(ref nodes, afterAfterIndex, control[0]);
                            }
                            else
                            {
                                nodes._innerArray[afterAfterIndex].Control1 = new Point(value.X - ((value.X - node.X) / 3),
                                                                value.Y - ((value.Y - node.Y) / 3));
                            }
                        }
                    }

                    if(beforeNode.HasValue)
                    {
                        FreeFormNode value = beforeNode.Value;
                        if(node.SegmentType == SegmentType.Line)
                        {
                            // A straight new node gets third-point handles toward its predecessor,
                            // and both ends become Corner.
                            ChangeSegmentInfo(pathIndex, index, true);
                        }
                        else
                        {
                            if(afterNode.HasValue)
                            {
                                if(afterNode.Value.SegmentType == SegmentType.Curve)
                                {
                                    // Here beforeBeforeIndex is the index of the previous node.
                                    // Its outgoing handle is recomputed smoothly toward the new
                                    // node, or set one third of the way toward it when that node
                                    // has no predecessor.
                                    int beforeBeforeIndex = GetBeforeIndex(nodes, index);
                                    FreeFormNode? beforeBeforeNode = GetBeforeNode(nodes, beforeBeforeIndex);
                                    if(beforeBeforeNode.HasValue)
                                    {
                                        Point?[] control = FindSmoothCurveControlPoint(beforeBeforeNode.Value.Location, value.Location, node.Location);
                                        SetControl2(ref nodes, beforeBeforeIndex, control[2]);
                                    }
                                    else
                                    {
                                        nodes._innerArray[beforeBeforeIndex].Control2 = new Point(value.X + ((node.X - value.X) / 3),
                                                                        value.Y + ((node.Y - value.Y) / 3));
                                    }
                                }
                            }
                        }
                    }
                }
                nodeIndex = index;
            }
        }

        internal bool CanDeleteNode(ref FreeFormNode node)
        {
            // Deletion is refused only when the builder has a single path that would be left
            // without two separate points. Multi-path builders always allow it here.
            int pathCount = _paths.Length;
            if(pathCount == 1 && !HasTwoEndingPointInOneEditing(_paths._innerArray[0].FreeFormNodes, ref node))
            {
                return false;// 라인이 하나이고, 하나 제거 시 라인이 모두 사라질 때에는 삭제 불가
            }
            return true;
        }

        /// <summary>
        /// Returns false for a negative path index or when CanDeleteNode refuses. Otherwise it
        /// removes the node and repairs the neighbours' handles, drops the path when too few nodes
        /// remain, restores closure, and optionally rebuilds the shape.
        /// </summary>
        public bool RemoveNode(ref Shape shape, int pathIndex, int nodeIndex, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            if(pathIndex < 0)
            {
                return false;
            }
            FreeFormNode node = GetNode(pathIndex, nodeIndex);

            bool result = CanDeleteNode(ref node);
            if(!result)
            {
                return false;
            }

            bool removePath = false;

            ref DynamicArray<FreeFormNode> nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;

            bool isClose = IsClosedPath(pathIndex);

            // A copy of the head is taken before removal so its path-level settings can be passed
            // to whichever node heads the path afterward.
            var firstNode = nodes._innerArray[0];

            if(nodeIndex >= 0)
            {
                int beforeIndex = GetBeforeIndex(nodes, nodeIndex);
                int afterIndex = GetAfterIndex(nodes, nodeIndex);
                // When the predecessor and the successor are the same node, only one other point
                // would remain, so the whole path goes. For A, B, A', removing B gives 0 on both
                // sides.
                if(beforeIndex == afterIndex)
                {
                    removePath = true;
                }
                else
                {
                    // Handles that pointed at the removed node are cleared. If the segment after
                    // it is a Line, straight third-point handles are rebuilt across the gap. For
                    // neighbours (0,0) and (9,3), these are outgoing (3,1) and incoming (6,2).
                    if(beforeIndex >= 0)
                    {
                        ref FreeFormNode beforeNode = ref nodes._innerArray[beforeIndex];
                        SetControl2(ref nodes, beforeIndex, null);
                    }
                    if(afterIndex >= 0)
                    {
                        ref FreeFormNode afterNode = ref nodes._innerArray[afterIndex];
                        SetControl1(ref nodes, afterIndex, null);
                        if(beforeIndex >= 0)
                        {
                            ref FreeFormNode beforeNode = ref nodes._innerArray[beforeIndex];
                            if(afterNode.SegmentType == SegmentType.Line)
                            {
                                double distanceWidth = afterNode.X - beforeNode.X;
                                double distanceHeight = afterNode.Y - beforeNode.Y;
                                SetControl2(ref nodes, beforeIndex, new Point(beforeNode.X + (distanceWidth / 3), beforeNode.Y + (distanceHeight / 3)));
                                SetControl1(ref nodes, afterIndex, new Point(afterNode.X - (distanceWidth / 3), afterNode.Y - (distanceHeight / 3)));
                            }
                        }
                    }
                    nodes.RemoveAt(nodeIndex);

                    // Removing the head of a closed path also drops the trailing mirror of the old
                    // head. Closure is re-created below against the new head.
                    if(nodeIndex == 0 && nodes._size > 0 && nodes._innerArray[nodes._size - 1]._isClosed)
                    {
                        nodes.RemoveAt(nodes._size - 1);
                    }
                    // A path left with a single node, or with one node plus its closing node,
                    // cannot draw anything and is removed.
                    if(nodes._size <= 1 || (nodes._size == 2 && (nodes._innerArray[0]._isClosed || nodes._innerArray[1]._isClosed)))
                    {
                        removePath = true;
                    }
                }
            }
            else
            {
                removePath = true;
            }

            if(removePath)
            {
                RemovePath(pathIndex);
                if(pathIndex < _paths.Length)
                {
                    // The path that slides into the removed slot inherits the old head's
                    // path-start settings when it lacked them. Otherwise mp_ConcatNodeArray would
                    // merge it into the previous geometry.
                    if(firstNode._isbeginningOfPath)
                    {
                        ref FreeFormNode newFirstNode = ref _paths._innerArray[pathIndex][0];
                        if(!newFirstNode._isbeginningOfPath)
                        {
                            newFirstNode.CopyGeometrySettingFrom(ref firstNode);
                        }
                    }
                }
            }
            else
            {
                if(nodeIndex == 0)
                {
                    nodes._innerArray[0].CopyGeometrySettingFrom(ref firstNode);
                }

                ref FreeFormNode node1 = ref nodes._innerArray[nodes._size - 1];
                // A closed path that lost its mirror is closed again: the last node is flagged if
                // it sits on the head, otherwise a copy of the head is appended as the closing
                // node.
                if(isClose && !node1._isClosed)
                {
                    if(ArePointsVeryDeviated(node1.Location, nodes._innerArray[0].Location))
                    {
                        node1._isClosed = true;
                    }
                    else
                    {
                        FreeFormNode node2 = nodes._innerArray[0];
                        node2._isbeginningOfPath = false;
                        node2._isbeginningOfSegment = false;
                        node2._isClosed = true;
                        nodes.Add(ref node2);
                    }
                }
            }

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }

            return true;
        }

        private void RemovePath(int pathIndex)
        {
            _paths.RemoveAt(pathIndex);
        }

        /// <summary>
        /// Counts non-closed nodes more than 0.1 away from the given node in either axis and
        /// returns true for two or more. For a path A, B, deleting A leaves a count of 1, so the
        /// result is false.
        /// </summary>
        private bool HasTwoEndingPointInOneEditing(DynamicArray<FreeFormNode> nodes, ref FreeFormNode node)
        {
            int count = 0;
            for(int i = 0; i < nodes.Length; i++)
            {
                ref var innerNode = ref nodes._innerArray[i];

                if(!innerNode._isClosed)
                {
                    if(!ArePointsVeryDeviated(node.Location, innerNode.Location))
                        count++;
                }
            }
            if(count >= 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first geometry write happens with the node bounds. Then a new shape is added or the
        /// layout of an existing one invalidated, and a placement rectangle is derived with
        /// rotation and flips. The shape is then moved through anchors, a group or a chart, and
        /// _rect is updated before the final geometry write. For an existing shape, connectors are
        /// also re-laid, nodes rebased, and nodes rescaled to the painted size.
        /// </summary>
        internal void ModifyShape(ref Shape shape, bool isAddingShape, bool applyDisplayFormulas = false, bool fireEvent = false)
        {
            Worksheet currentSheet = this._worksheet;
            WorkbookSet workbookSet = currentSheet._workbookSet;

            Rectangle shapeOriginalRect = this._rect;
            // Node bounds are relative to the old _rect, so they are offset into sheet
            // coordinates. Nodes spanning (2,3) to (12,8) with _rect at (100,50) give (102,53) to
            // (112,58).
            Rectangle newShapeRect = this.CalculateShapeRect();
            newShapeRect.Offset(shapeOriginalRect.X, shapeOriginalRect.Y);

            if(!isAddingShape)
            {
                shape.NotifyUI(false, true, true);
            }

            // Get chartshape if it is a customshape in chartshape
            Shape chartShape = null;
            // On a chart sheet, the first shape of the sheet drawing serves as the chart.
            // Elsewhere the chart enclosing the shape is looked up.
            if(currentSheet.Type == _WorksheetType.Chart)
            {
                chartShape = currentSheet._drawing._shapes._innerArray[0];
            }
            else if(shape.WorksheetDrawing != null)
            {
                chartShape = shape.FindChartShape(false);
            }

            if(!isAddingShape)
            {
                if(shape is ConnectionShape)
                {
                    // A connector is converted to a custom shape before its geometry is replaced.
                    // The call can swap the shape instance, which is why shape travels by ref.
                    currentSheet.Drawing.ConvertConnectorToCustomShape(ref shape);
                }
            }


            // This first write keeps Symmetric editing types, because isInitialize is true. It
            // gives the shape the geometry that GetGeometryBounds measures below.
            this.BuildCustomShapeProperties(shape, newShapeRect, isInitialize: true);

            if(isAddingShape)
            {
                // A new shape is appended at the end of its container. An existing shape only has
                // its cached layout dropped: painting-only for chart content, full layout
                // otherwise.
                if(this._shapes is WorksheetDrawing wd)
                {
                    wd.Add(shape, -1, true, true);
                }
                else if(this._shapes is Spreadsheet.Charts.ChartObject co)
                {
                    ((ICompositeShape)co).Add(shape, -1);
                }
            }
            else
            {
                if(shape.WorksheetDrawing != null)
                {
                    if(chartShape != null)
                    {
                        currentSheet.Drawing.ClearCachePaintingLayout(shape, true, false, false);
                    }
                    else
                    {
                        currentSheet.Drawing.InvalidateLayout(shape, true, false, true);
                    }
                }
            }

            double rotation = shape.Rotation;
            // With exactly one flip the rotation runs the other way, so it is mirrored to 360 -
            // rotation.
            if(shape.HorizontalFlip ^ shape.VerticalFlip)
            {
                rotation = 360 - rotation;
            }
            // Rotation is expressed in 45-degree steps. Rotations in [45, 135) or [225, 315) are
            // vertical, and the anchor rectangle swaps width and height for them. For example, 100
            // degrees gives 2.22, which is vertical.
            double dirInDeg = GeometryHelper.ToPositiveDegree(rotation) / 45;
            bool vertical = (dirInDeg >= 1 && dirInDeg < 3) || (dirInDeg >= 5 && dirInDeg < 7);

            // rotatedRect keeps the geometry bounds relative to the old shape origin. It is used
            // later for the final geometry origin and the node rebase.
            Rectangle moveRect = currentSheet.Drawing.GetGeometryBounds(this);
            Rectangle rotatedRect = moveRect;
            moveRect.Offset(shapeOriginalRect.X, shapeOriginalRect.Y);

            Point oriCenterPt = new Point(shapeOriginalRect.X + shapeOriginalRect.Width / 2.0, shapeOriginalRect.Y + shapeOriginalRect.Height / 2.0);
            Point rotCenterPt = new Point(moveRect.X + moveRect.Width / 2.0, moveRect.Y + moveRect.Height / 2.0);

            // For a rotated shape, the new centre is rotated about the old centre, the corner is
            // rotated the same way, and then it is unrotated about the new centre. This gives an
            // unrotated rectangle that appears where the edited geometry was drawn.
            if(rotation != 0)
            {
                double rad = rotation * Math.PI / 180;
                rotCenterPt = GeometryHelper.Rotate(oriCenterPt, rotCenterPt, rad);
                Point mvLocation = GeometryHelper.Rotate(oriCenterPt, moveRect.Location, rad);
                mvLocation = GeometryHelper.Rotate(rotCenterPt, mvLocation, -rad);
                moveRect.X = mvLocation.X;
                moveRect.Y = mvLocation.Y;
            }

            // A horizontal flip mirrors growth about the original right edge. For an original of
            // 100 to 200 and a new right of 220, r is 20 and X becomes 80.
            if(shape.HorizontalFlip)
            {
                double width = moveRect.Width;
                double r = moveRect.Right - shapeOriginalRect.Right;
                moveRect.X = shapeOriginalRect.X - r;
                moveRect.Width = width;
            }
            if(shape.VerticalFlip)
            {
                double height = moveRect.Height;
                double b = moveRect.Bottom - shapeOriginalRect.Bottom;
                moveRect.Y = shapeOriginalRect.Y - b;
                moveRect.Height = height;
            }

            Size scaleDimensions = GetScaleDimension(currentSheet);

            bool updateBounds = true;
            // We don't need to have graphicframe to move/resize in the ChartSheet
            if(shape._parent == null)
            {
                // Only top-level shapes are anchored to the sheet directly. Chart-sheet shapes
                // update their anchors through the chart, and a shape with no drawing keeps its
                // original rectangle.
                if(shape.WorksheetDrawing != null)
                {
                    if(currentSheet.Type == _WorksheetType.Chart)
                    {
                        ((Spreadsheet.Charts.ChartObject)((GraphicFrame)chartShape).GraphicObject).UpdateDrawingObjectAnchorPoints(shape, ref moveRect, false, false);
                    }
                    else
                    {
                        if(vertical)
                        {
                            // Rotating the rectangle by a quarter turn and taking its bounds swaps
                            // width and height about its centre for anchoring. The same step after
                            // PlaceTo swaps them back.
                            Point[] rotated = GeometryHelper.Rotate(moveRect, Math.PI / 2);
                            GeometryHelper.MinMax(rotated, out var l, out var r, out var t, out var b);
                            moveRect = new Rectangle(l, t, r, b);
                        }

                        AnchorPoint from = AnchorPoint.Origin;
                        // The from anchor is reached by moving from the origin by the location.
                        // The to anchor is reached by moving from the from anchor by the size.
                        currentSheet.Drawing.MoveBy(ref from, moveRect.X, moveRect.Y, scaleDimensions.Height, applyDisplayFormulas);
                        AnchorPoint to = from;
                        currentSheet.Drawing.MoveBy(ref to, moveRect.Width, moveRect.Height, scaleDimensions.Height, applyDisplayFormulas);

                        AnchorPoint placeFrom = from;
                        AnchorPoint placeTo = to;
                        var shapePlacement = shape._placement;
                        // Move placement rebuilds the to anchor from the measured distance between
                        // the anchors. FreeFloating also rebuilds the from anchor from its
                        // distance to the origin and then does the same. Other placements keep
                        // both cell anchors.
                        switch(shapePlacement)
                        {
                            case Placement.Move:
                                currentSheet.Drawing.GetDistance(ref from, ref to, out double distanceHeight, out double distanceWidth, 1, 1);
                                placeTo = new AnchorPoint(0, distanceWidth, 0, distanceHeight);
                                break;

                            case Placement.FreeFloating:
                                currentSheet.Drawing.GetDistance(ref AnchorPoint.Origin, ref from, out double originHeight, out double originWidth, 1, 1);
                                placeFrom = new AnchorPoint(0, originWidth, 0, originHeight);
                                goto case Placement.Move;
                        }

                        currentSheet.Drawing.PlaceTo(shape, ref placeFrom, ref placeTo, false, false, null);
                        if(vertical)
                        {
                            Point[] rotated1 = GeometryHelper.Rotate(moveRect, Math.PI / 2);
                            GeometryHelper.MinMax(rotated1, out var l1, out var r1, out var t1, out var b1);
                            moveRect = new Rectangle(l1, t1, r1, b1);
                        }
                    }
                }
                else
                {
                    // this는 독립실행형임으로 처리하지 않음
                    moveRect = shapeOriginalRect;
                    // The existing note covers this case; clearing updateBounds keeps _rect and
                    // the final geometry origin unchanged.
                    updateBounds = false;
                }
            }
            else
            {
                double widthScale, heightScale;
                Rectangle newScaledRect;
                if(currentSheet.Type == _WorksheetType.Chart)
                {
                    newScaledRect = moveRect;


                    // For a grouped shape on a scaled chart sheet, the rectangle is made relative
                    // to the first shape's painted area and divided by the ratio of the builder
                    // bounds to the shape's unscaled bounds.
                    if(scaleDimensions.Height != 1 && shape._parent is GroupShape)
                    {
                        Rectangle bmpRect = currentSheet.Drawing.GetPaintRect(currentSheet.Drawing.GetShape(0), out _);
                        newScaledRect.Offset(-bmpRect.X, -bmpRect.Y);

                        Rectangle originalShapeRect = currentSheet.Drawing.GetRectangle((IDrawingContext)null, shape, 1, 1, true);
                        widthScale = originalShapeRect.Width == 0 ? scaleDimensions.Width : this._rect.Width / originalShapeRect.Width;
                        heightScale = originalShapeRect.Height == 0 ? scaleDimensions.Height : this._rect.Height / originalShapeRect.Height;

                        newScaledRect.Scale(1 / widthScale, 1 / heightScale);
                    }
                }
                else
                {
                    // On a worksheet, the rectangle goes through anchors and back, giving the
                    // shape's unscaled rectangle before the group or chart resizes it.
                    AnchorPoint from = AnchorPoint.Origin;
                    currentSheet.Drawing.MoveBy(ref from, moveRect.X, moveRect.Y, scaleDimensions.Height, applyDisplayFormulas);
                    AnchorPoint to = from;
                    currentSheet.Drawing.MoveBy(ref to, moveRect.Width, moveRect.Height, scaleDimensions.Height, applyDisplayFormulas);
                    newScaledRect = currentSheet.Drawing.GetRectangle(ref from, ref to, ref AnchorPoint.Origin, 1, 1);

                    if(applyDisplayFormulas)
                    {
                        newScaledRect.Scale(2, 1);
                    }
                }

                GroupShape actualGroup = shape._parent as GroupShape;
                if(actualGroup != null)
                {
                    // The group resizes this child, marks its transform dirty and recomputes its
                    // own anchor to fit the child.
                    actualGroup.Resize(shape, newScaledRect, applyDisplayFormulas);
                    actualGroup.IsDirtyTransform = true;
                    actualGroup.RecalculateAnchorPoint(false, applyDisplayFormulas, true);
                }
                else if(this._shapes is Spreadsheet.Charts.ChartObject chart) // We don't need to have either models to move/resize in the ChartSheet
                {
                    Rectangle chartRect;
                    if(currentSheet.Type == _WorksheetType.Chart)
                    {
                        chartRect = currentSheet.Drawing.GetPaintRect(chart, out _);
                    }
                    else
                    {
                        chartRect = currentSheet.Drawing.GetRectangleFromAnchorPoints(null, chart, applyDisplayFormulas, true);
                    }
                    if(!isAddingShape)
                    {
                        // An existing shape's rectangle is shifted into coordinates relative to
                        // the chart.
                        newScaledRect.Offset(-chartRect.X, -chartRect.Y);// the coordinates is relative	
                    }
                    // The rectangle is kept inside the chart: clamped to the chart size on chart
                    // sheets, or pulled inside the layout elsewhere.
                    currentSheet.Drawing.CorrectDrawingObjectRectangle(shape, ref newScaledRect);
                    chartRect.Location = new Point(0, 0);
                    if(currentSheet.Type == _WorksheetType.Chart)
                    {
                        newScaledRect.left = Math.Max(newScaledRect.left, 0);
                        newScaledRect.top = Math.Max(newScaledRect.top, 0);
                        newScaledRect.right = Math.Min(newScaledRect.right, chartRect.Width);
                        newScaledRect.bottom = Math.Min(newScaledRect.bottom, chartRect.Height);
                    }
                    else
                    {
                        currentSheet.Drawing.PullRectangleInsideLayout(ref newScaledRect);
                    }

                    if(shape.Placement == Placement.Move && shape._parent is Spreadsheet.Charts.ChartObject)
                    {
                        // Shapes placed with Move inside a chart store unscaled coordinates, so
                        // both rectangles are divided by the current scale.
                        newScaledRect.Scale(1 / scaleDimensions.Width, 1 / scaleDimensions.Height);
                        chartRect.Scale(1 / scaleDimensions.Width, 1 / scaleDimensions.Height);
                    }
                    // since actualGroup and chart can't exist at same time, group and chart update coordinates once.
                    chart.UpdateDrawingObjectAnchorPoints(shape, ref newScaledRect, ref chartRect, true);
                }
            }

            if(updateBounds)
            {
                // The placement rectangle becomes the new bounds. Its location is then reset to
                // the smaller of the geometry-bounds origin and the node-bounds origin, both
                // relative to the old shape, so the final write starts from the geometry's
                // top-left.
                this._rect = moveRect;

                // The reason I calculate rectangles is that I need to go default position if creating and modifying shape.
                // If I use customshape->new->updateShape, there is no chance to go default position
                // so I can't get new Rectangle from GetRectangle method.
                moveRect.X = Math.Min(rotatedRect.X, newShapeRect.X - shapeOriginalRect.X);
                moveRect.Y = Math.Min(rotatedRect.Y, newShapeRect.Y - shapeOriginalRect.Y);
            }

            // This final write has isInitialize false, so Symmetric nodes become Corner.
            this.BuildCustomShapeProperties(shape, moveRect, false);

            if(!isAddingShape)
            {
                // Connectors attached to the edited shape are re-laid so they follow its new
                // connection sites.
                int connectorsCount = shape._connectors._size;
                ConnectionShape[] connectors = shape._connectors._innerArray;

                if(connectorsCount > 0)
                {
                    for(int i = 0; i < connectorsCount; i++)
                    {
                        // connector는 1차원적으로 있다는 가정하에
                        connectors[i].AutoLayout(true, applyDisplayFormulas, true, true, null);
                    }
                }


                // Update free from builder
                Rectangle normalizedRect = rotatedRect;
                normalizedRect.Offset(shapeOriginalRect.X, shapeOriginalRect.Y);
                // The offset equals minus rotatedRect's location, so nodes whose bounds started at
                // (2,3) move by (-2,-3) and become relative to the new _rect again.
                var offsetX = shapeOriginalRect.X - normalizedRect.X;
                var offsetY = shapeOriginalRect.Y - normalizedRect.Y;
                for(int pathIndex = 0; pathIndex < this._paths.Length; pathIndex++)
                {
                    for(int nodeIndex = 0; nodeIndex < this._paths._innerArray[pathIndex].Length; nodeIndex++)
                    {
                        this._paths._innerArray[pathIndex][nodeIndex].Offset(offsetX, offsetY);
                    }
                }

                Rectangle bmpRect;
                if(currentSheet.Type == _WorksheetType.Chart)
                {
                    bmpRect = currentSheet.Drawing.GetPaintRect(shape, out _);
                }
                else
                {
                    bmpRect = currentSheet.Drawing.GetRectangle((IDrawingContext)null, shape, scaleDimensions.Width, scaleDimensions.Height, true);
                }

                // When the shape paints at a different size than the placement rectangle, nodes
                // are rescaled to match and the painted rectangle becomes the bounds. A width of
                // 100 painted at 150 gives a scale of 1.5.
                if(bmpRect.Width != moveRect.Width || bmpRect.Height != moveRect.Height)
                {
                    var wscale = moveRect.Width == 0 ? 1 : bmpRect.Width / moveRect.Width;
                    var hscale = moveRect.Height == 0 ? 1 : bmpRect.Height / moveRect.Height;

                    if(wscale != 1 || hscale != 1)
                    {
                        this.ScaleNodes(wscale, hscale);
                        this._rect = bmpRect;
                    }
                }
            }

            if(workbookSet._isUIManagerAttached)
            {
                // UI work happens only when a UI manager is attached, and the change event fires
                // only when requested and allowed.
                shape.NotifyUI(true, true, true);// force initializing horizontal and vertical flip, default position, etc

                var uiManager = currentSheet._workbookSet._uiManager;
                if(fireEvent && uiManager != null && uiManager.CanFireShapeChanged(null))
                {
                    uiManager.OnShapeChanged(currentSheet, new ShapeEventArgs(shape, ShapeChangeType.Change));
                }
            }
        }

        public virtual Size GetScaleDimension(Worksheet worksheet)
        {
            // A stored scale wins. An empty one falls back to the UI manager, which must then
            // exist.
            if(_scaleDimensions.IsEmpty)
            {
                var uiManager = worksheet._workbookSet._uiManager;
                return uiManager.GetScaleDimension(worksheet);
            }
            return _scaleDimensions;
        }

        /// <summary>
        /// Scales node locations and both handles about (0,0), the top-left of _rect in node
        /// coordinates.
        /// </summary>
        internal void ScaleNodes(double scaleX, double scaleY)
        {
            for(int pathIndex = 0; pathIndex < _paths.Length; pathIndex++)
            {
                ref DynamicArray<FreeFormNode> nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
                for(int nodeIndex = 0; nodeIndex < nodes.Length; nodeIndex++)
                {
                    ref FreeFormNode node = ref nodes._innerArray[nodeIndex];

                    node.Location = new Point(node.X * scaleX, node.Y * scaleY);
                    if(node.Control1.HasValue)
                    {
                        Point point = new Point(node.Control1.Value.X * scaleX, node.Control1.Value.Y * scaleY);
                        node.Control1 = point;
                    }
                    if(node.Control2.HasValue)
                    {
                        Point point = new Point(node.Control2.Value.X * scaleX, node.Control2.Value.Y * scaleY);
                        node.Control2 = point;
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the shape's geometry at the scaled bounding rectangle and copies locations and
        /// handles node by node by index. The shape's path and node layout must therefore match
        /// this builder's.
        /// </summary>
        internal void ScaleNodes(Shape shape, double scaleX, double scaleY)
        {
            var worksheetDrawing = shape.WorksheetDrawing;
            var boundingRect = worksheetDrawing.GetRectangle((IDrawingContext)null, shape, scaleX, scaleY, true);
            FreeFormBuilder freeFormBuilder = FromShape(shape, boundingRect, true, false);
            this._rect = freeFormBuilder._rect;

            for(int pathIndex = 0; pathIndex < this._paths.Length; pathIndex++)
            {
                for(int nodeIndex = 0; nodeIndex < this._paths._innerArray[pathIndex].Length; nodeIndex++)
                {
                    this._paths._innerArray[pathIndex][nodeIndex].Location = freeFormBuilder._paths._innerArray[pathIndex][nodeIndex].Location;
                    this._paths._innerArray[pathIndex][nodeIndex].Control1 = freeFormBuilder._paths._innerArray[pathIndex][nodeIndex].Control1;
                    this._paths._innerArray[pathIndex][nodeIndex].Control2 = freeFormBuilder._paths._innerArray[pathIndex][nodeIndex].Control2;
                }
            }
        }

        public FreeFormNode? GetNeighborNode(FreeFormNode node, bool before)
        {
            // The node is found by position within 0.1. If none is found, the result is null, and
            // closed paths wrap around.
            GetIndexes(node, out var pathIndex, out var nodeIndex);
            if(pathIndex < 0)
            {
                return null;
            }
            if(before)
            {
                return GetBeforeNode(_paths._innerArray[pathIndex].FreeFormNodes, nodeIndex);
            }
            else
            {
                return GetAfterNode(_paths._innerArray[pathIndex].FreeFormNodes, nodeIndex);
            }
        }

        /// <summary>
        /// Moves the node position.
        /// </summary>
        /// <param name="shape">The instance of <see cref="Shape"/> class.</param>
        /// <param name="pathIndex">The path index to access <see cref="FreeFormNode"/>.</param>
        /// <param name="nodeIndex">The node index to access <see cref="FreeFormNode"/>.</param>
        /// <param name="moveDistance">The distance to move.</param>
        /// <param name="adjustType">The adjust type.</param>
        /// <param name="modifyShape">Specifies the shape couldbe updated or not.</param>
        public void AdjustNode(ref Shape shape, int pathIndex, int nodeIndex, Size moveDistance, AdjustEditingShapeTypes adjustType, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            // Moves a node or its handles according to the flags. It keeps a closed path's mirror
            // in step with the head, and after a node move it refreshes straight handles on the
            // adjacent line segments.
            if(pathIndex < 0 || nodeIndex < 0)
            {
                return;
            }
            ref var nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            int length = nodes.Length;

            ref var node = ref nodes._innerArray[nodeIndex];
            AdjustNodeInfo(pathIndex, nodeIndex, ref node, moveDistance, adjustType);

            ref var lastNode = ref nodes._innerArray[length - 1];
            // Moving the head of a closed path carries its location, handles and segment type to
            // the trailing mirror.
            if(nodeIndex == 0 && lastNode._isClosed)
            {
                lastNode.Location = nodes._innerArray[0].Location;
                lastNode.Control1 = nodes._innerArray[0].Control1;
                lastNode.Control2 = nodes._innerArray[0].Control2;
                lastNode.SegmentType = nodes._innerArray[0].SegmentType;
            }

            if((adjustType & AdjustEditingShapeTypes.AdjustNode) != 0)
            {
                // With true, the segment into the node is refreshed if straight. With false, the
                // segment out of it is refreshed if the next node is straight. The mirror's
                // handles are synced again afterwards.
                ChangeSegmentInfo(pathIndex, nodeIndex, true);
                ChangeSegmentInfo(pathIndex, nodeIndex, false);
                if(nodeIndex == 0 && lastNode._isClosed)
                {
                    lastNode.Control1 = nodes._innerArray[0].Control1;
                    lastNode.Control2 = nodes._innerArray[0].Control2;
                }
            }
            if(modifyShape)
            {
                if(shape != null)
                {
                    ModifyShape(ref shape, false, applyDisplayFormulas, true);
                }
                else
                {
                    // With no shape to update, a new shape is built from the paths.
                    shape = ConvertToShape(null);
                }
            }
        }

        private void AdjustNodeInfo(int pathIndex, int nodeIndex, ref FreeFormNode node, Size moveDistance, AdjustEditingShapeTypes adjustType)
        {
            // Moving only a handle while both exist goes through the static AdjustNode, which also
            // realigns the opposite handle by editing type. Otherwise everything selected is
            // simply translated, and a node move carries both of its handles.
            if((adjustType & AdjustEditingShapeTypes.AdjustNode) == 0 && node.Control1.HasValue && node.Control2.HasValue)
            {
                Point location = node.Location;
                Point control1 = node.Control1.Value;
                Point control2 = node.Control2.Value;

                AdjustNode(node.EditingType, ref location, ref control1, ref control2, moveDistance, adjustType);

                node.Control1 = control1;
                node.Control2 = control2;
            }
            else
            {
                if((adjustType & AdjustEditingShapeTypes.AdjustNode) != 0)
                {
                    node.Location = new Point(node.X + moveDistance.Width, node.Y + moveDistance.Height);
                }
                if(node.Control1.HasValue)
                {
                    if((adjustType & AdjustEditingShapeTypes.Adjust1stControl) != 0 || (adjustType & AdjustEditingShapeTypes.AdjustNode) != 0)
                    {
                        Point location = node.Control1.Value;
                        node.Control1 = new Point(location.X + moveDistance.Width, location.Y + moveDistance.Height);
                    }
                }
                if(node.Control2.HasValue)
                {
                    if((adjustType & AdjustEditingShapeTypes.Adjust2ndControl) != 0 || (adjustType & AdjustEditingShapeTypes.AdjustNode) != 0)
                    {
                        Point location = node.Control2.Value;
                        node.Control2 = new Point(location.X + moveDistance.Width, location.Y + moveDistance.Height);
                    }
                }
            }

            // The editing-type flags are applied in order, so CornerAdjust wins when several are
            // set.
            if((adjustType & AdjustEditingShapeTypes.SmoothAdjust) != 0)
            {
                node.EditingType = EditingType.Smooth;
            }
            if((adjustType & AdjustEditingShapeTypes.StraightAdjust) != 0)
            {
                node.EditingType = EditingType.Symmetric;
            }
            if((adjustType & AdjustEditingShapeTypes.CornerAdjust) != 0)
            {
                node.EditingType = EditingType.Corner;
            }

            // Changing the incoming handle, or switching to Smooth or Straight, turns a line into
            // a curve so the handle takes effect.
            if((adjustType & AdjustEditingShapeTypes.Adjust1stControl) != 0 || (adjustType & AdjustEditingShapeTypes.SmoothAdjust) != 0 || (adjustType & AdjustEditingShapeTypes.StraightAdjust) != 0)
            {
                if(node.SegmentType == SegmentType.Line)
                {
                    node.SegmentType = SegmentType.Curve;
                }
            }

            if((adjustType & AdjustEditingShapeTypes.Adjust2ndControl) != 0 || (adjustType & AdjustEditingShapeTypes.SmoothAdjust) != 0 || (adjustType & AdjustEditingShapeTypes.StraightAdjust) != 0)
            {
                // The outgoing handle shapes the next segment, so every node at the next node's
                // position becomes a curve, including a closed mirror lying on it.
                if(node.EditingType == EditingType.Smooth || node.EditingType == EditingType.Symmetric)
                {
                    node.SegmentType = SegmentType.Curve;
                }

                ref DynamicArray<FreeFormNode> nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
                FreeFormNode? afterNode = GetAfterNode(nodes, nodeIndex);
                if(afterNode != null)
                {
                    int length = nodes.Length;
                    for(int i = 0; i < length; i++)
                    {
                        if(ArePointsVeryDeviated(nodes._innerArray[i].Location, afterNode.Value.Location))
                        {
                            nodes._innerArray[i].SegmentType = SegmentType.Curve;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selected handle. For Smooth, or SmoothAdjust, the other handle is mirrored
        /// through the location at equal length. For Symmetric, or StraightAdjust, it is placed on
        /// the opposite side keeping its own length. Corner leaves it alone. For location (5,5)
        /// with control1 moved to (2,5), Smooth gives control2 (8,5).
        /// </summary>
        public static void AdjustNode(EditingType editingType, ref Point location, ref Point control1, ref Point control2, Size adjustSize, AdjustEditingShapeTypes adjustPointType)
        {
            bool cornorAdjust = (adjustPointType & AdjustEditingShapeTypes.CornerAdjust) != 0;
            bool straightAdjust = (adjustPointType & AdjustEditingShapeTypes.StraightAdjust) != 0;
            bool smoothAdjust = (adjustPointType & AdjustEditingShapeTypes.SmoothAdjust) != 0;
            if((adjustPointType & AdjustEditingShapeTypes.Adjust1stControl) != 0)
            {
                control1.Offset(adjustSize.Width, adjustSize.Height);
                if(smoothAdjust || (editingType == EditingType.Smooth && !straightAdjust && !cornorAdjust))
                {
                    control2 = AdjustNodeSecondControl(location, control1, control2, true);
                    return;
                }
                else if(straightAdjust || (editingType == EditingType.Symmetric && !cornorAdjust))
                {
                    control2 = AdjustNodeSecondControl(location, control1, control2, false);
                    return;
                }
            }
            else if((adjustPointType & AdjustEditingShapeTypes.Adjust2ndControl) != 0)
            {
                control2.Offset(adjustSize.Width, adjustSize.Height);
                if(smoothAdjust || (editingType == EditingType.Smooth && !straightAdjust && !cornorAdjust))
                {
                    control1 = AdjustNodeSecondControl(location, control2, control1, true);
                    return;
                }
                else if(straightAdjust || (editingType == EditingType.Symmetric && !cornorAdjust))
                {
                    control1 = AdjustNodeSecondControl(location, control2, control1, false);
                    return;
                }
            }
        }

        /// <summary>
        /// With control2 true and a straight segment into the node, both ends get third-point
        /// handles and become Corner. With false, the work is handed to the next node when its
        /// segment is a Line.
        /// </summary>
        private void ChangeSegmentInfo(int pathIndex, int nodeIndex, bool control2)
        {
            ref var nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            ref var node = ref nodes._innerArray[nodeIndex];
            int? beforeIndex = GetBeforeIndex(nodes, nodeIndex);
            if(control2 && beforeIndex >= 0)
            {
                ref var prevNode = ref nodes._innerArray[beforeIndex.Value];
                if(node.SegmentType == SegmentType.Line)
                {
                    double distanceWidth = node.X - prevNode.X;
                    double distanceHeight = node.Y - prevNode.Y;
                    SetControl1(ref nodes, nodeIndex, new Point((node.X - (distanceWidth / 3)), (node.Y - (distanceHeight / 3))));
                    // For previous (0,0) and node (9,3), the node gets incoming (6,2) and the
                    // previous node outgoing (3,1).
                    SetControl2(ref nodes, beforeIndex.Value, new Point((prevNode.X + (distanceWidth / 3)), (prevNode.Y + (distanceHeight / 3))));
                    if(node.EditingType != EditingType.Corner)
                    {
                        node.EditingType = EditingType.Corner;
                    }
                    if(prevNode.EditingType != EditingType.Corner)
                    {
                        prevNode.EditingType = EditingType.Corner;
                    }
                }
            }
            if(!control2)
            {
                int? afterIndex = GetAfterIndex(nodes, nodeIndex);
                if(afterIndex >= 0)
                {
                    var nextNode = nodes._innerArray[afterIndex.Value];
                    if(nextNode.SegmentType == SegmentType.Line)
                    {
                        ChangeSegmentInfo(pathIndex, afterIndex.Value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the node count.
        /// </summary>
        public int NodeCount
        {
            get
            {
                // Counts real nodes and skips a closing mirror that sits on the head. A, B, C, A'
                // counts as 3, while a closing node away from the head still counts.
                int count = 0;
                for(int i = 0, length = PathCount; i < length; i++)
                {
                    ref var nodes = ref _paths._innerArray[i].FreeFormNodes;
                    if(nodes._size == 0)
                    {
                        continue;
                    }
                    int lastIndex = nodes._size - 1;
                    var items = nodes._innerArray;
                    if(!items[lastIndex]._isClosed || !ArePointsVeryDeviated(items[lastIndex].Location, items[0].Location))
                    {
                        count += nodes._size;
                    }
                    else
                    {
                        count += lastIndex;
                    }
                }
                return count;
            }
        }

        internal bool RemoveNode(ref Shape shape, int index)
        {
            // The flat index is resolved across paths, and the editing cache is cleared after a
            // successful removal while the shape is being edited.
            if(GetIndexes(index, out var pathIndex, out var nodeIndex))
            {
                FreeFormNode node = GetNode(pathIndex, nodeIndex);
                bool canDelete = CanDeleteNode(ref node);
                if(canDelete && RemoveNode(ref shape, pathIndex, nodeIndex))
                {
                    if(shape.IsEditing)
                    {
                        Worksheet worksheet = _worksheet;
                        worksheet.Drawing.ShapeEditingData.ClearCache(true);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks nodes in path order. The counter advances over every node including closing ones,
        /// but only a non-closed node can match. For paths A, B, A' and C, D, index 3 is C and
        /// index 2 is false.
        /// </summary>
        internal bool GetIndexes(int index, out int pathIndex, out int pathOffset)
        {
            pathIndex = pathOffset = 0;
            if(index < 0)
            {
                return false;
            }
            int i = 0;
            for(int pI = 0, PC = PathCount; pI < PC; pI++)
            {
                ref var nodes = ref _paths._innerArray[pI].FreeFormNodes;
                for(int nI = 0; nI < nodes.Length; nI++)
                {
                    if(i == index && !nodes._innerArray[nI]._isClosed)
                    {
                        pathIndex = pI;
                        pathOffset = nI;
                        return true;
                    }
                    i++;
                }
            }
            return false;
        }

        public void GetIndexes(FreeFormNode node, out int pathIndex, out int nodeIndex)
        {
            // Searches from the last path and the last node backward, so where several non-closed
            // nodes match within 0.1, the latest one wins. It reports -1 for both when none match.
            for(int pI = _paths.Length - 1; pI >= 0; pI--)
            {
                var nodes = _paths._innerArray[pI].FreeFormNodes;
                for(int nI = nodes.Length - 1; nI >= 0; nI--)
                {
                    FreeFormNode n = nodes._innerArray[nI];
                    if(!n._isClosed && ArePointsVeryDeviated(node.Location, n.Location))
                    {
                        pathIndex = pI;
                        nodeIndex = nI;
                        return;
                    }
                }
            }
            pathIndex = nodeIndex = -1;
        }

        internal FreeFormPath GetPath(int pathIndex)
        {
            return _paths._innerArray[pathIndex];
        }

        public int GetPathIndex(FreeFormNode beforeNode, FreeFormNode afterNode)
        {
            // Finds the path, searching backward, where a node at afterNode's position is
            // preceded, with wrap, by one at beforeNode's position. Returns -1 if no such pair
            // exists.
            for(int pI = _paths.Length - 1; pI >= 0; pI--)
            {
                var nodes = _paths._innerArray[pI].FreeFormNodes;
                for(int nI = nodes.Length - 1; nI >= 0; nI--)
                {
                    FreeFormNode node = nodes._innerArray[nI];
                    FreeFormNode? prevNode = GetBeforeNode(nodes, nI);
                    if(ArePointsVeryDeviated(node.Location, afterNode.Location) && prevNode.HasValue)
                    {
                        if(ArePointsVeryDeviated(prevNode.Value.Location, beforeNode.Location))
                        {
                            return pI;
                        }
                    }
                }
            }
            return -1;
        }

        private int FindPointForEdit(int pathIndex, FreeFormNode afterNode)
        {
            // Returns the last non-closed node at the given position within 0.1, or -1.
            var nodes = _paths._innerArray[pathIndex].FreeFormNodes;
            for(int i = nodes.Length - 1; i >= 0; i--)
            {
                FreeFormNode newBeforeNode = nodes._innerArray[i];
                if(!newBeforeNode._isClosed && ArePointsVeryDeviated(newBeforeNode.Location, afterNode.Location))
                {
                    return i;
                }
            }
            return -1;
        }

        public void GetIndexes(FreeFormNode beforeNode, FreeFormNode afterNode, out int beforeIndex, out int afterIndex)
        {
            // The pair must exist in some path, since the path index from GetPathIndex is used
            // directly. Both outputs stay -1 only if the final scan finds no match.
            afterIndex = beforeIndex = -1;
            var nodes = _paths._innerArray[GetPathIndex(beforeNode, afterNode)].FreeFormNodes;
            for(int i = nodes.Length - 1; i >= 0; i--)
            {
                FreeFormNode newAfterNode = nodes._innerArray[i];
                int prevIndex = GetBeforeIndex(nodes, i);
                if(!newAfterNode._isClosed && prevIndex >= 0 && ArePointsVeryDeviated(newAfterNode.Location, afterNode.Location) && ArePointsVeryDeviated(nodes._innerArray[prevIndex].Location, beforeNode.Location))
                {
                    afterIndex = i;
                    beforeIndex = prevIndex;
                    return;
                }
            }
        }

        internal IFreeFormBuilder AddNodes(int index, SegmentType segmentType, EditingType editingType, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // Smooth and Symmetric are rejected with null, and nothing is added.
            if(editingType == EditingType.Smooth || editingType == EditingType.Symmetric)
            {
                return null;
            }
            Point endpoint;
            // A curve ends at the last point given among (x3,y3), (x2,y2) and (x1,y1). A line ends
            // at (x1,y1).
            if(segmentType == SegmentType.Curve)
            {
                if(!double.IsNaN(x3) && !double.IsNaN(y3))
                {
                    endpoint = new Point(x3, y3);
                }
                else if(!double.IsNaN(x2) && !double.IsNaN(y2))
                {
                    endpoint = new Point(x2, y2);
                }
                else
                {
                    endpoint = new Point(x1, y1);
                }
            }
            else
            {
                endpoint = new Point(x1, y1);
            }
            if(index < 0)
            {
                FreeFormNode node = new FreeFormNode(editingType, segmentType, endpoint);
                // For a Corner curve, (x1,y1) becomes the previous node's outgoing handle and
                // (x2,y2), or (x1,y1) when absent, the new node's incoming handle. Points (1,1),
                // (2,2), (3,3) end at (3,3) with handles (1,1) and (2,2).
                if(segmentType == SegmentType.Curve && editingType == EditingType.Corner)
                {
                    this.AddControlPointToLastNode(new Point(x1, y1));
                    if(!double.IsNaN(x2) && !double.IsNaN(y2))
                    {
                        node.Control1 = new Point(x2, y2);
                    }
                    else
                    {
                        node.Control1 = new Point(x1, y1);
                    }
                }
                if(index == NEW_NODE)
                {
                    AddNode(ref node);
                }
                else if(index == REPLACING_NODE)
                {
                    this._CurrentPath.FreeFormNodes._innerArray[this._CurrentPath.Length - 1] = node;
                }
            }
            else
            {
                // A non-negative index inserts the node before that flat position. When the
                // position is unresolvable, nothing changes and the builder is still returned.
                if(GetIndexes(index, out var pathIndex, out var nodeIndex))
                {
                    FreeFormNode node = new FreeFormNode(editingType, segmentType, endpoint);
                    _paths._innerArray[pathIndex].Insert(nodeIndex, node);
                }
            }

            return this;
        }

        internal bool SetEditingType(ref Shape shape, int index, EditingType editingType, bool modifyShape = true)
        {
            // Returns false when the flat index names no real node. Otherwise the change is
            // applied and the editing cache cleared while the shape is edited.
            if(!GetIndexes(index, out var pathIndex, out var nodeIndex))
            {
                return false;
            }
            ChangeEditingType(ref shape, pathIndex, nodeIndex, editingType, modifyShape);
            if(shape.IsEditing)
            {
                Worksheet worksheet = _worksheet;
                worksheet.Drawing.ShapeEditingData.ClearCache(true);
            }
            return true;
        }

        internal bool SetSegmentType(ref Shape shape, int index, SegmentType segmentType)
        {
            if(!GetIndexes(index, out var pathIndex, out var nodeIndex))
            {
                return false;
            }

            // The segment type belongs to the segment ending at this node, so a predecessor is
            // needed, and the head of an open path returns false.
            int beforeIndex = GetBeforeIndex(_paths._innerArray[pathIndex].FreeFormNodes, nodeIndex);
            if(beforeIndex < 0)
            {
                return false;
            }
            ChangeSegment(ref shape, pathIndex, beforeIndex, nodeIndex, segmentType);
            if(shape.IsEditing)
            {
                Worksheet worksheet = _worksheet;
                worksheet.Drawing.ShapeEditingData.ClearCache(true);
            }
            return true;
        }

        internal bool SetPosition(ref Shape shape, int index, double x, double y)
        {
            if(!GetIndexes(index, out var pathIndex, out var nodeIndex))
            {
                return false;
            }
            FreeFormNode node = GetNode(pathIndex, nodeIndex);
            // The target is turned into a move distance. Node (10,10) moving to (15,8) gives
            // (5,-2), and AdjustNode then also moves both handles.
            Size moveDistance = new Size(x - node.X, y - node.Y);
            this.AdjustNode(ref shape, pathIndex, nodeIndex, moveDistance, AdjustEditingShapeTypes.AdjustNode);
            return true;
        }

        public bool IsClosedPath(int pathIndex)
        {
            if(pathIndex < 0 || pathIndex >= _paths.Length)
            {
                return false;
            }
            var nodes = _paths._innerArray[pathIndex].FreeFormNodes;
            // Closure is recorded only on the last node's flag, so the path must hold at least one
            // node.
            return nodes._innerArray[nodes._size - 1]._isClosed;
        }

        public void DeleteSegment(ref Shape shape, int pathIndex, int beforeNodeIndex, int afterNodeIndex, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            // Only closed paths are handled.
            if(!IsClosedPath(pathIndex) || pathIndex < 0)
            {
                return;
            }
            FreeFormNode node = GetNode(pathIndex, beforeNodeIndex);
            // Opens the closed path at the node at beforeNodeIndex, which then heads the path. No
            // rebuild is done yet.
            OpenPathInfo(ref shape, pathIndex, node, false, applyDisplayFormulas);
            FreeFormNode head = _paths._innerArray[pathIndex][0];
            // Drops that head and hands its path-start settings to the next node, whose incoming
            // handle is cleared because no segment enters it any more.
            _paths._innerArray[pathIndex].FreeFormNodes.RemoveAt(0);
            _paths._innerArray[pathIndex][0]._isbeginningOfSegment = head._isbeginningOfSegment;
            _paths._innerArray[pathIndex][0]._isbeginningOfPath = head._isbeginningOfPath;
            _paths._innerArray[pathIndex][0]._fillMode = head._fillMode;
            _paths._innerArray[pathIndex][0]._3dExtrusion = head._3dExtrusion;
            _paths._innerArray[pathIndex][0]._isStrokeAvailable = head._isStrokeAvailable;
            _paths._innerArray[pathIndex][0].Control1 = null;

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }
        }

        /// <summary>
        /// Cuts a closed path just before the node at afterNode's position. The trailing mirror is
        /// removed, the handles across the cut are cleared, and the array is rotated so that node
        /// becomes the head. No node is closed afterwards.
        /// </summary>
        private void DeleteSegmentInfo(Shape shape, FreeFormNode beforeNode, FreeFormNode afterNode)
        {
            int pathIndex = GetPathIndex(beforeNode, afterNode);
            if(!IsClosedPath(pathIndex) || pathIndex < 0)
            {
                return;
            }
            int openNodeIndex = FindPointForEdit(pathIndex, afterNode);
            ref var nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            nodes.RemoveAt(nodes._size - 1);

            int length = nodes._size;
            nodes._innerArray[openNodeIndex].Control1 = null;
            if(openNodeIndex == 0)
            {
                nodes._innerArray[length - 1].Control2 = null;
            }
            else
            {
                nodes._innerArray[openNodeIndex - 1].Control2 = null;
            }

            int t = length - openNodeIndex;
            int r = openNodeIndex;
            FreeFormNode[] temp = nodes.ToArray();
            FreeFormNode[] newOne = new FreeFormNode[length];
            // Rotation: for A, B, C, D with the cut at C, t is 2 and r is 2, giving C, D, A, B.
            Array.Copy(temp, openNodeIndex, newOne, 0, t);
            Array.Copy(temp, 0, newOne, t, r);


            newOne[0].SegmentType = SegmentType.Line;
            newOne[0].EditingType = EditingType.Corner;

            FreeFormNode customNode = newOne[0];
            // The new head keeps its location and handles but takes every other setting of the old
            // head, including its types and path-level settings.
            newOne[0] = temp[0];
            newOne[0].Location = customNode.Location;
            newOne[0].Control1 = customNode.Control1;
            newOne[0].Control2 = customNode.Control2;
            newOne[length - 1]._isClosed = false;

            // Only the head begins a segment or the path, and it takes the old head's flags rather
            // than plain true.
            for(int i = 0; i < newOne.Length; i++)
            {
                newOne[i]._isbeginningOfSegment = (i == 0) ? true : false;
                newOne[i]._isbeginningOfPath = (i == 0) ? true : false;
            }

            newOne[0]._isbeginningOfPath = temp[0]._isbeginningOfPath;
            newOne[0]._isbeginningOfSegment = temp[0]._isbeginningOfSegment;

            this._paths._innerArray[pathIndex].FreeFormNodes = new DynamicArray<FreeFormNode>(newOne);
        }

        /// <summary>
        /// On a closed path, inserts a helper node 12 units right of and below the given node,
        /// between it and its predecessor, without recomputing neighbour handles. It gives the
        /// helper an incoming handle, then cuts so the node heads the path and the helper ends it.
        /// </summary>
        private void OpenPathInfo(ref Shape shape, int pathIndex, FreeFormNode node, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            if(!IsClosedPath(pathIndex))
            {
                return;
            }
            int openNodeIndex = FindPointForEdit(pathIndex, node);
            ref var nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            FreeFormNode moveToPoint = new FreeFormNode(EditingType.Corner, SegmentType.Curve, new Point(node.X + POINT_DEVIATION * 24, node.Y + POINT_DEVIATION * 24));
            FreeFormNode? beforeNode = GetBeforeNode(nodes, openNodeIndex);
            if(beforeNode != null)
            {
                AddNodeInfo(moveToPoint, beforeNode.Value, node, pathIndex, out openNodeIndex, false);

                if(node.SegmentType == SegmentType.Curve)
                {
                    // The helper's incoming handle is the node's own for a curve, or the helper's
                    // location for a line.
                    nodes._innerArray[openNodeIndex].Control1 = node.Control1;
                }
                else
                {
                    nodes._innerArray[openNodeIndex].Control1 = moveToPoint.Location;
                }
            }

            //open between two nodes;		
            DeleteSegmentInfo(shape, moveToPoint, node);

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }
        }

        public void OpenPath(ref Shape shape, FreeFormNode node, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            // The node is located by position within 0.1.
            GetIndexes(node, out var pathIndex, out var nodeIndex);
            OpenPathInfo(ref shape, pathIndex, node, modifyShape, applyDisplayFormulas);
        }

        public void OpenPath()
        {
            // Only clears the closed flag on the current path's last node, so a closing node
            // becomes an ordinary end node at the start point.
            ref var path = ref _CurrentPath;
            ref var lastNode = ref path[path.Length - 1];
            if(lastNode._isClosed)
            {
                lastNode._isClosed = false;
            }
        }

        /// <summary>
        /// Appends a closed copy of the first node at the start location with straight handles,
        /// turning the head into a Corner line. For last (9,0) and first (0,0), the last node gets
        /// outgoing (6,0) and the head incoming (3,0).
        /// </summary>
        public void ClosePath(ref Shape shape, int pathIndex, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            if(IsClosedPath(pathIndex))
            {
                return;
            }
            ref DynamicArray<FreeFormNode> nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            ref FreeFormNode firstNode = ref nodes._innerArray[0];
            ref FreeFormNode lastNode = ref nodes._innerArray[nodes._size - 1];
            FreeFormNode closingNode = new FreeFormNode(EditingType.Corner, SegmentType.Line, firstNode.Location);
            Point control2 = new Point((lastNode.X + (closingNode.X - lastNode.X) / 3), (lastNode.Y + (closingNode.Y - lastNode.Y) / 3));
            Point control1 = new Point((closingNode.X - (closingNode.X - lastNode.X) / 3), (closingNode.Y - (closingNode.Y - lastNode.Y) / 3));
            closingNode._isClosed = true;
            lastNode.Control2 = control2;

            nodes.Add(ref closingNode);
            firstNode.EditingType = EditingType.Corner;
            firstNode.SegmentType = SegmentType.Line;

            // SetControl1 on the head also writes the new closing node, since it is now last and
            // closed.
            SetControl1(ref nodes, 0, control1);

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }
        }

        public void ChangeSegment(ref Shape shape, int pathIndex, int beforeIndex, int nodeIndex, SegmentType segmentType, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            FreeFormNode node = GetNode(pathIndex, nodeIndex);
            // No change is needed when the segment already has the requested type.
            if(segmentType == node.SegmentType)
            {
                return;
            }
            ref var nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            if(segmentType == SegmentType.Curve)
            {
                int tValue = nodes._size;
                if(nodes._innerArray[nodes._size - 1]._isClosed)
                {
                    tValue -= 1;
                }
                // A path with only two real nodes cannot become a curve.
                if(tValue == 2)
                {
                    return;
                }
            }
            ref FreeFormNode targetNode = ref nodes._innerArray[nodeIndex];
            targetNode.SegmentType = segmentType;

            if(segmentType == SegmentType.Curve)
            {
                FreeFormNode? afterNode = GetAfterNode(nodes, nodeIndex);
                // At the end of an open path the node itself stands in for the missing successor.
                Point? afterPoint = (afterNode.HasValue) ? afterNode.Value.Location : targetNode.Location;
                Point?[] control = FindSmoothCurveControlPoint(nodes._innerArray[beforeIndex].Location, targetNode.Location, afterPoint);

                targetNode.Control1 = control[0];

                FreeFormNode? beforeNode = GetBeforeNode(nodes, beforeIndex);
                Point? beforePoint = beforeNode.HasValue ? beforeNode.Value.Location : nodes._innerArray[beforeIndex].Location;
                // The previous node's outgoing handle is recomputed smoothly, using its own
                // predecessor or itself when it has none.
                control = FindSmoothCurveControlPoint(beforePoint, nodes._innerArray[beforeIndex].Location, targetNode.Location);

                nodes._innerArray[beforeIndex].Control2 = control[2];
            }
            else
            {
                // A line segment gets third-point handles. For previous (0,0) and target (9,3),
                // the target gets (6,2) and the previous node (3,1).
                Point control = new Point(targetNode.X - (targetNode.X - nodes._innerArray[beforeIndex].X) / 3, targetNode.Y - (targetNode.Y - nodes._innerArray[beforeIndex].Y) / 3);
                targetNode.Control1 = control;
                control = new Point(nodes._innerArray[beforeIndex].X + (targetNode.X - nodes._innerArray[beforeIndex].X) / 3, nodes._innerArray[beforeIndex].Y + (targetNode.Y - nodes._innerArray[beforeIndex].Y) / 3);
                nodes._innerArray[beforeIndex].Control2 = control;
            }

            if(this.IsClosedPath(pathIndex))
            {
                // In a closed path the mirror copies the head's segment type and handles.
                ref FreeFormNode lastNode = ref nodes._innerArray[nodes._size - 1];
                ref FreeFormNode firstNode = ref nodes._innerArray[0];

                lastNode.SegmentType = firstNode.SegmentType;
                lastNode.Control1 = firstNode.Control1;
                lastNode.Control2 = firstNode.Control2;
                lastNode._isClosed = true;
            }

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }
        }

        private void SetSegmentType(ref DynamicArray<FreeFormNode> nodes, int nodeIndex, SegmentType segmentType)
        {
            // Setting the head also sets a closing mirror, so both describe the same point.
            FreeFormNode[] items = nodes._innerArray;
            items[nodeIndex].SegmentType = segmentType;
            if(nodeIndex == 0)
            {
                int lastIndex = nodes.Length - 1;
                if(items[lastIndex]._isClosed)
                {
                    items[lastIndex].SegmentType = segmentType;
                }
            }
        }

        private void SetEditingType(ref DynamicArray<FreeFormNode> nodes, int nodeIndex, EditingType editingType)
        {
            // Same head-to-mirror rule as SetSegmentType, for the editing type.
            FreeFormNode[] items = nodes._innerArray;
            items[nodeIndex].EditingType = editingType;
            if(nodeIndex == 0)
            {
                int lastIndex = nodes.Length - 1;
                if(items[lastIndex]._isClosed)
                {
                    items[lastIndex].EditingType = editingType;
                }
            }
        }

        private void SetControl1(ref DynamicArray<FreeFormNode> nodes, int nodeIndex, Point? control1)
        {
            // Same head-to-mirror rule, for the incoming handle.
            FreeFormNode[] items = nodes._innerArray;
            items[nodeIndex].Control1 = control1;
            if(nodeIndex == 0)
            {
                int lastIndex = nodes.Length - 1;
                if(items[lastIndex]._isClosed)
                {
                    items[lastIndex].Control1 = control1;
                }
            }
        }

        private void SetControl2(ref DynamicArray<FreeFormNode> nodes, int nodeIndex, Point? control2)
        {
            // Same head-to-mirror rule, for the outgoing handle.
            FreeFormNode[] items = nodes._innerArray;
            items[nodeIndex].Control2 = control2;
            if(nodeIndex == 0)
            {
                int lastIndex = nodes.Length - 1;
                if(items[lastIndex]._isClosed)
                {
                    items[lastIndex].Control2 = control2;
                }
            }
        }

        private void SetControlPoints(ref DynamicArray<FreeFormNode> nodes, int nodeIndex, Point? control1, Point? control2)
        {
            // Same head-to-mirror rule, setting both handles at once.
            FreeFormNode[] items = nodes._innerArray;
            items[nodeIndex].Control1 = control1;
            items[nodeIndex].Control2 = control2;
            if(nodeIndex == 0)
            {
                int lastIndex = nodes.Length - 1;
                if(items[lastIndex]._isClosed)
                {
                    items[lastIndex].Control1 = control1;
                    items[lastIndex].Control2 = control2;
                }
            }
        }

        public void ChangeEditingType(ref Shape shape, int pathIndex, int nodeIndex, EditingType editingType, bool modifyShape = true, bool applyDisplayFormulas = false)
        {
            // A copy of the node taken before any change. The smooth recomputations below use its
            // original location.
            FreeFormNode node = GetNode(pathIndex, nodeIndex);
            ref var nodes = ref _paths._innerArray[pathIndex].FreeFormNodes;
            ref var nodeToBe = ref nodes._innerArray[nodeIndex];
            int beforeIndex = GetBeforeIndex(nodes, nodeIndex);
            int afterIndex = GetAfterIndex(nodes, nodeIndex);

            // An interior node, meaning one with both neighbours or any node of a closed path,
            // gets full handling. An end node of an open path only supports switching to Corner.
            if(beforeIndex >= 0 && afterIndex >= 0)
            {
                ref FreeFormNode aNode = ref nodes._innerArray[afterIndex];
                ref FreeFormNode bNode = ref nodes._innerArray[beforeIndex];
                SetEditingType(ref nodes, nodeIndex, editingType);
                if(editingType != EditingType.Corner)
                {
                    bool restoredCurve = false;
                    // A straight node becoming Smooth or Symmetric is turned back into a curve
                    // with smooth handles. The segments on both sides are reshaped from their
                    // outer neighbours.
                    if(nodeToBe.SegmentType == SegmentType.Line)
                    {
                        // restore to a curve
                        if(aNode.SegmentType == SegmentType.Line || bNode.SegmentType == SegmentType.Line)
                        {
                            Point?[] control = FindSmoothCurveControlPoint(bNode.Location, nodeToBe.Location, aNode.Location);
                            SetControlPoints(ref nodes, nodeIndex, control[0], control[2]);

                            SetSegmentType(ref nodes, afterIndex, SegmentType.Curve);
                            FreeFormNode? afterAfterNode = GetAfterNode(nodes, afterIndex);
                            if(afterAfterNode.HasValue)
                            {
                                control = FindSmoothCurveControlPoint(node.Location, aNode.Location, afterAfterNode.Value.Location);
                                SetControl1(ref nodes, afterIndex, control[0]);
                            }

                            FreeFormNode? beforeBeforeNode = GetBeforeNode(nodes, beforeIndex);
                            if(beforeBeforeNode.HasValue)
                            {
                                control = FindSmoothCurveControlPoint(beforeBeforeNode.Value.Location, bNode.Location, node.Location);
                                SetControl2(ref nodes, beforeIndex, control[2]);
                            }

                            restoredCurve = true;
                        }
                    }
                    // Otherwise the existing handles are reworked, except when switching to Smooth
                    // while IsBeautifulCurve holds.
                    if(!restoredCurve && (editingType != EditingType.Smooth || !nodeToBe.IsBeautifulCurve()))
                    {
                        // Here the local control2 holds the node's Control1 and control1 its
                        // Control2.
                        Point control2 = nodeToBe.Control1.Value;
                        Point control1 = nodeToBe.Control2.Value;
                        if(editingType == EditingType.Smooth)
                        {
                            bool isPointOnSameLine = ArePointsVeryDeviated(bNode.Location, aNode.Location);
                            // When the neighbours coincide within 0.1, the chord is unusable, so
                            // the longer handle is kept and the shorter one mirrored through the
                            // node.
                            if(isPointOnSameLine)
                            {
                                double distance1 = Math.Sqrt((control2.X - nodeToBe.X) * (control2.X - nodeToBe.X) + (control2.Y - nodeToBe.Y) * (control2.Y - nodeToBe.Y));
                                double distance2 = Math.Sqrt((control1.X - nodeToBe.X) * (control1.X - nodeToBe.X) + (control1.Y - nodeToBe.Y) * (control1.Y - nodeToBe.Y));
                                if(distance1 > distance2)
                                {
                                    SetControl2(ref nodes, nodeIndex, AdjustNodeSecondControl(nodeToBe.Location, control2, control1, true));
                                }
                                else
                                {
                                    SetControl1(ref nodes, nodeIndex, AdjustNodeSecondControl(nodeToBe.Location, control1, control2, true));
                                }
                            }
                            else
                            {
                                // With distinct neighbours, both handles are replaced with smooth
                                // ones along the neighbour chord.
                                var control = FindSmoothCurveControlPoint(bNode.Location, nodeToBe.Location, aNode.Location);
                                SetControl1(ref nodes, nodeIndex, control[0]);
                                SetControl2(ref nodes, nodeIndex, control[2]);
                            }

                            // The following segment becomes a curve. The next node's incoming
                            // handle is recomputed unless the wrap leads back to this node.
                            SetSegmentType(ref nodes, afterIndex, SegmentType.Curve);
                            int afterAfterIndex = GetAfterIndex(nodes, afterIndex);
                            if(afterAfterIndex >= 0)
                            {
                                if(afterAfterIndex != nodeIndex)
                                {
                                    FreeFormNode afterAfterNode = nodes._innerArray[afterAfterIndex];
                                    var control = FindSmoothCurveControlPoint(node.Location, aNode.Location, afterAfterNode.Location);
                                    SetControl1(ref nodes, afterIndex, control[0]);
                                }
                            }
                        }
                        else
                        {
                            // For Symmetric, Control1 moves to the opposite side of Control2 along
                            // the same line, keeping its own length.
                            SetControl1(ref nodes, nodeIndex, AdjustNodeSecondControl(nodeToBe.Location, control1, control2, false));
                        }
                    }
                    SetSegmentType(ref nodes, nodeIndex, SegmentType.Curve);
                }
                else
                {
                    if(beforeIndex != afterIndex)
                    {
                        // Turning a node between two curves into a Corner straightens the segment
                        // into it through ChangeSegment and returns early.
                        if(bNode.SegmentType == SegmentType.Curve && aNode.SegmentType == SegmentType.Curve)
                        {
                            ChangeSegment(ref shape, pathIndex, beforeIndex, nodeIndex, SegmentType.Line, true, applyDisplayFormulas);
                            SetEditingType(ref nodes, nodeIndex, EditingType.Corner);
                            return;
                        }
                    }
                    // Otherwise the incoming handle is placed one third back toward the previous
                    // node.
                    Point control2 = new Point(nodeToBe.X - ((nodeToBe.X - bNode.X) / 3),
                                          nodeToBe.Y - ((nodeToBe.Y - bNode.Y) / 3));
                    SetControl1(ref nodes, nodeIndex, control2);
                }
            }
            else
            {
                if(editingType == EditingType.Corner)
                {
                    SetEditingType(ref nodes, nodeIndex, EditingType.Corner);
                    Point control2;
                    if(beforeIndex >= 0)
                    {
                        FreeFormNode beforeNode = nodes._innerArray[beforeIndex];
                        // An end node switched to Corner gets its incoming handle halfway toward
                        // its neighbour. Node (10,0) with neighbour (0,0) gives (5,0).
                        control2 = new Point(nodeToBe.X - ((nodeToBe.X - beforeNode.X) / 2),
                                              nodeToBe.Y - ((nodeToBe.Y - beforeNode.Y) / 2));
                    }
                    else
                    {
                        FreeFormNode afterNode = nodes._innerArray[afterIndex];
                        control2 = new Point(nodeToBe.X - ((nodeToBe.X - afterNode.X) / 2),
                                              nodeToBe.Y - ((nodeToBe.Y - afterNode.Y) / 2));
                    }
                    SetControl1(ref nodes, nodeIndex, control2);
                }
            }

            if(modifyShape)
            {
                ModifyShape(ref shape, false, applyDisplayFormulas, true);
            }
        }

        /// <summary>
        /// With mirror, it reflects movePoint through point: point (5,5) and move (2,4) give (8,6).
        /// Otherwise drawPoint is placed opposite movePoint along the same line at its own
        /// distance. Point (0,0), move (3,4) and a distance of 10 give (-6,-8).
        /// </summary>
        private static Point AdjustNodeSecondControl(Point point, Point movePoint, Point drawPoint, bool mirror)
        {
            double dx = movePoint.X - point.X;
            double dy = movePoint.Y - point.Y;

            if(mirror)
            {
                return new Point(point.X - dx, point.Y - dy);
            }

            // A vertical handle direction has no finite slope, so the opposite handle collapses
            // onto the point.
            if(dx == 0)
            {
                return new Point(point.X, point.Y); ;
            }
            double radian = Math.Atan(dy / dx);
            // Atan gives a direction modulo half a turn, so the angle is lifted into [0, π). The
            // sign fixes below then point the result away from movePoint.
            if(radian < 0)
            {
                radian += Math.PI;
            }

            double drawPointTargetDistance = Math.Sqrt((drawPoint.X - point.X) * (drawPoint.X - point.X) + (drawPoint.Y - point.Y) * (drawPoint.Y - point.Y));
            drawPoint.X = Math.Cos(radian) * drawPointTargetDistance;
            drawPoint.Y = Math.Sin(radian) * drawPointTargetDistance;
            if(dx > 0)
            {
                drawPoint.X = -Math.Abs(drawPoint.X);
            }
            else
            {
                drawPoint.X = Math.Abs(drawPoint.X);
            }
            if(dy > 0)
            {
                drawPoint.Y = -Math.Abs(drawPoint.Y);
            }
            else
            {
                drawPoint.Y = Math.Abs(drawPoint.Y);
            }
            return new Point(point.X + drawPoint.X, point.Y + drawPoint.Y);
        }

        internal void UpdateNodeEditingType(int pathIndex, int nodeIndex, EditingType editingType)
        {
            // A negative path index is ignored, while the node index is not checked.
            if(pathIndex >= 0)
            {
                this._paths._innerArray[pathIndex][nodeIndex].EditingType = editingType;
            }
        }

        internal void UpdateNode(int pathIndex, int nodeIndex, FreeFormNode newNode)
        {
            // The stored node is replaced wholesale, including its flags, so a closing mirror is
            // not updated with it.
            if(pathIndex >= 0)
            {
                this._paths._innerArray[pathIndex][nodeIndex] = newNode;
            }
        }

        internal void UpdateShapeRect(Rectangle shapeRect)
        {
            // Only the bounds change. Nodes stay relative to the old origin until ModifyShape
            // rebases them.
            this._rect = shapeRect;
        }
    }
}
