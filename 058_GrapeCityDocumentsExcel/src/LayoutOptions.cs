/*
 * Per-cell layout settings: two numbers that start at -1 and a set of flags. Clone returns a
 * shallow memberwise copy.
 */
namespace GrapeCity.Documents.Excel
{
  internal class LayoutOptions
  {
    public double Padding = -1.0;
    public double Spacing = -1.0;
    public bool IsEnabled;
    public bool HasMinimum;
    public bool HasMaximum;
    public bool IsAuto;
    public bool IsBlank;
    public bool IsHidden;
    public bool IsReadOnly;

    public LayoutOptions Clone() => (LayoutOptions) this.MemberwiseClone();
  }
}
