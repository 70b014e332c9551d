/*
 * Draws each series of a category-based 3D line chart as a ribbon, using the depth slots and
 * shrink ratio that PlotBase computes, and supplies the width each series needs in depth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Line3D : PlotBase
	{
		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			return stdCreateLegendItems( seriesView, StdLegendMarkers.Line );
		}

		/// <summary>
		/// Receives the points of one unbroken run from PlotBase.drawLayer; a run of fewer than two
		/// points, or a series whose style is not a 3D area style, draws nothing.
		/// </summary>
		protected override void drawLine( DrawingDevice device, List<PointF> fillPath, SeriesView sv )
		{
			SeriesStyleArea3D _style = sv.Style as SeriesStyleArea3D;
			if ( _style == null )
				return;

			if ( fillPath.Count < 2 )
				return;

			// An end point that shares its X with its neighbour is dropped:
			// (10,0),(10,20),(30,25),(30,0) keeps only (10,20),(30,25), and two points with the
			// same X leave len at 0, so nothing is drawn.
			int len = fillPath.Count;
			int offset = 0;
			if ( fillPath[len - 1].X == fillPath[len - 2].X )
			{
				len--;
			}
			if ( fillPath[0].X == fillPath[1].X )
			{
				len--;
				offset = 1;
			}
			if ( len < 2 )
				return;

			PointF[] points = new PointF[len];
			for ( int i = 0; i < len; i++ )
			{
				points[i] = fillPath[i + offset];
			}

			// The line-specific backdrop takes precedence over the general one; with neither, the
			// ribbon has no backdrop.
			Backdrop backdrop = null;
			if ( _style.LineBackdrop != null )
			{
				backdrop = _style.LineBackdrop.GraphicsBackdrop;
			}
			else if ( _style.Backdrop != null )
			{
				backdrop = _style.Backdrop.GraphicsBackdrop;
			}
			// The width is multiplied by ShrinkRatio so that all series together still fit the
			// layer depth.
			Graphics.Shapes.Line3D shape = new Graphics.Shapes.Line3D( _style.Line, backdrop,
				ShrinkRatio * _style.Width, _style.Thickness, points );

			if ( GraphicUtils.LineIsNullOrInvisible( shape.LineStyle ) )
			{
				shape.LineStyle = null;
			}

			// if there is nothing to draw do not draw it
			if ( shape.LineStyle != null || shape.FillStyle != null )
			{
				device.Draw( shape );
			}
		}

		/// <summary>
		/// PlotBase sums these widths to size and space the depth slots; styles other than 3D area
		/// styles fall back to the base width of 0.
		/// </summary>
		protected override float getWidth( SeriesView sv )
		{
			SeriesStyleArea3D _style = sv.Style as SeriesStyleArea3D;
			if ( _style != null )
			{
				return _style.Width;
			}
			return base.getWidth( sv );
		}
	}
}
