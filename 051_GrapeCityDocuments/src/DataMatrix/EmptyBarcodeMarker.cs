/*
 * Declares an internal class with no members, state or behavior.
 */
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
  internal class EmptyBarcodeMarker
  {
  }
}
