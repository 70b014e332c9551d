/*
 * Handler shape passing the sender with a PickedColorEventArgs.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void ItemActionHandler(object sender, PickedColorEventArgs e);
}
