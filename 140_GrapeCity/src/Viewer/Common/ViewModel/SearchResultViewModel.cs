/*
 * Pairs a search result with its display text, both fixed when code in this assembly constructs
 * it.
 */
using GrapeCity.Viewer.Common.Model;
namespace GrapeCity.Viewer.Common.ViewModel {
  public sealed class SearchResultViewModel {
    internal SearchResultViewModel(string text, SearchResult result) {
      Text = text;
      Result = result;
    }
    public SearchResult Result { get; private set; }

    public string Text { get; private set; }
  }
}
