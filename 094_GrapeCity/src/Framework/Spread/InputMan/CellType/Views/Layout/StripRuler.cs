/*
 * Abstract base with no members for the rulers that StripLayoutEngine reads from each element.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal abstract class StripRuler
	{
	}
}
