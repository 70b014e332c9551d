namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	/// <summary>
	/// The part manager of a chart's style part (chartStyle), registered by the workbook's
	/// document manager. No element callbacks of the part are written yet: its elements are read
	/// past.
	/// </summary>
	internal sealed class ObjectModelChartStylePartManager : XmlPartManagerBase
	{
		public static readonly ObjectModelChartStylePartManager Instance = new ObjectModelChartStylePartManager();

		private ObjectModelChartStylePartManager()
		{
		}
	}
}
