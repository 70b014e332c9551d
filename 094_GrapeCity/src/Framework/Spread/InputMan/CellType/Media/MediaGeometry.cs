using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;


#pragma warning disable CS1591

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
	#region Geometry

	#region class Geometry
	[System.ComponentModel.TypeConverterAttribute(typeof(GeometryConveter))]
	internal abstract class Geometry : ICloneable
	{
		/// <summary>
		/// Null means no transform was set. The getter then reports Transform.Identity, and a clone
		/// keeps the null.
		/// </summary>
		private Transform _transform;

		public Geometry()
		{
		}

		public Geometry(Transform transform)
		{
			_transform = transform;
		}

		public Transform Transform
		{
			get { return _transform != null ? _transform : GrapeCity.Framework.Spread.InputMan.CellType.Media.Transform.Identity; }
			set { _transform = value; }
		}

		object ICloneable.Clone()
		{
			// Only the transform is cloned separately. Any other reference field added later would
			// be shared between the copy and the original.
			Geometry copy = (Geometry)MemberwiseClone();

			// If we have a Transform, clone the value so that the new Geometry gets
			// its own copy which won't be affected by changes in the original
			if (_transform != null)
				copy._transform = _transform.Clone();

			return copy;
		}

		public Geometry Clone()
		{
			// Goes through ICloneable.Clone so every subclass gets the separate transform copy.
			return (Geometry)((ICloneable)this).Clone();
		}

		/// <summary>
		/// Bounds is computed from the shape and is hidden from the property grid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public abstract RectangleD Bounds
		{
			get;
		}

		[System.ComponentModel.Browsable(false)]
		public abstract bool IsClosed
		{
			get;
		}
		public override string ToString()
		{
			return this.GetType().Name;
		}
	}
	#endregion

	#region class RectangleGeometry
	internal sealed class RectangleGeometry : Geometry
	{
		private RectangleD _rectangle;

		public RectangleGeometry(RectangleD rectangle)
			: this(rectangle, null)
		{
		}

		public RectangleGeometry(RectangleD rectangle, Transform transform)
			: base(transform)
		{
			_rectangle = rectangle;
		}

		public RectangleD Rectangle
		{
			get { return _rectangle; }
			set { _rectangle = value; }
		}

		#region Geometry methods

		public override RectangleD Bounds
		{
			// Returns the bounds after the transform is applied, not the raw Rectangle. With no
			// transform set, Identity is used.
			get { return Transform.TransformBounds(Transform, Rectangle); }
		}

		public override bool IsClosed
		{
			get { return true; }
		}
		#endregion

		public RectangleGeometry(double x, double y, double width, double height)
			: this(x, y, width, height, null)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="RectangleGeometry"/> with
		/// the specified position, size, and transform.
		/// </summary>
		public RectangleGeometry(double x, double y, double width, double height, Transform transform)
			: base(transform)
		{
			_rectangle = new RectangleD(new PointD(x, y), new SizeD(width, height));
		}

		#region Public Methods

		/// <summary>
		/// Creates a modifiable clone (deep copy) of this Geometry object.
		/// </summary>
		public new RectangleGeometry Clone()
		{
			return (RectangleGeometry)((ICloneable)this).Clone();
		}

		#endregion
	}
	#endregion

	#region class   RoundRectangleGeometry
	internal sealed class RoundRectangleGeometry : Geometry
	{
		private double _radiusX;
		private double _radiusY;
		private RectangleD _rectangle;

		public RoundRectangleGeometry(RectangleD rectangle, double radiusX, double radiusY)
			: this(rectangle, radiusX, radiusY, null)
		{
		}

		/// <summary>
		/// Creates a rounded rectangle geometry.
		/// </summary>
		public RoundRectangleGeometry(RectangleD rectangle, double radiusX, double radiusY, Transform transform)
			: base(transform)
		{
			_rectangle = rectangle;
			_radiusX = radiusX;
			_radiusY = radiusY;
		}
		#region Public Properties

		/// <summary>
		/// Gets or sets the x-radius of the ellipse that makes the four rounded corners of the rectangle.
		/// </summary>
		public double RadiusX
		{
			get { return _radiusX; }
			set { _radiusX = value; }
		}

		/// <summary>
		/// Gets or sets the y-radius of the ellipse that makes the four rounded corners of the rectangle.
		/// </summary>
		public double RadiusY
		{
			get { return _radiusY; }
			set { _radiusY = value; }
		}
		public RectangleD Rectangle
		{
			get { return _rectangle; }
			set { _rectangle = value; }
		}

		#region Geometry methods

		public override RectangleD Bounds
		{
			// The corner radii play no part here. The bounds match those of a plain rectangle with
			// the same Rectangle and transform.
			get { return Transform.TransformBounds(Transform, Rectangle); }
		}

		public override bool IsClosed
		{
			get { return true; }
		}
		#endregion
		#endregion
		#region Constructors
		/// <summary>
		/// Creates a new instance of <see cref="RoundRectangleGeometry"/> with
		/// the specified position, size, and radii.
		/// </summary>
		public RoundRectangleGeometry(double x, double y, double width, double height, double radiusX, double radiusY)
			: this(x, y, width, height, radiusX, radiusY, null)
		{
		}
		/// <summary>
		/// Creates a rounded rectangle geometry.
		/// </summary>
		public RoundRectangleGeometry(double x, double y, double width, double height, double radiusX, double radiusY, Transform transform)
			: base(transform)
		{
			_rectangle = new RectangleD(new PointD(x, y), new SizeD(width, height));
			_radiusX = radiusX;
			_radiusY = radiusY;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a modifiable clone (deep copy) of this Geometry object.
		/// </summary>
		public new RoundRectangleGeometry Clone()
		{
			// Typed wrapper over ICloneable.Clone, so the transform is copied as in the base
			// class.
			return (RoundRectangleGeometry)((ICloneable)this).Clone();
		}

		#endregion
	}
	#endregion

	#endregion
}
