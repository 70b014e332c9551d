/*
 * Exposes a read-write float Scale that callers may get or change.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IScalable {
        float Scale { get; set; }
    }
}
