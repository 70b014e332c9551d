/*
 * Extends ShapeBase with four more parts and copies them on top of the base copy in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class GroupShape : ShapeBase
  {
    #region Fields

    private UIntValue paragraph;
    private LegendOptions legend;
    private GroupedExtension position;
    private SeriesCollection glowPart;

    #endregion

    #region Clone

    public GroupShape Clone()
    {
      // MemberwiseClone in the base keeps the runtime type, so the cast holds; this Clone hides
      // the base one, so only calls through a GroupShape reference copy the extra parts.
      var result = (GroupShape)base.Clone();
      if (paragraph != null)
        result.paragraph = paragraph.Clone();
      if (legend != null)
        result.legend = legend.Clone();
      if (position != null)
        result.position = position.Clone();
      // glowPart is copied with DeepCopy rather than Clone.
      if (glowPart != null)
        result.glowPart = glowPart.DeepCopy();
      return result;
    }

    #endregion

    #region Properties

    public UIntValue Paragraph
    {
      get { return paragraph; }
      set { paragraph = value; }
    }

    public LegendOptions Legend
    {
      get { return legend; }
      set { legend = value; }
    }

    public GroupedExtension Position
    {
      get { return position; }
      set { position = value; }
    }

    public SeriesCollection GlowPart
    {
      get { return glowPart; }
      set { glowPart = value; }
    }

    #endregion
  }
}
