namespace GrapeCity.QuaveRen
{
  /// <summary>
  /// Represents the method that handles the section events
  /// </summary>
  public delegate void SectionEventHandler(object sender, SectionEventArgs e);
}
