/*
 * Handles the theme manager part of an XLSX package. On load, the themeManager element is accepted
 * through an empty callback. When the part is kept as an unknown structure, its root is checked
 * for an isSupported extension attribute, and the document manager is told about unsupported
 * content unless that attribute parses as true. On save, an empty themeManager element is written,
 * and the theme part is then created through ObjectModelThemePartManager.ThemeManagerInstance.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    using System.Linq;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
    using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	/// <summary>
	/// Contains logic necessary to load and save the theme manager part within the XLSX file format.
	/// </summary>
	internal sealed class ObjectModelThemeManagerPartManager : ThemeManagerPartManager
	{

		#region Static Members

		#region Instance

		/// <summary>
		/// The singleton instance of the <see cref="ObjectModelThemeManagerPartManager"/> class.
		/// </summary>
		public static readonly ObjectModelThemeManagerPartManager Instance = new ObjectModelThemeManagerPartManager();
		
		#endregion

		#endregion // Static Members

		#region Constructors

		private ObjectModelThemeManagerPartManager()
		{
			// The registered callback has an empty body, so a themeManager element adds nothing to
			// the object model when it is read.
			this.RegisterOnElementLoadedCallback("http://purl.oclc.org/ooxml/drawingml/main/themeManager", LoadThemeManagerElement, true);
		}

		#endregion // Constructor
		
		#region AfterRead_Load

		#region OnUnknownStructureLoaded

		public override void OnUnknownStructureLoaded(UnknownStructure unknownStructure)
		{
			AttributeValue attribute = unknownStructure.RootElement.Attributes.FirstOrDefault(
				delegate(AttributeValue v)
				{
					QualifiedNameInfo qn = v.AttributeName;
					// Attributes are matched by their strict qualified name, resolved through the
					// document manager, so a prefix change in the file does not affect the match.
					return qn.GetStrictQualifiedName(this.DocumentManager) == "http://schemas.infragistics.com/officeExtensions/isSupported";
				});

			// A missing value and a value that ST_OnOff parses as false both raise the
			// unsupported-content notification; only a value that parses as true skips it.
			if (attribute.Value == null || !ST_OnOff.ParseBool(attribute.Value))
			{
				this.DocumentManager.OnUnsupportedContentDetected();
			}
		}
		#endregion //OnUnknownStructureLoaded

		#endregion // AfterRead_Load

		#region BeforeWrite_Save

		#region SaveCore
		protected override WorkItem SaveCore(object context)
		{
			// The start and end tags are written back to back, so the saved themeManager element
			// has no children.
			DrawingMLMain.WriteThemeManagerElement(this); // write <themeManager>
			this.XmlWriteManager.WriteEndElement(); // write </themeManager>
			OfficeDocumentManager documentManager = this.DocumentManager;
			// This passes the singleton built with isForThemeManager true, not DocumentInstance,
			// and returns the work item that CreatePart gives back.
			return documentManager.CreatePart(ObjectModelThemePartManager.ThemeManagerInstance, null, null);
		}
		#endregion //SaveCore
		#endregion // BeforeWrite_Save

		#region Private Static Methods

		#region LoadThemeManagerElement
		private static void LoadThemeManagerElement(XmlPartManagerBase partManager)
		{
		}
		#endregion // LoadThemeManagerElement
		#endregion // Private Static Methods
	}
}
