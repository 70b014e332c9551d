/*
 * Supplies a section document to the report base from one of three sources: a file, a stream or an
 * existing instance. Two flags record the source. They decide whether the document is loaded
 * later, whether it counts as changeable and whether this object disposes it. A file load only
 * records the path and creates an empty document, which LoadDocument fills in later. Stream and
 * instance loads are complete when the call returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{

  public class RdfDocumentReport : RdfDocumentReportBase, ILoadableFromFileAndStream
  {
    private bool _fromInstance;
    private bool _fromStream;
    private FileInfo _fileInfo;

    public RdfDocumentReport(SynchronizationContext context, IDocumentConsumer consumer)
      : base(context, consumer)
    {
      DisableRefreshCancel = true;
    }

    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "Document", Justification = "Document is not disposable in a true sense")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public override void Dispose()
    {
      // A document passed in as an instance belongs to the caller and is left undisposed.
      if (!_fromInstance && Document != null) //from instance - do not dispose original document
        Document.Dispose();
      base.Dispose();
    }

    /// <summary>
    /// Load context depending on parameters. Used to avoid client's code access to QuaveRen.Viewer.Common assembly types
    /// </summary>
    public override void Load(IDocumentLoader loader)
    {
      loader.Load(this);
    }

    protected override void LoadDocument(SectionDocument document)
    {
      // Stream and instance documents are already loaded, so only a file source has work to do
      // here.
      if (_fromInstance || _fromStream)
        return;

      if (_fileInfo == null)
        throw new InvalidOperationException("Invoke Load before execute LoadDocument");

      document.Load(_fileInfo.FullName);
    }

    protected override SectionDocument CreateDocument()
    {
      return Document;
    }

    /// <summary>
    /// Only a file-backed document counts as changeable.
    /// </summary>
    protected override bool IsDocumentChangeable { get { return !_fromInstance && !_fromStream; } }

    void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
    {
      if (f == null)
        throw new ArgumentNullException("f");

      // Each load first disposes the previous document unless it came from an instance. It then
      // resets all source fields before OnParametersUpdate runs.
      if (!_fromInstance && Document != null)
        Document.Dispose();

      _fromInstance = false;
      _fromStream = false;
      _fileInfo = f;

      OnParametersUpdate();
      Document = new SectionDocument();
    }

    void ILoadableFromFileAndStream.LoadFromStream(Stream s)
    {
      ((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
    }

    void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
    {
      if (s == null)
        throw new ArgumentNullException("s");

      if (!_fromInstance && Document != null)
        Document.Dispose();

      _fromInstance = false;
      _fromStream = true;
      _fileInfo = null;

      OnParametersUpdate();
      // The stream is read into a new document before that document is assigned to Document.
      var tmpDocument = new SectionDocument();
      tmpDocument.Load(s);
      Document = tmpDocument;
    }

    public void LoadFromInstance(SectionDocument document)
    {
      if (document == null)
        throw new ArgumentNullException("document");

      if (!_fromInstance && Document != null)
        Document.Dispose();

      _fromInstance = true;
      _fromStream = false;
      _fileInfo = null;

      OnParametersUpdate();
      Document = document;
    }
  }
}
