/*
 * Supplies the part manager for a workbook main part that is saved as a spreadsheet template. All
 * load and save logic comes from ObjectModelWorkbookPartManagerBase; this class changes only the
 * reported content type, which is the spreadsheetml template main type instead of the normal
 * workbook one.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents;
	using Infragistics.Documents.Core;
	using Infragistics.Documents.Excel;
	using Infragistics.Documents.Excel.Serialization;
	using Infragistics.Documents.Excel.Serialization.Excel2007;
	using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	internal sealed class ObjectModelTemplatePartManager : ObjectModelWorkbookPartManagerBase
	{

        #region Static Members
        #region Instance
        /// <summary>
        /// Singleton instance of the <see cref="ObjectModelTemplatePartManager"/> class.
        /// </summary>
        public static readonly ObjectModelTemplatePartManager Instance = new ObjectModelTemplatePartManager();
        #endregion // Instance
        #endregion // Static Members

        #region Constructors
        /// <summary>
        /// The constructor is private and the class is sealed, so the static Instance field is the
        /// only object of this type, and callers share it.
        /// </summary>
        private ObjectModelTemplatePartManager()
		{
		}
        #endregion // Constructors

        #region Base class overrides
        #region ContentType
        public override string ContentType
		{
			get
			{
				// This content type is what separates a template main part from an ordinary
				// workbook part, since both use the same inherited reading and writing code.
				return "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
			}
		}
        #endregion // ContentType
        #endregion // Base class overrides
	}
}
