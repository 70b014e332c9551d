using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Drawing.WelviNor
{
  /// <summary>
  /// A fill description (hatch, radial or linear gradient) that makes a document-library brush for
  /// the area it paints.
  /// </summary>
  internal abstract class BrushSource : ICloneable
  {
    public abstract object Clone();

    public abstract Documents.Drawing.Brush CreateBrush(RectangleF bounds);
  }
}
