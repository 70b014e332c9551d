/*
 * Results of a tablix header hit test, with the same five members as the grid adorner enum.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
	internal enum HeaderHitStates
	{
		Normal,
		InsertColumn,
		InsertRow,
		Resize,
		Empty
	}
}
