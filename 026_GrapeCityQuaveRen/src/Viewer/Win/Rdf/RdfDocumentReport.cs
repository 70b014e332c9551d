using System.IO;
using System.Threading;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using MD = GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// The document model implementation for RDF(Rpx+Dll) document
	/// </summary>
	/// <seealso cref="RdfDocumentReportBase" />
	/// <seealso cref="ILoadableFromFileAndStream" />
	internal class RdfDocumentReport : RdfDocumentReportBase, ILoadableFromFileAndStream
	{
		private bool _fromInstance;
		private bool _fromStream;
		private FileInfo _fileInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="RdfDocumentReport"/> class.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="consumer">The consumer.</param>
		public RdfDocumentReport(SynchronizationContext context, IDocumentConsumer consumer)
			: base(context, consumer)
		{
			// Reload cancellation is turned off for this document type.
			DisableRefreshCancel = true;
		}

		/// <summary>Releases unmanaged and - optionally - managed resources.</summary>
		public override void Dispose()
		{
			// A document passed in as an instance belongs to the caller and is never disposed
			// here; documents built from a file or a stream are disposed.
			if (!_fromInstance && Document != null)
			{
				Document.Dispose();
			}
			base.Dispose();
		}

		/// <summary>
		/// Performs a specified document loader.
		/// </summary>
		/// <param name="loader">The loader.</param>
		public override void Load(IDocumentLoader loader)
		{
			loader.Load(this);
		}

		/// <summary>
		/// Performs a document load.
		/// </summary>
		/// <param name="document">The document.</param>
		protected override void LoadDocument(MD.SectionDocument document)
		{
			// Stream and instance documents are already loaded when they are assigned, so only the
			// file path still needs to be read at this point.
			if (_fromInstance || _fromStream)
			{
				return;
			}
			if (_fileInfo == null)
			{
				throw new System.InvalidOperationException("Invoke Load before execute LoadDocument");
			}

			document.Load(_fileInfo.FullName);
		}

		/// <summary>
		/// Creates the document.
		/// </summary>
		protected override MD.SectionDocument CreateDocument() => Document;

		/// <summary>
		/// Gets a value indicating whether current document can be changed (e.g. reexecuted with different parameters).
		/// </summary>
		/// <value><c>true</c>if document can be changed; otherwise, <c>false</c>.</value>
		protected override bool IsDocumentChangeable => !_fromInstance && !_fromStream;

		/// <summary>
		/// Loads the document from file.
		/// </summary>
		/// <param name="f">The file.</param>
		void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
		{
			if (f == null) { throw new System.ArgumentNullException("f"); }
			// The previous document is disposed before it is replaced, unless the caller owns it.
			if (!_fromInstance && Document != null)
			{
				Document.Dispose();
			}
			_fromInstance = false;
			_fromStream = false;
			_fileInfo = f;
			OnParametersUpdate();
			// The document is created empty here; its pages are read from the file later, in
			// LoadDocument.
			Document = new MD.SectionDocument();
		}

		/// <summary>
		/// Loads the document from stream.
		/// </summary>
		/// <param name="s">The stream with the document.</param>
		void ILoadableFromFileAndStream.LoadFromStream(Stream s)
		{
			((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
		}

		/// <summary>
		/// Loads the document from stream with specified base URI for linked resources.
		/// </summary>
		/// <param name="s">The stream with the document.</param>
		/// <param name="baseUri">The base URI - for loading links within the document.</param>
		void ILoadableFromFileAndStream.LoadFromStream(Stream s, System.Uri baseUri)
		{
			if (s == null) { throw new System.ArgumentNullException("s"); }
			if (!_fromInstance && Document != null)
			{
				Document.Dispose();
			}
			_fromInstance = false;
			_fromStream = true;
			_fileInfo = null;
			OnParametersUpdate();
			// The stream is read completely right away. This is why LoadDocument skips stream
			// documents.
			var doc = new MD.SectionDocument();
			doc.Load(s);
			Document = doc;
		}

		/// <summary>
		/// Loads the document from instance.
		/// </summary>
		/// <param name="document">The instance of the <see cref="T:MD.SectionDocument" /> document.</param>
		public void LoadFromInstance(MD.SectionDocument document)
		{
			if (document == null) { throw new System.ArgumentNullException("document"); }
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
	}
}
