using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
  /// <summary>
  /// Elements to be kept together inside a group if the size of the content exceeds the length of a page.
  /// </summary>
  public enum GroupKeepTogether
  {
    /// <summary>
    /// No elements are kept together.
    /// </summary>
    None,
 
    /// <summary>
    /// All elements within a group are kept together.
    /// </summary>
    All,

    /// <summary>
    /// A group header, a pair of group header and 1st detail row are kept together.
    /// </summary>
    FirstDetail,

    /// <summary>
    /// Group footer and a pair of last detail row and group footer are kept together.
    /// </summary>
    LastDetail
  }
}
