/*
 * Handler passing the sender and an untyped item object.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal delegate void ObjectEventHandler(object sender, object item);
}
