/*
 * Measurement units from Auto (0) through Twips (4); hidden from IntelliSense.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum UnitType {
        Auto,
        Pixel,
        Percentage,
        Inches,
        Twips
    }
}
