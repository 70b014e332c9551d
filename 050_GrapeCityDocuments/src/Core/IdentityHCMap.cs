/*
 * Implements the Identity-H CMap with no stored data. Every code is two bytes, big-endian, and
 * maps both to the same numeric CID and to the single UTF-16 character of that value. Callers
 * share the static Instance. Save writes nothing because the CMap is predefined.
 */
using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;

using GrapeCity.Documents.OpenType;
// ReSharper disable once CheckNamespace

namespace GrapeCity.Documents.Core
{
    internal class IdentityHCMap : CMapTable
    {
        private protected IdentityHCMap()
        {
            e = PdfName.Std.IdentityH;
        }

        #region CMapTable impl

        /// <summary>
        /// Only table index 1, which ParsedCMap uses for two-byte codes, is filled: 65,536 entries,
        /// each code mapped to a one-character string with the same value. Other indices stay
        /// empty.
        /// </summary>
        internal override void CopyTableInto(int byteLength, c table)
        {
            if (byteLength == 1)
            {
                for (uint i = 0; i <= 0xffff; ++i)
                {
                    table.ata.Add(i, new b(new string((char)i, 1)));
                }
            }
        }

        /// <summary>
        /// Needs two bytes from offset; with Count 3 and offset 2 it fails and leaves offset
        /// unchanged. Bytes 0x30 0x42 give code 0x3042 and advance offset by two.
        /// </summary>
        internal override bool TryReadCode(PdfString str, ref int offset, out uint code)
        {
            if (offset >= str.Count - 1)
            {
                code = 0u;
                return false;
            }
            code = ((uint)str[offset]) << 8;
            ++offset;
            code |= str[offset];
            ++offset;
            return true;
        }

        /// <summary>
        /// Only a single-character string is encoded, as its UTF-16 value with a length of two
        /// bytes; a surrogate pair or longer text fails.
        /// </summary>
        internal override bool TryGetCode(string text, out uint code, out int length)
        {
            if (text.Length == 1)
            {
                code = text[0];
                length = 2;
                return true;
            }
            code = 0u;
            length = 0;
            return false;
        }

        internal override bool TryGetString(uint code, out string text)
        {
            if (code <= 0xffff)
            {
                text = new string((char)code, 1);
                return true;
            }
            text = null;
            return false;
        }

        /// <summary>
        /// The CID equals the code whenever the code fits in 16 bits; 0x10000 is rejected.
        /// </summary>
        internal override bool TryGetCid(uint code, out uint cid)
        {
            if ((code & 0xffff) == code)
            {
                cid = code;
                return true;
            }
            cid = 0u;
            return false;
        }

        internal override DictSyntaxType SyntaxType => DictSyntaxType.BeginEnd;
        internal override PdfDict CMapInfo => asx;

        internal override string Registry => "Adobe";

        internal override string Ordering => "Identity";

        #endregion

        public static readonly IdentityHCMap Instance = new IdentityHCMap();

        #region part of PdfObject

        public override bool IsPredefined => true;
        public override bool Vertical => false;

        public override void Save(Stream stream)
        {

        }

        #endregion part of PdfObject
    }
}
