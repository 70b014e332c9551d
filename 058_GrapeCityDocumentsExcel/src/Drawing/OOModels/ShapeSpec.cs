/*
 * Gathers the parts that describe a shape (style, effect, flags, marker, layout metrics, text
 * options, connection, an index list and extension entries) and copies them all deeply in Clone.
 * The constructor creates only the extension list, so every other part is null until set, and
 * callers must check for null before reading through it. Clone replaces each non-null reference
 * with that part's own Clone. The nested Clones go further down: text options clone their content,
 * which clones its formatting collections.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeSpec
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer style;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.EffectContainer effect;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags flags;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker marker;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics metrics;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextOptions textOptions;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo connection;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.IndexList indices;
    private System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry> items;

    /// <summary>
    /// Only items is created here, so a new spec has no style, flags or metrics until they are
    /// assigned.
    /// </summary>
    public ShapeSpec() => items = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec Clone()
    {
      // After MemberwiseClone the clone shares all nine references with the source; the checks
      // below replace each non-null one.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeSpec) this.MemberwiseClone();
      if (this.style != null)
        clone.style = this.style.Clone();
      if (this.effect != null)
        clone.effect = this.effect.Clone();
      if (this.flags != null)
        clone.flags = this.flags.Clone();
      if (this.marker != null)
        clone.marker = this.marker.Clone();
      if (this.metrics != null)
        clone.metrics = this.metrics.Clone();
      if (this.textOptions != null)
        clone.textOptions = this.textOptions.Clone();
      if (this.connection != null)
        clone.connection = this.connection.Clone();
      // IndexList.Clone rebuilds the index list, so the clone's indices can change apart from the
      // source.
      if (this.indices != null)
        clone.indices = this.indices.Clone();
      // Each extension entry is cloned into a new list. A null entry would make item.Clone()
      // throw, and a null list stays null.
      if (this.items != null)
      {
        clone.items = new System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry>();
        foreach (global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry item in this.items)
          clone.items.Add(item.Clone());
      }
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.StyleContainer Style
    {
      get => style;
      set => style = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.EffectContainer Effect
    {
      get => effect;
      set => effect = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFlags Flags
    {
      get => flags;
      set => flags = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMarker Marker
    {
      get => marker;
      set => marker = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LayoutMetrics Metrics
    {
      get => metrics;
      set => metrics = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextOptions TextOptions
    {
      get => textOptions;
      set => textOptions = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo Connection
    {
      get => connection;
      set => connection = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.IndexList Indices
    {
      get => indices;
      set => indices = value;
    }

    public System.Collections.Generic.List<global::GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry> Items
    {
      get => items;
      set => items = value;
    }
  }
}
