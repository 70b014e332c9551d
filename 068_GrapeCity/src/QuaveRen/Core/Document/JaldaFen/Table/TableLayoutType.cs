/*
 * Table layout choice: AutoLayout (0) or FixedLayout (1); hidden from IntelliSense.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum TableLayoutType {
        AutoLayout,
        FixedLayout
    }
}
