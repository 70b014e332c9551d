/*
 * Wraps a SectionDocument as a report model that can be loaded from a file, a stream or an
 * existing instance. Each load entry point disposes the document it held unless the caller
 * supplied it, records the new source in two flags and a FileInfo, calls OnParametersUpdate and
 * installs a Document. When the base class later runs a load, CreateDocument returns that same
 * Document. LoadDocument reads the file into it only for file sources; stream and instance
 * documents are already filled, so IsDocumentChangeable is false for them and the base loads them
 * synchronously.
 */
using System;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal class RdfDocumentReport : RdfDocumentReportBase, ILoadableFromFileAndStream
    {
        /// <summary>
        /// True only after LoadFromInstance; such a document belongs to the caller and is not
        /// disposed by this class.
        /// </summary>
        private bool _fromInstance;
        private bool _fromStream;
        /// <summary>
        /// Set only by LoadFromFile and read later by LoadDocument, which throws while it is still
        /// null.
        /// </summary>
        private FileInfo _fileInfo;

        public RdfDocumentReport(SynchronizationContext context, IDocumentConsumer consumer)
            : base(context, consumer)
        {
            DisableRefreshCancel = true;
        }

        public override void Dispose()
        {
            // A caller-owned document is left alone; otherwise the reference is taken first so the
            // base loader is disposed before the document it fills.
            var document = _fromInstance ? null : Document;
            base.Dispose();
            if (document != null)
            {
                document.Dispose();
            }
        }

        public override void Load(IDocumentLoader loader)
        {
            loader.Load(this);
        }

        protected override void LoadDocument(SectionDocument document)
        {
            // Stream and instance documents already hold their content, so there is nothing to
            // read.
            if (_fromInstance || _fromStream)
            {
                return;
            }

            if(_fileInfo == null)
            {
                throw new InvalidOperationException("Invoke Load before execute LoadDocument");
            }

            document.Load(_fileInfo.FullName);
        }

        protected override SectionDocument CreateDocument()
        {
            // Returns the Document installed by a Load method instead of a fresh one, so the base
            // load fills that instance; it is null if no Load method was called.
            return Document;
        }

        protected override sealed bool IsDocumentChangeable
        {
            get
            {
                return !_fromInstance && !_fromStream;
            }
        }

        #region ILoadableFromFileAndStream
        void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
        {
            if(f == null)
            {
                throw new ArgumentNullException("f");
            }

            // The replaced document is disposed only when this class created it.
            if (!_fromInstance && Document != null)
            {
                Document.Dispose();
            }

            _fromInstance = false;
            _fromStream = false;
            _fileInfo = f;
            OnParametersUpdate();
            // An empty document; the file content is read into it later by LoadDocument during the
            // base load.
            Document = new SectionDocument();
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s)
        {
            ((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
        {
            if(s == null)
            {
                throw new ArgumentNullException("s");
            }

            if (!_fromInstance && Document != null)
            {
                Document.Dispose();
            }

            _fromInstance = false;
            _fromStream = true;
            _fileInfo = null;
            OnParametersUpdate();
            var document = new SectionDocument();
            // The stream is read fully here, before the document is installed.
            document.Load(s);
            Document = document;
        }
        #endregion

        #region ILoadableFromInstance<QuaveRen.Document.SectionDocument>
        public void LoadFromInstance(SectionDocument document)
        {
            if(document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (!_fromInstance && Document != null)
            {
                Document.Dispose();
            }

            _fromInstance = true;
            _fromStream = false;
            _fileInfo = null;
            OnParametersUpdate();
            Document = document;
        }
        #endregion
    }
}
