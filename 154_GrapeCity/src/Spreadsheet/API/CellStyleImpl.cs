/*
 * Applies number format, cell type, alignment, protection and quote-prefix changes to a single
 * worksheet range, a MultiRange or a differential format, and reads the current values back. Each
 * setter builds a StyleData that starts from StyleData.Empty and holds only the requested change.
 * Sentinel number-format ids in that data ask for a reset, for clearing a cell type or for setting
 * one. ApplyChanged loads this pending data into the shared StyleDataModifier, applies it to the
 * target, calls Dirty and notifies the UI. The modifier's Modify merges the change into each
 * cell's existing StyleData and keeps indent, rotation and alignment consistent with each other;
 * Intern then stores the result.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// Style accessor over one Range, a MultiRange or an IDxf. ApplyChanged writes to the
    /// differential format if one is set, otherwise to _worksheetRanges, otherwise to the single
    /// range, in that order.
    /// </summary>
    internal sealed class CellStyleImpl : CacheableRangeStyleImpl
    {
        /// <summary>
        /// Number-format id sentinel: Modify replaces the cell's format with its named style's
        /// format, or with int.MinValue when the cell has no named style. InternNumberFormat
        /// returns it for an empty format code.
        /// </summary>
        private const int RESET_NUMBER_FORMAT = -1;
        /// <summary>
        /// Number-format id sentinel: Modify strips the cell type from the cell's current format
        /// and keeps the format code, or falls back to id 0 when the format has no code.
        /// </summary>
        private const int CLEAR_NUMBER_FORMAT_EXTEND_DATA = -2;
        /// <summary>
        /// Number-format id sentinel: Modify interns a new format that carries the CellType held by
        /// the SetCellTypeData in _extended.
        /// </summary>
        private const int NUMBER_FORMAT_EXTEND_DATA = -3;
        /// <summary>
        /// State flag that asks Modify to remove QuotePrefix. When QuotePrefix is also present in
        /// the pending state, QuotePrefix is tested first and wins.
        /// </summary>
        internal const StyleDataState CLEAR_QUOTE_PREFIX = (StyleDataState)0x80;
        /// <summary>
        /// Number format for the current style, refreshed by UpdateLocalData.
        /// </summary>
        private NumberFormat _cachedNumFmtData;
        /// <summary>
        /// One modifier is reused for every change; ApplyChanged overwrites its pending _styleData
        /// on each call.
        /// </summary>
        private StyleDataModifier _styleDataModifier;
        /// <summary>
        /// UI-notification switch that most setters pass on to ApplyChanged. Locked and the
        /// quote-prefix methods pass their own value instead.
        /// </summary>
        private bool _notifyUI;

        /// <summary>
        /// With notifyUI false, setters that use _notifyUI apply their change without the style UI
        /// notification, but number-format changes still reach NotifyUIManager with the flag passed
        /// through.
        /// </summary>
        public CellStyleImpl(Range worksheetRange, bool notifyUI = true)
            : base(worksheetRange)
        {
            // The base constructor runs first, so _worksheetStyleStorage is already set when the
            // modifier is built on it.
            _styleDataModifier = new StyleDataModifier(_worksheetStyleStorage);
            _notifyUI = notifyUI;
        }

        public CellStyleImpl(MultiRange multiRange)
            : base(multiRange)
        {
            _styleDataModifier = new StyleDataModifier(_worksheetStyleStorage);
            _notifyUI = true;
        }

        public CellStyleImpl(Range worksheetRange, IDxf differentialFormat)
            : base(worksheetRange, differentialFormat)
        {
            _styleDataModifier = new StyleDataModifier(_worksheetStyleStorage);
            _notifyUI = true;
        }

        /// <summary>
        /// A MultiRange is tested first; any other IRange is cast to Range, so an implementation
        /// that is neither throws InvalidCastException.
        /// </summary>
        public static CellStyleImpl FromRange(IRange range)
        {
            if (range is MultiRange multiRange)
            {
                return new CellStyleImpl(multiRange);
            }
            return new CellStyleImpl((Range)range);
        }

        /// <summary>
        /// Picks the cached number format. When a named style id is set, it uses the style's own
        /// number format, or the Normal style's format if the style has no number-format id. When
        /// no named style id is set, it uses NumberFormat.Empty.
        /// </summary>
        protected override void UpdateLocalData()
        {
            if (_namedStyleDataId != int.MinValue)
            {
                WorkbookStyleStorage workbookStyleStorage = _worksheetStyleStorage._workbookStyleStorage;
                if (_styleData._numberFormatID != int.MinValue)
                {
                    _cachedNumFmtData = workbookStyleStorage._numberFormats.Get(_styleData._numberFormatID);
                }
                else
                {
                    _cachedNumFmtData = workbookStyleStorage._normalStyleFormat._numFmt;
                }
            }
            else
            {
                _cachedNumFmtData = GrapeCity.Spreadsheet.NumberFormat.Empty;
            }
        }

        public int XfId
        {
            get
            {
                // UpdateStyles refreshes _styleData before reading, so the value reflects changes
                // made since the last read.
                UpdateStyles();
                return _styleData._xfId;
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                UpdateStyles();
                return _styleData._alignment.HAlignment;
            }
            set
            {
                // Starting from StyleData.Empty keeps the change limited to the horizontal
                // alignment; Modify applies only the alignment parts flagged in the pending data.
                StyleData styleData = StyleData.Empty;

                styleData._alignment.HAlignment = value;
                ApplyChanged(ref styleData, UI.ActionCategory.Layout, _notifyUI);
            }
        }

        ///<summary>
        /// 将Number Format、Justify和Protection应用到单元格样式中。
        /// </summary>
        internal void ApplyNumFmtAlignmentProtection(ref StyleData styleData)
        {
            // Without a number-format id the change is filed under General; otherwise it is filed
            // under NumberFormats, which makes ApplyChanged refresh each range through
            // NotifyUIManager. The style UI notification is always off here.
            ApplyChanged(ref styleData,
                styleData._numberFormatID == int.MinValue ? ActionCategory.General : ActionCategory.NumberFormats, false);
        }

        /// <summary>
        /// Loads styleData into the shared modifier as the pending change, applies it to every
        /// target area, marks the cached style dirty, then notifies. The styleData argument is
        /// copied into the modifier and is not changed.
        /// </summary>
        internal void ApplyChanged(ref StyleData styleData, ActionCategory category = ActionCategory.General, bool notifyUI = true)
        {
            StyleDataModifier styleDataModifier = _styleDataModifier;
            styleDataModifier._styleData = styleData;
            // A differential format takes priority over any ranges, so no cells are modified when
            // one is set.
            if (_differentialFormat != null)
            {
                styleDataModifier.Apply(_differentialFormat);
            }
            else if (_worksheetRanges != null)
            {
                // Each sub-range of a multi-range is applied separately with its own corners.
                foreach (Range worksheetRange in _worksheetRanges)
                {
                    styleDataModifier.Apply(worksheetRange.Row, worksheetRange.Column, worksheetRange.Row2, worksheetRange.Column2);
                }
            }
            else
            {
                // Single-range case, using the corners exposed by the base class.
                styleDataModifier.Apply(Row, Column, Row2, Column2);
            }
            // Marks the cached style stale so later getters, which call UpdateStyles, see the new
            // values.
            Dirty();
            // Number-format changes always go through NotifyUIManager for the accessible part of
            // each range, with notifyUI passed as an argument. Other categories notify only when
            // notifyUI is true.
            if ((category & ActionCategory.NumberFormats) != 0)
            {
                if (_worksheetRange != null)
                {
                    Reference accessibleRangeRef = _worksheetRange.GetAccessibleRangeRef();
                    _worksheetRange._worksheet.NotifyUIManager(accessibleRangeRef.Row, accessibleRangeRef.Column, accessibleRangeRef.Row2, accessibleRangeRef.Column2, category, notifyUI);
                }
                else
                {
                    // Multi-range case: each range is notified through its own worksheet.
                    Range[] worksheetRanges = _worksheetRanges;
                    for (int i = 0; i < worksheetRanges.Length; i++)
                    {
                        Reference accessibleRangeRef2 = worksheetRanges[i].GetAccessibleRangeRef();
                        worksheetRanges[i]._worksheet.NotifyUIManager(accessibleRangeRef2.Row, accessibleRangeRef2.Column, accessibleRangeRef2.Row2, accessibleRangeRef2.Column2, category, notifyUI);
                    }
                }
            }
            else if (notifyUI)
            {
                NotifyStyleUIChanged(category);
            }
        }

        ///<summary>
        /// 获取或设置令单元格内容保持缩进级别。
        /// </summary>
        public int IndentLevel
        {
            get
            {
                UpdateStyles();
                return _styleData._alignment.Indent;
            }
            set
            {
                // Values outside 0 to 250 are ignored with no error; for example, 251 leaves the
                // indent unchanged. InsertIndent is instead clamped to 0 to 255 in Modify.
                if (value < 0 || value > 250)
                {
                    return;
                }
                StyleData styleData = StyleData.Empty;

                styleData._alignment.Indent = value;
                ApplyChanged(ref styleData, UI.ActionCategory.Layout, _notifyUI);
            }
        }

        ///<summary>
        /// 设置保持所选区域内的缩进级别。
        /// </summary>
        public void InsertIndent(sbyte insertAmount)
        {
            // Shifts the indent of each cell by a signed amount rather than setting it.
            StyleData styleData = StyleData.Empty;

            // The signed amount is stored in the unsigned byte field; Modify casts it back to
            // sbyte. For example, -3 is stored as 253 and read back as -3.
            styleData._alignment._indent = (byte)insertAmount;
            // The flags are assigned rather than combined, so only the insert-indent path in
            // Modify runs for this change.
            styleData._alignment._flags = Alignment.INSERT_INDENT_ATTRIBUTE;
            ApplyChanged(ref styleData, UI.ActionCategory.Layout, _notifyUI);
        }

        /// <summary>
        /// 增加或减少小数位数
        /// </summary>
        public bool IncreaseDecimal(bool increase)
        {
            // The range whose value and format decide the new format; for a multi-range the
            // MultiRange is used as the Range.
            Range range = _worksheetRange ?? (Range)_multiRange;
            var workbookSet = range._worksheet._workbookSet;
            var numberFormat = range.NumberFormatData;
            // The as-cast yields null for a formatter of another type, in which case the method
            // returns false without changing anything.
            var formatter = numberFormat.GetFormatterInternal(_worksheetStyleStorage._workbookStyleStorage._numberFormats, workbookSet.Culture, workbookSet.LanguagePackage, NumberFormatConvertMode.None) as Formatter;
            if (formatter != null)
            {
                string format;
                // For a General format, the decimal count is derived from the cell's numeric value
                // instead of from the format.
                if (formatter.IsGeneral())
                {
                    // General formats that use DBNum formatting are left unchanged.
                    if (formatter.IsFormattedWithDBNum())
                    {
                        return false;
                    }
                    var returnString = range.Value;
                    double d;
                    // Non-numeric values give no decimal count, so the method returns false.
                    if (CalcHelper.TryConvertToNumber(returnString, out d))
                    {
                        int decimalLen = 0;
                        if (d != Math.Truncate(d))
                        {
                            // Counts how many scalings by successive entries of
                            // MathOptimizer.TenPositiveExponents are needed before the product is
                            // a whole number. The count is capped at 17.
                            for (int j = 1; j <= 17; j++)
                            {
                                decimalLen++;
                                var pow = d * MathOptimizer.TenPositiveExponents[j];
                                if (pow == Math.Truncate(pow))
                                {
                                    break;
                                }
                            }
                        }
                        // Increasing adds one place; decreasing stops at zero. For example, a
                        // count of 2 becomes "0.000" when increasing and "0.0" when decreasing,
                        // and a count of 0 stays "0" when decreasing.
                        if (increase)
                        {
                            decimalLen++;
                        }
                        else if (decimalLen > 0)
                        {
                            decimalLen--;
                        }
                        format = decimalLen == 0 ? "0" : "0." + new string('0', decimalLen);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Non-General formats are changed only when they contain a number section; the
                    // formatter itself then builds the adjusted format string.
                    if (formatter.ContainsNumberFormat(-1))
                    {
                        format = formatter.IncreaseDecimal(increase);
                    }
                    else
                    {
                        return false;
                    }
                }

                // The result is true only when the format string actually changes; the assignment
                // goes through the NumberFormat setter, which interns the string and applies it.
                if (format != null && this.NumberFormat != format)   // NumberFormat might be unchanged after converting to format string.
                {
                    this.NumberFormat = format;
                    return true;
                }
            }
            return false;
        }

        public bool Locked
        {
            get
            {
                UpdateStyles();
                return _styleData._protection.Locked;
            }
            set
            {
                // This setter always notifies the UI, whatever _notifyUI holds.
                SetLocked(value, true);
            }
        }

        /// <summary>
        /// Sets only the locked flag, filed under the General category, with explicit control of UI
        /// notification.
        /// </summary>
        internal void SetLocked(bool locked, bool notifyUI)
        {
            StyleData styleData = StyleData.Empty;
            styleData._protection.Locked = locked;
            ApplyChanged(ref styleData, ActionCategory.General, notifyUI);
        }

        ///<summary>
        /// 指示与样式关联的数字格式。
        /// </summary>
        public string NumberFormat
        {
            get
            {
                // Reads the range's number-format data rather than _styleData, so no UpdateStyles
                // call is needed here.
                NumberFormat numberFormat = (_worksheetRange ?? (Range)_multiRange).NumberFormatData;
                if (numberFormat._id != int.MinValue)
                {
                    return numberFormat._formatString;
                }
                // With no format id on the range, the code of the workbook's Normal style format
                // is returned.
                return _worksheetStyleStorage._workbookStyleStorage._normalStyleFormat.NumberFormatCode;
            }
            set
            {
                NumberFormat numberFormat = new NumberFormat(value);
                // The string is interned first. An empty string maps to the reset sentinel, and a
                // string that fails to parse gives int.MinValue.
                int numberFormatID = InternNumberFormat(_worksheetStyleStorage, numberFormat);
                // An unparseable string leaves the cells unchanged without reporting an error.
                if (numberFormatID != int.MinValue)
                {
                    StyleData styleData = StyleData.Empty;

                    styleData._numberFormatID = numberFormatID;
                    ApplyChanged(ref styleData, UI.ActionCategory.Layout | ActionCategory.NumberFormats, _notifyUI);
                }
            }
        }

        /// <summary>
        /// Gets the format ID, if <paramref name="numberFormat"/> is already interned, <paramref name="numberFormat"/> is copied by-reference into the storage, else clone operation is performed.
        /// </summary>
        internal static int InternNumberFormat(WorksheetStyleStorage _worksheetStyleStorage, NumberFormat numberFormat)
        {
            // A format whose id is set is treated as already interned and is passed to the table
            // as it is.
            if (numberFormat._id != int.MinValue)
            {
                return _worksheetStyleStorage._workbookStyleStorage._numberFormats.Intern(numberFormat, 0);
            }
            else
            {
                var formatCode = numberFormat.FormatCode;
                if (String.IsNullOrEmpty(formatCode))
                {
                    return RESET_NUMBER_FORMAT;
                }
                int builtInId = BuiltInNumberFormats.GetBuiltInId(formatCode);
                if (builtInId != -1)
                {
                    // A built-in id is used as-is when the format cannot be customized, or when
                    // the current culture's version of it has exactly this code; otherwise the
                    // code is parsed as a custom format.
                    if (!BuiltInNumberFormats.IsCustomizableBuiltInFormat(builtInId) ||
                        BuiltInNumberFormats.GetBuiltInNumberFormat(builtInId, _worksheetStyleStorage._workbookStyleStorage._workbookSet.Culture)._formatString == formatCode)
                    {
                        return builtInId;
                    }
                }
                var worksheet = _worksheetStyleStorage._worksheet;
                var culture = worksheet._workbookSet.Culture;
                var packageType = worksheet._workbookSet.LanguagePackage;
                var parser = new Formatter(culture, packageType);
                // Parsing uses the worksheet's culture and language package, so the same code can
                // give different results in other cultures.
                if (parser.Parse(formatCode, NumberFormatConvertMode.None, worksheet._workbookSet))
                {
                    if (parser.IsBuiltInGeneral())
                    {
                        //Built-in General format's id is 0
                        return 0;
                    }
                    else
                    {
                        // When parsing leaves the code unchanged, the format is built from the
                        // parsed formatter; otherwise it is built from the parser's normalized
                        // string, so the stored code is the normalized one.
                        if (parser._stringFormat == formatCode)
                        {
                            numberFormat = new NumberFormat(parser);
                        }
                        else
                        {
                            numberFormat = new NumberFormat(parser._stringFormat);
                        }
                        return _worksheetStyleStorage._workbookStyleStorage._numberFormats.Intern(numberFormat, 0);
                    }
                }
                // Parse failure; callers treat int.MinValue as "apply nothing".
                return int.MinValue;
            }
        }

        public ICellType CellType
        {
            get
            {
                // Reads the cell type from the single worksheet range's number format; it is null
                // when no format id is set.
                NumberFormat numberFormat = _worksheetRange.NumberFormatData;
                if (numberFormat._id != int.MinValue)
                {
                    return numberFormat._cellType;
                }
                return null;
            }
            set
            {
                StyleData styleData = StyleData.Empty;
                // Null clears the cell type but keeps the format code. A non-null value travels to
                // Modify inside _extended, next to the NUMBER_FORMAT_EXTEND_DATA sentinel.
                if (value == null)
                {
                    styleData._numberFormatID = CLEAR_NUMBER_FORMAT_EXTEND_DATA;
                }
                else
                {
                    styleData._numberFormatID = NUMBER_FORMAT_EXTEND_DATA;
                    styleData._extended = new SetCellTypeData { CellType = value };
                }
                ApplyChanged(ref styleData, ActionCategory.Layout | ActionCategory.NumberFormats, _notifyUI);
            }
        }

        public int NumberFormatId
        {
            get
            {
                // Reads the id from the single worksheet range.
                return _worksheetRange.NumberFormatId;
            }
            set
            {
                StyleData styleData = StyleData.Empty;
                // int.MinValue in the pending data means "no number-format change" to Modify, so a
                // request to unset is turned into the reset sentinel instead.
                if (value == int.MinValue)
                {
                    styleData._numberFormatID = RESET_NUMBER_FORMAT;
                }
                else
                {
                    styleData._numberFormatID = value;
                }
                ApplyChanged(ref styleData, ActionCategory.Layout | ActionCategory.NumberFormats, _notifyUI);
            }
        }

        /// <summary>
        /// Interns numberFormat and returns its id. A format with no built-in id, no cell type and
        /// a non-empty code is matched against the built-in formats first. When the current
        /// culture's built-in code matches, ignoring case, the built-in format itself is interned
        /// in place of the given one. The ref parameter is not reassigned.
        /// </summary>
        internal int InternNumberFormat(ref NumberFormat numberFormat)
        {
            // For built-in formats, it should return built-in id themselves events if the format code is customized.

            if (numberFormat.BuiltInID == int.MinValue && numberFormat._cellType == null
                && !String.IsNullOrEmpty(numberFormat.FormatCode))
            {
                int builtInId = BuiltInNumberFormats.GetBuiltInId(numberFormat.FormatCode);
                if (builtInId >= 0)
                {
                    // NOTE: we can't just compare id here, since one builtin id can have various codes, such as 9, 10?
                    if (string.Equals(BuiltInNumberFormats.GetBuiltInNumberFormat(builtInId, _workbookStyleStorage._workbookSet.Culture).FormatCode, numberFormat.FormatCode, StringComparison.OrdinalIgnoreCase))
                    {
                        WorkbookStyleStorage workbookStyleStorage = _worksheetStyleStorage._workbookStyleStorage;
                        return workbookStyleStorage._numberFormats.Intern(BuiltInNumberFormats.GetBuiltInNumberFormat(builtInId, workbookStyleStorage._workbookSet.Culture), 0);
                    }
                }
            }

            // Formats that are already built-in, carry a cell type, have an empty code or match no
            // built-in are interned as given.
            return _worksheetStyleStorage._workbookStyleStorage._numberFormats.Intern(numberFormat, 0);
        }

        public void ApplyNumberFormat(ref NumberFormat numberFormat)
        {
            StyleData styleData = StyleData.Empty;
            // The interned id is placed in the pending data; the format object passed in is not
            // stored here.
            styleData._numberFormatID = InternNumberFormat(ref numberFormat);

            this.ApplyChanged(ref styleData, UI.ActionCategory.Layout | UI.ActionCategory.NumberFormats, _notifyUI);
        }

        public void ApplyNumberFormat(int numFmtId)
        {
            StyleData styleData = StyleData.Empty;
            // The id is used as-is, so sentinel ids such as RESET_NUMBER_FORMAT take effect in
            // Modify, and int.MinValue makes no number-format change.
            styleData._numberFormatID = numFmtId;
            ApplyChanged(ref styleData, ActionCategory.Layout | ActionCategory.NumberFormats, _notifyUI);
        }

        /// <summary>
        /// Sets the NumberFormat applyment flag on the pending data. Modify then lets a cell's
        /// existing format with id above 0 keep its place unless CanBeOverridden allows the new
        /// one.
        /// </summary>
        internal void SetParsedNumberFormat(int builtInNumFmtId)
        {
            StyleData styleData = StyleData.Empty;
            styleData._numberFormatID = builtInNumFmtId;
            styleData._applyment = StyleFormatApplyment.NumberFormat;
            ApplyChanged(ref styleData, ActionCategory.Layout | ActionCategory.NumberFormats, _notifyUI);
        }

        ///<summary>
        /// 获取或设置单元格内容的方向。
        /// </summary>
        public int Orientation
        {
            get
            {
                UpdateStyles();
                return _styleData._alignment.TextRotation;
            }
            set
            {
                // Only -90 to 90 and 255 are accepted; any other value, such as 120, is ignored
                // without error.
                if ((value >= -90 && value <= 90) || value == 255)
                {
                    StyleData styleData = StyleData.Empty;
                    // Modify passes this to SetTextRotation, which can also clear the indent and
                    // reset Fill or CenterAcrossSelection to General.
                    styleData._alignment.TextRotation = value;
                    ApplyChanged(ref styleData, UI.ActionCategory.Layout, _notifyUI);
                }
            }
        }

        /// <summary>
        /// 当设置为 <c>true</c> 时，将单元格设置为收缩以在现有列宽内自动拟合。
        /// 通过此设置，单元格内的内容设置为缩小字体，使得所有内容适合单列宽度。
        /// </summary>
        public bool ShrinkToFit
        {
            get
            {
                UpdateStyles();
                return _styleData._alignment.ShrinkToFit;
            }
            set
            {
                // Starting from StyleData.Empty keeps the change limited to the shrink-to-fit
                // flag.
                StyleData styleData = StyleData.Empty;

                styleData._alignment.ShrinkToFit = value;
                ApplyChanged(ref styleData, UI.ActionCategory.Layout, _notifyUI);
            }
        }

        /// <summary>
        /// 获取或设置与样式关联的对齐方式。
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get
            {
                UpdateStyles();
                return _styleData._alignment.VAlignment;
            }
            set
            {
                StyleData styleData = StyleData.Empty;
                // Modify passes this to SetVAlign, which may clear the indent.
                styleData._alignment.VAlignment = value;
                ApplyChanged(ref styleData, UI.ActionCategory.Layout, _notifyUI);
            }
        }

        /// <summary>
        /// 获取或设置与样式关联的换行文本指示。 使用换行符可在多个文本行中显示单元格的内容。
        /// </summary>
        public bool WrapText
        {
            get
            {
                UpdateStyles();
                return _styleData._alignment.WrapText;
            }
            set
            {
                // A public wrap-text change is filed under General; SetWrapText adds Layout to it.
                SetWrapText(value, ActionCategory.General);
            }
        }

        /// <summary>
        /// 获取或设置与样式关联的换行文本指示。 使用换行符可在多个文本行中显示单元格的内容。
        /// </summary>
        internal void SetWrapText(bool value, ActionCategory category)
        {
            // The caller's category is combined with Layout, so layout-dependent UI is always
            // notified when notifyUI is on.
            StyleData styleData = StyleData.Empty;
            styleData._alignment.WrapText = value;
            ApplyChanged(ref styleData, category | ActionCategory.Layout, _notifyUI);
        }

        /// <summary>
        /// 前缀字符（'）
        /// </summary>
        internal void SetPrefixCharacter(bool notifyUI = true)
        {
            StyleData styleData = StyleData.Empty;
            // Modify reports a change only when the cell does not already have the quote prefix.
            styleData._state = StyleDataState.QuotePrefix;
            ApplyChanged(ref styleData, ActionCategory.General, notifyUI);
        }

        /// <summary>
        /// 清除单元格前缀字符（'）
        /// </summary>
        internal void ClearPrefixCharacter(bool notifyUI = true)
        {
            StyleData styleData = StyleData.Empty;
            // The clear request is a separate flag, because the absence of QuotePrefix in the
            // pending data means "leave the prefix alone".
            styleData._state = CLEAR_QUOTE_PREFIX;
            ApplyChanged(ref styleData, ActionCategory.General, notifyUI);
        }
        #region styleDataModifier
        /// <summary>
        /// Holds one pending StyleData change and merges it into each cell's style. Intern returns
        /// the stored id, int.MinValue when the merged style is empty, or int.MinValue + 1 when
        /// nothing changed.
        /// </summary>
        internal sealed class StyleDataModifier : StyleModifier
        {
            /// <summary>
            /// Pending change, overwritten by CellStyleImpl.ApplyChanged before each apply.
            /// </summary>
            internal StyleData _styleData;

            public StyleDataModifier(WorksheetStyleStorage worksheetStyleStorage) : base(worksheetStyleStorage)
            {
            }

            /// <summary>
            /// Removes the modified style entry from the storage once its reference count is zero.
            /// </summary>
            private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
            {
                if (_styleDataStorage._refCounts[modifiedStyleDataId] == 0)
                {
                    _styleDataStorage.RemoveUnused(modifiedStyleDataId);
                }
            }

            internal static void SetTextRotation(ref Alignment alignment, int textRotation)
            {
                // Nothing changes when the rotation is already equal, so the indent and horizontal
                // alignment are kept.
                if (alignment.TextRotation != textRotation)
                {
                    alignment.TextRotation = textRotation;
                    // Rotation 0 keeps the indent. Rotation 255 clears it only for Center or
                    // Justify vertical alignment. Any other rotation clears it; for example, 45
                    // with indent 3 gives indent 0.
                    switch (alignment.TextRotation)
                    {
                        case 0:
                            break;
                        case 255:
                            if (alignment.VAlignment == VerticalAlignment.Center || alignment.VAlignment == VerticalAlignment.Justify)
                            {
                                alignment.Indent = 0;
                            }
                            break;
                        default:
                            alignment.Indent = 0;
                            break;
                    }
                    // Fill and CenterAcrossSelection are switched back to General whenever the
                    // rotation changes.
                    if (alignment.HAlignment == HorizontalAlignment.Fill || alignment.HAlignment == HorizontalAlignment.CenterAcrossSelection)
                    {
                        alignment.HAlignment = HorizontalAlignment.General;
                    }
                }
            }

            /// <summary>
            /// Sets the indent and, when it is nonzero, forces an alignment the indent can apply
            /// to. The result is true only when a rotation other than 0 or -128 had to be reset to
            /// 0.
            /// </summary>
            internal static bool SetIndent(ref Alignment alignment, int indent)
            {
                bool setHorizontalCellSpan = false;
                if ((alignment.Indent = indent) != 0)
                {
                    // Switches on the raw stored rotation field, not the TextRotation property.
                    switch (alignment._textRotation)
                    {
                        case 0:
                            // With no rotation, a horizontal alignment other than Left, Right or
                            // Distributed becomes Left.
                            switch (alignment.HAlignment)
                            {
                                case HorizontalAlignment.Left:
                                case HorizontalAlignment.Right:
                                case HorizontalAlignment.Distributed:
                                    break;
                                default:
                                    alignment.HAlignment = HorizontalAlignment.Left;
                                    break;
                            }
                            break;
                        case -128:
                            // With raw rotation -128, a vertical alignment other than Top, Bottom
                            // or Distributed becomes Bottom.
                            switch (alignment.VAlignment)
                            {
                                case VerticalAlignment.Top:
                                case VerticalAlignment.Bottom:
                                case VerticalAlignment.Distributed:
                                    break;
                                default:
                                    alignment.VAlignment = VerticalAlignment.Bottom;
                                    break;
                            }
                            break;
                        default:
                            // Any other rotation is reset to 0, then the no-rotation rules are
                            // applied through goto case 0.
                            setHorizontalCellSpan = true;
                            alignment.TextRotation = 0;
                            goto case 0;
                    }
                }
                return setHorizontalCellSpan;
            }

            /// <summary>
            /// Sets the horizontal alignment after clearing parts that conflict with it. Returns
            /// true only for Fill and CenterAcrossSelection.
            /// </summary>
            internal static bool SetHAlign(ref Alignment alignment, HorizontalAlignment horizontalAlignment)
            {
                bool setHorizontalCellAcrossSpan = false;
                switch (horizontalAlignment)
                {
                    case HorizontalAlignment.General:
                    case HorizontalAlignment.Center:
                    case HorizontalAlignment.Justify:
                        // General, Center and Justify clear the indent, except when the rotation
                        // is 255.
                        if (alignment.TextRotation != 255)
                        {
                            alignment.Indent = 0;
                        }
                        break;
                    case HorizontalAlignment.Fill:
                    case HorizontalAlignment.CenterAcrossSelection:
                        // Fill and CenterAcrossSelection clear both rotation and indent.
                        setHorizontalCellAcrossSpan = true;
                        alignment.TextRotation = 0;
                        alignment.Indent = 0;
                        break;
                }
                alignment.HAlignment = horizontalAlignment;
                return setHorizontalCellAcrossSpan;
            }

            /// <summary>
            /// With a nonzero indent and raw rotation -128, a vertical alignment other than Top,
            /// Bottom or Distributed clears the indent before it is set.
            /// </summary>
            internal static void SetVAlign(ref Alignment alignment, VerticalAlignment verticalAlignment)
            {
                if (alignment._indent != 0 && alignment._textRotation == -128)
                {
                    switch (verticalAlignment)
                    {
                        case VerticalAlignment.Top:
                        case VerticalAlignment.Bottom:
                        case VerticalAlignment.Distributed:
                            break;
                        default:
                            alignment.Indent = 0;
                            break;
                    }
                }
                alignment.VAlignment = verticalAlignment;
            }

            internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
            {
                // Merges the pending change into cellStyleData; if nothing changed, int.MinValue +
                // 1 is returned so the caller can keep the cell's current entry.
                if (Modify(ref cellStyleData, updateApplyment))
                {
                    if (cellStyleData.IsEmpty())
                    {
                        // A merged style with nothing in it is stored as no style.
                        return int.MinValue;
                    }

                    if (_styleDataStorage != null)
                    {
                        int xfId = cellStyleData._xfId;
                        // Applyment flags are reset against the named style: xfId 0 uses the
                        // Normal named style, and other set ids use their entry in
                        // _namedStyleDatas.
                        if (xfId == 0)
                        {
                            cellStyleData.ResetApplyment(ref _workbookStyleStorage._normalNamedStyleData);
                        }
                        else if (xfId != int.MinValue)
                        {
                            cellStyleData.ResetApplyment(ref _workbookStyleStorage._namedStyleDatas._valueLookup[xfId]._styleData);
                        }
                        return _styleDataStorage.Intern(ref cellStyleData, 0);
                    }
                    // Without a cell style storage, the merged data goes to the
                    // differential-format storage with reference counting.
                    return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
                }
                return int.MinValue + 1;
            }

            /// <summary>
            /// Applies the pending _styleData to cellStyleData in a fixed order: quote prefix,
            /// number format, alignment, then protection. Returns whether any part was touched.
            /// When updateApplyment is true, the applyment flags of the touched groups are updated
            /// too.
            /// </summary>
            private bool Modify(ref StyleData cellStyleData, bool updateApplyment)
            {
                bool modified = false;
                StyleData modifyStyleData = _styleData;

                // Altering QuotePrefix is special, we don't need to check whether it is changed or not.
                if ((modifyStyleData._state & StyleDataState.QuotePrefix) != 0)
                {
                    if ((cellStyleData._state & StyleDataState.QuotePrefix) == 0)
                    {
                        modified = true;
                        cellStyleData._state |= StyleDataState.QuotePrefix;
                    }
                }
                else if ((modifyStyleData._state & CLEAR_QUOTE_PREFIX) != 0)
                {
                    if ((cellStyleData._state & StyleDataState.QuotePrefix) != 0)
                    {
                        modified = true;
                        cellStyleData._state &= ~StyleDataState.QuotePrefix;
                    }
                }

                int numberFormatID = modifyStyleData._numberFormatID;
                // int.MinValue means the pending change leaves the number format alone.
                if (numberFormatID != int.MinValue)
                {
                    if (numberFormatID == RESET_NUMBER_FORMAT)
                    {
                        modified = true;
                        // The reset takes the number format of the cell's named style when xfId is
                        // 0 or more; with no named style the format becomes unset.
                        cellStyleData._numberFormatID = cellStyleData._xfId >= 0 ? _workbookStyleStorage._styleDatas._valueLookup[cellStyleData._xfId]._numberFormatID : int.MinValue;
                        if (updateApplyment)
                        {
                            cellStyleData._applyment &= ~StyleFormatApplyment.NumberFormat;
                        }
                        goto numFmtHandled;
                    }
                    else if (numberFormatID == CLEAR_NUMBER_FORMAT_EXTEND_DATA)
                    {
                        int numFmtID = cellStyleData._numberFormatID;
                        // Only ids of 164 and above are checked for a cell type; lower ids are
                        // left as they are.
                        if (numFmtID >= 164)
                        {
                            NumberFormatStorage numberFormats = _workbookStyleStorage._numberFormats;
                            var numberFormat = numberFormats.Get(numFmtID);
                            if (numberFormat._cellType != null)
                            {
                                // A cell-type-only format with no code falls back to id 0;
                                // otherwise the code is kept and re-interned without the cell
                                // type.
                                if (string.IsNullOrEmpty(numberFormat._formatString))
                                {
                                    cellStyleData._numberFormatID = 0;
                                }
                                else
                                {
                                    numberFormat._cellType = null;
                                    // Resetting the id to int.MinValue marks the format as not yet
                                    // interned, as elsewhere in this file, before it is interned
                                    // again.
                                    numberFormat._id = int.MinValue;
                                    cellStyleData._numberFormatID = numberFormats.Intern(numberFormat, 0);
                                }
                                modified = true;
                            }
                        }
                        goto numFmtHandled;
                    }
                    else if (numberFormatID == NUMBER_FORMAT_EXTEND_DATA)
                    {
                        NumberFormatStorage numberFormats = _workbookStyleStorage._numberFormats;
                        NumberFormat newNumberFormat;
                        // The new format copies the named style's number format when that id is
                        // above 0; otherwise it has no code and only the cell type.
                        if (cellStyleData._xfId >= 0)
                        {
                            int numFmtID = _workbookStyleStorage._styleDatas._valueLookup[cellStyleData._xfId]._numberFormatID;
                            if (numFmtID > 0)
                            {
                                newNumberFormat = numberFormats.Get(numFmtID);
                                newNumberFormat._id = int.MinValue;
                                newNumberFormat._cellType = ((SetCellTypeData)_styleData._extended).CellType;
                            }
                            else
                            {
                                newNumberFormat = new NumberFormat(int.MinValue, null, ((SetCellTypeData)_styleData._extended).CellType);
                            }
                        }
                        else
                        {
                            newNumberFormat = new NumberFormat(int.MinValue, null, ((SetCellTypeData)_styleData._extended).CellType);
                        }
                        // Setting a cell type always counts as a change, even if the same type is
                        // already present.
                        cellStyleData._numberFormatID = numberFormats.Intern(newNumberFormat, 0);
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.NumberFormat;
                        }

                        modified = true;
                        goto numFmtHandled;
                    }

                    // When the pending data carries the NumberFormat applyment flag and the cell
                    // already has a format id above 0, the new format replaces it only if
                    // CanBeOverridden allows it.
                    if ((modifyStyleData._applyment & StyleFormatApplyment.NumberFormat) != 0)
                    {
                        int numFmtID = cellStyleData._numberFormatID;
                        if (numFmtID > 0)
                        {
                            var numberFormats = _workbookStyleStorage._numberFormats;
                            var modifyNumFmt = numberFormats.Get(modifyStyleData._numberFormatID);
                            var cellNumFmt = numberFormats.Get(numFmtID);
                            if (!cellNumFmt.CanBeOverridden(ref modifyNumFmt))
                            {
                                goto numFmtHandled;
                            }
                        }
                    }
                    // Plain path: the id is copied only when it differs.
                    if (cellStyleData._numberFormatID != modifyStyleData._numberFormatID)
                    {
                        modified = true;
                        cellStyleData._numberFormatID = modifyStyleData._numberFormatID;
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.NumberFormat;
                        }
                    }
                }
                numFmtHandled:;

                var alignmentFlags = modifyStyleData._alignment._flags;
                // Any alignment flag marks the style as modified, even if the new values equal the
                // old ones.
                if ((ushort)alignmentFlags != 0)
                {
                    modified = true;
                    // Setting and removing are masked together; if both bits are set, neither case
                    // matches and the horizontal alignment is left alone.
                    switch (alignmentFlags & (AlignmentAttributes.HAlignment | Alignment.REMOVE_HALIGN_ATTRIBUTE))
                    {
                        case AlignmentAttributes.HAlignment:
                            SetHAlign(ref cellStyleData._alignment, modifyStyleData._alignment.HAlignment);
                            if (updateApplyment)
                            {
                                cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                            }
                            break;
                        case Alignment.REMOVE_HALIGN_ATTRIBUTE:
                            // Removal clears the attribute; the Alignment applyment flag stays set
                            // only while some alignment part remains.
                            cellStyleData._alignment.Reset(AlignmentAttributes.HAlignment);
                            if (updateApplyment)
                            {
                                if (cellStyleData._alignment.IsEmpty())
                                {
                                    cellStyleData._applyment &= ~StyleFormatApplyment.Alignment;
                                }
                                else
                                {
                                    cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                                }
                            }
                            break;
                    }

                    // The same set-or-remove rule applies to vertical alignment.
                    switch (alignmentFlags & (AlignmentAttributes.VAlignment | Alignment.REMOVE_VALIGN_ATTRIBUTE))
                    {
                        case AlignmentAttributes.VAlignment:
                            SetVAlign(ref cellStyleData._alignment, modifyStyleData._alignment.VAlignment);
                            if (updateApplyment)
                            {
                                cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                            }
                            break;
                        case Alignment.REMOVE_VALIGN_ATTRIBUTE:
                            cellStyleData._alignment.Reset(AlignmentAttributes.VAlignment);
                            if (updateApplyment)
                            {
                                if (cellStyleData._alignment.IsEmpty())
                                {
                                    cellStyleData._applyment &= ~StyleFormatApplyment.Alignment;
                                }
                                else
                                {
                                    cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                                }
                            }
                            break;
                    }

                    // Exactly one of set, insert or remove must be flagged; any combination
                    // matches no case and leaves the indent alone.
                    switch (alignmentFlags & (AlignmentAttributes.Indent | Alignment.INSERT_INDENT_ATTRIBUTE | Alignment.REMOVE_INDENT_ATTRIBUTE))
                    {
                        case AlignmentAttributes.Indent:
                            SetIndent(ref cellStyleData._alignment, modifyStyleData._alignment._indent);
                            if (updateApplyment)
                            {
                                cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                            }
                            break;
                        case Alignment.INSERT_INDENT_ATTRIBUTE:
                            // Adds the signed shift and clamps the result to 0 to 255. For
                            // example, indent 2 with shift -3 gives -1, which is clamped to 0;
                            // indent 254 with shift 5 gives 255.
                            int indent = Math.Min(255, Math.Max(0, cellStyleData._alignment._indent + (sbyte)modifyStyleData._alignment._indent));
                            // An unchanged result skips SetIndent, so the horizontal alignment is
                            // not forced.
                            if (indent != cellStyleData._alignment._indent)
                            {
                                SetIndent(ref cellStyleData._alignment, indent);
                                if (updateApplyment)
                                {
                                    cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                                }
                            }
                            break;
                        case Alignment.REMOVE_INDENT_ATTRIBUTE:
                            cellStyleData._alignment.Reset(AlignmentAttributes.Indent);
                            if (updateApplyment)
                            {
                                if (cellStyleData._alignment.IsEmpty())
                                {
                                    cellStyleData._applyment &= ~StyleFormatApplyment.Alignment;
                                }
                                else
                                {
                                    cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                                }
                            }
                            break;
                    }
                    if ((alignmentFlags & AlignmentAttributes.WrapText) != 0)
                    {
                        cellStyleData._alignment.WrapText = modifyStyleData._alignment.WrapText;
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                        }
                    }
                    if ((alignmentFlags & AlignmentAttributes.ShrinkToFit) != 0)
                    {
                        cellStyleData._alignment.ShrinkToFit = modifyStyleData._alignment.ShrinkToFit;
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                        }
                    }
                    if ((alignmentFlags & AlignmentAttributes.TextRotation) != 0)
                    {
                        // Applied after the indent, so a rotation change in the same request can
                        // clear an indent that was just set.
                        SetTextRotation(ref cellStyleData._alignment, modifyStyleData._alignment.TextRotation);
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.Alignment;
                        }
                    }
                }

                var protectionFlags = modifyStyleData._protection._flags;
                // Any protection flag marks the style as modified; Locked and FormulaHidden are
                // copied independently.
                if ((byte)protectionFlags != 0)
                {
                    modified = true;
                    if ((protectionFlags & CellProtectionAttributes.Locked) != 0)
                    {
                        cellStyleData._protection.Locked = modifyStyleData._protection.Locked;
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.Protection;
                        }
                    }
                    if ((protectionFlags & CellProtectionAttributes.FormulaHidden) != 0)
                    {
                        cellStyleData._protection.FormulaHidden = modifyStyleData._protection.FormulaHidden;
                        if (updateApplyment)
                        {
                            cellStyleData._applyment |= StyleFormatApplyment.Protection;
                        }
                    }
                }
                return modified;
            }

            /// <summary>
            /// Applies the pending change to a named style without touching applyment flags, and
            /// resets the named style when the change leaves it empty.
            /// </summary>
            internal override void Modify(ref NamedStyleData namedStyleData)
            {
                if (Modify(ref namedStyleData._styleData, false))
                {
                    if (namedStyleData._styleData.IsEmpty())
                    {
                        namedStyleData.Reset(_workbookStyleStorage);
                    }
                }
            }
        }
        #endregion

        #region SetCellTypeData
        /// <summary>
        /// Carries the CellType for a NUMBER_FORMAT_EXTEND_DATA change through StyleData._extended
        /// to Modify, which casts _extended back to this type. Every other interface member does
        /// nothing or returns a fixed value.
        /// </summary>
        private sealed class SetCellTypeData : ICompositeExtendData
        {
            public ICellType CellType;

            public bool IsReusable
            {
                get { return false; }
            }

            public bool CanAffectToPreferredRowHeight
            {
                get { return false; }
            }

            public Guid Key
            {
                get { return Guid.Empty; }
            }

            public void Attach(Styles owner)
            {
            }

            public ICompositeExtendData Clone()
            {
                // Returns the same instance, so every copy shares one CellType field.
                return this;
            }

            public void Composite(ICompositeExtendData other)
            {
            }

            public void CopyFrom(ICompositeExtendData source)
            {
            }

            public void Detach(Styles owner)
            {
            }

            public bool Equals(IExtendedData other)
            {
                // Never equal to anything, including itself.
                return false;
            }

            public void ExportExtensionData(System.Xml.XmlWriter writer, ExportContext context)
            {
            }

            public void ExportExtensionData(System.Xml.XmlWriter writer, ExportContext context, IExtensibleObject<Styles> extensibleObject, Guid key)
            {
            }

            public void ImportExtensionData(System.Xml.XmlReader reader, ImportContext context)
            {
            }

            public void ImportExtensionData(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, IExtensibleObject<Styles> extensibleObject, Guid key)
            {
            }

            public bool IsEmpty()
            {
                return false;
            }

            public bool IsRequiredExport(ExportContext context, Guid key)
            {
                return false;
            }

            public bool IsRequiredExport(ExportContext context)
            {
                return false;
            }

            public void Merge(ICompositeExtendData other)
            {
            }

            public ICompositeExtendData RemoveDifferentData(ICompositeExtendData other)
            {
                return this;
            }
        }
        #endregion
    }
     
}
