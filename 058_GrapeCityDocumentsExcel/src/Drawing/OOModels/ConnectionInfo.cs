/*
 * Records a target RangeBoundary and whether the connection is made. Clone is a plain
 * MemberwiseClone, so target is copied as it stands rather than through a Clone of its own.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class ConnectionInfo
  {
    private global::GrapeCity.Documents.Excel.Drawing.OOModels.RangeBoundary target;
    private bool connected;

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo Clone() => (global::GrapeCity.Documents.Excel.Drawing.OOModels.ConnectionInfo) this.MemberwiseClone();

    public global::GrapeCity.Documents.Excel.Drawing.OOModels.RangeBoundary Target
    {
      get => target;
      set => target = value;
    }

    public bool Connected
    {
      get => connected;
      set => connected = value;
    }
  }
}
