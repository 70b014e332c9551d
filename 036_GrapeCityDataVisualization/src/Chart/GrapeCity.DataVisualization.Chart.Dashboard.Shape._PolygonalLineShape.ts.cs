/*
 * Holds a center, a radius, a list of angles and a stroke width as fixed data for a polygonal
 * line. Its hit tests always return false, so the shape never reports containing or intersecting
 * anything. Equality and cloning work on these stored values.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	/** @internal */
	public class _PolygonalLineShape : _BaseShape, IPolygonalLineShape
	{
		private readonly IPoint _center;
		/** @internal */
		public IPoint center
		{
			get => this._center;
		}

		private readonly double _radius;
		/** @internal */
		public double radius
		{
			get => this._radius;
		}

		private readonly List<double> _angles;
		/** @internal */
		public List<double> angles
		{
			get => this._angles;
		}

		private readonly double _strokeWidth;
		/// <summary>
		/// width is a deprecated alias that returns the same stored value as strokeWidth.
		/// </summary>
		[Obsolete("The \"IPolygonalLineShape.width\" has been deprecated; please use \"strokeWidth\" instead.")]
		public double width
		{
			get => this._strokeWidth;
		}

		public double strokeWidth
		{
			get => this._strokeWidth;
		}

		/** @internal */
		public _PolygonalLineShape(IPoint center, double radius, List<double> angles, double strokeWidth)
		{
			this._center = center;
			this._radius = radius;
			this._angles = angles;
			this._strokeWidth = strokeWidth;
		}

		/** @internal */
		public override bool _contains(IPoint point)
		{
			// Both hit tests return false whatever the input.
			return false;
		}

		/** @internal */
		public override bool _intersectsWith(IShape other)
		{
			return false;
		}

		/** @internal */
		public override string type
		{
			get => "polygonalLine";
		}

		/** @internal */
		public override IQueryInterface queryInterface(string name)
		{
			if (name == _Constants.IPolygonalLineShapeName)
			{
				return this as IPolygonalLineShape;
			}

			return base.queryInterface(name);
		}

		/** @internal */
		public override bool equalsWith(IShape other)
		{
			if (other == null)
			{
				return false;
			}

			if (this == other)
			{
				return true;
			}

			if (other is _PolygonalLineShape)
			{
				var shape1 = other as _PolygonalLineShape; // otherPolygonalLine
				// The angles list is compared by reference, so two shapes with equal but separate
				// lists are not equal.
				if (shape1.center.equalsWith(this.center) &&
					shape1.radius == this.radius &&
					shape1.angles == this.angles &&
					shape1.strokeWidth == this.strokeWidth
				)
				{
					return true;
				}
			}

			return false;
		}

		/** @internal */
		public override IShape clone()
		{
			// The clone shares the same center and angles list objects with this shape.
			return new _PolygonalLineShape(this.center, this.radius, this.angles, this.strokeWidth);
		}
	}
}
