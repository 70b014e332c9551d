/*
 * Builds and paints a calendar-style heat map of daily numbers for one month or one whole year.
 * The worksheet function reads a year, a month and a two-column range of dates and numbers, and
 * collects one value per day into an array; days with no data are left as NaN. It also reads
 * either four color arguments or one color range, and packs everything into a MonthSparklineData
 * result. The shared MonthSparklineCellType then draws that result as a grid with seven weekday
 * rows and one column per week. In the cell, each day is colored by where its value falls between
 * the minimum and maximum, or by its matching entry in the color range.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using Brush = GrapeCity.Drawing.Brush;
using CalcFunction = GrapeCity.CalcEngine.Function;
using Color = GrapeCity.Spreadsheet.Color;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
   /// <summary>
   /// Represents a custom visual function for painting a month sparkline in a cell.
   /// </summary>
   [AutoLoad(true)]
   public class MonthSparklineFunction : SparklineFunction
   {
      /// <summary>
      /// Argument positions, plus slot positions inside MonthSparklineData.ColorRange. The
      /// ColorSlot values double as offsets from LayoutEmptyColor for the four color arguments, so
      /// argument 3 is the empty color and argument 6 is the end color.
      /// </summary>
      protected internal const int ARG_YEAR = 0;
      internal const int ArgMonth = 1;
      internal const int LayoutYear = 0;
      internal const int LayoutMonth = 1;
      internal const int LayoutDataRange = 2;
      internal const int LayoutEmptyColor = 3;
      internal const int ColorSlotEmpty = 0;
      internal const int ColorSlotStart = 1;
      internal const int ColorSlotMiddle = 2;
      internal const int ColorSlotEnd = 3;
      /// <summary>
      /// ARGB value used when a day brush has no scheme color, and for empty days when no empty
      /// brush was given.
      /// </summary>
      internal const int DefaultColorArgb = unchecked((int)0xFFD3D3D3);
      internal const int FixedArgCount = 2;

      /// <summary>
      /// Public form: MONTHSPARKLINE, taking 4 to 7 arguments.
      /// </summary>
      public MonthSparklineFunction()
         : this("MONTHSPARKLINE", 4, 7)
      {
      }

      /// <summary>
      /// Lets derived functions supply their own name and argument limits while sharing the
      /// evaluation and painting below.
      /// </summary>
      private protected MonthSparklineFunction(string name, int minArgs, int maxArgs)
         : base(name, minArgs, maxArgs, FunctionAttributes.CanCalculateCellValue | FunctionAttributes.HasForeignReferences, MonthSparklineCellType.Instance, false)
      {
      }

      /// <summary>
      /// Overload 0 takes four separate color arguments after the data range. Overload 1 takes a
      /// single color range instead.
      /// </summary>
      public override int Overloads { get { return 2; } }

      #region GetArgumentCount

      public override int GetArgumentCount(int argsCount, int overload, out bool limited)
      {
         // The color-range overload always has exactly four arguments: year, month, data range and
         // color range.
         if (overload == 1)
         {
            limited = true;
            return 4;
         }
         return base.GetArgumentCount(argsCount, overload, out limited);
      }

      #endregion GetArgumentCount

      /// <summary>
      /// Position of the data range argument. A derived class that moves it to 1 makes the month
      /// argument absent, and evaluation then treats the result as a full year.
      /// </summary>
      private protected virtual int DataRangeIndex => 2;

      #region EvaluateCellValue

      /// <summary>
      /// Normalizes year and month, gathers per-day values through getValues, and then picks the
      /// color mode from the argument count. With exactly DataRangeIndex + 2 arguments, the last
      /// one is a color source. Otherwise four color arguments follow the data range. Out-of-range
      /// years and non-range data both yield #VALUE!.
      /// </summary>
      protected override void EvaluateCellValue(IArguments arguments, IValue result)
      {
         var ec = arguments.EvaluationContext;
         int argsCount = arguments.Count;
         int ac = DataRangeIndex;

         var argv = arguments[ARG_YEAR];
         var year = ec.CastToInt(argv.GetNumber(ec));

         int month;
         if (ac > ArgMonth)
         {
            argv = arguments[ArgMonth];
            month = ec.CastToInt(argv.GetNumber(ec));
            if (month < 1)
            {
               // Months below 1 roll back into earlier years. For month 0: 12 - 0 = 12, year -= 1,
               // month = 12, so December of the prior year. For month -1: 13, year -= 1, month =
               // 12 - 1 = 11. For month -12: 24, year -= 2, month = 12.
               month = -month + 12;
               year -= month / 12;
               month = 12 - month % 12;
            }
            else if (month > 12)
            {
               // Months above 12 roll forward. For month 13: year += 1 and month = 12 % 12 + 1 =
               // 1. For month 25: year += 2 and month = 1.
               year += (month - 1) / 12;
               month = (month - 1) % 12 + 1;
            }
         }
         else
         {
            // full year
            month = 0;
         }
         // Rejects years outside the range accepted later by the DateTime constructor in painting.
         if ((year < 1) || (year > 9999))
         {
            result.SetValue(CalcError.Value);
            return;
         }

         // values holds one slot per day of the month, or of the year when month is 0. For a
         // reference input, indices gives each day's row offset within the data range, and count
         // is one past the last filled day.
         var values = getValues(arguments, year, month, out var indices, out var count);
         if (values == null)
         {
            result.SetValue(CalcError.Value);
            return;
         }

         Brush gdiEmptyDay;
         Brush gdiMinDay;
         Brush gdiMidDay;
         Brush gdiMaxDay;
         int argStartIndex = ac + 1;

         argv = arguments[argStartIndex];
         // A single trailing argument means the color-range overload. It may be an array, a
         // reference, empty, or one plain value.
         if (argsCount == argStartIndex + 1)
         {
            // has colors range
            int rowCount;
            int colCount;
            Brush[] gdis;

            switch (argv.ValueType)
            {
               case ValueType.Array:
                  var arr = argv.GetValuesArray();
                  colCount = arr.ColumnCount;
                  rowCount = arr.RowCount;
                  // One brush per day up to count. The color for day i comes from the color source
                  // at the same offset j as that day's row in the data range, read row by row
                  // across colCount columns. With a one-column color range, offset 5 maps to row
                  // 5; with two columns, it maps to row 2, column 1. Days with no data row (j <
                  // 0), or offsets beyond the last row, keep a null brush.
                  gdis = new Brush[count];
                  for (int i = 0; i < count; i++)
                  {
                     int j = indices[i];
                     if (j < 0)
                        continue;
                     int row = j / colCount;
                     if (row < rowCount)
                        gdis[i] = ConvertPrimitiveToBrush(ec, arr[row, j % colCount]);
                  }
                  break;

               case ValueType.ReferenceOnWorkbook:
               case ValueType.ReferenceOnWorkbookSet:
                  // Reference source cells are calculated before reading so that formulas in the
                  // color range are up to date.
                  var r = (Reference)argv.GetAccessibleReference(ec);
                  var rc = argv.GetReferenceSource(ec);
                  rc.EnsureCalculated(ec, r.Row, r.Column, r.Row2, r.Column2);
                  colCount = r.ColumnCount;
                  rowCount = r.RowCount;
                  gdis = new Brush[count];
                  for (int i = 0; i < count; i++)
                  {
                     int j = indices[i];
                     if (j < 0)
                        continue;
                     int row = j / colCount;
                     if (row < rowCount)
                     {
                        // result serves as scratch storage for each cell read here. It is
                        // overwritten with the final data object below.
                        rc.GetValue(ec, r.Row + row, r.Column + j % colCount, result);
                        gdis[i] = ToBrush(ec, result);
                     }
                  }
                  break;

               case ValueType.Missing:
               case ValueType.Empty:
                  // With no color source, every brush is null. Painting then falls back to
                  // DefaultColorArgb.
                  gdiMaxDay = null;
                  gdiMidDay = null;
                  gdiMinDay = null;
                  gdiEmptyDay = null;
                  goto paint;

               default:
                  // A single non-range value is taken as the empty-day brush only. The day brushes
                  // stay null.
                  gdiEmptyDay = ToBrush(ec, argv);
                  gdiMaxDay = null;
                  gdiMidDay = null;
                  gdiMinDay = null;
                  goto paint;
            }
            result.SetValue(new MonthSparklineData(year, month, values, gdis), true);
            return;
         }

         // Four-color overload: empty, start (minimum), middle and end (maximum) brushes, in slot
         // order.
         gdiEmptyDay = ToBrush(ec, arguments[argStartIndex]);
         gdiMinDay = ToBrush(ec, arguments[argStartIndex + 1]);
         gdiMidDay = ToBrush(ec, arguments[argStartIndex + 2]);
         gdiMaxDay = ToBrush(ec, arguments[argStartIndex + 3]);
         paint:
         result.SetValue(new MonthSparklineData(year, month, values, gdiEmptyDay, gdiMinDay, gdiMidDay, gdiMaxDay), true);
      }

      #endregion EvaluateCellValue

      #region private

      /// <summary>
      /// Allocates one NaN slot per day (365 or 366 for a full year) and fills in the value from
      /// each data row whose date falls in the target year and month. Column 0 must hold a date, a
      /// number or a time span; numbers are read as serial dates under the workbook's 1904 and
      /// Excel-compatibility settings. Column 1 must hold a number. Rows that fail either test are
      /// skipped, and a later row for the same day overwrites an earlier one. Returns null for any
      /// input that is neither an array nor a reference.
      /// </summary>
      double[] getValues(IArguments arguments, int year, int month, out int[] indices, out int count)
      {
         var values = new double[month == 0
            ? (CalcHelper.IsLeapYear(year, false) ? 366 : 365)
            : CalcHelper.GetDaysInMonth(year, month)];
         indices = new int[values.Length];
         count = 0;
         values.AsSpan().Fill(double.NaN);
         indices.AsSpan().Fill(-1);

         var ec = arguments.EvaluationContext;
         bool date1904 = ec.Date1904;
         bool excelCompatible = ec.ExcelDateTimeCompatible;
         bool fullYear = month == 0;

         var argv = arguments[DataRangeIndex];
         switch (argv.ValueType)
         {
            case ValueType.Array:
               var arr = argv.GetValuesArray();
               // Single-column arrays have no value column, so all days stay NaN. This path leaves
               // count at 0 and every index at -1.
               if (arr.ColumnCount <= 1)
                  return values;
               for (int i = 0, n = arr.RowCount; i < n; i++)
               {
                  var value = arr[i, 0];
                  DateTime d;
                  switch (value.ValueType)
                  {
                     case PrimitiveValueType.Number:
                        d = CalcHelper.ToDate(value.GetNumber(ec), date1904, excelCompatible);
                        break;

                     case PrimitiveValueType.Date:
                        d = value.GetDate(ec);
                        break;

                     case PrimitiveValueType.TimeSpan:
                        d = CalcHelper.ToDate(CalcHelper.ToNumber(value.GetTime(ec)), date1904, excelCompatible);
                        break;

                     default:
                        continue;
                  }
                  if (d.Year != year)
                     continue;
                  if (!fullYear && d.Month != month)
                     continue;
                  value = arr[i, 1];
                  if (value.ValueType != PrimitiveValueType.Number)
                     continue;
                  // The day index is zero-based: the day of the year in full-year mode, otherwise
                  // the day of the month. For example, 1 March in a leap year maps to index 60 for
                  // a full year, or to index 0 for March.
                  values[(fullYear ? d.DayOfYear : d.Day) - 1] = value.GetNumber(ec);
               }
               return values;

            case ValueType.ReferenceOnWorkbook:
            case ValueType.ReferenceOnWorkbookSet:
               var cv = default(CellValue);
               var r = (Reference)argv.GetAccessibleReference(ec);
               int c = r.Column;
               // A single-column reference likewise has no value column. All days stay NaN and
               // count stays 0.
               if (c == r.Column2)
                  return values;
               var rs = argv.GetReferenceSource(ec);
               rs.EnsureCalculated(ec, r.Row, r.Column, r.Row2, r.Column2);
               int maxIndex = -1;
               int row = r.Row;
               for (int i = row, n = r.Row2; i <= n; i++)
               {
                  rs.GetValue(ec, i, c, ref cv);
                  DateTime d;
                  switch (cv.Type2)
                  {
                     case ValueType.Number:
                        d = CalcHelper.ToDate(cv.Number, date1904, excelCompatible);
                        break;

                     case ValueType.Date:
                        d = cv.DateTime;
                        break;

                     case ValueType.TimeSpan:
                        d = CalcHelper.ToDate(CalcHelper.ToNumber(cv.TimeSpan), date1904, excelCompatible);
                        break;

                     default:
                        continue;
                  }
                  if (d.Year != year)
                     continue;
                  if (!fullYear && d.Month != month)
                     continue;
                  rs.GetValue(ec, i, c + 1, ref cv);
                  if (cv.Type2 != ValueType.Number)
                     continue;
                  int index = (fullYear ? d.DayOfYear : d.Day) - 1;
                  values[index] = cv.Number;
                  // Records the row offset relative to the range's first row, which is what
                  // EvaluateCellValue uses to find the matching color cell.
                  indices[index] = i - row;
                  maxIndex = Math.Max(index, maxIndex);
               }
               // count reaches the last day that received data. Trailing days with no data fall
               // outside the color array.
               count = maxIndex + 1;
               return values;

            default:
               return null;
         }
      }

      #endregion private

      #region overrides

      #region GetArgumentType

      /// <summary>
      /// Year and month are numbers, and the data range must be a reference. In overload 1,
      /// argument 3 is the color range, so it is also a reference. Everything else accepts any
      /// type.
      /// </summary>
      public override ValueType GetArgumentType(CalcFunction function, int index, int argCount, int overload = 0)
      {
         switch (index)
         {
            case ARG_YEAR:
            case ArgMonth:
               return ValueType.Number;

            case LayoutDataRange:
               return ValueType.ReferenceOnWorkbook;

            case LayoutEmptyColor:
               if (overload != 0)
                  return ValueType.ReferenceOnWorkbook;
               goto default;

            default:
               return ValueType.Any;
         }
      }

      #endregion GetArgumentType

      #region IsArrayParameter

      /// <summary>
      /// The data range and the color arguments or color range are treated as array parameters.
      /// Year and month are scalars.
      /// </summary>
      protected internal override bool IsArrayParameter(int argIndex)
      {
         return argIndex > ArgMonth;
      }

      #endregion IsArrayParameter

      #region GetDescription

      public override string GetDescription(LanguagePackage languagePackage)
      {
         if (languagePackage == LanguagePackage.Japanese)
            return " 月スパークラインを表示する為のデータセットを返します。";
         if (languagePackage == LanguagePackage.Korean)
            return "이 함수는 월 스파크라인을 표시하는 데 사용되는 데이터 집합을 반환합니다.";
         if (languagePackage == LanguagePackage.Chinese)
            return "此函数返回一个用于描绘月份迷你图的数据集。";
         return "This function returns a data set used for representing a month sparkline.";
      }

      #endregion GetDescription

      #region GetDescription2

      /// <summary>
      /// Uses the same text as GetDescription for every language.
      /// </summary>
      public override string GetDescription2(LanguagePackage languagePackage)
      {
         return GetDescription(languagePackage);
      }

      #endregion GetDescription2

      #region GetArgumentName

      public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
      {
         // Overload 0 names the four separate color arguments. The other overload names a single
         // colorRange at position 3. Unknown positions return an empty string.
         if (overload == 0)
         {
            switch (index)
            {
               case ARG_YEAR: return "year";
               case ArgMonth: return "month";
               case LayoutDataRange: return "dataRange";
               case LayoutEmptyColor + ColorSlotEmpty: return "emptyColor";
               case LayoutEmptyColor + ColorSlotStart: return "startColor";
               case LayoutEmptyColor + ColorSlotMiddle: return "middleColor";
               case LayoutEmptyColor + ColorSlotEnd: return "endColor";
            }
         }
         else
         {
            switch (index)
            {
               case ARG_YEAR: return "year";
               case ArgMonth: return "month";
               case LayoutDataRange: return "dataRange";
               case LayoutDataRange + 1: return "colorRange";
            }
         }
         return string.Empty;
      }

      #endregion GetArgumentName

      #region GetArgumentDescription

      /// <summary>
      /// Descriptions are keyed by index only. Position 7 (LayoutEmptyColor + ColorSlotEnd + 1)
      /// describes the color range, whatever the overload.
      /// </summary>
      public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
      {
         if (languagePackage == LanguagePackage.Japanese)
         {
            switch (index)
            {
               case ARG_YEAR: return "4桁の年（「2017」など）。";
               case ArgMonth: return "月の番号（「3」など）。1を基準とした番号です（1月 = 1）。";
               case LayoutDataRange: return "1列目が日付を、2列目が数値を表すセル範囲の参照（「A1:B400」など）。";
               case LayoutEmptyColor + ColorSlotEmpty: return "値がない日、または0値の日を表す色文字列（「lightgray」など）。";
               case LayoutEmptyColor + ColorSlotStart: return "最小値の日を表す色文字列（「lightgreen」など）。";
               case LayoutEmptyColor + ColorSlotMiddle: return "最小値と最大値との平均値の日を表す色文字列（「green」など）。";
               case LayoutEmptyColor + ColorSlotEnd: return "最大値の日を表す色文字列（「darkgreen」など）。";
               case LayoutEmptyColor + ColorSlotEnd + 1: return "データを色文字列で表す範囲への参照。";
            }
         }
         else if (languagePackage == LanguagePackage.Korean)
         {
            switch (index)
            {
               case ARG_YEAR: return "전체 연도 숫자입니다(예: 2015).";
               case ArgMonth: return "월 숫자입니다(예: 3).";
               case LayoutDataRange: return "이 참조는 첫 번째 열이 날짜이고 두 번째 열이 숫자인 범위를 나타냅니다(예: 'A1:B400').";
               case LayoutEmptyColor + ColorSlotEmpty: return "이 색 문자열은 값이 없거나 0 값을 가진 요일을 나타냅니다(예: 'lightgray').";
               case LayoutEmptyColor + ColorSlotStart: return "이 색 문자열은 값이 최소값인 요일을 나타냅니다(예: 'lightgreen').";
               case LayoutEmptyColor + ColorSlotMiddle: return "이 색 문자열은 값이 최소값과 최대값의 평균인 날짜를 나타냅니다(예: 'green').";
               case LayoutEmptyColor + ColorSlotEnd: return "이 색 문자열은 값이 최소값인 요일을 나타냅니다(예: 'darkgreen').";
               case LayoutEmptyColor + ColorSlotEnd + 1: return "이 참조는 데이터가 색 문자열인 범위를 나타냅니다.";
            }
         }
         else if (languagePackage == LanguagePackage.Chinese)
         {
            switch (index)
            {
               case ARG_YEAR: return "类型为数字，表示年份，比如 2015。";
               case ArgMonth: return "类型为数字，表示月份，比如 3。";
               case LayoutDataRange: return "类型为引用，所引用的单元格第一列为日期，第二列为数字，比如 \"A1:B400\"。";
               case LayoutEmptyColor + ColorSlotEmpty: return "类型为颜色字符串，用这种颜色填充没有值或者值为0的日期，比如 \"lightgray\"。";
               case LayoutEmptyColor + ColorSlotStart: return "类型为颜色字符串，用这种颜色填充值最小的日期，比如 \"lightgreen\"。";
               case LayoutEmptyColor + ColorSlotMiddle: return "类型为颜色字符串，用这种颜色填充值为最大值和最小值平均值的日期，比如 \"green\"。";
               case LayoutEmptyColor + ColorSlotEnd: return "类型为颜色字符串，用这种颜色填充值最大的日期，比如 \"darkgreen\"。";
               case LayoutEmptyColor + ColorSlotEnd + 1: return "类型为引用，所引用的单元格数据为颜色字符串。";
            }
         }
         else
         {
            switch (index)
            {
               case ARG_YEAR: return "A full year number, such as 2017.";
               case ArgMonth: return "A month number, such as 3. The month is 1-based (Jan = 1).";
               case LayoutDataRange: return "A reference that represents a range where the first column is a date and the second column is a number, such as \"A1:B400\".";
               case LayoutEmptyColor + ColorSlotEmpty: return "A color string that represents days with no value or zero value, such as \"lightgray\".";
               case LayoutEmptyColor + ColorSlotStart: return "A color string that represents the minimum day value, such as \"lightgreen\".";
               case LayoutEmptyColor + ColorSlotMiddle: return "A color string that represents the day with the average minimum and maximum value, such as \"green\".";
               case LayoutEmptyColor + ColorSlotEnd: return "A color string that represents the day with the maximum value, such as \"darkgreen\".";
               case LayoutEmptyColor + ColorSlotEnd + 1: return "A reference that represents a range where the data is a color string.";
            }
         }
         return string.Empty;
      }

      #endregion GetArgumentDescription

      #endregion overrides

      /// <summary>
      /// Evaluation result: the per-day values (stored through the base array), the year and month
      /// (0 meaning full year), the value extremes, and the colors. ColorRange holds either the
      /// four fixed brushes in ColorSlot order or one brush per day, as flagged by UsesColorRange.
      /// </summary>
      internal sealed class MonthSparklineData : global::ArrayValue<double>
      {
         internal MonthSparklineData(int year, int month, double[] values, Brush gdiEmptyDay, Brush gdiMinDay, Brush gdiMidDay, Brush gdiMaxDay)
            : this(year, month, values)
         {
            UsesColorRange = false;
            ColorRange = new Brush[] { gdiEmptyDay, gdiMinDay, gdiMidDay, gdiMaxDay };
         }

         internal MonthSparklineData(int year, int month, double[] values, Brush[] gdis)
            : this(year, month, values)
         {
            UsesColorRange = true;
            ColorRange = gdis;
         }

         internal MonthSparklineData(int year, int month, double[] values)
            : base(values)
         {
            Year = year;
            Month = month;
            // The minimum and maximum come from all day values. The painter uses them, with their
            // midpoint, as the anchors of the color scale.
            CalcHelper.MinMax(values, out double min, out double max);
            MinValue = min;
            MaxValue = max;
         }

         internal bool UsesColorRange { get; private set; }
         internal Brush[] ColorRange { get; private set; }

         #region convenient properties (not used for colors-range mode)

         /// <summary>
         /// In color-range mode these return null, because ColorRange is indexed by day rather than
         /// by slot.
         /// </summary>
         internal Brush EmptyBrush { get { return UsesColorRange ? null : ColorRange[ColorSlotEmpty]; } }
         internal Brush StartBrush { get { return UsesColorRange ? null : ColorRange[ColorSlotStart]; } }
         internal Brush MiddleBrush { get { return UsesColorRange ? null : ColorRange[ColorSlotMiddle]; } }
         internal Brush EndBrush { get { return UsesColorRange ? null : ColorRange[ColorSlotEnd]; } }

         #endregion convenient properties (not used for colors-range mode)

         internal int Year { get; private set; }
         internal int Month { get; private set; }
         internal double MinValue { get; private set; }
         internal double MaxValue { get; private set; }

         /// <summary>
         /// Midpoint of the scale. With MinValue 2 and MaxValue 10, it is 6.
         /// </summary>
         internal double MidValue { get { return (MinValue + MaxValue) / 2; } }
      }

      /// <summary>
      /// Single shared painter for every MONTHSPARKLINE cell. PAD is the margin in pixels kept
      /// inside the cell, and GAP is the spacing between adjacent day squares.
      /// </summary>
      internal sealed class MonthSparklineCellType : SparklineImageExporter
      {
         const int PAD = 5;
         const int GAP = 2;

         internal static readonly MonthSparklineCellType Instance = new MonthSparklineCellType();

         private MonthSparklineCellType()
         {
         }

         public override bool IsBackgroundSupported => false;

         /// <summary>
         /// Returns false for a cell holding MonthSparklineData, and false for a plain double. Any
         /// other value returns true.
         /// </summary>
         public override bool IsShowCell(object value)
         {
            if (value is VisualizationData cd)
            {
               return cd.Value.ValueType != ValueType.Object || !(cd.Value.GetObject() is MonthSparklineData);
            }
            return !(value is double);
         }

         #region painting

         /// <summary>
         /// Draws the calendar grid inside the padded cell bounds. In full-year mode, it then draws
         /// the month borders and the rotated year label. Any cell value other than a
         /// MonthSparklineData object is ignored.
         /// </summary>
         protected override void PaintCell(IPaintingContext context, Rectangle bounds, object value, ref StyleFormat style)
         {
            if (!(value is VisualizationData cd))
            {
               return;
            }
            var v = cd.Value;
            if (v.ValueType != ValueType.Object)
            {
               return;
            }
            var data = v.GetObject() as MonthSparklineData;
            if (data == null)
            {
               return;
            }
            var values = data.Values;
            if (values == null)
               return;

            int red;
            int white;
            int green;
            bool colorsRange;
            double minValue;
            double maxValue;
            double middleValue;
            Brush[] paints;
            int length;
            Brush gdiMinDay, gdiMidDay, gdiMaxDay;
            colorsRange = data.UsesColorRange;
            minValue = data.MinValue;
            maxValue = data.MaxValue;
            middleValue = data.MidValue;
            paints = data.ColorRange;
            length = paints == null ? 0 : paints.Length;

            var book = context.Worksheet.Workbook;
            var manager = book.WorkbookSet.ColorManager;
            // In color-range mode, each day's brush is used directly, so the three scale colors
            // are not needed.
            if (colorsRange)
            {
               red = white = green = default;
            }
            else
            {
               // Resolves the start, middle and end brushes to ARGB values through the workbook
               // color manager. Unset scheme colors fall back to DefaultColorArgb. The variable
               // red holds the start color, green the middle color and white the end color.
               gdiMinDay = data.StartBrush;
               gdiMidDay = data.MiddleBrush;
               gdiMaxDay = data.EndBrush;

               SchemeColor sc = SparklineShapes.GetBrushSchemeColor(gdiMinDay);
               if (sc.IsDefault())
                  red = DefaultColorArgb;
               else
                  red = manager.ToArgbColor(book, sc).ToArgb();

               sc = SparklineShapes.GetBrushSchemeColor(gdiMidDay);
               if (sc.IsDefault())
                  green = DefaultColorArgb;
               else
                  green = manager.ToArgbColor(book, sc).ToArgb();

               sc = SparklineShapes.GetBrushSchemeColor(gdiMaxDay);
               if (sc.IsDefault())
                  white = DefaultColorArgb;
               else
                  white = manager.ToArgbColor(book, sc).ToArgb();
            }

            var oldBounds = bounds;
            // Shrinks the bounds by PAD on every side. A cell too small for that draws nothing.
            bounds.Inflate(-PAD, -PAD);
            if ((bounds.Width <= 0) || (bounds.Height <= 0))
            {
               return;
            }

            int w = bounds.Width;
            int h = bounds.Height;
            int left = bounds.X;
            int top = bounds.Y;

            var ge = context.Graphics;
            var state = ge.Save();
            // Clips to the unpadded cell so that the border lines, drawn a few pixels outside the
            // grid, stay within the cell. The saved graphics state is restored at the end.
            ge.SetClip(oldBounds, CombineMode.Intersect);

            System.Drawing.Brush gdiEmptyBrush = null;

            int month = data.Month;
            System.Drawing.Font gdiFont = null;
            int fontHeight;
            // Full-year mode reserves a strip one font-height wide on the left for the vertical
            // year text.
            if (month == 0)
            {
               var font = style.Font;
               gdiFont = context.ToGdiFont(font);
               fontHeight = (int)Math.Ceiling(gdiFont.GetHeight(ge));
               left += fontHeight; // make room for the year text
               w -= fontHeight;
            }
            else
            {
               fontHeight = 0;
            }
            var monthStart = new DateTime(data.Year, month == 0 ? 1 : month, 1);
            var dayOfWeek = monthStart.DayOfWeek;
            var firstDayOfWeek = context.Worksheet.Workbook.WorkbookSet.Culture.DateTimeFormat.FirstDayOfWeek;
            // A month can span at most 6 week columns. A full year gets 54 columns, enough for 366
            // days starting late in a week.
            double weeksCount = month == 0 ? 54 : 6;
            int x, y;
            var rectangleDays = new int[7];
            var rectanglePositions = new int[7];
            x = 0;
            // Splits the height into 7 weekday rows using rounded cumulative boundaries, so
            // rounding error does not build up. Each row is then shortened by GAP. With h = 68,
            // the step is 70/7 = 10, giving rows at 0, 10, 20, and so on, each 8 pixels tall.
            for (int i = 0; i < 7; i++)
            {
               rectanglePositions[i] = x;
               int xx = (int)Math.Round((i + 1) * ((h + 2d) / 7), MidpointRounding.AwayFromZero);
               rectangleDays[i] = xx - x - GAP;
               x = xx;
            }
            int pX = left;
            // Width of the first week column, built the same way as the rows. With w = 118 in
            // month mode, the step is 120/6 = 20, so w7 = 18.
            int w7 = (int)Math.Round((w + 2d) / weeksCount, MidpointRounding.AwayFromZero) - GAP;
            int week = 0;
            // Row of the first day, counted from the culture's first day of the week. A Wednesday
            // start (3) with a Monday first day (1) gives row 2. A Sunday start (0) with a Monday
            // first day gives -1, which wraps to 6.
            int day = (int)dayOfWeek - (int)firstDayOfWeek;
            if (day < 0)
               day += 7;
            for (int i = 0, n = data.Values.Length; i < n; i++)
            {
               y = rectanglePositions[day] + top;
               int h7 = rectangleDays[day];
               var dayValue = values[i];
               System.Drawing.Brush gdi;
               bool fill = true;
               // NaN days take the empty brush. In scale mode, each day gets a new solid brush
               // from getColor. In color-range mode, each day uses its own brush, sized to the
               // cell for gradients. Days beyond the color array are not painted at all.
               if (double.IsNaN(dayValue))
               {
                  gdi = null;
               }
               else if (!colorsRange)
               {
                  gdi = new SolidBrush(context.ToGdiColor(SchemeColor.CreateArgbColor(getColor(book, dayValue, minValue, maxValue, middleValue, red, white, green))));
               }
               else if (i < length)
               {
                  gdi = context.ToGdiBrush(paints[i], new Rectangle(pX, y, w7, h7));
               }
               else
               {
                  gdi = null;
                  fill = false;
               }
               if (fill)
               {
                  if (gdi == null)
                  {
                     // The empty brush is created once, on the first empty day, and shared by all
                     // later empty days. A gradient empty brush is therefore sized to that first
                     // day's square.
                     if (gdiEmptyBrush == null)
                     {
                        if (data.EmptyBrush == null)
                           gdiEmptyBrush = new SolidBrush(context.ToGdiColor(SchemeColor.CreateArgbColor(DefaultColorArgb)));
                        else
                           gdiEmptyBrush = context.ToGdiBrush(data.EmptyBrush, new Rectangle(pX, y, w7, h7));
                     }
                     gdi = gdiEmptyBrush;
                  }
                  ge.FillRectangle(gdi, pX, y, w7, h7);
                  // Per-day brushes are disposed right after use. The shared empty brush is
                  // disposed only after the loop.
                  if (ReferenceEquals(gdi, gdiEmptyBrush) == false)
                  {
                     gdi.Dispose();
                  }
               }
               // After the last weekday row, moves to the next column. The column's left edge and
               // width are recomputed from rounded cumulative positions, so the columns stay
               // evenly spread across w.
               if (++day == 7)
               {
                  day = 0;
                  ++week;
                  pX = (int)Math.Round(week * ((w + 2d) / weeksCount), MidpointRounding.AwayFromZero);
                  w7 = (int)Math.Round((week + 1) * ((w + 2d) / weeksCount), MidpointRounding.AwayFromZero) - pX - GAP;
                  pX += left;
               }
            }
            gdiEmptyBrush?.Dispose();

            if (month == 0)
            {
               var pen2 = new Pen(Brushes.Black, 2f);
               monthStart = new DateTime(data.Year, 1, 1);
               // Weekday row of 1 January. It shifts day-of-year into week columns in
               // getDayAndWeek.
               int offset = (int)monthStart.DayOfWeek - (int)firstDayOfWeek;
               if (offset < 0)
                  offset += 7;
               int endPosition = 0;
               int startPosition = 0;
               int startPositionFirstColumn = 0;
               for (month = 1; month <= 12; month++)
               {
                  monthStart = new DateTime(data.Year, month, 1);
                  dayOfWeek = monthStart.DayOfWeek;
                  // Each month's outline is made of a vertical line at the left edge of its first
                  // week column (from its first day down to the grid bottom), a step across the
                  // top of that day, and a vertical line at the right edge of its last week
                  // column.
                  getDayAndWeek(monthStart, firstDayOfWeek, offset, out day, out week);
                  int startWeekPosition = (int)Math.Round(week * ((w + 2d) / weeksCount), MidpointRounding.AwayFromZero) + left;
                  y = rectanglePositions[day] + top;
                  int y2 = rectanglePositions[6] + rectangleDays[6] + 2 + top;
                  ge.DrawLine(pen2, startWeekPosition - 1, y - 2, startWeekPosition - 1, y2);
                  // draw the 'horizontal' line of the start of the month
                  if (month == 1)
                  {
                     if ((int)dayOfWeek != (int)firstDayOfWeek)
                     {
                        // draw line separating the first month from the year
                        startPositionFirstColumn = (int)Math.Round((week + 1) * ((w + 2d) / weeksCount), MidpointRounding.AwayFromZero) + left;
                        ge.DrawLine(pen2, startPositionFirstColumn - 1, top - 2, startPositionFirstColumn - 1, y);
                        ge.DrawLine(pen2, startWeekPosition - 2, y - 1, startPositionFirstColumn, y - 1);
                     }
                     else
                     {
                        startPositionFirstColumn = startWeekPosition;
                     }
                  }
                  if (month > 1)
                  {
                     // Joins this month's starting step to the right edge of the previous month's
                     // last column, which was kept in endPosition.
                     ge.DrawLine(pen2, startWeekPosition - 2, y - 1, endPosition, y - 1);
                  }
                  else
                  {
                     startPosition = startWeekPosition;
                  }
                  // now the vertical line for the end of the month
                  monthStart = (monthStart.Month == 12) ? new DateTime(monthStart.Year, monthStart.Month, 31) : monthStart.AddMonths(1).AddDays(-1);
                  getDayAndWeek(monthStart, firstDayOfWeek, offset, out day, out week);
                  endPosition = (int)Math.Round((week + 1) * ((w + 2d) / weeksCount), MidpointRounding.AwayFromZero) + left;
                  y = rectanglePositions[day] + rectangleDays[day] + top;
                  ge.DrawLine(pen2, endPosition - 1, top - 2, endPosition - 1, y + 2);
                  // draw the horizontal line at the end of the month
                  if (month == 12)
                  {
                     int endWeekPosition;
                     if (day != 6)
                     {
                        endWeekPosition = (int)Math.Round(week * ((w + 2d) / weeksCount), MidpointRounding.AwayFromZero) + left;
                        ge.DrawLine(pen2, endWeekPosition - 1, y, endWeekPosition - 1, y2);
                        ge.DrawLine(pen2, endWeekPosition - 2, y + 1, endPosition, y + 1);
                     }
                     else
                     {
                        endWeekPosition = endPosition;
                     }
                     ge.DrawLine(pen2, startPosition - 2, y2, endWeekPosition, y2);
                     ge.DrawLine(pen2, startPositionFirstColumn - 2, top - 1, endPosition, top - 1);
                  }

               }
               pen2.Dispose();
               // Discards any current transform, then rotates the text a quarter turn and moves it
               // into the reserved left strip, about two thirds of the way down the grid.
               ge.ResetTransform();
               ge.RotateTransform(-90f);
               ge.TranslateTransform(left - fontHeight - PAD, top + 2 * h / 3, MatrixOrder.Append);
               ge.DrawString(data.Year.ToString(), gdiFont, Brushes.Black, 0f, 0f);
            }

            ge.Restore(state);
         }

         /// <summary>
         /// Gives the weekday row of a date and its zero-based week column within the year. For
         /// example, with offset 2 (1 January in row 2), 6 January has day-of-year 6 and lands in
         /// column (5 + 2) / 7 = 1.
         /// </summary>
         private void getDayAndWeek(DateTime monthStart, DayOfWeek firstDayOfWeek, int offset, out int day, out int week)
         {
            DayOfWeek dayOfWeek;
            dayOfWeek = monthStart.DayOfWeek;
            day = (int)dayOfWeek - (int)firstDayOfWeek;
            if (day < 0)
               day = day + 7;
            week = (monthStart.DayOfYear - 1 + offset) / 7;
         }

         /// <summary>
         /// Maps a value onto a two-segment color scale. Values at or below the minimum get red
         /// (the start color), values at the midpoint get green (the middle color), and values at
         /// or above the maximum get white (the end color). Values in between are blended by their
         /// fraction along their segment. With min 0, max 10 and midpoint 5, a value of 2.5 blends
         /// red and green at 0.5, and a value of 7.5 blends green and white at 0.5.
         /// </summary>
         private int getColor(IWorkbook book, double value, double minValue, double maxValue, double middleValue, int red, int white, int green)
         {
            if (value <= minValue)
               return red;
            if (value < middleValue) // between min and middle values
               return book.WorkbookSet.ColorManager.BlendColor(book, Color.FromArgb(red), Color.FromArgb(green), (value - minValue) / (middleValue - minValue)).ToArgb();
            if (value == middleValue)
               return green;
            if (value >= maxValue)
               return white;
            return book.WorkbookSet.ColorManager.BlendColor(book, Color.FromArgb(green), Color.FromArgb(white), (value - middleValue) / (maxValue - middleValue)).ToArgb();
         }

         #endregion painting
      }
   }
}
