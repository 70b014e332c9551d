/*
 * Wraps a Bar3DShape that starts as box. The implicit conversion runs the constructor first, so
 * box is set and then overwritten by the given shape; Clone copies member-wise.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class BoxShapeOption
  {
    #region Fields
    private Bar3DShape shape;
    #endregion

    #region Clone
    public BoxShapeOption Clone()
    {
      return (BoxShapeOption)MemberwiseClone();
    }
    #endregion

    #region Constructor
    public BoxShapeOption()
    {
      shape = Bar3DShape.box;
    }
    #endregion

    #region Properties

    public Bar3DShape Shape
    {
      get { return shape; }
      set { shape = value; }
    }

    public static implicit operator BoxShapeOption(Bar3DShape s)
    {
      return new BoxShapeOption { Shape = s };
    }
    #endregion

  }
}
