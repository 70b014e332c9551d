/*
 * Describes a text document by its info, content, layout and formatting parts, a name, a list of
 * text frames, a list of shape ids, a box, a placement and a locked flag. The constructor creates
 * only the two lists, so all other reference parts start null. Clone copies the object, replaces
 * each non-null nested part and rebuilds both lists from per-item Clones, so the copy's frames and
 * ids can be changed apart from the source. Its first five fields match TextFrame's, while the
 * document adds frames, ids and a box.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextDocument
  {
    private FlaggedText info;
    private ChartOptions3 content;
    private ShapeContainer layout;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags formatting;
    private string name;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame> frames;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue> ids;
    private ExtensionList box;
    /// <summary>
    /// Placement is not passed to any Clone below, so the copy holds it as MemberwiseClone leaves
    /// it.
    /// </summary>
    private DataLabelPosition2 placement;
    private bool locked;

    public TextDocument()
    {
      ids = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue>();
      frames = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame>();
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextDocument Clone()
    {
      global::GrapeCity.Documents.Excel.Drawing.OOModels.TextDocument clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextDocument) this.MemberwiseClone();
      if (this.info != null)
        clone.info = this.info.Clone();
      if (this.content != null)
        clone.content = this.content.Clone();
      if (this.layout != null)
        clone.layout = this.layout.Clone();
      if (this.formatting != null)
        clone.formatting = this.formatting.Clone();
      // Each frame is cloned in full, including its own extension list. A null frame would make
      // item.Clone() throw, and a null list stays null.
      if (this.frames != null)
      {
        clone.frames = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame item in this.frames)
          clone.frames.Add(item.Clone());
      }
      // Ids are cloned one by one, so changing Id on an entry in the clone leaves the source's
      // entry unchanged.
      if (this.ids != null)
      {
        clone.ids = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue item in this.ids)
          clone.ids.Add(item.Clone());
      }
      if (this.box != null)
        clone.box = this.box.Clone();
      return clone;
    }

    public FlaggedText Info
    {
      get => info;
      set => info = value;
    }

    public ChartOptions3 Content
    {
      get => content;
      set => content = value;
    }

    public ShapeContainer Layout
    {
      get => layout;
      set => layout = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags Formatting
    {
      get => formatting;
      set => formatting = value;
    }

    public string Name
    {
      get => name;
      set => name = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame> Frames
    {
      get => frames;
      set => frames = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeIdValue> Ids
    {
      get => ids;
      set => ids = value;
    }

    public ExtensionList Box
    {
      get => box;
      set => box = value;
    }

    public DataLabelPosition2 Placement
    {
      get => placement;
      set => placement = value;
    }

    public bool Locked
    {
      get => locked;
      set => locked = value;
    }
  }
}
