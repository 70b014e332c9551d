/*
 * Label position choice: Inside (0, the default value) or Outside (1).
 */
namespace GrapeCity.QuaveRen.Chart.Core.Objects {
    internal enum LabelsPlacement {
        Inside,
        Outside
    }
}
