using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;

#nullable disable
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// This class is not thread safe.
    /// </summary>
    sealed internal class DifferentialFormatStorage : StyleDataStorage
    {
        /// <summary>
        /// Indexed by fill id and paired with the workbook-wide fill counts; the number-format
        /// array below is indexed by id minus 164 wherever it is incremented or decremented, e.g.
        /// id 170 uses slot 6.
        /// </summary>
        internal int[] _fillRefCounts;
        internal int[] _borderRefCounts;
        internal int[] _numFmtRefCounts;
        internal int[] _fontRefCounts;
        /// <summary>
        /// All four counter arrays start at the same capacity as the base storage and are grown on
        /// demand by the intern helpers.
        /// </summary>
        public DifferentialFormatStorage(WorkbookStyleStorage styleStorage, int capacity)
            : base(styleStorage, capacity, /*perWorkbook*/ true)
        {
            _fillRefCounts = new int[capacity];
            _borderRefCounts = new int[capacity];
            _numFmtRefCounts = new int[capacity];
            _fontRefCounts = new int[capacity];
        }

        /// <summary>
        /// Empty instances share the same WorkbookStyleStorage and start with a capacity of 32.
        /// </summary>
        protected sealed override GenericStorage<StyleData> CreateInstance()
        {
            return new DifferentialFormatStorage(_workbookStyleStorage,
               32);
        }
        /// <summary>
        /// The four counter arrays belong to this class, so they are set on the result here, each
        /// taken from ArrayHelper.Clone of this instance's array, after base.Clone has built the
        /// copy.
        /// </summary>
        public sealed override GenericStorage<StyleData> Clone(Cloner<StyleData> cloner)
        {
            var data = (DifferentialFormatStorage)base.Clone(cloner);
            data._fillRefCounts = ArrayHelper.Clone(_fillRefCounts);
            data._borderRefCounts = ArrayHelper.Clone(_borderRefCounts);
            data._numFmtRefCounts = ArrayHelper.Clone(_numFmtRefCounts);
            data._fontRefCounts = ArrayHelper.Clone(_fontRefCounts);
            return data;
        }
        /// <summary>
        /// Converts the StyleFormat into StyleData through the workbook storage, then goes through
        /// InternIndirect so the counter arrays are large enough for the new member ids.
        /// </summary>
        internal int Import(ref StyleFormat dxf)
        {
            var styleData = _workbookStyleStorage.CreateStyleDataDirect(ref dxf);
            return InternIndirect(ref styleData);
        }
        internal int Import(DifferentialFormatStorage sourceStorage, int dxfId)
        {
            // int.MinValue stands for "no differential format", so it is returned unchanged
            // instead of being looked up.
            if (dxfId == int.MinValue)
                return int.MinValue;
            var otherStyleStorage = sourceStorage._workbookStyleStorage;
            var thisStyleStorage = _workbookStyleStorage;
            var namedStyles = thisStyleStorage._namedStyleDatas;
            var otherStyle = sourceStorage.Get(dxfId);

            // When the workbook's styles are flattened, a missing parent style id is replaced with
            // 0 before the entry is interned.
            if (otherStyle._xfId < 0 && _workbookStyleStorage._styles.IsFlattenStyles)
            {
                otherStyle._xfId = 0; // flatten style default
            }

            // The source id is only valid in the source workbook, so the border is read from the
            // source storage's lookup and interned into this workbook, and the id it gets here
            // replaces the old one.
            if (otherStyle._borderID != int.MinValue)
            {
                otherStyle._borderID = InternBorder(
                ref otherStyleStorage._borders._valueLookup[
                    otherStyle._borderID]);
            }

            // The gradient effect id is remapped into this workbook first, because Fill equality
            // and hashing compare only that id when it is set; interning the fill with the
            // source's gradient id could match or collide with an unrelated fill here.
            if (otherStyle._fillID != int.MinValue)
            {
                var otherFill = otherStyleStorage._fills.Get(otherStyle._fillID);
                if (otherFill._gradientEffectId != int.MinValue)
                {
                    otherFill._gradientEffectId =
                       thisStyleStorage._gradientFillEffects.Intern(ref otherStyleStorage._gradientFillEffects._valueLookup[otherFill._gradientEffectId], 0);
                }
                otherStyle._fillID = InternFill(ref otherFill);
            }
            if (otherStyle._fontID != int.MinValue)
            {
                otherStyle._fontID = InternFont(
               ref otherStyleStorage._fonts._valueLookup[
                  otherStyle._fontID]);
            }
            // InternNumberFormat returns the workbook-level id, offset by 164, which is what
            // StyleData stores.
            if (otherStyle._numberFormatID != int.MinValue)
            {
                var otherNumFmt = otherStyleStorage._numberFormats.Get(otherStyle._numberFormatID);
                otherStyle._numberFormatID = InternNumberFormat(ref otherNumFmt);
            }
            // The entry stored here is given the result of Clone instead of the source's extended
            // object.
            if (otherStyle._extended != null)
            {
                otherStyle._extended = otherStyle._extended.Clone();
            }

            // Interned with a count of zero, like every member above; references are added later
            // through the member-reference hooks.
            return Intern(ref otherStyle, 0);
        }

        public override int Add(StyleData value, long refCount = 1)
        {
            return base.Add(value, refCount);
        }

        public override void Update(int id, StyleData newValue)
        {
        }

        /// <summary>
        /// Grows each counter array to cover the raw member id before interning. Growth is to at
        /// least double: length 32 and id 40 give Math.Max(41, 64) = 64. An absent member is
        /// int.MinValue, which is negative and never triggers a resize.
        /// </summary>
        internal int InternIndirect(ref StyleData value, int refCount = 1)
        {
            int index = value._fillID;
            if (index >= _fillRefCounts.Length)
            {
                Array.Resize(ref _fillRefCounts, Math.Max(index + 1, _fillRefCounts.Length << 1));
            }
            index = value._borderID;
            if (index >= _borderRefCounts.Length)
            {
                Array.Resize(ref _borderRefCounts, Math.Max(index + 1, _borderRefCounts.Length << 1));
            }
            index = value._fontID;
            if (index >= _fontRefCounts.Length)
            {
                Array.Resize(ref _fontRefCounts, Math.Max(index + 1, _fontRefCounts.Length << 1));
            }
            index = value._numberFormatID;
            if (index >= _numFmtRefCounts.Length)
            {
                Array.Resize(ref _numFmtRefCounts, Math.Max(index + 1, _numFmtRefCounts.Length << 1));
            }

            return Intern(ref value, refCount);
        }

        /// <summary>
        /// Each present member gets one more reference both in the local counter and in the
        /// workbook storage.
        /// </summary>
        protected internal override void IncreaseMemberReferenceCount(ref StyleData styleData)
        {
            if (styleData._fillID != int.MinValue)
            {
                ++_fillRefCounts[styleData._fillID];
                _workbookStyleStorage._fills.IncreaseRefCount(styleData._fillID);
            }
            if (styleData._fontID != int.MinValue)
            {
                ++_fontRefCounts[styleData._fontID];
                _workbookStyleStorage._fonts.IncreaseRefCount(styleData._fontID);
            }
            if (styleData._borderID != int.MinValue)
            {
                ++_borderRefCounts[styleData._borderID];
                _workbookStyleStorage._borders.IncreaseRefCount(styleData._borderID);
            }
            // Number-format ids below 164 are not counted here; higher ids are shifted down by 164
            // to index both the local array and the inner storage, e.g. 164 maps to slot 0.
            if (styleData._numberFormatID >= 164)
            {
                var realId = styleData._numberFormatID - 164;
                ++_numFmtRefCounts[realId];
                _workbookStyleStorage._numberFormats._innerStorage.IncreaseRefCount(realId);
            }
        }
        /// <summary>
        /// Passes a count of zero to each workbook storage and leaves the local counters as they
        /// are. For fills, FillStorage.Remove then drops the entry only when its count is already
        /// zero or less, and otherwise leaves it.
        /// </summary>
        protected internal override void DecreaseUnusedMemberReferenceCount(int id)
        {
            var styleData = Get(id);
            if (styleData._fillID != int.MinValue)
            {
                _workbookStyleStorage._fills.Remove(styleData._fillID, 0);
            }
            if (styleData._fontID != int.MinValue)
            {
                _workbookStyleStorage._fonts.Remove(styleData._fontID, 0);
            }
            if (styleData._borderID != int.MinValue)
            {
                _workbookStyleStorage._borders.Remove(styleData._borderID, 0);
            }
            if (styleData._numberFormatID >= 164)
            {
                var realId = styleData._numberFormatID - 164;
                _workbookStyleStorage._numberFormats._innerStorage.Remove(realId, 0);
            }
        }
        /// <summary>
        /// Mirror of IncreaseMemberReferenceCount: one reference per present member is taken from
        /// both the local counter and the workbook storage.
        /// </summary>
        protected internal override void DecreaseMemberReferenceCount(int id)
        {
            var styleData = Get(id);
            if (styleData._fillID != int.MinValue)
            {
                --_fillRefCounts[styleData._fillID];
                _workbookStyleStorage._fills.Remove(styleData._fillID, 1);
            }
            if (styleData._fontID != int.MinValue)
            {
                --_fontRefCounts[styleData._fontID];
                _workbookStyleStorage._fonts.Remove(styleData._fontID, 1);
            }
            if (styleData._borderID != int.MinValue)
            {
                --_borderRefCounts[styleData._borderID];
                _workbookStyleStorage._borders.Remove(styleData._borderID, 1);
            }
            if (styleData._numberFormatID >= 164)
            {
                var realId = styleData._numberFormatID - 164;
                --_numFmtRefCounts[realId];
                _workbookStyleStorage._numberFormats._innerStorage.Remove(realId, 1);
            }
        }

        /// <summary>
        /// Registers the border with a count of zero, so interning alone claims no reference;
        /// callers follow with IncreaseBorderRefCount, and RemoveBorder undoes that pair.
        /// </summary>
        internal int InternBorder(ref Border border)
        {
            int borderId;
            borderId = _workbookStyleStorage._borders.Intern(border, 0);
            if (borderId >= _borderRefCounts.Length)
            {
                Array.Resize(ref _borderRefCounts, Math.Max(borderId + 1, _borderRefCounts.Length << 1));
            }
            return borderId;
        }


        /// <summary>
        /// Gives one reference back to the workbook storage and lowers the local counter to match.
        /// </summary>
        internal void RemoveBorder(int borderId)
        {
            _workbookStyleStorage._borders.Remove(borderId, 1);
            --_borderRefCounts[borderId];
        }
        internal void IncreaseBorderRefCount(int borderId)
        {
            ++_borderRefCounts[borderId];
            _workbookStyleStorage._borders.IncreaseRefCount(borderId);
        }

        /// <summary>
        /// Unlike InternIndirect, each id is checked against int.MinValue explicitly before it is
        /// compared with the array length.
        /// </summary>
        internal int InternWithRefCount(ref StyleData styleData, int refCount = 1)
        {
            var styleStorage = _workbookStyleStorage;
            var fillId = styleData._fillID;
            if (fillId != int.MinValue && fillId >= _fillRefCounts.Length)
            {
                Array.Resize(ref _fillRefCounts, Math.Max(fillId + 1, _fillRefCounts.Length << 1));
            }
            var borderId = styleData._borderID;
            if (borderId != int.MinValue && borderId >= _borderRefCounts.Length)
            {
                Array.Resize(ref _borderRefCounts, Math.Max(borderId + 1, _borderRefCounts.Length << 1));
            }
            var numFmtId = styleData._numberFormatID;
            if (numFmtId != int.MinValue && numFmtId >= _numFmtRefCounts.Length)
            {
                Array.Resize(ref _numFmtRefCounts, Math.Max(numFmtId + 1, _numFmtRefCounts.Length << 1));
            }
            var fontId = styleData._fontID;
            if (fontId != int.MinValue && fontId >= _fontRefCounts.Length)
            {
                Array.Resize(ref _fontRefCounts, Math.Max(fontId + 1, _fontRefCounts.Length << 1));
            }

            // Every entry stored through this path has parent style id 0, whatever the caller
            // passed.
            styleData._xfId = 0;

            return base.Intern(ref styleData, refCount);

        }

        /// <summary>
        /// Same pattern as InternBorder: a zero-count intern in the workbook fill storage, then the
        /// local array is grown to cover the id.
        /// </summary>
        internal int InternFill(ref Fill fill)
        {
            int fillId = _workbookStyleStorage._fills.Intern(ref fill, 0);
            if (fillId >= _fillRefCounts.Length)
            {
                Array.Resize<int>(ref _fillRefCounts, Math.Max(fillId + 1, _fillRefCounts.Length << 1));
            }
            return fillId;
        }
        /// <summary>
        /// Pairs with IncreaseFillRefCount; the workbook count is lowered first, then the local
        /// counter.
        /// </summary>
        internal void RemoveFill(int fillId)
        {
            _workbookStyleStorage._fills.Remove(fillId, 1);
            --_fillRefCounts[fillId];
        }
        internal void IncreaseFillRefCount(int fillID)
        {
            ++_fillRefCounts[fillID];
            _workbookStyleStorage._fills.IncreaseRefCount(fillID);
        }

        internal int InternFont(ref Font font)
        {
            int fontId;
            fontId = _workbookStyleStorage._fonts.Intern(font, 0);
            if (fontId >= _fontRefCounts.Length)
            {
                Array.Resize(ref _fontRefCounts, Math.Max(fontId + 1, _fontRefCounts.Length << 1));
            }
            return fontId;
        }
        internal void RemoveFont(int fontId)
        {
            _workbookStyleStorage._fonts.Remove(fontId, 1);
            --_fontRefCounts[fontId];
        }
        internal void IncreaseFontRefCount(int fontId)
        {
            ++_fontRefCounts[fontId];
            _workbookStyleStorage._fonts.IncreaseRefCount(fontId);
        }

        /// <summary>
        /// The workbook id is offset by 164; subtracting gives the local slot, e.g. 170 becomes 6
        /// and may grow the array. For an id below 164 the slot is negative, nothing is resized,
        /// and the raw id is still returned.
        /// </summary>
        internal int InternNumberFormat(ref NumberFormat numFmt)
        {
            int numberFormatId;
            numberFormatId = _workbookStyleStorage._numberFormats.Intern(numFmt, 0);
            var realId = numberFormatId - 164;
            if (realId >= _numFmtRefCounts.Length)
            {
                Array.Resize(ref _numFmtRefCounts, Math.Max(realId + 1, _numFmtRefCounts.Length << 1));
            }
            return numberFormatId;
        }
        /// <summary>
        /// Takes the same 164-based id as the other number-format helpers and converts it to the
        /// inner storage's slot.
        /// </summary>
        internal void RemoveNumberFormat(int numFmtId)
        {
            var realId = numFmtId - 164;
            _workbookStyleStorage._numberFormats._innerStorage.Remove(realId, 1);
            --_numFmtRefCounts[realId];
        }
        /// <summary>
        /// The inner storage is incremented before the local counter, the reverse order of the fill
        /// and font helpers; both end up one higher.
        /// </summary>
        internal void IncreaseNumberFormatRefCount(int numFmtId)
        {
            var realId = numFmtId - 164;
            _workbookStyleStorage._numberFormats._innerStorage.IncreaseRefCount(realId);
            ++_numFmtRefCounts[realId];
        }

    }
}
