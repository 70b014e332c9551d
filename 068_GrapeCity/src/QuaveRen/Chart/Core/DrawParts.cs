/*
 * Parts to draw; All is 5, the bitwise union of Chart (1) and Tooltips (4).
 */
namespace GrapeCity.QuaveRen.Chart.Core {
    public enum DrawParts {
        Chart = 1,
        Tooltips = 4,
        All = 5
    }
}
