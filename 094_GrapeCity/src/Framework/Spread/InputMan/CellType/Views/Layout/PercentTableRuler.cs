/*
 * Grid track sized as a fraction of space left after fixed tracks; 0.5 takes half.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
    internal sealed class PercentTableRuler : TableRuler
    {
        public float Percent;

        public PercentTableRuler(float percent)
        {
            Percent = percent;
        }
    }
}
