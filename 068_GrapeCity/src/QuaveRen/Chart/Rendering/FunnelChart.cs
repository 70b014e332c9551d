/*
 * Provides a base for renderers that draw one series point by point, plus two drawable items for
 * error bars and sticks. SeriesRendererBase renders only the first enabled series. It checks the
 * point count, calls BeginPoint, asks GetPointLocation for a position at each index in the
 * source-space range, then calls EndPoint. ErrorBarElement and StickElement are set up through
 * SetBounds or SetPosition and a style property. Their Render overrides stroke and fill on the
 * renderer and draw nothing when the style is null.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Base class for series renderers that draw a series point by point.
	/// </summary>
	internal abstract class SeriesRendererBase : ColumnSeriesRenderer
	{
		/// <summary>
		/// Called once for the rendered series before any location is requested; EndPoint is called
		/// after the point loop.
		/// </summary>
		protected abstract void BeginPoint( ChartRendererBase graphicsContainer, DataSeries values );

		protected abstract void EndPoint( ChartRendererBase graphicsContainer, DataSeries values );

		/// <summary>
		/// position is the midpoint of the point's left and right edges in source space, and the
		/// result is written into location.
		/// </summary>
		protected abstract void GetPointLocation( ChartRendererBase graphicsContainer, float position, int pointIndex, out PointF location );

		protected SeriesRendererBase( ChartLayer series ) : base(series)
		{}

		/// <summary>
		/// Returns at most one series, because the loop stops at the first enabled one. The list is
		/// empty when no series is enabled.
		/// </summary>
		public override IEnumerable GetEnabledSeries()
		{
			ArrayList result = new ArrayList();
			foreach( DataSeries values in this.Context.DataView )
			{
				if (values.Enabled == true)
				{
					result.Add( values );
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Sealed, so subclasses take part through BeginPoint, GetPointLocation and EndPoint.
		/// </summary>
		protected sealed override void RenderItems( ChartRendererBase graphicsContainer, ref RenderContext e )
		{
			foreach( DataSeries values in GetEnabledSeries() )
			{
				if ( values == null )
				{
					break;
				}
				System.Drawing.PointF[] labelPos = new System.Drawing.PointF[values.FirstPoint.Count];
				// Throws before BeginPoint when the series has fewer points than
				// MapSeriesIndex(SeriesIndexes.Count), so EndPoint is not reached in that case.
				if ( values.Points.Count < MapSeriesIndex( SeriesIndexes.Count ) )
				{
					throw new InvalidOperationException( string.Format( System.Globalization.CultureInfo.CurrentCulture, StringTable.GetString( 51077 ), MapSeriesIndex( SeriesIndexes.Count ) ) );
				}
				BeginPoint( graphicsContainer, values );

				SeriesView data = values.FirstPoint;
				int firstPoint, pointCount;
				// firstPoint is the first data index and pointCount is how many indices to walk.
				// labelIndex counts from zero while pIndex counts from firstPoint.
				this.Context.SourceSpace.NumberRange( out firstPoint, out pointCount );

				int labelIndex = 0;
				for ( int pIndex=firstPoint; labelIndex < pointCount; pIndex++ )
				{
					if ( !data.IsVisible( pIndex ) )
					{
						// DrawScope ties the series mouse handler and the point index to the
						// location call for the duration of the using block.
						using ( new ChartExtensions.DrawScope( values.MouseHandler, graphicsContainer, pIndex ) )
						{
							float left, right;
							this.Context.SourceSpace.GetEdges( pIndex, out left, out right );
							GetPointLocation( graphicsContainer, (left + right)/2f, pIndex, out labelPos[labelIndex] );
						}
					}
					// Advances for every index, whatever its visibility, so labelPos slots stay
					// aligned with the index range.
					labelIndex++;
				}

				EndPoint( graphicsContainer, values );
				break;
			}
		}

		/// <summary>
		/// For Value and YValue this returns the identity indices 0..n-1, so n = 3 gives {0, 1, 2}.
		/// Every other kind is left to the base class.
		/// </summary>
		public override int[] GetIndexes(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes index)
		{
			int n = MapSeriesIndex( SeriesIndexes.Count );

			switch ( index )
			{
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
				{
					int[] result = new int[n];
					for ( int i=0; i < n; i++ )
					{
						result[i] = i;
					}
					return result;
				}
			}

			return base.GetIndexes( index );
		}
	}

	/// <summary>
	/// Class that is used to draw an error bar.
	/// </summary>
	internal sealed class ErrorBarElement : ChartItem
	{
		private ErrorBarStyle m_dataLabel;
		/// <summary>
		/// Whisker span: SetBounds stores the larger of lY and rY here and the smaller in
		/// m_labelLineWidth.
		/// </summary>
		private float m_labelLineLength;
		private float m_labelLineWidth;
		/// <summary>
		/// Box edges; Render uses their order to pick Fill or Cap.
		/// </summary>
		private float m_labelLineTop;
		private float m_labelLineBottom;
		private float m_x;

		public ErrorBarStyle ErrorBar
		{
			get { return m_dataLabel; }
			set { m_dataLabel = value; }
		}

		/// <summary>
		/// lY and rY are sorted, so the whisker runs from the smaller value to the larger whatever
		/// the argument order: (5, 2) gives 2 to 5. lBY and rBY keep their order.
		/// </summary>
		public void SetBounds( double x, double lY, double rY, double lBY, double rBY )
		{
			m_x = (float)x;
			m_labelLineLength = (float)Math.Max(lY, rY);
			m_labelLineWidth = (float)Math.Min(lY, rY);
			m_labelLineTop = (float)lBY;
			m_labelLineBottom = (float)rBY;
		}

		protected override void Render( ChartRendererBase graph2D )
		{
			if ( m_dataLabel == null )
			{
				return;
			}

			if ( m_dataLabel.StartLine != null )
			{
				// The whisker is stroked only when the line weight is positive and its color is
				// not transparent.
				if ( m_dataLabel.StartLine.Weight > 0 && m_dataLabel.StartLine.Color != Color.Transparent )
				{
					PointF[] points1 = new PointF[] { new PointF( m_x, m_labelLineWidth ), new PointF( m_x, m_labelLineLength ) };
					graph2D.StrokePolyline( m_dataLabel.StartLine, points1, false );
				}
			}

			// The box is Length wide and centered on m_x, and is drawn only when Length is
			// positive. Its corners go top-left, bottom-left, bottom-right, top-right so the
			// outline can be closed.
			if ( m_dataLabel.Length > 0f )
			{
				float halfSect = m_dataLabel.Length / 2;
				PointF[] points = new PointF[]
										{
											new PointF( m_x - halfSect, m_labelLineTop ),
											new PointF( m_x - halfSect, m_labelLineBottom ),
											new PointF( m_x + halfSect, m_labelLineBottom ),
											new PointF( m_x + halfSect, m_labelLineTop )
										};

				// Fill is used when the top edge is below the bottom edge in value order;
				// otherwise Cap is used.
				BackdropElement background = (m_labelLineTop < m_labelLineBottom) ? m_dataLabel.Fill : m_dataLabel.Cap;
				if ( background != null && background.Backdrop != null )
				{
					// Min and Abs normalise the rectangle, so the backdrop fits the box whichever
					// edge is larger.
					background.Backdrop.InvertedY = true;
					RectangleF rc = new RectangleF( m_x - halfSect, Math.Min( m_labelLineBottom, m_labelLineTop ), m_dataLabel.Length, Math.Abs( m_labelLineTop - m_labelLineBottom ) );
					background.Backdrop.FitToRectangle( rc );

					// Boxes less than half a unit tall are not filled, but the outline below is
					// still stroked.
					if ( background.Backdrop != null && Math.Abs(m_labelLineBottom - m_labelLineTop) > 0.5f )
					{
						graph2D.FillBackdrop( background.Backdrop, points );
					}
				}

				if ( m_dataLabel.EndLine != null )
				{
					graph2D.StrokePolyline( m_dataLabel.EndLine, points, true );
				}
			}
		}
	}

	/// <summary>
	/// Class that is used to draw a stick with its lead, trail and middle lines.
	/// </summary>
	internal sealed class StickElement : ChartItem
	{
		private LeaderLineStyle m_style;
		private float m_top;
		private float m_bottom;
		/// <summary>
		/// Y of the tick drawn to the left of m_x.
		/// </summary>
		private float m_trailY;
		/// <summary>
		/// Y of the tick drawn to the right of m_x.
		/// </summary>
		private float m_midY;
		private float m_x;

		public LeaderLineStyle Style
		{
			get { return m_style; }
			set { m_style = value; }
		}

		public void SetPosition( double x, double top, double bottom, double trailY, double midY )
		{
			m_x = (float)x;
			m_top = (float)top;
			m_bottom = (float)bottom;
			m_trailY = (float)trailY;
			m_midY = (float)midY;
		}

		protected override void Render( ChartRendererBase graph2D )
		{
			if ( m_style == null || m_style.LeadLine == null )
			{
				return;
			}

			// The side ticks are Spacing long: the trail tick ends at m_x and the mid tick starts
			// there. Neither is drawn when Spacing is zero or negative.
			if ( m_style.Spacing > 0f )
			{
				if ( m_style.TrailLine != null )
				{
					DrawSegment( graph2D, m_style.TrailLine, m_x - m_style.Spacing, m_trailY, m_x, m_trailY );
				}

				if ( m_style.MidLine != null )
				{
					DrawSegment( graph2D, m_style.MidLine, m_x, m_midY, m_x + m_style.Spacing, m_midY );
				}
			}

			// The lead line is drawn last, so it lies over the ticks.
			DrawSegment( graph2D, m_style.LeadLine, m_x, m_top, m_x, m_bottom );
		}

		/// <summary>
		/// Skips null lines, lines of zero or negative weight, and transparent lines.
		/// </summary>
		private void DrawSegment( ChartRendererBase graph2D, GrapeCity.QuaveRen.Chart.Graphics.Line line, float x1, float y1, float x2, float y2 )
		{
			if ( line != null && line.Weight > 0 && line.Color != Color.Transparent )
			{
				PointF[] points = new PointF[] { new PointF( x1, y1 ), new PointF( x2, y2 ) };
				graph2D.StrokePolyline( line, points, false );
			}
		}
	}
}
