namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface that provides implemented ref to two specific events - custom drawing event handlers.
  /// this assume, that any object with this interface may need and allow to perform user-defined custom drawing.
  /// </summary>
  public interface ICustomDrawer
  {
    /// <summary>
    /// Pre-draw event that fires before drawing object to allow user perform custom of defult drawing.
    /// </summary>
    event CustomDrawEventHandler PreDraw;

    /// <summary>
    /// Post-draw event to allow user to change custom drawing after object was drawn inside chart.
    /// </summary>
    event CustomDrawEventHandler PostDraw;
  }
}
