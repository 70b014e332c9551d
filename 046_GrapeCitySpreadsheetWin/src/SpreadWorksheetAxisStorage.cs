/*
 * Keeps per-row or per-column axis settings (size, hidden, resizable, merge policy and extended
 * data) for a worksheet, and adds export, copy, visibility and serialization logic on top of the
 * base storage. Each index maps to an AxisData value inside an interval array, and a separate
 * default AxisData stands for indexes with no stored block, written with start and end index -1.
 * Export methods check whether the owning workbook saves in view order (isSaveAsView); if so, they
 * translate between model and view positions using the sheet's row or column view mapping before
 * handing off to the base export. A hidden bitmap is kept beside the interval array, and every
 * change to it marks the affected range of the layout hidden bitmap dirty. The FillData overloads
 * and SetDefaultAxisData rebuild stored data, while the two SerializeAxisDatas methods write out
 * the default entry first and then each non-empty block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    internal class SpreadWorksheetAxisStorage : WorksheetAxisStorage
    {
        #region ctor
        public SpreadWorksheetAxisStorage(Worksheet worksheet, int defaultSize) : base(worksheet, defaultSize)
        {
        }
        #endregion

        #region pub
        /// <summary>
        /// Each member marked new forwards straight to the base implementation with the same
        /// arguments and adds no logic of its own.
        /// </summary>
        public new int AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }
        public new void Clear(int index, int count)
        {
            base.Clear(index, count);
        }
        public new void Copy(int fromIndex, WorksheetAxisStorage targetStorage, int toIndex, int count)
        {
            base.Copy(fromIndex, targetStorage, toIndex, count);
        }
        public new bool GetHidden(int index)
        {
            return base.GetHidden(index);
        }
        public new bool IsHiddenSet(int index)
        {
            return base.IsHiddenSet(index);
        }
        public new bool GetResizable(int index)
        {
            return base.GetResizable(index);
        }
        public new bool IsResizableSet(int index)
        {
            return base.IsResizableSet(index);
        }
        public new bool IsSizeSet(int index)
        {
            return base.IsSizeSet(index);
        }
        public new int GetSize(int index)
        {
            return base.GetSize(index);
        }
        public new void InsertRange(int index, int count)
        {
            base.InsertRange(index, count);
        }
        public new void Move(int fromIndex, int toIndex, int count)
        {
            base.Move(fromIndex, toIndex, count);
        }
        public new void RemoveRange(int index, int count)
        {
            base.RemoveRange(index, count);
        }
        public new void ResetSize(int index)
        {
            base.ResetSize(index);
        }
        public new int SetAutoSize(int index, int size)
        {
            return base.SetAutoSize(index, size);
        }
        public new bool SetResizable(int index, bool resizable)
        {
            return base.SetResizable(index, resizable);
        }
        public new void ResetCustomSize(int index)
        {
            base.ResetCustomSize(index);
        }
        public new void Swap(int fromIndex, int toIndex, int count)
        {
            base.Swap(fromIndex, toIndex, count);
        }
        public new bool IsEmpty()
        {
            return base.IsEmpty();
        }
        public new bool IsMergePolicySet(int index)
        {
            return base.IsMergePolicySet(index);
        }

        /// <summary>
        /// With the VisibleOnly export option, returns an empty array, so no axis data is exported.
        /// In save-as-view mode with column view data, non-empty model columns are copied in order
        /// to their view column positions. The walk stops at the first model column with no view
        /// column (-1), and any later data is left out. In every other case the base result is
        /// returned unchanged.
        /// </summary>
        internal override IntervalArray<AxisData> Export_GetAxisDatas(ExportContext context)
        {
            SpreadWorksheet sheet = _worksheet as SpreadWorksheet;
            if ((context.Options & GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.VisibleOnly) != 0)
            {
                return new IntervalArray<AxisData>();
            }
            if (sheet != null && ((SpreadWorkbook)sheet._workbook).isSaveAsView && sheet.ColumnViewDataLength > 0)
            {
                var result = new IntervalArray<AxisData>();
                var exportData = base.Export_GetAxisDatas(context);
                int index = exportData.NextNonEmptyIndex(-1);
                int viewColumn = sheet.GetViewColumnFromModelColumn(index);
                // Both checks are needed: NextNonEmptyIndex returns -1 when no data is left, and
                // GetViewColumnFromModelColumn returns -1 when the column has no place in the
                // view.
                while (index != -1 && viewColumn != -1)
                {
                    result[viewColumn] = exportData[index];
                    index = exportData.NextNonEmptyIndex(index);
                    viewColumn = sheet.GetViewColumnFromModelColumn(index);
                }
                return result;
            }
            return base.Export_GetAxisDatas(context);
        }

        /// <summary>
        /// In save-as-view mode with row view data, the first block is found by scanning view rows
        /// from -1 through Export_NextNonEmptyBlock, so export walks rows in view order. Otherwise
        /// the base implementation decides.
        /// </summary>
        internal override bool Export_FirstNonEmptyBlock(out int startIndex, out int endIndex, out AxisData value, out int firstBlockIndex)
        {
            SpreadWorksheet sheet = _worksheet as SpreadWorksheet;
            if (sheet != null && ((SpreadWorkbook)(sheet._workbook)).isSaveAsView && sheet.RowViewDataLength > 0)
            {
                firstBlockIndex = Export_NextNonEmptyBlock(-1, out startIndex, out endIndex, out value);
                return firstBlockIndex == -1 ? false : true;
            }
            return base.Export_FirstNonEmptyBlock(out startIndex, out endIndex, out value, out firstBlockIndex);
        }

        /// <summary>
        /// In save-as-view mode the last index covers every view row even when those rows hold no
        /// data. For example, with 10 view rows and a base last index of 4, the result is max(9, 4)
        /// = 9.
        /// </summary>
        internal override int Export_LastNonEmptyIndex()
        {
            SpreadWorksheet sheet = _worksheet as SpreadWorksheet;
            if (sheet != null && ((SpreadWorkbook)sheet._workbook).isSaveAsView)
            {
                return Math.Max(sheet.RowViewDataLength - 1, base.Export_LastNonEmptyIndex());
            }
            return base.Export_LastNonEmptyIndex();
        }

        /// <summary>
        /// In save-as-view mode, blockIndex is handled as a view row: the scan starts at the next
        /// view row and maps each one to its model row. It stops at the first model row that holds
        /// data in the interval bitmap. That row is returned as a one-row block, with start, end
        /// and the returned index all equal to the view row and the value taken from the model row.
        /// If no view row matches, the bitmap search below finds a block index to give the base
        /// call, and the base call finishes the walk.
        /// </summary>
        internal override int Export_NextNonEmptyBlock(int blockIndex, out int startIndex, out int endIndex, out AxisData value)
        {
            SpreadWorksheet sheet = _worksheet as SpreadWorksheet;
            var axisDatas = this.GetInternalAxisDataArray();
            if (sheet != null && ((SpreadWorkbook)sheet._workbook).isSaveAsView && sheet.RowViewDataLength > 0 && blockIndex <= sheet.RowViewDataLength)
            {
                int i = blockIndex + 1;
                for (; i <= sheet.RowViewDataLength - 1; i++)
                {
                    int interIndex = sheet.GetModelRowFromViewRow(i);
                    if (((IntervalBitmap)axisDatas).Get(interIndex))
                    {
                        startIndex = i;
                        endIndex = i;
                        value = axisDatas[interIndex];
                        return startIndex;
                    }
                }
                ((IntervalBitmap)axisDatas).FindNextBlock(i, out blockIndex, out int endBlockIndex);
                // The base call takes the index of the previous block and moves to the next one,
                // so one is subtracted here to make the base resume at the block FindNextBlock
                // returned.
                blockIndex = blockIndex - 1;
            }
            return base.Export_NextNonEmptyBlock(blockIndex, out startIndex, out endIndex, out value);
        }

        /// <summary>
        /// Copies all interval data and the default AxisData into the target, and gives the target
        /// its own clone of the hidden bitmap. The dirty flag is set before
        /// RegenerateAxisHiddenBitmap, so the target's layout bitmap is rebuilt from the copied
        /// data and not from its old state.
        /// </summary>
        internal void CopyTo(SpreadWorksheetAxisStorage target)
        {
            var sourceDatas = this.GetInternalAxisDataArray();
            var targetDatas = target.GetInternalAxisDataArray();
            sourceDatas.CopyTo(targetDatas);
            target._defaultAxisData = this._defaultAxisData;
            target._axisHiddenBitmap = this._axisHiddenBitmap.Clone();
            target._isDirtyLayoutHiddenBitmap = true;
            target.RegenerateAxisHiddenBitmap();
        }

        /// <summary>
        /// Only SpreadWinAxisExtendData is accepted; any other IExtendedData, including null,
        /// leaves the index unchanged. A merge policy carried in the extended data is applied
        /// first, then the extended data itself is stored.
        /// </summary>
        internal override void SetImportingExtendedData(int index, IExtendedData value)
        {
            SpreadWinAxisExtendData extendData = value as SpreadWinAxisExtendData;
            if (extendData != null)
            {
                MergePolicy? mergePolicy;
                if ((mergePolicy = extendData.GetMergePolicy()) != null)
                {
                    base.SetMergePolicy(index, mergePolicy.Value);
                }
                base.SetExtendedData(index, value);
            }
        }

        /// <summary>
        /// Extended data that is empty by IsEmptyInternal is stored as null, so an empty object
        /// does not count as a setting.
        /// </summary>
        internal void SetExtendData(int index, SpreadWinAxisExtendData extendData)
        {
            base.SetExtendedData(index, (extendData != null && !extendData.IsEmptyInternal()) ? extendData : null);
        }

        /// <summary>
        /// Reads _axisHiddenBitmap directly: an index counts as visible exactly when its bit is not
        /// set.
        /// </summary>
        internal bool GetLayoutVisibleInternal(int index)
        {
            return !_axisHiddenBitmap.Get(index);
        }

        internal SpreadWinAxisExtendData GetExtendData(int index)
        {
            return base.GetExtendedData(index) as SpreadWinAxisExtendData;
        }

        /// <summary>
        /// True when the index has any explicit hidden, size, merge policy or resizable value, or
        /// extended data that is not empty. Extended data that is present but empty does not count.
        /// </summary>
        internal bool IsItemHasSetting(int index)
        {
            bool hasMergePolicy = this.IsMergePolicySet(index);
            bool hasExtended = false;
            var extended = base.GetExtendedData(index);
            if (extended != null)
            {
                hasExtended = !extended.IsEmpty();
            }
            return (this.IsHiddenSet(index) || this.IsSizeSet(index) || hasMergePolicy || hasExtended || this.IsResizableSet(index));
        }

        internal int NextNonEmptyIndex(int index)
        {
            IntervalArray<AxisData> axisDatas = this.GetInternalAxisDataArray();
            return axisDatas.NextNonEmptyIndex(index);
        }

        /// <summary>
        /// Returns the first visible index after index, or -1 when none exists. Whether indexes
        /// with no stored block are visible comes from GetHidden(-1). A negative start is clamped
        /// to 0, so passing -1 begins the search at 0. BinarySearch returns the block that holds
        /// index, or the bitwise complement of the insertion point when no block holds it. If that
        /// point is past the last block, index lies past all stored data and takes the default
        /// visibility.
        /// </summary>
        internal int NextVisibleIndex(int index)
        {
            IntervalArray<AxisData> axisDatas = this.GetInternalAxisDataArray();
            index++;
            if (index < 0)
            {
                index = 0;
            }
            int interalCount = ((IntervalBitmap)axisDatas)._elementCount;
            bool defaultVisible = !this.GetHidden(-1);
            var blockIndex = ((IntervalBitmap)axisDatas).BinarySearch(index);
            if (blockIndex < 0)
            {
                blockIndex = ~blockIndex;
                if (blockIndex >= interalCount)
                {
                    return defaultVisible ? index : -1;
                }
            }
            int start;
            int end;
            AxisData axisData;
            while (blockIndex < interalCount)
            {
                axisDatas.GetRange(blockIndex, out start, out end, out axisData);
                // Returns index when a default-visible gap comes before this block, or when the
                // block has no Hidden flag or its hidden bit is clear. Otherwise the search moves
                // past the block: for example, with a hidden block covering 5..8 and index 5, the
                // next check is at 9 in the next block.
                if (start > index && defaultVisible || (axisData.Flags & AxisDataFlags.Hidden) == 0 || (axisData.BooleanProperties & AxisData.BooleanProps.Hidden) == 0)
                {
                    return index;
                }
                blockIndex++;
                index = end + 1;
            }
            return defaultVisible ? index : -1;
        }

        /// <summary>
        /// Counts entries in the hidden bitmap from 0 to Int32.MaxValue. When defaultVisible is
        /// false, that count replaces count. When it is true, the count is subtracted, so a count
        /// of 100 with 3 hidden entries gives 97. The result is also written back through the ref
        /// parameter.
        /// </summary>
        internal int GetVisibleCount(bool defaultVisible, ref int count)
        {
            int hiddenItemCount = _axisHiddenBitmap.GetItemCount(0, Int32.MaxValue);
            if (!defaultVisible)
            {
                count = hiddenItemCount;
            }
            else
            {
                count = count - hiddenItemCount;
            }
            return count;
        }

        /// <summary>
        /// Only the single index is marked dirty in the layout hidden bitmap, so that bitmap
        /// catches up with the change on its next rebuild.
        /// </summary>
        internal void UpdateHiddenBitmap(int index, bool hidden)
        {
            if (hidden)
            {
                _axisHiddenBitmap.Set(index);
            }
            else
            {
                _axisHiddenBitmap.Clear(index);
            }
            base.MarkLayoutHiddenBitmapDirty(index, index);
        }

        /// <summary>
        /// Writes an Items element. The default AxisData is written only if it has any flags, as an
        /// Item with start and end index -1, followed by one Item for each non-empty block.
        /// NextNonEmptyBlock returns -1 when no blocks are left.
        /// </summary>
        internal void SerializeAxisDatas(System.Xml.XmlTextWriter w)
        {
            var datas = this.GetInternalAxisDataArray();
            Int32 startIndex = -1;
            w.WriteStartElement("Items");
            if (_defaultAxisData.Flags != (AxisDataFlags)0)
            {
                this.SerializeAxisData(w, -1, -1, _defaultAxisData);
            }
            while ((startIndex = datas.NextNonEmptyBlock(startIndex, out int start, out int end, out AxisData data)) != -1)
            {
                this.SerializeAxisData(w, start, end, data);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Each child element is written only when its flag is set. Hidden and Resizable are
        /// written as "1" or "0" from the boolean bits, and CustomSize appears only when its bit is
        /// set. Indexes and size use the invariant culture, so the text does not depend on the
        /// current culture.
        /// </summary>
        private void SerializeAxisData(XmlTextWriter w, int startIndex, int endIndex, AxisData data)
        {
            w.WriteStartElement("Item");
            w.WriteAttributeString("startIndex", startIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("endIndex", endIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if ((data.Flags & AxisDataFlags.Size) != 0)
            {
                w.WriteElementString("Size", data.Size.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if ((data.Flags & AxisDataFlags.Hidden) != 0)
            {
                w.WriteElementString("Hidden", (data.BooleanProperties & AxisData.BooleanProps.Hidden) != 0 ? "1" : "0");
            }
            if ((data.Flags & AxisDataFlags.Resizable) != 0)
            {
                w.WriteElementString("Resizable", (data.BooleanProperties & AxisData.BooleanProps.Resizable) != 0 ? "1" : "0");
            }
            if ((data.Flags & AxisDataFlags.MergePolicy) != 0)
            {
                w.WriteElementString("MergePolicy", data.MergePolicy.ToString());
            }
            if ((data.BooleanProperties & AxisData.BooleanProps.CustomSize) != 0)
            {
                w.WriteElementString("CustomSize", "1");
            }
            if (data.ExtendedData != null)
            {
                (data.ExtendedData as SpreadWinAxisExtendData).Serialize(w);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes three parallel arrays: start indexes, end indexes and AxisData values, with the
        /// default entry first at -1/-1 when it has any flags. Nothing is added to info when there
        /// are no entries at all, so a reader must allow for these keys to be missing.
        /// </summary>
        internal void SerializeAxisDatas(System.Runtime.Serialization.SerializationInfo info)
        {
            var datas = this.GetInternalAxisDataArray();
            Int32 startIndex = -1;
            System.Collections.Generic.List<AxisData> list = new System.Collections.Generic.List<AxisData>();
            System.Collections.Generic.List<Int32> flags1 = new System.Collections.Generic.List<Int32>();
            System.Collections.Generic.List<Int32> flags2 = new System.Collections.Generic.List<Int32>();
            if (_defaultAxisData.Flags != (AxisDataFlags)0)
            {
                flags1.Add(-1);
                flags2.Add(-1);
                list.Add(_defaultAxisData);
            }
            while ((startIndex = datas.NextNonEmptyBlock(startIndex, out int start1, out int end1, out AxisData data)) != -1)
            {
                flags1.Add(start1);
                flags2.Add(end1);
                list.Add(data);
            }
            if (flags1.Count > 0)
            {
                info.AddValue("startIndexes", flags1.ToArray());
                info.AddValue("endIndexes", flags2.ToArray());
                info.AddValue("axisDatas", list.ToArray());
            }
        }

        /// <summary>
        /// The merge policy is copied only when the MergePolicy flag is set; otherwise the earlier
        /// default merge policy stays in place. Boolean properties, flags, size and extended data
        /// are always overwritten.
        /// </summary>
        internal void SetDefaultAxisData(Int16 defaultBooleanProp, Int16 defaultAxisDataFlag, Int32 defaultSize, MergePolicy mergePolicy, IExtendedData defaultExtendData)
        {
            _defaultAxisData.BooleanProperties = (AxisData.BooleanProps)defaultBooleanProp;
            _defaultAxisData.Flags = (AxisDataFlags)defaultAxisDataFlag;
            _defaultAxisData.Size = defaultSize;
            if ((_defaultAxisData.Flags & AxisDataFlags.MergePolicy) != 0)
            {
                _defaultAxisData.MergePolicy = mergePolicy;
            }
            _defaultAxisData.ExtendedData = defaultExtendData;
        }

        /// <summary>
        /// Maps the older flag bits 0x0001, 0x0002, 0x2000 and 0x8000 to Size, Hidden, Resizable
        /// and Extended. All other old bits are dropped.
        /// </summary>
        internal Int16 ConverAxisDataFlagsFromV12toV13(Int16 axisDataFlag)
        {
            AxisDataFlags flags = 0;
            if ((axisDataFlag & 0x0001) != 0)
            {
                flags |= AxisDataFlags.Size;
            }
            if ((axisDataFlag & 0x0002) != 0)
            {
                flags |= AxisDataFlags.Hidden;
            }
            if ((axisDataFlag & 0x2000) != 0)
            {
                flags |= AxisDataFlags.Resizable;
            }
            // unchecked is needed because 0x8000 does not fit in a signed short; the cast gives
            // the value with only the sign bit set.
            if ((axisDataFlag & unchecked((short)0x8000)) != 0)
            {
                flags |= AxisDataFlags.Extended;
            }
            return (Int16)flags;
        }

        /// <summary>
        /// Builds the flag and boolean masks from nullable arguments, where null means "not set". A
        /// negative size sets no Size flag. Hidden false still sets the Hidden flag but leaves the
        /// hidden bit clear, so it records an explicit "visible". CustomSize adds only a boolean
        /// bit and no flag. For example, size 20 with hidden true gives the flags Size|Hidden and
        /// the boolean bit Hidden.
        /// </summary>
        internal void FillData(int startIndex, int endIndex, int size, bool? hidden, bool? resizeable, bool? customSize, MergePolicy? mergePolicy, IExtendedData extendData)
        {
            AxisDataFlags axisDataFlag = 0x00;
            AxisData.BooleanProps booleanProp = 0x00;
            if (size >= 0)
            {
                axisDataFlag |= AxisDataFlags.Size;
            }
            if (hidden != null)
            {
                axisDataFlag |= AxisDataFlags.Hidden;
                if (hidden.Value)
                {
                    booleanProp |= AxisData.BooleanProps.Hidden;
                }
            }
            if (resizeable != null)
            {
                axisDataFlag |= AxisDataFlags.Resizable;
                if (resizeable.Value)
                {
                    booleanProp |= AxisData.BooleanProps.Resizable;
                }
            }
            if (mergePolicy != null)
            {
                axisDataFlag |= AxisDataFlags.MergePolicy;
            }
            if (customSize != null && customSize.Value)
            {
                booleanProp |= AxisData.BooleanProps.CustomSize;
            }
            if (extendData != null)
            {
                axisDataFlag |= AxisDataFlags.Extended;
            }
            FillData(startIndex, endIndex, (Int16)axisDataFlag, (Int16)booleanProp, size, mergePolicy != null ? mergePolicy.Value : MergePolicy.None, extendData);
        }

        /// <summary>
        /// A startIndex of -1 writes the default AxisData instead of a range.
        /// </summary>
        internal void FillData(int startIndex, int endIndex, Int16 axisDataFlag, Int16 booleanProp, Int32 size, MergePolicy mergePolicy, IExtendedData extendData)
        {
            if (startIndex == -1)
            {
                SetDefaultAxisData(booleanProp, axisDataFlag, size, mergePolicy, extendData);
                return;
            }
            FillData(this.GetInternalAxisDataArray(), startIndex, endIndex, (AxisDataFlags)axisDataFlag, (AxisData.BooleanProps)booleanProp, size, mergePolicy, extendData);
        }

        /// <summary>
        /// Fills the inclusive range startIndex..endIndex, so 3..5 fills 3 entries. The merge
        /// policy is stored only when its flag is set, and the extended data is stored as given,
        /// including null.
        /// </summary>
        internal void FillData(IntervalArray<AxisData> axisDatas, int startIndex, int endIndex, AxisDataFlags axisDataFlag, AxisData.BooleanProps booleanProp, Int32 size, MergePolicy mergePolicy, IExtendedData extendData)
        {
            if (startIndex == -1)
            {
                SetDefaultAxisData((Int16)booleanProp, (Int16)axisDataFlag, size, mergePolicy, extendData);
                return;
            }
            var data = new AxisData(axisDataFlag, booleanProp, size);
            if ((axisDataFlag & AxisDataFlags.MergePolicy) != 0)
            {
                data.MergePolicy = mergePolicy;
            }
            data.ExtendedData = extendData;
            axisDatas.Fill(startIndex, endIndex - startIndex + 1, data);
        }

        /// <summary>
        /// Rebuilds the hidden bitmap and then marks the whole layout range dirty, since any index
        /// may have changed.
        /// </summary>
        internal void RegenerateAxisHiddenBitmap()
        {
            this.RegenerateHiddenBitmap();
            base.MarkLayoutHiddenBitmapDirty(0, Int32.MaxValue);
        }

        internal bool HasCustomSize(int row)
        {
            return base.HasCustomSize(row);
        }

        internal bool ResetSize(int index, int index2, bool changeCustomSize, bool clearHidden, out bool changed)
        {
            return base.ResetSize(index, index2, changeCustomSize, clearHidden, out changed);
        }
        #endregion
    }
}
