/*
 * Maps CIDs to glyph ids using a table stored in a PDF stream as consecutive big-endian 16-bit
 * values, and exposes the stream's dictionary through IPdfDict. GetGlyphId decodes the table
 * lazily on its first call and returns the CID itself when no usable table exists.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class CidToRenrevoMapWrapper : CidToRenrevoMapBase, IPdfDict
    {
        PdfStreamObjectBase stream;
        internal CidToRenrevoMapWrapper(PdfStreamObjectBase stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Produces a blank wrapper of the same type with no stream attached.
        /// </summary>
        private protected override PdfWrapperBase at(MergeDocumentsData data)
        {
            return new CidToRenrevoMapWrapper(null);
        }

        public override IPdfObject PdfObject
        {
            get
            {
                return this.stream;
            }
            internal set
            {
                this.stream = (PdfStreamObjectBase)value;
            }
        }

        ushort[] glyphIds;

        public override ushort GetGlyphId(uint cid)
        {
            if (!v_)
            {
                v_ = true;
                var bytes = this.stream?.GetStreamBytes();
                // Only a non-empty, even-length stream yields a table; otherwise glyphIds stays
                // null and every lookup is identity.
                if (bytes != null && bytes.Length > 0 && (bytes.Length % 2 == 0))
                {
                    glyphIds = new ushort[bytes.Length / 2];
                    for (int i = 0; i < bytes.Length; i += 2)
                    {
                        // Bytes 0x01,0x02 at i=2 give entry 1 = 0x0102 = 258.
                        glyphIds[i / 2] = (ushort)((bytes[i] << 8) | bytes[i + 1]);
                    }
                }
            }

            // Out-of-range CIDs also map to themselves, e.g. a 2-entry table returns 5 for cid 5.
            if (glyphIds == null || cid >= glyphIds.Length)
                return (ushort)cid;

            return glyphIds[cid];
        }

        IDictionary<PdfName, IPdfObject> IPdfDict.Dict
        {
            get
            {
                return this.stream.Dict;
            }
        }

        bool IPdfDict.Changed
        {
            get
            {
                return this.stream.Changed;
            }
            set
            {
                this.stream.Changed = value;
            }
        }
    }
}
