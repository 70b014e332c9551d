/*
 * Lets an object react through OnClose when it is closed.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal interface ICloseable {
        void OnClose();
    }
}
