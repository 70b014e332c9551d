/*
 * Implements the VARISPARKLINE worksheet function and the renderer that turns its result into a
 * single variance bar. Evaluation reads up to ten positional arguments and fetches one element of
 * the variance plus the optional reference, mark, tick unit and flags. It stores them in an
 * immutable SparklineCellData as the cell's result. The renderer singleton, handed to the base
 * constructor, later finds that object inside VisualizationData, hides the normal cell content and
 * paints the bar, overflow marker, reference line, ticks, mark line and percentage label.
 * StartEvaluatingFormulaArray and FinishEvaluatingFormulaArray allocate and free three shared
 * value slots and must be called as a pair; single-cell evaluation brackets itself with the same
 * pair.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Helpers;
using GrapeCity.Spreadsheet.Localization;
using FarPoint.Win.Spread.CellType;
using Brush = GrapeCity.Drawing.Brush;
using ValueType = GrapeCity.CalcEngine.ValueType;
using Pen = System.Drawing.Pen;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    /// <summary>
    /// Sparkline function whose cell value is a SparklineCellData built from positional arguments.
    /// Every argument position comes from the index constants below, so reordering them changes the
    /// formula syntax, the metadata methods and the evaluator together.
    /// </summary>
    [AutoLoad(true)]
    public sealed class VariSparklineFunction : SparklineFunction
    {
        #region private static field

        /// <summary>
        /// Zero-based argument positions in formula order. Throughout the class an optional
        /// argument counts as supplied only when its index is below arguments.Count, and in most
        /// places only when its value is also not Empty.
        /// </summary>
        internal const int VarianceIndex = 0;
        internal const int ReferenceIndex = 1;
        internal const int MiniIndex = 2;
        internal const int MaxiIndex = 3;
        internal const int MarkIndex = 4;
        internal const int TickUnitIndex = 5;
        internal const int LegendIndex = 6;
        internal const int PositiveColorIndex = 7;
        internal const int NegativeColorIndex = 8;
        internal const int VerticalIndex = 9;
        /// <summary>
        /// Number of shared value slots allocated per formula array: the positive brush at the
        /// allocated index, the negative brush at index + 1 and the vertical flag at index + 2.
        /// Despite the name it is used as a count, not as an argument position.
        /// </summary>
        internal const int SparklineMaxArgIndex = 3;
        internal const int MarkerNone = 0;
        internal const int MarkerReference = 1;
        internal const int MarkerMini = 2;
        /// <summary>
        /// Opaque ARGB defaults used when no color argument applies. The unchecked cast is required
        /// because the alpha byte sets the sign bit, which puts the hex literal outside the int
        /// range.
        /// </summary>
        internal const int DefaultPositiveColor = unchecked((int)0xFF008000);
        internal const int DefaultNegativeColor = unchecked((int)0xFFFF0000);
        internal const string FunctionName = "VARISPARKLINE";
        #endregion

        #region Constructor

        /// <summary>
        /// The renderer singleton is a static readonly field, so it is initialized before this
        /// constructor reads it and every instance of the function shares the same renderer.
        /// </summary>
        public VariSparklineFunction() : base(FunctionName, 1, 10, (FunctionAttributes)0x4000000000400000L, VarianceSparklineRenderer.Instance, false)
        {
        }

        #endregion

        #region Function's Impl

        /// <summary>
        /// Treats variance, legend, mini and maxi as scalar parameters, and every other index as an
        /// array parameter, including indices past the last argument. The evaluator matches this:
        /// it reads a single element of the variance with FetchElementValue and reads mini and maxi
        /// directly as numbers.
        /// </summary>
        protected internal override bool IsArrayParameter(int expressionIndex)
        {
            switch (expressionIndex)
            {
                case VarianceIndex:
                case LegendIndex:
                case MiniIndex:
                case MaxiIndex:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Reports legend, mini and maxi as explicit precedents. Every other index returns false,
        /// including variance, reference and the two colors.
        /// </summary>
        protected internal override bool IsExplicitPrecedent(int argIndex)
        {
            return argIndex == LegendIndex || argIndex == MiniIndex || argIndex == MaxiIndex;
        }

        /// <summary>
        /// Computes the per-array values once and writes them into three freshly allocated shared
        /// slots: the two bar brushes and the vertical flag. Because the checks are nested, the
        /// negative color is read only when a positive color is also supplied, and vertical only
        /// when both colors are. With six arguments, for example, the slots hold the two default
        /// brushes and false.
        /// </summary>
        protected internal override void StartEvaluatingFormulaArray(IArguments arguments)
        {
            var evaluationContext = arguments.EvaluationContext;
            var index = arguments.AllocSharedValue(SparklineMaxArgIndex);
            var argumentCount = arguments.Count;
            Brush colorPositive = null;
            Brush colorNegative = null;
            bool vertical = false;

            if (argumentCount > PositiveColorIndex)
            {
                colorPositive = ToBrush(evaluationContext, arguments[PositiveColorIndex]);
                if (argumentCount > NegativeColorIndex)
                {
                    colorNegative = ToBrush(evaluationContext, arguments[NegativeColorIndex]);
                    if (argumentCount > VerticalIndex)
                    {
                        vertical = ((IReadonlyPrimitiveValue)arguments[VerticalIndex].GetPrimitiveValue(evaluationContext)).GetLogical(evaluationContext, true);
                    }
                }
            }
            ((IPrimitiveValue)arguments.EvaluationContext.GetValue(index)).SetValue(colorPositive ?? new SolidColorBrush(SchemeColor.CreateRgbColor(DefaultPositiveColor)), true);
            ((IPrimitiveValue)arguments.EvaluationContext.GetValue(index + 1)).SetValue(colorNegative ?? new SolidColorBrush(SchemeColor.CreateRgbColor(DefaultNegativeColor)), true);
            ((IPrimitiveValue)arguments.EvaluationContext.GetValue(index + 2)).SetValue(vertical);
        }

        /// <summary>
        /// Releases the slots allocated by StartEvaluatingFormulaArray, so the two methods must be
        /// called as a pair.
        /// </summary>
        protected internal override void FinishEvaluatingFormulaArray(IArguments arguments)
        {
            arguments.DeallocSharedValue();
        }

        /// <summary>
        /// Builds the SparklineCellData for one cell. A SharedValueIndex of -1 means no formula
        /// array has set up shared slots, so the method allocates them itself and frees them at the
        /// end. An empty variance element produces an empty result. Any calc error raised while
        /// reading numbers or colors causes the error, not the data, to be written as the result.
        /// </summary>
        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            var evaluationContext = arguments.EvaluationContext;
            var argumentCount = arguments.Count;
            var index = arguments.SharedValueIndex;
            if (index == -1)
            {
                StartEvaluatingFormulaArray(arguments);
            }

            CellValue cellvalue = new CellValue();

            // Axis range used when the variance is a single value. It is replaced by the data's
            // own min and max when the variance is an array or reference, and after that by
            // explicit mini and maxi arguments. For a variance of A1:A3 holding 2, -4 and 7 with
            // no mini or maxi, the range is -4 to 7.
            double minimum = -1;
            double maximum = 1;
            bool evaluated = false;
            //一定要有第1个参数，确定第1个参数类型
            if (VarianceIndex < argumentCount)
            {
                IValue value = arguments[VarianceIndex];
                ValueType valueType = value.ValueType;
                if (valueType == ValueType.Array || valueType == ValueType.Reference || valueType == ValueType.ReferenceList)
                {
                    // The whole range is gathered here only so MinMax can supply the default axis.
                    // The bar itself still uses the single element fetched next.
                    double[] value_array = CollectNumbers(arguments, VarianceIndex, 0d, false);
                    CalcHelper.MinMax(value_array, out minimum, out maximum);
                }

                // Fetches this cell's element of the variance into cellvalue. The same struct is
                // reused for reference, mark, tick unit, legend and vertical, so each value is
                // copied into a local before the next fetch overwrites it.
                FetchElementValue(evaluationContext, arguments[VarianceIndex], -1, ref cellvalue, true);
                if (cellvalue.Type2 == ValueType.Empty)
                {
                    ((IPrimitiveValue)result).Reset();
                    evaluated = true;
                }
                else
                {
                    // total is the bar value. GetNumber can set a calc error, and that error is
                    // checked before any optional argument is read.
                    double total = cellvalue.GetNumber(evaluationContext);

                    if (evaluationContext.Error == CalcError.None)
                    {
                        // mini and maxi override the defaults only when they are supplied and not
                        // Empty. An equal or inverted range is passed on unchanged, and in that
                        // case the renderer draws nothing.
                        if (MiniIndex < argumentCount)
                        {
                            IValue mini = arguments[MiniIndex];
                            if (mini.ValueType != ValueType.Empty)
                            {
                                minimum = ((IReadonlyPrimitiveValue)mini).GetNumber(evaluationContext, true);
                            }
                        }

                        if (MaxiIndex < argumentCount)
                        {
                            IValue maxi = arguments[MaxiIndex];
                            if (maxi.ValueType != ValueType.Empty)
                            {
                                maximum = ((IReadonlyPrimitiveValue)maxi).GetNumber(evaluationContext, true);
                            }
                        }

                        // NaN marks an omitted reference. The renderer then treats it as 0 for the
                        // bar but skips the reference line, whereas an explicit 0 draws the line
                        // at zero.
                        double baseValue = double.NaN;
                        if (ReferenceIndex < argumentCount)
                        {
                            IValue reference = arguments[ReferenceIndex];
                            if (reference.ValueType != ValueType.Empty)
                            {
                                FetchElementValue(evaluationContext, reference, -1, ref cellvalue, true);
                                baseValue = cellvalue.GetNumber(evaluationContext);
                            }
                        }

                        // NaN means no mark line. The renderer tests for NaN before drawing one.
                        double mark = double.NaN;
                        if (MarkIndex < argumentCount)
                        {
                            IValue markValue = arguments[MarkIndex];
                            if (markValue.ValueType != ValueType.Empty)
                            {
                                FetchElementValue(evaluationContext, markValue, -1, ref cellvalue, true);
                                mark = cellvalue.GetNumber(evaluationContext);
                            }
                        }

                        // The default of 0, or any negative unit, leaves the renderer's tick loop
                        // off, because ticks are drawn only when the unit is above 0.
                        double tickUnit = 0;
                        if (TickUnitIndex < argumentCount)
                        {
                            IValue tickUnitValue = arguments[TickUnitIndex];
                            if (tickUnitValue.ValueType != ValueType.Empty)
                            {
                                FetchElementValue(evaluationContext, tickUnitValue, -1, ref cellvalue, true);
                                tickUnit = cellvalue.GetNumber(evaluationContext);
                            }
                        }

                        // The legend flag turns on the percentage label and the vertical flag
                        // swaps the bar's axis. Both default to false when omitted or Empty.
                        bool legend = false;
                        if (LegendIndex < argumentCount)
                        {
                            IValue legendValue = arguments[LegendIndex];
                            if (legendValue.ValueType != ValueType.Empty)
                            {
                                FetchElementValue(evaluationContext, legendValue, -1, ref cellvalue, true);
                                legend = cellvalue.GetLogical(evaluationContext);
                            }
                        }
                        bool vertical = false;
                        if (VerticalIndex < argumentCount)
                        {
                            IValue azimuthValue = arguments[VerticalIndex];
                            if (azimuthValue.ValueType != ValueType.Empty)
                            {
                                FetchElementValue(evaluationContext, azimuthValue, -1, ref cellvalue, true);
                                vertical = cellvalue.GetLogical(evaluationContext);
                            }
                        }
                        // Chooses which color argument applies by comparing total against the
                        // reference, with a tie going to the positive color. Example: total 0.3
                        // with reference 0.5 selects NegativeColorIndex. If only eight arguments
                        // are given (count 8), index 8 is not supplied, so topColor stays null and
                        // the renderer uses the default negative color.
                        Brush topColor = null;
                        // If the reference is omitted, baseValue is NaN, so it is compared as 0,
                        // the same value the renderer draws for it.
                        int topIndex = (total >= (double.IsNaN(baseValue) ? 0 : baseValue)) ? PositiveColorIndex : NegativeColorIndex;
                        if (topIndex < argumentCount)
                        {
                            topColor = ToBrush(evaluationContext, arguments[topIndex]);
                        }

                        // Checked again because ToBrush runs after the previous check. If the
                        // context now holds an error, no data is stored and the error is written
                        // below instead.
                        if (evaluationContext.Error == CalcError.None)
                        {
                            ((IPrimitiveValue)result).SetValue(new SparklineCellData(minimum, maximum, baseValue, total, mark, tickUnit, legend, vertical, topColor), true);
                            evaluated = true;
                        }
                    }
                }
            }
            // Reached when there is no variance argument or when a calc error occurred. An empty
            // variance has already reset the result and set evaluated.
            if (!evaluated)
            {
                ((IPrimitiveValue)result).SetValue(evaluationContext.Error);
            }
            // Frees the slots only when this call allocated them, so slots owned by an enclosing
            // formula array are left untouched.
            if (index == -1)
            {
                FinishEvaluatingFormulaArray(arguments);
            }
        }

        #endregion Function's Impl

        #region IFunction  members

        /// <summary>
        /// Returns the localized function description, with English as the fallback for any other
        /// language package.
        /// </summary>
        public override string GetDescription(LanguagePackage languagePackage)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                return " バリスパークラインを表示する為のデータセットを返します。";
            }

            if (languagePackage == LanguagePackage.Korean)
            {
                return "이 함수는 분산 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
            }

            if (languagePackage == LanguagePackage.Chinese)
            {
                return "此函数返回一个用于描绘方差迷你图的数据集。";
            }

            return "This function returns a data set used for representing a variance sparkline.";
        }

        /// <summary>
        /// Returns the same text as GetDescription for every language.
        /// </summary>
        public override string GetDescription2(LanguagePackage languagePackage)
        {
            return GetDescription(languagePackage);
        }

        /// <summary>
        /// Maps each index constant to its argument name. Any other index, including negative ones,
        /// yields an empty string.
        /// </summary>
        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            switch (index)
            {
                case VarianceIndex:
                    return "variance";
                case ReferenceIndex:
                    return "reference";
                case MiniIndex:
                    return "mini";
                case MaxiIndex:
                    return "maxi";
                case MarkIndex:
                    return "mark";
                case TickUnitIndex:
                    return "tickunit";
                case LegendIndex:
                    return "legend";
                case PositiveColorIndex:
                    return "colorPositive";
                case NegativeColorIndex:
                    return "colorNegative";
                case VerticalIndex:
                    return "vertical";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns localized help text for each argument, falling back to English. Every language
        /// branch returns an empty string for unknown indices. The stated reference default of 0
        /// matches the renderer treating an omitted reference as 0 for the bar.
        /// </summary>
        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case VarianceIndex:
                        return "バーの長さを表す数値または参照。「2」、「A1」など。";
                    case ReferenceIndex:
                        return "参照線の位置を表す数値または参照。「0」、「A2」など。デフォルト値は0です。";
                    case MiniIndex:
                        return "スパークラインの最小値を表す数値または参照。「-5」、「A3」など。デフォルト値は-1です。";
                    case MaxiIndex:
                        return "スパークラインの最大値を表す数値または参照。「5」、「A4」など。デフォルト値は1です。";
                    case MarkIndex:
                        return "マーク線の位置を表す数値または参照。「3」、「A5」など。";
                    case TickUnitIndex:
                        return "目盛単位を表す数値または参照。「1」、「A6」など。デフォルト値は0です。";
                    case LegendIndex:
                        return "テキストを表示するかどうかを示すブール値。デフォルト値はfalseです。";
                    case PositiveColorIndex:
                        return "referenceより大きいvarianceの色を表す文字列。デフォルト値は「green」です。";
                    case NegativeColorIndex:
                        return "referenceより小さいvarianceの色を表す文字列。デフォルト値は「red」です。";
                    case VerticalIndex:
                        return "スパークラインを垂直方向に表示するかどうかを示すブール値。デフォルト値はfalseです。";
                    default:
                        return string.Empty;
                }
            }

            if (languagePackage == LanguagePackage.Korean)
            {
                switch (index)
                {
                    case VarianceIndex:
                        return "막대의 길이를 나타내는 숫자 또는 참조입니다(예: 2 또는 \"A1\").";
                    case ReferenceIndex:
                        return "참조 선의 위치를 나타내는 숫자 또는 참조입니다(예: 0 또는 \"A2\"). 기본값은 0입니다.";
                    case MiniIndex:
                        return "스파크라인의 최소값을 나타내는 숫자 또는 참조입니다(예: -5 또는 \"A3\"). 기본값은 -1입니다.";
                    case MaxiIndex:
                        return "스파크라인의 최대값을 나타내는 숫자 또는 참조입니다(예: 5 또는 \"A4\"). 기본값은 1입니다.";
                    case MarkIndex:
                        return "표식 선의 위치를 나타내는 숫자 또는 참조입니다(예: 3 또는 \"A5\"). 기본값은 0입니다.";
                    case TickUnitIndex:
                        return "눈금 단위를 나타내는 숫자 또는 참조입니다(예: 1 또는 \"A6\"). 기본값은 0입니다.";
                    case LegendIndex:
                        return "텍스트를 표시할지 여부를 나타내는 부울입니다. 기본값은 false입니다.";
                    case PositiveColorIndex:
                        return "분산이 참조보다 큰 경우의 색 구성표를 나타내는 문자열입니다. 기본값은 \"green\"입니다.";
                    case NegativeColorIndex:
                        return "분산이 참조보다 작은 경우의 색 구성표를 나타내는 문자열입니다. 기본값은 \"red\"입니다.";
                    case VerticalIndex:
                        return "상자의 방향이 세로 또는 가로인지 여부를 나타내는 부울입니다. 기본값은 false입니다.";
                    default:
                        return string.Empty;
                }
            }

            if (languagePackage == LanguagePackage.Chinese)
            {
                switch (index)
                {
                    case VarianceIndex:
                        return "类型为数字或者引用，表示条的长度，比如2或者\"A1\"。";
                    case ReferenceIndex:
                        return "类型为数字或者引用，表示参照线的位置，比如0或者\"A2\"；默认值是0。";
                    case MiniIndex:
                        return "类型为数字或者引用，表示迷你图的最小值，比如-5或者\"A3\"；默认值是-1。";
                    case MaxiIndex:
                        return "类型为数字或者引用，表示迷你图的最大值，比如5或者\"A4\"；默认值是1。";
                    case MarkIndex:
                        return "类型为数字或者引用，表示标志线的位置，比如3或者\"A5\"；默认值是0。";
                    case TickUnitIndex:
                        return "类型为数字或者引用，表示刻度单位，比如1或者\"A6\"；默认值是0。";
                    case LegendIndex:
                        return "类型为布尔值，表示是否显示说明文本；默认值是false，也就是不显示。";
                    case PositiveColorIndex:
                        return "类型为颜色字符串，如果方差大于参照值就用这种颜色填充条；默认值是\"green\"。";
                    case NegativeColorIndex:
                        return "类型为颜色字符串，如果方差小于参照值就用这种颜色填充条；默认值是\"red\"。";
                    case VerticalIndex:
                        return "类型为布尔值，表示迷你图是垂直显示还是水平显示；默认值是false，也就是水平显示。";
                    default:
                        return string.Empty;
                }
            }

            switch (index)
            {
                case VarianceIndex:
                    return "Number or reference represents length of bar";
                case ReferenceIndex:
                    return "Number or reference represents location of reference line, optional, default value is 0, such as 0 or \"A2\". If the param is opmit or out of the range (mini, maxi), the reference line is not shown.";
                case MiniIndex:
                    return "Number or reference represents the minimum value of the sparkline, optional, default value is -1 if variance is a single value; otherwise, the minimum value of variance array.";
                case MaxiIndex:
                    return "Number or reference represents the maximum value of the sparkline, optional, default value is 1 if variance is a single value; otherwise, the maximum value of variance array.";
                case MarkIndex:
                    return "Number or reference represents the position of mark line, optional, such as 3 or \"A5\".";
                case TickUnitIndex:
                    return "Number or reference represents tick unit, optional, default value is 0, such as 1 or \"A6\".";
                case LegendIndex:
                    return "Boolean represents whether to display the text or not, optional, default value is FALSE.";
                case PositiveColorIndex:
                    return "String represents color sheme for variance is larger than reference, optional, default value is \"green\".";
                case NegativeColorIndex:
                    return "String represents color scheme for variance is smaller than reference, optional, default value is \"red\".";
                case VerticalIndex:
                    return "Boolean represents whether to display the sparkline vertically or not, optional, default value is FALSE.";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Declares the expected types: Number for the six numeric positions, Logical for legend
        /// and vertical, Text for the two colors, and Empty for any other index.
        /// </summary>
        public override GrapeCity.CalcEngine.ValueType GetArgumentType(GrapeCity.CalcEngine.Function function, int index, int argCount, int overload = 0)
        {
            switch (index)
            {
                case VarianceIndex:
                case ReferenceIndex:
                case MiniIndex:
                case MaxiIndex:
                case MarkIndex:
                case TickUnitIndex:
                    return GrapeCity.CalcEngine.ValueType.Number;
                case LegendIndex:
                case VerticalIndex:
                    return GrapeCity.CalcEngine.ValueType.Logical;
                case PositiveColorIndex:
                case NegativeColorIndex:
                    return GrapeCity.CalcEngine.ValueType.Text;
                default:
                    return GrapeCity.CalcEngine.ValueType.Empty;
            }
        }

        #endregion IFunction  members

        #region Cell data

        /// <summary>
        /// Immutable per-cell result that carries everything the renderer needs. The bar value
        /// total is passed to NumberCellData and read back by the renderer as Value. The
        /// constructor parameters displaytext and secondtop become ShowLegend and IsVertical.
        /// </summary>
        internal sealed class SparklineCellData : NumberCellData
        {
            public SparklineCellData(double minimum, double maximum, double baseValue, double total, double mark, double tickunit, bool displaytext, bool secondtop, Brush topcolor) : base(total)
            {
                this.MinValue = minimum;
                this.MaxValue = maximum;
                this.ReferenceValue = baseValue;
                this.TickUnit = tickunit;
                this.MarkValue = mark;
                this.ShowLegend = displaytext;
                this.IsVertical = secondtop;
                this.BarBrush = topcolor;
            }

            public double MinValue { get; private set; }

            public double MaxValue { get; private set; }

            /// <summary>
            /// NaN when the reference argument was omitted.
            /// </summary>
            public double ReferenceValue { get; private set; }

            public double TickUnit { get; private set; }

            /// <summary>
            /// NaN when no mark was given.
            /// </summary>
            public double MarkValue { get; private set; }

            public bool ShowLegend { get; private set; }

            public bool IsVertical { get; private set; }

            /// <summary>
            /// Null when the chosen color argument was not supplied; the renderer then falls back
            /// to the default color constants.
            /// </summary>
            public Brush BarBrush { get; private set; }
        }

        #endregion Cell data

        #region Renderer

        /// <summary>
        /// Paints SparklineCellData results. One shared instance serves every cell, so it keeps no
        /// per-cell fields; all drawing state lives in locals of PaintSparklineCell.
        /// </summary>
        internal sealed class VarianceSparklineRenderer : SparklineFunction.SparklineImageExporter
        {
            #region private const

            /// <summary>
            /// Pixels removed from each end of the bar axis before scaling, so a full-range bar
            /// stops three pixels short of both cell edges.
            /// </summary>
            private const int div = 3;

            #endregion private const

            #region Singleton

            public static readonly VarianceSparklineRenderer Instance = new VarianceSparklineRenderer();
            private VarianceSparklineRenderer() { }

            #endregion Singleton

            #region SparklineImageExporter members

            public override bool IsBackgroundSupported
            {
                get { return false; }
            }

            /// <summary>
            /// Decides whether the normal cell content is shown. It returns false when the
            /// VisualizationData holds a SparklineCellData component, so the bar replaces the text,
            /// and false for a bare double. It returns true for anything else, including
            /// VisualizationData holding other values.
            /// </summary>
            public override bool IsShowCell(object value)
            {
                if (value is VisualizationData data)
                {
                    return data.Value.ValueType != ValueType.Component || !(((IReadonlyPrimitiveValue)data.Value).GetObject(null, true) is SparklineCellData);
                }
                else
                {
                    return !(value is double);
                }
            }

            /// <summary>
            /// Draws only when the value unwraps to a SparklineCellData; any other value paints
            /// nothing here.
            /// </summary>
            protected override void PaintCell(IPaintingContext context, Rectangle rect, object value, ref StyleFormat styleFormat)
            {
                if (value is VisualizationData data)
                {
                    IValue cell = data.Value;
                    if (cell.ValueType == ValueType.Component)
                    {
                        if (((IReadonlyPrimitiveValue)cell).GetObject(null, true) is SparklineCellData graphics)
                        {
                            PaintSparklineCell(context, rect, graphics, styleFormat);
                        }
                    }
                }
            }

            #endregion SparklineImageExporter members

            #region Paint helper

            /// <summary>
            /// Draws the bar and any overflow marker, then the reference line, tick marks, mark
            /// line and percentage label, each on top of the previous. The clip is narrowed to the
            /// cell for the drawing and restored at the end. bounds is a struct copy, so the
            /// resizing below never reaches the caller.
            /// </summary>
            private void PaintSparklineCell(IPaintingContext context, Rectangle bounds, SparklineCellData graphics, StyleFormat styleFormat)
            {
                bool validate = true;
                double minimum = graphics.MinValue;
                double maximum = graphics.MaxValue;
                double scope = maximum - minimum;
                double basevalue = graphics.ReferenceValue;
                // An omitted reference is drawn as if it were 0 for the bar, ticks and label
                // placement, while validate = false suppresses the reference line.
                if (double.IsNaN(basevalue))
                {
                    basevalue = 0;
                    validate = false;
                }
                double mark = graphics.MarkValue;
                double tickunit = graphics.TickUnit;
                double total = graphics.Value;
                bool displaytext = graphics.ShowLegend;
                bool secondtop = graphics.IsVertical;
                // ceil is 96 divided by the DPI of the cross axis: 1 at 96 DPI and 0.5 at 192 DPI.
                // Tick lines stop this far short of the cell edge.
                float ceil;
                if (secondtop)
                {
                    ceil = 96f / context.Graphics.DpiX;
                }
                else
                {
                    ceil = 96f / context.Graphics.DpiY;
                }
                // An equal or inverted range cannot be scaled, so nothing is drawn. This return
                // comes before the clip is changed, so there is nothing to restore.
                if (scope <= 0)
                {
                    return;
                }

                Graphics graphics2D = context.Graphics;
                Region oldclip = graphics2D.Clip;
                graphics2D.SetClip(bounds, CombineMode.Intersect);

                // between1 to between2 is the bar's value span from the reference to total,
                // clamped to the axis range. Example: with range -1 to 1 and reference 0, total
                // 1.5 gives 0 to 1, and total -0.4 gives -0.4 to 0.
                double between1, between2;
                if (total < basevalue)
                {
                    between1 = Math.Max(total, minimum);
                    between2 = Math.Min(basevalue, maximum);
                }
                else
                {
                    between1 = Math.Max(basevalue, minimum);
                    between2 = Math.Min(total, maximum);
                }

                int length1;
                int length2;
                // Shrinks the cell by div on both ends of the bar axis only. length1 then becomes
                // the pixel length of the value axis and length2 the bar thickness across it.
                bounds.Inflate(secondtop ? 0 : -div, secondtop ? -div : 0);
                if (secondtop)
                {
                    length1 = bounds.Height;
                    length2 = bounds.Width;
                }
                else
                {
                    length1 = bounds.Width;
                    length2 = bounds.Height;
                }
                // Maps values to pixel offsets from the axis start, rounding midpoints away from
                // zero. Example: range -1 to 1 over 100 pixels with span 0 to 1 gives startpixel
                // 50 and endpixel 100.
                int startpixel = (int)Math.Round((between1 - minimum) / scope * length1, MidpointRounding.AwayFromZero);
                int endpixel = (int)Math.Round((between2 - minimum) / scope * length1, MidpointRounding.AwayFromZero);

                // The bar covers the middle half of the cross axis: for a height of 20, vGap is 5,
                // so the bar spans Y+5 to Bottom-6. Vertical bars measure offsets upward from
                // bounds.Bottom, which makes endpixel the top edge.
                int vGap = (int)(length2 * .25);
                int left, right, top, bottom;
                if (secondtop)
                {
                    left = bounds.X + vGap;
                    right = bounds.Right - vGap - 1;
                    top = bounds.Bottom - endpixel;
                    bottom = bounds.Bottom - startpixel;
                }
                else
                {
                    left = bounds.X + startpixel;
                    right = bounds.X + endpixel;
                    top = bounds.Y + vGap;
                    bottom = bounds.Bottom - vGap - 1;
                }
                // drawCapIndex stays -1 unless an overflow marker is drawn, and the label code
                // later reads it. main_color stays Empty when no bar is painted, which makes the
                // label fall back to black.
                int drawCapIndex = -1;
                Rectangle main_rect = new Rectangle(left, top, right - left, bottom - top);
                System.Drawing.Color main_color = System.Drawing.Color.Empty;
                Brush topColor = null;
                // A zero-length span, such as total equal to the reference, draws no bar, so
                // main_color and topColor keep their initial values.
                if (startpixel != endpixel)
                {
                    topColor = graphics.BarBrush;
                    System.Drawing.Brush sysbrush;
                    // A brush from the formula is converted against the bar rectangle. Without
                    // one, the default color is chosen by the same total-versus-reference test
                    // used in evaluation, with an omitted reference already set to 0.
                    if (topColor != null)
                    {
                        sysbrush = context.ToGdiBrush(topColor, main_rect, null);
                        main_color = context.ToGdiColor(topColor.GetColor());
                    }
                    else
                    {
                        if (total >= basevalue)
                        {
                            main_color = context.ToGdiColor(GrapeCity.Spreadsheet.Color.FromArgb(DefaultPositiveColor));
                        }
                        else
                        {
                            main_color = context.ToGdiColor(GrapeCity.Spreadsheet.Color.FromArgb(DefaultNegativeColor));
                        }

                        sysbrush = new System.Drawing.SolidBrush(main_color);
                    }
                    graphics2D.FillRectangle(sysbrush, main_rect);
                    if (topColor != null)
                    {
                        sysbrush.Dispose();
                    }
                    // When total lies outside the axis range, a white SparklineShapes marker is
                    // filled over the bar. Variant 0 (vertical) or 1 (horizontal) is used above
                    // maximum, and 2 (vertical) or 3 (horizontal) below minimum. Antialiasing is
                    // switched on for this fill only and then restored.
                    if (total != basevalue)
                    {
                        GraphicsPath capPath = null;
                        if (total > maximum)
                        {
                            drawCapIndex = secondtop ? 0 : 1;
                            capPath = SparklineShapes.CreateMarkerPath(main_rect, drawCapIndex);
                        }
                        else if (total < minimum)
                        {
                            drawCapIndex = secondtop ? 2 : 3;
                            capPath = SparklineShapes.CreateMarkerPath(main_rect, drawCapIndex);
                        }

                        if (capPath != null)
                        {
                            var oldmode = graphics2D.SmoothingMode;
                            graphics2D.SmoothingMode = SmoothingMode.AntiAlias;
                            graphics2D.FillPath(Brushes.White, capPath);
                            graphics2D.SmoothingMode = oldmode;
                            capPath.Dispose();
                        }
                    }
                }
                // The reference line is drawn only for a supplied reference inside the axis range,
                // across the full cell thickness. Example: reference 0 on range -1 to 1 over 100
                // pixels lands 50 pixels from the axis start.
                if (validate)
                {
                    if (minimum <= basevalue && maximum >= basevalue)
                    {
                        int center = (int)Math.Round((basevalue - minimum) / scope * length1, MidpointRounding.AwayFromZero);
                        if (secondtop)
                        {
                            center = bounds.Bottom - center;
                            graphics2D.DrawLine(Pens.Black, bounds.X, center, bounds.Right - 1, center);
                        }
                        else
                        {
                            center += bounds.X;
                            graphics2D.DrawLine(Pens.Black, center, bounds.Y, center, bounds.Bottom - 1);
                        }
                    }
                }

                // Short tick lines, each about an eighth of the thickness long, are drawn at every
                // multiple of tickunit from the reference. They run along the bottom edge for
                // horizontal bars and the left edge for vertical ones. Only the cross-axis ends
                // are set here; the along-axis pair is overwritten for each tick.
                if (tickunit > 0)
                {
                    float grid1, grid2, grid3, grid4;
                    int vGap2 = (int)Math.Round(length2 * .125, MidpointRounding.AwayFromZero);
                    if (secondtop)
                    {
                        grid1 = bounds.X;
                        grid2 = grid1 + vGap2 - ceil;
                        grid3 = top;
                        grid4 = bottom;
                    }
                    else
                    {
                        grid1 = left;
                        grid2 = right;
                        grid3 = bounds.Bottom - vGap2;
                        grid4 = bounds.Bottom - ceil;
                    }
                    // Steps are counted from the reference and the casts truncate toward zero.
                    // Example: range -1 to 1, reference 0 and tickunit 0.3 give steps -3 to 3,
                    // which is seven ticks from -0.9 to 0.9.
                    int minStep = (int)((minimum - basevalue) / tickunit);
                    int maxStep = (int)((maximum - basevalue) / tickunit);
                    for (int i = minStep; i <= maxStep; i++)
                    {
                        // vGap2 is reused here as the tick's pixel offset along the axis, computed
                        // the same way as the bar ends.
                        vGap2 = (int)Math.Round((basevalue + i * tickunit - minimum) / scope * length1, MidpointRounding.AwayFromZero);
                        if (secondtop)
                        {
                            grid3 = grid4 = bounds.Bottom - vGap2;
                        }
                        else
                        {
                            grid1 = grid2 = bounds.X + vGap2;
                        }

                        graphics2D.DrawLine(Pens.LightGray, grid1, grid3, grid2, grid4);
                    }
                }

                // The mark line is drawn when a mark was given and does not exceed maximum. It
                // spans the bottom third of a horizontal cell or the left third of a vertical one.
                // The half-pixel offset shifts it toward the side where the reference lies.
                if (!double.IsNaN(mark))
                {
                    double mark1 = mark - minimum;
                    if (mark1 <= scope)
                    {
                        int mark2 = (int)Math.Round(mark1 / scope * length1, MidpointRounding.AwayFromZero);
                        Pen markpen = new Pen(context.ToGdiColor(SchemeColor.CreateArgbColor(unchecked((int)0xFFCB0000))));
                        if (secondtop)
                        {
                            float m = bounds.Bottom - mark2 + (basevalue < mark ? .5F : -.5F);
                            graphics2D.DrawLine(markpen, bounds.X, m, bounds.X + bounds.Width / 3, m);
                        }
                        else
                        {
                            float m = bounds.X + mark2 + (basevalue < mark ? -.5F : .5F);
                            graphics2D.DrawLine(markpen, m, bounds.Y + bounds.Height * 2 / 3, m, bounds.Bottom);
                        }
                        markpen.Dispose();
                    }
                }

                if (displaytext)
                {
                    // The percent format multiplies by 100 and keeps at most two decimals: 0.1234
                    // becomes 12.34% and 0.5 becomes 50%.
                    string text = total.ToString("0.##%");
                    System.Drawing.Font font = context.ToGdiFont(styleFormat.Font, true);
                    SizeF actualsize = graphics2D.MeasureString(text, font);
                    System.Drawing.Brush textbrush = null;
                    // Single-line, untrimmed text. Only the cross-axis alignment is centered here;
                    // the along-axis alignment is set for each placement below.
                    System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap);
                    format.Trimming = System.Drawing.StringTrimming.None;
                    if (secondtop)
                    {
                        format.Alignment = StringAlignment.Center;
                    }
                    else
                    {
                        format.LineAlignment = StringAlignment.Center;
                    }
                    // On the positive side (a tie counts as positive when the reference is not
                    // negative), the label goes past the bar's far end in black if it fits there.
                    // Otherwise it sits inside the bar against that end and its color is chosen
                    // below. Example: horizontal, bounds.Right 100, bar end at 80: a label 15
                    // pixels wide fits in the 20 pixels to the right.
                    if (total > basevalue || (total == basevalue && basevalue>=0))
                    {
                        if (secondtop)
                        {
                            int h = top - bounds.Y;
                            if (actualsize.Height <= h)
                            {
                                bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, h);
                                format.LineAlignment = StringAlignment.Far;
                                textbrush = System.Drawing.Brushes.Black;
                            }
                            else
                            {
                                bounds = new Rectangle(bounds.X, top, bounds.Width, bounds.Bottom - top);
                            }
                        }
                        else
                        {
                            int w = bounds.Right - right;
                            if (actualsize.Width <= w)
                            {
                                bounds = new Rectangle(right, bounds.Y, w, bounds.Height);
                                textbrush = System.Drawing.Brushes.Black;
                            }
                            else
                            {
                                format.Alignment = StringAlignment.Far;
                                bounds.Width = right - bounds.X + 1;
                            }
                        }
                    }
                    else
                    {
                        //bottom left
                        if (secondtop)
                        {
                            // Vertical bar on the negative side: the space below the bar is used
                            // when it is tall enough. Otherwise the label sits inside the bar,
                            // aligned to the bar's lower end.
                            int h = bounds.Bottom - bottom;
                            if (actualsize.Height <= h)
                            {
                                bounds = new Rectangle(bounds.X, bottom, bounds.Width, h);
                                textbrush = System.Drawing.Brushes.Black;
                            }
                            else
                            {
                                bounds.Height = bottom - bounds.Y;
                                format.LineAlignment = StringAlignment.Far;
                            }
                        }
                        else
                        {
                            // Horizontal bar on the negative side: the label is right-aligned in
                            // the space left of the bar when it fits. Otherwise it starts at the
                            // bar's left end, inside the bar.
                            int w = left - bounds.X;
                            if (actualsize.Width <= w)
                            {
                                format.Alignment = StringAlignment.Far;
                                bounds.Width = w;
                                textbrush = System.Drawing.Brushes.Black;
                            }
                            else
                            {
                                bounds = new Rectangle(left, bounds.Y, bounds.Right - left, bounds.Height);
                            }
                        }
                    }

                    // A null brush means the label lies over the bar. It is black when no bar was
                    // drawn; otherwise it is white or black by contrast with the bar color, where
                    // -1 is the signed ARGB value of opaque white.
                    if (textbrush == null)
                    {
                        if (main_color.IsEmpty)
                        {
                            textbrush = System.Drawing.Brushes.Black;
                        }
                        else
                        {
                            var inttextcolor = ((topColor == null) ? ColorHelper.GetAutoTextColor(main_color.ToArgb()) : ColorHelper.GetAutoTextColor(((ISheet)context.Worksheet).Workbook, topColor)).ToArgb();
                            textbrush = (inttextcolor == -1) ? System.Drawing.Brushes.White : System.Drawing.Brushes.Black;
                        }
                    }
                    // Trims the label rectangle by the marker size r on one side, chosen by the
                    // variant: top for 0, right for 1, bottom for 2 and left for 3.
                    if (drawCapIndex != -1)
                    {
                        int r = SparklineShapes.GetMarkerSize(main_rect, drawCapIndex);
                        switch (drawCapIndex)
                        {
                            case 0:
                                bounds.Y += r;
                                bounds.Height -= r;
                                break;
                            case 2:
                                bounds.Height -= r;
                                break;
                            case 3:
                                bounds.X += r;
                                bounds.Width -= r;
                                break;
                            case 1:
                                bounds.Width -= r;
                                break;
                        }
                    }
                    graphics2D.DrawString(text, font, textbrush, bounds, format);
                    format.Dispose();
                    font.Dispose();
                }
                // Restores the clip saved before drawing; the earlier scope return exits before
                // the clip was changed.
                graphics2D.Clip = oldclip;
            }
            #endregion
        }
        #endregion
    }
}
