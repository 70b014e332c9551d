/*
 * Classifies what a tablix header hit test landed on, including the insert and resize zones.
 */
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
