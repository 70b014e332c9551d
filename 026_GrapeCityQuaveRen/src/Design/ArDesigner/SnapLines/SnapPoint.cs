/*
 * Models points that report items can snap to in the section designer. A SnapPoint stores a
 * report-coordinate point, its snap line type and a direction derived from that type.
 * SurfaceSnapPoint adds the section surface the point belongs to, so the point can be shifted by
 * an offset and mapped to designer coordinates. SnapDistance gives a per-side tolerance, and
 * SnapResult carries a horizontal and a vertical snap point with their deltas.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
	internal struct SnapDistance
	{
		/// <summary>
		/// Shared tolerance of 0.05 on all four sides; SnapPoint.SnapDistance returns it for every
		/// point, whatever its line type.
		/// </summary>
		public static readonly SnapDistance Default;
		private const float DefaultSnapDistance = 0.05f;
		private readonly float _left;
		private readonly float _top;
		private readonly float _right;
		private readonly float _bottom;

		static SnapDistance()
		{
			Default = new SnapDistance(DefaultSnapDistance, DefaultSnapDistance, DefaultSnapDistance, DefaultSnapDistance);
		}

		internal SnapDistance(float left, float top, float right, float bottom)
		{
			this._left = left;
			this._top = top;
			this._right = right;
			this._bottom = bottom;
		}

		public float Left
		{
			get
			{
				return _left;
			}
		}

		public float Top
		{
			get
			{
				return _top;
			}
		}

		public float Right
		{
			get
			{
				return _right;
			}
		}

		public float Bottom
		{
			get
			{
				return _bottom;
			}
		}
	}

	internal class SnapPoint
	{
		private readonly SnapDirection _snapDirection;
		private readonly SnapLineType _snapLineType;
		private readonly PointF _point;
		/// <summary>
		/// Sentinel at the origin with the bare __Section type and direction Both, which makes
		/// IsEmpty true for it.
		/// </summary>
		public static readonly SnapPoint Empty;

		static SnapPoint()
		{
			Empty = new SnapPoint(SnapLineType.__Section, SnapDirection.Both, PointF.Empty);
		}

		/// <summary>
		/// The chained constructor derives the direction from the line type. A requested Both then
		/// replaces it; a requested Horizontal or Vertical is not applied, so the derived value
		/// stays.
		/// </summary>
		internal SnapPoint(SnapLineType snapLineType, SnapDirection snapDirection, PointF point)
			: this(snapLineType, point)
		{
			if (snapDirection == SnapDirection.Both)
				this._snapDirection = snapDirection;
		}

		internal SnapPoint(SnapLineType snapLineType, PointF reportPoint)
		{
			// The section flag is masked off before the type is classified. Only BoundRight (or a
			// section's right edge) then gives Horizontal, and every other type gives Vertical.
			SnapLineType snapLineType1 = snapLineType & ~SnapLineType.__Section;

			if (snapLineType1 == SnapLineType.BoundRight)
				this._snapDirection = SnapDirection.Horizontal;
			else
				this._snapDirection = SnapDirection.Vertical;

			_snapLineType = snapLineType; 
			this._point = reportPoint;
		}

		public float X
		{
			get
			{
				return this._point.X;
			}
		}

		public float Y
		{
			get
			{
				return this._point.Y;
			}
		}

		public SnapDirection SnapDirection
		{
			get
			{
				return this._snapDirection;
			}
		}

		public SnapDistance SnapDistance
		{
			get
			{
				return SnapDistance.Default;
			}
		}

		public SnapLineType SnapLineType
		{
			get
			{
				return this._snapLineType;
			}
		}

		public PointF ToPointF()
		{
			return _point;
		}

		public override string ToString()
		{
			return string.Format("ReportPoint (x= {0}; y = {1})", _point.X, _point.Y);
		}

		public bool IsEmpty
		{
			get
			{
				// Both tests are needed: a point at (0,0) with any other type, such as BoundRight,
				// is not empty.
				return this._point.IsEmpty && _snapLineType == SnapLineType.__Section;
			}
		}

	}

	/// <summary>
	/// This attribute must be defined for a <see cref="Design.ISnapPointProvider"/> class.
	/// Without this attribute, designer must search through the assembly to find a <see cref="Design.ISnapPointProvider"/> 
	/// interface implemented on the object.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = true )]
	internal sealed class SnapPointProviderAttribute : Attribute
	{
		/// <summary>
		/// Set only by the constructor, which rejects null, so this is never null.
		/// </summary>
		private readonly Type _providerType;

		public SnapPointProviderAttribute(Type providerType)
		{
			if (providerType == null)
				throw new ArgumentNullException("providerType");
			_providerType = providerType;
		}

		public Type ProviderType
		{
			get { return _providerType; }
		}
	}

	/// <summary>
	/// Pairs the snap point for each axis with the offset that goes with it.
	/// </summary>
	internal struct SnapResult
	{
		public readonly SnapPoint HorizontalSnapPoint;
		public readonly float HorizontalDelta;
		public readonly SnapPoint VerticalSnapPoint;
		public readonly float VerticalDelta;

		internal SnapResult(SnapPoint horizontalSnapPoint, float horizontalDelta, SnapPoint verticalSnapPoint, float verticalDelta)
		{
			HorizontalSnapPoint = horizontalSnapPoint;
			HorizontalDelta = horizontalDelta;
			VerticalSnapPoint = verticalSnapPoint;
			VerticalDelta = verticalDelta;
		}
	}

	internal sealed class SurfaceSnapPoint : SnapPoint
	{
		private readonly SectionSurface _sectionSurface;

		public SurfaceSnapPoint(SnapPoint point, SectionSurface surface)
			: base(point.SnapLineType, point.SnapDirection, point.ToPointF())
		{
			_sectionSurface = surface;
		}

		public SectionSurface Surface
		{
			get { return _sectionSurface; }
		}

		/// <summary>
		/// Builds a new point on the same surface, shifted by delta; for example, (1.0, 0.5) moved
		/// by (0.25, 0) gives (1.25, 0.5). The direction is derived again from the type unless it
		/// was Both.
		/// </summary>
		public static SurfaceSnapPoint Move(SizeF delta, SurfaceSnapPoint movingPoint)
		{
			return new SurfaceSnapPoint(new SnapPoint(movingPoint.SnapLineType, movingPoint.SnapDirection, movingPoint.ToPointF() + delta), movingPoint.Surface);
		}

		public Point ToDesignerPoint()
		{
			// The mapping to designer coordinates is left to the owning surface. That surface must
			// be non-null here, since the constructor does not check it.
			return _sectionSurface.ToDesigner(ToPointF());
		}
	}
}
