using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Expressions
{
  /// <summary>
  /// Instance of the <see cref="RenderingContext"/> class contains information about the context of the report instance rendering (e.g. layout phase) to the expression engine.
  /// </summary>
  public sealed class RenderingContext
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderingContext" /> class.
    /// </summary>
    /// <param name="pageInfo">Page information service.</param>
    /// <param name="themeIndex">Theme index.</param>
    /// <param name="layoutArea">Layout area.</param>
    public RenderingContext(IPageInformationService pageInfo, int themeIndex, ILayoutArea layoutArea = null)
    {
      // The theme index is checked first, so a negative index is reported even when pageInfo is
      // null.
      if (themeIndex < 0)
        throw new ArgumentOutOfRangeException(nameof(themeIndex));

      PageInfo = pageInfo ?? throw new ArgumentNullException(nameof(pageInfo));
      ThemeIndex = themeIndex;
      // The layout area is optional and may stay null; only pageInfo is required.
      LayoutArea = layoutArea;
    }

    /// <summary>
    /// Gets the page information service.
    /// </summary>
    public IPageInformationService PageInfo { get; }

    /// <summary>
    /// Gets the index into the list of loaded themes.
    /// </summary>
    public int ThemeIndex { get; }

    /// <summary>
    /// Gets the current layout area.
    /// </summary>
    public ILayoutArea LayoutArea { get; }
  }
}
