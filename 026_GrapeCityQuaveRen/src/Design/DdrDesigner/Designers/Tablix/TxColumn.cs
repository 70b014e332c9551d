/*
 * Holds a grid column's position index and width, which TxCell reads.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxColumn
	{
		public int Index { get; set; }

		public Length Width { get; set; }
	}
}
