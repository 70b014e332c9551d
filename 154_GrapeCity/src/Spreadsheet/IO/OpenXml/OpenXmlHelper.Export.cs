using System.Globalization;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Small export and import steps of the helpers: whether references fit the .xlsx sheet,
    /// ST_DispBlanksAs and the unit values of VML styles.
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// True when every reference, moved down by rowOffset and right by columnOffset (the header
        /// rows and columns exported as cells), still lies inside the .xlsx sheet size limits:
        /// 1,048,576 rows and 16,384 columns.
        /// </summary>
        internal static bool IsExportable(Reference[] refs, int rowOffset, int columnOffset)
        {
            foreach (var r in refs)
            {
                if (r._row2 + rowOffset >= 1048576 || r._column2 + columnOffset >= 16384)
                    return false;
            }
            return true;
        }

        /// <summary>ST_DispBlanksAs as the chart writer writes it: "gap" NotPlotted, "span" Interpolated, any other Zero.</summary>
        internal static DisplayBlanksAs ParseDisplayBlanksAs(string text)
        {
            switch (text)
            {
                case "gap": return DisplayBlanksAs.NotPlotted;
                case "span": return DisplayBlanksAs.Interpolated;
                default: return DisplayBlanksAs.Zero;
            }
        }

        /// <summary>The name ParseDisplayBlanksAs reads back (gap, span, zero).</summary>
        internal static string Unparse(DisplayBlanksAs value)
        {
            switch (value)
            {
                case DisplayBlanksAs.NotPlotted: return "gap";
                case DisplayBlanksAs.Interpolated: return "span";
                default: return "zero";
            }
        }

        /// <summary>
        /// A VML style value such as "39.75pt" (the length characters of text from startIndex): the
        /// number, and in unit the letters after it ("pt", "in"; empty when there are none). A value
        /// that is no number is 0.
        /// </summary>
        internal static double ParserUnitValue(string text, int startIndex, int length, out string unit)
        {
            string value = text.Substring(startIndex, length).Trim();
            int end = 0;
            while (end < value.Length && (char.IsDigit(value[end]) || value[end] == '.' || value[end] == '-' || value[end] == '+'))
                end++;
            unit = value.Substring(end).Trim();
            double.TryParse(value.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
            return number;
        }

        /// <summary>
        /// A VML fraction value (the image data's gain): "NNNf" in 65535ths, as the blacklevel next
        /// to it is read, else a plain number.
        /// </summary>
        internal static double ParseDoubleIn6553Fraction(string text)
        {
            int last = text.Length - 1;
            if (text[last] == 'f')
                return int.Parse(text.Substring(0, last), CultureInfo.InvariantCulture) / 65535d;
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cell an A1 text names (a selection's activeCell, "B3"): row and column; both stay as
        /// they were when the text is no reference.
        /// </summary>
        internal static void ParseCellReference(string text, ref int row, ref int column)
        {
            var reference = new GrapeCity.CalcEngine.RangeReference();
            if (GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(text, 0, 0, ref reference))
            {
                row = reference.Row;
                column = reference.Column;
            }
        }

        /// <summary>
        /// The objectType of a form control's properties part (x14 formControlPr, ST_ObjectType) by the
        /// control's kind; null for a kind it has no name for. The flag is true at the only caller;
        /// what false would change is not shown: the same names.
        /// </summary>
        internal static string GetObjectType(GrapeCity.Spreadsheet.FormControls.Control control, bool flag)
        {
            switch (control.FormControlType)
            {
                case GrapeCity.Spreadsheet.Drawing.FormControl.Button: return "Button";
                case GrapeCity.Spreadsheet.Drawing.FormControl.DropDown: return "Drop";
                case GrapeCity.Spreadsheet.Drawing.FormControl.CheckBox: return "CheckBox";
                case GrapeCity.Spreadsheet.Drawing.FormControl.Spinner: return "Spin";
                case GrapeCity.Spreadsheet.Drawing.FormControl.ListBox: return "List";
                case GrapeCity.Spreadsheet.Drawing.FormControl.OptionButton: return "Radio";
                case GrapeCity.Spreadsheet.Drawing.FormControl.GroupBox: return "GBox";
                case GrapeCity.Spreadsheet.Drawing.FormControl.Label: return "Label";
                case GrapeCity.Spreadsheet.Drawing.FormControl.ScrollBar: return "Scroll";
                default: return null;
            }
        }

        /// <summary>
        /// A constant as the formula of a validation (formula1/formula2): numbers (dates and times
        /// as their serial number) in invariant form, TRUE/FALSE, an error's text, a text in quotes
        /// with its quotes doubled; a list's constant is its text as a quoted list literal. Without
        /// a prefix (the sheet's own form) the element holds the text, with one (the extension form)
        /// the text sits in xm:f, as the rule's formulas are written beside it.
        /// </summary>
        internal static void WritePrimitiveAsFormula(System.Xml.XmlWriter writer, string prefix, string localName, GrapeCity.CalcEngine.PrimitiveValue value, bool isList)
        {
            string text;
            switch (value._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Number:
                    text = value._number.ToString("R", CultureInfo.InvariantCulture);
                    break;
                case GrapeCity.CalcEngine.ValueType.Integer:
                    text = value._integer.ToString(CultureInfo.InvariantCulture);
                    break;
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    text = value._date.ToOADate().ToString("R", CultureInfo.InvariantCulture);
                    break;
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    text = value._timeSpan.TotalDays.ToString("R", CultureInfo.InvariantCulture);
                    break;
                case GrapeCity.CalcEngine.ValueType.Logical:
                    text = value._boolean ? "TRUE" : "FALSE";
                    break;
                case GrapeCity.CalcEngine.ValueType.Error:
                    text = GrapeCity.CalcEngine.FormulaEngine.UnparseError(value._error);
                    break;
                default:
                    text = value._text ?? string.Empty;
                    isList = true;
                    break;
            }
            if (isList)
            {
                var sb = new System.Text.StringBuilder(text.Length + 2);
                AppendFormula(sb, text, 0, text.Length);
                text = sb.ToString();
            }
            if (prefix == null)
            {
                writer.WriteElementString(localName, text);
                return;
            }
            writer.WriteStartElement(prefix, localName, null);
            writer.WriteElementString("xm", "f", null, text);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The part of text from start, length characters, as a quoted formula text: in quotes, its
        /// quotes doubled (as a list's fallback formula is written).
        /// </summary>
        internal static void AppendFormula(System.Text.StringBuilder sb, string text, int start, int length)
        {
            sb.Append('"');
            for (int i = start, end = start + length; i < end; i++)
            {
                char c = text[i];
                if (c == '"')
                    sb.Append('"');
                sb.Append(c);
            }
            sb.Append('"');
        }

        /// <summary>
        /// A list of references such as an sqref ("A1 B2:C3", or "A1,B2:C3" with ',' as separator),
        /// each part in A1 form or, when isA1 is false, R1C1; null when a part is no reference. No
        /// caller passes the last flag other than false, and it changes nothing here.
        /// </summary>
        internal static Reference[] ParseSequenceReferences(this string text, char separator = ' ', bool isA1 = true, bool flag = false)
        {
            string[] parts = text.Split(separator);
            var refs = new Reference[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                var reference = new GrapeCity.CalcEngine.RangeReference();
                if (part.Length == 0 || !(isA1 ? GrapeCity.CalcEngine.FormulaEngine.TryParseA1ReferenceInternal(part, 0, 0, ref reference) : GrapeCity.CalcEngine.FormulaEngine.TryParseR1C1ReferenceInternal(part, ref reference)))
                    return null;
                refs[i] = (Reference)reference;
            }
            return refs;
        }

        /// <summary>
        /// The first count references as an sqref, separated by spaces (what ParseSequenceReferences
        /// reads back), each moved down by rowOffset and right by columnOffset (the header rows and
        /// columns exported as cells, as IsExportable counts them); a whole row or column keeps its
        /// -1 side. Callers pass true for conditional formats and validations and false for
        /// selections; no file shows what the flag changes, so both write the same.
        /// </summary>
        internal static void WriteSequenceReferences(this System.Xml.XmlWriter writer, Reference[] refs, int count, int rowOffset, int columnOffset, bool flag)
        {
            for (int i = 0; i < count; i++)
            {
                Reference r = refs[i];
                int row = r._row >= 0 ? r._row + rowOffset : r._row, row2 = r._row >= 0 ? r._row2 + rowOffset : r._row2;
                int column = r._column >= 0 ? r._column + columnOffset : r._column, column2 = r._column >= 0 ? r._column2 + columnOffset : r._column2;
                if (i > 0)
                    writer.WriteString(" ");
                writer.WriteString(row >= 0 && column >= 0 && row == row2 && column == column2
                    ? GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(row, column)
                    : GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(row, column, row2, column2));
            }
        }

        /// <summary>
        /// The colour transforms (a:lumMod, a:tint ...) inside the element the reader is on (a chart
        /// colour style's cs:variation), in document order, read as SchemeColor reads them (hue
        /// angles in 60000ths of a degree as a fraction of a turn); other children are skipped. The
        /// reader is left on the element's end tag. transform is the single transform when there is
        /// just one (SchemeColor keeps one apart from many), else empty. No caller passes the flag
        /// other than true; it changes nothing here.
        /// </summary>
        internal static GrapeCity.Core.ColorTransform[] ReadColorTransforms(System.Xml.XmlReader reader, out GrapeCity.Core.ColorTransform transform, bool flag)
        {
            var list = new System.Collections.Generic.List<GrapeCity.Core.ColorTransform>();
            if (!reader.IsEmptyElement)
            {
                int depth = reader.Depth;
                while (reader.Read() && !(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Depth == depth))
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                        continue;
                    if (SwitchMapper.ColorTransformTypeMap.TryGetValue(reader.LocalName, out var type))
                    {
                        var text = reader.GetAttribute("val");
                        int value = text == null ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
                        list.Add(type == GrapeCity.Core.ColorTransformType.Hue || type == GrapeCity.Core.ColorTransformType.HueOffset
                            ? new GrapeCity.Core.ColorTransform(type, value / 21600000.0)
                            : new GrapeCity.Core.ColorTransform(type, value));
                    }
                    reader.IgnoreReadingElement();
                }
            }
            transform = list.Count == 1 ? list[0] : GrapeCity.Core.ColorTransform.Identity;
            return list.ToArray();
        }

        /// <summary>
        /// An a:gsLst (what GradientBrush writes): each a:gs's pos (ST_PositiveFixedPercentage, as
        /// ReadAttributeAsST_Percentage reads it) and its colour element, read by SchemeColor.Import;
        /// a stop without a colour keeps the empty colour. The reader is left on the list's end tag.
        /// </summary>
        internal static GrapeCity.Drawing.SchemeGradientStop[] ReadGradientStopList(System.Xml.XmlReader reader)
        {
            var stops = new System.Collections.Generic.List<GrapeCity.Drawing.SchemeGradientStop>();
            if (reader.IsEmptyElement)
                return stops.ToArray();
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                    continue;
                if (reader.LocalName != "gs")
                {
                    reader.IgnoreReadingElement();
                    continue;
                }
                double position = reader.MoveToAttribute("pos") ? ReadAttributeAsST_Percentage(reader) : 0;
                reader.MoveToElement();
                var color = new GrapeCity.Core.SchemeColor();
                if (!reader.IsEmptyElement)
                {
                    int stopDepth = reader.Depth;
                    while (reader.Read() && !(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Depth == stopDepth))
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                            color.Import(reader);
                    }
                }
                stops.Add(new GrapeCity.Drawing.SchemeGradientStop(color, position));
            }
            return stops.ToArray();
        }

        /// <summary>ST_TileFlipMode names in GrapeCity.Drawing.TileFlipMode order (as ImageBrush reads a:tile's flip).</summary>
        internal static readonly string[] TileFlipMode_Texts = { "none", "x", "y", "xy" };

        /// <summary>
        /// The flip attribute the reader is on; -1 (the brushes' unspecified mode) for a name not
        /// among them.
        /// </summary>
        internal static GrapeCity.Drawing.TileFlipMode GetTileFlipMode(System.Xml.XmlReader reader)
        {
            return (GrapeCity.Drawing.TileFlipMode)System.Array.IndexOf(TileFlipMode_Texts, reader.Value);
        }

        /// <summary>
        /// A reader over an XML stream with the package readers' settings, on its root element (as
        /// PackagePartReaderBase.GetReader does for a part).
        /// </summary>
        internal static System.Xml.XmlReader GetReader(System.IO.Stream stream)
        {
            var reader = System.Xml.XmlReader.Create(stream, Readers.PackagePartReaderBase.GetXmlReaderSettings(true));
            reader.MoveToContent();
            return reader;
        }
    

        /// <summary>
        /// A new drawing part of the given content type (the chart's user shapes), numbered by the
        /// context's drawing part counter: /xl/drawings/drawingN.xml, /clipboard/drawings/ for the
        /// clipboard (where drawing1.xml is the clipboard's own drawing). The caller relates it.
        /// </summary>
        internal static GrapeCity.IO.Packaging.PackagePart CreateDrawingPart(GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, string contentType)
        {
            string number = context.RequestExportedDrawingID().ToString(SpreadsheetHelper.InvariantCultureInfo);
            return packagePart.Package.CreatePart(new System.Uri((context.Clipboard ? "/clipboard/drawings/drawing" : "/xl/drawings/drawing") + number + ".xml", System.UriKind.Relative),
                contentType, GrapeCity.IO.Packaging.CompressionOption.Normal);
        }

        /// <summary>
        /// The sheet's own hidden rows (the row axis' hidden bitmap, when it is not the layout's) as
        /// axisHiddenBitmap: one item a run, start and end inclusive, as WorksheetReader.ReadAxisHiddenBitmap
        /// reads them back (element name "item" as the tags beside it in the same extension).
        /// </summary>
        internal static void ExportHiddenBitmap(System.Xml.XmlWriter writer, ExportContext context, Worksheet worksheet)
        {
            IntervalBitmap runs = new IntervalBitmap();
            worksheet.LayoutManager._rowAxis._axisHiddenBitmap.CopyTo(runs);
            writer.WriteStartElement("axisHiddenBitmap");
            for (int i = 0; i < runs._elementCount; i++)
            {
                writer.WriteStartElement("item");
                writer.WriteAttributeString("start", runs._startIndexes[i].ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteAttributeString("end", runs._endIndexes[i].ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
