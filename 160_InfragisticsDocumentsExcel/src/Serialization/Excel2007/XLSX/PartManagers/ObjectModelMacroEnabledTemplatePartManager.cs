/*
 * Handles the main workbook part of a macro-enabled template: all reading and writing comes from
 * ObjectModelWorkbookPartManagerBase, and only ContentType is overridden.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	internal sealed class ObjectModelMacroEnabledTemplatePartManager : ObjectModelWorkbookPartManagerBase
	{
		#region Constructor

		private ObjectModelMacroEnabledTemplatePartManager()
		{
		} 

		#endregion // Constructor

		#region Properties

		public override string ContentType
		{
			get
			{
				return "application/vnd.ms-excel.template.macroEnabled.main+xml";
			}
		} 

		#endregion // Properties

		#region Singleton

		public static readonly ObjectModelMacroEnabledTemplatePartManager Instance = new ObjectModelMacroEnabledTemplatePartManager();

		#endregion // Singleton
	}
}
