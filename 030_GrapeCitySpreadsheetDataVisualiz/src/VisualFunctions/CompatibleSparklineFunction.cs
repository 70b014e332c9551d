/*
 * A sparkline worksheet function and its cell type. Evaluation reads up to five arguments: data,
 * data orientation, date-axis data, date-axis orientation and settings. It turns them into a
 * SparklineData object that holds the values, the optional dates, their min/max and a
 * SparklineSetting, and sets that object as the cell result. Settings come either as a ready
 * SparklineSetting object or as name/value pairs, which ApplyOption applies one at a time. The
 * nested SparklineCellType recognises that result object when painting and exporting. On export it
 * rebuilds a SparklineGroup from the formula's own argument expressions and fills in default
 * colors.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    public abstract partial class CompatibleSparklineFunction : SparklineFunction
    {
        #region Field

        /// <summary>
        /// Sentinel meaning "axis type not given". CreateDefaultSetting starts both axis types at
        /// this value, and LoadSetting later resolves it to Single or Custom depending on whether a
        /// manual bound was supplied.
        /// </summary>
        internal const SparkScale AutoScale = (SparkScale)0xff;

        /// <summary>
        /// These indexes match the positions in the ScaleNames arrays, and PARSE_SCALE casts a
        /// found position straight to SparkScale. The last two equal the argument positions read by
        /// EvaluateCellValue and LoadSetting.
        /// </summary>
        internal const int SingleScaleIndex = 0;
        internal const int GroupScaleIndex = 1;
        internal const int CustomScaleIndex = 2;
        internal const int DateAxisOrientationIndex = 3;
        internal const int SettingArgumentIndex = 4;

        /// <summary>
        /// Parallel name lists for the axis types. The order of every array must follow
        /// SingleScaleIndex, GroupScaleIndex and CustomScaleIndex, because PARSE_SCALE turns the
        /// position into the enum value.
        /// </summary>
        internal static string[] ScaleNames;
        internal static string[] ScaleNamesJapanese;
        internal static string[] ScaleNamesKorean;
        internal static string[] ScaleNamesChinese;

        /// <summary>
        /// Windows locale identifiers for Japanese, Korean and Chinese (PRC).
        /// </summary>
        internal const int JapaneseLocaleId = 1041;
        private const int KoreanLocaleId = 1042;
        internal const int ChineseLocaleId = 2052;

        /// <summary>
        /// Orientation codes. An orientation argument equal to 1 means horizontal; any other value,
        /// blank included, means vertical.
        /// </summary>
        protected internal const byte VERTICAL = 0;
        protected internal const byte HORIZONTAL = 1;

        /// <summary>
        /// ARGB values used by FIX_DEFAULT_SETTING_COLOR. They are written unchecked because an
        /// alpha byte of FF puts the literal above int.MaxValue.
        /// </summary>
        internal const int DefaultMarkerArgb = unchecked((int)0xFFD00000);
        internal const int DefaultAxisArgb = unchecked((int)0XFF000000);
        internal const int DefaultSeriesArgb = unchecked((int)0xFF376092);
        internal const int DefaultFlagValue = 1;

        #endregion Field

        /// <summary>
        /// Fills the localized name arrays once per type. Each array keeps the single, group,
        /// custom order that PARSE_SCALE depends on.
        /// </summary>
        static CompatibleSparklineFunction()
        {
            ScaleNames = new string[] { "single", "group", "custom" };
            ScaleNamesJapanese = new string[] { "固有", "グループ", "カスタム" };
            ScaleNamesKorean = new string[] { "개인", "그룹", "사용자 지정" };
            ScaleNamesChinese = new string[] { "个别的", "分组", "自定义" };
        }

        /// <summary>
        /// Even argument indexes 0, 2 and 4 (data, date axis and settings) are array parameters,
        /// and odd ones (the two orientations) are scalars. For example, 3 &amp; 1 = 1 gives false.
        /// </summary>
        protected internal sealed override bool IsArrayParameter(int argIndex)
        {
            return (argIndex & 0x1) == 0;
        }

        /// <summary>
        /// Registers the function with the base class as volatile, passing 2 and 5 alongside the
        /// name and the visualizer.
        /// </summary>
        private protected CompatibleSparklineFunction(string name, IFunctionVisualizer visual)
                : base(name, 2, 5, FunctionAttributes.Volatile, visual, false)
        {
        }

        /// <summary>
        /// Builds the cell result. It reads the orientations, loads settings, collects the dates
        /// (trimmed to one line), collects the values, aligns the two arrays, blanks values whose
        /// dates are invalid, and wraps everything in a SparklineData. If no values can be
        /// collected, it returns without setting the result.
        /// </summary>
        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            var ec = arguments.EvaluationContext;
            var workbook = GetWorkbook(ec);
            SparklineSetting setting = null;

            // Only a number that casts to exactly 1 makes the data horizontal. A blank or any
            // other number leaves it at 0, which is vertical.
            byte orientation = 0;
            var argValue = arguments[1];
            if (argValue.ValueType != ValueType.Empty)
            {
                if (ec.CastToInt(argValue.GetNumber(ec, true)) == 1)
                    orientation = 1;
            }

            // The same rule applies to the date-axis orientation in argument 3.
            byte orientation2 = 0;
            argValue = arguments[3];
            if (argValue.ValueType != ValueType.Empty)
            {
                if (ec.CastToInt(argValue.GetNumber(ec, true)) == 1)
                    orientation2 = 1;
            }

            // Settings are loaded only when a workbook is reachable from the evaluation context;
            // otherwise setting stays null.
            if (workbook != null)
                setting = LoadSetting(workbook, arguments, setting);

            // Blank data cells become 0 only when the settings ask for DisplayBlanksAs.Zero.
            // Otherwise they become NaN, which leaves a gap.
            double nullEmptyResult = (setting != null && (setting.DisplayBlanksAs == DisplayBlanksAs.Zero)) ? 0 : double.NaN;
            // True when there are no settings or when DisplayHidden is off. It is passed to both
            // CollectNumbers calls.
            bool displayedHidden = setting == null || !setting.DisplayHidden;

            double[] dates = null;
            // When a date-axis argument is present, it is first cut down to a single line that
            // follows the date orientation.
            argValue = arguments[2];
            if (argValue.ValueType != ValueType.Empty)
            {
                #region [For dimension - Column, Row]

                // For a vertical date axis only the first column is kept. For example, B2:D10
                // becomes B2:B10, and a 5x3 array becomes 5x1 using column 0.
                if (orientation2 == 0)
                {
                    if (argValue.GetColumnCount(ec) > 1)
                    {
                        switch (argValue.ValueType)
                        {
                            // Arrays are copied into a new one-column array, because the argument
                            // value itself is replaced.
                            case ValueType.Array:
                                {
                                    var array = argValue.GetValuesArray();
                                    int cnt = array.RowCount;

                                    var newArray = argValue.CreateValuesArray(cnt, 1);
                                    for (int i = 0; i < cnt; i++)
                                        newArray[i, 0].SetValue(array[i, 0], false);

                                    argValue.SetValue(newArray);
                                }
                                break;
                            // References keep their rows but set the end column to the start
                            // column. Only the first area, index 0, of a reference list is used.
                            case ValueType.Reference:
                            case ValueType.ReferenceList:
                                {
                                    var r = argValue.GetReference(ec, 0);
                                    argValue.SetReference(ec, new RangeReference(r.Row, r.Column, r.Row2, r.Column), argValue.GetReferenceSource(ec));
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // For a horizontal date axis only the first row is kept. For example, B2:F4
                    // becomes B2:F2.
                    if (argValue.GetRowCount(ec) > 1)
                    {
                        switch (argValue.ValueType)
                        {
                            case ValueType.Array:
                                {
                                    var array = argValue.GetValuesArray();
                                    int cnt = array.ColumnCount;

                                    var newArray = argValue.CreateValuesArray(1, cnt);
                                    for (int i = 0; i < cnt; i++)
                                        newArray[0, i].SetValue(array[0, i], false);

                                    argValue.SetValue(newArray);
                                }
                                break;
                            case ValueType.Reference:
                            case ValueType.ReferenceList:
                                {
                                    var r = argValue.GetReference(ec, 0);
                                    argValue.SetReference(ec, new RangeReference(r.Row, r.Column, r.Row, r.Column2), argValue.GetReferenceSource(ec));
                                }
                                break;
                        }
                    }
                }

                #endregion

                // Blank date cells become NaN rather than 0, whatever the blank setting says, so
                // they later blank their values.
                dates = CollectNumbers(arguments, 2, double.NaN, displayedHidden);

                // Providing dates always turns on the date axis, so a default setting is created
                // when none was loaded.
                if (setting == null)
                    setting = CreateDefaultSetting();

                setting.IsDateAxis = true;
            }

            // Collects the sparkline values from argument 0, turning blanks into nullEmptyResult.
            var ys = CollectNumbers(arguments, 0, nullEmptyResult, displayedHidden);
            if (ys == null)
            {
                return;
            }

            // DataMin and DataMax come from every collected value, before the date checks below
            // replace some values with NaN.
            double ymin, ymax;
            CalcHelper.MinMax(ys, out ymin, out ymax);

            double datemin = double.NaN, datemax = double.NaN;
            // Values and dates are paired by position, so both arrays must end up the same length.
            if (dates != null)
            {
                var len = dates.Length;
                // More values than dates: the extra values are dropped. With 5 dates and 8 values,
                // ys is cut to 5.
                if (len < ys.Length)
                {
                    Array.Resize<double>(ref ys, len);
                }
                else
                {
                    // At least as many dates as values: the dates are cut to the value count. With
                    // 10 dates and 8 values, only the first 8 dates are kept.
                    len = ys.Length;

                    var dates2 = new double[len];
                    for (int i = 0; i < len; i++)
                        dates2[i] = double.NaN;

                    Array.Copy(dates, dates2, len);
                    dates = dates2;
                }

                // The serial numbers of DateTime.MinValue and MaxValue, under the workbook's 1904
                // and Excel-compatibility date rules. They bound what counts as a valid date.
                double minnum = CalcHelper.ToNumber(DateTime.MinValue, ec.Date1904, ec.ExcelDateTimeCompatible);
                double maxnum = CalcHelper.ToNumber(DateTime.MaxValue, ec.Date1904, ec.ExcelDateTimeCompatible);


                // A value whose date is blank, NaN or outside the DateTime range is turned into
                // NaN, so it is not plotted.
                for (int i = 0; i < len; i++)
                {
                    if (double.IsNaN(dates[i]) || dates[i] < minnum || dates[i] > maxnum)
                        ys[i] = double.NaN;
                }

                // The date min and max include the invalid dates, because only the values were
                // blanked.
                CalcHelper.MinMax(dates, out datemin, out datemax);
            }

            // The orientation flags are stored as "is vertical", so 0 becomes true.
            var info = new SparklineData(ys, dates, orientation == 0, orientation2 == 0)
            {
                DataMin = ymin,
                DataMax = ymax,

                DateAxisMin = datemin,
                DateAxisMax = datemax,

                Setting = setting
            };

            // Sorting also runs when a supplied setting object already has IsDateAxis set.
            // SortByDateAxis does nothing when there are no dates.
            if (setting != null && setting.IsDateAxis)
            {
                info.SortByDateAxis();
            }

            // The whole SparklineData is returned as an object value. The cell type and Export
            // read it back with GetObject.
            result.SetValue(info, true);
        }

        /// <summary>
        /// ManualMax and ManualMin start as NaN and both axis types start as AutoScale. That is how
        /// LoadSetting later tells given bounds and axis types from missing ones.
        /// </summary>
        internal static SparklineSetting CreateDefaultSetting()
        {
            return new SparklineSetting()
            {
                DisplayBlanksAs = DisplayBlanksAs.NotPlotted,
                MaxAxisType = AutoScale,
                MinAxisType = AutoScale,

                ManualMax = double.NaN,
                ManualMin = double.NaN,
            };
        }

        /// <summary>
        /// Reads argument 4 into a SparklineSetting. It may be a setting object, a cell holding
        /// one, a range of name/value cells, or a two-column array of pairs. Afterwards it resolves
        /// any unset axis bounds. It returns null when no settings were recognised.
        /// </summary>
        private SparklineSetting LoadSetting(IWorkbook workbook, IArguments arguments, SparklineSetting setting)
        {
            var ec = arguments.EvaluationContext;

            CellValue range = default(CellValue);
            CellValue argValue = default(CellValue);

            // Pairs are applied in order, so a later pair for the same option overwrites an
            // earlier one.
            IValue arg = arguments[4];
            switch (arg.ValueType)
            {
                // A non-SparklineSetting object gives null, which means no settings.
                case ValueType.Object:
                    setting = (arg as IReadonlyPrimitiveValue).GetObject(ec, true) as SparklineSetting;
                    break;

                // Multi-cell references are read pair by pair through the reference source. The
                // two CellValue buffers are reused for every pair.
                case ValueType.Reference:
                case ValueType.ReferenceList:
                    {
                        var rr = arg.GetAccessibleReference(ec, 0);
                        // A single cell is expected to hold a setting object, in the same way as
                        // the Object case.
                        if (rr.IsOneCell())
                        {
                            setting = arg.GetPrimitiveValue(ec).GetObject(ec, true) as SparklineSetting;
                            break;
                        }

                        var src = arg.GetReferenceSource(ec);

                        int row = rr.Row, col = rr.Column;
                        int row2 = rr.Row2, col2 = rr.Column2;

                        // Pairs run across columns when there is a single column, or when there
                        // are exactly two rows and the width is not exactly two columns. For
                        // example, A1:C2 gives the pairs A1/A2, B1/B2 and C1/C2. A single column
                        // such as A1:A5 gives one pair, A1/A5.
                        if ((row + 1 == row2 && col + 1 != col2) || col == col2)
                        {
                            if (row == row2) break;

                            if (setting == null)
                                setting = CreateDefaultSetting();
                            // For each column, the cell in the first row is the option name and
                            // the cell in the last row is its value.
                            for (int c = col, len = col2; c <= len; c++)
                            {
                                src.GetValue(ec, row, c, ref range);
                                src.GetValue(ec, row2, c, ref argValue);

                                ApplyOption(workbook, setting, ref range, ref argValue);
                            }
                        }
                        else
                        {
                            // All other shapes run down the rows, with names in the first column
                            // and values in the next one. For example, A1:B2 gives A1/B1 and
                            // A2/B2.
                            if (setting == null)
                                setting = CreateDefaultSetting();
                            // Columns beyond the second are ignored, because col2 is reset to the
                            // column after the first.
                            col2 = col + 1;

                            for (int r = row, len = row2; r <= len; r++)
                            {
                                src.GetValue(ec, r, col, ref range);
                                src.GetValue(ec, r, col2, ref argValue);

                                ApplyOption(workbook, setting, ref range, ref argValue);
                            }
                        }
                    }
                    break;

                // Arrays are used only when they have exactly two columns, where each row holds a
                // name and a value. Any other width leaves setting unchanged.
                case ValueType.Array:
                    {
                        var array = arg.GetValuesArray();
                        int cnt = array.ColumnCount;
                        // A two-column array is read row by row, taking column 0 as the name and
                        // column 1 as the value.
                        if (cnt == 2)
                        {
                            if (setting == null)
                                setting = CreateDefaultSetting();
                            for (int i = 0, len = array.RowCount; i < len; i++)
                            {
                                (array[i, 0] as IReadonlyPrimitiveValue).GetValue(ec, ref range, false);
                                (array[i, 1] as IReadonlyPrimitiveValue).GetValue(ec, ref argValue, false);

                                ApplyOption(workbook, setting, ref range, ref argValue);
                            }
                        }
                    }
                    break;
            }

            // Resolves unset bounds for every source, setting objects included. A missing bound
            // becomes 0 with Single scaling. A given bound with no axis type becomes Custom. For
            // example, mmax=10 alone gives MaxAxisType Custom with ManualMax 10. An axis type that
            // was set explicitly is kept.
            if (setting != null)
            {
                if (double.IsNaN(setting.ManualMax))
                {
                    setting.ManualMax = 0;
                    if (setting.MaxAxisType == AutoScale)
                        setting.MaxAxisType = SparkScale.Single;
                }
                else if (setting.MaxAxisType == AutoScale)
                    setting.MaxAxisType = SparkScale.Custom;

                if (double.IsNaN(setting.ManualMin))
                {
                    setting.ManualMin = 0;
                    if (setting.MinAxisType == AutoScale)
                        setting.MinAxisType = SparkScale.Single;
                }
                else if (setting.MinAxisType == AutoScale)
                    setting.MinAxisType = SparkScale.Custom;
            }

            return setting;
        }

        /// <summary>
        /// Each non-English language returns its text for indexes 0 to 4. Any other index falls
        /// through to the English switch, and from there to an empty string.
        /// </summary>
        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case 0:
                        return "スパークラインデータを表すセル範囲の参照。";
                    case 1:
                        return "スパークラインのデータの方向を表す数値。\n「0」は垂直方向\n「1」は水平方向を表します。";
                    case 2:
                        return "スパークラインの日付軸のデータを表すセル範囲の参照。";
                    case 3:
                        return "スパークラインの日付軸の方向を表す数値。\n「0」は垂直方向\n「1」は水平方向を表します。";
                    case 4:
                        return "書式を使用した文字列。次に、例を示します。";
                }
            }
            else if (languagePackage == LanguagePackage.Korean)
            {
                switch (index)
                {
                    case 0:
                        return "스파크라인 데이터를 나타내는 범위 참조입니다.";
                    case 1:
                        return "스파크라인 데이터 방향을 나타내는 숫자입니다. 다음 중 하나입니다.\nvertical - 0\nhorizontal - 1";
                    case 2:
                        return "스파크라인 날짜 축 데이터를 나타내는 범위 참조입니다.";
                    case 3:
                        return "스파크라인 날짜 축 방향을 나타내는 숫자입니다. 다음 중 하나입니다.\nvertical - 0\nhorizontal - 1";
                    case 4:
                        return "설정 배열로, 각 항목은 GrapeCity.Spreadsheet.SparklineSetting 동일한 정의를 나타냅니다.";
                }
            }
            else if (languagePackage == LanguagePackage.Chinese)
            {
                switch (index)
                {
                    case 0:
                        return "类型为引用，表示迷你图的所有数据。";
                    case 1:
                        return "类型为数字或者引用，表示箱线迷你图的样式。样式可以示下面其中之一：\n0: （默认值）传统的样式 - 胡须值用线表示，异常值用圆圈表示。\n1: Neo样式 - 胡须值用矩形表示，异常值用线表示。";
                    case 2:
                        return "类型为引用，表示迷你图的时间轴数据。";
                    case 3:
                        return "类型为数字或者引用，表示箱线迷你图的样式。样式可以示下面其中之一：\n0: n传统的样式 - 胡须值用线表示，异常值用圆圈表示。\n1: Neo样式 - 胡须值用矩形表示，异常值用线表示。";
                    case 4:
                        return "（类型为JSON格式的字符串；内容保持与 GrapeCity.Spreadsheet.SparklineSetting.";
                }
            }
            
            // Indexes 0 to 4 follow the argument order of the function: data, data orientation,
            // date-axis data, date-axis orientation and settings.
            switch (index)
            {
                case 0:
                    return "A range reference that represents sparkline data.";
                case 1:
                    return "A number that represents the sparkline data orientation:\n0 is vertical\n1 is horizontal.";
                case 2:
                    return "A range reference that represents sparkline date axis data. ";
                case 3:
                    return "A number represents sparkline date axis orientation:\n0 is vertical\n1 is horizontal";
                case 4:
                    return "An array of settings. Each item represents same definition as GrapeCity.Spreadsheet.SparklineSetting.";
            }

            return string.Empty;
        }

        /// <summary>
        /// Languages other than the three checked here get the English text.
        /// </summary>
        public override string GetDescription(LanguagePackage languagePackage)
        {
            if (languagePackage == LanguagePackage.Japanese)
                return "縦棒スパークラインを表示する為のデータセットを返します。";

            if (languagePackage == LanguagePackage.Korean)
                return "이 함수는 계단식 배열 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";

            if (languagePackage == LanguagePackage.Chinese)
                return "此函数返回一个用于描绘柱形迷你图的数据集。";

            return "This function returns a data set used for representing a column sparkline.";
        }

        /// <summary>
        /// Converts a cell value through its scheme color to an ARGB color using the workbook's
        /// color manager. A default scheme color gives Color.Empty.
        /// </summary>
        private static Color ConvertColor(IWorkbook workbook, ref CellValue argValue)
        {
            var color = CellValueToSchemeColor(ref argValue);
            return color.IsDefault() ? Color.Empty : workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, color);
        }

        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                    return "data";
                case 1:
                    return "dataOrientation";
                case 2:
                    return "dateAxisData";
                case 3:
                    return "dateAxisOrientation";
                case 4:
                    return "setting";
            }

            return string.Empty;
        }

        /// <summary>
        /// Both ranges are references and both orientations are numbers. Index 4, and any other
        /// index, is reported as an array.
        /// </summary>
        public override ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                    return ValueType.Reference;
                case 2:
                    return ValueType.Reference;
                case 1:
                case 3:
                    return ValueType.Number;
                default:
                    return ValueType.Array;
            }
        }

        /// <summary>
        /// The axis type a text names: "single", "group" or "custom" or their Japanese, Korean or Chinese names (case ignored),
        /// by their place in the name lists.
        /// </summary>
        private static bool PARSE_SCALE(string text, out SparkScale scale)
        {
            // Each list is searched in turn with an ordinal, case-insensitive comparison. A text
            // that matches none of them returns false with scale set to Single.
            foreach (string[] names in new[] { ScaleNames, ScaleNamesJapanese, ScaleNamesKorean, ScaleNamesChinese })
            {
                int index = Array.FindIndex(names, name => string.Equals(name, text, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                {
                    scale = (SparkScale)index;
                    return true;
                }
            }
            scale = SparkScale.Single;
            return false;
        }

        /// <summary>
        /// Applies one name/value pair to the setting. Only string names are handled, and they are
        /// matched in lower case, so "SC" and "seriescolor" both set the series color. Unknown
        /// names and non-string names are ignored.
        /// </summary>
        internal static void ApplyOption(IWorkbook workbook, SparklineSetting setting, ref CellValue range, ref CellValue argValue)
        {
            var context = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            if (range.Type2 == ValueType.String)
            {
                // Most options have a long name and a short alias that share one case.
                switch (range.Text.ToLowerInvariant())
                {
                    case "axiscolor":
                    case "ac":
                        {
                            // A value that does not give a color leaves the earlier color in
                            // place.
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.AxisColor = color;
                        }
                        break;

                    case "firstmarkercolor":
                    case "fmc":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.FirstColor = color;
                        }
                        break;

                    case "hmc":
                    case "highmarkercolor":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.HighColor = color;
                        }
                        break;

                    case "lastmarkercolor":
                    case "lastmc":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.LastColor = color;
                        }
                        break;

                    case "lowmarkercolor":
                    case "lowmc":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.LowColor = color;
                        }
                        break;

                    case "mc":
                    case "markerscolor":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.MarkersColor = color;
                        }
                        break;

                    case "nc":
                    case "negativecolor":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.NegativeColor = color;
                        }
                        break;

                    case "sc":
                    case "seriescolor":
                        {
                            var color = CellValueToColor(ref argValue);
                            if (color.IsEmpty()) break;
                            setting.SeriesColor = color;
                        }
                        break;

                    // Unlike the other options, this one always writes. A non-string or
                    // unrecognised value sets NotPlotted instead of keeping the previous choice.
                    case "displayblanksas":
                    case "displayemptycellsas":
                    case "deca":
                        DisplayBlanksAs blanks;
                        // The enum name is parsed ignoring case.
                        if (argValue.Type2 == ValueType.String && Enum.TryParse<DisplayBlanksAs>(argValue.Text, true, out blanks))
                            setting.DisplayBlanksAs = blanks;
                        else setting.DisplayBlanksAs = DisplayBlanksAs.NotPlotted;
                        break;

                    // For the true/false options, a blank value keeps the current setting.
                    // Anything else is converted with GetLogical in the workbook's evaluation
                    // context.
                    case "rtl":
                    case "righttoleft":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.RightToLeft = argValue.GetLogical(context);
                        break;

                    case "dh":
                    case "displayhidden":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.DisplayHidden = argValue.GetLogical(context);
                        break;

                    case "dxa":
                    case "displayxaxis":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.DisplayXAxis = argValue.GetLogical(context);
                        break;

                    case "showfirst":
                    case "sf":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ShowFirst = argValue.GetLogical(context);
                        break;

                    case "sh":
                    case "showhigh":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ShowHigh = argValue.GetLogical(context);
                        break;

                    case "slast":
                    case "showlast":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ShowLast = argValue.GetLogical(context);
                        break;

                    case "slow":
                    case "showlow":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ShowLow = argValue.GetLogical(context);
                        break;

                    case "sn":
                    case "shownegative":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ShowNegative = argValue.GetLogical(context);
                        break;

                    case "sm":
                    case "showmarkers":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ShowMarkers = argValue.GetLogical(context);
                        break;

                    // Manual bounds set here are later resolved in LoadSetting, which also turns
                    // the axis type to Custom if none was given.
                    case "manualmax":
                    case "mmax":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ManualMax = argValue.GetNumber(context);
                        break;

                    case "manualmin":
                    case "mmin":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.ManualMin = argValue.GetNumber(context);
                        break;

                    // The axis type is set only when PARSE_SCALE recognises the text; otherwise
                    // the current type is kept. The scale variable declared here is also used by
                    // the minaxistype case, which shares the switch block's scope.
                    case "maxat":
                    case "maxaxistype":
                        SparkScale scale;
                        if (PARSE_SCALE(argValue.Text, out scale) == false) break;
                        setting.MaxAxisType = scale;
                        break;

                    case "minat":
                    case "minaxistype":
                        if (PARSE_SCALE(argValue.Text, out scale) == false) break;
                        setting.MinAxisType = scale;
                        break;

                    case "lw":
                    case "lineweight":
                        if (argValue.Type2 == ValueType.Empty) break;
                        setting.LineWeight = argValue.GetNumber(context);
                        break;
                }
            }
        }
        /// <summary>
        /// Returns Both for the data and date-axis arguments, indexes 0 and 2, but only when the
        /// call has at least three arguments. Every other case returns None.
        /// </summary>
        protected internal override VisibilityDependent GetVisibilityDependent(int argIndex, int argumentCount)
        {
            return (argIndex == 0 || argIndex == 2) && argumentCount >= 3
                ? VisibilityDependent.Both
                : VisibilityDependent.None;
        }

        #region SparklineData

        /// <summary>
        /// Evaluation result. The base array holds the y values. The hiding Values property below
        /// holds the dates, so inside this class base.Values means the values and Values means the
        /// dates.
        /// </summary>
        internal sealed class SparklineData : ArrayValue<double>
        {
            /// <summary>
            /// The dates may be null when no date-axis argument was given.
            /// </summary>
            public SparklineData(double[] ys, double[] dates, bool vertical, bool date_axis_vertical) : base(ys)
            {
                this.Values = dates;
                this.IsVertical = vertical;
                this.IsDateAxisVertical = date_axis_vertical;
            }

            /// <summary>
            /// Hides the base Values property. Code typed as the base class sees the y values, and
            /// code typed as SparklineData sees the dates.
            /// </summary>
            public new double[] Values { get; private set; }

            public bool IsVertical { get; private set; }
            public bool IsDateAxisVertical { get; private set; }

            public SparklineSetting Setting { get; internal set; }

            public double DataMin { get; set; }
            public double DataMax { get; set; }

            public double DateAxisMin { get; set; }
            public double DateAxisMax { get; set; }

            /// <summary>
            /// Reorders the values and the dates together so each value keeps its date.
            /// </summary>
            internal void SortByDateAxis()
            {
                var dates = Values;
                if (dates != null)
                {
                    int len = dates.Length;

                    var new_vals = new double[len];
                    var indices = new int[len];
                    for (int i = 0; i < len; i++)
                        indices[i] = i;

                    // After this call, indices[i] is taken as the source position of the i-th
                    // entry of both rebuilt arrays.
                    ArrayHelper.Sort(indices, dates);

                    // For an ascending sort, dates [3,1,2] with values [a,b,c] give indices
                    // [1,2,0]. The values become [b,c,a] and the dates become [1,2,3].
                    for (int i = 0; i < len; i++)
                        new_vals[i] = base.Values[indices[i]];

                    base.Values = new_vals;

                    new_vals = new double[len];
                    for (int i = 0; i < len; i++)
                        new_vals[i] = dates[indices[i]];

                    Values = new_vals;
                }
            }
        }

        #endregion

        #region SparklineCellType

        /// <summary>
        /// Cell type for sparkline results. It draws SparklineData through PaintSparkline and
        /// exports it as a SparklineGroup.
        /// </summary>
        internal abstract class SparklineCellType : SparklineFunction.SparklineImageExporter
        {
            public override bool IsBackgroundSupported => false;

            #region [EVENT] PaintCell

            /// <summary>
            /// The cell's own value is shown unless it carries a SparklineData object. A plain
            /// value is shown unless it is a double.
            /// </summary>
            public override bool IsShowCell(object value)
            {
                VisualizationData param = value as VisualizationData;
                if (param != null)
                    return param.Value.ValueType != ValueType.Object || (param.Value as IReadonlyPrimitiveValue).GetObject(null, true) is SparklineData == false;

                return (value is double) == false;
            }

            /// <summary>
            /// Draws only when the value wraps a SparklineData and the rectangle has a positive
            /// size.
            /// </summary>
            protected sealed override void PaintCell(IPaintingContext context, Rectangle rect, object value, ref StyleFormat style)
            {
                VisualizationData param = value as VisualizationData;
                if (param == null) return;

                var argValue = param.Value;
                if (argValue.ValueType != ValueType.Object) return;

                SparklineData data = (argValue as IReadonlyPrimitiveValue).GetObject(null, true) as SparklineData;
                if (data == null) return;

                if (rect.Width <= 0 || rect.Height <= 0) return;

                // The graphics state is saved and clipped to the cell, then restored after
                // drawing, so the clip and any drawing changes do not carry over to later cells.
                var g = context.Graphics;
                var state = g.Save();
                g.SetClip(rect, CombineMode.Intersect);

                PaintSparkline(context, rect, data, ref style);

                g.Restore(state);
            }

            /// <summary>
            /// Does nothing here. Derived cell types put their drawing in this method.
            /// </summary>
            private protected virtual void PaintSparkline(IPaintingContext context, Rectangle rect, SparklineData data, ref StyleFormat style)
            {
            }

            #endregion

            #region [EVENT] Export

            /// <summary>
            /// Evaluates argument argIndex of the cell formula and returns 1 only when it truncates
            /// to exactly 1; for example, 1.7 gives 1. A missing argument, a blank, NaN or infinity
            /// gives 0, which is vertical.
            /// </summary>
            private int FUNCTION_EVALUATE(Worksheet worksheet, int row, int column, Expression calc_expression, int argIndex)
            {
                if (argIndex < calc_expression.NodeCount)
                {
                    worksheet.Evaluate(row, column, calc_expression.GetNode(argIndex), out var argValue, true);
                    if (argValue.ValueType != ValueType.Empty)
                    {
                        var context = worksheet.WorkbookSet.CalculationEngine.EvaluationContext;
                        var val = argValue.GetNumber(context, false);
                        if (!CoreRT.IsInfinityOrNaN(val) && ((int)(val) == 1))
                            return 1;
                    }
                }

                return 0;
            }

            /// <summary>
            /// Turns the cell into a SparklineGroup for export. It returns false when sparklines
            /// are suppressed, when the value is not SparklineData, or when no data address can be
            /// built. Otherwise it returns true and sets or resets result.
            /// </summary>
            public override bool Export(ExportContext context, int row, int col, object value,
                Expression calc_expression, int idx_area, IPrimitiveValue result)
            {
                if ((context.Options & ExportOptions.PreventSparkline) != 0) return false;

                VisualizationData data = value as VisualizationData;
                if (data == null) return false;

                var v = data.Value;
                if (v.ValueType != ValueType.Object) return false;

                var info = (v as IReadonlyPrimitiveValue).GetObject(null, true) as SparklineData;
                if (info == null) return false;

                var worksheet = context.Worksheet as Worksheet;

                // A cell that already has a sparkline is counted as handled without building a
                // second one.
                Sparkline sparkline = ((CellMatrix<Sparkline>)worksheet.Sparklines)[row, col];
                if (sparkline != null)
                {
                    result.Reset();
                    return true;
                }

                // Node 0 is the data argument, and node 1 decides how it is trimmed.
                var range_src = calc_expression.GetNode(0);
                int area = FUNCTION_EVALUATE(worksheet, row, col, calc_expression, argIndex: 1);

                string address = GET_ARGUMENT_STRING(worksheet, row, col, range_src, area);
                if (string.IsNullOrEmpty(address)) return false;

                // The evaluated settings are reused, with defaults when evaluation produced none.
                SparklineSetting setting = info.Setting ?? CreateDefaultSetting();
                SparklineGroup group = new SparklineGroup(worksheet, setting);
                group.AddSparkline(row, col, address, false, true);

                if (group.Count > 0)
                {
                    // The date range is added only when the formula has a third argument. Its
                    // orientation comes from the fourth.
                    if (2 < calc_expression.NodeCount)
                    {
                        range_src = calc_expression.GetNode(2);
                        if (range_src != null)
                        {
                            area = FUNCTION_EVALUATE(worksheet, row, col, calc_expression, argIndex: 3);
                            address = GET_ARGUMENT_STRING(worksheet, row, col, range_src, area);

                            // The date axis is turned on only when the group accepted a date
                            // range.
                            group.ModifyDateRange(address);
                            ((SparklineSetting)group).IsDateAxis = group.DateRange != null;
                        }
                    }

                    // Colors left undefined in the settings get the default ARGB values before the
                    // group is returned.
                    FIX_DEFAULT_SETTING_COLOR(group);
                    result.SetValue(group, true);
                }
                else
                {
                    // When the group ended up empty, the result is cleared, but true is still
                    // returned.
                    result.Reset();
                }

                return true;
            }
            #endregion

            #region [GetArgumentString]

            /// <summary>
            /// Returns the formula text of the first row or column of an argument range, relative
            /// to the cell at row and col.
            /// </summary>
            private string GET_ARGUMENT_STRING(Worksheet sheet, int row, int col, Expression src, int area)
            {
                bool is_column_dim = area == HORIZONTAL;

                // This follows Excel's INDEX rule, where 0 for the row or column selects the whole
                // column or row. Horizontal uses (1, 0), so a horizontal B2:F4 gives B2:F2.
                // Vertical uses (0, 1), so a vertical B2:D10 gives B2:B10.
                var reference = sheet.WorkbookSet.WorksheetFunction.Index(src, is_column_dim ? 1 : 0, is_column_dim ? 0 : 1, null, sheet, row, col);
                var range_gen = sheet.UnparseFormula(
                    WorksheetFunction.CreateExpression(reference), row, col, true);

                return range_gen;
            }

            /// <summary>
            /// The axis and series colors get their own defaults. High, low, first, last, marker
            /// and negative colors all share the marker default. Colors already defined are left
            /// unchanged.
            /// </summary>
            private void FIX_DEFAULT_SETTING_COLOR(SparklineSetting setting)
            {
                if (setting.AxisColor.IsNoDefinedColor()) setting.AxisColor = Color.FromArgb(DefaultAxisArgb);
                if (setting.SeriesColor.IsNoDefinedColor()) setting.SeriesColor = Color.FromArgb(DefaultSeriesArgb);
                if (setting.MarkersColor.IsNoDefinedColor()) setting.MarkersColor = Color.FromArgb(DefaultMarkerArgb);
                if (setting.HighColor.IsNoDefinedColor()) setting.HighColor = Color.FromArgb(DefaultMarkerArgb);
                if (setting.LowColor.IsNoDefinedColor()) setting.LowColor = Color.FromArgb(DefaultMarkerArgb);
                if (setting.FirstColor.IsNoDefinedColor()) setting.FirstColor = Color.FromArgb(DefaultMarkerArgb);
                if (setting.LastColor.IsNoDefinedColor()) setting.LastColor = Color.FromArgb(DefaultMarkerArgb);
                if (setting.NegativeColor.IsNoDefinedColor()) setting.NegativeColor = Color.FromArgb(DefaultMarkerArgb);
            }
            #endregion
        }
        #endregion
    }
}
