/*
 * Label visibility flag and a string label position.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ILabelOption
  {
    bool ShowLabel { get; }

    string LabelPosition { get; }
  }
}
