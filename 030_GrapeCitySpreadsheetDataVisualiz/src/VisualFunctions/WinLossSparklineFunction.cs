/*
 * Defines the WINLOSSSPARKLINE worksheet function, backed by one shared renderer. Painting goes
 * through SparklineHelper's win/loss routine. Export reuses the base sparkline group and changes
 * only its type, to ColumnStacked100.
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
    public sealed class WinLossSparklineFunction : CompatibleSparklineFunction
    {
        public WinLossSparklineFunction()
            : base("WINLOSSSPARKLINE", WinLossSparklineRenderer.Instance)
        { 
        }

        internal sealed class WinLossSparklineRenderer : SparklineCellType
        {
            /// <summary>
            /// Set once by the static constructor; the function's constructor passes it to the base
            /// class, so every instance of the function shares this renderer.
            /// </summary>
            public static WinLossSparklineRenderer Instance;

            static WinLossSparklineRenderer()
            {
                Instance = new WinLossSparklineRenderer();
            }

            private WinLossSparklineRenderer()
            {
            }

            private protected override void PaintSparkline(IPaintingContext context, Rectangle bounds, SparklineData data, ref StyleFormat style)
            {
                // Takes the same arguments as the column and line helpers; only the helper that is
                // called differs.
                SparklineHelper.PaintWinLossSparkline(context, bounds, ((ArrayValue<double>)data).Values, data.DataMin, data.DataMax, data.Values, data.DateAxisMin, data.DateAxisMax, data.Setting);
            }

            public override bool Export(ExportContext context, int baseRow, int baseCol, object arg, Expression e, int spillRank, IPrimitiveValue result)
            {
                if (base.Export(context, baseRow, baseCol, arg, e, spillRank, result))
                {
                    if (result.ValueType != PrimitiveValueType.Empty)
                    {
                        SparklineGroup sparklineGroup = (SparklineGroup)result.GetObject(null, true);
                        // The group type is the only thing this override changes; the data, the
                        // settings and the return value all come from the base export.
                        sparklineGroup.Type = SparkType.ColumnStacked100;
                    }
                    return true;
                }

                return false;
            }
        }
    }
}
