using Infragistics.Documents.Core;

namespace Infragistics.Documents.OfficeOpenXml.Core.PartManagers
{
	/// <summary>
	/// Reads and writes the theme part of a document (theme1.xml): DrawingML colour, font and
	/// format schemes. A theme held by a theme manager part is kept apart from the document's own.
	/// </summary>
	internal abstract class ThemePartManager : XmlPartManagerBase
	{
		internal const string DefaultContentType = "application/vnd.openxmlformats-officedocument.theme+xml";
		internal const string DefaultRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
		internal const string PartName = "xl/theme/theme1.xml";

		protected ThemePartManager(bool isForThemeManager)
		{
			this.IsForThemeManager = isForThemeManager;
		}

		internal bool IsForThemeManager { get; private set; }

		public override string ContentType { get { return DefaultContentType; } }

		public override string RelationshipType { get { return DefaultRelationshipType; } }

		public override string BasePartName { get { return "/" + PartName; } }
	}
}
