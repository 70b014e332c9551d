/*
 * Cell alignment: Near (0), Center (1) or Far (2); hidden from IntelliSense.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum CellAlignmentTypes {
        Near,
        Center,
        Far
    }
}
