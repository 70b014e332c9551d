/*
 * Base type for the grid track kinds that TableLayoutEngine sizes.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal abstract class TableRuler
	{
		internal TableRuler()
		{
		}
	}
}
