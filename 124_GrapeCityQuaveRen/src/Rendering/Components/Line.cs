/*
 * Wraps a line report item for rendering: the base class for static report items handles
 * construction, and the accessible description is evaluated anew on each read.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class Line : GrapeCity.QuaveRen.Core.Rendering.ReportItems.StaticReportItemBase, ILine
    {
        public Line(IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program, IDataScopeInternal dataScope)
            : base(program, dataScope)
        {
        }

        /// <summary>
        /// A null evaluation result gives null here, not a string.
        /// </summary>
        public string AccessibleDescription => this.ExpressionEvaluator.Evaluate((ReportItemDefinition as GrapeCity.QuaveRen.PageReportModel.Line).AccessibleDescription)?.ToString();
    }
}
