/*
 * Holds a single ShapeStyleSet that ChartExPropertyBag allocates the first time its Layout is set.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExLayoutHolder
  {
    private ShapeStyleSet layout;

    public ShapeStyleSet Layout
    {
      get => this.layout;
      set => this.layout = value;
    }
  }
}
