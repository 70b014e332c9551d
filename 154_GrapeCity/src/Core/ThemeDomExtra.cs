/*
 * Holds two theme pieces: a named scheme color, and an effect style that is read from and written
 * to DrawingML. EffectStyle.Import fills an effect array and a camera-based Scene3D from the
 * element's children. Export writes them back, always wrapping the effects in an effectLst
 * element.
 */
using System.Xml;
using System.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Runtime.InteropServices;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Core
{
    [StructLayout(LayoutKind.Auto)]
    internal struct CustomColor
    {
        /// <summary>
        /// Default starts with an empty name, not null, and leaves _color at its default value.
        /// </summary>
        internal static CustomColor Default = new CustomColor()
        {
            _name = "",
        };
        internal string _name;
        internal SchemeColor _color;
    }

    internal struct EffectStyle
    {
        public Effect[] Effects;
        internal Scene3D _scene3D;
        internal void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            // The caller must have the reader on the effectStyle element itself, because this loop
            // reads its children directly. An empty effectLst leaves Effects as it was.
            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "effectLst":
                        if (!reader.IsEmptyElement)
                        {
                            DynamicArray<Effect> list = new DynamicArray<Effect>(0);
                            ShapeProperties.ImportEffects(reader, packagePart, context, ref list);
                            this.Effects = list.ToArray();
                        }
                        break;
                    case "scene3d":
                        if (!reader.IsEmptyElement)
                        {
                            // Inside scene3d only the camera child is read, and all its other
                            // children are skipped. Each non-empty camera replaces _scene3D.
                            while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.LocalName)
                                {
                                    case "camera":
                                        if (!reader.IsEmptyElement)
                                        {
                                            this._scene3D = new Scene3D();
                                            this._scene3D.Import(reader, context.UnitConverter);
                                        }
                                        break;
                                    default:
                                        reader.IgnoreReadingElement();
                                        break;
                                }
                            }
                        }
                        break;
                    default:
                        reader.IgnoreReadingElement();
                        break;
                }
            }
        }
        internal void Export(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, ref int rImageId)
        {
            writer.WriteStartElement("a", "effectStyle", null);
            writer.WriteStartElement("a", "effectLst", null);
            // A null effect array counts as zero effects, so an empty effectLst is still written.
            int count = this.Effects == null ? 0 : this.Effects.Length;
            for (int i = 0; i < count; i++)
            {
                this.Effects[i].WriteContent(writer, packagePart, context, false, ref rImageId);
            }
            writer.WriteEndElement();
            if (_scene3D != null)
            {
                _scene3D.Export(writer);
            }
            writer.WriteEndElement();
        }
    }
}
