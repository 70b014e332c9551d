/*
 * Exposes the workbook's color palette as 56 public slots laid over a 64-entry storage array.
 * Reads use a shared default table until the first write, which creates a palette owned by the
 * workbook's style storage.
 */
using System;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet;

internal sealed class ColorPaletteImpl : IColorPalette
{
    internal const int MAX_COUNT = 56;
    const int DEFAULT_COUNT = 64;

    internal Styles _styles;

    public ColorPaletteImpl(Styles styles)
    {
        _styles = styles;
    }

    public int Count => MAX_COUNT;

    /// <summary>
    /// Public index 0..55 maps to storage index 8..63, so index 3 reads slot 11. The uint cast
    /// rejects negative values and values of 56 or more in one test. Such reads return 0 and such
    /// writes are ignored.
    /// </summary>
    public int this[int index]
    {
        get
        {
            if ((uint)index < MAX_COUNT)
            {
                index += 8;

                var colorPalette = _styles._workbookStyleStorage._colorPalette;
                return colorPalette != null ? colorPalette[index] : WorkbookStyleStorage.DefaultColorPalette[index];
            }
            else
            {
                return default;
            }
        }
        set
        {
            if ((uint)index < MAX_COUNT)
            {
                index += 8;

                var styleStorage = _styles._workbookStyleStorage;
                var colorPalette = styleStorage._colorPalette;
                if (colorPalette == null)
                {
                    // On the first write, all 64 default entries (64 * 4 = 256 bytes) are copied.
                    // This keeps the shared default table from ever being edited in place.
                    colorPalette = new int[DEFAULT_COUNT];
                    Buffer.BlockCopy(WorkbookStyleStorage.DefaultColorPalette, 0, colorPalette, 0, DEFAULT_COUNT * sizeof(int));
                    styleStorage._colorPalette = colorPalette;
                }

                // The high byte is forced to 0xFF whatever the caller passes. For example,
                // 0x00336699 is stored as 0xFF336699.
                colorPalette[index] = value | unchecked((int)0xff000000);

                // Any active sheet is refreshed so that the palette change is redrawn.
                styleStorage._workbook.ActiveSheet?.RefreshUI(ActionCategory.General);
            }
        }
    }
}
