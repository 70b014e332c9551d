/*
 * Removed-item handler using the same GridSizeEventArgs2 payload as ItemAddedHandler.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void ItemRemovedHandler(object sender, GridSizeEventArgs2 e);
}
