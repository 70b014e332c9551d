/*
 * Gives a style sheet and finds its styles by name or by level.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    public interface IStyleSheetService
    {
        StyleSheet StyleSheet { get; }

        Style GetStyle(string styleName);

        Style GetStyle(int level);
    }
}
