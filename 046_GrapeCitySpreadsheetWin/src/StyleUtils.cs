namespace GrapeCity.Spreadsheet.Win
{
    internal static class StyleUtils
    {
        /// <summary>True when the font sets nothing; its colour counts only with checkColor.</summary>
        internal static bool IsEmptyFont(ref Font font, bool checkColor)
        {
            FontAttributes attributes = font._attributes & FontAttributes.All;
            if (!checkColor)
                attributes &= ~FontAttributes.Color;
            return attributes == FontAttributes.None;
        }

        /// <summary>The style data a composition starts from: nothing set (the workbook's layers are composed onto it).</summary>
        internal static StyleData GetEmptyStyleData(Workbook workbook)
        {
            return StyleData.Empty;
        }

        /// <summary>The font in the colour.</summary>
        internal static Font CreateFontWithColor(ref Font font, Color color)
        {
            return new Font(font, color);
        }

        /// <summary>Puts the grid's data of a border (its complex border) into the border.</summary>
        internal static void SetBorderExtendData(ref Border border, IBorderCompositeExtendData extendData)
        {
            border._extend = extendData;
        }

        /// <summary>
        /// Rewrites the style ids of a worksheet's style storage (cells, rows, columns, copied from
        /// another sheet with that sheet's ids) through the map (source id -> id in this workbook),
        /// taking one reference of the new id per cell, row or column; the sheet's own style becomes
        /// the mapped sheetStyleId (the source sheet's; int.MinValue for none).
        /// </summary>
        internal static void RemapStyleIds(Worksheet worksheet, int[] mapsStyleIds, int sheetStyleId)
        {
            WorksheetStyleStorage storage = worksheet._styleStorage;
            StyleDataStorage styleDatas = storage._workbookStyleStorage._styleDatas;
            RemapStyleIds(storage._rowStyles, mapsStyleIds, styleDatas);
            RemapStyleIds(storage._columnStyles, mapsStyleIds, styleDatas);
            IntervalArray<int> cellStyles;
            int column = storage._cellStyles.NextNonEmptyIndex(-1, out cellStyles);
            while (column != -1 && column < int.MaxValue)
            {
                RemapStyleIds(cellStyles, mapsStyleIds, styleDatas);
                column = storage._cellStyles.NextNonEmptyIndex(column, out cellStyles);
            }
            if (sheetStyleId >= 0)
            {
                int id = mapsStyleIds[sheetStyleId];
                if (id != storage._sheetStyleId)
                    styleDatas.IncreaseRefCount(id);
                storage.SetStyle(-1, -1, id);
            }
        }

        private static void RemapStyleIds(IntervalArray<int> styles, int[] mapsStyleIds, StyleDataStorage styleDatas)
        {
            int start, end, id;
            for (int block = styles.NextNonEmptyBlock(-1, out start, out end, out id); block != -1;
                block = styles.NextNonEmptyBlock(block, out start, out end, out id))
            {
                // Negative ids (int.MinValue) are no style.
                if (id < 0)
                    continue;
                id = mapsStyleIds[id];
                styles.SetValueWithQuickAccessKey(block, id);
                styleDatas.IncreaseRefCount(id, end - start + 1);
            }
        }
    }
}
