/*
 * Records, for each object number, where its object can be found. SetEntry stores an XrefEntryInfo
 * with a file offset, SetStreamObject an ObjectStreamEntry with an offset, SetObjectStreamEntry an
 * IndirectObjectEntry pointing into an ObjectStreamData, and AddObject a DirectObjectEntry around
 * an in-memory object. The three Set methods take a version and keep an existing entry whose Index
 * is lower than it. BuildObjectRanges turns the entries into byte ranges keyed by object id. The
 * constructor fills slot 0, and Reset leaves it in place.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
    internal sealed class XrefTable
    {
        private const int InitialCapacity = 20;

        // Largest object number allowed in a PDF file (PDF 1.7, Annex C).
        private const int MaxObjectNumber = 8388607;

        #region fields
        public readonly EldeRaDocument Document;
        /// <summary>
        /// Indexed by object number; grows only through GetOrExtend.
        /// </summary>
        private XrefEntryInfo[] entries = new XrefEntryInfo[InitialCapacity];
        /// <summary>
        /// Highest number filled so far. It is also Count, so slot 0 is not counted.
        /// </summary>
        private int maxObjectId;
        #endregion fields

        #region ctor
        public XrefTable(GrapeCity.Documents.Pdf.EldeRaDocument doc)
        {
            this.Document = doc;
            entries[0] = new XrefEntryInfo(0, 0, 0xFFFF, 0, true);
            this.maxObjectId = 0;
        }
        #endregion ctor

        #region methods
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void EnsureCapacity(int cursorNo)
        {
            if (entries.Length < cursorNo)
            {
                Array.Resize(ref entries, cursorNo);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsValidObjectNumber(int objID)
        {
            return objID >= 0 && objID <= MaxObjectNumber;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        XrefEntryInfo GetOrExtend(int objID)
        {
            if (objID >= entries.Length)
            {
                EnsureCapacity(objID + (objID * 2 / 3));
                this.maxObjectId = objID;
                return null;
            }
            else
            {
                if (maxObjectId < objID)
                {
                    this.maxObjectId = objID;
                    return null;
                }
                else
                {
                    return entries[objID];
                }
            }
        }
        #endregion

        // The names some callers use for the members below.
        public int e => Count;
        public void d() => Reset();
        public void f(int start) => TrimLeadingObjects(start);
        public XrefEntryInfo i(int objectNumber) => GetEntryAt(objectNumber);
        public void j(int version, int objID, int gen, long offset) => SetEntry(version, objID, gen, offset);
        public void k(int version, int objID, int gen, long offset) => SetStreamObject(version, objID, gen, offset);
        public void l(int version, ObjectStreamData objectStream, int index) => SetObjectStreamEntry(version, objectStream, index);
        public DirectObjectEntry CreateEntry(IPdfObject obj) => AddObject(obj);

        /// <summary>
        /// The highest object number, not the slot count: slots 0..5 give 5.
        /// </summary>
        public int Count
        {
            get { return maxObjectId; }
        }

        public ObjectRangeCollection BuildObjectRanges()
        {
            List<ObjectStreamEntry> stms = new List<ObjectStreamEntry>();
            for (int i = 0; i <= this.maxObjectId; ++i)
            {
                var e = this.entries[i];
                if (e is ObjectStreamEntry s)
                {
                    stms.Add(s);
                }
            }
            // Math.Sign turns the long offset difference into a valid int comparison result.
            stms.Sort((x, y) => Math.Sign(x.Offset - y.Offset));

            var objStms = new ObjectRangeCollection();

            var df = Document.IncrementalSource;
            var buf = df.Source;
            for (int i = 0; i < stms.Count; ++i)
            {
                var s = stms[i];
                // Each stream object's span ends at the next one's offset, and the last at
                // Document.LastObjectOffset.
                var derStop = (i < stms.Count - 1) ? stms[i + 1].Offset : this.Document.LastObjectOffset;

                buf.Seek(s.Offset, SeekOrigin.Begin);
                int derCol;
                long derOff = ByteUtils.aj(buf, derStop, out derCol, PdfTokens.EndObj);
                // A negative derOff adds no range for that object.
                if (derOff >= 0)
                {
                    // Treats derOff as the position of EndObj, so the range ends after the
                    // keyword. Example: an object at 1000 with derOff 1180 gives 1180 + 6 - 1000 =
                    // 186 bytes.
                    var derLen = derOff + PdfTokens.EndObj.Length - s.Offset;
                    var info = new ObjectRange
                    {
                        ObjectId = s.ObjectId,
                        Stream = buf,
                        Offset = s.Offset,
                        Length = derLen
                    };
                    objStms.Add(info);
                }
            }

            // Groups entries by their ObjectStreamData so that each stream's objects are sorted
            // and sized on their own.
            var objByStream = new Dictionary<ObjectStreamData, List<IndirectObjectEntry>>();

            for (int i = 0; i <= this.maxObjectId; ++i)
            {
                var e = this.entries[i];
                if (e is IndirectObjectEntry c)
                {
                    List<IndirectObjectEntry> list;
                    if (!objByStream.TryGetValue(c.Source, out list))
                    {
                        list = new List<IndirectObjectEntry>();
                        objByStream.Add(c.Source, list);
                    }
                    list.Add(c);
                }
            }

            foreach (var list in objByStream.Values)
            {
                list.Sort((x, y) => Math.Sign(x.Offset - y.Offset));
                // These ranges refer to the object stream's own parser source, not the file read
                // above.
                buf = list[0].Source.Stream.Source;
                for (int i = 0; i < list.Count; ++i)
                {
                    var s = list[i];
                    // Each object extends to the next one's offset and the last to the end of the
                    // source: offsets 0, 40, 95 in a 120-byte source give lengths 40, 55, 25.
                    var derStop = (i < list.Count - 1) ? list[i + 1].Offset : buf.Length;
                    var info = new ObjectRange
                    {
                        ObjectId = s.ObjectId,
                        Stream = buf,
                        Offset = s.Offset,
                        Length = derStop - s.Offset
                    };
                    objStms.Add(info);
                }
            }

            return objStms;
        }

        /// <summary>
        /// Slot 0 and the array length are kept.
        /// </summary>
        public void Reset()
        {
            for (int i = 1; i <= this.maxObjectId; ++i)
            {
                entries[i] = null;
            }
            maxObjectId = 0;
        }

        #region Add
        /// <summary>
        /// There is no version check here. An existing ObjectStreamEntry is updated in place, and
        /// anything else is replaced with version 0. An invalid number yields an entry that is
        /// returned but not stored.
        /// </summary>
        public ObjectStreamEntry SetStreamEntry(int objID, int derGen, long offset)
        {
            if (!IsValidObjectNumber(objID))
            {
                return new ObjectStreamEntry(this, 0, objID, derGen, offset);
            }
            var e = GetOrExtend(objID);
            if (e is ObjectStreamEntry s)
            {
                s.ObjectId = new PdfObjID(objID, derGen);
                s.Offset = offset;
            }
            else
            {
                s = new ObjectStreamEntry(this, 0, objID, derGen, offset);
                entries[objID] = s;
            }
            return s;
        }

        /// <summary>
        /// Moves slots start and above down by start, renumbers each moved entry's ID, and lowers
        /// maxObjectId by the same amount. Example: with start 3, the entry for object 5 lands in
        /// slot 2 with ID 2.
        /// </summary>
        public void TrimLeadingObjects(int start)
        {
            int len = entries.Length - start;
            Array.Copy(entries, start, entries, 0, len);
            for (int i = 0; i < len; ++i)
            {
                var e = entries[i];
                if (e != null)
                    e.ObjectId.ID = e.ObjectId.ID - start;
            }
            maxObjectId -= start;
        }
        #endregion Add

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PdfObjID GetLastObjectId()
        {
            return this.entries[this.maxObjectId].ObjectId;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public XrefEntryInfo GetEntry(PdfObjID id)
        {
            return GetEntryAt(id.ID);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public XrefEntryInfo GetEntryAt(int objectNumber)
        {
            if (objectNumber > maxObjectId || objectNumber < 0)
                return null;
            return entries[objectNumber];
        }

        #region Add
        /// <summary>
        /// A new number gets a fresh entry, and an existing entry with Index below version is kept.
        /// An IsEmbedded entry is updated in place; any other kind is replaced. Example: an entry
        /// with Index 1 ignores version 2 and accepts version 0.
        /// </summary>
        public void SetEntry(int version, int objID, int derGen, long offset)
        {
            if (!IsValidObjectNumber(objID))
            {
                return;
            }
            var e = GetOrExtend(objID);
            if (e == null)
            {
                entries[objID] = new XrefEntryInfo(version, objID, derGen, offset, true);
            }
            else if (e.Index < version)
            {
                return;
            }
            else if (e.IsEmbedded)
            {
                e.Index = version;
                e.ObjectId = new PdfObjID(objID, derGen);
                e.Offset = offset;
            }
            else
            {
                entries[objID] = new XrefEntryInfo(version, objID, derGen, offset, true);
            }
        }

        public void SetStreamObject(int version, int objID, int derGen, long offset)
        {
            if (!IsValidObjectNumber(objID))
            {
                return;
            }
            var e = GetOrExtend(objID);
            // An empty or IsEmbedded slot is overwritten before the version test, so IsEmbedded
            // entries yield to a stream object whatever their Index.
            if (e == null || e.IsEmbedded)
            {
                entries[objID] = new ObjectStreamEntry(this, version, objID, derGen, offset);
            }
            else if (e.Index < version)
            {
                return;
            }
            else if (e is ObjectStreamEntry s)
            {
                s.Index = version;
                s.ObjectId = new PdfObjID(objID, derGen);
                s.Offset = offset;
            }
            else
            {
                entries[objID] = new ObjectStreamEntry(this, version, objID, derGen, offset);
            }
        }

        public void SetObjectStreamEntry(int version, ObjectStreamData objectStream, int index)
        {
            // index must be within Locations, or the List indexer throws. Entries made here always
            // have generation 0.
            var s = objectStream.Locations[index];
            var objID = s.ObjectNumber;
            if (!IsValidObjectNumber(objID))
            {
                return;
            }
            var e = GetOrExtend(objID);
            if (e == null)
            {
                entries[objID] = new IndirectObjectEntry(this, version, objID, objectStream, s.Offset);
            }
            else if (e.Index < version)
            {
                return;
            }
            else if (e is IndirectObjectEntry c)
            {
                c.Index = version;
                c.ObjectId = new PdfObjID(objID, 0);
                c.Source = objectStream;
                c.Offset = s.Offset;
            }
            else
            {
                entries[objID] = new IndirectObjectEntry(this, version, objID, objectStream, s.Offset);
            }
        }
        #endregion Add

        public DirectObjectEntry AddObject(IPdfObject obj)
        {
            maxObjectId++;
            // Keeps SaveCount at least the new number: maxObjectId 12 and SaveCount 10 give object
            // 13 and SaveCount 13.
            this.Document.SaveCount = Math.Max(maxObjectId, this.Document.SaveCount);
            // Grows the array when the new number is past its end; without this call, the store
            // below could fall outside the array.
            var e = GetOrExtend(maxObjectId);
            var d = new DirectObjectEntry(this, obj, maxObjectId, 0);
            entries[maxObjectId] = d;
            return d;
        }

        public class ObjectRange
        {
            public PdfObjID ObjectId;
            public Stream Stream;
            public long Offset;
            public long Length;

            /// <summary>
            /// Allocates Length bytes and fills them from Offset with a single Read call; the
            /// shared Stream is left positioned after the range.
            /// </summary>
            public byte[] ReadBytes()
            {
                var buf = new byte[this.Length];
                this.Stream.Seek(this.Offset, SeekOrigin.Begin);
                this.Stream.Read(buf, 0, buf.Length);
                return buf;
            }
        }

        /// <summary>
        /// Keyed by ObjectId, so an id can appear only once.
        /// </summary>
        public class ObjectRangeCollection : KeyedCollection<PdfObjID, ObjectRange>
        {
            protected override PdfObjID GetKeyForItem(ObjectRange item)
            {
                return item.ObjectId;
            }

            public new bool TryGetValue(PdfObjID objID, out ObjectRange value)
            {
                // KeyedCollection creates its lookup dictionary only when items are added, so
                // Dictionary is null on an empty collection; this returns false in that case
                // instead of throwing.
                if (Dictionary == null)
                {
                    value = null;
                    return false;
                }
                return Dictionary.TryGetValue(objID, out value);
            }
        }
    }
}
