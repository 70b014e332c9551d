using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>
    /// A shadow inside the shape's edges (innerShdw): colour, blur radius and distance in pixels,
    /// direction in degrees. <see cref="OuterShadowEffect"/> adds the outer shadow's scaling, skew
    /// and alignment.
    /// </summary>
    public class InnerShadowEffect : Effect, IColorContainer
    {
        internal SchemeColor _e;
        private double _direction;
        private double _distance;
        private double _radius;
        private bool _visible = true;

        public SchemeColor Color { get => _e; set => _e = value; }
        public double Direction { get => _direction; set => _direction = value; }
        public double Distance { get => _distance; set => _distance = value; }
        public double Radius { get => _radius; set => _radius = value; }
        public bool Visible { get => _visible; set => _visible = value; }

        private protected virtual InnerShadowEffect CreateInstance() => new InnerShadowEffect();

        public override Effect Clone()
        {
            var copy = CreateInstance();
            copy._e = _e;
            copy._direction = _direction;
            copy._distance = _distance;
            copy._radius = _radius;
            copy._visible = _visible;
            return copy;
        }

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default)
        {
            var other = a as InnerShadowEffect;
            return other != null && base.Equals(a, colorStyle, b) && other._direction == _direction && other._distance == _distance
                && other._radius == _radius && other._visible == _visible && other._e.Equals(_e);
        }

        internal override bool IsEffectStyleRef() => _e.m_aa();

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            writer.WriteStartElement("a", "innerShdw", null);
            if (_radius != 0.0)
                writer.WriteAttributeString("blurRad", context.UnitConverter.PixelsToEmus(_radius).ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (_distance != 0.0)
                writer.WriteAttributeString("dist", context.UnitConverter.PixelsToEmus(_distance).ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (_direction != 0.0)
                writer.WriteAttributeString("dir", ((int)(_direction * 60000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
            _e.Export(writer, null, "a");
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            var unitConverter = context.UnitConverter;
            string value;
            if ((value = reader.GetAttribute("blurRad")) != null)
                _radius = unitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("dist")) != null)
                _distance = unitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("dir")) != null)
                _direction = long.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 60000.0;
            ReadColor(reader, ref _e);
        }

        /// <summary>Reads the colour child of the effect element the reader is on, skipping other children.</summary>
        internal static void ReadColor(XmlReader reader, ref SchemeColor color)
        {
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    return;
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.LocalName)
                {
                    case "scrgbClr":
                    case "srgbClr":
                    case "hslClr":
                    case "sysClr":
                    case "schemeClr":
                    case "prstClr":
                        color.Import(reader);
                        break;
                    default:
                        reader.IgnoreReadingElement();
                        break;
                }
            }
        }
    }
}
