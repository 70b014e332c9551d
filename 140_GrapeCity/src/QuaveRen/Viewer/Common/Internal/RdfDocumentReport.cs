/*
 * Wraps a SectionDocument that comes from a file, a stream or a caller-supplied instance, and
 * plugs it into the shared loading pipeline of RdfDocumentReportBase. Each Load* entry point
 * disposes the previously owned document, sets the source flags and installs the new Document.
 * Later the base pipeline calls CreateDocument and LoadDocument. Only a file source is actually
 * read in LoadDocument, because stream documents are loaded up front and instance documents arrive
 * already filled. The flags also make stream and instance sources non-changeable, which switches
 * the base class to its synchronous load path.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GcPage = GrapeCity.QuaveRen.Document.Section.Page;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public class RdfDocumentReport : RdfDocumentReportBase, ILoadableFromFileAndStream
	{
		public RdfDocumentReport(System.Threading.SynchronizationContext context, IDocumentConsumer consumer)
			: base(context, consumer)
		{
			// Marks refresh of this model as not cancellable; the flag itself is held by
			// ReportModelBase.
			DisableRefreshCancel = true;
		}

		internal override RdfDocumentReportBase.PageSetupInfo PageSettings
		{
			get
			{
				// Orientation comes from the first page's setting; with no pages it stays -1 and
				// maps to Portrait below.
				var pageCount = Document.Pages.Count;
				var orientation = -1;
				for (var i = 0; i < pageCount; i++)
					orientation = (int)Document.Pages[0].Orientation;
				var index = 0;
				// Scans every page from index 0 and takes the largest width and the largest height
				// separately, e.g. 8.5x11 and 11x8.5 pages give 11x11, reported as a custom paper
				// size.
				var maxPageSize = CalcMaxPageSize(Document, Document.Pages.Count, Size.Empty, ref index);

				var viewerOrientation = orientation == (int)GrapeCity.QuaveRen.Document.Section.PageOrientation.Landscape ? Orientation.Landscape : Orientation.Portrait;

				return new RdfDocumentReportBase.PageSetupInfo(viewerOrientation, new PaperSize("Custom", PaperSizeUnit.US, new Size(maxPageSize.Width, maxPageSize.Height)), false);
			}
		}

		public override void Dispose()
		{
			// Instance documents belong to the caller, so only documents this class created are
			// disposed.
			if (_fromInstance)
			{
				//We can't dispose instance document. It may be needed by user later.
			}
			else
			{
				if (Document != null)
				{
					Document.Dispose();
				}
			}
			base.Dispose();
		}

		public override void Load(IDocumentLoader loader)
		{
			loader.Load(this);
		}

		protected override void LoadDocument(SectionDocument document)
		{
			// Instance and stream documents already hold their pages by this point; only a file
			// source is read here.
			if (_fromInstance)
			{
				// Do nothing
			}
			else if (_fromStream)
			{
				// Do nothing
			}
			else
			{
				if (_fileInfo != null)
				{
					document.Load(_fileInfo.FullName);
				}
				else
				{
					// Reached when execution starts before any LoadFrom* call has set a source.
					throw new InvalidOperationException("Invoke Load before execute LoadDocument");
				}
			}
		}

		/// <summary>
		/// Hands the base pipeline the document prepared by the LoadFrom* methods rather than a
		/// fresh one.
		/// </summary>
		protected override SectionDocument CreateDocument()
		{
			// Return instance document
			return Document;
		}

		bool _fromInstance/* = false*/;
		bool _fromStream/* = false*/;

		protected override bool IsDocumentChangeable
		{
			get
			{
				// Stream and instance sources report false, which makes the base load them
				// synchronously with Send instead of on a background loader.
				return !(_fromInstance || _fromStream);
			}
		}

		private System.IO.FileInfo _fileInfo/* = null*/;

		void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
		{
			if (f == null) throw new ArgumentNullException("f");

			// if changing from instance, before release Document;
			if (_fromInstance)
			{
				// We do not dispose instance document.
			}
			else if (Document != null)
			{
				Document.Dispose();
			}

			_fromInstance = false;
			_fromStream = false;
			_fileInfo = f;

			// Previous document is released and flags reset before this notification; the new
			// empty document is filled later by LoadDocument.
			OnParametersUpdate();

			// Create new document
			Document = new SectionDocument();
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s)
		{
			((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s, System.Uri baseUri)
		{
			if (s == null)
				throw new ArgumentNullException("s");

			// if changing from instance, before release Document;
			if (_fromInstance)
			{
				// We do not dispose instance document.
			}
			else if (Document != null)
			{
				Document.Dispose();
			}

			_fromInstance = false;
			_fromStream = true;
			_fileInfo = null;

			OnParametersUpdate();

			SectionDocument doc = new SectionDocument();
			// The stream is read here, synchronously, before the document is installed.
			doc.Load(s);

			Document = doc;
		}

		public void LoadFromInstance(SectionDocument document, int numberOfPages)
		{
			// Set before loading so the base pipeline can stop once this many pages exist; zero
			// disables that limit.
			this.NumberOfPages = numberOfPages;
			LoadFromInstance(document);
		}

		public void LoadFromInstance(SectionDocument document)
		{
			if (document == null)
				throw new ArgumentNullException("document");

			if (_fromInstance)
			{
				// We do not dispose instance document.
			}
			else if (Document != null)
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
