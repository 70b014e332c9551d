/*
 * Supplies style modifiers that rewrite either a cell's extended style data or its number format
 * cell type. It also supplies a range style wrapper that runs such a modifier over its bounds and
 * then refreshes the UI. Both abstract modifiers follow the same protocol. SetStyleStorage binds
 * them to a worksheet's storages, Intern rewrites a StyleData and returns the interned id, and
 * CleanTemporaryIntern releases what was interned once nothing uses it. Subclasses override only
 * the protected Modify hook, because Intern is sealed.
 */
using System;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Core;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.API
{
    class StyleExtendDataImpl : CacheableRangeStyleImpl
    {
        public StyleExtendDataImpl(Range worksheetRange)
            : base(worksheetRange)
        {
        }

        public StyleExtendDataImpl(MultiRange multiRange)
            : base(multiRange)
        {
        }

        protected override void UpdateLocalData()
        {
        }

        public void ApplyData(StyleModifier styleExtendDataModifier, bool isNumberFormat)
        {
            // Nothing happens unless a worksheet range is present.
            if (_worksheetRange != null)
            {
                // The modifier runs over the full rectangle first, and the UI refresh follows.
                styleExtendDataModifier.Apply(this.Row, this.Column, this.Row2, this.Column2);
                if (isNumberFormat)
                {
                    // For number formats, the refresh covers the accessible part of the range;
                    // otherwise the range's own style notification is used. Both paths pass the
                    // NumberFormats category.
                    var accessibleRangeRef = _worksheetRange.GetAccessibleRangeRef();
                    _worksheetRange._worksheet.NotifyUIManager(accessibleRangeRef.Row, accessibleRangeRef.Column, accessibleRangeRef.Row2, accessibleRangeRef.Column2, ActionCategory.NumberFormats);
                }
                else
                {
                    _worksheetRange.NotifyStyleUIChanged(ActionCategory.NumberFormats);
                }
                    
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class StyleExtendDataModifier : StyleModifier
    {
        protected StyleExtendDataModifier()
        {
        }

        /// <summary>
        /// Must run before the modifier is applied, because Intern and CleanTemporaryIntern read
        /// these storages. The workbook-level storages are reached through the sheet's workbook
        /// storage.
        /// </summary>
        internal void SetStyleStorage(WorksheetStyleStorage sheetStyleStorage)
        {
            this._worksheetStyleStorage = sheetStyleStorage;
            this._workbookStyleStorage = sheetStyleStorage._workbookStyleStorage;
            this._styleDataStorage = this._workbookStyleStorage._styleDatas;
            this._rowStyles = sheetStyleStorage._rowStyles;

        }

        /// <summary>
        /// Drops the just-interned style data when its reference count is zero, in whichever
        /// storage Intern used.
        /// </summary>
        private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
        {
            if (_styleDataStorage != null)
            {
                if (_styleDataStorage._refCounts[modifiedStyleDataId] == 0)
                {
                    _styleDataStorage.RemoveUnused(modifiedStyleDataId);
                }
            }
            else
            {
                if(_dxfStyleDataStorage._refCounts[modifiedStyleDataId] == 0)
                {
                    _dxfStyleDataStorage.RemoveUnused(modifiedStyleDataId);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses that receives the cell's current extended data and returns its
        /// replacement; the default returns null, which clears it.
        /// </summary>
        protected virtual ICompositeExtendData Modify(ICompositeExtendData compositeExtendData)
        {
            return null;
        }

        internal override sealed int Intern(ref StyleData cellStyleData, bool updateApplyment)
        {
            // With updateApplyment, the number format flag is set when a number format id exists,
            // and the lowest applyment bit is cleared when none exists.
            cellStyleData._extended = Modify(cellStyleData._extended);
            if(updateApplyment)
            {
                if (cellStyleData._numberFormatID != Int32.MinValue)
                {
                    cellStyleData._applyment = cellStyleData._applyment | StyleFormatApplyment.NumberFormat;
                }
                else
                {
                    cellStyleData._applyment = (StyleFormatApplyment)(((byte)cellStyleData._applyment) & (byte)254);
                }
            }
            // Empty style data is not stored, and Int32.MinValue is returned instead.
            if (cellStyleData.IsEmpty())
                return int.MinValue;
            // Without a workbook style data storage, the dxf storage is used and its reference
            // count is kept.
            if (_styleDataStorage != null)
                return _styleDataStorage.Intern(ref cellStyleData, 0);
            else
                return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
        }

        internal override void Modify(ref NamedStyleData namedStyleData)
        {
        }
    }


    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class NumberFormatExtendDataModifier : StyleModifier
    {
        /// <summary>
        /// Hook for subclasses; the default returns the format unchanged, which makes Intern report
        /// no change.
        /// </summary>
        protected virtual NumberFormat Modify(NumberFormat numberFormat)
        {
            return numberFormat;
        }

        internal void SetStyleStorage(WorksheetStyleStorage sheetStyleStorage)
        {
            this._worksheetStyleStorage = sheetStyleStorage;
            this._workbookStyleStorage = sheetStyleStorage._workbookStyleStorage;
            this._styleDataStorage = this._workbookStyleStorage._styleDatas;
            this._rowStyles = sheetStyleStorage._rowStyles;
        }

        private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
        {
            ReleaseUnusedNumberFormat(ref cellStyleData);
        }

        internal override sealed int Intern(ref StyleData cellStyleData, bool updateApplyment)
        {
            // A cell without a number format id is handed to Modify as NumberFormat.Empty.
            var source = cellStyleData._numberFormatID != Int32.MinValue ? _workbookStyleStorage._numberFormats.Get(cellStyleData._numberFormatID) : NumberFormat.Empty;
            var result = Modify(source);

            // A change is detected by reference identity of the cell type object, so equal but
            // distinct objects still count as a change. When the objects are identical, the cell
            // data is left untouched and Int32.MinValue + 1 is returned.
            if (!object.ReferenceEquals(source._cellType, result._cellType))
            {
                // A null cell type removes the cell's number format id and, with updateApplyment,
                // clears the lowest applyment bit.
                if (result._cellType == null)
                {
                    cellStyleData._numberFormatID = Int32.MinValue;
                    if (updateApplyment)
                    {
                        cellStyleData._applyment = (StyleFormatApplyment)(((byte)cellStyleData._applyment) & (byte)254);
                    }
                }
                else if ((cellStyleData._numberFormatID = _worksheetStyleStorage._workbookStyleStorage._numberFormats.Intern(result, 1)) != Int32.MinValue)
                {
                    // The new format was interned, so the flag is set and the style data is
                    // interned straight away.
                    if (updateApplyment)
                    {
                        cellStyleData._applyment = cellStyleData._applyment | StyleFormatApplyment.NumberFormat;
                    }
                    if (_styleDataStorage != null)
                        return _styleDataStorage.Intern(ref cellStyleData, 0);
                    else
                        return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
                }
                else if (updateApplyment)
                {
                    cellStyleData._applyment = (StyleFormatApplyment)(((byte)cellStyleData._applyment) & (byte)254);
                }
                // Reached when the format was removed or could not be interned.
                if (cellStyleData.IsEmpty())
                    return int.MinValue;
                if (_styleDataStorage != null)
                    return _styleDataStorage.Intern(ref cellStyleData, 0);
                else
                    return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
            }

            return Int32.MinValue + 1;
        }

        internal override void Modify(ref NamedStyleData namedStyleData)
        {
        }
    }

}
