/*
 * Wraps the stream object of a PDF embedded file, giving access to its content and to the size,
 * checksum and dates kept in a nested Params dictionary of that stream. The private getters look
 * up Params and return null when it is missing. The private setters all go through Set, which
 * creates Params on the first non-null value and removes it once it has no entries. FromFile and
 * FromBytes build a new stream around the data source, give it the embedded-file Type, and fill
 * Size and an MD5 CheckSum computed over the content.
 */
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
#pragma warning disable CS1591

    //-------------------------------------------------------------------------------
    // EmbeddedFile wrapper
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EmbeddedFileStream : PdfDictWrapper
    {
        /// <summary>
        /// Tags the underlying stream with the embedded-file encryption stream type; the null check
        /// covers the empty wrapper that CreateForMerge builds.
        /// </summary>
        internal EmbeddedFileStream(PdfStreamObjectBase embeddedFileStream)
            : base(embeddedFileStream)
        {
            if (embeddedFileStream != null)
                embeddedFileStream.StreamType = EncryptionStreamType.EmbeddedFile;
        }

        /// <summary>
        /// Writes one entry into Params. When Params exists, the value is set there, and Params
        /// itself is dropped if that leaves it with no entries. When Params is absent, a null value
        /// returns with no work, and a non-null value creates Params holding just that entry.
        /// </summary>
        private void Set(PdfName name, IPdfObject value)
        {
            if (m_PdfObject.TryGet(PdfName.Std.Params, out IPdfDict obj, true))
            {
                obj.Set(name, value);

                if (obj.Count() <= 0)
                {
                    m_PdfObject.Remove(PdfName.Std.Params);
                }
            }
            else
            {
                if (value == null)
                    return;
                m_PdfObject.Set(PdfName.Std.Params, new PdfDict(name, value));
            }
        }

        private PdfDateTime? GetPdfDateTime(PdfName name) => m_PdfObject.TryGet(PdfName.Std.Params, out IPdfDict obj, true) ? obj.GetPdfDateTime(name) : (PdfDateTime?)null;

        private void SetPdfDateTime(PdfName name, PdfDateTime? date)
        {
            // A null date is passed on as a null object; when Params is absent, Set then does
            // nothing.
            IPdfString v = date.HasValue ? date.Value.Value : null;
            Set(name, v);
        }

        private int? GetPdfInt(PdfName name) => m_PdfObject.TryGet(PdfName.Std.Params, out IPdfDict obj, true) ? obj.GetInt(name) : (int?)null;

        private void SetPdfInt(PdfName name, int? val)
        {
            PdfNumber v = val.HasValue ? new PdfNumber(val.Value) : null;
            Set(name, v);
        }

        private byte[] GetPdfByteArray(PdfName name) => m_PdfObject.TryGet(PdfName.Std.Params, out IPdfDict obj, true) ? obj.GetPdfStringBytes(name) : null;

        private void SetPdfByteArray(PdfName name, byte[] bytes)
        {
            PdfString v = bytes == null ? null : new PdfString(bytes);
            Set(name, v);
        }

        internal static EmbeddedFileStream Wrap(EldeRaDocument document, PdfStreamObjectBase pdfStream)
        {
            return new EmbeddedFileStream(pdfStream);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => new EmbeddedFileStream(null);

        public Stream GetStream()
        {
            return GetPdfStream();
        }

        public PdfDateTime? CreationDate
        {
            get { return GetPdfDateTime(PdfName.Std.CreationDate); }
            set
            {
                if (CreationDate == value)
                    return;
                SetPdfDateTime(PdfName.Std.CreationDate, value);
            }
        }

        public PdfDateTime? ModificationDate
        {
            get { return GetPdfDateTime(PdfName.Std.ModDate); }
            set
            {
                if (ModificationDate == value)
                    return;
                SetPdfDateTime(PdfName.Std.ModDate, value);
            }
        }

        public byte[] CheckSum
        {
            get { return GetPdfByteArray(PdfName.Std.CheckSum); }
            set
            {
                // Arrays are compared by reference, so assigning a new array with the same bytes
                // still rewrites the entry.
                if (CheckSum == value)
                    return;
                SetPdfByteArray(PdfName.Std.CheckSum, value);
            }
        }

        public int? Size
        {
            get { return GetPdfInt(PdfName.Std.Size); }
            set
            {
                if (Size == value)
                    return;
                SetPdfInt(PdfName.Std.Size, value);
            }
        }

        /// <summary>
        /// Unlike the Params-based properties, the MIME type is kept as the Subtype name on the
        /// stream dictionary itself.
        /// </summary>
        public string MimeType
        {
            get { return this.GetName(PdfName.Std.Subtype); }
            set
            {
                if (MimeType == value)
                    return;
                this.SetNameNotEmpty(PdfName.Std.Subtype, value);
            }
        }

        public static EmbeddedFileStream FromFile(EldeRaDocument doc, string fileName)
        {
            // The stream object is built from the file name, and the file is also opened here to
            // measure and hash it.
            var res = new EmbeddedFileStream(new DataSourceStreamObject(fileName));

            using (var s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ((IPdfDict)res).Set(PdfName.Std.Type, PdfName.Std.EmbeddedFile);
                // Size is read before hashing; ComputeHash then reads the freshly opened stream
                // from its start to the end, so the checksum covers the whole file.
                res.Size = (int)s.Length;
                using (var md5 = MD5.Create())
                {
                    res.CheckSum = md5.ComputeHash(s);
                }
            }

            return res;
        }

        public static EmbeddedFileStream FromBytes(EldeRaDocument doc, byte[] bytes)
        {
            var res = new EmbeddedFileStream(new DataSourceStreamObject(bytes));

            ((IPdfDict)res).Set(PdfName.Std.Type, PdfName.Std.EmbeddedFile);
            // Size and checksum come straight from the byte array, so for the same content they
            // match what FromFile produces.
            res.Size = bytes.Length;
            using (var md5 = MD5.Create())
            {
                res.CheckSum = md5.ComputeHash(bytes);
            }

            return res;
        }
    }

#pragma warning restore CS1591
}
