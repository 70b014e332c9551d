/*
 * Collects one OutsidePieMarker per doughnut slice and lays out and paints the slice labels
 * outside the ring. Each marker holds the slice's exploded mid point and its junction point just
 * past the outer edge, both in device coordinates. At draw time every marker first builds its
 * label and three-point callout, and shifts them into the layer where allowed. The layout manager
 * then arranges the markers within the output region, and only markers flagged IsPlaced are
 * painted. LayerSize should be set before Draw, because it bounds that shift.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class DoughnutMarkersLayout
	{
		readonly IList<OutsidePieMarker> _markers;
		SizeF _layerSize;
		/// <summary>
		/// Tolerance for treating LabelDistanceFactor as exactly 1.
		/// </summary>
		const float epsilon = .00001f;
		private readonly Device2d _device;
		public DoughnutMarkersLayout( Device2d device )
		{
			_markers = new List<OutsidePieMarker>();
			_device = device;
		}

		public OutsidePieMarker CreateMarkerData( PointF center, float explodeFactor, float radius, float midAngle, int pointIndex )
		{
			// Both points lie on the mid-angle ray. With radius 100, explode 0.1 and angle 0, they
			// are center + (10, 0) and center + (110, 0).
			PointF pieSlicePoint = center + CoreUtil.PolarToDec( radius * explodeFactor, midAngle ), juncPoint = center + CoreUtil.PolarToDec( radius * ( 1 + explodeFactor ), midAngle );

			// Transformed together, so the stored points and all later geometry are in device
			// space.
			PointF[] transformedPoints = _device.TransformPoints( new[] { pieSlicePoint, juncPoint } );

			OutsidePieMarker marker = new OutsidePieMarker( transformedPoints[ 0 ], transformedPoints[ 1 ], pointIndex );

			_markers.Add( marker );

			return marker;
		}

		internal sealed class OutsidePieMarker
		{
			public readonly PointF PieCenter, JuncPoint;
			public readonly int PointIndex;
			public readonly bool IsLeftSide;
			private bool _placed;
			private Text _label;
			private Polyline _callout;
			private RectangleF _labelBounds;

			public OutsidePieMarker( PointF center, PointF juncPt, int pointIndex )
			{
				// The side is chosen by the junction's X relative to the slice point; it sets the
				// text anchor and the direction of the callout tail.
				IsLeftSide = juncPt.X < center.X;
				PieCenter = center;
				JuncPoint = juncPt;
				PointIndex = pointIndex;
			}

			/// <summary>
			/// Test constructor: the label and callout are already set, so CreateShapes returns at
			/// once and the bounds stay as given.
			/// </summary>
			internal OutsidePieMarker( RectangleF bounds, int pointIndex )
			{
				PointIndex = pointIndex;
				_label = new Text( new TextStyle(), PointF.Empty, pointIndex.ToString() );
				_callout = new Polyline( new Line(), new PointF[ 3 ] );
				_labelBounds = bounds;
			}


			public void CreateShapes( SeriesView sv, Canvas canvas, PointF offset, SizeF layerSize )
			{
				// Keeps CreateShapes from rebuilding a marker that already has shapes.
				if( _label != null )
					return;

				Marker marker = sv.Point[ PointIndex ].Marker ?? sv.Marker;

				string text = sv.Layer.GetLabelText( sv, PointIndex, marker.Label.Format );

				SeriesStyleDoughnut style = sv.Point[ PointIndex ].SeriesStyle as SeriesStyleDoughnut;

				// Labels are pulled into view only when there is no doughnut style or the radius
				// factor is at most 1.
				bool isKeepLabelInView = style == null || style.Radius <= 1;

				PointF[] calloutPoints = new PointF[ 3 ];
				SizeF juncVector = new SizeF( JuncPoint - new SizeF( PieCenter ) );
				float vecLength = ( float )Math.Sqrt( juncVector.Width * juncVector.Width + juncVector.Height * juncVector.Height );
				float dis = marker.LabelDistanceFactor;
				// k is 1 when the distance factor is 1, otherwise half the factor: a factor of 3
				// gives 1.5.
				float k = Math.Abs( marker.LabelDistanceFactor - 1 ) < epsilon ? 1 : marker.LabelDistanceFactor * 0.5f;
				calloutPoints[ 0 ] = JuncPoint;
				// For a junction vector of (30, 40) (length 50) and dis 1, the elbow is junction +
				// (6, 8), and the tail end is the elbow + (7.5, 0) on the right side or (-7.5, 0)
				// on the left.
				calloutPoints[ 1 ] = JuncPoint + new SizeF( juncVector.Width * 0.2f, dis * juncVector.Height * 0.2f );
				calloutPoints[ 2 ] = calloutPoints[ 1 ] + new SizeF( k * 0.15f * vecLength * ( IsLeftSide ? -1 : 1 ), 0 );

				// Anchored on the side facing the pie, so the text runs outward from the tail end.
				Text label = new Text( new TextStyle() { Anchor = IsLeftSide ? TextAnchor.MidRight : TextAnchor.MidLeft, Color = marker.Label.Font.Color, Font = marker.Label.Font.SysFont, Angle = marker.Label.Font.Angle }, calloutPoints[ 2 ], text );
				label.BoundFillStyle = marker.Label.Backdrop.GraphicsBackdrop;
				label.BoundLineStyle = marker.Label.BorderLine;

				_label = label;
				_callout = new Polyline( new Line( marker.Label.Font.Color ), calloutPoints );
				// Inflated by 1 on each side around the measured text.
				_labelBounds = RectangleF.Inflate( canvas.MeasureText( label.TextValue, label.AnchorPoint, label.Style ).Bounds, 1, 1 );

				if( isKeepLabelInView )
				{
					float dx = 0, dy = 0;

					// Each axis is shifted independently; on either axis, overflow at the left or
					// top edge wins over overflow at the right or bottom edge.
					if( this._labelBounds.X < offset.X )
					{
						dx = offset.X - this._labelBounds.X;
					}
					else if( this._labelBounds.Right > layerSize.Width )
					{
						dx = layerSize.Width - this._labelBounds.Right;
					}

					if( this._labelBounds.Y < offset.Y )
					{
						dy = offset.Y - this._labelBounds.Y;
					}
					else if( this._labelBounds.Bottom > layerSize.Height )
					{
						dy = layerSize.Height - this._labelBounds.Bottom;
					}

					this.MoveLabel( new SizeF( dx, dy ) );
				}
			}

			public bool IsPlaced
			{
				get { return _placed; }
				set { _placed = value; }
			}

			public void MoveLabel( SizeF shift )
			{
				MoveLabel( shift, MoveOption.None );
			}

			public void MoveLabel( SizeF shift, MoveOption option )
			{
				SizeF calloutShift = shift;

				// With this flag the elbow keeps its X, and only the tail end moves sideways.
				if( ( option & MoveOption.KeepCalloutMidPointX ) != 0 )
				{
					calloutShift.Width = 0;
				}

				_label.AnchorPoint += shift;
				_callout.Points[ 1 ] += calloutShift;
				_callout.Points[ 2 ] += shift;

				// If the shifted elbow leaves the box spanned by the start and tail points, it
				// collapses onto the start, leaving a single straight segment.
				if( _callout.Points[ 1 ].X > Math.Max( _callout.Points[ 0 ].X, _callout.Points[ 2 ].X )
					|| _callout.Points[ 1 ].X < Math.Min( _callout.Points[ 0 ].X, _callout.Points[ 2 ].X )
					|| _callout.Points[ 1 ].Y > Math.Max( _callout.Points[ 0 ].Y, _callout.Points[ 2 ].Y )
					|| _callout.Points[ 1 ].Y < Math.Min( _callout.Points[ 0 ].Y, _callout.Points[ 2 ].Y ) )
				{
					_callout.Points[ 1 ] = _callout.Points[ 0 ];
				}

				// Bounds move with the label so the layout manager sees the current position.
				_labelBounds.Offset( shift.ToPointF() );
			}

			public RectangleF LabelBounds
			{
				get { return _labelBounds; }
			}

			public void Draw( Canvas canvas )
			{
				// Markers the layout did not place are not drawn.
				if( !this.IsPlaced )
					return;

				Polyline callout = this._callout;
				Text label = this._label;

				using( Pen pen = Canvas.PreparePen( callout.LineStyle ) )
				{
					if( pen != null )
					{
						pen.LineJoin = LineJoin.Round;
						canvas.DrawPolyline( pen, callout.Points, callout.IsClosed, true );
					}
				}

				// The backdrop and border are drawn from the text's bounding polygon before the
				// text itself, so the text stays on top.
				if( label.BoundFillStyle != null || label.BoundLineStyle != null )
				{
					MeasureTextInfoEx textBoundsInfo = canvas.MeasureTextEx( label.TextValue, label.AnchorPoint, label.Style );
					PointF[] textBounds = textBoundsInfo.TextBounds;

					using( Brush brush = Canvas.PrepareBrush( label.BoundFillStyle ) )
					{
						if( brush != null )
						{
							canvas.FillPolygon( brush, textBounds );
						}
					}

					using( Pen pen = Canvas.PreparePen( label.BoundLineStyle ) )
					{
						if( pen != null )
							canvas.DrawPolyline( pen, textBounds, true, false );
					}
				}

				canvas.DrawText( label.TextValue, label.Style, label.AnchorPoint );
			}

			[Flags]
			public enum MoveOption { None = 0x0, KeepCalloutMidPointX = 0x1 }
		}

		public SizeF LayerSize { set { this._layerSize = value; } }

		public void Draw( SeriesView sv, DoughnutMarkersLayoutManager layoutManager )
		{
			if( _markers.Count == 0 )
				return;

			Canvas canvas = _device.Canvas;

			PointF offset = new PointF( _device.OutputRegion.Left, _device.OutputRegion.Top );
			SizeF realSize = new SizeF( this._layerSize.Width, this._layerSize.Height );

			// All shapes are built before layout, so the layout manager works with final label
			// bounds.
			CoreUtil.ForEach( _markers, ( marker ) => marker.CreateShapes( sv, canvas, offset, realSize ) );

			IList<OutsidePieMarker> placedMarkers = layoutManager.Layout( _device.OutputRegion );

			CoreUtil.ForEach( placedMarkers, ( marker ) => marker.Draw( canvas ) );
		}

		#region Testing
		/// <summary>
		/// Adds a marker with fixed bounds, bypassing the point-based geometry.
		/// </summary>
		internal void CreateMarkerData( RectangleF bounds, int pointIndex )
		{
			this._markers.Add( new OutsidePieMarker( bounds, pointIndex ) );
		}

		internal IList<OutsidePieMarker> Markers { get { return _markers; } }
		#endregion
	}
}
