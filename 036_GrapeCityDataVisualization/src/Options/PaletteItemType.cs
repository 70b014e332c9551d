/*
 * Palette item kinds; lowercase none is a separate member with value 7, not 0.
 */
using System;

namespace GrapeCity.DataVisualization.Options
{
    public enum PaletteItemType
    {
        Index,
        Data,
        ByData,
        ByValue,
        Common,
        PALETTE_COLOR_ITEM,
        PALETTE_COLOR_LIST_ITEM,
        none
    }
}
