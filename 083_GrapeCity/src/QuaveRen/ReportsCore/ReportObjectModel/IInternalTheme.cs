/*
 * Updates the cached Theme stored under a given theme URI.
 */
using GrapeCity.QuaveRen.ReportsCore.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel
{
    public interface IInternalTheme
    {
        void UpdateThemeInCache(string themeUri, GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Theme theme);
    }
}
