using Infragistics.Documents.Core;

namespace Infragistics.Documents.OfficeOpenXml.Core.PartManagers
{
	/// <summary>
	/// Reads and writes the theme part of a document (theme1.xml): DrawingML colour, font and
	/// format schemes. A theme held by a theme manager part is kept apart from the document's own.
	/// </summary>
	internal abstract class ThemePartManager : XmlPartManagerBase
	{
		internal const string ContentType = "application/vnd.openxmlformats-officedocument.theme+xml";
		internal const string RelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
		internal const string PartName = "xl/theme/theme1.xml";

		protected ThemePartManager(bool isForThemeManager)
		{
			this.IsForThemeManager = isForThemeManager;
		}

		internal bool IsForThemeManager { get; private set; }

		/// <summary>Writes the part to its stream.</summary>
		public virtual WorkItem Save(object context)
		{
			return this.SaveCore(context);
		}

		protected abstract WorkItem SaveCore(object context);
	}
}
