/*
 * Holds column widths, row heights and a display size together as one plain record.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxSizesSnapshot
	{
		public List<Length> ColumnWidths;
		public List<Length> RowHeights;
		public Size DisplaySize { get; set; }
	}
}
