/*
 * Holds the options for a text search, such as the string to find, match flags and a start-to-end
 * range.
 */
namespace GrapeCity.QuaveRen.Export.Html.Page
{
  public sealed class SearchSettings
  {
    public string FindString { get; set; }

    public bool MatchWholeWord { get; set; }

    public bool MatchCase { get; set; }
    
    public bool MatchExact { get; set; }

    public int StartFind { get; set; }

    public int EndFind { get; set; }
  }
}
