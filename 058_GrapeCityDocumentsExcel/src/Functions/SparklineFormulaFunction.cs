/*
 * Builds the value objects that a group of worksheet functions return: line, column and win-loss
 * sparklines, cascade sparklines, the TEXT function's formatted string, and options objects for
 * several barcode functions. Each function class fixes its operand list in its constructor, and
 * EvaluateValue (EvaluateText for TEXT) then reads arguments by index through the ArgumentReader,
 * so an argument's position in the operand list and in every GetXxxAt call must stay in step. The
 * sparkline and cascade functions wrap the building work in a catch-all and return #VALUE! when it
 * fails. The barcode functions instead run a short-circuit chain of validators that set
 * context.Error, and they return an empty CalcValue before any options object is built. Sparkline
 * settings arrive as one text argument that a regex splits into key:value pairs, and each value is
 * then converted on its own, so a pair whose value fails to convert is logged and skipped.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// Base for the line, column and win-loss sparkline functions, which differ only in the
    /// SparklineType they pass in; a successful call returns a Sparkline3 as the cell's user value.
    /// </summary>
    internal abstract class SparklineFormulaFunction : ElementFunction
    {
        /// <summary>
        /// Copied into every Sparkline3 this instance builds; it is the only per-instance field
        /// this class adds.
        /// </summary>
        private readonly SparklineType sparklineType;
        /// <summary>
        /// Static and shared by all subclasses; only ParseSettings uses it, to report a pair whose
        /// value fails to convert.
        /// </summary>
        private static readonly ILogger logger = LogHelper.GetLogger<SparklineFormulaFunction>();
        /// <summary>
        /// The five operands are read by EvaluateValue at indexes 0 to 4: data, data orientation,
        /// date-axis data, date-axis orientation and settings text.
        /// </summary>
        public SparklineFormulaFunction(SparklineType sparklineType, params string[] names)
          : base(names)
        {
            this.sparklineType = sparklineType;
            // Index 3 defaults to -1, which ToOrientation maps to Vertical; index 2 has a null
            // default, and EvaluateValue skips the date axis when EvaluateAt returns null for it.
            this.FixedArguments = new OperandList(new Operand[5]
            {
                new Operand(ArgumentValueFlags.Value),
                new Operand(ArgumentValueFlags.Number),
                new Operand(ArgumentValueFlags.Value, (object) null, false, false),
                new Operand(ArgumentValueFlags.Number, (object) -1, false, false),
                new Operand(ArgumentValueFlags.Text, (object) null, false, false)
            });
        }

        /// <summary>
        /// All five arguments are read before the try, so only the work of filling the Sparkline3
        /// is guarded; any exception in that work turns the whole result into #VALUE! rather than
        /// returning a partly filled sparkline.
        /// </summary>
        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
        {
            CalcValue result = new CalcValue();
            CalcReferenceBase data = reader.EvaluateAt(context, 0);
            // The number is truncated to int here and widened back to double for ToOrientation, so
            // 1.7 becomes 1 and gives Horizontal, while 2 or -1 give Vertical.
            int dataOrientation = (int)reader.GetNumberAt(context, 1);
            CalcReferenceBase dateAxisData = reader.EvaluateAt(context, 2);
            int dateAxisOrientation = (int)reader.GetNumberAt(context, 3);
            string settingText = reader.GetTextAt(context, 4);
            // Created before the try so the catch only has to record the error; the object is
            // dropped if any later step throws.
            Sparkline3 sparkline = new Sparkline3(this.sparklineType);
            CalcError calcError = CalcError.None;
            try
            {
                // Set before the area test, so a data argument with several areas still carries
                // the requested orientation.
                sparkline.DataOrientation = SparklineFormulaFunction.ToOrientation((double)dataOrientation);
                // With more than one area, Values, DataSheetName and Data are not set by this
                // method, yet a sparkline is still returned.
                if (data.HasSingleArea)                
                {                    
                    // ToObjectArray gives a jagged array of boxed doubles and nulls; its row count
                    // and the width of row 0 size the Data range below.
                    sparkline.Values = SparklineFormulaFunction.ToObjectArray(data);
                    // A reference without a sheet gives an empty sheet name rather than null.
                    sparkline.DataSheetName = data.Sheet != null ? data.Sheet.Name : "";
                    int newRow = 0;
                    int newCol = 0;
                    // Values[0] throws when the area yields no rows; the catch below turns that
                    // into #VALUE!.
                    int rowCount = sparkline.Values.Length;
                    int colCount = sparkline.Values[0].Length;
                    // Only a cell reference provides an anchor; any other RefKind leaves the range
                    // at row 0, column 0, carrying just the size of the values.
                    if (data.RefKind == ReferenceKind2.Reference)                    
                    {                        
                        // Enumerable.First throws on an empty Ranges sequence, and that exception
                        // also ends in the #VALUE! catch.
                        CellReference reference = System.Linq.Enumerable.First<CellReference>((IEnumerable<CellReference>)data.Ranges);
                        // Relative parts are shifted by the evaluation offset: a relative row 2
                        // with RowOffset 3 gives newRow 5, while an absolute row 2 stays 2;
                        // columns follow the same rule with ColumnOffset.
                        newRow = reference.Row + (reference.IsRowRelative ? context.RowOffset : 0);
                        newCol = reference.Column + (reference.IsColumnRelative ? context.ColumnOffset : 0);
                    }
                    // The range records position and size only; the numbers themselves live in
                    // Values.
                    sparkline.Data = new CellRange2(newRow, newCol, rowCount, colCount);
                }
                // The date axis is optional; a null date argument leaves DateAxisOrientation,
                // DateValues, DateAxisData and DisplayDateAxis untouched by this method.
                if (dateAxisData != null)                
                {                    
                    // The orientation is set whenever the date argument is present, even when it
                    // has several areas and no date values are copied.
                    sparkline.DateAxisOrientation = SparklineFormulaFunction.ToOrientation((double)dateAxisOrientation);
                    if (dateAxisData.HasSingleArea)                    
                    {                        
                        // Same conversion, sheet-name rule and anchoring as the data block above,
                        // applied to the date cells.
                        sparkline.DateValues = SparklineFormulaFunction.ToObjectArray(dateAxisData);
                        sparkline.DateAxisDataSheetName = dateAxisData.Sheet != null ? dateAxisData.Sheet.Name : "";
                        int newRow = 0;
                        int newCol = 0;
                        int rowCount = sparkline.DateValues.Length;
                        int colCount = sparkline.DateValues[0].Length;
                        if (dateAxisData.RefKind == ReferenceKind2.Reference)                        
                        {                            
                            CellReference reference = System.Linq.Enumerable.First<CellReference>((IEnumerable<CellReference>)dateAxisData.Ranges);
                            newRow = reference.Row + (reference.IsRowRelative ? context.RowOffset : 0);
                            newCol = reference.Column + (reference.IsColumnRelative ? context.ColumnOffset : 0);
                        }
                        sparkline.DateAxisData = new CellRange2(newRow, newCol, rowCount, colCount);
                        // The date axis is switched on only here, so a date argument with several
                        // areas yields a sparkline without one.
                        sparkline.DisplayDateAxis = true;
                    }
                }
                // A missing settings text leaves Setting as Sparkline3 had it.
                if (settingText != null)                
                {                    
                    // ParseSettings absorbs bad values itself, but a repeated key makes
                    // ParseKeyValues throw, and that exception reaches the catch below.
                    sparkline.Setting = SparklineFormulaFunction.ParseSettings(settingText);
                }
            }
            catch
            {
                // Every exception type maps to the same #VALUE! error, and the exception itself is
                // discarded.
                calcError = CalcError.Value;
            }
            // The result carries either the error or the sparkline, never both.
            if (calcError != CalcError.None)            
            {                
                result.ErrorValue = CalcError.Value;
            }
            else            
            {                
                result.UserValue = (object) sparkline;
            }
            return result;
        }

        /// <summary>
        /// Copies a reference's cells into rows of boxed doubles; any cell whose type is not
        /// Number, such as text, a blank, a boolean or an error, becomes null.
        /// </summary>
        private static object[][] ToObjectArray(CalcReferenceBase reference)
        {
            CellMatrix matrix = reference.GetRange(0, AllocationKind.None);
            // The outer length comes from reference.RowCount, while the loop below fills rows up
            // to the matrix's first dimension.
            object[][] rows = new object[reference.RowCount][];
            // Dimension 0 is used as the row count and dimension 1 as the column count, matching
            // the [row, column] indexing below.
            int rowCount = matrix.GetDimension(0);
            int columnCount = matrix.GetDimension(1);
            for (int row = 0; row < rowCount; ++row)
            {
                rows[row] = new object[columnCount];
                for (int column = 0; column < columnCount; ++column)
                {
                    CalcValue value = matrix[row, column];
                    // Example: a 2x2 block holding 5, "a", a blank and 3 gives [[5.0, null],
                    // [null, 3.0]].
                    if (value.Type == ValueKind2.Number)
                    {
                        rows[row][column] = (object) value.NumberValue;
                    }
                    else
                    {
                        rows[row][column] = (object) null;
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Builds the settings from the parsed pairs one at a time, converting each value inside
        /// its own try, so a value that fails to convert is logged, that setting keeps its default
        /// and the remaining pairs still apply. Keys are matched case-sensitively, and each setting
        /// answers to a long name and a short alias.
        /// </summary>
        private static SparklineSettings ParseSettings(string text)
        {
            // The regex split happens outside the per-pair try, so an exception from it propagates
            // to the caller.
            Dictionary<string, object> dictionary = SparklineFormulaFunction.ParseKeyValues(text);
            SparklineSettings settings = new SparklineSettings();
            foreach (KeyValuePair<string, object> obj in dictionary)
            {
                try
                {
                    // Example: "sc:#FF0000,lw:2,sm:true" sets SeriesColor to "#FF0000", LineWeight
                    // to 2 and ShowMarkers to true.
                    switch (obj.Key)
                    {
                        case "seriesColor":
                        case "sc":
                            // Colour values are stored as the raw matched text, so "#FF0000" and
                            // "rgb(255, 0, 0)" are both kept verbatim.
                            settings.SeriesColor = obj.Value.ToString();
                            continue;
                        case "negativeColor":
                        case "nc":
                            settings.NegativeColor = obj.Value.ToString();
                            continue;
                        case "axisColor":
                        case "ac":
                            settings.AxisColor = obj.Value.ToString();
                            continue;
                        case "markersColor":
                        case "mc":
                            settings.MarkersColor = obj.Value.ToString();
                            continue;
                        case "fmc":
                        case "firstMarkerColor":
                            settings.FirstMarkerColor = obj.Value.ToString();
                            continue;
                        case "lastmc":
                        case "lastMarkerColor":
                            settings.LastMarkerColor = obj.Value.ToString();
                            continue;
                        case "highMarkerColor":
                        case "hmc":
                            settings.HighMarkerColor = obj.Value.ToString();
                            continue;
                        case "lowMarkerColor":
                        case "lowmc":
                            settings.LowMarkerColor = obj.Value.ToString();
                            continue;
                        case "lw":
                        case "lineWeight":
                            // double.Parse uses the current culture, so the decimal separator in
                            // the setting text must match it; a value such as "abc" throws and is
                            // logged.
                            settings.LineWeight = double.Parse(obj.Value.ToString());
                            continue;
                        case "sm":
                        case "showMarkers":
                            // bool.Parse accepts "true" or "false" in any letter case; "1" or
                            // "yes" throw and are logged, leaving the flag unchanged.
                            settings.ShowMarkers = bool.Parse(obj.Value.ToString());
                            continue;
                        case "showHigh":
                        case "sh":
                            settings.ShowHigh = bool.Parse(obj.Value.ToString());
                            continue;
                        case "showLow":
                        case "slow":
                            settings.ShowLow = bool.Parse(obj.Value.ToString());
                            continue;
                        case "showFirst":
                        case "sf":
                            settings.ShowFirst = bool.Parse(obj.Value.ToString());
                            continue;
                        case "slast":
                        case "showLast":
                            settings.ShowLast = bool.Parse(obj.Value.ToString());
                            continue;
                        case "sn":
                        case "showNegative":
                            settings.ShowNegative = bool.Parse(obj.Value.ToString());
                            continue;
                        case "displayEmptyCellsAs":
                        case "deca":
                            // The text is parsed as a double and then truncated, so "1.9" becomes
                            // 1 and maps to Zero in ToDisplayBlanksAs.
                            settings.DisplayEmptyCellsAs = SparklineFormulaFunction.ToDisplayBlanksAs((int)double.Parse(obj.Value.ToString()));
                            continue;
                        case "displayHidden":
                        case "dh":
                            settings.DisplayHidden = bool.Parse(obj.Value.ToString());
                            continue;
                        case "manualMin":
                        case "mmin":
                            settings.ManualMin = double.Parse(obj.Value.ToString());
                            continue;
                        case "manualMax":
                        case "mmax":
                            settings.ManualMax = double.Parse(obj.Value.ToString());
                            continue;
                        case "maxAxisType":
                        case "maxat":
                            // The max and min axis types share ToSparkScale, so the same number
                            // gives the same scale for both.
                            settings.MaxAxisType = SparklineFormulaFunction.ToSparkScale((int)double.Parse(obj.Value.ToString()));
                            continue;
                        case "minAxisType":
                        case "minat":
                            settings.MinAxisType = SparklineFormulaFunction.ToSparkScale((int)double.Parse(obj.Value.ToString()));
                            continue;
                        case "rightToLeft":
                        case "rtl":
                            settings.RightToLeft = bool.Parse(obj.Value.ToString());
                            continue;
                        case "displayXAxis":
                        case "dxa":
                            // The displayXAxis key and its dxa alias are stored in
                            // HasExtraSettings.
                            settings.HasExtraSettings = bool.Parse(obj.Value.ToString());
                            continue;
                        // Keys outside this list, including differently cased ones such as "SC",
                        // land here and are ignored without a log entry.
                        default:
                            continue;
                    }
                }
                catch
                {
                    // Logs the failing key and value, then the loop moves on to the next pair.
                    logger.LogWarning("Invalid key or value in sparkline formula setting: " + obj.Key + " : " +  obj.Value?.ToString());
                }
            }
            return settings;
        }

        /// <summary>
        /// Only 2 gives SparkScaleCustom; every other number, including 0 and 1, gives
        /// SparkScaleSingle.
        /// </summary>
        private static SparkScale ToSparkScale(int value)
        {
            if (value == 2)             
            {                
                return SparkScale.SparkScaleCustom;
            }
            return SparkScale.SparkScaleSingle;
        }

        /// <summary>
        /// Numbers other than 1 and 2 fall back to NotPlotted, the same result as 0, so an
        /// out-of-range setting never fails.
        /// </summary>
        private static DisplayBlanksAs ToDisplayBlanksAs(int value)
        {
            switch (value)
            {
                case 0:
                    return DisplayBlanksAs.NotPlotted;
                case 1:
                    return DisplayBlanksAs.Zero;
                case 2:
                    return DisplayBlanksAs.Interpolated;
                default:
                    return DisplayBlanksAs.NotPlotted;
            }
        }

        /// <summary>
        /// Splits the settings text into key:value pairs held as strings. Because the rgb form is
        /// tried first, an rgb(...) colour keeps its inner commas instead of being cut at the first
        /// comma.
        /// </summary>
        private static Dictionary<string, object> ParseKeyValues(string text)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The key is 2 to 30 word characters. The value is tried as rgb(r, g, b) with one to
            // three digits per part and optional spaces after "(" and after each comma, then as
            // #RRGGBB, and finally as up to 50 characters running up to the next comma or closing
            // brace. Example: "{sc:rgb(1, 2, 3),lw:2}" gives sc = "rgb(1, 2, 3)" and lw = "2".
            string pattern = "(?<key>\\w{2,30}):(?<value>(?i)rgb\\(\\s*\\d{1,3},\\s*\\d{1,3},\\s*\\d{1,3}\\)|#[0-9a-fA-F]{6}|[^,}]{0,50})";

            // Matches are found left to right and need no separator of their own; text between
            // matches, such as braces or spaces, is skipped.
            foreach (Match match in new Regex(pattern).Matches(text))
            {
                string key = match.Groups["key"].Value;
                string value = match.Groups["value"].Value;
                // Add throws on a repeated key, for example "sc" given twice; ParseSettings does
                // not catch that exception, so it surfaces in EvaluateValue as #VALUE!.
                dictionary.Add(key, (object)value);
            }

            return dictionary;
        }

        /// <summary>
        /// Only exactly 1.0 means Horizontal; every other value, including 0 and the -1 default,
        /// means Vertical.
        /// </summary>
        private static Orientation2 ToOrientation(double value)
        {
            Orientation2 orientation = Orientation2.Vertical;
            if (value == 1.0)             
            {                
                orientation = Orientation2.Horizontal;
            }
            return orientation;
        }
    }
    /// <summary>
    /// Registers COLUMNSPARKLINE; all argument handling is inherited, and only the sparkline type
    /// differs.
    /// </summary>
    internal class ColumnSparklineFunction : SparklineFormulaFunction
    {
      public ColumnSparklineFunction()
        : base(SparklineType.COLUMNSPARKLINE, new string[1]{ "COLUMNSPARKLINE" })
      {
      }
    }
    /// <summary>
    /// Registers LINESPARKLINE with the shared sparkline argument handling.
    /// </summary>
    internal class LineSparklineFunction : SparklineFormulaFunction
    {
      public LineSparklineFunction()
        : base(SparklineType.LINESPARKLINE, new string[1]{ "LINESPARKLINE" })
      {
      }
    }
    /// <summary>
    /// Registers WINLOSSSPARKLINE with the shared sparkline argument handling.
    /// </summary>
    internal class WinLossSparklineFunction : SparklineFormulaFunction
    {
      public WinLossSparklineFunction()
        : base(SparklineType.WINLOSSSPARKLINE, new string[1]
        {
          "WINLOSSSPARKLINE"
        })
      {
      }
    }
    /// <summary>
    /// CASCADESPARKLINE(points, pointIndex, [labels], [min], [max], [colorPositive],
    /// [colorNegative], [vertical], [itemTypes], [colorTotal]) (glf, registered first in the
    /// sparkline group as CASCADESPARKLINE is first in SparklineType): the ten arguments in the
    /// order 030's CascadeSparklineSettingForm writes them, which is also the order and types of
    /// CascadeSparkline's ten fields (its two colour defaults are the form's). Any failure gives
    /// #VALUE!, as in the other sparkline functions.
    /// </summary>
    internal class CascadeSparklineFunction : ElementFunction
    {
      /// <summary>
      /// The ten operands are read by index 0 to 9 in EvaluateValue; only the first two are read
      /// unconditionally, and the rest pass through IsGiven first.
      /// </summary>
      public CascadeSparklineFunction()
        : base(new string[1]{ "CASCADESPARKLINE" })
      {
        this.FixedArguments = new OperandList(new Operand[10]
        {
          new Operand(ArgumentValueFlags.Value),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Value, (object) null, true, false),
          new Operand(ArgumentValueFlags.Number, (object) null, true, false),
          new Operand(ArgumentValueFlags.Number, (object) null, true, false),
          new Operand(ArgumentValueFlags.Text, (object) null, true, false),
          new Operand(ArgumentValueFlags.Text, (object) null, true, false),
          new Operand(ArgumentValueFlags.Logical, (object) null, true, false),
          new Operand(ArgumentValueFlags.Value, (object) null, true, false),
          new Operand(ArgumentValueFlags.Text, (object) null, true, false)
        });
      }

      /// <summary>
      /// Every argument read sits inside the try, so any failure yields #VALUE!. Arguments 2 to 9
      /// are copied onto the CascadeSparkline only when IsGiven reports them, so the sparkline's
      /// own defaults remain otherwise.
      /// </summary>
      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        CalcValue result = new CalcValue();
        try
        {
          CellMatrix points = reader.EvaluateAt(context, 0).GetRange(0, AllocationKind.None);
          // The point count is rows times columns of the first argument's range, so a 2x3 block
          // gives six values, and i = 4 maps to row 1, column 1.
          double[] values = new double[points.GetDimension(0) * points.GetDimension(1)];
          for (int i = 0; i < values.Length; ++i)
          {
            // Row by row; a cell that holds no number counts as 0, so labels stay in step.
            CalcValue value = points[i / points.GetDimension(1), i % points.GetDimension(1)];
            values[i] = value.Type == ValueKind2.Number ? value.NumberValue : 0.0;
          }
          // The number at index 1 is passed on as read, without being rounded to an integer.
          CascadeSparkline sparkline = new CascadeSparkline(values, reader.GetNumberAt(context, 1));
          // Indexes 2 and 8 go through ToTexts, so each may be a range and yields one entry per
          // cell; index 2 is stored in Owner and index 8 in DataLabels.
          if (CascadeSparklineFunction.IsGiven(context, reader, 2))
            sparkline.Owner = CascadeSparklineFunction.ToTexts(reader, reader.EvaluateAt(context, 2));
          // Index 3 is stored in ExtensionName and index 4 in MinValue, both as doubles.
          if (CascadeSparklineFunction.IsGiven(context, reader, 3))
            sparkline.ExtensionName = reader.GetNumberAt(context, 3);
          if (CascadeSparklineFunction.IsGiven(context, reader, 4))
            sparkline.MinValue = reader.GetNumberAt(context, 4);
          if (CascadeSparklineFunction.IsGiven(context, reader, 5))
            sparkline.PositiveColor = reader.GetTextAt(context, 5);
          if (CascadeSparklineFunction.IsGiven(context, reader, 6))
            sparkline.NegativeColor = reader.GetTextAt(context, 6);
          // The logical at index 7 fills IncludeTotal.
          if (CascadeSparklineFunction.IsGiven(context, reader, 7))
            sparkline.IncludeTotal = reader.GetLogicalAt(context, 7);
          if (CascadeSparklineFunction.IsGiven(context, reader, 8))
            sparkline.DataLabels = CascadeSparklineFunction.ToTexts(reader, reader.EvaluateAt(context, 8));
          if (CascadeSparklineFunction.IsGiven(context, reader, 9))
            sparkline.LabelFormat = reader.GetTextAt(context, 9);
          result.UserValue = (object) sparkline;
        }
        catch
        {
          result.ErrorValue = CalcError.Value;
        }
        return result;
      }

      /// <summary>An omitted argument (past the end or left empty) keeps the field's default.</summary>
      private static bool IsGiven(EvalContext context, ArgumentReader reader, int index)
      {
        // && short-circuits, so EvaluateAt is only called for indexes below reader.Count.
        return index < reader.Count && reader.EvaluateAt(context, index) != null;
      }

      /// <summary>The cells' texts row by row; an empty cell gives null.</summary>
      private static string[] ToTexts(ArgumentReader reader, CalcReferenceBase reference)
      {
        // Walks the cells row by row like the points, so for the same block shape entry i lines up
        // with value i; a 2x2 range gives four entries, and entry 3 is row 1, column 1.
        CellMatrix matrix = reference.GetRange(0, AllocationKind.None);
        int columnCount = matrix.GetDimension(1);
        string[] texts = new string[matrix.GetDimension(0) * columnCount];
        for (int i = 0; i < texts.Length; ++i)
        {
          CalcValue value = matrix[i / columnCount, i % columnCount];
          CalcError error = CalcError.None;
          // Empty cells are skipped and stay null; every other cell is converted to text using the
          // reader's settings and formatting.
          if (value.Type != ValueKind2.Empty)
            texts[i] = ValueConversion.ToText(value, ref error, reader.Settings, reader.Formatting);
        }
        return texts;
      }
    }
    /// <summary>
    /// TEXT(value, format) formats one value with a number-format string and returns the resulting
    /// text; on failure it sets context.Error and returns an empty string.
    /// </summary>
    internal class TextFormatFunction : GrapeCity.Documents.Excel.TextFunction
    {
      /// <summary>
      /// ThreadStatic gives each thread its own provider. A ThreadStatic field with an initializer
      /// would be set only on the first thread that touches it, which is why creation happens
      /// lazily in SharedFormatter.
      /// </summary>
      [ThreadStatic]
      private static NumberFormatProvider sharedFormatter;
      /// <summary>
      /// Creates the current thread's provider on first use and returns that same instance on later
      /// calls from the same thread.
      /// </summary>
      internal static NumberFormatProvider SharedFormatter
      {
        get
        {
          NumberFormatProvider provider;
          if ((provider = TextFormatFunction.sharedFormatter) == null)
          {
            provider = (TextFormatFunction.sharedFormatter = new NumberFormatProvider());
          }
          return provider;
        }
      }

            /// <summary>
            /// Argument 0 is the value, read as an element, and argument 1 is the format text.
            /// </summary>
            public TextFormatFunction() : base(new string[] { "TEXT" })
            {
                this.FixedArguments = new OperandList(new Operand[]
                {
          new Operand(ArgumentValueFlags.Element),
          new Operand(ArgumentValueFlags.Text)
                });
            }

            /// <summary>
            /// Converts the value by kind before formatting: a blank becomes 0.0, an error passes
            /// through, a user-defined value is converted by the sheet, text that parses as a
            /// number becomes that number, and anything else goes through ToObject.
            /// </summary>
            public override string EvaluateText(EvalContext context, ArgumentReader reader)
            {
                CalcValue value = reader.GetScalarAt(context, 0);
                // An error left in context.Error by reading argument 0 stops evaluation before the
                // format is read.
                if (context.Error != CalcError.None)
                {
                    return string.Empty;
                }
                string format = reader.GetTextAt(context, 1);
                try
                {
                    object obj;
                    // Obtained once per call from the current thread's provider for this format
                    // text and the host culture.
                    IFormatter formatter = TextFormatFunction.SharedFormatter.GetFormatter(format, reader.Host.Culture);
                    ValueKind2 kind = value.RawType;
                    if (kind == ValueKind2.Empty)
                    {
                        // A blank cell is formatted as the number 0, not as empty text.
                        obj = (object)0.0;
                    }
                    else if (kind == ValueKind2.Error)
                    {
                        // An error value becomes the function's own error unchanged.
                        context.Error = value.ErrorValue;
                        return string.Empty;
                    }
                    else if (kind == ValueKind2.UserDefined)
                    {
                        string userText;
                        // The sheet gets the first chance at user-defined values; if
                        // TryConvertValue fails, the error is taken from the value's ErrorValue.
                        if (context.Sheet.TryConvertValue(format, value.GetUserValue(reader.Settings), out userText))
                        {
                            return userText;
                        }
                        context.Error = value.ErrorValue;
                        return string.Empty;
                    }
                    else if (kind == ValueKind2.Text)
                    {
                        double num;
                        string text = value.GetText(reader.Settings);
                        if (text == null)
                        {
                            // Text that comes back null returns an empty string without setting an
                            // error.
                            return string.Empty;
                        }
                        // Text that parses as a number in the host culture is formatted as that
                        // number; any other text reaches the formatter as a string.
                        if (ValueConversion.TryParseNumber(text, out num, reader.Host.Culture))
                        {
                            obj = num;
                        }
                        else
                        {
                            obj = text;
                        }
                    }
                    else
                    {
                        // Numbers, booleans and any remaining kinds reach the formatter as the
                        // objects ToObject returns.
                        obj = value.ToObject(reader.Settings);
                    }
                    // A null from FormatText becomes #VALUE!.
                    string result = formatter.FormatText(obj);
                    if (result == null)
                    {
                        context.Error = CalcError.Value;
                        return string.Empty;
                    }
                    return result;
                }
                catch (NumberFormatParseException)
                {
                    context.Error = CalcError.Value;
                    return string.Empty;
                }
            }
    }
    /// <summary>
    /// BC_QRCODE validates its arguments and returns a QrCodeOptions object as the user value;
    /// indexes 0 to 10 each have a fixed role, and indexes 11 to 14 are read together by
    /// GetNullableInts.
    /// </summary>
    internal class BarcodeQrCodeFunction : ElementFunction
    {
      public BarcodeQrCodeFunction()
        : base(new string[1]{ "BC_QRCODE" })
      {
        // Index 0 is required text; the others default to values the validators accept, such as
        // "L" at 3, 2 at 4, "auto" at 5 and 6, 0 at 8 and "UTF-8" at 10.
        this.FixedArguments = new OperandList(new Operand[15]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "L", false, false),
          new Operand(ArgumentValueFlags.Number, (object) 2, false, false),
          new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
          new Operand(ArgumentValueFlags.Logical, (object) false, false, false),
          new Operand(ArgumentValueFlags.Number, (object) 0, false, false),
          new Operand(ArgumentValueFlags.Text, (object) "", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "UTF-8", false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      /// <summary>
      /// Reads the three values passed to the generic checks up front, then runs the checks left to
      /// right with &amp;&amp;, so the first failing check sets context.Error and the later ones
      /// are skipped.
      /// </summary>
      private bool Validate(EvalContext context, ArgumentReader reader)
      {
        string version = reader.GetTextAt(context, 5);
        string mask = reader.GetTextAt(context, 6);
        // The number is truncated to int before its range check, so 15.9 becomes 15 and passes,
        // while 16 fails.
        double quietZone = reader.GetNumberAt(context, 8);
        // Index 5 is checked by ValidateIntOrAuto against 1 to 40, index 6 against 0 to 7, and the
        // truncated index 8 must lie within 0 to 15.
        return ArgumentParser.ValidateNotEmpty(context, reader) && this.ValidateErrorLevel(context, reader) && this.ValidateModel(context, reader) && ArgumentParser.ValidateIntOrAuto(context, version, reader, 1, 40) && ArgumentParser.ValidateIntOrAuto(context, mask, reader, 0, 7) && ArgumentParser.IsWithinRange(context, (int) quietZone, reader, 0, 15) && BarcodeQrCodeFunction.ValidateQuietZone(context, reader, (int) quietZone) && this.ValidateEncoding(context, reader);
      }

      /// <summary>
      /// Only the exact, case-sensitive names UTF-8, Shift-JIS and Shift_JIS pass; "utf-8" fails
      /// with #VALUE!.
      /// </summary>
      private bool ValidateEncoding(EvalContext context, ArgumentReader reader)
      {
        string str = reader.GetTextAt(context, 10);
        if (!"UTF-8".Equals(str) && !"Shift-JIS".Equals(str) && !"Shift_JIS".Equals(str))
        {
          context.Error = CalcError.Value;
          return false;
        }
        return true;
      }

      /// <summary>
      /// The level must be exactly L, M, Q or H in upper case; anything else sets #VALUE!.
      /// </summary>
      private bool ValidateErrorLevel(EvalContext context, ArgumentReader reader)
      {
        string str = reader.GetTextAt(context, 3);
        if (!"L".Equals(str) && !"M".Equals(str) && (!"Q".Equals(str) && !"H".Equals(str)))
        {
          context.Error = CalcError.Value;
          return false;
        }
        return true;
      }

      /// <summary>
      /// Only 1 or 2 passes; 1.5 fails because the number is compared without truncation.
      /// </summary>
      private bool ValidateModel(EvalContext context, ArgumentReader reader)
      {
        double num = reader.GetNumberAt(context, 4);
        if (2.0 != num && 1.0 != num)
        {
          context.Error = CalcError.Value;
          return false;
        }
        return true;
      }

      private static bool ValidateQuietZone(EvalContext context, ArgumentReader reader, int value)
      {
        return true;
      }

      /// <summary>
      /// Returns an empty CalcValue when validation fails; the error itself is the one the failing
      /// check put in context.Error.
      /// </summary>
      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!this.Validate(context, reader))
          return new CalcValue();
        QrCodeOptions options = new QrCodeOptions();
        options.Type = BarcodeType.QRCode;
        // Indexes 0, 1 and 2 fill Checksum, Data and Caption in that order; indexes 1 and 2
        // default to "black" and "white".
        options.Checksum = reader.GetTextAt(context, 0);
        options.Data = reader.GetTextAt(context, 1);
        options.Caption = reader.GetTextAt(context, 2);
        // Index 3 is read again as a scalar's text, which ValidateErrorLevel already limited to L,
        // M, Q or H.
        options.CorrectionLevel = (ErrorCorrectionLevel) Enum.Parse(typeof (ErrorCorrectionLevel), reader.GetScalarAt(context, 3).GetText(reader.Settings));
        // Columns gets the number at index 4, truncated, which ValidateModel limited to 1 or 2.
        options.Columns = (int) reader.GetNumberAt(context, 4);
        // GetIntOr is given -1 as its fallback here and for the mask at index 6.
        options.Rows = ArgumentParser.GetIntOr(reader.GetScalarAt(context, 5), -1);
        options.MaskPattern = ArgumentParser.GetIntOr(reader.GetScalarAt(context, 6), -1);
        // Compact, Scale and Prefix take indexes 7, 8 and 9, and Suffix takes the encoding text at
        // 10.
        options.Compact = reader.GetLogicalAt(context, 7);
        options.Scale = (int) reader.GetNumberAt(context, 8);
        options.Prefix = reader.GetTextAt(context, 9);
        options.Suffix = reader.GetTextAt(context, 10);
        // The four trailing number operands, starting at index 11, are collected by
        // GetNullableInts.
        options.Sizing = ArgumentParser.GetNullableInts(context, reader, 11);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }
    }
    /// <summary>
    /// BC_DATAMATRIX returns EccBarcodeOptions; the texts at indexes 3 to 6 must each name a member
    /// of an enum, which Validate checks before any of them are used.
    /// </summary>
    internal class BarcodeDataMatrixFunction : ElementFunction
    {

            public BarcodeDataMatrixFunction() : base(new string[] { "BC_DATAMATRIX" })
            {
                // Defaults: "ECC000" at 3, "squareAuto" at 4, "auto" at 5 and 6, false at 7, and 0
                // at 8 and 9; indexes 10 to 13 are the trailing numbers.
                this.FixedArguments = new OperandList(new Operand[]
                {
                    new Operand(ArgumentValueFlags.Text),
                    new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "ECC000", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "squareAuto", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
                    new Operand(ArgumentValueFlags.Logical, (object) false, false, false),
                    new Operand(ArgumentValueFlags.Number, (object) 0, false, false),
                    new Operand(ArgumentValueFlags.Number, (object) 0, false, false),
                    new Operand(ArgumentValueFlags.Number),
                    new Operand(ArgumentValueFlags.Number),
                    new Operand(ArgumentValueFlags.Number),
                    new Operand(ArgumentValueFlags.Number)
                });
            }

            /// <summary>
            /// Validation runs first, so Enum.Parse on index 3 below only sees text that
            /// Enum.TryParse has already accepted, and it cannot throw.
            /// </summary>
            protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
            {
                if (!this.Validate(context, reader))
                    return new CalcValue();
                // The casts reach the BarcodeOptions2 members Type, Checksum, Data and Caption,
                // which are distinct from the same-named members assigned directly on options
                // below; Type, for instance, is a BarcodeType on the base and an EccMode on this
                // type.
                EccBarcodeOptions options = new EccBarcodeOptions();
                ((BarcodeOptions2)options).Type = BarcodeType.DataMatrix;
                ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
                ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
                ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
                options.Type = (EccMode)Enum.Parse(typeof(EccMode), reader.GetTextAt(context, 3));
                // Indexes 4 to 6 are stored as their raw text; Validate only confirmed that each
                // names a member of its enum.
                options.Data = reader.GetTextAt(context, 4);
                options.Caption = reader.GetTextAt(context, 5);
                options.Checksum = reader.GetTextAt(context, 6);
                // Sizing here is the logical at index 7 and Label is the text at index 9; the
                // base-class Sizing set next holds the trailing numbers starting at index 10.
                options.Sizing = reader.GetLogicalAt(context, 7);
                // Rotation is the truncated number at index 8, which Validate has already checked
                // lies within 0 to 15.
                options.Rotation = (int)reader.GetNumberAt(context, 8);
                options.Label = reader.GetTextAt(context, 9);
                ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 10);
                return new CalcValue()
                {
                    UserValue = (object)options
                };
            }

            /// <summary>
            /// The checks run in order with &amp;&amp;: non-empty data, then the enum names at
            /// indexes 3, 4, 5 and 6, then the number at 8 within 0 to 15.
            /// </summary>
            private bool Validate(EvalContext context, ArgumentReader reader)
            {
                return ArgumentParser.ValidateNotEmpty(context, reader) && this.ValidateEccMode(context, reader) && this.ValidateShape(context, reader) && this.ValidateFormat(context, reader) && this.ValidateMode(context, reader) && ArgumentParser.IsWithinRange(context, (int)reader.GetNumberAt(context, 8), reader, 0, 15);
            }

            /// <summary>
            /// Enum.TryParse without ignoreCase is case-sensitive, and it also accepts digit
            /// strings; the parsed value is not kept.
            /// </summary>
            internal bool ValidateEccMode(EvalContext context, ArgumentReader reader)
            {
                if (!Enum.TryParse<EccMode>(reader.GetTextAt(context, 3), out EccMode result))
                {
                    context.Error = CalcError.Value;
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Same pattern as ValidateEccMode, applied to the ImageSquareSize name at index 4.
            /// </summary>
            internal bool ValidateShape(EvalContext context, ArgumentReader reader)
            {
                if (!Enum.TryParse<ImageSquareSize>(reader.GetTextAt(context, 4), out ImageSquareSize result))
                {
                    context.Error = CalcError.Value;
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Same pattern, applied to the EncodingMode name at index 5.
            /// </summary>
            internal bool ValidateFormat(EvalContext context, ArgumentReader reader)
            {
                if (!Enum.TryParse<EncodingMode>(reader.GetTextAt(context, 5), out EncodingMode result))
                {
                    context.Error = CalcError.Value;
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Same pattern, applied to the DataMatrixSize name at index 6.
            /// </summary>
            internal bool ValidateMode(EvalContext context, ArgumentReader reader)
            {
                if (!Enum.TryParse<DataMatrixSize>(reader.GetTextAt(context, 6), out DataMatrixSize result))
                {
                    context.Error = CalcError.Value;
                    return false;
                }
                return true;
            }
        }
    /// <summary>
    /// BC_PDF417 returns BarcodeSizeOptions, whose three integer settings come from texts that are
    /// range-checked before use.
    /// </summary>
    internal class BarcodePdf417Function : ElementFunction
    {
      public BarcodePdf417Function()
        : base(new string[1]{ "BC_PDF417" })
      {
        // Indexes 3 to 5 default to "auto" and index 6 to false; indexes 7 to 10 are the trailing
        // numbers.
        this.FixedArguments = new OperandList(new Operand[11]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "auto", false, false),
          new Operand(ArgumentValueFlags.Logical, (object) false, false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      /// <summary>
      /// The texts at 3, 4 and 5 become ints through GetIntOr with a fallback of -1 once Validate
      /// has range-checked them; Sizing at this level is the logical at 6, while the base-class
      /// Sizing takes the trailing numbers from index 7.
      /// </summary>
      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!BarcodePdf417Function.Validate(context, reader))
          return new CalcValue();
        BarcodeSizeOptions options = new BarcodeSizeOptions();
        options.Type = BarcodeType.PDF417;
        ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
        ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
        ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
        options.Data = ArgumentParser.GetIntOr(reader.GetScalarAt(context, 3), -1);
        options.Caption = ArgumentParser.GetIntOr(reader.GetScalarAt(context, 4), -1);
        options.Checksum = ArgumentParser.GetIntOr(reader.GetScalarAt(context, 5), -1);
        options.Sizing = reader.GetLogicalAt(context, 6);
        ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 7);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }

      /// <summary>
      /// Index 3 is checked by ValidateIntOrAuto against 0 to 8, index 4 against 3 to 90 and index
      /// 5 against 1 to 30, stopping at the first failure.
      /// </summary>
      private static bool Validate(EvalContext context, ArgumentReader reader)
      {
        return ArgumentParser.ValidateNotEmpty(context, reader) && ArgumentParser.ValidateIntOrAuto(context, reader.GetTextAt(context, 3), reader, 0, 8) && (ArgumentParser.ValidateIntOrAuto(context, reader.GetTextAt(context, 4), reader, 3, 90) && ArgumentParser.ValidateIntOrAuto(context, reader.GetTextAt(context, 5), reader, 1, 30));
      }
    }
    /// <summary>
    /// BC_EAN13 returns BarcodeLabelOptions; the label settings start at index 7 and the trailing
    /// numbers at index 13.
    /// </summary>
    internal class BarcodeEan13Function : ElementFunction
    {

            public BarcodeEan13Function() : base(new string[] { "BC_EAN13" })
            {
                this.FixedArguments = new OperandList(new Operand[]
                {
                    new Operand(ArgumentValueFlags.Text),
                    new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "1", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "bottom", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "top", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "sans-serif", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "none", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "center", false, false),
                    new Operand(ArgumentValueFlags.Text, (object) "12", false, false),
                    new Operand(ArgumentValueFlags.Number),
                    new Operand(ArgumentValueFlags.Number),
                    new Operand(ArgumentValueFlags.Number),
                    new Operand(ArgumentValueFlags.Number)
                });
            }

            /// <summary>
            /// Index 3 goes through FormulaUtil.ToBoolean, which receives the default "1" when the
            /// argument is omitted; index 5 is the add-on text that ValidateAddOn checked.
            /// </summary>
            protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
            {
                if (!this.Validate(context, reader))
                    return new CalcValue();
                BarcodeLabelOptions options = new BarcodeLabelOptions();
                ((BarcodeOptions2)options).Type = BarcodeType.EAN13;
                ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
                ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
                ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
                options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
                options.Data = reader.GetTextAt(context, 4);
                options.Caption = reader.GetTextAt(context, 5);
                options.Checksum = reader.GetTextAt(context, 6);
                options.Sizing = ArgumentParser.BuildLabelSettings(context, reader, 7);
                ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 13);
                return new CalcValue()
                {
                    UserValue = (object)options
                };
            }

            /// <summary>
            /// Runs the non-empty check, ValidateFloatLength with 14, the check digit and the
            /// add-on in that order, stopping at the first failure.
            /// </summary>
            private bool Validate(EvalContext context, ArgumentReader reader)
            {
                return ArgumentParser.ValidateNotEmpty(context, reader) && ArgumentParser.ValidateFloatLength(context, 14, reader) && this.ValidateDigits(context, reader) && this.ValidateAddOn(context, reader);
            }

            /// <summary>
            /// Only a 13-character value has its check digit verified; values of any other length
            /// pass this step and are left to the other checks.
            /// </summary>
            internal bool ValidateDigits(EvalContext context, ArgumentReader reader)
            {
                if (reader.GetTextAt(context, 0).Length == 13 && !ArgumentParser.ValidateCheckDigit(context, reader, 13))
                {
                    context.Error = CalcError.Value;
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Empty add-on text passes. Otherwise the text must parse as an int whose printed form
            /// is 2 or 5 characters long: "12" and "12345" pass, "123" fails, "05" fails because it
            /// prints as "5", and "ab" fails because the failed parse leaves 0.
            /// </summary>
            internal bool ValidateAddOn(EvalContext context, ArgumentReader reader)
            {
                string str = reader.GetTextAt(context, 5);
                if (int.TryParse(str, out int result) || string.IsNullOrEmpty(str))
                {
                    if (result.ToString().Length == 2 || result.ToString().Length == 5)
                    {
                        return true;
                    }
                    if (string.IsNullOrEmpty(str))
                    {
                        return true;
                    }
                }
                context.Error = CalcError.Value;
                return false;
            }
        }
    /// <summary>
    /// BC_EAN8 returns BarcodeFooterOptions; the label settings start at index 5 and the trailing
    /// numbers at index 11.
    /// </summary>
    internal class BarcodeEan8Function : ElementFunction
    {
      public BarcodeEan8Function()
        : base(new string[1]{ "BC_EAN8" })
      {
        this.FixedArguments = new OperandList(new Operand[15]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "1", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "bottom", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "sans-serif", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "none", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "center", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "12", false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      /// <summary>
      /// Index 3 passes through FormulaUtil.ToBoolean, and BuildLabelSettings groups the label
      /// arguments starting at index 5.
      /// </summary>
      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!BarcodeEan8Function.Validate(context, reader))
          return new CalcValue();
        BarcodeFooterOptions options = new BarcodeFooterOptions();
        ((BarcodeOptions2)options).Type = BarcodeType.EAN8;
        options.Checksum = reader.GetTextAt(context, 0);
        ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
        ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
        options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
        options.Data = reader.GetTextAt(context, 4);
        options.Caption = ArgumentParser.BuildLabelSettings(context, reader, 5);
        options.Sizing = ArgumentParser.GetNullableInts(context, reader, 11);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }

      /// <summary>
      /// The check digit of an 8-character value is tested before the non-empty check; after that,
      /// the value must be non-empty and pass ValidateFloatLength with 9.
      /// </summary>
      private static bool Validate(EvalContext context, ArgumentReader reader)
      {
        if (reader.GetTextAt(context, 0).Length == 8 && !ArgumentParser.ValidateCheckDigit(context, reader, 8))
          return false;
        return ArgumentParser.ValidateNotEmpty(context, reader) && ArgumentParser.ValidateFloatLength(context, 9, reader);
      }
    }
    /// <summary>
    /// BC_CODABAR returns BarcodeCaptionOptions; the text at index 6 must pass ValidateTwoOrThree,
    /// and the data must pass ValidateCodabar.
    /// </summary>
    internal class BarcodeCodabarFunction : ElementFunction
    {
      public BarcodeCodabarFunction()
        : base(new string[1]{ "BC_CODABAR" })
      {
        this.FixedArguments = new OperandList(new Operand[17]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "1", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "bottom", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "3", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "sans-serif", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "none", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "center", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "12", false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      /// <summary>
      /// Index 3 goes through ToBoolean, indexes 4 to 6 are stored as text, the label settings
      /// start at index 7 and the trailing numbers at index 13.
      /// </summary>
      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!BarcodeCodabarFunction.Validate(context, reader))
          return new CalcValue();
        BarcodeCaptionOptions options = new BarcodeCaptionOptions();
        ((BarcodeOptions2)options).Type = BarcodeType.Codabar;
        ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
        ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
        ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
        options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
        options.Data = reader.GetTextAt(context, 4);
        options.Caption = reader.GetTextAt(context, 5);
        options.Checksum = reader.GetTextAt(context, 6);
        options.Sizing = ArgumentParser.BuildLabelSettings(context, reader, 7);
        ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 13);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }

      /// <summary>
      /// Index 6 is read before the chain runs, so its text is fetched even when the data turns out
      /// to be empty.
      /// </summary>
      private static bool Validate(EvalContext context, ArgumentReader reader)
      {
        string str = reader.GetTextAt(context, 6);
        return ArgumentParser.ValidateNotEmpty(context, reader) && ArgumentParser.ValidateTwoOrThree(context, str) && ArgumentParser.ValidateCodabar(context, reader);
      }
    }
    /// <summary>
    /// BC_CODE39 returns BarcodeLayoutOptions; the data is checked against a fixed character set,
    /// or by ValidateAscii when index 8 reads as true.
    /// </summary>
    internal class BarcodeCode39Function : ElementFunction
    {
      public BarcodeCode39Function()
        : base(new string[1]{ "BC_CODE39" })
      {
        this.FixedArguments = new OperandList(new Operand[19]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "1", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "bottom", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "3", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "sans-serif", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "none", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "center", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "12", false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!this.Validate(context, reader))
          return new CalcValue();
        BarcodeLayoutOptions options = new BarcodeLayoutOptions();
        ((BarcodeOptions2)options).Type = BarcodeType.Code39;
        ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
        ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
        ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
        options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
        options.Data = reader.GetTextAt(context, 4);
        options.Caption = reader.GetTextAt(context, 5);
        options.Checksum = reader.GetTextAt(context, 6);
        options.Sizing = reader.GetTextAt(context, 7);
        options.Right = reader.GetTextAt(context, 8);
        options.Font = ArgumentParser.BuildLabelSettings(context, reader, 9);
        ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 15);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }

      private bool Validate(EvalContext context, ArgumentReader reader)
      {
        // The data text is split into chars before any check runs; ValidateCharSet later receives
        // this array.
        char[] charArray = reader.GetTextAt(context, 0).ToCharArray();
        // The set holds 43 characters: seven symbols including space, the digits 0 to 9, and
        // upper-case A to Z; lower-case letters are not in it.
        HashSet<char> hashSet = new HashSet<char>()
        {
          '%',
          ' ',
          '$',
          '/',
          '.',
          '-',
          '+',
          '0',
          '1',
          '2',
          '3',
          '4',
          '5',
          '6',
          '7',
          '8',
          '9',
          'A',
          'B',
          'C',
          'D',
          'E',
          'F',
          'G',
          'H',
          'I',
          'J',
          'K',
          'L',
          'M',
          'N',
          'O',
          'P',
          'Q',
          'R',
          'S',
          'T',
          'U',
          'V',
          'W',
          'X',
          'Y',
          'Z'
        };
        // Index 7 must pass ValidateTwoOrThree, and this check runs only after the non-empty and
        // character checks have passed.
        return ArgumentParser.ValidateNotEmpty(context, reader) && this.ValidateCharacters(context, hashSet, charArray, reader) && ArgumentParser.ValidateTwoOrThree(context, reader.GetTextAt(context, 7));
      }

      /// <summary>
      /// bool.TryParse leaves result false for text it cannot parse, so only "true" in any letter
      /// case selects ValidateAscii, while "false", "yes" or "" all use the character set.
      /// </summary>
      private bool ValidateCharacters(EvalContext context, HashSet<char> allowed, char[] chars, ArgumentReader reader)
      {
        bool result;
        bool.TryParse(reader.GetTextAt(context, 8), out result);
        if (result)
        {
          return ArgumentParser.ValidateAscii(context, reader, result, 0);
        }
        return ArgumentParser.ValidateCharSet(context, allowed, chars, reader);
      }
    }
    /// <summary>
    /// BC_CODE49 returns BarcodeBorderOptions; indexes 5 and 6 are read through GetArgumentText
    /// instead of GetTextAt.
    /// </summary>
    internal class BarcodeCode49Function : ElementFunction
    {
      public BarcodeCode49Function()
        : base(new string[1]{ "BC_CODE49" })
      {
        this.FixedArguments = new OperandList(new Operand[17]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "1", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "bottom", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "0", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "sans-serif", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "none", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "center", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "12px", false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      /// <summary>
      /// Index 3 goes through ToBoolean, the label settings start at index 7 and the trailing
      /// numbers at index 13.
      /// </summary>
      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!BarcodeCode49Function.Validate(context, reader))
          return new CalcValue();
        BarcodeBorderOptions options = new BarcodeBorderOptions();
        ((BarcodeOptions2)options).Type = BarcodeType.Code49;
        ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
        ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
        ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
        options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
        options.Data = reader.GetTextAt(context, 4);
        options.Caption = ArgumentParser.GetArgumentText(context, reader, 5);
        options.Checksum = ArgumentParser.GetArgumentText(context, reader, 6);
        options.Sizing = ArgumentParser.BuildLabelSettings(context, reader, 7);
        ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 13);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }

      private static bool Validate(EvalContext context, ArgumentReader reader)
      {
        // ValidateAscii is always called with true here, so every Code49 value takes the ASCII
        // check and no character set is used.
        return ArgumentParser.ValidateNotEmpty(context, reader) && ArgumentParser.ValidateAscii(context, reader, true, 0);
      }
    }
    /// <summary>
    /// BC_CODE93 returns BarcodeQuietZoneOptions; the text at index 6 chooses between the
    /// 43-character set and ValidateAscii.
    /// </summary>
    internal class BarcodeCode93Function : ElementFunction
    {
      public BarcodeCode93Function()
        : base(new string[1]{ "BC_CODE93" })
      {
        this.FixedArguments = new OperandList(new Operand[17]
        {
          new Operand(ArgumentValueFlags.Text),
          new Operand(ArgumentValueFlags.Text, (object) "black", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "white", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "1", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "bottom", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "false", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "sans-serif", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "normal", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "none", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "center", false, false),
          new Operand(ArgumentValueFlags.Text, (object) "12", false, false),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number),
          new Operand(ArgumentValueFlags.Number)
        });
      }

      protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
      {
        if (!BarcodeCode93Function.Validate(context, reader))
          return new CalcValue();
        BarcodeQuietZoneOptions options = new BarcodeQuietZoneOptions();
        ((BarcodeOptions2)options).Type = BarcodeType.Code93;
        ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
        ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
        ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
        options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
        options.Data = reader.GetTextAt(context, 4);
        options.Caption = reader.GetTextAt(context, 5);
        options.Checksum = reader.GetTextAt(context, 6);
        options.Sizing = ArgumentParser.BuildLabelSettings(context, reader, 7);
        ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 13);
        return new CalcValue()
        {
          UserValue = (object) options
        };
      }

      private static bool Validate(EvalContext context, ArgumentReader reader)
      {
        if (!ArgumentParser.ValidateNotEmpty(context, reader))
          return false;
        char[] charArray = reader.GetTextAt(context, 0).ToCharArray();
        HashSet<char> hashSet = new HashSet<char>()
        {
          '%',
          ' ',
          '$',
          '/',
          '.',
          '-',
          '+',
          '0',
          '1',
          '2',
          '3',
          '4',
          '5',
          '6',
          '7',
          '8',
          '9',
          'A',
          'B',
          'C',
          'D',
          'E',
          'F',
          'G',
          'H',
          'I',
          'J',
          'K',
          'L',
          'M',
          'N',
          'O',
          'P',
          'Q',
          'R',
          'S',
          'T',
          'U',
          'V',
          'W',
          'X',
          'Y',
          'Z'
        };
        bool result;
        // Index 6 has three outcomes: "false" in any case runs the character-set check, "true"
        // runs ValidateAscii, and text that is not a boolean skips both, so non-empty data then
        // passes.
        if (bool.TryParse(reader.GetTextAt(context, 6), out result) && !result)
        {
          if (!ArgumentParser.ValidateCharSet(context, hashSet, charArray, reader))
            return false;
        }
        else if (result)
          return ArgumentParser.ValidateAscii(context, reader, result, 0);
        // Reached after a passing character-set check, or when index 6 is not a boolean.
        return true;
      }
    }
}
