/*
 * Builds sparkline marker geometry and converts text formatting to spreadsheet fonts.
 * CreateMarkerPath and GetMarkerSize share one sizing rule: length is the shorter side of the cell
 * rectangle and padding is a quarter of it, capped at MarkerSize. The triangle builder turns an
 * anchor point and length into a closed GraphicsPath. CreateSpreadsheetFont uses
 * GetBrushSchemeColor to resolve the text fill to an ARGB color through the workbook's color
 * manager.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using System;
using System.Drawing.Drawing2D;

internal static class SparklineShapes
{
    /// <summary>
    /// Passed to Color.FromArgb as a signed ARGB integer.
    /// </summary>
    internal const int RedArgb = -3473408;
    private const int MarkerSize = 4;

    public const int DirectionUp = 0;
    public const int DirectionDown = 1;
    public const int DirectionLeft = 2;
    public const int DirectionRight = 3;

    /// <summary>
    /// Chooses the anchor from the direction index. Example for a 20x12 rectangle at (0,0) with
    /// DirectionRight: length 12, padding min(4,3)=3, so the anchor is x=3 and y=0+6-1=5.
    /// </summary>
    public static GraphicsPath CreateMarkerPath(System.Drawing.Rectangle rectRange, int index)
    {
        // Left and Up anchor on the horizontal center, Left and Down on the far edge; Right
        // anchors at the near horizontal edge and vertical center.
        bool isTopCenter = index == DirectionLeft || index == DirectionUp;
        bool isDown = index == DirectionLeft || index == DirectionDown;

        int length = Math.Min(rectRange.Width, rectRange.Height);
        int padding = Math.Min(MarkerSize, length / 4);
        return SparklineShapes.GetMarkerTrianglePath(
            isTopCenter ? rectRange.X + (rectRange.Width * 0.5f) - 1
            : isDown ? (rectRange.Right - padding)
            : (rectRange.X + padding),
            isTopCenter ? (isDown ? (rectRange.Bottom - padding) : (rectRange.Y + padding)) :
            (rectRange.Y + (rectRange.Height * 0.5f) - 1),
            length, index);
    }
    /// <summary>
    /// Example: a 9x15 rectangle gives length 9 and padding min(4,2)=2; 4.5 rounds away from zero
    /// to 5, giving 7.
    /// </summary>
    public static int GetMarkerSize(System.Drawing.Rectangle rectRange, int shapetype)
    {
        int length = Math.Min(rectRange.Width, rectRange.Height);
        int padding = Math.Min(MarkerSize, length / 4);
        return (int)Math.Round((length * 0.5), MidpointRounding.AwayFromZero) + padding;
    }

    /// <summary>
    /// Draws a closed figure from the anchor through three offset points. With length 12: v=6,
    /// v2=3, height=√3·6/2≈5.196 and w=6/√3≈3.464.
    /// </summary>
    private static GraphicsPath GetMarkerTrianglePath(float left, float top, float length, int type)
    {
        GraphicsPath path = new GraphicsPath();
        float v = length * 0.5f;
        float v2 = v / 2;
        float h = (float)Math.Sqrt(3);
        float height = (float)(h * v / 2);
        float w = v / h;

        float deltaX1, deltaX2, deltaX3, deltaY1, deltaY2, deltaY3;
        switch (type)
        {
            case DirectionUp:
                deltaX1 = -v2;
                deltaY1 = height;
                deltaX2 = 0;
                deltaY2 = w;
                deltaX3 = v2;
                deltaY3 = height;
                break;

            case DirectionLeft:
                deltaX1 = -v2;
                deltaY1 = -height;
                deltaX2 = 0;
                deltaY2 = -w;
                deltaX3 = v2;
                deltaY3 = -height;
                break;

            case DirectionDown:
                deltaX1 = -height;
                deltaY1 = -v2;
                deltaX2 = -w;
                deltaY2 = 0;
                deltaX3 = -height;
                deltaY3 = v2;

                break;
            // Any type other than the three named directions uses the offsets of DirectionRight.
            default:
                deltaX1 = height;
                deltaY1 = -v2;
                deltaX2 = w;
                deltaY2 = 0;
                deltaX3 = height;
                deltaY3 = v2;
                break;
        }

        // Each segment starts at the previous end point, so the outline is continuous before
        // CloseFigure joins it back to the anchor.
        path.StartFigure();


        float x = left + deltaX1;
        float y = top + deltaY1;

        path.AddLine(left, top, x, y);

        float ox = x;
        float oy = y;

        x = left + deltaX2;
        y = top + deltaY2;

        path.AddLine(ox, oy, x, y);

        ox = x;
        oy = y;

        x = left + deltaX3;
        y = top + deltaY3;

        path.AddLine(ox, oy, x, y);
        path.CloseFigure();

        return path;
    }

    public static SchemeColor GetBrushSchemeColor(GrapeCity.Drawing.Brush brush)
    {
        // A null brush matches neither pattern and returns Default.
        if (brush is SolidColorBrush solidColorBrush)
        {
            return solidColorBrush.Color;
        }
        else if (brush is PatternBrush patternBrush)
        {
            return patternBrush.BackgroundThemeColor;
        }

        return SchemeColor.Default;
    }

    public static GrapeCity.Spreadsheet.Font CreateSpreadsheetFont(IWorkbook workbook, TextFormat textFormat)
    {
        // A null format yields Font.Empty instead of a font.
        if (textFormat == null)
            return GrapeCity.Spreadsheet.Font.Empty;

        GrapeCity.Spreadsheet.FontStyle fontStyle = textFormat.Bold ? GrapeCity.Spreadsheet.FontStyle.Bold : GrapeCity.Spreadsheet.FontStyle.Regular;
        if (textFormat.Italic)
            fontStyle |= GrapeCity.Spreadsheet.FontStyle.Italic;

        GrapeCity.Spreadsheet.UnderlineStyle us;
        // Any underline value other than None or Double maps to Single.
        switch (textFormat.Underline)
        {
            case TextUnderline.None:
                us = GrapeCity.Spreadsheet.UnderlineStyle.None;
                break;
            case TextUnderline.Double:
                us = GrapeCity.Spreadsheet.UnderlineStyle.Double;
                break;
            default:
                us = GrapeCity.Spreadsheet.UnderlineStyle.Single;
                break;
        }

        GrapeCity.Core.SchemeColor themeColor = GetBrushSchemeColor(textFormat.Fill);
        var color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, themeColor);

        GrapeCity.Spreadsheet.Font font = new GrapeCity.Spreadsheet.Font(textFormat.FontName, textFormat.FontSize, fontStyle, color, us, (VerticalTextAlignment)255, (ThemeFont)255);
        return font;
    }

}
