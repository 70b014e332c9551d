/*
 * Plain mutable pair of a row index and its height, with no validation.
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
