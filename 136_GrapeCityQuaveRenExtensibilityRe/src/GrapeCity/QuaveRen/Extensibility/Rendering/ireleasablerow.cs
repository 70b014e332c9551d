/*
 * Declares one method through which a table row is handed over to be released.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    public interface IReleasableRow
    {
        void ReleaseRow(ITableRow tableRow);
    }
}
