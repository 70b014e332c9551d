namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// View settings; Clone copies the fields memberwise.
  /// </summary>
  internal class ViewState
  {
    public bool ShowGrid = true;
    public double ScrollX;
    public double ScrollY;
    public bool IsDirty;
    public bool ShowHeaders = true;

    public ViewState Clone() => (ViewState) this.MemberwiseClone();
  }
}
