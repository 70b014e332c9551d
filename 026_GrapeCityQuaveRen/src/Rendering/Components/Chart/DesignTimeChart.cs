using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Tools;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using ChartType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartType;
using ChartSubtype = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.ChartSubtype;
using Graphics = System.Drawing.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	using Rectangle = System.Drawing.Rectangle;
	using Image = System.Drawing.Image;

	internal sealed class DesignTimeChart : IChart, IDataRegion, IOverflowItem, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem, ISectionRegion, IPageRegion, IStaticItem
	{
        /// <summary>
        /// Render only fills the background, without drawing the chart, when either side of the
        /// target rectangle is below this many pixels.
        /// </summary>
        private const int MIN_VISIBLE_CHART_SIZE = 20;
		/// <summary>
		/// Chart part areas keyed by string. The renderer's result replaces this map on each
		/// successful bitmap render, GetChartParts hands it out directly, and Reset clears it.
		/// </summary>
		private IDictionary<string, ChartPartArea> _chartParts = new Dictionary<string, ChartPartArea>();
        /// <summary>
        /// Cached chart bitmap; null means the next Render must redraw. It keeps the size of the
        /// rectangle it was first drawn for, and later Render calls stretch it to the new
        /// rectangle.
        /// </summary>
        private Image _renderedImage;
        private readonly PageReportModel.Chart _chartDefinition;
        private readonly IServiceProvider _services;
        private readonly IExpressionEvaluatorService _expressionEvaluator;
        private readonly IStyleEvaluatorFactory _styleEvaluatorFactory;
        private readonly ITextMetricsProvider _textMetricsProvider;

        /// <summary>
        /// Each of these is built on first access through its IChart or IReportItem property and
        /// then reused until Reset sets it back to null.
        /// </summary>
        private IStyle _style;
        private IPalette _palette;
        private ITitle _title;
        private IPlotArea _plotArea;
        private ILegend _legend;
        private IAxis _categoryAxis;
        private IAxis[] _chartValueAxes;
        private IAxis _valueAxis;
        private IReferenceLine _referenceLine;
        private IThreeDProperties _threeDProperties;
        private IChartDataPointCollection _dataPointCollection;

		public DesignTimeChart(PageReportModel.Chart chartDefinition, IServiceProvider services, IExpressionEvaluatorService expressionContext)
		{
            _chartDefinition = chartDefinition;
            _services = services;
            _expressionEvaluator = expressionContext;
            // One style evaluator factory is shared by the style and by every wrapper object
            // created below.
            _styleEvaluatorFactory = StubChartRenderer.CreateEvaluator();
            _textMetricsProvider = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(FontsFactory.Instance, true);
        }

        private IExpressionEvaluatorService ExpressionEvaluator => _expressionEvaluator;

        #region IChart
        public PageReportModel.Chart ChartDefinition => _chartDefinition;

        /// <summary>
        /// Only the bitmap is dropped, so the next Render redraws with the cached wrappers and the
        /// existing part map until rendering replaces it.
        /// </summary>
        public void Invalidate()
        {
            ResetImage();
        }

        /// <summary>
        /// Clears the cached wrappers, the part map and the bitmap so that definition changes are
        /// picked up when they are next accessed or rendered.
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
            // The background is filled before the size check, so even a tiny rectangle shows the
            // back brush.
            graphics.FillRectangle(backBrush, rectangle);
            if (rectangle.Width < MIN_VISIBLE_CHART_SIZE || rectangle.Height < MIN_VISIBLE_CHART_SIZE)
                return;
            if (_renderedImage == null)
            {
                // The bitmap is sized in pixels to the target; for example, a 200x100 rectangle
                // yields a 200x100 32-bit ARGB bitmap.
                var chartImage = new Bitmap(rectangle.Width, rectangle.Height, PixelFormat.Format32bppArgb);
                using (var chartGraphics = System.Drawing.Graphics.FromImage(chartImage))
                    RenderToGraphics(rectangle, chartGraphics, backBrush);
                _renderedImage = chartImage;
            }
            // The whole cached image is used as the source and scaled into the destination
            // rectangle with the given image attributes.
            graphics.DrawImage(_renderedImage, rectangle, 0, 0, _renderedImage.Width, _renderedImage.Height, GraphicsUnit.Pixel, attributes);
        }

        public IDictionary<string, ChartPartArea> GetChartParts()
        {
            return _chartParts;
        }

        private void RenderToGraphics(Rectangle rectangle, System.Drawing.Graphics graphics, Brush backBrush)
        {
            // The canvas wraps the bitmap's graphics and measures in points.
            var canvas = GraphicsCanvasFactory.Create(graphics, GraphicsUnit.Point);

            // The smoothing mode is saved here and restored in finally, so the canvas returns to
            // its earlier smoothing even when rendering throws.
            var initialCanvasSmoothing = canvas.SmoothingMode;
            try
            {
                canvas.SmoothingMode = SmoothingModeEx.AntiAlias;
                const int dpiPointsMeasureUnitsScaleFactor = 1440;

                var graphicsDpiX = graphics.DpiX;
                var graphicsDpiY = graphics.DpiY;

                // Converts pixels to 1/1440-inch units. At 96 DPI the factor is 1440 / 96 = 15, so
                // a 200-pixel width becomes 3000.
                var scaleFactorX = dpiPointsMeasureUnitsScaleFactor / graphicsDpiX;
                var scaleFactorY = dpiPointsMeasureUnitsScaleFactor / graphicsDpiY;
                // The origin is zeroed because drawing goes into the bitmap's own coordinate
                // space, not the caller's. The rectangle is a struct parameter, so the caller's
                // value is unchanged.
                rectangle.X = 0;
                rectangle.Y = 0;
                rectangle.Width = (int) (rectangle.Width * scaleFactorX);
                rectangle.Height = (int) (rectangle.Height * scaleFactorY);

                // Text layout uses the language resolved from the chart's style or report, or null
                // when neither gives one.
                var textLayoutService = new TextLayoutService(LanguageFromComponent(ChartDefinition, _services));

                // The renderer draws through the canvas and returns the part areas, which replace
                // the previous map.
                _chartParts = StubChartRenderer.Render(this, rectangle, graphicsDpiX, graphicsDpiY, ChartDefinition, _services, _expressionEvaluator, canvas, _textMetricsProvider, textLayoutService);
            }
            catch (Exception e)
            {
                // On any exception the exception text is drawn into the bitmap in a 7-point font
                // in place of the chart, and the part map keeps its previous contents.
                using (Font fnt = new Font("Arial", 7))
                {
                    graphics.DrawString(e.ToString(), fnt, SystemBrushes.WindowText, rectangle);
                }
            }
            finally
            {
                canvas.SmoothingMode = initialCanvasSmoothing;
            }
        }

        /// <summary>
        /// calculates language from various sources
        /// </summary>
        /// <param name="reportItem">report item</param>
        /// <param name="serviceProvider">serice provider</param>
        /// <returns>language as a string</returns>
        private static string LanguageFromComponent(PageReportModel.ReportItem reportItem, IServiceProvider serviceProvider)
        {
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));
            // rdlx style with external definition
            if (reportItem.Style != null)
            {
                // The style sheet service comes from the supplied service provider.
                var styleSheetService = serviceProvider.GetService(typeof(IStyleSheetService)) as IStyleSheetService;

                // The external style is resolved with expressions evaluated as constant strings,
                // and its Language expression is then evaluated as a constant and returned as a
                // string.
                var language = styleSheetService.GetExternalStyle(reportItem.Style,
                        ex => ex.EvalConstString())
                    .Language;

                if (language != null && !language.IsEmptyString)
                    return language.EvalConst(false) as string;
            }

            var report = GetReportDefinition(serviceProvider);
            // The report language is returned as stored, without evaluation.
            if (report != null && report.Report != null && !report.Report.Language.IsEmptyString) 
                return report.Report.Language;

            // report has a default language
            return null;
        }

        /// <summary>
        /// Prefers a PageReport offered directly by the provider and otherwise falls back to the
        /// designer host's root component. It returns null when neither is a PageReport.
        /// </summary>
        private static PageReport GetReportDefinition(IServiceProvider serviceProvider)
        {
            if (serviceProvider.GetService(typeof(PageReport)) is PageReport reportDef)
                return reportDef;

            var host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            return host?.RootComponent as PageReport;
        }

        /// <summary>
        /// Only requests for the chart definition type and the report type are answered; every
        /// other service type gets null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(PageReportModel.Chart))
            {
                return ChartDefinition;
            }
            else if (serviceType == typeof(PageReportModel.Report))
            {
                return RomUtils.GetReportFromComponent(ChartDefinition.Parent);
            }
            return null;
        }
        #endregion

        #region IRenderComponent
        IEnumerable<IRenderComponent> IRenderComponent.RenderComponents => Enumerable.Empty<IRenderComponent>();
        #endregion

        #region IReportItem
        string IReportItem.Name => ChartDefinition.Name;
        /// <summary>
        /// Falls back to the chart's Name when DataElementName is null or empty.
        /// </summary>
        string IReportItem.DataElementName => string.IsNullOrEmpty(ChartDefinition.DataElementName) ? ChartDefinition.Name : ChartDefinition.DataElementName;
        DataElementOutput IReportItem.DataElementOutput
        {
            get
            {
                var rdlValue = ChartDefinition.DataElementOutput;
                // Auto is mapped to Output before conversion, so an Auto setting never reaches
                // RenderTools.ConvertRdlDataElementOutput.
                if (rdlValue == PageReportModel.DataElementOutput.Auto) // We need to take care for this case here, where DataElementOutput is not inherited
                    rdlValue = PageReportModel.DataElementOutput.Output;
                return RenderTools.ConvertRdlDataElementOutput(rdlValue, ChartDefinition);
            }
        }
        Length IReportItem.Top => ChartDefinition.Top;
        Length IReportItem.Left => ChartDefinition.Left;
        Length IReportItem.Width => ChartDefinition.Width;
        Length IReportItem.Height => ChartDefinition.Height;
        string IReportItem.Bookmark => EvalString(ChartDefinition.Bookmark);
        string IReportItem.ToolTip => EvalString(ChartDefinition.ToolTip);
        public string Label => ChartDefinition.Label;
        int IReportItem.ZIndex => ChartDefinition.ZIndex;

        /// <summary>
        /// The style evaluator is created on first access and cached until Reset.
        /// </summary>
        IStyle IReportItem.Style => _style ?? (_style = _styleEvaluatorFactory.CreateStyleEvaluator(ChartDefinition.Style, ExpressionEvaluator));
        bool IReportItem.Hidden => HiddenImpl;
        /// <summary>
        /// A non-constant Hidden expression counts as not hidden, as does a constant that fails to
        /// evaluate or convert to bool.
        /// </summary>
        private bool HiddenImpl => EvalBool(ChartDefinition.Visibility.Hidden, false);
        IAction IReportItem.Action => null;
        string IReportItem.ToggleItem => ChartDefinition.Visibility.ToggleItem;

        void IReportItem.Initialize(IDataScope dataContext, IPropertyBag properties)
        {
        }

        ChangeResult IReportItem.OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            return ChangeResult.None;
        }

        public IRenderComponent Parent { get; set; }
        public object GetRenderer(Type rendererType) => null;

        #endregion IReportItem

        #region IItemPageSizes

        /// <summary>
        /// The item counts as dynamically hidden exactly when its Hidden expression is not a
        /// constant.
        /// </summary>
        bool IReportItem.IsDynamicallyHidden => !ChartDefinition.Visibility.Hidden.IsConstant;

        #endregion

        #region Rendering Elements

        public string StyleName => ChartDefinition.Style.StyleName;

        public TargetDeviceKind TargetDevice => RomUtils.GetTargetDevice(ChartDefinition);

        public bool KeepTogether => ChartDefinition.KeepTogether;

        #endregion

        #region IDataRegion
        string IDataRegion.DataSetName => ChartDefinition.DataSetName;
        string IDataRegion.NoRowsMessage => EvalString(ChartDefinition.NoRows);
        /// <summary>
        /// Always reports that rows exist.
        /// </summary>
        bool IDataRegion.NoRows => false;
        bool IPageRegion.PageBreakAtStart => ChartDefinition.PageBreakAtStart;
        bool IPageRegion.PageBreakAtEnd => ChartDefinition.PageBreakAtEnd;
        ITextBox IDataRegion.NoRowsTextBox => null;
        bool ISectionRegion.NewSection => ChartDefinition.NewSection;
        public string OverflowName => ChartDefinition.OverflowName;

        #endregion

        #region IChart
        /// <summary>
        /// Model chart types and subtypes are cast to the rendering enums by their numeric values.
        /// </summary>
        ChartType IChart.Type => (ChartType)ChartDefinition.Type;
        ChartSubtype IChart.Subtype => (ChartSubtype)ChartDefinition.Subtype;
        IPalette IChart.Palette => _palette ?? (_palette = new Palette(ChartPaletteHelper.CreateColorPalette(ChartDefinition.ChartPalette, ChartDefinition.ChartCustomPaletteColors, null, ExpressionEvaluator)));

        ITitle IChart.Title => _title ?? (_title = new TitleImpl(this, ChartDefinition.Title, ExpressionEvaluator, _styleEvaluatorFactory));
        IPlotArea IChart.PlotArea => _plotArea ?? (_plotArea = new PlotAreaImpl(ChartDefinition.PlotArea, ExpressionEvaluator, _styleEvaluatorFactory));
        /// <summary>
        /// Returns null when the definition has no legend; otherwise the wrapper is built once and
        /// cached.
        /// </summary>
        ILegend IChart.Legend => ChartDefinition.Legend == null ? null : (_legend ?? (_legend = new LegendImpl(ChartDefinition.Legend, ExpressionEvaluator, _styleEvaluatorFactory)));
        /// <summary>
        /// Returns null when either the category axis or its inner Axis is missing.
        /// </summary>
        IAxis IChart.CategoryAxis => ChartDefinition.CategoryAxis == null || ChartDefinition.CategoryAxis.Axis == null ? null : (_categoryAxis ?? (_categoryAxis = new AxisImpl(_chartDefinition.CategoryAxis.Axis, ExpressionEvaluator, _styleEvaluatorFactory)));
        /// <summary>
        /// When no value axes are defined, ChartValueAxes is empty and First throws
        /// InvalidOperationException.
        /// </summary>
        IAxis IChart.ValueAxis => ChartValueAxes.First();
        /// <summary>
        /// The list of value axes, computed once and cached. An explicit ChartValueAxes list wins;
        /// otherwise the single ValueAxis is used when present, and otherwise an empty array is
        /// cached.
        /// </summary>
        public IAxis[] ChartValueAxes
        {
            get
            {
                if (_chartValueAxes == null)
                {
                    if (ChartDefinition.ChartValueAxes != null && ChartDefinition.ChartValueAxes.Count > 0)
                    {
                        _chartValueAxes = ChartDefinition.ChartValueAxes.Select(x => new AxisImpl(x.Axis, ExpressionEvaluator, _styleEvaluatorFactory)).ToArray();
                    }
                    else if (ChartDefinition.ValueAxis != null && ChartDefinition.ValueAxis.Axis != null)
                    {
                        _chartValueAxes = new[] { new AxisImpl(ChartDefinition.ValueAxis.Axis, ExpressionEvaluator, _styleEvaluatorFactory) };
                    }
                    else
                    {
                        _chartValueAxes = new IAxis[0];
                    }
                }

                return _chartValueAxes;
            }
        }

        /// <summary>
        /// A new empty array on each call, so no series are ever reported.
        /// </summary>
        public IChartSeries[] ChartSeries => new IChartSeries[0];

        IReferenceLine IChart.ReferenceLine => ChartDefinition.ReferenceLine == null ? null : (_referenceLine ?? (_referenceLine = new ReferenceLineImpl(ChartDefinition.ReferenceLine, ExpressionEvaluator, _styleEvaluatorFactory)));
        IThreeDProperties IChart.ThreeDProperties => _threeDProperties ?? (_threeDProperties = new ThreeDPropertiesImpl(ChartDefinition.ThreeDProperties));
        int? IChart.PointWidth => ChartDefinition.PointWidth;
        /// <summary>
        /// These counts come straight from the definition's collections, not from evaluated data.
        /// </summary>
        int IChart.DefinitionSeriesCount => ChartDefinition.ChartData.Count;
        int IChart.CategoryGroupingsCount => ChartDefinition.CategoryGroupings.Count;

        /// <summary>
        /// This and the other members below that depend on evaluated data throw
        /// NotSupportedException.
        /// </summary>
        IItemCollection<IChartMember> IChart.CategoryMemberCollection
        {
            get { throw new NotSupportedException(); }
        }

        int IChart.DataPointCategoryCount
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The data point collection is built by StubChartRenderer over the definition and cached
        /// until Reset.
        /// </summary>
        IChartDataPointCollection IChart.DataPointCollection => 
            _dataPointCollection ?? (_dataPointCollection = new StubChartRenderer.ChartDataPointCollection(this, ChartDefinition, ExpressionEvaluator, _styleEvaluatorFactory));

        int IChart.DataPointSeriesCount
        {
            get { throw new NotSupportedException(); }
        }

        IItemCollection<IChartMember> IChart.SeriesMemberCollection
        {
            get { throw new NotSupportedException(); }
        }

        int IChart.SeriesCount
        {
            get { throw new NotSupportedException(); }
        }

        int IChart.CategoriesCount
        {
            get { throw new NotSupportedException(); }
        }

        IChartMember[] IChart.PlainCategoryMembers
        {
            get { throw new NotSupportedException(); }
        }

        IChartMember[] IChart.PlainSeriesMembers
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns defaultValue when the expression is not constant, or when evaluating or
        /// converting it throws. For example, a constant that evaluates to true returns true.
        /// </summary>
        private bool EvalBool(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression, bool defaultValue)
        {
            if (!expression.IsConstant)
            {
                return defaultValue;
            }
            try
            {
                return Convert.ToBoolean(_expressionEvaluator.Evaluate(expression));
            }
            catch (Exception) { }

            return defaultValue;
        }

        /// <summary>
        /// Non-constant expressions give an empty string. Constants are formatted with the
        /// invariant culture, so 1.5 becomes "1.5" whatever the current culture, and a null result
        /// also gives an empty string.
        /// </summary>
        private string EvalString(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo expression)
        {
            if (!expression.IsConstant)
                return string.Empty;
            return Convert.ToString(_expressionEvaluator.Evaluate(expression), CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
