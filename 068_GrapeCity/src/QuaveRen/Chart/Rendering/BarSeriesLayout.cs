using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using Bn = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Ln = GrapeCity.QuaveRen.Chart.Graphics.Line;
using Si = GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Lays out the slices of a funnel-like bar series.
	/// </summary>
	internal sealed class BarSeriesLayout : FunnelRenderer
	{
		/// <summary>
		/// Smallest width of the cap of a slice that crosses the bottom inset.
		/// </summary>
		private static float minimumWidth = 0.1f;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarSeriesLayout"/> class.
		/// </summary>
		/// <param name="layer">Chart layer.</param>
		public BarSeriesLayout( ChartLayer layer ) : base( layer )
		{
		}

		/// <summary>
		/// Creates the element of a single slice.
		/// </summary>
		/// <param name="bounds">Rectangle the slice fits to.</param>
		/// <param name="lower">Width of the lower edge, relative to the width of the slice.</param>
		/// <param name="upper">Width of the upper edge, relative to the width of the slice.</param>
		/// <param name="index">Point index.</param>
		/// <param name="series">Series the data is taken from.</param>
		/// <returns>The slice.</returns>
		protected override ChartItem CreateSlice( RectangleF bounds, float lower, float upper, int index, DataSeries series )
		{
			// The backdrop is fitted to the slice's own bounds, so its gradient spans each slice
			// rather than the whole series.
			BarEntry entry = new BarEntry( bounds, lower, upper, this, index, series );
			entry.Backdrop = series.GetBackdrop( index, bounds, false );
			entry.Line = series.GetLine( index );

			return entry;
		}

		/// <summary>
		/// Sorts the slices by their distance from the viewer.
		/// </summary>
		/// <param name="items">Slices.</param>
		/// <param name="renderer">Renderer.</param>
		protected override void PostProcess( ArrayList items, ChartRendererBase renderer )
		{
			// Farthest slices come first so that nearer ones, added later, paint over them.
			items.Sort( new BarEntry.BarEntryComparer( renderer ) );
		}

		/// <summary>
		/// Represents a single slice.
		/// </summary>
		private class BarEntry : ChartItem
		{
			private const int PolygonSides = 4;

			private const float RadiusRatio = 1f;

			/// <summary>
			/// Gets or sets the backdrop of the slice.
			/// </summary>
			public Bn Backdrop
			{
				get
				{
					return backdrop;
				}
				set
				{
					backdrop = value;
				}
			}

			/// <summary>
			/// Gets or sets the line of the bounds.
			/// </summary>
			public Ln Line
			{
				get
				{
					return line;
				}
				set
				{
					line = value;
				}
			}

			/// <summary>
			/// Gets the slice center.
			/// </summary>
			public PointF Center
			{
				get
				{
					return center;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="BarEntry"/> class.
			/// </summary>
			/// <param name="bounds">Location and size of the slice, in pixels.</param>
			/// <param name="lower">Width of the lower edge, relative to the width of the slice.</param>
			/// <param name="upper">Width of the upper edge, relative to the width of the slice.</param>
			/// <param name="owner">Parent layout.</param>
			/// <param name="index">Point index.</param>
			/// <param name="series">Parent series.</param>
			public BarEntry( RectangleF bounds, float lower, float upper, BarSeriesLayout owner, int index, DataSeries series ) : base( index, series.MouseHandler )
			{
				this.bounds = bounds;
				lowerFraction = lower;
				upperFraction = upper;
				this.owner = owner;
				// The center is kept only for depth sorting; only its Y is compared.
				center = new PointF( bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2 );
				FunnelSeriesStyle style = series.Style as FunnelSeriesStyle;
				if( style != null )
				{
					baseKind = (Si.BaseStyle)style.BaseKind;
					rotation = style.Rotation;
				}
			}

			/// <summary>
			/// Renders this slice.
			/// </summary>
			/// <param name="renderer">Coordinate rotator and state storage.</param>
			protected override void Render( ChartRendererBase renderer )
			{
				float lowerWidth = this.lowerFraction * this.bounds.Width;
				float upperWidth = this.upperFraction * this.bounds.Width;
				// A slice whose both edges are under one pixel wide is skipped entirely; no item
				// is added.
				if( lowerWidth < 1f && upperWidth < 1f )
				{
					return;
				}

				float bottom = this.owner.m_funnelTop + this.owner.BottomInset;
				float capWidth = Math.Max( this.owner.LeftInset, BarSeriesLayout.minimumWidth );

				// The wider edge becomes the base of the shape. When upperWidth is zero the
				// division gives infinity or NaN; neither is below 1, so such a slice counts as
				// inverted.
				bool inverted = !( lowerWidth / upperWidth < 1f );
				OrientationKind origin = renderer.BasePoint;
				OrientationKind first = renderer.FirstEdge;
				OrientationKind second = renderer.SecondEdge;
				RectangleF shape;
				float ratio;
				// Example: lower 20 and upper 80 give ratio 0.25, with the base at the top edge of
				// the bounds. Lower 80 and upper 20 also give ratio 0.25, but the base is at the
				// bottom edge and the axes are flipped below.
				if( !inverted )
				{
					shape = new RectangleF( -upperWidth / 2, 0, upperWidth, this.bounds.Height );
					ratio = lowerWidth / upperWidth;
					// The shape is centered on X, so the origin sits at the horizontal middle of
					// the slice.
					origin += first * ( this.bounds.X + this.bounds.Width / 2 ) + second * this.bounds.Y;
				}
				else
				{
					shape = new RectangleF( -lowerWidth / 2, 0, lowerWidth, this.bounds.Height );
					ratio = upperWidth / lowerWidth;
					origin += first * ( this.bounds.X + this.bounds.Width / 2 ) + second * ( this.bounds.Y + this.bounds.Height );
				}

				ChartItem item;
				// Three cases: a slice that straddles the bottom inset gets a cap, one entirely
				// past it gets a tapered body, and one entirely before it gets a straight body.
				if( this.bounds.Y < bottom && bottom < this.bounds.Y + this.bounds.Height )
				{
					// The cap height is the part of the slice that lies above the inset.
					// CreateRangeShape can return null, and that null is passed to AddItem as is.
					item = this.CreateRangeShape( shape, capWidth, bottom - this.bounds.Y );
				}
				else if( bottom <= this.bounds.Y )
				{
					item = this.CreateMarker( shape, ratio );
				}
				else
				{
					item = this.CreateBandedMarker( shape, capWidth );
				}

				using( new ChartRendererBase.StateScope( renderer ) )
				{
					// Negating both edges flips the inverted shape so its wide base still starts
					// at the origin.
					if( !inverted )
					{
						renderer.SetPoints( origin, first, second );
					}
					else
					{
						renderer.SetPoints( origin, -first, -second );
					}

					renderer.AddItem( item );
				}
			}

			/// <summary>
			/// Gets the body of a slice.
			/// </summary>
			/// <param name="bounds">Size of the slice.</param>
			/// <param name="ratio">Width of the narrow edge, relative to the wide one.</param>
			/// <returns>The body.</returns>
			protected ChartItem CreateMarker( RectangleF bounds, float ratio )
			{
				if( this.baseKind == Si.BaseStyle.SquareBase )
				{
					// A square base is drawn as a four-sided spike whose Inset sets how narrow the
					// far edge is.
					return new SpikeBubble( this.Line, this.Backdrop, bounds ){
						Inset = ratio,
						StartAngle = this.rotation,
						SideCount = 4,
						SpikeLength = 1f
					};
				}

				// A round base is drawn as a cone that scales from the narrow ratio at the start
				// to full width at the end.
				return new ConeRenderer( this.Line, this.Backdrop, bounds ){
					StartScale = ratio,
					EndScale = 1f
				};
			}

			/// <summary>
			/// Gets the body of a slice with edges of equal width.
			/// </summary>
			/// <param name="bounds">Size of the slice.</param>
			/// <param name="width">Width of the cap.</param>
			/// <returns>The body.</returns>
			protected ChartItem CreateBandedMarker( RectangleF bounds, float width )
			{
				if( this.baseKind == Si.BaseStyle.SquareBase )
				{
					return new SpikeBubble( this.Line, this.Backdrop, bounds ){
						Inset = 1f,
						StartAngle = this.rotation,
						SideCount = 4,
						SpikeLength = 1f
					};
				}

				return new ConeRenderer( this.Line, this.Backdrop, bounds ){
					StartScale = 1f,
					EndScale = 1f
				};
			}

			/// <summary>
			/// Gets the body of a slice that crosses the bottom inset.
			/// </summary>
			/// <param name="bounds">Size of the slice.</param>
			/// <param name="capWidth">Width of the cap.</param>
			/// <param name="capHeight">Height of the cap.</param>
			/// <returns>The body, or <c>null</c> when nothing can be drawn.</returns>
			protected ChartItem CreateRangeShape( RectangleF bounds, float capWidth, float capHeight )
			{
				if( this.baseKind == Si.BaseStyle.SquareBase )
				{
					return new SpikeBubble( this.Line, this.Backdrop, bounds ){
						Inset = capWidth / bounds.Width,
						StartAngle = this.rotation,
						SideCount = 4,
						SpikeLength = 1f
					};
				}

				// The capped shape throws on a cap that is zero or wider or taller than the body,
				// so only positive sizes reach it here.
				if( capWidth > 0 && capHeight > 0 )
				{
					return new CappedBarShape( this.Line, this.Backdrop, bounds, capWidth, capHeight );
				}

				return null;
			}

			private Bn backdrop;
			private Ln line;
			private RectangleF bounds;

			/// <summary>
			/// Widths of the lower and upper edges, relative to the width of the slice.
			/// </summary>
			private float lowerFraction, upperFraction;

			/// <summary>
			/// Parent layout.
			/// </summary>
			private BarSeriesLayout owner;

			/// <summary>
			/// Center.
			/// </summary>
			private PointF center;

			/// <summary>
			/// Shape of the base.
			/// </summary>
			private Si.BaseStyle baseKind = Si.BaseStyle.SquareBase;

			/// <summary>
			/// Rotation.
			/// </summary>
			private float rotation;

			/// <summary>
			/// Sorter.
			/// </summary>
			internal sealed class BarEntryComparer : IComparer
			{
				/// <summary>
				/// Initializes a new instance of the <see cref="BarEntryComparer"/> class.
				/// </summary>
				/// <param name="renderer">Coordinate rotator.</param>
				public BarEntryComparer( ChartRendererBase renderer )
				{
					position = renderer.GetPosition();
				}

				/// <summary>
				/// Compares two slices by their distance from the viewer.
				/// </summary>
				/// <param name="x">First slice.</param>
				/// <param name="y">Second slice.</param>
				/// <returns>0 when <paramref name="x"/> and <paramref name="y"/> are the same object; otherwise the sign of the difference of their distances.</returns>
				public int Compare( object x, object y )
				{
					// The same object must compare equal, as the sort requires.
					if( x == y )
					{
						return 0;
					}

					BarEntry first = (BarEntry)x;
					BarEntry second = (BarEntry)y;
					// Distance is measured only along the Y of the viewer position, against the
					// slice center.
					double distance = Math.Abs( position.azfb - first.Center.Y );

					// The arguments are reversed so that larger distances sort first. Example:
					// distances 10 and 30 give Sign(30 - 10) = 1, so x goes after y.
					return Math.Sign( Math.Abs( position.azfb - second.Center.Y ) - distance );
				}

				private OrientationKind position;
			}
		}

		/// <summary>
		/// Represents a slice composed of a body and a cap.
		/// </summary>
		private class CappedBarShape : ChartItem
		{
			public CappedBarShape( Ln line, Bn backdrop, RectangleF bounds, float capDiameter, float capHeight )
			{
				// A tolerance of 0.001 absorbs float rounding when the cap is exactly as wide or
				// as tall as the body.
				if( capDiameter <= 0 || capDiameter - bounds.Width > 0.001f )
				{
					throw new ArgumentException( StringTable.GetString( 51159 ) );
				}

				if( capHeight <= 0 || capHeight - bounds.Height > 0.001f )
				{
					throw new ArgumentException( StringTable.GetString( 50944 ) );
				}

				this.line = line;
				this.backdrop = backdrop;
				this.bounds = bounds;
				this.capDiameter = capDiameter;
				this.capHeight = capHeight;
			}

			/// <summary>
			/// Renders the element.
			/// </summary>
			/// <param name="renderer">Coordinate rotator and state storage.</param>
			protected override void Render( ChartRendererBase renderer )
			{
				using( new ChartRendererBase.StateScope( renderer ) )
				{
					OrientationKind first = renderer.FirstEdge;
					OrientationKind second = renderer.SecondEdge;
					OrientationKind depth = -renderer.Normal;
					var capBounds = new RectangleF( -this.capDiameter / 2, -this.capDiameter / 2, this.capDiameter, this.capDiameter );
					// The body is square in the plane of its base, using the width for both axes.
					var bodyBounds = new RectangleF( -this.bounds.Width / 2, -this.bounds.Width / 2, this.bounds.Width, this.bounds.Width );
					var ratio = this.capDiameter / this.bounds.Width;
					var height = this.bounds.Height;
					var origin = renderer.BasePoint;
					origin += first * ( this.bounds.X + this.bounds.Width / 2 );
					origin += second * this.bounds.Y;
					// Each face gets a pass from 0 to 3. The bottom and top ovals are drawn in
					// pass 0 when they face away from the viewer and in pass 3 when they face it,
					// so hidden faces are painted first.
					int bottomPass = renderer.ContainsTriangleAt( origin, first, -depth ) ? 3 : 0;
					int topPass = renderer.ContainsTriangleAt( origin + second * height, first, depth ) ? 3 : 0;
					// If the joint between body and cap faces the viewer, the body is drawn before
					// the cap; otherwise the order is reversed so the nearer part paints last.
					bool capFirst = renderer.ContainsTriangleAt( origin + second * ( height - this.capHeight ), first, depth );
					int bodyPass = capFirst ? 1 : 2;
					int capPass = capFirst ? 2 : 1;

					for( int pass = 0 ; pass < 4 ; pass++ )
					{
						if( pass == bottomPass )
						{
							renderer.SetPoints( origin, first, -depth );
							// The angle 6.2831855 is 2π, so a full ellipse is filled.
							renderer.FillGradientOval( this.line, this.backdrop, new PointF( 0, 0 ), 0, 0, bodyBounds.Width / 2, bodyBounds.Width / 2, 0, 6.2831855F, false );
						}

						// The top oval is skipped when the cap is no more than one pixel across.
						if( pass == topPass && this.capDiameter > 1 )
						{
							renderer.SetPoints( origin + second * height, first, depth );
							renderer.FillGradientOval( this.line, this.backdrop, new PointF( 0, 0 ), 0, 0, this.capDiameter / 2, this.capDiameter / 2, 0, 6.2831855F, false );
						}

						if( pass == bodyPass )
						{
							renderer.SetPoints( origin, first, depth );
							renderer.FillGradient( null, this.backdrop, new PointF( 0, 0 ), bodyBounds, height - this.capHeight, 0, 6.2831855F, ratio );
						}

						if( pass == capPass && this.capHeight > 1 && capBounds.Width > 1 && capBounds.Height > 1 )
						{
							renderer.SetPoints( origin + second * ( height - this.capHeight ), first, depth );
							// The cap is a cylinder: 0.99 keeps the far end almost as wide as the
							// near end.
							renderer.FillGradient( null, this.backdrop, new PointF( 0, 0 ), capBounds, this.capHeight, 0, 6.2831855F, 0.99f );
						}
					}
				}
			}

			private RectangleF bounds;

			/// <summary>
			/// Diameter of the cap.
			/// </summary>
			private float capDiameter;

			/// <summary>
			/// Height of the cap.
			/// </summary>
			private float capHeight;

			private Ln line;

			private Bn backdrop;
		}
	}
}
