using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Export.Image;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    /// <summary>
    /// I-Image extension
    /// </summary>
    public sealed class ImageRenderingExtension : IRenderingExtension, IConfigurable
    {

        private NameValueCollection _config;
        readonly IFontsFactory _fontsFactory = new FontsFactory(true, null, null, true);
        readonly IRenderersFactory _renderersFactory = new GdiRenderersFactory(null);
        /// <summary>
        /// Renders image to the specified output streams.
        /// </summary>
        /// <param name="report">Report to be rendered.</param>
        /// <param name="streams">Stream provider to get output streams from</param>
        /// <param name="settings"> Settings to be applied during rendering. Should be a NameValueCollection.</param>
        public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
        {
            if (report == null) throw new ArgumentNullException("report");
            // A null settings collection is treated as empty, so every option takes its default.
            if (settings == null)
            {
                settings = new NameValueCollection();
            }
            // The copy is kept so that GetSupportedSettings later reports the values used by the
            // last Render call; before any Render it is null.
            _config = new NameValueCollection(settings);

            try
            {
                // Fixed-page reports get different setting defaults than others, so the report
                // type is passed in.
                var coreSettings = Settings.GetImageRenderingSettings(settings, report.IsFixedPage());
                var rendering = new ImageRendering(_fontsFactory, _renderersFactory, ImageConverterService.Instance);
                // Each page gets its own stream, created on demand with the page index.
                rendering.Render(report, i => GetPageStream(streams, coreSettings.OutputFormat, i), coreSettings);
            }
            catch
            {
                // Any failure removes streams already written, so no partial set of page images is
                // left; the original exception is rethrown unchanged.
                streams.CleanUpOnError();
                throw;
            }
        }

        #region IRenderingExtension Members

        void IRenderingExtension.Render(IReport report, StreamProvider streams)
        {
            Render(report, streams, new NameValueCollection());
        }

        private Stream GetPageStream(StreamProvider streams, ImageFormats format, int pageIndex)
        {
            // Three-digit zero padding keeps names sorting in page order, e.g. page 7 gives "007";
            // from page 1000 the name simply grows to four digits.
            string pageNum = String.Format("{0:d3}", pageIndex);
            // The enum name gives both MIME type and extension, e.g. Png gives "image/png" and
            // ".png".
            string fileType = format.ToString().ToLower();
            string mimeType = "image/" + fileType;
            string extension = "." + fileType;
            var output = streams.CreateSecondaryStream(pageNum, mimeType, extension);
            return output.OpenStream();
        }

        #endregion

        #region IConfigurable Members

        public ISettings GetSupportedSettings()
        {
            return GetSupportedSettings(false);
        }

        /// <summary>
        /// Prepares a renderer to use Fixed Page Layout mode.
        /// </summary>
        /// <param name="fpl">True is Fixed Page Layout required (pagination info absent);
        /// False if absolute pagination is required. </param>
        /// <returns>Extension Settings</returns>
        public ISettings GetSupportedSettings(bool fpl)
        {
            // Settings are built from the configuration captured by the last Render.
            return new Settings(_config, fpl);
        }
        #endregion
    }
}
