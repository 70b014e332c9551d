/*
 * Tracks, per object number, a record holding the object's offset, its object-stream index, the
 * object itself, and the positions passed to AddReferenceOffset. The records array is indexed
 * directly by object number and grows on demand. maxObjectId is the highest number in use, and
 * Count includes slot 0. The methods fit this order: InitializeForLoad picks a starting number,
 * AllocateId or AssignObjectId hand out numbers, SetOffset and AddReferenceOffset fill records,
 * ShiftOffsets moves reference positions, and FinalizeObjects marks the objects loaded, stores the
 * next free number in Document.SaveCount and clears the records.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
    internal sealed class ObjectTable
    {
        private const int InitialCapacity = 20;

        #region fields
        public readonly EldeRaDocument Document;
        /// <summary>
        /// Slots are null for numbers without a record; the constructor leaves slot 0 null.
        /// </summary>
        private ObjectRecord[] records = new ObjectRecord[InitialCapacity];
        private int maxObjectId; // max objID in records table
        /// <summary>
        /// Counts SetOffset calls since the last reset, including repeated calls for the same
        /// number.
        /// </summary>
        public int SetCount;
        /// <summary>
        /// Number of the first SetOffset after a reset; 0 means none yet, because SetOffset only
        /// replaces it while it is not positive.
        /// </summary>
        public int FirstSetIndex;
        public int LastSetIndex;
        /// <summary>
        /// When true, AssignObjectId keeps an object's existing non-empty number instead of
        /// allocating one; set by InitializeForLoad.
        /// </summary>
        public bool ReuseObjectIds;
        #endregion fields

        #region ctor
        public ObjectTable(GrapeCity.Documents.Pdf.EldeRaDocument doc)
        {
            this.Document = doc;
            records[0] = null;
            this.maxObjectId = 0;
        }
        #endregion ctor

        #region methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureCapacity(int cursorNo)
        {
            // The check is <=, so an index equal to Length also grows the array, to about 5/3 of
            // the index: index 20 on the initial 20 slots gives 20 + 40/3 = 33 slots.
            if (records.Length <= cursorNo)
            {
                Array.Resize(ref records, cursorNo + (cursorNo * 2 / 3));
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private ObjectRecord GetOrCreateRecord(int objID)
        {
            this.EnsureCapacity(objID);

            ObjectRecord res;
            // A number above maxObjectId raises the maximum and gets a new record without reading
            // the slot; numbers within range reuse the slot's record or fill an empty one.
            if (maxObjectId < objID)
            {
                this.maxObjectId = objID;
                res = new ObjectRecord();
                records[objID] = res;
            }
            else
            {
                res = records[objID];
                if (res == null)
                {
                    res = new ObjectRecord();
                    records[objID] = res;
                }
            }
            return res;
        }
        #endregion

        /// <summary>
        /// Writes one line per slot from 0 to maxObjectId, each number padded to five digits (for
        /// example "00007: "), with NULL for empty slots or a summary of the record.
        /// </summary>
        public StringBuilder ToDebugString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("_maxObjID = {0}", this.maxObjectId));
            sb.AppendLine("");
            for (int i = 0; i <= maxObjectId; ++i)
            {
                var e = records[i];
                sb.Append(string.Format("{0:d5}: ", i));
                if (e == null)
                {
                    sb.AppendLine("NULL");
                }
                else
                {
                    sb.AppendLine(string.Format("Offset={0} Object={1} ObjectStreamIndex={2} RefOffsets={3}",
                        e.Offset,
                        (e.PdfObject != null) ? e.PdfObject.GetType().Name : "NULL",
                        e.ObjectStreamIndex,
                        (e.RefOffsets != null) ? e.RefOffsets.Count.ToString() : "NULL"));
                }
            }
            return sb;
        }

        /// <summary>
        /// Scans downward, so the highest-numbered record with a negative ObjectStreamIndex wins;
        /// returns -1 when there is none. The returned Offset can itself be -1 if it was never set.
        /// </summary>
        public long GetLastDirectOffset()
        {
            for (int i = this.maxObjectId; i >= 0; --i)
            {
                var e = this.records[i];
                if (e != null && e.ObjectStreamIndex < 0)
                    return e.Offset;
            }
            return -1;
        }

        /// <summary>
        /// Starts at 0, so the result is 0 when no record holds an object.
        /// </summary>
        public int GetMaxGeneration()
        {
            var res = 0;
            for (int i = 0; i <= this.maxObjectId; ++i)
            {
                var e = this.records[i];
                if (e != null && e.PdfObject != null)
                {
                    res = Math.Max(res, e.PdfObject.ObjID.Gen);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the first number from num upward whose slot is empty or has a negative offset.
        /// If none exists, the result is maxObjectId + 1, or num itself when num is already past
        /// the maximum. Example: offsets set for 1..3 and num 1 gives 4.
        /// </summary>
        public int FindNextFree(int num)
        {
            int i = num;
            while (i <= this.maxObjectId)
            {
                var e = this.records[i];
                if (e == null || e.Offset < 0)
                {
                    break;
                }
                ++i;
            }
            return i;
        }

        /// <summary>
        /// The counterpart of FindNextFree: returns the first number from num with a record whose
        /// offset is set, or maxObjectId + 1 if none.
        /// </summary>
        public int FindNextUsed(int num)
        {
            int i = num;
            while (i <= this.maxObjectId)
            {
                var e = this.records[i];
                if (e != null && e.Offset >= 0)
                {
                    break;
                }
                ++i;
            }
            return i;
        }

        /// <summary>
        /// maxObjectId and the array length are kept, so Count still covers the cleared range and
        /// GetEntry returns null there.
        /// </summary>
        public void ClearEntries()
        {
            this.SetCount = 0;
            this.FirstSetIndex = 0;
            this.LastSetIndex = 0;
            for (int i = 1; i <= this.maxObjectId; ++i)
            {
                this.records[i] = null;
            }
        }

        /// <summary>
        /// Either continues numbering after Document.SaveCount with id reuse on, or restarts from 0
        /// with reuse off. Neither branch clears the slots.
        /// </summary>
        public void InitializeForLoad()
        {
            this.SetCount = 0;
            this.FirstSetIndex = 0;
            this.LastSetIndex = 0;
            if (Document.IsIncrementalUpdate || Document.Security.d == GrapeCity.Documents.Pdf.Security.DecryptionStatus.Failed)
            {
                this.maxObjectId = this.Document.SaveCount;
                // Example: SaveCount 10 makes the maximum 10 and ensures slot 11 exists for the
                // next AllocateId.
                this.EnsureCapacity(this.maxObjectId + 1);
                this.ReuseObjectIds = true;
            }
            else
            {
                maxObjectId = 0;
                ReuseObjectIds = false;
            }
        }

        /// <summary>
        /// Only r.ID is used; the generation is ignored. The record and its list are created on
        /// first use, and duplicate positions are kept.
        /// </summary>
        public void AddReferenceOffset(PdfObjID r, long pos)
        {
            var objID = r.ID;
            var e = this.GetOrCreateRecord(objID);
            if (e.RefOffsets == null)
            {
                e.RefOffsets = new List<long>();
            }
            e.RefOffsets.Add(pos);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ObjectRecord GetEntry(int objID)
        {
            // Null covers both out-of-range numbers and empty slots; a slot above maxObjectId
            // counts as empty even if it still holds an old record.
            if (objID > maxObjectId || objID < 0)
                return null;
            return records[objID];
        }

        /// <summary>
        /// Moves only the reference positions, not the record's own Offset; does nothing without a
        /// record or list. Example: positions 100 and 250 shifted by 12 become 112 and 262.
        /// </summary>
        public void ShiftOffsets(int objID, long offset)
        {
            var e = this.GetEntry(objID);
            if (e != null)
            {
                if (e.RefOffsets != null)
                {
                    for (var i = 0; i < e.RefOffsets.Count; ++i)
                    {
                        e.RefOffsets[i] = e.RefOffsets[i] + offset;
                    }
                }
            }
        }

        /// <summary>
        /// Slot 0 is skipped; a record counts only if its offset was set (non-negative).
        /// </summary>
        public HashSet<int> GetUsedIds()
        {
            var res = new HashSet<int>();
            for (int i = 1; i <= this.maxObjectId; ++i)
            {
                var e = this.records[i];
                if (e != null && e.Offset >= 0)
                    res.Add(i);
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        // The names some callers use for the members below.
        public void AddReference(PdfObjID r, long pos) => AddReferenceOffset(r, pos);
        public int NewObjNum() => AllocateId();
        public int n() => AllocateId();
        public void SetObjectOffset(int objID, long offset) => SetOffset(objID, offset);
        public void h() => ClearEntries();
        public void i() => InitializeForLoad();
        public void o(IPdfObject obj) => AssignObjectId(obj);
        public long q(PdfObjID objID) => GetOffsetById(objID);

        /// <summary>
        /// Creates no record, so GetEntry returns null for the new number until one is made. In the
        /// reuse case of InitializeForLoad, the first number handed out is SaveCount + 1.
        /// </summary>
        public int AllocateId()
        {
            ++this.maxObjectId;
            this.EnsureCapacity(maxObjectId);
            return maxObjectId;
        }

        /// <summary>
        /// With reuse on and a non-empty id, the existing number is kept, and if it is above
        /// maxObjectId, GetOrCreateRecord raises the maximum. Otherwise obj gets a fresh number
        /// with generation 0. Any object already held under that number is replaced.
        /// </summary>
        public void AssignObjectId(IPdfObject obj)
        {
            int objID;
            if (ReuseObjectIds && !obj.ObjID.IsEmpty())
            {
                objID = obj.ObjID.ID;
            }
            else
            {
                objID = this.AllocateId();
                obj.ObjID = new PdfObjID(objID, 0);
            }
            var e = GetOrCreateRecord(objID);
            e.PdfObject = obj;
            obj.ObjIDGenerated = true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public long GetOffset(int objID)
        {
            var e = GetEntry(objID);
            if (e == null)
                return -1;
            return e.Offset;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public long GetOffsetById(PdfObjID objID)
        {
            return GetOffset(objID.ID);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IPdfObject GetObject(int objID)
        {
            var e = GetEntry(objID);
            if (e == null)
                return null;
            return e.PdfObject;
        }

        /// <summary>
        /// Creates the record if needed. Example: calls for 5, 3, 7 after a reset give SetCount 3,
        /// FirstSetIndex 5, LastSetIndex 7. A first call for 0 leaves FirstSetIndex 0, so the next
        /// call replaces it.
        /// </summary>
        public ObjectRecord SetOffset(int objID, long offset)
        {
            var e = GetOrCreateRecord(objID);
            e.Offset = offset;
            ++SetCount;
            if (FirstSetIndex <= 0)
                FirstSetIndex = objID;
            LastSetIndex = objID;
            return e;
        }

        /// <summary>
        /// MarkLoaded must run before ClearEntries drops the records. SaveCount becomes one past
        /// the highest number, since ClearEntries leaves maxObjectId unchanged.
        /// </summary>
        public void FinalizeObjects()
        {
            for (int i = 1; i <= maxObjectId; ++i)
            {
                var e = records[i];
                if (e != null && e.PdfObject != null)
                    e.PdfObject.MarkLoaded(Document);
            }
            this.Document.SaveCount = maxObjectId + 1;
            this.ClearEntries();
        }

        public sealed class ObjectRecord
        {
            /// <summary>
            /// -1 means the offset was never set; FindNextFree, FindNextUsed, GetUsedIds and
            /// GetOffset rely on it.
            /// </summary>
            public long Offset = -1;
            /// <summary>
            /// GetLastDirectOffset selects records where this is negative, as with this default.
            /// </summary>
            public int ObjectStreamIndex = -1;
            public IPdfObject PdfObject;
            /// <summary>
            /// Null until AddReferenceOffset adds the first position.
            /// </summary>
            public List<long> RefOffsets;
        }

        /// <summary>
        /// Includes slot 0: a maximum of 0 gives 1.
        /// </summary>
        public int Count
        {
            get
            {
                return this.maxObjectId + 1;
            }
        }
    }
}
