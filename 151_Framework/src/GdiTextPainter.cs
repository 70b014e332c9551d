using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using Gdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GdiGraphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;

/// <summary>
/// The GDI text painting of 151's editors (SingleLineEditor's TextPainter): 094's TextRender GDI
/// overloads over 151's GdiFont and DeviceGraphics. Measuring selects the font into 094's shared
/// default context; drawing wraps the target's HDC and runs 094's TextFlyer (tab stops, effects).
/// </summary>
internal static class GdiTextPainter
{
    /// <summary>Width of one tab with the default tab stops, in the given font.</summary>
    public static int GetDefaultTabSizeInPixel(GdiFont font)
    {
        var dc = GdiGraphics.Default.DeviceContext;
        IntPtr oldFont = dc.SelectObject(font.Handle);
        Size size;
        dc.TabbedTextExtent("\t", null, out size);
        dc.SelectObject(oldFont);
        return size.Width;
    }

    public static Size Measure(string text, GdiFont font, int tabSizeInPixel, int tabOffset)
    {
        if (string.IsNullOrEmpty(text))
            return Size.Empty;
        var dc = GdiGraphics.Default.DeviceContext;
        IntPtr oldFont = dc.SelectObject(font.Handle);
        Size result = TextFlyer.Measure(dc, text, tabSizeInPixel, tabOffset);
        dc.SelectObject(oldFont);
        return result;
    }

    public static int XToCharPosition(string text, GdiFont font, int x, int tabSizeInPixel)
    {
        if (string.IsNullOrEmpty(text))
            return 0;
        var dc = GdiGraphics.Default.DeviceContext;
        IntPtr oldFont = dc.SelectObject(font.Handle);
        int result = TextFlyer.XToCharPosition(dc, text, x, tabSizeInPixel);
        dc.SelectObject(oldFont);
        return result;
    }

    /// <summary>Draws the text at the point; the target's font and text colour are restored afterwards.</summary>
    public static void Draw(DeviceGraphics graphics, string text, GdiFont font, Point point, TextEffect textEffect,
        int tabSizeInPixel, int tabOffset, Color foreColor)
    {
        var dc = new Gdi.RawDeviceContext(graphics.DeviceContext.Handle);
        IntPtr oldFont = dc.SelectObject(font.Handle);
        Color oldForeColor = dc.SetForegroundColor(foreColor);
        TextFlyer.Draw(dc, text, point, textEffect, tabSizeInPixel, tabOffset, null);
        dc.SelectObject(oldFont);
        dc.ForegroundColor = oldForeColor;
    }
}
