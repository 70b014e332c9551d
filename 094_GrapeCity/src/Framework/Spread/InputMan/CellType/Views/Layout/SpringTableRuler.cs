/*
 * Grid track that shares remaining space equally with other spring tracks.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal sealed class SpringTableRuler : TableRuler
	{
	}
}
