/*
 * Abstract base shared by the projections. It holds center, rotation, circumference, zoom, scale
 * and accumulated translation, and tracks the bounding box of the projected points. Subclasses
 * supply ___lonLat2xy. Callers go through convert, which projects a point and widens the box.
 * begin resets the box so that a new pass starts empty.
 */
using System.Drawing;

namespace DataVisualization.Map.models
{
	abstract class BaseProjection :IProjection
	{
		/// <summary>
		/// NaN means no point has been seen since begin, so the min and max getters return NaN
		/// until the first convert.
		/// </summary>
		private double ___maxX = double.NaN;
		private double ___maxY = double.NaN;
		private double ___minX = double.NaN;
		private double ___minY = double.NaN;
		protected double ___centerlon;
		protected double ___centerlat;
		protected double ___lambda;
		protected double ___phi;
		protected double ___gamma;
		/// <summary>
		/// The NaN default lets subclass constructors tell that no circumference was supplied.
		/// </summary>
		protected double ___circumference = double.NaN;
		virtual public double centerlon
		{
			get
			{
				return ___centerlon;
			}
		}

		virtual public double centerlat
		{
			get
			{
				return ___centerlat;
			}

		}

		virtual public double circumference
		{
			get
			{
				return ___circumference;
			}
		}

		virtual public double zoom
		{
			get
			{
				return ___zoom;
			}

			set
			{
				___zoom = value;
			}
		}

		virtual public double maxX
		{
			get
			{
				return ___maxX;
			}
		}

		virtual public double maxY
		{
			get
			{
				return ___maxY;
			}
		}

		virtual public double minX
		{
			get
			{
				return ___minX;
			}
		}

		virtual public double minY
		{
			get
			{
				return ___minY;
			}
		}

		virtual public double translateX
		{
			get
			{
				return ___translatex;
			}
		}

		virtual public double translateY
		{
			get
			{
				return ___translatey;
			}
		}

		public abstract void rotate(double lambda, double phi, double gamma);
		public abstract void center( double lon, double lat);

		protected double ___zoom = 1;
		protected double ___scale =1;
		virtual public void scale(double scale)
		{
			___scale = scale;
		}

		protected double ___translatex;
		protected double ___translatey;

		/// <summary>
		/// Translation accumulates rather than replaces. Calls with 10 and then 5 leave 15. A NaN
		/// component is skipped.
		/// </summary>
		virtual public void translate(double translateX, double translateY)
		{
			if( !double.IsNaN(translateX))
			{
				___translatex += translateX;
			}
			if (!double.IsNaN(translateY))
			{
				___translatey += translateY;
			}
		} 

		virtual public void begin()   {
			___maxX = double .NaN;
		    ___maxY = double .NaN;
		    ___minX = double .NaN;
		    ___minY = double.NaN;
		}

		virtual public PointF convert(double lon, double lat) {
			// The first point after begin seeds all four bounds, and later points only widen them.
			// A PointF.Empty result, which is (0,0), is counted like any other point.
			var point = this.___lonLat2xy(lon, lat); 
		    
		    if(double.IsNaN( ___maxX ))
		    	___maxX = point.X;

		    if (double.IsNaN( ___maxY))
		    	___maxY = point.Y;

		    if (double.IsNaN(___minX))
		    	___minX = point.X;

		    if (double.IsNaN(___minY))
		    	___minY = point.Y;

		    ___maxX = point.X > ___maxX ? point.X : ___maxX;
		    ___maxY = point.Y > ___maxY ? point.Y : ___maxY;
		    ___minX = point.X < ___minX ? point.X : ___minX;
		    ___minY = point.Y < ___minY ? point.Y : ___minY;
		    return point;
		}

		public abstract PointF ___lonLat2xy(double lon, double lat);
	}
}
