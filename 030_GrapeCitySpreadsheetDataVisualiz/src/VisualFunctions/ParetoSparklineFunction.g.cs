namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.CalcEngine;
    using System;
    using System.Linq;
    using System.Text;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Visualization;
    using GrapeCity.Spreadsheet.Localization;
    using GrapeCity.Drawing;
    using GrapeCity.Core;
    
    [AutoLoad(true)]
    public sealed class ParetoSparklineFunction : CascadeSparklineFunction
    {
        internal const int ColorRangeArg = 2;
        internal const int TargetArg = 3;
        internal const int Target2Arg = 4;
        internal const int HighlightArg = 5;
        internal const int LabelArg = 6;
        internal const int TargetColorArg = 8;
        internal const int Target2ColorArg = 9;
        internal const int LabelColorArg = 10;
        internal const int BarSizeArg = 11;
        internal const int PointsArg = 0;
        internal const int PointIndexArg = 1;
        internal const int ColorRangeIndex = 2;
        internal const int DefaultTargetColor = -7553180;
        internal const int DefaultTarget2Color = -1155747;

        public ParetoSparklineFunction() : base("PARETOSPARKLINE", 1, 12, ParetoCellRenderer.Instance)
        {
        }

        private protected override int BarSizeArgumentIndex
        {
            get
            {
                return BarSizeArg;
            }
        }

        private protected override int VerticalArgumentIndex
        {
            get
            {
                return 7;
            }
        }

        private protected override bool ShowsTargetLine
        {
            get
            {
                return false;
            }
        }

        private protected override bool ShowsTarget2Line
        {
            get
            {
                return false;
            }
        }

        private protected override bool UsesColorRange
        {
            get
            {
                return true;
            }
        }

        protected internal override bool CalculateFormulaArrayDimensions(IArguments arguments, out int rowCount, out int columnCount)
        {
            IEvaluationContext evaluationContext = arguments.EvaluationContext;
            IValue expression = arguments[1];
            if (expression.ValueType == GrapeCity.CalcEngine.ValueType.Null)
            {
                base.GetFormulaArrayDimensions(evaluationContext, arguments[0], out rowCount, out columnCount);
            }
            else
            {
                base.GetFormulaArrayDimensions(evaluationContext, expression, out rowCount, out columnCount);
            }
            int count = arguments.Count;
            for (int i = 2; i < count; i++)
            {
                int num;
                int num2;
                base.GetFormulaArrayDimensions(evaluationContext, arguments[i], out num, out num2);
                if (rowCount < num)
                {
                    rowCount = num;
                }
                if (columnCount < num2)
                {
                    columnCount = num2;
                }
            }
            return true;
        }

        private protected override void ApplyPercentageLabel(IArguments arguments, int sharedValueIndex, int index, double value, double cumulativeValue, ref CellValue cellValue)
        {
            IValue expression = arguments[6];
            if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
            {
                IEvaluationContext evaluationContext = arguments.EvaluationContext;
                int num = (int)((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true);
                if (num > 0 && num < 3)
                {
                    value = (((num == 1) ? cumulativeValue : value) / ((IReadonlyPrimitiveValue)evaluationContext.GetValue(sharedValueIndex + 1)).GetNumber(evaluationContext, true));
                    cellValue.Text = value.ToString("0.#%");
                }
            }
        }

        private protected override Brush GetSegmentBrush(IArguments arguments, int index, double value, bool isTotal, bool isPositive)
        {
            if (2 < arguments.Count)
            {
                IEvaluationContext evaluationContext = arguments.EvaluationContext;
                IValue expression = evaluationContext.GetValue(arguments.SharedValueIndex + 5);
                if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
                {
                    int num = (int)((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true) - 1;
                    if (evaluationContext.Error != GrapeCity.CalcEngine.CalcError.None)
                    {
                        num = -1;
                        evaluationContext.Error = GrapeCity.CalcEngine.CalcError.None;
                    }
                    if (num >= 0)
                    {
                        int num2 = (index == -1) ? GetArrayOffset(evaluationContext, arguments[0]) : index;
                        if (num == num2)
                        {
                            return new SolidColorBrush(SchemeColor.CreateRgbColor(13303808));
                        }
                    }
                }
                expression = arguments[2];
                if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
                {
                    int num3 = (index == -1) ? GetArrayOffset(evaluationContext, arguments[2]) : index;
                    CellValue cellValue = default(CellValue);
                    FetchElementValue(evaluationContext, arguments[2], num3, ref cellValue, false);
                    if (cellValue.Type2 != GrapeCity.CalcEngine.ValueType.Null)
                    {
                        return CellValueToBrush(evaluationContext, ref cellValue);
                    }
                }
            }
            return null;
        }

        public override string GetDescription(LanguagePackage languagePackage)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                return " パレートスパークラインを表示する為のデータセットを返します。";
            }
            if (languagePackage == LanguagePackage.Korean)
            {
                return "이 함수는 파레토 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
            }
            if (languagePackage == LanguagePackage.Chinese)
            {
                return "此函数返回一个用于描绘阶梯瀑布迷你图的数据集。";
            }
            return "This function returns a data set used for representing a pareto sparkline.";
        }

        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                    return "points";
                
                case 1:
                    return "pointIndex";
                
                case 2:
                    return "colorRange";
                
                case 3:
                    return "target";
            
                case 4:
                    return "target2";
            
                case 5:
                    return "highlightPosition";
            
                case 6:
                    return "label";
            
                case 7:
                    return "vertical";
            
                case 8:
                    return "targetColor";
            
                case 9:
                    return "target2Color";
            
                case 10:
                    return "labelColor";
            
                case 11:
                    return "barSize";
            
                default:
                    return string.Empty;
            }
        }

        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case 0:
                        return "すべての値を保持するセル範囲を表す参照。「B2:B7」など。";
                    
                    case 1:
                        return "セグメントのデータ点に対応するインデックスを表す数値または参照。「1」、「D2」など。pointIndexは1以上の値である必要があります。";
                    
                    case 2:
                        return "セグメントボックスの色を保持するセル範囲を表す参照。「D2:D7」など。デフォルト値は「なし」です。";
                    
                    case 3:
                        return new StringBuilder("目標線の位置を表す数値または参照。「0.5」など。デフォルト値は「なし」です。").AppendLine("目標線を表示する場合、この色は「#8CBF64」となります。").ToString();
            
                    case 4:
                    return new StringBuilder("第2目標線の位置を表す数値または参照。「0.8」など。デフォルト値は「なし」です。").AppendLine("第2目標線を表示する場合、この色は「#EE5D5D」となります。").ToString();
            
                    case 5:
                    return new StringBuilder("赤色で表示するセグメントの順位を表す数値または参照。「3」など。デフォルト値は「なし」です。").AppendLine("たとえば、highlightPositionを「4」に設定すると、4番目のセグメントボックスの色が「#CB0000」に設定されます。").AppendLine("highlightPositionを設定しない場合、セグメントボックスの色はcolorRangeに割り当てた色、またはデフォルト色である「#969696」に設定されます。").ToString();

                case 6:
                    return "セグメントのラベルを累積パーセンテージとして表示するのか（label = 1）、単一のパーセンテージとして表示するのか（label = 2）、または表示しないか（label = 0）を表す数値。デフォルト値は0です。";
                
                case 7:
                    return "ボックスの向きを垂直方向にするか水平方向にするかを表すブール値。デフォルト値はfalseです。";
                
                case 8:
                    return "目標線の色を表す色文字列。";
                
                case 9:
                    return "第2目標線の色を表す色文字列。";
                
                case 10:
                    return "ラベルの前景色を表す色文字列。";
                
                case 11:
                    return "セルの幅または高さに応じてバーの幅または高さをパーセンテージで表す数値。0から1までの範囲内である必要があります。";
                
                default:
                    return string.Empty;
                }
            }
            if (languagePackage == LanguagePackage.Korean)
            {
                switch (index)
                {
                    case 0:
                        return "값이 포함된 셀 범위를 나타내는 참조입니다(예: \"B2:B7\").";
                    
                    case 1:
                        return "점의 세그먼트 인덱스를 나타내는 숫자 또는 참조입니다. pointIndex는 1 또는 \"D2\"와 같이 1보다 크거나 같습니다.";
                    
                    case 2:
                        return "세그먼트 상자의 색이 포함된 셀 범위를 나타내는 참조입니다(예: \"D2:D7\"). 기본값은 null입니다.";
                    
                    case 3:
                        return "\"대상\" 선 위치를 나타내는 숫자 또는 참조입니다(예: 0.5). 기본값은 null입니다.";
            
                    case 4:
                        return "\"대상 2\" 선 위치를 나타내는 숫자 또는 참조입니다(예: 0.5). 기본값은 null입니다.";
            
                    case 5:
                        return "빨간색으로 채색할 세그먼트의 순위를 나타내는 숫자 또는 참조입니다(예: 3). 기본값은 null입니다.";
            
                    case 6:
                        return "누적 백분율(label = 1) 또는 단일 백분율(label = 2) 또는 none(label = 0)으로 세그먼트의 레이블을 표시할지 여부를 나타내는 숫자입니다. 기본값은 none입니다.";
                    
                    case 7:
                        return "상자의 방향이 세로 또는 가로인지 여부를 나타내는 부울입니다. 기본값은 false입니다.";
                    
                    case 8:
                        return "target 라인 색상을 나타내는 문자열입니다.";
                    
                    case 9:
                        return "target2 라인 색상을 나타내는 문자열입니다.";
                    
                    case 10:
                        return "레이블 글씨 색상을 나타내는 문자열입니다.";
                    
                    case 11:
                        return "셀 높이/너비에 따른 막대 너비/높이의 백분율을 나타내는 숫자입니다. (value > 0 && value <= 1)";
                    
                    default:
                        return string.Empty;
                }
            }
            if (languagePackage == LanguagePackage.Chinese)
            {
                switch (index)
                {
                    case 0:
                        return "表示所描述的数据区域，比如 \"B2:B7\"。";
                    
                    case 1:
                        return "类型为数字或者引用，表示某个数据点在所有数据点中的索引，而且这个索引大于等于1，比如 1 或者 \"D2\"。";
                    
                    case 2:
                        return "这个引用范围内的单元格中包含了所有盒子的颜色，比如 \"D2:D7\"；默认值是空（null）。";
                    
                    case 3:
                        return "类型为数字或者引用，表示\"目标\"线的位置，比如 0.5；默认值是空（null）。";
                    
                    case 4:
                        return "类型为数字或者引用，表示\"目标二\"线的位置，比如 0.5；默认值是空（null）。";
                    
                    case 5:
                        return "类型为数字或者引用，表示哪个数据点对应的盒子应该被设置为红色，比如 3；默认值是空（null）。";
            
                    case 6:
                        return "类型为数字，表示这个数据点对应的标签应该显示成累积的百分比（label = 1），还是这个数据点单个的百分比(label = 2)或者不显示标签(label = 0)，默认值是不显示。";
            
                    case 7:
                        return "类型为布尔值，表示这个盒子是垂直显示还是水平显示；默认值是false，也就是水平显示。";
            
                    case 8:
                        return "类型为颜色字符串，表示目标线的颜色。";
            
                    case 9:
                        return "类型为颜色字符串，表示目标线2的颜色。";
            
                    case 10:
                        return "类型为颜色字符串，表示标记的前景色。";
            
                    case 11:
                        return "类型为数值，表示线形相对于单元格宽高的百分比数，值需大于0且小于等于1.";
                    
                    default:
                        return string.Empty;
                }
            }
            switch (index)
            {
                case 0:
                    return "Range containing all values to be described, such as \"B2: B7\".";
                
                case 1:
                    return "Number or reference representing the segment's positive integer index in points (>=1).  For horizontal plots, this is the row index, and for vertical plots, this is the column index.\nAbout specifying a range for points with multiple rows and columns.\nIf points is a range with multiple rows and multiple columns (e.g. A3:B5), then pointIndex specifies the cell index in the range.\nThe cells are indexed starting from 1 in the upper-left, from left to right and top to bottom:";
      
                case 2:
                    return "Range containing the color for segments' box.  Default value is \"#969696\".";
      
                case 3:
                    return "Number or reference representing the 'target' line position.  No target line is rendered if this is omitted.";
      
                case 4:
                    return "Number or reference representing the 'target2' line position.  No target2 line is rendered if this is omitted.";
      
                case 5:
                    return "Number or reference representing the rank of the segment to be colored in red.  No segment is colored red if this is omitted.";
                
                case 6:
                    return "Number representing how to display the segment's label.  Default value is 0.";
                
                case 7:
                    return "True for vertical oriented sparkline, false for horizontal oriented sparkline. Default is false.";
                
                case 8:
                    return "String indicating the target line color. Default value is \"#8CBF64\".";
                
                case 9:
                    return "String indicates the target2 line color. Default value is \"#EE5D5D\".";
                
                case 10:
                    return "String indicates the label text color. By default, label color is calculated from the value to highlight label out of the bar.";
                
                case 11:
                    return "indicates the percentage of bar width/height according to the cell height/ width. Default is 0.7.";
                
                default:
                    return string.Empty;
            }
        }

        public override GrapeCity.CalcEngine.ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                case 2:
                    return GrapeCity.CalcEngine.ValueType.Reference;
                
                case 7:
                    return GrapeCity.CalcEngine.ValueType.Logical;
            
                case 8:
                case 9:
                case 10:
                    return GrapeCity.CalcEngine.ValueType.Text;
                
                default:
                    return GrapeCity.CalcEngine.ValueType.Number;
            }
        }

        protected internal override bool IsArrayParameter(int argIndex)
        {
            return argIndex == 0;
        }

        protected internal override void StartEvaluatingFormulaArray(IArguments arguments)
        {
            IEvaluationContext evaluationContext = arguments.EvaluationContext;
            int num = arguments.AllocSharedValue(BarSizeArgumentIndex);
            int count = arguments.Count;
            double[] array = CollectNumbers(arguments, 0, 0.0, false);
            double num2 = 0.0;
            for (int i = 0; i < array.Length; i++)
            {
                double num3 = array[i];
                if (num3 < 0.0)
                {
                    array[i] = 0.0;
                }
                else
                {
                    num2 += num3;
                }
            }
            ((IPrimitiveValue)evaluationContext.GetValue(num)).SetValue(GrapeCity.CalcEngine.CalcError.None);
            ((IPrimitiveValue)evaluationContext.GetValue(num + 1)).SetValue(num2, false);
            ((IPrimitiveValue)evaluationContext.GetValue(num + 10)).SetValue(array, true);
            if (count > 3)
            {
                IValue expression = arguments[3];
                ((IPrimitiveValue)evaluationContext.GetValue(num + 3)).SetValue((expression.ValueType == GrapeCity.CalcEngine.ValueType.Null) ? double.NaN : ((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true), false);
                if (count > 4)
                {
                    expression = arguments[4];
                    ((IPrimitiveValue)evaluationContext.GetValue(num + 4)).SetValue((expression.ValueType == GrapeCity.CalcEngine.ValueType.Null) ? double.NaN : ((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true), false);
                    if (count > 5)
                    {
                        ((IPrimitiveValue)evaluationContext.GetValue(num + 5)).SetValue(((IReadonlyPrimitiveValue)arguments[5]).GetNumber(evaluationContext, true), false);
                        if (count > 6)
                        {
                            ((IPrimitiveValue)evaluationContext.GetValue(num + 6)).SetValue(((IReadonlyPrimitiveValue)arguments[6]).GetNumber(evaluationContext, true), false);
                            if (count > 7)
                            {
                                ((IPrimitiveValue)evaluationContext.GetValue(num + 7)).SetValue(((IReadonlyPrimitiveValue)arguments[7]).GetLogical(evaluationContext, true));
                                if (count > 8)
                                {
                                    expression = arguments[8];
                                    if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
                                    {
                                        ((IPrimitiveValue)evaluationContext.GetValue(num + 8)).SetValue(ToBrush(evaluationContext, expression), false);
                                    }
                                    if (count > 9)
                                    {
                                        expression = arguments[9];
                                        if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
                                        {
                                            ((IPrimitiveValue)evaluationContext.GetValue(num + 9)).SetValue(ToBrush(evaluationContext, expression), false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            base.EvaluateCellValue(arguments, result);
            if (result.ValueType == GrapeCity.CalcEngine.ValueType.Object)
            {
                CascadeSparklineFunction.CascadeData data = (CascadeSparklineFunction.CascadeData)((IReadonlyPrimitiveValue)result).GetObject(null, true);
                data.DrawsConnectors = false;
                int count = arguments.Count;
                IEvaluationContext evaluationContext = arguments.EvaluationContext;
                int sharedValueIndex = arguments.SharedValueIndex;
                IValue expression = evaluationContext.GetValue(sharedValueIndex + 3);
                if (expression.ValueType == GrapeCity.CalcEngine.ValueType.Null)
                {
                    data.TargetValue = double.NaN;
                }
                else
                {
                    data.TargetValue = ((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true);
                    if (evaluationContext.Error != CalcError.None)
                    {
                        data.TargetValue = double.NaN;
                        evaluationContext.Error = CalcError.None;
                    }
                    else if (8 < count)
                    {
                        data.TargetBrush = (Brush)((IReadonlyPrimitiveValue)evaluationContext.GetValue(sharedValueIndex + 8)).GetObject(null, true);
                    }
                }
                expression = evaluationContext.GetValue(sharedValueIndex + 4);
                if (expression.ValueType == GrapeCity.CalcEngine.ValueType.Null)
                {
                    data.Target2Value = double.NaN;
                }
                else
                {
                    data.Target2Value = ((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true);
                    if (evaluationContext.Error != CalcError.None)
                    {
                        data.Target2Value = double.NaN;
                        evaluationContext.Error = CalcError.None;
                    }
                    else if (9 < count)
                    {
                        data.Target2Brush = (Brush)((IReadonlyPrimitiveValue)evaluationContext.GetValue(sharedValueIndex + 9)).GetObject(null, true);
                    }
                }
                if (BarSizeArg < count)
                {
                    expression = arguments[BarSizeArg];
                    if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
                    {
                        data.BarSize = Math.Max(0.0, Math.Min(1.0, ((IReadonlyPrimitiveValue)expression).GetNumber(evaluationContext, true)));
                    }
                }
                if (10 < count)
                {
                    expression = arguments[10];
                    if (expression.ValueType != GrapeCity.CalcEngine.ValueType.Null)
                    {
                        CellValue cellValue = default(CellValue);
                        ((IReadonlyPrimitiveValue)expression).GetValue(evaluationContext, ref cellValue, false);
                        data.LabelBrush = CellValueToBrush(evaluationContext, ref cellValue);
                    }
                }
            }
        }

        private class ParetoCellRenderer : CascadeSparklineFunction.CascadeCellRenderer
        {
            public static ParetoCellRenderer Instance;

            static ParetoCellRenderer()
            {
                Instance = new ParetoCellRenderer();
            }

            private ParetoCellRenderer()
            {
            }

            protected override int DefaultRankIndex
            {
                get
                {
                    return 0;
                }
            }

            protected override bool IsBarPainted
            {
                get
                {
                    return true;
                }
            }

            protected override bool ClipsToCell
            {
                get
                {
                    return true;
                }
            }

            protected override bool ShowsLabel
            {
                get
                {
                    return false;
                }
            }

            protected override bool IsVerticalSupported
            {
                get
                {
                    return false;
                }
            }

            protected override bool UsesSharedPalette
            {
                get
                {
                    return false;
                }
            }

            protected override void PaintCell(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle bounds, object value, ref StyleFormat style)
            {
                VisualizationData visualizationData = value as VisualizationData;
                if (visualizationData == null)
                {
                    return;
                }
                IValue result = visualizationData.Value;
                if (result.ValueType != GrapeCity.CalcEngine.ValueType.Object)
                {
                    return;
                }
                CascadeSparklineFunction.CascadeData data = ((IReadonlyPrimitiveValue)result).GetObject(null, true) as CascadeSparklineFunction.CascadeData;
                if (data == null)
                {
                    return;
                }
                System.Drawing.Graphics graphics = context.Graphics;
                System.Drawing.Region clip = graphics.Clip;
                graphics.SetClip(bounds, System.Drawing.Drawing2D.CombineMode.Intersect);
                base.PaintCell(context, bounds, value, ref style);
                if (data.IsVertical)
                {
                    bounds.Inflate(0, -3);
                }
                else
                {
                    bounds.Inflate(-3, 0);
                }
                if (!double.IsNaN(data.TargetValue) && data.BarSize > 0.0)
                {
                    Brush targetBrush = (data.TargetBrush == null) ? new SolidColorBrush(SchemeColor.CreateArgbColor(DefaultTargetColor)) : data.TargetBrush;
                    DrawTargetLine(context, data.IsVertical, data.TargetValue, ref bounds, targetBrush);
                }
                if (!double.IsNaN(data.Target2Value) && data.BarSize > 0.0)
                {
                    Brush target2Brush = (data.Target2Brush == null) ? new SolidColorBrush(SchemeColor.CreateArgbColor(DefaultTarget2Color)) : data.Target2Brush;
                    DrawTargetLine(context, data.IsVertical, data.Target2Value, ref bounds, target2Brush);
                }
                graphics.Clip = clip;
            }

            private void DrawTargetLine(FarPoint.Win.Spread.CellType.IPaintingContext context, bool vertical, double position, ref System.Drawing.Rectangle bounds, Brush brush)
            {
                if (double.IsNaN(position))
                {
                    return;
                }
                System.Drawing.Pen pen;
                System.Drawing.Brush gdiBrush;
                if (brush == null)
                {
                    gdiBrush = null;
                    pen = System.Drawing.Pens.Black;
                }
                else
                {
                    gdiBrush = context.ToGdiBrush(brush, bounds, null);
                    pen = new System.Drawing.Pen(gdiBrush, 1f);
                }
                System.Drawing.Graphics graphics = context.Graphics;
                float pixelSize;
                if (vertical)
                {
                    pixelSize = 96f / graphics.DpiX;
                }
                else
                {
                    pixelSize = 96f / graphics.DpiY;
                }
                if (vertical)
                {
                    int y = bounds.Bottom - (int)Math.Round(position * bounds.Height, MidpointRounding.AwayFromZero);
                    context.Graphics.DrawLine(pen, bounds.X, y, bounds.Right - pixelSize, y);
                }
                else
                {
                    int x = (int)Math.Round(position * bounds.Width, MidpointRounding.AwayFromZero) + bounds.X;
                    context.Graphics.DrawLine(pen, x, bounds.Y, x, bounds.Bottom - pixelSize);
                }
                if (gdiBrush != null)
                {
                    pen.Dispose();
                    gdiBrush.Dispose();
                }
            }
        }
    }
}
