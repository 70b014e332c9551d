/*
 * Builds map projections that turn longitude/latitude points in degrees into projected
 * coordinates, also in degrees. Create picks an implementation from the MapProjection value. Most
 * of them derive from GeographicProjection, whose Transform lazily shifts each longitude by the
 * projection center, clamps both coordinates, then calls the subclass's Translate. Each Translate
 * converts to radians, applies its formula and scales the result back by DegreesInRad. Unlisted
 * projections fall back to a shared instance that returns its input untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class ProjectionTransform
	{
		private const double RadsInDegree = Math.PI / 180;
		private const double DegreesInRad = 180 / Math.PI;

		/// <summary>
		/// Only Wagner3 and Bonne use projectionCenterY; the other projections take only the center
		/// longitude.
		/// </summary>
		public static IMapTransform Create(MapProjection projection, float projectionCenterX, float projectionCenterY)
		{
			switch (projection)
			{
				case MapProjection.Mercator:
					return new MercatorProjection(projectionCenterX);
				case MapProjection.Robinson:
					return new RobinsonProjection(projectionCenterX);
				case MapProjection.Eckert1:
					return new Eckert1(projectionCenterX);
				case MapProjection.Eckert3:
					return new Eckert3(projectionCenterX);
				case MapProjection.Fahey:
					return new Fahey(projectionCenterX);
				case MapProjection.HammerAitoff:
					return new HammerAitoff(projectionCenterX);
				case MapProjection.Wagner3:
					return new Wagner3(projectionCenterX, projectionCenterY);
				case MapProjection.Bonne:
					return new Bonne(projectionCenterX, projectionCenterY);
			}

			// Any value not matched above gets the stateless shared instance.
			return EquirectangularProjection.Instance;
		}

		private sealed class Bonne : GeographicProjection
		{
			/// <summary>
			/// Center latitude in radians; a value within epsilon of zero switches Translate to the
			/// sinusoidal form.
			/// </summary>
			private readonly double _φ0;
			private double _ctgφ0;

			public Bonne(float projectionCenterX, float projectionCenterY) : base(projectionCenterX)
			{
				_φ0 = projectionCenterY * RadsInDegree;
				if (Math.Abs(_φ0) > double.Epsilon)
				{
					// Beyond π/2 in magnitude the cotangent is forced to 0, otherwise it is cot
					// φ0. Near zero this step is skipped and _ctgφ0 stays 0, but Translate never
					// reads it then.
					_ctgφ0 = Math.Abs(_φ0) - Math.PI / 2 > double.Epsilon ? 0 : 1 / Math.Tan(_φ0);
				}
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				//In the special case of the Bonne Projection, where the center of projection is set to 0 degrees
				//latitude, it becomes the sinusoidal projection. 
				if (Math.Abs(_φ0) < double.Epsilon)
				{
					return Sinusoidal(λ, φ);
				}

				// p is cot φ0 + φ0 − φ; at φ = φ0 on the central meridian θ is 0, p is cot φ0 and
				// y comes out 0.
				var p = _ctgφ0 + _φ0 - φ;
				// When p is within epsilon of zero, θ takes p's own value instead of dividing by
				// it.
				var θ = Math.Abs(p) > double.Epsilon ? λ * Math.Cos(φ) / p : p;
				var x = p * Math.Sin(θ);
				var y = _ctgφ0 - p * Math.Cos(θ);
				return new PointF((float)(x * DegreesInRad), (float)(y * DegreesInRad));
			}

			private PointF Sinusoidal(double λ, double φ)
			{
				var x = λ * Math.Cos(φ);
				var y = φ;

				return new PointF((float)(x * DegreesInRad), (float)(y * DegreesInRad));
			}
		}

		private sealed class Eckert1 : GeographicProjection
		{
			public Eckert1(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				var Eckert = Math.Sqrt(0.8488263631567752);
				// The longitude term is scaled by 1 − |φ|/π, e.g. 1 at the equator and 0.5 at φ =
				// π/2, while y is simply proportional to φ.
				var x = Eckert * λ * (1 - Math.Abs(φ) / Math.PI);
				var y = Eckert * φ;

				return new PointF((float) (x * DegreesInRad), (float) (y * DegreesInRad));
			}
		}

		private sealed class Eckert3 : GeographicProjection
		{
			public Eckert3(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				//KF is sqrt(4*pi+pi*pi), x is multipied by 2 and y is multiplied by 4, to work out the formula
				var Eckert = Math.Sqrt(22.43597501544853);

				// With latitude clamped to ±89°, 4φ²/π² stays below 1, so the square root is real;
				// at the equator it is 1, giving x = 4λ/Eckert.
				var x = 2 / Eckert * λ * (1 + Math.Sqrt(1 - 4 * φ * φ / (Math.PI * Math.PI)));
				var y = 4 / Eckert * φ;

				return new PointF((float) (x * DegreesInRad), (float) (y * DegreesInRad));
			}
		}

		/// <summary>
		/// Unlike the other projections it neither shifts nor clamps, returning the same sequence
		/// object it was given.
		/// </summary>
		private sealed class EquirectangularProjection : IMapTransform
		{
			public static readonly EquirectangularProjection Instance = new EquirectangularProjection();
			
			public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
			{
				return points;
			}
		}

		private sealed class Fahey : GeographicProjection
		{
			/// <summary>
			/// Computed once for the type and shared by all instances.
			/// </summary>
			private static readonly double FaheyK = Math.Cos(35.0 * RadsInDegree);

			public Fahey(float projectionCenterX) : base(projectionCenterX)
			{
			}

			/// <summary>
			/// the function returns 0 incase the value is negative
			/// </summary>
			private double Asqrt(double x) => (x > 0) ? Math.Sqrt(x) : 0.0;

			protected override PointF Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				// y first holds tan(φ/2); with latitude limited to ±89° it stays below 1 in
				// magnitude, so the argument to Asqrt is positive.
				var y = Math.Tan(φ / 2);
				var x = λ * FaheyK * Asqrt(1 - y * y);
				y = (1 + FaheyK) * y;

				return new PointF((float) (x * DegreesInRad), (float) (y * DegreesInRad));
			}
		}

		/// <summary>
		/// Base for projections that need the center shift and clamping; subclasses supply
		/// Translate and may override either limit.
		/// </summary>
		private abstract class GeographicProjection : IMapTransform
		{
			private readonly float _projectionCenterX;

			protected GeographicProjection(float projectionCenterX)
			{
				_projectionCenterX = projectionCenterX;
			}

			public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
			{
				// Evaluated lazily through Select, so every enumeration of the result repeats the
				// projection.
				return points.Select(p => Translate(AdjustXLimit(p.X), AdjustYLimit(p.Y)));
			}

			protected abstract PointF Translate(double longtitude, double latitude);

			/// <summary>
			/// Returns min or max when the value falls outside them, otherwise the value itself.
			/// </summary>
			protected static T LimitValue<T>(T value, T min, T max) where T : IComparable<T>
			{
				if (value.CompareTo(min) < 0)
				{
					return min;
				}

				if (value.CompareTo(max) > 0)
				{
					return max;
				}

				return value;
			}

			protected virtual float AdjustXLimit(float x)
			{
				// Recenters longitude before clamping, without wrap-around: with center 30, an x
				// of 200 becomes 170, and −170 becomes −200, which clamps to −180.
				return LimitValue(x - _projectionCenterX, -180f, 180f);
			}

			protected virtual float AdjustYLimit(float y)
			{
				// Latitude is limited to ±89° before Translate sees it.
				return LimitValue(y, -89.0f, 89.0f);
			}
		}

		private sealed class HammerAitoff : GeographicProjection
		{
			public HammerAitoff(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				var y = Math.Sqrt(1 + Math.Cos(φ) * Math.Cos(λ / 2));
				// λ/2 lies within ±90° after clamping, so cos(λ/2) ≥ 0 and the divisor y is at
				// least 1.
				var x = (2 * Math.Cos(φ) * Math.Sin(λ / 2)) / y;
				y = Math.Sin(φ) / y;

				return new PointF((float) (x * DegreesInRad), (float) (y * DegreesInRad));
			}
		}

		private sealed class MercatorProjection : GeographicProjection
		{
			private const float MaxLatitude = 85.05113f;

			public MercatorProjection(float projectionCenterX) : base(projectionCenterX)
			{
			}

			/// <summary>
			/// Clamps raw longitude with no center subtraction, so the center passed to the
			/// constructor does not move this projection.
			/// </summary>
			protected override float AdjustXLimit(float x)
			{
				return LimitValue(x, -180f, 180f);
			}

			protected override float AdjustYLimit(float y)
			{
				// Latitude is clamped to ±MaxLatitude here instead of the base ±89°.
				return LimitValue(y, -MaxLatitude, MaxLatitude);
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				// Longitude passes through unchanged; at latitude 0 the tangent is tan(π/4) = 1
				// and the logarithm gives y = 0.
				var horYpos = (float)(Math.Log(Math.Tan(latitude * RadsInDegree / 2 + Math.PI / 4)) * DegreesInRad);  //new Y = ln( tan (45+1/2lat) )
				return new PointF((float) longtitude, horYpos);
			}
		}

		private sealed class RobinsonProjection : GeographicProjection
		{
			/// <summary>
			/// Rows sit 5° apart: row 1 is the equator, row k is latitude (k − 1)·5° up to row 19
			/// at 90°, and row 0 repeats row 2 with its second column negated. The first column
			/// scales x, the second y.
			/// </summary>
			private static readonly double[][] RobinsonConstants =
				new double[][]
				{
					new double[] { 0.9986, -0.062 },
					new double[] { 1, 0 },
					new double[] { 0.9986, 0.0620 },
					new double[] { 0.9954, 0.1240 },
					new double[] { 0.9900, 0.1860 },
					new double[] { 0.9822, 0.2480 },
					new double[] { 0.9730, 0.3100 },
					new double[] { 0.9600, 0.3720 },
					new double[] { 0.9427, 0.4340 },
					new double[] { 0.9216, 0.4958 },
					new double[] { 0.8962, 0.5571 },
					new double[] { 0.8679, 0.6176 },
					new double[] { 0.8350, 0.6769 },
					new double[] { 0.7986, 0.7346 },
					new double[] { 0.7597, 0.7903 },
					new double[] { 0.7186, 0.8435 },
					new double[] { 0.6732, 0.8936 },
					new double[] { 0.6213, 0.9394 },
					new double[] { 0.5722, 0.9761 },
					new double[] { 0.5322, 1.0000 }
				};

			static RobinsonProjection()
			{
				foreach (var entry in RobinsonConstants)
				{
					// Runs once per type and mutates the shared table in place, before any
					// instance reads it.
					entry[1] *= 1.0144;
				}
			}

			public RobinsonProjection(float projectionCenterX)
				: base(projectionCenterX)
			{
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				var pi = Math.PI;

				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				// i measures |latitude| in 5° steps, capped at 18; j takes its whole part and i
				// then keeps only the fraction.
				var i = Math.Min(18, (Math.Abs(φ) * 36 / pi));
				var j = (int)Math.Floor(i);
				i = i - j;

				// Rows j, j+1 and j+2 surround the target latitude, the middle one lying at j·5°.
				// With latitude clamped to ±89°, j is at most 17, so the last lookup stays within
				// row 19.
				var entry1 = RobinsonConstants[j];
				var x0 = entry1[0];
				var y0 = entry1[1];

				var entry2 = RobinsonConstants[++j];
				var x1 = entry2[0];
				var y1 = entry2[1];

				var entry3 = RobinsonConstants[Math.Min(19, ++j)];
				var x2 = entry3[0];
				var y2 = entry3[1];

				// Quadratic interpolation through the three rows, evaluated at offset i from the
				// middle one. For latitude 12.5°, j = 2 and i = 0.5, which uses the 5°, 10° and
				// 15° rows centred on 10°. The sign of φ picks the hemisphere; at φ = 0 the middle
				// row's second column is 0, so y is 0.
				return new PointF(
					(float) (λ * (x1 + i * (x2 - x0) / 2.0 + i * i * (x2 - 2.0 * x1 + x0) / 2.0) * DegreesInRad),
					(float) ((φ > 0 ? pi : -pi) / 2.0 *
					         (y1 + i * (y2 - y0) / 2.0 + i * i * (y2 - 2.0 * y1 + y0) / 2.0) *
					         DegreesInRad));
			}
		}

		private sealed class Wagner3 : GeographicProjection
		{
			private double _φ0;

			public Wagner3(float projectionCenterX, float projectionCenterY) : base(projectionCenterX)
			{
				_φ0 = projectionCenterY * RadsInDegree;
			}

			protected override PointF Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;
				// x is scaled by cos φ0 / cos(2φ0/3), which is 1 when the center latitude is 0; y
				// is the latitude unchanged.
				var x = Math.Cos(_φ0) / Math.Cos(2.0 * _φ0 / 3.0) * λ * Math.Cos(2.0 * φ / 3.0);
				var y = φ;

				return new PointF((float) (x * DegreesInRad), (float) (y * DegreesInRad));
			}
		}
	}
}
