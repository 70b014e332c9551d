/*
 * Builds the 3D mesh for one data point of a 3D bar or column chart (box, cylinder, cone or
 * pyramid) from its 2D bounds, and computes the points used to draw its selection handles. The
 * constructor stores the bar shape and has Init fix the top and bottom radius scales. Build3DShape
 * calls GetSettings to turn the bounds, the parent series' depth and Z position, _isColumn and
 * _invertDirection into two end centers and radii. It then builds point rings at both ends,
 * triangulates the sides into its own positions and the end caps and optional outline into child
 * shapes, and stores eight box corners as selection positions. GetSelectionGeometries reads those
 * corners from the first child, so Build3DShape must already have run.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>
    /// One bar's solid; _isColumn and _invertDirection must be set before Build3DShape, because
    /// GetSettings and the ring generators read them on every call.
    /// </summary>
    internal class Bar3DDataPointShape : DataPointShape
    {
        /// <summary>
        /// Read by Init only once, in the constructor, so assigning a new value later does not
        /// recompute the radius scales.
        /// </summary>
        internal BarShape BarShape { get; set; }

        /// <summary>
        /// Multiplies the radius at the top end: 1 gives a full-width end, 0 collapses the end to
        /// an apex.
        /// </summary>
        internal double _topRadiusScale;
        internal double _botRadiusScale;

        internal double _depthScale;
        internal double _gapDepth;

        /// <summary>
        /// True lays the bar's length along Y, with width as the diameter; false lays it along X,
        /// with height as the diameter.
        /// </summary>
        internal bool _isColumn;
        /// <summary>
        /// When true, GetSettings swaps the two end centers and Build3DShape reverses the triangle
        /// winding so the faces keep their orientation.
        /// </summary>
        internal bool _invertDirection = false;

        internal Bar3DDataPointShape(
            ShapeProperties shapeProperties, AutoShapeType type, BarShape barShape,
            int chartIndex, int seriesIndex, int dataPointIndex)
            : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPoint)
        {   

            this.BarShape = barShape;
            // Must follow the BarShape assignment, since Init switches on it.
            Init();
        }

        private void Init()
        {
            switch( this.BarShape)
            {
                case BarShape.Box:
                _topRadiusScale = 1;
                break;

                case BarShape.Cylinder:
                case BarShape.ConeToMax:
                case BarShape.ConeToPoint:
                // A cylinder keeps a full top, while both cone kinds narrow to a point.
                _topRadiusScale = this.BarShape == BarShape.Cylinder ? 1 : 0;
                // Round shapes get WarmMatte when no material is set; this writes into the shape
                // properties passed to the constructor.
                if (_shapeProperties != null)
                {
                    if (_shapeProperties._shape3D == null)
                    {
                        _shapeProperties._shape3D = new Shape3D() { _prstMaterial = PresetMaterial.WarmMatte };
                    }
                    if (_shapeProperties._shape3D._prstMaterial == PresetMaterial.Unspecified)
                    {
                        _shapeProperties._shape3D._prstMaterial = PresetMaterial.WarmMatte;
                    }
                }
                break;

                default:
                // Pyramids, and any other value, reach here and get an apex top.
                _topRadiusScale = 0;
                break;
            }
            
            // The base end is always full width; only the top end varies by shape.
            _botRadiusScale = 1;
        }

        /// <summary>
        /// Four pieces means a box or pyramid, so the exact rectangle corners are used instead of
        /// points on the ellipse. Otherwise the ring starts at π/4, so the corner order matches the
        /// rectangle path.
        /// </summary>
        List<Point3D> GenerateEllipsePoints(double centerX, double centerZ, double radiusX, double radiusZ, int numPoints, double y)
        {
            if (numPoints == 4)
            {
                return GenerateRectanglePoints(centerX, centerZ, radiusX, radiusZ, y);
            }

            double startAngle = Math.PI / 4;
            return GenerateEllipsePoints(centerX, centerZ, radiusX, radiusZ, numPoints, y, startAngle, Math.PI * 2, _isColumn);
        }

        /// <summary>
        /// Corners come in the order (+,+), (−,+), (−,−), (+,−), the same order as an ellipse
        /// sampled at 45°, 135°, 225° and 315°, but pushed out to the full rectangle. For
        /// horizontal bars the length coordinate y goes into X and centerX goes into Y.
        /// </summary>
        private List<Point3D> GenerateRectanglePoints(double centerX, double centerZ, double radiusX, double radiusZ, double y)
        {
            if (_isColumn)
            {
                return new List<Point3D>()
                {
                    new Point3D(centerX + radiusX, y, centerZ + radiusZ),
                    new Point3D(centerX - radiusX, y, centerZ + radiusZ),
                    new Point3D(centerX - radiusX, y, centerZ - radiusZ),
                    new Point3D(centerX + radiusX, y, centerZ - radiusZ),
                };
            }
            else
            {
                return new List<Point3D>()
                {
                    new Point3D(y, centerX + radiusX, centerZ + radiusZ),
                    new Point3D(y, centerX - radiusX, centerZ + radiusZ),
                    new Point3D(y, centerX - radiusX, centerZ - radiusZ),
                    new Point3D(y, centerX + radiusX, centerZ - radiusZ),
                };
            }
        }

        /// <summary>
        /// Samples numberPieces points at angles startAngle + i·swingAngle/numberPieces, with one
        /// more when includeLastPoint. Example: 4 pieces, start π/4, swing 2π gives π/4, 3π/4,
        /// 5π/4, 7π/4. With topDown false the computed x is moved into Y and the passed y is moved
        /// into X.
        /// </summary>
        internal static List<Point3D> GenerateEllipsePoints(double centerX, double centerZ, double radiusX, double radiusZ,
            int numberPieces, double y, double startAngle, double swingAngle, bool topDown = true, bool includeLastPoint = false)
        {
            // Keeps the caller's y, because y is overwritten inside the loop when topDown is
            // false.
            double convZAxis = y;
            List<Point3D> points = new List<Point3D>();

            double range = numberPieces;
            if (includeLastPoint)
            {
                range++;
            }

            // range is a double, so includeLastPoint adds exactly one more iteration and closes
            // the ring onto its start angle.
            for (int i = 0; i < range; i++)
            {
                double angle = (swingAngle / numberPieces) * i + startAngle;
                double x = centerX + radiusX * Math.Cos(angle);
                double z = centerZ + radiusZ * Math.Sin(angle);
                if (!topDown)
                {
                    y= x;
                    x = convZAxis;
                }
                points.Add(new Point3D(x, y, z));
            }

            return points;
        }

        void GetSettings(Rectangle bounds, out Point3D top, out Point3D bottomCenter, out double x, out double y, out double radiusXY, out double radiusZ, out double topRadiusScale, out double botRadiusScale)
        {
            // The parent must be a Bar3DSeriesShape; any other parent makes the cast null and the
            // next line throws.
            Bar3DSeriesShape series = _parent as Bar3DSeriesShape;

            double depth = series._depth;
            double z = series.ZPosition;

            // The diameter across the bar: width for columns, height for horizontal bars.
            double radius = _isColumn ? bounds.Width : bounds.Height;

            radiusXY = radius / 2;
            radiusZ = depth / 2;

            if (_isColumn)
            {
                // Example: bounds (10,20,30,100), depth 40, ZPosition 5 gives radiusXY 15, radiusZ
                // 20, top (25,20,25), and below, bottomCenter (25,120,25).
                top = new Point3D(bounds.X + radiusXY, bounds.Y, z + depth / 2);
            }
            else
            {
                // A horizontal bar's top sits on the right edge at mid-height. The bottom moves
                // back by Width, which puts it on the left edge.
                top = new Point3D(bounds.Right, bounds.Y + radiusXY, z + depth / 2);
            }

            bottomCenter = top;
            if (_isColumn)
            {
                bottomCenter.Y += bounds.Height;
            }
            else
            {
                bottomCenter.X -= bounds.Width;
            }

            // For columns the Y swap does the work. For bars both ends share Y, so that swap
            // changes nothing and the X swap reverses the ends.
            if (_invertDirection)
            {
                var temp = top.Y;
                top.Y = bottomCenter.Y;
                bottomCenter.Y = temp;

                if (!_isColumn)
                {
                    temp = top.X;
                    top.X = bottomCenter.X;
                    bottomCenter.X = temp;
                }
            }

            // These outputs are the top's coordinates; every caller overwrites them before use.
            y = top.Y;
            x = top.X;
            topRadiusScale = this._topRadiusScale;
            botRadiusScale = this._botRadiusScale;
        }

        /// <summary>
        /// Returns the point halfway along the bar, on the side with the smaller coordinate, pulled
        /// in by the mean of the two radius scales.
        /// </summary>
        internal Point3D GetMiddleLeftPoint(Rectangle bounds)
        {
            Point3D top, bottomCenter;
            double radiusXY, radiusZ;
            double topRadiusScale;
            double botRadiusScale;
            double x, y;
            GetSettings(bounds, out top, out bottomCenter, out x, out y, out radiusXY, out radiusZ, out topRadiusScale, out botRadiusScale);


            double z;
            switch (this.BarShape)
            {
                case BarShape.Cylinder:
                case BarShape.ConeToPoint:
                case BarShape.ConeToMax:
                    // Round shapes keep the point at the middle of the depth.
                    z = top.Z;
                    break;

                default:
                    // Example: a box with both scales 1, top.Z 25 and radiusZ 20 gives z 5, the
                    // series ZPosition; a pyramid with mean scale 0.5 gives 15.
                    z = top.Z - radiusZ * (topRadiusScale + botRadiusScale) / 2;
                     break;

            }

            if (_isColumn)
            {
                // With the example bounds and a box: x 25 − 15 = 10 and y (20+120)/2 = 70, giving
                // (10,70,5).
                return new Point3D(top.X - radiusXY * (topRadiusScale + botRadiusScale) / 2, (top.Y + bottomCenter.Y) / 2, z);
            }
            else
            {
                return new Point3D((top.X + bottomCenter.X) / 2, top.Y - radiusXY * (topRadiusScale + botRadiusScale) / 2, z);
            }
        }

        /// <summary>
        /// Returns eight points: four corners at the top end, then four at the bottom end.
        /// </summary>
        internal List<Point3D> GetSelectionPoints(Rectangle bounds)
        {
            List<Point3D> points = new List<Point3D>();

            Point3D top, bottomCenter;
            double radiusXY, radiusZ;
            double topRadiusScale;
            double botRadiusScale;
            double x, y;
            GetSettings(bounds, out top, out bottomCenter, out x, out y, out radiusXY, out radiusZ, out topRadiusScale, out botRadiusScale);

            y = _isColumn ? top.Y : top.X;
            x = _isColumn ? top.X : top.Y;
            // botRadiusScale is used for both ends, so cones and pyramids still get the full
            // bounding box for selection.
            List<Point3D> ellipse = this.GenerateEllipsePoints(x, top.Z, radiusXY * botRadiusScale, radiusZ * botRadiusScale, 4, y);
            points.AddRange(ellipse);

            y = _isColumn ? bottomCenter.Y : bottomCenter.X;
            x = _isColumn ? bottomCenter.X : bottomCenter.Y;
            ellipse = this.GenerateEllipsePoints(x, bottomCenter.Z, radiusXY * botRadiusScale, radiusZ * botRadiusScale, 4, y);

            points.AddRange(ellipse);

            return points;
        }

        internal void Build3DShape(Rectangle bounds, View3D view3D)
        {
            List<Point3D> position = new List<Point3D>();

            Point3D top, bottomCenter;
            double radiusXY, radiusZ;
            double topRadiusScale;
            double botRadiusScale;
            double x, y;
            GetSettings(bounds, out top, out bottomCenter, out x, out y, out radiusXY, out radiusZ, out topRadiusScale, out botRadiusScale);


            // Several paths below call me.Clone and read me._shape3D, so a null ShapeProperties
            // reaches them and throws; only the outline test checks it.
            ShapeProperties me = ShapeProperties;
            ThreeDGeometryShape shape3D = new ThreeDGeometryShape(me);
            // Geometry is in absolute coordinates; the container gets a unit square as bounds.
            shape3D.BoundsCore = Rectangle.UnitSquare;

            // An outline child is made only when the line properties are set and not empty.
            GridlineGeometryShape outerGridline = null;
            if (me != null)
            {
                if (me._lineProperties != null && !me._lineProperties.IsEmpty())
                {
                    outerGridline = new GridlineGeometryShape(me);
                }
            }

            bool showInnerGridLine = true;
            bool toPoint = false;
            // Pieces match the ring's circumference 2πr, rounded away from zero, with a minimum of
            // 4. Example: radiusXY 15 gives 94.25, so 94 pieces; radiusXY 0.5 gives 3.14, so 4.
            int pieces = (int)Math.Max(4, Math.Abs(Math.Round((radiusXY * 2 * Math.PI), MidpointRounding.AwayFromZero)));

            switch (this.BarShape)
            {
                case BarShape.ConeToMax:
                    // Round shapes draw no per-facet edges along their length, because those would
                    // stripe the curved surface.
                    showInnerGridLine = false;
                    // toPoint depends on the current scale, not on the shape kind, so a nonzero
                    // _topRadiusScale still yields a truncated solid.
                    toPoint = topRadiusScale == 0;
                    break;

                case BarShape.ConeToPoint:
                    showInnerGridLine = false;
                    toPoint = topRadiusScale == 0;
                    break;

                case BarShape.Cylinder:
                    showInnerGridLine = false;
                    break;

                case BarShape.PyramidToMax:
                    pieces = 4;
                    toPoint = topRadiusScale == 0;
                    break;

                case BarShape.PyramidToPoint:
                    pieces = 4;
                    toPoint = topRadiusScale == 0;
                    break;

                default:
                    // Box: four pieces, full top, with facet edges.
                    pieces = 4;
                    break;
            }

            // Truncated or prismatic solid: two rings joined by side quads.
            if (!toPoint)
            {
                y = _isColumn ? top.Y : top.X;
                x = _isColumn ? top.X : top.Y;
                var topEllipse = this.GenerateEllipsePoints(x, top.Z, radiusXY * topRadiusScale, radiusZ * topRadiusScale, pieces, y);

                y = _isColumn ? bottomCenter.Y : bottomCenter.X;
                x = _isColumn ? bottomCenter.X : bottomCenter.Y;
                var bottomEllipse = this.GenerateEllipsePoints(x, bottomCenter.Z, radiusXY * botRadiusScale, radiusZ * botRadiusScale, pieces, y);

                // TOP & BOTTOM
                {
                    ThreeDGeometryShape topBottomShape = new ThreeDGeometryShape(me);
                    // The caps get their own copy of the properties, so changing their material
                    // leaves the side surface's properties untouched.
                    topBottomShape.ShapeProperties = me.Clone(false);

                    if (topBottomShape.ShapeProperties._shape3D == null)
                    {
                        topBottomShape.ShapeProperties._shape3D = new Shape3D();
                    }
                    topBottomShape.ShapeProperties._shape3D._prstMaterial = me._shape3D == null ? PresetMaterial.Unspecified : me._shape3D._prstMaterial;

                    topBottomShape.Geometry3DPositions = new List<Point3D>();
                    //top bottom

                    if (_invertDirection == false)
                    {
                        // Fans each cap from vertex 0 with triangles (0,i,i+1); for a 4-point ring
                        // the cap is covered by (0,1,2) and (0,2,3). The bottom loop uses
                        // (0,i+1,i), so its face points the other way.
                        for (int i = 1; i < topEllipse.Count; i++)
                        {
                            topBottomShape.Geometry3DPositions.Add(topEllipse[0]);
                            topBottomShape.Geometry3DPositions.Add(topEllipse[i]);
                            topBottomShape.Geometry3DPositions.Add(topEllipse[(i + 1) % topEllipse.Count]);
                        }
                        for (int i = 1; i < bottomEllipse.Count; i++)
                        {
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[0]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[i]);
                        }
                        // Each side quad between ring index i and i+1 becomes two triangles, and
                        // the modulo wraps the last quad back to index 0. Both rings were built
                        // with the same piece count, so their indices line up.
                        for (int i = 0; i < bottomEllipse.Count; i++)
                        {
                            position.Add(topEllipse[i]);
                            position.Add(bottomEllipse[i]);
                            position.Add(bottomEllipse[(i + 1)% bottomEllipse.Count]);

                            position.Add(topEllipse[i]);
                            position.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                            position.Add(topEllipse[(i + 1) % topEllipse.Count]);
                        }
                    }
                    else
                    {
                        // The same construction with the roles of the two rings swapped, so the
                        // triangles keep their outward winding after the ends were swapped.
                        for (int i = 1; i < bottomEllipse.Count; i++)
                        {
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[0]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[i]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                        }
                        for (int i = 1; i < topEllipse.Count; i++)
                        {
                            topBottomShape.Geometry3DPositions.Add(topEllipse[0]);
                            topBottomShape.Geometry3DPositions.Add(topEllipse[(i + 1) % topEllipse.Count]);
                            topBottomShape.Geometry3DPositions.Add(topEllipse[i]);
                        }

                        for (int i = 0; i < bottomEllipse.Count; i++)
                        {
                            position.Add(bottomEllipse[i]);
                            position.Add(topEllipse[i]);
                            position.Add(topEllipse[(i + 1) % topEllipse.Count]);

                            position.Add(bottomEllipse[i]);
                            position.Add(topEllipse[(i + 1) % topEllipse.Count]);
                            position.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                        }
                    }

                    shape3D.AddChild(topBottomShape);

                    if (outerGridline != null)
                    {
                        // The list holds point pairs, each pair one segment: the edges of both
                        // rings, plus lengthwise edges when showInnerGridLine.
                        List<Point3D> gridline = new List<Point3D>();
                        int count = topEllipse.Count;
                        for (int i = 0; i < count - 1; i++)
                        {
                            gridline.Add(topEllipse[i]);
                            gridline.Add(topEllipse[i + 1]);

                            gridline.Add(bottomEllipse[i]);
                            gridline.Add(bottomEllipse[i + 1]);

                            if (showInnerGridLine)
                            {
                                gridline.Add(topEllipse[i]);
                                gridline.Add(bottomEllipse[i]);
                            }
                        }
                        // These closing segments join the last point of each ring to its first.
                        gridline.Add(topEllipse[count - 1]);
                        gridline.Add(topEllipse[0]);

                        gridline.Add(bottomEllipse[count - 1]);
                        gridline.Add(bottomEllipse[0]);

                        if (showInnerGridLine)
                        {
                            gridline.Add(topEllipse[count - 1]);
                            gridline.Add(bottomEllipse[count - 1]);
                        }
                        else if( this.BarShape == BarShape.Cylinder )
                        {
                            // A cylinder has no facet edges, so two lengthwise silhouette lines
                            // are added instead. They sit at angles rotY and rotY + π on each
                            // ring, so they follow the view's Y rotation.
                            double rotateY = GeometryHelper.ToRadians( view3D._rotY );
                            
                            y = _isColumn ? top.Y : top.X;
                            x = _isColumn ? top.X : top.Y;
                            List<Point3D> topEllipse1 = GenerateEllipsePoints(x, top.Z, radiusXY * topRadiusScale, radiusZ * topRadiusScale, 2, y , rotateY, Math.PI*2, _isColumn);
                            
                            y = _isColumn ? bottomCenter.Y : bottomCenter.X;
                            x = _isColumn ? bottomCenter.X : bottomCenter.Y;
                            List<Point3D> bottomEllipse1 = GenerateEllipsePoints(x, bottomCenter.Z, radiusXY * botRadiusScale, radiusZ * botRadiusScale, 2, y, rotateY, Math.PI*2, _isColumn);
                            
                            gridline.Add( topEllipse1[0] );
                            gridline.Add( bottomEllipse1[0] );
                            gridline.Add( topEllipse1[1] );
                            gridline.Add( bottomEllipse1[1] );
                        }

                        outerGridline.Geometry3DPositions = gridline;
                        shape3D.AddChild(outerGridline);

                    }
                }
            }
            else
            {
                // Apex path: only the base ring exists, and the swapped top point from GetSettings
                // is the apex.
                y = _isColumn ? bottomCenter.Y : bottomCenter.X;
                x = _isColumn ? bottomCenter.X : bottomCenter.Y;
                var bottomEllipse = this.GenerateEllipsePoints(x, bottomCenter.Z,
                    radiusXY * botRadiusScale, radiusZ * botRadiusScale, pieces, y);

                {
                    ThreeDGeometryShape topBottomShape = new ThreeDGeometryShape(me);
                    topBottomShape.ShapeProperties = me.Clone(false);

                    if (topBottomShape.ShapeProperties._shape3D == null)
                    {
                        topBottomShape.ShapeProperties._shape3D = new Shape3D();
                    }
                    // The base cap of an apex solid always uses an unspecified material, unlike
                    // the truncated path, which copies it.
                    topBottomShape.ShapeProperties._shape3D._prstMaterial = PresetMaterial.Unspecified;

                    topBottomShape.Geometry3DPositions = new List<Point3D>();
                    //top bottom

                    if (_invertDirection)
                    {
                        // Side triangles fan from the apex to each base-ring edge; the winding
                        // here is the reverse of the other branch.
                        for (int i = 0; i < bottomEllipse.Count; i++)
                        {
                            position.Add(top);
                            position.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                            position.Add(bottomEllipse[i]);
                        }

                        for (int i = 1; i < bottomEllipse.Count; i++)
                        {
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[0]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[i]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < bottomEllipse.Count; i++)
                        {
                            position.Add(top);
                            position.Add(bottomEllipse[i]);
                            position.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                        }

                        for (int i = 1; i < bottomEllipse.Count; i++)
                        {
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[0]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[(i + 1) % bottomEllipse.Count]);
                            topBottomShape.Geometry3DPositions.Add(bottomEllipse[i]);
                        }
                    }
                    shape3D.AddChild(topBottomShape);

                    if (outerGridline != null)
                    {
                        List<Point3D> gridline = new List<Point3D>();
                        int count = bottomEllipse.Count;
                        // Outline: base-ring edges, plus apex-to-ring edges only for pyramids;
                        // cones have showInnerGridLine false and so show just the base outline.
                        for (int i = 0; i < count - 1; i++)
                        {
                            gridline.Add(bottomEllipse[i]);
                            gridline.Add(bottomEllipse[i + 1]);

                            if (showInnerGridLine)
                            {
                                gridline.Add(top);
                                gridline.Add(bottomEllipse[i]);
                            }
                        }
                        gridline.Add(bottomEllipse[count - 1]);
                        gridline.Add(bottomEllipse[0]);
                        if (showInnerGridLine)
                        {
                            gridline.Add(top);
                            gridline.Add(bottomEllipse[count - 1]);
                        }

                        outerGridline.Geometry3DPositions = gridline;

                        shape3D.AddChild(outerGridline);

                    }
                }
            }

            // The side triangles belong to the container itself; caps and outline are its
            // children.
            shape3D.Geometry3DPositions = position;

            this.AddChild(shape3D);

            // Selection corners come from the bounds alone, independent of the mesh built above.
            shape3D.Selection3DPositions = GetSelectionPoints(bounds);

        }


        public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
        {
            // Fixed size of the selection handles.
            indicatorSize = 3;
            var _this = this as IShapeAppearance;
            IThreeDFormat threeD = _this.ThreeD;
            double depth = threeD.Depth;
            int count = ChildCount;

            var viusalShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
            IGeometry g = viusalShape.CreateGeometry(true);


            ChartObject obj = FindChartObject() as ChartObject;

            var chartShape = _parent._parent as Bar3DChartShape;

            // Scale from the shape's core bounds to the given rectangle, passed to the projection.
            Rectangle relativeBounds = new Rectangle(0, 0, shapeRect.Width / BoundsCore.Width, shapeRect.Height / BoundsCore.Height);

            // Assumes Build3DShape added its container as the first child; without it this lookup
            // fails.
            ThreeDGeometryShape ts = _childShapes._innerArray[0] as ThreeDGeometryShape;
            List<Point3D> pointsOrder = ts.Selection3DPositions;
                    
            // Projects the eight 3D selection corners to 2D through the chart shape two levels up.
            var bounds2Ds = chartShape.ConvertFrom3DTo2D(obj, relativeBounds, relativeBounds, pointsOrder.ToArray());

     
            double minX, maxX, minY, maxY;
            GeometryHelper.MinMax(bounds2Ds, out minX, out maxX, out minY, out maxY);

            for (int i = 0; i < bounds2Ds.Length; i++)
            {
                var p2 = bounds2Ds[i];
                // A point is skipped only when it lies at least 1 unit inside the extremes on all
                // four sides. Example: with X in [0,100] and Y in [0,50], (50,25) is skipped and
                // (0.5,25) is kept as a handle position.
                if (p2.X - minX >= 1 && maxX - p2.X >= 1 && p2.Y - minY >= 1 && maxY - p2.Y >= 1)
                {
                    continue;
                }

                g.MoveTo(bounds2Ds[i]);
            }

            // The handles live in the visual shape's geometries, to which g belongs.
            return viusalShape.GetGeometries();
        }
    }
}
