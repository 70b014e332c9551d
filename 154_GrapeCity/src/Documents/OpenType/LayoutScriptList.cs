/*
 * Parses a script list into a tree of records that own arrays of 16-bit indices. Each level reads
 * a count and a run of fixed-size records, turns each 16-bit offset into a pointer relative to the
 * structure that holds it, and parses the child at once. A zero offset leaves the matching field
 * null. The tree runs from ScriptRecord through LangSysTable to LookupSubtables, whose two lookup
 * lists are read by PositioningTable.ReadLookups.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    internal unsafe class LayoutScriptList : TableBase
    {
        private readonly ScriptRecord[] scriptRecords;

        internal LayoutScriptList(byte* data)
        {
            // The record count is at offset 4, and records begin at offset 6. Each record is 6
            // bytes: a 32-bit tag and a 16-bit offset from the list start, ta.
            int n = BigEndian.ReadUInt16AsInt32(data + 4);
            scriptRecords = new ScriptRecord[n];
            byte* ta = data;
            data += 6;
            for (int i = 0; i < n; i++)
            {
                var scriptTag = OpenTypeTags.GetScript(BigEndian.ReadUInt32(data));
                scriptRecords[i] = new ScriptRecord(ta + BigEndian.ReadUInt16AsInt32(data + 4), scriptTag);
                data += 6;
            }
        }

        public ScriptRecord[] ScriptRecords => scriptRecords;

        public class ScriptRecord
        {
            private ushort[] featureIndices;
            private readonly LangSysTable defaultLangSys;
            private readonly LangSysTable[] langSysRecords;
            private readonly ScriptTag tag;

            /// <summary>
            /// Reads three header words: an offset to the feature index list, an offset to the
            /// default language system, and a count of 6-byte language records. The language
            /// records' offsets are relative to this record's start.
            /// </summary>
            internal unsafe ScriptRecord(byte* p, ScriptTag t)
            {
                tag = t;
                var offset = BigEndian.ReadUInt16AsInt32(p);
                // A zero offset, or a list whose count is 0, leaves FeatureIndices null.
                if (offset != 0) ReadFeatureIndices(p + offset);

                offset = BigEndian.ReadUInt16AsInt32(p + 2);
                if (offset > 0) defaultLangSys = new LangSysTable(p + offset, LangSysTag.Default);

                int n = BigEndian.ReadUInt16AsInt32(p + 4);
                // With no language records, LangSysRecords stays null rather than empty, so
                // callers must check for null.
                if (n > 0)
                {
                    langSysRecords = new LangSysTable[n];
                    byte* ta = p;
                    p += 6;
                    for (int i = 0; i < n; i++)
                    {
                        LangSysTag langSys = OpenTypeTags.GetLangSys(BigEndian.ReadUInt32(p));
                        langSysRecords[i] = new LangSysTable(ta + BigEndian.ReadUInt16AsInt32(p + 4), langSys);
                        p += 6;
                    }
                }
            }

            public ScriptTag Tag => tag;

            public ushort[] FeatureIndices => featureIndices;

            public LangSysTable DefaultLangSys => defaultLangSys;

            public LangSysTable[] LangSysRecords => langSysRecords;

            /// <summary>
            /// Reads a 16-bit count followed by that many 16-bit indices.
            /// </summary>
            private unsafe void ReadFeatureIndices(byte* p)
            {
                int n = BigEndian.ReadUInt16AsInt32(p);
                if (n > 0)
                {
                    featureIndices = new ushort[n];
                    p += 2;
                    for (int i = 0; i < n; i++)
                    {
                        featureIndices[i] = BigEndian.ReadUInt16BigEndian(p);
                        p += 2;
                    }
                }
            }
        }

        public class LangSysTable
        {
            private readonly LangSysTag tag;
            private readonly LookupSubtables[] features;

            /// <summary>
            /// Reads a count and that many 16-bit offsets, each relative to this table's start, and
            /// parses a LookupSubtables at each one. A count of 0 gives an empty array.
            /// </summary>
            internal unsafe LangSysTable(byte* p, LangSysTag t)
            {
                tag = t;
                int n = BigEndian.ReadUInt16AsInt32(p);
                byte* ta = p;
                p += 2;
                features = new LookupSubtables[n];
                for (int i = 0; i < n; i++)
                {
                    features[i] = new LookupSubtables(ta + BigEndian.ReadUInt16AsInt32(p));
                    p += 2;
                }
            }

            public LangSysTag Tag => tag;
            public LookupSubtables[] Features => features;

        }

        public class LookupSubtables
        {
            private readonly ushort[] inputIndices;
            private readonly ushort[] outputIndices;
            private readonly ushort[] sequenceIndices;
            private readonly ushort[] lookupIndices;
            private readonly OpenTypeTags.LookupHeader[] inputSets;
            private readonly ushort[] alternateIndices;
            private readonly ushort[] backtrackIndices;
            private readonly ushort[] lookaheadIndices;
            private readonly ushort[] markIndices;
            private readonly OpenTypeTags.LookupHeader[] ruleSets;

            /// <summary>
            /// Ten 16-bit offsets, at r through r + 18 and each relative to r, select optional
            /// parts; zero means absent and leaves the field null. The offsets at 8 and 18 point at
            /// lookup lists handed to PositioningTable.ReadLookups. The rest point at
            /// count-prefixed index arrays.
            /// </summary>
            internal unsafe LookupSubtables(byte* r)
            {
                int o = BigEndian.ReadUInt16AsInt32(r);
                if (o != 0) ReadArray(ref inputIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 2);
                if (o != 0) ReadArray(ref outputIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 4);
                if (o != 0) ReadArray(ref sequenceIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 6);
                if (o != 0) ReadArray(ref lookupIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 8);
                if (o != 0) inputSets = PositioningTable.ReadLookups(r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 10);
                if (o != 0) ReadArray(ref alternateIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 12);
                if (o != 0) ReadArray(ref backtrackIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 14);
                if (o != 0) ReadArray(ref lookaheadIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 16);
                if (o != 0) ReadArray(ref markIndices, r + o);
                o = BigEndian.ReadUInt16AsInt32(r + 18);
                if (o != 0) ruleSets = PositioningTable.ReadLookups(r + o);
            }

            public ushort[] InputIndices => inputIndices;

            public ushort[] OutputIndices => outputIndices;

            public ushort[] SequenceIndices => sequenceIndices;

            public ushort[] LookupIndices => lookupIndices;

            public OpenTypeTags.LookupHeader[] InputSets => inputSets;

            public ushort[] AlternateIndices => alternateIndices;

            public ushort[] BacktrackIndices => backtrackIndices;

            public ushort[] LookaheadIndices => lookaheadIndices;

            public ushort[] MarkIndices => markIndices;

            public OpenTypeTags.LookupHeader[] RuleSets => ruleSets;

            /// <summary>
            /// Unlike ReadFeatureIndices, a count of 0 still yields an empty array, so a present
            /// offset never gives null.
            /// </summary>
            private static unsafe void ReadArray(ref ushort[] target, byte* q)
            {
                int n = BigEndian.ReadUInt16AsInt32(q);
                target = new ushort[n];
                q += 2;
                for (int i = 0; i < n; i++)
                {
                    target[i] = BigEndian.ReadUInt16BigEndian(q);
                    q += 2;
                }
            }
        }
    }
}
