/*
 * Converts a worksheet's sparkline groups, and single sparklines, to and from JSON. Writing walks
 * each group in the sheet's SparklineCollection, reached through sheet.Errors, and emits its
 * settings, chart type, optional axis range and one object per sparkline with its cell and data
 * range. Reading reverses this: DeserializeObject builds a group, fills it from the setting, type
 * and sparkline keys, and resolves the range text through the workbook's calculation engine
 * relative to a sparkline's cell. Each written setting key is read back into the same group member
 * it was written from, so any change to those pairs has to be made on both sides.
 */
using System;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    internal class SparklineSerializer
    {
        /// <summary>
        /// Used only to record the invalid-axis error before it is thrown.
        /// </summary>
        private static readonly ILogger _logger = LogHelper.GetLogger<SparklineSerializer>();

        #region SerializeObject

        /// <summary>
        /// Writes the sheet's groups as the sparklineGroups array property; the cast requires
        /// sheet.Errors to be a SparklineCollection.
        /// </summary>
        public static void WriteSparklineGroups(Worksheet3 sheet, JsonStreamWriter2 serializationData)
        {
            serializationData.WritePropertyName("sparklineGroups");
            serializationData.StartArray();
            foreach (SparklineGroup2 group in ((SparklineCollection)sheet.Errors).Groups)
                SerializeObject(sheet, serializationData, group);

            serializationData.EndArray();
            serializationData.EndProperty();
        }

        /// <summary>
        /// Returns one group as JSON text, the same object that is written inside the array.
        /// </summary>
        public static string GroupToXml(Worksheet3 sheet, SparklineGroup2 group)
        {
            var resultData = new StringJsonWriter();
            SerializeObject(sheet, resultData, group);
            return resultData.ToString();
        }

        /// <summary>
        /// Returns one sparkline as JSON text in the shape that ParseSparkline reads.
        /// </summary>
        public static string SparklineToXml(Worksheet3 sheet, SparklineItem sparkLine)
        {
            var resultData = new StringJsonWriter();
            SerializeSparkLine(sparkLine, resultData, sheet);
            return resultData.ToString();
        }

        /// <summary>
        /// Writes settings first, then displayDateAxis from RightToLeft, the type, the axis and the
        /// sparklines; the reader accepts these keys in any order.
        /// </summary>
        static void SerializeObject(Worksheet3 sheet, JsonStreamWriter2 serializationData, SparklineGroup2 group)
        {
            serializationData.StartObject();
            SerializeSettingSparkLine(sheet, group, serializationData);
            serializationData.WriteProperty("displayDateAxis", group.RightToLeft);

            SerializeSparkLineType(group, serializationData);

            // An empty formula means there is no axis range, so no axisReference is written and
            // axisOrientation is 0.
            var axisAddresss = group.GetFormula();
            if (axisAddresss != "")
            {
                serializationData.WritePropertyName("axisReference");
                var axisAddress = CellRange4.Parse(axisAddresss);
                StyleWriter.WriteRangeRecord(axisAddress, serializationData);
                serializationData.EndProperty();
                // Orientation is 0 for a single-column range, which includes a single cell because
                // this test comes first, and 1 for a single row. A range with several rows and
                // several columns is logged and stops serialization with
                // InvalidOperationException.
                if (axisAddress.ColumnCount == 1)
                {
                    serializationData.WriteProperty("axisOrientation", 0);
                }
                else if (axisAddress.RowCount == 1)
                {
                    serializationData.WriteProperty("axisOrientation", 1);
                }
                else
                {
                    var message = ResourceStrings.ExceptionRangeInvalid2;
                    _logger.LogError(message);
                    throw new InvalidOperationException(message);
                }
            }
            else
            {
                serializationData.WriteProperty("axisOrientation", 0);
            }

            SerializeSparkLines(sheet, group, serializationData);

            serializationData.EndObject();
        }

        static void SerializeSparkLineType(SparklineGroup2 group, JsonStreamWriter2 serializationData)
        {
            // Line maps to 0, Column to 1 and every other type to 2, which the reader turns into
            // ColumnStacked100; the initial -1 is always overwritten.
            var value = -1;
            if (group.SparkType == SparkType.Line)
                value = 0;
            else if (group.SparkType == SparkType.Column)
                value = 1;
            else
                value = 2;
            serializationData.WriteProperty("sparklineType", value);
        }

        static void SerializeSparkLines(Worksheet3 sheet, SparklineGroup2 group, JsonStreamWriter2 serializationData)
        {
            serializationData.WritePropertyName("sparklines");
            serializationData.StartArray();
            foreach (SparklineItem sparkLine in group.Items)
            {
                SerializeSparkLine(sparkLine, serializationData, sheet);
            }

            serializationData.EndArray();
            serializationData.EndProperty();
        }

        static void SerializeSparkLine(SparklineItem sparkLine, JsonStreamWriter2 serializationData, Worksheet3 sheet)
        {
            // The data range text is parsed to get its row, column and size.
            var range = sparkLine.GetReference(null);
            var parsedRange = CellRange4.Parse(range);

            serializationData.StartObject();
            serializationData.WriteProperty("row", sparkLine.Location.Row);
            serializationData.WriteProperty("col", sparkLine.Location.Column);

            // orientation is written only for one-column (0) or one-row (1) ranges, so a block of
            // several rows and columns omits it; the reader ignores the value in either case.
            if (parsedRange.ColumnCount == 1)
            {
                serializationData.WriteProperty("orientation", 0);
            }
            else if (parsedRange.RowCount == 1)
            {
                serializationData.WriteProperty("orientation", 1);
            }

            serializationData.WritePropertyName("data");
            serializationData.StartObject();
            serializationData.WriteProperty("row", parsedRange.Row);
            serializationData.WriteProperty("col", parsedRange.Column);
            serializationData.WriteProperty("rowCount", parsedRange.RowCount);
            serializationData.WriteProperty("colCount", parsedRange.ColumnCount);
            // sheetName is written only when the data range lies on another sheet, and the reader
            // then puts it in front of the range text.
            if (sheet.Name != sparkLine.DataRange.SheetName)
                serializationData.WriteProperty("sheetName", sparkLine.DataRange.SheetName);
            serializationData.EndObject();
            serializationData.EndProperty();

            serializationData.EndObject();
        }

        static void SerializeSettingSparkLine(Worksheet3 sheet, SparklineGroup2 group, JsonStreamWriter2 serializationData)
        {
            serializationData.WritePropertyName("setting");
            serializationData.StartObject();

            //// set default when not set value yet - start
            var defaultcolor = new ExcelColor { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            var defaultcolorColor = new ExcelColor { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            var defaultHighMarkerColor = new ExcelColor { Kind = ColorKind.RGB, Value = ExcelColor.ParseHex("") };
            // A color Kind of 0 counts as unset and is replaced with an RGB default before
            // writing, so serializing changes the group itself.
            if (group.LineColor.Kind == 0)
                group.LineColor = defaultcolor;

            if (group.MarkerColor.Kind == 0)
                group.MarkerColor = defaultcolorColor;

            if (group.FirstPointColor.Kind == 0)
                group.FirstPointColor = defaultHighMarkerColor;

            if (group.LastPointColor.Kind == 0)
                group.LastPointColor = defaultcolorColor;

            if (group.HighPointColor.Kind == 0)
                group.HighPointColor = defaultcolorColor;

            if (group.LowPointColor.Kind == 0)
                group.LowPointColor = defaultcolorColor;

            if (group.NegativePointColor.Kind == 0)
                group.NegativePointColor = defaultcolorColor;

            if (group.MarkersColor.Kind == 0)
                group.MarkersColor = defaultcolorColor;

            //// set default when not set value yet - end
            //// serialize color
            StyleWriter.WriteColorProperty(sheet.Workbook2, "firstMarkerColor", group.HighPointColor, serializationData, false, true, false);
            // Each key takes the group member shown on its line, and DeserializeSettingSparkLine
            // assigns that key back to the same member; for example, highMarkerColor is written
            // from NegativePointColor and read back into it.
            StyleWriter.WriteColorProperty(sheet.Workbook2, "highMarkerColor", group.NegativePointColor, serializationData, false, true, false);
            StyleWriter.WriteColorProperty(sheet.Workbook2, "lastMarkerColor", group.LowPointColor, serializationData, false, true, false);
            StyleWriter.WriteColorProperty(sheet.Workbook2, "lowMarkerColor", group.MarkersColor, serializationData, false, true, false);
            StyleWriter.WriteColorProperty(sheet.Workbook2, "markersColor", group.LastPointColor, serializationData, false, true, false);
            StyleWriter.WriteColorProperty(sheet.Workbook2, "negativeColor", group.MarkerColor, serializationData, false, true, false);
            StyleWriter.WriteColorProperty(sheet.Workbook2, "seriesColor", group.LineColor, serializationData, false, true, false);

            //// serialize DisplayBlanksAs

            if (group.DisplayBlanks == DisplayBlanksAs.Zero)
            {
                // Zero is written as 1, NotPlotted as 0 and Interpolated as 2; any other value
                // writes no displayEmptyCellsAs key.
                serializationData.WriteProperty("displayEmptyCellsAs", 1);
            }
            else if (group.DisplayBlanks == DisplayBlanksAs.NotPlotted)
            {
                serializationData.WriteProperty("displayEmptyCellsAs", 0);
            }
            else if (group.DisplayBlanks == DisplayBlanksAs.Interpolated)
            {
                serializationData.WriteProperty("displayEmptyCellsAs", 2);
            }

            //// serialize Toggle
            serializationData.WriteProperty("rightToLeft", group.Locked);
            // Like the colors, each toggle and manual bound pairs a key with the member on its
            // line, and the reader uses the same pairs; for example, showFirst comes from ShowLow
            // and goes back to ShowLow.
            serializationData.WriteProperty("displayHidden", group.ShowHiddenData);
            serializationData.WriteProperty("displayXAxis", group.ShowAxis);
            serializationData.WriteProperty("showFirst", group.ShowLow);
            serializationData.WriteProperty("showHigh", group.ShowLast);
            serializationData.WriteProperty("showLast", group.ShowNegative);
            serializationData.WriteProperty("showLow", group.ShowHigh);
            serializationData.WriteProperty("showNegative", group.ShowMarkers);
            serializationData.WriteProperty("showMarkers", group.ShowFirst);

            serializationData.WriteProperty("manualMax", group.ManualMin);
            serializationData.WriteProperty("manualMin", group.ManualMax);

            // Line width is held in pixels and written in points; the reader converts it back with
            // PointsToPixels.
            serializationData.WriteProperty("lineWeight", FormulaUtil.PixelsToPoints(group.LineWidth));
            serializationData.WriteProperty("maxAxisType", ConvertSparkLineAxisType(group.AxisGroupMax));
            serializationData.WriteProperty("minAxisType", ConvertSparkLineAxisType(group.AxisGroupMin));

            serializationData.EndObject();
            serializationData.EndProperty();
        }

        /// <summary>
        /// Maps an axis type name to its JSON number: individual is 0, group is 1 and custom is 2.
        /// Any other text, including null, gives 0.
        /// </summary>
        static int ConvertSparkLineAxisType(string source)
        {
            var result = 0;
            switch (source)
            {
                case "individual":
                    result = 0;
                    break;
                case "group":
                    result = 1;
                    break;
                case "custom":
                    result = 2;
                    break;
            }

            return result;
        }

        #endregion

        #region DeserializeObjects

        /// <summary>
        /// Reads an array of group objects, stopping at the EndArray at the array's own depth, and
        /// builds each group through DeserializeObject.
        /// </summary>
        public static void ReadSparklineGroups(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, bool sourceOnly)
        {
            var arrayScope = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                    DeserializeObject(sheet, jsonReader, sourceOnly, null);
            }
        }

        /// <summary>
        /// Parses one group from JSON text. A fresh reader has depth 0, which is also the depth of
        /// the root object's EndObject, so DeserializeObject stops at the end of the root object.
        /// </summary>
        public static SparklineGroup2 ParseSparklineGroup(Worksheet3 sheet, string dataString, bool sourceOnly, CellRange4? axisAddress)
        {
            TextReader stringReader = new StringReader(dataString);
            var jsonReader = new Newtonsoft.Json.JsonTextReader(stringReader);

            return DeserializeObject(sheet, jsonReader, sourceOnly, axisAddress);
        }

        /// <summary>
        /// Parses one sparkline from JSON text and returns it without adding it to any group.
        /// </summary>
        public static SparklineItem ParseSparkline(Worksheet3 sheet, string dataString)
        {
            TextReader stringReader = new StringReader(dataString);
            var jsonReader = new Newtonsoft.Json.JsonTextReader(stringReader);

            return DeserializeSparkLines(sheet, jsonReader);
        }

        static SparklineGroup2 DeserializeObject(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader, bool sourceOnly, CellRange4? axisAddress)
        {
            // The axis is reset here, so only an axisReference key in the JSON supplies one.
            axisAddress = null;
            var objectScope = jsonReader.Depth;

            // When sourceOnly is false, the group joins the sheet's collection before its keys are
            // read, so it stays registered even if parsing throws partway through.
            var sparkLineGroup = new SparklineGroup2(sheet.Errors);
            if (sourceOnly == false)
                sheet.Errors.Groups.Add(sparkLineGroup);
            string axisAddressSheetName = null;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case "setting":
                            jsonReader.Read();
                            DeserializeSettingSparkLine(sparkLineGroup, jsonReader);
                            break;
                        case "displayDateAxis":
                            {
                                jsonReader.Read();
                                sparkLineGroup.RightToLeft = Convert.ToBoolean(jsonReader.Value);
                                break;
                            }
                        case "sparklineType":
                            jsonReader.Read();
                            DeserializeSparkLineType(sparkLineGroup, jsonReader);
                            break;
                        case "axisReference":
                            jsonReader.Read();
                            axisAddress = StyleWriter.ReadRangeWithSheet(jsonReader, out axisAddressSheetName);
                            break;
                        // The axisOrientation value is read past and ignored, because the axis
                        // range alone determines the axis.
                        case "axisOrientation":
                            jsonReader.Read();
                            break;
                        case "sparklines":
                            jsonReader.Read();
                            DeserializeSparkLines(sheet, sparkLineGroup, jsonReader);
                            break;
                        default:
                            break;
                    }
                }
            }

            // The axis text is resolved only after the loop, so axisReference may appear before
            // sparklines. It is evaluated relative to the first sparkline's cell, so a group with
            // an axis needs at least one sparkline. A sheet name, when present, is put in front
            // with an exclamation mark, and the first range of the result becomes DataRange.
            if (axisAddress.HasValue)
            {
                var info = axisAddressSheetName != null ? axisAddressSheetName + "!" + axisAddress : axisAddress.ToString();

                var sheetView2 = (CalcReferenceBase)sheet.Workbook2.CalculationEngine.EvaluateDefinedName(info, sparkLineGroup.Items[0].Location.Row, sparkLineGroup.Items[0].Location.Column);
                var axis = sheetView2.Ranges.ToList<CellReference>()[0];
                sparkLineGroup.DataRange = axis;
            }

            return sparkLineGroup;
        }

        /// <summary>
        /// Reads the setting object, bounded by the depth of the StartObject the reader is
        /// positioned on. Unknown keys are ignored, and axisColor, which the writer does not emit,
        /// is stored in FirstPointColor.
        /// </summary>
        static void DeserializeSettingSparkLine(SparklineGroup2 group, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            var objectScope = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case "axisColor":
                            jsonReader.Read();
                            group.FirstPointColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "firstMarkerColor":
                            jsonReader.Read();
                            group.HighPointColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "highMarkerColor":
                            jsonReader.Read();
                            group.NegativePointColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "lastMarkerColor":
                            jsonReader.Read();
                            group.LowPointColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "lowMarkerColor":
                            jsonReader.Read();
                            group.MarkersColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "markersColor":
                            jsonReader.Read();
                            group.LastPointColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "negativeColor":
                            jsonReader.Read();
                            group.MarkerColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "seriesColor":
                            jsonReader.Read();
                            group.LineColor = StyleWriter.ParseColorInfo(jsonReader.Value as string);
                            break;
                        case "displayEmptyCellsAs":
                            jsonReader.Read();
                            DeserializeDisplayBlanksAs(group, jsonReader);
                            break;
                        case "rightToLeft":
                            jsonReader.Read();
                            group.Locked = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "displayHidden":
                            jsonReader.Read();
                            group.ShowHiddenData = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "displayXAxis":
                            jsonReader.Read();
                            group.ShowAxis = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showFirst":
                            jsonReader.Read();
                            group.ShowLow = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showHigh":
                            jsonReader.Read();
                            group.ShowLast = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showLast":
                            jsonReader.Read();
                            group.ShowNegative = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showLow":
                            jsonReader.Read();
                            group.ShowHigh = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showNegative":
                            jsonReader.Read();
                            group.ShowMarkers = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "showMarkers":
                            jsonReader.Read();
                            group.ShowFirst = Convert.ToBoolean(jsonReader.Value);
                            break;
                        case "manualMax":
                            jsonReader.Read();
                            // The manual bounds are converted with the current culture, which
                            // matters only when they arrive as strings; lineWeight below uses the
                            // invariant provider.
                            group.ManualMin = Convert.ToDouble(jsonReader.Value);
                            break;
                        case "manualMin":
                            jsonReader.Read();
                            group.ManualMax = Convert.ToDouble(jsonReader.Value);
                            break;
                        case "maxAxisType":
                            jsonReader.Read();
                            // Axis types arrive as numbers and are turned into names by the int
                            // overload below.
                            group.AxisGroupMax = ConvertSparkLineAxisType(Convert.ToInt32(jsonReader.Value));
                            break;
                        case "minAxisType":
                            jsonReader.Read();
                            group.AxisGroupMin = ConvertSparkLineAxisType(Convert.ToInt32(jsonReader.Value));
                            break;
                        case "lineWeight":
                            jsonReader.Read();
                            group.LineWidth = FormulaUtil.PointsToPixels(Convert.ToDouble(jsonReader.Value, InvariantFormats.Provider), -1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the string overload: 0 is individual, 1 is group and 2 is custom. Any other
        /// number gives individual, so 5 becomes individual and is written back as 0.
        /// </summary>
        static string ConvertSparkLineAxisType(int source)
        {
            var result = "individual";
            switch (source)
            {
                case 0:
                    result = "individual";
                    break;
                case 1:
                    result = "group";
                    break;
                case 2:
                    result = "custom";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps 0 to NotPlotted, 1 to Zero and 2 to Interpolated; any other number leaves
        /// DisplayBlanks unchanged.
        /// </summary>
        static void DeserializeDisplayBlanksAs(SparklineGroup2 group, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            var value = Convert.ToInt32(jsonReader.Value);
            switch (value)
            {
                case 0:
                    group.DisplayBlanks = DisplayBlanksAs.NotPlotted;
                    break;
                case 1:
                    group.DisplayBlanks = DisplayBlanksAs.Zero;
                    break;
                case 2:
                    group.DisplayBlanks = DisplayBlanksAs.Interpolated;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Maps 0 to Line, 1 to Column and 2 to ColumnStacked100; any other number leaves the type
        /// unchanged.
        /// </summary>
        static void DeserializeSparkLineType(SparklineGroup2 group, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            var value = Convert.ToInt32(jsonReader.Value);
            switch (value)
            {
                case 0:
                    group.SparkType = SparkType.Line;
                    break;
                case 1:
                    group.SparkType = SparkType.Column;
                    break;
                case 2:
                    group.SparkType = SparkType.ColumnStacked100;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Reads the sparklines array and appends each object in it to the group in order,
        /// including items that have no location.
        /// </summary>
        static void DeserializeSparkLines(Worksheet3 sheet, SparklineGroup2 group, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            var arrayScope = jsonReader.Depth;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                    group.Items.Add(DeserializeSparkLines(sheet, jsonReader));
            }
        }

        /// <summary>
        /// Parses one sparkline object. Location is set only when both row and col are present, and
        /// the data range only when a location exists as well, because the range text is evaluated
        /// relative to that cell.
        /// </summary>
        static SparklineItem DeserializeSparkLines(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader jsonReader)
        {
            var objectScope = jsonReader.Depth;
            var sparkLine = new SparklineItem(sheet.Errors as SparklineCollection);
            int? row = null;
            int? col = null;
            CellRange4? dataAddress = null;
            string dataAddressSheetName = null;
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectScope == jsonReader.Depth)
                    break;
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (jsonReader.Value as string)
                    {
                        case "row":
                            jsonReader.Read();
                            row = Convert.ToInt32(jsonReader.Value, InvariantFormats.Provider);
                            break;
                        case "col":
                            jsonReader.Read();
                            col = Convert.ToInt32(jsonReader.Value, InvariantFormats.Provider);
                            break;
                        case "orientation":
                            jsonReader.Read();
                            // The orientation value is converted but discarded, so orientation is
                            // not restored.
                            Convert.ToInt32(jsonReader.Value, InvariantFormats.Provider);
                            break;
                        case "data":
                            jsonReader.Read();
                            dataAddress = StyleWriter.ReadRangeWithSheet(jsonReader, out dataAddressSheetName);
                            break;
                        case "setting":
                            // Nested setting and axisReference values are skipped whole, so their
                            // inner keys cannot be taken for this sparkline's row, col or data.
                            jsonReader.Skip();
                            break;
                        case "axisReference":
                            jsonReader.Skip();
                            break;
                        default:
                            break;
                    }
                }
            }

            if (row.HasValue && col.HasValue)
            {
                sparkLine.Location = new CellRange4(row.Value, col.Value, 1, 1);

                if (dataAddress.HasValue)
                {
                    var info = dataAddressSheetName != null ? dataAddressSheetName + "!" + dataAddress : dataAddress.ToString();
                    sparkLine.DataRange = GetRange(info, sheet, row.Value, col.Value);
                }
            }

            return sparkLine;
        }

        /// <summary>
        /// Evaluates range text as a defined name at the given cell and returns the first cell
        /// reference in the result; the result must be a CalcReferenceBase holding at least one
        /// range.
        /// </summary>
        public static CellReference GetRange(string rangeName, Worksheet3 sheet, int row, int col)
        {
            var sheetView = (CalcReferenceBase)sheet.Workbook2.CalculationEngine.EvaluateDefinedName(rangeName, row, col);
            return sheetView.Ranges.ToList<CellReference>()[0];
        }

        /// <summary>
        /// Returns the largest end row and end column over all sparkline cells, starting from 0. A
        /// sheet without sparklines, or whose Errors is not a SparklineCollection, gives (0, 0).
        /// </summary>
        internal static Tuple<int, int> GetMaxRowAndColumn(Worksheet3 sheet)
        {
            var workSheet = sheet.Errors as SparklineCollection;
            var maxRow = 0;
            var maxCol = 0;
            if (workSheet != null)
            {
                foreach (SparklineGroup2 group in workSheet.Groups)
                {
                    foreach (SparklineItem sparkline in group.Items)
                    {
                        maxRow = Math.Max(maxRow, sparkline.Location.EndRow);
                        maxCol = Math.Max(maxCol, sparkline.Location.EndColumn);
                    }
                }
            }

            return new Tuple<int, int>(maxRow, maxCol);
        }

        #endregion
    }
}
