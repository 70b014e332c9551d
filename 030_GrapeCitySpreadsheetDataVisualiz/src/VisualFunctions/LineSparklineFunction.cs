/*
 * Defines the LINESPARKLINE worksheet function, backed by one shared renderer that draws the
 * series as a line through SparklineHelper.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization.Properties;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Drawing;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    [AutoLoad(true)]
    public sealed class LineSparklineFunction : CompatibleSparklineFunction
    {
        public LineSparklineFunction()
            : base("LINESPARKLINE", LineSparklineRenderer.Instance)
        { 
        }

        internal sealed class LineSparklineRenderer : SparklineCellType
        {
            public static LineSparklineRenderer Instance;

            static LineSparklineRenderer()
            {
                Instance = new LineSparklineRenderer();
            }

            /// <summary>
            /// The private constructor keeps Instance, created once by the static constructor, as
            /// the only renderer object.
            /// </summary>
            private LineSparklineRenderer()
            {
            }

            /// <summary>
            /// There is no Export override here, so export uses the base SparklineCellType
            /// behaviour without changing the group type.
            /// </summary>
            private protected override void PaintSparkline(IPaintingContext context, Rectangle bounds, SparklineData data, ref StyleFormat style)
            {
                SparklineHelper.PaintLineSparkline(context, bounds, ((ArrayValue<double>)data).Values, data.DataMin, data.DataMax, data.Values, data.DateAxisMin, data.DateAxisMax, data.Setting);
            }
        }
    }
}
