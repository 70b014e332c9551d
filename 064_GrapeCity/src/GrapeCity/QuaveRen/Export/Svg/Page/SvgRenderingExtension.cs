using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Tools;


namespace GrapeCity.QuaveRen.Export.Svg.Page
{
	/// <summary>
	/// This class implements rendering to SVG format
	/// </summary>
	public sealed class SvgRenderingExtension : IRenderingExtension, IConfigurable
	{
		/// <summary>Renders the specified <see cref="IReport"/> using settings from <paramref name="settings"/> and save result in <paramref name="streamProvider"/>.</summary>
		/// <param name="report">Report for rendering.</param>
		/// <param name="streamProvider">Provider of output streams.</param>
		/// <param name="settings">Settings which adjust rendering. See remarks for details.</param>
		/// <param name="layoutTree">The layout tree for reusing in the renderer.</param>
		/// <remarks>
		/// <para>All parameters are required.</para>
		/// <para>Currently only <see cref="Settings"/> is supported. The <paramref name="settings"/> parameter has returned by <see cref="IConfigurable.GetSupportedSettings"/> method.</para>
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Render(IReport report, StreamProvider streamProvider, NameValueCollection settings, ILayoutTree layoutTree)
		{
			// Report and stream provider are required. A null settings collection falls back to an
			// empty one, so all defaults apply.
			if (report == null)
				throw new ArgumentNullException("report");

			if (streamProvider == null)
				throw new ArgumentNullException("streamProvider");

			settings = settings ?? new NameValueCollection();

			var options = new Settings(settings);
			// The generator is disposed after rendering so the output is finished even when
			// rendering throws.
			// Each page is written as its own SVG document into a secondary stream named by the
			// generator ("_page1", "_page2", ...).
			var fonts = GrapeCity.QuaveRen.Drawing.Core.FontsFactory.Instance;
			using (var generator = new GrapeCity.QuaveRen.Core.Export.Svg.Internal.DocumentGenerator.SvgMultiDocumentGenerator(
				name => streamProvider.CreateSecondaryStream(name, "image/svg+xml", ".svg").OpenStream(),
				new GrapeCity.QuaveRen.Rendering.GdiRenderersFactory(null),
				new GrapeCity.QuaveRen.Core.Export.Svg.Internal.DocumentGenerator.SvgGeneratorSettings { InteractivityType = options.InteractivitySupport, DrawTextAsPath = options.DrawTextAsPath },
				fonts, null, null, new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(fonts)))
			{
				var documentRenderer = new DocumentRenderer(report, generator);
				// A fixed-page report is treated as paginated even when the page settings say
				// otherwise.
				documentRenderer.Render(options.Target, options.IncludePageMargins, options.PageSettings, null, EvalPosition.Bottom,
										new LayoutTreeKeeper
										{
											LayoutTree = layoutTree,
											IsPaginated = options.PageSettings.IsPaginated || IsFplReport(report),
											Version = report.Version,
										});
			}
		}

		/// <summary>
		/// Same as calling Render with null settings, which yields the default options.
		/// </summary>
		void IRenderingExtension.Render(IReport report, StreamProvider streamProvider)
		{
			((IRenderingExtension)this).Render(report, streamProvider, null);
		}

		/// <summary>Renders the specified <see cref="IReport"/> using settings from <paramref name="settings"/> and save result in <paramref name="streamProvider"/>.</summary>
		/// <param name="report">Report for rendering.</param>
		/// <param name="streamProvider">Provider of output streams.</param>
		/// <param name="settings">Settings which adjust rendering. See remarks for details.</param>
		/// <remarks>
		/// <para>All parameters are required.</para>
		/// <para>Currently only <see cref="Settings"/> is supported. The <paramref name="settings"/> parameter has returned by <see cref="IConfigurable.GetSupportedSettings"/> method.</para>
		/// </remarks>
		void IRenderingExtension.Render(IReport report, StreamProvider streamProvider, NameValueCollection settings)
		{
			Render(report, streamProvider, settings, null);
		}

		/// <summary>
		/// Both overloads return the same default settings; the fpl flag makes no difference.
		/// </summary>
		ISettings IConfigurable.GetSupportedSettings()
		{
			return new Settings();
		}

		/// <summary>
		/// Enumerates all supported settings available for this rendering extension.
		/// </summary>
		/// <param name="fpl">The flag indicating whether the report is fixed page only.</param>
		/// <returns>A list of supported settings by this rendering extension.</returns>
		ISettings IConfigurable.GetSupportedSettings(bool fpl)
		{
			return new Settings();
		}

		/// <summary>
		/// A report counts as fixed page when the first item in its body is an IFixedPage. A null
		/// body or an empty item list gives false.
		/// </summary>
		static bool IsFplReport(IReport report)
		{
			var fixedPage = ((IReportItemContainer)report?.Body)?.ReportItems?.FirstOrDefault() as IFixedPage;
			return fixedPage != null;
		}
	}
}
