/*
 * Reads glyph location offsets and stores them as byte offsets. It keeps at most numGlyphs + 1
 * entries, and no more than the table length holds.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    internal unsafe class LocaTable : TableBase
    {
        private readonly int[] offsets;

        internal LocaTable(byte* data, int tableLength, int numGlyphs, bool isLongFormat)
        {
            if (!isLongFormat)
            {
                // The short format stores offsets halved, as 16-bit values, and each is doubled
                // here. Example: tableLength 10 and numGlyphs 3 keep min(5, 4) = 4 entries, and a
                // stored 0x0010 becomes 32.
                int numLonHor = tableLength >> 1;
                int ifmax = numGlyphs + 1;
                int n = (numLonHor > ifmax) ? ifmax : numLonHor;

                this.offsets = new int[n];
                for (int i = 0; i < this.offsets.Length; i++) this.offsets[i] = BigEndian.ReadUInt16AsInt32(data, i << 1) << 1;
            }
            else
            {
                // The long format stores 32-bit byte offsets as they are, 4 bytes each.
                int n = tableLength >> 2;
                int i = numGlyphs + 1;
                n = n > i ? i : n;
                this.offsets = new int[n];
                for (i = 0; i < this.offsets.Length; i++) {
                    this.offsets[i] = BigEndian.ReadInt32(data, i << 2);
                }
            }

        }

        public int[] Offsets => offsets;
    }
}
