/*
 * Works out the X and Y extents of a map. Any custom limit that is set wins, and any NaN custom
 * limit falls back to bounds derived from the content limits. The derived bounds are built once,
 * on first use. They are padded by 10% of the content's width and height. Empty or degenerate
 * content is replaced by a default rectangle. In the Geography system the result is clipped to the
 * world rectangle.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map {
  internal sealed class MapLimits : IMapLimits {

    /// <summary>
    /// The padding is split across both sides. For example, content 100 wide and 50 high gives
    /// Inflate the values 5 and 2.5.
    /// </summary>
    private const float AutoBoundsPaddingFactor = .1f;

    /// <summary>
    /// Default rectangles are given as left, top, width and height. The geography one spans
    /// longitude -180..180 and latitude -90..90.
    /// </summary>
    private static readonly RectangleFEx DefaultPlanarBounds = new RectangleFEx( -10f, -10f, 20f, 20f );
    private static readonly RectangleFEx DefaultGeographyBounds = new RectangleFEx( -180f, -90f, 360f, 180f );

    private readonly MapCoordinateSystem _coordinateSystem;
    private readonly IMapLimits _customLimits;
    private readonly IMapLimits _contentLimits;
    private readonly Lazy<RectangleFEx> _autoBounds;

    public MapLimits( MapCoordinateSystem coordinateSystem, IMapLimits customLimits, IMapLimits contentLimits ) {
      if( customLimits == null ) throw new ArgumentNullException( nameof( customLimits ) );
      if( contentLimits == null ) throw new ArgumentNullException( nameof( contentLimits ) );

      _coordinateSystem = coordinateSystem;
      _customLimits = customLimits;
      _contentLimits = contentLimits;

      // Deferred so the content limits are read only when a limit is first requested, not in the
      // constructor.
      _autoBounds = Lazy.Expr( () => CalculateAutoBounds() );
    }

    public double MinimumX {
      // Both arguments of NotNaN are evaluated before the call, so the first read of any limit
      // builds the auto bounds even when every custom limit is set. Each axis end is chosen
      // independently, so a custom minimum can pair with an automatic maximum.
      get { return NotNaN( _customLimits.MinimumX, AutoBounds.Left ); }
    }

    public double MinimumY {
      get { return NotNaN( _customLimits.MinimumY, AutoBounds.Top ); }
    }

    public double MaximumX {
      get { return NotNaN( _customLimits.MaximumX, AutoBounds.Right ); }
    }

    public double MaximumY {
      get { return NotNaN( _customLimits.MaximumY, AutoBounds.Bottom ); }
    }

    private RectangleFEx AutoBounds {
      get { return _autoBounds.Value; }
    }

    /// <summary>
    /// Returns y only when x is NaN. NaN therefore means "not specified" for the custom limits.
    /// </summary>
    private static double NotNaN( double x, double y ) {
      return double.IsNaN( x ) ? y : x;
    }

    private RectangleFEx CalculateAutoBounds() {
      var bounds = new RectangleFEx(
        (float) _contentLimits.MinimumX,
        (float) _contentLimits.MinimumY,
        (float) _contentLimits.MaximumX - (float) _contentLimits.MinimumX,
        (float) _contentLimits.MaximumY - (float) _contentLimits.MinimumY );

      // Catches zero-area content, such as a single point or a horizontal line of points, where
      // padding a zero size would still leave zero.
      if( bounds.Width < float.Epsilon || bounds.Height < float.Epsilon )
        return _coordinateSystem == MapCoordinateSystem.Geography
          ? DefaultGeographyBounds
          : DefaultPlanarBounds;

      bounds.Inflate(
        bounds.Width * AutoBoundsPaddingFactor / 2,
        bounds.Height * AutoBoundsPaddingFactor / 2 );

      // Intersecting keeps the padding from pushing geographic bounds past ±180 or ±90.
      return _coordinateSystem == MapCoordinateSystem.Geography
        ? RectangleFEx.Intersect( bounds, DefaultGeographyBounds )
        : bounds;
    }
  }
}
