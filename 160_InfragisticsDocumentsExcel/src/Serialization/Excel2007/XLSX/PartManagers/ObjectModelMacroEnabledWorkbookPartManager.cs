/*
 * Handles the main workbook part of a macro-enabled workbook: ObjectModelWorkbookPartManagerBase
 * does the reading and writing, and this class only supplies the content type.
 */
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	internal sealed class ObjectModelMacroEnabledWorkbookPartManager : ObjectModelWorkbookPartManagerBase
	{
		#region Constructor

		private ObjectModelMacroEnabledWorkbookPartManager()
		{
		} 

		#endregion // Constructor

		#region Properties

		public override string ContentType
		{
			get
			{
				// Differs from the macro-enabled template part only in this string; the private
				// constructor leaves Instance as the only object.
				return "application/vnd.ms-excel.sheet.macroEnabled.main+xml";
			}
		} 

		#endregion // Properties

		#region Singleton

		public static readonly ObjectModelMacroEnabledWorkbookPartManager Instance =  new ObjectModelMacroEnabledWorkbookPartManager();

		#endregion // Singleton
	}
}
