using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using System.Linq;
using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Export.Rdf.Tools
{
    /// <summary>
    /// Holds the state shared by one export: page margins in inches, edition flags read from the
    /// settings, font and renderer services, and the current font and colors, which renderers
    /// compare against to skip redundant page state changes.
    /// </summary>
    internal sealed class RdfRenderContext : IDisposable
    {
        internal const string ExcelBordersName = "ExcelBorders";
        private const string ProfessionalEditionName = "ProfessionalEdition";

        private readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport _report;
        private readonly GrapeCity.QuaveRen.Drawing.ITextMetricsProvider _metricsProvider;
        private GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService _imageLocator;
        private TargetDeviceKind _target;

        public readonly ConditionalWeakTable<string, System.Drawing.Image> ImagesCache =
            new ConditionalWeakTable<string, System.Drawing.Image>();
        public RdfRenderContext(
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Part of assembly's contract")]
            GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport report,
            GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider,
            GrapeCity.QuaveRen.Drawing.Core.LineBreakingAlgorithm lineBreaking,
            NameValueCollection settings)
        {
            _report = report;
            _metricsProvider = metricsProvider;
            LineBreaking = lineBreaking;
            DelayTextList = new List<DelayedText>();
            BackColor = System.Drawing.Color.White;
            ForeColor = System.Drawing.Color.Transparent;
            var leftMargin = report.LeftMargin.ToInches();
            var rightMargin = report.RightMargin.ToInches();
            var topMargin = report.TopMargin.ToInches();
            var bottomMargin = report.BottomMargin.ToInches();
            PageMargins = new GrapeCity.QuaveRen.Document.Section.Margins(leftMargin, topMargin, rightMargin, bottomMargin);
            // IsEval is set for the Standard, Pro and Ultimate levels alike; any other level
            // leaves it false.
            IsEval = report.LicenseLevel == LicenseLevel.Standard
                || report.LicenseLevel == LicenseLevel.Professional
                || report.LicenseLevel == LicenseLevel.Ultimate;
            // With null settings, both ProfessionalEditionRequired and ExcelBorders stay false.
            if (settings != null)
            {
                ProfessionalEditionRequired = IsTrueString(settings[ProfessionalEditionName]);
                ExcelBorders = IsTrueString(settings[ExcelBordersName]);
            }
            _target = TargetDeviceKind.Export;
            // The GDI+ renderers give the text, image and chart renderers the RDF renderers ask for.
            RenderersFactory = new GrapeCity.QuaveRen.Rendering.GdiRenderersFactory();
        }

        public GrapeCity.QuaveRen.Drawing.Core.LineBreakingAlgorithm LineBreaking { get; }

        /// <summary>
        /// Only the text "True", in any letter case, counts as true; null, empty, "1" or "yes" all
        /// give false.
        /// </summary>
        private static bool IsTrueString(string boolString)
        {
            return !string.IsNullOrEmpty(boolString) && string.Equals(boolString, "True", StringComparison.InvariantCultureIgnoreCase);
        }

        public GrapeCity.QuaveRen.Drawing.ITextMetricsProvider MetricsProvider => _metricsProvider;

        public GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory RenderersFactory { get; private set; }

        /// <summary>
        /// Gets margins of the page.
        /// </summary>
        public GrapeCity.QuaveRen.Document.Section.Margins PageMargins { get; private set; }

        /// <summary>
        /// Gets list of items which set visibility state by text in textbox.
        /// </summary>
        public IList<DelayedText> DelayTextList { get; private set; }
        /// <summary>
        /// Gets or sets info about font currently applied.
        /// </summary>
        public FontEx Font { get; set; }

        /// <summary>
        /// Gets or sets current background color.
        /// </summary>
        public System.Drawing.Color BackColor { get; set; }

        /// <summary>
        /// Gets or sets the foreColor of the rendering page.
        /// </summary>
        public System.Drawing.Color ForeColor { get; set; }

        /// <summary>
        /// Gets the value indicating whether eval mode should be applied.
        /// </summary>
        internal bool IsEval { get; private set; }

        public bool ExcelBorders { get; private set; }

        /// <summary>
        /// Gets the value indicating whether a professional edition or higher is required for rendering
        /// </summary>
        internal bool ProfessionalEditionRequired { get; private set; }

        /// <summary>
        /// Resolved on first use and then cached, but a null result is not cached, so the service
        /// is looked up again on every call until one is found.
        /// </summary>
        internal GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService ImageLocator
        {
            get
            {
                if (_imageLocator == null)
                {
                    _imageLocator = ((IServiceProvider)_report).GetService(typeof(GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService))
                        as GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService;
                }
                return _imageLocator;
            }
        }

        internal TargetDeviceKind Target => _target;

        internal GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport Report => _report;

        /// <summary>
        /// Restores the same defaults the constructor sets, so the next item starts from a white
        /// background, a transparent fore color and no font.
        /// </summary>
        public void Reset()
        {
            Font = null;
            BackColor = System.Drawing.Color.White;
            ForeColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Breaks the text into the lines that fit the width of <paramref name="bounds"/> (inches)
        /// in the context's current font, measured by the export's text metrics.
        /// </summary>
        public string[] FormatText(GrapeCity.QuaveRen.Document.Section.Page page, string text, System.Drawing.RectangleF bounds)
        {
            var font = Font;
            if (font == null || string.IsNullOrEmpty(text))
                return new[] { text ?? string.Empty };
            var style = font.Style;
            var fontInfo = new FontInfo(font.Name, font.Size,
                (style & System.Drawing.FontStyle.Italic) != 0 ? "Italic" : "Normal",
                (style & System.Drawing.FontStyle.Bold) != 0 ? "Bold" : "Normal",
                (style & System.Drawing.FontStyle.Underline) != 0 ? "Underline" : (style & System.Drawing.FontStyle.Strikeout) != 0 ? "LineThrough" : "None");
            return LineBreakingUtils.BreakLines(text, _metricsProvider, new StringFormatEx(), fontInfo,
                new System.Drawing.SizeF(bounds.Width * 1440f, float.MaxValue)).Select(l => l.Text).ToArray();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Retains all data that could be required to restore font state of graphics.
    /// </summary>
    internal sealed class FontEx
    {
        public string Name { get; set; }
        public float Size { get; set; }
        public System.Drawing.FontStyle Style { get; set; }
        public System.Drawing.Font Font { get; set; }
    }
}
