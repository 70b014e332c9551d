/*
 * Wraps a report item whose definition is an overflow placeholder and exposes that definition's
 * overflow name to renderers. Construction and storage of the definition come from the ReportItem
 * base; this type only reinterprets that stored definition.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Defines the behavior for a report item within a report. 
    /// </summary>
    [DoNotObfuscate]
    internal sealed class OverflowPlaceHolder : ReportItem, IOverflowPlaceHolder
    {
        public OverflowPlaceHolder(
            IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        internal PageReportModel.OverflowPlaceHolder Definition
        {
            // The cast goes through object to reach the placeholder model type, and it throws
            // InvalidCastException if the stored definition is of any other type.
            get { return (PageReportModel.OverflowPlaceHolder)(object)this.ReportItemDefinition; }
        }

        public string OverflowName
        {
            get
            {
                return this.Definition.OverflowName;
            }
        }
    }
}
