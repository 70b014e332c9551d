/*
 * A callable shape described by its parameters, read by index below ParameterCount.
 */
namespace GrapeCity.CalcEngine
{
    public interface IDelegate
    {
        int ParameterCount { get; }
        IParameter this[int index] { get; }
    }
}
