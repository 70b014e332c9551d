/*
 * A named command exposing the definition of its result.
 */
namespace GrapeCity.BI.Data.Definition.RelationalModel
{
    internal interface ICommand
    {
        ResultDefinition ResultDefinition { get; }

        string Name { get; }
    }
}
