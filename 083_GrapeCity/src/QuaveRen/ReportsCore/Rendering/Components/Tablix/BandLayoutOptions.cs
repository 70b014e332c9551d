/*
 * Converts a page report model band layout into its rendering form: row and column counts are
 * copied, and the cover flow, play axis and tab strip are each wrapped in a rendering object built
 * from the matching model part.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal class BandLayoutOptions : IBandLayoutOptions
    {
        public BandLayoutOptions(ReportRenderingContext context, PageReportModel.BandLayoutOptions bandLayoutOptions, IDataScopeInternal dataScope)
        {
            RowCount = bandLayoutOptions.RowCount;
            ColumnCount = bandLayoutOptions.ColumnCount;
            CoverFlow = new CoverFlow(context, bandLayoutOptions.CoverFlow, dataScope);
            // Unlike its siblings, the play axis holds no report item, so it needs neither the
            // context nor the data scope.
            PlayAxis = new PlayAxis(bandLayoutOptions.PlayAxis);
            TabStrip = new TabStrip(context, bandLayoutOptions.TabStrip, dataScope);
        }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }

        public ICoverFlow CoverFlow { get; private set; }

        public IPlayAxis PlayAxis { get; private set; }

        public ITabStrip TabStrip { get; private set; }
    }
}
