/*
 * Builds a destination from a PDF object. A string or name becomes a DestinationRef, an array
 * becomes a Destination, and any other object gives null.
 */
using GrapeCity.Documents.Pdf.Spec;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class DestinationBase : DocAction
  {
    internal static DestinationBase FromPdfObject(EldeRaDocument doc, IPdfObject obj)
    {
      if (obj is IPdfString str)
        return new DestinationRef(str);
      if (obj is IPdfName name)
        return new DestinationRef(name);

      if (obj is IPdfArray arr)
        return Destination.FromPdfArray(doc, arr);
      return null;
    }

    protected DestinationBase() { }
  }
}
