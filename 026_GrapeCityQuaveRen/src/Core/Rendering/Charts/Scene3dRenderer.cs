/*
 * Draws chart shapes in a rotated and projected 3D box. Each shape is given in 2D coordinates on a
 * current plane. RebuildTransform builds the rotation, projection and fit-to-output matrices.
 * SetPlane then combines the plane matrix with them into an affine matrix. That matrix serves
 * identical and orthogonal projection, while perspective projection sends every point through
 * world space. Fills can be shaded by a directional light ratio: an infinite light gives one power
 * per plane, and a finite light gives one power per sampled point, turned into gradient fills.
 * Cylinder shapes are held back and drawn last by a sector renderer. It splits each wall at its
 * silhouette angles and paints the hidden lids, back walls, front walls and visible lids, in that
 * order. All transforms live in one struct that is pushed onto and popped from the base state
 * stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using TextMeasure = GrapeCity.QuaveRen.Core.Rendering.Charts.TextMeasurement2;
	/// <summary>
	/// Projected device that turns plane coordinates into device coordinates and forwards every
	/// primitive to the wrapped PrimitiveRenderer canvas.
	/// </summary>
	internal sealed class Scene3dRenderer : ProjectedDeviceBase
	{
		/// <summary>
		/// These delegate types let the lighting helpers receive the plain drawing routine and the
		/// lightmap routine as parameters. DrawLitPolygon, DrawLitPolarPolygon and DrawLitSector
		/// decide from the light source and the fill style which of them to call and in which
		/// order.
		/// </summary>
		private delegate void PolygonDrawer2(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF[] polygon);
		private delegate void ColoredPolygonDrawer(PointF[] polygon, Color[] colors);
		private delegate void PolarPolygonDrawer2(StrokeStyle lineStyle, Backdrop2 fillStyle, PolarPolygon2 polygon);
		private delegate void PolarLightmapDrawer(Backdrop2 fillStyle, PolarPolygon2 polygon);
		private delegate void SectorDrawer2(StrokeStyle lineStyle, Backdrop2 fillStyle, SectorGeometry sector);

		/// <summary>
		/// All transforms are kept in one value type so that SaveState and RestoreState can push
		/// and pop them as a single item. This keeps them consistent with each other after a nested
		/// plane change.
		/// </summary>
		private struct DeviceState
		{
			/// <summary>
			/// Observer position in world space, computed at the end of RebuildTransform and
			/// returned by GetObserverPointCore.
			/// </summary>
			public Vector3d Observer;
			/// <summary>
			/// Maps plane coordinates (x, y, 0, 1), used as a row vector, to origin + x·ortX +
			/// y·ortY in world space; SetPlane rebuilds it.
			/// </summary>
			public Matrix3d Planificator;
			/// <summary>
			/// Rotation about the centre of the input box, then the z mirror, then the projection
			/// chosen by Projection.
			/// </summary>
			public Matrix3d Transform3d;
			/// <summary>
			/// Uniform scale into the output region, centring along the slack axis, and the Y flip
			/// to device coordinates.
			/// </summary>
			public Matrix3d Transform2d;
			/// <summary>
			/// Product of Transform3d and Transform2d, so a world point becomes a device point in
			/// one multiplication.
			/// </summary>
			public Matrix3d Transform3dFull;
			/// <summary>
			/// Affine 2D part of PlaneTransform * Transform3dFull. It is exact for the identical
			/// and orthogonal projections and is used directly by TransformPoints and
			/// GetFillTransform in those cases.
			/// </summary>
			public Matrix3x2 TransformGdi;
		}

		private DeviceState _state;

		/// <summary>
		/// Eye position before projection, set by RebuildTransform; a large fixed Z is used when
		/// there is no perspective.
		/// </summary>
		private Vector3d _eyePoint = Vector3d.Zero;

		private PrimitiveRenderer _canvas;

		/// <summary>
		/// Receives hit areas from Render; while it is null, Render records nothing.
		/// </summary>
		private ShapeCollection _areaCollector;

		private Scene3dRenderer()
		{

		}

		public Scene3dRenderer(PrimitiveRenderer canvas)
		{
			_canvas = canvas;
		}

		/// <summary>
		/// Source of light power values in the 0..1 range that the colour helpers below turn into
		/// tinted or masking colours. Subclasses give one power for a whole plane (infinite light)
		/// or one power per point (finite light).
		/// </summary>
		private abstract class LightCalculator2
		{
			public abstract float GetInfiniteLightPower();

			public abstract float GetFiniteLightPower(PointF point);

			/// <summary>
			/// Returns 1 + ratio·(cos − 1), with the scalar product clamped at 0 for surfaces
			/// turned away from the light. For example, ratio 0.6 and cos 0.5 give 0.7, and any
			/// back-facing surface gives 0.4. Ratio 0 always yields 1, so lighting has no effect.
			/// </summary>
			public static float GetLightPower(Vector3d v, Vector3d normal, float directionalLightRatio)
			{
				float cos = normal * v;
				if (cos < 0)
				{
					cos = 0;
				}

				return 1 + (directionalLightRatio * (cos - 1));
			}

			/// <summary>
			/// Black with alpha 256·(1 − power), capped at 255. Power 0.7 gives alpha 76 and power
			/// 1 gives a fully transparent mask. NaN is treated as 0 and so gives an opaque black
			/// mask.
			/// </summary>
			public static Color GetLightMaskingColor(float lightPower)
			{
				if (Single.IsNaN(lightPower))
				{
					lightPower = 0;
				}

				return Color.FromArgb(Math.Min((int)(256 * (1 - lightPower)), 255), Color.Black);
			}

			/// <summary>
			/// Scales the RGB channels by the light power and keeps alpha. For example, light 0.5
			/// on (200, 100, 50) gives (100, 50, 25). NaN is treated as 0 and gives black with the
			/// original alpha.
			/// </summary>
			public static Color GetSpotlitColor(Color color, float light)
			{
				if (Single.IsNaN(light))
				{
					light = 0;
				}

				return Color.FromArgb(
					color.A,
					(int)(light * color.R),
					(int)(light * color.G),
					(int)(light * color.B));
			}
		}

		/// <summary>
		/// ComputeBounds uses AxisX together with ViewNormal to set a plane whose Y axis points
		/// along negative Z.
		/// </summary>
		internal static readonly Vector3d AxisX = new Vector3d(1, 0, 0);
		internal static readonly Vector3d ViewNormal = new Vector3d(0, 0, -1);

		/// <summary>
		/// Eye distance used when there is no perspective or the perspective ratio is zero, so the
		/// observer sits practically at infinity.
		/// </summary>
		const float FarObserverDistance = 100000f;
		/// <summary>
		/// Number of samples taken along an arc for finite-light shading of sectors and of cylinder
		/// or cone walls.
		/// </summary>
		private const int ArcSegmentCount = 10;
		internal const float DefaultScale = 1f;

		internal ShapeCollection AreaCollector
		{
			get
			{
				return _areaCollector;
			}
			set
			{
				_areaCollector = value;
			}
		}


		/// <summary>
		/// Light calculator for a flat plane given by an origin and two in-plane axes; the plane's
		/// 2D points are mapped into world space to find the light vector.
		/// </summary>
		private class PlaneLightCalculator : LightCalculator2
		{
			private Vector3d _axisX;
			private Vector3d _axisY;
			private Vector3d _normal;
			private float _directionalLightRatio;
			private bool _isInfinite;
			private Vector3d _lightOffset;
			private float _infinitePower;

			private PlaneLightCalculator()
			{

			}

			/// <summary>
			/// The normal is ortX ^ ortY scaled to unit length and negated in a left-handed world.
			/// The infinite-light power does not depend on the point, so it is computed once here.
			/// The light offset is taken relative to the plane origin.
			/// </summary>
			public PlaneLightCalculator(Scene3dRenderer device, Vector3d origin, Vector3d ortX, Vector3d ortY)
			{
				_axisX = ortX;
				_axisY = ortY;
				_normal = ortX ^ ortY;
				_normal /= _normal.Length;
				if (device.LeftHandWorld)
				{
					_normal = -_normal;
				}

				_directionalLightRatio = device.DirectionalLightRatio;
				_isInfinite = device.InfiniteLightSource;
				_lightOffset = device.LightSource - origin;

				if (_isInfinite)
				{
					_infinitePower = LightCalculator2.GetLightPower(device.NormalizedLightSource, _normal, _directionalLightRatio);
				}
			}

			public override float GetInfiniteLightPower()
			{
				return _infinitePower;
			}

			/// <summary>
			/// A plane point (x, y) lies at origin + x·axisX + y·axisY. The code subtracts that
			/// displacement from the stored light offset, normalises the result and scores it
			/// against the plane normal.
			/// </summary>
			public override float GetFiniteLightPower(PointF point)
			{
				Vector3d v = _lightOffset - (_axisX * point.X + _axisY * point.Y);
				v /= v.Length;

				return LightCalculator2.GetLightPower(v, _normal, _directionalLightRatio);
			}
		}

		#region Sector drawig

		/// <summary>
		/// One wall of an elliptical cylinder or cone standing on the current plane. The base
		/// ellipse has radii Rx and Ry around Center, the wall rises Height along the plane normal,
		/// and the top ring is TopRadiusFactor times the base. Angles are parametric ellipse angles
		/// in radians.
		/// </summary>
		private sealed class PolarPolygon2
		{
			private PointF _center;
			private float _rx;
			private float _ry;
			private float _height;
			private float _topRadiusFactor;
			private double _startAngle;
			private double _endAngle;
			private object _tag;
			/// <summary>
			/// True for outer walls; inner walls built from InnerBounds set it to false so
			/// GetLightPoints uses the inward normal.
			/// </summary>
			private bool _isOuterNormal = true;

			public PointF Center
			{
				get
				{
					return _center;
				}
			}

			public float Rx
			{
				get
				{
					return _rx;
				}
			}

			public float Ry
			{
				get
				{
					return _ry;
				}
			}

			public float Height
			{
				get
				{
					return _height;
				}
			}

			public float TopRadiusFactor
			{
				get
				{
					return _topRadiusFactor;
				}
			}

			public double StartAngle
			{
				get
				{
					return _startAngle;
				}
			}

			public double EndAngle
			{
				get
				{
					return _endAngle;
				}
			}

			/// <summary>
			/// Never negative, because the constructor stores the end as start plus a non-negative
			/// sweep.
			/// </summary>
			public double SweepAngle
			{
				get
				{
					return _endAngle - _startAngle;
				}
			}

			public object Tag
			{
				get
				{
					return _tag;
				}
				set
				{
					_tag = value;
				}
			}

			public bool IsOuterNormal
			{
				get
				{
					return _isOuterNormal;
				}
				set
				{
					_isOuterNormal = value;
				}
			}

			/// <summary>
			/// The sweep is |end − start| capped at 2π, the start is wrapped into [0, 2π), and the
			/// end is start + sweep. For example, (−π/2, π/2) becomes (3π/2, 5π/2). A range given
			/// backwards still runs forward from its start, so (1, 0) becomes (1, 2).
			/// </summary>
			public PolarPolygon2(PointF center, float Rx, float Ry, float height, float topRadiusFactor, double startAngle, double endAngle, object tag)
			{
				_center = center;
				_rx = Rx;
				_ry = Ry;
				_height = height;
				_topRadiusFactor = topRadiusFactor;
				_tag = tag;

				double angle = Math.Abs(endAngle - startAngle);
				if (angle > Math.PI * 2)
				{
					angle = Math.PI * 2;
				}

				this._startAngle = startAngle;
				_startAngle %= Math.PI * 2;
				if (this._startAngle < 0)
				{
					this._startAngle += Math.PI * 2;
				}

				_endAngle = _startAngle + angle;
			}

			/// <summary>
			/// Uses half the bounds' width and height as the radii; no tag is attached.
			/// </summary>
			public PolarPolygon2(PointF center, RectangleF bounds, float height, float topRadiusFactor, double startAngle, double endAngle)
				: this(center, bounds.Width / 2, bounds.Height / 2, height, topRadiusFactor, startAngle, endAngle, null)
			{
			}

			/// <summary>
			/// Copies the shape and the tag with a new angle range, which goes through the same
			/// wrapping as the main constructor. SplitPolarPolygon builds its pieces with it.
			/// </summary>
			public PolarPolygon2(PolarPolygon2 polygon, double startAngle, double endAngle)
				: this(
				polygon._center,
				polygon._rx,
				polygon._ry,
				polygon._height,
				polygon._topRadiusFactor,
				startAngle,
				endAngle,
				polygon._tag)
			{
			}

			/// <summary>
			/// Keeps centre, height, factor and angles but takes new radii from bounds; DrawSides
			/// uses it to build the inner wall from InnerBounds.
			/// </summary>
			public PolarPolygon2(PolarPolygon2 polygon, RectangleF bounds)
				: this(polygon._center, bounds, polygon._height, polygon._topRadiusFactor, polygon._startAngle, polygon._endAngle)
			{
			}

			/// <summary>
			/// Finds the two base-ellipse angles where the cylinder's silhouette lines touch the
			/// wall. The coefficients from the combined plane and 3D matrices make the condition
			/// aCoeff·sin φ + bCoeff·cos φ + freeCoeff = 0. Writing this as R·sin(φ ± θ) =
			/// −freeCoeff with θ = asin(bCoeff/R) gives the two roots below. Under orthogonal
			/// projection freeCoeff is 0, so the two angles are exactly π apart.
			/// </summary>
			public static void CalculateSecantAngleCylinder(
				Vector3d center,
				Vector3d top,
				float rx,
				float ry,
				Scene3dRenderer device,
				out double phi1,
				out double phi2)
			{
				var cameraMatrix = device.PlaneTransform;
				var lightMatrix = device.Transform3d2;
				var transformMatrix = cameraMatrix * lightMatrix;

				Vector3d projectedCenter = center * lightMatrix;
				Vector3d projectedTop = top * lightMatrix;

				double a = projectedTop.X - projectedCenter.X;
				double b = projectedTop.Y - projectedCenter.Y;
				double c = transformMatrix.M11;
				double d = transformMatrix.M12;
				double e = transformMatrix.M14;
				double f = transformMatrix.M21;
				double g = transformMatrix.M22;
				double h = transformMatrix.M24;
				double i = transformMatrix.M31;
				double j = transformMatrix.M32;
				double k = transformMatrix.M34;
				double l = transformMatrix.M41;
				double m = transformMatrix.M42;
				double n = transformMatrix.M44;

				double aCoeff;
				double bCoeff;
				double freeCoeff;
				if (device.Projection == ProjectionType.Orthogonal)
				{
					aCoeff = rx * (b * c - a * d);
					bCoeff = ry * (a * g - b * f);
					freeCoeff = 0;
				}
				else
				{
					aCoeff = rx * ((a * (m * e - d * n)) + (b * (c * n - l * e)) + center.Z * ((a * (j * e - d * k)) + (b * (c * k - i * e))));
					bCoeff = ry * ((a * (g * n - m * h)) + (b * (l * h - f * n)) + center.Z * ((a * (g * k - j * h)) + (b * (i * h - f * k))));
					freeCoeff = rx * ry * (a * (g * e - d * h) + b * (c * h - f * e));
				}

				// A near-zero R means the wall is seen end-on along its axis, so no silhouette
				// exists; a half-turn split is returned instead.
				double scaleFactor = Math.Sqrt((aCoeff * aCoeff) + (bCoeff * bCoeff));
				if (scaleFactor <= 0.00001f)
				{
					phi1 = 0;
					phi2 = Math.PI;
					return;
				}

				double startIntersection = Math.Asin(-freeCoeff / scaleFactor);
				double startRectRiseFactor = Math.Asin(bCoeff / scaleFactor);

				// The sign of aCoeff chooses which form of the identity holds. For aCoeff < 0 the
				// second root is shifted by 2π so that it stays above the first.
				if (aCoeff >= 0)
				{
					phi1 = startIntersection - startRectRiseFactor;
					phi2 = Math.PI - startIntersection - startRectRiseFactor;
				}
				else
				{
					phi1 = startRectRiseFactor - startIntersection;
					phi2 = startIntersection + startRectRiseFactor + Math.PI;
				}

				// Radial direction at phi1 in world space. Together with the wall axis it spans
				// the tangent plane at that angle, and its orientation decides which of the two
				// angles opens the back half.
				Vector3d yArrow = device.PlaneAxisX * (float)(rx * Math.Cos(phi1)) + device.PlaneAxisY * (float)(ry * Math.Sin(phi1));
				var zArrow = top - center;

				if (!device.IsPlaneOrientedToObserver(center, yArrow, zArrow))
				{
					double t = phi1;
					phi1 = phi2;
					phi2 = t;

					if (phi2 < phi1)
					{
						phi2 = phi2 + 2 * Math.PI;
					}
				}

				// The modulo keeps the sign, so phi1 ends in (−2π, π). Both angles move together
				// so the span phi2 − phi1 is kept.
				phi1 = phi1 % (2 * Math.PI);

				if (phi1 >= Math.PI)
				{
					phi1 = phi1 - 2 * Math.PI;
					phi2 = phi2 - 2 * Math.PI;
				}
			}

			/// <summary>
			/// Same silhouette equation as for the cylinder, but built from the cone apex rather
			/// than from the axis direction. When either ratio passed to asin leaves [−1, 1], no
			/// tangent lines exist and the whole 0..2π turn is returned. The root order is chosen
			/// by handedness, and no orientation swap follows.
			/// </summary>
			public static void CalculateSecantAngleCone(
				Vector3d center,
				Vector3d top,
				float rx,
				float ry,
				Scene3dRenderer device,
				out double phi1,
				out double phi2)
			{
				var cameraMatrix = device.PlaneTransform;
				var lightMatrix = device.Transform3d2;
				var transformMatrix = cameraMatrix * lightMatrix;

				Vector3d projectedTop = top * lightMatrix;

				double a = projectedTop.X;
				double b = projectedTop.Y;
				double c = transformMatrix.M11;
				double d = transformMatrix.M12;
				double e = transformMatrix.M14;
				double f = transformMatrix.M21;
				double g = transformMatrix.M22;
				double h = transformMatrix.M24;
				double i = transformMatrix.M31;
				double j = transformMatrix.M32;
				double k = transformMatrix.M34;
				double l = transformMatrix.M41;
				double m = transformMatrix.M42;
				double n = transformMatrix.M44;

				double aCoeff;
				double bCoeff;
				double freeCoeff;
				if (device.Projection == ProjectionType.Orthogonal)
				{
					aCoeff = rx * (a * d - b * c - l * d + m * c + center.Z * (j * c - i * d));
					bCoeff = ry * (b * f - a * g + l * g - m * f + center.Z * (i * g - j * f));
					freeCoeff = rx * ry * ((g * c - f * d));
				}
				else
				{
					aCoeff = rx * (a * (d * n - e * m) - b * (c * n - e * l) - l * d + m * c + center.Z * (a * (k * d - j * e) - b * (k * c - i * e) - i * d + j * c));
					bCoeff = ry * (a * (m * h - g * n) - b * (l * h - f * n) + l * g - m * f + center.Z * (a * (j * h - k * g) - b * (i * h - k * f) + i * g - j * f));
					freeCoeff = rx * ry * (g * c - f * d - a * (g * e - h * d) - b * (h * c - f * e));
				}

				double scaleFactor = Math.Sqrt((aCoeff * aCoeff) + (bCoeff * bCoeff));
				if (Math.Abs(freeCoeff / scaleFactor) > 1 || Math.Abs(bCoeff / scaleFactor) > 1)
				{
					phi1 = 0;
					phi2 = 2 * Math.PI;
					return;
				}

				double startIntersection = Math.Asin(-freeCoeff / scaleFactor);
				double startRectRiseFactor = Math.Asin(bCoeff / scaleFactor);

				if (device.LeftHandWorld)
				{
					phi1 = startIntersection - startRectRiseFactor;
					phi2 = Math.PI - startIntersection - startRectRiseFactor;
				}
				else
				{
					phi1 = startRectRiseFactor - startIntersection;
					phi2 = startIntersection + startRectRiseFactor + Math.PI;
				}
			}

			/// <summary>
			/// Compares the on-screen lengths of a base radius and a top radius, with depth
			/// dropped, to decide whether the wall looks like a cylinder, a narrowing cone or a
			/// widening cone. It then delegates to the matching solver.
			/// </summary>
			public void GetSecantAngles(Scene3dRenderer device, out double phi1, out double phi2)
			{
				Vector3d center = device.PlaneOrigin + device.PlaneAxisX * _center.X + device.PlaneAxisY * _center.Y;
				Vector3d boundPoint = center + device.PlaneAxisX * _rx;

				Vector3d top = device.PlaneOrigin + device.PlaneAxisX * _center.X + device.PlaneAxisY * _center.Y + device.PlaneNormal * _height;

				Vector3d topBoundPoint = top + device.PlaneAxisX * _rx * _topRadiusFactor;

				boundPoint = boundPoint * device.Transform3d2 - center * device.Transform3d2;
				topBoundPoint = topBoundPoint * device.Transform3d2 - top * device.Transform3d2;
				boundPoint.Z = 0;
				topBoundPoint.Z = 0;

				float l1 = boundPoint.Length;
				float l2l1 = topBoundPoint.Length / l1;

				// An exact factor of 1 is a straight cylinder. A ratio of exactly 1 with another
				// factor also reaches the cylinder call at the end.
				if (_topRadiusFactor == 1)
				{
					CalculateSecantAngleCylinder(center, top, _rx, _ry, device, out phi1, out phi2);
					return;
				}
				else if (l2l1 < 1)
				{
					// Extends the wall up to its apex. For example, height 10 and factor 0.5 put
					// the apex at 20 above the base.
					float h = _height / (1 - _topRadiusFactor);
					top = device.PlaneOrigin + device.PlaneAxisX * _center.X + device.PlaneAxisY * _center.Y + device.PlaneNormal * h;

					CalculateSecantAngleCone(center, top, _rx, _ry, device, out phi1, out phi2);
					return;
				}
				else if (l2l1 > 1)
				{
					// The top looks larger, so the wall is treated as a cone whose apex lies below
					// the top ring by h·f/(f − 1). Height 10 and factor 2 put it 20 below the top,
					// which is 10 below the base. Handedness is flipped only for this call and
					// then set back.
					float h = _height * _topRadiusFactor / (_topRadiusFactor - 1);
					center = top;
					top = center - device.PlaneNormal * h;

					bool isOut = device.LeftHandWorld;
					device.LeftHandWorld = !device.LeftHandWorld;
					CalculateSecantAngleCone(center, top, _rx, _ry, device, out phi1, out phi2);
					device.LeftHandWorld = isOut;
					return;
				}

				CalculateSecantAngleCylinder(center, top, _rx, _ry, device, out phi1, out phi2);
			}

			/// <summary>
			/// Builds the wall's outline. First comes the base arc on the current plane. Then comes
			/// the top arc on a plane raised by Height, reversed so the outline runs back to its
			/// start. When the factor is 0 or less, the apex point is used instead. Arc control
			/// points are transformed and re-added as Beziers; this is exact for affine maps and
			/// approximate under perspective.
			/// </summary>
			public PathEx ToGraphicsPath(Scene3dRenderer device)
			{
				RectangleF r;
				Matrix3x2 m;
				PathEx g;

				PathEx path = new PathEx();

				//transform the polar coordinates to the cartesian coordinates
				float a00 = 1;
				float a01 = 0;
				float a11 = 1;
				float a10 = 0;

				float tx = _center.X;
				float ty = _center.Y;

				m = new Matrix3x2(a00, a01, a10, a11, tx, ty);

				// AddArc expects the angle of the point on the ellipse, not the parametric angle.
				// Atan2(ry·sin t, rx·cos t) converts one to the other. For example, rx 2, ry 1 and
				// t = π/4 give about 26.6°. The end angle is carried in sweepAngle until the
				// subtraction in the AddArc call.
				double startAngle = Math.Atan2(_ry * Math.Sin(_startAngle), _rx * Math.Cos(_startAngle));
				double sweepAngle = Math.Atan2(_ry * Math.Sin(_endAngle), _rx * Math.Cos(_endAngle));
				while (startAngle < 0)
				{
					startAngle += 2 * Math.PI;
				}

				while (sweepAngle < 0)
				{
					sweepAngle += 2 * Math.PI;
				}

				if (sweepAngle < startAngle)
				{
					sweepAngle += 2 * Math.PI;
				}

				g = new PathEx();
				r = new RectangleF(-_rx, -_ry, 2.0f * _rx, 2.0f * _ry);
				g.AddArc(r.Left, r.Top, r.Width, r.Height, (float)(startAngle * 180 / Math.PI), (float)((sweepAngle - startAngle) * 180 / Math.PI));
				g.Transform(m);
				var pointArr1 = device.TransformPoints(g.PathPoints.ToPoints());
				g = new PathEx();
				PathExtensions.AddBeziers(g, pointArr1);

				path.AddPath(g, false);

				// The raised plane for the top ring is set inside this StateScope block and only
				// affects points transformed within it.
				using (new StateScope(device))
				{
					Vector3d centerV = device.PlaneOrigin;
					Vector3d dxV = device.PlaneAxisX;
					Vector3d dyV = device.PlaneAxisY;
					Vector3d dzV = device.PlaneNormal;

					device.SetPlane(centerV + dzV * _height, dxV, dyV);

					if (_topRadiusFactor > 0)
					{
						float ri = _rx * _topRadiusFactor;
						float riy = _ry * _topRadiusFactor;
						r = new RectangleF(-ri, -riy, 2.0f * ri, 2.0f * riy);

						PathEx g1 = new PathEx();
						g1.AddArc(r.Left, r.Top, r.Width, r.Height, (float)(startAngle * 180 / Math.PI), (float)((sweepAngle - startAngle) * 180 / Math.PI));
						g1.Transform(m);
						var pointArr2 = device.TransformPoints(g1.PathPoints.ToPoints());
						g1 = new PathEx();
						PathExtensions.AddBeziers(g1, pointArr2);

						g1.Reverse();
						path.AddPath(g1, true);
					}
					else
					{
						PointF[] center = new PointF[1];
						center[0] = new PointF(_center.X, _center.Y);
						center = device.TransformPoints(center);
						PathExtensions.AddLines(path, center);
					}
				}

				path.CloseAllFigures();
				return path;
			}
		}

		/// <summary>
		/// Flat ring sector on the current plane, with angles in radians. The outer radii must be
		/// positive or the constructor throws. An inner radius of 0 or less on either axis gives a
		/// pie with no hole.
		/// </summary>
		private struct SectorGeometry
		{
			public PointF center;
			public float innerRx;
			public float innerRy;
			public float outerRx;
			public float outerRy;
			public float startAngle;
			public float sweepAngle;

			public SectorGeometry(PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle)
			{
				if (outerRx <= 0)
				{
					throw new ArgumentOutOfRangeException(nameof(outerRx));
				}

				if (outerRy <= 0)
				{
					throw new ArgumentOutOfRangeException(nameof(outerRy));
				}

				this.center = center;
				this.innerRx = innerRx;
				this.innerRy = innerRy;
				this.outerRx = outerRx;
				this.outerRy = outerRy;
				this.startAngle = startAngle;
				this.sweepAngle = sweepAngle;
			}

			/// <summary>
			/// A sweep of exactly 2π from angle 0 becomes two separate ellipse figures, inner then
			/// outer. Any other range becomes one closed figure: the inner arc forward, a line to
			/// the end of the outer arc, then the outer arc reversed. Without a hole, the centre
			/// point replaces the inner arc. Angles are converted to degrees and passed to AddArc
			/// unchanged.
			/// </summary>
			public PathEx ToGraphicsPath(Scene3dRenderer device)
			{
				float startDegrees = (float)(180f * startAngle / Math.PI);
				float sweepDegrees = (float)(180f * sweepAngle / Math.PI);
				PathEx path = new PathEx();

				Matrix3x2 m = new Matrix3x2(1, 0, 0, 1, center.X, center.Y);
				PointF[] points;

				if (startAngle == 0 && sweepAngle == (float)(2 * Math.PI))
				{
					if (innerRx > 0 && innerRy > 0)
					{
						PathEx innerEllipse = new PathEx();
						innerEllipse.AddEllipse(-innerRx, -innerRy, 2f * innerRx, 2f * innerRy);
						innerEllipse.Transform(m);
						points = device.TransformPoints(innerEllipse.PathPoints.ToPoints());
						innerEllipse = new PathEx();
						PathExtensions.AddBeziers(innerEllipse, points);
						path.AddPath(innerEllipse, true);
					}

					PathEx outerEllipse = new PathEx();
					outerEllipse.AddEllipse(-outerRx, -outerRy, 2f * outerRx, 2f * outerRy);
					outerEllipse.Transform(m);
					points = device.TransformPoints(outerEllipse.PathPoints.ToPoints());
					outerEllipse = new PathEx();
					PathExtensions.AddBeziers(outerEllipse, points);
					outerEllipse.CloseFigure();
					path.AddPath(outerEllipse, true);
					return path;
				}

				PathEx outerArc = new PathEx();
				outerArc.AddArc(-outerRx, -outerRy, 2f * outerRx, 2f * outerRy, startDegrees, sweepDegrees);
				outerArc.Transform(m);
				points = device.TransformPoints(outerArc.PathPoints.ToPoints());
				outerArc = new PathEx();
				PathExtensions.AddBeziers(outerArc, points);
				// Taken before the inner arc overwrites points, so the connecting line can join
				// the inner arc's end to the outer arc's end.
				PointF arcEnd = points[points.Length - 1];

				if (innerRx > 0 && innerRy > 0)
				{
					PathEx innerArc = new PathEx();
					innerArc.AddArc(-innerRx, -innerRy, 2f * innerRx, 2f * innerRy, startDegrees, sweepDegrees);
					innerArc.Transform(m);
					points = device.TransformPoints(innerArc.PathPoints.ToPoints());
					innerArc = new PathEx();
					PathExtensions.AddBeziers(innerArc, points);
					path.AddPath(innerArc, true);
					PathExtensions.AddLineTo(path, arcEnd);
				}
				else
				{
					PointF[] centerPoints = device.TransformPoints(new[] { center });
					PathExtensions.AddLines(path, centerPoints);
				}

				outerArc.Reverse();
				path.AddPath(outerArc, true);
				path.CloseAllFigures();
				return path;
			}
		}

		/// <summary>
		/// Cuts a wall into pieces at its silhouette angles v and w. Pieces in [v, w] go to the
		/// back list and pieces in [w, v + 2π] go to the front list. The walk repeats these windows
		/// up to v + 4π, because wrapped starts can lie below v.
		/// </summary>
		private void SplitPolarPolygon(PolarPolygon2 polygon, ArrayList frontPolarPolygon, ArrayList backPolarPolygon)
		{
			polygon.GetSecantAngles(this, out double v, out double w);

			// A full turn is not cut along its own start. If the silhouette also spans the whole
			// turn, as in the cone fallback, the wall goes to the front list whole. Otherwise the
			// back half [v, w] and the front half [w, v + 2π] are added.
			if (Math.Abs(polygon.SweepAngle - (Math.PI * 2)) < 0.00001f)
			{
				if (Math.Abs(w - v - (Math.PI * 2)) < 0.00001f)
				{
					PolarPolygon2 whole = new PolarPolygon2(polygon, v, w);
					frontPolarPolygon.Add(whole);
					return;
				}

				PolarPolygon2 first = new PolarPolygon2(polygon, v, w);
				PolarPolygon2 second = new PolarPolygon2(polygon, w, v + (Math.PI * 2));
				backPolarPolygon.Add(first);
				frontPolarPolygon.Add(second);
				return;
			}

			// Example: v = −0.5, w = 2.6 and a wall from 1 to 3. The start is not below v. [1,
			// 2.6] goes to the back list, the start moves to 2.6, and [2.6, 3] goes to the front
			// list because it ends before v + 2π ≈ 5.78.
			double startAngle = polygon.StartAngle;
			double endAngle = polygon.EndAngle;

			double checkVal = v;
			if (startAngle < checkVal)
			{
				if (endAngle <= checkVal)
				{
					frontPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, endAngle));
					return;
				}
				else
				{
					frontPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, checkVal));
					startAngle = checkVal;
				}
			}

			checkVal = w;
			if (startAngle < checkVal)
			{
				if (endAngle <= checkVal)
				{
					backPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, endAngle));
					return;
				}
				else
				{
					backPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, checkVal));
					startAngle = checkVal;
				}
			}

			checkVal = v + (Math.PI * 2);
			if (startAngle < checkVal)
			{
				if (endAngle <= checkVal)
				{
					frontPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, endAngle));
					return;
				}
				else
				{
					frontPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, checkVal));
					startAngle = checkVal;
				}
			}

			checkVal = w + (Math.PI * 2);
			if (startAngle < checkVal)
			{
				if (endAngle <= checkVal)
				{
					backPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, endAngle));
					return;
				}
				else
				{
					backPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, checkVal));
					startAngle = checkVal;
				}
			}

			checkVal = v + (Math.PI * 4);
			if (startAngle < checkVal)
			{
				if (endAngle <= checkVal)
				{
					frontPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, endAngle));
				}
				else
				{
					frontPolarPolygon.Add(new PolarPolygon2(polygon, startAngle, checkVal));
				}

				return;
			}

			// Reached only if the start is at or beyond v + 4π.
			throw new NotImplementedException("TransfromPolarPolygon: It's given a wrong angles of the polar polygon!");
		}

		/// <summary>
		/// Returns the matrix that maps a fill's own space onto the device. Without perspective
		/// this is just TransformGdi. With perspective, the fill's NormalizedBounds corners are
		/// projected, and an affine map is fitted to the projected first corner and the two sides
		/// leaving it. Degenerate input returns the default, all-zero matrix.
		/// </summary>
		private Matrix3x2 GetFillTransform(Backdrop2 fillStyle)
		{
			if (fillStyle == null)
			{
				throw new ArgumentNullException(nameof(fillStyle));
			}

			if (Projection != ProjectionType.Perspective)
			{
				return TransformGdi;
			}

			RectangleF bounds = fillStyle.NormalizedBounds;
			PointF location = bounds.Location;
			PointF[] corners = new[] { location,
										new PointF(location.X + bounds.Width, location.Y),
										new PointF(location.X + bounds.Width, location.Y + bounds.Height),
										new PointF(location.X, location.Y + bounds.Height) };
			corners = TransformPoints(corners);

			FloatPoint origin = new FloatPoint(corners[0]);
			FloatPoint side1 = new FloatPoint(corners[1]) - origin;
			FloatPoint diagonal = new FloatPoint(corners[2]) - origin;
			FloatPoint side2 = new FloatPoint(corners[3]) - origin;

			// Cramer's rule writes the projected diagonal as ratio1·side1 + ratio2·side2; det2 is
			// −det1. For an undistorted square both ratios are 1. Each axis keeps whichever is
			// longer, the side or its scaled copy. Diagonal = 1.2·side1 + 0.9·side2 thus stretches
			// side1 and keeps side2.
			float det1 = side1.X * side2.Y - side1.Y * side2.X;
			float det2 = side2.X * side1.Y - side2.Y * side1.X;
			if (det1 == 0 || det2 == 0)
			{
				return default(Matrix3x2);
			}

			float ratio1 = (diagonal.X * side2.Y - diagonal.Y * side2.X) / det1;
			float ratio2 = (diagonal.X * side1.Y - diagonal.Y * side1.X) / det2;
			FloatPoint scaled1 = ratio1 * side1;
			FloatPoint scaled2 = ratio2 * side2;
			FloatPoint axis1 = side1.Length >= scaled1.Length ? side1 : scaled1;
			FloatPoint axis2 = side2.Length >= scaled2.Length ? side2 : scaled2;
			axis1 += origin;
			axis2 += origin;

			// Rows hold the right-top, left-bottom and left-top corners in homogeneous form.
			// Inverting this matrix and multiplying by the target gives the affine map that sends
			// those corners to axis1, axis2 and origin.
			var source = new Matrix3d(new float[] { location.X + bounds.Width, location.Y, 1, 0,
													  location.X, location.Y + bounds.Height, 1, 0,
													  location.X, location.Y, 1, 0,
													  0, 0, 0, 1 });
			var target = new Matrix3d(new float[] { axis1.X, axis1.Y, 1, 0,
													  axis2.X, axis2.Y, 1, 0,
													  origin.X, origin.Y, 1, 0,
													  0, 0, 0, 1 });

			try
			{
				Matrix3d matrix = source.Inverse() * target;
				return new Matrix3x2(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
			}
			catch
			{
				return default(Matrix3x2);
			}
		}

		/// <summary>
		/// Internal so that the static silhouette solvers can combine it with Transform3d2.
		/// </summary>
		internal Matrix3d PlaneTransform
		{
			get
			{
				return _state.Planificator;
			}
			set
			{
				_state.Planificator = value;
			}
		}

		internal Matrix3d Transform3d2
		{
			get
			{
				return _state.Transform3d;
			}
			set
			{
				_state.Transform3d = value;
			}
		}

		private Vector3d Observer
		{
			get
			{
				return _state.Observer;
			}
			set
			{
				_state.Observer = value;
			}
		}

		private Matrix3d Transform2d
		{
			get
			{
				return _state.Transform2d;
			}
			set
			{
				_state.Transform2d = value;
			}
		}

		private Matrix3d Transform3dFull
		{
			get
			{
				return _state.Transform3dFull;
			}
			set
			{
				_state.Transform3dFull = value;
			}
		}

		private Matrix3x2 TransformGdi
		{
			get
			{
				return _state.TransformGdi;
			}
			set
			{
				_state.TransformGdi = value;
			}
		}

		/// <summary>
		/// Draws a thick curve as a ribbon: the curve on the current plane plus a copy shifted by
		/// −normal·width, joined into filled bands. The plane is captured at construction, and each
		/// segment puts it back after drawing.
		/// </summary>
		private sealed class SplineRenderer2
		{
			private Scene3dRenderer _device;
			private Vector3d _origin;
			private Vector3d _axisX;
			private Vector3d _axisY;
			private Vector3d _normal;

			public SplineRenderer2(Scene3dRenderer device)
			{
				_device = device;
				_origin = device.PlaneOrigin;
				_axisX = device.PlaneAxisX;
				_axisY = device.PlaneAxisY;
				_normal = device.PlaneNormal;
			}

			/// <summary>
			/// Draws nothing when both styles are null. Non-solid fills are replaced by a solid
			/// fill in the primary colour. Segments are then painted in the order chosen by
			/// ObserverDepthComparer.
			/// </summary>
			public void DrawSpline3D(StrokeStyle lineStyle, Backdrop2 fillStyle, float tension, float width, PointF[] points2D)
			{
				if (lineStyle == null && fillStyle == null)
				{
					return;
				}

				Backdrop2 fill = fillStyle;
				if (fillStyle != null && fillStyle.EffectiveStyle != BackdropStyle.Solid)
				{
					fill = new Backdrop2(fillStyle.Color);
				}

				ArrayList segments = SplitIntoSegments(points2D, tension);
				segments.Sort(new ObserverDepthComparer(_device));
				foreach (SplineSegment2 segment in segments)
				{
					segment.Draw(_device, lineStyle, fill, width);
				}
			}

			/// <summary>
			/// Flattens the cardinal spline with tolerance 1 and merges consecutive points while
			/// the facing side and the vertical direction stay the same. A new segment starts at
			/// the previous point, so neighbouring segments share an endpoint.
			/// </summary>
			private System.Collections.ArrayList SplitIntoSegments(PointF[] points2D, float tension)
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();

				var path = new PathEx();

				PathExtensions.AddCurve(path, points2D, tension);
				path.Flatten(1f);
				var points = path.PathPoints.ToPoints();

				if (points != null)
				{
					SplineSegment2 segment = new SplineSegment2(this, points[0], points[1]);
					for (int i = 2; i < points.Length; i++)
					{
						if (!segment.Union(points[i]))
						{
							list.Add(segment);
							segment = new SplineSegment2(this, points[i - 1], points[i]);
						}
					}

					list.Add(segment);
				}

				return list;
			}

			/// <summary>
			/// A run of flattened points that all face the same way and all rise or all fall, drawn
			/// as one shaded band.
			/// </summary>
			internal sealed class SplineSegment2
			{
				private enum Direction
				{
					Up,
					Down
				}

				private SplineRenderer2 _renderer;
				private IList<PointF> _points;
				private bool _isFacing;
				private Direction _direction;
				private PointF _lastPoint;
				/// <summary>
				/// First point of the following segment, used for the normal of this segment's last
				/// point; it stays Empty for the final segment.
				/// </summary>
				private PointF _nextPoint;
				private PointF _center;

				public PointF Center
				{
					get
					{
						return _center;
					}
				}

				/// <summary>
				/// Facing is tested with the plane spanned by the curve normal and the first step.
				/// Direction is Up when Y grows or stays the same.
				/// </summary>
				public SplineSegment2(SplineRenderer2 render, PointF x1, PointF x2)
				{
					_renderer = render;

					Vector3d tV1 = new Vector3d(x1.X, x1.Y, render._origin.Z);
					Vector3d tV2 = render._axisX * (x2.X - x1.X) + render._axisY * (x2.Y - x1.Y);

					_isFacing = render._device.IsPlaneOrientedToObserver(tV1, render._normal, tV2);
					_points = new List<PointF>() { x1, x2 };
					_lastPoint = x2;
					_nextPoint = PointF.Empty;

					_center = new PointF((x1.X + x2.X) / 2, (x1.Y + x2.Y) / 2);
					_direction = (x2.Y - x1.Y >= 0) ? Direction.Up : Direction.Down;
				}

				/// <summary>
				/// Rejects the point, and remembers it as the next segment's start, when facing or
				/// direction changes. Otherwise it appends the point and updates Center as a
				/// running mean. For example, a centre of (1, 1) over two points plus (4, 1) gives
				/// ((1·2) + 4)/3 = 2 for X.
				/// </summary>
				public bool Union(PointF xi)
				{
					float x = _lastPoint.X;
					float y = _lastPoint.Y;
					float z = _renderer._origin.Z;

					Vector3d tempVector = new Vector3d(x, y, z);
					Vector3d tV2 = _renderer._axisX * (xi.X - _lastPoint.X) + _renderer._axisY * (xi.Y - _lastPoint.Y);

					bool facing = _renderer._device.IsPlaneOrientedToObserver(tempVector, _renderer._normal, tV2);
					Direction direction = (xi.Y - _lastPoint.Y >= 0) ? Direction.Up : Direction.Down;
					var collection = _points;
					if (_isFacing != facing || _direction != direction)
					{
						_nextPoint = xi;
						return false;
					}

					collection.Add(xi);
					_lastPoint = xi;

					float count = collection.Count;
					_center.X = ((_center.X * (count - 1)) + _lastPoint.X) / count;
					_center.Y = ((_center.Y * (count - 1)) + _lastPoint.Y) / count;

					return true;
				}

				/// <summary>
				/// Unit vector from normal ^ step direction, negated for segments that do not face
				/// the observer, so the lighting normal points toward the viewer's side.
				/// </summary>
				private Vector3d GetSegmentNormal(PointF x1, PointF x2)
				{
					Vector3d tV2 = _renderer._axisX * (x2.X - x1.X) + _renderer._axisY * (x2.Y - x1.Y);
					tV2 /= tV2.Length;
					Vector3d tv21 = _renderer._normal ^ tV2;
					tv21 /= tv21.Length;
					if (_isFacing)
					{
						return tv21;
					}

					return -tv21;
				}

				/// <summary>
				/// One power per point, using the edge to the following point. The last point uses
				/// the edge to _nextPoint, or copies the previous power when no segment follows;
				/// every segment has at least two points.
				/// </summary>
				private float[] GetLightPowers(ProjectedDeviceBase device)
				{
					var parts = _points;
					var partsCount = parts.Count;

					var powerFactors = new float[partsCount];
					for (int i = 0; i < partsCount; i++)
					{
						var pt0 = parts[i];
						var pt1 = i + 1 < partsCount ? parts[i + 1] : _nextPoint;

						if (i + 1 == partsCount && _nextPoint == PointF.Empty)
						{
							powerFactors[i] = powerFactors[i - 1];
							continue;
						}

						var partPlaneNormal = GetSegmentNormal(pt0, pt1);

						if (device.InfiniteLightSource)
						{
							powerFactors[i] = LightCalculator2.GetLightPower(device.NormalizedLightSource, partPlaneNormal, device.DirectionalLightRatio);
						}
						else
						{
							Vector3d tV2 = _renderer._origin + _renderer._axisX * pt0.X + _renderer._axisY * pt0.Y;
							Vector3d tV3 = device.LightSource - tV2;
							tV3 /= tV3.Length;
							powerFactors[i] = LightCalculator2.GetLightPower(tV3, partPlaneNormal, device.DirectionalLightRatio);
						}
					}

					return powerFactors;
				}

				/// <summary>
				/// Solid fills become tinted copies of their colour; other styles become black
				/// masks laid over the unlit fill.
				/// </summary>
				private Color[] GetLightColors(Backdrop2 fillStyle, float[] powers)
				{
					var resultColors = new Color[powers.Length];
					for (int i = 0; i < powers.Length; i++)
					{
						switch (fillStyle.Style)
						{
							case BackdropStyle.Solid:
								resultColors[i] = LightCalculator2.GetSpotlitColor(fillStyle.Color, powers[i]);
								break;
							default:
								resultColors[i] = LightCalculator2.GetLightMaskingColor(powers[i]);
								break;
						}
					}

					return resultColors;
				}

				/// <summary>
				/// Distance of each point along the chord from the first point to the last. For
				/// example, (0, 0), (3, 4), (6, 0) give 0, 3, 6. These become gradient stop
				/// positions.
				/// </summary>
				private double[] GetProjections(PointF[] points)
				{
					var partsCount = points.Length;
					var projections = new double[partsCount];
					var t = new FloatPoint(points[partsCount - 1]) - new FloatPoint(points[0]);
					t /= t.Length;

					for (int i = 0; i < partsCount; i++)
					{
						var p = new FloatPoint(points[i]) - new FloatPoint(points[0]);
						projections[i] = ScalarProjection(t, p);
					}

					return projections;
				}

				/// <summary>
				/// Paints the band with a linear gradient along its chord. The fill matrix is
				/// computed with the plane temporarily set to the band's wall: x runs along the
				/// chord and y along −normal. The finally block puts the captured plane back. If
				/// the gradient setup fails, the catch skips this segment's fill and end lines.
				/// </summary>
				private void DrawLitSurface(Scene3dRenderer device, Backdrop2 fillStyle, PointF[] frontLine, PointF[] backLine, float width)
				{
					Color[] colors = GetLightColors(fillStyle, GetLightPowers(device));
					double[] projections = GetProjections(frontLine);
					var parts = _points;

					Matrix3x2 matrix;
					try
					{
						Vector3d origin = _renderer._origin + _renderer._axisX * parts[0].X + _renderer._axisY * parts[0].Y;
						Vector3d xArrow = _renderer._axisX * (parts[parts.Count - 1].X - parts[0].X) + _renderer._axisY * (parts[parts.Count - 1].Y - parts[0].Y);
						var origLength = xArrow.Length;
						xArrow /= origLength;
						var fill = fillStyle.Clone() as Backdrop2;
						RectangleF bounds = new RectangleF(0, 0, origLength, width);
						fill.FitToRectangle(bounds);
						device.SetPlane(origin, xArrow, -_renderer._normal);

						matrix = device.GetFillTransform(fill);
					}
					finally
					{
						device.SetPlane(_renderer._origin, _renderer._axisX, _renderer._axisY);
					}

					try
					{
						BlendEx blend = new BlendEx(colors.Length);
						// Stops run from the darkest colour (first) to the brightest (last), and
						// each position is the point's fraction of the chord length.
						blend.Factors = GetBlendFactors(colors, out int first, out int last);
						var length = projections[projections.Length - 1] - projections[0];
						for (int i = 0; i < projections.Length; i++)
						{
							blend.Positions[i] = (float)((projections[i] - projections[0]) / (length));
						}

						PathEx bottom = new PathEx();
						PathExtensions.AddLines(bottom, frontLine);
						PathExtensions.AddLines(bottom, backLine);
						bottom.CloseFigure();

						// The band outline is mapped back into fill space, so the gradient runs
						// across its bounds at mid-height.
						var p2d = bottom.Clone();
						p2d.Transform(MatrixEx.Invert(matrix));
						var bounds2d = p2d.GetBounds();

						FillStyle2 fillStyle2 = new FillStyle2(colors[first], colors[last],
																 new PointF(bounds2d.Left, bounds2d.Top + bounds2d.Height / 2.0f),
																 new PointF(bounds2d.Right, bounds2d.Top + bounds2d.Height / 2.0f),
																 blend, matrix);

						device._canvas.FillAndDrawPath(fillStyle2, null, bottom);

						var startSideLine = new[] { frontLine[0], backLine[backLine.Length - 1] };
						var endSideLine = new[] { frontLine[frontLine.Length - 1], backLine[0] };

						device._canvas.DrawPolyLine(new StrokeStyle(colors[0]), startSideLine, false, false);
						device._canvas.DrawPolyLine(new StrokeStyle(colors[colors.Length - 1]), endSideLine, false, false);
					}
					catch
					{

					}
				}

				/// <summary>
				/// The point list becomes an array once and is cached. The back line is computed on
				/// the plane shifted by −normal·width and reversed, so front plus back form one
				/// closed outline. Drawing order is back edge, fill, front edge, so the front edge
				/// stays on top.
				/// </summary>
				public void Draw(Scene3dRenderer device, StrokeStyle lineStyle, Backdrop2 fillStyle, float width)
				{
					PointF[] points = _points as PointF[];
					if (points == null)
					{
						points = _points.ToArray();
					}

					_points = points;

					PointF[] frontLine;
					PointF[] backLine;

					try
					{
						device.SetPlane(_renderer._origin, _renderer._axisX, _renderer._axisY);
						frontLine = device.TransformPoints(points);

						device.SetPlane(_renderer._origin - _renderer._normal * width, _renderer._axisX, _renderer._axisY);
						backLine = device.TransformPoints(points);

						Array.Reverse(backLine);
					}
					finally
					{
						device.SetPlane(_renderer._origin, _renderer._axisX, _renderer._axisY);
					}

					device.DrawPolylineCore(lineStyle, backLine, false, false);

					if (device.DirectionalLightRatio > 0 && fillStyle != null)
					{
						DrawLitSurface(device, fillStyle, frontLine, backLine, width);
					}
					else
					{
						PathEx path = new PathEx();
						PathExtensions.AddLines(path, frontLine);
						PathExtensions.AddLines(path, backLine);
						path.CloseFigure();

						device.FillAndDrawPath(null, fillStyle, path);
					}

					device.DrawPolylineCore(lineStyle, frontLine, false, false);
				}
			}

			/// <summary>
			/// Orders segments by their horizontal distance from the observer, farthest first, so
			/// nearer bands paint over farther ones. In a left-handed world the observer's X and Y
			/// are swapped first. For example, with observer X 10, a centre at 2 (distance 8) sorts
			/// before one at 8 (distance 2).
			/// </summary>
			internal sealed class ObserverDepthComparer : IComparer
			{
				private readonly Vector3d _observer;

				public ObserverDepthComparer(ProjectedDeviceBase device)
				{
					_observer = device.GetObserverPoint();
					if (device.LeftHandWorld)
					{
						var t = _observer.X;
						_observer.X = _observer.Y;
						_observer.Y = t;
					}
				}

				public int Compare(object x, object y)
				{
					if (x == y)
					{
						return 0;
					}

					var xr = (SplineSegment2)x;
					var yr = (SplineSegment2)y;

					var observer = _observer;
					var xd = Math.Abs(observer.X - xr.Center.X);
					return Math.Sign(Math.Abs(observer.X - yr.Center.X) - xd);
				}
			}
		}

		/// <summary>
		/// Draws cylinder-shaped sectors. Each sector becomes a PolarPolygon2 tagged with its
		/// shape. The walls are split into back and front pieces and sorted, then painted between
		/// the two lid passes.
		/// </summary>
		private sealed class SectorRenderer2
		{
			private Scene3dRenderer _device;

			private SectorRenderer2()
			{

			}

			public SectorRenderer2(Scene3dRenderer device)
			{
				_device = device;
			}

			/// <summary>
			/// Sorts wall pieces by how close their nearer end comes to the middle of the window
			/// [phi1, phi2], closest first. The ends are nudged 0.001 inward so pieces that only
			/// touch at a boundary are ranked by their interior.
			/// </summary>
			internal class AngleComparer : IComparer
			{
				private double _start;
				private double _end;
				private double _middle;

				public AngleComparer(double phi1, double phi2)
				{
					_start = phi1;
					_end = phi2;
					_middle = (phi1 + phi2) / 2;

				}

				/// <summary>
				/// Moves an angle into the window that starts at startAngle. Below the start it
				/// adds 2π after the modulo, and above the end it wraps down. For example, with
				/// start 0.5 and end 3.6, angle 0.2 becomes 0.2 + 2π ≈ 6.48 and angle 7 becomes
				/// about 0.72.
				/// </summary>
				public static double ReduceAngle(double startAngle, double endStart, double angle)
				{
					if (angle < startAngle)
					{
						return startAngle + ((angle - startAngle) % (Math.PI * 2)) + (Math.PI * 2);
					}

					if (angle > endStart)
					{
						return startAngle + ((angle - startAngle) % (Math.PI * 2));
					}

					return angle;
				}

				public int Compare(object x, object y)
				{
					if (x == y)
					{
						return 0;
					}

					var xP = x as PolarPolygon2;
					var yP = y as PolarPolygon2;


					var a = ReduceAngle(_start, _end, xP.StartAngle);
					var c = ReduceAngle(_start, _end, yP.StartAngle);

					var b = ReduceAngle(_start, _end, xP.EndAngle);
					var d = ReduceAngle(_start, _end, yP.EndAngle);

					double t1 = Math.Min(Math.Abs(a + 0.001 - _middle), Math.Abs(b - 0.001 - _middle));
					double t2 = Math.Min(Math.Abs(c + 0.001 - _middle), Math.Abs(d - 0.001 - _middle));
					if (t1 < t2)
					{
						return -1;
					}

					if (t1 > t2)
					{
						return 1;
					}

					return 0;
				}
			}

			/// <summary>
			/// Links a wall to its source shape and to the base centre in world space, for lids and
			/// edges.
			/// </summary>
			internal sealed class SectorTag
			{
				private CylinderShape _sector;
				public Vector3d Center3d;
				public CylinderShape Sector
				{
					get
					{
						return _sector;
					}
				}
				public SectorTag(CylinderShape sector)
				{
					_sector = sector;
				}
			}

			/// <summary>
			/// The facing test of the plane is XORed with isVisible to pick the bottom or the top
			/// lid. DrawSectors calls this with false before the walls and with true after them, so
			/// the hidden lid is painted first. The ring is drawn at (0, 0) because the plane
			/// origin is moved to the sector's centre.
			/// </summary>
			private void DrawLids(ICollection polygons, bool isVisible)
			{
				using (new StateScope(_device))
				{
					Vector3d v2 = _device.PlaneAxisX;
					Vector3d v3 = _device.PlaneAxisY;
					Vector3d z = _device.PlaneNormal;

					bool dir = _device.IsPlaneOrientedToObserver(_device.PlaneOrigin, v2, v3);
					dir = dir ^ isVisible;

					foreach (PolarPolygon2 polygon in polygons)
					{
						var info = polygon.Tag as SectorTag;
						if (info == null)
						{
							continue;
						}

						CylinderShape sector = info.Sector;
						// For shapes with a mouse handler, the canvas is flushed before drawing
						// and RenderItem is called afterwards, bracketing just this shape's
						// drawing.
						if (sector.MouseHandler != null)
						{
							_device.Flush();
						}

						Backdrop2 fill;
						if (dir)
						{
							_device.SetPlane(info.Center3d, v2, v3);
							fill = GetElementFill(SectorElement.BottomLid, sector.FillStyle);
						}
						else
						{
							_device.SetPlane(info.Center3d + z * sector.Height, v2, v3);
							fill = GetElementFill(SectorElement.TopLid, sector.FillStyle);
						}

						RectangleF outerBounds = sector.OuterBounds;
						RectangleF innerBounds = sector.InnerBounds;
						_device.FillRing(sector.LineStyle,
																			  fill,
																			  new PointF(0, 0),
																			  innerBounds.Width / 2,
																			  innerBounds.Height / 2,
																			  outerBounds.Width / 2,
																			  outerBounds.Height / 2,
																			  (float)polygon.StartAngle,
																			  (float)polygon.SweepAngle);

						if (sector.MouseHandler != null)
						{
							_device.RenderItem(sector.MouseHandler, sector.ItemIndex);
						}
					}
				}
			}

			/// <summary>
			/// Paints three layers per piece. On back pieces the outer wall comes first, then the
			/// flat start and end faces, then the inner wall. On front pieces the order is reversed
			/// so the outer wall ends on top.
			/// </summary>
			private void DrawSides(PolarPolygon2 polygon, double phi1, double phi2, bool isBack)
			{
				SectorTag info = polygon.Tag as SectorTag;
				if (info == null)
				{
					return;
				}

				// On back pieces, the end face whose angle lies nearer the window middle is drawn
				// first. Front pieces flip that choice.
				double avgVal = (phi1 + phi2) / 2.0;

				double x1 = AngleComparer.ReduceAngle(phi1, phi2, polygon.StartAngle);
				double x2 = AngleComparer.ReduceAngle(phi1, phi2, polygon.EndAngle);
				double d1 = Math.Abs(x1 - avgVal);
				double d2 = Math.Abs(x2 - avgVal);

				int zero = 0;
				int one = 1;
				if (d1 >= d2)
				{
					zero = 1;
					one = 0;
				}

				int associatedSide;
				int zeroSide;
				int oneSide;
				if (isBack)
				{
					associatedSide = 0;
					zeroSide = 1;
					oneSide = 2;
				}
				else
				{
					associatedSide = 2;
					zeroSide = 1;
					oneSide = 0;
					zero = (zero + 1) % 2;
					one = (one + 1) % 2;
				}

				if (info.Sector.MouseHandler != null)
				{
					_device.Flush();
				}

				for (int i = 0; i < 3; i++)
				{
					if (i == associatedSide)
					{
						_device.DrawLitPolarPolygon(info.Sector.LineStyle, info.Sector.FillStyle, polygon, _device.DrawPolarPolygon, _device.DrawPolarLightmap);
					}

					if (i == zeroSide)
					{
						for (int j = 0; j < 2; j++)
						{
							// A flat face is drawn only where the piece boundary equals the
							// sector's own start or end, modulo 2π within 1e-5. Cuts made by
							// SplitPolarPolygon get no face.
							bool t1 = Math.Abs((polygon.StartAngle - info.Sector.StartAngle) % (Math.PI * 2)) < 0.00001;
							if (j == zero && t1)
							{
								this.DrawEdge(info.Sector, SectorElement.StartSide);
							}

							if (j == one)
							{
								double endAngle = info.Sector.StartAngle + info.Sector.SweepAngle;
								bool t2 = Math.Abs((polygon.EndAngle - endAngle) % (Math.PI * 2)) < 0.00001;
								if (t2)
								{
									this.DrawEdge(info.Sector, SectorElement.EndSide);
								}
							}
						}
					}

					if (i == oneSide)
					{
						var info2 = info.Sector.InnerBounds;
						if (info2 != RectangleF.Empty)
						{
							var polygon2 = new PolarPolygon2(polygon, info2);
							polygon2.IsOuterNormal = false;
							_device.DrawLitPolarPolygon(info.Sector.LineStyle, info.Sector.FillStyle, polygon2, _device.DrawPolarPolygon, _device.DrawPolarLightmap);
						}
					}
				}

				if (info.Sector.MouseHandler != null)
				{
					_device.RenderItem(info.Sector.MouseHandler, info.Sector.ItemIndex);
				}
			}

			/// <summary>
			/// Draws the flat face from the inner to the outer radius at the sector's start or end
			/// angle, with the sector's height. The end face swaps the plane axes and the point
			/// coordinates. The rectangle sits in the same place, but the plane normal used for
			/// lighting points the other way.
			/// </summary>
			private void DrawEdge(CylinderShape sector, SectorElement element)
			{
				double phi1;

				switch (element)
				{
					case SectorElement.StartSide:
						phi1 = sector.StartAngle;
						break;

					default:
						phi1 = sector.StartAngle + sector.SweepAngle;
						break;
				}

				float innerX = sector.InnerBounds.Width / 2 * (float)Math.Cos(phi1);
				float innerY = sector.InnerBounds.Height / 2 * (float)Math.Sin(phi1);

				FloatPoint outer = new FloatPoint(sector.OuterBounds.Width / 2 * (float)Math.Cos(phi1), sector.OuterBounds.Height / 2 * (float)Math.Sin(phi1));
				Vector3d v2 = _device.PlaneAxisX;
				Vector3d v3 = _device.PlaneAxisY;
				Vector3d z = _device.PlaneNormal;

				Vector3d yInP1 = v2 * outer.X + v3 * outer.Y;
				yInP1 /= yInP1.Length;

				FloatPoint p0 = new FloatPoint(innerX, innerY);
				float l0 = p0.Length;
				float l1 = outer.Length;
				using (new StateScope(_device))
				{
					Vector3d origin = _device.PlaneOrigin + v2 * sector.Center.X + v3 * sector.Center.Y;

					PointF[] pts;
					if (element == SectorElement.StartSide)
					{
						pts = new[] { new PointF(l0, 0), new PointF(l1, 0), new PointF(l1, sector.Height), new PointF(l0, sector.Height) };
						_device.SetPlane(origin, yInP1, z);
					}
					else
					{
						pts = new[] { new PointF(0, l0), new PointF(sector.Height, l0), new PointF(sector.Height, l1), new PointF(0, l1) };
						_device.SetPlane(origin, z, yInP1);
					}

					var fillStyle = GetElementFill(SectorElement.StartSide, sector.FillStyle);
					fillStyle.FitToRectangle(pts);

					_device.FillPolygon(sector.LineStyle, fillStyle, pts);
				}
			}

			/// <summary>
			/// Builds tagged walls and splits them at their silhouettes. The angles of the first
			/// wall set the back window [v2, w2] and the front window [w2, v2 + 2π] for sorting
			/// every piece. The front list is sorted and then reversed, so pieces nearest its
			/// middle are painted last.
			/// </summary>
			public void DrawSectors(ICollection sectors)
			{
				if (sectors.Count == 0)
				{
					return;
				}

				using (new StateScope(_device))
				{
					var polygons = CreatePolygons(sectors);
					if (polygons.Count == 0)
					{
						return;
					}

					ArrayList frontPolygonsList = new ArrayList();
					ArrayList backPolygonsList = new ArrayList();

					foreach (PolarPolygon2 polygon in polygons)
					{
						_device.SplitPolarPolygon(polygon, frontPolygonsList, backPolygonsList);
					}

					PolarPolygon2 firstPolygon = (PolarPolygon2)polygons[0];
					firstPolygon.GetSecantAngles(_device, out double v2, out double w2);

					backPolygonsList.Sort(new AngleComparer(v2, w2));
					frontPolygonsList.Sort(new AngleComparer(w2, v2 + (Math.PI * 2)));
					frontPolygonsList.Reverse();

					this.DrawLids(polygons, false);

					foreach (PolarPolygon2 polygon in backPolygonsList)
					{
						this.DrawSides(polygon, v2, w2, true);
					}

					foreach (PolarPolygon2 polygon in frontPolygonsList)
					{
						this.DrawSides(polygon, w2, v2 + (Math.PI * 2), false);
					}

					this.DrawLids(polygons, true);
				}
			}

			/// <summary>
			/// Shapes without fill are skipped. Every wall is built with a top factor of 1, so
			/// sectors are always straight cylinders here.
			/// </summary>
			private ArrayList CreatePolygons(ICollection sectors)
			{
				ArrayList result = new ArrayList();
				Vector3d v2 = _device.PlaneAxisX;
				Vector3d v3 = _device.PlaneAxisY;

				foreach (CylinderShape sector in sectors)
				{
					if (sector.FillStyle.HasNoFill)
					{
						continue;
					}

					Vector3d origin = _device.PlaneOrigin + v2 * sector.Center.X + v3 * sector.Center.Y;
					SectorTag info = new SectorTag(sector);
					info.Center3d = origin;
					PolarPolygon2 polygon = new PolarPolygon2(sector.Center, sector.OuterBounds, sector.Height, 1, sector.StartAngle, sector.StartAngle + sector.SweepAngle);
					polygon.Tag = info;
					result.Add(polygon);
				}

				return result;
			}

			private enum SectorElement
			{
				TopLid,
				BottomLid,
				OuterSide,
				InnerSide,
				StartSide,
				EndSide
			}

			/// <summary>
			/// Gradient fills become solid: the top lid of a centre gradient takes Color2, and
			/// every other element takes Color. For other styles the same object is returned, not a
			/// copy.
			/// </summary>
			private static Backdrop2 GetElementFill(SectorElement element, Backdrop2 fillStyle)
			{
				switch (fillStyle.Style)
				{
					case BackdropStyle.Gradient:
						if (fillStyle.Gradient == GradientType.Center && element == SectorElement.TopLid)
						{
							return new Backdrop2(fillStyle.Color2, fillStyle.Alpha);
						}

						return new Backdrop2(fillStyle.Color, fillStyle.Alpha);
				}

				return fillStyle;
			}
		}

		#endregion


		internal PrimitiveRenderer Canvas
		{
			get
			{
				return _canvas;
			}
		}

		/// <summary>
		/// Maps straight to the canvas's FitBounds.
		/// </summary>
		internal override System.Nullable<System.Drawing.RectangleF> ClipBounds
		{
			get
			{
				return _canvas.FitBounds;
			}
			set
			{
				_canvas.FitBounds = value;
			}
		}

		internal override void Flush()
		{
			_canvas.Flush();
		}

		internal override void Render(MouseHandler handler)
		{
			this.Render(handler, null);
		}

		/// <summary>
		/// Records the canvas's current clip region as a hit area for the handler, skipped when
		/// there is no region or no collector. When the parameters carry a CoordReverser and
		/// TransformGdi can be inverted, the inverse goes along to map points back to plane
		/// coordinates.
		/// </summary>
		internal override void Render(MouseHandler handler, DrawParameters drawParams)
		{
			_canvas.GetClipRegion(out RegionEx region, out RectangleF bounds);
			if (region == null || _areaCollector == null)
			{
				return;
			}

			Matrix3x2? reverse = null;
			if (drawParams?.CoordReverser != null && Matrix3x2.Invert(TransformGdi, out Matrix3x2 inverted))
			{
				reverse = inverted;
			}

			_areaCollector.AddArea(new ShapeArea2(bounds, region, handler, drawParams, reverse));
		}

		public override TextMeasure MeasureText(TextShape text)
		{
			return _canvas.MeasureText(text.TextValue, text.AnchorPoint, text.Style);
		}

		public override TextLayout2 MeasureTextEx(string text, PointF anchorPoint, TextStyle2 textStyle)
		{
			return _canvas.MeasureTextEx(text, anchorPoint, textStyle);
		}

		/// <summary>
		/// For 90° text whose VerticalLabelAxis is false, the anchor's Y is cleared before
		/// transforming and added back in device space. Anchor (5, 12) is transformed as (5, 0),
		/// then 12 is added. A bound fill is painted under the text, and a bound outline is drawn
		/// over it as a closed polyline.
		/// </summary>
		protected override void DrawText(TextStyle2 textStyle, PointF anchorPoint, string textValue, StrokeStyle boundStrokeStyle, Backdrop2 boundFillStyle)
		{
			float yOffsetCoefficient = 0;
			if (textStyle.Angle == 90)
			{
				if (textStyle.VerticalLabelAxis != null)
				{
					if (!textStyle.VerticalLabelAxis.Value)
					{
						yOffsetCoefficient = anchorPoint.Y;
						anchorPoint.Y = 0;
					}
				}
			}

			PointF actualAnchor = TransformPoints(new[] { anchorPoint })[0];
			actualAnchor.Y += yOffsetCoefficient;

			PointF[] boundsForBorder = null;

			if (boundFillStyle != null)
			{
				var measure = _canvas.MeasureTextEx(textValue, actualAnchor, textStyle);
				boundsForBorder = measure.TextBounds;
				this.FillPolygonCore(null, boundFillStyle, boundsForBorder);
			}

			_canvas.DrawText(textValue, textStyle, actualAnchor);

			if (boundStrokeStyle != null)
			{
				if (boundsForBorder == null)
				{
					var measure = _canvas.MeasureTextEx(textValue, actualAnchor, textStyle);
					boundsForBorder = measure.TextBounds;
				}

				this.DrawPolylineCore(boundStrokeStyle, boundsForBorder, true, true);
			}
		}

		/// <summary>
		/// Anti-alias settings are pushed on the canvas here and popped in ApplyAntiAliasSmoothing,
		/// so the two calls must stay paired.
		/// </summary>
		protected override void ApplyAntiAlias(AntiAliasMode mode)
		{
			_canvas.PushAAMode(mode);
		}

		protected override void ApplyAntiAliasSmoothing()
		{
			_canvas.PopAAMode();
		}

		/// <summary>
		/// Matrices are applied to row vectors, so products run left to right. The box is rotated
		/// about its centre, z is mirrored as z' = depth − z, and the projection follows. The 2D
		/// part scales uniformly, centres the slack axis and flips Y. Perspective multiplies the Y
		/// rotation before the X rotation and negates the Y angle; other projections use the
		/// opposite order.
		/// </summary>
		protected override void RebuildTransform()
		{
			Matrix3d xRot;
			Matrix3d yRot;
			Matrix3d transfMat;

			float fInitWidth = InputRegion.Width;
			float fInitHeight = InputRegion.Height;
			float fInitZ = InputRegion.Depth;
			var fParalWidth = OutputRegion.Width;
			var fParalHeight = OutputRegion.Height;

			xRot = Matrix3d.GetRotationXMatrix(RotationAngleX);
			yRot = Matrix3d.GetRotationYMatrix(Projection != ProjectionType.Perspective ? RotationAngleY : -RotationAngleY);

			if (Projection == ProjectionType.Perspective)
			{
				transfMat = yRot * xRot;
			}
			else
			{
				transfMat = xRot * yRot;
			}

			transfMat = Matrix3d.GetTranslationMatrix(-fInitWidth / 2, -fInitHeight / 2, -fInitZ / 2) * transfMat * Matrix3d.GetTranslationMatrix(fInitWidth / 2, fInitHeight / 2, fInitZ / 2);

			Matrix3d reverseMatrix = Matrix3d.GetScalingMatrix(1f, 1f, -1f) * Matrix3d.GetTranslationMatrix(0, 0, fInitZ);

			transfMat *= reverseMatrix;

			// The eye sits above the box centre at 1.5 times the half-diagonal. For example, 400 ×
			// 300 × 0 gives a half-diagonal of 250 and an eye Z of 375.
			if (Projection == ProjectionType.Perspective && PerspectiveRatio > 0)
			{
				float t = (float)Math.Sqrt((fInitWidth * fInitWidth + fInitHeight * fInitHeight + fInitZ * fInitZ) / 4.0f);
				_eyePoint = new Vector3d(fInitWidth / 2, fInitHeight / 2, t * 1.5f);
			}
			else
			{
				_eyePoint = new Vector3d(fInitWidth / 2, fInitHeight / 2, FarObserverDistance);
			}

			Matrix3d projMatrix;
			switch (Projection)
			{
				case ProjectionType.Identical:
					projMatrix = Matrix3d.IdenticalMatrix;
					break;
				case ProjectionType.Orthogonal:
					projMatrix = Matrix3d.GetOrtProjectionMatrix(DX, DY);
					break;
				case ProjectionType.Perspective:
					projMatrix = Matrix3d.GetTranslationMatrix(-_eyePoint.X, -_eyePoint.Y, 0) * Matrix3d.GetProjectionMatrix(PerspectiveRatio / _eyePoint.Z) * Matrix3d.GetTranslationMatrix(_eyePoint.X, _eyePoint.Y, 0);
					break;
				default:
					throw new NotImplementedException("The device does not support this type of projection!");
			}

			float inputDevRatio = fInitWidth / fInitHeight;
			float extDevRatio = fParalWidth / fParalHeight;

			float outputRatio;
			Matrix3d scaleMatrix;
			Matrix3d translateMatrix;

			// Uses the smaller of the two scale factors and centres along the other axis. For
			// example, input 400 × 300 into output 800 × 400 scales by 1.333 to 533.3 wide and
			// shifts X by 133.3.
			if (inputDevRatio > extDevRatio)
			{
				outputRatio = fParalWidth / fInitWidth;
				translateMatrix = Matrix3d.GetTranslationMatrix(0, (fParalHeight - fInitHeight * outputRatio) / 2, 0);
			}
			else
			{
				outputRatio = fParalHeight / fInitHeight;
				translateMatrix = Matrix3d.GetTranslationMatrix((fParalWidth - fInitWidth * outputRatio) / 2, 0, 0);
			}

			scaleMatrix = Matrix3d.GetScalingMatrix(outputRatio, outputRatio, 1);
			reverseMatrix = Matrix3d.GetScalingMatrix(1, -1, 1) * Matrix3d.GetTranslationMatrix(OutputRegion.X, OutputRegion.Y + fParalHeight, 0);

			this.Transform3d2 = transfMat * projMatrix;
			this.Transform2d = scaleMatrix * translateMatrix * reverseMatrix;
			this.Transform3dFull = this.Transform3d2 * this.Transform2d;

			// The observer is the eye with Z negated, divided by the ratio under perspective, and
			// mapped back to world space. Under perspective only the rotation is inverted;
			// otherwise rotation plus projection is inverted.
			Vector3d r = new Vector3d(_eyePoint.X, _eyePoint.Y, -_eyePoint.Z);
			if (Projection == ProjectionType.Perspective && PerspectiveRatio != 0)
			{
				r.Z /= PerspectiveRatio;
			}

			if (Projection == ProjectionType.Perspective)
			{
				this.Observer = r * transfMat.Inverse();
			}
			else
			{
				this.Observer = r * this.Transform3d2.Inverse();
			}
		}

		/// <summary>
		/// Projects the eight corners of the input box with Transform3d2 and Transform2d and
		/// returns their bounding rectangle. The caller's plane is saved and set again afterwards,
		/// because SetPlane here replaces it.
		/// </summary>
		internal override System.Drawing.RectangleF ComputeBounds()
		{
			switch (Projection)
			{
				case ProjectionType.Identical:
					return (RectangleF)OutputRegion;
			}

			var ir = this.InputRegion;
			float xi = ir.Width;
			float yi = ir.Height;
			float zi = ir.Depth;

			var fOrigin = PlaneOrigin;
			var fXArrow = PlaneAxisX;
			var fYArrow = PlaneAxisY;

			SetPlane(Vector3d.Zero, AxisX, ViewNormal);

			var p1 = Project3d(new Vector3d(0, 0, 0));
			var p2 = Project3d(new Vector3d(xi, 0, 0));
			var p3 = Project3d(new Vector3d(0, yi, 0));
			var p4 = Project3d(new Vector3d(xi, yi, 0));
			var p5 = Project3d(new Vector3d(0, 0, zi));
			var p6 = Project3d(new Vector3d(xi, 0, zi));
			var p7 = Project3d(new Vector3d(0, yi, zi));
			var p8 = Project3d(new Vector3d(xi, yi, zi));

			var points = ToScreenPoints(new[] { p1, p5, p3, p7, p2, p6, p4, p8 });

			SetPlane(fOrigin, fXArrow, fYArrow);
			return GeometryUtils.GetPolygonBounds(points);
		}

		/// <summary>
		/// Each point (x, y) is taken as (x, y, 0) and multiplied by PlaneTransform, giving origin
		/// + x·ortX + y·ortY.
		/// </summary>
		private Vector3d[] ToWorldPoints(PointF[] points2d)
		{
			Matrix3d planeTransform = PlaneTransform;
			var points3d = new Vector3d[points2d.Length];
			for (int i = 0; i < points3d.Length; i++)
			{
				var pos = new Vector3d(points2d[i].X, points2d[i].Y, 0);
				points3d[i] = pos * planeTransform;
			}

			return points3d;
		}

		/// <summary>
		/// Applies only Transform2d and keeps X and Y, so the input must already have been through
		/// Transform3d2.
		/// </summary>
		private PointF[] ToScreenPoints(Vector3d[] points3d)
		{
			var points2d = new PointF[points3d.Length];
			for (int i = 0; i < points3d.Length; i++)
			{
				var vector = points3d[i] * Transform2d;
				points2d[i] = new PointF(vector.X, vector.Y);
			}

			return points2d;
		}

		/// <summary>
		/// The base state is pushed before _state, and RestoreState pops in the reverse order; the
		/// two methods must stay mirrored.
		/// </summary>
		internal override void SaveState(System.Collections.Stack state)
		{
			base.SaveState(state);
			state.Push(this._state);
		}

		internal override void RestoreState(System.Collections.Stack state)
		{
			this._state = (DeviceState)state.Pop();
			base.RestoreState(state);
		}

		/// <summary>
		/// Scalar product of v and x divided by |v|. For example, v (3, 4) and x (6, 8) give 50/5 =
		/// 10.
		/// </summary>
		private static double ScalarProjection(FloatPoint v, FloatPoint x)
		{
			FloatPoint v2 = v;
			return (v2.X * x.X + v2.Y * x.Y) / v2.Length;
		}

		/// <summary>
		/// PlaneTransform rows are ortX, ortY, a zero row and origin. TransformGdi takes the affine
		/// part of PlaneTransform * Transform3dFull and is assigned only here in this class, so it
		/// follows the last call. The result reports whether that matrix can be inverted;
		/// base.SetPlane's return value is not used.
		/// </summary>
		public override bool SetPlane(Vector3d origin, Vector3d ortX, Vector3d ortY)
		{
			bool b = base.SetPlane(origin, ortX, ortY);
			this.PlaneTransform = new Matrix3d(new float[] { ortX.X, ortX.Y, ortX.Z, 0,
																			ortY.X, ortY.Y, ortY.Z, 0,
																			0 , 0, 0, 0,
																			origin.X, origin.Y, origin.Z, 1 });
			Matrix3d matrix = this.PlaneTransform * Transform3dFull;
			this.TransformGdi = new Matrix3x2(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M41, matrix.M42);
			return Matrix3x2.Invert(this.TransformGdi, out _);
		}

		/// <summary>
		/// Identical projection leaves points as they are, and the other two projections go through
		/// Transform3d2. Any other projection value throws.
		/// </summary>
		private Vector3d Project3d(Vector3d vector3d)
		{
			switch (Projection)
			{
				case ProjectionType.Identical:
					return vector3d;
				case ProjectionType.Orthogonal:
				case ProjectionType.Perspective:
					return vector3d * Transform3d2;
				default:
					throw new NotImplementedException("The device does not support this type of projection!");
			}
		}

		protected override Vector3d GetObserverPointCore()
		{
			return this.Observer;
		}

		/// <summary>
		/// Works on a copy, so the caller's array is never changed. Identical and orthogonal
		/// projections use the affine TransformGdi. Perspective goes plane → world → projection →
		/// screen point by point. Any other projection value returns the copy untouched.
		/// </summary>
		public override PointF[] TransformPoints(PointF[] points)
		{
			PointF[] originalPoints = points.Clone() as PointF[];

			switch (Projection)
			{
				case ProjectionType.Identical:
					Matrix3x2 m = this.TransformGdi;
					var pts = originalPoints;
					MatrixEx.TransformPoints(m, pts);
					return pts;

				case ProjectionType.Orthogonal:
					pts = originalPoints;
					MatrixEx.TransformPoints(this.TransformGdi, pts);
					return pts;

				case ProjectionType.Perspective:
					var vec3d = ToWorldPoints(originalPoints);
					for (int i = 0; i < points.Length; i++)
					{
						vec3d[i] = Project3d(vec3d[i]);
					}

					return ToScreenPoints(vec3d);
			}

			return originalPoints;
		}

		/// <summary>
		/// Builds two vectors spanning the plane perpendicular to the given normal: one in the XY
		/// plane, or in YZ when the normal lies along Z, and their ^ product. It then tests that
		/// plane at the current PlaneOrigin.
		/// </summary>
		protected override bool IsVectorFacingObserver(Vector3d planeNormal)
		{
			Vector3d v1;
			if (planeNormal.X != 0 || planeNormal.Y != 0)
			{
				v1 = new Vector3d(planeNormal.Y, -planeNormal.X, 0);
			}
			else
			{
				v1 = new Vector3d(0, planeNormal.Z, -planeNormal.Y);
			}

			Vector3d v2 = planeNormal ^ v1;

			return IsPlaneFacingObserver(PlaneOrigin, v1, v2);
		}

		/// <summary>
		/// Projects the origin and the tips of both vectors and takes the ^ product of the
		/// projected edges. A Z of 0 or more counts as facing, so planes seen edge-on count as
		/// facing.
		/// </summary>
		protected override bool IsPlaneFacingObserver(Vector3d origin, Vector3d v1, Vector3d v2)
		{
			var fOrigin = Project3d(origin);
			var v3 = Project3d(origin + v1) - fOrigin;
			var v4 = Project3d(origin + v2) - fOrigin;

			Vector3d v5 = v3 ^ v4;

			return v5.Z >= 0;
		}

		/// <summary>
		/// Cylinder shapes are collected and drawn together after all other shapes, so the sector
		/// renderer can order their parts among themselves.
		/// </summary>
		protected override void DrawCollection(System.Collections.ICollection collection)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			foreach (ChartShape shape in collection)
			{
				if (shape is CylinderShape)
				{
					list.Add(shape);
				}
				else
				{
					shape.Draw(this);
				}
			}

			if (list.Count > 0)
			{
				new SectorRenderer2(this).DrawSectors(list);
			}
		}

		protected override void DrawPolyline(StrokeStyle style, PointF[] polyline, bool isClosed, bool isCentered)
		{
			if (style == null)
			{
				return;
			}

			PointF[] points2 = TransformPoints(polyline);
			DrawPolylineCore(style, points2, isClosed, isCentered);
		}

		/// <summary>
		/// Outline only: the ellipse's Bezier control points are transformed and re-added, which is
		/// exact for affine maps.
		/// </summary>
		protected override void DrawEllipse(StrokeStyle lineStyle, PointF center, float rx, float ry)
		{
			if (lineStyle == null)
			{
				return;
			}

			var path = new PathEx();
			path.AddEllipse(center.X - rx, center.Y - ry, 2.0f * rx, 2.0f * ry);

			var points = TransformPoints(path.PathPoints.ToPoints()).ToVectors();

			path = new PathEx();
			path.AddBeziers(points);
			path.CloseFigure();

			this.FillAndDrawPath(lineStyle, null, path);
		}

		/// <summary>
		/// The cardinal spline is built in plane space and its Bezier control points are
		/// transformed. No fill is given, so a null line style draws nothing.
		/// </summary>
		protected override void DrawCurve(StrokeStyle lineStyle, float tension, PointF[] pointData)
		{
			var path = new PathEx();
			PathExtensions.AddCurve(path, pointData, tension);

			PointF[] points = TransformPoints(path.PathPoints.ToPoints());

			path = new PathEx();
			PathExtensions.AddBeziers(path, points);
			this.FillAndDrawPath(lineStyle, null, path);
		}

		/// <summary>
		/// A transparent fill returns at once, so its outline is not drawn either. A light
		/// calculator is built only when the light ratio is non-zero, because DrawLitPolygon needs
		/// none otherwise.
		/// </summary>
		protected override void FillPolygon(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF[] polygon)
		{
			if (fillStyle.EffectiveStyle == BackdropStyle.Transparent)
			{
				return;
			}

			PlaneLightCalculator polyLighter = null;
			if (DirectionalLightRatio != 0)
			{
				polyLighter = new PlaneLightCalculator(this, PlaneOrigin, PlaneAxisX, PlaneAxisY);
			}

			DrawLitPolygon(lineStyle, fillStyle, polygon, new PolygonDrawer2(FillPolygonCore), new ColoredPolygonDrawer(DrawLightmap), polyLighter);
		}

		/// <summary>
		/// Back pieces are painted before front pieces so the visible half of the wall covers the
		/// hidden half.
		/// </summary>
		protected override void FillPie(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center, RectangleF bounds, float height, float startAngle, float sweepAngle, float topRadiusFactor)
		{
			PolarPolygon2 polygon = new PolarPolygon2(center, bounds, height, topRadiusFactor, startAngle, startAngle + sweepAngle);

			ArrayList frontList = new ArrayList();
			ArrayList backList = new ArrayList();
			SplitPolarPolygon(polygon, frontList, backList);

			foreach (object o in backList)
			{
				var p = o as PolarPolygon2;
				DrawLitPolarPolygon(lineStyle, fillStyle, p, DrawPolarPolygon, DrawPolarLightmap);
			}

			foreach (object o in frontList)
			{
				var p = o as PolarPolygon2;
				DrawLitPolarPolygon(lineStyle, fillStyle, p, DrawPolarPolygon, DrawPolarLightmap);
			}
		}

		/// <summary>
		/// Skips drawing only when the fill is transparent and the outline is transparent as well.
		/// </summary>
		protected override void FillRing(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center, float innerRx, float innerRy, float outerRx, float outerRy, float startAngle, float sweepAngle)
		{
			if (fillStyle.EffectiveStyle == BackdropStyle.Transparent)
			{
				if (lineStyle.IsTransparent)
				{
					return;
				}
			}

			var sector = new SectorGeometry(center, innerRx, innerRy, outerRx, outerRy, startAngle, sweepAngle);
			PlaneLightCalculator polyLighter = null;
			if (this.DirectionalLightRatio != 0f)
			{
				polyLighter = new PlaneLightCalculator(this, this.PlaneOrigin, this.PlaneAxisX, this.PlaneAxisY);
			}

			DrawLitSector(lineStyle, fillStyle, sector, new SectorDrawer2(DrawSector), polyLighter);
		}

		protected override void DrawThickCurve(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, float tension, PointF[] pointData)
		{
			SplineRenderer2 d = new SplineRenderer2(this);
			d.DrawSpline3D(lineStyle, fillStyle, tension, width, pointData);
		}

		/// <summary>
		/// Corners start at bottom-left and go clockwise in plane space. Under identical projection
		/// a device rectangle is rebuilt from the transformed corners 1 and 3. Other projections
		/// draw the four corners as a polygon and a closed polyline.
		/// </summary>
		protected override void DrawRectangle(StrokeStyle lineStyle, Backdrop2 fillStyle, RectangleF bounds, bool isCentered)
		{
			var points = new [] { new PointF(bounds.X, bounds.Y + bounds.Height),
																	new PointF(bounds.X, bounds.Y),
																	new PointF(bounds.X + bounds.Width, bounds.Y),
																	new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height) };

			switch (Projection)
			{
				case ProjectionType.Identical:
					MatrixEx.TransformPoints(TransformGdi, points);

					bounds = new RectangleF(Math.Min(points[1].X, points[3].X), Math.Min(points[1].Y, points[3].Y), Math.Abs(points[3].X - points[1].X), Math.Abs(points[3].Y - points[1].Y));

					if (fillStyle != null)
					{
						Matrix3x2? matrix = null;
						if (fillStyle.Gradient != GradientType.None || fillStyle.EffectiveStyle == BackdropStyle.Gradient || fillStyle.EffectiveStyle == BackdropStyle.Picture)
						{
							matrix = GetFillTransform(fillStyle);
						}

						_canvas.FillRectangle(new FillStyle2(fillStyle, matrix), bounds);
					}

					if (lineStyle != null)
					{
						_canvas.DrawRectangle(lineStyle, bounds, isCentered);
					}

					break;

				default:
					{
						if (fillStyle != null)
						{
							FillPolygon(null, fillStyle, points);
						}

						if (lineStyle != null)
						{
							DrawPolyline(lineStyle, points, true, isCentered);
						}
					}

					break;
			}
		}

		/// <summary>
		/// With a zero ratio the polygon is drawn unlit. Infinite light uses one power per polygon.
		/// Solid fills are tinted, pattern fills and fully opaque gradients get both colours
		/// tinted, and other styles are drawn and then covered by a black mask when power is below
		/// 1.
		/// </summary>
		private void DrawLitPolygon(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF[] polygon, PolygonDrawer2 polygonDrawer, ColoredPolygonDrawer lightmapDrawer, LightCalculator2 lightCalculator)
		{
			PointF[] points = TransformPoints(polygon);

			if (DirectionalLightRatio == 0)
			{
				polygonDrawer.Invoke(lineStyle, fillStyle, points);
				return;
			}

			if (InfiniteLightSource)
			{
				float power = lightCalculator.GetInfiniteLightPower();
				if (fillStyle.EffectiveStyle == BackdropStyle.Solid)
				{
					var litFill = fillStyle.Clone() as Backdrop2;
					litFill.Color = LightCalculator2.GetSpotlitColor(litFill.Color, power);
					polygonDrawer.Invoke(lineStyle, litFill, points);
					return;
				}

				if (fillStyle.EffectiveStyle == BackdropStyle.Pattern
					|| (fillStyle.EffectiveStyle == BackdropStyle.Gradient && fillStyle.Color.A == 255 && fillStyle.Color2.A == 255))
				{
					var litFill = fillStyle.Clone() as Backdrop2;
					litFill.Color = LightCalculator2.GetSpotlitColor(litFill.Color, power);
					litFill.Color2 = LightCalculator2.GetSpotlitColor(litFill.Color2, power);
					polygonDrawer.Invoke(lineStyle, litFill, points);
					return;
				}

				polygonDrawer.Invoke(lineStyle, fillStyle, points);
				if (power < 1)
				{
					var maskFill = new Backdrop2(LightCalculator2.GetLightMaskingColor(power));
					polygonDrawer.Invoke(lineStyle, maskFill, points);
				}

				return;
			}

			// Finite light takes one power per vertex, computed from plane coordinates before
			// transforming. A solid fill is replaced entirely by the coloured lightmap. Other
			// styles are drawn first and then covered by a mask lightmap.
			float[] pp = new float[polygon.Length];
			for (int j = 0; j < polygon.Length; j++)
			{
				pp[j] = lightCalculator.GetFiniteLightPower(polygon[j]);
			}

			Color[] cc = new Color[pp.Length];
			for (int i = 0; i < pp.Length; i++)
			{
				if (fillStyle.EffectiveStyle == BackdropStyle.Solid)
				{
					cc[i] = LightCalculator2.GetSpotlitColor(fillStyle.Color, pp[i]);
				}
				else
				{
					cc[i] = LightCalculator2.GetLightMaskingColor(pp[i]);
				}
			}

			if (fillStyle.EffectiveStyle != BackdropStyle.Solid)
			{
				polygonDrawer.Invoke(lineStyle, fillStyle, points);
			}

			lightmapDrawer.Invoke(points, cc);
		}

		/// <summary>
		/// With a zero ratio the wall is drawn unlit. A solid fill is painted by the lightmap
		/// alone, which computes its own colours. Other fills are drawn and then covered by the
		/// lightmap.
		/// </summary>
		private void DrawLitPolarPolygon(StrokeStyle lineStyle, Backdrop2 fillStyle, PolarPolygon2 polygon, PolarPolygonDrawer2 polygonDrawer, PolarLightmapDrawer polygonLightmapDrawer)
		{
			if (this.DirectionalLightRatio == 0f)
			{
				polygonDrawer.Invoke(lineStyle, fillStyle, polygon);
				return;
			}

			if (fillStyle.EffectiveStyle == BackdropStyle.Solid)
			{
				polygonLightmapDrawer(fillStyle, polygon);
				return;
			}

			polygonDrawer.Invoke(lineStyle, fillStyle, polygon);

			polygonLightmapDrawer(fillStyle, polygon);
		}

		/// <summary>
		/// Infinite light tints a solid sector; without a line style the outline takes the tinted
		/// colour. Other fills are drawn and then covered by a black mask used for both fill and
		/// stroke. Finite light samples the arc and builds a path gradient clipped to the real
		/// sector outline.
		/// </summary>
		private void DrawLitSector(StrokeStyle lineStyle, Backdrop2 fillStyle, SectorGeometry sector, SectorDrawer2 sectorDrawer, LightCalculator2 lc)
		{
			if (DirectionalLightRatio == 0)
			{
				sectorDrawer.Invoke(lineStyle, fillStyle, sector);
				return;
			}

			if (InfiniteLightSource)
			{
				float lightPower = lc.GetInfiniteLightPower();

				if (fillStyle.EffectiveStyle == BackdropStyle.Solid)
				{
					var c = LightCalculator2.GetSpotlitColor(fillStyle.Color, lightPower);

					StrokeStyle drawStyle = (lineStyle == null ? new StrokeStyle(c) : lineStyle);

					var fi = new Backdrop2(c);
					sectorDrawer.Invoke(drawStyle, fi, sector);
				}
				else
				{
					sectorDrawer.Invoke(lineStyle, fillStyle, sector);

					var v = LightCalculator2.GetLightMaskingColor(lightPower);
					StrokeStyle fg = new StrokeStyle(v);
					var fi = new Backdrop2(v);
					sectorDrawer.Invoke(fg, fi, sector);
				}
			}
			else
			{
				// The sample radius is enlarged by 1/cos(step/2) so the polygon through the
				// samples encloses the arc. For example, a sweep of π/2 gives a step of 10° and a
				// factor of about 1.0038. The larger outer radius and the smaller inner radius are
				// used, so sampling follows circles.
				bool isFullArea = Math.Abs(sector.sweepAngle - 2 * Math.PI) < 0.001;
				float angleStep = sector.sweepAngle / (ArcSegmentCount - 1);
				float outerRx = (float)(Math.Max(sector.outerRx, sector.outerRy) / Math.Cos(angleStep / 2.0));
				float innerRx = (float)(Math.Min(sector.innerRx, sector.innerRy) / Math.Cos(angleStep / 2.0));

				PointF centerPoint = TransformPoints(new[] { sector.center })[0];

				PointF[] outerArc = new PointF[ArcSegmentCount];
				PointF[] innerArc = new PointF[ArcSegmentCount];

				for (int j = 0; j < ArcSegmentCount; j++)
				{
					float cosA = (float)Math.Cos(sector.startAngle + (j * angleStep));
					float sinA = (float)Math.Sin(sector.startAngle + (j * angleStep));

					outerArc[j] = new PointF(sector.center.X + (outerRx * cosA), sector.center.Y + (outerRx * sinA));

					if (!isFullArea)
					{
						innerArc[j] = new PointF(sector.center.X + (innerRx * cosA), sector.center.Y + (innerRx * sinA));
					}
				}

				if (!isFullArea)
				{
					Array.Reverse(innerArc);
				}

				// The literals 10 and 20 must equal ArcSegmentCount and twice it, because the loop
				// indexes the outer and inner sample arrays by that count.
				int polygonSize = isFullArea ? 10 : 20;
				Color[] colors = new Color[polygonSize];
				for (int k = 0; k < polygonSize; k++)
				{
					float power;
					if (k < ArcSegmentCount)
					{
						power = lc.GetFiniteLightPower(outerArc[k]);
					}
					else
					{
						power = lc.GetFiniteLightPower(innerArc[k - ArcSegmentCount]);
					}

					if (fillStyle.EffectiveStyle != BackdropStyle.Solid)
					{
						colors[k] = LightCalculator2.GetLightMaskingColor(power);
					}
					else
					{
						colors[k] = LightCalculator2.GetSpotlitColor(fillStyle.Color, power);
					}
				}

				PathEx secPath = new PathEx();
				PathExtensions.AddLines(secPath, TransformPoints(outerArc));

				if (!isFullArea)
				{
					PathExtensions.AddLines(secPath, TransformPoints(innerArc));
				}

				secPath.CloseAllFigures();

				try
				{
					Color centerColor;
					PointF origin = PointF.Empty;
					// A full ring takes its centre colour from the power at the sector centre,
					// with the gradient origin at the projected centre. A partial sector averages
					// the sampled colours and leaves the origin empty.
					if (isFullArea)
					{
						float centerPower = lc.GetFiniteLightPower(sector.center);
						origin = centerPoint;
						if (fillStyle.EffectiveStyle != BackdropStyle.Solid)
						{
							centerColor = LightCalculator2.GetLightMaskingColor(centerPower);
						}
						else
						{
							centerColor = LightCalculator2.GetSpotlitColor(fillStyle.Color, centerPower);
						}
					}
					else
					{
						centerColor = GeometryUtils.GetAverageColor(colors);
					}

					FillStyle2 pathFill = new FillStyle2(secPath, origin, centerColor, colors[0], null);
					var path = sector.ToGraphicsPath(this);
					if (path != null)
					{
						_canvas.FillAndDrawPath(pathFill, null, path);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The fill transform is computed only for gradient and picture fills, where the fill has
		/// its own coordinate space. When both styles are null nothing is sent to the canvas.
		/// </summary>
		private void FillAndDrawPath(StrokeStyle lineStyle, Backdrop2 fillStyle, PathEx path)
		{
			FillStyle2 fill = null;
			if (fillStyle != null)
			{
				Matrix3x2? matrix = null;
				if (fillStyle.Gradient != GradientType.None || fillStyle.EffectiveStyle == BackdropStyle.Gradient || fillStyle.EffectiveStyle == BackdropStyle.Picture)
				{
					matrix = GetFillTransform(fillStyle);
				}

				fill = new FillStyle2(fillStyle, matrix);
			}

			if (fill != null || lineStyle != null)
			{
				_canvas.FillAndDrawPath(fill, lineStyle, path);
			}
		}

		/// <summary>
		/// The polyline must already be in device coordinates; a null style draws nothing.
		/// </summary>
		private void DrawPolylineCore(StrokeStyle lineStyle, PointF[] polyline, bool isClosed, bool isCentered)
		{
			if (lineStyle == null)
			{
				return;
			}

			_canvas.DrawPolyLine(lineStyle, polyline, isClosed, isCentered);
		}

		/// <summary>
		/// The polygon must already be in device coordinates; its outline is drawn closed after the
		/// fill.
		/// </summary>
		private void FillPolygonCore(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF[] polygon)
		{
			if (fillStyle != null)
			{
				Matrix3x2? matrix = null;
				if (fillStyle.Gradient != GradientType.None || fillStyle.EffectiveStyle == BackdropStyle.Gradient || fillStyle.EffectiveStyle == BackdropStyle.Picture)
				{
					matrix = GetFillTransform(fillStyle);
				}

				FillStyle2 fill = new FillStyle2(fillStyle, matrix);
				_canvas.FillPolygon(fill, polygon);
			}

			if (lineStyle != null)
			{
				_canvas.DrawPolyLine(lineStyle, polygon, true, false);
			}
		}

		private void DrawPolarPolygon(StrokeStyle lineStyle, Backdrop2 fillStyle, PolarPolygon2 polygon)
		{
			PathEx path = polygon.ToGraphicsPath(this);
			if (path != null)
			{
				FillAndDrawPath(lineStyle, fillStyle, path);
			}
		}

		private void DrawSector(StrokeStyle lineStyle, Backdrop2 fillStyle, SectorGeometry sector)
		{
			PathEx path = sector.ToGraphicsPath(this);
			if (path != null)
			{
				FillAndDrawPath(lineStyle, fillStyle, path);
			}
		}

		/// <summary>
		/// Builds a path-gradient fill from the polygon outline, the average of the colours and the
		/// first colour, and paints it over the device-space polygon.
		/// </summary>
		private void DrawLightmap(PointF[] polygon, Color[] colors)
		{
			PathEx path = new PathEx();
			PathExtensions.AddPolygon(path, polygon);
			FillStyle2 fill = new FillStyle2(path, PointF.Empty, GeometryUtils.GetAverageColor(colors), colors[0], null);
			_canvas.FillPolygon(fill, polygon);
		}

		/// <summary>
		/// Finds the projected base centre and the projected top centre, or the apex for a
		/// narrowing wall, and then sets the plane back. For a cylinder it builds a linear gradient
		/// across the wall. For a cone it builds a path gradient toward the apex. In both cases the
		/// colours come from the sampled light powers.
		/// </summary>
		private void DrawPolarLightmap(Backdrop2 fillStyle, PolarPolygon2 polygon)
		{
			Vector3d origin = PlaneOrigin;
			Vector3d axisX = PlaneAxisX;
			Vector3d axisY = PlaneAxisY;
			Vector3d normal = PlaneNormal;
			float topRadiusFactor = polygon.TopRadiusFactor;
			float height = polygon.Height;
			// A factor of 1 uses the wall height. Otherwise the apex is at height/(1 − f), for
			// example 20 for height 10 and factor 0.5.
			float apexHeight = topRadiusFactor == 1 ? height : height / (1 - topRadiusFactor);

			PointF[] centerPoints = new[] { polygon.Center };
			PointF bottomCenter = TransformPoints(centerPoints)[0];
			SetPlane(origin + normal * apexHeight, axisX, axisY);
			PointF topCenter = TransformPoints(centerPoints)[0];
			SetPlane(origin, axisX, axisY);

			if (!(DirectionalLightRatio > 0))
			{
				return;
			}

			GetLightPoints(polygon, out PointF[] lightPoints, out float[] lightPowers);
			Color[] colors = new Color[lightPowers.Length];
			for (int i = 0; i < lightPowers.Length; i++)
			{
				colors[i] = fillStyle.EffectiveStyle == BackdropStyle.Solid
					? LightCalculator2.GetSpotlitColor(fillStyle.Color, lightPowers[i])
					: LightCalculator2.GetLightMaskingColor(lightPowers[i]);
			}

			FillStyle2 fill = null;
			PathEx path = polygon.ToGraphicsPath(this);

			if (topRadiusFactor == 1)
			{
				RectangleF bounds;
				Matrix3x2 matrix;
				// The gradient's matrix is found on a plane through the first light point, spanned
				// by the chord direction and the wall normal. The finally block puts the original
				// plane back.
				try
				{
					Vector3d start = origin + axisX * lightPoints[0].X + axisY * lightPoints[0].Y;
					Vector3d direction = axisX * (lightPoints[lightPoints.Length - 1].X - lightPoints[0].X) + axisY * (lightPoints[lightPoints.Length - 1].Y - lightPoints[0].Y);
					float length = direction.Length;
					direction /= length;
					var fitted = fillStyle.Clone() as Backdrop2;
					bounds = new RectangleF(0, 0, length, height);
					fitted.FitToRectangle(bounds);
					SetPlane(start, direction, normal);
					matrix = GetFillTransform(fitted);
				}
				finally
				{
					SetPlane(origin, axisX, axisY);
				}

				lightPoints = TransformPoints(lightPoints);
				float[] positions = new float[lightPoints.Length];
				FloatPoint axis = !(new FloatPoint(topCenter) - new FloatPoint(bottomCenter));
				// Each position is a projection onto the vector formed by ! on the bottom-to-top
				// axis. The loop runs backwards so the last position is computed first and can
				// divide the others. The last position is then forced to 1.
				for (int i = lightPoints.Length - 1; i >= 0; i--)
				{
					positions[i] = (float)ScalarProjection(axis, new FloatPoint(lightPoints[i]) - new FloatPoint(lightPoints[0]));
					if (i + 1 != lightPoints.Length)
					{
						positions[i] /= positions[lightPoints.Length - 1];
					}
				}

				positions[lightPoints.Length - 1] = 1;

				if (bounds != RectangleF.Empty)
				{
					try
					{
						BlendEx blend = new BlendEx(colors.Length);
						blend.Factors = GetBlendFactors(colors, out int first, out int last);
						blend.Positions = positions;
						PathEx inversePath = path.Clone();
						inversePath.Transform(MatrixEx.Invert(matrix));
						RectangleF fillBounds = inversePath.GetBounds();
						fill = new FillStyle2(colors[first], colors[last],
											  new PointF(fillBounds.Left, fillBounds.Top + fillBounds.Height / 2f),
											  new PointF(fillBounds.Right, fillBounds.Top + fillBounds.Height / 2f),
											  blend, matrix);
					}
					catch
					{
					}
				}
			}
			else
			{
				// The cone gradient uses an outline through the sampled points and the apex,
				// centred on the apex, with a two-stop blend from 0 to 1.
				PathEx conePath = new PathEx();
				PathExtensions.AddLines(conePath, TransformPoints(lightPoints));
				PathExtensions.AddLineTo(conePath, topCenter);
				conePath.CloseAllFigures();

				try
				{
					BlendEx blend = new BlendEx(2);
					blend.Positions[0] = 0;
					blend.Positions[1] = 1;
					blend.Factors[0] = 0;
					blend.Factors[1] = 1;
					fill = new FillStyle2(conePath, topCenter, GeometryUtils.GetAverageColor(colors), colors[0], blend);
				}
				catch
				{
				}
			}

			if (fill != null)
			{
				_canvas.FillAndDrawPath(fill, null, path);
			}
		}

		/// <summary>
		/// Takes 2 samples for sweeps under 0.1 radians and ArcSegmentCount otherwise. The light
		/// points are offsets from the wall centre, not including Center. For narrowing walls they
		/// are pushed out by 1/cos(step/2).
		/// </summary>
		private void GetLightPoints(PolarPolygon2 polygon, out PointF[] lightPoints, out float[] lightPowers)
		{
			float rx = polygon.Rx;
			float ry = polygon.Ry;
			double sa = polygon.StartAngle;
			double sweep = polygon.SweepAngle;
			float trf = polygon.TopRadiusFactor;

			int num = (sweep < 0.1) ? 2 : ArcSegmentCount;

			lightPoints = new PointF[num];
			lightPowers = new float[num];

			float tan = 0;
			if (trf != 1f)
			{
				// Tilts the radial normal by (1 − f)·r²/height along the plane normal so it stays
				// perpendicular to a sloped wall. For example, r 10, factor 0.5 and height 10 give
				// a tilt of 5 on a radial length of 10.
				float rm = (rx + ry) / 2;
				tan = (1 - trf) * rm * rm / polygon.Height;
			}

			var step = (float)(sweep / (num - 1));
			float ff = trf < 1 ? (float)Math.Cos(step / 2) : 1;

			for (int i = 0; i < num; i++)
			{
				var p = new PointF((float)(rx * Math.Cos(sa + i * step)), (float)(ry * Math.Sin(sa + i * step)));
				lightPoints[i] = new PointF(p.X / ff, p.Y / ff);

				Vector3d v = PlaneAxisX * p.X + PlaneAxisY * p.Y + PlaneNormal * tan;
				v /= v.Length;
				// Inner walls and left-handed worlds each negate the normal, so applying both
				// gives the outward normal back.
				if (!polygon.IsOuterNormal)
				{
					v = -v;
				}

				if (LeftHandWorld)
				{
					v = -v;
				}

				Vector3d t;
				if (InfiniteLightSource)
				{
					t = NormalizedLightSource;
				}
				else
				{
					var absPos = PlaneOrigin + PlaneAxisX * (polygon.Center.X + p.X) + PlaneAxisY * (polygon.Center.Y + p.Y);
					t = LightSource - absPos;
					t /= t.Length;
				}

				lightPowers[i] = LightCalculator2.GetLightPower(t, v, DirectionalLightRatio);
			}
		}

		/// <summary>
		/// Weights each colour by alpha times brightness, in 0..1. first and last are the first
		/// indices of the minimum and maximum. Weights are rescaled so the minimum maps to 0 and
		/// the maximum to 1; for example, 0.2, 0.5 and 0.8 give 0, 0.5 and 1. When all weights are
		/// equal every factor is 0.
		/// </summary>
		private static float[] GetBlendFactors(Color[] bottomLightColors, out int first, out int last)
		{
			var factors = new float[bottomLightColors.Length];
			for (int i = 0; i < bottomLightColors.Length; i++)
			{
				factors[i] = bottomLightColors[i].A * bottomLightColors[i].GetBrightness() / 255;
			}

			first = factors.ToList().IndexOf(factors.Min());
			last = factors.ToList().IndexOf(factors.Max());

			float[] positions = new float[bottomLightColors.Length];
			if (last == first)
			{
				return positions;
			}

			for (int i = 0; i < bottomLightColors.Length; i++)
			{
				float ui = bottomLightColors[i].A * bottomLightColors[i].GetBrightness() / 255;
				positions[i] = (ui - factors[first]) / (factors[last] - factors[first]);
			}

			return positions;
		}
	}
}
