using System;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>A fill laid over the shape with a blend mode (fillOverlay).</summary>
    public class FillOverlayEffect : Effect
    {
        // Attribute values in the order of BlendMode (ST_BlendMode).
        private static readonly string[] BlendNames = { "over", "mult", "screen", "darken", "lighten" };

        private Brush _fill = Brush.Empty;
        private BlendMode _blend;

        public Brush Fill { get => _fill; set => _fill = value; }

        public BlendMode Blend { get => _blend; set => _blend = value; }

        public override Effect Clone() => new FillOverlayEffect { _fill = _fill, _blend = _blend };

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a is FillOverlayEffect other && other._blend == _blend && Equals(other._fill, _fill);

        internal override bool IsEffectStyleRef() => _fill != null && _fill.IsSchemeBased();

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            writer.WriteStartElement("a", "fillOverlay", null);
            writer.WriteAttributeString("blend", BlendNames[(int)_blend]);
            _fill?.WriteXml(writer, part, context, option, ref index, "a");
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            int blend = Array.IndexOf(BlendNames, reader.GetAttribute("blend"));
            if (blend >= 0)
                _blend = (BlendMode)blend;
            _fill = ShapeProperties.ImportFill(reader, part, context);
        }
    }
}
