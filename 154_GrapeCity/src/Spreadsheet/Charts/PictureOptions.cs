/*
 * Reads and writes the picture-fill options of a chart element's pictureOptions XML element, and
 * can copy them. Import takes the values from the child elements it knows and skips the others.
 * Export writes each apply flag only when it is false, always writes the format and stack unit,
 * and maps unknown formats to stretch. A new instance has all three apply flags false, so
 * exporting one unchanged writes all three as "0".
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.Charts
{
	internal class PictureOptions
	{
		internal void Import(XmlReader reader)
		{
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				// Reading stops at the first end element, which closes pictureOptions.
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement)
					{
						break;
					}
				}
				else
				{
					switch (reader.LocalName)
					{
					case "applyToEnd":
						this._applyToEnd = reader.GetValAttributeAsBoolean(true);
						break;
					case "applyToFront":
						this._applyToFront = reader.GetValAttributeAsBoolean(true);
						break;
					case "applyToSides":
						this._applyToSides = reader.GetValAttributeAsBoolean(true);
						break;
					case "pictureFormat":
						this._pictureFormat = reader.ReadPictureFormat();
						break;
					case "pictureStackUnit":
						this._pictureStackUnit = reader.GetValAttributeAsDouble();
						break;
					default:
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
					}
				}
			}
		}

		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "pictureOptions", null);
			if (!this._applyToFront)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "applyToFront", "0", prefix);
			}
			if (!this._applyToSides)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "applyToSides", "0", prefix);
			}
			if (!this._applyToEnd)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "applyToEnd", "0", prefix);
			}
			// Stack and StackScale have their own names; any other format is written as "stretch".
			string val = "stretch";
			switch (this._pictureFormat)
			{
			case PictureFormat.Stack:
				val = "stack";
				break;
			case PictureFormat.StackScale:
				val = "stackScale";
				break;
			default:
				val = "stretch";
				break;
			}
			OpenXmlHelper.WritePropertyWithVal(writer, "pictureFormat", val, prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "pictureStackUnit", this._pictureStackUnit, prefix);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Copies all five option fields into a new instance.
		/// </summary>
		internal PictureOptions Clone()
		{
			PictureOptions pictureOptions = new PictureOptions();
			pictureOptions._pictureStackUnit = this._pictureStackUnit;
			pictureOptions._pictureFormat = this._pictureFormat;
			pictureOptions._applyToEnd = this._applyToEnd;
			pictureOptions._applyToSides = this._applyToSides;
			pictureOptions._applyToFront = this._applyToFront;
			return pictureOptions;
		}

		private bool _applyToEnd;

		private bool _applyToFront;

		private bool _applyToSides;

		private PictureFormat _pictureFormat;

		private double _pictureStackUnit;
	}
}
