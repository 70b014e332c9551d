using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// The colour of a shape's 3-D extrusion or contour (a:extrusionClr, a:contourClr). The default
    /// value names no colour: the renderer's own is used then.
    /// </summary>
    internal struct ExtrusionContourColor
    {
        internal SchemeColor _color;
        internal bool _specified;

        internal ExtrusionContourColor(bool specified)
        {
            _color = default(SchemeColor);
            _specified = specified;
        }

        internal bool IsEmpty
        {
            get { return !_specified && _color.IsEmpty; }
        }

        internal void Import(XmlReader reader)
        {
            _specified = true;
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType == XmlNodeType.Element)
                    _color.Import(reader);
            }
        }

        internal void Export(XmlWriter writer, string name)
        {
            if (IsEmpty)
                return;
            writer.WriteStartElement("a", name, null);
            _color.Export(writer, null, "a");
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The 3-D properties of a shape (a:sp3d): its distance from the ground plane, the height of its
    /// extrusion, the width of its contour, their colours and the material of its surface. Lengths
    /// are kept in pixels, as the other drawing lengths are; 0 is the schema's default for each.
    /// Bevels and extensions are not kept.
    /// </summary>
    internal sealed class Shape3D
    {
        internal double _z;
        internal double _extrusionHeight;
        internal double _contourWidth;
        internal PresetMaterial _prstMaterial = PresetMaterial.Unspecified;
        internal ExtrusionContourColor _extrusionColor;
        internal ExtrusionContourColor _contourColor;

        // ST_PresetMaterialType names, indexed by PresetMaterial's numbers (0, Unspecified, has none).
        private static readonly string[] s_materials =
        {
            null, "legacyMatte", "legacyPlastic", "legacyMetal", "legacyWireframe", "matte", "plastic", "metal",
            "warmMatte", "translucentPowder", "powder", "dkEdge", "softEdge", "clear", "flat", "softmetal",
        };

        internal double ContourWidth
        {
            get { return _contourWidth; }
            set { _contourWidth = value; }
        }

        internal Shape3D Clone()
        {
            return (Shape3D)MemberwiseClone();
        }

        /// <summary>
        /// This shape's 3-D properties with those the other one sets laid over them.
        /// </summary>
        internal Shape3D Composite(Shape3D above)
        {
            var r = Clone();
            if (above._z != 0)
                r._z = above._z;
            if (above._extrusionHeight != 0)
                r._extrusionHeight = above._extrusionHeight;
            if (above._contourWidth != 0)
                r._contourWidth = above._contourWidth;
            if (above._prstMaterial != PresetMaterial.Unspecified)
                r._prstMaterial = above._prstMaterial;
            if (!above._extrusionColor.IsEmpty)
                r._extrusionColor = above._extrusionColor;
            if (!above._contourColor.IsEmpty)
                r._contourColor = above._contourColor;
            return r;
        }

        /// <summary>
        /// Reads an a:sp3d element (the reader is on it).
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter)
        {
            _z = ReadLength(reader, "z", unitConverter);
            _extrusionHeight = ReadLength(reader, "extrusionH", unitConverter);
            _contourWidth = ReadLength(reader, "contourW", unitConverter);
            int material = Array.IndexOf(s_materials, reader.GetAttribute("prstMaterial"));
            if (material > 0)
                _prstMaterial = (PresetMaterial)material;
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.LocalName)
                {
                    case "extrusionClr":
                        _extrusionColor.Import(reader);
                        break;
                    case "contourClr":
                        _contourColor.Import(reader);
                        break;
                    default:
                        reader.IgnoreReadingElement();
                        break;
                }
            }
        }

        internal void Export(XmlWriter writer, ExportContext context)
        {
            writer.WriteStartElement("a", "sp3d", null);
            WriteLength(writer, "z", _z, context.UnitConverter);
            WriteLength(writer, "extrusionH", _extrusionHeight, context.UnitConverter);
            WriteLength(writer, "contourW", _contourWidth, context.UnitConverter);
            if (_prstMaterial != PresetMaterial.Unspecified)
                writer.WriteAttributeString("prstMaterial", s_materials[(int)_prstMaterial]);
            _extrusionColor.Export(writer, "extrusionClr");
            _contourColor.Export(writer, "contourClr");
            writer.WriteEndElement();
        }

        private static double ReadLength(XmlReader reader, string name, UnitConverter unitConverter)
        {
            long emus;
            return long.TryParse(reader.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out emus)
                ? unitConverter.EmusToPixelsFP(emus)
                : 0;
        }

        private static void WriteLength(XmlWriter writer, string name, double pixels, UnitConverter unitConverter)
        {
            if (pixels != 0)
                writer.WriteAttributeString(name, unitConverter.PixelsToEmus(pixels).ToString(CultureInfo.InvariantCulture));
        }
    }
}
