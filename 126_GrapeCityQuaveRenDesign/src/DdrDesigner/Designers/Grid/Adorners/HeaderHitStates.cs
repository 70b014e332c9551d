/*
 * Classifies what a grid header hit test landed on, including the insert and resize zones.
 */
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
