/*
 * Keeps one PdfImageHandler per IImage for a document, keyed by each handler's Image.
 * GetImageHandler looks a handler up and, on a miss, creates and adds one, while
 * TryGetImageHandler only looks up.
 */
using System.Collections.ObjectModel;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    public class PdfImageHandlerCollection : KeyedCollection<IImage, PdfImageHandler>
    {
        private EldeRaDocument m_doc;
        
        internal PdfImageHandlerCollection(EldeRaDocument doc)
        {
            m_doc = doc;
        }
        
        protected override IImage GetKeyForItem(PdfImageHandler item)
        {
            return item.Image;
        }

        public bool TryGetImageHandler(IImage image, out PdfImageHandler handler)
        {
            // KeyedCollection builds its lookup dictionary lazily, so it can be null while the
            // collection is empty; that case is treated as a miss.
            if (this.Dictionary == null)
            {
                handler = null;
                return false;
            }
            return this.Dictionary.TryGetValue(image, out handler);
        }

        public PdfImageHandler GetImageHandler(IImage image)
        {
            if (this.Dictionary == null || 
                !this.Dictionary.TryGetValue(image, out var handler))
            {

                // Adding the new handler makes later calls for the same image return this instance
                // instead of creating another.
                handler = new PdfImageHandler(this, image);
                this.Add(handler);
            }
            return handler;
        }

        public EldeRaDocument Doc { get { return m_doc; } }
    }
}
