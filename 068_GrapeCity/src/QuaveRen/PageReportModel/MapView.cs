using GrapeCity.QuaveRen.Rdl;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
  /// <summary>
  /// Represents the map view that defines the initial map zoom properties 
  /// and the basis for map navigation operations (pan, zoom, navigation box dragging).
  /// </summary>
  public abstract class MapView
  {
    /// <summary>
    /// Default value of the map zoom.
    /// </summary>
    public const double ZoomDefaultValue = 100d;

    /// <summary>
    /// Creates new MapView
    /// </summary>
    protected MapView()
    {
      // The invariant culture keeps the text as "100" on every machine, so a culture with a comma
      // decimal separator cannot change how the zoom parses.
      Zoom = Enterprise.Data.Expressions.ExpressionInfo.Parse(ZoomDefaultValue.ToString(CultureInfo.InvariantCulture),
        Enterprise.Data.Expressions.ExpressionResultType.Float);
    }

    /// <summary>
    /// Defines how much the vertical and horizontal map limits can be bigger 
    /// than the vertical and horizontal map view extents respectively.
    /// </summary>
    [Rdl.ExpressionBaseType(typeof(double))]
    public Enterprise.Data.Expressions.ExpressionInfo Zoom { get; set; }

    /// <summary>
    /// Derived views can override this to add their own expressions after Zoom.
    /// </summary>
    internal virtual IEnumerable<Enterprise.Data.Expressions.ExpressionInfo> GetExpressions()
    {
      // Zoom is returned as it stands, so a null set by a caller reaches whoever enumerates these
      // expressions.
      yield return Zoom;
      yield break;
    }
  }
}
