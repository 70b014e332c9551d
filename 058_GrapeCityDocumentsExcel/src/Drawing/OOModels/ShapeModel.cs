/*
 * Extends SeriesFormatDetail with fill, line, shadow, start and end arrows, a text body, a list of
 * extension entries, a z-order and a visibility flag. The class declares storage only and has no
 * Clone.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ShapeModel : SeriesFormatDetail
  {
    /// <summary>
    /// No accessor checks or converts these fields; each property stores and returns the reference
    /// exactly as given.
    /// </summary>
    private IntegerValue fill2;
    private NamespaceDeclaration line;
    private ChartExtensionModel shadow3;
    /// <summary>
    /// StartArrow and EndArrow share the type AxisTickSettings, and nothing here stops one object
    /// from being assigned to both.
    /// </summary>
    private AxisTickSettings startArrow;
    private AxisTickSettings endArrow;
    private LegendEntryList textBody;
    private System.Collections.Generic.List<ExtensionEntry> items;
    /// <summary>
    /// zOrder starts at 0 and Visible reports false until a caller sets it.
    /// </summary>
    private uint zOrder;
    private bool visible;

    /// <summary>
    /// Only the items list is created here; every other reference field starts null.
    /// </summary>
    public ShapeModel() => items = new System.Collections.Generic.List<ExtensionEntry>();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.IntegerValue Fill2
    {
      get => fill2;
      set => fill2 = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.NamespaceDeclaration Line
    {
      get => line;
      set => line = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ChartExtensionModel Shadow3
    {
      get => shadow3;
      set => shadow3 = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.AxisTickSettings StartArrow
    {
      get => startArrow;
      set => startArrow = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.AxisTickSettings EndArrow
    {
      get => endArrow;
      set => endArrow = value;
    }

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.LegendEntryList TextBody
    {
      get => textBody;
      set => textBody = value;
    }

    public System.Collections.Generic.List<ExtensionEntry> Items
    {
      get => items;
      set => items = value;
    }

    public uint ZOrder
    {
      get => zOrder;
      set => zOrder = value;
    }

    public bool Visible
    {
      get => visible;
      set => visible = value;
    }
  }
}
