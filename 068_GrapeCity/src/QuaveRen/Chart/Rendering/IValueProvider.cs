/*
 * Returns the value at an integer index as an object.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IValueProvider {
        object GetValue(int index);
    }
}
