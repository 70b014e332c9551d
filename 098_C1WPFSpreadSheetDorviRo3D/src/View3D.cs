/*
 * Projects chart elements from data coordinates onto a WPF canvas through a scaled and rotated
 * unit cube. RenderElements first rebuilds the transforms in CalculateMatrix, which also finds the
 * cube corners with the smallest and largest projected Z. It then asks every IElement3D for its
 * projections, sorts them and adds a new MyCanvas child that refers back to this view;
 * RenderContext draws the sorted projections in that order. The axis and face helpers read the
 * cached Matrix1 and corner indices, so they reflect the last RenderElements call. Setting Canvas
 * or resizing it only raises the Render event; the matrices change only when RenderElements runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Collections.Generic;


namespace C1.WPF.SpreadSheet.DorviRo3D
{
    internal class View3D : IView3D
    {
        #region Members

        /// <summary>
        /// A null or zero-size canvas makes RenderElements return without doing anything.
        /// </summary>
        private Canvas _canvas;
        /// <summary>
        /// Full data-to-canvas transform, Matrix0's normalization followed by Matrix1, rebuilt by
        /// CalculateMatrix.
        /// </summary>
        private Matrix3D _matrix;
        /// <summary>
        /// Data to normalized, scaled and rotated cube space, without the projection or canvas
        /// fitting.
        /// </summary>
        private Matrix3D _matrix0;
        /// <summary>
        /// Normalized cube, [-1, 1] on every axis, to canvas pixels: scale, rotation, orthographic
        /// step, fit and centering.
        /// </summary>
        private Matrix3D _matrix1;
        private Dictionary<string, object> _renderOptions = new Dictionary<string, object>();
        private List<IElement3D> _elements = new List<IElement3D>();
        /// <summary>
        /// Projections gathered from all elements in the last RenderElements, kept sorted for
        /// RenderContext.
        /// </summary>
        private List<Element3DProjection> _projections = new List<Element3DProjection>();
        /// <summary>
        /// Elevation and azimuth are in degrees; CalculateMatrix converts them to radians.
        /// </summary>
        private double _elevation;
        private double _azimuth;

        /// <summary>
        /// Data-space bounds mapped onto the cube; the constructor sets them to 0 to 1 on every
        /// axis.
        /// </summary>
        private Point4D _min;
        private Point4D _max;
        /// <summary>
        /// Relative sizes of the X and Y extents; only their ratio to the larger of the two
        /// matters.
        /// </summary>
        private double _xScale;
        private double _yScale;
        /// <summary>
        /// Pixels kept free on each side of the canvas when the cube is fitted.
        /// </summary>
        private double _axisMargin;

        /// <summary>
        /// The four cube edges parallel to X, one per pair of Y and Z signs. Together with ylines
        /// and zlines, each cube corner appears in exactly one edge of each family.
        /// </summary>
        private Point3D[][] xlines = new Point3D[][]
        {
            new Point3D[]
            {
                new Point3D(-1, -1, -1),
                new Point3D(1, -1, -1)
            },
            new Point3D[]
            {
                new Point3D(-1, -1, 1),
                new Point3D(1, -1, 1)
            },
            new Point3D[]
            {
                new Point3D(-1, 1, -1),
                new Point3D(1, 1, -1)
            },
            new Point3D[]
            {
                new Point3D(-1, 1, 1),
                new Point3D(1, 1, 1)
            },
        };

        private Point3D[][] ylines = new Point3D[][]
        {
            new Point3D[]
            {
                new Point3D(-1, -1, -1),
                new Point3D(-1, 1, -1)
            },
            new Point3D[]
            {
                new Point3D(-1, -1, 1),
                new Point3D(-1, 1, 1)
            },
            new Point3D[]
            {
                new Point3D(1, -1, -1),
                new Point3D(1, 1, -1)
            },
            new Point3D[]
            {
                new Point3D(1, -1, 1),
                new Point3D(1, 1, 1)
            },
        };

        private Point3D[][] zlines = new Point3D[][]
        {
            new Point3D[]
            {
                new Point3D(-1, -1, -1),
                new Point3D(-1, -1, 1)
            },
            new Point3D[]
            {
                new Point3D(-1, 1, -1),
                new Point3D(-1, 1, 1)
            },
            new Point3D[]
            {
                new Point3D(1, -1, -1),
                new Point3D(1, -1, 1)
            },
            new Point3D[]
            {
                new Point3D(1, 1, -1),
                new Point3D(1, 1, 1)
            },
        };

        /// <summary>
        /// The six cube faces, two per PlaneType at opposite signs of the fixed coordinate: XY at z
        /// = ±1, YZ at x = ±1 and XZ at y = ±1. GetFarPlanes writes Points2D into these shared
        /// instances.
        /// </summary>
        private Plane[] planes = new Plane[] 
        {
            new Plane(PlaneType.XY, new Point3D[]
                {
                    new Point3D(-1, -1, -1),
                    new Point3D(1, -1, -1),
                    new Point3D(1, 1, -1),
                    new Point3D(-1, 1, -1)
                }),
            new Plane(PlaneType.XY, new Point3D[]
                {
                    new Point3D(-1, -1, 1),
                    new Point3D(1, -1, 1),
                    new Point3D(1, 1, 1),
                    new Point3D(-1, 1, 1)
                }),
            new Plane(PlaneType.YZ, new Point3D[]
                {
                    new Point3D(-1, -1, -1),
                    new Point3D(-1, 1, -1),
                    new Point3D(-1, 1, 1),
                    new Point3D(-1, -1, 1)
                }),
            new Plane(PlaneType.YZ, new Point3D[]
                {
                    new Point3D(1, -1, -1),
                    new Point3D(1, 1, -1),
                    new Point3D(1, 1, 1),
                    new Point3D(1, -1, 1)
                }),
            new Plane(PlaneType.XZ, new Point3D[]
                {
                    new Point3D(-1, -1, -1),
                    new Point3D(1, -1, -1),
                    new Point3D(1, -1, 1),
                    new Point3D(-1, -1, 1)
                }),
            new Plane(PlaneType.XZ, new Point3D[]
                {
                    new Point3D(-1, 1, -1),
                    new Point3D(1, 1, -1),
                    new Point3D(1, 1, 1),
                    new Point3D(-1, 1, 1)
                }),
        };

        /// <summary>
        /// Indices into vertices of the corners with the smallest and largest Z after Matrix1, and
        /// of one neighbour of farIndex; all are 0 until the first CalculateMatrix.
        /// </summary>
        int nearIndex = 0;
        int farIndex = 0;
        int farIndex2 = 0;

        /// <summary>
        /// Cube corners ordered so the index bits encode the signs: bit 2 is X, bit 1 is Y and bit
        /// 0 is Z, so 5 = 101 is (1, -1, 1). The switch in FindNearFar relies on this order.
        /// </summary>
        private Point3D[] vertices = new Point3D[]
        {
            new Point3D(-1, -1, -1),
            new Point3D(-1, -1, 1),
            new Point3D(-1, 1, -1),
            new Point3D(-1, 1, 1),
            new Point3D(1, -1, -1),
            new Point3D(1, -1, 1),
            new Point3D(1, 1, -1),
            new Point3D(1, 1, 1),
        };

        #endregion

        #region Constructor

        /// <summary>
        /// Starts with a unit data range on every axis and equal X and Y scale; AxisMargin,
        /// Elevation and Azimuth start at 0.
        /// </summary>
        public View3D()
        {
            _min = new Point4D(0, 0, 0, 0);
            _max = new Point4D(1, 1, 1, 1);
            _xScale = 1;
            _yScale = 1;
        }

        #endregion

        #region Props

        /// <summary>
        /// Live list; changes take effect at the next RenderElements, which asks the elements for
        /// projections in list order before sorting them.
        /// </summary>
        public List<IElement3D> Elements
        {
            get { return _elements; }
        }

        public IDictionary<string, object> RenderOptions
        {
            get { return _renderOptions; }
        }

        /// <summary>
        /// Assigning a different canvas raises Render at once and again on each size change of a
        /// non-null canvas; assigning the same instance does nothing.
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                return _canvas;
            }
            set
            {
                if (_canvas != value)
                {
                    _canvas = value;

                    OnRender();

                    if (_canvas != null)
                        _canvas.SizeChanged += (s, e) => { OnRender(); };
                }
            }
        }

        public double Elevation
        {
            get { return _elevation; }
            set { _elevation = value; }
        }

        public double Azimuth
        {
            get { return _azimuth; }
            set { _azimuth = value; }
        }

        public Matrix3D Matrix
        {
            get
            {
                return _matrix;
            }
            private set
            {
                _matrix = value;
            }
        }

        public Matrix3D Matrix0
        {
            get
            {
                return _matrix0;
            }
            private set
            {
                _matrix0 = value;
            }
        }

        public Matrix3D Matrix1
        {
            get
            {
                return _matrix1;
            }
            private set
            {
                _matrix1 = value;
            }
        }

        public Point4D Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public Point4D Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public double XScale
        {
            get { return _xScale; }
            set { _xScale = value; }
        }

        public double YScale
        {
            get { return _yScale; }
            set { _yScale = value; }
        }

        public double AxisMargin
        {
            get { return _axisMargin; }
            set { _axisMargin = value; }
        }

        #endregion

        #region I view3d

        /// <summary>
        /// Raised by OnRender, which runs from the Canvas setter and on canvas size changes.
        /// </summary>
        public event EventHandler Render;

        /// <summary>
        /// Fixed eye vector; it does not follow Elevation or Azimuth, which rotate the data
        /// instead.
        /// </summary>
        public Vector3D Eye
        {
            get
            {
                return new Vector3D(0, 0, 5);
            }
        }

        public int FarIndex
        {
            get { return farIndex; }
        }

        public int FarIndex2
        {
            get { return farIndex2; }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Only raises Render; it neither rebuilds the matrices nor draws.
        /// </summary>
        public void OnRender()
        {
            if (Render != null)
                Render(this, EventArgs.Empty);
        }

        public void RenderElements()
        {
            // Returns early without a canvas or with a zero-size one, leaving the earlier children
            // and projections in place.
            if (_canvas == null || _canvas.ActualWidth == 0 || _canvas.ActualHeight == 0)
                return;
            
            // The matrices and corner indices are rebuilt first, so the view passed to each
            // element reflects the current size, angles and bounds.
            CalculateMatrix();
            _canvas.Children.Clear();

            var count = _elements.Count;

            _projections.Clear();

            for (int i = 0; i < count; i++)
            {
                // A null result from an element is allowed and contributes nothing.
                var items = _elements[i].Render(this);
                if (items != null)
                    foreach (var item in items)
                        _projections.Add(item);
            }

            // Sorted by Element3DProjection's default comparison, which sets the order
            // RenderContext draws in.
            _projections.Sort();

			// A single MyCanvas child replaces everything cleared above and keeps a reference back
			// to this view.
			_canvas.Children.Add(new MyCanvas() { _view3D = this });
		}

        private void CalculateMatrix()
        {
            Matrix3D matrix0 = CreateNormalizationMatrix(_min.X, _min.Y, _min.Z, _max.X, _max.Y, _max.Z);

            // The larger of XScale and YScale becomes 1 and Z is divided by it. For example,
            // XScale 2 and YScale 1 give factors 1, 0.5 and 0.5. A non-positive maximum falls back
            // to 1.
            double scale = Math.Max(_xScale, _yScale);
            if (scale <= 0)
                scale = 1;
            Matrix3D matrix1 = 
                Matrix3DHelper.CreateScale(_xScale / scale, _yScale / scale, 1 / scale) * 
                Matrix3DHelper.CreateElevationAzimuth(MathUtils.ToRadians(Elevation), MathUtils.ToRadians(Azimuth));

            // Matrix0 stops before the projection step and keeps the rotated, normalized
            // coordinates.
            _matrix0 = matrix0 * matrix1;

            matrix1 *= Matrix3DHelper.CreateOrthographic(2, 2, -1, 1);

            // Bounding box of the eight projected corners. The first corner seeds both min and
            // max, so a value above max can never also be below min, and else-if is enough.
            double minX = 0, maxX = 0, minY = 0, maxY = 0;

            for (int i = 0; i < 8; i++)
            {
                var point = Matrix3DHelper.Transform(matrix1, vertices[i]);
                if (i == 0)
                {
                    minX = maxX = point.X;
                    minY = maxY = point.Y;
                }
                else
                {
                    if (point.X > maxX)
                        maxX = point.X;
                    else if (point.X < minX)
                        minX = point.X;
                    if (point.Y > maxY)
                        maxY = point.Y;
                    else if (point.Y < minY)
                        minY = point.Y;
                }
            }

            double deltaX = maxX - minX;
            double deltaY = maxY - minY;
            var f = 2 * AxisMargin;
            var f2 = 2 * AxisMargin;

            var width = _canvas.ActualWidth;
            var height = _canvas.ActualHeight;

            // A margin whose double reaches the canvas width or height is dropped for that
            // dimension.
            if (f >= width)
                f = 0;
            if (f2 >= height)
                f2 = 0;

            // For example, a 400 by 300 canvas, AxisMargin 10 and an extent of 2 by 1.5 give
            // scalex (400 - 20) / 2 = 190 and scaley (300 - 20) / 1.5 ≈ 186.7, so s ≈ 186.7 and
            // the cube fills the height.
            var scalex = (width - f) / deltaX;
            var scaley = (height - f2) / deltaY;
            var s = scalex <= scaley ? scalex : scaley;

            // The same factor is used for X and Y so the projected cube keeps its proportions; Z
            // is not scaled.
            matrix1 *= Matrix3DHelper.CreateScale(s, s, 1);
            // Moves the projected origin to the centre of the canvas.
            matrix1 *= Matrix3DHelper.CreateTranslation(width * 0.5, height * 0.5, 0);
            _matrix1 = matrix1;

            _matrix = matrix0 * matrix1;

            // FindNearFar reads the final Matrix1, so it has to run last.
            FindNearFar();
        }

        /// <summary>
        /// Maps each axis from [min, max] to [-1, 1] by shifting by -min, scaling by 2 / (max -
        /// min) and shifting by -1; WPF Matrix3D products apply the left operand first. For
        /// example, xmin 0, xmax 10 and x = 5 give 5 × 0.2 - 1 = 0.
        /// </summary>
        private Matrix3D CreateNormalizationMatrix(double xmin, double ymin, double zmin, double xmax, double ymax, double zmax)
        {
            var matrix = Matrix3DHelper.CreateTranslation(-xmin, -ymin, -zmin);
            matrix *= Matrix3DHelper.CreateScale(2 / (xmax - xmin), 2 / (ymax - ymin), 2 / (zmax - zmin));
            matrix *= Matrix3DHelper.CreateTranslation(-1, -1, -1);

            return matrix;
        }

        /// <summary>
        /// Returns the first edge in lines that touches the nearIndex corner, with its ends in
        /// canvas coordinates through Matrix1 and the projected cube centre as Center. The default
        /// AxisPlace is returned only when no edge matches, which cannot happen for xlines, ylines
        /// or zlines.
        /// </summary>
        private AxisPlace CreateAxisPlaceFar(Point3D[][] lines)
        {
            var vecPoint1 = new Point3D();
            var vecPoint2 = new Point3D();

            var center = Matrix3DHelper.Transform(Matrix1, new Point3D());

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    // Exact Point3D equality works because lines and vertices use the same literal
                    // ±1 coordinates.
                    if (lines[i][j] == vertices[nearIndex])
                    {
                        vecPoint1 = lines[i][0];
                        vecPoint2 = lines[i][1];
                        vecPoint1 = Matrix3DHelper.Transform(Matrix1, vecPoint1);
                        vecPoint2 = Matrix3DHelper.Transform(Matrix1, vecPoint2);
                        return new AxisPlace()
                        {
                            Point1 = new Point(vecPoint1.X, vecPoint1.Y),
                            Point2 = new Point(vecPoint2.X, vecPoint2.Y),
                            Center = new Point(center.X, center.Y),
                        };
                    }
                }
            }

            return new AxisPlace();
        }

        /// <summary>
        /// Keeps the edges that touch neither the nearIndex nor the farIndex corner. Each corner
        /// lies on exactly one edge per family, so two edges are kept when those corners lie on
        /// different edges, and three when they share an edge or coincide.
        /// </summary>
        private AxisPlace[] CreateAxisPlace(Point3D[][] lines)
        {
            var vecPoint1 = new Point3D();
            var vecPoint2 = new Point3D();

            var list = new List<AxisPlace>();

            var center = Matrix3DHelper.Transform(Matrix1, new Point3D());

            for (int i = 0; i < 4; i++)
            {
                bool correct = true;
                for (int j = 0; j < 2; j++)
                {
                    if (lines[i][j] == vertices[nearIndex] || lines[i][j] == vertices[farIndex])
                        correct = false;
                }

                if (correct)
                {
                    vecPoint1 = lines[i][0];
                    vecPoint2 = lines[i][1];
                    vecPoint1 = Matrix3DHelper.Transform(Matrix1, vecPoint1);
                    vecPoint2 = Matrix3DHelper.Transform(Matrix1, vecPoint2);
                    list.Add(new AxisPlace()
                        {
                            Point1 = new Point(vecPoint1.X, vecPoint1.Y),
                            Point2 = new Point(vecPoint2.X, vecPoint2.Y),
                            Center = new Point(center.X, center.Y),
                        });
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns the three faces that contain the nearIndex corner, since every cube corner lies
        /// on three faces. Each face first gets its four corners in canvas coordinates stored in
        /// Points2D; these are the shared objects in planes, so a later call overwrites them.
        /// </summary>
        internal Plane[] GetFarPlanes()
        {
            var list = new List<Plane>();

            foreach (var plane in planes)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (plane.Points[i] == vertices[nearIndex])
                    {
                        var points2D = new Point[4];
                        for (int j = 0; j < 4; j++)
                        {
                            var point = Matrix3DHelper.Transform(Matrix1, plane.Points[j]);
                            points2D[j] = new Point(point.X, point.Y);
                        }
                        plane.Points2D = points2D;
                        list.Add(plane);
                    }
                }
            }

            return list.ToArray();
        }

        internal AxisPlace[] GetAxisXPlace()
        {
            return CreateAxisPlace(xlines);
        }

        internal AxisPlace[] GetAxisYPlace()
        {
            return CreateAxisPlace(ylines);
        }

        internal AxisPlace[] GetAxisZPlace()
        {
            return CreateAxisPlace(zlines);
        }

        /// <summary>
        /// Takes the X edge through the nearIndex corner and adds two canvas vectors measured from
        /// the corner opposite it in X: Offset1 spans the cube along Y and Offset2 along Z. For
        /// example, the near corner (-1, -1, -1) gives na (1, -1, -1), nb (1, 1, -1) and nc (1, -1,
        /// 1).
        /// </summary>
        internal AxisPlace GetAxisXPlaceFar()
        {
            var a = vertices[nearIndex];

            var na = new Point3D(-a.X, a.Y, a.Z);
            var nb = new Point3D(-a.X, -a.Y, a.Z);
            var nc = new Point3D(-a.X, a.Y, -a.Z);

            na = Matrix3DHelper.Transform(Matrix1, na);
            nb = Matrix3DHelper.Transform(Matrix1, nb);
            nc = Matrix3DHelper.Transform(Matrix1, nc);

            var ap = CreateAxisPlaceFar(xlines);

            ap.Offset1 = new Point(nb.X - na.X, nb.Y - na.Y);
            ap.Offset2 = new Point(nc.X - na.X, nc.Y - na.Y);

            return ap;
        }

        /// <summary>
        /// Same scheme for the Y edge: na flips the Y of the near corner, and from there Offset1
        /// spans X and Offset2 spans Z.
        /// </summary>
        internal AxisPlace GetAxisYPlaceFar()
        {
            var a = vertices[nearIndex];

            var na = new Point3D(a.X, -a.Y, a.Z);
            var nb = new Point3D(-a.X, -a.Y, a.Z);
            var nc = new Point3D(a.X, -a.Y, -a.Z);

            na = Matrix3DHelper.Transform(Matrix1, na);
            nb = Matrix3DHelper.Transform(Matrix1, nb);
            nc = Matrix3DHelper.Transform(Matrix1, nc);

            var ap = CreateAxisPlaceFar(ylines);

            ap.Offset1 = new Point(nb.X - na.X, nb.Y - na.Y);
            ap.Offset2 = new Point(nc.X - na.X, nc.Y - na.Y);

            return ap;
        }

        /// <summary>
        /// Same scheme for the Z edge: na flips the Z of the near corner, and from there Offset1
        /// spans X and Offset2 spans Y.
        /// </summary>
        internal AxisPlace GetAxisZPlaceFar()
        {
            var a = vertices[nearIndex];

            var na = new Point3D(a.X, a.Y, -a.Z);
            var nb = new Point3D(-a.X, a.Y, -a.Z);
            var nc = new Point3D(a.X, -a.Y, -a.Z);

            na = Matrix3DHelper.Transform(Matrix1, na);
            nb = Matrix3DHelper.Transform(Matrix1, nb);
            nc = Matrix3DHelper.Transform(Matrix1, nc);

            var ap = CreateAxisPlaceFar(zlines);

            ap.Offset1 = new Point(nb.X - na.X, nb.Y - na.Y);
            ap.Offset2 = new Point(nc.X - na.X, nc.Y - na.Y);

            return ap;
        }

        /// <summary>
        /// Transforms the eight corners by Matrix1 and records the smallest-Z corner in nearIndex
        /// and the largest-Z corner in farIndex. On ties the lower index wins, because the
        /// comparisons are strict.
        /// </summary>
        private void FindNearFar()
        {
            int VerticesLength = 8;
            Point3D[] vertices2d = new Point3D[VerticesLength];

            double min = 0;
            double max = 0;

            for (int i = 0; i < VerticesLength; i++)
            {
                vertices2d[i] = Matrix3DHelper.Transform(Matrix1, vertices[i]);

                if (i == 0)
                {
                    nearIndex = farIndex = 0;
                    min = max = vertices2d[i].Z;
                }
                else
                {
                    if (vertices2d[i].Z < min)
                    {
                        min = vertices2d[i].Z;
                        nearIndex = i;
                    }
                    if (vertices2d[i].Z > max)
                    {
                        max = vertices2d[i].Z;
                        farIndex = i;
                    }
                }
            }

            // farIndex2 becomes whichever of farIndex's two neighbours along X and Y, with the
            // same Z sign, has the larger projected Z; on equal Z the second candidate is taken.
            // For example, farIndex 0 is (-1, -1, -1), so corner 2 (-1, 1, -1) is compared with
            // corner 4 (1, -1, -1).
            switch (farIndex)
            {
                case 0:
                    if (vertices2d[2].Z > vertices2d[4].Z)
                        farIndex2 = 2;
                    else
                        farIndex2 = 4;
                    break;

                case 1:
                    if (vertices2d[3].Z > vertices2d[5].Z)
                        farIndex2 = 3;
                    else
                        farIndex2 = 5;
                    break;

                case 2:
                    if (vertices2d[0].Z > vertices2d[6].Z)
                        farIndex2 = 0;
                    else
                        farIndex2 = 6;
                    break;
                case 3:
                    if (vertices2d[1].Z > vertices2d[7].Z)
                        farIndex2 = 1;
                    else
                        farIndex2 = 7;
                    break;
                case 4:
                    if (vertices2d[0].Z > vertices2d[6].Z)
                        farIndex2 = 0;
                    else
                        farIndex2 = 6;
                    break;
                case 5:
                    if (vertices2d[1].Z > vertices2d[7].Z)
                        farIndex2 = 1;
                    else
                        farIndex2 = 7;
                    break;
                case 6:
                    if (vertices2d[2].Z > vertices2d[4].Z)
                        farIndex2 = 2;
                    else
                        farIndex2 = 4;
                    break;
                case 7:
                    if (vertices2d[3].Z > vertices2d[5].Z)
                        farIndex2 = 3;
                    else
                        farIndex2 = 5;
                    break;
            }
        }

        /// <summary>
        /// Draws the projections kept from the last RenderElements in their sorted order; before
        /// the first render the list is empty and nothing is drawn.
        /// </summary>
        internal void RenderContext(DrawingContext context)
        {
            var count = _projections.Count;

            for (var i = 0; i < count; i++)
                _projections[i].Render(context);
        }

		#endregion
	}
}
