/*
 * Tells a banded list's header band from its footer band.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	internal enum BandType
	{
		HeaderBand,
		FooterBand
	}
}
