using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>
    /// A preset shadow (prstShdw): one of the 20 shadow presets (shdw1 .. shdw20, in the order of
    /// <see cref="Effects.PresetShadow"/>) with its colour, distance and direction.
    /// </summary>
    public class PresetShadowEffect : OuterShadowEffect
    {
        private PresetShadow _preset = PresetShadow.Unspecified;

        public PresetShadow PresetShadow { get => _preset; set => _preset = value; }

        private protected override InnerShadowEffect CreateInstance() => new PresetShadowEffect();

        public override Effect Clone()
        {
            var copy = (PresetShadowEffect)base.Clone();
            copy._preset = _preset;
            return copy;
        }

        internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a is PresetShadowEffect other && other._preset == _preset && base.Equals(a, colorStyle, b);

        internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
        {
            writer.WriteStartElement("a", "prstShdw", null);
            if (_preset != PresetShadow.Unspecified)
                writer.WriteAttributeString("prst", "shdw" + ((int)_preset + 1).ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (Distance != 0.0)
                writer.WriteAttributeString("dist", context.UnitConverter.PixelsToEmus(Distance).ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (Direction != 0.0)
                writer.WriteAttributeString("dir", ((int)(Direction * 60000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
            _e.Export(writer, null, "a");
            writer.WriteEndElement();
        }

        internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
        {
            string value;
            if ((value = reader.GetAttribute("prst")) != null && value.StartsWith("shdw")
                && int.TryParse(value.Substring(4), System.Globalization.NumberStyles.None, SpreadsheetHelper.InvariantCultureInfo, out int number)
                && number >= 1 && number <= (int)PresetShadow.Unspecified)
                _preset = (PresetShadow)(number - 1);
            if ((value = reader.GetAttribute("dist")) != null)
                Distance = context.UnitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("dir")) != null)
                Direction = long.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 60000.0;
            ReadColor(reader, ref _e);
        }
    }
}
