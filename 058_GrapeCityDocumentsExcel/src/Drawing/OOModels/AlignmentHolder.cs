/*
 * Holds one AxisPositionType value in a mutable reference object with a plain getter and setter.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class AlignmentHolder
{
  private AxisPositionType alignment;

  public AxisPositionType Alignment
  {
    get => this.alignment;
    set => this.alignment = value;
  }
}
