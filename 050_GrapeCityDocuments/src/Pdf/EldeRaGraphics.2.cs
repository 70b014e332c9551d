/*
 * Wraps a form XObject as a transparency group whose drawing goes through the form's own graphics.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf
{
  public partial class EldeRaGraphics
  {
    private class TransparencyGroup : IGcTransparencyGroup
    {
      public FormXObject Form;

      public GcGraphics Graphics => Form.Graphics;

      public void Clear()
      {
      }
    }
  }
}
