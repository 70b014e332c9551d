/*
 * Holds one effect style that is read from and written to Open XML drawing markup: an array of
 * effects and optional 3-D scene settings. ReadEffectStyle walks the child elements. It fills
 * EffectList from an effectLst element and SceneProperties from a camera element nested in
 * scene3d, and it skips all other elements. WriteEffectStyle writes the same structure back and
 * passes one shared id counter through each effect's writer.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing.Effects;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal struct EffectStyle
{
    public Effect[] EffectList;
    internal Scene3D SceneProperties;
    internal void ReadEffectStyle(XmlReader reader, PackagePart part, ImportContext context)
    {
        // The loop ends at the first node read that is not an element, such as the parent's end
        // tag, so only consecutive child elements are consumed.
        while (reader.Read() && (reader.NodeType == XmlNodeType.Element))
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case ("effectLst"):
                    // An empty effectLst leaves EffectList unchanged.
                    if (reader.IsEmptyElement == false)
                    {
                        var effects = new DynamicArray<Effect>(0);
                        ShapeProperties.ImportEffects(reader, part, context, ref effects);
                        EffectList = effects.ToArray();
                    }
                    break;
                case ("scene3d"):
                    {
                        if (reader.IsEmptyElement == false)
                        {
                            while (reader.Read() && (reader.NodeType == XmlNodeType.Element))
                            {
                                switch (reader.LocalName)
                                {
                                    case ("camera"):
                                        if (reader.IsEmptyElement == false)
                                        {
                                            // A Scene3D is created only for a non-empty camera
                                            // element; otherwise SceneProperties keeps its
                                            // previous value.
                                            SceneProperties = new Scene3D();
                                            SceneProperties.Import(reader, context.UnitConverter);
                                        }
                                        break;
                                    default:
                                        OpenXmlHelper.IgnoreReadingElement(reader);
                                        break;
                                }
                            }
                        }
                    }
                    break;
                default:
                    OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
            }
        }
    }
    internal void WriteEffectStyle(XmlWriter writer, PackagePart part, ExportContext context, ref int id)
    {
        writer.WriteStartElement("a", "effectStyle", null);
        writer.WriteStartElement("a", "effectLst", null);
        // A null EffectList gives a length of 0, so an empty effectLst element is still written.
        for (int length = EffectList == null ? 0 : EffectList.Length, i = 0; i < length; i++)
            EffectList[i].WriteContent(writer, part, context, false, ref id);
        writer.WriteEndElement();

        // Scene output is written only when SceneProperties is not null.
        SceneProperties?.Export(writer);

        writer.WriteEndElement();
    }
}
