using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// The chart control: a control showing a chart model. Its renderer is not among the sources, so it draws
    /// nothing; the designers find it among their controls and read and set its model.
    /// </summary>
    public class FpChart : Control
    {
        public ChartModel Model { get; set; } = new ChartModel();

        public ChartViewType ViewType { get; set; }
    }
}
