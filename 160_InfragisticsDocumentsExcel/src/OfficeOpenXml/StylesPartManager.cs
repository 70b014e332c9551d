using Infragistics.Documents.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Excel.PartManagers
{
	/// <summary>
	/// Reads and writes the styles part of a workbook (styles.xml): number formats, fonts, fills,
	/// borders, the cell and style formats, cell styles, differential formats and table styles.
	/// </summary>
	internal abstract class StylesPartManager : XmlPartManagerBase
	{
		internal const string DefaultContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
		internal const string DefaultRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
		internal const string PartName = "xl/styles.xml";

		public override string ContentType { get { return DefaultContentType; } }

		public override string RelationshipType { get { return DefaultRelationshipType; } }

		public override string BasePartName { get { return "/" + PartName; } }
	}
}
