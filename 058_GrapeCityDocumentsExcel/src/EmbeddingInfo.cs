namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// An embedded object's kind, by file extension: the content type the package declares for it,
  /// and whether its relationship is a package (an embedded Office file) or an oleObject.
  /// </summary>
  internal class EmbeddingInfo
  {
    public string Extension;

    public string ContentType;

    public bool IsPackage;

    /// <summary>The extension of a part name, without the dot; empty when it has none.</summary>
    public static string GetKey(string path)
    {
      if (string.IsNullOrEmpty(path))
        return string.Empty;
      int slash = path.LastIndexOfAny(new[] { '/', '\\' });
      int dot = path.LastIndexOf('.');
      return dot > slash ? path.Substring(dot + 1) : string.Empty;
    }
  }
}
