using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
	/// <summary>Writes the elements of the chart style and chart colour style parts.</summary>
	internal static class ChartStyleUtils
	{
		/// <summary>
		/// Opens a styleClr element with its val attribute; the caller writes the colour transforms
		/// and closes it.
		/// </summary>
		internal static void Write_CT_StyleColor(XmlPartManagerBase partManager, string elementName, ST_StyleColorVal val)
		{
			partManager.XmlWriteManager.WriteStartElement(elementName, "cs");
			if (val != null)
				partManager.XmlWriteManager.WriteAttribute(ChartStyleAttributes.val, val.ToXLSX());
		}
	}
}
