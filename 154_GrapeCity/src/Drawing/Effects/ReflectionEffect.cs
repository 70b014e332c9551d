using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>
    /// A mirror image under the shape (reflection): blur radius and distance in pixels, directions
    /// in degrees, alphas and their positions as fractions 0..1, scales as factors, skews in degrees.
    /// The defaults are the schema's.
    /// </summary>
    public class ReflectionEffect : Effect
    {
        public double Radius { get; set; }
        public double Distance { get; set; }
        public double Direction { get; set; }
        public double FadeDirection { get; set; } = 90.0;
        public double StartAlpha { get; set; } = 1.0;
        public double StartAlphaPosition { get; set; }
        public double EndAlpha { get; set; }
        public double EndAlphaPosition { get; set; } = 1.0;
        public double HorizontalScalingFactor { get; set; } = 1.0;
        public double VerticalScalingFactor { get; set; } = 1.0;
        public double HorizontalSkew { get; set; }
        public double VerticalSkew { get; set; }
        public RectAlignment Alignment { get; set; } = RectAlignment.Bottom;
        public bool RotateWithShape { get; set; } = true;
        public bool Visible { get; set; } = true;

        public override Effect Clone() => (ReflectionEffect)MemberwiseClone();

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a is ReflectionEffect o && o.Radius == Radius && o.Distance == Distance && o.Direction == Direction
            && o.FadeDirection == FadeDirection && o.StartAlpha == StartAlpha && o.StartAlphaPosition == StartAlphaPosition
            && o.EndAlpha == EndAlpha && o.EndAlphaPosition == EndAlphaPosition && o.HorizontalScalingFactor == HorizontalScalingFactor
            && o.VerticalScalingFactor == VerticalScalingFactor && o.HorizontalSkew == HorizontalSkew && o.VerticalSkew == VerticalSkew
            && o.Alignment == Alignment && o.RotateWithShape == RotateWithShape && o.Visible == Visible;

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            var units = context.UnitConverter;
            writer.WriteStartElement("a", "reflection", null);
            WriteIf(writer, "blurRad", units.PixelsToEmus(Radius), 0);
            WriteIf(writer, "stA", Percent(StartAlpha), 100000);
            WriteIf(writer, "stPos", Percent(StartAlphaPosition), 0);
            WriteIf(writer, "endA", Percent(EndAlpha), 0);
            WriteIf(writer, "endPos", Percent(EndAlphaPosition), 100000);
            WriteIf(writer, "dist", units.PixelsToEmus(Distance), 0);
            WriteIf(writer, "dir", Angle(Direction), 0);
            WriteIf(writer, "fadeDir", Angle(FadeDirection), 5400000);
            WriteIf(writer, "sx", Percent(HorizontalScalingFactor), 100000);
            WriteIf(writer, "sy", Percent(VerticalScalingFactor), 100000);
            WriteIf(writer, "kx", Angle(HorizontalSkew), 0);
            WriteIf(writer, "ky", Angle(VerticalSkew), 0);
            if (Alignment != RectAlignment.Bottom)
                WriteAlignment(writer, Alignment);
            if (!RotateWithShape)
                writer.WriteAttributeString("rotWithShape", "0");
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            var units = context.UnitConverter;
            string value;
            if ((value = reader.GetAttribute("blurRad")) != null) Radius = units.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("stA")) != null) StartAlpha = ReadInt(value) / 100000.0;
            if ((value = reader.GetAttribute("stPos")) != null) StartAlphaPosition = ReadInt(value) / 100000.0;
            if ((value = reader.GetAttribute("endA")) != null) EndAlpha = ReadInt(value) / 100000.0;
            if ((value = reader.GetAttribute("endPos")) != null) EndAlphaPosition = ReadInt(value) / 100000.0;
            if ((value = reader.GetAttribute("dist")) != null) Distance = units.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("dir")) != null) Direction = ReadInt(value) / 60000.0;
            if ((value = reader.GetAttribute("fadeDir")) != null) FadeDirection = ReadInt(value) / 60000.0;
            if ((value = reader.GetAttribute("sx")) != null) HorizontalScalingFactor = ReadInt(value) / 100000.0;
            if ((value = reader.GetAttribute("sy")) != null) VerticalScalingFactor = ReadInt(value) / 100000.0;
            if ((value = reader.GetAttribute("kx")) != null) HorizontalSkew = ReadInt(value) / 60000.0;
            if ((value = reader.GetAttribute("ky")) != null) VerticalSkew = ReadInt(value) / 60000.0;
            if (reader.MoveToAttribute("algn"))
            {
                Alignment = ReadAlignment(reader);
                reader.MoveToElement();
            }
            if ((value = reader.GetAttribute("rotWithShape")) != null) RotateWithShape = value == "1" || value == "true";
            reader.IgnoreReadingElement();
        }

        private static int ReadInt(string value) => int.Parse(value, SpreadsheetHelper.InvariantCultureInfo);

        private static long Percent(double fraction) => (long)System.Math.Round(fraction * 100000.0);

        private static long Angle(double degrees) => (long)System.Math.Round(degrees * 60000.0);

        private static void WriteIf(XmlWriter writer, string name, long value, long schemaDefault)
        {
            if (value != schemaDefault)
                writer.WriteAttributeString(name, value.ToString(SpreadsheetHelper.InvariantCultureInfo));
        }
    }
}
