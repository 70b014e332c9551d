// Stand-in for the spread wizard. The wizard belongs to the spread designer program (the FarPoint.Win.Spread.Design
// assembly that SpreadDesigner loads by name before it starts the wizard), which is not among the sources; so the
// stand-in shows nothing. SpreadDesigner.ShowSpreadWizard reaches it only where that assembly loads.
using FarPoint.Win.Spread;
using UIUtility = FarPoint.Win.Spread.Design.UIUtility;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    internal class Wizard
    {
        /// <summary>Would show the wizard on the grid from the step (-1: the first).</summary>
        public void AttachSpread(RalraNo spread, int step, UIUtility uiUtility)
        {
        }
    }
}
