/*
 * Draws each funnel item as a 3D solid. CreateFunnelSegment builds a FunnelSegment for each item
 * with that point's fill and border, and SortFunnelSegment orders the segments by how far their
 * centre's Y lies from the device's observer point, farthest first. When drawn, a segment compares
 * the neck boundary (funnelTop plus NeckHeight) with its own bounds. From that it picks a tapered
 * cone or pyramid, a constant-width solid, or a neck shape, and draws it on a plane derived from
 * the device's last plane. Neck draws its caps and walls in an order chosen from which planes face
 * the observer.
 */
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	#region Funnel3D class

	/// <summary>
	/// System class. Implements drawing 3D funnel.
	/// </summary>
    internal sealed class Funnel3D : Funnel
	{
		#region Ctor
		public Funnel3D(ChartLayer layer) : base(layer) 
		{
		}
		#endregion

		#region Class FunnelSegment
		/// <summary>
		/// One funnel item: bounds in layer coordinates plus top and bottom width factors relative
		/// to bounds.Width. Base style and rotation come from the series style when it is
		/// SeriesStyleFunnelPyramid; otherwise the base is square and rotation is zero.
		/// </summary>
		private class FunnelSegment : Shape
		{
			const int VERTEX_COUNT = 4;
			const float DEFAULT_DEPTH = 1.0f;

			/// <summary>
			/// Midpoint of bounds, read by Comparer to order segments.
			/// </summary>
			PointF center;	
			RectangleF bounds;
			float topFactor;
			float bottomFactor;
			Funnel3D funnel;		

			float rotationAngle;

			BaseStyle baseStyle = BaseStyle.SquareBase;

			Line _lineStyle;		
			Backdrop _fillStyle;

			public Backdrop FillStyle 
			{
				get { return _fillStyle;  }
				set { _fillStyle = value; }
			}

			public Line LineStyle 
			{
				get { return _lineStyle;  }
				set { _lineStyle = value; }
			}

			public PointF Center
			{
				get { return center; }
			}

			#region Comparer class
			internal sealed class Comparer : IComparer
			{
				Vector3d observer;

				public Comparer(Device device)
				{
					observer = device.GetObserverPoint();
				}

				#region IComparer implementation
				/// <summary>
				/// Returns the sign of (distance of y's centre Y from the observer) minus (distance
				/// of x's), so the farther segment sorts first. E.g. observer Y 0 with centres at
				/// 10 and 30: Compare(seg at 10, seg at 30) gives +1, which places the 30 segment
				/// ahead. The same reference returns 0.
				/// </summary>
				public int Compare(object x, object y)
				{
					if (x == y)
						return 0;

					FunnelSegment seg1 = (FunnelSegment)x;
					FunnelSegment seg2 = (FunnelSegment)y;

					double previousDistance = System.Math.Abs(observer.Y - seg1.Center.Y);
					int delta = System.Math.Sign( System.Math.Abs(observer.Y - seg2.Center.Y) - previousDistance );

					return delta;
				}
				#endregion
			}
			#endregion

			#region Ctor
			public FunnelSegment
				(
				RectangleF bounds,
				float topFactor,
				float bottomFactor,
				Funnel3D funnel,
				int itemIndex,
				SeriesView sv): base(itemIndex, sv.ControlMouseHandler)
			{
				this.bounds = bounds;
				this.topFactor = topFactor;
				this.bottomFactor = bottomFactor;
				this.funnel = funnel;

				center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

				SeriesStyleFunnelPyramid funnelPyramidStyle = sv.Style as SeriesStyleFunnelPyramid;
				if (funnelPyramidStyle != null)
				{
					baseStyle = funnelPyramidStyle.BaseStyle;
					rotationAngle = funnelPyramidStyle.RotationAngle;
				}
			}
			#endregion

			#region Shape overrides

			protected override void DrawInternal(Device device)
			{
				// checking for a case when top and/or bottom width is no more than 1 logical unit to avoid division by zero
				float sTop = topFactor * bounds.Width;
				float sBottom = bottomFactor * bounds.Width;
				if (sTop < 1 && sBottom < 1)
					return;

				float neckHeight = funnel.funnelTop + funnel.NeckHeight;
                float neckWidth = System.Math.Max(funnel.NeckWidth, MinNeckWidth); //neckWidth min = 0.1f

				// Picks the wider end. With top 0.5, bottom 0.8 and width 100, sTop is 50 and
				// sBottom 80, so updown is true and the solid is built from the 80-wide end with
				// localFactor 0.625. If sBottom is zero while sTop is at least 1, the ratio is
				// infinite and the else branch runs.
				bool updown = (sTop/sBottom < 1f);

				Vector3d originOffset = device.LastPlaneOrigin;
				Vector3d oxOffset = device.LastPlaneOx;
				Vector3d oyOffset = device.LastPlaneOy;

				RectangleF localBounds;
				float localFactor;
				if (updown)
				{
					// The local rectangle is centred horizontally on zero and starts at y 0; the
					// origin moves to the horizontal middle of bounds at its top edge (bounds.Y).
					localBounds = new RectangleF(-(bottomFactor * bounds.Width / 2), 0, bottomFactor * bounds.Width, bounds.Height);
					localFactor = sTop/sBottom;
					originOffset += oxOffset * (bounds.X + bounds.Width / 2) + oyOffset * (bounds.Y);
				}
				else
				{
					localBounds = new RectangleF(-(topFactor * bounds.Width / 2), 0, topFactor * bounds.Width, bounds.Height);
					localFactor = sBottom/sTop;
					// Here the origin sits at the bottom edge, and the plane is later set with
					// negated axes, so the wider top end is still built at local y 0.
					originOffset += oxOffset * (bounds.X + bounds.Width / 2) + oyOffset * (bounds.Y + bounds.Height);
				}

				// limit top vertex
				Shape shape;
				// The neck boundary lies strictly inside this segment, so a neck is built whose
				// narrow part is neckHeight - bounds.Y tall.
				if (bounds.Y < neckHeight && neckHeight < bounds.Y + bounds.Height)
				{
					shape = CreateNeck(localBounds, neckWidth, neckHeight - bounds.Y);
				}
				else if (neckHeight <= bounds.Y)
				{
					// The segment starts at or past the neck boundary, so it is a plain tapered
					// solid.
					shape = CreateConeBased(localBounds, localFactor);
				}
				else
				{
					// The segment ends at or before the neck boundary, so it keeps one width (top
					// factor 1).
					shape = CreateCylinderBased(localBounds, neckWidth);
				}

				// StateKeeper restores the device state when disposed, so the plane set for this
				// segment does not carry over to later shapes.
				using (new Device.StateKeeper(device))
				{
					if (updown)
					{
						device.SetPlane(originOffset, oxOffset, oyOffset);
					}
					else
					{
						// flip y-axis
						device.SetPlane(originOffset, -oxOffset, -oyOffset);
					}
					device.Draw(shape);
				}
			}

			/// <summary>
			/// A square base gives a four-sided Pyramid3D turned by rotationAngle; any other base
			/// gives a Cone3D. Both use depth 1, with TopRadiusFactor as the ratio of the narrow
			/// end to the wide end.
			/// </summary>
			protected Shape CreateConeBased(RectangleF localBounds, float localFactor)
			{
				Shape r;
				if (baseStyle == BaseStyle.SquareBase)
				{
					r = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Pyramid3D(LineStyle, FillStyle, localBounds)
						{
							TopRadiusFactor = localFactor, 
							RotationAngle = rotationAngle, 
							VertexCount = VERTEX_COUNT, 
							Depth = DEFAULT_DEPTH
						};
				}
				else
				{
					r = new Cone3D(LineStyle, FillStyle, localBounds) 
						{
							TopRadiusFactor = localFactor, 
							Depth = DEFAULT_DEPTH
						};
				}
				return r;
			}

			/// <summary>
			/// Same choice as CreateConeBased but with TopRadiusFactor 1, so both ends match
			/// localBounds.Width; neckWidth is not read.
			/// </summary>
			protected Shape CreateCylinderBased(RectangleF localBounds, float neckWidth)
			{
				Shape r;
				if (baseStyle == BaseStyle.SquareBase)
				{
					r = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Pyramid3D(LineStyle, FillStyle, localBounds) 
						{
							TopRadiusFactor = 1, 
							RotationAngle = rotationAngle, 
							VertexCount = VERTEX_COUNT, 
							Depth = DEFAULT_DEPTH
						};
				}
				else
				{
					r = new Cone3D(LineStyle, FillStyle, localBounds) 
						{
							TopRadiusFactor = 1, 
							Depth = DEFAULT_DEPTH
						};
				}
				return r;
			}

			/// <summary>
			/// A square base approximates the neck with a pyramid tapering to neckWidth /
			/// localBounds.Width. A round base uses Neck only when width and height are both
			/// positive, and returns null otherwise.
			/// </summary>
			protected Shape CreateNeck(RectangleF localBounds, float neckWidth, float neckHeight)
			{
				Shape r;
				if (baseStyle == BaseStyle.SquareBase)
				{
					r = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Pyramid3D(LineStyle, FillStyle, localBounds)
					{
						TopRadiusFactor = neckWidth / localBounds.Width, 
						RotationAngle = rotationAngle, 
						VertexCount = VERTEX_COUNT, 
						Depth = DEFAULT_DEPTH 
					};
				}
				else if (neckWidth > 0 && neckHeight > 0)
				{
					r = new Neck(LineStyle, FillStyle, localBounds, neckWidth, neckHeight);
				}
				else
				{
					r = null;
				}
				return r;
			}

			#endregion
		}
		#endregion

		#region Class Neck
        //we need front to back drawing sequence
		private class Neck : Shape
		{
			RectangleF bounds;
			float neckWidth;
			float neckHeight;

			Line lineStyle;
			Backdrop fillStyle;

			/// <summary>
			/// Throws ArgumentException when a size is not positive or exceeds its side of bounds
			/// by more than 0.001.
			/// </summary>
			public Neck(Line lineStyle, Backdrop fillStyle, RectangleF bounds, float neckWidth, float neckHeight)
			{
				if (neckWidth <= 0 || neckWidth - bounds.Width > 1f / 1000)
					throw new System.ArgumentException("Neck.ctor: neckWidth must be in a valid range!");

				if (neckHeight <= 0 || neckHeight - bounds.Height > 1f / 1000)
					throw new System.ArgumentException("Neck.ctor: neckHeight must be in a valid range!");

				this.lineStyle = lineStyle;
				this.fillStyle = fillStyle;		
		
				this.bounds = bounds;
				this.neckWidth = neckWidth;
				this.neckHeight = neckHeight;
			}

			/// <summary>
			/// Draws the solid in local plane coordinates: a top disk of bounds.Width, a tapered
			/// wall over depth - neckHeight narrowing to neckWidth, a straight wall of neckWidth
			/// over neckHeight, and a disk closing the bottom. Each part gets a slot from 0 to 3
			/// and is drawn when the loop reaches that slot.
			/// </summary>
			protected override void DrawInternal(Device device)
			{
				using (new Device.StateKeeper(device))
				{
					// z-axis is pointing to the observer, all coordinates are centerd into (0,0,0),
					// polar drawing algorithm is clockwised - if to apply Cartesian coord system
					Vector3d ox = device.LastPlaneOx;
					Vector3d oy = device.LastPlaneOy;
					Vector3d oz = -device.LastPlaneOz;

					RectangleF emptyBounds = new RectangleF(-neckWidth / 2, -neckWidth / 2, neckWidth, neckWidth);
					RectangleF localBounds = new RectangleF(-bounds.Width / 2, -bounds.Width / 2, bounds.Width, bounds.Width);

					float localFactor = neckWidth / bounds.Width;
					float depth = bounds.Height;

					// calc position of the neck if it will be draw explicitly
					Vector3d originOffset = device.LastPlaneOrigin;
					// The origin moves to the horizontal middle and top edge of bounds, matching
					// the origin FunnelSegment uses.
					originOffset += ox * (bounds.X + bounds.Width / 2);
					originOffset += oy * bounds.Y;

					// In order to save time, two invisible faces determine: the face is invisible if not IsPlaneOrientedToObserver. If we know orientation of colatetal face, then we automatically
					// know an opposite face orientation - I guess, of any solid is always convex.
					int topFaceNo = device.IsPlaneOrientedToObserver(originOffset, ox, -oz) ? 3 : 0;
					// Caps facing the observer get slot 3 and are drawn last; the others get slot
					// 0 and are drawn first.
					int bottomFaceNo = device.IsPlaneOrientedToObserver(originOffset + oy * depth, ox, oz) ? 3 : 0;

					// Search for the second invisible face.
					int topCliffNo;
					int bottomCliffNo;
					// The walls are ordered by whether the plane where they meet faces the
					// observer: if it does, the tapered wall draws before the straight one,
					// otherwise after it.
					if (device.IsPlaneOrientedToObserver(originOffset + oy * (depth - neckHeight), ox, oz))
					{
						topCliffNo = 1;
						bottomCliffNo = 2;
					}
					else
					{
						topCliffNo = 2;
						bottomCliffNo = 1;
					}

					// drawing of three full and an extra empty shape
					for (int i = 0; i < 4; ++i)
					{
						// (0) Draw if top face is visible
						if (i == topFaceNo)
						{
							device.SetPlane(originOffset, ox, -oz);
							device.DrawSector(lineStyle, fillStyle, new PointF(0, 0), 
								0, 0, 
								localBounds.Width / 2, localBounds.Width / 2, 
								0, (float)(System.Math.PI * 2), false);
						}

						// (3) if cross is open
						if (i == bottomFaceNo && neckWidth > 1 )
						{
							// The bottom disk is skipped when the neck is 1 unit wide or less.
							device.SetPlane(originOffset + oy * depth, ox, oz);
							device.DrawSector(lineStyle, fillStyle, new PointF(0, 0), 
								0, 0, 
								neckWidth / 2, neckWidth / 2, 
								0, (float)(System.Math.PI * 2), false);
						}

						// (1) Draw if cliff is visible
						if (i == topCliffNo)
						{
							device.SetPlane(originOffset, ox, oz);
							device.DrawPolarPolygon(null, 
								fillStyle,
								new PointF(0, 0),
								localBounds,
								depth - neckHeight, 
								0, (float)(System.Math.PI * 2),
								localFactor);
						}

						// (2) Draw if bottom cliff is visible
						if (i == bottomCliffNo && neckHeight > 1 && emptyBounds.Width > 1 && emptyBounds.Height > 1)
						{
							// The straight wall starts where the tapered wall ends; it is skipped
							// when the neck height or width is 1 or less.
							device.SetPlane(originOffset + oy * (depth - neckHeight), ox, oz);
							device.DrawPolarPolygon(null, 
								fillStyle,
								new PointF(0, 0),
								emptyBounds,
								neckHeight, 
								0, (float)(System.Math.PI * 2),
								0.99f);
							
						}
					}
				}
			}
		}
        /// <summary>
        /// Lower limit applied to funnel.NeckWidth in FunnelSegment.DrawInternal, so a zero or
        /// negative neck width becomes 0.1.
        /// </summary>
        private static float MinNeckWidth = 0.1f;
        #endregion

        #region Overrides
        /// <summary>
        /// The fill is fitted to the item's bounds, and the border comes from the item's point
        /// style.
        /// </summary>
        protected override Shape CreateFunnelSegment(RectangleF bounds, float topFactor, float bottomFactor, int itemIndex, SeriesView sv)
		{
			FunnelSegment funnelSegment = new FunnelSegment(
                bounds, topFactor, bottomFactor, this, itemIndex, sv);
			
			if ( funnelSegment != null )
			{
				funnelSegment.FillStyle = sv.GetPointFillStyle(itemIndex, bounds, false);
				funnelSegment.LineStyle = sv.GetPointBorderStyle(itemIndex);
			}
			return funnelSegment;
		}

		/// <summary>
		/// Sorts the list in place, farthest first, via Comparer; the observer point is read once,
		/// when the comparer is created.
		/// </summary>
		protected override void SortFunnelSegment(ArrayList shapes, Device device)
		{
			shapes.Sort(new FunnelSegment.Comparer(device));
		}

		#endregion
	}
	#endregion

}
