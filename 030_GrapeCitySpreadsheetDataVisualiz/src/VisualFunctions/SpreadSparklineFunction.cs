/*
 * Defines a visual spreadsheet function that turns a range of numbers into a distribution
 * sparkline and paints it inside a cell. Evaluation runs in three phases.
 * StartEvaluatingFormulaArray reduces the points argument to sorted distinct values, their
 * occurrence counts and the mean, and stores them in three shared value slots. EvaluateCellValue
 * reads those slots plus the optional scalar arguments into a SparklineData object and returns it
 * as the cell result, and FinishEvaluatingFormulaArray releases the slots. When EvaluateCellValue
 * runs without a started array, it performs the start and finish steps itself. SparklinePainter
 * then places each distinct value along one axis of the cell and draws its count as a tick, bar,
 * line or stack of dots, with an optional average line.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.Localization;
    using GrapeCity.Core;
    using Brush = GrapeCity.Drawing.Brush;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    /// <summary>
    ///     Represents a function to return a data set used to render a spread sparkline.
    /// </summary>
    [AutoLoad(true)]
    public class SpreadSparklineFunction : SparklineFunction
    {
        #region Enums
        /// <summary>
        /// In this class only Scatter is referenced, as the style assigned before the style
        /// argument is read. Its value 4 equals StyleBar and DefaultStyle, so a call without a
        /// style argument is painted as bars.
        /// </summary>
        internal enum SparklineKind : byte
        {
            Segment = 0,
            Whisker = 1,
            Plus = 2,
            Square = 3,
            Scatter = 4,
        }
        #endregion

        #region Constants
        /// <summary>
        /// Style codes 1 to 6 accepted by the style argument. The painter switches on the same
        /// numbers as literals: 1, 4 and 6 are drawn as lines, and 2, 3 and any other code as
        /// stacks of 2-pixel squares.
        /// </summary>
        internal const byte StyleTick = 1;
        internal const byte StyleDot = 2;
        internal const byte StyleScatter = 3;
        internal const byte StyleBar = 4;
        internal const byte StyleFill = 5;
        internal const byte StyleWinLoss = 6;
        /// <summary>
        /// Positions of the seven function arguments in formula order. The public constructor
        /// allows 1 to 7 arguments, so only PointsArgIndex is required.
        /// </summary>
        internal const int PointsArgIndex = 0x00;
        internal const int ShowAverageArgIndex = 0x01;
        internal const int ScaleStartArgIndex = 0x02;
        internal const int ScaleEndArgIndex = 0x03;
        internal const int StyleArgIndex = 0x04;
        internal const int ColorSchemeArgIndex = 0x05;
        internal const int VerticalArgIndex = 0x06;
        /// <summary>
        /// Layout of the three shared value slots allocated per formula array, relative to the
        /// first slot index: sorted distinct values at offset 0, their occurrence counts at offset
        /// 1 and the mean at offset 2.
        /// </summary>
        internal const int SharedValueCount = 3;
        internal const int PointsSharedOffset = 0x00;
        internal const int CountsSharedOffset = 0x01;
        internal const int AverageSharedOffset = 0x02;
        /// <summary>
        /// ARGB value of the fill used when the colorScheme argument is absent or null-typed,
        /// leaving ColorBrush null.
        /// </summary>
        internal const int DefaultBrushArgb = -10197916;
        internal const string FunctionName = "SPREADSPARKLINE";
        #endregion

        #region Methods

        /// <summary>
        ///     Initializes a new instance of the SpreadSparklineFunction class.
        /// </summary>
        public SpreadSparklineFunction() :
            base(FunctionName, 1, 7, FunctionAttributes.VisualFunction, SparklinePainter.Instance, false)
        {
        }

        /// <summary>
        /// Lets derived functions supply their own name, argument range and painter. Unlike the
        /// public constructor, it defaults needCheckStyle to true.
        /// </summary>
        private protected SpreadSparklineFunction(
            string name, int minArgsCount, int maxArgsCount, FunctionAttributes attributes, IFunctionVisualizer visualizer,
            bool needCheckStyle = true)
            : base(name, minArgsCount, maxArgsCount, attributes, visualizer, needCheckStyle)
        {
        }

        /// <summary>
        /// Hook for derived functions to return a subclass of SparklineData. EvaluateCellValue
        /// passes it the sorted distinct values read from the first shared slot.
        /// </summary>
        private protected virtual SparklineData CreateData(double[] values)
        {
            return new SparklineData(values);
        }

        /// <summary>
        /// Together with MaxStyle, this is the inclusive range of style codes that ReadArguments
        /// accepts. A numeric style outside the range is replaced by DefaultStyle.
        /// </summary>
        private protected virtual byte MinStyle
        {
            get { return 1; }
        }

        private protected virtual byte MaxStyle
        {
            get { return 6; }
        }

        /// <summary>
        /// Used only when a style argument is given but out of range. An omitted style keeps the
        /// value 4 set in EvaluateCellValue.
        /// </summary>
        private protected virtual byte DefaultStyle
        {
            get { return 4; }
        }

        /// <summary>
        /// Returns whether the given expression index represents an array parameter.
        /// </summary>
        /// <param name="expressionIndex">An index of expression.</param>
        /// <returns>true if the parameter is an array parameter; otherwise, false.</returns>
        protected internal override bool IsArrayParameter(int expressionIndex)
        {
            // Only the points argument is treated as an array. The remaining arguments are read as
            // single values.
            return expressionIndex == PointsArgIndex;
        }

        /// <summary>
        /// Starts evaluating a formula array with the specified arguments.
        /// A call of this method is followed by calls of the EvaluateCellValue method
        /// to evaluate each value of a given formula array and
        /// then followed by the FinishEvaluatingFormulaArray method to finish evaluating the array.
        /// </summary>
        /// <param name="arguments">Represents arguments that are passed to a function.</param>
        protected internal override void StartEvaluatingFormulaArray(IArguments arguments)
        {
            IEvaluationContext context = arguments.EvaluationContext;

            // Reserves SharedValueCount consecutive slots, with index as the first.
            // FinishEvaluatingFormulaArray releases them, so every start must be paired with a
            // finish.
            int index = arguments.AllocSharedValue(SharedValueCount);

            // spreadCollection stays sorted ascending and holds each distinct value once.
            // spreadCounts holds the matching occurrence count at the same index.
            List<double> spreadCollection = new List<double>();
            List<int> spreadCounts = new List<int>();
            double[] values = CollectNumbers(arguments, PointsArgIndex, 0d, false);
            // When the numbers cannot be collected, the else branch stores an InvalidValue error
            // in the first slot, and the count and mean slots are left unset.
            if (values != null)
            {
                // The sum covers every number, duplicates included, so the stored mean is sum /
                // values.Length. For points 3, 1, 3, 2 the slots receive [1, 2, 3], counts [1, 1,
                // 2] and mean 9 / 4 = 2.25.
                double sum = 0;
                int argsCount = values.Length;
                for (int i = 0; i < argsCount; i++)
                {
                    double value = values[i];

                    sum += value;

                    // BinarySearch on the sorted list returns the index of an equal value, or the
                    // bitwise complement of the position where the value would be inserted.
                    int index2 = spreadCollection.BinarySearch(value);
                    if (index2 >= 0)
                    {
                        spreadCounts[index2]++;
                    }
                    else
                    {
                        // Inserting at the complemented position keeps the list sorted, and
                        // inserting into spreadCounts at the same index keeps both lists aligned.
                        index2 = ~index2;
                        spreadCollection.Insert(index2, value);
                        spreadCounts.Insert(index2, 1);
                    }
                }

                ((IPrimitiveValue)context.GetValue(index)).SetValue(spreadCollection.ToArray(), true);
                ((IPrimitiveValue)context.GetValue(index + 1)).SetValue(spreadCounts, true);
                ((IPrimitiveValue)context.GetValue(index + 2)).SetValue((object)(sum / argsCount), false);
            }
            else
            {
                ((IPrimitiveValue)context.GetValue(index)).SetValue(CalcError.InvalidValue);
            }
        }

        /// <summary>
        /// Finishes evaluating a formula array and releases the shared values.
        /// </summary>
        /// <param name="arguments">Represents arguments that are passed to a function.</param>
        protected internal override void FinishEvaluatingFormulaArray(IArguments arguments)
        {
            arguments.DeallocSharedValue();
        }

        /// <summary>
        /// Evaluates the value of a cell in the given formula array.
        /// </summary>
        /// <param name="arguments">Represents arguments that are passed to a function.</param>
        /// <param name="result">Represents a value to be returned from a function.</param>
        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            IEvaluationContext context = arguments.EvaluationContext;

            // A non-negative SharedValueIndex means StartEvaluatingFormulaArray already ran for
            // the enclosing array, so its slots are reused. Otherwise this call computes the slots
            // itself and releases them at the end.
            int firstSharedIndex = arguments.SharedValueIndex;
            int index;
            if (firstSharedIndex >= 0)
            {
                index = firstSharedIndex;
            }
            else
            {
                StartEvaluatingFormulaArray(arguments);
                index = arguments.SharedValueIndex;
            }

            // Reads the sorted distinct-value array from the first shared slot. When it is null,
            // result is left untouched.
            var values = (double[])((IReadonlyPrimitiveValue)context.GetValue(index)).GetObject(context, true);
            if (values is not null)
            {
                SparklineData obj = CreateData(values);
                // Style starts at 4, so omitting the style argument keeps that value.
                // ReadArguments overwrites it only when a non-null style is passed.
                obj.Style = (byte)SparklineKind.Scatter;
                // The indices are passed in the order ReadArguments declares its parameters, which
                // takes color before style. Average and Counts are filled only when ReadArguments
                // succeeds.
                if (ReadArguments(arguments, obj, result, ShowAverageArgIndex, ScaleStartArgIndex, ScaleEndArgIndex, ColorSchemeArgIndex, StyleArgIndex, VerticalArgIndex))
                {
                    // Counts is index-aligned with Values, which the painter relies on when
                    // reading both with the same index.
                    obj.Average = ((IReadonlyPrimitiveValue)context.GetValue(index + 2)).GetNumber(null, true);
                    obj.Counts = (List<int>)((IReadonlyPrimitiveValue)context.GetValue(index + 1)).GetObject(null, true);

                    ((IPrimitiveValue)result).SetValue(obj, true);
                }
            }

            // Releases the slots only when this call allocated them, so an enclosing array keeps
            // its slots for its other cells.
            if (firstSharedIndex < 0)
            {
                FinishEvaluatingFormulaArray(arguments);
            }
        }

        /// <summary>
        /// Reads the optional arguments in position order and stops at the first one that is not
        /// present, because each later read is nested inside the check for the one before. A
        /// null-typed argument keeps the field's current value. Returns false when an error stops
        /// the read.
        /// </summary>
        private protected bool ReadArguments(IArguments arguments, SparklineData obj, IValue result, int index1, int index2, int index3, int index5, int index4, int index6)
        {
            double? scaleStart = null;
            double? scaleEnd = null;

            int argCount = arguments.Count;
            var context = arguments.EvaluationContext;

            if (argCount > index1)
            {
                IValue argument = arguments[index1];
                if (argument.ValueType != ValueType.Null)
                    obj.ShowAverage = ((IReadonlyPrimitiveValue)argument).GetLogical(context, true);

                // An error from reading showAverage is written to result before returning false.
                if (context.Error != CalcError.None)
                {

                    ((IPrimitiveValue)result).SetValue(context.Error);
                    return false;

                }

                if (argCount > index2)
                {
                    argument = arguments[index2];
                    if (argument.ValueType != ValueType.Null)
                    {
                        scaleStart = ((IReadonlyPrimitiveValue)argument).GetNumber(context, true);

                        // An unreadable scale start sets ScaleStart to NaN and clears the context
                        // error before returning false, so result gets no value from this call.
                        if (context.Error != CalcError.None)
                        {
                            obj.ScaleStart = double.NaN;
                            context.Error = CalcError.None;
                            return false;
                        }
                    }
                    if (argCount > index3)
                    {
                        argument = arguments[index3];
                        if (argument.ValueType != ValueType.Null)
                        {
                            scaleEnd = ((IReadonlyPrimitiveValue)argument).GetNumber(context, true);

                            // Handled like the scale start: ScaleEnd becomes NaN, the error is
                            // cleared and false is returned.
                            if (context.Error != CalcError.None)
                            {
                                obj.ScaleEnd = double.NaN;
                                context.Error = CalcError.None;
                                return false;
                            }
                        }

                        // Errors from the style, color and vertical reads are not checked at once;
                        // the check after the nested reads catches any error they leave.
                        if (argCount > index4)
                        {
                            argument = arguments[index4];
                            if (argument.ValueType != ValueType.Null)
                            {
                                double type = ((IReadonlyPrimitiveValue)argument).GetNumber(context, true);
                                // A number outside MinStyle..MaxStyle becomes DefaultStyle, and
                                // one inside is truncated by the byte cast. With the default
                                // range, 2.7 becomes 2 and 7 becomes 4.
                                obj.Style = type < MinStyle || type > MaxStyle ? DefaultStyle : (byte)type;
                            }
                        }

                        // The vertical read is nested under the colorScheme check, so vertical is
                        // read only when the call also supplies a colorScheme position, even a
                        // null one.
                        if (argCount > index5)
                        {
                            argument = arguments[index5];
                            if (argument.ValueType != ValueType.Null)
                                obj.ColorBrush = ToBrush(context, argument);
                            if (argCount > index6)
                            {
                                argument = arguments[index6];
                                if (argument.ValueType != ValueType.Null)
                                    obj.Vertical = ((IReadonlyPrimitiveValue)argument).GetLogical(context, true);
                            }
                        }
                    }
                }
            }

            // Writes any error left by the style, color or vertical reads to result and reports
            // failure.
            if (context.Error != CalcError.None)
            {
                ((IPrimitiveValue)result).SetValue(context.Error);
                return false;
            }

            // Explicit scale bounds take precedence; without them, the bounds come from the data.
            if (scaleStart != null)
            {
                obj.ScaleStart = (double)scaleStart;
            }
            else
            {
                // Values holds the distinct numbers in ascending order, so index 0 is the smallest
                // and the last index the largest. For points 3, 1, 3, 2 the default scale runs
                // from 1 to 3.
                obj.ScaleStart = obj.Values[0];
            }

            if (scaleEnd != null)
            {
                obj.ScaleEnd = (double)scaleEnd;
            }
            else
            {
                obj.ScaleEnd = obj.Values[obj.Values.Length - 1];

            }

            return true;
        }
        #region Description

        /// <summary>
        ///     Returns the argument name at a specified position.
        /// </summary>
        /// <param name="languagePackage">The language.</param>
        /// <param name="index">The index of an argument.</param>
        /// <param name="argsCount">The count of arguments.</param>
        /// <param name="overload">The index of overload function.</param>
        /// <returns>Returns a string that represents the argument name.</returns>
        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            // Maps each position to its argument name. Any index outside 0 to 6 gives an empty
            // string.
            switch (index)
            {
                case PointsArgIndex:
                    return "points";
                case ShowAverageArgIndex:
                    return "showAverage";
                case ScaleStartArgIndex:
                    return "scaleStart";
                case ScaleEndArgIndex:
                    return "scaleEnd";
                case StyleArgIndex:
                    return "style";
                case ColorSchemeArgIndex:
                    return "colorScheme";
                case VerticalArgIndex:
                    return "vertical";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        ///     Returns a description of the function.
        /// </summary>
        /// <param name="languagePackage">The language.</param>
        /// <returns>Returns a string that represents the function description.</returns>
        public override string GetDescription(LanguagePackage languagePackage)
        {
            // Language packages other than Japanese, Korean and Chinese fall back to English.
            if (languagePackage == LanguagePackage.Japanese)
            {
                return " スプレッドスパークラインを表示する為のデータセットを返します。";
            }
            else if (languagePackage == LanguagePackage.Korean)
            {
                return "이 함수는 스프레드 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
            }
            else if (languagePackage == LanguagePackage.Chinese)
            {
                return "此函数返回一个用于描绘散布迷你图的数据集。";
            }
            else
            {
                return "This function returns a data set used for representing a spread sparkline.";
            }
        }

        /// <summary>
        ///     Returns a description of the function.
        /// </summary>
        /// <param name="languagePackage">The language.</param>
        /// <returns>Returns a string that represents the function description.</returns>
        public override string GetDescription2(LanguagePackage languagePackage)
        {
            return GetDescription(languagePackage);
        }

        /// <summary>
        ///     Returns a tooltip text of the argument at a specified position.
        /// </summary>
        /// <param name="languagePackage">The language.</param>
        /// <param name="index">The index of an argument.</param>
        /// <returns>Returns a string that represents the argument description.</returns>
        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            // For the three localized languages, an index with no matching case leaves the inner
            // switch and reaches the English switch below, which returns an empty string.
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case PointsArgIndex:
                        return "表示するすべての値を保持するセル範囲を表す参照。「A1:A10」など。";
                    case ShowAverageArgIndex:
                        return "平均値を表示するかどうかを示すブール値。";
                    case ScaleStartArgIndex:
                        return "スパークラインの下限を表す数値。";
                    case ScaleEndArgIndex:
                        return "スパークラインの上限を表す数値。";
                    case StyleArgIndex:
                        return "スプレッドスパークラインのスタイルを表す数値。";
                    case ColorSchemeArgIndex:
                        return "スパークラインの色を表す文字列。";
                    case VerticalArgIndex:
                        return "スパークラインを垂直方向に表示するかどうかを示すブール値。";
                }
            }
            else if (languagePackage == LanguagePackage.Korean)
            {
                switch (index)
                {
                    case PointsArgIndex:
                        return "값이 포함된 셀 범위를 나타내는 참조입니다(예: \"A1:A10\").";
                    case ShowAverageArgIndex:
                        return "평균을 표시할지 여부를 나타내는 부울입니다.";
                    case ScaleStartArgIndex:
                        return "스파크라인의 최소 경계를 나타내는 숫자 또는 참조입니다. ";
                    case ScaleEndArgIndex:
                        return "스파크라인의 최대 경계를 나타내는 숫자 또는 참조입니다.";
                    case StyleArgIndex:
                        return "Spread 스파크라인의 스타일에 대한 번호 참조입니다. ";
                    case ColorSchemeArgIndex:
                        return "스파크라인의 상자 색을 나타내는 문자열입니다. ";
                    case VerticalArgIndex:
                        return "스파크라인을 세로로 표시할지 여부를 나타내는 부울입니다.";
                }
            }
            else if (languagePackage == LanguagePackage.Chinese)
            {
                switch (index)
                {
                    case PointsArgIndex:
                        return "表示所描述的数据区域，比如\"A1:A10\"。";
                    case ShowAverageArgIndex:
                        return "类型为布尔值，表示是否要显示平均值。";
                    case ScaleStartArgIndex:
                        return "类型为数字或者引用，表示这个迷你图的值域下限。";
                    case ScaleEndArgIndex:
                        return "类型为数字或者引用，表示这个迷你图的值域上限。";
                    case StyleArgIndex:
                        return "类型为数字或者引用，表示这个散布函数迷你图的样式。";
                    case ColorSchemeArgIndex:
                        return "类型为颜色字符串，表示数据点所呈现颜色的字符串。";
                    case VerticalArgIndex:
                        return "类型为布尔值，表示迷你图是垂直显示还是水平显示。";
                }
            }
            switch (index)
            {
                case PointsArgIndex:
                    return "A reference that represents a range of cells that contains the values, such as \"A1:A10\".";
                case ShowAverageArgIndex:
                    return "A boolean that represents whether to show the average.";
                case ScaleStartArgIndex:
                    return "A number that represents the minimum boundary of the sparkline.";
                case ScaleEndArgIndex:
                    return "A number that represents the maximum boundary of the sparkline.";
                case StyleArgIndex:
                    return "A number that references the style of the Spread sparkline.";
                case ColorSchemeArgIndex:
                    return "A string that represents the color of the sparkline.";
                case VerticalArgIndex:
                    return "A boolean that represents whether to display the sparkline vertically.";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        ///     Returns a logical type of an argument.
        /// </summary>
        /// <param name="function">The parsed function.</param>
        /// <param name="index">The index of an argument.</param>
        /// <param name="argCount">The argument count.</param>
        /// <param name="overload">The index of overload function.</param>
        /// <returns>Returns the logical type of the argument.</returns>
        public override ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            // Declares the logical type the parser expects for each argument. An index outside 0
            // to 6 gives ValueType.Null.
            switch (index)
            {
                case PointsArgIndex:
                    return ValueType.Range;
                case ShowAverageArgIndex:
                case ScaleStartArgIndex:
                case ScaleEndArgIndex:
                case StyleArgIndex:
                    return ValueType.Number;
                case ColorSchemeArgIndex:
                    return ValueType.String;
                case VerticalArgIndex:
                    return ValueType.Logical;
                default:
                    return ValueType.Null;
            }
        }
        #endregion
        #endregion
        #region SparklineData

        /// <summary>
        /// Result object returned by the function and read by the painter. Values holds the
        /// distinct numbers and Counts their occurrences at the same indices; the other fields
        /// carry the options parsed by ReadArguments.
        /// </summary>
        internal class SparklineData : ArrayValue<double>
        {
            /// <summary>
            /// Random samples cached per distinct value. GetRandomSamples creates them lazily, so
            /// repeated paints of the same object reuse the same samples.
            /// </summary>
            double[][] _randomValues;
            List<int> _spreadCounts;
            bool _showAverage;
            double _averageValue;
            /// <summary>
            /// Scale bounds start as NaN, and the painter draws nothing while ScaleStart is NaN.
            /// </summary>
            double _scaleStart = double.NaN;
            double _scaleEnd = double.NaN;

            byte _style;
            bool _vertical;
            Brush _avgSeriesFill;
            public SparklineData(double[] values) : base(values)
            {
            }

            public List<int> Counts
            {
                get { return _spreadCounts; }
                set { _spreadCounts = value; }
            }

            public bool ShowAverage
            {
                get { return _showAverage; }
                set { _showAverage = value; }
            }

            public double Average
            {
                get { return _averageValue; }
                set { _averageValue = value; }
            }

            public double ScaleStart
            {
                get { return _scaleStart; }
                set { _scaleStart = value; }
            }

            public double ScaleEnd
            {
                get { return _scaleEnd; }
                set { _scaleEnd = value; }
            }

            public byte Style
            {
                get { return _style; }
                set { _style = value; }
            }

            public bool Vertical
            {
                get { return _vertical; }
                set { _vertical = value; }
            }

            public Brush ColorBrush
            {
                get { return _avgSeriesFill; }
                set { _avgSeriesFill = value; }
            }

            /// <summary>
            /// Returns the cached sample array for a distinct value, drawing it from random on
            /// first request. Later calls with the same index ignore the given Random and return
            /// the stored array.
            /// </summary>
            public double[] GetRandomSamples(int index, Random random)
            {
                double[][] values = _randomValues;
                if (values == null)
                {
                    // Sized by Counts.Count, one entry per distinct value, so Counts must be set
                    // before the first call.
                    _randomValues = values = new double[Counts.Count][];
                }
                var random2 = values[index];
                if (random2 == null)
                {
                    // The sample count comes from the occurrence count stored at this index. For a
                    // count of 3, length is Math.Max(100, 30) = 100, and 100 + 3 - 1 = 102 samples
                    // are drawn.
                    int count = Counts[index];
                    int length = Math.Max(100, count * 10);

                    var offset = length + count - 1;
                    random2 = new double[offset];
                    for (var i = 0; i < offset; i++)
                    {
                        random2[i] = random.NextDouble();
                    }
                    values[index] = random2;
                }
                return random2;
            }
        }

        #endregion
        /// <summary>
        /// Draws a SparklineData result into a cell. The static constructor creates one shared
        /// instance, which the public SpreadSparklineFunction constructor passes to its base.
        /// </summary>
        internal sealed class SparklinePainter : SparklineFunction.SparklineImageExporter
        {
            private const int RectangleDistance = 3;
            private const int LineThickness = 2;
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1810:Initialize reference type static fields inline", Justification = "<Pending>")]
            static internal readonly SparklinePainter Instance;

            static SparklinePainter()
            {
                Instance = new SparklinePainter();
            }

            private SparklinePainter()
            {
            }

            public override bool IsBackgroundSupported
            {
                get { return false; }
            }

            /// <summary>
            /// Decides whether the cell's own content is shown. A VisualizationData holding a
            /// SparklineData native object hides it, and any other VisualizationData shows it. A
            /// value that is not VisualizationData is shown unless it is a double.
            /// </summary>
            public override bool IsShowCell(object value)
            {
                VisualizationData d = value as VisualizationData;
                return d is null ? !(value is double) : d.Value.ValueType != ValueType.NativeObject || ((IReadonlyPrimitiveValue)d.Value).GetObject(null, true) is not SparklineData;
            }

            /// <summary>
            /// Maps each distinct value to a position along the main axis (left to right, or bottom
            /// to top when vertical) and shows its count across the other axis. The clip is
            /// narrowed for drawing and restored afterwards.
            /// </summary>
            protected override void PaintCell(FarPoint.Win.Spread.CellType.IPaintingContext context, Rectangle r, object value, ref StyleFormat viewStyle)
            {
                SparklineData obj;

                if (value is VisualizationData d)
                {
                    IValue v = d.Value;
                    if (v.ValueType != ValueType.NativeObject || ((IReadonlyPrimitiveValue)v).GetObject(null, true) is not SparklineData t)
                        return;
                    obj = t;
                }
                else
                    return;
                double[] values = obj.Values;
                if (values == null)
                {
                    return;
                }
                var regList = obj.Counts;

                Rectangle rect = r;
                // Insets by RectangleDistance on every side, so a 30 x 20 cell gives a 24 x 14
                // drawing area. That area must exceed the 2-pixel line thickness in both
                // directions.
                rect.Inflate(-RectangleDistance, -RectangleDistance);

                if (rect.Width <= LineThickness || rect.Height <= LineThickness)
                {
                    return;
                }

                double scaleStart = obj.ScaleStart;
                double scaleEnd = obj.ScaleEnd;
                // Equal bounds would make the scale range zero, and a NaN or infinite start cannot
                // be mapped, so nothing is drawn in either case.
                if (scaleStart == scaleEnd || GrapeCity.CoreRT.IsInfinityOrNaN(scaleStart))
                {
                    return;
                }

                // From here on scaleEnd holds the width of the scale range, not its upper bound.
                scaleEnd -= scaleStart;
                if (GrapeCity.CoreRT.IsInfinityOrNaN(scaleEnd))
                {
                    return;
                }

                int length = values.Length;

                // totalCount is the largest occurrence count. Cross-axis sizes are scaled by count
                // / totalCount, so the most frequent value spans the full cross width in the tick,
                // bar and far-edge dot styles.
                double totalCount = regList[0];
                for (int i = 1; i < length; i++)
                {
                    double temp = regList[i];
                    if (totalCount < temp)
                        totalCount = temp;
                }
                // Nothing is drawn when the largest count is zero.
                if (totalCount == 0)
                    return;

                Graphics g = context.Graphics;
                Region originClip = g.Clip;
                // Clipping uses the full cell rectangle, not the inset one, so the average line's
                // 3-pixel overhang stays visible.
                g.SetClip(r, System.Drawing.Drawing2D.CombineMode.Intersect);

                byte displayType = obj.Style;
                bool vertical = obj.Vertical;

                Brush fillPattern = obj.ColorBrush;
                // A null ColorBrush falls back to a solid brush of DefaultBrushArgb. The same
                // brush fills the dots and backs the line pen.
                var brush = (fillPattern is null ? new SolidBrush(context.ToGdiColor(SchemeColor.CreateArgbColor(DefaultBrushArgb))) : context.ToGdiBrush(fillPattern, rect, null));
                Pen blackPen = new Pen(brush, LineThickness);

                // start and width describe the main axis, and start2 and width2 the cross axis. In
                // vertical mode the main axis begins at the bottom and runs upward, so offsets are
                // subtracted from start.
                int start = (vertical ? rect.Bottom : rect.X);
                int width = (vertical ? rect.Height : rect.Width);
                int start2 = (vertical ? rect.X : rect.Y);
                int width2 = (vertical ? rect.Width : rect.Height);
                // Seeded from the clock, but it only feeds GetRandomSamples, whose results are
                // cached in obj. A given data object therefore keeps the same scatter across
                // repaints.
                var random = new Random((int)DateTime.Now.Ticks);
                for (int j = 0; j < length; j++)
                {
                    double value2 = values[j];
                    if (GrapeCity.CoreRT.IsInfinityOrNaN(value2))
                        continue;

                    int value3 = regList[j];
                    // Linear mapping onto the main axis, then clamped to the drawing area and
                    // rounded. With rect.X 10, width 100 and scale 0 to 50, the value 20 lands at
                    // 10 + 100 * 20 / 50 = 50, and the value 70 is clamped to 110.
                    double temp2 = start + (vertical ? -1 : 1) * width * (value2 - scaleStart) / scaleEnd;
                    if (vertical)
                    {
                        temp2 = Math.Min(temp2, start);
                        temp2 = Math.Max(temp2, start - width);
                    }
                    else
                    {
                        temp2 = Math.Max(temp2, start);
                        temp2 = Math.Min(temp2, start + width);
                    }
                    temp2 = Math.Round(temp2, MidpointRounding.AwayFromZero);
                    switch (displayType)
                    {
                        case 1:
                            // Tick style draws a line centred on the cross axis with half-length
                            // width2 / totalCount * count / 2, at least 0.5. With width2 14 and
                            // totalCount 2, a count of 1 gives 3.5, so the line runs from centre
                            // minus 3.5 to centre plus 3.5. width2 / 2 is integer division.
                            float offset = (float)(width2 / totalCount * value3 / 2);
                            offset = offset < 0.5 ? 0.5F : offset;
                            float start3 = start2 + width2 / 2 - offset;
                            float end = start2 + width2 / 2 + offset;
                            float position = (float)temp2;
                            if (vertical)
                            {
                                g.DrawLine(blackPen, start3, position, end, position);
                            }
                            else
                            {
                                g.DrawLine(blackPen, position, start3, position, end);
                            }
                            break;
                        case 4:
                            // Bar style sets the line length to width2 / totalCount * count, at
                            // least 1. The bar grows up from the bottom edge when horizontal and
                            // right from the left edge when vertical.
                            offset = (float)(width2 / totalCount * value3);
                            offset = offset < 1 ? 1F : offset;
                            position = (float)temp2;
                            if (vertical)
                            {
                                g.DrawLine(blackPen, start2, position, start2 + offset, position);
                            }
                            else
                            {
                                g.DrawLine(blackPen, position, start2 + width2, position, start2 + width2 - offset);
                            }
                            break;
                        // Line style draws a full-width line across the cross axis for every
                        // value, whatever its count.
                        case 6:
                            position = (float)temp2;
                            if (vertical)
                            {
                                g.DrawLine(blackPen, start2, position, start2 + width2, position);
                            }
                            else
                            {
                                g.DrawLine(blackPen, position, start2, position, start2 + width2);
                            }
                            break;
                        // Styles 2, 3, 5 and any other unmatched code draw one 2 x 2 square per
                        // occurrence, with k running from 1 to the count.
                        default:
                            for (int k = 1; k <= value3; k++)
                            {
                                double temp3;
                                switch (displayType)
                                {
                                    case 2:
                                        // Centred stack: squares are spaced width2 / totalCount
                                        // apart around the centre, shifted by RectangleDistance.
                                        // With width2 14 and totalCount 2, a count of 2 puts
                                        // squares at start2 + 4 and start2 + 11.
                                        temp3 = start2 + width2 / 2 - RectangleDistance - (value3 / 2.0 - k) * width2 / totalCount;
                                        break;
                                    case 3:
                                        // Scatter takes its offsets from the cached samples for
                                        // this value, so GetRandomResult returns the same list for
                                        // each k, and pairs[k - 1] picks the k-th entry.
                                        var arrTemp = obj.GetRandomSamples(j, random);
                                        var pairs = GetRandomResult(value3, width2, RectangleDistance, arrTemp);
                                        temp3 = start2 + width2 - RectangleDistance - pairs[k - 1];
                                        break;
                                    default:
                                        // Stack from the far cross edge toward start2, one step of
                                        // width2 / totalCount per occurrence. With width2 14 and
                                        // totalCount 2, squares sit at start2 + 7 and start2.
                                        temp3 = start2 + width2 - (k) * width2 / totalCount;
                                        break;
                                }
                                temp3 = Math.Round(temp3, MidpointRounding.AwayFromZero);
                                if (vertical)
                                {
                                    g.FillRectangle(brush, (float)temp3, (float)temp2, LineThickness, LineThickness);
                                }
                                else
                                {
                                    g.FillRectangle(brush, (float)temp2, (float)temp3, LineThickness, LineThickness);
                                }
                            }
                            break;
                    }
                }

                // The average uses the same mapping as the points but is neither clamped nor
                // rounded. Its line reaches RectangleDistance beyond the cross axis on both sides,
                // which equals the inset margin, and it is drawn after the points, so it lies on
                // top.
                if (obj.ShowAverage)
                {
                    Pen redPen = new Pen(context.ToGdiColor(SchemeColor.CreateArgbColor(-3473408)), LineThickness);
                    double averageValue = obj.Average;
                    double temp2 = (start - (vertical ? 1 : -1) * width * (averageValue - scaleStart) / scaleEnd);
                    float position = (float)temp2;
                    if (vertical)
                    {
                        g.DrawLine(redPen, start2 - RectangleDistance, position, start2 + width2 + RectangleDistance, position);
                    }
                    else
                    {
                        g.DrawLine(redPen, position, start2 - RectangleDistance, position, start2 + width2 + RectangleDistance);
                    }
                    redPen.Dispose();
                }
                blackPen.Dispose();
                brush.Dispose();
                g.Clip = originClip;
            }

            /// <summary>
            /// Picks positions in [0, maxValueLength) for totalRegNumber squares by scaling each
            /// sample and flooring it. A position is accepted only if it lies outside the closed
            /// range of minInterval around every position already accepted.
            /// </summary>
            private List<double> GetRandomResult(int totalRegNumber, double maxValueLength, double minInterval, double[] valuesRandom)
            {
                List<double> branchPoints = new List<double>();
                List<KeyValuePair<double, double>> lastUsedValue = new List<KeyValuePair<double, double>>();
                int length = valuesRandom.Length;
                while (true)
                {
                    if (branchPoints.Count >= totalRegNumber)
                        break;
                    int i = 0;
                    for (; i < length; i++)
                    {
                        // With maxValueLength 14 and samples 0.1, 0.15 and 0.9, the floored
                        // positions are 1, 2 and 12. Position 1 is accepted and blocks -2 to 4, 2
                        // is rejected, and 12 is accepted.
                        double setValueRandom = Math.Floor(valuesRandom[i] * maxValueLength);
                        bool isCanInset = IsCanInset(setValueRandom, lastUsedValue);
                        if (isCanInset)
                        {
                            branchPoints.Add(setValueRandom);
                            lastUsedValue.Add(new KeyValuePair<double, double>(setValueRandom - minInterval, setValueRandom + minInterval));
                        }
                    }
                    // The inner loop has no early exit, so i equals length after every pass and
                    // the last accepted position is appended once. A repeat pass accepts nothing
                    // new, so a shortfall is filled with copies, and the list can exceed
                    // totalRegNumber. In the example above, a third square gets 1, 12, 12.
                    if (i == length)
                    {
                        var tempValue = branchPoints[branchPoints.Count - 1];
                        branchPoints.Add(tempValue);
                    }
                }
                return branchPoints;
            }

            /// <summary>
            /// Returns false when createValue falls inside any stored interval, bounds included.
            /// </summary>
            private bool IsCanInset(double createValue, List<KeyValuePair<double, double>> keyValuePairs)
            {
                int count = keyValuePairs.Count;

                for (int i = 0; i < count; i++)
                {
                    KeyValuePair<double, double> keyValuePair = keyValuePairs[i];
                    if (keyValuePair.Key <= createValue && createValue <= keyValuePair.Value)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
