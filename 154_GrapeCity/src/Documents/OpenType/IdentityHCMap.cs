/*
 * Identity mapping for two-byte codes: each big-endian code from 0 to 0xFFFF is its own CID, and
 * its Unicode text is the single char with that value. No per-code table is kept, so each lookup
 * computes its answer. One shared HorizontalInstance is used, and IdentityVCMap derives from it,
 * changing only the name and Vertical.
 */
using System.IO;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;

#nullable disable

namespace GrapeCity.Documents.OpenType
{
    internal class IdentityHCMap : CMapTable
    {
        private protected IdentityHCMap()
          : base()
        {
            CMapName = PdfName.Std.IdentityH;
        }

        /// <summary>
        /// Only slot index 1, the two-byte slot as InitByteMaps numbers it, gets entries: 65,536 of
        /// them, mapping code n to the one-char string for n. Other slots are left as they are.
        /// </summary>
        internal override void FillRanges(int byteLen, CMapBuilder tf)
        {
            // special case: identity H, add following code mappings
            if (byteLen == 1)
            {
                for (uint cid = 0; cid < 0x10000; cid++)
                    tf.CodeToUnicode.Add(cid, new string((char)cid, 1));
            }
        }

        internal override bool TryDecodeString(PdfString s, ref int idx, out uint code)
        {
            // With fewer than two bytes left, it fails with idx unchanged, so a trailing odd byte
            // is never read. Otherwise bytes 0x30 0x42 give code 0x3042 and idx moves by two.
            if (idx >= s.Count - 1)
            {
                code = 0;
                return false;
            }
            code = (uint)s[idx] << 8;
            idx++;
            code |= s[idx];
            idx++;
            return true;
        }

        internal override bool TryGetCode(string unicode, out uint code, out int byteLen)
        {
            // Only a single UTF-16 unit maps; surrogate pairs and longer strings fail.
            if (unicode.Length == 1)
            {
                code = unicode[0];
                byteLen = 2;
                return true;
            }
            code = 0;
            byteLen = 0;
            return false;
        }

        internal override bool TryGetUnicode(uint code, out string unicode)
        {
            if (code <= 0xFFFF)
            {
                unicode = new string((char)code, 1);
                return true;
            }
            unicode = null;
            return false;
        }

        internal override bool TryGetCid(uint code, out uint cid)
        {
            if ((code & 0xFFFF) == code)
            {
                cid = code;
                return true;
            }
            cid = 0;
            return false;
        }

        /// <summary>
        /// Identity in reverse: a CID up to 0xFFFF is its own two-byte code.
        /// </summary>
        internal override bool TryGetCidRange(uint cid, out uint code, out int byteLen)
        {
            if ((cid & 0xFFFF) == cid)
            {
                code = cid;
                byteLen = 2;
                return true;
            }
            code = 0;
            byteLen = 0;
            return false;
        }

        internal override DictSyntaxType SyntaxType
        {
            get { return DictSyntaxType.BeginEnd; }
        }

        internal override PdfDict CMapDict
        {
            get { return CMapTable.DefaultRegistryDict; }
        }

        internal override string UseName
        {
            get { return "Adobe"; }
        }

        internal override string Ordering
        {
            get { return "Identity"; }
        }

        public static readonly IdentityHCMap HorizontalInstance = new IdentityHCMap();

        public override bool IsPredefined
        {
            get { return true; }
        }

        public override bool Vertical
        {
            get { return false; }
        }

        public override void Save(Stream s)
        {
        }
    }
}
