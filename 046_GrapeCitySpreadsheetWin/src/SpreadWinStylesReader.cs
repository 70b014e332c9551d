/*
 * Extends the OpenXml styles reader so that imported fonts, number formats, differential formats
 * and cell formats suit a Spread workbook, unless the import context asks for flattened styles.
 * Each Read override lets the base reader fill its storage first. It then rewrites entries,
 * re-interns the changed ones and updates the context's ID mapper arrays (fonts, dxf, style
 * indexes), so the raw IDs used later resolve to the new entries. Number formats gain cell-type
 * extend data from the SpreadBaseImportContext. CorrectNumberFormatStorage runs from ReadNumFmts,
 * and from ReadCellStyles or ReadCellXfs while NumberFormatMapper is still empty. Indents are
 * scaled by 9, and alignment can change a style's cell type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.Win;

namespace GrapeCity.Spreadsheet.Win
{
    class SpreadWinStylesReader : StylesReader
    {
        /// <summary>
        /// After the base load, font 0 is passed to CorrectSpreadFont unless styles are flattened;
        /// the context must then be a SpreadBaseImportContext.
        /// </summary>
        public override WorkbookStyleStorage Load(PackagePart packagePart, ImportContext context,
            WorkbookStyleStorage defaultInstance = null)
        {
            var retval = base.Load(packagePart, context, defaultInstance);

            var workbook = context.Workbook as SpreadWorkbook;
            var spreadContext = context as SpreadBaseImportContext;
            if (!context.IsFlattenStyle())
            {
                spreadContext.CorrectSpreadFont(retval._fonts.Get(0));
            }

            return retval;
        }

        /// <summary>
        /// Makes the style's number format carry cell-type data that matches its alignment, using
        /// the context's CorrectAlignment. differentialFormats is passed only for dxf entries, so
        /// that new formats are interned there instead of in the workbook number formats.
        /// </summary>
        void CorrectCellType(WorkbookStyleStorage styleStorage, ImportContext context,
            ref StyleData styleData, DifferentialFormatStorage differentialFormats = null)
        {
            var factory = context.Workbook._workbookSet._factory as SpreadsheetFactoryBridge;
            var numberFormats = styleStorage._numberFormats;
            // Gives CorrectAlignment extend data to read; the factory receives -1 as is.
            if (styleData._extended == null)
            {
                styleData._extended = factory.CreateExtendData(-1);
            }

            NumberFormat numberFormat;
            int numberFormatId = styleData._numberFormatID;
            ISpreadWinNumberFormatExtendData extendData = null;
            // int.MinValue marks a style without a number format; an empty format is used instead,
            // and extendData stays null.
            if (numberFormatId != int.MinValue)
            {
                numberFormat = numberFormats.Get(numberFormatId);
                extendData = numberFormat._cellType as ISpreadWinNumberFormatExtendData;
            }
            else
            {
                numberFormat = NumberFormat.Empty;
            }

            ISpreadWinNumberFormatExtendData extendData2;
            if (((SpreadBaseImportContext)context).CorrectAlignment(ref extendData, styleData._extended as SpreadWinExtendData,
                styleData._alignment, out extendData2, (styleData._applyment & StyleFormatApplyment.Alignment) != 0))
            {
                // Replacement data goes into a new format interned with it, leaving the existing
                // format entry untouched. The style is repointed to the returned ID, and the
                // return skips the in-place update below.
                if (extendData2 != null)
                {
                    numberFormat = NumberFormat.Empty;
                    numberFormat._cellType = extendData2;
                    numberFormatId = differentialFormats == null ? numberFormats.Intern(numberFormat) : differentialFormats.InternNumberFormat(ref numberFormat);
                    styleData._numberFormatID = numberFormatId;
                    return;
                }
                // Otherwise CorrectAlignment may have changed extendData through ref, and it is
                // written back under the same format ID.
                numberFormat._cellType = extendData;
                numberFormats.Update(numberFormatId, numberFormat);
            }
        }

        /// <summary>
        /// After the base reader, replaces each non-empty font that names no theme font with a copy
        /// whose color is AutoInternal. It then remaps the context's FontIDMapper through
        /// fontIdPairs, so raw font IDs point at the replacements.
        /// </summary>
        internal sealed override void ReadFonts(System.Xml.XmlReader reader, FontStorage fontDataStorage, ImportContext context)
        {
            base.ReadFonts(reader, fontDataStorage, context);
            if (!context.IsFlattenStyle())
            {
                // keeps the first custom font
                // keeps the last font without workbook theme font.
                int[] fontMappers = context.FontIDMapper;
                var fontLength = fontDataStorage._valuesLength;
                // fontIdPairs maps each original font index to its final index. Slots of fonts
                // equal to an empty Font are never assigned and stay 0, so raw IDs of empty fonts
                // end up on font 0.
                var fontIdPairs = new int[fontLength];
                var fonts = fontDataStorage._valueLookup;
                var emptyFont = new Font();
                for (int i = 0; i < fontLength; i++)
                {
                    var font = fonts[i];
                    if (!font.Equals(emptyFont))
                    { // 存在不为空的字体
                        if (!font.IsSet(FontAttributes.ThemeFont) && !StyleUtils.IsEmptyFont(ref font, true))
                        { // 不存在主题字体，把原来的颜色设置为AutoInternal，转成字符串时再转回去。
                            font = new Font(font, Color.AutoInternal);
                            if (i == 0) // 若发现一个和 默认字体 值相同但是没有指定主题字体的字体，将其设置为默认字体
                            {
                                font._attributes |= FontAttributes.DefaultFont;
                                fontDataStorage.Update(0, font);
                                fontIdPairs[0] = 0;
                            }
                            else
                            {
                                // The changed font is interned before slot i is removed, and
                                // fontIdPairs[i] records where the replacement now lives.
                                fontIdPairs[i] = fontDataStorage.Intern(font);
                                fontDataStorage.Remove(i);
                            }
                        }
                        else
                        {   // 存在主题字体
                            fontIdPairs[i] = i;
                        }
                    }
                }
                int tempIndex;
                // Entries hold original font indexes, and int.MinValue marks unused entries, which
                // are left alone. E.g. if font 3 was re-interned at 7, every entry of 3 becomes 7.
                for (int i = 0, count = fontMappers.Length; i < count; i++)
                {
                    if ((tempIndex = fontMappers[i]) != int.MinValue)
                    {
                        fontMappers[i] = fontIdPairs[tempIndex];
                    }
                }
            }
        }

        /// <summary>
        /// For each dxf entry, this simplifies the fill, attaches cell-type data to the number
        /// format, scales the indent, corrects the cell type and re-interns the entry with one
        /// reference. It then drops entries left without references and rewrites
        /// DifferentialFormatIDMapper from old to new indexes.
        /// </summary>
        internal override void ReadDifferentialFormats(System.Xml.XmlReader reader, DifferentialFormatStorage differentialFormats,
            ImportContext context)
        {
            base.ReadDifferentialFormats(reader, differentialFormats, context);

            if (context.IsFlattenStyle())
            {
                return;
            }
            var spreadContext = context as SpreadBaseImportContext;
            var fillStorage = differentialFormats._workbookStyleStorage._fills;
            var numberFormats = differentialFormats._workbookStyleStorage._numberFormats;

            var workbook = context.Workbook as SpreadWorkbook;
            var factory = workbook._workbookSet._factory as SpreadsheetFactoryBridge;
            var length = differentialFormats._valuesLength;
            var idCorrector = new int[length];
            // Caches, per original number format ID, the new ID and the custom property, so each
            // source format is converted once however many dxf entries use it.
            Dictionary<int, Tuple<int, object>> formatPairs = new Dictionary<int, Tuple<int, object>>();
            for (int i = 0; i < length; i++)
            {
                var styleData = differentialFormats.Get(i);
                if (styleData._fillID != int.MinValue) {
                    var fill = fillStorage.Get(styleData._fillID);
                    bool setFill = false;
                    // A gradient fill becomes a solid fill built from the color of its first
                    // gradient stop; pattern types ordered after Solid collapse to Solid.
                    if (fill.HasGradientEffect) {
                        var gradientFillEffect = differentialFormats._workbookStyleStorage._gradientFillEffects.Get(fill._gradientEffectId);
                        fill = new Fill(PatternType.Solid, Color.FromIndexedColorInternal(57, 0), gradientFillEffect[0].Color);
                        setFill = true;
                    } else if (fill._patternType > PatternType.Solid) {
                        fill._patternType = PatternType.Solid;
                        setFill = true;
                    }
                    if (setFill) {
                        // If the resulting fill is empty, the ID becomes int.MinValue, the no-fill
                        // marker, instead of being interned.
                        styleData._fillID = fill.IsEmpty() ? int.MinValue : differentialFormats.InternFill(ref fill);
                    }
                }

                if (styleData._numberFormatID != int.MinValue)
                {
                    var oldNumberFormatID = styleData._numberFormatID;
                    Tuple<int, object> tuple;
                    NumberFormat numberFormat;
                    object customProperty = null;
                    if (formatPairs.TryGetValue(oldNumberFormatID, out tuple))
                    {
                        numberFormat = numberFormats.Get(tuple.Item1);
                        customProperty = tuple.Item2;
                        styleData._numberFormatID = numberFormat._id;
                    }
                    else
                    {
                        numberFormat = numberFormats.Get(oldNumberFormatID);
                        customProperty = null;

                        if (numberFormat._cellType == null)
                        {
                            // Customizable built-ins pass their format string to the extend data.
                            // Other formats that have a string pass their old ID as the built-in
                            // number instead. In both cases _id is cleared to int.MinValue before
                            // interning into the dxf storage.
                            if (BuiltInNumberFormats.IsCustomizableBuiltInFormat(numberFormat._id))
                            {
                                numberFormat._id = int.MinValue;
                                numberFormat._cellType = spreadContext.CreateNumberFormatExtendData(-1, numberFormat._formatString, out customProperty, true);
                                styleData._numberFormatID = differentialFormats.InternNumberFormat(ref numberFormat);
                            }
                            else if (!string.IsNullOrEmpty(numberFormat._formatString))
                            {
                                var builtInformat = (int)numberFormat._id;
                                numberFormat._id = int.MinValue;
                                numberFormat._cellType = spreadContext.CreateNumberFormatExtendData(builtInformat, null, out customProperty, true);
                                styleData._numberFormatID = differentialFormats.InternNumberFormat(ref numberFormat);
                            }
                        }

                        // The mapping is cached even when nothing changed; it then records the
                        // same ID.
                        formatPairs.Add(oldNumberFormatID, new Tuple<int, object>(styleData._numberFormatID, customProperty));
                    }
                }

                if (styleData._alignment.Indent != 0)
                {
                    // E.g. an imported indent of 2 becomes 18.
                    styleData._alignment.Indent = (int)(styleData._alignment.Indent * 9);
                }
                if (!styleData._alignment.IsEmpty())
                {
                    this.CorrectCellType(differentialFormats._workbookStyleStorage, context, ref styleData, differentialFormats);
                }

                // idCorrector records, for old index i, where the re-interned entry now lives.
                idCorrector[i] = differentialFormats.Intern(ref styleData, 1);
            }

            var refCounts = differentialFormats._refCounts;
            // Entries with no references after the re-interning pass are removed unless the Spread
            // context is caching the document. Every other count is reset to 0, releasing the
            // references that pass added.
            for (int i = length - 1; i >= 0; i--)
            {
                // remove unused data
                if (refCounts[i] == 0)
                {
                    if (!spreadContext.IsDocumentCaching())
                    {
                        differentialFormats.RemoveDirectly(i);
                    }
                }
                else
                {
                    // release reference
                    refCounts[i] = 0;
                }
            }

            var rawIndexer = context.DifferentialFormatIDMapper;
            length = context.DxfIDMapperLength;
            for (int i = 0; i < length; i++)
            {
                var rawIndex = rawIndexer[i];
                // Raw IDs of int.MinValue, and those whose corrected index is int.MinValue, stay
                // as they are. The rest are replaced, e.g. raw 4 re-interned at 1 becomes 1.
                if (rawIndex != int.MinValue && idCorrector[rawIndex] != int.MinValue)
                {
                    rawIndexer[i] = idCorrector[rawIndex];
                }
            }
        }

        /// <summary>
        /// Adds cell types to the number formats as soon as they are read. This adds entries to
        /// NumberFormatMapper, and the later readers repeat the correction only while that mapper
        /// is empty.
        /// </summary>
        internal override void ReadNumFmts(System.Xml.XmlReader reader, NumberFormatStorage numberFormatDataStorage, ImportContext context)
        {
            base.ReadNumFmts(reader, numberFormatDataStorage, context);
            if (!context.IsFlattenStyle())
            {
                CorrectNumberFormatStorage(numberFormatDataStorage, context);
            }
        }

        /// <summary>
        /// Gives number formats Spread cell-type extend data in three passes. First, formats
        /// already in NumberFormatMapper (built-in ID to storage ID) are updated in place. Next,
        /// each built-in index takes either its customized string or the library default, is
        /// interned anew and is added to the mapper. Last, customized entries beyond the built-in
        /// table get the same treatment.
        /// </summary>
        static void CorrectNumberFormatStorage(NumberFormatStorage numberFormatDataStorage, ImportContext context)
        {
            var formatStorage = numberFormatDataStorage;
            var indexPairs = context.NumberFormatMapper;

            var spreadContext = context as SpreadBaseImportContext;
            object customProperty;
            // Existing mapper entries pass their format string only when they are customizable
            // built-ins; all others pass null with their built-in ID.
            for (var keys = indexPairs.Keys.GetEnumerator(); keys.MoveNext();)
            {
                var builtId = keys.Current;
                var id = indexPairs[builtId];
                var format = formatStorage.Get(id);
                format._cellType = spreadContext.CreateNumberFormatExtendData(builtId,
                    BuiltInNumberFormats.IsCustomizableBuiltInFormat(builtId) ? format._formatString : null,
                    out customProperty);
                formatStorage.Update(id, format);
            }

            var formats = numberFormatDataStorage._customizableBuiltInFormats;

            for (int i = 0, count = BuiltInNumberFormats._builtInNumberFormats.Length; i < count; i++)
            {
                // A customized built-in that has a string replaces storage slot i with a newly
                // interned entry. Otherwise the library default for i is interned, and indexes
                // without a format string are skipped.
                if (formats != null && i < formats.Length && BuiltInNumberFormats.IsCustomizableBuiltInFormat(formats[i]._id))
                {
                    var format = formats[i];
                    if (!string.IsNullOrEmpty(format._formatString))
                    {
                        numberFormatDataStorage.Remove(i);
                        format._id = int.MinValue;
                        format._cellType = spreadContext.CreateNumberFormatExtendData(i, format._formatString, out customProperty);
                        indexPairs.Add(i, numberFormatDataStorage.Intern(format));
                    }
                }
                else
                {
                    var format = BuiltInNumberFormats.GetBuiltInNumberFormat(i, null);
                    if (!string.IsNullOrEmpty(format._formatString))
                    {
                        format._id = int.MinValue;
                        format._cellType = spreadContext.CreateNumberFormatExtendData(i, null, out customProperty);
                        indexPairs.Add(i, numberFormatDataStorage.Intern(format));
                    }
                }
            }

            if (formats != null && formats.Length != 0)
            { // clear too long data
                // Covers customized entries whose index lies beyond the built-in table.
                for (int i = BuiltInNumberFormats._builtInNumberFormats.Length, count = formats.Length; i < count; i++)
                {
                    var format = formats[i];
                    if (!string.IsNullOrEmpty(format._formatString))
                    {
                        numberFormatDataStorage.Remove(i);
                        format._id = int.MinValue;
                        format._cellType = spreadContext.CreateNumberFormatExtendData(i, format._formatString, out customProperty);
                        indexPairs.Add(i, numberFormatDataStorage.Intern(format));
                    }
                }
            }

            // Dropped once their formats have been moved into regular storage entries.
            numberFormatDataStorage._customizableBuiltInFormats = null;
            numberFormatDataStorage._customizableBuiltInFormatRefs = null;
        }

        /// <summary>
        /// Corrects number formats before the base reader parses cell styles when ReadNumFmts left
        /// the mapper empty.
        /// </summary>
        internal override void ReadCellStyles(System.Xml.XmlReader reader, WorkbookStyleStorage styleStorage, ImportContext context)
        {
            if(context.NumberFormatMapper.Count == 0 && !context.IsFlattenStyle())
            {
                CorrectNumberFormatStorage(styleStorage._numberFormats, context);
            }
            base.ReadCellStyles(reader, styleStorage, context);
        }

        /// <summary>
        /// Only when called for cell formats (no named style storage), each xf is rewritten by
        /// ModifyStyleData and re-interned, and StyleIndexMapper is redirected to the new indexes.
        /// Entry 0 is handled first so that it stays at index 0.
        /// </summary>
        internal override void ReadCellXfs(System.Xml.XmlReader reader, StyleDataStorage styleDataStorage, NamedStyleDataStorage sharedStyleDataStorage,
            ImportContext context)
        {
            if (styleDataStorage != null && context.NumberFormatMapper.Count == 0 && !context.IsFlattenStyle())
            {
                CorrectNumberFormatStorage(styleDataStorage._workbookStyleStorage._numberFormats, context);
            }
            base.ReadCellXfs(reader, styleDataStorage, sharedStyleDataStorage, context);
            if (sharedStyleDataStorage == null && !context.IsFlattenStyle())
            {
                var styleStorage = styleDataStorage._workbookStyleStorage;
                var indexMapperLength = styleDataStorage.Count;
                var indexMapper = new int[indexMapperLength];
                StyleData styleData;
                var workbook = context.Workbook as SpreadWorkbook;
                var factory = workbook._workbookSet._factory as SpreadsheetFactoryBridge;

                var numberFormatStorage = styleStorage._numberFormats;
                var rawNamedStyleDatas = context.RawNamedStyleDatas;
                var styleIndexes = context.StyleIndexMapper;

                var data = styleDataStorage.Get(0);
                var old = data;
                // Entry 0 is removed and re-interned. If its child IDs did not change it keeps its
                // old reference count; otherwise it gets none.
                ModifyStyleData(ref data, 0, rawNamedStyleDatas, context, factory, numberFormatStorage, styleStorage);
                bool sameId = AreChildIdsEqual(ref data, ref old);
                var refCount = styleDataStorage._refCounts[0];
                styleDataStorage.RemoveDirectly(0);
                var newId = styleDataStorage.Intern(ref data, sameId ? 0 : refCount);
                // If it landed elsewhere, that slot is removed, the data is re-interned with zero
                // references, and every style index that pointed at newId is set to 0.
                if (newId != 0)
                {
                    //correct Id
                    styleDataStorage.RemoveDirectly(newId);
                    styleDataStorage.Intern(ref data, 0);
                    for (int i = 0, count = styleIndexes.Length; i < count; i++)
                    {
                        if (styleIndexes[i] == newId)
                        {
                            styleIndexes[i] = 0;
                        }
                    }
                }

                // Needed after the newId path, which re-interned with zero references.
                if (sameId)
                {
                    // keep refs
                    styleDataStorage._refCounts[0] = refCount;
                }

                // The remaining xfs are rewritten and re-interned. indexMapper[i] records each new
                // index, while indexMapper[0] stays 0.
                for (int i = 1; i < indexMapperLength; i++)
                {
                    data = styleDataStorage.Get(i);
                    ModifyStyleData(ref data, 0, rawNamedStyleDatas, context, factory, numberFormatStorage, styleStorage);
                    styleDataStorage.RemoveDirectly(i);
                    indexMapper[i] = styleDataStorage.Intern(ref data);
                }

                for (int i = 0, count = styleIndexes.Length; i < count; i++)
                {
                    var old2 = styleIndexes[i];
                    // Only positive indexes are mapped, because index 0 was handled above. E.g. a
                    // cell using xf 5 that was re-interned at 3 now uses 3.
                    if (old2 > 0)
                    {
                        var newValue2 = indexMapper[old2];
                        if (newValue2 != int.MinValue)
                        {
                            styleIndexes[i] = newValue2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares only the border, fill, font and number format IDs; the result decides whether
        /// entry 0 keeps its reference count.
        /// </summary>
        bool AreChildIdsEqual(ref StyleData styleData1, ref StyleData styleData2)
        {
            if (styleData1._borderID != styleData2._borderID)
            {
                return false;
            }
            if (styleData1._fillID != styleData2._fillID)
            {
                return false;
            }
            if (styleData1._fontID != styleData2._fontID)
            {
                return false;
            }
            if (styleData1._numberFormatID != styleData2._numberFormatID)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Flattens one cell format. It folds in the named style when xfId is above normalId and
        /// repoints it at normalId. It builds extend data from the number format unless that format
        /// is the one mapped for built-in normalId. It scales the indent by 9, defaults horizontal
        /// alignment to General and lets CorrectCellType handle a non-empty alignment.
        /// </summary>
        void ModifyStyleData(ref StyleData styleData, int normalId, NamedStyleData[] rawNamedStyleDatas, ImportContext context,
            SpreadsheetFactoryBridge factory, NumberFormatStorage numberFormatStorage, WorkbookStyleStorage styleStorage)
        {
            if (styleData._xfId > normalId)
            {
                NamedStyleData nd = rawNamedStyleDatas[styleData._xfId];
                styleData.Normalize(ref nd._styleData);
                styleData._xfId = normalId;
            }

            // Both callers pass 0, so this compares against the storage ID of built-in format 0,
            // and the mapper must contain that key.
            var applyNumberFormat = styleData._numberFormatID == context.NumberFormatMapper[normalId];
            // 1. correct extension data
            if (styleData._numberFormatID != int.MinValue && !applyNumberFormat)
            {
                styleData._extended = factory.CreateExtendDataBaseOnNumberFormat(numberFormatStorage.Get(styleData._numberFormatID), null);
            }
            // 2. correct indent
            if (styleData._alignment.Indent != 0)
            {
                styleData._alignment.Indent = (int)(styleData._alignment.Indent * 9);
            }
            // 3. correct halignment and valignment
            var applyAlignment = styleData._alignment.IsEmpty();
            if (!styleData._alignment.IsSet(AlignmentAttributes.HAlignment))
            {
                styleData._alignment.HAlignment = HorizontalAlignment.General;
            }
            if (!applyAlignment)
            {
                CorrectCellType(styleStorage, context, ref styleData);
            }
        }
    }
}
