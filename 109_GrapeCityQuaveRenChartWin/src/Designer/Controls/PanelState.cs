/*
 * Enumerates two internal panel states for designer controls: expanded and collapsed.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    internal enum PanelState
    {
        Expanded,
        Collapsed
    }
}
