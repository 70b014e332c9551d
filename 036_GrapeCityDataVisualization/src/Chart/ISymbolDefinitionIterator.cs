/*
 * Walks a sequence of symbol definitions: reset returns to the start, and next yields one
 * definition and takes a take flag.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ISymbolDefinitionIterator
    {
        void reset();

        ISymbolDefinition next(bool take);
    }
}
