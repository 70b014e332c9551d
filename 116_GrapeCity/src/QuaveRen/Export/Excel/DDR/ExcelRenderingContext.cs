/*
 * Holds the state shared by Excel rendering: export settings, text metrics, renderer factories, an
 * optional bookmark service, the report paper size and a default character width. It also queues
 * actions through AddDelayedAction, and FlushDelayed runs them in the order they were added.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;

namespace GrapeCity.QuaveRen.Export.Excel.DDR
{
	internal class ExcelRenderingContext
	{
		private readonly FontInfo DefaultFont = new FontInfo("Arial", 10f);
		/// <summary>
		/// Passes the enum's default paper size value when the caller gives none.
		/// </summary>
		public ExcelRenderingContext(ExcelExportSettings settings, ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, IBookmarkService bookmarkService = null)
			: this(settings, metricsProvider, renderersFactory, default(GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal.PaperSizesProvider.PaperSizes), bookmarkService)
		{
		}

		/// <summary>
		/// The paper size is the report's, for sheets whose settings give none (Custom: none).
		/// </summary>
		public ExcelRenderingContext(ExcelExportSettings settings, ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal.PaperSizesProvider.PaperSizes paperSize, IBookmarkService bookmarkService = null)
		{
			ReportPaperSize = (Page.PaperSizes)paperSize;
			Settings = settings;
			MetricsProvider = metricsProvider;
			RenderersFactory = renderersFactory;
			BookmarkService = bookmarkService;
			// Wraps the general renderer factory together with the export target from the
			// settings.
			ExcelRenderersFactory = new Core.Rendering.RenderersFactory(RenderersFactory, Settings.Target);
			DefaultCharactersPerInch = Utils.CalculateCharactersPerInchX(MetricsProvider, DefaultFont);
		}

		public ITextMetricsProvider MetricsProvider { get; }

		/// <summary>
		/// The report's paper by the same codes; Default when it is no standard size.
		/// </summary>
		public Page.PaperSizes ReportPaperSize { get; }
		public float DefaultCharactersPerInch { get; }

		public object Cache { get; set; }
		public ExcelExportSettings Settings { get; }
		public IRenderersFactory RenderersFactory { get; }
		public IBookmarkService BookmarkService { get; set; }

		public IExcelRenderersFactory ExcelRenderersFactory { get; }

		/// <summary>
		/// Returns the page height value to render page
		/// </summary>
		public static float GetPageHeight(ExcelExportSettings settings, ILayoutPage layoutPage)
		{
			// A settings height below float.Epsilon, such as 0, falls back to the page's own
			// height. A height of 11 is returned as it is.
			if (!(settings.LayoutPageHeight < float.Epsilon))
				return settings.LayoutPageHeight;

			return layoutPage.Height;
		}

		private readonly List<System.Action> _delayedActions = new List<System.Action>();
		public void AddDelayedAction(System.Action action)
		{
			_delayedActions.Add(action);
		}

		public void FlushDelayed()
		{
			// The list is never cleared, so a second call runs every queued action again.
			foreach (var action in _delayedActions)
				action();
		}

	}

}
