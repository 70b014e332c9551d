namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData
{
	/// <summary>
	/// Immutable 2D point; the subclasses add Z, M or both as required values.
	/// </summary>
	public class ShapePoint
	{
		#region Fields (2) 

		readonly double _x;
		readonly double _y;

		#endregion Fields 

		#region Constructors (1) 

		public ShapePoint(double x, double y)
		{
			this._x = x;
			this._y = y;
		}

		#endregion Constructors 

		#region Properties (2) 

		/// <summary>
		/// Gets x-coordinate of the point.
		/// </summary>
		public double X
		{
			get { return _x; }
		}

		/// <summary>
		/// Gets the y-coordinte of the point.
		/// </summary>
		public double Y
		{
			get { return _y; }
		}

		#endregion Properties 
	}

	/// <summary>
	/// Point with a required Z value and no measure.
	/// </summary>
	public sealed class ShapePointZ : ShapePoint
	{		
		#region Fields (1) 

		readonly double _z;

		#endregion Fields 

		#region Constructors (1) 

		public ShapePointZ(double x, double y, double z) : base(x, y)
		{
			_z = z;
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets Z-coordinate of the 3D point.
		/// </summary>
		public double Z => _z;

	    #endregion Properties 
	}

	/// <summary>
	/// Point with a required measure value and no Z.
	/// </summary>
	public sealed class ShapePointM : ShapePoint
	{
		#region Fields (1) 

		readonly double _m;

		#endregion Fields 

		#region Constructors (1) 

		public ShapePointM(double x, double y, double m) : base(x, y)
		{
			_m = m;
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets M-value of this measured point.
		/// </summary>
		public double M
		{
			get { return _m; }
		}

		#endregion Properties 
	}

	/// <summary>
	/// Point that carries both Z and a measure.
	/// </summary>
	public sealed class ShapePointZM : ShapePoint
	{
		#region Fields (2) 

		readonly double _z;
		readonly double _m;

		#endregion Fields 

		#region Constructors (1) 

		public ShapePointZM(double x, double y, double z, double m)
			: base(x, y)
		{
			_z = z;
			_m = m;
		}

		#endregion Constructors 

		#region Properties (2) 

		/// <summary>
		/// Gets Z-coordinate of the 3D point.
		/// </summary>
		public double Z
		{
			get { return _z; }
		}

		/// <summary>
		/// Gets M-value of the measured 3D point. 
		/// </summary>
		public double M
		{
			get { return _m; }
		}

		#endregion Properties 
	}
}
