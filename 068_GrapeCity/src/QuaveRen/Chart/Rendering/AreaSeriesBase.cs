namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Base class for all possible bar representations. 
	/// </summary>
	internal class AreaSeriesBase : ClusteredSeriesBase
	{
		#region Fields (2)

		/// <summary>
		/// The range starts inverted so that the first point processed sets both bounds. They are
		/// reset for each filled segment, so they cover only the segment being outlined.
		/// </summary>
		protected float minY = float.MaxValue;
		protected float maxY = float.MinValue;

		#endregion Fields

		#region Constructors (1)

		public AreaSeriesBase( ChartLayer layer )
			: base( layer )
		{
		}

		protected AreaSeriesBase( ChartLayer layer, bool stacked )
			: base( layer, stacked )
		{
		}

		#endregion Constructors

		#region Methods (2)

		public override GrapeCity.QuaveRen.Chart.Rendering.LegendEntryBase[] CreateLegendEntries( GrapeCity.QuaveRen.Chart.Rendering.DataSeries series )
		{
			return GetEntries( series, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers.Bar );
		}

		/// <summary>
		/// Fills and strokes the polygon formed by the segment points. Nothing is drawn unless the
		/// style is a BorderStyle2 with a Fill.
		/// </summary>
		protected override void DrawSegmentOutline( GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer, System.Collections.ArrayList points, GrapeCity.QuaveRen.Chart.Rendering.DataSeries series )
		{
			BorderStyle2
				style;

			if ((style = series.Style as BorderStyle2) != null)
			{
				BackdropElement fill;

				if ((fill = style.Fill) != null)
				{
					var
						polygon = new System.Drawing.PointF[points.Count];

					int
						index = points.Count;
					minY = float.MaxValue;
					maxY = float.MinValue;
					while (--index >= 0)
					{
						polygon[index] = (System.Drawing.PointF)points[index];
						minY = System.Math.Min( minY, polygon[index].Y );
						maxY = System.Math.Max( maxY, polygon[index].Y );
					}

					// The bounds assume the points run from the first X to the last X. The
					// vertical extent comes from this segment's minY and maxY.
					var
						bounds = new System.Drawing.RectangleF( polygon[0].X, minY, polygon[points.Count - 1].X - polygon[0].X, maxY - minY );
					var
						backdrop = style.Fill.Backdrop;

					if (backdrop != null)
					{
						backdrop.InvertedY = true;
						backdrop.FitToRectangle( bounds );
						renderer.FillBackdrop( backdrop, polygon );
					}

					if (style.Stroke != null)
					{
						renderer.StrokePolyline( style.Stroke, polygon, true );
					}
				}
			}
		}

		#endregion Methods
	}
}
