/*
 * Packs an xref entry's index and two flags into one int alongside its offset and object id. Bits
 * 0 to 15 hold the index, bit 16 marks embedded and bit 17 marks retained; for example, index 5
 * with retained set gives 0x20005.
 */
using System;
using System.ComponentModel;


using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class XrefEntryInfo
    {
        internal const int IndexMask = 0xFFFF, FlagEmbedded = 0x10000, FlagRetained = 0x20000;
        public long Offset;
        public int Flags;
        public PdfObjID ObjectId;

        internal XrefEntryInfo(int index, int objI, int objGen, long cacheOff, bool isEmbedded)
        {
            this.Index = index;
            ObjectId = new PdfObjID(objI, objGen);
            Offset = cacheOff;
            if (isEmbedded)
                this.Flags |= FlagEmbedded;
        }

        internal int Index
        {
            get { return this.Flags & IndexMask; }
            // The setter clears the low 16 bits and ORs in the value without masking, so the value
            // must stay within 0 to 65535 to leave the flag bits untouched.
            set
            {
                this.Flags &= ~IndexMask;
                this.Flags |= value;
            }
        }

        internal bool IsEmbedded
        {
            get
            {
                return (this.Flags & FlagEmbedded) != 0;
            }
        }

        internal bool IsRetained
        {
            get
            {
                return ((this.Flags & FlagRetained) != 0);
            }
            set
            {
                // Only the retained bit changes; the index and embedded bits are kept.
                this.Flags = (this.Flags & ~FlagRetained) | (value ? FlagRetained : 0);
            }
        }
    }
}
