/*
 * Handler signature passing the sender and a PanelStateEventArgs.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void ResultEventHandler(object sender, PanelStateEventArgs e);
}
