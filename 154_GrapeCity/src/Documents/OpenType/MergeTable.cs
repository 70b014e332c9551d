/*
 * Parses a merge table into a square byte matrix and a list of class definitions. Both
 * constructors run Read on a pointer. For the byte-array form the array is pinned only during that
 * call, so anything kept must be copied or parsed inside Read.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Merge table
    /// </summary>
    internal unsafe class MergeTable : FontTable
    {
        private byte[] mergeData;
        private OpenTypeTags.ClassDefTable[] entries;
        private int classCount;

        internal MergeTable(byte* p, int length) : base(p, length, TableTag.MERG) { Read(p); }

        internal MergeTable(byte[] data) : base(data, TableTag.MERG)
        {
            fixed (byte* ptr = data) { Read(ptr); }
        }

        public int ClassCount => classCount;

        public byte[] Data => mergeData;

        public OpenTypeTags.ClassDefTable[] Entries => entries;

        /// <summary>
        /// The header words are: class count at 2, matrix offset at 4, class definition count at 6,
        /// and at 8 the offset of an array of 16-bit offsets. Every offset is measured from the
        /// table start. A class count of 3 copies 3 × 3 = 9 matrix bytes.
        /// </summary>
        private unsafe void Read(byte* p)
        {
            int n = BigEndian.ReadUInt16AsInt32(p + 2);
            classCount = n;
            n *= n;
            mergeData = CoreUtilities.CopyToNewArray(p + BigEndian.ReadUInt16AsInt32(p + 4), n);
            int classDeflinition2 = BigEndian.ReadUInt16AsInt32(p + 6);

            entries = new OpenTypeTags.ClassDefTable[classDeflinition2];
            byte* ta = p;
            p += BigEndian.ReadUInt16AsInt32(p + 8);
            for (int i = 0; i < classDeflinition2; i++)
            {
                entries[i] = new OpenTypeTags.ClassDefTable(ta + BigEndian.ReadUInt16AsInt32(p), true);
                p += 2;
            }
        }
    }
}
