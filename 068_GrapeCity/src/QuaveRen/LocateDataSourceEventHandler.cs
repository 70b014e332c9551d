namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Represents the method that handles the data source location
  /// </summary>
  public delegate void LocateDataSourceEventHandler(object sender, LocateDataSourceEventArgs args);
}
