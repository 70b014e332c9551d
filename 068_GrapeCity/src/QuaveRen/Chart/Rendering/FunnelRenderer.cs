/*
 * Lays out and draws funnel charts in one of two forms, chosen by the series style. In the stacked
 * form slice heights follow the values; this is YIsHeight, also used when the style is not a
 * FunnelSeriesStyle. In the linked form slice edge widths follow consecutive values. Both paths
 * get values from ComputeStacks and build one FunnelSlice per slice, plus optional label items.
 * They pass the slices to PostProcess, draw them, then add the labels to the renderer.
 * FunnelSlice.Render reads the neck sizes and m_funnelTop back from the renderer, so the slices
 * must be drawn after layout has set those fields.
 */
using System;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Core.Objects;


namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Renders funnel chart series.
	/// </summary>
	internal class FunnelRenderer : SeriesRendererBase2
	{
		/// <summary>
		/// Neck width. DrawStackedSlices sets it first as a fraction of the funnel width, then
		/// multiplies it into pixels after layout; linked mode sets it to zero. Slices read it as
		/// LeftInset.
		/// </summary>
		private float m_topWidthPercent;
		/// <summary>
		/// Neck height, first in value units (the Padding fraction times the maximum) and then in
		/// pixels; zero in linked mode. Slices read it as BottomInset.
		/// </summary>
		private float m_bottomWidthPercent;
		/// <summary>
		/// Y of the funnel's top edge (center.Y); FunnelSlice.Render adds BottomInset to it to find
		/// where the neck ends.
		/// </summary>
		protected float m_funnelTop;

		public FunnelRenderer( ChartLayer series ) : base( series )
		{
		}

		protected float LeftInset
		{
			get { return m_topWidthPercent; }
		}

		protected float BottomInset
		{
			get { return m_bottomWidthPercent; }
		}

		protected override void DrawLabel( ChartRendererBase graphicsContainer, ChartLayer series, PointF center, float width, float height, DataSeries seriesData )
		{
			// Picks the layout by style form, falling back to YIsHeight when the style is not a
			// FunnelSeriesStyle or its Form is null.
			if ( ((seriesData.Style as FunnelSeriesStyle)?.Form ?? FunnelStyle.YIsHeight) == FunnelStyle.YIsHeight )
			{
				DrawStackedSlices( graphicsContainer, series, center, width, height, seriesData );
			}
			else
			{
				DrawLinkedSlices( graphicsContainer, series, center, width, height, seriesData );
			}
		}

		/// <summary>
		/// Gets legend entries.
		/// </summary>
		/// <param name="seriesData">A series.</param>
		/// <returns>Legend entries.</returns>
		public override LegendEntryBase[] CreateLegendEntries(DataSeries seriesData)
		{
			FunnelStyle style = (seriesData.Style as FunnelSeriesStyle)?.Form ?? FunnelStyle.YIsHeight;
			if ( style == FunnelStyle.YIsHeight )
			{
				// For the YIsHeight form the series is marked unselected before its entries are
				// collected with bar markers.
				seriesData.IsSelected = false;
			}

			return CollectEntries( seriesData, StdLegendMarkers.Bar );
		}

		/// <summary>
		/// Draws linear funnel with simple borders.
		/// </summary>
		/// <param name="graphicsContainer">Graph2D that is used to draw a funnel.</param>
		/// <param name="series">A series.</param>
		/// <param name="center">Center of a funnel.</param>
		/// <param name="width">Width of a slice.</param>
		/// <param name="height">Height of a slice.</param>
		/// <param name="seriesData">A series.</param>
		protected void DrawStackedSlices( ChartRendererBase graphicsContainer, ChartLayer series, PointF center, float width, float height, DataSeries seriesData )
		{
			double yMaxValue;
			StackedValue[] drawValues = ComputeStacks( seriesData, out yMaxValue );

			// Nothing is drawn when there are no values or the maximum is not positive. The
			// positive maximum also keeps the division by yMaxValue below nonzero.
			if ( 0 < drawValues.Length && 0 < yMaxValue )
			{
				int seriesCount = drawValues.Length;
				if ( seriesData.Style == null && !seriesData.Presentation.HasItems )
				{
					return;
				}

				FunnelSeriesStyle funnel = seriesData.Style as FunnelSeriesStyle;
				float percentTop = 0f;
				float percentBottom = 0f;
				float slicePartion = 0f;
				if (funnel != null)
				{
					// Gap and Padding are percentages capped at 50 and turned into fractions.
					// slicePartion is BottomWidth capped at (100-n)/(n-1) in integer division:
					// three slices cap it at 48, leaving 1 - 2*0.48 = 0.04 of the height for
					// slices.
					percentTop = Math.Min(funnel.Gap, 50f) / 100f;
					percentBottom = Math.Min(funnel.Padding, 50f) / 100f;
					slicePartion = seriesCount > 1 ? Math.Min(funnel.BottomWidth, (100 - seriesCount) / (seriesCount - 1) ) / 100f : 0f;
				}

				ArrayList itemTypes = new ArrayList(seriesCount);
				ArrayList labelsList = new ArrayList();
				{
					float value = 1.0F;
					float heightAggr = (float)yMaxValue;
					// Adjust value; in percent
					float w = width / value;
					// w turns width fractions into pixels and h turns value units into pixels.
					float h = height / heightAggr;

					// Funnel dimensions
					m_topWidthPercent = percentTop * value;
					m_bottomWidthPercent = percentBottom * heightAggr;
					m_funnelTop = center.Y;

					float percentTopPos = 0f;

					// Walks the stacks from last to first, each slice following the previous one.
					// percentTopPos is the current slice's top offset in value units.
					for ( int i = seriesCount - 1; i >= 0 ; --i )
					{
						// Data point index
						int pointIndex = drawValues[i].Index;
						// Empty points get float.Epsilon instead of zero. Every height is scaled
						// by 1-(n-1)*slicePartion to leave room for the gaps.
						float sHeightAggr = (float)(drawValues[i].IsEmpty ? float.Epsilon : drawValues[i].Value) * (1.0F - (seriesCount - 1) * slicePartion);
						// dy is how much the width fraction grows per value unit past the neck:
						// from the neck width to 1 over the height that lies beyond the neck.
						// 10000 is used when the neck takes the whole height.
						float dy = heightAggr - m_bottomWidthPercent > 0 ? ( value - m_topWidthPercent ) / ( heightAggr - m_bottomWidthPercent ) : 10000f;
						// width3 is the width fraction at the slice's far edge. Example: a maximum
						// of 100 with Gap 20 and Padding 30 gives a neck 0.2 wide and 30 tall, so
						// dy = 0.8/70. A slice from 0 to 50 then gets width3 = 0.2 + 20*0.8/70 ≈
						// 0.43.
						float width3 = ( percentTopPos + sHeightAggr <= m_bottomWidthPercent ) ? 0 : (percentTopPos + sHeightAggr - m_bottomWidthPercent)*dy;
						width3 = width3 + m_topWidthPercent;
						// This is the near-edge width divided by width3, so the near edge is
						// relative to the slice rectangle: 0.2/0.43 ≈ 0.47 in the example. The
						// tiny addend keeps the divisor above zero.
						float percentBottomPos = percentTopPos <= m_bottomWidthPercent ? 0 : (percentTopPos - m_bottomWidthPercent)*dy;
						percentBottomPos = (percentBottomPos + m_topWidthPercent)/(width3 + 0.00001f);
						// The rectangle is as wide as the far edge and centered on center.X. Its
						// top lies percentTopPos value units below center.Y.
						RectangleF rc = new RectangleF( center.X - width / 2f + w * (value - width3)/2f, center.Y + h * percentTopPos, w * width3, h * sHeightAggr );
						// A top percent of 1 gives full rectangle width at rc.Y+Height.
						// FunnelSlice applies the near-edge ratio at rc.Y.
						ChartItem itemType = CreateSlice( rc, 1f, percentBottomPos, pointIndex, seriesData );
						if( itemType != null )
						{
							itemTypes.Add( itemType );
						}

						// Labels are built only when the series marker has a decoration with
						// non-empty content.
						if ( seriesData.Marker != null && seriesData.Marker.Decoration != null && seriesData.Marker.Decoration.Content.Length > 0 )
						{
							labelsList.AddRange( CreateSliceLabels( center, rc, percentBottomPos, width, seriesData, funnel, pointIndex, series ) );
						}

						// Adds the slice height plus a gap of yMaxValue*slicePartion.
						percentTopPos = percentTopPos + sHeightAggr + heightAggr * slicePartion;
					}

					// The neck sizes become pixels here, before the slices are drawn below,
					// because FunnelSlice.Render reads them in pixel terms.
					m_topWidthPercent *= w;
					m_bottomWidthPercent *= h;
				}

				// Subclasses can adjust the slice list here before anything is drawn.
				PostProcess( itemTypes, graphicsContainer );

				foreach ( object item in itemTypes )
				{
					((ChartItem)item).Draw( graphicsContainer );
				}

				if ( labelsList.Count > 0 )
				{
					graphicsContainer.AddItems( labelsList );
				}
			}
		}

		/// <summary>
		/// Draws linear funnel with one end cut.
		/// </summary>
		/// <param name="graphicsContainer">Graph2D that is used to draw a funnel.</param>
		/// <param name="series">A series.</param>
		/// <param name="center">Center of a funnel.</param>
		/// <param name="width">Width of a slice.</param>
		/// <param name="height">Height of a slice.</param>
		/// <param name="seriesData">A series.</param>
		protected void DrawLinkedSlices( ChartRendererBase graphicsContainer, ChartLayer series, PointF center, float width, float height, DataSeries seriesData )
		{
			double yMaxValue;
			StackedValue[] drawValues = ComputeStacks( seriesData, out yMaxValue );

			// At least two values are needed, since each slice spans two consecutive values.
			if ( 1 < drawValues.Length && 0 < yMaxValue )
			{
				int seriesCount = drawValues.Length;
				if ( seriesData.Style == null && !seriesData.Presentation.HasItems )
				{
					return;
				}

				// The largest single value; edge widths are values divided by it, so that value
				// spans the full width.
				double yMaxVal = double.MinValue;
				for ( int i = 0; i < seriesCount; i++ )
				{
					yMaxVal = System.Math.Max( yMaxVal, drawValues[i].Value );
				}

				FunnelSeriesStyle funnel = seriesData.Style as FunnelSeriesStyle;
				float slicePartion = 0f;
				if (funnel != null)
				{
					slicePartion = seriesCount > 1 ? Math.Min(funnel.BottomWidth, (100 - seriesCount) / (seriesCount - 1) ) / 100f : 0f;
				}

				ArrayList itemTypes = new ArrayList(seriesCount);
				ArrayList labelsList = new ArrayList();
				{
					float heightAggr = (float)yMaxVal;
					// Adjust value; in percent
					int steps = seriesCount - 1;
					float w = width / heightAggr;
					float h = height / steps;

					// Funnel dimensions
					m_topWidthPercent = 0;
					m_bottomWidthPercent = 0;
					m_funnelTop = center.Y;

					float percentTopPos = 0f;

					// Walks from the second-last value down to the first. Each slice has value i+1
					// at rc.Y and value i at rc.Y+Height. Example: values 100, 60 and 20 at
					// indices 0..2 give a slice from 0.2 to 0.6 of the width, then one from 0.6 to
					// 1.0.
					for ( int i = seriesCount - 2; i >= 0 ; --i )
					{
						// Data point indices
						int stepIndex = drawValues[i].Index;
						int nextStepIndex = drawValues[i + 1].Index;
						double stepValue = drawValues[i].IsEmpty ? double.Epsilon : drawValues[i].Value;
						double nextStepValue = drawValues[i + 1].IsEmpty ? double.Epsilon : drawValues[i + 1].Value;
						// Slice height in h units, shrunk to make room for the gaps.
						float partion = 1.0F - (float)(seriesCount - 2) * slicePartion;
						float fTopWidth = (float)(stepValue / heightAggr);
						float fBottomWidth = (float)(nextStepValue / heightAggr);
						float hAggr =  heightAggr;
						// Every rectangle is the full funnel width (w*heightAggr = width); the
						// narrowing comes only from the two width fractions.
						RectangleF rc = new RectangleF( center.X - width / 2f, center.Y + h * percentTopPos, w * hAggr, h * partion );
						ChartItem itemType = CreateSlice( rc, fTopWidth, fBottomWidth, stepIndex, seriesData );
						if( itemType != null )
						{
							itemTypes.Add( itemType );
						}

						// The data point labels
						if ( seriesData.Marker != null && seriesData.Marker.Decoration != null && seriesData.Marker.Decoration.Content.Length > 0 )
						{
							// Each step value is labelled at its slice's bottom edge. The first
							// iteration also labels the last value at the top edge, so each value
							// gets exactly one label.
							labelsList.AddRange( CreateLinkedLabels( center, rc, fTopWidth, rc.Height, width, seriesData, funnel, stepIndex, series ) );
							if ( i == seriesCount - 2 )
							{
								labelsList.AddRange( CreateLinkedLabels( center, rc, fBottomWidth, 0, width, seriesData, funnel, nextStepIndex, series ) );
							}
						}

						// Moves down by the slice height plus a gap of (n-1)*slicePartion.
						percentTopPos = percentTopPos + partion + (seriesCount - 1) * slicePartion;
					}
				}

				PostProcess( itemTypes, graphicsContainer );

				foreach ( object item in itemTypes )
				{
					((ChartItem)item).Draw( graphicsContainer );
				}

				if ( labelsList.Count > 0 )
				{
					graphicsContainer.AddItems( labelsList );
				}
			}
		}

		/// <summary>
		/// Creates linear funnel data point label.
		/// </summary>
		/// <param name="center">Center of funnel.</param>
		/// <param name="rectangle">Rectangle.</param>
		/// <param name="widthPercent">Width of funnel at this rectangle height.</param>
		/// <param name="width">Maximum width of funnel.</param>
		/// <param name="seriesData">A series.</param>
		/// <param name="funnel">Funnel settings.</param>
		/// <param name="dataPointIndex">Index of data point.</param>
		/// <param name="series">A series.</param>
		/// <returns>Label.</returns>
		protected ArrayList CreateSliceLabels( PointF center,  RectangleF rectangle, float widthPercent, float width, DataSeries seriesData, FunnelSeriesStyle funnel, int dataPointIndex, ChartLayer series )
		{
			ArrayList labels = new ArrayList();

			// A per-point label setting takes precedence; the series marker is the fallback.
			LegendMarker labelAttribute = seriesData.Presentation[ dataPointIndex ].Label;
			if ( labelAttribute == null )
			{
				labelAttribute = seriesData.Marker;
			}
			GrapeCity.QuaveRen.Chart.Graphics.TextAnchor anchor;
			PointF textLocation;

			// With ShowLabels, a leader line runs from the slice to the funnel's outer side, and
			// the text is anchored at the line's outer end.
			if ( funnel.ShowLabels )
			{
				PointF[] pts = new PointF[2];
				if ( funnel.LabelPlacement == LabelsPlacement.Right )
				{
					// x is the midpoint of the slice's right edge, averaging the near edge at
					// (1+widthPercent)/2 and the far edge at full width, plus 3 units of
					// clearance.
					pts[0] = new PointF( rectangle.X + rectangle.Width * (3f+widthPercent)/4f+3f, rectangle.Y + rectangle.Height / 2 );
					pts[1] = new PointF( center.X + width / 2, pts[0].Y );
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleLeft;
					textLocation = pts[1];
				}
				else
				{
					// Mirror of the right case: the average of the near left edge at
					// (1-widthPercent)/2 and the far left edge at rectangle.X, minus 3 units.
					pts[1] = new PointF( rectangle.X + rectangle.Width * (1f-widthPercent)/4f-3f, rectangle.Y + rectangle.Height / 2 );
					pts[0] = new PointF( center.X - width / 2, pts[1].Y );
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleRight;
					textLocation = pts[0];
				}
				FilledPolyline labelLine = new FilledPolyline( pts );
				// Without a separator line, the leader is drawn in the label text color.
				if ( funnel.SeparatorLine == null )
				{
					labelLine.Edge = new GrapeCity.QuaveRen.Chart.Graphics.Line( labelAttribute.Decoration.TextStyle.Color );
				}
				else
				{
					labelLine.Edge = funnel.SeparatorLine;
				}
				labels.Add( labelLine );
			}
			else
			{
				// Without leader lines, the text is centered on the funnel axis at the slice's
				// mid-height.
				textLocation = new PointF( center.X, rectangle.Y + rectangle.Height / 2);
				anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;
			}

			Shape2 labelStyle = new Shape2();
			labelStyle.Attachment = anchor;
			labelStyle.Color = labelAttribute.Decoration.TextStyle.Color;
			labelStyle.Font = labelAttribute.Decoration.TextStyle.Font;
			labelStyle.Alignment = labelAttribute.Decoration.TextStyle.Alignment;

			string text = series.FormatLabelText( seriesData, dataPointIndex, labelAttribute.Decoration.Content );
			TextLabel label = new TextLabel( labelStyle, textLocation, text);
			label.Backdrop = labelAttribute.Decoration.Background.Backdrop;
			label.Line = labelAttribute.Decoration.Border;
			labels.Add( label );

			return labels;
		}

		/// <summary>
		/// Creates linked funnel data point label.
		/// </summary>
		/// <param name="center">Center of funnel.</param>
		/// <param name="rectangle">Rectangle.</param>
		/// <param name="widthPercent">Width of funnel at the label height.</param>
		/// <param name="offset">Vertical offset of the label in the rectangle.</param>
		/// <param name="width">Maximum width of funnel.</param>
		/// <param name="seriesData">A series.</param>
		/// <param name="funnel">Funnel settings.</param>
		/// <param name="dataPointIndex">Index of data point.</param>
		/// <param name="series">A series.</param>
		/// <returns>Label.</returns>
		protected ArrayList CreateLinkedLabels( PointF center,  RectangleF rectangle, float widthPercent, float offset, float width, DataSeries seriesData, FunnelSeriesStyle funnel, int dataPointIndex, ChartLayer series )
		{
			ArrayList labels = new ArrayList();

			LegendMarker labelAttribute = seriesData.Presentation[ dataPointIndex ].Label;
			if ( labelAttribute == null )
			{
				labelAttribute = seriesData.Marker;
			}
			GrapeCity.QuaveRen.Chart.Graphics.TextAnchor anchor;
			PointF textLocation;

			if ( funnel.ShowLabels )
			{
				PointF[] pts = new PointF[2];
				if ( funnel.LabelPlacement == LabelsPlacement.Right )
				{
					// The funnel edge at this height is widthPercent of the rectangle width, split
					// evenly around center.X, at rectangle.Y + offset.
					pts[0] = new PointF( center.X + rectangle.Width * widthPercent / 2f + 3f, rectangle.Y + offset );
					pts[1] = new PointF( center.X + width / 2, pts[0].Y );
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleLeft;
					textLocation = pts[1];
				}
				else
				{
					pts[1] = new PointF( center.X - rectangle.Width * widthPercent / 2f - 3f, rectangle.Y + offset );
					pts[0] = new PointF( center.X - width / 2, pts[1].Y );
					anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleRight;
					textLocation = pts[0];
				}
				FilledPolyline labelLine = new FilledPolyline( pts );
				if ( funnel.SeparatorLine == null )
				{
					labelLine.Edge = new GrapeCity.QuaveRen.Chart.Graphics.Line( labelAttribute.Decoration.TextStyle.Color );
				}
				else
				{
					labelLine.Edge = funnel.SeparatorLine;
				}
				labels.Add( labelLine );
			}
			else
			{
				textLocation = new PointF( center.X, rectangle.Y + offset );
				anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;
			}

			Shape2 labelStyle = new Shape2();
			labelStyle.Attachment = anchor;
			labelStyle.Color = labelAttribute.Decoration.TextStyle.Color;
			labelStyle.Font = labelAttribute.Decoration.TextStyle.Font;
			labelStyle.Alignment = labelAttribute.Decoration.TextStyle.Alignment;

			string text = series.FormatLabelText( seriesData, dataPointIndex, labelAttribute.Decoration.Content );
			TextLabel label = new TextLabel( labelStyle, textLocation, text);
			label.Backdrop = labelAttribute.Decoration.Background.Backdrop;
			label.Line = labelAttribute.Decoration.Border;
			labels.Add( label );

			return labels;
		}

		/// <summary>
		/// Virtual factory for slices. The backdrop is fitted to the slice rectangle, and the
		/// border comes from the point's line setting.
		/// </summary>
		protected virtual ChartItem CreateSlice( RectangleF rSlice, float widthPercentTop, float widthPercentBottom, int dataPointIndex, DataSeries seriesData )
		{
			return new FunnelSlice( rSlice, widthPercentTop, widthPercentBottom, this, dataPointIndex, seriesData.MouseHandler )
					  {
						  Backdrop = seriesData.GetBackdrop( dataPointIndex, rSlice, false ),
						  Border = seriesData.GetLine( dataPointIndex )
					  };
		}

		/// <summary>
		/// Hook that does nothing here, called with all slices before they are drawn.
		/// </summary>
		protected virtual void PostProcess( ArrayList dataItems, ChartRendererBase container )
		{}


		/// <summary>
		/// Polygon for one slice: m_bottomPercent is the width fraction at the rectangle's top edge
		/// and m_topPercent the fraction at its bottom edge.
		/// </summary>
		private class FunnelSlice : ChartItem
		{
			private RectangleF m_rectangle;
			private float m_topPercent;
			private float m_bottomPercent;
			private FunnelRenderer m_series;
			private GrapeCity.QuaveRen.Chart.Graphics.Line m_borderColor;
			private GrapeCity.QuaveRen.Chart.Graphics.Backdrop m_barColor;

			public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
			{
				get { return m_barColor; }
				set { m_barColor = value; }
			}

			public GrapeCity.QuaveRen.Chart.Graphics.Line Border
			{
				get { return m_borderColor; }
				set { m_borderColor = value; }
			}

			public FunnelSlice( RectangleF r, float percent1, float percent2, FunnelRenderer series, int index, GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler mouseHandler ) : base( index, mouseHandler )
			{
				m_rectangle = r;
				m_topPercent = percent1;
				m_bottomPercent = percent2;
				m_series = series;
			}

			/// <summary>
			/// Draws a funnel.
			/// </summary>
			/// <param name="graph2D">Graph2D</param>
			protected override void Render( ChartRendererBase graph2D )
			{
				float left = m_rectangle.X;
				float top = m_rectangle.Y;
				float width1 = m_rectangle.Width;
				float height1 = m_rectangle.Height;
				// height is the Y where the neck ends and width is the neck width, both read from
				// the renderer after layout has converted them to pixels.
				float height = m_series.m_funnelTop + m_series.BottomInset;
				float width = m_series.LeftInset;

				PointF[] points;
				// When the neck ends at or above the slice top, the slice is a trapezoid from
				// m_bottomPercent wide at the top to m_topPercent wide at the bottom.
				if (height <= top)
					points = new PointF[] { new PointF(left + width1 * (1f-m_bottomPercent)/2f, top), new PointF(left + width1 * (1f-m_topPercent)/2f, top + height1), new PointF(left + width1 * (1f+m_topPercent)/2f, top + height1), new PointF(left + width1 * (1f+m_bottomPercent)/2f, top) };
				else if ( height >= top + height1)
					points = new PointF[] { new PointF( left + ( width1 - width ) / 2, top ), new PointF( left + ( width1 - width ) / 2, top + height1 ), new PointF( left + ( width1 + width ) / 2, top + height1 ), new PointF( left + ( width1 + width ) / 2, top ) };
				else
					points = new PointF[] { new PointF( left + ( width1 - width ) / 2, top ),
												new PointF( left + ( width1 - width ) / 2, height ),
												new PointF( left, top + height1 ),
												new PointF( left + width1, top + height1),
												new PointF( left + ( width1 + width ) / 2, height),
												new PointF( left + ( width1 + width ) / 2, top ) };

				// The fill is skipped for transparent backdrops, and the border is stroked as a
				// closed polygon.
				if (m_barColor != null)
				{
					if( !m_barColor.IsTransparentFill )
					{
						// Fill the funnel
						graph2D.FillBackdrop( m_barColor, points );
					}
				}
				if (m_borderColor != null)
				{
					graph2D.StrokePolyline( m_borderColor, points, true );
				}
			}
		}
	}
}
