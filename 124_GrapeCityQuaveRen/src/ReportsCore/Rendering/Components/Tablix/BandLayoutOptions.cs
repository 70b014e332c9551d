/*
 * Copies a model band layout's row and column counts and wraps its cover flow, play axis and tab
 * strip settings in rendering components, all fixed at construction.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal class BandLayoutOptions : IBandLayoutOptions
	{
		public BandLayoutOptions(IReportRenderingContext context, PageReportModel.BandLayoutOptions bandLayoutOptions, IDataScopeInternal dataScope)
		{
			RowCount = bandLayoutOptions.RowCount;
			ColumnCount = bandLayoutOptions.ColumnCount;

			// Cover flow and tab strip need the rendering context and data scope, while the play
			// axis is built from its model settings alone.
			CoverFlow = new CoverFlow(context, bandLayoutOptions.CoverFlow, dataScope);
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
