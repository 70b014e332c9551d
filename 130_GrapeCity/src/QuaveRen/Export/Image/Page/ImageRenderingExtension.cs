using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;

using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Image.Internal;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
	/// <summary>
	/// Renderer version 2.0 for paginate the document. Represents facade for report exporting.
	/// <see cref="GrapeCity.QuaveRen.Extensibility.Rendering.IRenderingExtension"/>.
	/// </summary>
	public sealed class ImageRenderingExtension : ITrackableRenderingExtension, IRenderingExtension, IConfigurable
	{
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			Render(report, streams, settings, CancellationToken.None, null);
		}

		public void Render(IReport report, StreamProvider streams, NameValueCollection settings,
			CancellationToken cancel)
		{
			Render(report, streams, settings, cancel, null);
		}
		
		/// <summary>
		/// Renders report document to PNG, EMF, BMP, GIF, JPEG, TIFF image files.
		/// </summary>
		/// <param name="report">Report document.</param>
		/// <param name="streams">Provider that gets or creates response output streams.</param>
		/// <param name="settings">Export settings. Options:
		/// <list type="bullet">
		///		<item><term>Pages</term> 
		///		<description>Describes the content of the resulting file. Possible values: 'All', 'Current'. The 'All' value means that the resulting file contains all document pages, 
		///		the 'Current' value means only the current displayed page will be exported. A default value is 'All'.</description></item>
		///		<item><term>ColorDepth</term> 
		///		<description>Determines the color depth of the current image. Color depth value can range from 1 to 32 bits. Default value is '24'.</description></item>
		///		<item><term>StartPage</term> 
		///		<description>Describes the start page of a document. Since it has sense for files with more than one page, then it has to be used only			
		///		with TIFF images. Default value is '1'.</description></item>
		///		<item><term>EndPage</term> 
		///		<description>Describes the end page of a document. Since it has sense for files with more than one page, then it has to be used only
		///		with TIFF images. Default value is '1'.</description></item>
		///		<item><term>Watermark</term> 
		///		<description>Watermark text will be shown on background of all document pages. It is the same watermark text as for PDF export. Default value is 'Empty'.</description></item>
		///		<item><term>WatermarkColor</term> 
		///		<description>Contains color value for rendering watermark text (solid color for all parts of text). Color is displayed as a numeric value. If it is absent
		///		or its value is incorrect (e.g. out of the possible numbers range) then watermark will be rendered with semitransparent black color.</description></item>
		///		<item><term>WatermarkFont</term> 
		///		<description>Watermark font name. Order of search for the required font: 1) GrapeCity.QuaveRen.GlobalFonts.Fonts are used; 
		///		2) fonts installed in the system (using the GetInstalledFonts API) are used; 3) families which GDI+ supports OS system out of the box are used (such as 'Arial', 'Times New Roman', etc).
		///		If none of the fonts which are specified using the 'FontFamily' settings of the Web.config file were loaded in steps 2 or 3, 
		///		then ('Arial', 'Wingdings', 'Webdings', 'Symbol') are used.</description></item>
		///		<item><term>PageHeight</term>
		///		<description>Page height in inches. Default value is '11'.</description></item>
		///		<item><term>PageWidth</term>
		///		<description>Page width in inches. Default value is '8.5'.</description></item>
		///		<item><term>ImageType</term>
		///		<description>Resulting image format. Valid values: "BMP", "EMF", "GIF", "JPEG", "PNG", "TIFF". Default value is "PNG"</description></item>
		///		<item><term>Quality</term>
		///		<description>JPEG-only option. Resulting image quality from 0 (the worst) to 100 (the best). Default value is "50"</description></item>
		///		<item><term>Dither</term>
		///		<description>GIF-only option. Metric which determines whether to search nearest color palette or just closest one. Possible values: True, False. Default value is "False".</description></item>
		///		<item><term>Compression</term>
		///		<description>TIFF-only option. Possible values: 'Ccitt3', 'Lzw', 'None', 'Rle'. Default value is 'Lzw'</description></item>
		///		<item><term>Description</term>
		///		<description>TIFF-only option. Description of the resulting image.</description></item>
		///		<item><term>Pagination</term>
		///		<description>Number of pages to save within a single target image. Default value is '1'.</description></item>
		///		<item><term>SizeToFit</term>
		///		<description>TIFF-only option. Automatically resize whole of the electronic document to fit a single printable area. 
		///		Possible values: False - document is printed based on the 'Zoom' property setting for its page regions that extend beyond the printable area is cut off. True - automatic document size reduction 
		///		to fit a single printable area. Default value is 'False’.</description></item>
		///		<item><term>DpiX</term>
		///		<description>TIFF-only option. A horizontal resolution in dots per inch. Default value is '100'.</description></item>
		///		<item><term>DpiY</term>
		///		<description>TIFF-only option. A vertical resolution in dots per inch. Default value is '100'.</description></item>
		///		<item><term>LayoutMode</term>
		///		<description>TIFF-only option. When Booklet format checkbox is checked, the Booklet format (two pages printed on each side of a sheet of paper) is used for this report, 
		///		this option allows the creation of fold-over TIFFs. Possible values are: 'Booklet', 'OneLogicalPageOnSinglePhysicalPage', 'TwoLogicalPagesOnSinglePhysicalPage', 
		///		'FourLogicalPagesOnSinglePhysicalPage', 'EightLogicalPagesOnSinglePhysicalPage'. Default value is 'Booklet'.
		///	</description></item>
		/// </list>
		/// </param>
		/// <param name="cancel">Allows the thread to be canceled during rendering.</param>
		/// <param name="progress">Alows to be notified about progress changes.</param>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings,
			CancellationToken cancel, IProgress<ProgressInfo> progress)
		{
			// A null settings collection is accepted and treated as empty, so every option takes
			// its default; a null report is rejected.
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			if (settings == null)
				settings = new NameValueCollection();
			try
			{
				// Whether the report has fixed pages is passed along, so the same settings can
				// resolve differently depending on the report type.
				var coreSettings = Settings.GetImageRenderingSettings(settings, report.IsFixedPage());

				// A fonts factory registered on the report takes precedence, and the global font
				// set is used only when none is registered.
				var fontsFactory = report.GetService(typeof(IFontsFactory)) as IFontsFactory ?? GlobalFonts.Fonts;
				var renderFactory = new DocRenderersFactory(fontsFactory);
				var exportSettings = new ImageRendering.ExportSettings
				{
					ConverterService = ImageConverterService.Instance,
					LineBreaking = report.GetLineBreaking()
				};
				var rendering = new ImageRendering(fontsFactory, renderFactory, exportSettings);
				// Each page gets its own stream, created on demand from the page index as pages
				// are rendered.
				rendering.Render(report, i => GetPageStream(streams, coreSettings.OutputFormat, i), coreSettings, cancel,
					progress);
			}
			catch
			{
				// Any failure, including cancellation, discards the streams already created so no
				// partial output is left behind, and the original exception is then rethrown.
				streams.CleanUpOnError();
				throw;
			}
		}
		/// <summary>
		/// The explicit interface call renders with empty settings and cannot be cancelled.
		/// </summary>
		void IRenderingExtension.Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection(), CancellationToken.None);
		}

		private Stream GetPageStream(StreamProvider streams, ImageFormats format, int pageIndex)
		{
			// The page index is zero-padded to at least three digits so names sort in page order
			// up to 999; for example, index 7 becomes "007".
			var file = string.Format("{0:d3}", pageIndex);
			// The MIME type and extension both come from the lower-cased format name; for example,
			// Png gives "image/png" and ".png".
			var outputFormat = format.ToString().ToLower();
			var mime = "image/" + outputFormat;
			var extension = "." + outputFormat;
			return streams.CreateSecondaryStream(file, mime, extension).OpenStream();
		}

		/// <summary>
		/// Return export settings.
		/// </summary>
		/// <returns>ColecitonSettings.</returns>
		public ISettings GetSupportedSettings()
		{
			// Without an argument, the settings are described as for a report that does not have
			// fixed pages.
			return GetSupportedSettings(fpl: false);
		}

		/// <summary>
		/// Return export settings.
		/// </summary>
		/// <returns>ColecitonSettings.</returns>
		public ISettings GetSupportedSettings(bool fpl)
		{
			return new Settings(null, fpl);
		}
	}
}
