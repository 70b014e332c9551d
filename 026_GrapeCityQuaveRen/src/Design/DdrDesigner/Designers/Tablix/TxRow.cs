/*
 * Holds a row's index and height as a settable pair.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxRow
	{
		public int Index { get; set; }
		public Length Height { get; set; }
	}
}
