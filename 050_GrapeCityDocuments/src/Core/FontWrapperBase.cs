/*
 * Abstract base for font dictionary wrappers that read the font program held in the wrapped PDF
 * stream, either as a CFF table or as a loaded Font. The subtype is cached in a field that derived
 * classes and the merge copy step share, and the Subtype setter decides whether a change reaches
 * the dictionary.
 */
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal abstract class FontWrapperBase : PdfDictWrapper
    {
        internal FontWrapperBase(IPdfDict dict) : base(dict)
        {
        }

        private protected PdfName subtype;

        /// <summary>
        /// After the base copy, carries over the cached subtype from the source wrapper.
        /// </summary>
        private protected override void au(PdfWrapperBase source, MergeDocumentsData data)
        {
            base.au(source, data);
            var o = (FontWrapperBase)source;
            subtype = o.subtype;
        }

        public virtual Stream GetStream()
        {
            return GetPdfStream();
        }

        public CffTable ReadCffTable()
        {
            byte[] data;
            using (Stream s = GetPdfStream())
            {
                // A missing or zero-length stream yields null rather than an empty table.
                if (s == null)
                {
                    return null;
                }
                data = new byte[s.Length];
                if (data.Length == 0)
                    return null;
                s.Read(data, 0, data.Length);
            }
            CffTable ret = null;
            unsafe
            {
                // The array is pinned so the CffTable constructor can read it through a raw
                // pointer.
                fixed (byte* p = data)
                {
                    ret = new CffTable(p);
                }
            }
            return ret;
        }

        public virtual Font LoadFont()
        {
            using (Stream s = GetPdfStream())
            {
                if (s == null)
                {
                    return null;
                }

                // Any parse failure is swallowed and reported as null; on success Tag links the
                // font back to this wrapper.
                try
                {
                    Font f = Font.FromStream(s);
                    f.Tag = this;
                    return f;
                }
                catch
                {
                }
            }

            return null;
        }
        public PdfName Subtype
        {
            get
            {
                return subtype;
            }

            set
            {
                if (subtype == value)
                    return;
                subtype = value;

                // The field always updates, but TrueType and Type1 are not written to the
                // dictionary by this setter.
                if (subtype != PdfName.Std.TrueType && subtype != PdfName.Std.Type1)
                {
                    m_PdfObject.Set(PdfName.Std.Subtype, value);
                }
            }
        }

    }
}
