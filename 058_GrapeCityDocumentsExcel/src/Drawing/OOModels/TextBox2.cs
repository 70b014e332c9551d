/*
 * Groups a paragraph, a transform, a hyperlink and a format.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextBox2
  {
    #region Fields

    private UIntValue paragraph;
    private ChartOptions3 transform;
    private GradientGeometry hyperlink;
    private ExtensionList format;

    #endregion

    #region Clone

    /// <summary>
    /// Copies member-wise, then replaces each of the four parts with its Clone result when present,
    /// so a null part stays null. Without this step the copy would share every part with the
    /// source, since all four fields are references.
    /// </summary>
    public TextBox2 Clone()
    {
      var result = (TextBox2)MemberwiseClone();
      if (paragraph != null)
        result.paragraph = paragraph.Clone();
      if (transform != null)
        result.transform = transform.Clone();
      if (hyperlink != null)
        result.hyperlink = hyperlink.Clone();
      if (format != null)
        result.format = format.Clone();
      return result;
    }

    #endregion

    #region Properties

    public UIntValue Paragraph
    {
      get { return paragraph; }
      set { paragraph = value; }
    }

    public ChartOptions3 Transform
    {
      get { return transform; }
      set { transform = value; }
    }

    public GradientGeometry Hyperlink
    {
      get { return hyperlink; }
      set { hyperlink = value; }
    }

    public ExtensionList Format
    {
      get { return format; }
      set { format = value; }
    }

    #endregion
  }
}
