using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Chart data region for import; every collection and part starts non-null, so readers can add
    /// to it without checks.
    /// </summary>
    internal sealed class ChartRegion : DataRegion
    {
        public ChartTitle Title = new ChartTitle();

        public ChartTitle ChartNoDataMessage = new ChartTitle();

        public ChartData ChartData = new ChartData();

        public ChartHierarchy ChartCategoryHierarchy = new ChartHierarchy();

        public ChartHierarchy ChartSeriesHierarchy = new ChartHierarchy();

        public Collection<ChartArea> ChartAreas = new Collection<ChartArea>();

        public Collection<ChartLegend> Legends = new Collection<ChartLegend>();

        /// <summary>
        /// When no palette is given the palette is Office.
        /// </summary>
        public ExpressionInfo Palette = ExpressionInfo.FromString("Office");

        public Collection<ExpressionInfo> CustomPaletteColors = new Collection<ExpressionInfo>();

        public PageBreak PageBreak = new PageBreak();

        /// <summary>
        /// The import region holds no report items of its own: the importer turns it into a chart
        /// before the report is used, so it has no items or child scopes in scope.
        /// </summary>
        public override IEnumerable ReportItemsInScope => Enumerable.Empty<object>();

        /// <inheritdoc cref="ReportItemsInScope"/>
        public override IEnumerable ChildScopes => Enumerable.Empty<object>();
    }
}
