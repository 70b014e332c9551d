/*
 * Positions a rectangular annotation so that one point on its edge lands on a chart point supplied
 * by a point attachment agent, and optionally draws a grey line back to that point. _bind obtains
 * the agent, layout reads its PointAttachInfo and builds the transform state in the anchored
 * transform info plus the _matrix field, and rendering, bounding-box and shape queries rebuild
 * _matrix from that stored state. _beforeLayout must size the transform info before layout,
 * because the edge candidates and the rotation pivot are computed from that width and height. The
 * rectangle subclass adds the stroke to the size and draws the box itself.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    #region ts

    /// <summary>
    /// Anchored annotation that draws nothing of its own in _renderAnnotation; it only lays out its
    /// transform and, when enabled, the connecting line. It exposes IBoxBounded through
    /// queryInterface.
    /// </summary>
    public class _AnchoredPointAnnotation : _RectangleAnnotation, IBoxBounded
    {

        /// <summary>
        /// Off by default; even when on, the line is drawn only if _hasConntectLine also finds the
        /// anchor far enough from the connection point.
        /// </summary>
        private bool _showConnectingLine = false;
        public bool showConnectingLine { get => this._showConnectingLine; set => this._showConnectingLine = value; }

        /// <summary>
        /// Copy of the attach point taken during layout; it is the fixed end of the connecting
        /// line.
        /// </summary>
        protected IPoint _start;
        /// <summary>
        /// Where the connecting line meets the box outline, set by the last render that found an
        /// intersection.
        /// </summary>
        protected IPoint _end;

        public _AnchoredPointAnnotation(double? width = null, double? height = null, double? rotateAngle = null) : base(width, height, rotateAngle)
        {

        }

        /// <summary>
        /// Candidate edge points in untransformed box coordinates: one on the top edge and one on
        /// the bottom edge at a sixteenth of the width from the left, and one on the left edge and
        /// one on the right edge at a sixteenth of the height from the top. For a 160 by 80 box at
        /// the origin they are (10,0), (0,5), (160,5) and (10,80).
        /// </summary>
        protected List<IPoint> _junctions()
        {
            IAnchoredTransformInfo transformInfo = (object)this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            double w = transformInfo._getWidth();
            double h = transformInfo._getHeight();
            double left = transformInfo._getLeft();
            double top = transformInfo._getTop();
            return new List<IPoint>() { new _Point(left + w / 16, top), new _Point(left, top + h / 16), new _Point(left + w, top + h / 16), new _Point(left + w / 16, top + h) };
        }

        /// <summary>
        /// Transforms the candidates by the rotation and scale matrix and returns the one
        /// Vector.farthestPoint picks for info.yDir. That point is the part of the box that will be
        /// moved onto the connection point.
        /// </summary>
        protected virtual IPoint _junction(PointAttachInfo info, IMatrix matrix)
        {
            List<IPoint> junctions = this._junctions();
            junctions = _MatrixUtility._transformPoints(matrix, junctions);
            var farthestInfo = Vector.farthestPoint(junctions, info.yDir);
            return farthestInfo.point();
        }

        /// <summary>
        /// Returns the agent only when the manager supplies a "_PointAttachmentAgent" for this
        /// annotation, after binding it; in every other case, including a null manager, it returns
        /// null.
        /// </summary>
        public override IAttachmentAgent _bind(IAttachmentAgentManager attachmentAgentManager)
        {
            if (attachmentAgentManager != null)
            {
                IAttachmentAgent attachmentAgent = attachmentAgentManager._queryAttachmentAgent("_PointAttachmentAgent", this);
                if (attachmentAgent != null)
                {
                    this._bindAttachmentAgent(attachmentAgent);
                    return attachmentAgent;
                }
            }
            return null;
        }

        /// <summary>
        /// Base setup runs first, then the transform info gets its size, which the later layout
        /// depends on.
        /// </summary>
        protected override void _beforeLayout(IRender render, IRenderContext context)
        {
            base._beforeLayout(render, context);
            this._initTransform(render);
        }

        /// <summary>
        /// Only point attachment agents lay this annotation out; for any other agent, or a null
        /// attach info, the previous transform is left unchanged.
        /// </summary>
        protected override void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
        {
            if (agent is _PointAttachmentAgent)
            {
                PointAttachInfo info = (agent as _PointAttachmentAgent).pointAttachmentInfo(this);
                if (info != null)
                {
                    this._layoutWithPointAttachInfo(info);
                }
            }
        }

        /// <summary>
        /// Copies the annotation size into the transform info; subclasses may enlarge it.
        /// </summary>
        protected virtual void _initTransform(IRender render)
        {
            IAnchoredTransformInfo transformInfo = (object)this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            transformInfo._setWidth(this.width);
            transformInfo._setHeight(this.height);
        }

        /// <summary>
        /// Compares the squared distance from the connection point to the anchor with 27, so the
        /// line appears only when the two are more than about 5.2 units apart.
        /// </summary>
        protected virtual bool _hasConntectLine()
        {
            return this._showConnectingLine && _ShapeUtil.DisPointToPointSquare((this._getMatrixTransformInfo() as IAnchoredTransformInfo)._getConnectionPoint(), this._start) > 27;
        }

        protected override IMatrixTransformInfo _createTransformInfo()
        {
            return new _AnchoredTransformInfo();
        }

        /// <summary>
        /// Builds the full layout from one attach info: connection point, rotation, mirroring,
        /// junction point and finally _matrix.
        /// </summary>
        protected void _layoutWithPointAttachInfo(PointAttachInfo info)
        {
            if (info == null)
            {
                return;
            }

            IAnchoredTransformInfo transformInfo = (object)this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            // A null position from _calcPos aborts the layout, leaving the transform info and
            // _matrix as they were.
            IPoint point = this._calcPos(info.point, info.xOffsetDir, info.yOffsetDir);

            if (point == null)
            {
                return;
            }

            transformInfo._setConnectionPoint(point.x, point.y);

            // The rotation starts as the angle of the attach x direction from horizontal, with
            // relativeRotate added. For example, an angle of 0 plus a relativeRotate of 0.5 gives
            // 0.5.
            double rotate = Vector.angle(info.xDir, Vector.horizon());
            bool flag = true;
            if (relativeRotate != null)
            {
                rotate += (double)relativeRotate;
            }
            // An explicit rotate replaces the direction-based value, including any relativeRotate
            // already added.
            if (this.rotate != null)
            {
                rotate = (double)this.rotate;
            }
            // A negative cross product means the attach axes are mirrored; turning by π and later
            // flipping the x scale keeps the box facing the right side.
            if (info.yDir.cross(info.xDir) < 0)
            {
                flag = false;
                rotate -= Math.PI;
            }
            transformInfo._setRotation(rotate);

            // The flip multiplies the scale currently stored in the transform info.
            if (!flag)
            {
                transformInfo._setScaleX(transformInfo._getScaleX() * -1);
            }
            // Cloned so that later changes to the attach info's point do not move the line's
            // start.
            this._start = info.point.clone();

            // Rotation and scale act about the pivot a sixteenth in from the left and top, the
            // same point _toShape and the connecting line use as the box centre.
            Matrix matrix = new Matrix();
            matrix.rotate(transformInfo._getRotation(), new _Point(transformInfo._getLeft() + transformInfo._getWidth() / 16, transformInfo._getTop() + transformInfo._getHeight() / 16));
            matrix.scale(transformInfo._getScaleX(), transformInfo._getScaleY());

            // The junction is stored so _layoutWithTransfromInfo can rebuild the same matrix later
            // without the attach info.
            var resultJunction = this._junction(info, matrix);
            transformInfo._setJunctionPoint(resultJunction.x, resultJunction.y);
            // Translating by connection point minus junction, applied after the rotation and
            // scale, moves the chosen edge point exactly onto the connection point. For example, a
            // junction at (30,40) and a connection point at (100,100) give a shift of (70,60).
            this._matrix = new Matrix();
            this._matrix.translate(transformInfo._getConnectionPoint().x - transformInfo._getJunctionPoint().x, transformInfo._getConnectionPoint().y - transformInfo._getJunctionPoint().y);
            this._matrix.transform(matrix);
        }

        /// <summary>
        /// Rebuilds _matrix in place from the stored connection point, junction, rotation and
        /// scale, using the same order as the layout. It does nothing when no connection point has
        /// been stored yet.
        /// </summary>
        protected void _layoutWithTransfromInfo(IMatrixTransformInfo info)
        {
            IAnchoredTransformInfo transformx = info as IAnchoredTransformInfo;
            IPoint connectionPoint = transformx._getConnectionPoint();
            if (connectionPoint != null)
            {
                Matrix matrix = new Matrix();
                IPoint junction = transformx._getJunctionPoint();

                _matrix.reset();
                _matrix.translate(connectionPoint.x - junction.x, connectionPoint.y - junction.y);
                matrix.rotate(transformx._getRotation(), new _Point(transformx._getLeft() + transformx._getWidth() / 16, transformx._getTop() + transformx._getHeight() / 16));
                matrix.scale(info._getScaleX(), info._getScaleY());
                _matrix.transform(matrix);
            }
        }

        /// <summary>
        /// The matrix is refreshed before the line is drawn, since the line end is found from the
        /// transformed box.
        /// </summary>
        protected override void _beforeRender(IRender render, IRenderContext context)
        {
            base._beforeRender(render, context);
            this._layoutWithTransfromInfo(this._getMatrixTransformInfo());
            this._renderConnectLine(render, context);
        }

        /// <summary>
        /// Finds the line end by testing each transformed box edge, taken in corner order, against
        /// the segment from the anchor to the transformed pivot. The first intersection found is
        /// used.
        /// </summary>
        private void _renderConnectLine(IRender render, IRenderContext context)
        {
            IAnchoredTransformInfo transform = this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            if (transform._getConnectionPoint() != null && this._hasConntectLine())
            {
                double width, height, left, top;
                IPoint end = null;
                width = transform._getWidth();
                height = transform._getHeight();
                left = transform._getLeft();
                top = transform._getTop();
                List<IPoint> points = new List<IPoint>() { new _Point(left, top), new _Point(left + width, top), new _Point(left + width, top + height), new _Point(left, top + height) };
                points = _MatrixUtility._transformPoints(this._matrix, points);
                IPoint center = _MatrixUtility._transformPoint(this._matrix, new _Point(left + width / 16, top + height / 16));
                for (int i = 0; i < points.Count; i++)
                {
                    double j = (i + 1) % points.Count;
                    end = _ShapeUtil.getSegmentsIntersection(points.get(i), points.get(j), this._start, center);
                    if (end != null)
                    {
                        break;
                    }
                }
                // No intersection, for example when the anchor lies inside the box, means no line
                // is drawn and _end keeps its previous value.
                if (end == null)
                {
                    return;
                }
                this._end = end;
                render.beginTransform();
                _StyleUtility._applyStyle(render, this._getConnectLineStyle());
                render.drawLine(this._start.x, this._start.y, this._end.x, this._end.y, null, null);
                render.restoreTransform();
            }
        }

        protected override void _renderAnnotation(IRender render, IRenderContext context) { }

        /// <summary>
        /// A two-unit-wide stroke in the mid-grey #7F7F7F; subclasses may override it.
        /// </summary>
        protected virtual IStyle _getConnectLineStyle()
        {
            return _StyleUtility._buildStrokeStyle(null, "#7F7F7F", 2);
        }

        /// <summary>
        /// Returns the axis-aligned bounds of the four transformed corners, or null before any
        /// layout has created _matrix. A 10 by 20 box rotated by a quarter turn gives bounds 20
        /// wide and 10 high.
        /// </summary>
        public IRectangle _getBoundingRectangle()
        {
            double width, height, left, top;
            if (this._matrix == null)
            {
                return null;
            }
            IAnchoredTransformInfo info = this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            this._layoutWithTransfromInfo(info);
            width = info._getWidth();
            height = info._getHeight();
            left = info._getLeft();
            top = info._getTop();
            // A box with either side zero collapses to a single point, so the bounds become a
            // zero-size rectangle at the transformed top-left corner.
            if (width == 0 || height == 0)
            {
                width = height = 0;
            }

            var curve = _MatrixUtility._transformCurve(this._matrix, new List<double>() { left, left + width, left, left + width }, new List<double>() { top, top, top + height, top + height });
            double x = Math.min(curve._xs.toArray());
            double y = Math.min(curve._ys.toArray());
            double width1 = Math.max(curve._xs.toArray()) - x;
            double height1 = Math.max(curve._ys.toArray()) - y;

            IRectangle rect = new _Rectangle(x, y, width1, height1);
            return rect;
        }

        /// <summary>
        /// Describes the placed box by its transformed pivot point, its untransformed size and the
        /// stored rotation; it returns null before layout.
        /// </summary>
        public _RectangleShape _toShape()
        {
            double width, height, left, top;
            if (this._matrix == null)
            {
                return null;
            }
            IAnchoredTransformInfo info = this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            this._layoutWithTransfromInfo(info);
            width = info._getWidth();
            height = info._getHeight();
            left = info._getLeft();
            top = info._getTop();
            if (width == 0 || height == 0)
            {
                width = height = 0;
            }
            IPoint point = _MatrixUtility._transformPoint(this._matrix, new _Point(left + width / 16, top + height / 16));
            return new _RectangleShape(point.x, point.y, width, height, this._getMatrixTransformInfo()._getRotation());
        }

        /// <summary>
        /// Only the name "IBoxBounded" is handled here; every other name goes to the base class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IBoxBounded")
            {
                return BoxBounded._pack(this);
            }
            else
            {
                return base.queryInterface(name);
            }
        }
    }

    /// <summary>
    /// Anchored annotation that draws its own rectangle, sized to include the stroke width.
    /// </summary>
    public class _AnchoredPointRectangleAnnotation : _AnchoredPointAnnotation
    {
        public _AnchoredPointRectangleAnnotation(double? width = null, double? height = null, double? rotateAngle = null) : base(width, height, rotateAngle)
        {
        }

        /// <summary>
        /// A style with no stroke width counts as zero.
        /// </summary>
        protected virtual double _strokeWidth()
        {
            double? strokeWidth = this._annotationStyle().strokeWidth;
            if (strokeWidth == null)
            {
                return 0;
            }
            else
            {
                return (double)strokeWidth;
            }
        }

        /// <summary>
        /// Adds the stroke width to both sides, so a 100 by 50 box with a stroke of 4 lays out as
        /// 104 by 54.
        /// </summary>
        protected override void _initTransform(IRender render)
        {
            IAnchoredTransformInfo transformInfo = this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            double strokeWidth = this._strokeWidth();
            transformInfo._setWidth(this.width + strokeWidth);
            transformInfo._setHeight(this.height + strokeWidth);
        }

        /// <summary>
        /// Draws only after a connection point exists and when both sides are nonzero.
        /// </summary>
        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {
            IAnchoredTransformInfo transformInfo = this._getMatrixTransformInfo() as IAnchoredTransformInfo;
            if (transformInfo._getConnectionPoint() != null && transformInfo._getWidth() != 0 && transformInfo._getHeight() != 0)
            {
                double strokeWidth = this._strokeWidth();
                // Subtracting the stroke width restores the configured size inside the enlarged
                // layout box. The rectangle is drawn through _matrix, so it follows the same
                // placement as the bounds and the connecting line.
                render.drawRect(transformInfo._getLeft() + strokeWidth / 16, transformInfo._getTop() + strokeWidth / 16, transformInfo._getWidth() - strokeWidth, transformInfo._getHeight() - strokeWidth, null, this._matrix);
            }
        }
    }
}
#endregion
