using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>A blur of the shape (blur): radius in pixels; Grow lets the blur reach past the bounds.</summary>
    public class BlurEffect : Effect
    {
        public double Radius { get; set; }
        public bool Grow { get; set; } = true;

        public override Effect Clone() => new BlurEffect { Radius = Radius, Grow = Grow };

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a is BlurEffect other && other.Radius == Radius && other.Grow == Grow;

        internal override void ExpandBounds(ref Rectangle bounds)
        {
            if (Grow)
                bounds.Inflate(Radius, Radius);
        }

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            writer.WriteStartElement("a", "blur", null);
            if (Radius != 0.0)
                writer.WriteAttributeString("rad", context.UnitConverter.PixelsToEmus(Radius).ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (!Grow)
                writer.WriteAttributeString("grow", "0");
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            string value;
            if ((value = reader.GetAttribute("rad")) != null)
                Radius = context.UnitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("grow")) != null)
                Grow = value == "1" || value == "true";
            reader.IgnoreReadingElement();
        }
    }
}
