/*
 * Reads and writes a DrawingML effectStyle element. Reading walks the child elements: effectLst
 * becomes the Effects array through ShapeProperties.ImportEffects, a camera inside scene3d becomes
 * Scene, and any other child is skipped. Writing emits effectStyle containing an effectLst with
 * the effects in order, followed by the scene if one exists.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

internal struct EffectStyle
{
	public GrapeCity.Drawing.Effects.Effect[] Effects;

	internal GrapeCity.Spreadsheet.Drawing.Scene3D Scene;

	internal void ReadEffectStyle(XmlReader reader, PackagePart part, ImportContext context)
	{
		// The loop runs only while the next node is an element, so it stops at the first
		// non-element node, such as the parent's end tag.
		while (reader.Read() && reader.NodeType == XmlNodeType.Element)
		{
			switch (reader.LocalName)
			{
				case "effectLst":
					// An empty effectLst leaves Effects unchanged, which means null if it was
					// never set.
					if (!reader.IsEmptyElement)
					{
						DynamicArray<GrapeCity.Drawing.Effects.Effect> effects = new DynamicArray<GrapeCity.Drawing.Effects.Effect>(0);
						GrapeCity.Spreadsheet.Drawing.ShapeProperties.ImportEffects(reader, part, context, ref effects);
						Effects = effects.ToArray();
					}
					break;
				case "scene3d":
					if (!reader.IsEmptyElement)
					{
						// Only a non-empty camera child creates and imports a new Scene. An empty
						// camera leaves Scene as it was, and every other scene3d child is skipped.
						while (reader.Read() && reader.NodeType == XmlNodeType.Element)
						{
							string childName = reader.LocalName;
							if (childName == "camera")
							{
								if (!reader.IsEmptyElement)
								{
									Scene = new GrapeCity.Spreadsheet.Drawing.Scene3D();
									Scene.Import(reader, context.UnitConverter);
								}
							}
							else
							{
								OpenXmlHelper.IgnoreReadingElement(reader);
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

	internal void WriteEffectStyle(XmlWriter writer, PackagePart part, ExportContext context, ref int fillIndex)
	{
		writer.WriteStartElement("a", "effectStyle", null);
		writer.WriteStartElement("a", "effectLst", null);
		// When Effects is null, an empty effectLst element is still written.
		int num = ((Effects != null) ? Effects.Length : 0);
		for (int i = 0; i < num; i++)
		{
			// fillIndex is passed by reference into each effect's call in order, so each call sees
			// the value left by the one before it.
			Effects[i].m_d(writer, part, context, forStroke: false, ref fillIndex);
		}
		writer.WriteEndElement();
		if (Scene != null)
		{
			Scene.Export(writer);
		}
		writer.WriteEndElement();
	}
}
