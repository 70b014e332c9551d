/*
 * Strip ruler with no data; StripLayoutEngine keeps such an element's current width.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal class AutoFitStripRuler : StripRuler
	{
	}
}
