using System;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	/// <summary>
	/// The Office Excel namespace of the legacy (VML) drawings (prefix x): the client data of a
	/// shape (a comment's or a form control's anchor, cell, visibility, control settings), each
	/// element holding its value as text. A write method starts the element with its value; the
	/// caller ends it.
	/// </summary>
	internal sealed class ExcelNamespace : XmlNamespaceDefinitionBase
	{
		internal static readonly ExcelNamespace Instance = new ExcelNamespace();

		private const string NamespaceUri = "urn:schemas-microsoft-com:office:excel";

		private ExcelNamespace()
		{
		}

		internal override string Prefix { get { return "x"; } }

		internal override string StrictNamespaceName { get { return NamespaceUri; } }

		/// <summary>The shape's client data: the kind of object the shape is.</summary>
		internal static void ReadClientDataElement(XmlPartManagerBase partManager, out ST_ObjectType objectType)
		{
			string value = null;
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.LocalName == "ObjectType")
					value = attribute.Value;
			}
			objectType = ParseAttributeEnumValue(value, ST_ObjectType.Note);
		}

		internal static void WriteClientDataElement(XmlPartManagerBase partManager, ST_ObjectType objectType)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/ClientData", "x");
			partManager.XmlWriteManager.WriteAttribute("ObjectType", objectType.ToString());
		}

		internal static void ReadAnchorElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteAnchorElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "Anchor", value);
		}

		internal static void ReadAutoFillElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteAutoFillElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "AutoFill", value ? "True" : "False");
		}

		internal static void ReadAutoLineElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteAutoLineElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "AutoLine", value ? "True" : "False");
		}

		internal static void ReadAutoPictElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteAutoPictElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "AutoPict", value ? "True" : "False");
		}

		internal static void ReadCFElement(XmlPartManagerBase partManager, out ST_CF value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ParseAttributeEnumValue(text.Trim(), ST_CF.PictOld);
		}

		internal static void WriteCFElement(XmlPartManagerBase partManager, ST_CF value)
		{
			WriteTextElement(partManager, "CF", value.ToString());
		}

		internal static void ReadCheckedElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteCheckedElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Checked", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadColHiddenElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteColHiddenElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "ColHidden", value ? "True" : "False");
		}

		internal static void ReadColumnElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteColumnElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Column", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadDefaultSizeElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteDefaultSizeElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "DefaultSize", value ? "True" : "False");
		}

		internal static void ReadDropLinesElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteDropLinesElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "DropLines", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadDropStyleElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteDropStyleElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "DropStyle", value);
		}

		internal static void ReadDxElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteDxElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Dx", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadFirstButtonElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteFirstButtonElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "FirstButton", value ? "True" : "False");
		}

		internal static void ReadFmlaLinkElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteFmlaLinkElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "FmlaLink", value);
		}

		internal static void ReadFmlaMacroElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteFmlaMacroElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "FmlaMacro", value);
		}

		internal static void ReadFmlaRangeElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteFmlaRangeElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "FmlaRange", value);
		}

		internal static void ReadIncElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteIncElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Inc", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadLCTElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteLCTElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "LCT", value);
		}

		internal static void ReadMapOCXElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteMapOCXElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "MapOCX", value ? "True" : "False");
		}

		internal static void ReadMaxElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteMaxElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Max", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadMinElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteMinElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Min", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadMoveWithCellsElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteMoveWithCellsElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "MoveWithCells", value ? "True" : "False");
		}

		internal static void ReadNoThreeDElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteNoThreeDElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "NoThreeD", value ? "True" : "False");
		}

		internal static void ReadPageElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WritePageElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Page", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadPrintObjectElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WritePrintObjectElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "PrintObject", value ? "True" : "False");
		}

		internal static void ReadRowElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteRowElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Row", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadRowHiddenElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteRowHiddenElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "RowHidden", value ? "True" : "False");
		}

		internal static void ReadSelElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteSelElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Sel", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadSelTypeElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteSelTypeElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "SelType", value);
		}

		internal static void ReadSizeWithCellsElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteSizeWithCellsElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "SizeWithCells", value ? "True" : "False");
		}

		internal static void ReadTextHAlignElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteTextHAlignElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "TextHAlign", value);
		}

		internal static void ReadTextVAlignElement(XmlPartManagerBase partManager, out string value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = text;
		}

		internal static void WriteTextVAlignElement(XmlPartManagerBase partManager, string value)
		{
			WriteTextElement(partManager, "TextVAlign", value);
		}

		internal static void ReadValElement(XmlPartManagerBase partManager, out int value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		internal static void WriteValElement(XmlPartManagerBase partManager, int value)
		{
			WriteTextElement(partManager, "Val", value.ToString(CultureInfo.InvariantCulture));
		}

		internal static void ReadVisibleElement(XmlPartManagerBase partManager, out bool value)
		{
			string text = partManager.XmlReadManager.ReadElementText();
			value = ReadBool(text);
		}

		internal static void WriteVisibleElement(XmlPartManagerBase partManager, bool value)
		{
			WriteTextElement(partManager, "Visible", value ? "True" : "False");
		}

		// An empty element stands for true (<x:Visible/>); otherwise True/t or False/f.
		private static bool ReadBool(string text)
		{
			text = text.Trim();
			return text.Length == 0 || string.Equals(text, "True", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "t", StringComparison.OrdinalIgnoreCase);
		}

		private static void WriteTextElement(XmlPartManagerBase partManager, string localName, string text)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/" + localName, "x");
			partManager.XmlWriteManager.WriteString(text ?? string.Empty);
		}
	}
}
