namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    using GrapeCity.Spreadsheet;
    using GrapeCity.CalcEngine;
    using System;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Visualization;
    using GrapeCity.Spreadsheet.Localization;
    using GrapeCity.Drawing;
    using GrapeCity.Core;
    
    [AutoLoad(true)]
    public sealed class YearSparklineFunction : MonthSparklineFunction, IIntelliSenseFunction
    {

        public YearSparklineFunction() : base("YEARSPARKLINE", 3, 6)
        {
        }

        private protected override int DataRangeIndex
        {
            get
            {
                return 1;
            }
        }

        protected internal override bool IsArrayParameter(int expressionIndex)
        {
            return expressionIndex != 0;
        }

        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case 0:
                        return "4桁の年（「2017」など）。";
                    
                    case 1:
                        return "1列目が日付を、2列目が数値を表すセル範囲の参照（「A1:B400」など）。";
                    
                    case 2:
                        return "値がない日、または0値の日を表す色文字列（「lightgray」など）。";
                    
                    case 3:
                        return "最小値の日を表す色文字列（「lightgreen」など）。";
                    
                    case 4:
                        return "最小値と最大値との平均値の日を表す色文字列（「green」など）。";
                    
                    case 5:
                        return "最大値の日を表す色文字列（「darkgreen」など）。";
                    
                    case 6:
                        return "データを色文字列で表す範囲への参照。";
                    
                    default:
                        return string.Empty;
                }
            }
            if (languagePackage == LanguagePackage.Korean)
            {
                switch (index)
                {
                    case 0:
                        return "전체 연도 숫자입니다(예: 2015).";
                    
                    case 1:
                        return "이 참조는 첫 번째 열이 날짜이고 두 번째 열이 숫자인 범위를 나타냅니다(예: 'A1:B400').";
                    
                    case 2:
                        return "이 색 문자열은 값이 없거나 0 값을 가진 요일을 나타냅니다(예: 'lightgray').";
                    
                    case 3:
                        return "이 색 문자열은 값이 최소값인 요일을 나타냅니다(예: 'lightgreen').";
                    
                    case 4:
                        return "이 색 문자열은 값이 최소값과 최대값의 평균인 날짜를 나타냅니다(예: 'green').";
                    
                    case 5:
                        return "이 색 문자열은 값이 최소값인 요일을 나타냅니다(예: 'darkgreen').";
                    
                    case 6:
                        return "이 참조는 데이터가 색 문자열인 범위를 나타냅니다.";
                    
                    default:
                        return string.Empty;
                }
            }
            if (languagePackage == LanguagePackage.Chinese)
            {
                switch (index)
                {
                    case 0:
                        return "类型为数字，表示年份，比如 2015。";
                    
                    case 1:
                        return "类型为引用，所引用的单元格第一列为日期，第二列为数字，比如 \"A1:B400\"。";
            
                    case 2:
                        return "类型为颜色字符串，用这种颜色填充没有值或者值为0的日期，比如 \"lightgray\"。";
                        
                     case 3:
                        return "类型为颜色字符串，用这种颜色填充值最小的日期，比如 \"lightgreen\"。";
                    
                    case 4:
                        return "类型为颜色字符串，用这种颜色填充值为最大值和最小值平均值的日期，比如 \"green\"。";
                    
                    case 5:
                        return "类型为颜色字符串，用这种颜色填充值最大的日期，比如 \"darkgreen\"。";
                    
                    case 6:
                        return "类型为引用，所引用的单元格数据为颜色字符串。";
                    
                    default:
                        return string.Empty;
                }
            }
            switch (index)
            {
                case 0:
                    return "A full year number, such as 2017.";
                
                case 1:
                    return "A reference that represents a range where the first column is a date and the second column is a number, such as \"A1:B400\".";
                
                case 2:
                    return "A color string that represents days with no value or zero value, such as \"lightgray\".";
                
                case 3:
                    return "A color string that represents the minimum day value, such as \"lightgreen\".";
                
                case 4:
                    return "A color string that represents the day with the average minimum and maximum value, such as \"green\".";
                
                case 5:
                    return "A color string that represents the day with the maximum value, such as \"darkgreen\".";
                
                case 6:
                    return "A reference that represents a range where the data is a color string.";
                
                default:
                    return string.Empty;
            }
        }

        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            if (overload == 0)
            {
                switch (index)
                {
                    case 0:
                        return "year";
                    
                    case 1:
                        return "dataRange";
                    
                    case 2:
                        return "emptyColor";
                    
                    case 3:
                        return "startColor";
                    
                    case 4:
                        return "middleColor";
                    
                    case 5:
                        return "endColor";
                }
            }
            switch (index)
            {
                case 0:
                    return "year";
                
                case 1:
                    return "dataRange";
                
                case 2:
                    return "colorRange";
                
                default:
                    return string.Empty;
            }
        }

        public override int GetArgumentCount(int argsCount, int overload, out bool limited)
        {
            if (overload == 1)
            {
                limited = true;
                return 3;
            }
            return base.GetArgumentCount(argsCount, overload, out limited);
        }

        public override GrapeCity.CalcEngine.ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                    return GrapeCity.CalcEngine.ValueType.Number;
                
                case 1:
                    return GrapeCity.CalcEngine.ValueType.Reference;
                
                case 2:
                    if (overload != 0)
                    {
                        return GrapeCity.CalcEngine.ValueType.Reference;
                    }
                    return GrapeCity.CalcEngine.ValueType.Text;
                
                default:
                    return GrapeCity.CalcEngine.ValueType.Text;
            }
        }

        internal const int DataRangeArg = 1;
    }
}
