/*
 * Label alignment, visibility, foreground color, font and margin; every member except Font can be
 * set.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  public interface ILabelOptions
  {
    LabelAlignment Alignment { get; set; }

    LabelVisibility Visibility { get; set; }

    Color ForeColor { get; set; }

    IFont Font { get; }

    Margin Margin { get; set; }
  }
}
