/*
 * Wraps a chart definition so the report designer can show a preview of it through the same
 * component interfaces that rendered report items use, without any bound data. Render draws a
 * cached bitmap and rebuilds it only when the cache is empty. RenderToImage fills that bitmap by
 * handing the definition, services, evaluator and a canvas to StubChartRenderer, and it keeps the
 * chart-part areas that the call returns. Sub-objects such as style, palette, title, axes, legend
 * and data points are built on first access and cached in fields until Reset clears them.
 * Expressions are evaluated only when they are constant, and members that need real data rows
 * throw NotSupportedException.
 */
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Initializers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.Common.Exceptions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Most members here read straight from _chartDefinition or return fixed design-time answers
	/// instead of instance data.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class DesignTimeChart : IChart, IDataRegion, IOverflowItem, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, ISectionRegion, IPageRegion, IStaticItem
	{
		/// <summary>
		/// Render skips any rectangle narrower or shorter than this many pixels, so no bitmap is
		/// built for it.
		/// </summary>
		private const int MIN_VISIBLE_CHART_SIZE = 20;
		/// <summary>
		/// Cached preview, or null when it must be rebuilt. Its pixel size is set when it is
		/// created, so a later Render into a different rectangle stretches it instead of redrawing
		/// it.
		/// </summary>
		private Image _renderedImage;
		private readonly GrapeCity.QuaveRen.PageReportModel.Chart _chartDefinition;
		private readonly IServiceProvider _services;
		private readonly IExpressionEvaluatorService _expressionEvaluator;
		private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
		private readonly GrapeCity.QuaveRen.Drawing.ITextMetricsProvider _textMetricsProvider;
		private IChartDataPointCollection _dataPointCollection;
		/// <summary>
		/// Holds the part areas from the last successful render. It starts empty and Reset clears
		/// it, so GetChartParts returns an empty map until a render has run.
		/// </summary>
		private IDictionary<string, ChartPartArea> _chartParts = new Dictionary<string, ChartPartArea>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignTimeChart"/> class.
		/// </summary>
		public DesignTimeChart(GrapeCity.QuaveRen.PageReportModel.Chart chartDefinition, IServiceProvider services, IExpressionEvaluatorService expressionContext)
		{
			if (chartDefinition == null)
			{
				DiagContext.Designer.Fail("DesignTimeChart: chartDefinition is not specified");
			}

			if (services == null)
			{
				DiagContext.Designer.Fail("DesignTimeChart: services is not specified");
			}

			_chartDefinition = chartDefinition;
			_services = services;
			// expressionContext is stored unchecked; EvalBool, EvalString and every lazily built
			// sub-object evaluate through it.
			_expressionEvaluator = expressionContext;
			// Each instance gets its own style evaluator factory and GDI text metrics provider,
			// and these are shared by all sub-objects it builds.
			_styleEvaluatorFactory = StubChartRenderer.CreateEvaluator();
			_textMetricsProvider = new GrapeCity.QuaveRen.Drawing.Gdi.TextMetricsProvider();
		}

		private IExpressionEvaluatorService ExpressionEvaluator => _expressionEvaluator;

		#region element properties

		public GrapeCity.QuaveRen.PageReportModel.Chart ChartDefinition => _chartDefinition;

		#endregion element properties

		#region Implementation of IChart

		/// <summary>
		/// Drops only the bitmap and keeps the cached sub-objects, so the next Render redraws from
		/// the same title, axes and palette.
		/// </summary>
		public void Invalidate()
		{
			ResetImage();
		}

		/// <summary>
		/// Clears every lazily built sub-object and the part map, then the bitmap, so the next
		/// access rebuilds everything from the current definition.
		/// </summary>
		public void Reset()
		{
			_style = null;
			_palette = null;
			_title = null;
			_plotArea = null;
			_legend = null;
			_categoryAxis = null;
			_chartValueAxes = null;
			_referenceLine = null;
			_threeDProperties = null;
			_dataPointCollection = null;

			_chartParts.Clear();

			ResetImage();
		}

		private void ResetImage()
		{
			_renderedImage = null;
		}

		public void Render(System.Drawing.Graphics graphics, Rectangle rectangle, Brush backBrush, ImageAttributes attributes)
		{
			// For example, a 15x200 rectangle returns here without drawing anything.
			if (rectangle.Width < MIN_VISIBLE_CHART_SIZE || rectangle.Height < MIN_VISIBLE_CHART_SIZE)
			{
				return;
			}

			// The bitmap is built only when the cache is empty, so repeated paints reuse one
			// render until Invalidate or Reset.
			if (_renderedImage == null)
				RenderToImage(rectangle, backBrush);
			if (_renderedImage == null)
			{
				DiagContext.Designer.TraceError("DesignTimeChart.Render(): failed to render to cached image");
				return;
			}
			// Scales the whole cached bitmap into the target rectangle and applies the caller's
			// image attributes.
			graphics.DrawImage(_renderedImage, rectangle, 0, 0, _renderedImage.Width, _renderedImage.Height, GraphicsUnit.Pixel, attributes);
		}

		/// <summary>
		/// Gets the data on how each chart part is rendered.
		/// </summary>
		/// <returns>Data on how each chart part is rendered.</returns>
		public IDictionary<string, ChartPartArea> GetChartParts()
		{
			DiagContext.Render.Assert(_chartParts != null, "chartParts is null");
			return _chartParts;
		}
		#endregion

		/// <summary>
		/// Disposes any previous bitmap, then creates a transparent 32-bit ARGB bitmap at the
		/// rectangle's pixel size.
		/// </summary>
		private void RenderToImage(Rectangle rectangle, Brush brush)
		{
			if (_renderedImage != null)
				_renderedImage.Dispose();
			_renderedImage = new Bitmap(rectangle.Width, rectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			if (rectangle.Width < 10)
				return;
			if (rectangle.Height < 10)
				return;
			using (var imageGraphics = System.Drawing.Graphics.FromImage(_renderedImage))
			{
				try
				{
					// Gives 1440 units per inch divided by the device's pixels per inch. At 96 DPI
					// the factor is 15, so a 200-pixel width becomes 3000.
					float dpiX = 1440f / imageGraphics.DpiX;
					float dpiY = 1440f / imageGraphics.DpiY;
					// The bitmap has its own origin, so the rectangle moves to 0,0. The background
					// is filled while the rectangle is still in pixels, and only then is it scaled
					// to the renderer's units.
					rectangle.X = 0;
					rectangle.Y = 0;
					imageGraphics.FillRectangle(brush, rectangle);
					rectangle.Width = (int)(rectangle.Width * dpiX);
					rectangle.Height = (int)(rectangle.Height * dpiY);

					// The canvas draws in points on the bitmap's graphics. The renderer also
					// receives the raw DPI values so it can relate these units to pixels.
					var canvas = GraphicsCanvasFactory.Create(imageGraphics, GraphicsUnit.Point);

					var textLayoutService = new TextLayoutService(LanguageFromComponent(this.ChartDefinition, _services));
					// The returned part areas replace the previous map only when rendering
					// completes without an exception.
					_chartParts = StubChartRenderer.Render(
						this,
						rectangle,
						imageGraphics.DpiX,
						imageGraphics.DpiY,
						this.ChartDefinition,
						_services,
						_expressionEvaluator,
						canvas,
						_textMetricsProvider,
						textLayoutService);
				}
				catch (Exception e)
				{
					// On any exception the exception text is drawn into the bitmap in 7-point
					// Arial. The failure then shows in the preview, Render still draws the image,
					// and _chartParts keeps its previous value.
					using (Font smallFont = new Font("Arial", 7))
					{
						imageGraphics.DrawString(e.ToString(), smallFont, SystemBrushes.WindowText, rectangle);
					}
				}
			}
		}

		// currently there we don't have a way to define language inside RDL Chart element
		// so try to get it from report definition
		static private string LanguageFromComponent(GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem, IServiceProvider serviceProvider)
		{
			// The language is resolved in order: first a non-empty language from the item's
			// external style, then the report's Language, otherwise null.
			if (reportItem == null)
			{
				throw new ArgumentNullException(nameof(reportItem));
			}

			if (reportItem.Style != null)
			{
				//see if style has the language
				var styleSheets = serviceProvider.GetService(typeof(GrapeCity.QuaveRen.Rendering.IStyleSheetService)) as Rendering.IStyleSheetService;
				// Resolves the external style by evaluating each expression as a constant string,
				// and reads only its Language.
				var lang = styleSheets.GetExternalStyle(reportItem.Style, (x) => x.EvalConstString()).Language;
                if (lang?.IsEmptyString == false)
                    return lang.EvalConst(false) as string;
			}

			// The style gave no language, so the lookup falls back to the report containing the
			// chart.
			var reportDefinition = GetReportDefinition(serviceProvider);
			if (reportDefinition == null)
			{
				return null;
			}

			var report = reportDefinition.Report;
			if (report == null)
			{
				return null;
			}

			if (report.Language.IsEmptyString)
			{
				return null;
			}

			return (string)report.Language;
		}

		/// <summary>
		/// Looks for a PageReport registered as a service first, then for the designer host's root
		/// component. It reports a diagnostic failure and returns null when neither is found.
		/// </summary>
		static private PageReport GetReportDefinition(IServiceProvider serviceProvider)
		{
			var result = serviceProvider.GetService(typeof(PageReport)) as PageReport;
			if (result != null)
			{
				return result;
			}

			var host = serviceProvider.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			if (host == null)
			{
				DiagContext.Designer.Fail("DesignerHost not available.");
				return null;
			}

			var reportDefinition = host.RootComponent as PageReport;
			if (reportDefinition == null)
			{
				DiagContext.Designer.Fail("RootComponent not PageReport");
				return null;
			}

			return reportDefinition;
		}

		#region Implementation of IServiceProvider

		object IServiceProvider.GetService(Type serviceType)
		{
			// Answers only Chart and Report requests and returns null for every other type.
			if (serviceType == typeof(GrapeCity.QuaveRen.PageReportModel.Chart))
			{
				return this.ChartDefinition;
			}

			if (serviceType == typeof(GrapeCity.QuaveRen.PageReportModel.Report))
			{
				// The Report is found by walking up from the chart's parent component through
				// RomUtils.
				var parent = (IReportComponent)ChartDefinition.Parent;
				return RomUtils.GetReportFromComponent(parent);
			}

			return null;
		}

		#endregion

		#region IRenderComponent members

		IEnumerable<IRenderComponent> IRenderComponent.RenderComponents => Enumerable.Empty<IRenderComponent>();

		#endregion

		#region IPageRegion members

		string IReportItem.Name => ChartDefinition.Name;

		/// <summary>
		/// Falls back to the item's Name when DataElementName is null or empty.
		/// </summary>
		string IReportItem.DataElementName => string.IsNullOrEmpty(ChartDefinition.DataElementName) ? ChartDefinition.Name : ChartDefinition.DataElementName;

		Extensibility.Rendering.Components.DataElementOutput IReportItem.DataElementOutput
		{
			get
			{
				var rdlOutput = ChartDefinition.DataElementOutput;
				// Auto is treated as Output before it is converted to the extensibility enum.
				if (rdlOutput == PageReportModel.DataElementOutput.Auto)
				{
					rdlOutput = PageReportModel.DataElementOutput.Output;
				}

				return RenderTools.ConvertRdlDataElementOutput(rdlOutput, ChartDefinition);
			}
		}

		Length IReportItem.Top => ChartDefinition.Top;

		Length IReportItem.Left => ChartDefinition.Left;

		Length IReportItem.Width => ChartDefinition.Width;

		Length IReportItem.Height => ChartDefinition.Height;

		/// <summary>
		/// Bookmark and ToolTip produce text only for constant expressions; data-bound ones give an
		/// empty string.
		/// </summary>
		string IReportItem.Bookmark => EvalString(ChartDefinition.Bookmark);

		string IReportItem.ToolTip => EvalString(ChartDefinition.ToolTip);

		/// <summary>
		/// Text property for the chart.
		/// </summary>
		public string Label => (string)ChartDefinition.Label;

		int IReportItem.ZIndex => ChartDefinition.ZIndex;


		private IStyle _style;
		IStyle IReportItem.Style
		{
			get
			{
				// Built on first access from the definition's style and cached until Reset.
				if (_style == null)
					 _style = _styleEvaluatorFactory.CreateStyleEvaluator(ChartDefinition.Style, ExpressionEvaluator);
				return _style;
			}
		}

		bool IReportItem.Hidden => HiddenImpl;

		/// <summary>
		/// A non-constant Hidden expression, or one that fails to evaluate, counts as visible, so
		/// the designer always draws such charts.
		/// </summary>
		private bool HiddenImpl => EvalBool(ChartDefinition.Visibility.Hidden, false);

		IAction IReportItem.Action => null;

		string IReportItem.ToggleItem => ChartDefinition.Visibility.ToggleItem;

		void IReportItem.Initialize(IDataScope dataContext, Extensibility.Rendering.IPropertyBag properties)
		{
			// no instance data
		}

		ChangeResult IReportItem.OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			return ChangeResult.None;
		}

		/// <summary>
		/// Reports dynamic hiding whenever Hidden is not constant. That is exactly the case
		/// HiddenImpl treats as visible.
		/// </summary>
		bool IReportItem.IsDynamicallyHidden => !ChartDefinition.Visibility.Hidden.IsConstant;

		public string StyleName => (string)ChartDefinition.Style.StyleName;

		public TargetDeviceKind TargetDevice => RomUtils.GetTargetDevice(ChartDefinition);
		#endregion

		#region members of IPageRegion interface
		public bool KeepTogether => ChartDefinition.KeepTogether;
		#endregion

		#region members of IDataRegion interface

		// underlying DataSetName
		string IDataRegion.DataSetName => ChartDefinition.DataSetName;

		string IDataRegion.NoRowsMessage => EvalString(ChartDefinition.NoRows);

		/// <summary>
		/// There is no data at design time, so the no-rows state is never reported.
		/// </summary>
		bool IDataRegion.NoRows => false;

		#endregion

		#region members of ISectionRegion interface
		bool IPageRegion.PageBreakAtStart => ChartDefinition.PageBreakAtStart;

		bool IPageRegion.PageBreakAtEnd => ChartDefinition.PageBreakAtEnd;

		ITextBox IDataRegion.NoRowsTextBox => null;

		bool ISectionRegion.NewSection => ChartDefinition.NewSection;

		public string OverflowName => ChartDefinition.OverflowName;

		#endregion members of ISectionRegion interface

		#region IChart members
		GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType IChart.Type => this.ChartDefinition.Type;

		GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype IChart.Subtype => this.ChartDefinition.Subtype;

		private IPalette _palette;
		IPalette IChart.Palette
		{
			get 
			{
				// The palette is built from the definition's palette choice and custom colors, and
				// stays cached until Reset.
				if (_palette == null)
					_palette = new Palette(ChartPaletteHelper.CreateColorPalette(ChartDefinition.ChartPalette, this.ChartDefinition.ChartCustomPaletteColors, null, this.ExpressionEvaluator));
				return _palette;
			}
		}

		private ITitle _title;
		ITitle IChart.Title
		{
			get 
			{
				if (_title == null)
					_title = new TitleImpl(this, this.ChartDefinition.Title, ExpressionEvaluator, this._styleEvaluatorFactory);
				return _title;
			}
		}
		private IPlotArea _plotArea;
		IPlotArea IChart.PlotArea
		{
			get 
			{
				if (_plotArea == null)
					_plotArea = new PlotAreaImpl(this.ChartDefinition.PlotArea, ExpressionEvaluator, this._styleEvaluatorFactory);
				return _plotArea;
			}
		}

		private ILegend _legend;
		ILegend IChart.Legend
		{
			get
			{
				// This is checked on every access, so removing the legend from the definition
				// yields null even when a LegendImpl is cached.
				if (this.ChartDefinition.Legend == null)
				{
					return null;
				}

				if (_legend == null)
					_legend = new LegendImpl(this.ChartDefinition.Legend, this.ExpressionEvaluator, this._styleEvaluatorFactory);
				return _legend;
			}
		}

		private IAxis _categoryAxis;
		IAxis IChart.CategoryAxis
		{
			get 
			{
				// Null is returned when either the CategoryAxis wrapper or its inner Axis is
				// missing.
				if (this.ChartDefinition.CategoryAxis == null)
				{
					return null;
				}
				if (this.ChartDefinition.CategoryAxis.Axis == null)
				{
					return null;
				}
				if (_categoryAxis == null)
					_categoryAxis = new AxisImpl(_chartDefinition.CategoryAxis.Axis, ExpressionEvaluator, _styleEvaluatorFactory);
				return _categoryAxis;
			}
		}

		/// <summary>
		/// Takes the first entry of ChartValueAxes. When no value axis is defined the array is
		/// empty and First throws InvalidOperationException.
		/// </summary>
		IAxis IChart.ValueAxis => ChartValueAxes.First();

		private IAxis[] _chartValueAxes;
		public IAxis[] ChartValueAxes
		{
			get
			{
				if (_chartValueAxes == null)
				{
					// The ChartValueAxes list takes precedence over the single ValueAxis. With
					// neither present, an empty array is cached so the lookup is not repeated.
					if (this.ChartDefinition.ChartValueAxes != null && ChartDefinition.ChartValueAxes.Count > 0)
					{
						_chartValueAxes = ChartDefinition.ChartValueAxes.Select(x => new AxisImpl(x.Axis, ExpressionEvaluator, _styleEvaluatorFactory)).ToArray();
					}
					else
					{
						if (this.ChartDefinition.ValueAxis != null && this.ChartDefinition.ValueAxis.Axis != null)
						{
							_chartValueAxes = new IAxis[]
							{
								new AxisImpl(this.ChartDefinition.ValueAxis.Axis, ExpressionEvaluator, _styleEvaluatorFactory),
							};
						}
						else
						{
							_chartValueAxes = new IAxis[0];
						}
					}
				}
				return _chartValueAxes;
			}
		}

		/// <summary>
		/// A new empty array is returned on each call, so no series are exposed at design time.
		/// </summary>
		public IChartSeries[] ChartSeries => new IChartSeries[0];

		private IReferenceLine _referenceLine;
		IReferenceLine IChart.ReferenceLine
		{
			get
			{
				if (this.ChartDefinition.ReferenceLine == null)
				{
					return null;
				}
				if (_referenceLine == null)
					_referenceLine = new ReferenceLineImpl(this.ChartDefinition.ReferenceLine, ExpressionEvaluator, this._styleEvaluatorFactory);
				return _referenceLine;
			}
		}

		private IThreeDProperties _threeDProperties;
		IThreeDProperties IChart.ThreeDProperties
		{
			get
			{
				if (_threeDProperties == null)
					_threeDProperties = new ThreeDPropertiesImpl(this.ChartDefinition.ThreeDProperties);
				return _threeDProperties;
			}
		}

		int? IChart.PointWidth => this.ChartDefinition.PointWidth;

		#endregion

		#region IDataRegion : IChart members

		/// <summary>
		/// Both counts come straight from the definition's collections, not from data.
		/// </summary>
		int IChart.DefinitionSeriesCount => ChartDefinition.ChartData.Count;

		int IChart.CategoryGroupingsCount => ChartDefinition.CategoryGroupings.Count;

		/// <summary>
		/// These members need evaluated data groups, which a design-time chart does not have, so
		/// they throw instead of returning a value.
		/// </summary>
		IItemCollection<IChartMember> IChart.CategoryMemberCollection => throw new NotSupportedException();

		int IChart.DataPointCategoryCount => throw new NotSupportedException();

		IChartDataPointCollection IChart.DataPointCollection
		{
			get 
			{
				// The collection receives this chart, the definition and the evaluators so the
				// stub renderer can build placeholder points. It is cached until Reset.
				if (_dataPointCollection == null)
					_dataPointCollection = new StubChartRenderer.ChartDataPointCollection(this, ChartDefinition, ExpressionEvaluator, _styleEvaluatorFactory);
				return _dataPointCollection;
			}
		}
		int IChart.DataPointSeriesCount => throw new NotSupportedException();

		IItemCollection<IChartMember> IChart.SeriesMemberCollection => throw new NotSupportedException();

		int IChart.SeriesCount => throw new NotSupportedException();

		int IChart.CategoriesCount => throw new NotSupportedException();

		IChartMember[] IChart.PlainCategoryMembers => throw new NotSupportedException();

		IChartMember[] IChart.PlainSeriesMembers => throw new NotSupportedException();

		#endregion IDataRegion : IChart members

		#region Evaluation helpers
		/// <summary>
		/// Returns defaultValue for a non-constant expression or for any evaluation or conversion
		/// failure, so callers never see an exception.
		/// </summary>
		private bool EvalBool(GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expression, bool defaultValue)
		{
			if (!expression.IsConstant)
				return defaultValue;
			try
			{
				return Convert.ToBoolean(_expressionEvaluator.Evaluate(expression));
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// A non-constant expression gives an empty string. Unlike EvalBool, evaluation exceptions
		/// are not caught here. Conversion uses the invariant culture, so numbers format the same
		/// on every machine.
		/// </summary>
		private string EvalString(GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expression)
		{
			if (!expression.IsConstant)
				return string.Empty;
			return Convert.ToString(_expressionEvaluator.Evaluate(expression), System.Globalization.CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
