/*
 * Lets an object be asked, by a string name, for an interface it supports; the answer is itself an
 * IQueryInterface.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IQueryInterface
    {
        IQueryInterface queryInterface(string name);
    }
}
