/*
 * Wraps report-model map parts for rendering. RenderedMapLegend and RenderedMapLine defer every
 * value behind Lazy<T>, so each expression or factory call runs only on the first read of its
 * property and the result is reused afterwards. LegendItem2 simply holds the values its
 * constructor receives. ResolvedMapLimits merges explicit map limits with limits measured from
 * content. Any custom limit given as NaN falls back to padded content bounds, and those bounds
 * fall back to a fixed rectangle when the content has no area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Exposes a report-model map legend as an IMapLegend whose title, layout and text settings
	/// come from evaluated expressions.
	/// </summary>
	internal sealed class RenderedMapLegend : GrapeCity.QuaveRen.Rendering.Components.Map.MapDockableSubItem, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegend, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapDockableSubItem, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapSubItem
	{
		private readonly Lazy<string> caption;
		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle> titleStyle;
		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendTitleSeparator> titleSeparator;
		private readonly Lazy<string> titleSeparatorColor;
		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegendItem>> legendItems;
		private readonly Lazy<bool> interlacedRows;
		private readonly Lazy<string> interlacedRowsColor;
		private readonly Lazy<int> textWrapThreshold;
		private readonly Lazy<bool> autoFitText;
		private readonly Lazy<GrapeCity.QuaveRen.PageReportModel.Length> minFontSize;
		private readonly Lazy<bool> equallySpacedItems;
		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendLayout> legendLayout;
		/// <summary>
		/// Each lambda captures evaluator and legend, so the expressions run later, when a property
		/// is first read, not during construction. Where a default is passed, the evaluator is
		/// given it as the fallback for that property.
		/// </summary>
		public RenderedMapLegend(GrapeCity.QuaveRen.PageReportModel.MapLegend legend, GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService evaluator, GrapeCity.QuaveRen.Rendering.Components.Map.IStyleFactory styleFactory, GrapeCity.QuaveRen.Rendering.Components.Map.IActionFactory actionFactory, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap map, Lazy<double> shadowIntensity) : base(legend, evaluator, styleFactory, actionFactory, shadowIntensity)
		{
			this.caption = new Lazy<string>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate<string>(evaluator, legend.MapLegendTitle.Caption));
			this.titleStyle = new Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle>(() => styleFactory.Create(legend.MapLegendTitle.Style, evaluator));
			this.titleSeparator = new Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendTitleSeparator>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendTitleSeparator>(evaluator, legend.MapLegendTitle.TitleSeparator, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendTitleSeparator.None));
			this.titleSeparatorColor = new Lazy<string>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate<string>(evaluator, legend.MapLegendTitle.TitleSeparatorColor, "Gray"));
			this.legendLayout = new Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendLayout>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendLayout>(evaluator, legend.Layout, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendLayout.AutoTable));
			this.interlacedRows = new Lazy<bool>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate(evaluator, legend.InterlacedRows, false));
			this.interlacedRowsColor = new Lazy<string>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate<string>(evaluator, legend.InterlacedRowsColor, "LightGray"));
			this.textWrapThreshold = new Lazy<int>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate<int>(evaluator, legend.TextWrapThreshold, 25));
			// The model stores the opposite flag, so the value is negated: an unset
			// AutoFitTextDisabled evaluates to false, which gives AutoFitText = true.
			this.autoFitText = new Lazy<bool>(() => !GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate(evaluator, legend.AutoFitTextDisabled, false));
			// Evaluates to a length, with "7pt" as the fallback text, and casts the result to
			// PageReportModel.Length.
			this.minFontSize = new Lazy<GrapeCity.QuaveRen.PageReportModel.Length>(() => (GrapeCity.QuaveRen.PageReportModel.Length)GrapeCity.QuaveRen.Expressions.EvalServiceExtension.EvaluateLength(evaluator, legend.MinFontSize, "7pt"));
			this.equallySpacedItems = new Lazy<bool>(() => GrapeCity.QuaveRen.Expressions.EvalServiceExtension.Evaluate(evaluator, legend.EquallySpacedItems, false));
			// Items are gathered from the map's layers only on the first read of LegendItems, not
			// here. The lambda captures this, and layers may read the legend's other lazy
			// properties while building their entries.
			this.legendItems = new Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegendItem>>(() => GrapeCity.QuaveRen.Extensibility.Rendering.Components.ItemCollectionExtensions.ToItemCollection(this.CollectLegendItems(map)));
		}

		/// <summary>
		/// Hides the base member's Name and reads the name straight from the legend model.
		/// </summary>
		public new string Name => LegendModel.Name;

		#region Implementation of IMapLegend
		public string Caption => caption.Value;

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle TitleStyle => titleStyle.Value;

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendTitleSeparator TitleSeparator => titleSeparator.Value;

		public string TitleSeparatorColor => titleSeparatorColor.Value;

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendLayout LegendLayout => legendLayout.Value;

		/// <summary>
		/// Only IMapVectorLayer layers take part; other layer types add nothing. Each vector layer
		/// receives this legend and returns its own items, and SelectMany joins them in layer
		/// order. The query is deferred, so it runs when the item collection built in the
		/// constructor enumerates it.
		/// </summary>
		private IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegendItem> CollectLegendItems(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap map) => map.Layers.OfType<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapVectorLayer>().SelectMany(l => l.ProcessLegend(this));

		public IEnumerable<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegendItem> LegendItems => legendItems.Value;

		public bool InterlacedRows => interlacedRows.Value;

		public string InterlacedRowsColor => interlacedRowsColor.Value;

		public int TextWrapThreshold => textWrapThreshold.Value;

		public bool AutoFitText => autoFitText.Value;

		public GrapeCity.QuaveRen.PageReportModel.Length MinFontSize => minFontSize.Value;

		public bool EquallySpacedItems => equallySpacedItems.Value;
		#endregion

		/// <summary>
		/// The cast throws InvalidCastException if the base's RdlSubItem is not a MapLegend.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.MapLegend LegendModel => (GrapeCity.QuaveRen.PageReportModel.MapLegend)RdlSubItem;
	}
}

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Holds one legend entry's label, marker and style. The private setters are assigned only in
	/// the constructor, so an instance does not change after it is built.
	/// </summary>
	internal sealed class LegendItem2 : GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegendItem
	{
		public LegendItem2(string label, GrapeCity.QuaveRen.PageReportModel.Length size, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendMarkerStyle markerStyle, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapMarkerImage markerImage, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style)
		{
			this.Label = label;
			this.Size = size;
			this.MarkerStyle = markerStyle;
			this.MarkerImage = markerImage;
			this.Style = style;
		}

		public GrapeCity.QuaveRen.PageReportModel.Length Size { get; private set; }
		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendMarkerStyle MarkerStyle { get; private set; }
		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapMarkerImage MarkerImage { get; private set; }
		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle Style { get; private set; }
		public string Label { get; private set; }
	}
}

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Resolves the four map limits, one coordinate at a time. A value from customLimits wins
	/// unless it is NaN; otherwise the matching edge of the padded content bounds is used.
	/// </summary>
	internal sealed class ResolvedMapLimits : GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLimits
	{
		private const float MarginRatio = 0.1f;
		/// <summary>
		/// Fallback for content with no area when the coordinate system equals the enum's default
		/// value: x and y from -10 to 10.
		/// </summary>
		private static readonly RectangleF DefaultBounds = new RectangleF(-10, -10, 20, 20);
		/// <summary>
		/// The full longitude/latitude range: x from -180 to 180 and y from -90 to 90, since the
		/// height is 180.
		/// </summary>
		private static readonly RectangleF WorldBounds = new RectangleF(-180, -90, 180 * 2, 180);
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapCoordinateSystem coordinateSystem;
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLimits customLimits;
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLimits contentLimits;
		private readonly Lazy<RectangleF> contentBounds;

		/// <summary>
		/// Both limit sources are required and checked for null here. The content bounds are
		/// computed once, on the first read of a limit that falls back to them.
		/// </summary>
		public ResolvedMapLimits(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapCoordinateSystem coordinateSystem, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLimits customLimits, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLimits contentLimits)
		{
			if (customLimits == null)
				throw new ArgumentNullException(nameof(customLimits));
			if (contentLimits == null)
				throw new ArgumentNullException(nameof(contentLimits));
			this.coordinateSystem = coordinateSystem;
			this.customLimits = customLimits;
			this.contentLimits = contentLimits;
			this.contentBounds = new Lazy<RectangleF>(() => this.CalculateContentBounds());
		}

		/// <summary>
		/// NaN serves as the "not set" marker. Example: Coalesce(NaN, 5) is 5 and Coalesce(3, 5) is
		/// 3.
		/// </summary>
		private static double Coalesce(double x, double y) => double.IsNaN(x) ? y : x;
		public double MinimumX => Coalesce(this.customLimits.MinimumX, ContentBounds.Left);

		/// <summary>
		/// RectangleF.Top is the Y origin, the smaller y value, so it supplies the minimum. Bottom,
		/// which is Y + Height, supplies MaximumY.
		/// </summary>
		public double MinimumY => Coalesce(this.customLimits.MinimumY, ContentBounds.Top);

		public double MaximumX => Coalesce(this.customLimits.MaximumX, ContentBounds.Right);

		public double MaximumY => Coalesce(this.customLimits.MaximumY, ContentBounds.Bottom);

		private RectangleF ContentBounds => this.contentBounds.Value;

		/// <summary>
		/// Builds a rectangle from the content limits, falls back when it has no area, adds a
		/// margin and then clips it for geographic maps.
		/// </summary>
		private RectangleF CalculateContentBounds()
		{
			float left = (float)this.contentLimits.MinimumX;
			float top = (float)this.contentLimits.MinimumY;
			// Each limit is cast to float before subtracting, so the width and height carry float
			// precision.
			float width = (float)this.contentLimits.MaximumX - (float)this.contentLimits.MinimumX;
			float height = (float)this.contentLimits.MaximumY - (float)this.contentLimits.MinimumY;
			var result = new RectangleF(left, top, width, height);
			// A single point, or content whose maximum is below its minimum, gives a width or
			// height under float.Epsilon, so one of the fixed rectangles is returned instead.
			// These fallbacks get no margin and no clipping.
			if (result.Width < float.Epsilon || result.Height < float.Epsilon)
				return this.coordinateSystem == default(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapCoordinateSystem) ? DefaultBounds : WorldBounds;
			// Adds 5% of each size on every side, 10% in total. Example: x 0..100 and y 0..50
			// become x -5..105 and y -2.5..52.5.
			result.Inflate(result.Width * 0.1f / 2.0f, result.Height * 0.1f / 2.0f);
			// Geographic bounds are clipped to the world range, so a margin cannot extend past
			// ±180 or ±90. Example: x 170..190 becomes 169..191 after the margin and 169..180
			// after clipping. Content lying entirely outside the world range gives
			// RectangleF.Empty.
			if (this.coordinateSystem == GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapCoordinateSystem.Geographic)
				return RectangleF.Intersect(result, WorldBounds);
			return result;
		}
	}
}

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// A map line element whose drawing values come as Lazy&lt;T&gt; instances, so their evaluation
	/// happens when a property is first read. The caller owns each Lazy instance and may share it
	/// with other elements. Name, shape, visibility, offsets, transparency and shadow go to
	/// SpatialElementBase.
	/// </summary>
	internal class RenderedMapLine : SpatialElementBase, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLineElement, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapSpatialElement
	{
		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle> style;
		private readonly Lazy<GrapeCity.QuaveRen.PageReportModel.Length> width;
		private readonly Lazy<string> label;
		private readonly Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLineLabelPlacement> labelPlacement;
		private readonly Lazy<string> tooltip;
		public RenderedMapLine(string name, GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData.GeoShape shape, Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle> style, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY, Lazy<GrapeCity.QuaveRen.PageReportModel.Length> width, Lazy<string> label, Lazy<GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLineLabelPlacement> labelPlacement, Lazy<string> tooltip, Lazy<double> transparency, Lazy<double> shadowIntensity) : base(name, shape, hidden, offsetX, offsetY, transparency, shadowIntensity)
		{
			this.style = style;
			this.width = width;
			this.label = label;
			this.labelPlacement = labelPlacement;
			this.tooltip = tooltip;
		}
		#region Implementation of IMapLineElement
		/// <summary>
		/// Each accessor forwards to .Value, so the first read runs the caller's factory and every
		/// later read returns the cached result.
		/// </summary>
		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle Style => this.style.Value;

		public GrapeCity.QuaveRen.PageReportModel.Length Width => this.width.Value;

		public string Label => this.label.Value;

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLineLabelPlacement LabelPlacement => this.labelPlacement.Value;

		public string Tooltip => this.tooltip.Value;

		#endregion
	}
}
