using System;
using System.IO;
using GrapeCity.QuaveRen;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
  /// <summary>
  /// Implements <see cref="IDocumentLoader"/> to load report from stream.
  /// </summary>
  public class StreamDocumentLoader : IDocumentLoader
  {
    private readonly Stream _stream;
    private readonly Uri _baseUri;

    /// <param name="s">Stream with report definition or report document.</param>
    /// <param name="format">Format of report document(s).</param>
    public StreamDocumentLoader(Stream s, DocumentFormat format)
      : this(s, null, format)
    {
    }

    /// <param name="s">Stream with report definition or report document.</param>
    /// <param name="baseUri">Base URI of report definition or report document.</param>
    /// <param name="format">Format of report document(s).</param>
    public StreamDocumentLoader(Stream s, Uri baseUri, DocumentFormat format)
    {
      // The stream is kept but never opened, rewound or disposed here. Its position and lifetime
      // stay with the caller.
      _stream = s;
      _baseUri = baseUri;
      DocumentFormat = format;
    }

    public DocumentFormat DocumentFormat { get; private set; }

    void IDocumentLoader.Load(ILoadableFromFileAndStream obj)
    {
      // A null base URI picks the overload without one, so relative references get no base for
      // resolving.
      if (_baseUri == null)
        obj.LoadFromStream(_stream);
      else
        obj.LoadFromStream(_stream, _baseUri);
    }
  }
}
