namespace GrapeCity.QuaveRen.Rendering.Export
{
  /// <summary>
  /// The progress an export reports through IProgress after each page: the page just done and
  /// whether it was the document's last. Written from its callers (the page exports).
  /// </summary>
  public sealed class ProgressInfo
  {
    public ProgressInfo(int pageNumber, bool isLastPage)
    {
      PageNumber = pageNumber;
      IsLastPage = isLastPage;
    }

    public int PageNumber { get; }

    public bool IsLastPage { get; }
  }
}
