using System.Globalization;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
    /// <summary>
    /// Writes a chart part (c:chartSpace) in the order ChartReader reads it back: date1904, lang,
    /// roundedCorners, style, protection, chart, then the chart area's spPr and txPr held by the
    /// frame. Also writes the point lists of the chart caches and literals.
    /// </summary>
    sealed class ChartWriter : PackagePartWriter<ChartObject>
    {
        private const string C14Namespace = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";

        public override void Save(ChartObject chartObject, PackagePart packagePart, ExportContext context)
        {
            // The part numbers its own relationships from 1.
            int rId = 1;
            SaveInternal(chartObject, packagePart, context, ref rId);
        }

        /// <summary>
        /// As Save, handing back the part's relationship counter so the caller relates the chart's
        /// style and colour parts from this chart part (where ChartReader looks for them).
        /// </summary>
        internal void SaveInternal(ChartObject chartObject, PackagePart packagePart, ExportContext context, ref int rId)
        {
            using (var writer = GetWriter(packagePart))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("c", "chartSpace", "http://schemas.openxmlformats.org/drawingml/2006/chart");
                writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
                writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                writer.WritePropertyWithVal("date1904", chartObject._date1904, "c");
                if (!string.IsNullOrEmpty(chartObject._lang))
                    writer.WritePropertyWithVal("lang", chartObject._lang, "c");
                writer.WritePropertyWithVal("roundedCorners", chartObject._roundedCorners, "c");
                // Styles above 100 are the c14 ones (101-148); readers without c14 take style - 100.
                int style = chartObject._style;
                if (style > 100)
                    OpenXmlHelper.WriteAlternateContent(writer, "c14", C14Namespace,
                        () => writer.WritePropertyWithVal("style", style, "c14"),
                        () => writer.WritePropertyWithVal("style", style - 100, "c"));
                else if (style > 0)
                    writer.WritePropertyWithVal("style", style, "c");
                WriteProtection(writer, chartObject._protection);

                var frame = chartObject._parent as GraphicFrame;
                chartObject.Export(writer, packagePart, context, frame, ref rId, "c");
                if (frame != null)
                {
                    frame.ShapeProperties?.Export(writer, packagePart, context, ref rId, frame, false, "spPr", "c");
                    frame._txBody?.WriteBody(writer, packagePart, context, false, ref rId, "txPr", "c", false);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// ChartReader starts from full protection and clears the flags whose element says 0, so
        /// only a protection other than the default is written, as those cleared flags.
        /// </summary>
        private static void WriteProtection(XmlWriter writer, ChartProtection protection)
        {
            if (protection == ChartProtection.Default)
                return;
            writer.WriteStartElement("c", "protection", null);
            WriteClearedFlag(writer, protection, ChartProtection.ChartObject, "chartObject");
            WriteClearedFlag(writer, protection, ChartProtection.Data, "data");
            WriteClearedFlag(writer, protection, ChartProtection.Formatting, "formatting");
            WriteClearedFlag(writer, protection, ChartProtection.Selection, "selection");
            WriteClearedFlag(writer, protection, ChartProtection.UserInterface, "userInterface");
            writer.WriteEndElement();
        }

        private static void WriteClearedFlag(XmlWriter writer, ChartProtection protection, ChartProtection flag, string name)
        {
            if ((protection & flag) == 0)
                writer.WritePropertyWithVal(name, false, "c");
        }

        /// <summary>
        /// Writes ptCount (the number of values given) and one pt per text value, its text in a v
        /// child when encapsulateValue is set (strCache, strLit), else as the pt's own text.
        /// </summary>
        internal static void WriteArrayValue(XmlWriter writer, StringValue[] values, int count, bool encapsulateValue, string prefix)
        {
            writer.WritePropertyWithVal("ptCount", count, prefix);
            for (int i = 0; i < count; i++)
                values[i].Export(writer, prefix, encapsulateValue);
        }

        /// <summary>
        /// Writes ptCount and one pt per number (numCache, numLit): idx, its own format code when
        /// it has one, and the value in a v child. Empty values (blank cells) get no pt.
        /// </summary>
        internal static void WriteArrayValue(XmlWriter writer, NumberValue[] values, int count, string prefix)
        {
            writer.WritePropertyWithVal("ptCount", count, prefix);
            for (int i = 0; i < count; i++)
            {
                var value = values[i];
                if (value.IsEmptyValue())
                    continue;
                writer.WriteStartElement(prefix, "pt", null);
                writer.WriteAttributeString("idx", value._idx.ToString(CultureInfo.InvariantCulture));
                if (!value._numFmt.IsEmpty())
                    writer.WriteAttributeString("formatCode", value._numFmt.FormatCode);
                writer.WriteStartElement(prefix, "v", null);
                writer.WriteString(value._value.ToString("R", CultureInfo.InvariantCulture));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
