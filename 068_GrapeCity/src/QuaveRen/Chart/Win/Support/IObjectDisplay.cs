/*
 * Exposes the displayed object, which can be read and replaced.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal interface IObjectDisplay {
        object DisplayedObject { get; set; }
    }
}
