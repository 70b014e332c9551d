/*
 * Provides the data-region members shared by region renderers built on ReportItemRendererBase.
 * Static settings are read from the region's report definition. NoRowsMessage and PageName are
 * evaluated through the region's program against the current data scope.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal abstract class DataRegionItemBase : ReportItemRendererBase, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IDataRegion
    {
        protected DataRegionItemBase(GrapeCity.QuaveRen.Rendering.Components.IReportItemProgram<GrapeCity.QuaveRen.PageReportModel.ReportItem> program, GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }
        /// <summary>
        /// The cast throws InvalidCastException when the program is not a
        /// DataRegionProgram&lt;DataRegion&gt;. RegionDefinition below likewise throws when the
        /// definition is not a DataRegion.
        /// </summary>
        private DataRegionProgram<GrapeCity.QuaveRen.PageReportModel.DataRegion> RegionProgram => (DataRegionProgram<GrapeCity.QuaveRen.PageReportModel.DataRegion>) (object) this.Program;
        private GrapeCity.QuaveRen.PageReportModel.DataRegion RegionDefinition => (GrapeCity.QuaveRen.PageReportModel.DataRegion) this.ReportItemDefinition;
        public string DataSetName => this.RegionDefinition.DataSetName;
        /// <summary>
        /// Evaluated again on every read against the current scope, so the value can differ from
        /// scope to scope. PageName works the same way.
        /// </summary>
        public string NoRowsMessage => this.RegionProgram.NoRows.Invoke(this.DataScope);
        /// <summary>
        /// False when the scope is null or is not a DataRegionScope.
        /// </summary>
        public virtual bool NoRows => (this.DataScope as DataRegionScope)?.NoRows ?? false;
        /// <summary>
        /// A new text box is built on every read and named after this region. For example, a region
        /// named Table1 gives Table1_NoRowsMessage.
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextBox NoRowsTextBox => ReportItemExtensions4.CreateTextBox(this, this.Name + "_NoRowsMessage", this.RegionDefinition.NoRows, this.DataScope);
        public string OverflowName => this.RegionDefinition.OverflowName;
        public bool PageBreakAtStart => this.RegionDefinition.PageBreakAtStart;
        public bool PageBreakAtEnd => this.RegionDefinition.PageBreakAtEnd;
        public virtual bool NewSection => this.RegionDefinition.NewSection;
        public string PageName => this.RegionProgram.PageName.Invoke(this.DataScope);
        public GrapeCity.QuaveRen.PageReportModel.Length FixedWidth => this.RegionDefinition.FixedWidth;
        public GrapeCity.QuaveRen.PageReportModel.Length FixedHeight => this.RegionDefinition.FixedHeight;
    }
}
