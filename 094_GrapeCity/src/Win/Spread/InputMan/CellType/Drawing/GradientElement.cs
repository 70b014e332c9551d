/*
 * Pairs a gradient shape code with a direction code, both numbered as in GradientConstants. The
 * constructor is private, so an instance comes only from the static properties of the nested
 * classes. Each nested class is named after a shape and offers only the directions that shape
 * accepts. Every property read builds a new object, so compare instances by Style and Direction,
 * not by reference.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Drawing
{
  internal class GradientElement
  {
    private int _style;
    private int _direction;

    /// <summary>
    /// Private so that a caller cannot pair a shape with a direction it has no property for;
    /// CornerUp, for example, can never get Center (3).
    /// </summary>
    private GradientElement(int style, int direction)
    {
      this._style = style;
      this._direction = direction;
    }

    /// <summary>
    /// Style and Direction have no setters, so an element's shape and direction are fixed once it
    /// is built.
    /// </summary>
    public int Style => this._style;

    public int Direction => this._direction;

    internal class Horizontal
    {
      public static GradientElement Forward =>
        new GradientElement(1, 1);

      public static GradientElement Backward =>
        new GradientElement(1, 2);

      public static GradientElement Center =>
        new GradientElement(1, 3);

      public static GradientElement Side =>
        new GradientElement(1, 4);
    }

    internal class Vertical
    {
      public static GradientElement Forward =>
        new GradientElement(2, 1);

      public static GradientElement Backward =>
        new GradientElement(2, 2);

      public static GradientElement Center =>
        new GradientElement(2, 3);

      public static GradientElement Side =>
        new GradientElement(2, 4);
    }

    internal class DiagonalUp
    {
      public static GradientElement Forward =>
        new GradientElement(3, 1);

      public static GradientElement Backward =>
        new GradientElement(3, 2);

      public static GradientElement Center =>
        new GradientElement(3, 3);

      public static GradientElement Side =>
        new GradientElement(3, 4);
    }

    internal class DiagonalDown
    {
      public static GradientElement Forward =>
        new GradientElement(4, 1);

      public static GradientElement Backward =>
        new GradientElement(4, 2);

      public static GradientElement Center =>
        new GradientElement(4, 3);

      public static GradientElement Side =>
        new GradientElement(4, 4);
    }

    /// <summary>
    /// The corner shapes offer only Forward and Backward, the only directions GradientRenderer's
    /// corner fills draw.
    /// </summary>
    internal class CornerUp
    {
      public static GradientElement Forward =>
        new GradientElement(5, 1);

      public static GradientElement Backward =>
        new GradientElement(5, 2);
    }

    internal class CornerDown
    {
      public static GradientElement Forward =>
        new GradientElement(6, 1);

      public static GradientElement Backward =>
        new GradientElement(6, 2);
    }

    /// <summary>
    /// The radial shapes (7 to 9) offer only Center and Side, the only directions whose gradient
    /// GradientRenderer's radial fills draw.
    /// </summary>
    internal class Circular
    {
      public static GradientElement Center =>
        new GradientElement(7, 3);

      public static GradientElement Side =>
        new GradientElement(7, 4);
    }

    internal class Rectangular
    {
      public static GradientElement Center =>
        new GradientElement(8, 3);

      public static GradientElement Side =>
        new GradientElement(8, 4);
    }

    internal class Elliptical
    {
      public static GradientElement Center =>
        new GradientElement(9, 3);

      public static GradientElement Side =>
        new GradientElement(9, 4);
    }
  }
}
