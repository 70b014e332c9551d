using System.IO;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.CalcEngine
{
    /// <summary>A cell value whose export state a new export clears (_i).</summary>
    internal interface _ce
    {
        void _i();
    }

    /// <summary>
    /// The picture of a <see cref="LocalImage"/>: its data (qe) and content type, and where the
    /// current export wrote it: qc is one more than its index in the rich value relationships
    /// (_a), 0 while it is not written, so an image several cells share is written once.
    /// </summary>
    internal sealed class LocalImageMedia
    {
        internal GrapeCity.Drawing.Media Media;
        internal int qc;

        internal Stream qe
        {
            get { return Media.Data; }
            set { Media.Data = value; }
        }

        /// <summary>The image's index in the rich value relationships of the current export.</summary>
        internal int _a => qc - 1;

        /// <summary>Writes the image data into part.</summary>
        internal void _c(PackagePart part)
        {
            if (qe == null)
                return;
            qe.Seek(0L, SeekOrigin.Begin);
            using (var stream = part.GetStream(FileMode.Create, FileAccess.Write))
            {
                qe.CopyTo(stream);
            }
        }

        /// <summary>Reads the image data and content type from an imported part.</summary>
        internal void m_c(PackagePart part)
        {
            var data = new MemoryStream();
            using (var stream = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                stream.CopyTo(data);
            }
            data.Position = 0;
            Media.Data = data;
            Media.ContentType = part.ContentType;
        }

        /// <summary>
        /// Writes the image to the package's media (fileNamePrefix + counter) the first time the
        /// export meets it and gives the file name, taking the next relationship index; false
        /// (no file) when this export has written it already.
        /// </summary>
        internal bool m_d(ExportContext context, LocalImage image, string fileNamePrefix, out string fileName)
        {
            if (qc != 0 || qe == null)
            {
                fileName = null;
                return false;
            }
            qc = context.Workbook.RichData.ExportRichValueRelationships._size + 1;
            fileName = context.ExportMedia(ref Media, false, fileNamePrefix);
            return true;
        }
    }
}
