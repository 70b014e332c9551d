/*
 * Draws a chart from its definition alone and reports where each part ended up. Render builds the
 * design-time chart data and builder, then gives a measurement plane and a 3D scene renderer the
 * same input region, orthogonal projection and plane. Preparation and layout run against the
 * measurement plane, and drawing then goes through the renderer while a MeasurementsContext
 * records each part's area. The recorded areas come back keyed by part Id and part number, with
 * the first area kept for each key.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using GrapeCity.QuaveRen.Core.Rendering.Charts;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Drawing;
    using GrapeCity.QuaveRen.Expressions;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
    using GrapeCity.QuaveRen.Rendering.Text;
    using Point = System.Drawing.Point;
    using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;

    /// <summary>
    /// Static class that helps to render different charts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static partial class StubChartRenderer
    {
        private const int CATEGORIES_COUNT = 5;
        /// <summary>
        /// Also the divisor that CategoryLabelProvider uses for group-level labels.
        /// </summary>
        private const int SERIES_COUNT = 3;
        private const int DUMMY_SERIES_COUNT = 2;
        private const int MAX_X_VALUE = 20;
        private const int X_VALUE_DECIMALS = 10;
        private const int MAX_Y_VALUE = 30;
        private const int Y_VALUE_DECIMALS = 10;
        /// <summary>
        /// Category labels cycle through these 21 letters.
        /// </summary>
        private const string LABELS = "ABCDEFGHIJKLMNOPQRSTU";
        /// <summary>
        /// Legend fallback text filled with the 1-based plain series number.
        /// </summary>
        private const string SERIES_NAME_TEMPLATE = "Series {0}";
        /// <summary>
        /// Category group label filled with a single letter from LABELS.
        /// </summary>
        private const string GROUP_NAME_TEMPLATE = "Group {0}";

        /// <summary>
        /// Creates the evaluator.
        /// </summary>
        /// <returns>A factory of design time style evaluators.</returns>
        public static IStyleEvaluatorFactory CreateEvaluator()
        {
            // Each call returns a new factory whose styles are ChartDesignStyle instances.
            return new StyleFactory();
        }

        /// <summary>
        /// Renders the specified chart.
        /// </summary>
        /// <param name="iChart">The i chart.</param>
        /// <param name="outputRegion">The output region.</param>
        /// <param name="dpiX">The dpi X.</param>
        /// <param name="dpiY">The dpi Y.</param>
        /// <param name="chartDefinition">The chart definition.</param>
        /// <param name="services">The services.</param>
        /// <param name="expressionContext">The expression context.</param>
        /// <param name="drawingCanvas">The drawing canvas.</param>
        /// <param name="textMetricsProvider">The text metrics provider.</param>
        /// <param name="textLayoutService">The textLayout Service.</param>
        /// <returns>
        /// Dictionary of the rendered chart parts and their positions.
        /// </returns>
        internal static IDictionary<string, ChartPartArea> Render(
            IChart iChart,
            Rectangle outputRegion,
            float dpiX,
            float dpiY,
            PageReportModel.Chart chartDefinition,
            IServiceProvider services,
            IExpressionEvaluatorService expressionContext,
            IDrawingCanvas drawingCanvas,
            ITextMetricsProvider textMetricsProvider,
            ITextLayoutService textLayoutService)
        {
            // Counts are computed on first access from the definition's groupings.
            var data = new DesignTimeChartData(chartDefinition, iChart);
            var chartBuilder = new DesignTimeCoreChartBuilder(iChart, chartDefinition, services, data, expressionContext, new StyleFactory(), drawingCanvas, textLayoutService);
            var primitiveRenderer = new CanvasPrimitiveRenderer(drawingCanvas, textMetricsProvider);
            ChartHost coreChart = chartBuilder.CoreChart;
            var measurePlane = new ChartPlane(textMetricsProvider, iChart);
            var renderer = new Scene3dRenderer(primitiveRenderer);

            // The depth of 100 completes the 3D input region; width and height come from the
            // output region.
            var inputRegion = new Size3D(outputRegion.Width, outputRegion.Height, 100);
            measurePlane.InputRegion = inputRegion;
            renderer.InputRegion = inputRegion;
            // The measurement plane starts at the origin while the renderer uses the real region,
            // so parts are measured in local coordinates and drawn at the region's position.
            measurePlane.OutputRegion = new Rectangle(Point.Empty, outputRegion.Size);
            renderer.OutputRegion = outputRegion;
            measurePlane.Projection = ProjectionType.Orthogonal;
            renderer.Projection = ProjectionType.Orthogonal;
            // Both objects get the same plane, with its origin at the bottom edge and its second
            // axis along negative Y, so measured and drawn positions agree.
            measurePlane.SetPlane(new Vector3d(0f, outputRegion.Height, 0f), Vector3d.OrtX, -Vector3d.OrtY);
            renderer.SetPlane(new Vector3d(0f, outputRegion.Height, 0f), Vector3d.OrtX, -Vector3d.OrtY);

            // Preparation and bounds must be set on the measurement plane before Draw.
            coreChart.Prepare(measurePlane);
            coreChart.SetBoundRect(measurePlane, new RectangleF(PointF.Empty, outputRegion.Size));

            var measurementsContext = new MeasurementsContext(dpiX, dpiY);
            // Drawing fills the measurements context with the area of each part it renders.
            coreChart.Draw(renderer, measurementsContext);
            return UpdateMeasurements(measurementsContext);
        }

        private static IDictionary<string, ChartPartArea> UpdateMeasurements(MeasurementsContext measurementsContext)
        {
            var areas = new Dictionary<string, ChartPartArea>();
            foreach (ChartPartArea partArea in measurementsContext.Measurements)
            {
                // Keys join the part Id and part number; for example, an Id of "X" with number 2
                // gives "X_2".
                string key = partArea.Id + "_" + partArea.NumberPartChart.ToString();
                if (areas.ContainsKey(key))
                {
                    // A duplicate key keeps the first area recorded and skips the later one.
                    continue;
                }
                areas.Add(key, partArea);
            }
            return areas;
        }

        private class StyleFactory : IStyleEvaluatorFactory
        {
            public IStyle CreateStyleEvaluator(Style style, IExpressionEvaluatorService evaluator)
            {
                // Every chart style is a ChartDesignStyle, so an unset border color evaluates to
                // an empty string.
                return new ChartDesignStyle(style, evaluator);
            }
        }
    }
}
