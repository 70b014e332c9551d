/*
 * Read-only axis data indexed from FirstIndex to LastIndex, with per-index visibility and
 * selection checks and a sortedness flag.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IAxisValues {
        int FirstIndex { get; }
        int LastIndex { get; }

        [IndexerName("Values")]
        double this[int index] { get; }

        bool IsVisible(int index);
        bool IsSelected(int index);
        bool IsSorted { get; }
    }
}
