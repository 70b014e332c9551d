/*
 * Chart type filters; All is 0, which is the default value.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Wizard {
    internal enum ChartTypeGroup {
        All,
        Bar,
        Area,
        Line,
        PointBubble,
        Financial,
        Doughnut
    }
}
