/*
 * Implements the PIESPARKLINE worksheet function and the renderer that draws its result inside a
 * cell. Evaluation takes the numbers from the first argument, makes them non-negative and scales
 * them to fractions of a full circle. It then wraps those fractions, together with one brush per
 * optional color argument, in a PieSparklineData array stored as the cell result. At paint time
 * the shared renderer unwraps that data, hides the cell's text and draws a centered pie whose
 * slices start at the top and run clockwise. Slices without a usable color get darkened variants
 * of the given colors. The remaining overrides supply argument names, localized descriptions,
 * argument types and argument counts for the function.
 */
using System;
using System.Linq;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using ValueType = GrapeCity.CalcEngine.ValueType;
using Color = GrapeCity.Spreadsheet.Color;
using Brush = GrapeCity.Drawing.Brush;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    [GrapeCity.Core.AutoLoad(true)]
    // ReSharper disable once InconsistentNaming
    public sealed class PieSparklineFunction : SparklineFunction
    {
        /// <summary>
        /// Array result of the function. Values holds the slice fractions, which are null when
        /// every input was zero, and SliceBrushes holds the color arguments in order.
        /// </summary>
        internal sealed class PieSparklineData : ArrayValue<double>
        {
            public PieSparklineData(double[] values, Brush[] brushes)
                : base(values)
            {
                this.SliceBrushes = brushes;
            }

            /// <summary>
            /// Null when the formula has no color arguments. A color argument that could not be
            /// turned into a brush is stored as Brush.Empty, so positions still line up with the
            /// argument order.
            /// </summary>
            public Brush[] SliceBrushes { get; private set; }
        }

        internal sealed class PieSparklineRenderer : SparklineFunction.SparklineImageExporter
        {
            /// <summary>
            /// Padding in pixels taken from each side of the cell before the pie is sized.
            /// </summary>
            private const int Offset = 3;
            /// <summary>
            /// Single shared renderer, created in the static constructor and passed to the
            /// function's base constructor. The private constructor keeps it the only instance.
            /// </summary>
            public static PieSparklineRenderer Instance;
            static PieSparklineRenderer()
            {
                Instance = new PieSparklineRenderer();
            }

            private PieSparklineRenderer()
            {
            }

            /// <summary>
            /// Returns false, which suppresses the cell's text, when the value is a
            /// VisualizationData wrapping pie data. For any other VisualizationData it returns
            /// true. For values that are not VisualizationData, it returns false only when the
            /// value is a raw double.
            /// </summary>
            public override bool IsShowCell(object cellValue)
            {
                var visualFunctionValue = cellValue as VisualizationData;
                if (visualFunctionValue != null)
                {
                    var primitiveValue = visualFunctionValue.Value;
                    return !(primitiveValue.ValueType == ValueType.Array && ((IReadonlyPrimitiveValue)primitiveValue).GetObject(null, true) is PieSparklineData);
                }

                return !(cellValue is double);
            }

            public override bool IsBackgroundSupported
            {
                get { return false; }
            }
            
            /// <summary>
            /// Bails out quietly at each unwrapping step (wrapper, array type, pie data, values) so
            /// other cell values paint nothing here. Otherwise it sizes a square, builds brushes,
            /// fills the slices, then draws white divider lines from the center.
            /// </summary>
            protected override void PaintCell(
                IPaintingContext coordinates,
                System.Drawing.Rectangle drawingRect,
                object cellValue,
                ref StyleFormat style)
            {
                var visualFunctionValue = cellValue as VisualizationData;
                if (visualFunctionValue == null)
                {
                    return;
                }

                var primitiveValue = visualFunctionValue.Value;
                if (primitiveValue.ValueType != ValueType.Array)
                {
                    return;
                }

                var info = ((IReadonlyPrimitiveValue)primitiveValue).GetObject(null, true) as PieSparklineData;
                if (info == null)
                {
                    return;
                }

                // Values are null when the evaluated inputs summed to zero, so such a cell stays
                // blank.
                var values = info.Values;
                if (values == null)
                {
                    return;
                }

                var rect = drawingRect;
                // Shrinks the rectangle by Offset on every side. For example, a 100x40 cell
                // becomes 94x34, moved 3 pixels right and 3 pixels down.
                rect.Inflate(-Offset, -Offset);

                var diameter = Math.Min(rect.Width, rect.Height);
                if (diameter <= 0)
                {
                    return;
                }

                // Centers a square of side diameter in the shrunk rectangle. Continuing the
                // example, the diameter is 34 and the square's X moves by (94-34)/2 = 30.
                rect = new Rectangle(rect.X + (rect.Width - diameter) / 2, rect.Y + (rect.Height - diameter) / 2, diameter, diameter);

                var valueCount = values.Length;
                var brushes = this.CreateColorBrushes(coordinates, rect, info.SliceBrushes, valueCount);

                var graphics = coordinates.Graphics;
                // Clip and smoothing mode are saved here and restored after drawing, so later
                // painting on the same Graphics is not affected.
                var oldClip = graphics.Clip;
                graphics.SetClip(drawingRect, CombineMode.Intersect);
                var oldSmoothingMode = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;

                var radius = diameter / 2.0f;
                var sx = rect.X + radius;
                var sy = rect.Y + radius;
                // GDI+ measures angles clockwise from the positive x axis, so -90 puts the first
                // slice's edge at twelve o'clock.
                var startAngle = -90.0f;

                // All slices except the last use their own fraction times 360. With a single value
                // (stored as 1 or more) the loop does not run, and the last fill draws the whole
                // circle.
                var pieCount = valueCount - 1;
                for (var i = 0; i < pieCount; ++i)
                {
                    var sweepAngle = (float)(values[i] * 360);
                    graphics.FillPie(brushes[i], rect, startAngle, sweepAngle);
                    startAngle += sweepAngle;
                }

                // The last slice sweeps whatever remains up to 270 degrees, which is -90 plus a
                // full turn. This closes the circle even when the fractions do not add up to
                // exactly 1 after rounding.
                graphics.FillPie(brushes[pieCount], rect, startAngle, 270 - startAngle);

                // draw lines
                var pen = System.Drawing.Pens.White;
                startAngle = -90.0f;
                // Draws one radius line at the start edge of each slice, including the first at
                // the top. The same angle accumulation as the fill loop keeps the lines on the
                // slice borders.
                for (var i = 0; i <= pieCount; ++i)
                {
                    var angle = startAngle * Math.PI / 180;
                    var ex = sx + (float)(radius * Math.Cos(angle));
                    var ey = sy + (float)(radius * Math.Sin(angle));
                    graphics.DrawLine(pen, sx, sy, ex, ey);
                    var sweepAngle = (float)(values[i] * 360);
                    startAngle += sweepAngle;
                }

                graphics.SmoothingMode = oldSmoothingMode;
                graphics.Clip = oldClip;
            }

            /// <summary>
            /// Returns one GDI brush per value. A slot uses its color argument when that converts
            /// to a GDI brush. Otherwise it gets a solid brush from a computed color.
            /// </summary>
            private System.Drawing.Brush[] CreateColorBrushes(IPaintingContext coordinates, Rectangle rect, Brush[] hintBrushes, int valueCount)
            {
                var brushes = new System.Drawing.Brush[valueCount];

                var hintBrushCount = hintBrushes == null ? 0 : hintBrushes.Length;
                ISheet worksheet = coordinates.Worksheet;
                var workbook = worksheet.Workbook;
                var colorManager = workbook.WorkbookSet.ColorManager;

                Color[] baseColors;
                // With no color arguments, the code acts as if one dark gray color had been given,
                // so the shading below always has a base.
                if (hintBrushCount == 0)
                {
                    hintBrushCount = 1;
                    baseColors = new[] { colorManager.ToArgbColor(workbook, Color.FromKnownColor(System.Drawing.KnownColor.DarkGray, 0d)) };
                }
                else
                {
                    baseColors = new Color[hintBrushCount];
                    for (int i = 0; i < hintBrushCount; ++i)
                    {
                        var solidColorBrush = hintBrushes[i] as SolidColorBrush;
                        if (solidColorBrush != null)
                        {
                            baseColors[i] = colorManager.ToArgbColor(workbook, solidColorBrush.Color);
                        }
                        else
                        {
                            // A color argument that is not a solid brush borrows the previous base
                            // color, or dark gray at position zero, so it still has a base for
                            // shading.
                            baseColors[i] = i == 0 ? colorManager.ToArgbColor(workbook, Color.FromKnownColor(System.Drawing.KnownColor.DarkGray, 0d)) : baseColors[i - 1];
                        }
                    }
                }

                Color[] colors;
                // When there are at least as many colors as values, the base colors are used
                // directly and any extra ones are simply never read.
                if (hintBrushCount < valueCount)
                {
                    colors = new Color[valueCount];
                    Array.Copy(baseColors, colors, hintBrushCount);
                }
                else
                {
                    colors = baseColors;
                }

                // Shading divisor. Slot index reuses base color index % hintBrushCount, darkened
                // by the step index / hintBrushCount. The step stays below divCount, so the
                // subtracted share is always less than the whole channel.
                var divCount = valueCount - hintBrushCount + 1; // divCount is one bigger
                for (var index = hintBrushCount; index < valueCount; ++index)
                {
                    var color = baseColors[index % hintBrushCount];
                    int a = color.A;
                    int r = color.R;
                    // Example: one red base (255,0,0) and four values give divCount 4. Red becomes
                    // 255-63.75*1 = 191, 255-127.5 rounded away from zero = 128, and 255-191.25 =
                    // 64. Alpha is kept.
                    r = (int)Math.Round(r - r / (double)divCount * (index / hintBrushCount), MidpointRounding.AwayFromZero);
                    int g = color.G;
                    g = (int)Math.Round(g - g / (double)divCount * (index / hintBrushCount), MidpointRounding.AwayFromZero);
                    int b = color.B;
                    b = (int)Math.Round(b - b / (double)divCount * (index / hintBrushCount), MidpointRounding.AwayFromZero);
                    colors[index] = Color.FromArgb(a, r, g, b);
                }

                for (var index = 0; index < valueCount; ++index)
                {
                    if (index < hintBrushCount)
                    {
                        var hintBrush = hintBrushes == null ? null : hintBrushes[index];
                        if (hintBrush != null)
                        {
                            // The assignment stays in the array even when it is null. The
                            // fall-through below then overwrites it with a solid fallback brush.
                            if ((brushes[index] = coordinates.ToGdiBrush(hintBrush, rect, null)) != null)
                            {
                                continue;
                            }
                        }
                    }

                    // Reached for every slot past the color arguments, and for any color argument
                    // that is missing or could not be converted.
                    brushes[index] = new System.Drawing.SolidBrush(coordinates.ToGdiColor(GrapeCity.Core.SchemeColor.CreateArgbColor(colors[index].ToArgb())));
                }

                return brushes;
            }
        }

        /// <summary>
        /// Argument positions used by evaluation. Colors start right after the value argument.
        /// </summary>
        internal const int ValueArgumentIndex = 0;
        internal const int FirstColorArgumentIndex = 1;

        /// <summary>
        /// Registers the name PIESPARKLINE with the shared renderer, so every cell holding this
        /// function's result is painted by PieSparklineRenderer.Instance.
        /// </summary>
        public PieSparklineFunction()
            : base("PIESPARKLINE", 1, 255, FunctionAttributes.ArrayMathFunction, PieSparklineRenderer.Instance, false)
        {
        }

        /// <summary>
        /// Only the value argument is taken as an array. Color arguments are read as single values.
        /// </summary>
        protected internal override bool IsArrayParameter(int argIndex)
        {
            return argIndex == 0;
        }

        /// <summary>
        /// Builds the cell result from the value argument and the color arguments.
        /// </summary>
        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            var values = CollectNumbers(arguments, ValueArgumentIndex, 0d, false);
            // If no numbers could be collected, the result is left untouched.
            if (values == null)
            {
                return;
            }

            var sum = 0.0;
            var valueCount = values.Length;
            for (var i = 0; i < valueCount; ++i)
            {
                var v = values[i];
                // Negative inputs count by magnitude, both in the sum and in the stored value.
                if (v < 0)
                {
                    v = -v;
                    values[i] = v;
                }

                sum += v;
            }

            if (sum > 0)
            {
                if (valueCount > 1)
                {
                    // Several values become shares of their sum. For example, 2, -3 and 5 become
                    // 0.2, 0.3 and 0.5.
                    for (var i = 0; i < valueCount; ++i)
                    {
                        values[i] /= sum; // always less than 1
                    }
                }
                else if (values[0] < 1) // if the value is bigger than 1, it should be 100%
                {
                    // A single value below 1 is taken as a percentage and gets a complement slice,
                    // so 0.3 becomes 0.3 and 0.7. A single value of 1 or more stays one entry and
                    // paints as a full circle.
                    values = new[] { values[0], 1 - values[0] };
                }
            }
            else
            {
                // An all-zero input, or an empty one, leaves no pie. The renderer skips null
                // values.
                values = null;
            }

            var eval = arguments.EvaluationContext;

            var brushCount = arguments.Count;
            Brush[] brushes;
            // Every argument after the first becomes one brush, in order.
            if (brushCount > 1)
            {
                brushes = new Brush[brushCount - 1];
                for (int i = 1; i < brushCount; i++)
                {
                    Brush brush = this.ToBrush(eval, arguments[i]);
                    if (brush == null)
                    {
                        brush = Brush.Empty;
                    }
                    brushes[i - 1] = brush;
                }
            }
            else
            {
                brushes = null;
            }

            ((IPrimitiveValue)result).SetValue(new PieSparklineData(values, brushes), true);
        }

        /// <summary>
        /// Index 0 is "percentage". Every later index n is named "color" + n, so index 3 gives
        /// "color3"; cases 1 and 2 match this rule.
        /// </summary>
        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                    return "percentage";

                case 1:
                    return "color1";

                case 2:
                    return "color2";

                default:
                    return "color" + index;
            }
        }

        /// <summary>
        /// Picks the text by reference equality with the Japanese, Korean and Chinese packages. Any
        /// other package, including null, gets English. Index 0 describes the value argument, and
        /// every other index describes the colors.
        /// </summary>
        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            if (ReferenceEquals(languagePackage, LanguagePackage.Japanese))
            {
                if (index == 0)
                {
                    return @"データソースの範囲 例：「A1:B3」";
                }
                else
                {
                    return @"パイスライスの色のシーケンスを表す文字列。 指定した色がスライス数より少ない場合は、各スライスの色が異なるように線形グラデーションを作成するために色を再利用します。";
                }
            }
            else if (ReferenceEquals(languagePackage, LanguagePackage.Korean))
            {
                if (index == 0)
                {
                    return new StringBuilder()
                        .AppendLine("매개 변수가 셀인 경우(예: A1), 백분율이 셀의 값입니다.")
                        .AppendLine("매개 변수가 범위인 경우(예: “A1:B3”) 각 셀의 값을 범위의 합으로 나눈 결과가 백분율입니다.")
                        .AppendLine("매개 변수가 백분율 값인 경우(예: 30% 또는 0.3) 백분율이 값입니다.")
                        .AppendLine("구문 분석 값이 유효하지 않은 경우 0으로 취급됩니다")
                        .ToString();
                }
                else
                {
                    return new StringBuilder()
                        .AppendLine("색 매개 변수 수가 범위 수보다 크거나 같고 값과 색이 일대일 대응하는 경우에는 이중 색이 무시됩니다.")
                        .AppendLine("색 매개 변수 색이 범위 수보다 작은 경우 지정된 색이 재사용되며 각 섹터의 색이 달라지도록 선형 그라데이션이 사용됩니다.")
                        .AppendLine("색이 없는 경우 “darkgray”를 기본값으로 사용합니다.")
                        .ToString();
                }
            }
            else if (ReferenceEquals(languagePackage, LanguagePackage.Chinese))
            {
                if (index == 0)
                {
                    return new StringBuilder()
                        .AppendLine("如果这个参数是一个单元格引用（比如： A1），这个百分比就是这个单元格的值。")
                        .AppendLine("如果这个参数是一个范围的单元格引用（比如 \"A1:B3\"），这个百分比就是每个单元格的值除以这片范围所有单元格值的总和。")
                        .AppendLine("如果这个参数是一个百分比的值（比如 30% 或者 0.3），这个百分比就是此数值")
                        .AppendLine("如果这个参数的值是非法的，它会被视为0。")
                        .ToString();
                }
                else
                {
                    return new StringBuilder()
                        .AppendLine("（可选参数）")
                        .AppendLine("如果这个颜色参数个数大于或者等于这片范围内的数据个数，那么数据值和颜色值有一个一对一的映射；多余的颜色值会被忽略。")
                        .AppendLine("如果这个颜色参数个数小于这片范围内的数据个数，所有的这些颜色将会被重复使用，而且通过线性渐变的处理以确保每一个扇形都拥有不同的颜色。")
                        .AppendLine("如果没有设置颜色，就使用\"darkgray\"作为默认值。")
                        .ToString();
                }
            }
            else
            {
                if (index == 0)
                {
                    return @"data source range e.g. ""A1: B3""";
                }
                else
                {
                    return @"Strings representing the sequence of colors for the pie slices.  If there are less colors specified than slices, then the colors are reused to create linear gradients to ensure that each slice has a different color";
                }
            }
        }

        /// <summary>
        /// Same language selection as the argument descriptions, with English as the fallback.
        /// </summary>
        public override string GetDescription(LanguagePackage languagePackage)
        {
            if (ReferenceEquals(languagePackage, LanguagePackage.Japanese))
            {
                return "円スパークラインを表示する為のデータセットを返します。";
            }
            else if (ReferenceEquals(languagePackage, LanguagePackage.Korean))
            {
                return "이 함수는 원형 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
            }
            else if (ReferenceEquals(languagePackage, LanguagePackage.Chinese))
            {
                return "此函数返回一个用于描绘饼形迷你图的数据集。";
            }
            else
            {
                return "This function returns a data set used for representing a pie sparkline.";
            }
        }

        /// <summary>
        /// Gets the type of the parameter at the index specified based on a number of arguments.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="index">The parameter index.</param>
        /// <param name="argCount">The number of arguments.</param>
        /// <param name="overload">The overload.</param>
        public override ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            // When argCount == 1, index parameter would be 0, thus the parameter can be reference
            return index == 0 ? ValueType.Reference : ValueType.Any;
        }

        public override int GetArgumentCount(int argsCount, int overload, out bool limited)
        {
            // Reports one slot more than the arguments given, but never fewer than 2 and never
            // more than MaxArgs. So 0 arguments gives 2 and 3 arguments gives 4. limited is set
            // only when the cap is reached.
            int count = Math.Max(2, Math.Min(MaxArgs, argsCount + 1)); // argsCount - 1 + color
            limited = (count == MaxArgs);
            return count;
        }

        /// <summary>
        /// The second description is the same as the main one for every language.
        /// </summary>
        public override string GetDescription2(LanguagePackage languagePackage)
        {
            return GetDescription(languagePackage);
        }
    }
}
