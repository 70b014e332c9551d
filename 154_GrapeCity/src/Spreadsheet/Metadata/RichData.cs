/*
 * Holds a workbook's rich values, each a structure index plus an ordered list of cell values whose
 * types come from RichValueStructures. On import, LoadRichValueRels fills
 * ImportRichValueRelationships and Import parses the rv elements. GetData then turns a value index
 * into an error, web image or local image CellValue, and swaps a local image's package part for a
 * LocalImage on first use. On export, the Get*RichValueIndex methods append values and return
 * their positions, and Save, SaveRichValueRelationships and SaveWebImages write the collected data
 * out.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Metadata
{
	internal sealed class RichData
	{
		/// <summary>
		/// Structures that each RichValue points to by RichValueStructureId, an index into its
		/// _items.
		/// </summary>
		private RichValueStructures _richValueStructures;

		/// <summary>
		/// A value's position here is the rich value index that the Get* methods return, and Save
		/// writes the values in this order.
		/// </summary>
		internal DynamicArray<RichValue> _items;

		/// <summary>
		/// A web image's position here is stored as its WebImageIdentifier value and read back by
		/// GetData.
		/// </summary>
		internal DynamicArray<WebImageSupportingRichData> _webImageSrds;

		/// <summary>
		/// Cached _items index of the spill error value. This field and the other three error
		/// fields start at -1, meaning not yet created (see GetErrorRichValueIndex).
		/// </summary>
		private int _errorSpillIndex;

		private int _errorUnknownIndex;

		private int _errorFieldIndex;

		private int _errorCalcIndex;

		/// <summary>
		/// Filled in relationship order by LoadRichValueRels. GetData replaces a PackagePart entry
		/// with the LocalImage it builds, so later lookups reuse that image.
		/// </summary>
		internal DynamicArray<object> ImportRichValueRelationships;

		/// <summary>
		/// File names appended by GetLocalImageRichValueIndex. SaveRichValueRelationships numbers
		/// them rId1, rId2 and so on, in order.
		/// </summary>
		internal DynamicArray<string> ExportRichValueRelationships;

		internal RichValueStructures RichValueStructures => _richValueStructures;

		internal RichData(RichValueStructures richValueStructures)
		{
			_richValueStructures = richValueStructures;
			_items = new DynamicArray<RichValue>(0);
			_webImageSrds = new DynamicArray<WebImageSupportingRichData>(0);
			ImportRichValueRelationships = new DynamicArray<object>(0);
			ExportRichValueRelationships = new DynamicArray<string>(0);
			// -1 marks every cached error index as not yet created.
			_errorSpillIndex = (_errorUnknownIndex = (_errorFieldIndex = (_errorCalcIndex = -1)));
		}

		/// <summary>
		/// Appends one resolved part per child element, in document order, so the Nth rel element
		/// becomes index N-1, which a LocalImageIdentifier value refers to.
		/// </summary>
		internal void LoadRichValueRels(PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
		{
			using XmlReader xmlReader = GrapeCity.Spreadsheet.IO.OpenXml.Readers.PackagePartReaderBase.GetReader(packagePart, true);
			// An empty root element means there are no relationships to load.
			if (xmlReader.IsEmptyElement)
			{
				return;
			}
			// The loop ends at the first node that is not an element, such as the root's end tag.
			while (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
			{
				bool isEmptyElement = xmlReader.IsEmptyElement;
				string attribute = xmlReader.GetAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
				ImportRichValueRelationships.Add((object)GrapeCity.Spreadsheet.IO.OpenXml.Readers.PackagePartReaderBase.GetPackagePartFromRelationship(packagePart, attribute));
				// A non-empty element needs one more Read so that the next loop Read lands on the
				// following sibling.
				if (!isEmptyElement)
				{
					xmlReader.Read();
				}
			}
		}

		/// <summary>
		/// Picks a branch by the structure type of the stored value. Other structure types, a
		/// non-integer identifier, or a negative web image identifier all give
		/// CellValue.InvalidInternal.
		/// </summary>
		internal CellValue GetData(int richValueIndex)
		{
			RichValue richValue = _items._innerArray[richValueIndex];
			CellValue[] innerArray = richValue.Datas._innerArray;
			ref RichValueStructure reference = ref _richValueStructures._items._innerArray[richValue.RichValueStructureId];
			switch (reference.Type)
			{
			case RichValueStructureType.Error:
			{
				int index2 = reference.GetIndex("errorType");
				CellValue result2 = innerArray[index2];
				if (result2._valueType == ValueType.Integer)
				{
					// Error codes are stored one lower than the CalcError byte, so a stored 6
					// becomes CalcError 7. This matches the "- 1" in GetErrorRichValueIndex.
					result2.SetValue((CalcError)((byte)result2._integer + 1));
					return result2;
				}
				break;
			}
			case RichValueStructureType.WebImage:
			{
				int index = reference.GetIndex("WebImageIdentifier");
				CellValue result = innerArray[index];
				if (result._valueType == ValueType.Integer)
				{
					WebImage webImage;
					int integer = result._integer;
					if (integer < 0)
					{
						return CellValue.InvalidInternal;
					}
					ref WebImageSupportingRichData reference2 = ref _webImageSrds._innerArray[integer];
					webImage = new WebImage(reference2.Blip);
					index = reference.GetIndex("ImageSizing");
					// ImageSizing and Text are optional, and they are applied only when the
					// structure gives a non-negative index for them.
					if (index >= 0)
					{
						webImage.Sizing = (SizingMode)innerArray[index]._integer;
					}
					index = reference.GetIndex("Text");
					if (index >= 0)
					{
						webImage.AlternateText = innerArray[index]._text;
					}
					result.Object = webImage;
					return result;
				}
				break;
			}
			case RichValueStructureType.LocalImage:
			{
				// Here the integer is a position in ImportRichValueRelationships, which
				// LoadRichValueRels must have filled first.
				int index = reference.GetIndex("_rvRel:LocalImageIdentifier");
				CellValue result = innerArray[index];
				if (result._valueType == ValueType.Integer)
				{
					int integer2 = innerArray[index]._integer;
					object obj = ImportRichValueRelationships._innerArray[integer2];
					// An entry that is no longer a PackagePart was converted on an earlier call. A
					// part is loaded once into a LocalImage and written back into the array, so
					// repeated lookups share one object.
					if (!(obj is PackagePart part))
					{
						result.Object = (LocalImage)obj;
						return result;
					}
					LocalImage localImage = new LocalImage(null);
					localImage.m_c(part);
					ImportRichValueRelationships._innerArray[integer2] = localImage;
					result.Object = localImage;
					return result;
				}
				break;
			}
			}
			return CellValue.InvalidInternal;
		}

		/// <summary>
		/// Parses rvData into _items. Each rv's "s" attribute selects a structure, and each v child
		/// is parsed by the value type that structure declares for its position.
		/// </summary>
		internal void Import(PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
		{
			CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
			using XmlReader xmlReader = GrapeCity.Spreadsheet.IO.OpenXml.Readers.PackagePartReaderBase.GetReader(packagePart, true);
			// A count of zero returns at once. A missing count attribute makes int.Parse throw.
			int num = int.Parse(xmlReader.GetAttribute("count"), (IFormatProvider)invariantCultureInfo);
			if (num == 0)
			{
				return;
			}
			// Structures must be loaded before Import, because each "s" index is checked against
			// this snapshot.
			RichValueStructure[] innerArray2 = _richValueStructures._items._innerArray;
			int structureCount = _richValueStructures._items._size;
			CellValue result = default(CellValue);
			while (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName != "rv")
				{
					GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(xmlReader);
					continue;
				}
				int num3 = int.Parse(xmlReader.GetAttribute("s"), (IFormatProvider)invariantCultureInfo);
				// The unsigned compare rejects negative and too-large indexes in one test. For
				// example, -1 becomes 4294967295.
				if ((uint)num3 >= (uint)structureCount)
				{
					throw new InvalidDataException();
				}
				RichValue richValue = new RichValue(num3);
				int num4 = 0;
				while (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
				{
					if (xmlReader.LocalName != "v")
					{
						GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(xmlReader);
						continue;
					}
					// Reset so that no state from the previous v element carries over.
					result = default(CellValue);
					string text;
					// An empty v element gives empty text. Otherwise the reader moves to the text
					// node, takes its value, and steps onto the end tag.
					if (xmlReader.IsEmptyElement)
					{
						text = "";
					}
					else
					{
						xmlReader.Read();
						text = xmlReader.Value;
						xmlReader.Read();
					}
					// num4 counts only v elements, so skipped unknown children do not shift the
					// positions used to look up value types.
					switch (innerArray2[num3].GetValueType(num4))
					{
					case RichValueValueType.Number:
						result.SetValue(double.Parse(text, (IFormatProvider)invariantCultureInfo));
						break;
					case RichValueValueType.Integer:
						result.SetIntegerValue(int.Parse(text, (IFormatProvider)invariantCultureInfo));
						break;
					case RichValueValueType.Boolean:
						// Only "1" or "true" give true; any other text gives false.
						result.SetValue(text == "1" || text == "true");
						break;
					case RichValueValueType.Error:
						result.SetValue(FormulaEngine.ParseCalcError(text));
						break;
					default:
						result.SetValue(text);
						break;
					}
					richValue.Datas.Add(ref result);
					num4++;
				}
				_items.Add(ref richValue);
			}
		}

		/// <summary>
		/// Builds a new spill value on every call, with no caching. It stores columnCount-1, 8,
		/// rowCount-1 and 1 in that order, so rowCount 3 and columnCount 2 give 1, 8, 2, 1. It
		/// returns the index the value takes in _items.
		/// </summary>
		internal int GetSpillErrorRichValueIndex(int rowCount, int columnCount)
		{
			RichValue value = new RichValue(_richValueStructures.GetSpillErrorStructureIndex());
			CellValue result = default(CellValue);
			result.SetIntegerValue(columnCount - 1);
			value.Datas.Add(ref result);
			// Only _integer changes here; the Integer value type set above stays.
			result._integer = 8;
			value.Datas.Add(ref result);
			result._integer = rowCount - 1;
			value.Datas.Add(ref result);
			result._integer = 1;
			value.Datas.Add(ref result);
			int size = _items._size;
			_items.Add(ref value);
			return size;
		}

		/// <summary>
		/// Returns -1 and adds nothing when Data is not an ImageBrush, Stream or string. Otherwise
		/// it stores the identifier, 1, false, the sizing, the height and width (for custom sizing
		/// only) and the alternate text. That order must match the structure chosen by the custom
		/// flag.
		/// </summary>
		internal int GetWebImageRichValueIndex(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, WebImage webImage)
		{
			bool flag = webImage.Sizing == SizingMode.Custom;
			RichValue value = new RichValue(_richValueStructures.GetWebImageStructureIndex(flag));
			CellValue result = default(CellValue);
			ImageBrush image = webImage.Data switch
			{
				ImageBrush imageBrush => imageBrush, 
				Stream stream => new ImageBrush(stream, (string)null), 
				string fileName => new ImageBrush(fileName), 
				_ => null, 
			};
			if (image == null)
			{
				return -1;
			}
			// The new supporting entry's position becomes the identifier, so GetData can find its
			// blip.
			int size = _webImageSrds._size;
			WebImageSupportingRichData value2 = new WebImageSupportingRichData(image, null);
			_webImageSrds.Add(value2);
			result.SetIntegerValue(size);
			value.Datas.Add(ref result);
			result._integer = 1;
			value.Datas.Add(ref result);
			result.SetValue(false);
			value.Datas.Add(ref result);
			result.SetIntegerValue((int)webImage.Sizing);
			value.Datas.Add(ref result);
			// Custom sizing adds height then width, matching the structure variant requested with
			// the flag.
			if (flag)
			{
				result.SetValue(webImage.Height);
				value.Datas.Add(ref result);
				result.SetValue(webImage.Width);
				value.Datas.Add(ref result);
			}
			result.SetValue(webImage.AlternateText);
			value.Datas.Add(ref result);
			int size2 = _items._size;
			_items.Add(ref value);
			return size2;
		}

		/// <summary>
		/// Stores the identifier, 5, the sizing, and the height and width (for custom sizing only),
		/// then returns the new value's index in _items.
		/// </summary>
		internal int GetLocalImageRichValueIndex(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, LocalImage localImage)
		{
			bool flag = localImage.Sizing == SizingMode.Custom;
			RichValue value = new RichValue(_richValueStructures.GetLocalImageStructureIndex(flag));
			CellValue result = default(CellValue);
			// Only a true result records the file name, whose position later sets its rId number
			// in SaveRichValueRelationships.
			if (localImage._e.m_d(context, localImage, "image", out string fileName))
			{
				ExportRichValueRelationships.Add(fileName);
			}
			int num = localImage._e._a;
			result.SetIntegerValue(num);
			value.Datas.Add(ref result);
			result._integer = 5;
			value.Datas.Add(ref result);
			result.SetIntegerValue((int)localImage.Sizing);
			value.Datas.Add(ref result);
			if (flag)
			{
				result.SetValue(localImage.Height);
				value.Datas.Add(ref result);
				result.SetValue(localImage.Width);
				value.Datas.Add(ref result);
			}
			int size = _items._size;
			_items.Add(ref value);
			return size;
		}

		/// <summary>
		/// Spill, Calc, Field and Unknown errors are created once and their index is reused. Other
		/// errors get a new value on every call. For example, an error with byte 4 and no subtype
		/// stores the single value 3.
		/// </summary>
		internal int GetErrorRichValueIndex(CalcError error, CalcError subType = default)
		{
			bool withErrorSubType;
			switch (error)
			{
			case CalcError.Spill:
			{
				int errorSpillIndex = _errorSpillIndex;
				if (errorSpillIndex >= 0)
				{
					return errorSpillIndex;
				}
				withErrorSubType = true;
				break;
			}
			case CalcError.Calc:
			{
				int errorCalcIndex = _errorCalcIndex;
				if (errorCalcIndex >= 0)
				{
					return errorCalcIndex;
				}
				withErrorSubType = true;
				break;
			}
			case CalcError.Field:
			{
				int errorFieldIndex = _errorFieldIndex;
				if (errorFieldIndex >= 0)
				{
					return errorFieldIndex;
				}
				withErrorSubType = false;
				break;
			}
			case CalcError.Unknown:
			{
				int errorUnknownIndex = _errorUnknownIndex;
				if (errorUnknownIndex >= 0)
				{
					return errorUnknownIndex;
				}
				withErrorSubType = false;
				break;
			}
			default:
				// For uncached errors, the subtype slot is present only when a subtype is given.
				withErrorSubType = subType != 0;
				break;
			}
			RichValue value = new RichValue(_richValueStructures.GetErrorStructureIndex(withErrorSubType));
			CellValue result = default(CellValue);
			result.SetIntegerValue((byte)error - 1);
			value.Datas.Add(ref result);
			if (withErrorSubType)
			{
				// A default subtype is stored as 0; any other subtype is stored one lower than its
				// byte.
				result._integer = ((subType == 0) ? 0 : ((byte)subType - 1));
				value.Datas.Add(ref result);
			}
			int value2 = _items._size;
			_items.Add(ref value);
			// Remember the index for the four cached kinds, so the next request returns it
			// directly.
			switch (error)
			{
			case CalcError.Spill:
				_errorSpillIndex = value2;
				break;
			case CalcError.Calc:
				_errorCalcIndex = value2;
				break;
			case CalcError.Field:
				_errorFieldIndex = value2;
				break;
			case CalcError.Unknown:
				_errorUnknownIndex = value2;
				break;
			}
			return value2;
		}

		/// <summary>
		/// Writes every item as an rv element with its structure index and one v element per value.
		/// Errors are written as their byte minus 1, booleans as 1 or 0, and any other value type
		/// as an empty v.
		/// </summary>
		internal void Save(PackagePart rdPackagePart)
		{
			CultureInfo invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
			using XmlWriter xmlWriter = GrapeCity.Spreadsheet.IO.OpenXml.Writers.PackagePartWriterBase.GetWriter(rdPackagePart);
			xmlWriter.WriteStartDocument(standalone: true);
			int size = _items._size;
			xmlWriter.WriteStartElement("rvData", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
			xmlWriter.WriteAttributeString("count", size.ToString(invariantCultureInfo));
			RichValue[] innerArray = _items._innerArray;
			for (int i = 0; i != size; i++)
			{
				xmlWriter.WriteStartElement("rv");
				xmlWriter.WriteAttributeString("s", innerArray[i].RichValueStructureId.ToString(invariantCultureInfo));
				int size2 = innerArray[i].Datas._size;
				CellValue[] innerArray2 = innerArray[i].Datas._innerArray;
				for (int j = 0; j != size2; j++)
				{
					switch (innerArray2[j]._valueType)
					{
					case ValueType.Error:
						xmlWriter.WriteElementString("v", ((byte)innerArray2[j]._error - 1).ToString(invariantCultureInfo));
						break;
					case ValueType.Boolean:
						xmlWriter.WriteElementString("v", innerArray2[j]._boolean ? "1" : "0");
						break;
					case ValueType.String:
						xmlWriter.WriteElementString("v", innerArray2[j]._text);
						break;
					case ValueType.Number:
						xmlWriter.WriteElementString("v", innerArray2[j]._number.ToString(invariantCultureInfo));
						break;
					case ValueType.Integer:
						xmlWriter.WriteElementString("v", innerArray2[j]._integer.ToString(invariantCultureInfo));
						break;
					default:
						GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.WriteSelfCloseElement(xmlWriter, "v");
						break;
					}
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// For each recorded file name, creates an image relationship to that file under the media
		/// folder and writes a matching rel element. The loop bound is fixed before the loop, so
		/// the ids appended inside it are not visited.
		/// </summary>
		internal void SaveRichValueRelationships(PackagePart packagePart)
		{
			using XmlWriter xmlWriter = GrapeCity.Spreadsheet.IO.OpenXml.Writers.PackagePartWriterBase.GetWriter(packagePart);
			xmlWriter.WriteStartDocument(standalone: true);
			xmlWriter.WriteStartElement("richValueRels", "http://schemas.microsoft.com/office/spreadsheetml/2022/richvaluerel");
			xmlWriter.WriteAttributeString("xmlns", "r", (string)null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
			string[] innerArray = ExportRichValueRelationships._innerArray;
			int i = 0;
			for (int size = ExportRichValueRelationships._size; i != size; i++)
			{
				// Position 0 gives "rId1", so the numbering is one-based and follows the order of
				// the names.
				string text = "rId" + (i + 1).ToString(SpreadsheetHelper.InvariantCultureInfo);
				packagePart.CreateRelationship("../media/" + innerArray[i], TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", text);
				ExportRichValueRelationships.Add(text);
				xmlWriter.WriteStartElement("rel");
				xmlWriter.WriteAttributeString("r:id", text);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// The counter num is passed by ref to ExportImageBrush. The address id is built from num -
		/// 1 after each call, so a counter of 2 gives "rId1".
		/// </summary>
		internal void SaveWebImages(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, PackagePart rdWebImagePackagePart)
		{
			int num = 1;
			using XmlWriter xmlWriter = GrapeCity.Spreadsheet.IO.OpenXml.Writers.PackagePartWriterBase.GetWriter(rdWebImagePackagePart);
			xmlWriter.WriteStartDocument(standalone: true);
			xmlWriter.WriteStartElement("webImagesSrd", "http://schemas.microsoft.com/office/spreadsheetml/2020/richdatawebimage");
			xmlWriter.WriteAttributeString("xmlns", "r", (string)null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
			int size = _webImageSrds._size;
			WebImageSupportingRichData[] innerArray = _webImageSrds._innerArray;
			for (int i = 0; i != size; i++)
			{
				ImageBrush blip = innerArray[i].Blip;
				xmlWriter.WriteStartElement("webImageSrd");
				context.ExportImageBrush(null, rdWebImagePackagePart, false, blip, true, ref num, out string blipRelationshipId);
				string text = "rId" + (num - 1).ToString(SpreadsheetHelper.InvariantCultureInfo);
				xmlWriter.WriteStartElement("address");
				xmlWriter.WriteAttributeString("r", "id", (string)null, text);
				xmlWriter.WriteEndElement();
				// The blip element is written only when ExportImageBrush returned a relationship
				// id.
				if (blipRelationshipId != null)
				{
					xmlWriter.WriteStartElement("blip");
					xmlWriter.WriteAttributeString("r", "id", (string)null, blipRelationshipId);
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
		}
	}
}
