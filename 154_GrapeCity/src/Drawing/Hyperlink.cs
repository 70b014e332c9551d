/*
 * Holds the attributes of a DrawingML hyperlink element and moves them between XML and fields.
 * Import copies each recognised attribute by local name into a field and then skips child
 * elements. Export writes one a-prefixed element that always carries r:id. It adds the other
 * attributes only when they are non-empty, or when a flag differs from its default of history on
 * and the others off. IsEmpty treats a hyperlink with no relationship id as absent, whatever its
 * other fields hold.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
	/// <summary>
	/// OfficeDRaw 5.6.2.9 CT_Hyperlink
	/// </summary>
	internal struct Hyperlink
	{
		internal static readonly Hyperlink Empty;

		static Hyperlink()
		{
			// A default struct has every bool false, so Empty turns history on; exporting Empty
			// then writes no history attribute, because only a false history writes "0".
			Empty._history = true;
		}

		string _rid;//string, required
		string _invalidUrl;//string
		string _action;//string
		string _tgtFrame;//string
		string _tooltip;//string
		bool _history;//bool, optional, true
		bool _highlightClick;//bool, optional, false
		bool _endSnd;//bool, optional, false

		internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, string name = "hlinkClick")
		{

			// With a null namespace argument, the a and r prefixes are resolved against namespaces
			// already declared by enclosing elements.
			writer.WriteStartElement("a", name, null);
			writer.WriteAttributeString("r", "id", null, _rid);
			if (!string.IsNullOrEmpty(_invalidUrl))
				writer.WriteAttributeString("invalidUrl", _invalidUrl);
			if (!string.IsNullOrEmpty(_action))
				writer.WriteAttributeString("action", _action);
			if (!string.IsNullOrEmpty(_tgtFrame))
				writer.WriteAttributeString("tgtFrame", _tgtFrame);
			if (!string.IsNullOrEmpty(_tooltip))
				writer.WriteAttributeString("tooltip", _tooltip);
			if (!_history)
				writer.WriteAttributeString("history", "0");
			if (_highlightClick)
				writer.WriteAttributeString("highlightClick", "1");
			if (_endSnd)
				writer.WriteAttributeString("endSnd", "1");

			writer.WriteEndElement();
		}

		internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
		{
			// Read before moving to the attributes, because on an attribute node IsEmptyElement
			// reports false.
			bool isEmptyElement = reader.IsEmptyElement;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					// Matching on LocalName ignores prefixes, so r:id lands in case "id". Unknown
					// attributes are dropped, and absent ones leave their fields unchanged.
					switch (reader.LocalName)
					{
						case "id": _rid = reader.Value; break;
						case "invalidUrl": _invalidUrl = reader.Value; break;
						case "action": _action = reader.Value; break;
						case "tgtFrame": _tgtFrame = reader.Value; break;
						case "tooltip": _tooltip = reader.Value; break;
						case "history": _history = OpenXmlHelper.ReadAttributeAsBoolean(reader); break;
						case "highlightClick": _highlightClick = OpenXmlHelper.ReadAttributeAsBoolean(reader); break;
						case "endSnd": _endSnd = OpenXmlHelper.ReadAttributeAsBoolean(reader); break;
					}
				} while (reader.MoveToNextAttribute());
			}

			if (!isEmptyElement)
			{
				// Child elements are skipped one by one; the loop stops at the first node that is
				// not an element, such as the closing tag.
				while (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					OpenXmlHelper.IgnoreReadingElement(reader);
				}
			}
		}

		internal bool IsEmpty()
		{
			// Only the relationship id decides emptiness; a tooltip or action without an id still
			// counts as empty.
			return string.IsNullOrEmpty(_rid);
		}
	}
}
