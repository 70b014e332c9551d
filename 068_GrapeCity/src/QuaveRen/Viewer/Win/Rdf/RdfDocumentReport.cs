/*
 * Wraps a SectionDocument as a report model whose document comes from a file, a stream or an
 * existing instance. Each Load* method disposes the previous document unless the caller supplied
 * it, resets the source flags, signals a parameter change and sets Document. The base class's load
 * command then calls CreateDocument, which returns that Document, and LoadDocument, which reads
 * content into it only for a file source. Stream and instance documents are already loaded, so
 * IsDocumentChangeable is false for them and the base class loads them synchronously.
 */
using System;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal class RdfDocumentReport : RdfDocumentReportBase, ILoadableFromFileAndStream
	{
		/// <summary>
		/// Set by LoadFromInstance. The document then belongs to the caller and is never disposed
		/// here.
		/// </summary>
		private bool _fromInstance;

		private bool _fromStream;

		private FileInfo _fileInfo;

		public RdfDocumentReport(SynchronizationContext context, IDocumentConsumer consumer) : base(context, consumer)
		{
			DisableRefreshCancel = true;
		}

		public override void Dispose()
		{
			if (!_fromInstance)
			{
				Document?.Dispose();
			}
			base.Dispose();
		}

		public override void Load(IDocumentLoader loader)
		{
			loader.Load(this);
		}

		protected override void LoadDocument(SectionDocument document)
		{
			if (!_fromInstance)
			{
				if (_fromStream)
				{
					// A stream document was already read in LoadFromStream, so there is nothing
					// left to load.
					return;
				}
				if (_fileInfo == null)
				{
					// Reached only when neither a file, a stream nor an instance has been set.
					throw new InvalidOperationException("Invoke Load before execute LoadDocument");
				}
				document.Load(_fileInfo.FullName);
			}
		}

		protected override SectionDocument CreateDocument()
		{
			// Returns the document prepared by a Load* method instead of a new one, so
			// LoadDocument fills that same object.
			return Document;
		}

		protected override bool IsDocumentChangeable => !_fromInstance && !_fromStream;

		void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
		{
			if (f == null)
			{
				throw new ArgumentNullException("f");
			}
			if (!_fromInstance)
			{
				Document?.Dispose();
			}
			_fromInstance = false;
			_fromStream = false;
			_fileInfo = f;
			OnParametersUpdate();
			// The document starts empty; the file is read into it later, in LoadDocument.
			Document = new SectionDocument();
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s)
		{
			((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
		{
			if (s == null)
			{
				throw new ArgumentNullException("s");
			}
			if (!_fromInstance)
			{
				Document?.Dispose();
			}
			_fromInstance = false;
			_fromStream = true;
			_fileInfo = null;
			OnParametersUpdate();
			SectionDocument document = new SectionDocument();
			// The stream is read here, before the document is published, which is why LoadDocument
			// returns early for streams.
			document.Load(s);
			Document = document;
		}

		public void LoadFromInstance(SectionDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			if (!_fromInstance)
			{
				Document?.Dispose();
			}
			_fromInstance = true;
			_fromStream = false;
			_fileInfo = null;
			OnParametersUpdate();
			Document = document;
		}
	}
}
