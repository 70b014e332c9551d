/*
 * Wraps a PDF stream as a dictionary-backed object. It also provides BitSet, a byte-packed array
 * of flags addressed by sample index. Wrap only constructs the wrapper, and a merge copy starts
 * with no underlying object.
 */
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System.Runtime.CompilerServices;
using System.Resources;

namespace GrapeCity.Documents.OpenType
{
    internal class PdfCidSet : PdfDictWrapper
    {
        public PdfCidSet(PdfStreamObjectBase pdfObject) : base(pdfObject)
        {
        }
        internal static PdfCidSet Wrap(EldeRaDocument doc, PdfStreamObjectBase obj)
        {
            return new PdfCidSet(obj);
        }
        #region merge copy
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new PdfCidSet(null);
        }
        #endregion

        /// <summary>
        /// One bit per sample, most significant bit of each byte first.
        /// </summary>
        public class BitSet
        {
            public readonly byte[] bits;

            public BitSet(int nSamples)
            {
                // The byte count is rounded up: 8 samples need 1 byte and 9 need 2. A count of 0
                // still gives 1 byte.
                int buffLen = (nSamples - 1) / 8 + 1;
                bits = new byte[buffLen];
            }

            public bool Get(int i)
            {
                int ndx = i / 8;
                // Only the byte index is bounded, so with 9 samples, indices up to 15 are still
                // accepted.
                if (ndx >= bits.Length)
                    throw new System.IndexOutOfRangeException();
                // Index 10 reads byte 1 with mask 0b0010_0000.
                byte mask = (byte)(0b_1000_0000 >> i % 8);
                return (bits[ndx] & mask) != 0;
            }

            public void Set(int i, bool value)
            {
                int ndx = i / 8;
                if (ndx >= bits.Length)
                    throw new System.IndexOutOfRangeException();
                if (value)
                {
                    byte mask = (byte)(0b_1000_0000 >> i % 8);
                    bits[ndx] |= mask;
                }
                else
                {
                    // The inverted mask clears just this bit and keeps the other seven.
                    byte mask = (byte)~(0b_1000_0000 >> i % 8);
                    bits[ndx] &= mask;
                }
            }

        }
    }
}
