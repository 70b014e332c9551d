/*
 * Writes the pivotTableStyleInfo element. name is written only when FilterLabel is set. Five show
 * attributes follow and are always present as 0 or 1, converted in order from HasCustomSort,
 * IsHiddenLayout, KeepAlive, IsCompactLayout and ShowPageBreaks.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal class StyleInfoPart : XmlPart
    {
		public StyleInfoPart(PivotTable2 table, WriteContext context) : base("pivotTableStyleInfo", context)
		{
			pivotTable = table;
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			if (pivotTable.FilterLabel != null)
            {
				writer.WriteAttribute("name", pivotTable.FilterLabel);
            }
			writer.WriteAttribute("showRowHeaders", Convert.ToInt32(pivotTable.HasCustomSort).ToString());
			writer.WriteAttribute("showColHeaders", Convert.ToInt32(pivotTable.IsHiddenLayout).ToString());
			writer.WriteAttribute("showRowStripes", Convert.ToInt32(pivotTable.KeepAlive).ToString());
			writer.WriteAttribute("showColStripes", Convert.ToInt32(pivotTable.IsCompactLayout).ToString());
			writer.WriteAttribute("showLastColumn", Convert.ToInt32(pivotTable.ShowPageBreaks).ToString());
        }

		private readonly PivotTable2 pivotTable;
    }
}
