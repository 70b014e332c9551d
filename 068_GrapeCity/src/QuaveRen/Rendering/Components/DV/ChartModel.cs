using GrapeCity.DataVisualization.Chart;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using Point = GrapeCity.DataVisualization.Options.Point;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
	/// <summary>
	/// Model for chart control
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ChartModel
	{
		internal ChartModel(IDvModel dvModel)
		{
			// Header and footer are optional, so their bounds stay null when the chart has none.
			if (dvModel.header != null)
			{
				HeaderBounds = GetShapeBounds(((_HeaderView)dvModel.header)._shape());
			}

			if (dvModel.footer != null)
			{
				FooterBounds = GetShapeBounds(((_FooterView)dvModel.footer)._shape());
			}

			// One model per plot area, built eagerly so later enumeration does not touch the views
			// again.
			PlotAreas = dvModel.plotAreas.Select(pa => new PlotAreaModel(pa)).ToList();
		}

		/// <summary>
		/// Gets the bounds of the header
		/// </summary>
		/// <value> The bounds of the header.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF? HeaderBounds { get; }

		/// <summary>
		/// Gets the bounds of the footer
		/// </summary>
		/// <value> The bounds of the footer.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF? FooterBounds { get; }

		/// <summary>
		/// Gets the list of the areas
		/// </summary>
		/// <value> The collection of the areas.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IEnumerable<PlotAreaModel> PlotAreas { get; }

		/// <summary>
		/// Returns the axis-aligned bounding box of a view shape, or an empty rectangle when the
		/// shape kind is unrecognised or its data is null.
		/// </summary>
		internal static RectangleF GetShapeBounds(IShape shape)
		{
			try
			{
				switch (shape)
				{
					case _RectangleShape rectangle:
						return new RectangleF(
							(float)rectangle.leftTop.x,
							(float)rectangle.leftTop.y,
							(float)rectangle.size.width,
							(float)rectangle.size.height);
					// Polygon and line bounds span the extreme points; points (2,3), (8,1), (5,7)
					// give left 2, top 1, width 6, height 6.
					case _PolygonShape polyshape:
						var left = (float)polyshape.points.Min(p => p.x);
						var top = (float)polyshape.points.Min(p => p.y);
						var width = (float)polyshape.points.Max(p => p.x) - left;
						var height = (float)polyshape.points.Max(p => p.y) - top;
						return new RectangleF(left, top, width, height);
					case _LineShape line:
						left = (float)line.points.Min(p => p.x);
						top = (float)line.points.Min(p => p.y);
						return new RectangleF(left, top, (float)line.points.Max(p => p.x) - left,
							(float)line.points.Max(p => p.y) - top);
					// A donut is boxed by its outer radius; center (50,40) with radius 10 gives
					// (40,30,20,20).
					case _DonutShape circle:
						return new RectangleF((float)(circle.center.x - circle.radius), (float)(circle.center.y - circle.radius),
							(float)circle.radius * 2, (float)circle.radius * 2);
				}
			}
			catch (NullReferenceException) { }
			// Unknown shapes and shapes with null parts both end here with an all-zero rectangle.
			return Rectangle.Empty;
		}
	}
}
