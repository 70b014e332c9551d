using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Rendering extension interface.
	/// </summary>
	public interface IRenderingExtension
	{
		/// <summary>
		/// Renders a report with rendering extension specific default settings.
		/// </summary>
		/// <param name="report">The report to be rendered.</param>
		/// <param name="streams">The stream provider to use for rendering.</param>
		void Render(IReport report, StreamProvider streams);

		/// <summary>
		/// Renders a report for delivery purposes.
		/// </summary>
		/// <param name="report">The report to be rendered.</param>
		/// <param name="streams">The stream provider to use for rendering.</param>
		/// <param name="settings">A collection of key-value pairs representing settings for the rendering extension.
        /// Settings specification can be obtained from the rendering extension through its <see cref="IConfigurable"/>
        /// interface</param>
		void Render(IReport report, StreamProvider streams, NameValueCollection settings);
	}


    /// <summary>
    /// Internal rendering extension interface.
    /// </summary>
    public interface IRenderingExtensionInternal : IRenderingExtension
    {
        /// <summary>
        /// Only valid, if lazy layout creation is used by extension
        /// </summary>
        event RenderingPageEventHandler PageReady;

        /// <summary>
        /// Returned tree might be incomplete, if lazy layout creation is used by extension.
        /// Subreports are not filled for matching interactivity areas.
        /// </summary>
        ILayoutTree LayoutTree { get; }

        /// <summary>
        /// Returns the size of a page as it would be rendered.
        /// </summary>
        System.Drawing.SizeF GetPageSize(int pageIndex);

        /// <summary>
        /// Renders provided page range onto the provided graphics surface.
        /// Lazy layout creation allowed.
        /// </summary>
        void RenderPage(System.Drawing.Graphics graphics, int pageIndex);

        /// <summary>
        /// Renders all pages, resets LayoutTree's pages to corresponding rendered calls.
        /// Lazy layout creation not allowed.
        /// </summary>
        void RenderPages();

        /// <summary>
        /// Renders all hypelinks and area-action pairs, resets LayoutTree's interactivity areas.
        /// Lazy layout creation not allowed.
        /// </summary>
        void RenderInteractivity();
    }

    /// <summary>
    /// Supports settings retrieveal
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Returs the collection of name-value pairs containing setting values.
        /// </summary>
        /// <returns>settings pair collection.</returns>
        NameValueCollection GetSettings();
    }
    
    /// <summary>
    /// Interface ITextRenderer
    /// </summary>
    public interface ITextRenderer
    {
        /// <summary>
        /// Render the report item to a text stream.
        /// </summary>
        /// <param name="stringWriter">The stringWriter for the text.</param>        
        /// <param name="reportItem">ReportItem to render.</param>
        void Render(StringWriter stringWriter, IReportItem reportItem);
        /// <summary>
        /// Render the layout area to a text stream.
        /// </summary>
        /// <param name="stringWriter">The stringWriter for the text.</param>        
        /// <param name="area">LayoutArea to render.</param>
        void Render(StringWriter stringWriter, ILayoutArea area);
    }
}
