/*
 * One named parameter: whether it may be left out, and its value.
 */
namespace GrapeCity.CalcEngine
{
    public interface IParameter
    {
        string Name { get; }
        bool Optional { get; }
        IValue Value { get; }
    }
}
