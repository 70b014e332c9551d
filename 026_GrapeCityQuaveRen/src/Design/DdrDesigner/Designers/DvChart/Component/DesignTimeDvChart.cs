/*
 * Presents a report-model chart as an IChart so the renderer can draw it inside the designer. The
 * constructor takes an expression evaluator from the site and builds wrappers for the style, bar,
 * header, footer, legend, plot area and plots, all sharing that one evaluator. Simple properties
 * read through to the model on each call. Several interface members have no setter and are never
 * assigned, so they return their type's default value. Chart data is produced by
 * DvChartDesignTimeData from this object instead of coming from a dataset.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
	using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
	using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
	internal class DesignTimeDvChart : IChart
	{
		private readonly Chart _chart;
		private readonly ISite _site;
		private IExpressionEvaluatorService _expressionEvaluatorService;

		/// <summary>
		/// Wraps the chart for the design-time renderer; expressions are evaluated by the evaluator the
		/// chart's site offers.
		/// </summary>
		public DesignTimeDvChart(Chart chart, ISite site)
		{
			_chart = chart;
			_site = site;
			// With a null site the evaluator is null, and every wrapper built below receives that
			// null.
			_expressionEvaluatorService = site?.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
			Style = new DdrDesigner.Designers.DesignStyle(chart.Style, _expressionEvaluatorService);
			Bar = new BarOption(chart.Bar);
			Footer = new HeaderFooterOption(chart.Footer, _expressionEvaluatorService);
			Header = new HeaderFooterOption(chart.Header, _expressionEvaluatorService);
			Legend = new GlobalLegend(chart.Legend, _expressionEvaluatorService);
			PlotArea = new PlotArea(chart.PlotArea, _expressionEvaluatorService);
			Plots = new PlotCollection(chart.Plots, _expressionEvaluatorService);
		}

		/// <summary>
		/// Service lookup is forwarded to the site given at construction.
		/// </summary>
		public object GetService(Type serviceType)
		{
			return _site.GetService(serviceType);
		}

		#region Implementation of IRenderComponent

		public IEnumerable<IRenderComponent> RenderComponents { get; }

		#endregion

		#region Implementation of IReportItem

		public string Name => _chart.Name;

		public string Label => Utils.Evaluate<string>(_expressionEvaluatorService, _chart.Label);

		#endregion

		#region Implementation of IRenderComponent

		/// <summary>
		/// Does nothing. The data scope and property bag are ignored because chart data comes from
		/// ChartData instead.
		/// </summary>
		public void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
		}

		#endregion

		#region Implementation of IReportItem

		/// <summary>
		/// Returns ChangeResult.None for every click, whatever the button, position or image-map
		/// id.
		/// </summary>
		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId,
			MouseButton button)
		{
			return ChangeResult.None;
		}

		#endregion

		#region Implementation of IDataRegion

		#region Implementation of IReportItem

		public string DataElementName => _chart.DataElementName;

		#endregion

		public DataElementOutput DataElementOutput { get; }

		#endregion

		#region Implementation of IDocumentMapItem

		#region Implementation of IPositionable

		public Length Top { get; }

		public Length Left { get; }

		public Length Width => _chart.Width;

		public Length Height => _chart.Height;

		#endregion

		#region Implementation of IReportItem

		public string Bookmark => Utils.Evaluate<string>(_expressionEvaluatorService, _chart.Bookmark);

		public string ToolTip => Utils.Evaluate<string>(_expressionEvaluatorService, _chart.ToolTip);

		#endregion

		#endregion

		#region Implementation of IReportItem

		public int ZIndex { get; }

		public IStyle Style { get; }

		/// <summary>
		/// Fixed to false, so this chart never reports itself as hidden.
		/// </summary>
		public bool Hidden => false;

		public IAction Action { get; }

		public string ToggleItem { get; }

		public bool IsDynamicallyHidden { get; }

		public string StyleName { get; }

		public TargetDeviceKind TargetDevice { get; }
		public IRenderComponent Parent { get; set; }
		/// <summary>
		/// Returns null for every requested renderer type.
		/// </summary>
		public object GetRenderer(Type rendererType) => null;

		#endregion

		#region Implementation of IStaticItem

		public bool KeepTogether => _chart.KeepTogether;

		#endregion

		#region Implementation of IOverflowItem

		public string OverflowName => _chart.OverflowName;

		public bool NewSection { get; }

		#endregion

		#region Implementation of ISectionRegion

		public bool PageBreakAtStart { get; }

		public bool PageBreakAtEnd { get; }

		#endregion

		#region Implementation of IPageRegion

		public string DataSetName { get; }

		public string NoRowsMessage { get; }

		/// <summary>
		/// Fixed to false, so the chart never reports an empty result here.
		/// </summary>
		public bool NoRows => false;

		public ITextBox NoRowsTextBox { get; }

		#endregion

		#region Implementation of IChart

		/// <summary>
		/// Recomputed on every read by passing this chart to DvChartDesignTimeData. Nothing is
		/// cached in this class.
		/// </summary>
		public IReadOnlyList<object> ChartData => DvChartDesignTimeData.GetData(this);

		public IBarOption Bar { get; }

		public IHeaderFooterOption Footer { get; }

		public IHeaderFooterOption Header { get; }

		public IGlobalLegendOption Legend { get; }

		public ChartPalette Palette => _chart.Palette;

		public string[] CustomPalette
		{
			get
			{
                // A null model palette stays null. Otherwise each entry is evaluated and turned
                // into a string. An entry that evaluates to null falls back to
                // ColorExpressionDesigner.DefaultPaletteColor, so three entries with a null second
                // result give three strings with the default in the middle. The array length
                // always matches the model's.
                var paletteArr = _chart.CustomPalette;
                if (paletteArr == null)
                    return null;
                return paletteArr.Select(p => _expressionEvaluatorService.Evaluate(p)?.ToString() ?? ColorExpressionDesigner.DefaultPaletteColor).ToArray();
			}
		}

		public IPlotArea PlotArea { get; }

		public IItemCollection<IPlot> Plots { get; }

		
		IDictionary<string, IAction> IChart.Actions { get; }

		#endregion
	}
}
