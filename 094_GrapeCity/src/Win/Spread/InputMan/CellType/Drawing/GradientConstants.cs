/*
 * Integer codes for the gradient shapes (1 to 9) and fill directions (1 to 4) that GradientElement
 * stores and GradientRenderer switches on as bare literals.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Drawing
{
  internal class GradientConstants
  {
    public const int Horizontal = 1;
    public const int Vertical = 2;
    public const int DiagonalUp = 3;
    public const int DiagonalDown = 4;
    public const int CornerUp = 5;
    public const int CornerDown = 6;
    public const int Circular = 7;
    public const int Rectangular = 8;
    public const int Elliptical = 9;
    public const int Forward = 1;
    public const int Backward = 2;
    public const int Center = 3;
    public const int Side = 4;
  }
}
