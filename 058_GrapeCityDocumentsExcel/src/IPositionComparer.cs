/*
 * A comparer over int positions that also reads and swaps the key at a position and is tied to an
 * InvariantFormats owner.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    #region IXlAutoFilterValueProvider

    internal interface IPositionComparer : System.Collections.Generic.IComparer<int>
    {
        InvariantFormats Owner { get; set; }
        object GetKeyAt(int index);
        void SwapKeys(int first, int second);
    }

    #endregion
}
