/*
 * Base for shapes that supply 3D geometry for chart elements. Render stores the element bounds as
 * a location and size, then hides, resizes or rotates them by plot style to fit the view bounds.
 * Geometry builds the mesh lazily through the subclass's CreateMeshInfo, applies the transform,
 * and caches the result until the next Render marks it empty. An empty size means nothing is
 * drawn.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents object providing 3D geometry for shapes
	/// </summary>
	public abstract class Shape3D : DependencyObject, IGeometry3D
	{
		#region ** fields

		/// <summary>
		/// Cached mesh; it is rebuilt only while marked empty and the size is not empty.
		/// </summary>
		MeshInfo _mi = new MeshInfo();
		protected internal System.Windows.Media.Media3D.Point3D _loc = new System.Windows.Media.Media3D.Point3D();
		protected internal System.Windows.Media.Media3D.Size3D _sz = new System.Windows.Media.Media3D.Size3D();
		/// <summary>
		/// Identity unless Render set a 90-degree rotation for an inverted bar; it is applied once
		/// to each newly built mesh.
		/// </summary>
		private System.Windows.Media.Media3D.Matrix3D _transf = System.Windows.Media.Media3D.Matrix3D.Identity;
		private PlotStyle _style = PlotStyle.Bar;
		#endregion

		#region IGeometry3D Members

		void ISupportRender.Render(RenderContext rc)
		{
			Render(rc);
		}

		/// <summary>
		/// Gets the 3D geometry of the shape.
		/// </summary>
		public System.Windows.Media.Media3D.Geometry3D Geometry
		{
			get
			{
				MeshInfo mi = this.MeshInfo;
				if (!mi.IsEmpty)
				{
					return mi.CreateMesh();
				}
				return null;
			}
		}

		#endregion

		private MeshInfo MeshInfo
		{
			get
			{
				if (_mi.IsEmpty && !_sz.IsEmpty)
				{
					_mi = CreateMeshInfo();
					if (!this.Transform.IsIdentity)
						_mi.Transform(this.Transform);
				}
				return _mi;
			}
		}

		internal virtual MeshInfo CreateMeshInfo()
		{
			return _mi;
		}

		internal System.Windows.Media.Media3D.Matrix3D Transform
		{
			get { return _transf; }
			set { _transf = value; }
		}

		/// <summary>
		/// Gets or sets shape's plot style.
		/// </summary>
		public virtual PlotStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Implemented in derived classes.
		/// </summary>
		/// <param name="rc">Render context.</param>
		protected virtual void Render(RenderContext rc)
		{
			_loc = rc.Bounds.Location;
			_sz = rc.Bounds.Size;
			_mi.IsEmpty = true;

			Renderer3D r3 = rc.Renderer as Renderer3D;

			System.Windows.Media.Media3D.Point3D cr = Center;

			// A point becomes a cube whose side is the renderer's SizeX, centred on the current
			// point, and only when the shape centre lies inside the view.
			if (Style == PlotStyle.Point)
			{
				if (!rc.ViewBounds.Contains(cr))
				{
					_sz = System.Windows.Media.Media3D.Size3D.Empty;
					return;
				}

				// make sure size is the same in all coordinates
				System.Windows.Media.Media3D.Point3D pt = rc.Current;
                double sx = ((BaseRenderer)rc.Renderer).SizeX;
				double hsx = 0.5 * sx;
				_loc = new System.Windows.Media.Media3D.Point3D(pt.X - hsx, pt.Y - hsx, pt.Z - hsx);
				_sz = new System.Windows.Media.Media3D.Size3D(sx, sx, sx);
            }
			else if (Style == PlotStyle.Bar)
			{
				// adjust location

				System.Windows.Media.Media3D.Point3D orgn = rc.ViewBounds.Location;
				System.Windows.Media.Media3D.Size3D vsz = rc.ViewBounds.Size;

                // When a bar overlaps the view along its value axis, the centre's value coordinate
                // is moved to the middle of the view, so the inside test checks only the other
                // axes.
                if (r3 != null)
                {
                    if (r3.Inverted)
                    {
                        if (_loc.X + _sz.X >= orgn.X && _loc.X < orgn.X + vsz.X)
                            cr.X = orgn.X + .5 * vsz.X;
                    }
                    else
                    {
                        if (_loc.Y + _sz.Y >= orgn.Y && _loc.Y < orgn.Y + vsz.Y)
                            cr.Y = orgn.Y + .5 * vsz.Y;
                    }

					if (!rc.ViewBounds.Contains(cr))
					{
						_sz = System.Windows.Media.Media3D.Size3D.Empty;
						return;
					}
				}

				// Clips the bar along its value axis: trimmed where it starts before the view,
				// dropped where it starts past the end, trimmed where it runs beyond. Example:
				// view Y from 0 to 10 and a bar at Y=-2 of height 5 becomes Y=0 with height 3.
				if (r3 != null)
				{
					double start = orgn.Y;
					double w = vsz.Y;

					if (r3.Inverted)
					{
						start = orgn.X;
						w = vsz.X;
						if (_loc.X < start)
						{
							_sz.X -= start - _loc.X;
							_loc.X = start;
						}
						else if (_loc.X > start + w)
						{
							_sz = System.Windows.Media.Media3D.Size3D.Empty;
							return;
						}
						if (_loc.X + _sz.X > start + w)
							_sz.X = start + w - _loc.X;
					}
					else
					{
						if (_loc.Y < start)
						{
							_sz.Y -= start - _loc.Y;
							_loc.Y = start;
						}
						else if (_loc.Y > start + w)
						{
							_sz = System.Windows.Media.Media3D.Size3D.Empty;
							return;
						}
						if (_loc.Y + _sz.Y > start + w)
							_sz.Y = start + w - _loc.Y;
					}

					// Inverted bars swap their X and Y sizes around the centre and rotate 90
					// degrees about Z through that centre, so the mesh lies along X.
					if (r3.Inverted)
					{
						cr = Center;
						_loc = new System.Windows.Media.Media3D.Point3D(cr.X - 0.5 * _sz.Y, cr.Y - 0.5 * _sz.X, cr.Z - 0.5 * _sz.Z);
						_sz = new System.Windows.Media.Media3D.Size3D(_sz.Y, _sz.X, _sz.Z);

						System.Windows.Media.Media3D.RotateTransform3D rt = new System.Windows.Media.Media3D.RotateTransform3D(new System.Windows.Media.Media3D.AxisAngleRotation3D(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), 90), cr);
						this.Transform = rt.Value;
					}
				}
			}
			_mi.IsEmpty = true;
        }

		/// <summary>
		/// Gets the central point of a shape.
		/// </summary>
		public virtual System.Windows.Media.Media3D.Point3D Center
		{
			get 
			{
				return Utils3D.FindCenter(_loc, _sz);
			}
		}
	}
}
