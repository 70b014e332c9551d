/*
 * Added-item handler; it shares the GridSizeEventArgs2 payload with the removal handler.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void ItemAddedHandler(object sender, GridSizeEventArgs2 e);
}
