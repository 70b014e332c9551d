using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions
{
	/// <summary>
	/// The Excel 2006 main namespace (prefix xm): the formula and reference elements inside the
	/// extensions of a worksheet (sparklines, data validations that refer to other sheets).
	/// </summary>
	internal sealed class Excel2006Main : XmlNamespaceDefinitionBase
	{
		internal static readonly Excel2006Main Instance = new Excel2006Main();

		private const string NamespaceUri = "http://schemas.microsoft.com/office/excel/2006/main";

		private Excel2006Main()
		{
		}

		internal override string Prefix { get { return "xm"; } }

		internal override string StrictNamespaceName { get { return NamespaceUri; } }

		/// <summary>A formula element: its text.</summary>
		internal static void ReadFElement(XmlPartManagerBase partManager, out string formula)
		{
			formula = partManager.XmlReadManager.ReadElementText();
		}

		/// <summary>A list of references: its text.</summary>
		internal static void ReadSqrefElement(XmlPartManagerBase partManager, ref string sqref)
		{
			sqref = partManager.XmlReadManager.ReadElementText();
		}

		internal static void WriteFElement(XmlPartManagerBase partManager, string formula)
		{
			WriteTextElement(partManager, "f", formula);
		}

		internal static void WriteSqrefElement(XmlPartManagerBase partManager, string sqref)
		{
			WriteTextElement(partManager, "sqref", sqref);
		}

		private static void WriteTextElement(XmlPartManagerBase partManager, string localName, string text)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/" + localName, "xm");
			partManager.XmlWriteManager.WriteString(text ?? string.Empty);
		}
	}
}
