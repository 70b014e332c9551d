/*
 * Describes one text frame by its info, content, layout and formatting parts, a name, a list of
 * extension entries, a numeric id, a placement and a locked flag. The constructor creates only the
 * extension list, so the other reference parts start null and id starts at 0. Clone copies the
 * frame, then clones each non-null part and each extension entry. TextDocument.Clone relies on
 * this to copy every frame in its list.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class TextFrame
  {
    private FlaggedText info;
    private ChartOptions3 content;
    private ShapeContainer layout;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFlags formatting;
    private string name;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry> items;
    /// <summary>
    /// This is a plain uint copied by value in Clone, so a frame and its clone hold the same id
    /// until one is changed.
    /// </summary>
    private uint id;
    private DataLabelPosition2 placement;
    private bool locked;

    public TextFrame() => items = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame Clone()
    {
      // Placement, name, id and locked come over through MemberwiseClone alone; the checks below
      // cover the four nested parts.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.TextFrame) this.MemberwiseClone();
      if (this.info != null)
        clone.info = this.info.Clone();
      if (this.content != null)
        clone.content = this.content.Clone();
      if (this.layout != null)
        clone.layout = this.layout.Clone();
      if (this.formatting != null)
        clone.formatting = this.formatting.Clone();
      // A null entry would make item.Clone() throw, and a null list stays null.
      if (this.items != null)
      {
        clone.items = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry item in this.items)
          clone.items.Add(item.Clone());
      }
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

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry> Items
    {
      get => items;
      set => items = value;
    }

    public uint Id
    {
      get => id;
      set => id = value;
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
