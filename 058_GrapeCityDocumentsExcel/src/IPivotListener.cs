/*
 * Listener with a single parameterless Refresh call.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IPivotListener
    {
        void Refresh();
    }
}
