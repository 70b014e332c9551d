using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>A coloured blur around the shape's edges (glow); the radius is in pixels.</summary>
    public class GlowEffect : Effect, IColorContainer
    {
        private SchemeColor _color;
        private double _radius;

        public SchemeColor Color { get => _color; set => _color = value; }
        public double Radius { get => _radius; set => _radius = value; }

        public override Effect Clone() => new GlowEffect { _color = _color, _radius = _radius };

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a is GlowEffect other && other._radius == _radius && other._color.Equals(_color);

        internal override void ExpandBounds(ref Rectangle bounds) => bounds.Inflate(_radius, _radius);

        internal override bool IsEffectStyleRef() => _color.m_aa();

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            writer.WriteStartElement("a", "glow", null);
            if (_radius != 0.0)
                writer.WriteAttributeString("rad", context.UnitConverter.PixelsToEmus(_radius).ToString(SpreadsheetHelper.InvariantCultureInfo));
            _color.Export(writer, null, "a");
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            var value = reader.GetAttribute("rad");
            if (value != null)
                _radius = context.UnitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            InnerShadowEffect.ReadColor(reader, ref _color);
        }
    }
}
