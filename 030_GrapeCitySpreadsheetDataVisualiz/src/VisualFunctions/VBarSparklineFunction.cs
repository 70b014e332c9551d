/*
 * Defines a VBARSPARKLINE spreadsheet function that takes all of its calculation from the
 * horizontal bar sparkline base class and overrides only its help text. Argument names, argument
 * descriptions and the function description are chosen per index and language. Language-specific
 * text is tried first, then English, then the base class.
 */
using GrapeCity.Spreadsheet.Calculation;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    [GrapeCity.Core.AutoLoad(true)]
    public sealed class VBarSparklineFunction : HBarSparklineFunction
    {
        /// <summary>
        /// Adds no calculation of its own. It passes the function name and a flag to the base, and
        /// all evaluation is inherited.
        /// </summary>
        public VBarSparklineFunction()
            : base("VBARSPARKLINE", true)
        {
        }

        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            // Only the fourth argument is renamed. For example, index 2 or 4 returns whatever name
            // the base gives it.
            if (index == 3)
            {
                return "barWidth";
            }
            else
            {
                return base.GetArgumentName(languagePackage, index, argsCount, overload);
            }
        }

        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            // Japanese and Korean cover indexes 3 to 5. Any other index breaks out of its switch
            // and falls through to the English switch below.
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case 3:
                        return "セルの幅に応じてバーの幅をパーセンテージで表す数値。0から1までの範囲内である必要があります。";
                    case 4:
                        return "軸の最小値（底）。";
                    case 5:
                        return "軸の最大値（上）。";
                    default:
                        break;
                }
            }
            else if (languagePackage == LanguagePackage.Korean){
				switch (index)
				{
					case 3:
						return "셀 너비에 따른 막대 너비의 백분율을 나타내는 숫자입니다. (value > 0 && value <= 1).";
					case 4:
						return "최소 축 값 (하단).";
					case 5:
						return "최대 축 값 (상단).";
					default:
						break;
				}
			}
            else if (languagePackage == LanguagePackage.Chinese && index == 3)
            {
                return "类型为数值，表示相对于单元格宽度的百分比线条宽度，值需大于0且小于等于1.";
            }

            switch (index)
            {
                case 3:
                    return "Number or reference representing the percentage of bar width according to the cell width.  Value should be between 0 and 1.";
                case 4:
                    return "Minimum axis value (bottom).";
                case 5:
                    return "Maximum axis value (top).";
                // Indexes outside 3 to 5 come from the base for every language.
                default:
                    return base.GetArgumentDescription(languagePackage, index);
            }
        }

        public override string GetDescription(LanguagePackage languagePackage)
        {
            // Matches on the Name string rather than comparing LanguagePackage values as above.
            // Korean and Chinese therefore get the base description.
            switch (languagePackage.Name)
            {
                case "Japanese":
                    return "この関数は、垂直バースパークラインを表すために使用されるデータセットを返します。";
                case "English":
                    return "This function returns a data set used for representing a Vbar sparkline";
                default:
                    return base.GetDescription(languagePackage);
            }
        }
    }
}
