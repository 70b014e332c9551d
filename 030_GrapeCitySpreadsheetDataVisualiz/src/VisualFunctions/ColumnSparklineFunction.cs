/*
 * Defines the COLUMNSPARKLINE worksheet function, which hands its evaluated data to one shared
 * renderer. The renderer draws columns through SparklineHelper, and on export it lets the base
 * class build the sparkline group before marking that group as a column type.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization.Properties;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Drawing;
using Expression = GrapeCity.CalcEngine.Expression;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    [AutoLoad(true)]
    public sealed class ColumnSparklineFunction : CompatibleSparklineFunction
    {
        public ColumnSparklineFunction()
            : base("COLUMNSPARKLINE", ColumnSparklineRenderer.Instance)
        { 
        }

        internal sealed class ColumnSparklineRenderer : SparklineCellType
        {
            public static ColumnSparklineRenderer Instance;

            static ColumnSparklineRenderer()
            {
                Instance = new ColumnSparklineRenderer();
            }

            private ColumnSparklineRenderer()
            {
            }

            /// <summary>
            /// Passes the numeric series, its minimum and maximum, the date axis range and the
            /// settings straight to the helper; the style argument is not used here.
            /// </summary>
            private protected override void PaintSparkline(IPaintingContext context, Rectangle bounds, SparklineData data, ref StyleFormat style)
            {
                SparklineHelper.PaintColumnSparkline(context, bounds, ((ArrayValue<double>)data).Values, data.DataMin, data.DataMax, data.Values, data.DateAxisMin, data.DateAxisMax, data.Setting);
            }

            public override bool Export(ExportContext context, int baseRow, int baseCol, object arg, Expression e, int spillRank, IPrimitiveValue result)
            {
                // A sparkline group exists to retype only when the base export succeeds; otherwise
                // false is returned unchanged.
                if (base.Export(context, baseRow, baseCol, arg, e, spillRank, result))
                {
                    // An empty result still counts as success, but it holds no SparklineGroup to
                    // set the type on.
                    if (result.ValueType != PrimitiveValueType.Empty)
                    {
                        SparklineGroup sparklineGroup = (SparklineGroup)result.GetObject(null, true);
                        sparklineGroup.Type = SparkType.Column;
                    }
                    return true;
                }

                return false;
            }
        }
    }
}
