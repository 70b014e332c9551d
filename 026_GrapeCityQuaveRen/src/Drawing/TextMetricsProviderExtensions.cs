using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;


namespace GrapeCity.QuaveRen.Drawing
{
    public static class TextMetricsProviderExtensions
    {
        /// <summary>
        /// Builds the string format from the style, then measures the text within the given bounds.
        /// </summary>
        public static TextMetrics MeasureString(this ITextMetricsProvider tm, FontInfo font, string contentText, IStyle style, float boundWidth, float boundHeight, CultureInfo reportCulture = null)
        {
            var stringFormat = StyleExtensions.GetStringFormat(style, boundHeight, reportCulture);
            return tm.MeasureString(font, contentText, stringFormat, boundWidth, boundHeight);
        }

        /// <summary>
        /// A passed format is cloned before the style adjusts it, so the caller's instance is never
        /// changed.
        /// </summary>
        public static TextMetrics MeasureString(this ITextMetricsProvider tm, FontInfo font, string contentText, IStyle style, StringFormatEx stringFormat,
            float boundWidth = Single.MaxValue, float boundHeight = Single.MaxValue, CultureInfo reportCulture = null)
        {
            if (stringFormat != null)
            {
                stringFormat = stringFormat.Clone();
                if (style != null)
                {
                    StyleExtensions.FixStringFormat(style, stringFormat);
                }
            }
            else
            {
                // With no format and no style, word trimming and word wrapping are used.
                stringFormat = style != null
                    ? StyleExtensions.GetStringFormat(style, boundHeight, reportCulture)
                    : new StringFormatEx { Trimming = StringTrimmingEx.Word, WrapMode = WrapMode.WordWrap };
            }

            return tm.MeasureString(font, contentText, stringFormat, boundWidth, boundHeight);
        }
    }

    /// <summary>
    /// Holds the settings for one rendering pass; only the renderers factory is required.
    /// </summary>
    public class GraphicsRenderContext
    {
        /// <summary>
        /// Target device used to evaluate expressions.
        /// </summary> 
        public ITargetDevice TargetDevice { get; }

        /// <summary>
        /// Provides an access to drawing operations and measurements specific for this device.
        /// </summary>
        public IDrawingCanvas Canvas { get; }

        /// <summary>
        /// Provides an access to text metrics measurement operations used by the device for text layout.
        /// </summary>
        public ITextMetricsProvider MetricsProvider { get; }

        /// <summary>
        /// Provides a way to create a various renderers layout items.
        /// </summary>
        public IRenderersFactory RenderersFactory { get; }

        public IBookmarkService BookmarkService { get; }

        /// <summary>
        /// Indicates whether to draw content of the layout item.
        /// </summary>
        public bool DoContent { get; }

        /// <summary>
        /// Indicates whether to draw background of the layout item.
        /// </summary>
        public bool DoBackground { get; }

        /// <summary>
        /// Indicates whether to draw borders of the layout item.
        /// </summary>
        public bool DoBorders { get; }

        public EvalMessageInfo EvalMessage { get; }

        public GraphicsRenderContext(ITargetDevice device, IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory,
            IBookmarkService bookmarkService, EvalMessageInfo evalMessage = null, bool doContent = true, bool doBackground = true, bool doBorders = true)
        {
            TargetDevice = device;
            Canvas = canvas;
            MetricsProvider = metricsProvider;
            // The renderers factory must not be null; the other services may be.
            RenderersFactory = renderersFactory ?? throw new ArgumentNullException(nameof(renderersFactory));
            BookmarkService = bookmarkService;
            DoContent = doContent;
            DoBackground = doBackground;
            DoBorders = doBorders;
            EvalMessage = evalMessage;
        }
    }

    /// <summary>
    /// Message text drawn during rendering, along with where to place it and whether the page
    /// margins are included.
    /// </summary>
    public class EvalMessageInfo
    {
        public readonly string Text;
        public readonly bool IncludePageMargins;
        public readonly EvalPosition Position;

        public EvalMessageInfo(string text, bool includePageMargins, EvalPosition position)
        {
            Text = text;
            IncludePageMargins = includePageMargins;
            Position = position;
        }
    }
}
