/*
 * Translates chart style settings and extensibility chart enums into the graphics types the chart
 * renderer draws with. CreateBackdrop picks an image from the site's image locator when one is
 * available, and otherwise builds a solid or gradient fill from colours read through ParseColor
 * and GetGradientType. Border strokes are built in a chain: CreateBorderItem calls
 * CreateGraphicsLine, which calls CreateGraphicsLineWithColorOverride, which takes its width in
 * twips and maps the border style name through GetBorderStyle and MapBorderStyle. The Map methods
 * use switch statements or three lookup tables filled once by the static constructor, and they
 * trace an error and return a fixed default for values they do not know.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts;

using System;
using System.Collections;
using System.Diagnostics;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Tools;

internal static class ChartStyleMapper {
    /// <summary>
    /// Maps Position to Alignment. It is filled once in the static constructor and only read
    /// afterwards. Enum keys are boxed, so lookups match on the enum's type and value.
    /// </summary>
    private static readonly Hashtable PositionMap;
    /// <summary>
    /// Maps BorderDrawingStyle to LineStyle for six named styles. Any other style makes
    /// MapBorderStyle fall back to Solid.
    /// </summary>
    private static readonly Hashtable BorderStyleMap;
    /// <summary>
    /// Folds twelve LegendPosition values onto nine Alignments. Pairs such as LeftTop and TopLeft
    /// both give TopLeft, so which edge the legend hugs is not kept.
    /// </summary>
    private static readonly Hashtable LegendPositionMap;

    /// <summary>
    /// A gradient is only reported when an end colour is set. The type name is then matched
    /// case-insensitively against GradientType, and any name that cannot be parsed gives None.
    /// </summary>
    public static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType GetGradientType(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style) {
        // Without an end colour there is nothing to blend to, so any gradient type in the style is
        // ignored here.
        if (style.BackgroundGradientEndColor.Length == 0) {
            return GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType.None;
        }

        // Enum.Parse throws ArgumentException for empty or unknown names, and
        // ArgumentNullException (a subclass) for null. All of these are caught by the handler
        // below.
        try {
            return (GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType)Enum.Parse(
                typeof(GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType),
                style.BackgroundGradientType, true);
        } catch (ArgumentException) {
        }

        // This is reached only after a failed parse, so bad style text yields a plain fill and
        // never an exception.
        return GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType.None;
    }

    /// <summary>
    /// An image from the style wins over colour. Otherwise a gradient or solid backdrop is built.
    /// The result is null when a gradient is requested and both colours end up transparent. After
    /// the transparent-background substitution, that can only happen if the default background is
    /// itself transparent.
    /// </summary>
    public static Backdrop2 CreateBackdrop(IServiceProvider site,
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style,
        IDrawingCanvas canvas) {
        // The value stays null when there is no site, no image locator, no canvas, no image data
        // or no stream. Any of these sends control to the colour path.
        Backdrop2 item = null;
        if (site != null) {
            var service = site.GetService(typeof(GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService)) as
                GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService;
            // With a site but no image locator or no canvas, no image is looked up and the colour
            // fallback below is used.
            GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo imageData =
                (service == null || canvas == null) ? null : service.GetImageData(style, false);
            // Image data without a stream cannot be drawn, so it is treated as no image. A found
            // image is stretched over the whole backdrop area.
            if (imageData != null && imageData.Stream != null) {
                item = new Backdrop2(imageData,
                    GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.PicturePutStyle.Stretched);
            }
        }
        if (item == null) {
            // Unparseable or empty colour text gives the default background colour, through
            // ParseColor.
            System.Drawing.Color backgroundColor = ParseColor(style.BackgroundColor, FrameRenderer.DefaultBackgroundColor);
            // A transparent background is treated the same as an unset one, so it also gets the
            // default colour.
            if (backgroundColor == System.Drawing.Color.Transparent) {
                backgroundColor = FrameRenderer.DefaultBackgroundColor;
            }
            // GetGradientType gives None when there is no end colour or the type name is not
            // recognised. Either case leads to the solid branch.
            var gradientType = GetGradientType(style);
            if (gradientType != GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.GradientType.None) {
                // The end colour defaults to Transparent. So an end colour that does not parse
                // still yields a gradient from the background colour to transparent.
                System.Drawing.Color backgroundGradientEndColor = ParseColor(style.BackgroundGradientEndColor, System.Drawing.Color.Transparent);
                if (backgroundColor != System.Drawing.Color.Transparent || backgroundGradientEndColor != System.Drawing.Color.Transparent) {
                    item = new Backdrop2(gradientType, backgroundColor, backgroundGradientEndColor);
                }
            } else {
                // A solid fill uses the already adjusted background colour, which is never the
                // transparent value unless the default itself is transparent.
                item = new Backdrop2(backgroundColor);
            }
        }

        return item;
    }

    /// <summary>
    /// An empty style name means no border. Any other name is parsed case-insensitively, for
    /// example "dashed" becomes Dashed and then Dash. A name that matches no BorderDrawingStyle is
    /// not caught here, so Enum.Parse's ArgumentException reaches the caller.
    /// </summary>
    public static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle GetBorderStyle(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style) {
        return MapBorderStyle(style.DefaultBorderStyle.Equals(string.Empty)
            ? GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.None
            : (GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle)Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle),
                style.DefaultBorderStyle, true));
    }

    /// <summary>
    /// Only the colour comes from the caller. Width and dash pattern still come from the style, and
    /// the width is converted to twips before it is stored in the StrokeStyle.
    /// </summary>
    public static StrokeStyle CreateGraphicsLineWithColorOverride(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style, System.Drawing.Color lineColor) {
        System.Drawing.Color stylelineColor = lineColor;
        GrapeCity.QuaveRen.PageReportModel.Length length = style.DefaultBorderWidth;
        float lineWidth = length.ToTwips();
        GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle stylelineStyle = GetBorderStyle(style);
        return new StrokeStyle(stylelineColor, lineWidth, stylelineStyle);
    }

    /// <summary>
    /// An unset border colour comes back from ToColor as Color.Empty. It is turned into
    /// Transparent, so the stroke carries a real colour that draws nothing.
    /// </summary>
    public static StrokeStyle CreateGraphicsLine(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style) {
        System.Drawing.Color color = style.DefaultBorderColor.ToColor();
        if (color.IsEmpty) {
            color = System.Drawing.Color.Transparent;
        }
        return CreateGraphicsLineWithColorOverride(style, color);
    }

    /// <summary>
    /// Wraps the style's border stroke in a ShadowedBorder. Its second argument is passed as zero.
    /// </summary>
    public static ShadowedBorder CreateBorderItem(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style) {
        return new ShadowedBorder(CreateGraphicsLine(style), 0);
    }

    /// <summary>
    /// Treats both an unset colour and Transparent as "no colour chosen". CreateGraphicsLine turns
    /// the first into the second, so callers can check either form.
    /// </summary>
    public static bool IsDefaultLineColor(System.Drawing.Color color) {
        return color.IsEmpty || color == System.Drawing.Color.Transparent;
    }

    /// <summary>
    /// Each of the four known tick marks maps to the TickStyle of the same name. Any other value,
    /// such as an out-of-range integer cast to the enum, is traced and gives None.
    /// </summary>
    public static GrapeCity.QuaveRen.Rendering.Components.Chart.Items.TickStyle MapTickmark(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark tickMark) {
        switch (tickMark) {
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark.None:
                return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.TickStyle.None;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark.Inside:
                return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.TickStyle.Inside;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark.Outside:
                return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.TickStyle.Outside;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark.Cross:
                return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.TickStyle.Cross;
        }
        System.Diagnostics.Trace.TraceError("unknown TickMark value");
        return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.TickStyle.None;
        
    }

    /// <summary>
    /// Auto has no shape of its own and is drawn as Square. Values outside the listed cases are
    /// traced and give None, so no marker is drawn.
    /// </summary>
    public static LegendMarker.MarkerType MapMarkerType(
            GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType markerType) {
        switch (markerType) {
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Circle:
                return LegendMarker.MarkerType.Circle;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Cross:
                return LegendMarker.MarkerType.Cross;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Diamond:
                return LegendMarker.MarkerType.Diamond;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.None:
                return LegendMarker.MarkerType.None;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Square:
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Auto:
                return LegendMarker.MarkerType.Square;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType.Triangle:
                return LegendMarker.MarkerType.Triangle;
        }
        Trace.TraceError("unknown MarkerType value");
        return LegendMarker.MarkerType.None;
    }

    /// <summary>
    /// Uses the table instead of a switch. A Position missing from the table is traced and placed
    /// with Auto.
    /// </summary>
    public static GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment MapPosition(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position position) {
        if (!PositionMap.ContainsKey(position)) {
            Trace.TraceError("unknown Position value");
            return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto;
        }
        return (GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment)PositionMap[position];
    }

    /// <summary>
    /// Both GetBorderStyle and outside callers reach this method. A style not among the six table
    /// entries is traced and drawn Solid, so the border stays visible.
    /// </summary>
    public static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle MapBorderStyle(
        GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle style) {
        if (!BorderStyleMap.ContainsKey(style)) {
            Trace.TraceError("unknown style value");
            return GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.Solid;
        }
        return (GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle)BorderStyleMap[style];
    }

    /// <summary>
    /// The three known title positions map one to one to string alignments. Anything else is traced
    /// and centred.
    /// </summary>
    public static StringAlignmentEx MapTitlePosition(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition position) {
        switch (position) {
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition.Near:
                return StringAlignmentEx.Near;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition.Center:
                return StringAlignmentEx.Center;
            case GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition.Far:
                return StringAlignmentEx.Far;
        }

        Trace.TraceError("unexpected TitlePosition value");
        return StringAlignmentEx.Center;
    }

    /// <summary>
    /// Legend values missing from the table are traced and placed on the Right.
    /// </summary>
    public static GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment MapFloatingLegendPosition(
        GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition position) {
        if (!LegendPositionMap.ContainsKey(position)) {
            Trace.TraceError("unknown LegendPosition value");
            return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right;
        }
        return (GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment)LegendPositionMap[position];
    }

    /// <summary>
    /// The runtime runs this constructor once, before any static member is first used. So all three
    /// tables are full before any Map method reads them. The capacities passed are only initial
    /// sizes.
    /// </summary>
    static ChartStyleMapper() {
        PositionMap = new Hashtable(10);
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Auto] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Bottom] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Bottom;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.BottomLeft] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.BottomRight] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Center] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Center;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Left] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Left;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Right] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.Top] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Top;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.TopLeft] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft;
        PositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position.TopRight] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight;
        // Six entries. Dashed and Dotted map to the shorter names Dash and Dot.
        BorderStyleMap = new Hashtable(6);
        BorderStyleMap[GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.None] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.None;
        BorderStyleMap[GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Solid] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.Solid;
        BorderStyleMap[GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Dashed] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.Dash;
        BorderStyleMap[GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.Dotted] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.Dot;
        BorderStyleMap[GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.DashDot] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.DashDot;
        BorderStyleMap[GrapeCity.QuaveRen.PageReportModel.BorderDrawingStyle.DashDotDot] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle.DashDotDot;
        // The Left and Right groups map their Top and Bottom ends to the same corner alignments as
        // the Top and Bottom groups. The Center entries map to plain side alignments.
        LegendPositionMap = new Hashtable(12);
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.BottomCenter] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Bottom;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.BottomLeft] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.BottomRight] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.LeftBottom] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.LeftCenter] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Left;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.LeftTop] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.RightBottom] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.RightCenter] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.RightTop] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.TopCenter] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Top;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.TopLeft] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft;
        LegendPositionMap[GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition.TopRight] =
            GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight;
    }

    /// <summary>
    /// Returns the colour that ToColor gives, which already falls back to defaultColor. If that
    /// result is Color.Empty, defaultColor is returned in its place, so an empty colour never
    /// reaches a caller unless the default is itself empty.
    /// </summary>
    private static System.Drawing.Color ParseColor(string input, System.Drawing.Color defaultColor) {
        System.Drawing.Color color = input.ToColor(defaultColor);
        if (!color.IsEmpty) {
            return color;
        }

        return defaultColor;
    }
}
