/*
 * Merges composeStyleData into prioritizeStyleData in place, with the prioritized data winning
 * wherever both hold a value. Empty prioritized data is replaced wholesale. Otherwise the extended
 * data and number format are merged, and, unless the compose is light, alignment, border, fill,
 * font and protection are merged too. A style id of int.MinValue means unset. Differing number
 * formats, and fonts that differ in colour, are combined into newly interned entries.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    internal static class CompositorUtils
    {
        internal static void Compose(Worksheet worksheet, ref StyleData prioritizeStyleData, ref StyleData composeStyleData, bool isLightCompose = false)
        {
            // Non-reusable extended data is cloned so the result does not hold the same extended
            // object as composeStyleData.
            if (prioritizeStyleData.IsEmpty()) {
                prioritizeStyleData = composeStyleData;
                ICompositeExtendData extendData = prioritizeStyleData._extended;
                ICompositeExtendData extendData2 = extendData;
                if (extendData != null && !extendData2.IsReusable) {
                    prioritizeStyleData._extended = extendData2.Clone();
                }
                return;
            }
            if (prioritizeStyleData._extended == null) {
                if (composeStyleData._extended != null)
                    prioritizeStyleData._extended = composeStyleData._extended.Clone();
            } else if (composeStyleData._extended != null) {
                IExtendedData extendedData = prioritizeStyleData._extended;
                // Empty prioritized extended data takes a copy of the other's contents. Otherwise
                // it is merged, after cloning first if it is not reusable.
                if (extendedData.IsEmpty()) {
                    prioritizeStyleData._extended.CopyFrom(composeStyleData._extended);
                } else {
                    if (!prioritizeStyleData._extended.IsReusable)
                        prioritizeStyleData._extended = prioritizeStyleData._extended.Clone();
                    prioritizeStyleData._extended.Merge(composeStyleData._extended);
                }
            }

            if (prioritizeStyleData._numberFormatID == int.MinValue) {
                prioritizeStyleData._numberFormatID = composeStyleData._numberFormatID;
            } else if (composeStyleData._numberFormatID != int.MinValue && composeStyleData._numberFormatID != prioritizeStyleData._numberFormatID) {
                SpreadsheetFactoryBridge factory = (SpreadsheetFactoryBridge)worksheet.WorkbookSet._factory;
                var storage = worksheet._styleStorage._workbookStyleStorage._numberFormats;
                var prioritizeData = storage.Get(prioritizeStyleData._numberFormatID);
                var composeData = new NumberFormat(prioritizeData._id, prioritizeData._formatString);
                if (prioritizeData._cellType is ISpreadWinNumberFormatExtendData) {
                    composeData._cellType = ((ISpreadWinNumberFormatExtendData)prioritizeData._cellType).Clone();
                } else {
                    composeData._cellType = factory.CreateNumberFormatExtendData(null, string.Empty);
                }
                ISpreadWinNumberFormatExtendData composeCellType = storage.Get(composeStyleData._numberFormatID)._cellType as ISpreadWinNumberFormatExtendData;
                if (((ISpreadWinNumberFormatExtendData)composeData._cellType).Merge(composeCellType)) {
                    prioritizeStyleData._numberFormatID = storage.Intern(composeData);
                }
            }

            // A light compose stops here, after merging only the extended data and number format.
            if (isLightCompose) {
                return;
            }

            // Merge data.
            prioritizeStyleData._alignment.Merge(ref composeStyleData._alignment);

            // For border and fill, a set prioritized id is kept, and the composed id only fills an
            // unset one.
            if (prioritizeStyleData._borderID == int.MinValue) {
                prioritizeStyleData._borderID = composeStyleData._borderID;
            }

            if (prioritizeStyleData._fillID == int.MinValue) {
                prioritizeStyleData._fillID = composeStyleData._fillID;
            }

            if (prioritizeStyleData._fontID == int.MinValue) {
                prioritizeStyleData._fontID = composeStyleData._fontID;
            } else if (composeStyleData._fontID != int.MinValue && composeStyleData._fontID != prioritizeStyleData._fontID) {
                FontStorage storage = worksheet._styleStorage._workbookStyleStorage._fonts;
                Font prioritizeData = storage.Get(prioritizeStyleData._fontID);
                Font composeData = storage.Get(composeStyleData._fontID);
                // Colours are combined across the two fonts. For example, a prioritized font that
                // sets only red, composed with an Arial bold blue font, becomes Arial bold red. A
                // prioritized font with no colour instead takes the composed font's colour.
                if (prioritizeData.IsSet(FontAttributes.Color)) {
                    if (StyleUtils.IsEmptyFont(ref prioritizeData, false)) {
                        prioritizeData = StyleUtils.CreateFontWithColor(ref composeData, prioritizeData.Color);
                        prioritizeStyleData._fontID = storage.Intern(ref prioritizeData);
                    }
                } else if (composeData.IsSet(FontAttributes.Color)) {
                    prioritizeData = StyleUtils.CreateFontWithColor(ref prioritizeData, composeData.Color);
                    prioritizeStyleData._fontID = storage.Intern(ref prioritizeData);
                }
            }

            prioritizeStyleData._protection.Merge(ref composeStyleData._protection);
        }

    }

}
