/*
 * Combines an AnimationHolder, a ByteFiveValue width, a transform and a format. All four fields
 * can stay null.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LineOptions
  {
    #region Fields

    private AnimationHolder animation;
    private ByteFiveValue width;
    private ChartOptions3 transform;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then re-clones each non-null part. The width clone keeps its byte value,
    /// for example 5 when it was never changed.
    /// </summary>
    public LineOptions Clone()
    {
      var result = (LineOptions)MemberwiseClone();
      if (animation != null)
        result.animation = animation.Clone();
      if (width != null)
        result.width = width.Clone();
      if (transform != null)
        result.transform = transform.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public AnimationHolder Animation
    {
      get { return animation; }
      set { animation = value; }
    }

    public ByteFiveValue Width
    {
      get { return width; }
      set { width = value; }
    }

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
