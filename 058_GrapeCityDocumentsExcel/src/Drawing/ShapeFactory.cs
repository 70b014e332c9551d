/*
 * Holds one static IControlShapeFactory that FormControlShape2 uses to duplicate controls and
 * build control shapes.
 */
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ShapeFactory
  {
    static IControlShapeFactory factory;

    public static IControlShapeFactory Factory { get => factory; set => factory = value; }
  }
}
