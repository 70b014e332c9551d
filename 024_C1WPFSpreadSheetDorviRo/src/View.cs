/*
 * Builds the 3D box that frames a plot. View owns three AxisPlane objects, one per axis, and three
 * ViewPlane objects that paint the walls. The box size comes from each AxisPlane's Extension, so
 * every shown use spans -extension to +extension on each axis, centred on the origin. BuildVisual
 * asks each ViewPlane for a DrawingBrush of an outline plus major grid lines, places it on two
 * opposite walls, and then adds the axis models. UpdateCube must run before Cube, NearPoint and
 * FarPoint hold current values, and the ICoordConverter members pass data values to the matching
 * AxisPlane.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo
{
	class ViewPlane
	{
		View _view = null;
		ViewPlaneType _planeType = ViewPlaneType.XY;
		/// <summary>
		/// CreateBrush sets this field and AddGridLines then reads it, so grid lines are placed
		/// against the rectangle from the latest visible CreateBrush call.
		/// </summary>
		Rect _rect = Rect.Empty;
		Brush _fg = Brushes.Black;
		Brush _bg = Brushes.White;

		internal ViewPlane(View view, ViewPlaneType planeType)
		{
			_view = view;
			_planeType = planeType;
		}

		/// <summary>
		/// When visible is false, the method returns a transparent brush and leaves _rect
		/// unchanged. Otherwise the rectangle is centred on the origin: with ex = 2 and ey = 1, an
		/// XY plane gets Rect(-2, -1, 4, 2).
		/// </summary>
		internal Brush CreateBrush(bool visible)
		{
			if (!visible)
				return new SolidColorBrush(Colors.Transparent);

			double ex = _view.AxisX.Extension;
			double ey = _view.AxisY.Extension;
			double ez = _view.AxisZ.Extension;

			switch (_planeType)
			{
				case ViewPlaneType.XY:
					_rect = new Rect(-ex, -ey, 2 * ex, 2 * ey);
					break;
				case ViewPlaneType.YZ:
					_rect = new Rect(-ez, -ey, 2 * ez, 2 * ey);
					break;
				case ViewPlaneType.XZ:
					_rect = new Rect(-ex, -ez, 2 * ex, 2 * ez);
					break;
				default:
					break;
			}

			// add rectangle
			var gd = new GeometryDrawing();
			var rg = new RectangleGeometry();
			rg.Rect = _rect;
			gd.Geometry = rg;
			gd.Pen = new Pen(this.Foreground, .01);
			// The fill comes from the owning ChartView's PlotBackground, not from this plane's
			// Background.
			gd.Brush = _view.ChartView.PlotBackground;

			// add grid lines
			DrawingGroup dg = new DrawingGroup();
			dg.Children.Add(gd);
			// The axis that sets the rectangle's width is passed with vert true, so its values
			// become lines across the width. For YZ and XZ planes, that axis is Z and X
			// respectively.
			switch (_planeType)
			{
				case ViewPlaneType.XY:
					AddGridLines(_view.AxisX, dg, true);
					AddGridLines(_view.AxisY, dg, false);
					break;
				case ViewPlaneType.YZ:
					AddGridLines(_view.AxisY, dg, false);
					AddGridLines(_view.AxisZ, dg, true);
					break;
				case ViewPlaneType.XZ:
					AddGridLines(_view.AxisX, dg, true);
					AddGridLines(_view.AxisZ, dg, false);
					break;
				default:
					break;
			}

			// create brush
			DrawingBrush db = new DrawingBrush(dg);
			return db;
		}

		/// <summary>
		/// Values from GetNormalValues are offsets from the rectangle's left edge (vert) or bottom
		/// edge. NaN values, values at or below 0, and values within 1E-06 of the far edge are
		/// skipped, because the rectangle outline already draws the edges. For example, with width
		/// 4 and values {0, 1, 2, 4}, lines are drawn only at Left + 1 and Left + 2.
		/// </summary>
		void AddGridLines(AxisPlane ax, DrawingGroup dg, bool vert)
		{
			double[] vals = ax.GetNormalValues();
			// A null array adds nothing to the group, so the plane shows only its outline.
			if (vals != null)
			{
				GeometryGroup gg = new GeometryGroup();
				int len = vals.Length;
                Point p, q;
                for (int i = 0; i < len; i++)
                {
                    if (!double.IsNaN(vals[i]))
                    {
                        if (vert)
                        {
                            if (vals[i] > 0 && _rect.Width - vals[i] > 1E-06)
                            {
                                p = new Point(_rect.Left + vals[i], _rect.Top);
                                q = new Point(_rect.Left + vals[i], _rect.Bottom);
                                gg.Children.Add(new LineGeometry(p, q));
                            }
                        }
                        else
                        {
                            if (vals[i] > 0 && _rect.Height - vals[i] > 1E-06)
                            {
                                p = new Point(_rect.Left, _rect.Bottom - vals[i]);
                                q = new Point(_rect.Right, _rect.Bottom - vals[i]);
                                gg.Children.Add(new LineGeometry(p, q));
                            }
                        }
                    }
                }

                GeometryDrawing gd = new GeometryDrawing();
				gd.Geometry = gg;
				gd.Pen = new Pen(ax.Axis.MajorGridStroke, ax.Axis.MajorGridStrokeThickness);
				if (ax.Axis.MajorGridStrokeDashes != null)
					gd.Pen.DashStyle = new DashStyle(ax.Axis.MajorGridStrokeDashes, 0);
				// WPF dash lengths are multiples of pen thickness, so scaling the thickness here
				// also shrinks the dash pattern set above.
				gd.Pen.Thickness *= 0.01; // thinner lines look better on the planes
				dg.Children.Add(gd);
			}
		}

		public Brush Foreground
		{
			get { return _fg; }
			set { _fg = value; }
		}

		public Brush Background
		{
			get { return _bg; }
			set { _bg = value; }
		}
	}

	class View : ICoordConverter
	{
		ChartView _cview;
		AxisPlane _ax = null;
		AxisPlane _ay = null;
		AxisPlane _az = null;
		ViewPlane _vpXY = null;
		ViewPlane _vpYZ = null;
		ViewPlane _vpXZ = null;

		/// <summary>
		/// After UpdateCube runs, these are the eight box corners transformed by tm; _cubeScreen
		/// holds the same corners transformed by sm.
		/// </summary>
		Point3D[] _cube = new Point3D[8];
		Point3D[] _cubeScreen = new Point3D[8];
		/// <summary>
		/// These are indexes into _cube. They stay 0 until UpdateCube runs.
		/// </summary>
		int _nearPoint = 0;
		int _farPoint = 0;
		bool _showPlanes = true;
		bool _showAxes = true;

		internal Point3D[] Cube
		{
			get { return _cube; }
		}

		internal int NearPoint
		{
			get { return _nearPoint; }
		}

		internal int FarPoint
		{
			get { return _farPoint; }
		}

		internal ChartView ChartView
		{ get { return _cview; } }

		public View(ChartView cview)
		{
			_cview = cview;
			_ax = new AxisPlane(cview.AxisX, this, AxisType.X);
			_ay = new AxisPlane(cview.AxisY, this, AxisType.Y);
			_az = new AxisPlane(cview.AxisZ, this, AxisType.Z);
			_vpXY = new ViewPlane(this, ViewPlaneType.XY);
			_vpYZ = new ViewPlane(this, ViewPlaneType.YZ);
			_vpXZ = new ViewPlane(this, ViewPlaneType.XZ);
		}

		public AxisPlane AxisX
		{ get { return _ax; } }

		public AxisPlane AxisY
		{ get { return _ay; } }

		public AxisPlane AxisZ
		{ get { return _az; } }

		public bool ShowPlanes
		{
			get { return _showPlanes; }
			set { _showPlanes = value; }
		}

		public bool ShowAxes
		{
			get { return _showAxes; }
			set { _showAxes = value; }
		}

		/// <summary>
		/// This is set-only, and a null value is ignored. A non-null brush is pushed to all three
		/// planes, which use it for their outline pens.
		/// </summary>
		public Brush Foreground
		{
			set
			{
				if (value != null)
				{
					_vpXY.Foreground = value;
					_vpXZ.Foreground = value;
					_vpYZ.Foreground = value;
				}
			}
		}

		/// <summary>
		/// This is set-only; a null value is ignored, and a non-null brush is copied to each
		/// plane's Background.
		/// </summary>
		public Brush PlotBackground
		{
			set
			{
				if (value != null)
				{
					_vpXY.Background = value;
					_vpXZ.Background = value;
					_vpYZ.Background = value;
				}
			}
		}
		#region 3D methods

		/// <summary>
		/// The result is the full box diagonal from -extension to +extension, which is 2 * sqrt(ex²
		/// + ey² + ez²). For ex = ey = ez = 1, it is sqrt(12), about 3.46.
		/// </summary>
		internal double GetDiagonalSize()
		{
			Point3D pMin = new Point3D(-AxisX.Extension, -AxisY.Extension, -AxisZ.Extension);
			Point3D pMax = new Point3D(AxisX.Extension, AxisY.Extension, AxisZ.Extension);

			double sx = pMax.X - pMin.X;
			double sy = pMax.Y - pMin.Y;
			double sz = pMax.Z - pMin.Z;

			return Math.Sqrt(sx * sx + sy * sy + sz * sz);
		}

		// create material for 3D objects
		Material CreateMaterial(Brush brush)
		{
			return new MaterialGroup()
			{
				Children = 
                { 
                    // diffuse material due to 3D light
                    new DiffuseMaterial(brush),
                }
			};
		}

		/// <summary>
		/// Each wall brush is built once and shared by a pair of opposite walls. Both walls of a
		/// pair list their corners in the same order and differ only in the sign of the fixed
		/// coordinate. The second wall gets the material as BackMaterial instead of its front
		/// material.
		/// </summary>
		internal ModelVisual3D BuildVisual()
		{
			ModelVisual3D viewVis = new ModelVisual3D();
			double ex = AxisX.Extension;
			double ey = AxisY.Extension;
			double ez = AxisZ.Extension;

			var m3dGroup = new Model3DGroup();

			// left plane (YZ in 3D)
			Material mtl4 = CreateMaterial(_vpYZ.CreateBrush(ShowPlanes));
			Plane planeYZ1 = new Plane(
				new Point3D(ex, ey, -ez),
				new Point3D(ex, ey, ez),
				new Point3D(ex, -ey, ez),
				new Point3D(ex, -ey, -ez),
				mtl4);
            m3dGroup.Children.Add(planeYZ1.ModelGroup);
			Plane planeYZ2 = new Plane(
				new Point3D(-ex, ey, -ez),
				new Point3D(-ex, ey, ez),
				new Point3D(-ex, -ey, ez),
				new Point3D(-ex, -ey, -ez),
                null);
			planeYZ2.BackMaterial = mtl4;  // this plane has the same material as previous but in the back
			m3dGroup.Children.Add(planeYZ2.ModelGroup);

			// bottom plane (XY in 3D)
			Material mtl1 = CreateMaterial(_vpXY.CreateBrush(ShowPlanes));
			Plane planeXY1 = new Plane(
				new Point3D(-ex, ey, -ez),
				new Point3D(ex, ey, -ez),
				new Point3D(ex, -ey, -ez),
				new Point3D(-ex, -ey, -ez),
				mtl1);
			m3dGroup.Children.Add(planeXY1.ModelGroup);
			Plane planeXY2 = new Plane(
				new Point3D(-ex, ey, ez),
				new Point3D(ex, ey, ez),
				new Point3D(ex, -ey, ez),
				new Point3D(-ex, -ey, ez),
				null);
			planeXY2.BackMaterial = mtl1;
			m3dGroup.Children.Add(planeXY2.ModelGroup);

			// back plane (XZ in 3D)
			Material mtl5 = CreateMaterial(_vpXZ.CreateBrush(ShowPlanes));
			Plane planeXZ1 = new Plane(
				new Point3D(-ex, -ey, -ez),
				new Point3D(ex, -ey, -ez),
				new Point3D(ex, -ey, ez),
				new Point3D(-ex, -ey, ez),
				mtl5);
			m3dGroup.Children.Add(planeXZ1.ModelGroup);
			Plane planeXZ2 = new Plane(
				new Point3D(-ex, ey, -ez),
				new Point3D(ex, ey, -ez),
				new Point3D(ex, ey, ez),
				new Point3D(-ex, ey, ez),
				null);
			planeXZ2.BackMaterial = mtl5;
			m3dGroup.Children.Add(planeXZ2.ModelGroup);

			// Only Hidden excludes an axis, so an axis whose Visibility is Collapsed is still
			// added.
			if (ShowAxes)
			{
				if (_ay.Visibility != Visibility.Hidden)
					m3dGroup.Children.Add(_ay.AxPlane.ModelGroup);

				if (_ax.Visibility != Visibility.Hidden)
					m3dGroup.Children.Add(_ax.AxPlane.ModelGroup);

				if (_az.Visibility != Visibility.Hidden)
					m3dGroup.Children.Add(_az.AxPlane.ModelGroup);
			}

			viewVis.Content = m3dGroup;
			return viewVis;
		}

		/// <summary>
		/// With includeAxes set, the result is the union of all three axis model bounds, whatever
		/// ShowAxes or Visibility say. Otherwise it is the bare box, for example Rect3D(-2, -1, -3,
		/// 4, 2, 6) for extensions 2, 1 and 3.
		/// </summary>
		internal Rect3D GetBounds(bool includeAxes)
		{
			if (includeAxes)
			{
				Rect3D r = _ax.AxPlane.ModelGroup.Bounds;
				r.Union(_ay.AxPlane.ModelGroup.Bounds);
				r.Union(_az.AxPlane.ModelGroup.Bounds);
				return r;
			}
			else
			{
				double ex = AxisX.Extension;
				double ey = AxisY.Extension;
				double ez = AxisZ.Extension;
				return new Rect3D(-ex, -ey, -ez, 2 * ex, 2 * ey, 2 * ez);
			}
		}

		internal void UpdateCube(Point3D campos, Matrix3D tm, Matrix3D sm)
		{
			double ex = AxisX.Extension;
			double ey = AxisY.Extension;
			double ez = AxisZ.Extension;
			// Corner index bits pick the signs: bit 2 sets x, bit 1 sets y and bit 0 sets z. For
			// example, index 5 (binary 101) is (ex, -ey, ez).
			_cube[0] = new Point3D(-ex, -ey, -ez);
			_cube[1] = new Point3D(-ex, -ey, ez);
			_cube[2] = new Point3D(-ex, ey, -ez);
			_cube[3] = new Point3D(-ex, ey, ez);
			_cube[4] = new Point3D(ex, -ey, -ez);
			_cube[5] = new Point3D(ex, -ey, ez);
			_cube[6] = new Point3D(ex, ey, -ez);
			_cube[7] = new Point3D(ex, ey, ez);

			// Squared distances are compared to avoid square roots. minSize starts at MaxValue so
			// that the first corner always becomes the near point.
			double maxSize = 0;
			double minSize = double.MaxValue;
			for (int i = 0; i < 8; i++)
			{
                // The screen position must be taken from the untransformed corner before the next
                // step overwrites _cube[i] with its tm-transformed value.
                _cubeScreen[i] = sm.Transform(_cube[i]);

				// duplicate points on the cube may exist when one or several view sides has zero size
				// example: polylines in 3D

                _cube[i] = tm.Transform(_cube[i]);

				// find distance to camera for every cube point
				Vector3D v = Point3D.Subtract(campos, _cube[i]);
				// campos must be in the same space that tm produces, or the distances are
				// meaningless.
				double squareSize = v.LengthSquared;
				if (squareSize > maxSize)
				{
					maxSize = squareSize;
					_farPoint = i;
				}
				else if (squareSize == maxSize)
				{
					// if size is same, then the more left point is far, the upper is near
					if (_cubeScreen[i].X > _cubeScreen[_farPoint].X)
					{
						maxSize = squareSize;
						_farPoint = i;
					}
					else if (_cubeScreen[i].Y < _cubeScreen[_farPoint].Y)
					{
						maxSize = squareSize;
						_farPoint = i;
					}
				}
				if (squareSize < minSize)
				{
					minSize = squareSize;
					_nearPoint = i;
				}
				else if (squareSize == minSize)
				{
					// if size is same, then the more left point is near, the more bottom is the far
					if (_cubeScreen[i].X > _cubeScreen[_nearPoint].X)
					{
						minSize = squareSize;
						_nearPoint = i;
					}
					else if (_cubeScreen[i].Y < _cubeScreen[_nearPoint].Y)
					{
						minSize = squareSize;
						_nearPoint = i;
					}
				}
			}
		}
		#endregion

		#region ICoordConverter Members

		public double ConvertX(double x)
		{
			return AxisX.Convert(x);
		}

		public double ConvertY(double y)
		{
			return AxisY.Convert(y);
		}

		public double ConvertZ(double z)
		{
			return AxisZ.Convert(z);
		}

		/// <summary>
		/// This converter offers no 2D point conversion; any call throws NotSupportedException.
		/// </summary>
		public Point ConvertPoint(Point pt)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region Bounds

		/// <summary>
		/// The origin is at the axis minima and each size is max minus min. For example, X from 0
		/// to 10 gives X = 0 and SizeX = 10.
		/// </summary>
		public Rect3D DataBounds
		{
			get
			{
				return new Rect3D(AxisX.Min, AxisY.Min, AxisZ.Min,
					AxisX.Max - AxisX.Min, AxisY.Max - AxisY.Min, AxisZ.Max - AxisZ.Min);
			}
		}
		public Rect DataBounds2D
		{
			get
			{
				// With X from 0 to 10 and Y from -5 to 5, the result is Rect(0, -5, 10, 10). A
				// maximum below its minimum gives a negative size, which Rect rejects with an
				// exception.
				return new Rect(AxisX.Min, AxisY.Min, AxisX.Max - AxisX.Min, AxisY.Max - AxisY.Min);
			}

		}

		/// <summary>
		/// This is the same box that GetBounds(false) returns.
		/// </summary>
		public Rect3D ViewBounds
		{
			get
			{
				double ex = AxisX.Extension;
				double ey = AxisY.Extension;
				double ez = AxisZ.Extension;
				return new Rect3D(-ex, -ey, -ez, 2 * ex, 2 * ey, 2 * ez);
			}
		}

		#endregion
	}
}
