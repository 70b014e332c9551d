/*
 * Builds map transforms that turn longitude/latitude points into plane coordinates, and chains
 * them with offsets. Create picks a projection from the enum value and falls back to a
 * pass-through for any other value. The geographic projections share one pipeline: the base class
 * shifts and clamps each point, then a subclass formula converts degrees to radians and scales its
 * result back to degree-sized units. Transforms are lazy LINQ sequences, so work runs only when
 * the caller enumerates. The extension methods compose transforms so that points flow through the
 * first transform before the next.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	/// <summary>
	/// Implements projections that preserve some characteristic useful for a particular purpose and introduce various distortions.
	/// </summary>
	/// <remarks>
	/// https://en.wikipedia.org/wiki/List_of_map_projections
	/// </remarks>
	internal static class ProjectionTransform
	{
		/// <summary>
		/// Most projections use only the centre longitude; Wagner3 and Bonne also receive
		/// projectionCenterY, which they convert to radians and store as _φ0.
		/// </summary>
		public static IMapTransform Create(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection projection, float projectionCenterX, float projectionCenterY)
		{
			switch (projection)
			{
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Mercator:
					return new MercatorProjection(projectionCenterX);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Robinson:
					return new RobinsonProjection(projectionCenterX);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Eckert1:
					return new Eckert1(projectionCenterX);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Eckert3:
					return new Eckert3(projectionCenterX);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Fahey:
					return new Fahey(projectionCenterX);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.HammerAitoff:
					return new HammerAitoff(projectionCenterX);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Wagner3:
					return new Wagner3(projectionCenterX, projectionCenterY);

				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapProjection.Bonne:
					return new Bonne(projectionCenterX, projectionCenterY);

				default:
					// Enum values without a case, including any added later, get the shared
					// pass-through instance rather than an exception.
					return EquirectangularProjection.Instance;
			}
		}

		#region Perfect Projection
		/// <summary>
		/// Returns the input sequence itself, so coordinates reach the output unchanged and without
		/// clamping or centring.
		/// </summary>
		private class EquirectangularProjection : IMapTransform
		{
			public static readonly EquirectangularProjection Instance = new EquirectangularProjection();

			#region Implementation of IMapTransform

			public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx> Transform(System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx> points)
			{
				return points;
			}
			#endregion
		}
		#endregion

		#region Mercator Projection
		private class MercatorProjection : GeographicProjection
		{
			/// <summary>
			/// Mercator's Y grows without bound toward the poles, so latitude is clamped to this
			/// tighter bound instead of the base ±89.
			/// </summary>
			private const float MaxLatitude = 85.051129f;
			/// <summary>
			/// Unlike the base version, this does not subtract the projection centre, so the centre
			/// longitude passed to the constructor has no effect on Mercator output.
			/// </summary>
			protected override float AdjustXLimit(float x)
			{
				return LimitValue(x, -180, 180);
			}

			protected override float AdjustYLimit(float y)
			{
				return LimitValue(y, -MaxLatitude, MaxLatitude);
			}

			public MercatorProjection(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var φ = latitude * RadsInDegree;
				// At latitude 0, tan(π/4) is 1 and its log is 0, so y is 0; Y is converted back to
				// degree units while X stays the raw longitude.
				var y = System.Math.Log(System.Math.Tan(φ / 2 + System.Math.PI / 4)) * DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)longtitude, (float)y);
			}
		}
		#endregion

		#region Robinson Projection
		private class RobinsonProjection : GeographicProjection
		{
			/// <summary>
			/// Rows are {x factor, y factor} in 5-degree latitude steps. Row 1 is the equator, and
			/// row 0 mirrors row 2 with a negated Y so that interpolation at low latitudes has a
			/// neighbour on both sides.
			/// </summary>
			private static readonly double[][] RobinsonConstants;

			static RobinsonProjection()
			{
				RobinsonConstants = new[]
										{
											 new[] {0.9986, -0.062},
											 new[] {1.0, 0.0},
											 new[] {0.9986, 0.062},
											 new[] {0.9954, 0.124},
											 new[] {0.99, 0.186},
											 new[] {0.9822, 0.248},
											 new[] {0.973, 0.31},
											 new[] {0.96, 0.372},
											 new[] {0.9427, 0.434},
											 new[] {0.9216, 0.4958},
											 new[] {0.8962, 0.5571},
											 new[] {0.8679, 0.6176},
											 new[] {0.835, 0.6769},
											 new[] {0.7986, 0.7346},
											 new[] {0.7597, 0.7903},
											 new[] {0.7186, 0.8435},
											 new[] {0.6732, 0.8936},
											 new[] {0.6213, 0.9394},
											 new[] {0.5722, 0.9761},
											 new[] {0.5322, 1.0}
								};

				// The static constructor runs once per type, so the Y column is scaled in place a
				// single time rather than on every Translate call.
				foreach (var xy in RobinsonConstants)
					xy[1] *= 1.0144; // multiply Y
			}

			public RobinsonProjection(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var pi = System.Math.PI;
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				// p counts 5-degree bands from the equator: latitude 12.5° gives p = 2.5, i = 2
				// and d = 0.5, so rows 2, 3 and 4 are used. Min(18, …) keeps i + 1 within the
				// 20-row table.
				var p = System.Math.Min(18, System.Math.Abs(φ) * 36.0 / pi);
				var i = (int)System.Math.Floor(p);
				var d = p - i;
				int c;

				double x_A, y_A;
				var row = RobinsonConstants[i];
				x_A = row[0]; y_A = row[1];
				row = RobinsonConstants[++i];
				var x_B = row[0]; var y_B = row[1];
				// At p = 18, i reaches 20 here, so c is capped at 19 and rows B and C are both the
				// last row.
				c = System.Math.Min(19, ++i);
				row = RobinsonConstants[c];
				var x_C = row[0]; var y_C = row[1];

				// Quadratic (Stirling-style) interpolation centred on row B with fraction d. At d
				// = 0 it reduces to the row B value, e.g. x = λ at the equator.
				var x = λ * (x_B + d * (x_C - x_A) / 2.0 + d * d * (x_C - 2.0 * x_B + x_A) / 2.0);
				// The table is indexed by |φ|, so the hemisphere sign is restored from latitude.
				// At latitude 0, y_B is 0 and d is 0, so y is 0 despite the negative branch.
				var y = (latitude > 0 ? pi : -pi) / 2.0 * (y_B + d * (y_C - y_A) / 2.0 + d * d * (y_C - 2.0 * y_B + y_A) / 2.0);

				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Projection Eckert1
		private class Eckert1 : GeographicProjection
		{
			public Eckert1(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;
				// k is about 0.921 and is recomputed on every call; it scales both axes, and the
				// (1 − |φ|/π) factor narrows X toward the poles.
				var k = System.Math.Sqrt(8.0 / (3.0 * System.Math.PI));
				var x = k * λ * (1.0 - System.Math.Abs(φ) / System.Math.PI);
				var y = k * φ;
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Projection Eckert3
		private class Eckert3 : GeographicProjection
		{
			public Eckert3(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;
				var k = System.Math.Sqrt(System.Math.PI * (4 + System.Math.PI));
				// Because latitude is clamped to ±89°, 4φ²/π² stays below 1 and the square root is
				// always real.
				var x = 2.0 / k * λ * (1 + System.Math.Sqrt(1 - 4 * φ * φ / (System.Math.PI * System.Math.PI)));
				var y = 4 / k * φ;
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Fahey
		private class Fahey : GeographicProjection
		{
			/// <summary>
			/// The cosine of 35 degrees is computed once and used in both the X and Y formulas.
			/// </summary>
			private static readonly double FaheyK = System.Math.Cos(35 * RadsInDegree);

			public Fahey(float projectionCenterX) : base(projectionCenterX)
			{
			}

			/// <summary>
			/// Returns 0 for zero, negative and NaN input, because !(x &gt; 0) is true for each of
			/// these, so Sqrt never yields NaN here.
			/// </summary>
			private double Asqrt(double x)
			{
				if (!(x > 0)) return 0;
				return System.Math.Sqrt(x);
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;
				var t = System.Math.Tan(φ / 2.0);
				var x = λ * FaheyK * Asqrt(1.0 - t * t);
				var y = (1.0 + FaheyK) * t;
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Projection Hammer-Aitoff
		private class HammerAitoff : GeographicProjection
		{
			public HammerAitoff(float projectionCenterX) : base(projectionCenterX)
			{
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;
				// With longitude clamped to ±180, λ/2 lies within ±π/2, so cos(λ/2) ≥ 0 and k ≥ 1;
				// the divisions below therefore never divide by zero.
				var k = System.Math.Sqrt(1.0 + System.Math.Cos(φ) * System.Math.Cos(λ / 2.0));
				var x = 2.0 * System.Math.Cos(φ) * System.Math.Sin(λ / 2.0) / k;
				var y = System.Math.Sin(φ) / k;
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Projection Wagner3
		private class Wagner3 : GeographicProjection
		{
			private double _φ0;

			public Wagner3(float projectionCenterX, float projectionCenterY) : base(projectionCenterX)
			{
				_φ0 = projectionCenterY * RadsInDegree;
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;
				// k depends only on _φ0: with _φ0 = 0 it is 1, so x becomes λ·cos(2φ/3).
				var k = System.Math.Cos(_φ0) / System.Math.Cos(2 * _φ0 / 3);
				var x = k * λ * System.Math.Cos(2 * φ / 3);
				var y = φ;
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Projection Bonne
		private class Bonne : GeographicProjection
		{
			private double _φ0;
			private double _ctgφ0;

			public Bonne(float projectionCenterX, float projectionCenterY) : base(projectionCenterX)
			{
				_φ0 = projectionCenterY * RadsInDegree;
				// When _φ0 is zero, _ctgφ0 keeps its default 0 and Translate takes the sinusoidal
				// path instead.
				if (System.Math.Abs(_φ0) > double.Epsilon)
				{
					// If |_φ0| exceeds π/2 by more than epsilon, the cotangent is set to 0;
					// otherwise it is 1/tan(_φ0), e.g. _φ0 = 45° gives 1.
					_ctgφ0 = System.Math.Abs(_φ0) - System.Math.PI / 2 > double.Epsilon ? 0 : 1 / System.Math.Tan(_φ0);
				}
			}

			protected override GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude)
			{
				var λ = longtitude * RadsInDegree;
				var φ = latitude * RadsInDegree;

				// Zero centre latitude makes the cone degenerate, so the sinusoidal formula is
				// used directly.
				if (System.Math.Abs(_φ0) < double.Epsilon)
					return Sinusoidal(λ, φ);

				// ρ is the distance from the apex: at φ = _φ0 it equals _ctgφ0.
				var ρ = _ctgφ0 + _φ0 - φ;

				// When ρ is effectively zero, E becomes ρ itself, which avoids dividing by zero
				// and leaves x and y near 0 and _ctgφ0.
				var E = System.Math.Abs(ρ) > double.Epsilon ? λ * System.Math.Cos(φ) / ρ : ρ;

				var x = ρ * System.Math.Sin(E);
				var y = _ctgφ0 - ρ * System.Math.Cos(E);
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}

			/// <summary>
			/// Equal-area sinusoidal mapping: x shrinks with cos φ and y is the latitude itself,
			/// both returned in degree units.
			/// </summary>
			private GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Sinusoidal(double λ, double φ)
			{
				var x = λ * System.Math.Cos(φ);
				var y = φ;
				x *= DegreesInRad;
				y *= DegreesInRad;
				return new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx((float)x, (float)y);
			}
		}
		#endregion

		#region Base GeographicProjection
		/// <summary>
		/// Shared pipeline for the geographic projections: Transform adjusts X, then Y, then calls
		/// Translate, and subclasses may override either adjustment.
		/// </summary>
		private abstract class GeographicProjection : IMapTransform
		{
			private readonly float _projectionCenterX;

			protected GeographicProjection(float projectionCenterX)
			{
				_projectionCenterX = projectionCenterX;
			}

			public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx> Transform(System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx> points)
			{
				// Select is deferred, so clamping and translation run each time the result is
				// enumerated, not when Transform is called.
				return System.Linq.Enumerable.Select(points, p => Translate(AdjustXLimit(p.X), AdjustYLimit(p.Y)));
			}

			protected abstract GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Translate(double longtitude, double latitude);

			/// <summary>
			/// Clamps value to [min, max] with CompareTo; values inside the range are returned
			/// unchanged.
			/// </summary>
			protected static T LimitValue<T>(T value, T min, T max) where T : System.IComparable<T>
			{
				if (value.CompareTo(min) < 0) return min;
				if (value.CompareTo(max) > 0) return max;
				return value;
			}

			protected virtual float AdjustXLimit(float x)
			{
				// Longitude is shifted so the centre maps to 0, then clamped without wrapping:
				// with centre 30, x = 200 gives 170, but x = −170 gives −200, which is clamped to
				// −180.
				return LimitValue(x - _projectionCenterX, -180, 180);
			}

			protected virtual float AdjustYLimit(float y)
			{
				// Keeps latitude one degree off each pole, where several formulas would reach
				// their limits.
				return LimitValue(y, -89, 89);
			}
		}
		#endregion

		/// <summary>
		/// Multiplying degrees by this gives radians, e.g. 180 × π/180 = π; DegreesInRad reverses
		/// it.
		/// </summary>
		private const double RadsInDegree = System.Math.PI / 180; // radians in angle
		private const double DegreesInRad = 180 / System.Math.PI;
	}

	internal static class TransformExtension
	{
		#region Extensions
		/// <summary>
		/// Wraps the point in a one-element array and takes the first result, so it shares the
		/// sequence path of the full transform.
		/// </summary>
		public static GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx Transform(this IMapTransform t, GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx p)
		{
			return System.Linq.Enumerable.First(t.Transform(new[] { p }));
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are transformed, so with curved projections
		/// the result spans those two points and not the whole projected edge.
		/// </summary>
		public static GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx Transform(this IMapTransform t, GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx bounds)
		{
			var values = System.Linq.Enumerable.ToArray(t.Transform(new[]
										{
											new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx(bounds.Left, bounds.Top),
											new GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx(bounds.Right, bounds.Bottom)
										}));

			var first = values[0];
			var last = values[1];

			// Width and height are plain differences, so they come out negative when the transform
			// reverses an axis order.
			return new GrapeCity.QuaveRen.Extensibility.Drawing.RectangleFEx(first.X, first.Y, last.X - first.X, last.Y - first.Y);
		}

		public static IMapTransform Concat(this IMapTransform first, IMapTransform next)
		{
			return new SequentialTransform(first, next);
		}

		/// <summary>
		/// The offset runs before the given transform. Offsets are compared after the cast to
		/// float, and when both are within float.Epsilon of zero the same instance is returned, so
		/// no extra stage is added.
		/// </summary>
		public static IMapTransform PrependOffset(this IMapTransform transform, double offsetX, double offsetY)
		{
			var x = (float)offsetX;
			var y = (float)offsetY;

			if (System.Math.Abs(x) > float.Epsilon || System.Math.Abs(y) > float.Epsilon)
				return Concat(MatrixTransform.Offset(x, y), transform);

			return transform;
		}

		/// <summary>
		/// Same as PrependOffset, but the offset runs after the given transform.
		/// </summary>
		public static IMapTransform AppendOffset(this IMapTransform transform, double offsetX, double offsetY)
		{
			var x = (float)offsetX;
			var y = (float)offsetY;

			if (System.Math.Abs(x) > float.Epsilon || System.Math.Abs(y) > float.Epsilon)
				return Concat(transform, MatrixTransform.Offset(x, y));

			return transform;
		}
		#endregion

		#region Sequential Transform
		/// <summary>
		/// Composes two transforms; since each Transform may be lazy, the whole chain is evaluated
		/// only on enumeration.
		/// </summary>
		private class SequentialTransform : IMapTransform
		{
			private readonly IMapTransform _t1;
			private readonly IMapTransform _t2;

			/// <summary>
			/// Nulls are rejected here, so a bad composition fails when it is built rather than
			/// later, when points are enumerated.
			/// </summary>
			public SequentialTransform(IMapTransform t1, IMapTransform t2)
			{
				if (t1 == null)
					throw new System.ArgumentNullException("t1");
				if (t2 == null)
					throw new System.ArgumentNullException("t2");

				_t1 = t1;
				_t2 = t2;
			}

			public System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx> Transform(System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.Extensibility.Drawing.PointFEx> points)
			{
				// Order matters: points pass through _t1 first, and its output feeds _t2.
				return _t2.Transform(_t1.Transform(points));
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents an identified region with linked action.
	/// </summary>
	internal sealed class InteractiveArea
	{
		/// <summary>
		/// Arguments are stored as given with no null checks; the private setters keep the values
		/// fixed for callers outside the class.
		/// </summary>
		public InteractiveArea(string id, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction action, GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx region)
		{
			Id = id;
			Action = action;
			Path = region;
		}

		public string Id { get; private set; }

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction Action { get; private set; }

		public GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IPathEx Path { get; private set; }
	}
}
