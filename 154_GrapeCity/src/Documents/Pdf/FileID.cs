/*
 * Wraps the two-element ID array of a PDF file, where index 0 holds the permanent identifier and
 * index 1 the changing one. Each identifier is stored as a hex-format string flagged not to be
 * encrypted, both when built here and when an existing array is wrapped. The setters reject null
 * and grow the array as needed, so each ID lands at its own index.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
    //-------------------------------------------------------------------------------
    // ID array wrapper

#pragma warning disable CS1591

    public class FileID : PdfArrayWrapper
    {
        private FileID(IPdfArray srcArray) : base(srcArray)
        {
            // Existing string entries get the NotEncrypt flag added, leaving their other flags and
            // any non-string entries as they are; a null array is skipped.
            if (srcArray != null)
            foreach (IPdfObject obj in srcArray.Array)
            {
                if (obj is IPdfString str)
                {
                    str.String.Flags |= PdfStringFlags.NotEncrypt;
                }
            }
        }

        public FileID()
            : base(new PdfArray())
        {
        }

        public FileID(byte[] permanentID, byte[] changingID)
            : this(new PdfArray
            {
                new PdfString(permanentID, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt),
                new PdfString(changingID, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt)
            })
        {
        }

        internal static FileID Wrap(EldeRaDocument doc, IPdfArray array)
        {
            return new FileID(array);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => new FileID(null);

        public byte[] PermanentID
        {
            get { return this.GetPdfStringBytes(0); }
            set
            {
                // A null ID is refused with an exception rather than treated as removing the
                // entry.
                if (value == null)
                    throw new ArgumentException();

                var id = new PdfString(value, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);

                // An empty array gets the ID appended, which places it at index 0; otherwise index
                // 0 is overwritten.
                if (m_PdfObject.Count() >= 1)
                {
                    m_PdfObject.Set(0, id);
                }
                else
                {
                    m_PdfObject.Add(id);
                }
            }
        }

        public byte[] ChangingID
        {
            get { return this.GetPdfStringBytes(1); }
            set
            {
                if (value == null)
                    throw new ArgumentException();

                var id = new PdfString(value, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);

                // The count is read once before any placeholder is added, and is updated when
                // a placeholder is added.
                int count = m_PdfObject.Count();

                // An empty array is padded with a null object so the changing ID cannot end up at
                // index 0. For example, [] becomes [null, id], [p] becomes [p, id], and [p, c]
                // becomes [p, id].
                if (count <= 0)
                {
                    m_PdfObject.Add(PdfNull.Instance);
                    count = 1;
                }

                if (count == 1)
                {
                    m_PdfObject.Add(id);
                }
                else
                {
                    m_PdfObject.Set(1, id);
                }
            }
        }
    }
#pragma warning restore CS1591
}
