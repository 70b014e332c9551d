/*
 * Pairs connector information with a text run style and copies both in Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class LinkEntry
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectorInfo connector;
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.TextRunStyle runStyle;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry Clone()
    {
      // Each non-null part is replaced by its own Clone. The run style's Clone in turn clones its
      // character format and that format's font, so no nested part with its own Clone is shared.
      // Null parts stay null.
      global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry clone = (global::GrapeCity.Documents.Excel.Drawing.OOModels.LinkEntry) this.MemberwiseClone();
      if (this.connector != null)
        clone.connector = this.connector.Clone();
      if (this.runStyle != null)
        clone.runStyle = this.runStyle.Clone();
      return clone;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectorInfo Connector
    {
      get => connector;
      set => connector = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.TextRunStyle RunStyle
    {
      get => runStyle;
      set => runStyle = value;
    }
  }
}
