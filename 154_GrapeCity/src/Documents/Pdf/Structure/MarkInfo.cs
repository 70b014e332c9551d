/*
 * Exposes a PDF mark-information dictionary as three nullable flags (Marked, UserProperties,
 * Suspects). Each flag is read and written through GetBool/SetBool on the wrapped dictionary, with
 * a null default. The public constructor starts from an empty dictionary. The internal constructor
 * and CreateFromDict wrap an existing one. Merging is not supported.
 */
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Structure
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MarkInfo : PdfDictWrapper
    {
        public MarkInfo()
            : base(new PdfDict())
        {
        }
        internal MarkInfo(IPdfDict d)
            : base(d)
        {
        }

        /// <summary>
        /// The document argument is ignored; the result wraps the given dictionary as it is.
        /// </summary>
        internal static MarkInfo CreateFromDict(EldeRaDocument d, IPdfDict p)
        {
            return new MarkInfo(p);
        }

        /// <summary>
        /// Throws rather than producing a copy, so a merge that reaches this wrapper fails with
        /// InvalidOperationException.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            throw new System.InvalidOperationException();
        }

        public bool? Marked
        {
            get
            {
                // A null result means GetBool found no value and fell back to its null default.
                return m_PdfObject.GetBool(PdfName.Std.Marked, null);
            }
            set
            {
                m_PdfObject.SetBool(PdfName.Std.Marked, value, null);
            }
        }

        public bool? UserProperties
        {
            get
            {
                return m_PdfObject.GetBool(PdfName.Std.UserProperties, null);
            }
            set
            {
                m_PdfObject.SetBool(PdfName.Std.UserProperties, value, null);
            }
        }

        public bool? Suspects
        {
            get
            {
                return m_PdfObject.GetBool(PdfName.Std.Suspects, null);
            }
            set
            {
                m_PdfObject.SetBool(PdfName.Std.Suspects, value, null);
            }
        }
    }
}
