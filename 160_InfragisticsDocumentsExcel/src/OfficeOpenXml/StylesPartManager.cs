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
		internal const string ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
		internal const string RelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
		internal const string PartName = "xl/styles.xml";

		/// <summary>Writes the part to its stream.</summary>
		public virtual WorkItem Save(object context)
		{
			return this.SaveCore(context);
		}

		protected abstract WorkItem SaveCore(object context);
	}
}
