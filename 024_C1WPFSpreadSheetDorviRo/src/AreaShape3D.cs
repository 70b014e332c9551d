/*
 * Builds the filled band of an area series in a 3D chart. Render lets the tube base collect the
 * points and radius, and may smooth them. It then gives each point a lower edge, taken from the
 * previous series' values when stacked or from one shared baseline otherwise. Points and lower
 * edges are clipped to the view bounds into an AreaInfo, which CreateMeshInfo later meshes with
 * the same radius and orientation, so Render must run first.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents simple area shape
	/// </summary>
	public class AreaShape3D : TubesShape3D
	{
		/// <summary>
		/// Copied from the renderer on each Render; when true the value axis is X, so values and
		/// baselines are read from X coordinates instead of Y.
		/// </summary>
		bool _inverted = false;
		private AreaInfo _ai = new AreaInfo();

        protected override void Render(RenderContext rc)
		{
			base.Render(rc);

			BaseRenderer br = rc.Renderer as BaseRenderer;
			double viewportMinX, viewportMaxX, viewportMinY, viewportMaxY;
			double x0 = rc.ViewBounds.X;
			double x1 = rc.ViewBounds.X + rc.ViewBounds.SizeX;
			double y0 = rc.ViewBounds.Y;
			double y1 = rc.ViewBounds.Y + rc.ViewBounds.SizeY;

			viewportMinX = x0; viewportMaxX = x1; viewportMinY = y0; viewportMaxY = y1;

			if (br != null && _pts != null)
			{
				double[] prevVals = rc.PreviousValues;

				Point[] prevPts = null;

				_inverted = br.Inverted;

				if (Smoothed && _pts.Length > 1)
				{
					// The previous values become points that share this series' other coordinate,
					// and they are splined too, so the lower edge curves like the upper one.
					if (prevVals != null)
					{
						int prevValsLength = prevVals.Length;
						prevPts = new Point[prevValsLength];
						for (int i = 0; i < prevValsLength; i++)
						{
							if (_inverted)
								prevPts[i] = new Point(rc.ConvertX(prevVals[i]), _pts[i].Y);
							else
								prevPts[i] = new Point(_pts[i].X, rc.ConvertY(prevVals[i]));
						}
						SplineNew spl = new SplineNew(prevPts);
						prevPts = spl.Calculate();
					}

					Spline3D sp = new Spline3D(_pts);
					_pts = sp.Calculate();
				}

				double dorigin = 0;

				if (_inverted)
					dorigin = rc.XReversed ? (rc.ViewBounds.X + rc.ViewBounds.SizeX) : rc.ViewBounds.X;
				else
					dorigin = rc.YReversed ? (rc.ViewBounds.Y + rc.ViewBounds.SizeY) : rc.ViewBounds.Y;

                // Stacked charts replace the view-edge baseline with the data value 0 converted to
                // view coordinates.
                if (br.IsStacked || br.IsStacked100)
                    dorigin = _inverted ? rc.ConvertX(0) : rc.ConvertY(0);

                int count = _pts.Length;
				_origins = new double[count];

				for (int i = 0; i < count; i++)
				{
					if (prevVals != null)
					{
						if (prevPts != null)
						{
							if (_inverted)
								_origins[i] = prevPts[i].X;
							else
								_origins[i] = prevPts[i].Y;
						}
						else
						{
							if (_inverted)
								_origins[i] = rc.ConvertX(prevVals[i]);
							else
								_origins[i] = rc.ConvertY(prevVals[i]);
						}
					}
					else
					{
						_origins[i] = dorigin;
					}
				}

				_ai = ClippingUtils.ClipArea(new AreaInfo(_pts, _origins), new Rect(viewportMinX, viewportMinY, viewportMaxX - viewportMinX, viewportMaxY - viewportMinY), _inverted);
			}
		}

		private double[] _origins;

		internal override MeshInfo CreateMeshInfo()
		{
			return AreasMesh.CreateMeshInfo4(_ai, _rad, _inverted);
		}
	}
}
