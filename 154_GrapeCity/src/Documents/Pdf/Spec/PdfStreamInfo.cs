using System;
using System.Linq;
using System.IO;

namespace GrapeCity.Documents.Pdf.Spec
{
    /// <summary>
    /// Owns the stream until DetachStream is called; after that, Dispose no longer closes it.
    /// </summary>
    public class PdfStreamInfo : IDisposable
    {
        public readonly PdfName ImageFilterName;
        public readonly IPdfDict? ImageFilterDecodeParams;
        public readonly long Length;

        internal readonly bool IsImageMask;
        internal readonly IPdfDict? StreamDict;
        private Stream? strm;

        internal PdfStreamInfo(PdfName filterName, IPdfDict? decodeParams, bool isImageMask, IPdfDict strmDict, Stream stm, long length)
        {
            this.ImageFilterName = filterName;
            this.ImageFilterDecodeParams = decodeParams;
            this.strm = stm;
            this.Length = length;
            this.IsImageMask = isImageMask;
            this.StreamDict = strmDict;
        }

        /// <summary>
        /// Destructor.
        /// Takes care of resource deallocation if Dispose() is not called.
        /// </summary>
        ~PdfStreamInfo()
        {
            Dispose(false);
        }

        /// <summary>
        /// Do not make this method virtual.
        /// A derived class should not be allowed
        /// to override this method.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // The stream is left alone on the finalizer path, since it may already have been
            // finalized.
            if (disposing)
            {
                if (this.strm != null)
                {
                    this.strm.Dispose(); 
                    this.strm = null;
                }
            }
        }

        /// <summary>
        /// Do not make this method virtual.
        /// A derived class should not be allowed
        /// to override this method.
        /// </summary>
        public void Dispose()
        { 
            // Take yourself off of the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);

            GC.SuppressFinalize(this); 
        }

        /// <summary>
        /// Moves ownership to the caller. Later calls, and the Stream property, return null.
        /// </summary>
        public Stream? DetachStream()
        {
            Stream? detachedStream = this.strm;
            this.strm = null;
            return detachedStream;
        }

        public Stream? Stream
        {
            get { return this.strm; }
        }

    }
}
