/*
 * Results of a grid header hit test: normal, column or row insertion, resize, or empty.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners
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
