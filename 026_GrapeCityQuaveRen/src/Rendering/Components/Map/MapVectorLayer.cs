using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using Engine = GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;
using IAction = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction;
using IMapColorScaleElement = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapColorScaleElement;
using IMapLayer = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLayer;
using IMapLegend = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegend;
using IMapLegendItem = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegendItem;
using IMapMarkerImage = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapMarkerImage;
using IMapSpatialElement = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapSpatialElement;
using IMapVectorLayer = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapVectorLayer;
using IStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle;
using ISpatialDataProvider = GrapeCity.QuaveRen.Rendering.Components.Map.Data.ISpatialDataProvider;
using IMapImageLocator = GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator;
using MapCustomColorRule = GrapeCity.QuaveRen.PageReportModel.MapCustomColorRule;
using MapColorPaletteRule = GrapeCity.QuaveRen.PageReportModel.MapColorPaletteRule;
using MapColorRangeRule = GrapeCity.QuaveRen.PageReportModel.MapColorRangeRule;
using MapColorRule = GrapeCity.QuaveRen.PageReportModel.MapColorRule;
using MapAppearanceRule = GrapeCity.QuaveRen.PageReportModel.MapAppearanceRule;
using MapMarkerLabelPlacement = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapMarkerLabelPlacement;
using MapMarkerRule = GrapeCity.QuaveRen.PageReportModel.MapMarkerRule;
using MapMarkerStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapMarkerStyle;
using MapSizeRule = GrapeCity.QuaveRen.PageReportModel.MapSizeRule;
using MapSpatialElementTemplate = GrapeCity.QuaveRen.PageReportModel.MapSpatialElementTemplate;
using MapMarkerImage = GrapeCity.QuaveRen.PageReportModel.MapMarkerImage;
using MapMarkerTemplate = GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate;
using MapImageResizeMode = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapImageResizeMode;
using ImageSource = GrapeCity.QuaveRen.PageReportModel.ImageSource;
using SpatialData = GrapeCity.QuaveRen.Rendering.Components.Map.Data.SpatialData;
using MapLegendMarkerStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapLegendMarkerStyle;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class MapVectorLayer : MapLayer, IMapVectorLayer
	{
		private readonly ISpatialDataProvider _dataProvider;
		private readonly IStyleFactory _styleFactory;
		private readonly IActionFactory _actionFactory;
		private readonly System.Lazy<double> _shadowIntensity;
		private readonly IMapImageLocator _imageLocator;
		private readonly System.Lazy<IItemCollection<IMapSpatialElement>> _elements;

		protected abstract IMapSpatialElement CreateElement(SpatialData data, int index);
		public abstract IEnumerable<IMapColorScaleElement> ColorScaleElements { get; }
		public abstract IEnumerable<IMapLegendItem> ProcessLegend(IMapLegend legend);

		internal MapVectorLayer(PageReportModel.MapVectorLayer definition, Engine layerScope, ISpatialDataProvider dataProvider, IStyleFactory styleFactory, IMapImageLocator imageLocator, IActionFactory actionFactory, System.Lazy<double> shadowIntensity)
			: base(definition, layerScope)
		{
			// The data provider and style factory are required; the action factory, image locator
			// and shadow intensity are not checked here.
			_dataProvider = dataProvider ?? throw new ArgumentNullException(nameof(dataProvider));
			_styleFactory = styleFactory ?? throw new ArgumentNullException(nameof(styleFactory));
			_actionFactory = actionFactory;
			_shadowIntensity = shadowIntensity;
			_imageLocator = imageLocator;

			// Elements are built on first access to Elements, not in the constructor, so
			// CreateElement overrides run after derived constructors have finished. The index
			// passed is the position in the provider's data, null entries included.
			_elements = new System.Lazy<IItemCollection<IMapSpatialElement>>(() => _dataProvider.Data.Select((el, i) => CreateElement(el, i)).ToItemCollection());
			DataElementName = definition.DataElementName;
			DataElementOutput = RenderTools.ConvertRdlDataElementOutput(definition.DataElementOutput);
		}

		protected System.Lazy<double> ShadowIntensity => _shadowIntensity;
		protected IStyleFactory StyleFactory => _styleFactory;

		public IEnumerable<IMapSpatialElement> Elements => _elements.Value;
		public string DataElementName { get; private set; }
		public DataElementOutput DataElementOutput { get; private set; }

		internal ISpatialDataProvider DataProvider => _dataProvider;

		protected IAction CreateAction(MapSpatialElementTemplate template, Engine evaluator)
		{
			if (template == null)
				throw new ArgumentNullException(nameof(template));

			// Only the first action is used; any others are ignored.
			if (template.ActionInfo?.Actions?.Count > 0)
				return _actionFactory.CreateAction(template.ActionInfo.Actions[0], evaluator);

			return null;
		}

		internal ColorRule CreateRule(MapColorRule rule, Engine layerScope)
		{
			// The match result covers only palette, range and custom color rules.
			return rule.Match<MapColorRule, ColorRule>()
				.When<MapColorPaletteRule>(x => new PaletteColorRule(x, CalculateRuleValues(x), layerScope))
				.When<MapColorRangeRule>(x => new RangeColorRule(x, CalculateRuleValues(x), layerScope))
				.When<MapCustomColorRule>(x => new CustomColorRule(x, CalculateRuleValues(x), layerScope))
				.Result;
		}

		internal MapSizeSequence CreateRule(MapSizeRule rule, Engine layerScope)
		{
			if (rule == null)
				return null;

			return new MapSizeSequence(rule, CalculateRuleValues(rule), layerScope);
		}

		internal MapMarkerCollection2 CreateRule(MapMarkerRule rule, Engine layerScope)
		{
			if (rule == null)
				return null;

			return new MapMarkerCollection2(rule, CalculateRuleValues(rule), layerScope, _imageLocator);
		}

		internal static T LookupRuleValue<T>(MapRule<T> rule, Engine evaluator, T fallback)
		{
			if (rule == null)
				return fallback;

			// With no DataValue expression the scope itself is passed to the rule as the value,
			// matching CalculateRuleValues, which then also uses the scopes themselves. A null
			// evaluator with a non-empty DataValue yields the fallback.
			var value = (rule.DataValue.IsNullOrEmpty() ? evaluator : evaluator?.Evaluate(rule.DataValue));
			if (value == null)
				return fallback;

			return rule.GetValue(value);
		}

		/// <summary>
		/// The sequence is lazy and re-reads the provider's data each time the rule enumerates it.
		/// Null data entries are always dropped. Null scopes are dropped only when DataValue is
		/// set, so with no DataValue a null scope reaches the rule as a value.
		/// </summary>
		private IEnumerable<object> CalculateRuleValues(MapAppearanceRule rule)
		{
			var scopes = _dataProvider.Data
					.Where(data => data != null)
					.Select(data => data.Scope);

			var valueTemplate = rule.DataValue;
			if (valueTemplate.IsNullOrEmpty())
				return scopes.Cast<object>();

			return scopes
				.Where(scope => scope != null)
				.Select(scope => new { scope, evaluator = scope })
				.Select(x => x.evaluator.Evaluate(valueTemplate));
		}

		protected static IEnumerable<KeyValuePair<string, object>> ProcessRuleDataValue(MapAppearanceRule rule, Engine scope)
		{
			// Nothing is emitted when the rule's output is NoOutput or it has no DataValue, so
			// callers may get an empty sequence.
			if (rule == null || scope == null || RenderTools.ConvertRdlDataElementOutput(rule.DataElementOutput) == DataElementOutput.NoOutput)
				yield break;

			var valueTemplate = rule.DataValue;
			if (valueTemplate.IsNullOrEmpty())
				yield break;

			yield return new KeyValuePair<string, object>(rule.DataElementName, scope.Evaluate(valueTemplate));
		}

		internal LazyMapMarker CreateMarker(string name, MapMarkerTemplate template, Engine evaluator, ColorRule colorRule, MapSizeSequence sizeRule, MapMarkerCollection2 markerRule)
		{
			// The style is computed on first use. The base style is created before the null check,
			// so the factory is always called even when the template has no style; in that case
			// the marker gets no style at all and the color rule is not applied.
			var style = new System.Lazy<IStyle>(() =>
			{
				var baseStyle = StyleFactory.Create(template.Style, evaluator);
				if (template.Style == null)
					return null;

				// The color rule's value replaces the background color. With no color rule, or
				// when the rule's value evaluates to null, the base style's own background color
				// is kept.
				return new StyleOverride(baseStyle, LookupRuleValue(colorRule, evaluator, baseStyle.BackgroundColor));
			});
			var hidden = new System.Lazy<bool>(() => evaluator.Evaluate<bool>(template.Hidden));
			var label = new System.Lazy<string>(() => evaluator.Evaluate<string>(template.Label));
			var toolTip = new System.Lazy<string>(() => evaluator.Evaluate<string>(template.ToolTip));
			var offsetX = new System.Lazy<double>(() => evaluator.Evaluate<double>(template.OffsetX, 0d));
			var offsetY = new System.Lazy<double>(() => evaluator.Evaluate<double>(template.OffsetY, 0d));
			// A size rule takes precedence over the template size. The template size, defaulting
			// to 5.25pt, is evaluated anyway because it is the fallback argument.
			var size = new System.Lazy<PageReportModel.Length>(() => LookupRuleValue(sizeRule, evaluator, (PageReportModel.Length)evaluator.EvaluateLength(template.Size, "5.25pt")));
			var labelPlacement = new System.Lazy<MapMarkerLabelPlacement>(() => evaluator.Evaluate<MapMarkerLabelPlacement>(template.LabelPlacement, MapMarkerLabelPlacement.Bottom));
			var mapMarkerStyle = new System.Lazy<MapMarkerStyle>(() => MapMarkerStyle.None);
			var mapMarkerImage = new System.Lazy<IMapMarkerImage>(() => null);

			// Without a MapMarker element the marker keeps style None and no image. With one, the
			// style defaults to Circle.
			if (template.MapMarker != null)
			{
				mapMarkerStyle = new System.Lazy<MapMarkerStyle>(() => evaluator.Evaluate<MapMarkerStyle>(template.MapMarker.MapMarkerStyle, MapMarkerStyle.Circle));
				var markerImageRdl = template.MapMarker.MapMarkerImage;
				if (markerImageRdl != null)
					mapMarkerImage = new System.Lazy<IMapMarkerImage>(() => new LazyMarkerImage(
						_imageLocator,
						evaluator.Evaluate<ImageSource>(markerImageRdl.Source, ImageSource.External),
						evaluator.Evaluate<string>(markerImageRdl.MIMEType),
						evaluator.Evaluate(markerImageRdl.Value ?? string.Empty),
						evaluator.Evaluate<string>(markerImageRdl.TransparentColor, "Transparent"),
						evaluator.Evaluate<MapImageResizeMode>(markerImageRdl.ResizeMode, MapImageResizeMode.AutoFit)
					));
			}

			// A marker rule that yields a value overrides both the template's marker style and its
			// image. The rule value is looked up right away, not lazily, so the rule's expression
			// runs for every marker created.
			if (markerRule != null)
			{
				var markerValue = LookupRuleValue<ILegendValue>(markerRule, evaluator, null);
				if (markerValue != null)
				{
					mapMarkerStyle = new System.Lazy<MapMarkerStyle>(() => markerValue.MarkerStyle);
					mapMarkerImage = new System.Lazy<IMapMarkerImage>(() => markerValue.MarkerImage);
				}
			}

			// The action is created immediately, not lazily.
			return new LazyMapMarker(name, label, labelPlacement, mapMarkerStyle, mapMarkerImage, offsetX, offsetY, size, style, toolTip, hidden) { Action = CreateAction(template, evaluator) };
		}

		/// <summary>
		/// A rule contributes legend items only to the legend whose name equals the rule's
		/// LegendName, one item per value range. A null rule contributes none.
		/// </summary>
		internal static IEnumerable<IMapLegendItem> ProcessRule<T>(string legendName, MapRule<T> rule, MapLegendMarkerStyle symbol, IMapMarkerImage markerImage, PageReportModel.Length size, IStyle markerStyle)
		{
			if (rule != null && rule.LegendName == legendName)
			{
				return ((IEnumerable<ValueRange<T>>)rule.Ranges)
					.Select(r => CreateLegendItem(r, rule.LegendText, markerStyle, symbol, markerImage, size));
			}
			else
			{
				return Enumerable.Empty<IMapLegendItem>();
			}
		}

		/// <summary>
		/// T selects what each range supplies. A string range value is used as the marker's
		/// background color. A Length value becomes the marker size. An ILegendValue supplies the
		/// symbol and image, replacing the passed ones. Any other T throws NotSupportedException.
		/// </summary>
		internal static IMapLegendItem CreateLegendItem<T>(ValueRange<T> range, string legendFormat, IStyle markerStyle, MapLegendMarkerStyle symbol, IMapMarkerImage markerImage, PageReportModel.Length markerSize)
		{
			var text = MapValueFormatter.Format(legendFormat, range);

			if (typeof(T) == typeof(string))
				return new LegendItem2(text, markerSize, symbol, markerImage, new StyleOverride(markerStyle, (string)(object)range.Value));
			else if (typeof(T) == typeof(PageReportModel.Length))
				return new LegendItem2(text, (PageReportModel.Length)(object)range.Value, symbol, markerImage, markerStyle);
			else if (typeof(T) == typeof(ILegendValue))
			{
				var value = ((ILegendValue)(object)range.Value);
				// A null legend value falls back to symbol value 0 and no image.
				var persistedSymbol = (MapLegendMarkerStyle)(value != null ? (int)MapLegendMarkerConverter.Convert(value.MarkerStyle) : 0);
				var persistedMarkerImage = value == null ? null : value.MarkerImage;

				return new LegendItem2(text, markerSize, persistedSymbol, persistedMarkerImage, markerStyle);
			}

			throw new NotSupportedException();
		}
	}
}
