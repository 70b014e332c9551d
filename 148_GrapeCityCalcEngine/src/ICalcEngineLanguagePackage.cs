/*
 * Supplies localized text for each function: its name, and the argument that matches a localized
 * parameter name.
 */
namespace GrapeCity.CalcEngine
{
    public interface ICalcEngineLanguagePackage
    {
        string GetArgument(Function function, string localizedParam);
        string GetName(Function function);
    }
}
