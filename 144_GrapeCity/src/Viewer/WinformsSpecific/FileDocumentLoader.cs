using System;
using System.IO;
using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.WinformsSpecific
{
  /// <summary>
  /// Loads a document from a file.
  /// </summary>
  public class FileDocumentLoader : IDocumentLoader
  {
    private readonly FileInfo _fileInfo;

    /// <summary>
    /// Initializes the loader detecting the document format by file extension.
    /// </summary>
    /// <param name="fileInfo">Document file.</param>
    public FileDocumentLoader(FileInfo fileInfo) : this(fileInfo, DetectDocumentFormat(fileInfo))
    {
    }

    /// <summary>
    /// Initializes the loader with the specified document format.
    /// </summary>
    /// <param name="fileInfo">Document file.</param>
    /// <param name="format">Document format.</param>
    public FileDocumentLoader(FileInfo fileInfo, DocumentFormat format)
    {
      // Existence is checked once, here; a file deleted afterwards is only noticed when Load runs.
      if (!fileInfo.Exists)
      {
        throw new ArgumentException("no file at " + fileInfo.FullName);
      }
      DocumentFormat = format;
      _fileInfo = fileInfo;
    }

    /// <summary>
    /// Matching is case-insensitive through ToLowerInvariant, so ".RDLX" and ".rdlx" both give
    /// Rdlx.
    /// </summary>
    private static DocumentFormat DetectDocumentFormat(FileInfo fileInfo)
    {
      switch (fileInfo.Extension.ToLowerInvariant())
      {
        case ".rpx":
          return DocumentFormat.Rpx;
        case ".json":
        case ".bson":
          return DocumentFormat.RdlSnapshot;
        case ".rdf":
          return DocumentFormat.Rdf;
        case ".rdl":
        case ".rdlx":
        case ".rdlx-master":
          return DocumentFormat.Rdlx;
        // An unlisted or empty extension throws before the constructor body runs, so no loader
        // exists for such a file.
        default:
          throw new ArgumentException("Unknown file format");
      }
    }

    /// <summary>
    /// Gets the document format.
    /// </summary>
    public DocumentFormat DocumentFormat { get; private set; }

    /// <summary>
    /// Loads the file into the specified object.
    /// </summary>
    /// <param name="obj">Object to load the document into.</param>
    public void Load(ILoadableFromFileAndStream obj)
    {
      // The file is read on every call, not when the loader is constructed.
      obj.LoadFromFile(_fileInfo);
    }
  }
}
