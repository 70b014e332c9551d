/*
 * Keeps one workbook's style pool: interned fonts, fills, gradient effects, borders, number
 * formats, differential formats, cell style data and named style data, plus an indexed color
 * palette and a version counter. The constructor seeds default entries and materialises the Normal
 * built-in style, caching its named and cell-level forms. StyleFormat values are turned into
 * StyleData by interning each applied component and storing the returned IDs. When a named style
 * changes or is deleted, its dependent cell style data is re-derived and sheets are redirected
 * where entries merge. Mutating paths call IncreaseVersion so later readers can detect that the
 * pool changed.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using UI = GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Owns every per-workbook style table and the cached Normal style values that the creation
    /// methods fall back to; instances are bound to a Workbook and its Styles object, or to neither
    /// in preset mode.
    /// </summary>
    internal sealed class WorkbookStyleStorage
    {
        /// <summary>
        /// Initial capacities handed to the storages, the palette size, and the IDs the code treats
        /// as the default style, fill, border and font entries.
        /// </summary>
        internal const int
            COLOR_PALETTE_COUNT = 64,
            FILL_INITIAL_CAPACITY = 32,
            STYLEDATA_INITIAL_CAPACITY = 64,
            NAMED_STYLEDATA_INITIAL_CAPACITY = 64,
            FONT_INITIAL_CAPACITY = 16,
            BORDER_INITIAL_CAPACITY = 32,
            DIFFERENT_FORMAT_INITIAL_CAPACITY = 32,
            NUMBER_FORMAT_INITIAL_CAPACITY = 32,
            NORMAL_STYLE_ID = 0,
            NO_FILL_ID = 0,
            NO_BORDER_ID = 0,
            NORMAL_FONT_ID = 0;

        /// <summary>
        /// Owning workbook; null when constructed without one, which only the preset path
        /// tolerates.
        /// </summary>
        internal Workbook _workbook;
        internal WorkbookSet _workbookSet;
        /// <summary>
        /// Style collection of the owning workbook; the constructor reads its built-in style data
        /// and UpdateNormalStyleCache reads its Normal style ID.
        /// </summary>
        internal Styles _styles;

        internal NamedStyleDataStorage _namedStyleDatas;
        internal StyleDataStorage _styleDatas;
        internal FontStorage _fonts;
        internal FillStorage _fills;
        internal GenericStorage<GradientFillEffect> _gradientFillEffects;
        internal GenericStorage<Border> _borders;
        internal DifferentialFormatStorage _differentialFormats;
        internal DifferentialFormatStorage _extendDxfs; // for extendLst:dxfs
        internal NumberFormatStorage _numberFormats;
        internal TableStyleCollection _tableStyles;
        /// <summary>
        /// Null until SetCustomIndexedColor first runs; readers fall back to DefaultColorPalette
        /// while it stays null.
        /// </summary>
        internal int[] _colorPalette;

        /// <summary>
        /// Indexed by BuiltInStyle; int.MinValue marks a built-in style not yet added to
        /// _namedStyleDatas, otherwise the slot holds its named style ID.
        /// </summary>
        internal int[] _builtInStyleIdMap;
        /// <summary>
        /// Font of the Normal named style, cached by the constructor and refreshed by
        /// UpdateNormalStyleCache.
        /// </summary>
        internal Font _normalNamedFont;
        internal StyleFormat _normalStyleFormat;

        /// <summary>
        /// Cell-level Normal style data with no applyment and no name; CreateStyleData in flattened
        /// mode does not read it, it reads _normalNamedStyleData.
        /// </summary>
        internal StyleData _normalStyleData;
        internal StyleData _normalNamedStyleData;

        /// <summary>
        /// Change counter exposed by GetVersion; bumped by built-in import, cleanup, deletion
        /// handling and explicit IncreaseVersion calls.
        /// </summary>
        private int _version;

        /// <summary>
        /// Shared default palette built lazily by DefaultColorPalette and never written through
        /// SetCustomIndexedColor.
        /// </summary>
        private static int[] _defaultColorPalette;

        /// <summary>
        /// Creates empty storages, then, unless isPresetStorage is true, seeds the default fill and
        /// border entries and adds the Normal built-in style. Outside preset mode the later steps
        /// read _styles, so a workbook is required there.
        /// </summary>
        public WorkbookStyleStorage(Workbook workbook, Factory factory, bool isPresetStorage = false)
        {
            if (workbook == null)
            {
                _workbook = null;
                _styles = null;
            }
            else
            {
                _styles = (_workbook = workbook)._styles;
            }

            // Every storage is created before the preset check, so preset instances still have
            // usable empty tables but no Normal style or built-in map.
            _fills = new FillStorage(this, FILL_INITIAL_CAPACITY);
            _gradientFillEffects = new GenericStorage<GradientFillEffect>(
                FILL_INITIAL_CAPACITY
                , null, true);
            _styleDatas = new StyleDataStorage(this, STYLEDATA_INITIAL_CAPACITY, true);
            _namedStyleDatas = new NamedStyleDataStorage(this, NAMED_STYLEDATA_INITIAL_CAPACITY);
            _fonts = new FontStorage();
            _borders = new GenericStorage<Border>(BORDER_INITIAL_CAPACITY, null, true);
            _differentialFormats = new DifferentialFormatStorage(this, DIFFERENT_FORMAT_INITIAL_CAPACITY);
            _extendDxfs = new DifferentialFormatStorage(this, DIFFERENT_FORMAT_INITIAL_CAPACITY);
            _numberFormats = new NumberFormatStorage(this, NUMBER_FORMAT_INITIAL_CAPACITY);

            if (isPresetStorage)
            {
                return;
            }

            // The no-fill and Gray125 fills and the empty border go in first, before any style
            // refers to them; these calls pass 1 as the second argument, whereas ordinary
            // interning in this class passes 0.
            _fills.Intern(ref Fill.NoFillInternal, 1);
            _fills.Intern(new Fill(PatternType.Gray125, Color.FromIndexedColor(56), Color.FromIndexedColor(57)), 1);
            _borders.Intern(Border.NoBorder, 1);

            // All built-in styles start as not yet added; only Normal is added here, others stay
            // int.MinValue until added elsewhere.
            _builtInStyleIdMap = new int[(int)BuiltInStyle.__Count__];
            for (var i = 0; i < (int)BuiltInStyle.__Count__; i++)
            {
                _builtInStyleIdMap[(int)i] = int.MinValue;
            }

            var builtInId = _builtInStyleIdMap[(int)BuiltInStyle.Normal];
            if (builtInId == int.MinValue)
            {
                // Copies the Normal definition's components from the preset storage into this
                // storage and records the resulting named style ID.
                builtInId = AddBuildInStyleToConcreteStorage(_styles._builtInStyleDatas[(int)BuiltInStyle.Normal]);
                _builtInStyleIdMap[(int)BuiltInStyle.Normal] = builtInId;
            }

            // Both Normal caches start from the Normal named style's StyleData; the cell-level
            // copy is then stripped of applyment and name before it is interned as the first entry
            // of _styleDatas.
            _normalNamedStyleData = _normalStyleData = _namedStyleDatas.Get(builtInId)._styleData;
            _normalNamedFont = _fonts.Get(_normalNamedStyleData._fontID);
            _normalStyleData._applyment = StyleFormatApplyment.None;
            // The StyleFormat is built after the applyment is cleared but before the name is
            // removed.
            _normalStyleFormat = new StyleFormat(this, ref _normalStyleData);
            _normalStyleData._name = null;
            _styleDatas.Intern(ref _normalStyleData, 1);
        }

        /// <summary>
        /// Re-reads the Normal caches after the Normal style changed: named data from the ID the
        /// Styles object reports, cell data from slot NORMAL_STYLE_ID, and the font from the cell
        /// data's font ID. Returns whatever action category the workbook reports for the update.
        /// </summary>
        internal UI.ActionCategory UpdateNormalStyleCache()
        {
            _normalNamedStyleData = _namedStyleDatas.Get(_styles.GetNamedStyleDataID(BuiltInStyle.Normal))._styleData;
            // Relies on the Normal cell style data occupying slot NORMAL_STYLE_ID, where the
            // constructor placed it.
            _normalStyleData = _styleDatas._valueLookup[NORMAL_STYLE_ID];
            _normalStyleFormat = new StyleFormat(this, ref _normalStyleData);
            _normalNamedFont = _fonts._valueLookup[_normalStyleData._fontID];
            return _workbook.OnNormalStyleUpdated();
        }

        /// <summary>
        /// Renames a custom named style. Does nothing when name is null or empty, when no style has
        /// that name, when it is built-in, or when newName is already taken.
        /// </summary>
        internal void UpdateStyleName(string name, string newName)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var builtIn = _workbook.Styles.GetStyle(name, false);
            if (builtIn == null || builtIn.BuiltIn || _workbook.Styles.GetStyle(newName, false) != null)
            {
                return;
            }

            var namedStyleDataId = _workbook._styles.GetNamedStyleDataID(name, true);
            // The storage reached through the workbook's Styles is the one the named style data
            // lives in; the changed name is written back with Update and a false third argument.
            var nsd = _workbook._styles._workbookStyleStorage._namedStyleDatas.Get(namedStyleDataId);
            nsd._styleData._name = newName;
            _workbook._styles._workbookStyleStorage._namedStyleDatas.Update(namedStyleDataId, ref nsd, false);
        }

        /// <summary>
        /// Pushes a named style's new values down to every live cell style data whose _xfId points
        /// at parentIndex, then raises the workbook's named-style change notice.
        /// </summary>
        internal void NotifyToChild(int parentIndex, bool notifyFontChange)
        {
            var namedStyleDatas = _namedStyleDatas._valueLookup;
            var styleDatas = _styleDatas;
            var styleDataLookup = styleDatas._valueLookup;
            var styleDataRefCounts = styleDatas._refCounts;
            for (int i = 0, c = styleDatas._valuesLength; i < c; i++)
            {
                // Entries with a reference count of zero or less are skipped; only those parented
                // by parentIndex are recomputed.
                if (styleDataRefCounts[i] <= 0 || styleDataLookup[i]._xfId != parentIndex)
                {
                    continue;
                }

                var newStyleData = styleDataLookup[i];
                newStyleData.UpdateFromParrent(ref namedStyleDatas[parentIndex]._styleData);
                // Writes back only when re-deriving from the parent changed the data, so unchanged
                // children cause no storage update.
                if (!newStyleData.Equals(ref styleDataLookup[i]))
                {
                    styleDatas.Update(i, newStyleData);
                }
            }

            _workbook.NotifyNamedStylesChanged();
            // Changing Normal also refreshes the Styles object's derived information, passing on
            // whether the font changed.
            if (parentIndex == _builtInStyleIdMap[(int)BuiltInStyle.Normal])
            {
                _styles.UpdateStyleInfomation(notifyFontChange);
            }
        }

        /// <summary>
        /// Detaches every live child of the named style at parentIndex, reparenting it to _xfId 0.
        /// Returns the active sheet when some change may affect it, otherwise null.
        /// </summary>
        internal Worksheet NotifyToChildWhendDelete(int parentIndex)
        {
            var styleDatasLookup = _styleDatas;
            var namedStyleDatas = _namedStyleDatas._valueLookup;
            var styleDatas = styleDatasLookup._valueLookup;
            var styleDataRefCounts = styleDatasLookup._refCounts;
            var styleDataIdLookup = styleDatasLookup._idRefLookup;

            var workbok = _workbook;
            // Starts as the active sheet and becomes null once a change touches it; the return
            // value inverts this, so a null here yields ActiveSheet.
            Worksheet resetSheet = workbok.ActiveSheet;

            var sheets = workbok._worksheets._itemList;
            var sheetArray = sheets._innerArray;
            var size = sheets._size;

            for (
                int i = 0, c = styleDatasLookup._valuesLength;
                i < c;
                i++)
            {
                if (styleDataRefCounts[i] <= 0
                    || styleDatas[i]._xfId != parentIndex)
                {
                    continue;
                }

                var styleData = styleDatas[i];
                // Strips the deleted parent's contribution using both the parent data and the
                // Normal named data, then sets the parent to 0.
                styleData.RemoveFromParrent(
                    ref namedStyleDatas[parentIndex]._styleData,
                    ref _normalNamedStyleData
                    );

                styleData._xfId = 0;
                int id;
                // If the detached data equals an existing entry with ID id, slot i is dropped and
                // every sheet reference to i is redirected to id instead of keeping a duplicate.
                if (styleDataIdLookup.TryGetValue(styleData, out id))
                {
                    styleDatasLookup.Remove(i, int.MaxValue);
                    for (var j = 0; j != size; j++)
                    {
                        var sheet = sheetArray[j];
                        var stylestorage = sheet._styleStorage;
                        // Row styles, column styles and each non-empty cell interval array on
                        // every worksheet are rewritten from i to id; any hit on the active sheet
                        // marks it for return.
                        var replaced = styleDatasLookup.ReplaceIfEquals(stylestorage._rowStyles, i, id);
                        replaced |= styleDatasLookup.ReplaceIfEquals(stylestorage._columnStyles, i, id);

                        var cellstyles = stylestorage._cellStyles;
                        IntervalArray<int> value;
                        // Walks the quick-access keys starting after -1 until the enumerator
                        // returns -1.
                        long key = cellstyles.NextNonEmptyQuickAccessKey(-1, out value);
                        while (key != -1)
                        {
                            replaced |= styleDatasLookup.ReplaceIfEquals(value, i, id);
                            key = cellstyles.NextNonEmptyQuickAccessKey(key, out value);
                        }

                        if (replaced && ReferenceEquals(sheet, resetSheet))
                        {
                            resetSheet = null;
                        }
                    }
                    continue;
                }

                // No equal entry exists, so slot i is rewritten in place: the reverse lookup is
                // rekeyed from the old data to the new data under the same ID.
                styleDataIdLookup.Remove(styleDatas[i]);
                styleDataIdLookup.Add(styleData, i);
                // Increasing the new data's member counts before decreasing the old one's keeps a
                // font, fill or border shared by both from passing through zero in between.
                styleDatasLookup.IncreaseMemberReferenceCount(ref styleData);
                styleDatasLookup.DecreaseMemberReferenceCount(
                    ref styleDatas[i]);
                styleDatas[i] = styleData;
                // An in-place rewrite keeps the same ID, so no sheet is scanned; the active sheet
                // is always returned in this case.
                resetSheet = null;
            }

            IncreaseVersion();
            return resetSheet == null ? workbok.ActiveSheet : null;
        }

        /// <summary>
        /// Imports a built-in named style defined against the preset storage into this storage:
        /// each component ID that is not int.MinValue is looked up in the preset tables and
        /// re-interned here, so the returned named style refers only to local IDs.
        /// </summary>
        internal int AddBuildInStyleToConcreteStorage(NamedStyleData builtInStyleData)
        {
            IncreaseVersion();
            if (builtInStyleData._styleData._fillID != int.MinValue)
            {
                var fill = Styles._presetStorage._fills.Get(builtInStyleData._styleData._fillID);
                builtInStyleData._styleData._fillID = _fills.Intern(ref fill, 0);
            }
            if (builtInStyleData._styleData._fontID != int.MinValue)
            {
                var font = Styles._presetStorage._fonts.Get(builtInStyleData._styleData._fontID);

                // For Normal under flattened styles the font's attribute mask is replaced by Size,
                // Bold and CharSet only.
                if (builtInStyleData._builtInID == (int)BuiltInStyle.Normal && _styles.IsFlattenStyles)
                {
                    font._attributes =
                        FontAttributes.Size | FontAttributes.Bold
                        | FontAttributes.CharSet;
                }

                var theme = _styles._theme;
                if (theme != null)
                {
                    // A Major or Minor theme font is resolved to a concrete font from the current
                    // theme, and its theme tag is set again afterwards so the interned font still
                    // records which theme font it came from.
                    switch (font._themeFont)
                    {
                        case ThemeFont.Major:
                            theme.GetRenderFont(_workbook, ref font);
                            font._themeFont = ThemeFont.Major;
                            break;
                        case ThemeFont.Minor:
                            theme.GetRenderFont(_workbook, ref font);
                            font._themeFont = ThemeFont.Minor;
                            break;
                    }
                }

                // A font that ends up empty is stored as int.MinValue, meaning no font, rather
                // than interned.
                builtInStyleData._styleData._fontID = font.IsEmpty()
                    ? int.MinValue
                    : _fonts.Intern(font, 0);
            }
            if (builtInStyleData._styleData._borderID != int.MinValue)
            {
                var border = Styles._presetStorage._borders.Get(builtInStyleData._styleData._borderID);
                builtInStyleData._styleData._borderID = _borders.Intern(border, 0);
            }
            // Only number formats that BuiltInNumberFormats reports as customizable are copied;
            // any other ID is kept as it was.
            if (builtInStyleData._styleData._numberFormatID != int.MinValue
                && BuiltInNumberFormats.IsCustomizableBuiltInFormat(builtInStyleData._styleData._numberFormatID))
            {
                var numberFormat = Styles._presetStorage._numberFormats.Get(builtInStyleData._styleData._numberFormatID);
                builtInStyleData._styleData._numberFormatID = _numberFormats.Intern(numberFormat, 0);
            }
            builtInStyleData._state = NamedStyleDataState.BuiltIn;
            // After interning, the style's own index is written into _xfId, so a built-in named
            // style is its own parent; e.g. if it lands at index 3, _xfId becomes 3. The follow-up
            // update passes through UpdateWithoutAffectMember and leaves member reference counts
            // alone.
            var builtInIndex = _namedStyleDatas.Intern(ref builtInStyleData, 1);
            builtInStyleData._styleData._xfId = builtInIndex;
            _namedStyleDatas.UpdateWithoutAffectMember(builtInIndex, ref builtInStyleData);
            return builtInIndex;
        }

        /// <summary>
        /// Builds cell StyleData from a StyleFormat, interning each component whose ATTR_ flag is
        /// set and adding the matching applyment bit. In flattened mode a component without its
        /// flag copies the Normal named style's value, so the result is fully specified; otherwise
        /// it keeps StyleData.Empty's value.
        /// </summary>
        internal StyleData CreateStyleData(ref StyleFormat styleFormat)
        {
            var styleData = StyleData.Empty;

            if (_styles.IsFlattenStyles)
            {
                if ((styleFormat._attributes & StyleFormat.ATTR_FILL) != 0)
                {
                    // Gradient fills without an effect ID first intern the gradient effect and
                    // write its ID into the caller's StyleFormat, so the fill that is then
                    // interned carries that ID and the caller sees it.
                    if (styleFormat._fill._patternType >= PatternType.LinearGradient
                        && styleFormat._fill._gradientEffectId == int.MinValue
                    )
                    {
                        styleFormat._fill._gradientEffectId = _gradientFillEffects.Intern(ref styleFormat._gradientFillEffect, 0);
                    }
                    styleData._fillID = _fills.Intern(styleFormat._fill, 0);
                    styleData._applyment |= StyleFormatApplyment.Fill;
                }
                else
                {
                    styleData._fillID = _normalNamedStyleData._fillID;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_FONT) != 0)
                {
                    styleData._fontID = _fonts.Intern(styleFormat._font, 0);
                    styleData._applyment |= StyleFormatApplyment.Font;
                }
                else
                {
                    styleData._fontID = _normalNamedStyleData._fontID;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_BORDER) != 0)
                {
                    styleData._borderID = _borders.Intern(styleFormat._border, 0);
                    styleData._applyment |= StyleFormatApplyment.Border;
                }
                else
                {
                    styleData._borderID = _normalNamedStyleData._borderID;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_NUMBER_FORMAT) != 0)
                {
                    styleData._numberFormatID = _numberFormats.Intern(styleFormat._numFmt, 0);
                    styleData._applyment |= StyleFormatApplyment.NumberFormat;
                }
                else
                {
                    styleData._numberFormatID = _normalNamedStyleData._numberFormatID;
                }

                // The extended data is always copied, even when null; the Extended bit is set only
                // when it is non-null.
                styleData._extended = styleFormat._extended;
                if (styleFormat._extended != null)
                {
                    styleData._applyment |= StyleFormatApplyment.Extended;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_ALIGNMENT) == 0)
                {
                    styleData._alignment = _normalNamedStyleData._alignment;
                }
                else
                {
                    styleData._alignment = styleFormat._alignment;
                    styleData._applyment |= StyleFormatApplyment.Alignment;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_PROTECTION) == 0)
                {
                    styleData._protection = _normalNamedStyleData._protection;
                }
                else
                {
                    styleData._protection = styleFormat._protection;
                    styleData._applyment |= StyleFormatApplyment.Protection;
                }
            }
            else
            {
                if ((styleFormat._attributes & StyleFormat.ATTR_FILL) != 0)
                {
                    if (styleFormat._fill._patternType >= PatternType.LinearGradient
                        && styleFormat._fill._gradientEffectId == int.MinValue)
                    {
                        styleFormat._fill._gradientEffectId = _gradientFillEffects.Intern(ref styleFormat._gradientFillEffect, 0);
                    }
                    styleData._fillID = _fills.Intern(styleFormat._fill, 0);
                    styleData._applyment |= StyleFormatApplyment.Fill;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_FONT) != 0)
                {
                    styleData._fontID = _fonts.Intern(styleFormat._font, 0);
                    styleData._applyment |= StyleFormatApplyment.Font;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_BORDER) != 0)
                {
                    styleData._borderID = _borders.Intern(styleFormat._border, 0);
                    styleData._applyment |= StyleFormatApplyment.Border;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_NUMBER_FORMAT) != 0)
                {
                    styleData._numberFormatID = _numberFormats.Intern(styleFormat._numFmt, 0);
                    styleData._applyment |= StyleFormatApplyment.NumberFormat;
                }

                styleData._extended = styleFormat._extended;
                if (styleFormat._extended != null)
                {
                    styleData._applyment |= StyleFormatApplyment.Extended;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_ALIGNMENT) != 0)
                {
                    styleData._alignment = styleFormat._alignment;
                    styleData._applyment |= StyleFormatApplyment.Alignment;
                }

                if ((styleFormat._attributes & StyleFormat.ATTR_PROTECTION) != 0)
                {
                    styleData._protection = styleFormat._protection;
                    styleData._applyment |= StyleFormatApplyment.Protection;
                }
            }

            return styleData;
        }

        /// <summary>
        /// Same construction as CreateStyleData's non-flattened branch, but used regardless of
        /// IsFlattenStyles, so absent components never fall back to Normal.
        /// </summary>
        internal StyleData CreateStyleDataDirect(ref StyleFormat styleFormat)
        {
            var styleData = StyleData.Empty;

            if ((styleFormat._attributes & StyleFormat.ATTR_FILL) != 0)
            {
                if (styleFormat._fill._patternType >= PatternType.LinearGradient
                    && styleFormat._fill._gradientEffectId == int.MinValue)
                {
                    styleFormat._fill._gradientEffectId = _gradientFillEffects.Intern(ref styleFormat._gradientFillEffect, 0);
                }
                styleData._fillID = _fills.Intern(styleFormat._fill, 0);
                styleData._applyment |= StyleFormatApplyment.Fill;
            }

            if ((styleFormat._attributes & StyleFormat.ATTR_FONT) != 0)
            {
                styleData._fontID = _fonts.Intern(styleFormat._font, 0);
                styleData._applyment |= StyleFormatApplyment.Font;
            }

            if ((styleFormat._attributes & StyleFormat.ATTR_BORDER) != 0)
            {
                styleData._borderID = _borders.Intern(styleFormat._border, 0);
                styleData._applyment |= StyleFormatApplyment.Border;
            }

            if ((styleFormat._attributes & StyleFormat.ATTR_NUMBER_FORMAT) != 0)
            {
                styleData._numberFormatID = _numberFormats.Intern(styleFormat._numFmt, 0);
                styleData._applyment |= StyleFormatApplyment.NumberFormat;
            }

            styleData._extended = styleFormat._extended;
            if (styleFormat._extended != null)
            {
                styleData._applyment |= StyleFormatApplyment.Extended;
            }

            if ((styleFormat._attributes & StyleFormat.ATTR_ALIGNMENT) != 0)
            {
                styleData._alignment = styleFormat._alignment;
                styleData._applyment |= StyleFormatApplyment.Alignment;
            }

            if ((styleFormat._attributes & StyleFormat.ATTR_PROTECTION) != 0)
            {
                styleData._protection = styleFormat._protection;
                styleData._applyment |= StyleFormatApplyment.Protection;
            }

            return styleData;
        }

        /// <summary>
        /// Updates a named style's data from a StyleFormat, selecting components by the format's
        /// applyment bits rather than its ATTR_ flags. Components not applied keep the values
        /// already in styleData, extended data is not touched, and the applyment is replaced with
        /// the format's. The caller must use the returned value.
        /// </summary>
        internal NamedStyleData CreateStyleDataForNamedStyle(
            ref StyleFormat styleFormat,
            NamedStyleData styleData
            )
        {
            if ((styleFormat._applyment & StyleFormatApplyment.Fill) != 0)
            {
                if (styleFormat._fill._patternType >= PatternType.LinearGradient
                    && styleFormat._fill._gradientEffectId == int.MinValue)
                {
                    styleFormat._fill._gradientEffectId = _gradientFillEffects.Intern(ref styleFormat._gradientFillEffect, 0);
                }
                styleData._styleData._fillID = _fills.Intern(styleFormat._fill, 0);
            }

            if ((styleFormat._applyment & StyleFormatApplyment.Font) != 0)
            {
                styleData._styleData._fontID = _fonts.Intern(styleFormat._font, 0);
            }

            if ((styleFormat._applyment & StyleFormatApplyment.Border) != 0)
            {
                styleData._styleData._borderID = _borders.Intern(styleFormat._border, 0);
            }

            if ((styleFormat._applyment & StyleFormatApplyment.NumberFormat) != 0)
            {
                styleData._styleData._numberFormatID = _numberFormats.Intern(styleFormat._numFmt, 0);
            }

            if ((styleFormat._applyment & StyleFormatApplyment.Alignment) != 0)
            {
                styleData._styleData._alignment = styleFormat._alignment;
            }

            if ((styleFormat._applyment & StyleFormatApplyment.Protection) != 0)
            {
                styleData._styleData._protection = styleFormat._protection;
            }

            styleData._styleData._applyment = styleFormat._applyment;

            return styleData;
        }

        /// <summary>
        /// Table style collection created on first access and bound to this storage.
        /// </summary>
        internal TableStyleCollection TableStyles
        {
            get
            {
                if (_tableStyles == null)
                {
                    _tableStyles = new TableStyleCollection(this);
                }

                return _tableStyles;
            }
        }

        /// <summary>
        /// Copy-on-write: the first call clones the default palette, so the shared default array is
        /// never changed. An index outside 0 to 63 throws IndexOutOfRangeException from the array.
        /// </summary>
        internal void SetCustomIndexedColor(int index, int rgb)
        {
            if (_colorPalette == null)
            {
                _colorPalette = ArrayHelper.Clone(DefaultColorPalette);
            }

            _colorPalette[index] = rgb;
        }

        /// <summary>
        /// Built on first access and shared by all instances.
        /// </summary>
        internal static int[] DefaultColorPalette
        {
            get
            {
                if (_defaultColorPalette == null)
                {
                    _defaultColorPalette = CreateDefaultIndexedColors();
                }

                return _defaultColorPalette;
            }
        }

        /// <summary>
        /// Maps an indexed color number to a Color: 64 and 65 are handled first and return the
        /// window text and window colors, 0 to 63 read the custom palette if one exists and the
        /// default otherwise, and anything else gives Color.AutoInternal.
        /// </summary>
        internal Color GetIndexedColor(int index)
        {
            switch (index)
            {
                case 64: // Auto INDEX_FOREG
                    return Color.WindowText;
                case 65: // Auto INDEX_BACKG
                    return Color.Window;
            }

            // The unsigned cast also catches negative indices: -1 becomes 4294967295, fails the
            // test and yields AutoInternal.
            if ((uint)index < 64)
            {
                return Color.FromArgb((_colorPalette ?? DefaultColorPalette)[index]);
            }
            return Color.AutoInternal;
        }

        /// <summary>
        /// Fills all COLOR_PALETTE_COUNT slots with the packed values that GetIndexedColor passes
        /// to Color.FromArgb.
        /// </summary>
        private static int[] CreateDefaultIndexedColors()
        {
            var colors = new int[COLOR_PALETTE_COUNT];
            colors[0] = -16777216;
            colors[1] = -1;
            colors[2] = -65536;
            colors[3] = -16711936;
            colors[4] = -16776961;
            colors[5] = -256;
            colors[6] = -65281;
            colors[7] = -16711681;
            colors[8] = -16777216;
            colors[9] = -1;
            colors[10] = -65536;
            colors[11] = -16711936;
            colors[12] = -16776961;
            colors[13] = -256;
            colors[14] = -65281;
            colors[15] = -16711681;
            colors[16] = -8388608;
            colors[17] = -16744448;
            colors[18] = -16777088;
            colors[19] = -8355840;
            colors[20] = -8388480;
            colors[21] = -16744320;
            colors[22] = -4144960;
            colors[23] = -8355712;
            colors[24] = -6710785;
            colors[25] = -6737050;
            colors[26] = -52;
            colors[27] = -3342337;
            colors[28] = -10092442;
            colors[29] = -32640;
            colors[30] = -16750900;
            colors[31] = -3355393;
            colors[32] = -16777088;
            colors[33] = -65281;
            colors[34] = -256;
            colors[35] = -16711681;
            colors[36] = -8388480;
            colors[37] = -8388608;
            colors[38] = -16744320;
            colors[39] = -16776961;
            colors[40] = -16724737;
            colors[41] = -3342337;
            colors[42] = -3342388;
            colors[43] = -103;
            colors[44] = -6697729;
            colors[45] = -26164;
            colors[46] = -3368449;
            colors[47] = -13159;
            colors[48] = -13408513;
            colors[49] = -13382452;
            colors[50] = -6697984;
            colors[51] = -13312;
            colors[52] = -26368;
            colors[53] = -39424;
            colors[54] = -10066279;
            colors[55] = -6908266;
            colors[56] = -16764058;
            colors[57] = -13395610;
            colors[58] = -16764160;
            colors[59] = -13421824;
            colors[60] = -6737152;
            colors[61] = -6737050;
            colors[62] = -13421671;
            colors[63] = -13421773;
            return colors;
        }

        /// <summary>
        /// Cleans up the named style, style data, font, fill, border, number format and both
        /// differential format tables, then bumps the version.
        /// </summary>
        public void CleanUp()
        {
            _namedStyleDatas.CleanUp();
            _styleDatas.CleanUp();
            _fonts.CleanUp();
            _fills.CleanUp();
            _borders.CleanUp();
            _numberFormats.CleanUp();
            _differentialFormats.CleanUp();
            _extendDxfs.CleanUp();
            IncreaseVersion();
        }

        /// <summary>
        /// Lets code compare against an earlier reading; the value changes only through
        /// IncreaseVersion.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetVersion() => _version;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void IncreaseVersion() => _version++;

        /// <summary>
        /// Builds a storage for another workbook with its own constructor-seeded state, points that
        /// workbook's Styles at it, then replaces most tables with clones of this instance's
        /// tables. The clone's cached Normal fields keep what its constructor produced; they are
        /// not copied from this instance.
        /// </summary>
        internal WorkbookStyleStorage Clone(Workbook workbook, Factory factory)
        {
            var clone = new WorkbookStyleStorage(workbook, factory);
            clone._styles._workbookStyleStorage = clone;

            // need to clone border first as it is needed for cloning of fill patterns gradients
            clone._borders = _borders.Clone(new BorderCloner());
            if (_colorPalette != null)
            {
                clone._colorPalette = ArrayHelper.Clone(_colorPalette); // indexed colors.
            }

            // The version is carried over, so the clone starts at this instance's count.
            clone._version = _version;
            clone._workbookSet = _workbookSet;
            clone._fills = _fills.Clone(clone);
            clone._gradientFillEffects = _gradientFillEffects.Clone(null);
            var styleDataCloner = new StyleDataCloner();
            clone._styleDatas = (StyleDataStorage)_styleDatas.Clone(styleDataCloner);
            // Cloned storages that hold a _workbookStyleStorage back-reference are re-pointed at
            // the clone after each Clone call.
            clone._styleDatas._workbookStyleStorage = clone;
            clone._namedStyleDatas = (NamedStyleDataStorage)_namedStyleDatas.Clone(null);
            clone._namedStyleDatas._workbookStyleStorage = clone;
            clone._fonts = (FontStorage)_fonts.Clone(null);
            clone._differentialFormats = (DifferentialFormatStorage)_differentialFormats.Clone(styleDataCloner);
            clone._differentialFormats._workbookStyleStorage = clone;
            clone._extendDxfs = (DifferentialFormatStorage)_extendDxfs.Clone(null);
            clone._extendDxfs._workbookStyleStorage = clone;
            clone._numberFormats = _numberFormats.Clone(clone);
            // The built-in ID map and the Styles built-in data and name lookup are copied before
            // UpdateStyleInfomation runs, so that refresh sees the cloned tables.
            clone._builtInStyleIdMap = ArrayHelper.Clone(_builtInStyleIdMap);
            clone._styles._builtInStyleDataVisibleCount = _styles._builtInStyleDataVisibleCount;
            clone._styles._builtInStyleDatas = ArrayHelper.Clone(_styles._builtInStyleDatas);
            clone._styles._lookupBuiltInName = GrapeCity.CalcEngine.Utils.Clone(_styles._lookupBuiltInName);
            clone._styles.UpdateStyleInfomation(true);
            // Table styles are cloned only if this instance ever created them.
            if (_tableStyles != null)
            {
                clone._tableStyles = _tableStyles.Clone(clone);
            }

            return clone;
        }

        /// <summary>
        /// Reports whether a style's number format carries a cell type. The parameter is reused for
        /// the number format ID. IDs of 164 and up are read from the inner storage at ID minus 164,
        /// e.g. 170 reads slot 6; int.MinValue and lower IDs return false.
        /// </summary>
        internal bool ContainsCellType(int styleDataId)
        {
            styleDataId = _styleDatas._valueLookup[styleDataId]._numberFormatID;
            return
                styleDataId != int.MinValue
                && styleDataId >= 164
                && _numberFormats._innerStorage._valueLookup[styleDataId - 164]._cellType != null;

        }

        /// <summary>
        /// Converts a number format ID that belongs to another workbook's storage into one valid
        /// here. Nothing changes when both storages are the same.
        /// </summary>
        internal void ImportNumberFormatIfNeeded(WorkbookStyleStorage sourceWorkbookStyleStorage, ref int numFmtId)
        {
            if (this == sourceWorkbookStyleStorage)
            {
                return;
            }

            // IDs of 164 or more, and customizable built-in IDs, are fetched from the source and
            // interned here, and numFmtId is overwritten with the local ID; any other ID is used
            // as is.
            if (numFmtId >= 164
                || BuiltInNumberFormats.IsCustomizableBuiltInFormat(numFmtId)
            )
            {
                var numberFormat = sourceWorkbookStyleStorage._numberFormats.Get(numFmtId);
                numFmtId = _numberFormats.Intern(numberFormat, 0);
            }
        }
    }
}
