/*
 * Non-generic enumerable list of color stops; Add takes a position and Clear empties the list.
 */
using System.Collections;

namespace GrapeCity.Documents.Excel
{
  public interface IColorStops : IEnumerable
  {
    IColorStop this[int index] { get; }

    int Count { get; }

    IColorStop Add(double position);

    void Clear();
  }
}
