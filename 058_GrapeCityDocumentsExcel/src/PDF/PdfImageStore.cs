/*
 * Holds two lists for PDF image data, raw byte arrays and IImage objects. Each list is created on
 * first access, so callers always get a list to add to. Nothing here keeps the two lists the same
 * length or in step.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.PDF
{
    internal class PdfImageStore
    {
        private List<byte[]> imageByteArrays;

        private List<IImage> images;

        public List<byte[]> ImageByteArrays
        {
            get
            {
                // Lazy creation means a store whose lists are never read allocates no list.
                if (this.imageByteArrays == null)
                {
                    this.imageByteArrays = new List<byte[]>();
                }

                return this.imageByteArrays;
            }
        }

        public List<IImage> Images
        {
            get
            {
                if (this.images == null)
                {
                    this.images = new List<IImage>();
                }

                return this.images;
            }
        }
    }
}
