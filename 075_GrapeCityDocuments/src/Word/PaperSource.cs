namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents the formatting of paper source in a Section.
  /// </summary>
  public class PaperSource
  {
    internal PaperSource()
    {
    }

    /// <summary>
    /// Gets or sets the first paper tray.
    /// </summary>
    public PaperTray First
    {
      get
      {
        // An unset tray reads as DefaultBin; it is stored as a nullable int so an unset tray can
        // be told apart from an explicit default.
        if (first == null)
          return PaperTray.DefaultBin;
        return (PaperTray)first.Value;
      }
      set
      {
        first = (int)value;
      }
    }

    /// <summary>
    /// Gets or sets the other paper tray.
    /// </summary>
    public PaperTray Other
    {
      get
      {
        if (other == null)
          return PaperTray.DefaultBin;
        return (PaperTray)other.Value;
      }
      set
      {
        other = (int)value;
      }
    }

    public void ClearFormatting()
    {
      first = null;
      other = null;
    }

    internal PaperSource Clone()
    {
      return new PaperSource()
      {
        first = first,
        other = other
      };
    }

    private int? first;
    private int? other;
  }
}
