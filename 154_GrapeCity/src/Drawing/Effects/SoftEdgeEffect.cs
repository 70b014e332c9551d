using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>Edges faded out over the radius, in pixels (softEdge).</summary>
    public class SoftEdgeEffect : Effect
    {
        private double _radius;

        public double Radius { get => _radius; set => _radius = value; }

        public override Effect Clone() => new SoftEdgeEffect { _radius = _radius };

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a is SoftEdgeEffect other && other._radius == _radius;

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            writer.WriteStartElement("a", "softEdge", null);
            writer.WriteAttributeString("rad", context.UnitConverter.PixelsToEmus(_radius).ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            var value = reader.GetAttribute("rad");
            if (value != null)
                _radius = context.UnitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            reader.IgnoreReadingElement();
        }
    }
}
