/*
 * Parses a chart color-style part into a ColorStyle. The root's meth and id attributes are read
 * first. Then each color child becomes a SchemeColor and each variation child becomes an array of
 * color transforms, both kept in document order. The reader is opened, used and disposed inside
 * Load. The passed-in colorStyle is not used, and a fresh ColorStyle is built from the collected
 * arrays.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	internal sealed class ChartColorStyleReader : PackagePartReader<ColorStyle>
	{
		public override ColorStyle Load(PackagePart packagePart, ImportContext context, ColorStyle colorStyle = null)
		{
			DynamicArray<SchemeColor> colors = new DynamicArray<SchemeColor>(6);
			DynamicArray<ColorTransform[]> variation = new DynamicArray<ColorTransform[]>(9);
			ColorStyleMethod meth = ColorStyleMethod.Cycle; int id = 0;
			// Attributes are read before any Read call, so this relies on GetReader leaving the
			// reader positioned on the root element.
			using (XmlReader xmlReader = PackagePartReaderBase.GetReader(packagePart, true, false))
			{
				xmlReader.MoveToFirstAttribute();
				do
				{
					string attributeName = xmlReader.LocalName;
					switch (attributeName)
					{
						case "meth":
							{
								meth = Charts.Extensions.ParseColorStyleMethod(xmlReader.Value);
							}
							break;
						case "id":
							{
								// int.Parse throws on a non-numeric id, and that exception leaves
								// Load.
								id = int.Parse(xmlReader.Value);
							}
							break;
						default: break;
					}
				}
				while (xmlReader.MoveToNextAttribute());
				bool endReached = false;
				while (!endReached && xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						case XmlNodeType.EndElement:
							endReached = true;
							break;
						case XmlNodeType.Element:
							{
								switch (xmlReader.LocalName)
								{
									case "scrgbClr":
									case "srgbClr":
									case "prstClr":
									case "hslClr":
									case "sysClr":
									case "schemeClr":
										{
											SchemeColor schemeColor = new SchemeColor(); schemeColor.Import(xmlReader);
											colors.Add(ref schemeColor);
										}
										break;
									case "variation":
										{
											if (xmlReader.IsEmptyElement)
											{
												// An empty variation adds a null entry rather than
												// nothing, so every later variation keeps an index
												// that matches its position in the file.
												variation.Add(null);
											}
											else
											{
												ColorTransform transform;
												ColorTransform[] transforms = OpenXmlHelper.ReadColorTransforms(xmlReader, out transform, true);
												variation.Add(transforms);
											}

										}
										break;
									default:
										OpenXmlHelper.IgnoreReadingElement(xmlReader);
										break;
								}
							}
							break;
						default:
							{
							}
							break;
					}
				}
			}
			return new ColorStyle(id, meth, colors.ToArray(), variation.ToArray());
		}
	}
}
