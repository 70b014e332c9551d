/*
 * A model with an element type, a parent view model, and lookup of an interface by name.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IViewModel : IModel
    {
        ElementType type { get; }

        IViewModel parent { get; }
        IQueryInterface queryInterface(string name);
    }
}
