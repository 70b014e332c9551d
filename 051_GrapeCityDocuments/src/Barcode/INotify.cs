/*
 * Declares one callback, ChangeValue, which receives the sending object.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Barcode
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface INotify
  {
    void ChangeValue(object sender);
  }
}
