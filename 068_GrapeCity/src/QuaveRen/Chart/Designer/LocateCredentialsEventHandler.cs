/*
 * Handler signature taking the raising object and its LocateCredentialsEventArgs payload.
 */
namespace GrapeCity.QuaveRen.Chart.Designer {
    public delegate void LocateCredentialsEventHandler(object sender, LocateCredentialsEventArgs args);
}
