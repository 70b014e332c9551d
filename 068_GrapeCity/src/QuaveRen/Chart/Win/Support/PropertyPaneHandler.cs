/*
 * Callback taking only the CustomPropertyPane, with no sender.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void PropertyPaneHandler(CustomPropertyPane pane);
}
