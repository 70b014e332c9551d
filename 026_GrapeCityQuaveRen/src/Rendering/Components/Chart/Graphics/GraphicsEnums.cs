/*
 * Internal drawing enums for chart graphics; System is imported for the Flags attribute on
 * TextAnchor.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
  internal enum AntiAliasMode
  {
    Auto,
    None,
    Graphics,
    Text,
    Both
  }

  internal enum BackdropStyle
  {
    Transparent,
    Solid,
    Gradient,
    Pattern,
    Picture,
    // Draws nothing (124 Device2d skips fills of this style; the section chart's enum has it too).
    Invisible
  }

  internal enum FillStyleType
  {
    FromFillStyle,
    LinearBrush,
    PathGradientBrush
  }

  /// <summary>
  /// None is -1, so default(LineStyle) is Solid.
  /// </summary>
  internal enum LineStyle
  {
    None = -1,
    Solid = 0,
    Dash = 1,
    Dot = 2,
    DashDot = 3,
    DashDotDot = 4
  }

  internal enum PicturePutStyle
  {
    Stretched,
    Tiled,
    Centered,
    Top,
    Left,
    Bottom,
    Right
  }

  internal enum ProjectionType
  {
    Identical,
    Orthogonal,
    Perspective
  }

  internal enum TextAlign
  {
    Left,
    Center,
    Right
  }

  /// <summary>
  /// Each position ORs one vertical and one horizontal mask. For example, TopLeft 9 is MaskTop 1 |
  /// MaskLeft 8, and Center 36 is MaskCenter 4 | MaskMiddle 32. So MaskCenter marks the vertical
  /// middle and MaskMiddle the horizontal middle; test a position with &amp; against a mask.
  /// </summary>
  [Flags]
  internal enum TextAnchor
  {
    MaskTop = 1,
    MaskBottom = 2,
    MaskCenter = 4,
    MaskLeft = 8,
    MaskRight = 16,
    MaskMiddle = 32,
    TopLeft = 9,
    TopMiddle = 33,
    TopRight = 17,
    MiddleLeft = 12,
    Center = 36,
    MiddleRight = 20,
    BottomLeft = 10,
    BottomMiddle = 34,
    BottomRight = 18
  }
}
