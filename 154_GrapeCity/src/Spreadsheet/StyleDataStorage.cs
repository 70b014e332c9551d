/*
 * Keeps the workbook's table of cell style records and the reference counts of the fills, fonts,
 * borders, parent named styles and number formats those records point to. Adding, interning,
 * updating or removing a record also raises or lowers the counts of its members in the shared
 * WorkbookStyleStorage, and each record's members are counted once for as long as the record
 * itself is in use. Import copies a record from another workbook: it rebuilds it on the target's
 * parent named style and re-interns each member into the target's storages. ReplaceIfEquals
 * re-points cell ranges from one record id to another. In every id field here, int.MinValue means
 * the member is not set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#nullable enable

namespace GrapeCity.Spreadsheet
{
    internal class StyleDataStorage : GenericStorage<StyleData>
    {
        /// <summary>
        /// Number format ids at or above this value are user-defined; their counts live in the
        /// inner storage, offset by it, so id 170 maps to slot 6.
        /// </summary>
        private const int FirstUserDefinedFormatId = 164;

        /// <summary>
        /// Holds the member storages (fills, fonts, borders, named styles, number formats) whose
        /// counts this class keeps in step with its own records.
        /// </summary>
        internal WorkbookStyleStorage? _workbookStyleStorage;

        public StyleDataStorage(WorkbookStyleStorage styleStorage, int capacity, bool initializeData)
            : base(capacity, null, initializeData)
        {
            _workbookStyleStorage = styleStorage;
        }

        /// <summary>
        /// Counts one reference to each member of the record. Callers reach this only when the
        /// record goes from unused to used, so a record in use holds exactly one reference on each
        /// member.
        /// </summary>
        protected internal virtual void IncreaseMemberReferenceCount(ref StyleData styleData)
        {
            WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage!;
            if (styleData._fillID != int.MinValue)
            {
                FillStorage fills;
                long[] refCounts;
                int fillID;
                long refCount;

                // Fill
                fills = workbookStyleStorage._fills!;
                refCounts = fills._refCounts!;
                refCount = refCounts[fillID = styleData._fillID];
                // The fill's gradient effect is counted once per fill that is in use, not once per
                // style, so it is raised only when the fill's own count goes from 0 to 1.
                if (refCount == 0)
                {
                    int gradientEffectId = fills._valueLookup![fillID]._gradientEffectId;
                    if (gradientEffectId != int.MinValue)
                    {
                        workbookStyleStorage._gradientFillEffects!._refCounts![gradientEffectId]++;
                    }

                    refCounts[fillID] = 1;
                }
                else
                {
                    refCounts[fillID] = ++refCount;
                }
            }

            if (styleData._fontID != int.MinValue)
            {
                workbookStyleStorage._fonts!._refCounts![styleData._fontID]++;
            }

            if (styleData._borderID != int.MinValue)
            {
                workbookStyleStorage._borders!._refCounts![styleData._borderID]++;
            }

            // A parent style is counted only for records without a name; named style records do
            // not count a reference to their own xfId.
            if (styleData._xfId != int.MinValue && string.IsNullOrEmpty(styleData._name))
            {
                workbookStyleStorage._namedStyleDatas!.IncreaseRefCount(styleData._xfId);
            }

            if (styleData._numberFormatID != int.MinValue)
            {
                if (styleData._numberFormatID >= FirstUserDefinedFormatId)
                {
                    workbookStyleStorage._numberFormats!._innerStorage!._refCounts![styleData._numberFormatID - FirstUserDefinedFormatId]++;
                }
                else
                {
                    workbookStyleStorage._numberFormats!.IncreaseRefCount(styleData._numberFormatID);
                }
            }
        }

        /// <summary>
        /// Releases member references for a record that is dropped while its count is zero; each
        /// member storage is called with a count of 0 rather than 1.
        /// </summary>
        protected internal virtual void DecreaseUnusedMemberReferenceCount(int id)
        {
            DecreaseUnusedMemberReferenceCount(ref _valueLookup![id]);
        }

        internal void DecreaseUnusedMemberReferenceCount(ref StyleData styleData)
        {
            if (styleData._fillID != int.MinValue)
            {
                _workbookStyleStorage!._fills!.Remove(styleData._fillID, 0);
            }

            if (styleData._fontID != int.MinValue)
            {
                _workbookStyleStorage!._fonts!.Remove(styleData._fontID, 0);
            }

            if (styleData._borderID != int.MinValue)
            {
                _workbookStyleStorage!._borders!.Remove(styleData._borderID, 0);
            }

            if (styleData._xfId != int.MinValue && string.IsNullOrEmpty(styleData._name))
            {
                _workbookStyleStorage!._namedStyleDatas!.Remove(styleData._xfId, 0);
            }

            if (styleData._numberFormatID >= FirstUserDefinedFormatId)
            {
                _workbookStyleStorage!._numberFormats!.Remove(styleData._numberFormatID, 0);
            }
        }

        /// <summary>
        /// Releases the member references held by a record that was in use, calling each member
        /// storage's Remove with a count of 1.
        /// </summary>
        protected internal virtual void DecreaseMemberReferenceCount(int id)
        {
            DecreaseMemberReferenceCount(ref _valueLookup![id]);
        }

        internal void DecreaseMemberReferenceCount(ref StyleData styleData)
        {
            if (styleData._fillID != int.MinValue)
            {
                _workbookStyleStorage!._fills!.Remove(styleData._fillID, 1);
            }

            if (styleData._fontID != int.MinValue)
            {
                _workbookStyleStorage!._fonts!.Remove(styleData._fontID, 1);
            }

            if (styleData._borderID != int.MinValue)
            {
                _workbookStyleStorage!._borders!.Remove(styleData._borderID, 1);
            }

            if (styleData._xfId != int.MinValue && string.IsNullOrEmpty(styleData._name))
            {
                _workbookStyleStorage!._namedStyleDatas!.Remove(styleData._xfId, 1);
            }

            if (styleData._numberFormatID >= FirstUserDefinedFormatId)
            {
                _workbookStyleStorage!._numberFormats!.Remove(styleData._numberFormatID, 1);
            }
        }

        /// <summary>
        /// Adds refCount references. When the stored count is zero or below, it is replaced rather
        /// than added to, and the members are counted at that point. For example, a count of 0 plus
        /// 5 becomes 5 and counts the members; a count of 3 plus 5 becomes 8 and leaves the members
        /// alone.
        /// </summary>
        public void IncreaseRefCount(int id, long refCount)
        {
            long[] refCountArray = _refCounts!;
            long c_refCount = refCountArray[id];
            if (c_refCount <= 0)
            {
                refCountArray[id] = refCount;
                IncreaseMemberReferenceCount(ref _valueLookup![id]);
            }
            else
            {
                refCountArray[id] = c_refCount + refCount;
            }
        }

        public void IncreaseRefCount(int id)
        {
            long[] refCountArray = _refCounts!;
            long c_refCount = refCountArray[id];
            if (c_refCount <= 0)
            {
                refCountArray[id] = 1;
                IncreaseMemberReferenceCount(ref _valueLookup![id]);
            }
            else
            {
                refCountArray[id] = c_refCount + 1;
            }
        }

        /// <summary>
        /// Members are counted before the base Add and without any check for an existing equal
        /// record.
        /// </summary>
        public override int Add(StyleData value, long refCount = 1)
        {
            IncreaseMemberReferenceCount(ref value);
            return base.Add(value, refCount);
        }

        /// <summary>
        /// A stored count equal to refCount after interning is taken as the record's first use, so
        /// its members are counted then. With refCount 0 the members are never counted here; they
        /// are counted later when IncreaseRefCount first raises the record above zero.
        /// </summary>
        public override int Intern(ref StyleData value, long refCount = 1)
        {
            int id = base.Intern(value, refCount);
            if (refCount != 0 && refCount == _refCounts![id])
            {
                IncreaseMemberReferenceCount(ref value);
            }

            return id;
        }

        /// <summary>
        /// Copies record styleDataId from sourceStorage into this workbook and returns the new id,
        /// which holds no references yet. The result starts from the target's matching parent named
        /// style, or from named style 0 when the source has no parent. An attribute from the source
        /// overrides it when its applyment flag is set, or when it is present and differs from the
        /// source parent's value.
        /// </summary>
        internal int Import(StyleDataStorage sourceStorage, int styleDataId)
        {
            WorkbookStyleStorage sourceWorkbookStyleStorage = sourceStorage._workbookStyleStorage!;
            WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage!;
            NamedStyleDataStorage namedStyleDatas = workbookStyleStorage._namedStyleDatas!;
            StyleData sourceStyleData = sourceStorage.Get(styleDataId);
            NamedStyleData namedStyleData;
            StyleData normalStyleData;
            int xfId = sourceStyleData._xfId;
            // An xfId above 0 means the source record has a parent named style; otherwise the
            // source's normal style serves as the baseline for comparison.
            if (xfId > 0)
            {
                NamedStyleData sourceNamedStyleData = sourceWorkbookStyleStorage._namedStyleDatas!.Get(xfId);
                normalStyleData = sourceNamedStyleData._styleData;
                int builtinId = sourceNamedStyleData._builtInID;
                // Custom named styles are matched by name in the target. If none matches, the
                // named style is copied, its members are re-interned, and its new id is written
                // back into its own data.
                if (builtinId == int.MinValue)
                {
                    xfId = workbookStyleStorage._styles.GetNamedStyleDataID(sourceNamedStyleData._styleData._name, false);
                    if (xfId == int.MinValue)
                    {
                        namedStyleData = sourceNamedStyleData;
                        ImportMembers(workbookStyleStorage, sourceWorkbookStyleStorage, ref namedStyleData._styleData, false, false);
                        xfId = namedStyleDatas.Intern(namedStyleData, 1);
                        namedStyleData._styleData._xfId = xfId;
                        // Writing the id back must leave member counts alone, since the members
                        // were just interned with a count of 0.
                        namedStyleDatas.UpdateWithoutAffectMember(xfId, ref namedStyleData);
                    }
                    else
                    {
                        namedStyleData = namedStyleDatas.Get(xfId);
                    }
                }
                else
                {
                    // Built-in styles are matched to the target's built-in style of the same kind
                    // instead of being copied.
                    int defaultId = (int)(BuiltInStyle)builtinId;
                    xfId = workbookStyleStorage._styles.GetStyleId(((BuiltInStyle)(defaultId)));
                    namedStyleData = workbookStyleStorage._namedStyleDatas!.Get(xfId);
                    namedStyleData._styleData._xfId = xfId;
                }
            }
            else
            {
                normalStyleData = sourceWorkbookStyleStorage._normalNamedStyleData;
                namedStyleData = namedStyleDatas.Get(0);
            }

            bool fill = false;
            if ((sourceStyleData._applyment & StyleFormatApplyment.Alignment) != 0
                || !sourceStyleData._alignment.IsEmpty() && !sourceStyleData._alignment.Equals(ref normalStyleData._alignment))
            {
                namedStyleData._styleData._alignment = sourceStyleData._alignment;
                fill = true;
            }

            if ((sourceStyleData._applyment & StyleFormatApplyment.Border) != 0
                || sourceStyleData._borderID != int.MinValue && sourceStyleData._borderID != normalStyleData._borderID)
            {
                // Each member is interned into the target with a count of 0; the counting happens
                // when the final record first gets a reference.
                namedStyleData._styleData._borderID = workbookStyleStorage._borders!.Intern(sourceWorkbookStyleStorage._borders!.Get(sourceStyleData._borderID), 0);
                fill = true;
            }

            if ((sourceStyleData._applyment & StyleFormatApplyment.Fill) != 0
                || sourceStyleData._fillID != int.MinValue && sourceStyleData._fillID != normalStyleData._fillID)
            {
                Fill sourceFill = sourceWorkbookStyleStorage._fills!.Get(sourceStyleData._fillID);
                // A fill's gradient effect id belongs to the source storage, so it is translated
                // into a target id before the fill itself is interned.
                if (sourceFill._gradientEffectId != int.MinValue)
                {
                    sourceFill._gradientEffectId = workbookStyleStorage._gradientFillEffects!.Intern(sourceWorkbookStyleStorage._gradientFillEffects!.Get(sourceFill._gradientEffectId), 0);
                }

                namedStyleData._styleData._fillID = workbookStyleStorage._fills!.Intern(sourceFill, 0);
                fill = true;
            }

            if ((sourceStyleData._applyment & StyleFormatApplyment.Font) != 0
                || sourceStyleData._fontID != int.MinValue && sourceStyleData._fontID != normalStyleData._fontID)
            {
                namedStyleData._styleData._fontID = workbookStyleStorage._fonts!.Intern(sourceWorkbookStyleStorage._fonts!.Get(sourceStyleData._fontID), 0);
                fill = true;
            }

            if ((sourceStyleData._applyment & StyleFormatApplyment.NumberFormat) != 0
                || sourceStyleData._numberFormatID != int.MinValue && sourceStyleData._numberFormatID != normalStyleData._numberFormatID)
            {
                namedStyleData._styleData._numberFormatID = workbookStyleStorage._numberFormats!.Intern(sourceWorkbookStyleStorage._numberFormats!.Get(sourceStyleData._numberFormatID), 0);
                fill = true;
            }

            if ((sourceStyleData._applyment & StyleFormatApplyment.Protection) != 0
                || !sourceStyleData._protection.IsEmpty() && !sourceStyleData._protection.Equals(normalStyleData._protection))
            {
                namedStyleData._styleData._protection = sourceStyleData._protection;
                fill = true;
            }

            if (sourceStyleData._extended != null)
            {
                namedStyleData._styleData._extended = sourceStyleData._extended.Clone();
                fill = true;
            }

            // When nothing was overridden, the applyment flags are cleared, so the record just
            // follows its parent.
            if (fill)
            {
                namedStyleData._styleData._applyment = sourceStyleData._applyment;
            }
            else
            {
                namedStyleData._styleData._applyment = StyleFormatApplyment.None;
            }

            // Clearing the name makes the result a cell record, so its parent style reference is
            // counted like other members.
            namedStyleData._styleData._name = null;
            return workbookStyleStorage._styleDatas.Intern(ref namedStyleData._styleData, 0);
        }

        /// <summary>
        /// Rewrites each member id in styleData from the source workbook's storages to the
        /// target's, interning copies with a count of 0. With importingNormalStyle, font 0 is
        /// overwritten in place in the target instead of being interned, so the id stays 0.
        /// </summary>
        internal static void ImportMembers(WorkbookStyleStorage workbookStyleStorage, WorkbookStyleStorage sourceWorkbookStyleStorage, ref StyleData styleData, bool replace, bool importingNormalStyle)
        {
            int id;

            if ((id = styleData._borderID) != int.MinValue)
            {
                styleData._borderID = workbookStyleStorage._borders!.Intern(sourceWorkbookStyleStorage._borders!.Get(id), 0);
            }
            else if (replace)
            {
                styleData._borderID = int.MinValue;
            }

            if ((id = styleData._fillID) != int.MinValue)
            {
                Fill fill = sourceWorkbookStyleStorage._fills!.Get(styleData._fillID);
                if (fill._gradientEffectId != int.MinValue)
                {
                    fill._gradientEffectId = workbookStyleStorage._gradientFillEffects!.Intern(sourceWorkbookStyleStorage._gradientFillEffects!.Get(fill._gradientEffectId), 0);
                }

                styleData._fillID = workbookStyleStorage._fills!.Intern(fill, 0);
            }
            else if (replace)
            {
                styleData._fillID = int.MinValue;
            }

            if ((id = styleData._fontID) != int.MinValue)
            {
                if (importingNormalStyle && id == 0)
                {
                    workbookStyleStorage._fonts!.Update(id, sourceWorkbookStyleStorage._fonts!.Get(id));
                }
                else
                {
                    styleData._fontID = workbookStyleStorage._fonts!.Intern(sourceWorkbookStyleStorage._fonts!.Get(id), 0);
                }
            }
            else if (replace)
            {
                styleData._fontID = int.MinValue;
            }

            if ((id = styleData._numberFormatID) != int.MinValue)
            {
                styleData._numberFormatID = workbookStyleStorage._numberFormats!.Intern(sourceWorkbookStyleStorage._numberFormats!.Get(id), 0);
            }
            else if (replace)
            {
                styleData._numberFormatID = int.MinValue;
            }
        }

        public override int Intern(StyleData value, long refCount = 1)
        {
            return Intern(ref value, refCount);
        }

        /// <summary>
        /// Record 0 is never removed or decremented; the call returns false. When the current count
        /// is at or below refCount, the members are released and the record removed (for example 2
        /// minus 2 returns true); otherwise only the count drops (5 minus 2 leaves 3 and returns
        /// false). A refCount of 0 takes the unused path.
        /// </summary>
        public override bool Remove(int id, long refCount = 1)
        {
            if (id != 0)
            {
                long currentRefCount = _refCounts![id];
                if (currentRefCount <= refCount)
                {
                    if (refCount == 0)
                    {
                        DecreaseUnusedMemberReferenceCount(id);
                    }
                    else
                    {
                        DecreaseMemberReferenceCount(id);
                    }

                    base.Remove(id, refCount);
                    return true;
                }

                _refCounts![id] = currentRefCount - refCount;
            }

            return false;
        }

        /// <summary>
        /// Skips both the member release and the guard on record 0.
        /// </summary>
        internal void RemoveDirectly(int id)
        {
            base.Remove(id, 1);
        }

        /// <summary>
        /// Replaces every run of cells holding id with replacementId and adds the number of rows
        /// replaced to replacementId's count. The count of id is not changed here. For example,
        /// runs over rows 0 to 4 and 10 to 11 add 7.
        /// </summary>
        internal bool ReplaceIfEquals(IntervalArray<int> array, int id, int replacementId)
        {
            int startRow, endRow, blockIndex, value;
            long refCount = 0;
            blockIndex = array.NextNonEmptyBlockByIndex(-1, out startRow, out endRow, out value);
            while (blockIndex >= 0)
            {
                if (value == id)
                {
                    int blockSize = endRow - startRow + 1;
                    refCount += blockSize;
                    array.Fill(startRow, blockSize, replacementId);
                    // Filling can change the block layout, so the scan resumes by row after endRow
                    // instead of by block index.
                    blockIndex = array.NextNonEmptyBlockByIndex(endRow, out startRow, out endRow, out value);
                }
                else
                {
                    blockIndex = array.NextNonEmptyBlock(blockIndex, out startRow, out endRow, out value);
                }
            }

            if (refCount != 0)
            {
                IncreaseRefCount(replacementId, refCount);
                return true;
            }

            return false;
        }

        /// <summary>
        /// New members are counted before the old ones are released. If the order were reversed, a
        /// member shared by both values could drop to zero and be removed in between.
        /// </summary>
        public override void Update(int id, StyleData newValue)
        {
            IncreaseMemberReferenceCount(ref newValue);
            DecreaseMemberReferenceCount(id);
            base.Update(id, newValue);
        }

        /// <summary>
        /// Replaces the record while leaving every member count unchanged; keeping those counts
        /// consistent is up to the caller.
        /// </summary>
        internal void UpdateWithoutAffectMember(int id, ref StyleData newValue)
        {
            base.Update(id, newValue);
        }

        /// <summary>
        /// The new instance shares this instance's WorkbookStyleStorage and starts with capacity 64
        /// and no initial data.
        /// </summary>
        protected override GenericStorage<StyleData> CreateInstance()
        {
            return new StyleDataStorage(_workbookStyleStorage!, 64, false);
        }
    }
}
