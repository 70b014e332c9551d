namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Represents the method that handles the credentials location
  /// </summary>
  public delegate void LocateCredentialsEventHandler(object sender, LocateCredentialsEventArgs args);
}
