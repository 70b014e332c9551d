/*
 * Wraps a PDF document information dictionary, exposing its standard text entries and its creation
 * and modification dates as properties that read and write keys of that dictionary directly. Each
 * setter first compares the new value with the current one and returns without writing when
 * nothing changed. A public instance starts from a fresh dictionary that Reset fills with the
 * Creator entry. Wrap and the internal constructor adopt an existing dictionary as it is.
 */
using System.ComponentModel;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
    //-------------------------------------------------------------------------------
    // Info wrapper

#pragma warning disable CS1591

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DocumentInfo : PdfDictWrapper
    {
        /// <summary>
        /// Reset runs here so a newly built dictionary already carries the Creator entry; wrapped
        /// existing dictionaries skip this and keep their contents.
        /// </summary>
        public DocumentInfo() : base(new PdfDictObject())
        {
            this.Reset();
        }

        internal DocumentInfo(IPdfDict pdfDict)
            : base(pdfDict)
        {
        }

        /// <summary>
        /// Returns a wrapper that shares the given dictionary, so changes made through its
        /// properties land in that same dictionary.
        /// </summary>
        internal static DocumentInfo Wrap(EldeRaDocument document, IPdfDict pdfDict)
        {
            return new DocumentInfo(pdfDict);
        }

        /// <summary>
        /// The merge copy is created around a null dictionary rather than a new empty one.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => new DocumentInfo(null);

        public string Title
        {
            get { return this.GetString(PdfName.Std.Title); }
            set
            {
                // Equal strings return early, so assigning the current value leaves the dictionary
                // untouched; the other text properties follow the same pattern.
                if (Title == value)
                    return;
                this.SetStringNotEmpty(PdfName.Std.Title, value);
            }
        }

        public string Creator
        {
            get => this.GetString(PdfName.Std.Creator);
            set
            {
                if (Creator == value)
                    return;
                this.SetStringNotEmpty(PdfName.Std.Creator, value);
            }
        }

        public string Producer
        {
            get { return this.GetString(PdfName.Std.Producer); }
            set
            {
                if (Producer == value)
                    return;
                this.SetStringNotEmpty(PdfName.Std.Producer, value);
            }
        }

        public string Author
        {
            get { return this.GetString(PdfName.Std.Author); }
            set
            {
                if (Author == value)
                    return;
                this.SetStringNotEmpty(PdfName.Std.Author, value);
            }
        }

        public string Subject
        {
            get { return this.GetString(PdfName.Std.Subject); }
            set
            {
                if (Subject == value)
                    return;
                this.SetStringNotEmpty(PdfName.Std.Subject, value);
            }
        }

        public string Keywords
        {
            get { return this.GetString(PdfName.Std.Keywords); }
            set
            {
                if (Keywords == value)
                    return;
                this.SetStringNotEmpty(PdfName.Std.Keywords, value);
            }
        }

        public PdfDateTime? CreationDate
        {
            get { return this.GetPdfDateTime(PdfName.Std.CreationDate); }
            set
            {
                // Nullable comparison: null equals null, so clearing a date that is already
                // missing writes nothing, while any differing value, including null when a date
                // exists, goes through SetPdfDateTime.
                if (CreationDate == value)
                    return;
                this.SetPdfDateTime(PdfName.Std.CreationDate, value);
            }
        }

        public PdfDateTime? ModifyDate
        {
            get { return this.GetPdfDateTime(PdfName.Std.ModDate); }
            set
            {
                if (ModifyDate == value)
                    return;
                this.SetPdfDateTime(PdfName.Std.ModDate, value);
            }
        }

        /// <summary>
        /// Clears every entry first and then writes the product version string as Creator, so any
        /// earlier title, author, keywords or dates are discarded, including when this is called on
        /// a wrapped existing dictionary.
        /// </summary>
        public void Reset()
        {
            this.Clear();
            this.SetString(PdfName.Std.Creator, DocumentUtilities.GetProductVersionString(), null);
        }
    }
#pragma warning restore CS1591
}
