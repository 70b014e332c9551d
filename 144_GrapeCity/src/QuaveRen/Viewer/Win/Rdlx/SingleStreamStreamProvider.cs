/*
 * Adapts one caller-supplied Stream to StreamProvider for renderers that produce a single output,
 * and secondary streams throw NotSupportedException. CreatePrimaryStream records a StreamInfo
 * whose OpenStream hands back that same stream. GetPrimaryStream returns it, or null before it has
 * been created.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
  /// <summary>
  /// stream provider that supports only 1 stream.
  /// </summary>
  internal sealed class SingleStreamStreamProvider : StreamProvider
  {
    private readonly Stream _stream;
    private StreamInfo _primaryStream;

    /// <summary>
    /// creates the provider with specified stream.
    /// </summary>
    public SingleStreamStreamProvider( Stream stream )
    {
      _stream = stream;
    }

    public override StreamInfo CreatePrimaryStream( string mimeType, string suggestedFileExtension )
    {
      return _primaryStream = new SingleStreamInfo( GetStreamUri( suggestedFileExtension ), mimeType, this );
    }

    public override StreamInfo CreateSecondaryStream( string relativeName, string mimeType, string suggestedFileExtension )
    {
      throw new NotSupportedException();
    }

    public override StreamInfo GetPrimaryStream()
    {
      return _primaryStream;
    }

    public override StreamInfo[] GetSecondaryStreams()
    {
      throw new NotSupportedException();
    }

    private Uri GetStreamUri( string extension )
    {
      // The name is the provider's hash code, an underscore and the extension with a dot ensured.
      // For example, hash 1234 and "pdf" give the relative URI "1234_.pdf".
      var uriName = GetHashCode().ToString() + "_";
      if( !extension.StartsWith( "." ) )
        extension = "." + extension;
      uriName += extension;

      return new Uri( uriName, UriKind.Relative );
    }

    private sealed class SingleStreamInfo : StreamInfo
    {
      public SingleStreamInfo( Uri uri, string mimeType, SingleStreamStreamProvider owner )
        : base( uri, mimeType )
      {
        Owner = owner;
      }

      private SingleStreamStreamProvider Owner { get; set; }

      public override Stream OpenStream()
      {
        // The provider's own stream is returned each time, so closing it closes the caller's
        // stream.
        return Owner._stream;
      }
    }
  }
}
